/*
 * A grid tile that shows only an image, with a caption strip along its bottom edge, star and
 * has-children badges in the top corners, and an inactive overlay on top. The public flag and
 * image setters store their value and call RenderImage, which does nothing until the base
 * StyleInitialized flag is set. Because of that, values set early are applied later, when
 * InitializeStyle runs its own RenderImage. InitializeLayout adds the children to the base canvas,
 * ArrangeChildElements sizes and places them, and RenderImage picks border and background brushes
 * from the enabled state, drag state, selection and grid mode. Dispose releases the MemoryStream
 * held in ItemImageMS.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.IO;


namespace pellaVo.WPF
{
    public class gsGridViewItemImageOnly : gsGridViewItem, IDisposable
    {
        protected bool itemActive = false;
        protected bool itemFavorito = false;
        protected ImageSource itemImage = null;
        protected bool itemHasChildren = false;
        /// <summary>
        /// Disposal in Dispose is this class's only use of this stream. Whatever stream is put here
        /// is disposed together with the item.
        /// </summary>
        public MemoryStream ItemImageMS = null;

        /// <summary>
        /// Caption strip brushes; they are copied onto the label both in InitializeLayout and on
        /// every ArrangeChildElements pass.
        /// </summary>
        private Brush elementButtonTextBackground;
        private Brush elementButtonTextForeground;

        /// <summary>
        /// This border is never added to the canvas. It only serves as the VisualBrush source of
        /// the label's opacity mask, which gives the caption strip rounded bottom corners
        /// (CornerRadius 0,0,10,10 rounds bottom-right and bottom-left).
        /// </summary>
        private Border _LabelMaskBorder = null;
        private Label _ContentLabel = null;
        private Image _ContentImage = null;
        private AccessText _ContentText = null;
        /// <summary>
        /// The Viewbox made in the constructor is replaced in InitializeLayout by a clone from
        /// gsDictionaryManager; that clone is the one added to the canvas.
        /// </summary>
        private Viewbox _ContentIsEnabled = null;

        private Image _ContentImageFavorito = null;
        private Image _ContentImageHasChildren = null;
        /// <summary>
        /// Built once per item and reused by every render call, so changing one of these brushes
        /// alters every later render of this item.
        /// </summary>
        private LinearGradientBrush color_Normal = null;
        private LinearGradientBrush color_Selected = null;
        private LinearGradientBrush color_Hover = null;
        private bool disposed = false;

        #region " Public properties "

        /// <summary>
        /// The setter stores the flag first and then re-renders, so RenderImage reads the new
        /// value. Before the style is initialised the render is a no-op, and the flag shows up on
        /// the first InitializeStyle.
        /// </summary>
        public bool ItemHasChildren
        {
            get { return itemHasChildren; }
            set
            {
                itemHasChildren = value;
                SetHasChildren();
            }
        }

        public bool ItemFavorito
        {
            get { return itemFavorito; }
            set
            {
                itemFavorito = value;
                SetFavorito();
            }
        }

        public bool ItemActive
        {
            get { return itemActive; }
            set
            {
                itemActive = value;
                SetDecorator();
            }
        }

        public ImageSource ItemImage
        {
            get { return itemImage; }
            set
            {
                itemImage = value;
                SetImage();
            }
        }

        #endregion


        #region " Protected methods "

        /// <summary>
        /// _ContentText exists from the constructor on, so text can be set before layout; it only
        /// becomes visible once InitializeLayout puts it inside the label.
        /// </summary>
        protected override void SetText()
        {
            _ContentText.Text = itemText;
        }

        #endregion

        /// <summary>
        /// All four Set helpers redraw the whole tile through RenderImage, not just the part that
        /// changed.
        /// </summary>
        private void SetImage()
        {
            RenderImage();
        }

        private void SetDecorator()
        {
            RenderImage();
        }

        private void SetFavorito()
        {
            RenderImage();
        }

        private void SetHasChildren()
        {
            RenderImage();
        }

        #region " Appearance properties "

        /// <summary>
        /// Setting either caption brush reruns InitializeStyle, which includes a full arrange and
        /// render, but only once ComponentInitialized is true. Before that the brush is just
        /// stored, and InitializeLayout applies it.
        /// </summary>
        public Brush ElementButtonTextBackground
        {
            get { return elementButtonTextBackground; }
            set
            {
                elementButtonTextBackground = value;
                InitializeStyle();
            }
        }

        public Brush ElementButtonTextForeground
        {
            get { return elementButtonTextForeground; }
            set
            {
                elementButtonTextForeground = value;
                InitializeStyle();
            }
        }

        #endregion


        #region " Public constructor/finalize "

        /// <summary>
        /// Every child element is created here but only added to the canvas by InitializeLayout, so
        /// setters and SetText can touch them before layout without null checks.
        /// </summary>
        public gsGridViewItemImageOnly()
            : base()
        {
            elementBorderThickness = new Thickness(0);

            elementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
            elementButtonTextBackground.Opacity = 1;
            elementButtonTextForeground = new SolidColorBrush(Colors.White);

            // This later value, 2, is the thickness in effect after construction.
            // ArrangeChildElements uses its Left value to shrink the canvas by 4 on each axis.
            elementBorderThickness = new Thickness(2);

            #region Cores

            // All three gradients run top to bottom with a near-hard split: a lighter band over
            // the top 29 to 31 percent, then a darker colour to the bottom, drawn at 70 percent
            // opacity.
            color_Normal = new LinearGradientBrush();
            color_Normal.StartPoint = new Point(0, 0);
            color_Normal.EndPoint = new Point(0, 1);
            color_Normal.GradientStops.Add(new GradientStop(Colors.DarkGray, 0.0));
            color_Normal.GradientStops.Add(new GradientStop(Colors.DarkGray, 0.29));
            color_Normal.GradientStops.Add(new GradientStop(Colors.Black, 0.31));
            color_Normal.GradientStops.Add(new GradientStop(Colors.Black, 1));
            color_Normal.Opacity = 0.7;

            color_Selected = new LinearGradientBrush();
            color_Selected.StartPoint = new Point(0, 0);
            color_Selected.EndPoint = new Point(0, 1);
            color_Selected.GradientStops.Add(new GradientStop(Colors.Orange, 0.0));
            color_Selected.GradientStops.Add(new GradientStop(Colors.Orange, 0.29));
            color_Selected.GradientStops.Add(new GradientStop(Colors.DarkOrange, 0.31));
            color_Selected.GradientStops.Add(new GradientStop(Colors.DarkOrange, 1));
            color_Selected.Opacity = 0.7;

            color_Hover = new LinearGradientBrush();
            color_Hover.StartPoint = new Point(0, 0);
            color_Hover.EndPoint = new Point(0, 1);
            color_Hover.GradientStops.Add(new GradientStop(Colors.Green, 0.0));
            color_Hover.GradientStops.Add(new GradientStop(Colors.Green, 0.29));
            color_Hover.GradientStops.Add(new GradientStop(Colors.DarkGreen, 0.31));
            color_Hover.GradientStops.Add(new GradientStop(Colors.DarkGreen, 1));
            color_Hover.Opacity = 0.7;


            #endregion

            #region " Create components "

            _ContentImage = new Image();
            _LabelMaskBorder = new Border();
            _ContentLabel = new Label();
            _ContentText = new AccessText();
            _ContentIsEnabled = new Viewbox();
            _ContentImageFavorito = new Image();
            _ContentImageHasChildren = new Image();

            #endregion
        }

        /// <summary>
        /// Copies the data fields, image and active flag. Favourite and has-children flags are not
        /// copied and keep their defaults.
        /// </summary>
        public gsGridViewItemImageOnly(gsGridViewItemImageOnly org)
            : this()
        {
            // The selection flag is read through org.ItemSelected rather than the field; the
            // favourite and has-children flags are left at false.
            itemCodigo = org.itemCodigo;
            itemOrder = org.itemOrder;
            itemText = org.itemText;
            itemState = org.itemState;
            itemRender = org.itemRender;
            itemSelectable = org.itemSelectable;
            itemSelected = org.ItemSelected;
            itemImage = org.itemImage;
            itemActive = org.itemActive;
            Row = org.Row;

            this.prepared = false;
        }



        #region IDisposable Members

        /// <summary>
        /// The finalizer does not need to run once Dispose has done the work, so it is suppressed
        /// here.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~gsGridViewItemImageOnly()
        {
            Dispose(false);
        }

        /// <summary>
        /// Both the explicit and the finalizer paths do the same work, including disposing
        /// ItemImageMS. The disposed flag makes any later call a no-op.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposed == false)
            {
                #region Dispose Managed Resources
                itemImage = null;
                if (ItemImageMS != null)
                    ItemImageMS.Dispose();

                _ContentImage = null;
                _ContentImageFavorito = null;
                _ContentImageHasChildren = null;
                _ContentIsEnabled = null;
                #endregion

                disposed = true;
            }
        }

        #endregion

        #endregion

        #region " Protected methods "

        /// <summary>
        /// Does nothing until the base reports ComponentInitialized. The order of Children.Add sets
        /// the stacking order: image at the bottom, then caption label, star badge, has-children
        /// badge, and the inactive overlay on top.
        /// </summary>
        protected override void InitializeLayout()
        {
            if (ComponentInitialized == true)
            {
                base.InitializeLayout();

                _ContentImage.VerticalAlignment = VerticalAlignment.Center;

                _LabelMaskBorder.Background = new SolidColorBrush(Colors.White);
                _LabelMaskBorder.CornerRadius = new CornerRadius(0, 0, 10, 10);
                // Provisional width; with thickness 2 this is Width minus 8. ArrangeChildElements
                // later resets it to the canvas width.
                _LabelMaskBorder.Width = Width - ElementBorderThickness.Left * 4;
                // The fixed mask height of 100 is taller than the label usually gets, since the
                // label's MaxHeight is half the canvas. The rounded bottom corners line up with
                // the label's bottom edge.
                _LabelMaskBorder.Height = 100;

                _ContentCanvas.Children.Add(_ContentImage);

                _ContentLabel.Background = ElementButtonTextBackground;
                _ContentLabel.VerticalContentAlignment = VerticalAlignment.Top;
                _ContentLabel.HorizontalContentAlignment = HorizontalAlignment.Center;
                _ContentLabel.OpacityMask = new VisualBrush(_LabelMaskBorder);
                _ContentLabel.Foreground = ElementButtonTextForeground;

                // The negative margin pulls the text into the Label's default padding, leaving
                // more room for wrapped lines before the ellipsis cuts in.
                _ContentText.Margin = new Thickness(-4, -4, -4, -4);
                _ContentText.TextAlignment = TextAlignment.Center;
                _ContentText.TextWrapping = TextWrapping.Wrap;
                _ContentText.TextTrimming = TextTrimming.CharacterEllipsis;

                _ContentLabel.Content = _ContentText;
                _ContentCanvas.Children.Add(_ContentLabel);


                // Each tile gets its own clone, because one WPF element can only have a single
                // parent. The cast throws InvalidCastException if the resource is not a Viewbox.
                _ContentIsEnabled = (Viewbox)gsDictionaryManager.ResourceIsActiveClone();
                _ContentIsEnabled.Opacity = 0.7;
                _ContentIsEnabled.Stretch = System.Windows.Media.Stretch.Fill;
                _ContentIsEnabled.Visibility = System.Windows.Visibility.Hidden;

                gsResourceManager.AssignImage(_ContentImageFavorito, gsCore.Star);
                _ContentImageFavorito.Width = 20;
                _ContentImageFavorito.Height = 20;
                // Both badges start hidden; RenderImage shows them from the favourite and
                // has-children flags.
                _ContentImageFavorito.Visibility = System.Windows.Visibility.Hidden;
                _ContentCanvas.Children.Add(_ContentImageFavorito);

                gsResourceManager.AssignImage(_ContentImageHasChildren, gsCore.HasChildren);
                _ContentImageHasChildren.Width = 20;
                _ContentImageHasChildren.Height = 20;
                _ContentImageHasChildren.Visibility = System.Windows.Visibility.Hidden;
                _ContentCanvas.Children.Add(_ContentImageHasChildren);

                _ContentCanvas.Children.Add(_ContentIsEnabled);
            }
        }

        /// <summary>
        /// The order matters: base style first, then sizes and positions, then brushes and
        /// visibility, so rendering runs against arranged elements.
        /// </summary>
        protected override void InitializeStyle()
        {
            if (ComponentInitialized == true)
            {
                base.InitializeStyle();
                ArrangeChildElements();
                RenderImage();
            }
        }

        protected override void ArrangeChildElements()
        {
            base.ArrangeChildElements();

            // Any exception while arranging is swallowed, which can leave the elements only partly
            // sized or placed.
            try
            {
                _ContentLabel.Background = ElementButtonTextBackground;
                _ContentLabel.Foreground = ElementButtonTextForeground;

                // The Left thickness is used for both axes. Example: a 120x120 border with
                // thickness 2 gives a 116x116 canvas, a label capped at 58 high, an overlay 94
                // high, and a star badge at x = 92.
                _ContentCanvas.Width = _ContentBorder.Width - ElementBorderThickness.Left * 2;
                _ContentCanvas.Height = _ContentBorder.Height - ElementBorderThickness.Left * 2;

                _LabelMaskBorder.Width = _ContentCanvas.Width;
                _LabelMaskBorder.Height = 100;
                _ContentLabel.FontSize = 13;
                _ContentLabel.Width = _ContentCanvas.Width;
                _ContentLabel.MaxHeight = _ContentCanvas.Height / 2;

                _ContentImage.Width = _ContentCanvas.Width;
                _ContentImage.Height = _ContentCanvas.Height;
                _ContentIsEnabled.Width = _ContentCanvas.Width;
                _ContentIsEnabled.Height = _ContentCanvas.Height - 22;

                _ContentImageFavorito.Width = 20;
                _ContentImageFavorito.Height = 20;

                _ContentImageHasChildren.Width = 20;
                _ContentImageHasChildren.Height = 20;

                // The label is anchored to the canvas bottom-left, so it grows upward as its text
                // wraps, up to MaxHeight.
                _ContentLabel.SetValue(Canvas.LeftProperty, 0.0);
                _ContentLabel.SetValue(Canvas.BottomProperty, 0.0);

                // The image and overlay sit 4 below the top. The star badge sits 24 in from the
                // right edge (its 20 width plus a 4 gap), and the has-children badge sits at 4,4.
                PosicionaLeftTop(_ContentImage, 0, 4);
                PosicionaLeftTop(_ContentIsEnabled, 0, 4);
                PosicionaLeftTop(_ContentImageFavorito, _ContentCanvas.Width - 24, 4);
                PosicionaLeftTop(_ContentImageHasChildren, 4, 4);
            }
            catch
            {
            }

        } //ArrangeChildElements



        /// <summary>
        /// Does nothing before StyleInitialized. A disabled item always gets the disabled look
        /// whatever its selection or drag state. The badges are updated in every branch, including
        /// the disabled one.
        /// </summary>
        protected override void RenderImage()
        {
            if (StyleInitialized == true)
            {
                if (IsEnabled == false)
                {
                    RenderImageDisabled();
                }
                else
                {
                    switch (dragState)
                    {
                        case DragStateEnum.Normal:
                            if (itemSelected == true)
                            {
                                // A selected item gets the selected look only in the three
                                // selection modes. In other modes it falls to RenderImageNormal,
                                // which draws the same orange look.
                                if (GridViewMode == gsEnum.ButtonsGridModeEnum.SelectionONE ||
                                    GridViewMode == gsEnum.ButtonsGridModeEnum.SelectionONEPLUS ||
                                    GridViewMode == gsEnum.ButtonsGridModeEnum.Selection)
                                {
                                    RenderImageSelected();
                                }
                                else
                                {
                                    RenderImageNormal();
                                }
                            }
                            else
                            {
                                RenderImageUnselected();
                            }
                            // The inactive overlay is switched only in SelectionONEPLUS and Edit
                            // modes. In other modes it keeps its previous visibility, which starts
                            // out hidden.
                            if (GridViewMode == gsEnum.ButtonsGridModeEnum.SelectionONEPLUS ||
                                GridViewMode == gsEnum.ButtonsGridModeEnum.Edit)
                            {
                                if (itemActive == true)
                                {
                                    _ContentIsEnabled.Visibility = System.Windows.Visibility.Hidden;
                                }
                                else
                                {
                                    _ContentIsEnabled.Visibility = System.Windows.Visibility.Visible;
                                }
                            }

                            break;

                        // Drag states other than Normal and Drag leave the border and background
                        // unchanged.
                        case DragStateEnum.Drag:
                            RenderImageDragging();
                            break;
                    }
                }

                if (ItemFavorito == true)
                {
                    _ContentImageFavorito.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    _ContentImageFavorito.Visibility = System.Windows.Visibility.Hidden;
                }

                if (ItemHasChildren == true)
                {
                    _ContentImageHasChildren.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    _ContentImageHasChildren.Visibility = System.Windows.Visibility.Hidden;
                }

            } //if (StyleInitialized == true)

        } //RenderImage

        protected override void RenderImageNormal()
        {
            try
            {
                // Resets the 0.5 opacity that RenderImageDisabled may have left behind.
                if (Opacity != 1) Opacity = 1;

                elementBorderBrush = new SolidColorBrush(Color.FromRgb(245, 130, 32));
                _ContentBorder.BorderBrush = ElementBorderBrush;

                elementBackground = color_Selected;
                _ContentBorder.Background = ElementBackground;

                try
                {
                    // The source is reassigned only when it changed, so a repeated render does not
                    // reset the image. Any error here is swallowed separately, so the border and
                    // background changes still stand.
                    if (_ContentImage.Source != ItemImage)
                        _ContentImage.Source = ItemImage;
                }
                catch
                { }
            }
            catch
            { }
        }

        protected override void RenderImageSelected()
        {
            try
            {
                if (Opacity != 1) Opacity = 1;

                elementBorderBrush = new SolidColorBrush(Color.FromRgb(245, 130, 32));
                _ContentBorder.BorderBrush = ElementBorderBrush;

                elementBackground = color_Selected;
                _ContentBorder.Background = ElementBackground;

                try
                {
                    if (_ContentImage.Source != ItemImage)
                        _ContentImage.Source = ItemImage;
                }
                catch
                { }
            }
            catch
            { }
        }

        protected override void RenderImageUnselected()
        {
            try
            {
                if (Opacity != 1) Opacity = 1;

                // A new brush is built on every call, so the 0.3 opacity applies only to this
                // brush and never to a shared one.
                elementBorderBrush = new SolidColorBrush(Colors.Black);
                elementBorderBrush.Opacity = 0.3;
                _ContentBorder.BorderBrush = ElementBorderBrush;

                elementBackground = color_Normal;
                _ContentBorder.Background = ElementBackground;

                try
                {
                    if (_ContentImage.Source != ItemImage)
                        _ContentImage.Source = ItemImage;
                }
                catch
                { }
            }
            catch
            { }
        }

        protected override void RenderImageDragging()
        {
            try
            {
                if (Opacity != 1) Opacity = 1;

                elementBorderBrush = new SolidColorBrush(Colors.Green);
                _ContentBorder.BorderBrush = ElementBorderBrush;

                elementBackground = color_Hover;
                _ContentBorder.Background = ElementBackground;

                try
                {
                    if (_ContentImage.Source != ItemImage)
                        _ContentImage.Source = ItemImage;
                }
                catch
                { }
            }
            catch
            { }
        }

        /// <summary>
        /// The disabled look halves the whole tile's opacity and clears the border and background,
        /// but keeps the image.
        /// </summary>
        protected override void RenderImageDisabled()
        {
            try
            {
                if (Opacity != 0.5) Opacity = 0.5;

                elementBorderBrush = new SolidColorBrush(Colors.Transparent);
                _ContentBorder.BorderBrush = ElementBorderBrush;

                elementBackground = new SolidColorBrush(Colors.Transparent);
                _ContentBorder.Background = ElementBackground;

                try
                {
                    if (_ContentImage.Source != ItemImage)
                        _ContentImage.Source = ItemImage;
                }
                catch
                { }
            }
            catch
            { }
        }

        /// <summary>
        /// Clicking shows the same orange border and background as the selected look.
        /// </summary>
        protected override void SetStyleClick()
        {
            base.SetStyleClick();
            elementBorderBrush = new SolidColorBrush(Color.FromRgb(245, 130, 32));
            _ContentBorder.BorderBrush = ElementBorderBrush;
            elementBackground = color_Selected;
            _ContentBorder.Background = ElementBackground;
        }

        /// <summary>
        /// Click-and-hold shows the same green look as dragging.
        /// </summary>
        protected override void SetStyleClickHold()
        {
            base.SetStyleClickHold();
            elementBorderBrush = new SolidColorBrush(Colors.Green);
            _ContentBorder.BorderBrush = ElementBorderBrush;
            elementBackground = color_Hover;
            _ContentBorder.Background = ElementBackground;
        }

        #endregion
    }
}
