/*
 * Runs the payment screen for one sales ticket. It shows the ticket preview, the payment-form
 * buttons, an amount keypad and the list of payment lines, and keeps the amount due, amount paid
 * and change labels in step with them. Handlers read the keypad text, add or edit gsTicketPago
 * lines on TicketActual, and then call PreviewTicket, which redraws the totals, the change and the
 * customer display. Finalizar checks that the ticket is fully paid, runs any card-terminal charge,
 * numbers and saves the ticket, settles vouchers, and then prints or opens the drawer. The
 * constructor, CreateLayout (which builds the controls) and LoadDevices/InitializeDevices must run
 * before a ticket is shown; CloseDevices and Close release devices and controls separately.
 */
namespace EVTEREL
{
    using pellaVo;
    using pellaVo.WPF;
    using pellaVo.Abstract;
    using pellaVo.Persistence;
    using System.Windows;
    using System.Windows.Controls;
    using pellaVo.Nano;
    using System;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Data;
    using System.Collections.Generic;
    using pellaVo.Data;
    using static pellaVo.gsEnum;
    using pellaVo.Devices;
    using static pellaVo.gsMessage;
    using System.Windows.Input;
    using System.IO;
    using System.Windows.Threading;
    using System.Globalization;
    using gsCore = pellaVo.WPF.gsCore;

    /// <summary>
    /// Define una clase para generar la card del cobro de un ticket.
    /// </summary>
    public class cCobro : gsGenericData
    {

        #region Propiedades

        /// <summary>
        /// Código del usuario activo.
        /// </summary>
        private string codigo_Usuario;

        /// <summary>
        /// Código del usuario activo.
        /// </summary>
        public string Codigo_Usuario
        {
            // The code stored here is written as UsuarioCreacion on every payment line created in
            // this class, and as UsuarioCobro when Finalizar assigns the fiscal number.
            set { this.codigo_Usuario = value; }
            get { return this.codigo_Usuario; }
        }

        /// <summary>
        /// Foto del usuario.
        /// </summary>
        private byte[] foto_Usuario;

        /// <summary>
        /// Foto del usuario.
        /// </summary>
        public byte[] Foto_Usuario
        {
            set { this.foto_Usuario = value; }
            get { return this.foto_Usuario; }
        }

        /// <summary>
        /// Nombre del usuario.
        /// </summary>
        private string nombre_Usuario;

        /// <summary>
        /// Nombre del usuario.
        /// </summary>
        public string Nombre_Usuario
        {
            // Copied to the ticket header's UsuarioCobro_Nombre by Finalizar, only when the ticket
            // gets its fiscal number for the first time.
            set { this.nombre_Usuario = value; }
            get { return this.nombre_Usuario; }
        }

        /// <summary>
        /// Modo entreno.
        /// </summary>
        private bool training_Usuario;

        /// <summary>
        /// Modo entreno.
        /// </summary>
        public bool Training_Usuario
        {
            set { this.training_Usuario = value; }
            get { return this.training_Usuario; }
        }

        /// <summary>
        /// Indica si se está volviendo a cobrar un ticket ya cobrado.
        /// </summary>
        public bool IsRecobro;

        #endregion

        #region Constructor y Destructor de la Clase

        /// <summary>
        /// Constructor de la clase.
        /// </summary>
        /// <param name="theParent">Objeto Contenedor del View.</param>
        public
        cCobro(object theParent)
            : base(null)
        {
            // Without a parent no page is created and no key handler is attached, so Parent keeps
            // whatever the base constructor set; CreateComponents then needs base.Parent to be a
            // Canvas from elsewhere.
            if (theParent != null)
            {
                // theParent is cast to Canvas, so any other non-null object makes the constructor
                // throw.
                this.pAP = new pCobroPage();
                this.pAP.BeginInit();
                this.pAP.FrameOwner = (Canvas)theParent;
                this.pAP.EndInit();
                
                // Every control built later in CreateComponents uses base.Parent, so they all end
                // up inside the page's content canvas and not directly in the owner canvas.
                base.Parent = this.pAP._ContentCanvas;
                ((Canvas)theParent).Children.Add(this.pAP);

                // Close detaches this handler; the two calls must stay paired.
                base.PreviewKeyDown += new KeyEventHandler(cCobro_PreviewKeyDown);
            }

            // Marks the card as a grid-type data view for the gsGenericData base class.
            this.gsGenericDataKind = gsGenericDataKindEnum.Grid;

            base.HelpCaption = "Ayuda - Cobro";
            base.HelpMessage = "HELPCOBRO";
        }

        /// <summary>
        /// Manejador del evento preview KeyDown.
        /// </summary>
        /// <param name="sender">Origen del evento.</param>
        /// <param name="e">Par á metros de la pulsaci ó n.</param>
        private void cCobro_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Any key pressed anywhere on the card moves focus to the amount keypad, so typed
            // digits reach it even after the user has clicked a grid. The check covers key events
            // that arrive before CreateComponents or after Close.
            if (this._ContentKeyboardTicket != null)
            {
                this._ContentKeyboardTicket.GainFocus();
            }
        }

        #endregion

        #region Métodos de pAP

        /// <summary>
        /// Página principal de la card de cobro.
        /// </summary>
        public pCobroPage pAP;

        #endregion

        #region Proceso de creación

        /// <summary>
        /// Crea el componente.
        /// </summary>
        /// <param name="id">Identificador del layout</param>
        /// <returns>Siempre true.</returns>
        public override Nullable<bool> CreateLayout(string id)
        {
            // The layout id is ignored; the same controls are built every time, and the result is
            // always true.
            this.CreateComponents();

            return true;
        }

        #region Variables Globales Layout

        /// <summary>
        /// Grid del ticket..
        /// </summary>
        private gsAbstractEditGridViewVariable gvTicket;

        /// <summary>
        /// Grid de líneas de pago.
        /// </summary>
        private gsAbstractEditGridViewVariable gvLineasPago;

        /// <summary>
        /// Grid de formas de pago.
        /// </summary>
        private gsAbstractEditGridView gvFPago;

        /// <summary>
        /// Teclado para la entrada del importe.
        /// </summary>
        public gsPanelImporteCobro _ContentKeyboardTicket;
        /// <summary>
        /// Translucent background panel behind the left column (x 30–660), drawn before the other
        /// controls.
        /// </summary>
        private gsEditPanel _Rectangle;
        /// <summary>
        /// Each caption label at Left 40 pairs with a value label at Left 200 on the same row: Top
        /// 57 for amount due, 107 for amount paid, 157 for change or amount still owed.
        /// </summary>
        private gsEditLabel _ContentLabelTotalAPagar;
        private gsEditLabel _ContentTextTotalAPagar;
        private gsEditLabel _ContentLabelTotalCobrado;
        private gsEditLabel _ContentTextTotalCobrado;
        private gsEditLabel _ContentLabelTotalADevolver;
        private gsEditLabel _ContentTextTotalADevolver;
        /// <summary>
        /// Shows the per-diner amount after a split. It is hidden and emptied whenever the split is
        /// cleared, and its null state tells the TicketActual setter whether the controls exist
        /// yet.
        /// </summary>
        private gsEditLabel _ContentLabelTotalPorCliente;
        /// <summary>
        /// The "Dividir Importe" button; it divides the ticket total by the number typed on the
        /// keypad.
        /// </summary>
        private gsEditButton _ContentButtonCalcular;

        #endregion

