/*
 * A tab-style grid item that draws a bordered tile holding an image, a centred wrapping text label
 * and an overlay marker. The border and gradient background are chosen from the enabled state, the
 * drag state, the selection and the grid mode. The constructor builds three two-tone gradients and
 * the child controls. Once ComponentInitialized is true, InitializeLayout places those controls on
 * the content canvas, and InitializeStyle then sizes them through ArrangeChildElements before
 * RenderImage picks the look. Setting ItemImage, ItemActive or either text brush reruns rendering
 * or styling, and every render method replaces the elementBorderBrush and elementBackground fields
 * it shares with the base class.
 */
using System;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;

namespace pellaVo.WPF
{
    public class gsGridViewItemTab : gsGridViewItem
    {
        /// <summary>
        /// Never shown on its own: it serves as the visual of the label's opacity mask, and its
        /// bottom corner radius of 10 rounds the label's lower corners.
        /// </summary>
        private Border _LabelMaskBorder = null;
        private Label _ContentLabel = null;
        private Image _ContentImage = null;
        private System.Windows.Controls.AccessText _ContentText = null;
        /// <summary>
        /// InitializeLayout replaces this Viewbox with a clone from gsDictionaryManager.
        /// RenderImage makes it visible only in SelectionONEPLUS mode when the item is not active.
        /// </summary>
        private Viewbox _ContentIsEnabled = null;

        /// <summary>
        /// Each gradient runs top to bottom with stops at 0.29 and 0.31. This gives an almost hard
        /// split at about 30% of the height: a lighter upper band over a darker lower band, drawn
        /// at opacity 0.7.
        /// </summary>
        private System.Windows.Media.LinearGradientBrush color_Normal = null;
        private System.Windows.Media.LinearGradientBrush color_Selected = null;
        private System.Windows.Media.LinearGradientBrush color_Hover = null;

        /// <summary>
        /// Changes the drawing only in SelectionONEPLUS mode, where it controls the overlay marker.
        /// </summary>
        protected bool itemActive = false;
        public bool ItemActive
        {
            get { return itemActive; }
            set { itemActive = value; SetDecorator(); }
        }
        protected ImageSource itemImage = null;
        public ImageSource ItemImage
        {
            get { return itemImage; }
            set { itemImage = value; SetImage(); }
        }

        /// <summary>
        /// AccessText treats an underscore as an access-key marker, so a single underscore in
        /// itemText is not drawn literally.
        /// </summary>
        protected override void SetText()
        {
            this._ContentText.Text = this.itemText;
        }

        /// <summary>
        /// Both SetImage and SetDecorator just rerun RenderImage, which does nothing until
        /// StyleInitialized is true; before that the new value is only stored.
        /// </summary>
        private void SetImage()
        {
            RenderImage();
        }

        private void SetDecorator()
        {
            RenderImage();
        }

        private System.Windows.Media.Brush elementButtonTextBackground = null;
        public System.Windows.Media.Brush ElementButtonTextBackground
        {
            get { return this.elementButtonTextBackground; }
            // InitializeStyle only acts after ComponentInitialized. A brush set earlier is still
            // picked up, because InitializeLayout and ArrangeChildElements read the property
            // later.
            set { this.elementButtonTextBackground = value; InitializeStyle(); }
        }

        private System.Windows.Media.Brush elementButtonTextForeground = null;
        public System.Windows.Media.Brush ElementButtonTextForeground
        {
            get { return this.elementButtonTextForeground; }
            set { this.elementButtonTextForeground = value; InitializeStyle(); }
        }

        /// <summary>
        /// The child controls are created here but are added to the canvas only in
        /// InitializeLayout. The defaults are a white border of thickness 2, a transparent label
        /// background and white text.
        /// </summary>
        public gsGridViewItemTab()
            : base()
        {
            this.elementBorderThickness = new Thickness(2);
            this.elementBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
            this.elementButtonTextBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            this.elementButtonTextBackground.Opacity = 1;
            this.elementButtonTextForeground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);

