/*
 * Draws one article tile in a WPF grid view: an image or a flat colour panel, a wrapped caption,
 * small favourite and has-children badges, an inactive overlay, and a border that turns red when
 * stock is low. Each public state setter stores its value and calls RenderImage, which does
 * nothing while StyleInitialized is false. InitializeLayout configures the child elements, and
 * InitializeStyle sizes them through ArrangeChildElements, renders once and adds them to the
 * canvas. RenderImage sets the background from ItemColor or the contrast mode, then hands off to
 * one RenderImage* method chosen by IsEnabled, dragState, selection and GridViewMode. The gradient
 * brushes built in the constructor are kept per item, and RenderImage rewrites color_Normal in
 * place.
 */
namespace pellaVo.WPF
{
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using pellaVo;
    using System.Windows.Resources;

    /// <summary>
    /// Implements IDisposable so that Dispose can release the stream in ItemImageMS and drop the
    /// image and child element references.
    /// </summary>
    public class gsGridViewItemArticulo : gsGridViewItem, IDisposable
    {
        protected bool itemActive;
        protected bool itemFavorito;
        /// <summary>
        /// Backing value for ItemImage. Every RenderImage* method copies it into
        /// _ContentImage.Source, but only when the current source differs.
        /// </summary>
        protected ImageSource itemImage;
        protected bool itemHasChildren;
        /// <summary>
        /// Public stream that Dispose releases if it is not null. Nothing else in this class reads
        /// or writes it.
        /// </summary>
        public MemoryStream ItemImageMS;
        /// <summary>
        /// A null stock turns the stock check off. A null minimum leaves only the "stock at or
        /// below zero" check in force (see SetBorderColor).
        /// </summary>
        private decimal? itemStock;
        private decimal? itemMinimum;
        /// <summary>
        /// Setting the minimum re-renders so the border colour follows the new threshold straight
        /// away.
        /// </summary>
        public decimal? ItemMinimum
        {
            get
            {
                return this.itemMinimum;
            }
            set
            {
                this.itemMinimum = value;
                this.RenderImage();
            }
        }
        public decimal? ItemStock
        {
            get
            {
                return this.itemStock;
            }
            set
            {
                this.itemStock = value;
                this.RenderImage();
            }
        }
        /// <summary>
        /// A packed ARGB value. When it is non-null, RenderImage replaces the normal gradient with
        /// this flat colour and hides the image. When it is null, the default two-band gradient is
        /// used.
        /// </summary>
        private int? itemColor;
        public int? ItemColor
        {
            get
            {
                return this.itemColor;
            }
            set
            {
                this.itemColor = value;
                this.RenderImage();
            }
        }
        public bool ItemHasChildren
        {
            get
            {
                return this.itemHasChildren;
            }
            set
            {
                this.itemHasChildren = value;
                this.SetHasChildren();
            }
        }

        public bool ItemFavorito
        {
            get
            {
                return this.itemFavorito;
            }
            set
            {
                this.itemFavorito = value;
                this.SetFavorito();
            }
        }

        public bool ItemActive
        {
            get
            {
                return this.itemActive;
            }
            set
            {
                this.itemActive = value;
                this.SetDecorator();
            }
        }

        public ImageSource ItemImage
        {
            get
            {
                return this.itemImage;
            }
            set
            {
                this.itemImage = value;
                this.SetImage();
            }
        }

        /// <summary>
        /// Shows itemText through an AccessText inside the label, so the first underscore in the
        /// text marks an access key rather than being drawn.
        /// </summary>
        protected override void SetText()
        {
            this._ContentText.Text = this.itemText;
        }

        /// <summary>
        /// SetImage, SetDecorator, SetFavorito and SetHasChildren each only call RenderImage. Any
        /// change to an image or flag therefore redraws the whole tile, not just the matching
        /// badge.
        /// </summary>
        private void SetImage()
        {
            this.RenderImage();
        }
        private void SetDecorator()
        {
            this.RenderImage();
        }
        private void SetFavorito()
        {
            this.RenderImage();
        }
        private void SetHasChildren()
        {
            this.RenderImage();
        }