        /// <summary>
        /// Crea los componentes
        /// </summary>
        public void
        CreateComponents()
        {
            // Caption text is black on the Gray theme and white otherwise. The value labels always
            // use white text on their bordered style.
            SolidColorBrush sbBrush;
            if (gsCore.ApplicationTheme == gsCore.ApplicationThemeEnum.Gray)
            {
                sbBrush = new SolidColorBrush(Colors.Black);
            }
            else
            {
                sbBrush = new SolidColorBrush(Colors.White);
            }

            this._Rectangle = new gsEditPanel();
            this._Rectangle.BeginInit();
            this._Rectangle.ElementBorderThickness = new Thickness(0);
            this._Rectangle.ElementBackground = new SolidColorBrush(Colors.Black);
            this._Rectangle.ElementBackground.Opacity = 0.15;
            this._Rectangle.Left = 30;
            this._Rectangle.Top = 20;
            this._Rectangle.Width = 630;
            this._Rectangle.Height = 578;
            this._Rectangle.Parent = base.Parent;
            this._Rectangle.EndInit();

            // The ticket preview grid sits in the right column (Left 690); PreviewTicket replaces
            // its items.
            this.gvTicket = new gsAbstractEditGridViewVariable(base.Parent);
            this.gvTicket.AllowSorting = false;
            this.gvTicket.AllowDeleting = false;
            this.gvTicket.ElementClass = "LightBlueWhite";
            this.gvTicket.ButtonsGridMode = ButtonsGridModeEnum.Normal;
            this.gvTicket.GridOrderMode = gsGridOrderModeEnum.Order;
            this.gvTicket.Top = 30;
            this.gvTicket.Left = 690;
            this.gvTicket.Width = 310;
            this.gvTicket.Height = 558;
            this.gvTicket.Parent = base.Parent;
            this.gvTicket.ParentWindow = base.WindowParent;
            this.gvTicket.GridScrollerBarMode = gsGridViewScrollerBarModeEnum.FullNormal;
            this.gvTicket.CreateComponent();

            this._ContentLabelTotalAPagar = new gsEditLabel();
            this._ContentLabelTotalAPagar.BeginInit();
            this._ContentLabelTotalAPagar.Top = 57;
            this._ContentLabelTotalAPagar.Left = 40;
            this._ContentLabelTotalAPagar.Width = 150;
            this._ContentLabelTotalAPagar.Height = 40;
            this._ContentLabelTotalAPagar.LabelClass = "TransparentCentered";
            this._ContentLabelTotalAPagar.TextHAlignment = TextAlignment.Left;
            this._ContentLabelTotalAPagar.TextColor = sbBrush;
            this._ContentLabelTotalAPagar.TextSize = 18;
            this._ContentLabelTotalAPagar.Parent = base.Parent;
            this._ContentLabelTotalAPagar.EndInit();
            // Captions are set after EndInit and go through gsLanguaje, so the text shown is the
            // translated string for the key.
            this._ContentLabelTotalAPagar.Caption = gsLanguaje.GetLanguajeString("Total a Pagar:");

            // Tall and wide (240×160) so that the multi-word per-diner sentence can wrap next to
            // the totals. It starts with an empty caption.
            this._ContentLabelTotalPorCliente = new gsEditLabel();
            this._ContentLabelTotalPorCliente.BeginInit();
            this._ContentLabelTotalPorCliente.Top = 104;
            this._ContentLabelTotalPorCliente.Left = 418;
            this._ContentLabelTotalPorCliente.Width = 240;
            this._ContentLabelTotalPorCliente.Height = 160;
            this._ContentLabelTotalPorCliente.LabelClass = "TransparentCentered";
            this._ContentLabelTotalPorCliente.TextHAlignment = TextAlignment.Left;
            this._ContentLabelTotalPorCliente.TextColor = sbBrush;
            this._ContentLabelTotalPorCliente.TextSize = 16;
            this._ContentLabelTotalPorCliente.Parent = base.Parent;
            this._ContentLabelTotalPorCliente.EndInit();
            this._ContentLabelTotalPorCliente.Caption = "";


            this._ContentLabelTotalCobrado = new gsEditLabel();
            this._ContentLabelTotalCobrado.BeginInit();
            this._ContentLabelTotalCobrado.Top = 107;
            this._ContentLabelTotalCobrado.Left = 40;
            this._ContentLabelTotalCobrado.Width = 150;
            this._ContentLabelTotalCobrado.Height = 40;
            this._ContentLabelTotalCobrado.LabelClass = "TransparentCentered";
            this._ContentLabelTotalCobrado.TextHAlignment = TextAlignment.Left;
            this._ContentLabelTotalCobrado.TextColor = sbBrush;
            this._ContentLabelTotalCobrado.TextSize = 18;
            this._ContentLabelTotalCobrado.Parent = base.Parent;
            this._ContentLabelTotalCobrado.EndInit();
            this._ContentLabelTotalCobrado.Caption = gsLanguaje.GetLanguajeString("Total Pagado:");

            this._ContentLabelTotalADevolver = new gsEditLabel();
            this._ContentLabelTotalADevolver.BeginInit();
            this._ContentLabelTotalADevolver.Top = 157;
            this._ContentLabelTotalADevolver.Left = 40;
            this._ContentLabelTotalADevolver.Width = 150;
            this._ContentLabelTotalADevolver.Height = 40;
            this._ContentLabelTotalADevolver.LabelClass = "TransparentCentered";
            this._ContentLabelTotalADevolver.TextHAlignment = TextAlignment.Left;
            this._ContentLabelTotalADevolver.TextColor = sbBrush;
            this._ContentLabelTotalADevolver.TextSize = 18;
            this._ContentLabelTotalADevolver.Parent = base.Parent;
            this._ContentLabelTotalADevolver.EndInit();
            this._ContentLabelTotalADevolver.Caption = gsLanguaje.GetLanguajeString("Total a Devolver:");

            this._ContentTextTotalAPagar = new gsEditLabel();
            this._ContentTextTotalAPagar.BeginInit();
            this._ContentTextTotalAPagar.Top = 57;
            this._ContentTextTotalAPagar.Left = 200;
            this._ContentTextTotalAPagar.Width = 200;
            this._ContentTextTotalAPagar.Height = 40;
            this._ContentTextTotalAPagar.LabelClass = "TransparentCenteredBoldBordered";
            this._ContentTextTotalAPagar.TextHAlignment = TextAlignment.Right;
            this._ContentTextTotalAPagar.TextColor = new SolidColorBrush(Colors.White);
            this._ContentTextTotalAPagar.TextSize = 22;
            this._ContentTextTotalAPagar.Parent = base.Parent;
            this._ContentTextTotalAPagar.EndInit();
            this._ContentTextTotalAPagar.Caption = "";

            this._ContentTextTotalCobrado = new gsEditLabel();
            this._ContentTextTotalCobrado.BeginInit();
            this._ContentTextTotalCobrado.Top = 107;
            this._ContentTextTotalCobrado.Left = 200;
            this._ContentTextTotalCobrado.Width = 200;
            this._ContentTextTotalCobrado.Height = 40;
            this._ContentTextTotalCobrado.LabelClass = "TransparentCenteredBoldBordered";
            this._ContentTextTotalCobrado.TextHAlignment = TextAlignment.Right;
            this._ContentTextTotalCobrado.TextColor = new SolidColorBrush(Colors.White);
            this._ContentTextTotalCobrado.TextSize = 22;
            this._ContentTextTotalCobrado.Parent = base.Parent;
            this._ContentTextTotalCobrado.EndInit();
            this._ContentTextTotalCobrado.Caption = "";

            this._ContentTextTotalADevolver = new gsEditLabel();
            this._ContentTextTotalADevolver.BeginInit();
            this._ContentTextTotalADevolver.Top = 157;
            this._ContentTextTotalADevolver.Left = 200;
            this._ContentTextTotalADevolver.Width = 200;
            this._ContentTextTotalADevolver.Height = 40;
            this._ContentTextTotalADevolver.LabelClass = "TransparentCenteredBoldBordered";
            this._ContentTextTotalADevolver.TextHAlignment = TextAlignment.Right;
            this._ContentTextTotalADevolver.TextColor = new SolidColorBrush(Colors.White);
            this._ContentTextTotalADevolver.TextSize = 22;
            this._ContentTextTotalADevolver.Parent = base.Parent;
            this._ContentTextTotalADevolver.EndInit();
            this._ContentTextTotalADevolver.Caption = "";

            this._ContentButtonCalcular = new gsEditButton();
            this._ContentButtonCalcular.BeginInit();
            this._ContentButtonCalcular.Top = 57;
            this._ContentButtonCalcular.Left = 420;
            this._ContentButtonCalcular.Width = 150;
            this._ContentButtonCalcular.Height = 40;
            this._ContentButtonCalcular.Parent = base.Parent;
            this._ContentButtonCalcular.EndInit();
            this._ContentButtonCalcular.ButtonText = gsLanguaje.GetLanguajeString("Dividir Importe");
            // The attached mouse handler is empty. Only the OnButtonClick handler below acts on
            // the button.
            this._ContentButtonCalcular.PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(this._ContentTextTotalAPagar_PreviewMouseDown);
            this._ContentButtonCalcular.OnButtonClick += new gsEditButton.ButtonClickHandler(this._ContentButtonCalcular_OnButtonClick);

            // el control del grid de formas de pago
            this.gvFPago = new gsAbstractEditGridView(base.Parent);
            // A fixed 6×1 grid of 90×80 cells whose cells cannot grow or shrink. Payment forms
            // beyond the sixth are reached through the scroller bar.
            this.gvFPago.ButtonsGridMode = ButtonsGridModeEnum.Normal;
            this.gvFPago.GridOrderMode = gsGridOrderModeEnum.Order;
            this.gvFPago.Top = 220;
            this.gvFPago.Left = 40;
            this.gvFPago.Width = 610;
            this.gvFPago.Height = 100;
            this.gvFPago.GridCellsCanIncreaseSize = false;
            this.gvFPago.GridCellsCanDecreaseSize = false;
            this.gvFPago.GridCols = 6;
            this.gvFPago.GridRows = 1;

            // y controlamos los tamaños
            this.gvFPago.GridCellsWidth = 90;
            this.gvFPago.GridCellsHeight = 80;
            this.gvFPago.GridItemsWidth = 90;
            this.gvFPago.GridItemsHeight = 80;
            this.gvFPago.Parent = base.Parent;
            this.gvFPago.ParentWindow = base.WindowParent;
            // Clicking a payment-form button runs the whole payment-entry flow in
            // gvFPago_OnButtonsGridItemClick.
            this.gvFPago.OnButtonsGridItemClick += new gsAbstractEditGridView.ButtonsGridItemClick(this.gvFPago_OnButtonsGridItemClick);
            this.gvFPago.GridScrollerBarMode = gsGridViewScrollerBarModeEnum.FullNormal;

            // se crea
            this.gvFPago.CreateComponent();

            // se rellena con las formas de pago
            this.FillFormasDePago();

            // y el panel con el teclado del ticket
            this._ContentKeyboardTicket = new gsPanelImporteCobro();
            // The keypad layout comes from cCore.GetRegionLayout and must be assigned before
            // BeginInit/EndInit.
            this._ContentKeyboardTicket.KeyboardLayout = cCore.GetRegionLayout();
            this._ContentKeyboardTicket.BeginInit();
            this._ContentKeyboardTicket.EndInit();
            ((Canvas)base.Parent).Children.Add(this._ContentKeyboardTicket);
            // The keypad is added straight to the content canvas and then placed at (40, 340),
            // under the payment-form grid and to the left of the payment lines.
            base.PosicionaLeftTop(this._ContentKeyboardTicket, 40, 340);

            // y las lineas de pago
            this.gvLineasPago = new gsAbstractEditGridViewVariable(base.Parent);
            this.gvLineasPago.AllowSorting = false;
            this.gvLineasPago.AllowDeleting = false;
            this.gvLineasPago.ElementClass = "Green";
            this.gvLineasPago.ButtonsGridMode = ButtonsGridModeEnum.Normal;
            this.gvLineasPago.GridOrderMode = gsGridOrderModeEnum.Order;
            this.gvLineasPago.Top = 340;
            this.gvLineasPago.Left = 250;
            this.gvLineasPago.Width = 400;
            this.gvLineasPago.Height = 250;
            this.gvLineasPago.Parent = base.Parent;
            this.gvLineasPago.ParentWindow = base.WindowParent;
            this.gvLineasPago.GridScrollerBarMode = gsGridViewScrollerBarModeEnum.FullNormal;
            this.gvLineasPago.OnButtonsGridItemClick += new gsAbstractEditGridViewVariable.ButtonsGridItemClick(this.gvLineasPago_OnButtonsGridItemClick);
            this.gvLineasPago.CreateComponent();
            this.gvLineasPago.Deleting = true;

            //Cargamos los dispositivos.
            this.LoadDevices();

            //Inicializamos los dispositivos.
            this.InitializeDevices();

            // A ticket set before the controls existed was not drawn by the TicketActual setter,
            // so it is drawn here once the labels and grids are ready.
            if (this.TicketActual != null)
            {
                this.PreviewTicket();
                this.PreviewPagos();
            }
        }

        /// <summary>
        /// Reads the diner count from the keypad and clears the keypad. The result is stored on the
        /// header and shown. Example: Importe 90 and keypad "4" give DividirEntre 4, TotalDividir
        /// 22.5 and a caption ending in 22.50 in the current currency format.
        /// </summary>
        private void _ContentButtonCalcular_OnButtonClick(object sender)
        {
            try
            {
                _ContentLabelTotalPorCliente.Visibility = Visibility.Visible;
                string teclado = this._ContentKeyboardTicket.GetText();
                this._ContentKeyboardTicket.ClearText();

                decimal dividirentre = 0;

                // An empty keypad leaves dividirentre at 0, which takes the branch that clears the
                // split.
                if (teclado != null && teclado != "")
                {
                    try
                    {
                        dividirentre = Convert.ToDecimal(teclado);
                    }
                    catch
                    {
                        // Text that is not a number ends the handler. The keypad has already been
                        // cleared and no redraw happens.
                        return;
                    }
                }

                // Zero or negative counts clear the split instead of dividing, so a division by
                // zero never happens here.
                if (dividirentre > 0)
                {
                    // Uses decimal division, so 100 / 3 gives 33.333… in full precision. Only the
                    // caption rounds it, through the "C" format.
                    decimal porcliente = this.TicketActual.GetCabecera().Importe / dividirentre;
                    _ContentLabelTotalPorCliente.Caption = gsLanguaje.GetLanguajeString("El importe a pagar por cada uno de los") + " " + dividirentre.ToString() + " " + gsLanguaje.GetLanguajeString("comensales es:") + " " + porcliente.ToString("C");
                    this.TicketActual.GetCabecera().DividirEntre = dividirentre;
                    this.TicketActual.GetCabecera().TotalDividir = this.TicketActual.GetCabecera().Importe / dividirentre;
                }
                else
                {
                    _ContentLabelTotalPorCliente.Visibility = Visibility.Collapsed;
                    _ContentLabelTotalPorCliente.Caption = "";
                    this.TicketActual.GetCabecera().DividirEntre = null;
                    this.TicketActual.GetCabecera().TotalDividir = null;
                }
            }
            catch
            {
                // Any failure, for example with no current ticket, hides the label and clears both
                // split fields. The PreviewTicket call below still runs.
                _ContentLabelTotalPorCliente.Visibility = Visibility.Collapsed;
                _ContentLabelTotalPorCliente.Caption = "";
                this.TicketActual.GetCabecera().DividirEntre = null;
                this.TicketActual.GetCabecera().TotalDividir = null;
            }
            // Redraws the ticket so the preview built by zTicket.PreviewTicket reflects the new
            // DividirEntre and TotalDividir values.
            this.PreviewTicket();
        }

        private void _ContentTextTotalAPagar_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        #endregion

        #region Evento ClickSenderButtonBar para los botones de BarraTactil

        /// <summary>
        /// Same split logic as the Dividir button, but the count comes as newvalue from a
        /// button-bar callback. ButtonId 0 applies it and any other id clears the split. It always
        /// returns true.
        /// </summary>
        private bool cIF_Ti_NumeroComensalesButtonClick(object sender, int ButtonId, string newvalue)
        {
            if (ButtonId == 0)
            {
                // submit button
                try
                {
                    _ContentLabelTotalPorCliente.Visibility = Visibility.Visible;
                    // Non-numeric newvalue makes Convert.ToDecimal throw, and the catch below
                    // clears the split.
                    if (Convert.ToDecimal(newvalue) > 0)
                    {
                        decimal porcliente = this.TicketActual.GetCabecera().Importe / Convert.ToDecimal(newvalue);
                        _ContentLabelTotalPorCliente.Caption = gsLanguaje.GetLanguajeString("El importe a pagar por cada uno de los") + " " + newvalue.ToString() + " " + gsLanguaje.GetLanguajeString("comensales es:") + " " + porcliente.ToString("C");
                        this.TicketActual.GetCabecera().DividirEntre = Convert.ToDecimal(newvalue);
                        this.TicketActual.GetCabecera().TotalDividir = this.TicketActual.GetCabecera().Importe / Convert.ToDecimal(newvalue);
                    }
                    else
                    {
                        _ContentLabelTotalPorCliente.Visibility = Visibility.Collapsed;
                        _ContentLabelTotalPorCliente.Caption = "";
                        this.TicketActual.GetCabecera().DividirEntre = null;
                        this.TicketActual.GetCabecera().TotalDividir = null;
                    }
                }
                catch
                {
                    _ContentLabelTotalPorCliente.Visibility = Visibility.Collapsed;
                    _ContentLabelTotalPorCliente.Caption = "";
                    this.TicketActual.GetCabecera().DividirEntre = null;
                    this.TicketActual.GetCabecera().TotalDividir = null;
                }
            }
            else
            {
                _ContentLabelTotalPorCliente.Visibility = Visibility.Collapsed;
                _ContentLabelTotalPorCliente.Caption = "";
                this.TicketActual.GetCabecera().DividirEntre = null;
                this.TicketActual.GetCabecera().TotalDividir = null;
            }
            // The ticket is redrawn in every branch, so the preview always matches the header's
            // split fields.
            this.PreviewTicket();

            return true;
        }

