/*
 * Draws one image button cell of a grid view on the base class's content canvas. The cell shows an
 * image across the full width above a caption with rounded bottom corners, plus an overlay for
 * inactive items. The constructor prepares brushes and children, InitializeLayout adds the
 * children once the component is initialized, and InitializeStyle sizes them through
 * ArrangeChildElements before calling RenderImage. RenderImage chooses a RenderImage* method from
 * enabled state, drag state, selection and grid mode, and each of those rewrites the shared
 * border, background and caption brushes. Unlike gsGridViewItemButtonMenu it has no favourite star
 * and shows the inactive overlay only in SelectionONEPLUS mode.
 */
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace pellaVo.WPF
{
    public class gsGridViewItemButtonV2 : gsGridViewItem
    {
        /// <summary>
        /// Drives the inactive overlay, which RenderImage updates only in SelectionONEPLUS mode; in
        /// other modes the overlay keeps its last visibility.
        /// </summary>
        protected bool itemActive;
        protected ImageSource itemImage;

        /// <summary>
        /// Every RenderImage* method and both click styles replace the caption background with a
        /// new transparent brush. A value here therefore reaches the label through
        /// ArrangeChildElements and stays only until the next render.
        /// </summary>
        private Brush elementButtonTextBackground = null;
        private Brush elementButtonTextForeground = null;

        /// <summary>
        /// Both setters store the value and re-render. RenderImage does nothing before
        /// StyleInitialized is true, so early values are applied at the first style pass.
        /// </summary>
        public bool ItemActive
        {
            get { return this.itemActive; }
            set
            {
                this.itemActive = value;
                SetDecorator();
            }
        }

        public ImageSource ItemImage
        {
            get { return this.itemImage; }
            set
            {
                this.itemImage = value;
                SetImage();
            }
        }

        /// <summary>
        /// Because the target is an AccessText, an underscore in itemText marks the next character
        /// as an access key and is not displayed.
        /// </summary>
        protected override void SetText()
        {
            _ContentText.Text = this.itemText;
        }

        /// <summary>
        /// Image and active flag are both applied inside RenderImage, so each setter triggers a
        /// full re-render.
        /// </summary>
        private void SetImage()
        {
            RenderImage();
        }

        private void SetDecorator()
        {
            RenderImage();
        }

        /// <summary>
        /// The setter stores the brush and re-runs InitializeStyle. When RenderImage gets past its
        /// StyleInitialized check, the render method it picks sets the label background back to
        /// transparent.
        /// </summary>
        public Brush ElementButtonTextBackground
        {
            get { return this.elementButtonTextBackground; }
            set
            {
                this.elementButtonTextBackground = value;
                this.InitializeStyle();
            }
        }

        /// <summary>
        /// The render methods never touch the foreground, so a value set here stays on the label
        /// after each InitializeStyle.
        /// </summary>
        public Brush ElementButtonTextForeground
        {
            get { return this.elementButtonTextForeground; }
            set
            {
                this.elementButtonTextForeground = value;
                this.InitializeStyle();
            }
        }

        /// <summary>
        /// _LabelMaskBorder is never added to the canvas; it only supplies the shape of the label's
        /// opacity mask.
        /// </summary>
        private Border _LabelMaskBorder;
        private Label _ContentLabel;
        private Image _ContentImage;
        private AccessText _ContentText;
        /// <summary>
        /// InitializeLayout replaces this with a clone from gsDictionaryManager, so the instance
        /// from the constructor is not the one shown.
        /// </summary>
        private Viewbox _ContentIsEnabled;

        /// <summary>
        /// Top-to-bottom gradients with the lighter colour down to 29% and the darker one from 31%,
        /// all at 0.7 opacity. On a 100-pixel border the change falls between pixels 29 and 31.
        /// </summary>
        private LinearGradientBrush color_Normal;
        private LinearGradientBrush color_Selected;
        private LinearGradientBrush color_Hover;

        public gsGridViewItemButtonV2()
        {
            this.elementBorderThickness = new Thickness(2);
            // This RGB caption background at 0.7 opacity is applied to the label by
            // InitializeLayout and ArrangeChildElements, before any render replaces it.
            this.elementButtonTextBackground = new SolidColorBrush(Color.FromRgb(77, 77, 132));
            this.elementButtonTextBackground.Opacity = 0.7;
            this.elementButtonTextForeground = new SolidColorBrush(Colors.White);

            this.color_Normal = new LinearGradientBrush();
            this.color_Normal.StartPoint = new Point(0, 0);
            this.color_Normal.EndPoint = new Point(0, 1);
            this.color_Normal.GradientStops.Add(new GradientStop(Colors.DarkGray, 0));
            this.color_Normal.GradientStops.Add(new GradientStop(Colors.DarkGray, 0.29));
            this.color_Normal.GradientStops.Add(new GradientStop(Colors.Black, 0.31));
            this.color_Normal.GradientStops.Add(new GradientStop(Colors.Black, 1));
            this.color_Normal.Opacity = 0.7;

            this.color_Selected = new LinearGradientBrush();
            this.color_Selected.StartPoint = new Point(0, 0);
            this.color_Selected.EndPoint = new Point(0, 1);
            this.color_Selected.GradientStops.Add(new GradientStop(Colors.Orange, 0));
            this.color_Selected.GradientStops.Add(new GradientStop(Colors.Orange, 0.29));
            this.color_Selected.GradientStops.Add(new GradientStop(Colors.DarkOrange, 0.31));
            this.color_Selected.GradientStops.Add(new GradientStop(Colors.DarkOrange, 1));
            this.color_Selected.Opacity = 0.7;

            this.color_Hover = new LinearGradientBrush();
            this.color_Hover.StartPoint = new Point(0, 0);
            this.color_Hover.EndPoint = new Point(0, 1);
            this.color_Hover.GradientStops.Add(new GradientStop(Colors.Green, 0));
            this.color_Hover.GradientStops.Add(new GradientStop(Colors.Green, 0.29));
            this.color_Hover.GradientStops.Add(new GradientStop(Colors.DarkGreen, 0.31));
            this.color_Hover.GradientStops.Add(new GradientStop(Colors.DarkGreen, 1));
            this.color_Hover.Opacity = 0.7;

            // The children are only created here; InitializeLayout places them on the canvas.
            this._ContentImage = new Image();
            this._LabelMaskBorder = new Border();
            this._ContentLabel = new Label();
            this._ContentText = new AccessText();

            this._ContentIsEnabled = new Viewbox();
        }

        /// <summary>
        /// Copies the item data fields, image and active flag. Brushes and visuals are not copied.
        /// prepared is cleared so the copy goes through its own preparation.
        /// </summary>
        public gsGridViewItemButtonV2(gsGridViewItemButtonV2 org)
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

            this.prepared = false;
        }

        protected override void InitializeLayout()
        {
            // While the component is not initialized, no base layout runs and no child is added.
            if (ComponentInitialized == false) return;

            base.InitializeLayout();
             _ContentImage.VerticalAlignment = VerticalAlignment.Center;

            // A white border with rounded bottom corners (radius 10) masks the label, so the
            // caption strip is clipped at those corners.
            this._LabelMaskBorder.Background = new SolidColorBrush(Colors.White);
            this._LabelMaskBorder.CornerRadius = new CornerRadius(0, 0, 10, 10);
            // The width is the control width minus four times the left thickness, e.g. 120 - 8 =
            // 112. ArrangeChildElements later resets it to the canvas width.
            this._LabelMaskBorder.Width = this.Width - (this.ElementBorderThickness.Left * 4);
            this._LabelMaskBorder.Height = 100;

            this._ContentCanvas.Children.Add(_ContentImage);

            this._ContentLabel.Background = this.ElementButtonTextBackground;
            this._ContentLabel.VerticalContentAlignment = VerticalAlignment.Top;
            this._ContentLabel.HorizontalContentAlignment = HorizontalAlignment.Center;
            this._ContentLabel.OpacityMask = new VisualBrush(this._LabelMaskBorder);
            this._ContentLabel.Foreground = this.ElementButtonTextForeground;
            this._ContentText.Margin = new Thickness(-4, -4, -4, -4);
            this._ContentText.TextAlignment = TextAlignment.Center;
            this._ContentText.TextWrapping = TextWrapping.Wrap;
            this._ContentText.TextTrimming = TextTrimming.CharacterEllipsis;
            this._ContentLabel.Content = this._ContentText;

            this._ContentCanvas.Children.Add(this._ContentLabel);

            // The cast needs the resource clone to be a Viewbox; any other type throws
            // InvalidCastException.
            _ContentIsEnabled = (Viewbox)gsDictionaryManager.ResourceIsActiveClone();
            this._ContentIsEnabled.Opacity = 0.7;
            this._ContentIsEnabled.Stretch = Stretch.Fill;
            this._ContentIsEnabled.Visibility = Visibility.Hidden;
            // Added last, the overlay is drawn above the image and the caption.
            this._ContentCanvas.Children.Add(this._ContentIsEnabled);
        }
        protected override void InitializeStyle()
        {
            // The order base style, then sizing, then render makes sure RenderImage works on sized
            // children.
            if (ComponentInitialized == false) return;
            base.InitializeStyle();
            ArrangeChildElements();
            RenderImage();
        }
        protected override void ArrangeChildElements()
        {
            base.ArrangeChildElements();
            try
            {
                this._ContentLabel.Background = this.ElementButtonTextBackground;
                this._ContentLabel.Foreground = this.ElementButtonTextForeground;

                // The canvas is the border size less both border sides, e.g. a 100 x 120 border
                // with thickness 2 gives 96 x 116.
                this._ContentCanvas.Width = this._ContentBorder.Width - (this.ElementBorderThickness.Left * 2);
                this._ContentCanvas.Height = this._ContentBorder.Height - (this.ElementBorderThickness.Left * 2);

                this._LabelMaskBorder.Width = this._ContentCanvas.Width;
                this._LabelMaskBorder.Height = 100;

                this._ContentLabel.FontSize = 13;
                // The caption takes the full width but at most half the canvas height, and wraps
                // with an ellipsis above that.
                this._ContentLabel.Width = this._ContentCanvas.Width;
                this._ContentLabel.MaxHeight = this._ContentCanvas.Height / 2;
                // The image spans the whole canvas width and leaves 28 pixels of height, e.g. 96 x
                // 88 on a 96 x 116 canvas. WPF throws on a negative Height, so a canvas lower than
                // 28 pixels makes this throw, and the catch skips the positioning below.
                this._ContentImage.Width = this._ContentCanvas.Width;
                this._ContentImage.Height = this._ContentCanvas.Height - 28;
                this._ContentIsEnabled.Width = this._ContentCanvas.Width;
                this._ContentIsEnabled.Height = this._ContentCanvas.Height - 28;

                // The caption is pinned to the bottom-left corner of the canvas, under the image.
                this._ContentLabel.SetValue(Canvas.LeftProperty, (double)0);
                this._ContentLabel.SetValue(Canvas.BottomProperty, (double)0);

                PosicionaLeftTop((FrameworkElement)this._ContentImage, 0, 4);
                PosicionaLeftTop(this._ContentIsEnabled, 0, 4);
            }
            catch { }
        }

        protected override void RenderImage()
        {
            // Nothing is rendered until the base style is initialized.
            if (StyleInitialized == false) return;

            if (!this.IsEnabled)
                RenderImageDisabled();
            else
            {
                switch (dragState)
                {
                    case DragStateEnum.Normal:
                        // A selected item gets RenderImageSelected only in the three selection
                        // modes. Otherwise RenderImageNormal runs, which here gives the same look
                        // as an unselected item.
                        if (itemSelected == true)
                        {
                            if (GridViewMode == gsEnum.ButtonsGridModeEnum.Selection ||
                                GridViewMode == gsEnum.ButtonsGridModeEnum.SelectionONEPLUS  ||
                                GridViewMode == gsEnum.ButtonsGridModeEnum.SelectionONE)
                                RenderImageSelected();
                            else
                                RenderImageNormal();
                        }
                        else
                            RenderImageUnselected();

                        // Only SelectionONEPLUS mode shows the overlay, and only for an inactive
                        // item.
                        if (GridViewMode == gsEnum.ButtonsGridModeEnum.SelectionONEPLUS)
                        {
                            if (this.itemActive == true)
                                this._ContentIsEnabled.Visibility = Visibility.Hidden;
                            else
                                this._ContentIsEnabled.Visibility = Visibility.Visible;
                        }
                        break;

                    // Drag takes priority over selection. Any dragState other than Normal or Drag
                    // leaves the brushes as they were.
                    case DragStateEnum.Drag:
                        RenderImageDragging();
                        break;
                }
            }
        }

        /// <summary>
        /// This applies the same faint black border and normal gradient as RenderImageUnselected.
        /// Unlike the menu button, opacity is written on every call without a comparison.
        /// </summary>
        protected override void RenderImageNormal()
        {
            try
            {
                this.Opacity = 1;
                this.elementBorderBrush = new SolidColorBrush(Colors.Black);
                this.elementBorderBrush.Opacity = 0.3;
                this._ContentBorder.BorderBrush = this.ElementBorderBrush;

                // A fresh transparent caption background on every render overrides the constructor
                // colour and any value set through ElementButtonTextBackground.
                this.elementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
                this.elementButtonTextBackground.Opacity = 1.0;
                this._ContentLabel.Background = this.ElementButtonTextBackground;

                this.elementBackground = this.color_Normal;
                this._ContentBorder.Background = this.ElementBackground;
                
                // The image assignment has its own catch, so an error there leaves the brushes
                // already applied; the outer catch swallows any other error.
                try
                {
                    this._ContentImage.Source = this.ItemImage;
                }
                catch
                {
                }
            }
            catch { }
        }
        /// <summary>
        /// The selected look is the orange border with the selected gradient.
        /// </summary>
        protected override void RenderImageSelected()
        {
            try
            {
                this.Opacity = 1;
                this.elementBorderBrush = new SolidColorBrush(Color.FromRgb(245, 130, 32));
                this._ContentBorder.BorderBrush = this.ElementBorderBrush;

                this.elementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
                this.elementButtonTextBackground.Opacity = 1.0;
                this._ContentLabel.Background = this.ElementButtonTextBackground;

                this.elementBackground = this.color_Selected;
                this._ContentBorder.Background = this.ElementBackground;

                try
                {
                    this._ContentImage.Source = this.ItemImage;
                }
                catch
                {
                }
            }
            catch { }
        }
        /// <summary>
        /// The unselected look is a black border at 0.3 opacity with the normal gradient.
        /// </summary>
        protected override void RenderImageUnselected()
        {
            try
            {
                this.Opacity = 1;
                this.elementBorderBrush = new SolidColorBrush(Colors.Black);
                this.elementBorderBrush.Opacity = 0.3;
                this._ContentBorder.BorderBrush = this.ElementBorderBrush;

                this.elementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
                this.elementButtonTextBackground.Opacity = 1.0;
                this._ContentLabel.Background = this.ElementButtonTextBackground;

                this.elementBackground = this.color_Normal;
                this._ContentBorder.Background = this.ElementBackground;

                try
                {
                    this._ContentImage.Source = this.ItemImage;
                }
                catch
                {
                }
            }
            catch { }
        }
        /// <summary>
        /// The dragging look is a green border with the hover gradient.
        /// </summary>
        protected override void RenderImageDragging()
        {
            try
            {
                this.Opacity = 1;
                this.elementBorderBrush = new SolidColorBrush(Colors.Green);
                this._ContentBorder.BorderBrush = this.ElementBorderBrush;

                this.elementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
                this.elementButtonTextBackground.Opacity = 1.0;
                this._ContentLabel.Background = this.ElementButtonTextBackground;

                this.elementBackground = this.color_Hover;
                this._ContentBorder.Background = this.ElementBackground;

                try
                {
                    this._ContentImage.Source = this.ItemImage;
                }
                catch
                {
                }
            }
            catch { }
        }
        /// <summary>
        /// The control drops to half opacity and every brush becomes transparent, leaving only the
        /// faded image and caption visible.
        /// </summary>
        protected override void RenderImageDisabled()
        {
            try
            {
                this.Opacity = 0.5;

                this.elementBorderBrush = new SolidColorBrush(Colors.Transparent);
                this._ContentBorder.BorderBrush = this.ElementBorderBrush;

                this.elementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
                this.elementButtonTextBackground.Opacity = 1.0;
                this._ContentLabel.Background = this.ElementButtonTextBackground;

                this.elementBackground = new SolidColorBrush(Colors.Transparent);
                this._ContentBorder.Background = this.ElementBackground;

                try
                {
                    this._ContentImage.Source = this.ItemImage;
                }
                catch
                {
                }
            }
            catch { }
        }
        
        /// <summary>
        /// After the base click styling, only the caption and background are replaced; unlike the
        /// menu button, the border brush stays as the base left it.
        /// </summary>
        protected override void SetStyleClick()
        {
            base.SetStyleClick();

            this.elementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
            this.elementButtonTextBackground.Opacity = 1.0;
            this._ContentLabel.Background = this.ElementButtonTextBackground;

            this.elementBackground = this.color_Selected;
            this._ContentBorder.Background = this.ElementBackground;
        }
        /// <summary>
        /// Same as SetStyleClick but with the hover gradient; the border brush is again left to the
        /// base hold styling.
        /// </summary>
        protected override void SetStyleClickHold()
        {
            base.SetStyleClickHold();

            this.elementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
            this.elementButtonTextBackground.Opacity = 1.0;
            this._ContentLabel.Background = this.ElementButtonTextBackground;

            this.elementBackground = this.color_Hover;
            this._ContentBorder.Background = this.ElementBackground;
        }
    }
}
