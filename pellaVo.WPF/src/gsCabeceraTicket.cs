/*
 * Displays the header of a sale ticket as labels, a user photo and two colour marks on the base
 * control's canvas. InitializeLayout creates these elements once the component is initialized, and
 * InitializeStyle places the photo and the marks; until then the refresh and SetImporteAnterior do
 * nothing. Setting Ticket moves the TicketRecordChanged subscription to the new ticket and
 * refreshes at once. Every later change of that ticket rewrites all captions from its header and
 * discount list.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using pellaVo.Persistence;

namespace pellaVo.WPF
{
    /// <summary>
    /// Cabecera del ticket de venta, como gsCabeceraDocumento para los documentos: total, puesto,
    /// número, fecha, usuario con su foto, tarifa, bruto y descuento. Pulsar la foto del usuario
    /// lanza OnChangeUserItemClick.
    /// </summary>
    public class gsCabeceraTicket : gsEditBaseControl
    {
        /// <summary>
        /// Raised with this control as sender when the user photo is clicked.
        /// </summary>
        public delegate void ChangeUserItemClickHandler(object sender);
        public event ChangeUserItemClickHandler OnChangeUserItemClick;

        private gsTicket ticket;
        /// <summary>
        /// Photo bytes now shown, kept to skip reloading the image while the header still holds the
        /// same array.
        /// </summary>
        private byte[] _Foto = null;

        private gsEditLabel _ContentTotal;
        private gsEditLabel _ContentPuesto;
        private gsEditLabel _ContentNumTicket;
        private gsEditLabel _ContentFecTicket;
        private gsEditLabel _ContentUsuario;
        private gsEditLabel _ContentTarifa;
        private gsEditLabel _ContentBruto;
        private gsEditLabel _ContentDescuento;
        private gsEditLabel _ContentDescuentoNombre;
        private Border _ContentBorderImagenUsuario;
        private Image _ContentImagenUsuario;
        private Border _ContentBorderUsuario;
        private Border _ContentBorderTarifa;

        /// <summary>
        /// Ticket mostrado; la cabecera se rellena en cada cambio del ticket.
        /// </summary>
        public gsTicket Ticket
        {
            get { return ticket; }
            set
            {
                // The old ticket is unsubscribed before the new one is stored, so its changes no
                // longer reach this header. The refresh at the end runs even for null, which
                // clears every caption.
                if (ticket != null)
                    ticket.TicketRecordChanged -= ticket_TicketRecordChanged;
                ticket = value;
                if (ticket != null)
                    ticket.TicketRecordChanged += ticket_TicketRecordChanged;
                ticket_TicketRecordChanged(null);
            }
        }

        public gsCabeceraTicket()
        {
            // Orange over the top 30% and dark orange below it, with a sharp change between 0.29
            // and 0.31, at 70% opacity.
            LinearGradientBrush color_Selected = new LinearGradientBrush();
            color_Selected.StartPoint = new Point(0, 0);
            color_Selected.EndPoint = new Point(0, 1);
            color_Selected.GradientStops.Add(new GradientStop(Colors.Orange, 0.0));
            color_Selected.GradientStops.Add(new GradientStop(Colors.Orange, 0.29));
            color_Selected.GradientStops.Add(new GradientStop(Colors.DarkOrange, 0.31));
            color_Selected.GradientStops.Add(new GradientStop(Colors.DarkOrange, 1.0));
            color_Selected.Opacity = 0.7;
            ElementBackground = color_Selected;
            ElementBorderThickness = new Thickness(1);
        }

        /// <summary>
        /// All labels are 30 high with black text and are parented to the content canvas inside a
        /// BeginInit/EndInit pair; callers change Height afterwards when needed.
        /// </summary>
        private gsEditLabel NewLabel(double top, double left, double width, string clase, TextAlignment alineacion, double size)
        {
            gsEditLabel label = new gsEditLabel();
            label.BeginInit();
            label.Top = top;
            label.Left = left;
            label.Width = width;
            label.Height = 30;
            label.LabelClass = clase;
            label.TextHAlignment = alineacion;
            label.TextColor = new SolidColorBrush(Colors.Black);
            label.TextSize = size;
            label.Parent = _ContentCanvas;
            label.EndInit();
            return label;
        }

        /// <summary>
        /// A 14 by 14 rounded square shaded from color to dark and added to the canvas without a
        /// position; InitializeStyle places it.
        /// </summary>
        private Border NewMark(Color color, Color dark)
        {
            LinearGradientBrush fondo = new LinearGradientBrush();
            fondo.GradientStops.Add(new GradientStop(color, 0));
            fondo.GradientStops.Add(new GradientStop(dark, 1));
            Border b = new Border();
            b.Width = 14;
            b.Height = 14;
            b.Background = fondo;
            b.BorderBrush = new SolidColorBrush(dark);
            b.BorderThickness = new Thickness(1.5);
            b.CornerRadius = new CornerRadius(3);
            _ContentCanvas.Children.Add(b);
            return b;
        }

        protected override void InitializeLayout()
        {
            // Nothing is built before the component is initialized, so the label fields stay null
            // and the refresh returns early.
            if (ComponentInitialized)
            {
                base.InitializeLayout();
                // The total is the large right-aligned figure. The left column at 2 holds post,
                // number and date, the right column at 160 holds gross and discounts, and user and
                // rate sit at 68 beside the photo.
                _ContentTotal = NewLabel(-6, 110, 190, "TransparentBold", TextAlignment.Right, 30);
                _ContentTotal.Height = 50;
                _ContentPuesto = NewLabel(-1, 2, 160, "TransparentBold", TextAlignment.Left, 15);
                _ContentNumTicket = NewLabel(18, 2, 160, "TransparentBold", TextAlignment.Left, 15);
                _ContentFecTicket = NewLabel(34, 2, 160, "Transparent", TextAlignment.Left, 13);
                _ContentUsuario = NewLabel(55, 68, 100, "Transparent", TextAlignment.Left, 13);
                _ContentTarifa = NewLabel(71, 68, 100, "Transparent", TextAlignment.Left, 13);
                _ContentBruto = NewLabel(34, 160, 140, "Transparent", TextAlignment.Right, 13);
                _ContentDescuento = NewLabel(51, 160, 140, "Transparent", TextAlignment.Right, 13);
                _ContentDescuentoNombre = NewLabel(68, 160, 140, "Transparent", TextAlignment.Right, 13);

                _ContentBorderImagenUsuario = new Border();
                _ContentBorderImagenUsuario.Width = 45;
                _ContentBorderImagenUsuario.Height = 45;
                _ContentBorderImagenUsuario.Background = new SolidColorBrush(Colors.Transparent);
                _ContentBorderImagenUsuario.BorderBrush = new SolidColorBrush(Colors.DarkOrange);
                _ContentBorderImagenUsuario.BorderThickness = new Thickness(1.5);
                _ContentBorderImagenUsuario.CornerRadius = new CornerRadius(6);
                _ContentImagenUsuario = new Image();
                _ContentBorderImagenUsuario.Child = _ContentImagenUsuario;
                // The user's photo changes the user; the rest of the header is left to the owner's
                // own mouse handler.
                _ContentBorderImagenUsuario.MouseLeftButtonDown += _ContentBorderImagenUsuario_MouseLeftButtonDown;
                _ContentCanvas.Children.Add(_ContentBorderImagenUsuario);

                // Green mark for the user and blue for the rate; InitializeStyle puts them beside
                // those two labels.
                _ContentBorderUsuario = NewMark(Colors.Green, Colors.DarkGreen);
                _ContentBorderTarifa = NewMark(Colors.Blue, Colors.DarkBlue);
            }
        }

        private void _ContentBorderImagenUsuario_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The click is marked handled only when someone listens, so with no subscriber it
            // continues to the owner.
            if (OnChangeUserItemClick != null)
            {
                OnChangeUserItemClick(this);
                e.Handled = true;
            }
        }

        protected override void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                try
                {
                    // A control given no height gets 40. Any exception while styling is swallowed,
                    // leaving the elements where they were.
                    if (Height == 0)
                    {
                        Height = 40;
                    }
                    base.InitializeStyle();
                    // Photo at 3, 50 and the marks at 52 with tops 65 and 80, next to the user
                    // label at 55 and the rate label at 71.
                    PosicionaLeftTop(_ContentBorderImagenUsuario, 03, 50);
                    PosicionaLeftTop(_ContentBorderUsuario, 52, 65);
                    PosicionaLeftTop(_ContentBorderTarifa, 52, 80);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Muestra el importe del ticket anterior tras un cobro rápido, hasta el próximo cambio del ticket
        /// </summary>
        public void SetImporteAnterior(decimal importe)
        {
            // The next ticket change overwrites this caption with the gross amount.
            if (_ContentBruto != null)
                _ContentBruto.Caption = gsLanguaje.GetLanguajeString("Anterior:") + " " + importe.ToString("C", System.Globalization.CultureInfo.CurrentCulture);
        }

        private void ticket_TicketRecordChanged(gsTicket sender)
        {
            // Returns before the layout exists. The sender argument is unused, which lets the
            // Ticket setter pass null.
            if (_ContentTotal == null)
                return;
            if (Ticket != null)
            {
                gsTicketCabecera cabecera = Ticket.GetCabecera();
                // Formatted with the thread's current culture, so its currency symbol is the one
                // shown.
                _ContentTotal.Caption = cabecera.Importe.ToString("C");
                if (cabecera.UsuarioCreacion_Foto != null)
                {
                    // A reference comparison: only a different array reloads the bitmap, even if
                    // its bytes are equal.
                    if (_Foto != cabecera.UsuarioCreacion_Foto)
                    {
                        _ContentImagenUsuario.Source = gsResourceManager.getBitmapImageByBytes(cabecera.UsuarioCreacion_Foto);
                        _Foto = cabecera.UsuarioCreacion_Foto;
                    }
                }
                else
                {
                    _ContentImagenUsuario.Source = null;
                    _Foto = null;
                }
                // A post with no name shows the translated "TICKET".
                _ContentPuesto.Caption = string.IsNullOrEmpty(cabecera.Puesto_Nombre) ? gsLanguaje.GetLanguajeString("TICKET") : cabecera.Puesto_Nombre;
                // Padded to six digits, so ticket 42 shows as "000042".
                _ContentNumTicket.Caption = gsLanguaje.GetLanguajeString("Número:") + " " + cabecera.Numticket.ToString("000000");
                _ContentFecTicket.Caption = gsLanguaje.GetLanguajeString("Fecha:") + " " + cabecera.FechaTicket.ToShortDateString();
                _ContentUsuario.Caption = cabecera.UsuarioCreacion_Nombre;
                _ContentTarifa.Caption = cabecera.Tarifa_Nombre;
                _ContentBruto.Caption = gsLanguaje.GetLanguajeString("Bruto:") + " " + cabecera.Importe_Bruto.ToString("C", System.Globalization.CultureInfo.CurrentCulture);
                // A zero discount total leaves the line blank rather than showing a zero amount.
                if (cabecera.Importe_Descuentos != 0)
                    _ContentDescuento.Caption = gsLanguaje.GetLanguajeString("Dto:") + " " + cabecera.Importe_Descuentos.ToString("C", System.Globalization.CultureInfo.CurrentCulture);
                else
                    _ContentDescuento.Caption = "";
                // Only the first ticket discount's name is shown, however many there are.
                if (Ticket.GetDtosTicket().Count >= 1)
                    _ContentDescuentoNombre.Caption = Ticket.GetDtosTicket()[0].Descuento_Nombre;
                else
                    _ContentDescuentoNombre.Caption = "";
            }
            else
            {
                // With no ticket every caption, the photo and the cached bytes are cleared; the
                // two marks are left as they are.
                _ContentTotal.Caption = "";
                _ContentImagenUsuario.Source = null;
                _ContentPuesto.Caption = "";
                _ContentNumTicket.Caption = "";
                _ContentFecTicket.Caption = "";
                _ContentUsuario.Caption = "";
                _ContentTarifa.Caption = "";
                _ContentBruto.Caption = "";
                _ContentDescuento.Caption = "";
                _ContentDescuentoNombre.Caption = "";
                _Foto = null;
            }
        }
    }
}
