/*
 * Draws a menu entry as a grid view item: a 16 x 16 icon at the left, a wrapping, ellipsis-trimmed
 * caption beside it, and a one-unit separator line. The constructors build a rotated blue gradient
 * look and create the child controls. After the base reports ComponentInitialized,
 * InitializeLayout places the children on the content canvas. InitializeStyle chooses between text
 * and separator, then calls ArrangeChildElements, which sizes everything and picks the icon from
 * itemCodigo via AssignIcon. An entry whose text is a single underscore becomes a disabled,
 * transparent separator.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows;

using System.Runtime.InteropServices;

namespace pellaVo.WPF
{
    public class gsGridViewItemMenuOLD : gsGridViewItem
    {
        #region Variables Internas
        #region Arquitectura
        private ImageSource itemImage;
        #endregion
        #region ELEMENT
        private System.Windows.Media.Brush elementTextColor;
        #endregion
        Label _ContentLabel;
        Image _ContentImage;
        /// <summary>
        /// AccessText treats underscores as access-key markers; InitializeStyle replaces a text of
        /// exactly "_" with an empty string.
        /// </summary>
        AccessText _ContentText;
        Rectangle _ContentSeparator;
        #endregion

        #region override funciones internas
        /// <summary>
        /// Writes the text straight to the AccessText, without the separator check that
        /// InitializeStyle performs.
        /// </summary>
        protected override void SetText()
        {
            _ContentText.Text = itemText;
        }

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

        /// <summary>
        /// Reached through the ItemImage setter from AssignIcon on every arrange pass, so
        /// RenderImage can run more than once per style pass.
        /// </summary>
        void SetImage()
        {
            _ContentImage.Source = ItemImage;

            RenderImage();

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

        #region Constructor - Destructor de la Clase

        /// <summary>
        /// Crea un nuevo Item de menú
        /// </summary>
        public gsGridViewItemMenuOLD()
            : base()
        {
            //defaults
            elementTextColor = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
            this.elementBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
            this.elementBorderCornerRadius = new System.Windows.CornerRadius(5.0);
            this.elementBorderThickness = new Thickness(0);
            // The gradient runs from the lighter color at offset 0 to the darker one at 1.
            // RelativeTransform uses 0 to 1 coordinates, so centre 0.5, 0.5 rotates it 45 degrees
            // about the middle of the item.
            LinearGradientBrush backgroundBrush = new LinearGradientBrush();
            backgroundBrush.GradientStops.Add(new GradientStop(Color.FromRgb(115, 136, 175), 0.0));
            backgroundBrush.GradientStops.Add(new GradientStop(Color.FromRgb(51, 70, 100), 1.0));
            RotateTransform rotation = new RotateTransform(); rotation.CenterX = 0.5; rotation.CenterY = 0.5; rotation.Angle = 45;
            backgroundBrush.RelativeTransform = rotation;
            this.elementBackground = backgroundBrush;
            itemSelected = true;

            _ContentImage = new Image();
            _ContentLabel = new Label();
            _ContentText = new AccessText();
            _ContentSeparator = new Rectangle();

        }
        /// <summary>
        /// Crea un nuevo Item de menú copiando los datos de otro
        /// </summary>
        public gsGridViewItemMenuOLD(gsGridViewItemMenuOLD org)
            : this()
        {
            // Copies item data only. itemImage is set on the field without SetImage, so the image
            // control is filled only when AssignIcon matches the copied itemCodigo or ItemImage is
            // set again.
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


                _ContentImage.VerticalAlignment = VerticalAlignment.Top;
                _ContentCanvas.Children.Add(_ContentImage);

                _ContentLabel.Background = new SolidColorBrush(Colors.Transparent);
                _ContentLabel.VerticalContentAlignment = VerticalAlignment.Center;
                _ContentLabel.HorizontalContentAlignment = HorizontalAlignment.Left;
                // Wrapping with CharacterEllipsis lets long captions span several lines and end in
                // an ellipsis within the label's MaxHeight.
                _ContentText.Margin = new Thickness(-2);
                _ContentText.TextAlignment = TextAlignment.Center;
                _ContentText.TextWrapping = TextWrapping.Wrap;
                _ContentText.TextTrimming = TextTrimming.CharacterEllipsis;
                _ContentLabel.Content = _ContentText;

                _ContentCanvas.Children.Add(_ContentLabel);

                _ContentCanvas.Children.Add(_ContentSeparator);


                RenderImage();
            }

        }



        protected override void InitializeStyle()
        {

            if (ComponentInitialized)
            {
                base.InitializeStyle();



                try
                {
                    // The separator spans the full item width and strokes with the text color, so
                    // it follows changes to ElementTextColor, which rerun this method.
                    _ContentSeparator.Width = this.Width;
                    _ContentSeparator.Height = 1;
                    _ContentSeparator.Stroke = this.ElementTextColor;
                    // A caption of exactly "_" marks a separator: the text is cleared, the line
                    // shown, the background made transparent in the field and on the border, and
                    // the item disabled. The other branch does not undo these, so later text
                    // changes keep the item disabled and transparent.
                    if (ItemText == "_")
                    {
                        _ContentText.Text = "";
                        _ContentSeparator.Visibility = Visibility.Visible;
                        this.elementBackground = new SolidColorBrush(Colors.Transparent);
                        _ContentBorder.Background = this.elementBackground;
                        this.IsEnabled = false;
                    }
                    else
                    {
                        _ContentText.Text = ItemText;
                        _ContentSeparator.Visibility = Visibility.Hidden;
                    }
                    // Centres the line vertically: with Height 30 it is placed at y 14. This runs
                    // even when the separator is hidden.
                    PosicionaLeftTop(_ContentSeparator, 0, (Height / 2) - 1);
                }
                catch
                {

                }
                // ArrangeChildElements also calls AssignIcon, so the icon is reassigned on every
                // style pass.
                ArrangeChildElements();


                RenderImage();
            }
        }


        protected override void ArrangeChildElements()
        {
            base.ArrangeChildElements();
            try
            {
                // The label takes the width left beside the 16-unit icon column; for example, a
                // 150-wide canvas gives a 134-wide label placed at x 16.
                _ContentCanvas.Width = _ContentBorder.Width - this.ElementBorderThickness.Left * 2;
                _ContentCanvas.Height = _ContentBorder.Height - this.ElementBorderThickness.Left * 2;
                _ContentImage.Width = 16;
                _ContentImage.Height = 16;
                _ContentLabel.Width = _ContentCanvas.Width - 16;
                _ContentLabel.MaxHeight = _ContentCanvas.Height;
                PosicionaLeftTop(_ContentImage, 0, 2);
                PosicionaLeftTop(_ContentLabel, 16, 0);

                // Any exception from the icon lookup is swallowed together with the rest of this
                // block.
                AssignIcon();
            }
            catch
            {

            }
        }
        /// <summary>
        /// Grays the caption and halves the icon opacity; RenderImageNormal restores
        /// ElementTextColor and full opacity.
        /// </summary>
        protected override void RenderImageDisabled()
        {
            base.RenderImageDisabled();
            _ContentLabel.Foreground = new SolidColorBrush(Colors.Gray);
            _ContentImage.Opacity = .5;
        }
        protected override void RenderImageNormal()
        {
            base.RenderImageNormal();
            _ContentLabel.Foreground = ElementTextColor;
            _ContentImage.Opacity = 1;
        }

        protected void AssignIcon()
        {
            // Maps fixed command codes to gsCore images; any other code, null included, leaves the
            // current ItemImage unchanged.
            switch (itemCodigo)
            {
                case "Principio":
                    {
                        ItemImage = gsCore.Popup_Primero;
                    }
                    break;
                case "Final":
                    {
                        ItemImage = gsCore.Popup_Ultimo;
                    }
                    break;
                case "Mayor":
                    {
                        ItemImage = gsCore.Popup_Grande;
                    }
                    break;
                case "Mediana":
                    {
                        ItemImage = gsCore.Popup_Mediano;
                    }
                    break;
                case "Menor":
                    {
                        ItemImage = gsCore.Popup_Pequeno;
                    }
                    break;
                case "Salir":
                    {
                        ItemImage = gsCore.Popup_Salir;
                    }
                    break;
                case "Imagen":
                    {
                        ItemImage = gsCore.Popup_Imagen;
                    }
                    break;
                case "Borrar":
                    {
                        ItemImage = gsCore.Popup_Borrar;
                    }
                    break;
                case "Previsualizar":
                    {
                        ItemImage = gsCore.Popup_Previsualizar;
                    }
                    break;
            }
        }

        #endregion
    }

}