            color_Normal = new System.Windows.Media.LinearGradientBrush();
            color_Normal.StartPoint = new System.Windows.Point(0, 0);
            color_Normal.EndPoint = new System.Windows.Point(0, 1);
            //  Gray 
            color_Normal.GradientStops.Add(new System.Windows.Media.GradientStop(System.Windows.Media.Colors.DarkGray, 0));
            color_Normal.GradientStops.Add(new System.Windows.Media.GradientStop(System.Windows.Media.Colors.DarkGray, 0.29));
            color_Normal.GradientStops.Add(new System.Windows.Media.GradientStop(System.Windows.Media.Colors.Black, 0.31));
            color_Normal.GradientStops.Add(new System.Windows.Media.GradientStop(System.Windows.Media.Colors.Black, 1));
            color_Normal.Opacity = 0.7;
            color_Selected = new System.Windows.Media.LinearGradientBrush();
            color_Selected.StartPoint = new System.Windows.Point(0, 0);
            color_Selected.EndPoint = new System.Windows.Point(0, 1);
            //  Orange
            color_Selected.GradientStops.Add(new System.Windows.Media.GradientStop(System.Windows.Media.Colors.Orange, 0));
            color_Selected.GradientStops.Add(new System.Windows.Media.GradientStop(System.Windows.Media.Colors.Orange, 0.29));
            color_Selected.GradientStops.Add(new System.Windows.Media.GradientStop(System.Windows.Media.Colors.DarkOrange, 0.31));
            color_Selected.GradientStops.Add(new System.Windows.Media.GradientStop(System.Windows.Media.Colors.DarkOrange, 1));
            color_Selected.Opacity = 0.7;
            color_Hover = new System.Windows.Media.LinearGradientBrush();
            color_Hover.StartPoint = new System.Windows.Point(0, 0);
            color_Hover.EndPoint = new System.Windows.Point(0, 1);
            //  Green 
            color_Hover.GradientStops.Add(new System.Windows.Media.GradientStop(System.Windows.Media.Colors.Green, 0));
            color_Hover.GradientStops.Add(new System.Windows.Media.GradientStop(System.Windows.Media.Colors.Green, 0.29));
            color_Hover.GradientStops.Add(new System.Windows.Media.GradientStop(System.Windows.Media.Colors.DarkGreen, 0.31));
            color_Hover.GradientStops.Add(new System.Windows.Media.GradientStop(System.Windows.Media.Colors.DarkGreen, 1));
            color_Hover.Opacity = 0.7;

            _ContentImage = new Image();
            _LabelMaskBorder = new Border();
            this._ContentLabel = new Label();
            this._ContentText = new System.Windows.Controls.AccessText();
            this._ContentIsEnabled = new Viewbox();
        }

        /// <summary>
        /// Constructor por copia
        /// 
        /// Genera una copia no ligada completa del 
        /// 
        /// elemento incluido padre, root, step
        /// 
        /// </summary>
        public gsGridViewItemTab(gsGridViewItemTab org)
            : this()
        {
            // The copy takes identity, text, state, selection, ItemImage and ItemActive. The text
            // brushes keep the defaults set by the constructor.
            this.itemCodigo = org.itemCodigo;
            this.itemOrder = org.itemOrder;
            this.itemText = org.itemText;

            this.itemState = org.itemState;
            this.itemRender = org.itemRender;

            this.itemSelectable = org.itemSelectable;
            this.itemSelected = org.ItemSelected;
            this.itemImage = org.itemImage;
            this.itemActive = org.itemActive;

            // The copy always starts with prepared cleared, whatever the source's value.
            this.prepared = false;
        }


        #region Funciones de simulacion de render general