        private Brush elementButtonTextBackground;
        /// <summary>
        /// Both text brush setters call InitializeStyle, which re-applies the brushes in
        /// ArrangeChildElements and renders again. The brushes are also read by InitializeLayout.
        /// </summary>
        public Brush ElementButtonTextBackground
        {
            get
            {
                return this.elementButtonTextBackground;
            }
            set
            {
                this.elementButtonTextBackground = value;
                this.InitializeStyle();
            }
        }

        private Brush elementButtonTextForeground;
        public Brush ElementButtonTextForeground
        {
            get
            {
                return this.elementButtonTextForeground;
            }
            set
            {
                this.elementButtonTextForeground = value;
                this.InitializeStyle();
            }
        }


        #region Constructor y Destructor

        /// <summary>
        /// Creates the brushes and child elements before any layout runs, so property setters and
        /// RenderImage always have objects to work on.
        /// </summary>
        public gsGridViewItemArticulo()
            : base()
        {
            this.elementBorderThickness = new Thickness(0);
            this.elementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
            this.elementButtonTextBackground.Opacity = 1;
            this.elementButtonTextForeground = new SolidColorBrush(Colors.White);
            this.elementBorderThickness = new Thickness(2);

            // The stops at 0.29 and 0.31 give a near-hard split: the top 29% is one colour and the
            // rest another. High contrast mode swaps the grey and black pair for two blue tones.
            // RenderImage rebuilds this same gradient whenever ItemColor is null.
            this.color_Normal = new LinearGradientBrush();
            this.color_Normal.StartPoint = new System.Windows.Point(0, 0);
            this.color_Normal.EndPoint = new System.Windows.Point(0, 1);
            if (!gsCore.HighContrast)
            {
                this.color_Normal.GradientStops.Add(new GradientStop(Colors.DarkGray, 0));
                this.color_Normal.GradientStops.Add(new GradientStop(Colors.DarkGray, 0.29));
                this.color_Normal.GradientStops.Add(new GradientStop(Colors.Black, 0.31));
                this.color_Normal.GradientStops.Add(new GradientStop(Colors.Black, 1));
                this.color_Normal.Opacity = 0.7;
            }
            else
            {
                this.color_Normal.GradientStops.Add(new GradientStop(Color.FromRgb(188, 198, 222), 0));
                this.color_Normal.GradientStops.Add(new GradientStop(Color.FromRgb(188, 198, 222), 0.29));
                this.color_Normal.GradientStops.Add(new GradientStop(Color.FromRgb(74, 101, 169), 0.31));
                this.color_Normal.GradientStops.Add(new GradientStop(Color.FromRgb(74, 101, 169), 1));
                this.color_Normal.Opacity = 0.7;
            }

            // The selected (orange) and hover (green) brushes use the same two-band layout.
            // Nothing else in this class changes them after construction.
            this.color_Selected = new LinearGradientBrush();
            this.color_Selected.StartPoint = new System.Windows.Point(0, 0);
            this.color_Selected.EndPoint = new System.Windows.Point(0, 1);
            this.color_Selected.GradientStops.Add(new GradientStop(Colors.Orange, 0));
            this.color_Selected.GradientStops.Add(new GradientStop(Colors.Orange, 0.29));
            this.color_Selected.GradientStops.Add(new GradientStop(Colors.DarkOrange, 0.31));
            this.color_Selected.GradientStops.Add(new GradientStop(Colors.DarkOrange, 1));
            this.color_Selected.Opacity = 0.7;

            this.color_Hover = new LinearGradientBrush();
            this.color_Hover.StartPoint = new System.Windows.Point(0, 0);
            this.color_Hover.EndPoint = new System.Windows.Point(0, 1);
            this.color_Hover.GradientStops.Add(new GradientStop(Colors.Green, 0));
            this.color_Hover.GradientStops.Add(new GradientStop(Colors.Green, 0.29));
            this.color_Hover.GradientStops.Add(new GradientStop(Colors.DarkGreen, 0.31));
            this.color_Hover.GradientStops.Add(new GradientStop(Colors.DarkGreen, 1));
            this.color_Hover.Opacity = 0.7;

            // _ContentIsEnabled is only a placeholder here. InitializeLayout replaces it with a
            // clone from gsDictionaryManager.
            this._ContentImage = new Image();
            this._ContentLabel = new Label();
            this._ContentText = new AccessText();
            this._ContentIsEnabled = new Viewbox();
            this._ContentImageFavorito = new Image();
            this._ContentImageHasChildren = new Image();
        }
        /// <summary>
        /// The base item fields, image and active flag are copied. Stock, minimum, colour and the
        /// other flags keep the defaults from this(), and prepared is reset so the copy builds its
        /// own layout.
        /// </summary>
        public gsGridViewItemArticulo(gsGridViewItemArticulo org)
            : this()
        {
            // Reads the source's selection state through its ItemSelected property. All other
            // values are read from its fields.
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
        /// <summary>
        /// Runs the cleanup once and suppresses the finalizer, so the finalizer never repeats the
        /// work.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        ~gsGridViewItemArticulo()
        {
            this.Dispose(false);
        }
        private bool disposed = false;
        /// <summary>
        /// The disposed flag makes any later call do nothing, whether it comes from Dispose or from
        /// the finalizer. Both paths run the same steps, because the disposing argument is not
        /// checked.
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
                this._ContentImage = null;
                this._ContentImageFavorito = null;
                this._ContentImageHasChildren = null;
                this._ContentIsEnabled = null;
                this.disposed = true;
            }
        }