        /// <summary>
        /// * Gana el focus para recibir entrada de teclado
        /// </summary>
        public void GainFocus()
        {
            // The null check lets callers ask for focus before CreateComponents or after Close
            // without failing.
            if (this._ContentKeyboardTicket != null)
            {
                this._ContentKeyboardTicket.GainFocus();
            }
        }

        #endregion

        #region Ticket desde fuera

        /// <summary>
        /// Ticket actual.
        /// </summary>
        private gsTicket ticketActual;

        /// <summary>
        /// Ticket actual
        /// </summary>
        public gsTicket TicketActual
        {
            set
            {
                // Assigning the same ticket again still resets the split and redraws, after
                // clearing the payment grid, so a refresh can be forced by setting the current
                // ticket again. Before CreateLayout nothing is drawn; CreateComponents does it.
                if (this.ticketActual != value)
                {
                    this.ticketActual = value;
                    // _ContentLabelTotalPorCliente is only non-null between CreateComponents and
                    // Close, so this guard skips all drawing outside that window. Setting null
                    // just stores null.
                    if (this.ticketActual != null && this._ContentLabelTotalPorCliente != null)
                    {
                        this._ContentLabelTotalPorCliente.Visibility = Visibility.Collapsed;
                        this._ContentLabelTotalPorCliente.Caption = "";
                        // ticketActual has already been replaced, so the split fields are reset on
                        // the incoming ticket, not on the previous one.
                        this.TicketActual.GetCabecera().DividirEntre = null;
                        this.TicketActual.GetCabecera().TotalDividir = null;
                        this.PreviewTicket();
                        // The payment-line grid is not cleared in this branch. PreviewPagos
                        // appends the new ticket's lines to whatever items the grid already holds.
                        this.PreviewPagos();
                    }
                }
                else
                {
                    if (this.ticketActual != null && this._ContentLabelTotalPorCliente != null)
                    {
                        this._ContentLabelTotalPorCliente.Visibility = Visibility.Collapsed;
                        this._ContentLabelTotalPorCliente.Caption = "";
                        this.TicketActual.GetCabecera().DividirEntre = null;
                        this.TicketActual.GetCabecera().TotalDividir = null;
                        this.PreviewTicket();
                        // The grid is cleared before PreviewPagos here. Otherwise the same
                        // ticket's lines would be listed twice.
                        this.gvLineasPago.ClearItems();
                        this.PreviewPagos();
                    }
                }
            }
            get { return this.ticketActual; }
        }

        /// <summary>
        /// Ticket actual pero no limpia las filas marcadas como totales al subdividir.
        /// </summary>
        public gsTicket TicketActualFlat
        {
            set
            {
                // Swaps the ticket without any redraw, for callers that draw later themselves.
                if (this.ticketActual != value)
                {
                    if (this.ticketActual != null)
                    {
                        // TicketActual still returns the outgoing ticket at this point, so its
                        // split fields are cleared before it is replaced. The new ticket's own
                        // split values are kept as they are.
                        this.TicketActual.GetCabecera().DividirEntre = null;
                        this.TicketActual.GetCabecera().TotalDividir = null;
                    }
                    this.ticketActual = value;
                }
            }
            get { return this.ticketActual; }
        }

        #endregion

        #region Lógica del layout

        /// <summary>
        /// Previsualiza el ticket.
        /// </summary>
        public void PreviewTicket()
        {
            List<gsGridViewItem> li;

            // The print format number comes from configuration section CLNT, key FORMATO. When it
            // is missing or empty, format 1 is used.
            string formato = gsConfigData.GetConfig("CLNT", "FORMATO");

            if (formato == null || formato == "")
            {
                formato = "1";
            }

            // A non-numeric FORMATO value makes Convert.ToInt16 throw here, before anything is
            // drawn.
            int iformato = Convert.ToInt16(formato);

            // zTicket.PreviewTicket builds the grid items for the current ticket in the chosen
            // format; the false argument is passed through unchanged.
            li = cTicket.zTicket.PreviewTicket(this.TicketActual, iformato, false);
            if (li != null)
            {
                // A null result leaves the previous preview items in the grid.
                this.gvTicket.ReplaceItems(li);
            }

            if (this.TicketActual != null)
            {
                this._ContentTextTotalAPagar.Caption = this.TicketActual.GetCabecera().Importe.ToString("C");
            }

            // PreviewTicket is the single refresh point used after every change to the ticket or
            // its payments, so the change and customer display are always recomputed with it.
            PreviewCambio();
        }

        /// <summary>
        /// Previsualiza los pagos.
        /// </summary>
        public void PreviewPagos()
        {
            // Needs a non-null TicketActual; it reads the ticket's payment list directly.
            foreach (gsTicketPago tp in this.TicketActual.GetPagosTicket())
            {
                // Only lines with Estado "A" or "T" are listed. Lines marked "D" by EliminarLinea
                // and any other state are skipped, the same filter the totals use.
                if (tp.Estado == "A" || tp.Estado == "T")
                {
                    // se crea un nuevo item
                    gsGridViewItemLineaPago li = new gsGridViewItemLineaPago();
                    li.BeginInit();
                    li.Width = 340;
                    li.Deleting = true;
                    li.ItemTicketLineaPago = tp;
                    // The order comes from the payment's own Linea number, whereas payments added
                    // interactively use the grid's current item count.
                    li.ItemOrder = tp.Linea;
                    // Lines in state "T" get no delete handler, so pressing delete on them does
                    // nothing in this class.
                    if (tp.Estado != "T")
                    {
                        li.OnLineaCobroDelete += new gsGridViewItemLineaPago.LineaCobroDeleteHandler(this.LP_OnLineaCobroDelete);
                    }
                    li.EndInit();

                    // y lo añade
                    this.gvLineasPago.AddItem(li);
                }
            }
        }

        /// <summary>
        /// Actualiza la previsualización del cambio.
        /// </summary>
        public void PreviewCambio()
        {
            if (this.TicketActual != null)
            {
                // Amount paid is the sum of TotalRecibido over lines in state "A" or "T"; lines in
                // any other state do not count.
                decimal dtotalcobrado = 0;
                foreach (gsTicketPago tp in this.TicketActual.GetPagosTicket())
                {
                    if (tp.Estado == "A" || tp.Estado == "T")
                    {
                        dtotalcobrado = dtotalcobrado + tp.TotalRecibido;
                    }
                }

                this._ContentTextTotalCobrado.Caption = dtotalcobrado.ToString("C");

                // Example: Importe 30 and 20 paid gives 10 still owed, so the caption becomes
                // "Falta por Pagar:" in red. Exactly 30 or more paid shows "Total a Devolver:" in
                // green.
                if (this.TicketActual.GetCabecera().Importe - dtotalcobrado > 0)
                {
                    this._ContentLabelTotalADevolver.Caption = gsLanguaje.GetLanguajeString("Falta por Pagar:");
                    this._ContentTextTotalADevolver.LabelClass = "RedCenteredBoldBordered";
                }
                else
                {
                    this._ContentLabelTotalADevolver.Caption = gsLanguaje.GetLanguajeString("Total a Devolver:");
                    this._ContentTextTotalADevolver.LabelClass = "GreenCenteredBoldBordered";
                }

                // The figure shown comes from cTicket.CalcularCambio in both cases; this method
                // only picks the caption and colour.
                this._ContentTextTotalADevolver.Caption = cTicket.CalcularCambio(this.TicketActual).ToString("C");

                this.VFD_Preview();
            }
            else
            {
                // With no ticket only the customer display is cleared. The amount labels keep
                // their last values.
                this.VFD_Borrar();
            }
        }

        /// <summary>
        /// Resetea los valores para buscar un nuevo ticket.
        /// </summary>
        public void ResetValores()
        {
            //Volvemos a cargar los dispositivos.
            this.LoadDevices();

            //Inicializamos los dispositivos.
            this.InitializeDevices();

            // LoadDevices here replaces the device references and subscribes the new scanner and
            // reader objects. Closing the earlier ports is done by CloseDevices, which this method
            // does not call.
            this.gvLineasPago.ClearItems();
        }

        /// <summary>
        /// Previsualiza los totales en el visor VFD.
        /// </summary>
        public void VFD_Preview()
        {

            // Does nothing without a customer display. With one, it needs a non-null TicketActual.
            if (this.DeviceVFD != null)
            {
                this.VFD_Clear();

                String Primera = "";
                String Segunda = "";

                // Each line is right-aligned to the display width and cut to it. Example with 20
                // columns: "Total: 12.50" (12 chars) gets 8 leading spaces, and a text of 25 chars
                // keeps only its first 20.
                Primera = (gsLanguaje.GetLanguajeString("Total") + ": " + this.TicketActual.GetCabecera().Importe.ToString("0.00", CultureInfo.CurrentCulture)).PadLeft(this.DeviceVFD.GetCols());
                if (Primera.Length > this.DeviceVFD.GetCols())
                {
                    Primera = Primera.Substring(0, this.DeviceVFD.GetCols());
                }

                decimal dtotalcobrado = 0;
                foreach (gsTicketPago tp in this.TicketActual.GetPagosTicket())
                {
                    if (tp.Estado == "A" || tp.Estado == "T")
                    {
                        dtotalcobrado = dtotalcobrado + tp.TotalRecibido;
                    }
                }

                // Uses the same "A"/"T" sum as PreviewCambio. Once the ticket is fully paid the
                // second line reads "Cambio", otherwise "Pendiente"; both show the value returned
                // by CalcularCambio.
                if (this.TicketActual.GetCabecera().Importe - dtotalcobrado <= 0)
                {
                    Segunda = (gsLanguaje.GetLanguajeString("Cambio") + ": " + cTicket.CalcularCambio(this.TicketActual).ToString("0.00", CultureInfo.CurrentCulture)).PadLeft(this.DeviceVFD.GetCols());
                    if (Segunda.Length > this.DeviceVFD.GetCols())
                    {
                        Segunda = Segunda.Substring(0, this.DeviceVFD.GetCols());
                    }
                }
                else
                {
                    Segunda = (gsLanguaje.GetLanguajeString("Pendiente") + ": " + cTicket.CalcularCambio(this.TicketActual).ToString("0.00", CultureInfo.CurrentCulture)).PadLeft(this.DeviceVFD.GetCols());
                    if (Segunda.Length > this.DeviceVFD.GetCols())
                    {
                        Segunda = Segunda.Substring(0, this.DeviceVFD.GetCols());
                    }
                }

                // The display is cleared again right before writing, so only these two lines
                // remain; positions (1,1) and (1,2) are passed to the device as given.
                this.DeviceVFD.Command_SendClear();
                this.DeviceVFD.Command_Position(1, 1);
                this.DeviceVFD.SendText(Primera, this.DeviceVFD.GetCols());
                this.DeviceVFD.Command_Position(1, 2);
                this.DeviceVFD.SendText(Segunda, this.DeviceVFD.GetCols());
            }
        }

        /// <summary>
        /// Borra el cobro en el visor VFD.
        /// </summary>
        public void VFD_Borrar()
        {
            // Same effect as VFD_Clear; VFD_Clear repeats the null check.
            if (this.DeviceVFD != null)
            {
                this.VFD_Clear();
            }
        }

        /// <summary>
        /// Cambiar el cliente.
        /// </summary>
        /// <param name="sender">Control que realiz ó la llamada.</param>
        public void
        ClienteButtonClick(object sender)
        {
            // The popup gets this card's window and data subscriptors. The chosen customer comes
            // back only through the cIF_Sc_ClienteButtonClick callback, which is attached before
            // CreateLayout runs.
            cPopup_Clientes pP = new cPopup_Clientes(this.WindowParent);

            pP.CardCaption = gsLanguaje.GetLanguajeString("Seleccionar Cliente");
            pP.CardKind = CardKind.Custom;
            pP.CardParent = this.WindowParent;

            pP.DataSubscriptors = this.DataSubscriptors;

            pP.ClienteButtonClick += new cPopup_Clientes.ClienteButtonClickHandler(cIF_Sc_ClienteButtonClick);
            // The popup is closed and released right after CreateLayout returns; any work on the
            // selection has to happen in the callback.
            pP.CreateLayout("main");
            pP.Close();
            pP = null;
        }

