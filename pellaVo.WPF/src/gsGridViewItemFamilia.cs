/*
 * A grid tile that shows a caption, either beside a square picture or centred over a solid colour,
 * plus an overlay that marks inactive items. The constructor builds three gradient brushes and
 * empty child elements. InitializeLayout puts the image, label and overlay on the content canvas,
 * and InitializeStyle sizes them and then calls RenderImage. RenderImage chooses the layout from
 * ItemColor and ItemImage, rewrites the stops of color_Normal in place, and then applies one
 * RenderImage* variant for the enabled, drag, selection and mode state. The ItemActive, ItemImage
 * and ItemColor setters all end in RenderImage, which does nothing until StyleInitialized is true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Media;
using System.IO;

namespace pellaVo.WPF
{
    /// <summary>
    /// A tile for the base grid view item that adds a picture or colour and an active-state
    /// overlay, and owns an optional picture stream that it releases on Dispose.
    /// </summary>
    public class gsGridViewItemFamilia : gsGridViewItem, IDisposable
    {
        #region Initialize
        /// <summary>
        /// All three brushes have the same shape. The top 29% is one colour, the bottom 69% is a
        /// second colour, and a hard band between 0.29 and 0.31 joins them. Each runs top to bottom
        /// at opacity 0.7.
        /// </summary>
        public gsGridViewItemFamilia()
            : base()
        {
            color_Normal = new LinearGradientBrush();
            color_Normal.StartPoint = new Point(0, 0);
            color_Normal.EndPoint = new Point(0, 1);
            color_Normal.GradientStops.Add(new GradientStop(Colors.DarkGray, 0));
            color_Normal.GradientStops.Add(new GradientStop(Colors.DarkGray, 0.29));
            color_Normal.GradientStops.Add(new GradientStop(Colors.Black, 0.31));
            color_Normal.GradientStops.Add(new GradientStop(Colors.Black, 1));
            color_Normal.Opacity = 0.7;

            color_Selected = new LinearGradientBrush();
            color_Selected.StartPoint = new Point(0, 0);
            color_Selected.EndPoint = new Point(0, 1);
            color_Selected.GradientStops.Add(new GradientStop(Colors.Orange, 0));
            color_Selected.GradientStops.Add(new GradientStop(Colors.Orange, 0.29));
            color_Selected.GradientStops.Add(new GradientStop(Colors.DarkOrange, 0.31));
            color_Selected.GradientStops.Add(new GradientStop(Colors.DarkOrange, 1));
            color_Selected.Opacity = 0.7;

            color_Hover = new LinearGradientBrush();
            color_Hover.StartPoint = new Point(0, 0);
            color_Hover.EndPoint = new Point(0, 1);
            color_Hover.GradientStops.Add(new GradientStop(Colors.Green, 0));
            color_Hover.GradientStops.Add(new GradientStop(Colors.Green, 0.29));
            color_Hover.GradientStops.Add(new GradientStop(Colors.DarkGreen, 0.31));
            color_Hover.GradientStops.Add(new GradientStop(Colors.DarkGreen, 1));
            color_Hover.Opacity = 0.7;

            // Unselected items use color_Normal. RenderImage later edits this same brush object,
            // so any element already painted with it changes along with it.
            this.elementBackground = this.color_Normal;
            this.elementBorderThickness = new Thickness(2);
            this.elementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
            this.elementButtonTextBackground.Opacity = 1;
            this.elementButtonTextForeground = new SolidColorBrush(Colors.White);

            // The child elements are created here so that setters and Arrange can touch them
            // safely, but they join the canvas only in InitializeLayout. _ContentIsEnabled is
            // replaced there by a clone from gsDictionaryManager.
            this._ContentImage = new Image();
            this._LabelMaskBorder = new Border();
            this._ContentLabel = new Label();
            this._ContentText = new AccessText();
            this._ContentIsEnabled = new Viewbox();
        }
        /// <summary>
        /// Copies code, order, text, state, flags, selection, row, picture and active flag. The
        /// picture stream and colour start empty. prepared is reset so the copy is prepared again.
        /// </summary>
        public gsGridViewItemFamilia(gsGridViewItemFamilia org)
            : this()
        {
            this.itemCodigo = org.itemCodigo;
            this.itemOrder = org.itemOrder;
            this.itemText = org.itemText;
            this.itemState = org.itemState;
            this.itemRender = org.itemRender;
            this.itemSelectable = org.itemSelectable;
            this.itemSelected = org.ItemSelected;
            this.itemImage = org.itemImage;
            this.itemActive = org.itemActive;
            this.Row = org.Row;
            this.prepared = false;
        }
        #endregion
        #region IDisposable
        /// <summary>
        /// This is the usual dispose pattern. Dispose(true) runs once, and the finalizer is
        /// suppressed so the cleanup does not run a second time.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
        ~gsGridViewItemFamilia()
        {
            Dispose(false);
        }
        bool disposed = false;
        /// <summary>
        /// The disposing flag is not read, so the finalizer path and the explicit path do the same
        /// work: they drop the image reference and dispose ItemImageMS. The disposed flag turns any
        /// later call into a no-op.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                this.itemImage = null;
                if (this.ItemImageMS != null)
                {
                    this.ItemImageMS.Dispose();
                }
                this.disposed = true;
            }
        }
        #endregion
        #region ComponentStateVariables
        protected bool itemActive;
        /// <summary>
        /// A change re-renders through SetDecorator and RenderImage. A false value shows the
        /// overlay only in SelectionONEPLUS or Edit mode.
        /// </summary>
        public bool ItemActive
        {
            get { return this.itemActive; }
            set
            {
                this.itemActive = value; this.SetDecorator();
            }
        }
        protected ImageSource itemImage;
        /// <summary>
        /// Assigning a picture switches the label to the narrow left-aligned layout beside the
        /// picture on the next render, unless ItemColor is set.
        /// </summary>
        public ImageSource ItemImage
        {
            get { return this.itemImage; }
            set
            {
                this.itemImage = value; this.SetImage();
            }
        }
        /// <summary>
        /// Not read in this class. Dispose closes it, so a stream assigned here belongs to the
        /// item.
        /// </summary>
        public MemoryStream ItemImageMS;
        /// <summary>
        /// Null means the picture-or-text layout. A value is an ARGB colour packed as alpha, red,
        /// green, blue from the high byte down, and it takes precedence over ItemImage.
        /// </summary>
        private int? itemColor = null;
        public int? ItemColor
        {
            get { return this.itemColor; }
            set
            {
                this.itemColor = value; this.RenderImage();
            }
        }
        /// <summary>
        /// AccessText treats an underscore before a character as an access-key marker and does not
        /// show it, so itemText is not always displayed exactly as stored.
        /// </summary>
        protected override void SetText()
        {
            this._ContentText.Text = this.itemText;
        }
        private void SetImage()
        {
            this.RenderImage();
        }
        private void SetDecorator()
        {
            this.RenderImage();
        }
        /// <summary>
        /// Both text brushes are copied onto the label in InitializeLayout and again in every
        /// ArrangeChildElements. Their setters call InitializeStyle, which does nothing before the
        /// component is initialized.
        /// </summary>
        private Brush elementButtonTextBackground;
        private Brush elementButtonTextForeground;
        #region ComponentVirtualProperties
        public Brush ElementButtonTextBackground
        {
            get { return this.elementButtonTextBackground; }
            set
            {
                this.elementButtonTextBackground = value; this.InitializeStyle();
            }
        }
        public Brush ElementButtonTextForeground
        {
            get { return this.elementButtonTextForeground; }
            set
            {
                this.elementButtonTextForeground = value; this.InitializeStyle();
            }
        }
        #endregion
        #endregion
        #region ComponentVisualElements
        private Border _LabelMaskBorder;
        private Label _ContentLabel;
        private Image _ContentImage;
        private AccessText _ContentText;
        private Viewbox _ContentIsEnabled;
        #endregion
        #region Colors
        private LinearGradientBrush color_Normal;
        private LinearGradientBrush color_Selected;
        private LinearGradientBrush color_Hover;
        #endregion
        #region ComponentVisual
        /// <summary>
        /// The component must be initialized first, or nothing is built. Children are added in the
        /// order image, label, overlay, so the overlay is drawn on top of both.
        /// </summary>
        protected override void InitializeLayout()
        {
            if (this.ComponentInitialized)
            {
                base.InitializeLayout();

                this._ContentImage.VerticalAlignment = System.Windows.VerticalAlignment.Center;

                this._LabelMaskBorder.Background = new SolidColorBrush(Colors.White);
                this._LabelMaskBorder.CornerRadius = new CornerRadius(10, 10, 10, 10);
                // This is a provisional size only. ArrangeChildElements resets the mask width to
                // the canvas width and keeps the height at 100.
                this._LabelMaskBorder.Width = this.Width - this.ElementBorderThickness.Left * 4;
                this._LabelMaskBorder.Height = 100;

                this._ContentCanvas.Children.Add(this._ContentImage);

                this._ContentLabel.Background = ElementButtonTextBackground;
                this._ContentLabel.VerticalContentAlignment = VerticalAlignment.Center;
                this._ContentLabel.HorizontalContentAlignment = HorizontalAlignment.Left;
                // The white rounded Border, rendered through a VisualBrush, acts as the label's
                // opacity mask, so only the area inside its rounded shape shows.
                this._ContentLabel.OpacityMask = new VisualBrush(_LabelMaskBorder);
                this._ContentLabel.Foreground = ElementButtonTextForeground;

                // The negative margin pulls the text 4 units outward on every side inside the
                // label.
                this._ContentText.Margin = new Thickness(-4, -4, -4, -4);
                this._ContentText.TextAlignment = System.Windows.TextAlignment.Left;
                this._ContentText.TextWrapping = System.Windows.TextWrapping.Wrap;
                // The text wraps across lines, and text that still does not fit ends in an
                // ellipsis at a character boundary.
                this._ContentText.TextTrimming = System.Windows.TextTrimming.CharacterEllipsis;
                this._ContentLabel.Content = this._ContentText;
                this._ContentCanvas.Children.Add(this._ContentLabel);

                // This replaces the placeholder Viewbox from the constructor. The overlay starts
                // hidden, and only RenderImage shows it, in the modes it checks.
                this._ContentIsEnabled = (Viewbox)gsDictionaryManager.ResourceIsActiveClone();
                this._ContentIsEnabled.Opacity = 0.7;
                this._ContentIsEnabled.Stretch = System.Windows.Media.Stretch.Fill;
                this._ContentIsEnabled.Visibility = System.Windows.Visibility.Hidden;
                this._ContentCanvas.Children.Add(this._ContentIsEnabled);
            }
        }
        /// <summary>
        /// The order matters here. ArrangeChildElements sets the canvas size first, and RenderImage
        /// then compares the label width against that size to decide whether to reposition.
        /// </summary>
        protected override void InitializeStyle()
        {
            if (this.ComponentInitialized)
            {
                base.InitializeStyle();

                this.ArrangeChildElements();
                this.RenderImage();
            }
        }
        /// <summary>
        /// The layout comes entirely from the content border size. Example: a 200×60 border with
        /// thickness 2 gives a 196×56 canvas, a 52×52 image at (2,2), and a 136×52 label at (60,2).
        /// Any exception is swallowed, so the remaining steps are skipped silently.
        /// </summary>
        protected override void ArrangeChildElements()
        {
            base.ArrangeChildElements();

            try
            {
                this._ContentLabel.Background = ElementButtonTextBackground;
                this._ContentLabel.Foreground = ElementButtonTextForeground;

                this._ContentCanvas.Width = this._ContentBorder.Width - this.ElementBorderThickness.Left * 2;
                this._ContentCanvas.Height = this._ContentBorder.Height - this.ElementBorderThickness.Left * 2;

                this._LabelMaskBorder.Width = this._ContentCanvas.Width;
                this._LabelMaskBorder.Height = 100;

                this._ContentLabel.FontSize = 13;
                // The label width is the canvas width minus a square slot the height of the
                // canvas, minus a 4-unit gap, which leaves room for the image on the left.
                this._ContentLabel.Width = this._ContentCanvas.Width - this._ContentCanvas.Height - 4;
                this._ContentLabel.Height = this._ContentCanvas.Height - 4;
                this._ContentLabel.MaxHeight = this._ContentCanvas.Height - 4;

                this._ContentImage.Width = ((double)this._ContentCanvas.Height - 4);
                this._ContentImage.Height = this._ContentCanvas.Height - 4;

                this._ContentIsEnabled.Width = this._ContentCanvas.Width;
                this._ContentIsEnabled.Height = this._ContentCanvas.Height;

                this.PosicionaLeftTop(this._ContentLabel, this._ContentCanvas.Height + 4, 2);
                this.PosicionaLeftTop(this._ContentImage, 2, 2);
                this.PosicionaLeftTop(this._ContentIsEnabled, 0, 0);
            }
            catch { }
        }
        /// <summary>
        /// There are three layouts. With a 196×56 canvas, a colour or no picture gives a centred
        /// label 196 wide at x=0, and a picture gives a left-aligned label 136 wide at x=60. A move
        /// happens only when the current width differs from the target.
        /// </summary>
        protected override void RenderImage()
        {
            if (this.StyleInitialized)
            {
                // In colour mode all four stops share one colour, so color_Normal becomes a solid
                // fill and the picture is hidden.
                if (this.ItemColor != null)
                {
                    if (this._ContentLabel.Width != this._ContentCanvas.Width)
                    {
                        this._ContentLabel.Width = this._ContentCanvas.Width;
                        this._ContentLabel.HorizontalContentAlignment = HorizontalAlignment.Center;
                        PosicionaLeftTop(this._ContentLabel, 0, 2);
                    }

                    this.color_Normal.GradientStops.Clear();
                    // The int is unpacked byte by byte from the high end. For -16776961
                    // (0xFF0000FF), alpha is 255, red 0, green 0 and blue 255. Masking with 0xFF
                    // discards the sign bits that the shift brings in for negative values.
                    Color color = Color.FromArgb((byte)((this.ItemColor.Value >> 0x18) & 0xFF), (byte)((this.ItemColor.Value >> 0x10) & 0xFF),
                                                        (byte)((this.ItemColor.Value >> 0x8) & 0xFF), (byte)(this.ItemColor.Value & 0xFF));
                    this.color_Normal.GradientStops.Add(new GradientStop(color, 0));
                    this.color_Normal.GradientStops.Add(new GradientStop(color, 0.29));
                    this.color_Normal.GradientStops.Add(new GradientStop(color, 0.31));
                    this.color_Normal.GradientStops.Add(new GradientStop(color, 1));
                    this.color_Normal.Opacity = 0.7;
                    this._ContentImage.Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    if (this.ItemImage != null)
                    {
                        if (this._ContentLabel.Width != (this._ContentCanvas.Width - this._ContentCanvas.Height - 4))
                        {
                            this._ContentLabel.Width = this._ContentCanvas.Width - this._ContentCanvas.Height - 4;
                            this._ContentLabel.HorizontalContentAlignment = HorizontalAlignment.Left;
                            PosicionaLeftTop(this._ContentLabel, this._ContentCanvas.Height + 4, 2);
                        }
                    }
                    else
                    {
                        if (this._ContentLabel.Width != this._ContentCanvas.Width)
                        {
                            this._ContentLabel.Width = this._ContentCanvas.Width;
                            this._ContentLabel.HorizontalContentAlignment = HorizontalAlignment.Center;
                            PosicionaLeftTop(this._ContentLabel, 0, 2);
                        }
                    }
                    // The default stops must be written back here because colour mode may have
                    // overwritten them earlier. gsCore.HighContrast chooses between the grey-black
                    // pair and the blue pair.
                    if (gsCore.HighContrast == false)
                    {
                        this.color_Normal.GradientStops.Clear();
                        this.color_Normal.GradientStops.Add(new GradientStop(Colors.DarkGray, 0));
                        this.color_Normal.GradientStops.Add(new GradientStop(Colors.DarkGray, 0.29));
                        this.color_Normal.GradientStops.Add(new GradientStop(Colors.Black, 0.31));
                        this.color_Normal.GradientStops.Add(new GradientStop(Colors.Black, 1));
                        this.color_Normal.Opacity = 0.7;
                    }
                    else
                    {
                        this.color_Normal.GradientStops.Clear();
                        this.color_Normal.GradientStops.Add(new GradientStop(Color.FromRgb(188, 198, 222), 0));
                        this.color_Normal.GradientStops.Add(new GradientStop(Color.FromRgb(188, 198, 222), 0.29));
                        this.color_Normal.GradientStops.Add(new GradientStop(Color.FromRgb(74, 101, 169), 0.31));
                        this.color_Normal.GradientStops.Add(new GradientStop(Color.FromRgb(74, 101, 169), 1));
                        this.color_Normal.Opacity = 0.7;
                    }
                    this._ContentImage.Visibility = System.Windows.Visibility.Visible;
                }

                // A disabled item always gets the disabled look, and neither drag state nor
                // selection is considered.
                if (this.IsEnabled == false) { this.RenderImageDisabled(); }
                else
                {
                    switch (this.dragState)
                    {
                        case gsGridViewItem.DragStateEnum.Normal:
                            {
                                // A selected item in a non-selection mode gets RenderImageNormal.
                                // In this class that sets the same orange border and
                                // color_Selected background as RenderImageSelected.
                                if (this.itemSelected == true)
                                {
                                    if (this.GridViewMode == gsEnum.ButtonsGridModeEnum.Selection ||
                                         this.GridViewMode == gsEnum.ButtonsGridModeEnum.SelectionONEPLUS ||
                                         this.GridViewMode == gsEnum.ButtonsGridModeEnum.SelectionONE)
                                    { this.RenderImageSelected(); } else { this.RenderImageNormal(); }
                                }
                                else { this.RenderImageUnselected(); }

                                // The overlay is changed only in these two modes. In any other
                                // mode it keeps whatever visibility it last had, which is hidden
                                // after InitializeLayout.
                                if (this.GridViewMode == gsEnum.ButtonsGridModeEnum.SelectionONEPLUS ||
                                     this.GridViewMode == gsEnum.ButtonsGridModeEnum.Edit)
                                {
                                    if (this.itemActive == true) { this._ContentIsEnabled.Visibility = System.Windows.Visibility.Hidden; }
                                    else { this._ContentIsEnabled.Visibility = System.Windows.Visibility.Visible; }
                                }
                            }; break;
                        case gsGridViewItem.DragStateEnum.Drag: { this.RenderImageDragging(); } break;
                    }
                }
            }
        }
        /// <summary>
        /// The render variants share one pattern. Each sets the tile opacity, a new border brush, a
        /// background, and the picture source, and the source is assigned only when it differs. The
        /// inner catch makes a failed source assignment harmless, and the outer catch covers an
        /// unbuilt border.
        /// </summary>
        protected override void RenderImageNormal()
        {
            try
            {
                this.Opacity = 1;
                this.elementBorderBrush = new SolidColorBrush(Color.FromRgb(245, 130, 32));
                this._ContentBorder.BorderBrush = this.ElementBorderBrush;
                this.elementBackground = this.color_Selected;
                this._ContentBorder.Background = this.ElementBackground;
                try { if (this._ContentImage.Source != this.ItemImage) { this._ContentImage.Source = this.ItemImage; } } catch { }
            }
            catch { }
        }
        protected override void RenderImageSelected()
        {
            try
            {
                this.Opacity = 1;
                this.elementBorderBrush = new SolidColorBrush(Color.FromRgb(245, 130, 32));
                this._ContentBorder.BorderBrush = this.ElementBorderBrush;
                this.elementBackground = this.color_Selected;
                this._ContentBorder.Background = this.ElementBackground;
                try { if (this._ContentImage.Source != this.ItemImage) { this._ContentImage.Source = this.ItemImage; } } catch { }
            }
            catch { }
        }
        protected override void RenderImageUnselected()
        {
            try
            {
                this.Opacity = 1;
                // The border is black at 30% opacity over color_Normal, so this state shows
                // whatever color_Normal holds: the default gradient or the solid colour from
                // ItemColor.
                this.elementBorderBrush = new SolidColorBrush(Colors.Black); this.elementBorderBrush.Opacity = 0.3;
                this._ContentBorder.BorderBrush = this.ElementBorderBrush;
                this.elementBackground = this.color_Normal;
                this._ContentBorder.Background = this.ElementBackground;
                try { if (this._ContentImage.Source != this.ItemImage) { this._ContentImage.Source = this.ItemImage; } } catch { }
            }
            catch { }
        }
        /// <summary>
        /// While dragging, the tile uses a solid green border and the green color_Hover gradient.
        /// </summary>
        protected override void RenderImageDragging()
        {
            try
            {
                this.Opacity = 1;
                this.elementBorderBrush = new SolidColorBrush(Colors.Green);
                this._ContentBorder.BorderBrush = this.ElementBorderBrush;
                this.elementBackground = this.color_Hover;
                this._ContentBorder.Background = this.ElementBackground;
                try { if (this._ContentImage.Source != this.ItemImage) { this._ContentImage.Source = this.ItemImage; } } catch { }
            }
            catch { }
        }
        /// <summary>
        /// A disabled tile is drawn at half opacity with a transparent border and background, so
        /// only the picture and label stay visible.
        /// </summary>
        protected override void RenderImageDisabled()
        {
            try
            {
                this.Opacity = 0.5;
                this.elementBorderBrush = new SolidColorBrush(Colors.Transparent);
                this._ContentBorder.BorderBrush = this.ElementBorderBrush;
                this.elementBackground = new SolidColorBrush(Colors.Transparent);
                this._ContentBorder.Background = this.ElementBackground;
                try { if (this._ContentImage.Source != this.ItemImage) { this._ContentImage.Source = this.ItemImage; } } catch { }
            }
            catch { }
        }
        /// <summary>
        /// This runs after the base click styling and applies the same orange border and
        /// color_Selected background as the selected state.
        /// </summary>
        protected override void SetStyleClick()
        {
            base.SetStyleClick();

            this.elementBorderBrush = new SolidColorBrush(Color.FromRgb(245, 130, 32));
            this._ContentBorder.BorderBrush = this.ElementBorderBrush;
            this.elementBackground = this.color_Selected;
            this._ContentBorder.Background = this.ElementBackground;
        }
        /// <summary>
        /// This runs after the base hold styling and applies the green border and color_Hover
        /// background that dragging also uses.
        /// </summary>
        protected override void SetStyleClickHold()
        {
            base.SetStyleClickHold();

            this.elementBorderBrush = new SolidColorBrush(Colors.Green);
            this._ContentBorder.BorderBrush = this.ElementBorderBrush;
            this.elementBackground = this.color_Hover;
            this._ContentBorder.Background = this.ElementBackground;
        }
        #endregion
    }
}
