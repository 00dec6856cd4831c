/*
 * Describes how 2D bars are drawn, as models that each supply an optional positive and negative
 * section plus a drawing order and a flag for drawing in front of the axes. The abstract base
 * combines whatever sections exist into offsets and stacked drawing orders, skipping null sections
 * and never returning an offset below 0. Predefined models keep the two sections they are given at
 * construction. Symmetric models pass null for the negative section, so negative bars reuse the
 * positive settings. Each concrete model fixes its name and builds its sections from a resource
 * path, a Thickness and a set of numbers passed through unchanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using DevExpress.Wpf.Charts.Native;

namespace DevExpress.Wpf.Charts {
	public abstract class Bar2DModel : ChartElement {
		internal const Bar2DDrawingOrder DefaultDrawingOrder = Bar2DDrawingOrder.PositiveThenNegative;

		/// <summary>
		/// Defaults to true, and every change runs ChartElementHelper.UpdateWithClearDiagramCache
		/// on the element.
		/// </summary>
		public static readonly DependencyProperty OverlapStackedBarsProperty = DependencyProperty.Register("OverlapStackedBars", typeof(bool), typeof(Bar2DModel), new FrameworkPropertyMetadata(true, new PropertyChangedCallback(ChartElementHelper.UpdateWithClearDiagramCache)));

		public static IEnumerable<Bar2DKind> GetPredefinedKinds() {
			return Bar2DKindList.Instance;
		}

		/// <summary>
		/// Falls back to FromZeroToValue when the model has no positive section.
		/// </summary>
		internal Bar2DStackedDrawingOrder PositiveStackedDrawingOrder {
			get { return (ActualPositiveSection == null) ? Bar2DStackedDrawingOrder.FromZeroToValue : ActualPositiveSection.ActualStackedDrawingOrder; }
		}
		/// <summary>
		/// With no negative section this returns the positive order, and through that
		/// FromZeroToValue if neither section exists, so symmetric models stack negative bars the
		/// same way as positive ones.
		/// </summary>
		internal Bar2DStackedDrawingOrder NegativeStackedDrawingOrder {
			get { return (ActualNegativeSection == null) ? PositiveStackedDrawingOrder : ActualNegativeSection.ActualStackedDrawingOrder; }
		}
		[Description("Returns the name of the model represented by the Bar2DModel.")]
		public abstract string ModelName { get; }
		protected internal abstract bool ActualInFrontOfAxes { get; }
		protected internal abstract bool ActualLoadFromResources { get; }
		protected internal abstract Bar2DSection ActualPositiveSection { get; }
		protected internal abstract Bar2DSection ActualNegativeSection { get; }
		protected internal abstract Bar2DDrawingOrder ActualDrawingOrder { get; } 
		/// <summary>
		/// Pairs the negative section's bottom offset with the positive section's top offset and
		/// keeps the larger. Missing sections are skipped, so the result is 0 when there are none.
		/// DomainBottomOffset uses the opposite pairing.
		/// </summary>
		internal double DomainTopOffset {
			get {
				double topOffset = 0;
				if (ActualNegativeSection != null)
					topOffset = Math.Max(ActualNegativeSection.ActualBottomOffset, topOffset);
				if (ActualPositiveSection != null)
					topOffset = Math.Max(ActualPositiveSection.ActualTopOffset, topOffset);
				return topOffset;
			}
		}
		/// <summary>
		/// Mirror of DomainTopOffset: the negative section's top offset is compared with the
		/// positive section's bottom offset.
		/// </summary>
		internal double DomainBottomOffset {
			get {
				double topOffset = 0;
				if (ActualNegativeSection != null)
					topOffset = Math.Max(ActualNegativeSection.ActualTopOffset, topOffset);
				if (ActualPositiveSection != null)
					topOffset = Math.Max(ActualPositiveSection.ActualBottomOffset, topOffset);
				return topOffset;
			}
		}
		/// <summary>
		/// Unlike DomainBottomOffset, this compares the bottom offsets of both sections with no
		/// swap.
		/// </summary>
		internal double BottomOffset {
			get {
				double bottomOffset = 0;
				if (ActualNegativeSection != null)
					bottomOffset = Math.Max(ActualNegativeSection.ActualBottomOffset, bottomOffset);
				if (ActualPositiveSection != null)
					bottomOffset = Math.Max(ActualPositiveSection.ActualBottomOffset, bottomOffset);
				return bottomOffset;
			}
		}
		/// <summary>
		/// The larger mirror offset of the two sections, or 0 when neither exists.
		/// </summary>
		internal double MirrorOffset {
			get {
				double mirrorOffset = 0;
				if (ActualNegativeSection != null)
					mirrorOffset = Math.Max(ActualNegativeSection.ActualMirrorOffset, mirrorOffset);
				if (ActualPositiveSection != null)
					mirrorOffset = Math.Max(ActualPositiveSection.ActualMirrorOffset, mirrorOffset);
				return mirrorOffset;
			}
		}

		[Description("Gets or sets a value indicating whether it is necessary to overlap neighboring data points of a Stacked Bar series.")]
		public bool OverlapStackedBars {
			get { return (bool)GetValue(OverlapStackedBarsProperty); }
			set { SetValue(OverlapStackedBarsProperty, value); }
		}
	}
	/// <summary>
	/// Always reports loading from resources. Both sections are fixed at construction and either
	/// may be null, and the base offsets handle that.
	/// </summary>
	public abstract class PredefinedBar2DModel : Bar2DModel {
		protected internal override bool ActualLoadFromResources {
			get { return true; }
		}
		protected internal override Bar2DSection ActualPositiveSection {
			get { return this.positiveSection; }
		}
		protected internal override Bar2DSection ActualNegativeSection {
			get { return this.negativeSection; }
		}

		readonly PredefinedBar2DSection positiveSection;
		readonly PredefinedBar2DSection negativeSection;

		public PredefinedBar2DModel(PredefinedBar2DSection positiveSection, PredefinedBar2DSection negativeSection) {
			this.positiveSection = positiveSection;
			this.negativeSection = negativeSection;
		}
	}
	/// <summary>
	/// Passes null as the negative section, so every offset and stacked order comes from the
	/// positive section alone. Positive bars are always drawn before negative ones.
	/// </summary>
	public abstract class SymmetricBar2DModel : PredefinedBar2DModel {
		protected internal override Bar2DDrawingOrder ActualDrawingOrder {
			get { return Bar2DDrawingOrder.PositiveThenNegative; }
		}

		public SymmetricBar2DModel(PredefinedBar2DSection positiveSection) : base(positiveSection, null) {
		}
	}
	/// <summary>
	/// Drawn behind the axes, with a single section loaded from "Bar2D/Flat.xaml".
	/// </summary>
	public class FlatBar2DModel : SymmetricBar2DModel {
		protected internal override bool ActualInFrontOfAxes {
			get { return false; }
		}
		public override string ModelName {
			get { return "Flat Bar"; }
		}

		public FlatBar2DModel() :
			base(new PredefinedBar2DSection("Bar2D/Flat.xaml", new Thickness(5, 4, 5, 0), 0, 0, 0, 0, 10, Bar2DStackedDrawingOrder.FromZeroToValue)) {
		}
	}
	/// <summary>
	/// Adds no members and behaves exactly like FlatBar2DModel.
	/// </summary>
	[Obsolete("The FlatBarModel class is obsolete now. Use the FlatBar2DModel class instead.")]
	public class FlatBarModel : FlatBar2DModel {
	}
	/// <summary>
	/// Same layout as the flat model but uses its own resource and a Thickness top of 5 instead of
	/// 4.
	/// </summary>
	public class FlatGlassBar2DModel : SymmetricBar2DModel {
		protected internal override bool ActualInFrontOfAxes {
			get { return false; }
		}
		public override string ModelName {
			get { return "Flat Glass Bar"; }
		}

		public FlatGlassBar2DModel() :
			base(new PredefinedBar2DSection("Bar2D/FlatGlass.xaml", new Thickness(5, 5, 5, 0), 0, 0, 0, 0, 10, Bar2DStackedDrawingOrder.FromZeroToValue)) {
		}
	}
	[Obsolete("The FlatGlassBarModel class is obsolete now. Use the FlatGlassBar2DModel class instead.")]
	public class FlatGlassBarModel : FlatGlassBar2DModel {
	}
	public class SteelColumnBar2DModel : SymmetricBar2DModel {
		protected internal override bool ActualInFrontOfAxes {
			get { return false; }
		}
		public override string ModelName {
			get { return "Steel Column"; }
		}

		public SteelColumnBar2DModel() :
			base(new PredefinedBar2DSection("Bar2D/SteelColumn.xaml", new Thickness(3, 20, 3, 0), 0, 0, 0, 32, 6, Bar2DStackedDrawingOrder.FromZeroToValue)) {
		}
	}
	[Obsolete("The SteelColumnModel class is obsolete now. Use the SteelColumnBar2DModel class instead.")]
	public class SteelColumnModel : SteelColumnBar2DModel {
	}
	public class TransparentBar2DModel : SymmetricBar2DModel {
		/// <summary>
		/// Runs once before first use of the type, making TransparentBar2DModel itself the default
		/// style key. Of the models here, only this one overrides the style key.
		/// </summary>
		static TransparentBar2DModel() {
			Type ownerType = typeof(TransparentBar2DModel);
			FrameworkContentElement.DefaultStyleKeyProperty.OverrideMetadata(ownerType, new FrameworkPropertyMetadata(ownerType));
		}
		protected internal override bool ActualInFrontOfAxes {
			get { return false; }
		}
		public override string ModelName {
			get { return "Transparent Bar"; }
		}

		public TransparentBar2DModel() :
			base(new PredefinedBar2DSection("Bar2D/Transparent.xaml", new Thickness(1, 1, 1, 0), 0, 0, 0, 0, 2, Bar2DStackedDrawingOrder.FromValueToZero)) {
		}
	}
	[Obsolete("The TransparentRectangleModel class is obsolete now. Use the TransparentBar2DModel class instead.")]
	public class TransparentRectangleModel : TransparentBar2DModel {
	}
	/// <summary>
	/// Not symmetric: two sections come from the same resource with different numeric arguments. It
	/// is drawn in front of the axes, and negative bars are drawn before positive ones.
	/// </summary>
	public class Quasi3DBar2DModel : PredefinedBar2DModel {
		protected internal override bool ActualInFrontOfAxes {
			get { return true; }
		}
		protected internal override Bar2DDrawingOrder ActualDrawingOrder {
			get { return Bar2DDrawingOrder.NegativeThenPositive; }
		}
		public override string ModelName {
			get { return "Quasi-3D Bar"; }
		}

		public Quasi3DBar2DModel() :
			base(
			new PredefinedBar2DSection("Bar2D/Quasi3D.xaml", new Thickness(9), 0, 8, 18, 0, 18, Bar2DStackedDrawingOrder.FromZeroToValue),
			new PredefinedBar2DSection("Bar2D/Quasi3D.xaml", new Thickness(9), 8, 0, 18, 0, 18, Bar2DStackedDrawingOrder.FromValueToZero)) {
		}
	}
	[Obsolete("The Quasi3DBarModel class is obsolete now. Use the Quasi3DBar2DModel class instead.")]
	public class Quasi3DBarModel : Quasi3DBar2DModel {
	}
	/// <summary>
	/// Like the quasi-3D model, it has separate positive and negative sections, draws in front of
	/// the axes and draws negative bars first.
	/// </summary>
	public class GlassCylinderBar2DModel : PredefinedBar2DModel {
		protected internal override bool ActualInFrontOfAxes {
			get { return true; }
		}
		protected internal override Bar2DDrawingOrder ActualDrawingOrder {
			get { return Bar2DDrawingOrder.NegativeThenPositive; }
		}
		public override string ModelName {
			get { return "Glass Cylinder"; }
		}

		public GlassCylinderBar2DModel() :
			base(
			new PredefinedBar2DSection("Bar2D/GlassCylinder.xaml", new Thickness(0, 9, 0, 18), 4, 9, 18, 0, 0, Bar2DStackedDrawingOrder.FromZeroToValue),
			new PredefinedBar2DSection("Bar2D/GlassCylinder.xaml", new Thickness(0, 22, 0, 18), 11, 9, 18, 0, 0, Bar2DStackedDrawingOrder.FromValueToZero)) {
		}
	}
	[Obsolete("The GlassCylinderModel class is obsolete now. Use the GlassCylinderBar2DModel class instead.")]
	public class GlassCylinderModel : GlassCylinderBar2DModel {
	}
	/// <summary>
	/// Symmetric and drawn behind the axes. It has the same Thickness, numbers and FromValueToZero
	/// order as the transparent model, but its own resource.
	/// </summary>
	public class GradientBar2DModel : SymmetricBar2DModel {
		protected internal override bool ActualInFrontOfAxes {
			get { return false; }
		}
		public override string ModelName {
			get { return "Gradient Bar"; }
		}

		public GradientBar2DModel() :
			base(new PredefinedBar2DSection("Bar2D/Gradient.xaml", new Thickness(1, 1, 1, 0), 0, 0, 0, 0, 2, Bar2DStackedDrawingOrder.FromValueToZero)) {
		}
	}
	/// <summary>
	/// Differs from the gradient model only in its resource path and name.
	/// </summary>
	public class BorderlessGradientBar2DModel : SymmetricBar2DModel {
		protected internal override bool ActualInFrontOfAxes {
			get { return false; }
		}
		public override string ModelName {
			get { return "Gradient Borderless Bar"; }
		}

		public BorderlessGradientBar2DModel() :
			base(new PredefinedBar2DSection("Bar2D/BorderlessGradient.xaml", new Thickness(1, 1, 1, 0), 0, 0, 0, 0, 2, Bar2DStackedDrawingOrder.FromValueToZero)) {
		}
	}
	/// <summary>
	/// Same Thickness, numbers and stacked order as the flat glass model, with its own resource.
	/// </summary>
	public class OutsetBar2DModel : SymmetricBar2DModel {
		protected internal override bool ActualInFrontOfAxes {
			get { return false; }
		}
		public override string ModelName {
			get { return "Outset Bar"; }
		}

		public OutsetBar2DModel() :
			base(new PredefinedBar2DSection("Bar2D/Outset.xaml", new Thickness(5, 5, 5, 0), 0, 0, 0, 0, 10, Bar2DStackedDrawingOrder.FromZeroToValue)) {
		}
	}
}