        protected override void InitializeLayout()
        {
            // Children are added to the canvas here, so this must run once per instance. WPF
            // rejects adding an element that already has a parent.
            if (ComponentInitialized)
            {
                base.InitializeLayout();
                _ContentImage.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                _LabelMaskBorder.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
                _LabelMaskBorder.CornerRadius = new CornerRadius(0, 0, 10, 10);
                // With the default thickness of 2 and a Width of 100, this gives 92.
                // ArrangeChildElements later overwrites it with the canvas width.
                _LabelMaskBorder.Width = this.Width - this.ElementBorderThickness.Left * 4;
                _LabelMaskBorder.Height = 100;

                // The order of the adds sets the stacking: the image at the bottom, the label
                // above it, and the overlay on top.
                _ContentCanvas.Children.Add(_ContentImage);

                _ContentLabel.Background = ElementButtonTextBackground;
                _ContentLabel.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                _ContentLabel.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                // The label's background and text show only where the mask's white border is
                // opaque, so the mask's rounded bottom corners clip the label.
                _ContentLabel.OpacityMask = new VisualBrush(_LabelMaskBorder);
                _ContentLabel.Foreground = ElementButtonTextForeground;

                // The negative margin lets the text spread into the label's padding area, giving
                // it more room before wrapping or trimming with an ellipsis.
                _ContentText.Margin = new Thickness(-4, -4, -4, -4);
                _ContentText.TextAlignment = TextAlignment.Center;
                _ContentText.TextWrapping = TextWrapping.Wrap;
                _ContentText.TextTrimming = TextTrimming.CharacterEllipsis;
                _ContentLabel.Content = _ContentText;
                _ContentCanvas.Children.Add(_ContentLabel);

                // The cast throws if the cloned resource is not a Viewbox. The overlay starts
                // hidden and stretches to fill the size it is given.
                _ContentIsEnabled = (Viewbox)gsDictionaryManager.ResourceIsActiveClone();
                _ContentIsEnabled.Opacity = 0.7;
                _ContentIsEnabled.Stretch = System.Windows.Media.Stretch.Fill;
                _ContentIsEnabled.Visibility = Visibility.Hidden;
                _ContentCanvas.Children.Add(_ContentIsEnabled);
            }
        }
        /// <summary>
        /// The order matters: base styling first, then sizing, then RenderImage, so the colours are
        /// applied to controls that are already sized.
        /// </summary>
        protected override void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                base.InitializeStyle();
                ArrangeChildElements();
                RenderImage();
            }
        }




        /// <summary>
        /// The catch swallows every exception. A failure partway leaves the earlier assignments in
        /// place and skips the rest.
        /// </summary>
        protected override void ArrangeChildElements()
        {
            base.ArrangeChildElements();
            try
            {
                //  Colocar texto

                _ContentLabel.Background = ElementButtonTextBackground;
                _ContentLabel.Foreground = ElementButtonTextForeground;

                // Both sizes are inset by twice the left border thickness, even the height. For
                // example, a content border of 100 by 80 with thickness 2 gives a canvas of 96 by
                // 76.
                _ContentCanvas.Width = this._ContentBorder.Width - ElementBorderThickness.Left * 2;
                _ContentCanvas.Height = this._ContentBorder.Height - ElementBorderThickness.Left * 2;

                _LabelMaskBorder.Width = this._ContentCanvas.Width;
                // The mask height stays fixed at 100 whatever the label's height.
                _LabelMaskBorder.Height = 100;

                // The font size is fixed at 13 on every arrange, so any other value set on the
                // label is overwritten.
                _ContentLabel.FontSize = 13;
                _ContentLabel.Width = _ContentCanvas.Width;
                _ContentLabel.Height = _ContentCanvas.Height;
                _ContentLabel.SetValue(Canvas.LeftProperty, (Double)0);
                _ContentLabel.SetValue(Canvas.TopProperty, (Double)0);

                // The image and the overlay get identical position arguments, so the overlay sits
                // on top of the image.
                PosicionaLeftTop(_ContentImage, 0, 4);
                PosicionaLeftTop(this._ContentIsEnabled, 0, 4);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Disabled takes precedence over everything else. When enabled, the drag state decides:
        /// Drag uses RenderImageDragging and Normal checks selection. A drag state with no case
        /// here leaves the look unchanged.
        /// </summary>
        protected override void RenderImage()
        {
            if (StyleInitialized)
            {

                if (!this.IsEnabled)
                {
                    RenderImageDisabled();
                }
                else
                {
                    switch (this.dragState)
                    {
                        case DragStateEnum.Normal:
                            // A selected item gets the orange look only in the three selection
                            // modes. In any other mode it is drawn with the Normal look, which
                            // matches the unselected one. For example, selected plus SelectionONE
                            // gives RenderImageSelected, while not selected gives
                            // RenderImageUnselected in any mode.
                            if (itemSelected)
                            {
                                if (this.GridViewMode == gsEnum.ButtonsGridModeEnum.SelectionONE ||
                                    this.GridViewMode == gsEnum.ButtonsGridModeEnum.SelectionONEPLUS ||
                                    this.GridViewMode == gsEnum.ButtonsGridModeEnum.Selection)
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
                            // The overlay's visibility is updated only here. In other modes, and
                            // in the disabled or drag states, it keeps its previous visibility,
                            // which starts as hidden from InitializeLayout.
                            if (GridViewMode == gsEnum.ButtonsGridModeEnum.SelectionONEPLUS)
                            {
                                if (itemActive)
                                {
                                    this._ContentIsEnabled.Visibility = System.Windows.Visibility.Hidden;
                                }
                                else
                                {
                                    this._ContentIsEnabled.Visibility = System.Windows.Visibility.Visible;
                                }
                            }
                            break;
                        case DragStateEnum.Drag:
                            RenderImageDragging();
                            break;
                    }
                }
            }

        }

        /// <summary>
        /// Gives the same result as RenderImageUnselected: a black border at opacity 0.3 and the
        /// gray gradient. A new border brush is created on each call.
        /// </summary>
        protected override void RenderImageNormal()
        {
            try
            {

                // Resetting to 1 undoes the 0.5 that RenderImageDisabled sets, so re-enabling
                // restores full opacity. The check skips the set when the value already matches.
                if (this.Opacity != 1)
                    this.Opacity = 1;

                elementBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                elementBorderBrush.Opacity = 0.3;
                this._ContentBorder.BorderBrush = this.ElementBorderBrush;
                elementBackground = color_Normal;
                this._ContentBorder.Background = this.ElementBackground;

                // Every render method ends by assigning ItemImage, so the image is refreshed
                // whichever look is chosen. A null ItemImage simply clears it.
                try
                {
                    _ContentImage.Source = this.ItemImage;
                }
                catch
                {
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// An orange border built from RGB 245, 130, 32 at opacity 0.3, over the orange gradient.
        /// </summary>
        protected override void RenderImageSelected()
        {
            try
            {
                if (this.Opacity != 1)
                    this.Opacity = 1;

                elementBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(245, 130, 32));
                elementBorderBrush.Opacity = 0.3;
                this._ContentBorder.BorderBrush = this.ElementBorderBrush;
                elementBackground = color_Selected;
                this._ContentBorder.Background = this.ElementBackground;

                try
                {
                    _ContentImage.Source = this.ItemImage;
                }
                catch
                {
                }
            }
            catch
            {
            }
        }

        protected override void RenderImageUnselected()
        {
            try
            {
                if (this.Opacity != 1)
                    this.Opacity = 1;

                elementBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                elementBorderBrush.Opacity = 0.3;
                this._ContentBorder.BorderBrush = this.ElementBorderBrush;
                elementBackground = color_Normal;
                this._ContentBorder.Background = this.ElementBackground;

                try
                {
                    _ContentImage.Source = this.ItemImage;
                }
                catch
                {
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Unlike the other looks, the green border here keeps full opacity, over the green
        /// gradient.
        /// </summary>
        protected override void RenderImageDragging()
        {
            try
            {
                if (this.Opacity != 1)
                    this.Opacity = 1;

                elementBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Green);
                this._ContentBorder.BorderBrush = this.ElementBorderBrush;
                elementBackground = color_Hover;
                this._ContentBorder.Background = this.ElementBackground;
                try
                {
                    _ContentImage.Source = this.ItemImage;
                }
                catch
                {
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The whole control drops to half opacity. The border and background become transparent,
        /// so only the image and label remain, faded.
        /// </summary>
        protected override void RenderImageDisabled()
        {
            try
            {
                if (this.Opacity != 0.5)
                    this.Opacity = 0.5;

                elementBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
                this._ContentBorder.BorderBrush = this.ElementBorderBrush;
                elementBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
                this._ContentBorder.Background = this.ElementBackground;

                try
                {
                    _ContentImage.Source = this.ItemImage;
                }
                catch
                {
                }
            }
            catch
            {
            }
        }



        /// <summary>
        /// Uses the selected colours after the base handling, but the orange border stays at full
        /// opacity instead of the 0.3 used by RenderImageSelected.
        /// </summary>
        protected override void SetStyleClick()
        {
            base.SetStyleClick();
            elementBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(245, 130, 32));
            this._ContentBorder.BorderBrush = this.ElementBorderBrush;
            elementBackground = color_Selected;
            this._ContentBorder.Background = this.ElementBackground;
        }

        /// <summary>
        /// Matches the dragging look: a green border at full opacity over the green gradient.
        /// </summary>
        protected override void SetStyleClickHold()
        {
            base.SetStyleClickHold();
            elementBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Green);
            this._ContentBorder.BorderBrush = this.ElementBorderBrush;
            elementBackground = color_Hover;
            this._ContentBorder.Background = this.ElementBackground;
        }
        #endregion


    }
}
