/*
 * Stretches a bar's shapes to any size by splitting them into nine regions. An inner rectangle
 * separates the corners and edges, which keep their size, from the middle bands, which stretch.
 * Calculate must run first: it splits every element geometry at the inner rectangle, creates the
 * nine Bounds2DData regions and records the sizes of the outer and middle bands.
 * Bar2DGeometry.Arrange then clears the earlier transforms, scales the middle bands to the target
 * pixel size, moves every region into place around the bar centre and stores a clipping rectangle.
 * DrawContent draws every element into one clipped DrawingGroup inside a new DrawingVisual.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Collections.Generic;

namespace DevExpress.Wpf.Charts.Native {
	public abstract class Rectangle2DGeometry {
		/// <summary>
		/// Expects left &lt;= right. For example, ClampValue(12, 0, 10) returns 10 and
		/// ClampValue(-3, 0, 10) returns 0.
		/// </summary>
		protected static double ClampValue(double value, double left, double right) {
			if (value < left)
				return left;
			if (value > right)
				return right;
			return value;
		}

		/// <summary>
		/// Holds one geometry per source shape. Calculate splits them and DrawContent draws them in
		/// list order.
		/// </summary>
		readonly List<Rectangle2DElementGeometry> elementGeometryList;

		/// <summary>
		/// The union of all element bounds, before any split or transform.
		/// </summary>
		Rect initialBounds;
		protected Rect InitialBounds {
			get { return initialBounds; }
		}

		/// <summary>
		/// The nine regions are replaced on every Calculate call and stay unset until the first
		/// call.
		/// </summary>
		Bounds2DData topLeft;
		public Bounds2DData TopLeft {
			get { return topLeft; }
		}

		Bounds2DData top;
		public Bounds2DData Top {
			get { return top; }
		}

		Bounds2DData topRight;
		public Bounds2DData TopRight {
			get { return topRight; }
		}

		Bounds2DData middleLeft;
		public Bounds2DData MiddleLeft {
			get { return middleLeft; }
		}

		Bounds2DData middle;
		public Bounds2DData Middle {
			get { return middle; }
		}

		Bounds2DData middleRight;
		public Bounds2DData MiddleRight {
			get { return middleRight; }
		}

		Bounds2DData bottomLeft;
		public Bounds2DData BottomLeft {
			get { return bottomLeft; }
		}

		Bounds2DData bottom;
		public Bounds2DData Bottom {
			get { return bottom; }
		}

		Bounds2DData bottomRight;
		public Bounds2DData BottomRight {
			get { return bottomRight; }
		}

		/// <summary>
		/// The band sizes below are measured in Calculate from unions of three regions, before any
		/// transform is added.
		/// </summary>
		double topHeight;
		protected double TopHeight {
			get { return topHeight; }
		}

		double middleHeight;

		double bottomHeight;
		protected double BottomHeight {
			get { return bottomHeight; }
		}

		double leftWidth;
		protected double LeftWidth {
			get { return leftWidth; }
		}

		double middleWidth;

		double rightWidth;
		protected double RightWidth {
			get { return rightWidth; }
		}

		/// <summary>
		/// Recomputed from the three columns on every read and rounded to a whole number.
		/// </summary>
		protected double FullWidth {
			get { return CalcActualWidth(); }
		}

		/// <summary>
		/// The sum of the top and bottom band heights, which vertical scaling never stretches.
		/// </summary>
		double fixedHeight;
		protected double FixedHeight {
			get { return fixedHeight; }
		}

		/// <summary>
		/// The sum of the left and right band widths, which horizontal scaling never stretches.
		/// </summary>
		double fixedWidth;

		/// <summary>
		/// Passed to each element's CreateDrawing call in DrawContent.
		/// </summary>
		protected virtual bool IsBrushInverted {
			get { return false; }
		}

		protected Rectangle2DGeometry(List<Rectangle2DElementGeometry> elementGeometryList, Rect initialBounds) {
			this.elementGeometryList = elementGeometryList;
			this.initialBounds = initialBounds;
		}

		protected Rect CalcLeftBounds() {
			Rect bounds = this.topLeft.Bounds;
			bounds.Union(this.middleLeft.Bounds);
			bounds.Union(this.bottomLeft.Bounds);
			return bounds;
		}
		protected Rect CalcVerticalMiddleBounds() {
			Rect bounds = this.top.Bounds;
			bounds.Union(this.middle.Bounds);
			bounds.Union(this.bottom.Bounds);
			return bounds;
		}
		protected Rect CalcRightBounds() {
			Rect bounds = this.topRight.Bounds;
			bounds.Union(this.middleRight.Bounds);
			bounds.Union(this.bottomRight.Bounds);
			return bounds;
		}

		/// <summary>
		/// Adds the three column widths, rounds with MathUtils.StrongRound and truncates the result
		/// to an int.
		/// </summary>
		protected int CalcActualWidth() {
			Rect leftBounds = CalcLeftBounds();
			Rect middleBounds = CalcVerticalMiddleBounds();
			Rect rightBounds = CalcRightBounds();
			return (int)MathUtils.StrongRound(leftBounds.Width + middleBounds.Width + rightBounds.Width);
		}
		/// <summary>
		/// Resets all nine regions, so a repeated Arrange starts fresh instead of stacking onto the
		/// previous layout.
		/// </summary>
		protected void ClearTransform() {
			this.topLeft.ClearTransform();
			this.top.ClearTransform();
			this.topRight.ClearTransform();
			this.middleLeft.ClearTransform();
			this.middle.ClearTransform();
			this.middleRight.ClearTransform();
			this.bottomLeft.ClearTransform();
			this.bottom.ClearTransform();
			this.bottomRight.ClearTransform();
		}
		/// <summary>
		/// Adds the same transform to all nine regions. Bar2DGeometry uses this for the vertical
		/// flip and the final translation.
		/// </summary>
		protected void AddTransform(Transform transform) {
			this.topLeft.AddTransform(transform);
			this.top.AddTransform(transform);
			this.topRight.AddTransform(transform);
			this.middleLeft.AddTransform(transform);
			this.middle.AddTransform(transform);
			this.middleRight.AddTransform(transform);
			this.bottomLeft.AddTransform(transform);
			this.bottom.AddTransform(transform);
			this.bottomRight.AddTransform(transform);
		}

		/// <summary>
		/// Moves each edge inward by the matching thickness. Left and top are clamped inside the
		/// initial bounds, and right and bottom cannot pass left and top, so the size never goes
		/// negative. For example, initial X 0..20 with left 5 and right 5 gives 5..15, while left
		/// 15 and right 15 gives 15..15, a width of 0.
		/// </summary>
		protected virtual Rect CalcInnerBounds(Thickness thickness) {
			double left = ClampValue(initialBounds.Left + thickness.Left, initialBounds.Left, initialBounds.Right);
			double top = ClampValue(initialBounds.Top + thickness.Top, initialBounds.Top, initialBounds.Bottom);
			Point rightBottom = new Point(ClampValue(initialBounds.Right - thickness.Right, left, initialBounds.Right), ClampValue(initialBounds.Bottom - thickness.Bottom, top, initialBounds.Bottom));
			return new Rect(new Point(left, top), rightBottom);
		}

		/// <summary>
		/// Only the middle column is stretched, by (target width - fixed width) / middle width. For
		/// example, left 5, right 5, middle 10 and a target of 30 give a factor of 2. A target
		/// narrower than the fixed width collapses the middle to 0, and a zero middle width skips
		/// scaling so nothing is divided by zero.
		/// </summary>
		protected virtual void HorizontalScale(double width) {
			if (this.middleWidth != 0.0) {
				double actualMiddleWidth = (this.fixedWidth > width) ? 0.0 : (width - this.fixedWidth) / this.middleWidth;
				ScaleTransform middleTransform = new ScaleTransform(actualMiddleWidth, 1.0);
				this.Top.AddTransform(middleTransform);
				this.Middle.AddTransform(middleTransform);
				this.Bottom.AddTransform(middleTransform);
			}
		}
		/// <summary>
		/// Same rule applied vertically, stretching only the middle row by (height - fixed height)
		/// / middle height.
		/// </summary>
		protected virtual void VerticalScale(double height) {
			if (this.middleHeight != 0.0) {
				double actualMiddleHeight = (this.fixedHeight > height) ? 0.0 : (height - this.fixedHeight) / this.middleHeight;
				ScaleTransform middleTransform = new ScaleTransform(1.0, actualMiddleHeight);
				this.middleLeft.AddTransform(middleTransform);
				this.middle.AddTransform(middleTransform);
				this.middleRight.AddTransform(middleTransform);
			}
		}
		/// <summary>
		/// The base adds no clip. A null ClipGeometry leaves the group unclipped.
		/// </summary>
		protected virtual Geometry GetClipGeometry() {
			return null;
		}

		/// <summary>
		/// Works in order: inner bounds, element splits, the nine regions and then the band sizes.
		/// The band sizes depend on the regions just built.
		/// </summary>
		public void Calculate(Thickness thickness) {
			Rect innerBounds = CalcInnerBounds(thickness);
			foreach (Rectangle2DElementGeometry rectGeom in this.elementGeometryList)
				rectGeom.Split(innerBounds);

			// Each region is built from two opposite points taken from the initial and inner
			// rectangles, so the nine regions tile the initial bounds.
			this.topLeft = new Bounds2DData(initialBounds.TopLeft, innerBounds.TopLeft);
			this.top = new Bounds2DData(new Point(innerBounds.Left, initialBounds.Top), innerBounds.TopRight);
			this.topRight = new Bounds2DData(initialBounds.TopRight, innerBounds.TopRight);

			this.middleLeft = new Bounds2DData(new Point(initialBounds.Left, innerBounds.Top), innerBounds.BottomLeft);
			this.middle = new Bounds2DData(innerBounds.TopLeft, innerBounds.BottomRight);
			this.middleRight = new Bounds2DData(innerBounds.TopRight, new Point(initialBounds.Right, innerBounds.Bottom));

			this.bottomLeft = new Bounds2DData(initialBounds.BottomLeft, innerBounds.BottomLeft);
			this.bottom = new Bounds2DData(innerBounds.BottomLeft, new Point(innerBounds.Right, initialBounds.Bottom));
			this.bottomRight = new Bounds2DData(innerBounds.BottomRight, initialBounds.BottomRight);
			{
				Rect bounds = this.topLeft.Bounds;
				bounds.Union(this.top.Bounds);
				bounds.Union(this.topRight.Bounds);
				this.topHeight = bounds.Height;

				bounds = this.bottomLeft.Bounds;
				bounds.Union(this.bottom.Bounds);
				bounds.Union(this.bottomRight.Bounds);
				this.bottomHeight = bounds.Height;

				bounds = this.middleLeft.Bounds;
				bounds.Union(this.middle.Bounds);
				bounds.Union(this.middleRight.Bounds);
				this.middleHeight = bounds.Height;

				bounds = this.topLeft.Bounds;
				bounds.Union(this.middleLeft.Bounds);
				bounds.Union(this.bottomLeft.Bounds);
				this.leftWidth = bounds.Width;

				bounds = this.topRight.Bounds;
				bounds.Union(this.middleRight.Bounds);
				bounds.Union(this.bottomRight.Bounds);
				this.rightWidth = bounds.Width;

				bounds = this.top.Bounds;
				bounds.Union(this.middle.Bounds);
				bounds.Union(this.bottom.Bounds);
				this.middleWidth = bounds.Width;

				this.fixedHeight = topHeight + bottomHeight;
				this.fixedWidth = leftWidth + rightWidth;
			}
		}
		/// <summary>
		/// Builds one group holding each element's drawing in list order, clipped by
		/// GetClipGeometry, and adds it to visualHolder as a new child visual on every call.
		/// </summary>
		public void DrawContent(DrawingVisual visualHolder, SeriesPoint seriesPoint, bool supportHitTest) {
			bool isBrushInverted = IsBrushInverted;
			DrawingGroup group = new DrawingGroup();
			group.ClipGeometry = GetClipGeometry();
			foreach (Rectangle2DElementGeometry rectGeom in this.elementGeometryList)
				group.Children.Add(rectGeom.CreateDrawing(this, isBrushInverted));
			{
				DrawingVisual drawingVisual = new DrawingVisual();
				// Disposing the context closes it, which commits the drawing into the visual.
				using (DrawingContext context = drawingVisual.RenderOpen())
					context.DrawDrawing(group);
				visualHolder.Children.Add(drawingVisual);
				// Hit-test data links the visual to its series point only when requested.
				if (supportHitTest)
					ChartControl.SetHitTestInfo(drawingVisual, seriesPoint);
			}
		}
	}
	public class Bar2DGeometry : Rectangle2DGeometry {
		/// <summary>
		/// Shapes for which Rectangle2DElementGeometry.CreateInstance returns null are skipped. The
		/// result is null when no shape yields a geometry.
		/// </summary>
		public static Bar2DGeometry CreateInstance(List<System.Windows.Shapes.Shape> shapes, double topOffset, double bottomOffset, double paddingsStretchingWidth, double minWidth, bool negativeBar, bool invertedModel, SolidColorBrush targetBrush) {
			List<Rectangle2DElementGeometry> elementGeometryList = new List<Rectangle2DElementGeometry>();
			// Starts from new Rect(), a zero-size rectangle at the origin rather than Rect.Empty,
			// so the union always contains (0,0).
			Rect initialBounds = new Rect();
			foreach (System.Windows.Shapes.Shape shape in shapes) {
				Rectangle2DElementGeometry geometry = Rectangle2DElementGeometry.CreateInstance(shape, targetBrush);
				if (geometry != null) {
					elementGeometryList.Add(geometry);
					initialBounds.Union(geometry.Initial.Bounds);
				}
			}
			return (elementGeometryList.Count > 0) ? new Bar2DGeometry(elementGeometryList, initialBounds, topOffset, bottomOffset, paddingsStretchingWidth, minWidth, negativeBar, invertedModel) : null;
		}

		/// <summary>
		/// Reports an inverted brush exactly when the model is not inverted.
		/// </summary>
		protected override bool IsBrushInverted {
			get { return !invertedModel; }
		}

		readonly bool negativeBar;
		readonly bool invertedModel;
		readonly double topOffset;
		readonly double bottomOffset;
		readonly double paddingsStretchingWidth;
		readonly double minWidth;

		/// <summary>
		/// Set by every Arrange call and read by GetClipGeometry.
		/// </summary>
		Rect clippingBounds;

		Bar2DGeometry(List<Rectangle2DElementGeometry> elementGeometryList, Rect initialBounds, double topOffset, double bottomOffset, double paddingsStretchingWidth, double minWidth, bool negativeBar, bool invertedModel) : base(elementGeometryList, initialBounds) {
			this.topOffset = topOffset;
			this.bottomOffset = bottomOffset;
			this.negativeBar = negativeBar;
			this.invertedModel = invertedModel;
			this.paddingsStretchingWidth = paddingsStretchingWidth;
			this.minWidth = minWidth;
		}

		/// <summary>
		/// At or above paddingsStretchingWidth, only the middle stretches as in the base. Below it,
		/// every column with positive width is scaled by 1 + miss / paddingsStretchingWidth. For
		/// example, with paddingsStretchingWidth 20 and a target of 15, miss is -5 and each column
		/// is scaled by 0.75. A column of zero width gets a factor of 0.
		/// </summary>
		protected override void HorizontalScale(double width) {
			if (width >= paddingsStretchingWidth) {
				base.HorizontalScale(width);
				return;
			}
			double miss = width - paddingsStretchingWidth;

			double scaleFactorLeft = (LeftWidth > 0 && paddingsStretchingWidth > 0) ? (LeftWidth + miss * LeftWidth / paddingsStretchingWidth) / LeftWidth : 0;
			ScaleTransform leftTransform = new ScaleTransform(scaleFactorLeft, 1);
			TopLeft.AddTransform(leftTransform);
			MiddleLeft.AddTransform(leftTransform);
			BottomLeft.AddTransform(leftTransform);

			// Derived from paddingsStretchingWidth rather than the measured middle width, and
			// hides the base field of the same name.
			double middleWidth = paddingsStretchingWidth - LeftWidth - RightWidth;

			double scaleFactorRight = (RightWidth > 0 && paddingsStretchingWidth > 0) ? (RightWidth + miss * RightWidth / paddingsStretchingWidth) / RightWidth : 0;
			ScaleTransform rightTransform = new ScaleTransform(scaleFactorRight, 1);
			TopRight.AddTransform(rightTransform);
			MiddleRight.AddTransform(rightTransform);
			BottomRight.AddTransform(rightTransform);

			double scaleFactorMiddle = (middleWidth > 0 && paddingsStretchingWidth > 0) ? (middleWidth + miss * middleWidth / paddingsStretchingWidth) / middleWidth : 0;
			ScaleTransform middleTransform = new ScaleTransform(scaleFactorMiddle, 1);
			Top.AddTransform(middleTransform);
			Middle.AddTransform(middleTransform);
			Bottom.AddTransform(middleTransform);
		}
		void ArrangeCore(XYDiagram2DDomain domain, double centerX, double argument, int yOffset, int barHeight, int overlapping, int fixedOffset) {
			// The top row is centred barHeight/2 - Top.Height/2 from the origin, and each
			// following row sits directly beyond the previous one. For example, barHeight 40 with
			// row heights 10, 20 and 10 gives 15, 0 and -15. The locals bottomOffset and topOffset
			// hide the fields of the same name, and here they position the middle and bottom rows.
			double middleOffset = barHeight / 2.0 - Top.Bounds.Height / 2.0;
			double bottomOffset = middleOffset - Top.Bounds.Height / 2.0 - Middle.Bounds.Height / 2.0;
			double topOffset = bottomOffset - Middle.Bounds.Height / 2.0 - Bottom.Bounds.Height / 2.0;

			// Columns are laid out left to right, centred on x = 0 across FullWidth.
			double leftOffset = -FullWidth / 2 + TopLeft.Bounds.Width / 2.0;
			double middleLeftOffset = leftOffset + TopLeft.Bounds.Width / 2.0 + Top.Bounds.Width / 2.0;
			double rightOffset = middleLeftOffset + Top.Bounds.Width / 2.0 + TopRight.Bounds.Width / 2.0;

			this.TopLeft.AddTransform(new TranslateTransform(leftOffset, middleOffset));
			this.Top.AddTransform(new TranslateTransform(middleLeftOffset, middleOffset));
			this.TopRight.AddTransform(new TranslateTransform(rightOffset, middleOffset));


			this.MiddleLeft.AddTransform(new TranslateTransform(leftOffset, bottomOffset));
			this.Middle.AddTransform(new TranslateTransform(middleLeftOffset, bottomOffset));
			this.MiddleRight.AddTransform(new TranslateTransform(rightOffset, bottomOffset));

			this.BottomLeft.AddTransform(new TranslateTransform(leftOffset, topOffset));
			this.Bottom.AddTransform(new TranslateTransform(middleLeftOffset, topOffset));
			this.BottomRight.AddTransform(new TranslateTransform(rightOffset, topOffset));

			// The flip is added after the per-region offsets and before the global translation.
			if (invertedModel) {
				ScaleTransform scale = new ScaleTransform();
				scale.ScaleY = -1.0;
				AddTransform(scale);
			}
			TranslateTransform globalTranslate = new TranslateTransform();
			globalTranslate.X = centerX;
			// Moves the bar horizontally to the centre of its slot and vertically to the centre
			// given by CalcActualYOffset.
			globalTranslate.Y = CalcActualYOffset(domain, argument, yOffset, barHeight, overlapping);
			AddTransform(globalTranslate);
		}
		double CalcActualArgument(XYDiagram2DDomain domain, double argument, double barWidth) {
			Point leftPoint = domain.GetDiagramPoint(argument, 0, false);
			// Adding 0.5 before StrongRound snaps each edge to a pixel, and the result is the
			// midpoint of the two snapped edges.
			double left = MathUtils.StrongRound(leftPoint.X - barWidth / 2.0 + 0.5);
			double right = MathUtils.StrongRound(leftPoint.X + barWidth / 2.0 + 0.5);
			return (left + right) / 2;
		}
		double GetValuePointY(XYDiagram2DDomain domain, double argument, double value) {
			Point valuePoint = domain.GetRoundedDiagramPoint(argument, value, false);
			// The rounded value point is shifted by the topOffset field, downward in Y for
			// negative bars and upward for positive ones.
			return negativeBar ? (valuePoint.Y - topOffset) : (valuePoint.Y + topOffset);
		}
		double GetZeroPointY(XYDiagram2DDomain domain, double argument, double value) {
			Point zeroPoint = domain.GetRoundedDiagramPoint(argument, 0, false);
			// Always uses value 0, whatever is passed. The zero point is shifted by bottomOffset
			// in the direction opposite to GetValuePointY.
			return negativeBar ? (zeroPoint.Y + bottomOffset) : (zeroPoint.Y - bottomOffset);
		}
		int CalcHeight(XYDiagram2DDomain domain, double argument, double value) {
			double zero = GetZeroPointY(domain, argument, 0);
			double valuePoint = GetValuePointY(domain, argument, value);
			// For example, a positive bar with zero Y 100 and bottomOffset 2 gives 98, and value Y
			// 40 with topOffset 3 gives 43. The height is then |43 - 98| + 1 = 56.
			return (int)Math.Abs(valuePoint - zero) + 1;
		}
		int CalcYOffset(XYDiagram2DDomain domain, double argument, double value) {
			Point zeroPoint = domain.GetRoundedDiagramPoint(argument, 0, false);
			Point valuePoint = domain.GetRoundedDiagramPoint(argument, value, false);
			// The raw pixel distance between the rounded zero and value points, with no section
			// offsets applied.
			return (int)Math.Abs(valuePoint.Y - zeroPoint.Y);
		}
		Rect CalcClippingBounds(XYDiagram2DDomain domain, double centerX, double argument, int yOffset, int barHeight, int fixedOffset) {
			// FullWidth wide and barHeight tall, centred on centerX and on the bar centre computed
			// with zero overlapping.
			return new Rect(centerX - FullWidth / 2.0, CalcActualYOffset(domain, argument, yOffset, barHeight, 0) - barHeight / 2.0, FullWidth, barHeight);
		}
		double CalcActualYOffset(XYDiagram2DDomain domain, double argument, int yOffset, int barHeight, int overlapping) {
			double zeroPoint = GetZeroPointY(domain, argument, 0);
			// For example, zero Y 98, barHeight 50, yOffset 30 and overlapping 0 give 98 + 25 + 30
			// = 153 for a positive bar. A negative bar gets 98 - 25 - 30 - 0 - 1 = 42.
			return negativeBar ? (zeroPoint - barHeight / 2.0 - yOffset - overlapping - 1) : (zeroPoint + barHeight / 2.0 + yOffset + overlapping);
		}

		protected override Rect CalcInnerBounds(Thickness thickness) {
			double left = ClampValue(InitialBounds.Left + thickness.Left, InitialBounds.Left, InitialBounds.Right);
			double right = ClampValue(InitialBounds.Right - thickness.Right, left, InitialBounds.Right);
			// A negative bar in a non-inverted model applies Thickness.Bottom at the rectangle's
			// top edge. Every other bar applies Thickness.Top there. Clamping follows the same
			// rules as the base.
			double bottomThickness = (negativeBar && !invertedModel) ? thickness.Bottom : thickness.Top;
			double topThickness = (negativeBar && !invertedModel) ? thickness.Top : thickness.Bottom;
			double top = ClampValue(InitialBounds.Top + bottomThickness, InitialBounds.Top, InitialBounds.Bottom);
			double bottom = ClampValue(InitialBounds.Bottom - topThickness, top, InitialBounds.Bottom);
			return new Rect(left, top, right - left, bottom - top);
		}
		protected override Geometry GetClipGeometry() {
			return new RectangleGeometry(clippingBounds);
		}

		/// <summary>
		/// Order matters: clear the old transforms, size vertically, then horizontally, then
		/// position and clip. When stretch is set, bars overlap by the top band height. That
		/// overlap is capped so barHeight plus overlap never exceeds the height up to maxValue. For
		/// example, a top band of 6, barHeight 50 and maxHeight 53 reduce the overlap to 3.
		/// </summary>
		public void Arrange(XYDiagram2DDomain domain, double argument, double lowValue, double highValue, double maxValue, double barWidth, int fixedOffset, bool stretch, Bar2DStackedDrawingOrder drawingOrder) {
			ClearTransform();
			int overlapping = stretch ? (int)Top.Bounds.Height : 0;
			int yOffset = CalcYOffset(domain, argument, lowValue);
			int barHeight = CalcHeight(domain, argument, highValue);
			int maxHeight = CalcHeight(domain, argument, maxValue);

			if (barHeight + overlapping > maxHeight) {
				if (stretch)
					overlapping = maxHeight - barHeight;
			}
			// CalcHeight measures from zero up to highValue. Subtracting the distance to lowValue
			// leaves only the low-to-high segment, so 80 - 30 = 50.
			barHeight -= yOffset;
			VerticalScale(barHeight + overlapping);
			// FromValueToZero turns the overlap into a negative shift. The vertical scale above
			// has already used the positive amount.
			if (drawingOrder == Bar2DStackedDrawingOrder.FromValueToZero)
				overlapping = -overlapping;
			double left, right;
			{
				Point leftPoint = domain.GetDiagramPoint(argument - barWidth / 2.0, 0.0, false);
				// Both edges are snapped to pixels and moved by fixedOffset. The horizontal scale
				// targets the snapped width.
				left = MathUtils.StrongRound(leftPoint.X + 0.5) + fixedOffset;
				double rightPoint = domain.GetDiagramPoint(argument + barWidth / 2.0, 0.0, false).X;
				right = MathUtils.StrongRound(rightPoint + 0.5) + fixedOffset;
				HorizontalScale(right - left);
				ArrangeCore(domain, (left + right) / 2.0, argument, yOffset, barHeight, overlapping, fixedOffset);
				clippingBounds = CalcClippingBounds(domain, (left + right) / 2.0, argument, yOffset, barHeight, fixedOffset);
			}
		}
		/// <summary>
		/// Returns Rect.Empty for a zero-length segment. Otherwise X spans the snapped slot edges
		/// plus fixedOffset. Y is CalcYOffset, a distance from zero rather than a diagram
		/// coordinate. The height is the full CalcHeight up to highValue, with yOffset not
		/// subtracted.
		/// </summary>
		public Rect CalculateValidRectangleForLabel(XYDiagram2DDomain domain, double argument, double lowValue, double highValue, double barWidth, int fixedOffset) {
			if (lowValue == highValue)
				return Rect.Empty;
			double left, right;
			{
				Point leftPoint = domain.GetDiagramPoint(argument - barWidth / 2.0, 0.0, false);
				left = MathUtils.StrongRound(leftPoint.X + 0.5);
				double rightPoint = domain.GetDiagramPoint(argument + barWidth / 2.0, 0.0, false).X;
				right = MathUtils.StrongRound(rightPoint + 0.5);
			}
			Point loc = new Point(left + fixedOffset, CalcYOffset(domain, argument, lowValue));
			return new Rect(loc, new Size(right - left, CalcHeight(domain, argument, highValue)));
		}
	}
}
