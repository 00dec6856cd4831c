/*
 * Renders a grid-view command tile with an image and a caption along its bottom edge, and repaints
 * the border, background and image to show disabled, selected, dragging and active states. The
 * constructor only builds brushes and creates child controls. InitializeLayout adds them to the
 * inherited content canvas once the component is initialized. InitializeStyle then sizes them
 * through ArrangeChildElements and paints through RenderImage. Property setters route into
 * InitializeStyle or RenderImage, so values set before initialization are stored and take effect
 * only when those guards pass. The disabled path shows a cached greyscale bitmap, which SetImage
 * discards whenever the image changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using pellaVo;

namespace pellaVo.WPF
{
    /// <summary>
    /// Overrides the base item's layout, style, arrangement, render and click-style hooks, and adds
    /// an image, an active flag and caption colours to it.
    /// </summary>
    public class gsGridViewItemCommandV2 : gsGridViewItem
    {
        #region Fields

        /// <summary>
        /// Consulted only in SelectionONEPLUS mode, where false shows the _ContentIsEnabled overlay
        /// and true hides it.
        /// </summary>
        protected bool itemActive;
        /// <summary>
        /// Shown as is in every enabled state; RenderImageDisabled casts it to BitmapSource to
        /// build the grey copy.
        /// </summary>
        protected ImageSource itemImage;
        protected CornerRadius elementBorderCornerRadius;
        /// <summary>
        /// Applied to the caption label in InitializeLayout and again on every
        /// ArrangeChildElements, so a new value shows after the next style pass.
        /// </summary>
        private Brush elementButtonTextBackground;
        private Brush elementButtonTextForeground;

        /// <summary>
        /// Never added to the visual tree; it only feeds the VisualBrush that masks the caption
        /// label, and its bottom corners of radius 10 round the label's lower edge.
        /// </summary>
        private Border _LabelMaskBorder;
        private Label _ContentLabel;
        private Image _ContentImage;
        private AccessText _ContentText;
        /// <summary>
        /// Placeholder until InitializeLayout replaces it with a clone from gsDictionaryManager,
        /// which then lies over the image as a dimmed overlay.
        /// </summary>
        private Viewbox _ContentIsEnabled;

        /// <summary>
        /// Each gradient runs top to bottom, (0,0) to (0,1), holding one colour up to 0.29 and
        /// another from 0.31, which gives a near-hard split about 30% down the tile.
        /// </summary>
        private LinearGradientBrush color_Normal;
        private LinearGradientBrush color_Selected;
        private LinearGradientBrush color_Hover;
        /// <summary>
        /// Greyscale copy of itemImage, built lazily by RenderImageDisabled and reused until
        /// SetImage clears it.
        /// </summary>
        private FormatConvertedBitmap newFormatedBitmapSource;
        private ImageBrush newFormatedBitmapSourceImageBrush;
        #endregion

        #region Properties
        /// <summary>
        /// Provides whether the ItemView is active or not.
        /// </summary>
        public Boolean ItemActive
        {
            get { return itemActive; }
            set
            {
                itemActive = value;
                // RenderImage does nothing until the style is initialized, so setting this early
                // only stores the flag.
                SetDecorator();
            }
        }

        /// <summary>
        /// Shows the Image on the Grid View.
        /// </summary>
        public ImageSource ItemImage
        {
            get { return itemImage; }
            set
            {
                itemImage = value;
                // SetImage drops the cached grey bitmap before repainting, so the disabled look is
                // rebuilt from the new image.
                SetImage();
            }
        }

        /// <summary>
        /// Defines the corner radius of the border.
        /// </summary>
        public CornerRadius ElementBorderCornerRadius
        {
            get { return elementBorderCornerRadius; }
            set
            {
                elementBorderCornerRadius = value;
                // InitializeStyle is skipped while ComponentInitialized is false, so an early
                // value is only stored.
                InitializeStyle();
            }
        }

        protected override void SetText()
        {
            // Copies the inherited itemText into the AccessText that InitializeLayout places
            // inside the caption label.
            _ContentText.Text = itemText;
        }

        private void SetImage()
        {
            // Clearing both caches forces RenderImageDisabled to rebuild them on the next disabled
            // render; without this, a disabled tile would keep the grey version of the previous
            // image.
            if (newFormatedBitmapSource != null)
            {
                newFormatedBitmapSource = null;
            }

            if (newFormatedBitmapSourceImageBrush != null)
            {
                newFormatedBitmapSourceImageBrush = null;
            }

            // The new image appears only if the style is already initialized, because RenderImage
            // checks StyleInitialized first.
            RenderImage();
        }

        private void SetDecorator()
        {
            RenderImage();
        }

        /// <summary>
        /// Set the button back color.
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

        /// <summary>
        /// Set the button fore color.
        /// </summary>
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

        #region Constructores

        /// <summary>
        /// Inicia una nueva instancia de la clase gsGridViewItemCommandV2.
        /// </summary>
        public gsGridViewItemCommandV2()
            : base()
        {
            /* Define Color_1 */
            color_Normal = new LinearGradientBrush();
            color_Normal.StartPoint = new Point(0, 0);
            color_Normal.EndPoint = new Point(0, 1);
            // Only the Blue and Gray themes add stops; any other theme value leaves color_Normal
            // with no gradient stops.
            switch (gsCore.ApplicationTheme)
            {
                case gsCore.ApplicationThemeEnum.Blue:
                    color_Normal.GradientStops.Add(new GradientStop(Colors.YellowGreen, 0));
                    color_Normal.GradientStops.Add(new GradientStop(Colors.YellowGreen, 0.29));
                    color_Normal.GradientStops.Add(new GradientStop(Colors.DarkGreen, 0.31));
                    color_Normal.GradientStops.Add(new GradientStop(Colors.DarkGreen, 1));
                    break;
                case gsCore.ApplicationThemeEnum.Gray:
                    color_Normal.GradientStops.Add(new GradientStop(Color.FromRgb((byte)0xb3, (byte)0xe4, (byte)0xff), 0));
                    color_Normal.GradientStops.Add(new GradientStop(Color.FromRgb((byte)0xb3, (byte)0xe4, (byte)0xff), 0.29));
                    color_Normal.GradientStops.Add(new GradientStop(Color.FromRgb((byte)0x0d, (byte)0x5c, (byte)0xb2), 0.31));
                    color_Normal.GradientStops.Add(new GradientStop(Color.FromRgb((byte)0x0d, (byte)0x5c, (byte)0xb2), 1));
                    break;
            }

            /* Define Color_2 */
            color_Selected = new LinearGradientBrush();
            color_Selected.StartPoint = new Point(0, 0);
            color_Selected.EndPoint = new Point(0, 1);
            color_Selected.GradientStops.Add(new GradientStop(Colors.Orange, 0));
            color_Selected.GradientStops.Add(new GradientStop(Colors.Orange, 0.29));
            color_Selected.GradientStops.Add(new GradientStop(Colors.DarkOrange, 0.31));
            color_Selected.GradientStops.Add(new GradientStop(Colors.DarkOrange, 1));
            // The selected and hover brushes are 70% opaque, so whatever lies behind the tile
            // partly shows through.
            color_Selected.Opacity = 0.7;

            /* Define Color_3 */
            color_Hover = new LinearGradientBrush();
            color_Hover.StartPoint = new Point(0, 0);
            color_Hover.EndPoint = new Point(0, 1);
            color_Hover.GradientStops.Add(new GradientStop(Colors.Green, 0));
            color_Hover.GradientStops.Add(new GradientStop(Colors.Green, 0.29));
            color_Hover.GradientStops.Add(new GradientStop(Colors.DarkGreen, 0.31));
            color_Hover.GradientStops.Add(new GradientStop(Colors.DarkGreen, 1));
            color_Hover.Opacity = 0.7;

            /* Define values */
            elementBorderCornerRadius = new CornerRadius(10);

            // elementBorderThickness is inherited, and InitializeStyle resets it to 2 on every
            // pass anyway.
            elementBorderThickness = new Thickness(2);

            // A transparent caption background lets the tile's gradient show behind the text.
            elementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
            elementButtonTextBackground.Opacity = 1;

            elementButtonTextForeground = new SolidColorBrush(Colors.White);

            /* Creando Objetos */
            _ContentImage = new Image();
            _LabelMaskBorder = new Border();
            _ContentLabel = new Label();
            _ContentText = new AccessText();
            _ContentIsEnabled = new Viewbox();

        }


        /// <summary>
        /// The copy takes the item data, image and activity flag; colors are not copied, and
        /// prepared is reset so the copy is built again.
        /// </summary>
        public gsGridViewItemCommandV2(gsGridViewItemCommandV2 org) : this()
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

        #endregion


        #region Metodos Privados/Protegidos

        protected override void InitializeLayout()
        {
            // Runs only after the base reports initialization. Each call adds the image, label and
            // overlay to _ContentCanvas, and WPF does not let an element have two parents, so this
            // must run once per instance.
            if (ComponentInitialized)
            {
                base.InitializeLayout();

                /* Image*/
                _ContentImage.VerticalAlignment = VerticalAlignment.Center;

                /* Mascara de la Label */
                _LabelMaskBorder.Background = new SolidColorBrush(Colors.White);

                _LabelMaskBorder.CornerRadius = new CornerRadius(0, 0, 10, 10);

                // With Width 100 and thickness 2 the mask is 100 - 2*4 = 92 wide;
                // ArrangeChildElements later resets it to the canvas width.
                _LabelMaskBorder.Width = Width - (ElementBorderThickness.Left * 4);
                _LabelMaskBorder.Height = 100;

                /* Prepara el Contenido de la Imagen */
                _ContentCanvas.Children.Add(_ContentImage);

                /* Configura el Label */
                _ContentLabel.Background = elementButtonTextBackground;
                _ContentLabel.VerticalContentAlignment = VerticalAlignment.Top;
                _ContentLabel.HorizontalContentAlignment = HorizontalAlignment.Center;
                // The label is visible only where the white mask border is drawn, so its bottom
                // corners are clipped to a radius of 10.
                _ContentLabel.OpacityMask = new VisualBrush(_LabelMaskBorder);
                _ContentLabel.Foreground = elementButtonTextForeground;

                // The negative margin pulls the text outward into the label's padding, so the
                // caption uses more of the tile width.
                _ContentText.Margin = new Thickness(-4, -4, -4, -4);
                _ContentText.TextAlignment = TextAlignment.Center;
                _ContentText.TextWrapping = TextWrapping.Wrap;
                // Long captions wrap onto more lines and end in an ellipsis once they reach the
                // MaxHeight set in ArrangeChildElements.
                _ContentText.TextTrimming = TextTrimming.CharacterEllipsis;
                _ContentLabel.Content = _ContentText;

                _ContentCanvas.Children.Add(_ContentLabel);

                /* Prepara el Contenido del Item Activo */
                _ContentIsEnabled = (Viewbox)gsDictionaryManager.ResourceIsActiveClone();
                _ContentIsEnabled.Opacity = 0.7;
                _ContentIsEnabled.Stretch = System.Windows.Media.Stretch.Fill;
                // Starts hidden; only RenderImage in SelectionONEPLUS mode makes it visible.
                _ContentIsEnabled.Visibility = Visibility.Hidden;
                _ContentCanvas.Children.Add(_ContentIsEnabled);

            }
        }

        /// <summary>
        /// Inicializa el Estilo
        /// </summary>
        protected override void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                /* Define la <Thickness> con 2px de manera predeterminada */
                elementBorderThickness = new Thickness(2);

                /* Aplico la inicialización en la clase padre */
                base.InitializeStyle();

                /* Ubica los Elementos */
                ArrangeChildElements();

                /* Dibuja el Estado del Control */
                RenderImage();
            }
        }

        /// <summary>
        /// Ubica los elementos dentro del Control.
        /// </summary>
        protected override void ArrangeChildElements()
        {
            /* Llama la rutina base */
            base.ArrangeChildElements();

            // The empty catch ends the sizing pass silently at the first exception, leaving the
            // remaining elements with their previous sizes.
            try
            {
                _ContentLabel.Background = elementButtonTextBackground;
                _ContentLabel.Foreground = elementButtonTextForeground;

                // Each axis is inset by twice the left border thickness; a 120 by 120 border with
                // thickness 2 gives a 116 by 116 canvas.
                _ContentCanvas.Width = _ContentBorder.Width - (ElementBorderThickness.Left * 2);
                _ContentCanvas.Height = _ContentBorder.Height - (ElementBorderThickness.Left * 2);
                _LabelMaskBorder.Width = _ContentCanvas.Width;
                _LabelMaskBorder.Height = 100;

                _ContentLabel.FontSize = 13;

                _ContentLabel.Width = _ContentCanvas.Width;
                // The caption may take at most half the canvas height, for example 58 of 116.
                _ContentLabel.MaxHeight = _ContentCanvas.Height / 2;

                // Only null counts as no text, so an empty string still takes this branch. The
                // image and overlay are shortened by 18 to leave room for the caption: a canvas
                // height of 116 gives 98.
                if (itemText != null)
                {
                    _ContentImage.Width = _ContentCanvas.Width;
                    _ContentImage.Height = _ContentCanvas.Height - 18;
                    _ContentIsEnabled.Width = _ContentCanvas.Width;
                    _ContentIsEnabled.Height = _ContentCanvas.Height - 18;
                }
                else
                {
                    _ContentImage.Width = _ContentCanvas.Width;
                    _ContentImage.Height = _ContentCanvas.Height;
                    _ContentIsEnabled.Width = _ContentCanvas.Width;
                    _ContentIsEnabled.Height = _ContentCanvas.Height;
                }


                // Anchoring the label to the bottom-left of the canvas makes it grow upward as the
                // text wraps.
                _ContentLabel.SetValue(Canvas.LeftProperty, (double)0);
                _ContentLabel.SetValue(Canvas.BottomProperty, (double)0);

                // The image and overlay get the same offsets, so the overlay covers the image
                // exactly.
                PosicionaLeftTop(_ContentImage, 0, 4);
                PosicionaLeftTop(_ContentIsEnabled, 0, 4);
            }
            catch
            {
            }
        }

        protected override void RenderImage()
        {
            // Skipped until the style is initialized, which is why setters can safely call this
            // early.
            if (StyleInitialized)
            {
                /* Check que la imágen SI esté Habilitada */
                if (!IsEnabled)
                {
                    RenderImageDisabled();
                    return;
                }

                /* Define la imágen de acuerdo al estado */
                switch (dragState)
                {
                    case DragStateEnum.Normal:
                        // A selected item gets RenderImageSelected only in the three selection
                        // modes. In any other mode it falls to RenderImageNormal, which here
                        // paints the same orange border and selected gradient.
                        if (itemSelected)
                        {
                            switch (GridViewMode)
                            {
                                case gsEnum.ButtonsGridModeEnum.Selection:
                                case gsEnum.ButtonsGridModeEnum.SelectionONE:
                                case gsEnum.ButtonsGridModeEnum.SelectionONEPLUS:
                                    RenderImageSelected();
                                    break;
                                default:
                                    RenderImageNormal();
                                    break;
                            }
                        }
                        else
                        {
                            RenderImageUnselected();
                        }
                        // The overlay is toggled only in SelectionONEPLUS mode and only in the
                        // Normal drag state; otherwise it keeps its last visibility.
                        if (GridViewMode == gsEnum.ButtonsGridModeEnum.SelectionONEPLUS)
                        {
                            if (itemActive)
                            {
                                _ContentIsEnabled.Visibility = Visibility.Hidden;
                            }
                            else
                            {
                                _ContentIsEnabled.Visibility = Visibility.Visible;
                            }  
                        }
                        break;

                    // A dragState value with no case here leaves the tile as it was.
                    case DragStateEnum.Drag:
                        RenderImageDragging();
                        break;
                }
            }
        }

        protected override void RenderImageNormal()
        {
            /* Cambia el Borde del Control */
            try
            {
                Opacity = 1;

                elementBorderBrush = new SolidColorBrush(Color.FromRgb((byte)0xf5, (byte)0x82, (byte)0x20));

                _ContentBorder.BorderBrush = ElementBorderBrush;

                elementBackground = color_Selected;
                _ContentBorder.Background = ElementBackground;

                /* Cambia la imágen */
                try
                {
                    // The reference comparison reassigns the source only after the image changes,
                    // or after the disabled path swapped in the grey copy.
                    if (_ContentImage.Source != itemImage)
                    {
                        _ContentImage.Source = (ImageSource)itemImage;
                    }

                    // Removes the mask that RenderImageDisabled sets; otherwise the colour image
                    // would stay masked by the previous alpha brush.
                    if (_ContentImage.OpacityMask != null)
                    {
                        _ContentImage.OpacityMask = null;
                    }
                }
                catch
                {
                }
            }
            catch
            {
            }
        }

        protected override void RenderImageSelected()
        {
            /* Cambia el Borde del Control */
            try
            {
                Opacity = 1;

                elementBorderBrush = new SolidColorBrush(Color.FromRgb((byte)0xf5, (byte)0x82, (byte)0x20));

                _ContentBorder.BorderBrush = ElementBorderBrush;

                elementBackground = color_Selected;
                _ContentBorder.Background = ElementBackground;

                /* Cambia la imágen */
                try
                {
                    if (_ContentImage.Source != itemImage)
                    {
                        _ContentImage.Source = (ImageSource)itemImage;
                    }

                    if (_ContentImage.OpacityMask != null)
                    {
                        _ContentImage.OpacityMask = null;
                    }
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
            /* Cambia el Borde del Control */
            try
            {
                Opacity = 1;

                // A black border at 30% opacity gives unselected tiles a faint outline over
                // color_Normal.
                elementBorderBrush = new SolidColorBrush(Colors.Black);
                elementBorderBrush.Opacity = 0.3;

                _ContentBorder.BorderBrush = ElementBorderBrush;

                elementBackground = color_Normal;
                _ContentBorder.Background = ElementBackground;

                /* Cambia la imágen */
                try
                {                    
                    if (_ContentImage.Source != itemImage)
                    {
                        _ContentImage.Source = (ImageSource)itemImage;
                    }

                    if (_ContentImage.OpacityMask != null)
                    {
                        _ContentImage.OpacityMask = null;
                    }
                }
                catch
                {
                }
            }
            catch
            {
            }
        }

        protected override void RenderImageDragging()
        {
            /* Cambia el Borde del Control */
            try
            {
                Opacity = 1;

                elementBorderBrush = new SolidColorBrush(Colors.Green);

                _ContentBorder.BorderBrush = ElementBorderBrush;

                elementBackground = color_Hover;
                _ContentBorder.Background = ElementBackground;

                /* Cambia la imágen */
                try
                {
                    if (_ContentImage.Source != itemImage)
                    {
                        _ContentImage.Source = (ImageSource)itemImage;
                    }

                    if (_ContentImage.OpacityMask != null)
                    {
                        _ContentImage.OpacityMask = null;
                    }
                }
                catch
                {
                }
            }
            catch
            {
            }
        }

        protected override void RenderImageDisabled()
        {
            /* Cambia el Borde del Control */
            try
            {
                // 40% opacity dims the whole tile, caption included, on top of the transparent
                // border and background.
                Opacity = .4;

                elementBorderBrush = new SolidColorBrush(Colors.Transparent);
                
                _ContentBorder.BorderBrush = ElementBorderBrush;

                elementBackground = new SolidColorBrush(Colors.Transparent);
                _ContentBorder.Background = ElementBackground;

                /* Cambia la imágen */
                if (itemImage != null)
                {
                    if (newFormatedBitmapSource == null)
                    {
                        // Converting to Gray32Float drops both colour and alpha, so the original
                        // image is later used as an OpacityMask to restore its transparent areas.
                        FormatConvertedBitmap greyBitmap = new FormatConvertedBitmap();
                        // Begin initialization.
                        greyBitmap.BeginInit();
                        // Source stream.
                        greyBitmap.Source = (BitmapSource)itemImage;
                        // Destination format.
                        greyBitmap.DestinationFormat = PixelFormats.Gray32Float;
                        // End initialization.
                        greyBitmap.EndInit();
                        newFormatedBitmapSource = greyBitmap;
                        newFormatedBitmapSourceImageBrush = new ImageBrush(ItemImage);
                    }

                    // The reference check avoids resetting the source and building a new mask
                    // brush on repeated disabled renders.
                    if (_ContentImage.Source != newFormatedBitmapSource)
                    {
                        _ContentImage.Source = newFormatedBitmapSource;
                        _ContentImage.OpacityMask = new ImageBrush(ItemImage);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Applies the base click style first, then overrides the border and background, so a
        /// pressed tile looks like a selected one.
        /// </summary>
        protected override void SetStyleClick()
        {
            /* Aplico el Click del Control */
            base.SetStyleClick();

            elementBorderBrush = new SolidColorBrush(Color.FromRgb((byte)0xf5, (byte)0x82, (byte)0x20));

            _ContentBorder.BorderBrush = ElementBorderBrush;

            elementBackground = color_Selected;
            _ContentBorder.Background = ElementBackground;
        }

        /// <summary>
        /// Click-hold reuses the green border and hover gradient of the dragging look, applied
        /// after the base style.
        /// </summary>
        protected override void SetStyleClickHold()
        {
            /* Aplico el ClickHold del Control */
            base.SetStyleClickHold();

            elementBorderBrush = new SolidColorBrush(Colors.Green);

            _ContentBorder.BorderBrush = ElementBorderBrush;

            elementBackground = color_Hover;
            _ContentBorder.Background = ElementBackground;
        }
        #endregion
    }
}