        #endregion Constructor y Destructor


        #region Métodos

        // Aquí se posicionan todos los elementos que van a estar dentro del control
        protected override void InitializeLayout()
        {
            // Does nothing until the base reports ComponentInitialized, so the child setup below
            // runs only on an initialized component.
            if (this.ComponentInitialized)
            {
                base.InitializeLayout();

                this._ContentImage.VerticalAlignment = VerticalAlignment.Center;

                this._ContentLabel.Background = ElementButtonTextBackground;
                this._ContentLabel.VerticalContentAlignment = VerticalAlignment.Top;
                this._ContentLabel.HorizontalContentAlignment = HorizontalAlignment.Center;
                this._ContentLabel.Foreground = ElementButtonTextForeground;

                // The negative margin lets the text spread over the label's inner spacing, giving
                // the wrapped caption a few more pixels on each side.
                this._ContentText.Margin = new Thickness(-4, -4, -4, -4);
                this._ContentText.TextAlignment = TextAlignment.Center;
                this._ContentText.TextWrapping = TextWrapping.Wrap;
                this._ContentText.TextTrimming = TextTrimming.CharacterEllipsis;
                 // The label hosts the AccessText that SetText fills, so the caption text lives
                 // inside the label's content.
                 this._ContentLabel.Content = this._ContentText;

                // Each item gets its own clone, because one WPF element can have only one parent.
                // The overlay starts hidden, and RenderImage shows it only for inactive articles
                // in some grid modes.
                this._ContentIsEnabled = (Viewbox)gsDictionaryManager.ResourceIsActiveClone();
                this._ContentIsEnabled.Opacity = 0.7;
                this._ContentIsEnabled.Stretch = System.Windows.Media.Stretch.Fill;
                this._ContentIsEnabled.Visibility = Visibility.Hidden;

                // Both badges are fixed at 20 by 20 and start hidden. RenderImage sets their
                // visibility from ItemFavorito and ItemHasChildren.
                gsResourceManager.AssignImage(this._ContentImageFavorito, gsCore.Star);
                this._ContentImageFavorito.Width = 20;
                this._ContentImageFavorito.Height = 20;
                this._ContentImageFavorito.Visibility = Visibility.Hidden;

                gsResourceManager.AssignImage(this._ContentImageHasChildren, gsCore.HasChildren);
                this._ContentImageHasChildren.Width = 20;
                this._ContentImageHasChildren.Height = 20;
                this._ContentImageHasChildren.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// Order matters here. Sizes are set first, then the visuals are rendered, then the
        /// children are added to the canvas.
        /// </summary>
        protected override void InitializeStyle()
        {
            if (this.ComponentInitialized)
            {
                base.InitializeStyle();
                this.ArrangeChildElements();
                this.RenderImage();

                // The setters of the two text brushes call this method again. On a repeat call the
                // first Add fails because the image is already a child of the canvas, and the
                // catch ends the block, so no element is added twice.
                try
                {
                    this._ContentCanvas.Children.Add(this._ContentImage);
                    this._ContentCanvas.Children.Add(this._ContentLabel);
                    this._ContentCanvas.Children.Add(this._ContentImageFavorito);
                    this._ContentCanvas.Children.Add(this._ContentImageHasChildren);
                    this._ContentCanvas.Children.Add(this._ContentIsEnabled);
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Any exception here is caught, and sizing stops at the failing line. This covers calls
        /// made before the border or canvas has usable sizes.
        /// </summary>
        protected override void ArrangeChildElements()
        {
            try
            {
                this._ContentLabel.Background = ElementButtonTextBackground;
                this._ContentLabel.Foreground = ElementButtonTextForeground;

                // Redimensiona el espacio disponible en base a la existencia del viewbox del botón.
                this._ContentCanvas.Width = this._ContentBorder.Width - ElementBorderThickness.Left * 2;
                // Both dimensions subtract twice the left border thickness. For example, a 100 by
                // 100 border with a left thickness of 2 gives a 96 by 96 canvas.
                this._ContentCanvas.Height = this._ContentBorder.Height - ElementBorderThickness.Left * 2;

                // Inicializa tamaños
                this._ContentLabel.FontSize = 13;
                // With a 96 by 96 canvas, the label is 96 wide and at most 48 high. The image and
                // the inactive overlay are 96 by 74, which leaves a 22-pixel strip at the bottom.
                this._ContentLabel.Width = this._ContentCanvas.Width;
                this._ContentLabel.MaxHeight = this._ContentCanvas.Height / 2;
                this._ContentImage.Width = this._ContentCanvas.Width;
                this._ContentImage.Height = this._ContentCanvas.Height - 22;
                this._ContentIsEnabled.Width = this._ContentCanvas.Width;
                this._ContentIsEnabled.Height = this._ContentCanvas.Height - 22;
                this._ContentImageFavorito.Width = 20;
                this._ContentImageFavorito.Height = 20;
                this._ContentImageHasChildren.Width = 20;
                this._ContentImageHasChildren.Height = 20;

                // Only the label's left edge is fixed here. RenderImage sets its vertical anchor
                // according to whether a colour or an image is shown.
                this._ContentLabel.SetValue(Canvas.LeftProperty, (double)0);

                this.PosicionaLeftTop(this._ContentImage, 0, 4);
                this.PosicionaLeftTop(this._ContentIsEnabled, 0, 4);
                // The favourite badge sits at Width minus 24, so the 20-pixel badge keeps a
                // 4-pixel gap on the right, mirroring the has-children badge at the top left.
                this.PosicionaLeftTop(this._ContentImageFavorito, this._ContentCanvas.Width - 24, 4);
                this.PosicionaLeftTop(this._ContentImageHasChildren, 4, 4);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Nothing happens until StyleInitialized is true. Values set earlier through the
        /// properties stay stored and take effect on a later call, such as the one InitializeStyle
        /// makes.
        /// </summary>
        protected override void RenderImage()
        {
            if (this.StyleInitialized)
            {
                // Solo en caso de que el painel no sea trasparente
                if (this.ItemColor != null)
                {
                    this.color_Normal.GradientStops.Clear();
                    // Each byte is shifted down and masked, so the sign bit of a negative int does
                    // not leak in. For example, -13408615 (0xFF336699) gives alpha 255, red 51,
                    // green 102 and blue 153.
                    var color = Color.FromArgb((byte)(this.ItemColor >> 24 & 0xFF),
                    (byte)(this.ItemColor >> 16 & 0xFF),
                    (byte)(this.ItemColor >> 8 & 0xFF),
                    (byte)(this.ItemColor & 0xFF));
                    this.color_Normal.GradientStops.Add(new GradientStop(color, 0));
                    this.color_Normal.GradientStops.Add(new GradientStop(color, 0.29));
                    this.color_Normal.GradientStops.Add(new GradientStop(color, 0.31));
                    this.color_Normal.GradientStops.Add(new GradientStop(color, 1));
                    this.color_Normal.Opacity = 0.7;

                    // No se dibuja la imagen
                    this._ContentImage.Visibility = Visibility.Hidden;
                    // In colour mode the label fills the whole canvas height and centres its text,
                    // because no image takes the upper part.
                    this._ContentLabel.VerticalContentAlignment = VerticalAlignment.Center;
                    this._ContentLabel.HorizontalContentAlignment = HorizontalAlignment.Center;
                    this._ContentLabel.Height = this._ContentCanvas.Height;
                    this._ContentLabel.MaxHeight = this._ContentCanvas.Height;
                    this._ContentLabel.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                    this._ContentLabel.SetValue(Canvas.TopProperty, (double)0);
                }
                else
                {
                    // In image mode the label is anchored to the bottom of the canvas and limited
                    // to half its height, and the image is shown above it.
                    this._ContentLabel.VerticalContentAlignment = VerticalAlignment.Top;
                    this._ContentLabel.HorizontalContentAlignment = HorizontalAlignment.Center;
                    this._ContentLabel.SetValue(Canvas.BottomProperty, (double)0);
                    this._ContentLabel.MaxHeight = this._ContentCanvas.Height / 2;
                    this._ContentLabel.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
                    if (!gsCore.HighContrast)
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
                    // Se dibuja la imagen
                    this._ContentImage.Visibility = Visibility.Visible;
                }

                // A disabled item always gets the disabled look, whatever its selection or drag
                // state.
                if (!this.IsEnabled)
                {
                    this.RenderImageDisabled();
                }
                else
                {
                    // Only the Normal and Drag states change the border and background. Any other
                    // value leaves both as they were.
                    switch (this.dragState)
                    {
                        case gsGridViewItem.DragStateEnum.Normal:
                            {
                                // Renderiza con el item seleccionado o sin selección
                                if (this.itemSelected)
                                {
                                    // A selected item looks selected only in the three selection
                                    // modes. In every other mode it is drawn with
                                    // RenderImageNormal.
                                    if ((this.GridViewMode == gsEnum.ButtonsGridModeEnum.Selection) || (this.GridViewMode == gsEnum.ButtonsGridModeEnum.SelectionONEPLUS) || (this.GridViewMode == gsEnum.ButtonsGridModeEnum.SelectionONE))
                                    {
                                        this.RenderImageSelected();
                                    }
                                    else
                                    {
                                        this.RenderImageNormal();
                                    }
                                }
                                else
                                {
                                    this.RenderImageUnselected();
                                }
                                // Si el artículo no está activo se marca con la imagen que lo indica
                                if ((this.GridViewMode == gsEnum.ButtonsGridModeEnum.SelectionONEPLUS) || (this.GridViewMode == gsEnum.ButtonsGridModeEnum.Edit))
                                {
                                    // The inactive overlay is updated only in SelectionONEPLUS and
                                    // Edit modes. In other modes it keeps whatever visibility it
                                    // last had, which is hidden from InitializeLayout onward.
                                    if (this.itemActive)
                                    {
                                        this._ContentIsEnabled.Visibility = Visibility.Hidden;
                                    }
                                    else
                                    {
                                        this._ContentIsEnabled.Visibility = Visibility.Visible;
                                    }
                                }
                                break;
                            }
                        case gsGridViewItem.DragStateEnum.Drag:
                            {
                                // Renderiza con el item arrastrado
                                this.RenderImageDragging();
                                // While an item is being dragged, its selection state is ignored
                                // and the green hover look is used.
                                break;
                            }
                    }
                }

                // Si el artículo está marcado como favorito se marca con la imagen que lo indica
                if (this.ItemFavorito)
                {
                    // The badges are updated after the state styling, and they change even when
                    // the item is disabled.
                    this._ContentImageFavorito.Visibility = Visibility.Visible;
                }
                else
                {
                    this._ContentImageFavorito.Visibility = Visibility.Hidden;
                }

                // Si el artículo tiene hijos se marca con la imagen que lo indica
                if (this.ItemHasChildren)
                {
                    this._ContentImageHasChildren.Visibility = Visibility.Visible;
                }
                else
                {
                    this._ContentImageHasChildren.Visibility = Visibility.Hidden;
                }
            }
        }



        /// <summary>
        /// Returns a red brush when stock is at or below zero, or when a minimum is set and the
        /// stock does not exceed it. Otherwise it returns the given colour. For example, stock 5
        /// with minimum 5 is red, stock 5 with minimum 3 is standard, stock 0 is red with any
        /// minimum, and a null stock is always standard. A new brush is built on each call, so
        /// callers can change its opacity without touching other items.
        /// </summary>
        protected SolidColorBrush SetBorderColor(Color standard)
        {

            // Si el stock es null, sale por estándar
            if (this.ItemStock == null)
            {
                return new SolidColorBrush(standard);
            }

            // Si el stock es menor o igual a cero, pinta todo el borde de rojo
            if (this.ItemStock <= 0)
            {
                return new SolidColorBrush(Colors.Red);
            }

            // Si el mínimo es null, sale por estandar

            if (this.ItemMinimum == null)
            {
                return new SolidColorBrush(standard);
            }

            // Si el mínimo es mayor o igual que el stock, el borde viene de rojo
            if (this.ItemMinimum >= this.ItemStock)
            {
                return new SolidColorBrush(Colors.Red);
            }
            return new SolidColorBrush(standard);
        }

        /// <summary>
        /// Applies the same tests as SetBorderColor and returns true exactly when that method would
        /// return red.
        /// </summary>
        protected bool IsStockUnderMinimum()
        {
            // Si el stock es null, sale por estándar
            if (this.ItemStock == null)
            {
                return false;
            }
            // Si el stock es menor o igual a cero, pinta todo el borde de rojo
            if (this.ItemStock <= 0)
            {
                return true;
            }
            // Si el mínimo es null, sale por estandar
            if (this.ItemMinimum == null)
            {
                return false;
            }
            // Si el mínimo es mayor o igual que el stock, el borde viene de rojo
            if (this.ItemMinimum >= this.ItemStock)
            {
                return true;
            }
            return false;
        }

        // Métodos para pintar el fondo del botón
        protected override void RenderImageNormal()
        {
            try
            {
                // Si el control está desactivado se muestra en 50% de opacidad.
                if (this.Opacity != 1)
                {
                    this.Opacity = 1;
                }

                // Asigna el estilo
                this.elementBorderBrush = this.SetBorderColor(Color.FromRgb(245, 130, 32));
                this._ContentBorder.BorderBrush = this.ElementBorderBrush;
                this.elementBackground = color_Selected;
                this._ContentBorder.Background = this.ElementBackground;

                try
                {
                    // The inner try keeps a failed image assignment from skipping the border and
                    // background already set above.
                    if (this._ContentImage.Source != this.ItemImage)
                    {
                        this._ContentImage.Source = this.ItemImage;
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
            try
            {
                // Si el control está desactivado se muestra en 50% de opacidad.
                if (this.Opacity != 1)
                {
                    this.Opacity = 1;
                }

                // Asigna el estilo
                this.elementBorderBrush = this.SetBorderColor(Color.FromRgb(245, 130, 32));
                this._ContentBorder.BorderBrush = this.ElementBorderBrush;
                this.elementBackground = color_Selected;
                this._ContentBorder.Background = this.ElementBackground;

                try
                {
                    if (this._ContentImage.Source != this.ItemImage)
                    {
                        this._ContentImage.Source = this.ItemImage;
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
        /// <summary>
        /// Unselected items use the normal gradient with a black border unless stock is low.
        /// </summary>
        protected override void RenderImageUnselected()
        {
            try
            {
                // Si el control está desactivado se muestra en 50% de opacidad.
                if (this.Opacity != 1)
                {
                    this.Opacity = 1;
                }

                // Asigna el estilo
                this.elementBorderBrush = this.SetBorderColor(Colors.Black);

                // Aunque se muestre en bordes negros, si no está en rojo, usa un color gris con trasparencia
                if (!this.IsStockUnderMinimum())
                {
                    this.elementBorderBrush.Opacity = 0.3;
                }
                else
                {
                    this.elementBorderBrush.Opacity = 1;
                }

                this._ContentBorder.BorderBrush = this.ElementBorderBrush;
                this.elementBackground = this.color_Normal;
                this._ContentBorder.Background = this.ElementBackground;

                try
                {
                    if (this._ContentImage.Source != this.ItemImage)
                    {
                        this._ContentImage.Source = this.ItemImage;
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
        /// <summary>
        /// The dragging look is a fixed green border over the hover gradient, with no stock check.
        /// </summary>
        protected override void RenderImageDragging()
        {
            try
            {
                // Si el control está desactivado se muestra en 50% de opacidad.
                if (this.Opacity != 1)
                {
                    this.Opacity = 1;
                }

                // Asigna el estilo
                this.elementBorderBrush = new SolidColorBrush(Colors.Green);
                this._ContentBorder.BorderBrush = this.ElementBorderBrush;
                this.elementBackground = this.color_Hover;
                this._ContentBorder.Background = this.ElementBackground;

                try
                {
                    if (this._ContentImage.Source != this.ItemImage)
                    {
                        this._ContentImage.Source = this.ItemImage;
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
        /// <summary>
        /// A disabled item is drawn at half opacity with a transparent border and background. The
        /// image is still assigned, so it shows through faded.
        /// </summary>
        protected override void RenderImageDisabled()
        {
            try
            {
                // Si el control está desactivado se muestra en 50% de opacidad.
                if (this.Opacity != 0.5)
                {
                    this.Opacity = 0.5;
                }

                // Asigna el estilo
                this.elementBorderBrush = new SolidColorBrush(Colors.Transparent);
                this._ContentBorder.BorderBrush = this.ElementBorderBrush;
                this.elementBackground = new SolidColorBrush(Colors.Transparent);
                this._ContentBorder.Background = this.ElementBackground;

                try
                {
                    if (this._ContentImage.Source != this.ItemImage)
                    {
                        this._ContentImage.Source = this.ItemImage;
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

        /// <summary>
        /// The click style always uses the orange border and does not check stock, unlike
        /// RenderImageNormal and RenderImageSelected.
        /// </summary>
        protected override void SetStyleClick()
        {
            base.SetStyleClick();
            // Asigna el estilo
            this.elementBorderBrush = new SolidColorBrush(Color.FromRgb(245, 130, 32));
            this._ContentBorder.BorderBrush = this.ElementBorderBrush;
            this.elementBackground = color_Selected;
            this._ContentBorder.Background = this.ElementBackground;
        }
        /// <summary>
        /// The click-and-hold style uses the same green border and hover gradient as the dragging
        /// look.
        /// </summary>
        protected override void SetStyleClickHold()
        {
            base.SetStyleClickHold();
            // Asigna el estilo
            this.elementBorderBrush = new SolidColorBrush(Colors.Green);
            this._ContentBorder.BorderBrush = this.ElementBorderBrush;
            this.elementBackground = color_Hover;
            this._ContentBorder.Background = this.ElementBackground;
        }

        #endregion Métodos
        #region Legacy
        // Controles
        private Label _ContentLabel;
        /// <summary>
        /// These child elements are created in the constructor and arranged on the base class's
        /// _ContentCanvas. Dispose sets the image and overlay references to null.
        /// </summary>
        private Image _ContentImage;
        private AccessText _ContentText;
        private Viewbox _ContentIsEnabled;
        private Image _ContentImageFavorito;
        private Image _ContentImageHasChildren;
        // Estilo y gradientes
        private LinearGradientBrush color_Normal;
        /// <summary>
        /// Brushes shared by the render methods of this item. color_Selected and color_Hover stay
        /// as built, and color_Normal is rebuilt by RenderImage.
        /// </summary>
        private LinearGradientBrush color_Selected;
        private LinearGradientBrush color_Hover;
        #endregion Legacy
    }
}
