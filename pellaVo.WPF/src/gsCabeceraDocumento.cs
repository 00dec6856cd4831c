/*
 * Shows the header of a product document on the base control's canvas: the document class, its
 * number and date, the creating user with photo and analytic name, and the gross, discount and
 * total amounts. InitializeLayout builds the labels and marker borders once the component is
 * initialized, and InitializeStyle positions the photo frame and markers. Assigning Documento
 * subscribes to that document's DocumentoRecordChanged and refreshes every label at once. Later
 * record changes refresh the labels again through the same handler. A left click anywhere on the
 * header raises OnChangeFechaItemClick.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using pellaVo;
using pellaVo.Persistence;
using System.IO;
using System.Windows.Input;
using System.Globalization;

namespace pellaVo.WPF
{
    /// <summary>
    /// Cabecera del documento de productos
    /// </summary>
    public class gsCabeceraDocumento : gsEditBaseControl
    {
        #region Eventos

        /// <summary>
        /// Delegado que define el evento OnChangeFechaItemClick
        /// </summary>
        public delegate void ChangeFechaItemClickHandler(object sender);

        /// <summary>
        /// Evento para detectar el click en la cabecera.
        /// </summary>
        public event ChangeFechaItemClickHandler OnChangeFechaItemClick
        {
            // Handlers are kept in the private delegate field _onChangeFechaItemClick, which the
            // preview mouse handler invokes with this control as sender.
            add
            {
                _onChangeFechaItemClick += value;
            }
            remove
            {
                _onChangeFechaItemClick -= value;
            }
        }

        #endregion
        /// <summary>
        /// Document whose header is shown. Only the Documento setter assigns it, so the
        /// subscription to its change event always moves with it.
        /// </summary>
        private pellaVo.Persistence.gsDocumento documento;

        #region Variables
        /// <summary>
        /// Large right-aligned total at the top right. Its right edge (292 + 200 = 492) matches the
        /// right edge of the bruto, discount and discount-name labels (342 + 150 = 492).
        /// </summary>
        private gsEditLabel _ContentTotal;
        private gsEditLabel _ContentUsuario;
        private gsEditLabel _ContentAnalitica;

        /// <summary>
        /// 45 by 45 rounded frame that holds _ContentImagenUsuario; InitializeStyle places it below
        /// the number row.
        /// </summary>
        private Border _ContentBorderImagenUsuario;
        private Image _ContentImagenUsuario;
        /// <summary>
        /// 14 by 14 green square placed beside the user name label; _ContentBorderAnalitica is the
        /// blue one beside the analytic label.
        /// </summary>
        private Border _ContentBorderUsuario;
        private Border _ContentBorderAnalitica;

        private gsEditLabel _ContentDescuentoNombre;
        private gsEditLabel _ContentBruto;
        private gsEditLabel _ContentDescuento;
        private gsEditLabel _ContentNumDocumento;
        private gsEditLabel _ContentFecDocumento;

        private gsEditLabel _ContentClaseDocumento;
        #endregion

        #region Propiedades

        /// <summary>
        /// Documento
        /// </summary>
        public pellaVo.Persistence.gsDocumento Documento
        {
            get
            {
                return documento;
            }
            // The old document is unhooked before the field changes, so a replaced document no
            // longer refreshes this header. Assigning the same document again removes and re-adds
            // the handler, leaving a single subscription.
            set
            {
                //Le quitamos el observador al viejo documento
                if (documento != null)
                {
                    try
                    {
                        documento.DocumentoRecordChanged -= documento_DocumentoRecordChanged;
                    }
                    catch
                    {
                    }
                }
                // After the swap the handler is called directly with a null sender. It ignores the
                // sender and reads Documento, so the labels refresh at once, or are all cleared
                // when value is null. This needs InitializeLayout to have created the labels
                // first, or the refresh throws a NullReferenceException.
                documento = value;

                //Le ponemos el observador al nuevo documento
                if (documento != null)
                {
                    documento.DocumentoRecordChanged += documento_DocumentoRecordChanged;
                }

                //Llamamos al evento documento_DocumentoRecordChanged que es el que rellenará la cabecera del documento
                documento_DocumentoRecordChanged(null);
            }
        }

        private LinearGradientBrush color_Selected;

        /// <summary>
        /// Constructor
        /// </summary>
        public gsCabeceraDocumento()
        {
            // Vertical gradient (start 0,0 to end 0,1): orange for the top 29 %, then a near-hard
            // switch to dark orange between 0.29 and 0.31, all at 70 % opacity; it becomes the
            // element background.
            color_Selected = new LinearGradientBrush();
            color_Selected.StartPoint = new Point(0, 0);
            color_Selected.EndPoint = new Point(0, 1);
            color_Selected.GradientStops.Add(new GradientStop(Colors.Orange, 0.0));
            color_Selected.GradientStops.Add(new GradientStop(Colors.Orange, 0.29));
            color_Selected.GradientStops.Add(new GradientStop(Colors.DarkOrange, 0.31));
            color_Selected.GradientStops.Add(new GradientStop(Colors.DarkOrange, 1.0));
            color_Selected.Opacity = 0.7;

            LinearGradientBrush color_UnSelected = new LinearGradientBrush();
            color_UnSelected.GradientStops.Add(new GradientStop(Color.FromRgb(255, 210, 151), 0.0));
             color_UnSelected.GradientStops.Add(new GradientStop(Color.FromRgb(238, 168, 88), 1));
            // ElementBackground and ElementBorderThickness belong to the base control.
            ElementBackground = color_Selected;
            ElementBorderThickness = new Thickness(1);

            // The preview event tunnels, so it fires before the child labels and borders see the
            // press, and a click on any part of the header reaches the handler.
            this.PreviewMouseLeftButtonDown += gsCabeceraDocumento_PreviewMouseLeftButtonDown;
        }

        private void gsCabeceraDocumento_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The null check skips the call when no listener is attached; the event carries no
            // position or field, only this control.
            if (_onChangeFechaItemClick != null)
            {
                _onChangeFechaItemClick(this);
            }
        }

        protected override void InitializeLayout()
        {
            // Nothing is built until the base reports ComponentInitialized, and the labels exist
            // only after this runs, so Documento must not be assigned earlier.
            if (ComponentInitialized)
            {
                // The base layout runs first; every label below sets Parent to _ContentCanvas and
                // each border is added to its Children.
                base.InitializeLayout();
                //Total del documento
                _ContentTotal = new gsEditLabel();
                // Each label is configured between BeginInit and EndInit, with Parent set last
                // before EndInit.
                _ContentTotal.BeginInit();
                _ContentTotal.Top = -6;
                _ContentTotal.Left = 292;
                _ContentTotal.Width = 200;
                _ContentTotal.Height = 50;
                _ContentTotal.LabelClass = "TransparentBold";
                _ContentTotal.TextHAlignment = TextAlignment.Right;
                _ContentTotal.TextColor = new SolidColorBrush(Colors.Black);
                _ContentTotal.TextSize = 30;
                _ContentTotal.Parent = _ContentCanvas;
                _ContentTotal.EndInit();

                // Frame for the creator's photo; its position is set in InitializeStyle, not here.
                _ContentBorderImagenUsuario = new Border();

                _ContentBorderImagenUsuario.Width = 45;
                _ContentBorderImagenUsuario.Height = 45;
                _ContentBorderImagenUsuario.Background = new SolidColorBrush(Colors.Transparent);
                _ContentBorderImagenUsuario.BorderBrush = new SolidColorBrush(Colors.DarkOrange);
                _ContentBorderImagenUsuario.BorderThickness = new Thickness(1.5);
                _ContentBorderImagenUsuario.CornerRadius = new CornerRadius(6);
                _ContentCanvas.Children.Add(_ContentBorderImagenUsuario);

                //Imagen del usuario
                _ContentImagenUsuario = new Image();
                // The image is the border's only child, so replacing its Source in the change
                // handler is enough to update the photo.
                _ContentBorderImagenUsuario.Child = _ContentImagenUsuario;

                //Usuario
                LinearGradientBrush lineargGreen = new LinearGradientBrush();
                lineargGreen.GradientStops.Add(new GradientStop(Colors.Green, 0));
                lineargGreen.GradientStops.Add(new GradientStop(Colors.DarkGreen, 1));

                _ContentBorderUsuario = new Border();
                _ContentBorderUsuario.Width = 14;
                _ContentBorderUsuario.Height = 14;
                _ContentBorderUsuario.Background = lineargGreen;
                _ContentBorderUsuario.BorderBrush = new SolidColorBrush(Colors.DarkGreen);
                _ContentBorderUsuario.BorderThickness = new Thickness(1.5);
                _ContentBorderUsuario.CornerRadius = new CornerRadius(3);
                _ContentCanvas.Children.Add(_ContentBorderUsuario);

                //Analitica
                LinearGradientBrush lineargBlue = new LinearGradientBrush();
                lineargBlue.GradientStops.Add(new GradientStop(Colors.Blue, 0));
                lineargBlue.GradientStops.Add(new GradientStop(Colors.DarkBlue, 1));

                _ContentBorderAnalitica = new Border();
                _ContentBorderAnalitica.Width = 14;
                _ContentBorderAnalitica.Height = 14;
                _ContentBorderAnalitica.Background = lineargBlue;
                _ContentBorderAnalitica.BorderBrush = new SolidColorBrush(Colors.DarkBlue);
                _ContentBorderAnalitica.BorderThickness = new Thickness(1.5);
                _ContentBorderAnalitica.CornerRadius = new CornerRadius(3);
                _ContentCanvas.Children.Add(_ContentBorderAnalitica);

                //Usuario
                _ContentUsuario = new gsEditLabel();
                _ContentUsuario.BeginInit();
                _ContentUsuario.Top = 55;
                _ContentUsuario.Left = 68;
                _ContentUsuario.Width = 100;
                _ContentUsuario.Height = 30;
                _ContentUsuario.LabelClass = "Transparent";
                _ContentUsuario.TextHAlignment = TextAlignment.Left;
                _ContentUsuario.TextColor = new SolidColorBrush(Colors.Black);
                _ContentUsuario.TextSize = 13;
                _ContentUsuario.Parent = _ContentCanvas;
                _ContentUsuario.EndInit();

                //Analitica
                _ContentAnalitica = new gsEditLabel();
                _ContentAnalitica.BeginInit();
                _ContentAnalitica.Top = 71;
                _ContentAnalitica.Left = 68;
                _ContentAnalitica.Width = 120;
                _ContentAnalitica.Height = 30;
                _ContentAnalitica.LabelClass = "Transparent";
                _ContentAnalitica.TextHAlignment = TextAlignment.Left;
                _ContentAnalitica.TextColor = new SolidColorBrush(Colors.Black);
                _ContentAnalitica.TextSize = 13;
                _ContentAnalitica.Parent = _ContentCanvas;
                _ContentAnalitica.EndInit();

                //Nombre del descuento aplicado
                _ContentDescuentoNombre = new gsEditLabel();
                _ContentDescuentoNombre.BeginInit();
                _ContentDescuentoNombre.Top = 68;
                _ContentDescuentoNombre.Left = 342;
                _ContentDescuentoNombre.Width = 150;
                _ContentDescuentoNombre.Height = 30;
                _ContentDescuentoNombre.LabelClass = "Transparent";
                _ContentDescuentoNombre.TextHAlignment = TextAlignment.Right;
                _ContentDescuentoNombre.TextColor = new SolidColorBrush(Colors.Black);
                _ContentDescuentoNombre.TextSize = 13;
                _ContentDescuentoNombre.Parent = _ContentCanvas;
                _ContentDescuentoNombre.EndInit();

                //Descuento del documento
                _ContentDescuento = new gsEditLabel();
                _ContentDescuento.BeginInit();
                _ContentDescuento.Top = 51;
                _ContentDescuento.Left = 342;
                _ContentDescuento.Width = 150;
                _ContentDescuento.Height = 30;
                _ContentDescuento.LabelClass = "Transparent";
                _ContentDescuento.TextHAlignment = TextAlignment.Right;
                _ContentDescuento.TextColor = new SolidColorBrush(Colors.Black);
                _ContentDescuento.TextSize = 13;
                _ContentDescuento.Parent = _ContentCanvas;
                _ContentDescuento.EndInit();

                //Importe bruto
                _ContentBruto = new gsEditLabel();
                _ContentBruto.BeginInit();
                _ContentBruto.Top = 34;
                _ContentBruto.Left = 342;
                _ContentBruto.Width = 150;
                _ContentBruto.Height = 30;
                _ContentBruto.LabelClass = "Transparent";
                _ContentBruto.TextHAlignment = TextAlignment.Right;
                _ContentBruto.TextColor = new SolidColorBrush(Colors.Black);
                _ContentBruto.TextSize = 13;
                _ContentBruto.Parent = _ContentCanvas;
                _ContentBruto.EndInit();

                //Clase de documento
                _ContentClaseDocumento = new gsEditLabel();
                _ContentClaseDocumento.BeginInit();
                _ContentClaseDocumento.Top = -1;
                _ContentClaseDocumento.Left = 2;
                _ContentClaseDocumento.Width = 240;
                _ContentClaseDocumento.Height = 30;
                _ContentClaseDocumento.LabelClass = "TransparentBold";
                _ContentClaseDocumento.TextHAlignment = TextAlignment.Left;
                _ContentClaseDocumento.TextColor = new SolidColorBrush(Colors.Black);
                _ContentClaseDocumento.TextSize = 15;
                _ContentClaseDocumento.Parent = _ContentCanvas;
                _ContentClaseDocumento.EndInit();

                //Numero de documento
                _ContentNumDocumento = new gsEditLabel();
                _ContentNumDocumento.BeginInit();
                _ContentNumDocumento.Top = 18;
                _ContentNumDocumento.Left = 2;
                _ContentNumDocumento.Width = 140;
                _ContentNumDocumento.Height = 30;
                _ContentNumDocumento.LabelClass = "TransparentBold";
                _ContentNumDocumento.TextHAlignment = TextAlignment.Left;
                _ContentNumDocumento.TextColor = new SolidColorBrush(Colors.Black);
                _ContentNumDocumento.TextSize = 15;
                _ContentNumDocumento.Parent = _ContentCanvas;
                _ContentNumDocumento.EndInit();

                //Fecha de documento
                _ContentFecDocumento = new gsEditLabel();
                _ContentFecDocumento.BeginInit();
                _ContentFecDocumento.Top = 18;
                _ContentFecDocumento.Left = 140;
                _ContentFecDocumento.Width = 140;
                _ContentFecDocumento.Height = 30;
                _ContentFecDocumento.LabelClass = "Transparent";
                _ContentFecDocumento.TextHAlignment = TextAlignment.Left;
                _ContentFecDocumento.TextColor = new SolidColorBrush(Colors.Black);
                _ContentFecDocumento.TextSize = 13;
                _ContentFecDocumento.Parent = _ContentCanvas;
                _ContentFecDocumento.EndInit();
            }
        }

        protected override void InitializeStyle()
        {
            // Runs only once the component is initialized. A height of 0 is replaced by 40 before
            // the base style is applied, so the base sees a nonzero height.
            if (ComponentInitialized)
            {
                try
                {
                    if (Height == 0)
                    {
                        Height = 40;
                    }
                    base.InitializeStyle();

                    // Photo frame at left 3, top 50. The green and blue markers follow at left 52,
                    // tops 65 and 80, each sitting beside its label (user at 55, analytic at 71).
                    PosicionaLeftTop(_ContentBorderImagenUsuario, 03, 50);

                    PosicionaLeftTop(_ContentBorderUsuario, 52, 65);
                    PosicionaLeftTop(_ContentBorderAnalitica, 52, 80);
                }
                catch
                {
                }
            }
        }

        public void CreateComponent()
        {
        }

        #endregion

        /// <summary>
        /// Serves both the document's change event and the direct refresh from the setter; data
        /// always comes from GetCabecera() and GetDtosDocumento(). The number is padded to six
        /// digits, e.g. 42 gives the localized "Número:" plus 000042. FechaCreacion.Value throws
        /// InvalidOperationException when the date is missing. The total uses the current culture's
        /// currency format.
        /// </summary>
        private void documento_DocumentoRecordChanged(gsDocumento sender)
        {
            if (Documento != null)
            {
                //Total
                _ContentTotal.Caption = Documento.GetCabecera().Importe.ToString("C");

                //Imagen
                if (Documento.GetCabecera().UsuarioCreacion_Foto != null)
                {
                    // The cache check compares array references, not contents. The same array
                    // instance skips decoding, while a new array with identical bytes is decoded
                    // again.
                    if (_Foto != Documento.GetCabecera().UsuarioCreacion_Foto)
                    {
                        // The photo bytes are decoded into a BitmapImage through a MemoryStream.
                        // The clone is what the Image shows, and _Foto then remembers which array
                        // it came from.
                        MemoryStream stream = new MemoryStream(Documento.GetCabecera().UsuarioCreacion_Foto);
                        BitmapImage myBitmapImage = new BitmapImage();
                        myBitmapImage.BeginInit();
                        myBitmapImage.StreamSource = stream;
                        myBitmapImage.EndInit();
                        _ContentImagenUsuario.Source = myBitmapImage.Clone();
                        myBitmapImage = null;
                        _Foto = Documento.GetCabecera().UsuarioCreacion_Foto;
                    }
                }
                else
                {
                    // Without a photo the image is cleared, and so is the cache, so if the
                    // same array comes back later it is decoded again.
                    _ContentImagenUsuario.Source = null;
                    _Foto = null;
                }
                //Analitica
                _ContentAnalitica.Caption = Documento.GetCabecera().Analitica_Nombre;

                //Usuario
                _ContentUsuario.Caption = Documento.GetCabecera().UsuarioCreacion_Nombre;

                //Importe bruto
                _ContentBruto.Caption = gsLanguaje.GetLanguajeString("Bruto:") + " " + Documento.GetCabecera().Importe_Bruto.ToString("C", System.Globalization.CultureInfo.CurrentCulture);

                //Importe Descuento
                if (Documento.GetCabecera().Importe_Descuentos != 0)
                {
                    // The discount line appears only for a nonzero amount, e.g. 12.5 gives the
                    // localized "Dto:" plus 12.5 in currency format; 0 blanks the caption.
                    _ContentDescuento.Caption = gsLanguaje.GetLanguajeString("Dto:") + " " + Documento.GetCabecera().Importe_Descuentos.ToString("C", System.Globalization.CultureInfo.CurrentCulture);
                }
                else
                {
                    _ContentDescuento.Caption = "";
                }

                //Descuento aplicado
                if (Documento.GetDtosDocumento().Count >= 1)
                {
                    // Only the first discount in the list is named; an empty list blanks the
                    // caption.
                    _ContentDescuentoNombre.Caption = Documento.GetDtosDocumento()[0].Descuento_Nombre;
                }
                else
                    _ContentDescuentoNombre.Caption = "";

                //Numero
                _ContentNumDocumento.Caption = gsLanguaje.GetLanguajeString("Número:") + " " + Documento.GetCabecera().NumDocumento.ToString("000000");

                //Fecha
                _ContentFecDocumento.Caption = gsLanguaje.GetLanguajeString("Fecha:") + " " + Documento.GetCabecera().FechaCreacion.Value.ToShortDateString();

                //Clase
                switch (Documento.GetCabecera().Clase)
                {
                    // Class codes map to localized titles; a code outside these five leaves the
                    // caption as it was for the previous document.
                    case "PC":
                        _ContentClaseDocumento.Caption = gsLanguaje.GetLanguajeString("PEDIDO DE COMPRA");
                        break;
                    case "AC":
                        _ContentClaseDocumento.Caption = gsLanguaje.GetLanguajeString("ALBARÁN DE COMPRA");
                        break;
                    case "AV":
                        _ContentClaseDocumento.Caption = gsLanguaje.GetLanguajeString("ALBARÁN DE VENTA");
                        break;
                    case "IN":
                        _ContentClaseDocumento.Caption = gsLanguaje.GetLanguajeString("INVENTARIO");
                        break;
                    case "PP":
                        _ContentClaseDocumento.Caption = gsLanguaje.GetLanguajeString("PROPUESTA DE PEDIDO");
                        break;
                }
            }
            else
            {
                // Without a document every caption is blanked and the photo removed. _Foto is
                // reset so the next photo is decoded even if it is the same array.
                _ContentTotal.Caption = "";
                _ContentImagenUsuario.Source = null;
                _ContentAnalitica.Caption = "";
                _ContentUsuario.Caption = "";
                _ContentBruto.Caption = "";
                _ContentDescuento.Caption = "";
                _ContentDescuentoNombre.Caption = "";
                _ContentNumDocumento.Caption = "";
                _ContentFecDocumento.Caption = "";
                _ContentClaseDocumento.Caption = "";
                _Foto = null;
            }

        }

        /// <summary>
        /// Photo array currently shown, kept only to skip decoding that same array again.
        /// </summary>
        private byte[] _Foto = null;
        /// <summary>
        /// Backing store for OnChangeFechaItemClick; null while no handler is attached.
        /// </summary>
        private ChangeFechaItemClickHandler _onChangeFechaItemClick;
    }
}
