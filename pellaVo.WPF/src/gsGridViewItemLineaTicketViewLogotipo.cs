/*
 * Shows one logo image that fills a grid view item used as a ticket line. The constructors set a
 * borderless white look and create the Image control. Once the base reports ComponentInitialized,
 * InitializeLayout adds the image to the content canvas. InitializeStyle then pushes ItemImage
 * into that image, sizes it through ArrangeChildElements and re-renders. Setting ItemImage updates
 * the image control at once, while setting ElementTextColor reruns the style pass, which does
 * nothing before initialization.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;


namespace pellaVo.WPF
{
    public class gsGridViewItemLineaTicketViewLogotipo : gsGridViewItem
    {
        #region Variables Internas
        #region Arquitectura
        /// <summary>
        /// Backing field for ItemImage; the copy constructor writes it directly, and
        /// InitializeStyle later copies it into _ContentImage.
        /// </summary>
        private ImageSource itemImage;
        #endregion
        #region ELEMENT
        private System.Windows.Media.Brush elementTextColor;
        #endregion
        /// <summary>
        /// Created in the constructor so ItemImage can be set before layout; it is shown only after
        /// InitializeLayout adds it to _ContentCanvas.
        /// </summary>
        Image _ContentImage;
        #endregion

        #region Propiedades dependientes de la clase

        public ImageSource ItemImage
        {
            get
            {
                return itemImage;
            }
            set
            {
                itemImage = value;
                SetImage();
            }
        }
        #endregion

        #region Propiedades Annidadas
        #region Element            
        public Brush ElementTextColor
        {
            get { return elementTextColor; }
            set { elementTextColor = value; InitializeStyle(); }
        }
        #endregion

        #endregion

        #region override funciones internas
        /// <summary>
        /// Assigns the source without calling RenderImage; a null ItemImage leaves the image
        /// control empty.
        /// </summary>
        protected void SetImage()
        {
            _ContentImage.Source = ItemImage;
        }
        #endregion

        #region Constructor - Destructor de la Clase

        /// <summary>
        /// Crea un nuevo elemento de logotipo para la línea de ticket
        /// </summary>
        public gsGridViewItemLineaTicketViewLogotipo()
            : base()
        {
            //defaults
            elementTextColor = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
            this.elementBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            this.elementBorderCornerRadius = new System.Windows.CornerRadius(0.0);
            this.elementBorderThickness = new Thickness(0);
            this.elementBackground = new System.Windows.Media.SolidColorBrush(Colors.White);
            itemSelected = true;
            _ContentImage = new Image();

        }
        /// <summary>
        /// Crea un nuevo elemento de logotipo copiando los datos de otro
        /// </summary>
        public gsGridViewItemLineaTicketViewLogotipo(gsGridViewItemLineaTicketViewLogotipo org)
            : this()
        {
            // Copies item data only, so styling stays at this class's defaults from the chained
            // constructor, and prepared is cleared on the copy.
            this.itemCodigo = org.itemCodigo;
            this.itemOrder = org.itemOrder;
            this.itemText = org.itemText;
            this.itemState = org.itemState;
            this.itemRender = org.itemRender;
            this.itemSelectable = org.itemSelectable;
            this.itemSelected = org.ItemSelected;
            this.itemImage = org.itemImage;
            this.prepared = false;
        }

        #endregion


        #region InitializeComponent



        protected override void InitializeLayout()
        {

            if (ComponentInitialized)
            {
                base.InitializeLayout();



                _ContentCanvas.Children.Add(_ContentImage);


                RenderImage();


            }

        }



        protected override void InitializeStyle()
        {

            if (ComponentInitialized)
            {
                base.InitializeStyle();
                // Any failure while assigning the source is swallowed, so the arrange and render
                // steps below still run.
                try
                {
                    _ContentImage.Source = ItemImage;
                }
                catch
                {

                }
                ArrangeChildElements();


                RenderImage();
            }
        }


        protected override void ArrangeChildElements()
        {
            base.ArrangeChildElements();
            try
            {
                // Both dimensions subtract twice the left border thickness. With a 100 x 60 border
                // and thickness 0, the canvas is 100 x 60, and the image becomes 100 x 50 at y 5,
                // leaving 5 units above and below.
                _ContentCanvas.Width = _ContentBorder.Width - this.ElementBorderThickness.Left * 2;
                _ContentCanvas.Height = _ContentBorder.Height - this.ElementBorderThickness.Left * 2;
                

                _ContentImage.Width = _ContentCanvas.Width;                
                _ContentImage.Height = _ContentCanvas.Height - 10;
                PosicionaLeftTop(_ContentImage, 0, 5);
                
            }
            catch
            {

            }
        }
        /// <summary>
        /// Dims the whole item, not only the image, to half opacity; RenderImageNormal restores
        /// full opacity.
        /// </summary>
        protected override void RenderImageDisabled()
        {
            base.RenderImageNormal();
            this.Opacity = 0.5;
        }
        protected override void RenderImageNormal()
        {
            base.RenderImageNormal();
            this.Opacity = 1;
        }
        #endregion
    }

}