        /// <summary>
        /// Evento que contesta al click en Clientes y cambia el cliente para el ticket actual.
        /// </summary>
        /// <param name="sender">View que manda el evento.</param>
        /// <param name="ButtonId">Boton que se ha pulsado 0: accepta ; 1: cancelar.</param>
        /// <param name="cliente">Cliente recibido en el paquete ClienteButtonClick.</param>
        /// <returns>Siempre true.</returns>
        private bool cIF_Sc_ClienteButtonClick(object sender, int ButtonId, string cliente)
        {
            //Comprueba la conexion al servidor.
            cTicket.ReloadDatabaseConnectionsMini();

            // Id 0 assigns the chosen customer and id 1 removes the current one; other ids do
            // nothing. The method always returns true. It is called right after
            // ReloadDatabaseConnectionsMini.
            switch (ButtonId)
            {
                case 0:
                    // submit button
                    if (this.TicketActual != null)
                    {
                        // cTicket.Cambiar_Cliente applies the customer to the ticket, and
                        // PreviewTicket redraws totals in case they changed.
                        cTicket.Cambiar_Cliente(this.TicketActual, cliente);
                        this.PreviewTicket();
                    }
                    break;

                case 1:
                    // clear
                    if (this.TicketActual != null && this.TicketActual.GetCabecera().Cliente != "" && this.TicketActual.GetCabecera().Cliente != null)
                    {
                        // Removal is blocked when any payment line uses a payment form whose Tipo
                        // is "A" and whose own Estado column (in the payment-form table, not on
                        // the line) is "A" or "T". Those forms are the ones
                        // gvFPago_OnButtonsGridItemClick refuses without a customer.
                        bool findpago = false;
                        foreach (gsTicketPago tp in this.TicketActual.GetPagosTicket())
                        {
                            // Rows.Find looks the payment form up by primary key using the line's
                            // MedioPago code.
                            DataRow rowpago = cTicket.gds_FormasDePago.DatabaseTable.BindingSource.TheDataTable.Rows.Find(tp.MedioPago);
                            if (rowpago.Field<string>("Tipo") == "A")
                            {
                                if (rowpago.Field<string>("Estado") == "A" || rowpago.Field<string>("Estado") == "T")
                                {
                                    findpago = true;
                                }
                            }
                        }

                        if (findpago)
                        {
                            ((Window)this.WindowParent).IsEnabled = false;

                            // The window is disabled while the modal message runs and then
                            // re-enabled, and focus goes back to the keypad. The same pattern is
                            // used for every message in this class.
                            gsAbstractMessage message = new gsAbstractMessage(this.WindowParent);
                            message.Kind = MensajeKind.Custom;
                            message.Message = gsLanguaje.GetLanguajeString("No puede eliminar el cliente del ticket si tiene formas de pago aplazadas.");
                            message.StackTrace = "";
                            message.Run(this.WindowParent);

                            ((Window)this.WindowParent).IsEnabled = true;
                            this._ContentKeyboardTicket.GainFocus();

                            return true;
                        }

                        ((Window)((cPopup_Clientes)sender).WindowParent).IsEnabled = false;

                        // The confirmation is owned by the popup's window, so sender must be the
                        // cPopup_Clientes. Only id 0 may be reached with another sender, as
                        // DeviceWAN_AsyncDataReceived does.
                        gsAbstractMessage message2 = new gsAbstractMessage(((cPopup_Clientes)sender).WindowParent);
                        message2.Kind = MensajeKind.Custom;
                        message2.Message = gsLanguaje.GetLanguajeString("¿Desea eliminar la asignación de cliente al ticket?. Esta operación no elimina el descuento del ticket.");
                        message2.StackTrace = "";
                        if (message2.Run(((cPopup_Clientes)sender).WindowParent) == true)
                        {
                            // Both the customer code and name are emptied; the confirmation text
                            // states the ticket discount stays.
                            this.TicketActual.GetCabecera().Freeze();
                            this.TicketActual.GetCabecera().Cliente = "";
                            this.TicketActual.GetCabecera().Cliente_Nombre = "";
                            this.TicketActual.GetCabecera().UnFreeze();
                            this.PreviewTicket();
                        }

                        ((Window)((cPopup_Clientes)sender).WindowParent).IsEnabled = true;
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// Método para gestionar un descuento a un pie de ticket.
        /// </summary>
        /// <param name="sender">Origen del evento.</param>
        public void
        DescuentoButtonClick(object sender)
        {
            cPopup_Descuentos pP = new cPopup_Descuentos(this.WindowParent);

            pP.CardCaption = gsLanguaje.GetLanguajeString("Seleccionar Descuento");
            pP.CardKind = CardKind.Custom;
            pP.CardParent = this.WindowParent;

            pP.DataSubscriptors = this.DataSubscriptors;

            // As with customers, the selected discount arrives only through the callback attached
            // before CreateLayout.
            pP.DescuentoButtonClick += new cPopup_Descuentos.DescuentoButtonClickHandler(cIF_Sc_DescuentoButtonClick);
            pP.CreateLayout("main");
            pP.Close();
            pP = null;
        }

        /// <summary>
        /// Actualiza el descuento a un pie de ticket.
        /// </summary>
        /// <param name="sender">Origen del evento.</param>
        /// <param name="ButtonId">Identificador del teclado.</param>
        /// <param name="descuento">Descuento a aplicar.</param>
        /// <returns>Siempre true.</returns>
        private bool cIF_Sc_DescuentoButtonClick(object sender, int ButtonId, string descuento)
        {
            //Comprueba la conexion al servidor.
            cTicket.ReloadDatabaseConnectionsMini();

            switch (ButtonId)
            {
                case 0:
                    // submit button
                    if (this.TicketActual != null)
                    {
                        // Id 0 applies the chosen footer discount through
                        // cTicket.Cambiar_Descuento_Pie and redraws.
                        cTicket.Cambiar_Descuento_Pie(this.TicketActual, descuento);
                        this.PreviewTicket();
                    }
                    break;

                case 1:
                    // clear
                    if (this.TicketActual != null && this.TicketActual.GetDtosTicket().Count > 0)
                    {
                        ((Window)((cPopup_Descuentos)sender).WindowParent).IsEnabled = false;

                        gsAbstractMessage message2 = new gsAbstractMessage(((cPopup_Descuentos)sender).WindowParent);
                        message2.Kind = MensajeKind.Custom;
                        message2.Message = gsLanguaje.GetLanguajeString("¿Desea eliminar la asignación del descuento al ticket?.");
                        message2.StackTrace = "";

                        if (message2.Run(((cPopup_Descuentos)sender).WindowParent) == true)
                        {
                            cTicket.Eliminar_Descuento_Pie(this.TicketActual);
                            this.PreviewTicket();
                        }

                        ((Window)((cPopup_Descuentos)sender).WindowParent).IsEnabled = true;
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// Rellena las formas de pago.
        /// </summary>
        public void FillFormasDePago()
        {
            // Clears first, so calling this again rebuilds the buttons instead of adding
            // duplicates. Freeze/UnFreeze bracket the inserts.
            this.gvFPago.ClearItems();
            this.gvFPago.Freeze();

            // One button per row of the shared payment-forms table, in table order.
            foreach (DataRow row in cTicket.gds_FormasDePago.DatabaseTable.BindingSource.TheDataTable.Rows)
            {
                this.InsertFormaDePago(row);
            }

            this.gvFPago.UnFreeze();
        }

        /// <summary>
        /// Añade una forma de pago a la lista.
        /// </summary>
        /// <param name="row">Datos de la forma de pago en el DataRow.</param>
        protected void InsertFormaDePago(DataRow row)
        {
            // Each button takes the grid's item size so it fills one 90×80 cell.
            gsGridViewItemButtonV2 li = new gsGridViewItemButtonV2();
            li.BeginInit();
            li.Width = this.gvFPago.GridItemsWidth;
            li.Height = this.gvFPago.GridItemsHeight;
            li.ItemActive = true;

            // A null row still adds an empty, active button with no code.
            if (row != null)
            {
                li.ItemCodigo = row.Field<string>("Codigo");
                // The order is the number of buttons already in the grid, so the first row gets 0,
                // the next 1, and so on.
                li.ItemOrder = this.gvFPago.Items.Count;
                li.ItemSelected = true;
                li.ItemText = row.Field<string>("Nombre");
                // The DataRow is kept on the button; DeviceSCN_AsyncDataReceived reads its "Tipo"
                // to find the voucher button.
                li.Row = row;

                if (row.Field<byte[]>("Imagen") != null)
                {
                    // se convierte a una imagen manejable
                    MemoryStream ms = new MemoryStream(row.Field<byte[]>("Imagen"));
                    BitmapImage bi = new BitmapImage();
                    bi.BeginInit();
                    // The bitmap reads from a second stream over a copy of the bytes, so disposing
                    // ms afterwards leaves the bitmap's source open.
                    bi.StreamSource = new MemoryStream(ms.ToArray());
                    bi.EndInit();

                    // la añade al grid
                    li.ItemImage = bi;

                    ms.Dispose();
                }
            }

            li.EndInit();

            this.gvFPago.AddItem(li);
        }

        /// <summary>
        /// Método para gestionar el evento Click en el grid de formas de pago.
        /// </summary>
        /// <param name="sender">Origen del evento.</param>
        /// <param name="ButtonCodigo">Código del botón pulsado.</param>
        private void gvFPago_OnButtonsGridItemClick(object sender, string ButtonCodigo)
        {
            // Looks up the clicked form by its code; its "Tipo" chooses the flow below.
            DataRow row = cTicket.gds_FormasDePago.DatabaseTable.BindingSource.TheDataTable.Rows.Find(ButtonCodigo);
            // Tipo "A" is refused unless the ticket has a customer assigned. The keypad text is
            // left as typed in that case.
            if (row.Field<string>("Tipo") == "A")
            {
                if (this.TicketActual.GetCabecera().Cliente == null || this.TicketActual.GetCabecera().Cliente == "")
                {
                    ((Window)this.WindowParent).IsEnabled = false;

                    gsAbstractMessage message = new gsAbstractMessage(this.WindowParent);
                    message.Kind = MensajeKind.Custom;
                    message.Message = gsLanguaje.GetLanguajeString("No puede aplicar una forma de pago aplazada si no tiene un cliente asignado al ticket.");
                    message.StackTrace = "";
                    message.Run(this.WindowParent);

                    ((Window)this.WindowParent).IsEnabled = true;
                    this._ContentKeyboardTicket.GainFocus();
                    return;
                }
            }

            // The keypad is read and cleared before parsing, so a rejected or failed entry also
            // empties it.
            string teclado = this._ContentKeyboardTicket.GetText();
            this._ContentKeyboardTicket.ClearText();

            decimal dimporte = 0;

            if (teclado != null && teclado != "")
            {
                try
                {
                    dimporte = Convert.ToDecimal(teclado);
                }
                catch
                {
                    // A non-numeric entry ends the click with no payment added.
                    return;
                }
            }

            // Tipo "V" runs the voucher flow. It either redeems a voucher code typed on the keypad
            // or, when the ticket is overpaid, issues a voucher for the excess; every path returns
            // before the generic code below.
            if (row.Field<string>("Tipo") == "V")
            {
                // Same paid sum as PreviewCambio: TotalRecibido of lines in state "A" or "T".
                decimal dtotalcobrado = 0;
                foreach (gsTicketPago tp in this.TicketActual.GetPagosTicket())
                {
                    if (tp.Estado == "A" || tp.Estado == "T")
                    {
                        dtotalcobrado = dtotalcobrado + tp.TotalRecibido;
                    }
                }

                // A ticket paid exactly (pending 0) can neither issue nor redeem a voucher.
                if (this.TicketActual.GetCabecera().Importe - dtotalcobrado == 0)
                {
                    ((Window)this.WindowParent).IsEnabled = false;

                    gsAbstractMessage message = new gsAbstractMessage(this.WindowParent);
                    message.Kind = MensajeKind.Custom;
                    message.Message = gsLanguaje.GetLanguajeString("No se puede utilizar la formade pago VALE el tickets de cobro exacto.");
                    message.StackTrace = "";
                    message.Run(this.WindowParent);

                    ((Window)this.WindowParent).IsEnabled = true;
                    this._ContentKeyboardTicket.GainFocus();
                    return;
                }
                // Overpaid ticket: after confirmation the excess becomes a new line in state "G"
                // and the ticket is finalized with that line passed on for voucher printing.
                if (this.TicketActual.GetCabecera().Importe - dtotalcobrado < 0)
                {
                    // se confirma la obtención del cambio
                    ((Window)this.WindowParent).IsEnabled = false;

                    if ((bool)(new gsAbstractMessage(this.WindowParent)
                    {
                        Kind = MensajeKind.Custom,
                        Message = gsLanguaje.GetLanguajeString("¿Desea finalizar el ticket, imprimirlo y generar un vale de") + " " + (dtotalcobrado - this.TicketActual.GetCabecera().Importe).ToString("C") + "?",
                        StackTrace = ""
                    }.Run(this.WindowParent)))
                    {
                        ((Window)this.WindowParent).IsEnabled = true;
                        this._ContentKeyboardTicket.GainFocus();

                        // se a ñ ade el tipo de pago
                        gsTicketPago tp = this.TicketActual.AddPagoTicket();

                        DataRow rowpago = cTicket.gds_FormasDePago.DatabaseTable.BindingSource.TheDataTable.Rows.Find(ButtonCodigo);
                        if (rowpago != null)
                        {
                            tp.MedioPago_Nombre = rowpago.Field<string>("Nombre");
                            tp.MedioPago_Imagen = rowpago.Field<byte[]>("Imagen");
                        }

                        tp.MedioPago = ButtonCodigo;
                        // Example: Importe 20 and 50 paid gives a "G" line of 30 in both
                        // TotalRecibido and Importe. State "G" is not summed with "A"/"T", so the
                        // line does not change the paid total.
                        tp.TotalRecibido = dtotalcobrado - this.TicketActual.GetCabecera().Importe;
                        tp.Estado = "G";
                        // On a re-charge (IsRecobro) new lines take the header's FechaCobro
                        // instead of the current time. FechaCobro must then have a value, or
                        // .Value throws InvalidOperationException.
                        if (this.IsRecobro == false)
                        {
                            tp.FechaCreacion = DateTime.Now;
                        }
                        else
                        {
                            tp.FechaCreacion = this.TicketActual.GetCabecera().FechaCobro.Value;
                        }

                        tp.UsuarioCreacion = this.Codigo_Usuario;
                        tp.Importe = dtotalcobrado - this.TicketActual.GetCabecera().Importe;

                        // se obtiene el lugar donde se ha hecho el cobro
                        string cajacobro = gsConfigData.GetConfig("CAJA", "CAJA");
                        if (cajacobro == null || cajacobro == "")
                        {
                            // Caja code from configuration section CAJA, key CAJA; empty or
                            // missing gives "01". The same default is used in every place a
                            // payment is created here.
                            cajacobro = "01";
                        }
                        tp.CajaCobro = cajacobro;

                        // se obtiene la divisa general que viene fijada
                        string divisa = gsConfigData.GetConfig("CLNT", "DIVISA");
                        // Currency code from CLNT/DIVISA, stored as read even when empty.
                        // ImporteDivisa is always 0 on lines created in this class.
                        tp.Divisa = divisa;
                        tp.ImporteDivisa = 0;

                        // se crea un nuevo item
                        gsGridViewItemLineaPago li = new gsGridViewItemLineaPago();
                        li.BeginInit();
                        li.Width = 340;
                        li.Deleting = true;
                        li.ItemTicketLineaPago = tp;
                        // New lines take the current item count as order, so they sort after the
                        // lines already listed.
                        li.ItemOrder = this.gvLineasPago.Items.Count;
                        li.OnLineaCobroDelete += new gsGridViewItemLineaPago.LineaCobroDeleteHandler(this.LP_OnLineaCobroDelete);
                        li.EndInit();

                        // y lo añade
                        this.gvLineasPago.AddItem(li);

                        // se le dice que sea el item seleccionado
                        this.gvLineasPago.GotoItem(li);

                        this.PreviewTicket();

                        // Finalizar prints the voucher because the "G" line is passed to it.
                        this.Finalizar(tp);

                        // The finish event is raised after Finalizar whatever Finalizar returns.
                        this.FinalizarAction();
                    }
                    else
                    {
                        ((Window)this.WindowParent).IsEnabled = true;
                        this._ContentKeyboardTicket.GainFocus();
                    }
                    return;
                }

                // For redemption the voucher code must already be on the keypad; an empty entry
                // parses as 0 and only shows this message.
                if (dimporte == 0)
                {
                    // se informa de que el código del vale deberá ser introducido por anticipado
                    ((Window)this.WindowParent).IsEnabled = false;

                    gsAbstractMessage message = new gsAbstractMessage(this.WindowParent);
                    message.Kind = MensajeKind.Custom;
                    message.Message = gsLanguaje.GetLanguajeString("Introduza antes el código del vale a utilizar.");
                    message.StackTrace = "";
                    message.Run(this.WindowParent);

                    ((Window)this.WindowParent).IsEnabled = true;
                    this._ContentKeyboardTicket.GainFocus();
                    return;
                }

                // The code is read as a 9-digit number: the first 2 digits are the fiscal caja and
                // the last 7 the fiscal number. Example: 10000345 becomes "010000345", so caja
                // "01" and number "0000345".
                string cadena = dimporte.ToString("000000000");

                string caja = cadena.Substring(0, 2);
                string numero = cadena.Substring(2, 7);

                // Looks the issuing ticket up by fiscal caja and number; a null result falls
                // through to the "Vale no localizado" message.
                gsTicket tk = cTicket.zTicket.GetTicketByFiscal(caja, Convert.ToDecimal(numero));

                gsTicketPago pagovale = null;
                if (tk != null)
                {
                    // The last line in state "G" on the issuing ticket is the voucher. Finalizar
                    // turns it into "U" once redeemed, so a voucher already used has no "G" line
                    // and is reported as not found.
                    foreach (gsTicketPago tp in tk.GetPagosTicket())
                    {
                        if (tp.Estado == "G")
                        {
                            pagovale = tp;
                        }
                    }

                    if (pagovale != null)
                    {
                        // Rebuilds the same 9-character code from the issuing ticket, e.g.
                        // CajaFiscal "01" and Numfiscal 345 give "010000345". Finalizar later
                        // splits tp.Vale with the same 2+7 layout.
                        string valepattern = tk.GetCabecera().CajaFiscal + tk.GetCabecera().Numfiscal.ToString("0000000");

                        foreach (gsTicketPago tp in this.TicketActual.GetPagosTicket())
                        {
                            // A voucher may appear only once among this ticket's lines that are
                            // not marked "D"; deleting a redemption line frees the code for reuse.
                            if (tp.Vale == valepattern && tp.Estado != "D")
                            {
                                ((Window)this.WindowParent).IsEnabled = false;

                                gsAbstractMessage message = new gsAbstractMessage(this.WindowParent);
                                message.Kind = MensajeKind.Custom;
                                message.Message = gsLanguaje.GetLanguajeString("Vale ya utilizado.");
                                message.StackTrace = "";
                                message.Run(this.WindowParent);

                                ((Window)this.WindowParent).IsEnabled = true;
                                this._ContentKeyboardTicket.GainFocus();
                                return;
                            }
                        }

                        // se a ñ ade el tipo de pago
                        gsTicketPago tp2 = this.TicketActual.AddPagoTicket();

                        DataRow rowpago = cTicket.gds_FormasDePago.DatabaseTable.BindingSource.TheDataTable.Rows.Find(ButtonCodigo);
                        if (rowpago != null)
                        {
                            tp2.MedioPago_Nombre = rowpago.Field<string>("Nombre");
                            tp2.MedioPago_Imagen = rowpago.Field<byte[]>("Imagen");
                        }

                        // The redemption line records the voucher code so Finalizar can find and
                        // mark the issuing ticket.
                        tp2.Vale = tk.GetCabecera().CajaFiscal + tk.GetCabecera().Numfiscal.ToString("0000000");
                        tp2.MedioPago = ButtonCodigo;
                        // The amount credited is the voucher's recorded value; whatever was typed
                        // on the keypad is only the code.
                        tp2.TotalRecibido = pagovale.TotalRecibido;
                        tp2.Estado = "A";
                        if (this.IsRecobro == false)
                        {
                            tp2.FechaCreacion = DateTime.Now;
                        }
                        else
                        {
                            tp2.FechaCreacion = this.TicketActual.GetCabecera().FechaCobro.Value;
                        }
                        tp2.UsuarioCreacion = this.Codigo_Usuario;
                        tp2.Importe = pagovale.Importe;

                        // se obtiene el lugar donde se ha hecho el cobro
                        string cajacobro = gsConfigData.GetConfig("CAJA", "CAJA");
                        if (cajacobro == null || cajacobro == "")
                        {
                            cajacobro = "01";
                        }
                        tp2.CajaCobro = cajacobro;

                        // se obtiene la divisa general que viene fijada
                        string divisa = gsConfigData.GetConfig("CLNT", "DIVISA");
                        tp2.Divisa = divisa;
                        tp2.ImporteDivisa = 0;

                        // se crea un nuevo item
                        gsGridViewItemLineaPago li = new gsGridViewItemLineaPago();
                        li.BeginInit();
                        li.Width = 340;
                        li.Deleting = true;
                        li.ItemTicketLineaPago = tp2;
                        li.ItemOrder = this.gvLineasPago.Items.Count;
                        li.OnLineaCobroDelete += new gsGridViewItemLineaPago.LineaCobroDeleteHandler(this.LP_OnLineaCobroDelete);
                        li.EndInit();

                        // y lo añade
                        this.gvLineasPago.AddItem(li);

                        // se le dice que sea el item seleccionado
                        this.gvLineasPago.GotoItem(li);

                        // Redemption only adds the line and redraws; the ticket is not finalized
                        // here.
                        this.PreviewTicket();
                        return;
                    }
                }

                ((Window)this.WindowParent).IsEnabled = false;

                gsAbstractMessage message2 = new gsAbstractMessage(this.WindowParent);
                message2.Kind = MensajeKind.Custom;
                message2.Message = gsLanguaje.GetLanguajeString("Vale no localizado.");
                message2.StackTrace = "";
                message2.Run(this.WindowParent);

                ((Window)this.WindowParent).IsEnabled = true;
                this._ContentKeyboardTicket.GainFocus();
                return;
            }

            // Tipo "R" multiplies the typed quantity by the form's "Valor" column; an empty keypad
            // counts as 1. Example: Valor 0.50 with "3" typed gives 1.50; with nothing typed,
            // 0.50.
            if (row.Field<string>("Tipo") == "R")
            {
                if (dimporte == 0)
                {
                    dimporte = 1;
                }

                dimporte = dimporte * row.Field<decimal>("Valor");
            }
            else
            {
                // For every other type an empty keypad means "pay what is still owed". Example:
                // Importe 45 and 20 paid gives a line of 25. A typed amount is used unchanged, so
                // typing 50 on that ticket records 50 and the excess shows as change.
                if (dimporte == 0)
                {
                    decimal dtotalcobrado = 0;
                    foreach (gsTicketPago tp in this.TicketActual.GetPagosTicket())
                    {
                        if (tp.Estado == "A" || tp.Estado == "T")
                        {
                            dtotalcobrado = dtotalcobrado + tp.TotalRecibido;
                        }
                    }
                    // On a ticket already paid exactly the remainder is 0, and no line is added
                    // below.
                    dimporte = this.TicketActual.GetCabecera().Importe - dtotalcobrado;
                }
            }

            // se borra el teclado antes de volver a capturar el foco
            this._ContentKeyboardTicket.ClearText();

            // Only a non-zero amount creates a line; zero leaves the ticket and the grid
            // unchanged.
            if (dimporte != 0)
            {
                // se a ñ ade el tipo de pago
                gsTicketPago tp = this.TicketActual.AddPagoTicket();

                DataRow rowpago = cTicket.gds_FormasDePago.DatabaseTable.BindingSource.TheDataTable.Rows.Find(ButtonCodigo);
                if (rowpago != null)
                {
                    tp.MedioPago_Nombre = rowpago.Field<string>("Nombre");
                    tp.MedioPago_Imagen = rowpago.Field<byte[]>("Imagen");
                }

                tp.MedioPago = ButtonCodigo;
                // The typed or derived amount goes into both TotalRecibido and Importe, as on the
                // other lines created here.
                tp.TotalRecibido = dimporte;
                tp.Estado = "A";
                if (this.IsRecobro == false)
                {
                    tp.FechaCreacion = DateTime.Now;
                }
                else
                {
                    tp.FechaCreacion = this.TicketActual.GetCabecera().FechaCobro.Value;
                }
                tp.UsuarioCreacion = this.Codigo_Usuario;
                tp.Importe = dimporte;

                // se obtiene el lugar donde se ha hecho el cobro
                string cajacobro = gsConfigData.GetConfig("CAJA", "CAJA");
                if (cajacobro == null || cajacobro == "")
                {
                    cajacobro = "01";
                }
                tp.CajaCobro = cajacobro;

                // se obtiene la divisa general que viene fijada
                string divisa = gsConfigData.GetConfig("CLNT", "DIVISA");
                tp.Divisa = divisa;
                tp.ImporteDivisa = 0;

                // se crea un nuevo item
                gsGridViewItemLineaPago li = new gsGridViewItemLineaPago();
                li.BeginInit();
                li.Width = 340;
                li.Deleting = true;
                li.ItemTicketLineaPago = tp;
                li.ItemOrder = this.gvLineasPago.Items.Count;
                li.OnLineaCobroDelete += new gsGridViewItemLineaPago.LineaCobroDeleteHandler(this.LP_OnLineaCobroDelete);
                li.EndInit();

                // y lo añade
                this.gvLineasPago.AddItem(li);

                // se le dice que sea el item seleccionado
                this.gvLineasPago.GotoItem(li);

                // Redraws the preview, totals, change and customer display with the new line
                // included.
                this.PreviewTicket();
            }
        }

        /// <summary>
        /// Evento que ese usa para borrar una línea.
        /// </summary>
        /// <param name="sender">Origen del evento</param>
        private void LP_OnLineaCobroDelete(gsGridViewItemLineaPago sender)
        {
            // The first argument is unused by EliminarLinea.
            this.EliminarLinea("", sender);
        }

        /// <summary>
        /// Eliminar una línea de pago.
        /// </summary>
        /// <param name="codigo">Cadena de actividad.</param>
        /// <param name="elemento">Evento de origen.</param>
        protected void EliminarLinea(string codigo, gsGridViewItemLineaPago elemento)
        {
            // The line stays in the ticket's payment list marked "D". Every sum and listing here
            // only counts "A"/"T", and the voucher reuse check skips "D", so the line is ignored
            // from then on.
            elemento.ItemTicketLineaPago.Estado = "D";
            this.gvLineasPago.RemoveItem(elemento);

            this.PreviewTicket();
        }

        /// <summary>
        /// Método para gestionar el evento Click en el grid de línea de pago.
        /// </summary>
        /// <param name="sender">Origen del evento.</param>
        /// <param name="ButtonCodigo">Código del botón pulsado.</param>
        private void gvLineasPago_OnButtonsGridItemClick(object sender, string ButtonCodigo)
        {
            // Overwrites the amount of the clicked line with the keypad value. The keypad is only
            // cleared when a non-zero amount is applied.
            string teclado = this._ContentKeyboardTicket.GetText();
            decimal dimporte = 0;

            if (teclado != null && teclado != "")
            {
                try
                {
                    dimporte = Convert.ToDecimal(teclado);
                }
                catch
                {
                    // A non-numeric entry leaves both the line and the keypad untouched.
                    return;
                }
            }

            // An empty or zero keypad does nothing, so clicking a line without typing only selects
            // it.
            if (dimporte != 0)
            {
                // sender is cast to gsGridViewItemLineaPago, and its payment form is looked up to
                // apply the same Tipo "R" multiplication as on entry.
                DataRow rowpago = cTicket.gds_FormasDePago.DatabaseTable.BindingSource.TheDataTable.Rows.Find(((gsGridViewItemLineaPago)sender).ItemTicketLineaPago.MedioPago);
                if (rowpago.Field<string>("Tipo") == "R")
                {
                    if (dimporte == 0)
                    {
                        dimporte = 1;
                    }
                    // Example: a Tipo "R" line with Valor 0.50 clicked after typing 4 becomes
                    // 2.00.
                    dimporte = dimporte * rowpago.Field<decimal>("Valor");
                }

                ((gsGridViewItemLineaPago)sender).ItemTicketLineaPago.TotalRecibido = dimporte;
                ((gsGridViewItemLineaPago)sender).ItemTicketLineaPago.Importe = dimporte;

                this._ContentKeyboardTicket.ClearText();

                // Both TotalRecibido and Importe are replaced, not added to, before the redraw.
                this.PreviewTicket();
            }
        }

        #endregion

        #region Lógica de Dispositivos

        /// <summary>
        /// Dispositivo cajón.
        /// </summary>
        private gsDeviceDRA DeviceDRA;

        /// <summary>
        /// Dispositivo visor VFD.
        /// </summary>
        private gsDeviceVFD DeviceVFD;

        /// <summary>
        /// Dispositivo impresora.
        /// </summary>
        private gsDevicePRT DevicePRT;

        /// <summary>
        /// Dispositivo escáner.
        /// </summary>
        private gsDeviceSCN DeviceSCN;

        /// <summary>
        /// Dispositivo lector de tarjetas.
        /// </summary>
        private gsDeviceWAN DeviceWAN;

        /// <summary>
        /// Delegado para procesar en el hilo de la interfaz los datos recibidos de un dispositivo.
        /// </summary>
        /// <param name="cadena">Datos recibidos.</param>
        private delegate void AsyncDataReceivedDefinition(string cadena);

        /// <summary>
        /// Carga los dispositivos perifericos pasados como parametros en configuracion.
        /// </summary>
        public void LoadDevices()
        {
            // Each device comes from its dDevices factory and may be null; every member that uses
            // a device checks for null first.
            this.DeviceDRA = dDevices.LoadDeviceDRA();
            this.DeviceVFD = dDevices.LoadDeviceVFD();
            this.DeviceSCN = dDevices.LoadDeviceSCN();
            // Only the scanner and the card reader report data; their handlers are attached here
            // and detached in CloseDevices.
            if (this.DeviceSCN != null)
            {
                this.DeviceSCN.OnAsyncDataReceived += new gsBaseDevice.AsyncDataReceivedHandler(this.DeviceSCN_OnAsyncDataReceived);
            }
            this.DevicePRT = dDevices.LoadDevicePRT();
            this.DeviceWAN = dDevices.LoadDeviceWAN();
            if (this.DeviceWAN != null)
            {
                this.DeviceWAN.OnAsyncDataReceived += new gsBaseDevice.AsyncDataReceivedHandler(this.DeviceWAN_OnAsyncDataReceived);
            }
        }

        /// <summary>
        /// Inicializa los dispositivos perifericos que lo necesiten.
        /// Lo que hace es abrir y ponerse a la espera de la recepción datos si proceden.
        /// Para abrirlos y cerrarlos en el momento deseado hay que llamar a los métodos InitAsync y CloseAsync.
        /// </summary>
        public void InitializeDevices()
        {
            // Starts asynchronous reception on the scanner and the card reader; the drawer,
            // display and printer need no start-up.
            if (this.DeviceSCN != null)
            {
                this.DeviceSCN.InitAsync();
            }
            if (this.DeviceWAN != null)
            {
                this.DeviceWAN.InitAsync();
            }
        }

        /// <summary>
        ///  Cierra los dispositivos perifericos que lo necesiten.
        /// </summary>
        public void CloseDevices()
        {
            // Closes and disposes every loaded port. For the scanner and reader, reception is
            // stopped and the handler detached before the port closes.
            if (this.DeviceDRA != null)
            {
                this.DeviceDRA.ClosePort();
                this.DeviceDRA.DisposePort();
            }
            if (this.DeviceVFD != null)
            {
                this.DeviceVFD.ClosePort();
                this.DeviceVFD.DisposePort();
            }
            if (this.DeviceSCN != null)
            {
                this.DeviceSCN.CloseAsync();
                // Removing with a new delegate works because delegates with the same target and
                // method compare equal.
                this.DeviceSCN.OnAsyncDataReceived -= new gsBaseDevice.AsyncDataReceivedHandler(this.DeviceSCN_OnAsyncDataReceived);
                this.DeviceSCN.ClosePort();
                this.DeviceSCN.DisposePort();
            }
            if (this.DevicePRT != null)
            {
                this.DevicePRT.ClosePort();
                this.DevicePRT.DisposePort();
            }
            if (this.DeviceWAN != null)
            {
                this.DeviceWAN.CloseAsync();
                this.DeviceWAN.OnAsyncDataReceived -= new gsBaseDevice.AsyncDataReceivedHandler(this.DeviceWAN_OnAsyncDataReceived);
                this.DeviceWAN.ClosePort();
                this.DeviceWAN.DisposePort();
            }
        }

        /// <summary>
        /// Forza a los objetos que operan con puertos a reabrirse en la siguiente llamada
        /// </summary>
        public void UnloadDevices()
        {
            // Drops the references without closing any port, so the next LoadDevices builds fresh
            // device objects.
            this.DeviceDRA = null;
            this.DeviceVFD = null;
            this.DevicePRT = null;
            this.DeviceWAN = null;
            this.DeviceSCN = null;
        }

        /// <summary>
        ///  Envía el comando clear al dispositivo vfd.
        /// </summary>
        public void VFD_Clear()
        {
            if (this.DeviceVFD != null)
            {
                this.DeviceVFD.Command_SendClear();
            }
        }

        /// <summary>
        /// Envía a visualizar en VFD.
        /// </summary>
        /// <param name="unidades">Unidades de la línea a mostrar.</param>
        /// <param name="articulo">Texto del artículo a mostrar.</param>
        /// <param name="precio">Precio del artículo a mostrar.</param>
        /// <param name="total">Total de la línea a mostrar.</param>
        public void VFD_Display(decimal unidades, string articulo, decimal precio, decimal total)
        {
            if (this.DeviceVFD != null)
            {
                // The line layout here is fixed at 20 columns, unlike VFD_Preview, which uses the
                // device's column count.
                this.VFD_Clear();

                String Primera = "";
                String Segunda = "";

                // First line is quantity × unit price, cut to 20 characters.
                Primera = unidades.ToString("0.##0", CultureInfo.CurrentCulture) + " x " + precio.ToString("0.00", CultureInfo.CurrentCulture);
                if (Primera.Length > 20)
                {
                    Primera = Primera.Substring(0, 20);
                }

                // Second line is the article name padded or cut to 12 characters plus the total
                // right-aligned in 8. Example: "Agua" and 1.5 give "Agua        " + "    1.50" (12
                // + 8 characters).
                Segunda = articulo.PadRight(12, ' ').Substring(0, 12) + total.ToString("0.#0", CultureInfo.CurrentCulture).PadLeft(8, ' ');

                this.DeviceVFD.Command_Position(0, 0);
                this.DeviceVFD.SendText(Primera, 20);
                this.DeviceVFD.Command_Position(0, 1);
                this.DeviceVFD.SendText(Segunda, 20);
            }
        }

        /// <summary>
        /// Envía a visualizar en VFD.
        /// </summary>
        /// <param name="unidades">Unidades de la línea a mostrar.</param>
        /// <param name="articulo">Texto del artículo a mostrar.</param>
        /// <param name="precio">Precio del artículo a mostrar.</param>
        public void VFD_Display(decimal unidades, string articulo, decimal precio)
        {
            // The line total is quantity × price, e.g. 3 × 1.20 = 3.60.
            this.VFD_Display(unidades, articulo, precio, unidades * precio);
        }

        /// <summary>
        ///  Interface para dispositivo Cajón.
        /// </summary>
        public void DRA_OpenDrawer()
        {
            // Does nothing without a drawer device. AbrirCajon adds the permission check and
            // Finalizar calls this directly.
            if (this.DeviceDRA != null)
            {
                this.DeviceDRA.Command_OpenDrawer();
            }
        }

        /// <summary>
        /// /Controlador del evento WAN.
        /// </summary>
        /// <param name="cadena">Datos del deviceWAN.</param>
        private void DeviceWAN_OnAsyncDataReceived(string cadena)
        {
            // Usamos BeginInvoke
            Dispatcher.BeginInvoke(new cCobro.AsyncDataReceivedDefinition(this.DeviceWAN_AsyncDataReceived),
                DispatcherPriority.Background, cadena);
        }

        /// <summary>
        /// Gestiona la recepción de datos WAN.
        /// </summary>
        /// <param name="cadena">Datos del device.</param>
        private void DeviceWAN_AsyncDataReceived(string cadena)
        {
            // Any card kind other than 0 from gsEnum.GetCardCodeKind is rejected with a message;
            // only kind 0 goes on to the customer lookup.
            if (pellaVo.gsEnum.GetCardCodeKind(cadena) != 0)
            {
                ((Window)this.WindowParent).IsEnabled = false;

                gsAbstractMessage message = new gsAbstractMessage(this.WindowParent);
                message.Kind = MensajeKind.Custom;
                message.Message = gsLanguaje.GetLanguajeString("Solo puede utilizar tarjetas de cliente en la pantalla de cobro.");
                message.StackTrace = "";
                message.Run(this.WindowParent);

                ((Window)this.WindowParent).IsEnabled = true;
                this._ContentKeyboardTicket.GainFocus();
                return;
            }

            //Busca el cliente por su tarjeta asociada.
            String cliente = cTicket.zTicket.GetClienteByTarjeta(cadena);
            if (cliente != "")
            {
                // Reuses the popup callback with id 0, which assigns the customer and redraws; id
                // 0 never reads sender, so passing this card is enough.
                cIF_Sc_ClienteButtonClick(this, 0, cliente);
            }
            else
            {
                ((Window)this.WindowParent).IsEnabled = false;

                gsAbstractMessage message = new gsAbstractMessage(this.WindowParent);
                message.Kind = MensajeKind.Custom;
                message.Message = gsLanguaje.GetLanguajeString("No existe un cliente asociado a esta tarjeta.");
                message.StackTrace = "";
                message.Run(this.WindowParent);

                ((Window)this.WindowParent).IsEnabled = true;
                this._ContentKeyboardTicket.GainFocus();
            }
        }

        /// <summary>
        /// Controlador del evento SCN.
        /// </summary>
        /// <param name="cadena">Datos del deviceSCN.</param>
        private void DeviceSCN_OnAsyncDataReceived(string cadena)
        {
            // Usamos BeginInvoke
            Dispatcher.BeginInvoke(new cCobro.AsyncDataReceivedDefinition(this.DeviceSCN_AsyncDataReceived),
                DispatcherPriority.Background, cadena);
        }

        /// <summary>
        /// Gestiona la recepción de datos SCN.
        /// </summary>
        /// <param name="cadena">Datos del device.</param>
        private void DeviceSCN_AsyncDataReceived(string cadena)
        {
            // Scanned data is appended to whatever is already on the keypad.
            this._ContentKeyboardTicket.SetText(this._ContentKeyboardTicket.GetText() + cadena);

            // The first payment button whose form has Tipo "V" is clicked on the user's behalf, so
            // every scan runs the voucher flow with the keypad text as the code. Without such a
            // button the text just stays on the keypad.
            foreach (gsGridViewItem bi in this.gvFPago.Items)
            {
                if (bi.Row.Field<string>("Tipo") == "V")
                {
                    this.gvFPago_OnButtonsGridItemClick(bi, bi.ItemCodigo);
                    break;
                }
            }
        }

        /// <summary>
        /// Abre el cajón.
        /// </summary>
        public void AbrirCajon()
        {
            // Opening the drawer by hand requires the UP_ABRIRCAJON permission; otherwise an
            // information message is shown.
            if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_ABRIRCAJON))
            {
                this.DRA_OpenDrawer();
            }
            else
            {
                ((Window)this.WindowParent).IsEnabled = false;

                gsAbstractMessage message = new gsAbstractMessage(this.WindowParent);
                message.Kind = MensajeKind.Information;
                message.Message = gsLanguaje.GetLanguajeString("No tiene permiso para abrir el cajón.");
                message.StackTrace = "";
                message.Run(this.WindowParent);

                ((Window)this.WindowParent).IsEnabled = true;
                this._ContentKeyboardTicket.GainFocus();
            }
        }

        /// <summary>
        /// Manejador del evento de continuar con una venta nueva.
        /// </summary>
        /// <returns>De devolver true se puede continuar.</returns>
        public bool Continuar()
        {
            // With no payment lines it goes straight to clearing the display and returns true;
            // otherwise the user must confirm.
            if (this.TicketActual.GetPagosTicket().Count > 0)
            {
                ((Window)this.WindowParent).IsEnabled = false;

                gsAbstractMessage message = new gsAbstractMessage(this.WindowParent);
                message.Kind = MensajeKind.Information;
                // On a repeated charge the message differs and the payment lines are kept.
                if (this.IsRecobro == false)
                {
                    message.Message = gsLanguaje.GetLanguajeString("Si continúa con la venta, se eliminarán todas las líneas de pago introducidas.");
                }
                else
                {
                    message.Message = gsLanguaje.GetLanguajeString("Si continúa con la venta, no se modificarán las líneas de cobro del ticket.");
                }
                message.StackTrace = "";
                // Declining returns false and leaves the ticket's payment lines unchanged.
                if (message.Run(this.WindowParent) == true)
                {
                    ((Window)this.WindowParent).IsEnabled = true;
                    this._ContentKeyboardTicket.GainFocus();

                    bool ok = true;

                    // Each pass removes the first line not in state "T" and then restarts, because
                    // Remove shifts the indexes. Example: [A, T, A] becomes [T, A], then [T]; the
                    // next pass removes nothing and the loop ends. On a re-charge nothing is
                    // removed.
                    while (this.IsRecobro == false && this.TicketActual.GetPagosTicket().Count > 0 && ok != false)
                    {
                        ok = false;

                        for (int n = 0; n < this.TicketActual.GetPagosTicket().Count; n++)
                        {
                            if (this.TicketActual.GetPagosTicket()[n].Estado != "T")
                            {
                                this.TicketActual.GetPagosTicket().Remove(this.TicketActual.GetPagosTicket()[n]);
                                ok = true;
                                break;
                            }
                        }
                    }
                    this.VFD_Borrar();
                    return true;
                }
                else
                {
                    ((Window)this.WindowParent).IsEnabled = true;
                    this._ContentKeyboardTicket.GainFocus();

                    return false;
                }
            }

            this.VFD_Borrar();
            return true;
        }

        /// <summary>
        /// Finaliza un ticket de forma rápida imprimiéndolo por la caja por defecto.
        /// </summary>
        /// <param name="importe">Importe del cobro, en el caso de poner 0 se cobrará todo.</param>
        public void FinalizarFast(decimal importe)
        {
            decimal dtoacobrar;

            // Zero means charging the whole ticket amount; any other value is charged as given.
            if (importe != 0)
                dtoacobrar = importe;
            else
                dtoacobrar = this.TicketActual.GetCabecera().Importe;

            // The line starts with an empty Estado, which later shows whether a payment form was
            // found.
            gsTicketPago tp = this.TicketActual.AddPagoTicket();
            tp.Estado = "";
            foreach (DataRow row in cTicket.gds_FormasDePago.DatabaseTable.BindingSource.TheDataTable.Rows)
            {
                // The loop does not stop at the first match, so the last row with Tipo "C" in
                // table order is the one used.
                if (row.Field<string>("Tipo") == "C") // caja
                {
                    tp.Estado = "A";
                    tp.MedioPago = row.Field<string>("Codigo");
                    tp.MedioPago_Nombre = row.Field<string>("Nombre");
                    tp.MedioPago_Imagen = row.Field<byte[]>("Imagen");
                }
            }

            if (tp.Estado == "")
            {
                // Without any Tipo "C" row the first payment form in the table is used. Rows[0]
                // throws on an empty table.
                DataRow row = cTicket.gds_FormasDePago.DatabaseTable.BindingSource.TheDataTable.Rows[0];
                if (row != null)
                {
                    tp.Estado = "A";
                    tp.MedioPago = row.Field<string>("Codigo");
                    tp.MedioPago_Nombre = row.Field<string>("Nombre");
                    tp.MedioPago_Imagen = row.Field<byte[]>("Imagen");
                }
            }

            tp.TotalRecibido = dtoacobrar;
            // Unlike the interactive flows, the current time is always used here, even on a
            // re-charge.
            tp.FechaCreacion = DateTime.Now;
            tp.UsuarioCreacion = this.Codigo_Usuario;
            tp.Importe = dtoacobrar;

            // se obtiene el lugar donde se ha hecho el cobro
            string cajacobro = gsConfigData.GetConfig("CAJA", "CAJA");
            if (cajacobro == null || cajacobro == "")
            {
                cajacobro = "01";
            }
            tp.CajaCobro = cajacobro;

            // se obtiene la divisa general que viene fijada
            string divisa = gsConfigData.GetConfig("CLNT", "DIVISA");
            tp.Divisa = divisa;
            tp.ImporteDivisa = 0;

            // No voucher line is passed, so Finalizar prints no voucher; its result is not checked
            // and the display is redrawn from the ticket afterwards.
            this.Finalizar(null);

            this.VFD_Preview();
        }

        /// <summary>
        /// Método para realizar la operación de cobro a través de TEF en el caso de que haya alguna línea de pago marcado como "T".
        /// </summary>
        /// <returns>true si se ha podido gestionar sin problemas con el dispositivo.</returns>
        public bool CobroTef()
        {
            // Without a card terminal device nothing is charged and the method returns true.
            gsDeviceTEF TEF = dDevices.LoadDeviceTEF();
            if (TEF != null)
            {
                decimal importe = 0;
                // Sums TotalRecibido of lines in state "A" whose payment form has Tipo "T"; lines
                // whose form is missing from the table are skipped.
                foreach (gsTicketPago tp in this.TicketActual.GetPagosTicket())
                {
                    if (tp.Estado == "A")
                    {
                        DataRow rowpago = cTicket.gds_FormasDePago.DatabaseTable.BindingSource.TheDataTable.Rows.Find(tp.MedioPago);

                        if (rowpago != null)
                        {
                            if (rowpago.Field<string>("Tipo") == "T")
                            {
                                importe = importe + tp.TotalRecibido;
                            }
                        }
                    }
                }

                // Zero or less to charge on the terminal returns true without a prompt.
                if (importe > 0)
                {
                    ((Window)this.WindowParent).IsEnabled = false;

                    gsAbstractMessage message = new gsAbstractMessage(this.WindowParent);
                    message.Kind = MensajeKind.Information;
                    message.Message = gsLanguaje.GetLanguajeString("¿Desea cobrar el importe de tarjeta de crédito") + " ( " + importe + " ) " + gsLanguaje.GetLanguajeString("a través del dispositivo de cobro?. Una vez pulse el botón aceptar ya puede introducir la tarjeta de crédito en el dispositivo.");
                    message.StackTrace = "";
                    if (message.Run(this.WindowParent) == true)
                    {
                        ((Window)this.WindowParent).IsEnabled = true;
                        this._ContentKeyboardTicket.GainFocus();

                        // CommitTransaction gets the summed amount. DEVICEOK returns true;
                        // DEVICEERROR, -2 and any other result return false, so Finalizar stops.
                        int nres = TEF.CommitTransaction(importe, false);
                        switch (nres)
                        {
                            case gsBaseDevice.DEVICEOK:
                                message = new gsAbstractMessage(this.WindowParent);
                                message.Kind = MensajeKind.Information;
                                message.Message = gsLanguaje.GetLanguajeString("Operación de cobro realizada CORRECTAMENTE.");
                                message.StackTrace = "";
                                message.Run(this.WindowParent);

                                return true;
                            case gsBaseDevice.DEVICEERROR:
                                message = new gsAbstractMessage(this.WindowParent);
                                message.Kind = MensajeKind.Error;
                                message.Message = gsLanguaje.GetLanguajeString("Fallo en la comunicación con el dispositivo de cobro.");
                                message.StackTrace = "";
                                message.Run(this.WindowParent);

                                return false;
                            case -2:
                                message = new gsAbstractMessage(this.WindowParent);
                                message.Kind = MensajeKind.Custom;
                                message.Message = gsLanguaje.GetLanguajeString("Operación de cobro NO ACEPTADA.");
                                message.StackTrace = "";
                                message.Run(this.WindowParent);

                                return false;
                        }

                        return false;
                    }
                    else
                    {
                        ((Window)this.WindowParent).IsEnabled = true;
                        this._ContentKeyboardTicket.GainFocus();
                        // Declining the terminal prompt returns true, so Finalizar goes on and
                        // saves the ticket without a terminal charge.
                        return true;
                    }
                }

                return true;
            }
            return true;
        }

        /// <summary>
        /// Finaliza el ticket actual, imprimiendo y abriendo el cajón de ser necesario, también guarda los datos en la base de datos.
        /// </summary>
        public bool Finalizar(gsTicketPago ELVALE)
        {
            // Same paid sum as the display: TotalRecibido of lines in state "A" or "T".
            decimal dtotalcobrado = 0;
            foreach (gsTicketPago tp in this.TicketActual.GetPagosTicket())
            {
                if (tp.Estado == "A" || tp.Estado == "T")
                {
                    dtotalcobrado = dtotalcobrado + tp.TotalRecibido;
                }
            }

            // Example: Importe 30 and 25 paid leaves 5 owed, so the message is shown and nothing
            // is saved.
            if (this.TicketActual.GetCabecera().Importe - dtotalcobrado > 0)
            {
                ((Window)this.WindowParent).IsEnabled = false;

                gsAbstractMessage message = new gsAbstractMessage(this.WindowParent);
                message.Kind = MensajeKind.Information;
                message.Message = gsLanguaje.GetLanguajeString("Falta dinero para cubrir el importe.");
                message.StackTrace = "";

                message.Run(this.WindowParent);

                ((Window)this.WindowParent).IsEnabled = true;
                this._ContentKeyboardTicket.GainFocus();
                return false;
            }

            // The terminal charge runs only after the amount check and before any ticket data
            // changes, so a failed charge leaves the ticket as it was.
            if (this.CobroTef() == false)
            {
                return false;
            }

            this.TicketActual.GetCabecera().Estado = "A";

            // Same caja default ("01") as payment creation; it is used for the fiscal number, the
            // change line and the "T" lines.
            string caja = gsConfigData.GetConfig("CAJA", "CAJA");
            if (caja == null || caja == "")
            {
                caja = "01";
            }

            // Only a ticket without a fiscal number gets one, together with its charge date and
            // charging user. A ticket that already has one, such as on a re-charge, keeps its
            // number, date and user.
            if (this.TicketActual.GetCabecera().Numfiscal == 0)
            {
                this.TicketActual.GetCabecera().Numfiscal = cTicket.zTicket.NextFiscal(caja);
                this.TicketActual.GetCabecera().CajaFiscal = caja;
                this.TicketActual.GetCabecera().FechaCobro = DateTime.Now;
                this.TicketActual.GetCabecera().UsuarioCobro = this.Codigo_Usuario;
                this.TicketActual.GetCabecera().UsuarioCobro_Nombre = this.Nombre_Usuario;
            }

            // When CalcularCambio reports change, an extra line in state "R" is added, using the
            // last Tipo "C" payment form or, without one, the first form in the table.
            if (cTicket.CalcularCambio(this.TicketActual) > 0)
            {
                gsTicketPago tp = this.TicketActual.AddPagoTicket();
                tp.Estado = "";
                foreach (DataRow row in cTicket.gds_FormasDePago.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    if (row.Field<string>("Tipo") == "C") // caja
                    {
                        tp.Estado = "R";
                        tp.MedioPago = row.Field<string>("Codigo");
                        tp.MedioPago_Nombre = row.Field<string>("Nombre");
                        tp.MedioPago_Imagen = row.Field<byte[]>("Imagen");
                    }
                }

                if (tp.Estado == "")
                {
                    DataRow row = cTicket.gds_FormasDePago.DatabaseTable.BindingSource.TheDataTable.Rows[0];
                    if (row != null)
                    {
                        tp.Estado = "R";
                        tp.MedioPago = row.Field<string>("Codigo");
                        tp.MedioPago_Nombre = row.Field<string>("Nombre");
                        tp.MedioPago_Imagen = row.Field<byte[]>("Imagen");
                    }
                }

                // The amount is Importe minus the paid sum. Example: Importe 20 and 50 paid gives
                // -30, so the line records the change handed back as a negative amount.
                tp.TotalRecibido = this.TicketActual.GetCabecera().Importe - dtotalcobrado;
                // FechaCobro is set by the numbering step above or already present on a numbered
                // ticket; the change line takes that date.
                tp.FechaCreacion = this.TicketActual.GetCabecera().FechaCobro.Value;
                tp.UsuarioCreacion = this.Codigo_Usuario;
                tp.Importe = this.TicketActual.GetCabecera().Importe - dtotalcobrado;
                tp.CajaCobro = caja;

                // se obtiene la divisa general que viene fijada
                string divisa = gsConfigData.GetConfig("CLNT", "DIVISA");
                tp.Divisa = divisa;
                tp.ImporteDivisa = 0;
            }

            // Lines in state "T" are stamped with the caja where the ticket is being closed.
            foreach (gsTicketPago tp in this.TicketActual.GetPagosTicket())
            {
                if (tp.Estado == "T")
                {
                    tp.CajaCobro = caja;
                }
            }

            // The ticket is saved before any voucher or ticket printing, so a printing failure
            // does not undo the save.
            cTicket.zTicket.SaveTicket(this.TicketActual);

            // Only the voucher-issuing path in gvFPago_OnButtonsGridItemClick passes a line here.
            if (ELVALE != null)
            {
                cTicket.zTicket.PrintVale(this.TicketActual, ELVALE);
            }

            // Every redemption line not marked "D" points to its issuing ticket through the 2+7
            // character code. That ticket's "G" lines become "U" and it is saved, so the voucher
            // cannot be found again.
            foreach (gsTicketPago tp in this.TicketActual.GetPagosTicket())
            {
                if (tp.Vale != null && tp.Vale != "" && tp.Estado != "D")
                {
                    string cajavale = tp.Vale.Substring(0, 2);
                    string numfiscal = tp.Vale.Substring(2, 7);

                    gsTicket tk = cTicket.zTicket.GetTicketByFiscal(cajavale, Convert.ToDecimal(numfiscal));
                    if (tk != null)
                    {
                        foreach (gsTicketPago tp2 in tk.GetPagosTicket())
                        {
                            if (tp2.Estado == "G")
                            {
                                tp2.Estado = "U";
                            }
                        }
                        cTicket.zTicket.SaveTicket(tk);

                    }
                }
            }

            if (this.DevicePRT != null)
            {
                String impractiva = gsConfigData.GetConfig("CAJA", "IMPRACTIVA");
                // With a printer loaded, IMPRACTIVA other than "S" (including missing) only opens
                // the drawer.
                if (impractiva != "S")
                {
                    this.DRA_OpenDrawer();
                }
                else
                {
                    string formato = gsConfigData.GetConfig("CLNT", "FORMATO");

                    // With printing on but no FORMATO configured, only the message is shown and
                    // the drawer stays closed.
                    if (formato == null || formato == "")
                    {
                        gsAbstractMessage message = new gsAbstractMessage(this.WindowParent);
                        message.Kind = MensajeKind.Custom;
                        message.Message = gsLanguaje.GetLanguajeString("No tiene ningún formato de ticket configurado.");
                        message.StackTrace = "";

                        message.Run(this.WindowParent);
                    }
                    else
                    {
                        this.DRA_OpenDrawer();

                        int iformato = Convert.ToInt16(formato);

                        // The drawer opens before printing. PrintTicket gets the configured format
                        // and true, and the ticket's print count is then increased by caja and
                        // ticket number.
                        cTicket.zTicket.PrintTicket(this.TicketActual, iformato, true);
                        cTicket.zTicket.IncNumImpresiones(this.TicketActual.GetCabecera().Caja, this.TicketActual.GetCabecera().Numticket);
                    }
                }
            }
            else
            {
                // Without a printer device the drawer still opens; DRA_OpenDrawer ignores a
                // missing drawer.
                this.DRA_OpenDrawer();
            }

            // The customer display is cleared at the end of every successful close.
            this.VFD_Borrar();

            return true;
        }

        /// <summary>
        /// Imprime una proforma del ticket actual si la impresora está activa.
        /// </summary>
        public bool Proforma()
        {
            // A proforma is printed only when a printer is loaded and IMPRACTIVA is "S"; it does
            // not save the ticket, open the drawer or count a print.
            if (this.DevicePRT != null)
            {
                string impractiva = gsConfigData.GetConfig("CAJA", "IMPRACTIVA");
                if (impractiva == "S")
                {
                    string formato = gsConfigData.GetConfig("CLNT", "FORMATO");

                    if (formato == null || formato == "")
                    {
                        gsAbstractMessage message = new gsAbstractMessage(this.WindowParent);
                        message.Kind = MensajeKind.Custom;
                        message.Message = gsLanguaje.GetLanguajeString("No tiene ningún formato de ticket configurado.");
                        message.StackTrace = "";
                        message.Run(this.WindowParent);
                    }
                    else
                    {
                        int iformato = Convert.ToInt16(formato);

                        cTicket.zTicket.PrintProforma(this.TicketActual, iformato);
                    }
                }
            }

            // The display is cleared and true returned whether or not anything was printed.
            this.VFD_Borrar();

            return true;
        }

        /// <summary>
        /// Pregunta si se desea deshacer la separación del ticket y, si se acepta, la deshace.
        /// </summary>
        /// <param name="TicketActual">Ticket original.</param>
        /// <param name="TicketNuevo">Ticket generado en la separación.</param>
        /// <returns>true si se ha deshecho la separación.</returns>
        public bool QueryDeshacerDivision(gsTicket TicketActual, gsTicket TicketNuevo)
        {
            ((Window)this.WindowParent).IsEnabled = false;

            // The TicketActual parameter hides the property of the same name, so the undo and the
            // diner reset act on the ticket passed in, not necessarily on the one shown.
            gsAbstractMessage message = new gsAbstractMessage(this.WindowParent);

            message.Kind = MensajeKind.Custom;
            message.Message = gsLanguaje.GetLanguajeString("¿Desea deshacer la separación del ticket?");
            message.StackTrace = "";
            if (message.Run(this.WindowParent) == true)
            {
                ((Window)this.WindowParent).IsEnabled = true;

                // zTicket.DeshacerDivision merges the two tickets. The diner count is then
                // restored from the value kept before the split.
                cTicket.zTicket.DeshacerDivision(TicketActual, TicketNuevo);

                TicketActual.GetCabecera().Comensales = TicketActual.GetCabecera().comensales_originales;

                return true;
            }

            ((Window)this.WindowParent).IsEnabled = true;
            // Declining re-enables the window and returns false with both tickets unchanged.
            return false;
        }

        #endregion

        #region Terminación y Destructor de la Clase

        /// <summary>
        /// Terminaci ó n de la clase.
        /// </summary>
        public override void
        Close()
        {
            // Detaches the handler attached in the constructor. Devices are not closed here;
            // CloseDevices does that.
            base.PreviewKeyDown -= new KeyEventHandler(cCobro_PreviewKeyDown);

            // After Close the control fields are null, so methods that use them, such as
            // PreviewTicket or GainFocus's keypad call, must not run on this instance again.
            this._ContentKeyboardTicket = null;

            this._ContentLabelTotalADevolver = null;
            this._ContentLabelTotalAPagar = null;
            this._ContentLabelTotalCobrado = null;
            this._ContentTextTotalADevolver = null;
            this._ContentTextTotalAPagar = null;
            this._ContentTextTotalCobrado = null;
            this._ContentLabelTotalPorCliente = null;
            this._Rectangle = null;
            this._ContentButtonCalcular = null;

            // Each grid is emptied before its reference is dropped; the null checks cover a Close
            // without a prior CreateLayout.
            if (this.gvTicket != null)
            {
                this.gvTicket.ClearItems();
            }
            this.gvTicket = null;
            if (this.gvLineasPago != null)
            {
                this.gvLineasPago.ClearItems();
            }
            this.gvLineasPago = null;
            if (this.gvFPago != null)
            {
                this.gvFPago.ClearItems();
            }
            this.gvFPago = null;

            // se elimina el pAP
            if (this.pAP != null)
            {
                // The controls are removed from the content canvas and the page from its owner
                // canvas, undoing the constructor's Children.Add.
                this.pAP._ContentCanvas.Children.Clear();
                this.pAP.FrameOwner.Children.Remove(this.pAP);
            }
            this.pAP = null;
        }

        #endregion

        #region Evento OnFinalizarAction

        /// <summary>
        /// Delegado del evento que se lanza al finalizar el ticket.
        /// </summary>
        /// <param name="sender">Origen del evento.</param>
        public delegate void FinalizarActionHandler(object sender);

        /// <summary>
        /// Manejadores suscritos al evento.
        /// </summary>
        private FinalizarActionHandler _onFinalizarAction;

        /// <summary>
        /// Evento OnFinalizarAction.
        /// </summary>
        public event FinalizarActionHandler OnFinalizarAction
        {
            // The Synchronized attribute makes add and remove lock on the instance, so
            // subscriptions from different threads do not lose each other.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { this._onFinalizarAction += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { this._onFinalizarAction -= value; }
        }

        /// <summary>
        /// Lanza el evento Finalizar.
        /// </summary>
        private void FinalizarAction()
        {
            // Raised once per finished voucher-issuing click, with this card as sender; with no
            // subscribers nothing happens.
            if (this._onFinalizarAction != null)
            {
                this._onFinalizarAction(this);
            }
        }
        #endregion
    }
}
