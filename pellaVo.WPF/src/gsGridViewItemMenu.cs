/*
 * Draws one row of a popup-style menu: a 16-pixel icon at the left, the text beside it, and, when
 * the text is exactly "_", a thin horizontal rule instead of text. The constructor sets default
 * colours and creates the three parts. InitializeLayout attaches them to the inherited canvas, and
 * InitializeStyle chooses text or rule, then calls ArrangeChildElements and RenderImage.
 * ArrangeChildElements sizes and places the parts and calls AssignIcon, which picks the icon from
 * itemCodigo through the ItemImage setter. Setting ElementTextColor reruns InitializeStyle, and
 * both overridden render methods paint the same gradient kept in lgb.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace pellaVo.WPF
{
    public class gsGridViewItemMenu : gsGridViewItem 
    {
        #region Apartado del objeto de persistencia
        /// <summary>
        /// Persistence hook that copies itemText into the label directly; unlike InitializeStyle,
        /// it does not turn a "_" text into the separator row.
        /// </summary>
        protected override void SetText()
        {
            _ContentLabel.Text = itemText;
        }
        #endregion

        #region Propiedades del componente

        /// <summary>
        /// Almacena la imagen
        /// </summary>
        private ImageSource itemImage;
        /// <summary>
        /// Almacena el color del texto
        /// </summary>
        private Brush elementTextColor;

        /// <summary>
        /// Parte donde se almacena el texto
        /// </summary>
        private TextBlock _ContentLabel;
        /// <summary>
        /// Accedemos al detalle de composición de la imagen
        /// </summary>
        private Image _ContentImage;
        /// <summary>
        /// Separador
        /// </summary>
        private Rectangle _ContentSeparator;
        /// <summary>
        /// Gradient built once in the constructor and reused as the border background by both
        /// RenderImageNormal and RenderImageDisabled, so the row keeps the same backdrop in either
        /// state.
        /// </summary>
        private LinearGradientBrush lgb = null;

        #endregion

        #region Nuevas propiedades del componente
        /// <summary>
        /// Define la imagen
        /// </summary>
        public ImageSource ItemImage
        {
            get
            {
                return itemImage;
            }

            set
            {
                itemImage = value;
                // The setter applies the image at once through SetImage, which also re-renders;
                // AssignIcon relies on this when it picks an icon during ArrangeChildElements.
                SetImage();
            }
        }
        /// <summary>
        /// Se encarga de insertar la imagen seleccionada
        /// </summary>
        private void SetImage()
        {
            _ContentImage.Source = ItemImage;
            RenderImage();
        }
        /// <summary>
        /// Define el color del texto
        /// </summary>
        public Brush ElementTextColor
        {
            get
            {
                return elementTextColor;
            }
            set
            {
                elementTextColor = value;
                // Changing the text colour reruns the whole style pass, which repaints the
                // separator stroke and the label foreground; before ComponentInitialized is set,
                // InitializeStyle does nothing and the value is only stored.
                InitializeStyle();
            }
        }
        #endregion

        #region Funciones a nivel de componente
        public gsGridViewItemMenu()
        {
            // Defaults give white text and no visible border, because thickness and corner radius
            // are zero.
            elementTextColor = new SolidColorBrush(Colors.White);

            elementBorderBrush = new SolidColorBrush(Colors.Black);
            elementBorderCornerRadius = new CornerRadius(0);
            elementBorderThickness = new Thickness(0);

            // The gradient runs left to right: StartPoint (0,0) and EndPoint (1,0) are relative to
            // the element. It goes from a lighter blue-grey at offset 0 to a dark navy at offset
            // 1.
            lgb = new LinearGradientBrush();
            lgb.StartPoint = new Point(0, 0);
            lgb.EndPoint = new Point(1, 0);
            lgb.GradientStops.Add(new GradientStop(Color.FromRgb(100, 115, 137), 0.0));
            lgb.GradientStops.Add(new GradientStop(Color.FromRgb(21, 33, 49), 1));

            elementBackground = lgb;
            // New rows start selected; the copy constructor overwrites this from the source item.
            itemSelected = true;

            //Reservo recursos
            _ContentImage = new Image();
            // The parts exist from construction but are only attached to the canvas in
            // InitializeLayout, so setters such as ItemImage have an Image to write to even before
            // layout.
            _ContentLabel = new TextBlock();
            _ContentSeparator = new Rectangle();
        }
        /// <summary>
        /// Copy constructor: copies the data fields and the image. The colour returns to its
        /// default and the parent must prepare the item again.
        /// </summary>
        public gsGridViewItemMenu(gsGridViewItemMenu org)
            : this()
        {
            // copio las partes principales
            itemCodigo = org.itemCodigo;
            itemOrder = org.itemOrder;
            itemText = org.itemText;
            itemState = org.itemState;
            itemRender = org.itemRender;
            itemSelectable = org.itemSelectable;
            // Reads the source through its ItemSelected property rather than its field.
            itemSelected = org.ItemSelected;
            // Assigns the field, not ItemImage, so SetImage does not run here; the Image part gets
            // a source only when something later sets ItemImage, such as AssignIcon for a known
            // itemCodigo.
            itemImage = org.itemImage;
            // Aviso al control padre que debe preparar la estructura
            prepared = false;
        }

        protected override void InitializeLayout()
        {
            if (ComponentInitialized)
            {
                // Ejecuto la inicialización que viene de serie
                base.InitializeLayout();

                // Children are added as image, label, then separator, so with equal z-index the
                // separator is drawn on top.
                _ContentImage.VerticalAlignment = VerticalAlignment.Top;
                _ContentCanvas.Children.Add(_ContentImage);

                _ContentLabel.Background = new SolidColorBrush(Colors.Transparent);
                _ContentLabel.TextAlignment = TextAlignment.Left;
                _ContentCanvas.Children.Add(_ContentLabel);

                _ContentCanvas.Children.Add(_ContentSeparator);

                RenderImage();
            }
        }

        protected override void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                // Ejecuto la inicialización que viene de serie
                base.InitializeStyle();
                // Any exception in this block is swallowed and skips the remaining steps, for
                // example a negative separator width when the row is narrower than 30. The
                // arranging and rendering after the block still run.
                try
                {
                    // The separator is the row width minus 30 and sits at x 15, leaving 15 pixels
                    // on each side; a 200-wide row gives a 170-pixel rule from x 15 to 185.
                    _ContentSeparator.Width = this.Width - 30;
                    _ContentSeparator.Height = 1;
                    _ContentSeparator.Stroke = ElementTextColor;
                    // A text of exactly "_" marks a separator row: its height is forced to 15, the
                    // label is blanked, the rule is shown, and the row is disabled so it cannot be
                    // picked.
                    if (ItemText == "_")
                    {
                        this.Height = 15;
                        _ContentLabel.Text = "";
                        _ContentSeparator.Visibility = Visibility.Visible;
                        this.IsEnabled = false;
                    }
                    else
                    {
                        _ContentLabel.Text = ItemText;
                        _ContentSeparator.Visibility = Visibility.Collapsed;
                    }
                    // Vertically centres the 1-pixel rule; for a separator row of height 15 its
                    // top is 15/2 − 1 = 6.5.
                    PosicionaLeftTop(_ContentSeparator, 15, this.Height / 2 - 1);
                }
                catch
                { }
                // Arrange runs before render because arranging may change ItemImage through
                // AssignIcon, and RenderImage should paint the final state.
                ArrangeChildElements();
                RenderImage();
            }
        }

        protected override void ArrangeChildElements()
        {
            base.ArrangeChildElements();
            try
            {
                // The canvas is the border's inner box, but ElementBorderThickness.Left is used
                // for both axes; with the default zero thickness the canvas matches the border
                // size.
                _ContentCanvas.Width = _ContentBorder.Width - ElementBorderThickness.Left * 2;
                _ContentCanvas.Height = _ContentBorder.Height - ElementBorderThickness.Left * 2;
                _ContentImage.Width = 16;
                _ContentImage.Height = 16;
                _ContentLabel.Width = _ContentCanvas.Width - 16;
                _ContentLabel.MaxHeight = _ContentCanvas.Height;
                // The icon top is height/2 − 8, and the label starts at x 16 with top height/2 −
                // 13. On a 40-high canvas the icon sits at y 12 and the label at y 7, both centred
                // on y 20.
                PosicionaLeftTop(_ContentImage, 0, _ContentCanvas.Height / 2 - 16 / 2);
                PosicionaLeftTop(_ContentLabel, 16, _ContentCanvas.Height / 2 - 26 / 2);
                // AssignIcon runs on every arrange, so the icon follows the current itemCodigo
                // whenever it is one of the known codes.
                AssignIcon();
            }
            catch
            {
            }
        }

        protected override void RenderImageDisabled()
        {
            // Starts from the base normal rendering, then paints the label gray while keeping full
            // opacity and the gradient backdrop.
            base.RenderImageNormal();

            _ContentBorder.Background = lgb;
            _ContentLabel.Foreground = new SolidColorBrush(Colors.Gray);
            _ContentLabel.FontSize = 14;
            _ContentImage.Opacity = 1;
            this.Opacity = 1;
        }
        protected override void RenderImageNormal()
        {
            base.RenderImageNormal();

            _ContentBorder.Background = lgb;
            // The normal state uses the configurable ElementTextColor, which InitializeStyle also
            // applies as the separator stroke.
            _ContentLabel.Foreground = ElementTextColor;
            _ContentLabel.FontSize = 14;
            _ContentImage.Opacity = 1;
            this.Opacity = 1;
        }
        protected void AssignIcon()
        {
            // Maps itemCodigo to an icon from gsCore by exact, case-sensitive match. Several codes
            // share one icon: the four SORT codes, PDF and EXCEL, and Borrar and DEL
            // CONFIGURACION. A null or unmatched code leaves ItemImage as it was.
            switch (itemCodigo)
            {
                case "Principio":
                    this.ItemImage = gsCore.Popup_Primero;
                    break;
                case "Final":
                    this.ItemImage = gsCore.Popup_Ultimo;
                    break;
                case "Mayor":
                    this.ItemImage = gsCore.Popup_Grande;
                    break;
                case "Mediana":
                    this.ItemImage = gsCore.Popup_Mediano;
                    break;
                case "Menor":
                    this.ItemImage = gsCore.Popup_Pequeno;
                    break;
                case "Salir":
                    this.ItemImage = gsCore.Popup_Salir;
                    break;
                case "Imagen":
                    this.ItemImage = gsCore.Popup_Imagen;
                    break;
                case "Borrar":
                    this.ItemImage = gsCore.Popup_Borrar;
                    break;
                case "Previsualizar":
                    this.ItemImage = gsCore.Popup_Previsualizar;
                    break;
                case "Sin Fecha":
                    this.ItemImage = gsCore.Calendar_Calendar;
                    break;
                case "Año":
                    this.ItemImage = gsCore.Calendar_Anyo;
                    break;
                case "Mes":
                    this.ItemImage = gsCore.Calendar_Mes;
                    break;
                case "Dia":
                    this.ItemImage = gsCore.Calendar_Dia;
                    break;
                case "Periodo":
                    this.ItemImage = gsCore.Calendar_Periodo;
                    break;
                case "SORT CODE":
                case "SORT TEXT":
                case "SORT ORDER":
                case "SORT COUNT":
                    this.ItemImage = gsCore.Popup_Ordenar;
                    break;
                case "Print":
                    this.ItemImage = gsCore.Popup_Print;
                    break;
                case "PDF":
                case "EXCEL":
                    this.ItemImage = gsCore.Popup_Export;
                    break;
                case "DEL CONFIGURACION":
                    this.ItemImage = gsCore.Popup_Borrar;
                    break;
            }
        }
        #endregion
    }
}
