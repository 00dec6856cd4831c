/*
 * A grid view button that shows an image over a gradient whose colors follow selection, drag and
 * enabled state. Its text label is kept hidden. The constructor builds three gradients and the
 * child elements. Once ComponentInitialized, InitializeLayout adds the image, the label and an
 * "IsActive" overlay cloned from gsDictionaryManager. InitializeStyle then arranges these and
 * renders them. RenderImage picks one RenderImage* method from IsEnabled, drag state, selection
 * and grid mode. Each of those methods overwrites the border, background and label brushes.
 */
namespace pellaVo.WPF
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Xml.Serialization;

    public class gsGridViewItemButtonV2TextLessV2 : gsGridViewItem
    {
        /// <summary>
        /// itemActive controls the overlay, which is shown only in SelectionONEPLUS mode.
        /// </summary>
        protected bool itemActive;
        protected ImageSource itemImage;
        /// <summary>
        /// Each Render* method replaces elementButtonTextBackground with a new transparent brush. A
        /// value set through the property lasts only until the next render.
        /// </summary>
        Brush elementButtonTextBackground;
        Brush elementButtonTextForeground;

        Border _LabelMaskBorder;
        Label _ContentLabel;
        Image _ContentImage;
        AccessText _ContentText;
        /// <summary>
        /// The empty Viewbox from the constructor keeps this non-null until InitializeLayout swaps
        /// in the cloned overlay.
        /// </summary>
        Viewbox _ContentIsEnabled;

        /// <summary>
        /// Each gradient holds one color over the top 29 percent, switches between 0.29 and 0.31,
        /// and holds a darker color to the bottom. This gives two bands at 0.7 opacity.
        /// </summary>
        LinearGradientBrush color_Normal;
        LinearGradientBrush color_Selected;
        LinearGradientBrush color_Hover;

        public bool ItemActive
        {
            get { return itemActive; }
            // Re-renders at once. Before StyleInitialized this does nothing.
            set { itemActive = value; SetDecorator(); }
        }

        public ImageSource ItemImage
        {
            get { return itemImage; }
            set { itemImage = value; SetImage(); }
        }

        protected override void SetText()
        {
            // AccessText treats an underscore as an access-key marker, so the first underscore in
            // the text is not displayed.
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

        public Brush ElementButtonTextBackground
        {
            get { return elementButtonTextBackground; }
            // Each set restyles through InitializeStyle. The label gets this brush in
            // ArrangeChildElements, but the render that follows replaces it with a transparent
            // one.
            set { elementButtonTextBackground = value; InitializeStyle(); }
        }

        public Brush ElementButtonTextForeground
        {
            get { return elementButtonTextForeground; }
            set { elementButtonTextForeground = value; InitializeStyle(); }
        }

        public gsGridViewItemButtonV2TextLessV2()
            : base()
        {
            // The 2-unit border sets the insets computed in ArrangeChildElements.
            this.elementBorderThickness = new Thickness(2);
            this.elementButtonTextBackground = new SolidColorBrush(Color.FromRgb(77, 77, 132));
            // The new brush is not frozen, so its Opacity can still be changed.
            this.elementButtonTextBackground.Opacity = 0.7;
            this.elementButtonTextForeground = new SolidColorBrush(Colors.White);
            color_Normal = new LinearGradientBrush();
            color_Normal.StartPoint = new System.Windows.Point(0, 0);
            color_Normal.EndPoint = new System.Windows.Point(0, 1);
            color_Normal.GradientStops.Add(new GradientStop(Colors.DarkGray, 0.0000));
            color_Normal.GradientStops.Add(new GradientStop(Colors.DarkGray, 0.2900));
            color_Normal.GradientStops.Add(new GradientStop(Colors.Black, 0.3100));
            color_Normal.GradientStops.Add(new GradientStop(Colors.Black, 1.0000));
            color_Normal.Opacity = 0.7;

            color_Selected = new LinearGradientBrush();
            color_Selected.StartPoint = new System.Windows.Point(0, 0);
            color_Selected.EndPoint = new System.Windows.Point(0, 1);
            color_Selected.GradientStops.Add(new GradientStop(Colors.Orange, 0.0000));
            color_Selected.GradientStops.Add(new GradientStop(Colors.Orange, 0.2900));
            color_Selected.GradientStops.Add(new GradientStop(Colors.DarkOrange, 0.3100));
            color_Selected.GradientStops.Add(new GradientStop(Colors.DarkOrange, 1.0000));
            color_Selected.Opacity = 0.7;

            color_Hover = new LinearGradientBrush();
            color_Hover.StartPoint = new System.Windows.Point(0, 0);
            color_Hover.EndPoint = new System.Windows.Point(0, 1);
            color_Hover.GradientStops.Add(new GradientStop(Colors.Green, 0.0000));
            color_Hover.GradientStops.Add(new GradientStop(Colors.Green, 0.2900));
            color_Hover.GradientStops.Add(new GradientStop(Colors.DarkGreen, 0.3100));
            color_Hover.GradientStops.Add(new GradientStop(Colors.DarkGreen, 1.0000));
            color_Hover.Opacity = 0.7;

            this._ContentImage = new System.Windows.Controls.Image();
            this._LabelMaskBorder = new Border();
            this._ContentLabel = new System.Windows.Controls.Label();
            this._ContentText = new System.Windows.Controls.AccessText();
            this._ContentIsEnabled = new Viewbox();
        }

        /// <summary>
        /// Copies only the state fields. Brushes and child elements come fresh from this().
        /// itemSelected is read through the ItemSelected property, not the field. prepared is reset
        /// to false.
        /// </summary>
        public gsGridViewItemButtonV2TextLessV2(gsGridViewItemButtonV2TextLessV2 org)
            : this()
        {
            itemCodigo = org.itemCodigo;
            itemOrder = org.itemOrder;
            itemText = org.itemText;
            itemState = org.itemState;
            itemRender = org.itemRender;
            itemSelectable = org.itemSelectable;
            itemSelected = org.ItemSelected;
            itemImage = org.itemImage;
            itemActive = org.itemActive;
            prepared = false;
        }

        #region Initializations

        protected override void InitializeLayout()
        {
            if (ComponentInitialized)
            {
                base.InitializeLayout();
                this._ContentImage.VerticalAlignment = VerticalAlignment.Center;
                this._LabelMaskBorder.Background = new SolidColorBrush(Colors.White);
                this._LabelMaskBorder.CornerRadius = new CornerRadius(0, 0, 10, 10);
                // Example: Width 100 with left border 2 gives a mask width of 92.
                // ArrangeChildElements later resets the mask to the canvas width.
                this._LabelMaskBorder.Width = this.Width - this.ElementBorderThickness.Left * 4;
                this._LabelMaskBorder.Height = 100;
                this._ContentCanvas.Children.Add(this._ContentImage);

                this._ContentLabel.Background = this.ElementButtonTextBackground;
                this._ContentLabel.VerticalContentAlignment = VerticalAlignment.Top;
                this._ContentLabel.HorizontalContentAlignment = HorizontalAlignment.Center;
                // The label is visible only where the mask is opaque. The white border with
                // 10-unit bottom corners therefore rounds the label's bottom corners.
                this._ContentLabel.OpacityMask = new VisualBrush(_LabelMaskBorder);

                this._ContentLabel.Foreground = this.ElementButtonTextForeground;
                // The negative margin pulls the text 4 units into the label's padding on every
                // side.
                this._ContentText.Margin = new Thickness(-4, -4, -4, -4);
                this._ContentText.TextAlignment = TextAlignment.Center;
                this._ContentText.TextWrapping = TextWrapping.Wrap;
                this._ContentText.TextTrimming = TextTrimming.CharacterEllipsis;
                this._ContentLabel.Content = _ContentText;
                this._ContentCanvas.Children.Add(this._ContentLabel);
                // Each button needs its own overlay instance, hence the clone. This requires
                // gsDictionaryManager.Initialize to have run. The overlay starts hidden, and
                // RenderImage decides when it shows.
                this._ContentIsEnabled = (Viewbox)gsDictionaryManager.ResourceIsActiveClone();
                this._ContentIsEnabled.Opacity = 0.7;
                this._ContentIsEnabled.Stretch = Stretch.Fill;
                this._ContentIsEnabled.Visibility = Visibility.Hidden;
                this._ContentCanvas.Children.Add(this._ContentIsEnabled);
            }
        }

        protected override void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                base.InitializeStyle();
                this.ArrangeChildElements();
                this.RenderImage();
            }
        }

        /// <summary>
        /// Insets the canvas from _ContentBorder by twice the left border on both axes. Example: a
        /// 100x80 border with thickness 2 gives a 96x76 canvas. The image and overlay are then
        /// 88x68 at (4,4), and the label is 96 wide with a maximum height of 38. Errors are
        /// swallowed.
        /// </summary>
        protected override void ArrangeChildElements()
        {
            base.ArrangeChildElements();
            try
            {
                _ContentLabel.Background = this.ElementButtonTextBackground;
                _ContentLabel.Foreground = this.ElementButtonTextForeground;
                _ContentCanvas.Width = _ContentBorder.Width - this.ElementBorderThickness.Left * 2;
                _ContentCanvas.Height = _ContentBorder.Height - this.ElementBorderThickness.Left * 2;
                _LabelMaskBorder.Width = _ContentCanvas.Width;
                _LabelMaskBorder.Height = 100;
                _ContentLabel.FontSize = 13;
                _ContentLabel.Width = _ContentCanvas.Width;
                _ContentLabel.MaxHeight = _ContentCanvas.Height / 2;
                _ContentImage.Width = _ContentCanvas.Width - 8;
                _ContentImage.Height = _ContentCanvas.Height - 8;
                _ContentIsEnabled.Width = _ContentCanvas.Width - 8;
                _ContentIsEnabled.Height = _ContentCanvas.Height - 8;
                _ContentLabel.SetValue(Canvas.LeftProperty, (double)0);
                _ContentLabel.SetValue(Canvas.BottomProperty, (double)0);
                // The label is hidden every time the children are arranged, so the button's text
                // is never displayed.
                _ContentLabel.Visibility = Visibility.Hidden;

                PosicionaLeftTop(_ContentImage, 4, 4);
                PosicionaLeftTop(_ContentIsEnabled, 4, 4);
            }
            catch { }
        }

        #endregion
        #region Render

        /// <summary>
        /// Does nothing before StyleInitialized, and a disabled item always renders as disabled. In
        /// the normal drag state, a selected item in one of the three selection modes renders as
        /// selected. A selected item in any other mode renders as normal, and an unselected item as
        /// unselected; these two look identical. Any drag state other than Normal and Drag leaves
        /// the visuals unchanged.
        /// </summary>
        protected override void RenderImage()
        {
            if (!this.StyleInitialized)
                return;

            if (!this.IsEnabled)
                this.RenderImageDisabled();
            else
                switch (this.dragState)
                {
                    case gsGridViewItem.DragStateEnum.Normal:
                        if (this.itemSelected)
                            if (this.GridViewMode == gsEnum.ButtonsGridModeEnum.Selection ||
                                this.GridViewMode == gsEnum.ButtonsGridModeEnum.SelectionONEPLUS ||
                                this.GridViewMode == gsEnum.ButtonsGridModeEnum.SelectionONE)
                                this.RenderImageSelected();
                            else
                                this.RenderImageNormal();
                        else
                            this.RenderImageUnselected();
                        // Only in SelectionONEPLUS is the overlay shown, and only for an inactive
                        // item. In other modes its visibility is left unchanged.
                        if (this.GridViewMode == gsEnum.ButtonsGridModeEnum.SelectionONEPLUS)
                        {
                            if (itemActive)
                                _ContentIsEnabled.Visibility = Visibility.Hidden;
                            else
                                _ContentIsEnabled.Visibility = Visibility.Visible;
                        }
                        break;
                    case gsGridViewItem.DragStateEnum.Drag:
                        this.RenderImageDragging();
                        break;
                } //switch
        }

        /// <summary>
        /// Each render method creates new brushes, stores them in the fields and applies them to
        /// the border and label. It also reassigns the image source inside its own try block.
        /// </summary>
        protected override void RenderImageNormal()
        {
            try
            {
                this.Opacity = 1;
                // A black border at 0.3 opacity, shared by the normal and unselected looks.
                this.elementBorderBrush = new SolidColorBrush(Colors.Black);
                this.elementBorderBrush.Opacity = 0.3;
                this._ContentBorder.BorderBrush = this.ElementBorderBrush;
                this.elementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
                this.elementButtonTextBackground.Opacity = 1;
                this._ContentLabel.Background = this.ElementButtonTextBackground;
                this.elementBackground = this.color_Normal;
                this._ContentBorder.Background = this.ElementBackground;
                try
                {
                    this._ContentImage.Source = ((ImageSource)this.ItemImage);
                }
                catch { }
            }
            catch { }
        }

        protected override void RenderImageSelected()
        {
            try
            {
                this.Opacity = 1;
                // The selected look uses an orange border at full opacity over the orange
                // gradient.
                this.elementBorderBrush = new SolidColorBrush(Color.FromRgb(245, 130, 32));
                this._ContentBorder.BorderBrush = this.ElementBorderBrush;
                this.elementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
                this.elementButtonTextBackground.Opacity = 1;
                this._ContentLabel.Background = this.ElementButtonTextBackground;
                this.elementBackground = this.color_Selected;
                this._ContentBorder.Background = this.ElementBackground;

                try
                {
                    this._ContentImage.Source = ((ImageSource)this.ItemImage);
                }
                catch { }
            }
            catch { }
        }

        protected override void RenderImageUnselected()
        {
            try
            {
                this.Opacity = 1;
                this.elementBorderBrush = new SolidColorBrush(Colors.Black);
                this.elementBorderBrush.Opacity = 0.3;
                this._ContentBorder.BorderBrush = this.ElementBorderBrush;
                this.elementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
                this.elementButtonTextBackground.Opacity = 1;
                this._ContentLabel.Background = this.ElementButtonTextBackground;
                this.elementBackground = this.color_Normal;
                this._ContentBorder.Background = this.ElementBackground;

                try
                {
                    this._ContentImage.Source = ((ImageSource)this.ItemImage);
                }
                catch { }
            }
            catch { }
        }

        protected override void RenderImageDragging()
        {
            try
            {
                this.Opacity = 1;
                // The dragging look uses a green border over the green hover gradient.
                this.elementBorderBrush = new SolidColorBrush(Colors.Green);
                this._ContentBorder.BorderBrush = this.ElementBorderBrush;
                this.elementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
                this.elementButtonTextBackground.Opacity = 1;
                this._ContentLabel.Background = this.ElementButtonTextBackground;
                this.elementBackground = this.color_Hover;
                this._ContentBorder.Background = this.ElementBackground;

                try
                {
                    this._ContentImage.Source = ((ImageSource)this.ItemImage);
                }
                catch { }
            }
            catch { }
        }

        protected override void RenderImageDisabled()
        {
            try
            {
                // Disabled halves the whole control's opacity and makes the border, background and
                // label transparent.
                this.Opacity = 0.5;
                this.elementBorderBrush = new SolidColorBrush(Colors.Transparent);
                this._ContentBorder.BorderBrush = this.ElementBorderBrush;
                this.elementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
                this.elementButtonTextBackground.Opacity = 1;
                this._ContentLabel.Background = this.ElementButtonTextBackground;
                this.elementBackground = new SolidColorBrush(Colors.Transparent);
                this._ContentBorder.Background = this.ElementBackground;

                try
                {
                    this._ContentImage.Source = ((ImageSource)this.ItemImage);
                }
                catch { }
            }
            catch { }
        }

        /// <summary>
        /// The brushes are set after the base call, so these assignments are the last ones applied.
        /// A click shows the selected orange gradient.
        /// </summary>
        protected override void SetStyleClick()
        {
            base.SetStyleClick();
            this.elementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
            this.elementButtonTextBackground.Opacity = 1;
            this._ContentLabel.Background = this.ElementButtonTextBackground;
            this.elementBackground = this.color_Selected;
            this._ContentBorder.Background = this.ElementBackground;
        }

        /// <summary>
        /// Click-and-hold shows the green hover gradient, applied after the base call just like a
        /// click.
        /// </summary>
        protected override void SetStyleClickHold()
        {
            base.SetStyleClickHold();
            this.elementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
            this.elementButtonTextBackground.Opacity = 1;
            this._ContentLabel.Background = this.ElementButtonTextBackground;
            this.elementBackground = this.color_Hover;
            this._ContentBorder.Background = this.ElementBackground;
        }

        #endregion
    }
}
