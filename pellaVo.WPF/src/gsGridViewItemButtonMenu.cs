/*
 * Draws one menu-style button cell of a grid view on the base class's content canvas. The cell
 * shows an image above a wrapped caption with rounded bottom corners, a star for favourites and an
 * overlay for inactive items. The constructor only builds brushes and child elements.
 * InitializeLayout adds the children to the canvas once the component is initialized, and
 * InitializeStyle sizes them through ArrangeChildElements and then calls RenderImage. RenderImage
 * picks one RenderImage* method from enabled state, drag state, selection and grid mode, and each
 * of those writes the shared border and background brushes. Property setters re-render at once,
 * but nothing is drawn until StyleInitialized is true, so earlier values take effect at the first
 * style pass.
 */
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace pellaVo.WPF
{
    public class gsGridViewItemButtonMenu : gsGridViewItem
    {
        /// <summary>
        /// Decides whether the inactive overlay shows, but RenderImage reads it only in
        /// SelectionONEPLUS and Edit modes; in other modes the overlay keeps whatever visibility it
        /// had.
        /// </summary>
        protected bool itemActive;
        /// <summary>
        /// Read only by RenderImage to show or hide the star; it has no effect on border or
        /// background.
        /// </summary>
        protected bool itemFavorito;
        protected ImageSource itemImage;

        /// <summary>
        /// Caption brushes. The constructor sets them to transparent and white, and
        /// ArrangeChildElements copies them onto the label on every style pass.
        /// </summary>
        private Brush elementButtonTextBackground = null;
        private Brush elementButtonTextForeground = null;

        /// <summary>
        /// The setter stores the value and re-renders. RenderImage returns early until
        /// StyleInitialized is true, so a value set before then is kept and applied by the first
        /// render.
        /// </summary>
        public bool ItemFavorito
        {
            get { return this.itemFavorito; }
            set
            {
                this.itemFavorito = value;
                SetFavorito();
            }
        }

        public bool ItemActive
        {
            get { return this.itemActive; }
            set
            {
                this.itemActive = value;
                SetDecorator();
            }
        }

        /// <summary>
        /// The new source reaches _ContentImage only through whichever RenderImage* method runs, so
        /// it appears once style has been initialized and the item is in a rendered state.
        /// </summary>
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
        /// The caption goes into an AccessText, so an underscore in itemText marks the following
        /// character as an access key and is not displayed.
        /// </summary>
        protected override void SetText()
        {
            _ContentText.Text = this.itemText;
        }

        /// <summary>
        /// All three private setters end in a full RenderImage, because the image, the active
        /// overlay and the star are all decided there.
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

        /// <summary>
        /// Setting either caption brush re-runs InitializeStyle, which reapplies it to the label
        /// through ArrangeChildElements; while ComponentInitialized is false the brush is only
        /// stored.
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
        /// _LabelMaskBorder is never added to the canvas; it serves only as the visual behind the
        /// label's opacity mask.
        /// </summary>
        private Border _LabelMaskBorder;
        private Label _ContentLabel;
        private Image _ContentImage;
        private AccessText _ContentText;
        /// <summary>
        /// InitializeLayout replaces this with a clone from gsDictionaryManager, so the Viewbox
        /// made in the constructor is not the one shown.
        /// </summary>
        private Viewbox _ContentIsEnabled;
        private Image _ContentImageFavorito;

        /// <summary>
        /// Vertical gradients shared by the render methods and the click styles: a thin band of the
        /// lighter colour at the top, then a hard change to the darker colour.
        /// </summary>
        private LinearGradientBrush color_Normal;
        private LinearGradientBrush color_Selected;
        private LinearGradientBrush color_Hover;

        public gsGridViewItemButtonMenu()
        {
            // StartPoint (0,0) to EndPoint (0,1) are relative, so the gradient runs top to bottom.
            // On a 100-pixel-high border the lighter band fills the top 10 pixels and blends into
            // the darker colour by pixel 12.
            this.color_Normal = new LinearGradientBrush();
            this.color_Normal.StartPoint = new Point(0, 0);
            this.color_Normal.EndPoint = new Point(0, 1);
            this.color_Normal.GradientStops.Add(new GradientStop(Colors.DarkGray, 0));
            this.color_Normal.GradientStops.Add(new GradientStop(Colors.DarkGray, 0.1));
            this.color_Normal.GradientStops.Add(new GradientStop(Colors.Black, 0.12));
            this.color_Normal.GradientStops.Add(new GradientStop(Colors.Black, 1));
            // The unselected background is more transparent (0.4) than the selected and hover ones
            // (0.7).
            this.color_Normal.Opacity = 0.4;

            this.color_Selected = new LinearGradientBrush();
            this.color_Selected.StartPoint = new Point(0, 0);
            this.color_Selected.EndPoint = new Point(0, 1);
            this.color_Selected.GradientStops.Add(new GradientStop(Colors.Orange, 0));
            this.color_Selected.GradientStops.Add(new GradientStop(Colors.Orange, 0.1));
            this.color_Selected.GradientStops.Add(new GradientStop(Colors.DarkOrange, 0.12));
            this.color_Selected.GradientStops.Add(new GradientStop(Colors.DarkOrange, 1));
            this.color_Selected.Opacity = 0.7;

            this.color_Hover = new LinearGradientBrush();
            this.color_Hover.StartPoint = new Point(0, 0);
            this.color_Hover.EndPoint = new Point(0, 1);
            this.color_Hover.GradientStops.Add(new GradientStop(Colors.Green, 0));
            this.color_Hover.GradientStops.Add(new GradientStop(Colors.Green, 0.1));
            this.color_Hover.GradientStops.Add(new GradientStop(Colors.DarkGreen, 0.12));
            this.color_Hover.GradientStops.Add(new GradientStop(Colors.DarkGreen, 1));
            this.color_Hover.Opacity = 0.7;


            // Thickness 2 feeds the size arithmetic in InitializeLayout and ArrangeChildElements,
            // which use only its Left value for every side.
            this.elementBorderThickness = new Thickness(2);
            this.elementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
            this.elementButtonTextBackground.Opacity = 1.0;
            this.elementButtonTextForeground = new SolidColorBrush(Colors.White);

            // The children are only created here; InitializeLayout puts them on the canvas.
            this._ContentImage = new Image();
            this._LabelMaskBorder = new Border();
            this._ContentLabel = new Label();
            this._ContentText = new AccessText();
            this._ContentIsEnabled = new Viewbox();

            this._ContentImageFavorito = new Image();
        }

        /// <summary>
        /// Copies the item data, Row, image and active flag, but not the favourite or visuals.
        /// prepared is cleared so the copy is prepared again.
        /// </summary>
        public gsGridViewItemButtonMenu(gsGridViewItemButtonMenu org)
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

        protected override void InitializeLayout()
        {
            // While the component is not initialized, nothing is built and no child is added to
            // the canvas.
            if (ComponentInitialized == false) return;

            base.InitializeLayout();
             _ContentImage.VerticalAlignment = VerticalAlignment.Center;

            // A white border whose bottom two corners are rounded (radius 10) becomes the label's
            // mask. The label stays opaque inside that shape and is clipped at its rounded bottom
            // corners.
            this._LabelMaskBorder.Background = new SolidColorBrush(Colors.White);
            this._LabelMaskBorder.CornerRadius = new CornerRadius(0, 0, 10, 10);
            // The width is the control width minus four times the left border thickness, e.g. 120
            // - 2 * 4 = 112. ArrangeChildElements later sets it to the canvas width instead.
            this._LabelMaskBorder.Width = this.Width - (this.ElementBorderThickness.Left * 4);
            this._LabelMaskBorder.Height = 100;

            this._ContentCanvas.Children.Add(_ContentImage);

            this._ContentLabel.Background = this.ElementButtonTextBackground;
            this._ContentLabel.VerticalContentAlignment = VerticalAlignment.Top;
            this._ContentLabel.HorizontalContentAlignment = HorizontalAlignment.Center;
            // The VisualBrush paints the mask border's shape, so only its opacity, not its white
            // colour, affects the label.
            this._ContentLabel.OpacityMask = new VisualBrush(this._LabelMaskBorder);
            this._ContentLabel.Foreground = this.ElementButtonTextForeground;
            this._ContentText.Margin = new Thickness(-4, -4, -4, -4);
            this._ContentText.TextAlignment = TextAlignment.Center;
            this._ContentText.TextWrapping = TextWrapping.Wrap;
            this._ContentText.TextTrimming = TextTrimming.CharacterEllipsis;
            this._ContentLabel.Content = this._ContentText;

            this._ContentCanvas.Children.Add(this._ContentLabel);

            // The cast needs the resource clone to be a Viewbox; any other type throws
            // InvalidCastException here.
            _ContentIsEnabled = (Viewbox)gsDictionaryManager.ResourceIsActiveClone();
            this._ContentIsEnabled.Opacity = 0.7;
            this._ContentIsEnabled.Stretch = Stretch.Fill;
            this._ContentIsEnabled.Visibility = Visibility.Hidden;

            // The star is a fixed 20 by 20 image, hidden until RenderImage sees ItemFavorito set.
            gsResourceManager.AssignImage(this._ContentImageFavorito, gsCore.Star);
            this._ContentImageFavorito.Width = 20;
            this._ContentImageFavorito.Height = 20;
            this._ContentImageFavorito.Visibility = Visibility.Hidden;

            // The order of Add sets the stacking on the canvas: image, then label, then star, with
            // the inactive overlay added last and drawn over all of them.
            this._ContentCanvas.Children.Add(this._ContentImageFavorito);

            this._ContentCanvas.Children.Add(this._ContentIsEnabled);
        }
        protected override void InitializeStyle()
        {
            // Base styling comes first, then sizing, then rendering, so RenderImage works on
            // children that already have their final sizes.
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
                // with thickness 2 gives a 96 x 116 canvas.
                this._ContentCanvas.Width = this._ContentBorder.Width - (this.ElementBorderThickness.Left * 2);
                this._ContentCanvas.Height = this._ContentBorder.Height - (this.ElementBorderThickness.Left * 2);

                this._LabelMaskBorder.Width = this._ContentCanvas.Width;
                this._LabelMaskBorder.Height = 100;

                this._ContentLabel.FontSize = 13;
                this._ContentLabel.Width = this._ContentCanvas.Width;
                // The caption may take at most half the canvas height and is anchored to the
                // canvas bottom, so longer text wraps and ends in an ellipsis.
                this._ContentLabel.MaxHeight = this._ContentCanvas.Height / 2;
                // The image leaves 20 pixels of width and 28 of height free, e.g. 76 x 88 on a 96
                // x 116 canvas. WPF throws on a negative Width or Height, so a canvas narrower
                // than 20 or lower than 28 pixels makes these lines throw, and the catch skips the
                // rest of the arrangement.
                this._ContentImage.Width = this._ContentCanvas.Width-20;
                this._ContentImage.Height = this._ContentCanvas.Height - 28;
                this._ContentIsEnabled.Width = this._ContentCanvas.Width;
                this._ContentIsEnabled.Height = this._ContentCanvas.Height - 28;

                this._ContentImageFavorito.Width = 20;
                this._ContentImageFavorito.Height = 20;

                this._ContentLabel.SetValue(Canvas.LeftProperty, (double)0);
                this._ContentLabel.SetValue(Canvas.BottomProperty, (double)0);

                PosicionaLeftTop((FrameworkElement)this._ContentImage, 10, 4);
                PosicionaLeftTop(this._ContentIsEnabled, 0, 4);
                // The offset canvas width minus 24 is the star's width of 20 plus a 4-pixel gap;
                // the top offset of 4 matches the image and overlay.
                PosicionaLeftTop(this._ContentImageFavorito, this._ContentCanvas.Width-24, 4);
            }
            catch { }
        }

        protected override void RenderImage()
        {
            // Until the base style is initialized nothing is rendered, not even the star.
            if (StyleInitialized == false) return;

            if (!this.IsEnabled)
                RenderImageDisabled();
            else
            {
                switch (dragState)
                {
                    case DragStateEnum.Normal:
                        // A selected item gets RenderImageSelected in the three selection modes
                        // and RenderImageNormal otherwise. In this class both apply the same
                        // orange border and selected gradient, so a selected item looks alike in
                        // every mode.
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

                        // In SelectionONEPLUS and Edit modes the overlay shows when the item is
                        // inactive.
                        if (GridViewMode == gsEnum.ButtonsGridModeEnum.SelectionONEPLUS || GridViewMode == gsEnum.ButtonsGridModeEnum.Edit)
                        {
                            if (this.itemActive == true)
                                this._ContentIsEnabled.Visibility = Visibility.Hidden;
                            else
                                this._ContentIsEnabled.Visibility = Visibility.Visible;
                        }
                        break;

                    // Drag ignores selection and the active overlay. A dragState value other than
                    // Normal or Drag changes no brushes.
                    case DragStateEnum.Drag:
                        RenderImageDragging();
                        break;
                }
            }

            // Star visibility is set after every branch, so it follows ItemFavorito even when the
            // item is disabled or being dragged.
            if (ItemFavorito == true)
                this._ContentImageFavorito.Visibility = Visibility.Visible;
            else
                this._ContentImageFavorito.Visibility = Visibility.Hidden;
        }

        protected override void RenderImageNormal()
        {
            try
            {
                // Opacity is written only when it differs, which avoids raising a property change
                // for no effect.
                if (this.Opacity != 1)
                    this.Opacity = 1;

                // A new orange brush is created on each call and stored in the shared field, then
                // applied through the ElementBorderBrush property.
                this.elementBorderBrush = new SolidColorBrush(Color.FromRgb(245, 130, 32));
                this._ContentBorder.BorderBrush = this.ElementBorderBrush;

                this.elementBackground = this.color_Selected;
                this._ContentBorder.Background = this.ElementBackground;

                // The image assignment has its own catch, so a failure there leaves the brushes
                // already set. The outer catch swallows any other error and keeps whatever steps
                // had already run.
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
        protected override void RenderImageSelected()
        {
            try
            {
                if (this.Opacity != 1)
                    this.Opacity = 1;

                this.elementBorderBrush = new SolidColorBrush(Color.FromRgb(245, 130, 32));
                this._ContentBorder.BorderBrush = this.ElementBorderBrush;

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
        /// The unselected look is a faint black border at 0.3 opacity over the 0.4-opacity normal
        /// gradient.
        /// </summary>
        protected override void RenderImageUnselected()
        {
            try
            {
                if (this.Opacity != 1)
                    this.Opacity = 1;

                this.elementBorderBrush = new SolidColorBrush(Colors.Black);
                this.elementBorderBrush.Opacity = 0.3;
                this._ContentBorder.BorderBrush = this.ElementBorderBrush;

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
                if (this.Opacity != 1)
                    this.Opacity = 1;

                this.elementBorderBrush = new SolidColorBrush(Colors.Green);
                this._ContentBorder.BorderBrush = this.ElementBorderBrush;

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
        /// The whole control drops to half opacity with a transparent border and background. The
        /// image is still assigned, so it shows faded.
        /// </summary>
        protected override void RenderImageDisabled()
        {
            try
            {
                if (this.Opacity != 0.5)
                    this.Opacity = 0.5;

                this.elementBorderBrush = new SolidColorBrush(Colors.Transparent);
                this._ContentBorder.BorderBrush = this.ElementBorderBrush;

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
        /// Base click styling runs first; the orange border and selected gradient set after it are
        /// what stay on the border.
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
        /// Same pattern as SetStyleClick, with the green border and hover gradient applied over the
        /// base hold styling.
        /// </summary>
        protected override void SetStyleClickHold()
        {
            base.SetStyleClickHold();

            this.elementBorderBrush = new SolidColorBrush(Colors.Green);
            this._ContentBorder.BorderBrush = this.ElementBorderBrush;

            this.elementBackground = this.color_Hover;
            this._ContentBorder.Background = this.ElementBackground;
        }
    }
}
