/*
 * Builds and runs a card for closing the till's current parte. It lays out sales, parte and
 * difference totals, a preview grid of the parte, a row of payment-method buttons, an amount
 * keypad and a list of counted payment lines. Amounts typed on the keypad go through the
 * payment-method and line click handlers into gsPartePago entries of ParteActual. Every add, edit
 * or delete then calls PreviewParte, which refreshes the preview grid and, through PreviewCambio,
 * the totals. The card's buttons lead to Finalizar, which confirms, saves and closes the parte, or
 * to Continuar, which can discard the entered lines. When either returns true, resources are
 * cleaned up, and the drawer device loaded with the controls is closed in Close.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using pellaVo;
using pellaVo.Data;
using pellaVo.Nano;
using pellaVo.Abstract;
using pellaVo.Devices;
using static pellaVo.gsEnum;
using pellaVo.Persistence;
using pellaVo.WebServer.Client;
using pellaVo.WPF;
using System.Data;
using System.Windows.Controls;
using System.IO;
using System.Windows.Media.Imaging;

namespace EVTEREL
{
    /// <summary>
    /// Works on one parte at a time, held in ParteActual. The control fields stay null until
    /// ManuallyCreateComponents runs and are set to null again by Close, so the methods that use
    /// them work only between those two calls.
    /// </summary>
    public class cPopup_Caja_Cierre : pellaVo.Data.gsGenericData
    {
        private string codigo_Usuario;
        private string nombre_Usuario;
        private bool training_Usuario;
        private byte[] foto_Usuario;

        /// <summary>
        /// Finalizar writes this code into the header's UsuarioCierre when it closes the parte.
        /// </summary>
        public string Codigo_Usuario
        {
            get { return codigo_Usuario; }
            set { codigo_Usuario = value; }
        }

        public byte[] Foto_Usuario
        {
            get { return foto_Usuario; }
            set { foto_Usuario = value; }
        }

        public string Nombre_Usuario
        {
            get { return nombre_Usuario; }
            set { nombre_Usuario = value; }
        }

        public bool Training_Usuario
        {
            get { return training_Usuario; }
            set { training_Usuario = value; }
        }

        /// <summary>
        /// No data source goes to the base card; the rows shown come from ParteActual and from the
        /// payment-method table of cTicket. The card is sized 1020 by 740, and the controls built
        /// later fit inside those bounds.
        /// </summary>
        public cPopup_Caja_Cierre(object theParent)
            : base(null)
        {
            this.WindowParent = theParent;
            gsGenericDataKind = gsGenericDataKindEnum.Grid;
            this.HelpCaption = "Ayuda - Cierre de Caja";
            this.HelpMessage = "HELPCIERRECAJA";
            this.CardHeight = 740;
            this.CardWidth = 1020;
            // Registered once per instance, so focus keeps returning to the keypad for as long as
            // the card lives.
            this.PreviewKeyDown += cCobro_PreviewKeyDown;
        }

        /// <summary>
        /// Any key pressed inside the card moves focus to the amount keypad before the key is
        /// handled, so typed digits reach the keypad rather than a grid or button. The null check
        /// lets the handler run safely before the controls exist and after Close.
        /// </summary>
        private void cCobro_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (_ContentKeyboardTicket != null)
            {
                _ContentKeyboardTicket.GainFocus();
            }
        }

        private gsGridViewItemCommandV2 _ContentButtonAbrirCajon = null;

        gsEditLabel _ContentLabelTotalVentas;
        gsEditLabel _ContentTextTotalVentas;
        gsEditLabel _ContentLabelTotalParte;
        gsEditLabel _ContentTextTotalParte;

        gsEditLabel _ContentLabelTotalDeficit;
        gsEditLabel _ContentTextTotalDeficit;
        gsAbstractEditGridViewVariable gvParte;
        gsAbstractEditGridViewVariable gvLineasPago;
        gsAbstractEditGridView gvFPago;


        /// <summary>
        /// Public and shared by both grid click handlers, which read its text as the amount and
        /// clear it once the amount has been used.
        /// </summary>
        public gsPanelImporteCobro _ContentKeyboardTicket;
        gsEditPanel _Rectangle;

        /// <summary>
        /// Controls are placed on this.Parent, which is cast to Canvas when the drawer button and
        /// keypad are added. The left column runs from x 20 to 630, over the translucent backdrop,
        /// and the parte preview sits on the right from x 670.
        /// </summary>
        protected override void ManuallyCreateComponents()
        {
            ManuallyDestroyComponents();

            // A black fill at 15% opacity darkens the area behind the totals, payment buttons,
            // keypad and payment lines. The control has no click handler.
            _Rectangle = new gsEditPanel();
            _Rectangle.BeginInit();
            _Rectangle.ElementBorderThickness = new System.Windows.Thickness(0);
            _Rectangle.ElementBackground = new SolidColorBrush(Colors.Black);
            _Rectangle.ElementBackground.Opacity = 0.15;
            _Rectangle.Left = 10;
            _Rectangle.Top = 70;
            _Rectangle.Width = 630;
            _Rectangle.Height = 578;
            _Rectangle.Parent = this.Parent;
            _Rectangle.EndInit();

            // Read-only preview of the parte: sorting and deleting are off, and its items are
            // replaced in bulk by PreviewParte.
            gvParte = new gsAbstractEditGridViewVariable(this.Parent);
            gvParte.AllowSorting = false;
            gvParte.AllowDeleting = false;
            gvParte.ElementClass = "LightBlueWhite";
            gvParte.ButtonsGridMode = ButtonsGridModeEnum.Normal;
            gvParte.GridOrderMode = gsGridOrderModeEnum.Order;
            gvParte.Top = 80;
            gvParte.Left = 670;
            gvParte.Width = 310;
            gvParte.Height = 558;
            gvParte.Parent = this.Parent;
            gvParte.ParentWindow = this.WindowParent;
            gvParte.GridScrollerBarMode = gsGridViewScrollerBarModeEnum.None;
            gvParte.CreateComponent();


            // Captions sit at x 20 and values at x 180, in three rows 50 pixels apart (y 107, 157,
            // 207). Each value shares a Top with its caption, so moving one row means changing
            // both.
            _ContentLabelTotalVentas = new gsEditLabel();
            _ContentLabelTotalVentas.BeginInit();
            _ContentLabelTotalVentas.Top = 107;
            _ContentLabelTotalVentas.Left = 20;
            _ContentLabelTotalVentas.Width = 150;
            _ContentLabelTotalVentas.Height = 40;
            _ContentLabelTotalVentas.LabelClass = "TransparentCentered";
            _ContentLabelTotalVentas.TextHAlignment = TextAlignment.Left;
            _ContentLabelTotalVentas.TextColor = new SolidColorBrush(Colors.White);
            _ContentLabelTotalVentas.TextSize = 18;
            _ContentLabelTotalVentas.Parent = this.Parent;
            _ContentLabelTotalVentas.EndInit();
            _ContentLabelTotalVentas.Caption = gsLanguaje.GetLanguajeString("Total Ventas:");

            _ContentLabelTotalParte = new gsEditLabel();
            _ContentLabelTotalParte.BeginInit();
            _ContentLabelTotalParte.Top = 157;
            _ContentLabelTotalParte.Left = 20;
            _ContentLabelTotalParte.Width = 150;
            _ContentLabelTotalParte.Height = 40;
            _ContentLabelTotalParte.LabelClass = "TransparentCentered";
            _ContentLabelTotalParte.TextHAlignment = TextAlignment.Left;
            _ContentLabelTotalParte.TextColor = new SolidColorBrush(Colors.White);
            _ContentLabelTotalParte.TextSize = 18;
            _ContentLabelTotalParte.Parent = this.Parent;
            _ContentLabelTotalParte.EndInit();
            _ContentLabelTotalParte.Caption = gsLanguaje.GetLanguajeString("Total Parte:");

            _ContentLabelTotalDeficit = new gsEditLabel();
            _ContentLabelTotalDeficit.BeginInit();
            _ContentLabelTotalDeficit.Top = 207;
            _ContentLabelTotalDeficit.Left = 20;
            _ContentLabelTotalDeficit.Width = 150;
            _ContentLabelTotalDeficit.Height = 40;
            _ContentLabelTotalDeficit.LabelClass = "TransparentCentered";
            _ContentLabelTotalDeficit.TextHAlignment = TextAlignment.Left;
            _ContentLabelTotalDeficit.TextColor = new SolidColorBrush(Colors.White);
            _ContentLabelTotalDeficit.TextSize = 18;
            _ContentLabelTotalDeficit.Parent = this.Parent;
            _ContentLabelTotalDeficit.EndInit();
            _ContentLabelTotalDeficit.Caption = gsLanguaje.GetLanguajeString("Déficit de caja:");

          
            // Values start empty; PreviewParte and PreviewCambio fill them with currency text once
            // a parte is present.
            _ContentTextTotalVentas = new gsEditLabel();
            _ContentTextTotalVentas.BeginInit();
            _ContentTextTotalVentas.Top = 107;
            _ContentTextTotalVentas.Left = 180;
            _ContentTextTotalVentas.Width = 200;
            _ContentTextTotalVentas.Height = 40;
            _ContentTextTotalVentas.LabelClass = "TransparentCenteredBoldBordered";
            _ContentTextTotalVentas.TextHAlignment = TextAlignment.Right;
            _ContentTextTotalVentas.TextColor = new SolidColorBrush(Colors.White);
            _ContentTextTotalVentas.TextSize = 22;
            _ContentTextTotalVentas.Parent = this.Parent;
            _ContentTextTotalVentas.EndInit();
            _ContentTextTotalVentas.Caption = "";

            _ContentTextTotalParte = new gsEditLabel();
            _ContentTextTotalParte.BeginInit();
            _ContentTextTotalParte.Top = 157;
            _ContentTextTotalParte.Left = 180;
            _ContentTextTotalParte.Width = 200;
            _ContentTextTotalParte.Height = 40;
            _ContentTextTotalParte.LabelClass = "TransparentCenteredBoldBordered";
            _ContentTextTotalParte.TextHAlignment = TextAlignment.Right;
            _ContentTextTotalParte.TextColor = new SolidColorBrush(Colors.White);
            _ContentTextTotalParte.TextSize = 22;
            _ContentTextTotalParte.Parent = this.Parent;
            _ContentTextTotalParte.EndInit();
            _ContentTextTotalParte.Caption = "";

            _ContentTextTotalDeficit = new gsEditLabel();
            _ContentTextTotalDeficit.BeginInit();
            _ContentTextTotalDeficit.Top = 207;
            _ContentTextTotalDeficit.Left = 180;
            _ContentTextTotalDeficit.Width = 200;
            _ContentTextTotalDeficit.Height = 40;
            _ContentTextTotalDeficit.LabelClass = "TransparentCenteredBoldBordered";
            _ContentTextTotalDeficit.TextHAlignment = TextAlignment.Right;
            _ContentTextTotalDeficit.TextColor = new SolidColorBrush(Colors.White);
            _ContentTextTotalDeficit.TextSize = 22;
            _ContentTextTotalDeficit.Parent = this.Parent;
            _ContentTextTotalDeficit.EndInit();
            _ContentTextTotalDeficit.Caption = "";

            // The click handler ignores the button code and always calls AbrirCajon, which checks
            // the drawer permission again on its own.
            _ContentButtonAbrirCajon = new gsGridViewItemCommandV2();
            _ContentButtonAbrirCajon.OnButtonsGridItemsClick += _ContentButtonAbrirCajon_OnButtonsGridItemsClick;
            _ContentButtonAbrirCajon.BeginInit();
            _ContentButtonAbrirCajon.Width = 100;
            _ContentButtonAbrirCajon.Height = 60;
            _ContentButtonAbrirCajon.ItemSelected = false;
            _ContentButtonAbrirCajon.ElementBackground = new SolidColorBrush(Colors.Transparent);
            _ContentButtonAbrirCajon.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
            _ContentButtonAbrirCajon.ElementBorderCornerRadius = new System.Windows.CornerRadius(0);
            _ContentButtonAbrirCajon.ElementBorderPadding = new System.Windows.Thickness(0);
            _ContentButtonAbrirCajon.ElementBorderThickness = new System.Windows.Thickness(0);
            _ContentButtonAbrirCajon.ElementButtonTextBackground = new SolidColorBrush(Colors.Transparent);

            _ContentButtonAbrirCajon.ItemCodigo = "0";
            _ContentButtonAbrirCajon.ItemImage = pellaVo.WPF.gsCore.Command_AbrirCajon;
            _ContentButtonAbrirCajon.ItemText = gsLanguaje.GetLanguajeString("Cajón");
            _ContentButtonAbrirCajon.EndInit();
            this.PosicionaLeftTop(_ContentButtonAbrirCajon, 470, 107);
            (this.Parent as Canvas).Children.Add(_ContentButtonAbrirCajon);

            // A single row of six 90-pixel cells with sizing fixed. When there are more than six
            // payment methods, they are reached through the FullNormal scroller, not by adding
            // rows.
            gvFPago = new gsAbstractEditGridView(this.Parent);
            gvFPago.ButtonsGridMode = ButtonsGridModeEnum.Normal;
            gvFPago.GridOrderMode = gsGridOrderModeEnum.Order;
            gvFPago.Top = 270;
            gvFPago.Left = 20;
            gvFPago.Width = 610;
            gvFPago.Height = 100;
            gvFPago.GridCellsCanIncreaseSize = false;
            gvFPago.GridCellsCanDecreaseSize = false;
            gvFPago.GridCols = 6;
            gvFPago.GridRows = 1;
            gvFPago.GridCellsWidth = 90;
            gvFPago.GridCellsHeight = 80;
            gvFPago.GridItemsWidth = 90;
            gvFPago.GridItemsHeight = 80;
            gvFPago.Parent = this.Parent;
            gvFPago.ParentWindow = this.WindowParent;
            gvFPago.OnButtonsGridItemClick += gvFPago_OnButtonsGridItemClick;
            gvFPago.GridScrollerBarMode = gsGridViewScrollerBarModeEnum.FullNormal;
            gvFPago.CreateComponent();
            // Has to run after CreateComponent, because InsertFormaDePago reads the grid's item
            // sizes and item count.
            FillFormasDePago();



            // Placed at (20, 390), to the left of the payment-lines grid, which starts at x 230 on
            // the same Top.
            _ContentKeyboardTicket = new pellaVo.WPF.gsPanelImporteCobro();
            _ContentKeyboardTicket.BeginInit();
            _ContentKeyboardTicket.EndInit();
            (this.Parent as Canvas).Children.Add(_ContentKeyboardTicket);
            this.PosicionaLeftTop(_ContentKeyboardTicket, 20, 390);

            // Lists the payment lines entered for this closing. A click on a line edits its
            // amount, and each line's own delete event marks it removed.
            gvLineasPago = new gsAbstractEditGridViewVariable(this.Parent);
            gvLineasPago.AllowSorting = false;
            gvLineasPago.AllowDeleting = false;
            gvLineasPago.ElementClass = "Green";
            gvLineasPago.ButtonsGridMode = ButtonsGridModeEnum.Normal;
            gvLineasPago.GridOrderMode = gsGridOrderModeEnum.Order;
            gvLineasPago.Top = 390;
            gvLineasPago.Left = 230;
            gvLineasPago.Width = 400;
            gvLineasPago.Height = 250;
            gvLineasPago.Parent = this.Parent;
            gvLineasPago.ParentWindow = this.WindowParent;
            gvLineasPago.GridScrollerBarMode = gsGridViewScrollerBarModeEnum.None;
            gvLineasPago.OnButtonsGridItemClick += gvLineasPago_OnButtonsGridItemClick;
            gvLineasPago.CreateComponent();
            gvLineasPago.Deleting = true;


            // Without UP_VERARQUEO, the sales total, the difference and the drawer button are
            // hidden, but the Total Parte row stays visible. PreviewParte applies the same check
            // to the preview grid.
            if (!cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_VERARQUEO))
            {
                this._ContentLabelTotalDeficit.Visibility = System.Windows.Visibility.Hidden;
                this._ContentLabelTotalVentas.Visibility = System.Windows.Visibility.Hidden;
                this._ContentTextTotalDeficit.Visibility = System.Windows.Visibility.Hidden;
                this._ContentTextTotalVentas.Visibility = System.Windows.Visibility.Hidden;
                this._ContentButtonAbrirCajon.Visibility = System.Windows.Visibility.Hidden;
            }


            // The drawer device is loaded each time the controls are built, and CloseDevices in
            // Close releases it again.
            LoadDevices();
            InitializeDevices();

            // If ParteActual was set before the grids existed, its setter skipped the preview, so
            // the parte is prepared for closing and previewed here instead.
            if (ParteActual != null)
            {
                cParte.FillParteParaCerrar(ParteActual);
                PreviewParte();
            }
        }
        
        private void _ContentButtonAbrirCajon_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            AbrirCajon();
        }

        /// <summary>
        /// Lets the owner put keyboard focus back on the keypad; it does nothing once Close has set
        /// the keypad to null.
        /// </summary>
        public void GainFocus()
        {
            if (_ContentKeyboardTicket != null)
            {
                _ContentKeyboardTicket.GainFocus();
            }
        }

        gsParte parteActual = null;

        /// <summary>
        /// Assigning the same instance again does nothing. A new non-null parte is previewed at
        /// once only when gvParte already exists; otherwise ManuallyCreateComponents previews it
        /// when it builds the controls. Setting null keeps whatever the controls last showed.
        /// </summary>
        public gsParte ParteActual
        {
            get { return parteActual; }
            set
            {
                if (parteActual != value)
                {
                    parteActual = value;
                    if (parteActual != null)
                    {
                        if (gvParte != null)
                        {
                            PreviewParte();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Without UP_VERARQUEO the preview grid is emptied. With it, the grid is replaced only
        /// when cParte.PreviewParte returns a list, so a null result leaves the previous rows in
        /// place. PreviewCambio always runs last, so the parte total and difference follow every
        /// change to the payment lines.
        /// </summary>
        public void PreviewParte()
        {
            if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_VERARQUEO))
            {
                List<gsGridViewItem> items = cParte.PreviewParte(ParteActual, 1);

                if (items != null)
                {
                    gvParte.ReplaceItems(items);
                }
            }
            else
            {
                gvParte.ClearItems();
            }
            if (ParteActual != null)
            {
                _ContentTextTotalVentas.Caption = ParteActual.GetCabecera().ImporteTickets.ToString("C");
            }

            PreviewCambio();
        }

        /// <summary>
        /// The difference is ImporteTickets minus ImporteParte. Tickets 120 and parte 100 give 20:
        /// a red "Déficit de caja" showing 20. Tickets 100 and parte 130 give -10: a green
        /// "Sobrante de Caja" showing 10. Equal amounts give a green "Caja Cuadrada" showing 0.
        /// </summary>
        public void PreviewCambio()
        {
            if (ParteActual != null)
            {
                _ContentTextTotalParte.Caption = ParteActual.GetCabecera().ImporteParte.ToString("C");
                // Without UP_VERARQUEO the caption and style stay as they were, and the controls
                // are hidden; the amount below is still written.
                if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_VERARQUEO))
                {
                    if (ParteActual.GetCabecera().ImporteTickets - ParteActual.GetCabecera().ImporteParte > 0)
                    {
                        _ContentLabelTotalDeficit.Caption = gsLanguaje.GetLanguajeString("Déficit de caja:");
                        _ContentTextTotalDeficit.LabelClass = "RedCenteredBoldBordered";
                    }
                    else if (ParteActual.GetCabecera().ImporteTickets - ParteActual.GetCabecera().ImporteParte == 0)
                    {
                        _ContentLabelTotalDeficit.Caption = gsLanguaje.GetLanguajeString("Caja Cuadrada:");
                        _ContentTextTotalDeficit.LabelClass = "GreenCenteredBoldBordered";
                    }
                    else
                    {
                        _ContentLabelTotalDeficit.Caption = gsLanguaje.GetLanguajeString("Sobrante de Caja:");
                        _ContentTextTotalDeficit.LabelClass = "GreenCenteredBoldBordered";
                    }
                }

                // Math.Abs drops the sign, so the caption and colour chosen above carry the
                // direction. "C" formats with the current culture's currency symbol and decimals.
                _ContentTextTotalDeficit.Caption = Math.Abs(ParteActual.GetCabecera().ImporteTickets - ParteActual.GetCabecera().ImporteParte).ToString("C");
            }
        }

        /// <summary>
        /// Freeze and UnFreeze wrap the loop, so the grid takes every button in one update instead
        /// of one per row. Buttons follow the row order of the payment-method table.
        /// </summary>
        protected void FillFormasDePago()
        {
            gvFPago.Freeze();

            foreach (DataRow row in cTicket.gds_FormasDePago.DatabaseTable.BindingSource.TheDataTable.Rows)
            {
                InsertFormaDePago(row);
            }


            gvFPago.UnFreeze();
        }

        /// <summary>
        /// A null row still adds an active button of the grid's item size, but without code, text
        /// or image. A row without image bytes gets a button with no picture.
        /// </summary>
        protected void InsertFormaDePago(DataRow row)
        {
            gsGridViewItemButtonV2 _ItemGrid = new gsGridViewItemButtonV2();
            _ItemGrid.BeginInit();
            _ItemGrid.Width = gvFPago.GridItemsWidth;
            _ItemGrid.Height = gvFPago.GridItemsHeight;
            _ItemGrid.ItemActive = true;
            if (row != null)
            {
                _ItemGrid.ItemCodigo = row.Field<string>("Codigo");
                // The item count before adding gives the next position, so the first method gets
                // order 0, the second 1, and so on.
                _ItemGrid.ItemOrder = gvFPago.Items.Count;
                _ItemGrid.ItemSelected = true;
                _ItemGrid.ItemText = row.Field<string>("Nombre");
                _ItemGrid.Row = row;

                // The bitmap reads from a second stream over a copy of the bytes. Disposing the
                // first stream afterwards therefore does not take away the bitmap's source.
                if ((row.Field<byte[]>("Imagen") != null))
                {
                    MemoryStream theMemoryStream = new MemoryStream((row.Field<byte[]>("Imagen")));
                    BitmapImage _TheImage = new BitmapImage();
                    _TheImage.BeginInit();
                    _TheImage.StreamSource = new MemoryStream(theMemoryStream.ToArray());
                    _TheImage.EndInit();
                    _ItemGrid.ItemImage = _TheImage;
                    theMemoryStream.Dispose();
                }
            }
            _ItemGrid.EndInit();
            gvFPago.AddItem(_ItemGrid);

        }
        /// <summary>
        /// Adds the keypad amount to the parte for the clicked payment method. The button code is
        /// the key used to find the method's row and any existing line.
        /// </summary>
        private void gvFPago_OnButtonsGridItemClick(object sender, string ButtonCodigo)
        {
            string theImportCAPTION = _ContentKeyboardTicket.GetText();
            decimal theImport = 0;
            // Convert.ToDecimal parses with the current culture, and text that is not a number
            // throws here.
            if (theImportCAPTION != null && theImportCAPTION != "")
            {
                theImport = Convert.ToDecimal(theImportCAPTION);
            }

            DataRow _TheRow;
            _TheRow = cTicket.gds_FormasDePago.DatabaseTable.BindingSource.TheDataTable.Rows.Find(ButtonCodigo);
            // For a method whose Tipo is "R", the typed figure is a count multiplied by the row's
            // Valor, and an empty keypad counts as 1. With Valor 20, typing 3 adds 60, and typing
            // nothing adds 20.
            if (_TheRow.Field<string>("Tipo") == "R")
            {
                if (theImport == 0)
                {
                    theImport = 1;
                }
                theImport = theImport * _TheRow.Field<decimal>("Valor");
            }

            // Returns before ClearText, so the keypad keeps its text when the result is zero.
            if (theImport == 0)
            {
                return;
            }

            _ContentKeyboardTicket.ClearText();
            // A negative amount clears the keypad but adds nothing.
            if (theImport > 0)
            {


                gsPartePago _LPA = null;
                // Only a line still in state "A" with the same method is reused. Lines marked "D"
                // by EliminarLinea are skipped, so the same method gets a fresh line after a
                // delete.
                foreach (gsPartePago LPA in ParteActual.GetPagosParte())
                {
                    if (LPA.Estado == "A" && LPA.MedioPago == ButtonCodigo)
                    {
                        _LPA = LPA;
                        break;
                    }
                }

                if (_LPA == null)
                {
                    // Name and image are copied from the method's row onto the new line. If the
                    // row is not found they stay unset, while the code, amount and state are still
                    // written.
                    _LPA = ParteActual.AddPagoParte();
                    DataRow _TheRowPago = cTicket.gds_FormasDePago.DatabaseTable.BindingSource.TheDataTable.Rows.Find(ButtonCodigo);
                    if (_TheRowPago != null)
                    {
                        _LPA.MedioPago_Nombre = _TheRowPago["Nombre"] as string;
                        _LPA.MedioPago_Imagen = _TheRowPago["Imagen"] as byte[];
                    }
                    _LPA.MedioPago = ButtonCodigo;
                    _LPA.Importe = theImport;
                    _LPA.Estado = "A";

                    // The currency comes from configuration key CLNT/DIVISA, and ImporteDivisa is
                    // set to 0 for every new line.
                    String _Divisa = gsConfigData.GetConfig("CLNT", "DIVISA");
                    _LPA.Divisa = _Divisa;

                    _LPA.ImporteDivisa = 0;

                    // Each new line gets the next order position and its own delete hook. GotoItem
                    // scrolls the 400-wide grid to it.
                    gsGridViewItemLineaPagoParte _ItemGrid = new gsGridViewItemLineaPagoParte();
                    _ItemGrid.BeginInit();
                    _ItemGrid.Width = 340;

                    _ItemGrid.Deleting = true;
                    _ItemGrid.ItemParteLineaPago = _LPA;
                    _ItemGrid.ItemOrder = gvLineasPago.Items.Count;
                    _ItemGrid.OnLineaCobroDelete += new gsGridViewItemLineaPagoParte.LineaCobroDeleteHandler(LP_OnLineaCobroDelete);
                    _ItemGrid.EndInit();
                    gvLineasPago.AddItem(_ItemGrid);

                    gvLineasPago.GotoItem(_ItemGrid);


                }
                else
                {
                    // Repeated clicks on one method add up on a single line: typing 50 twice on
                    // the same method leaves one line of 100.
                    _LPA.Importe = _LPA.Importe + theImport;
                }

                PreviewParte();
            }
        }






        /// <summary>
        /// The codigo argument of EliminarLinea is passed as an empty string, and only the grid
        /// item is used.
        /// </summary>
        private void LP_OnLineaCobroDelete(gsGridViewItemLineaPagoParte sender)
        {
            EliminarLinea("", sender);
        }

        protected void EliminarLinea(string codigo, gsGridViewItemLineaPagoParte elemento)
        {
            // The line is marked "D" but stays in the parte's payment collection; only its grid
            // item is removed. Continuar still counts such lines when it decides whether to warn.
            elemento.ItemParteLineaPago.Estado = "D";
            gvLineasPago.RemoveItem(elemento);
            PreviewParte();
        }




        /// <summary>
        /// Replaces, rather than adds to, the amount of the clicked line. With a line of 100,
        /// typing 80 and clicking it leaves 80. An empty or zero keypad leaves the line unchanged.
        /// </summary>
        private void gvLineasPago_OnButtonsGridItemClick(object sender, string ButtonCodigo)
        {
            string theImportCAPTION = _ContentKeyboardTicket.GetText();
            decimal theImport = 0;
            if (theImportCAPTION != null && theImportCAPTION != "")
            {
                theImport = Convert.ToDecimal(theImportCAPTION);
            }
            if (theImport != 0)
            {
                DataRow _TheRow;
                // The method is taken from the clicked line itself, and the same "R" rule applies:
                // a count times Valor.
                _TheRow = cTicket.gds_FormasDePago.DatabaseTable.BindingSource.TheDataTable.Rows.Find(((sender as gsGridViewItemLineaPagoParte).ItemParteLineaPago as gsPartePago).MedioPago);
                if (_TheRow.Field<string>("Tipo") == "R")
                {
                    if (theImport == 0)
                    {
                        theImport = 1;
                    }
                    theImport = theImport * _TheRow.Field<decimal>("Valor");
                }

                ((sender as gsGridViewItemLineaPagoParte).ItemParteLineaPago as gsPartePago).Importe = theImport;
                _ContentKeyboardTicket.ClearText();
                PreviewParte();
            }
        }









        /// <summary>
        /// InitializeDevices is called right after this and has an empty body, so the device is
        /// used as dDevices.LoadDeviceDRA returns it.
        /// </summary>
        public void LoadDevices()
        {
            DeviceDRA = dDevices.LoadDeviceDRA();
        }

        public void InitializeDevices()
        {
        }

        /// <summary>
        /// The port is closed before it is disposed, and nothing happens when no device was loaded.
        /// UnloadDevices then drops the reference, so later drawer commands do nothing.
        /// </summary>
        public void CloseDevices()
        {
            if (DeviceDRA != null)
            {
                DeviceDRA.ClosePort();
                DeviceDRA.DisposePort();
            }
        }

        public void UnloadDevices()
        {
            DeviceDRA = null;
        }

        public void DRA_OpenDrawer()
        {
            if (DeviceDRA != null)
            {
                DeviceDRA.Command_OpenDrawer();
            }
        }

        /// <summary>
        /// Null until LoadDevices runs and again after UnloadDevices. DRA_OpenDrawer checks for
        /// null, so a missing device makes the drawer button do nothing.
        /// </summary>
        gsDeviceDRA DeviceDRA = null;

        /// <summary>
        /// Opening the drawer needs UP_ABRIRCAJON. Without it, the owner window is disabled while
        /// the message runs, so it takes no input, then enabled again, and focus goes back to the
        /// keypad.
        /// </summary>
        public void AbrirCajon()
        {
            if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_ABRIRCAJON))
            {
                DRA_OpenDrawer();
            }
            else
            {
                (this.WindowParent as Window).IsEnabled = false;


                gsAbstractMessage _TheMessage = new gsAbstractMessage(this.WindowParent);
                _TheMessage.Kind = gsMessage.MensajeKind.Custom;
                _TheMessage.Message = gsLanguaje.GetLanguajeString("No tiene permiso para abrir el cajón.");
                _TheMessage.StackTrace = "";



                _TheMessage.Run(this.WindowParent);
                (this.WindowParent as Window).IsEnabled = true;

                _ContentKeyboardTicket.GainFocus();
            }
        }

        /// <summary>
        /// When payment entries exist, the user has to confirm before they are removed. Only a true
        /// result proceeds; false or null returns false, and the entries are kept. With no entries,
        /// no question is asked.
        /// </summary>
        public bool Continuar()
        {
            if (ParteActual.GetPagosParte().Count > 0)
            {
                (this.WindowParent as Window).IsEnabled = false;

                gsAbstractMessage _TheMessage = new gsAbstractMessage(this.WindowParent);
                _TheMessage.Kind = gsMessage.MensajeKind.Custom;
                _TheMessage.Message = gsLanguaje.GetLanguajeString("Si cancela el cierre, se eliminarán todas las líneas de parte introducidas.");
                _TheMessage.StackTrace = "";
                
                
                
                if (_TheMessage.Run(this.WindowParent) == true)
                {
                    (this.WindowParent as Window).IsEnabled = true;
                    _ContentKeyboardTicket.GainFocus();
                    // Removes the first entry until GetPagosParte reports none. This includes
                    // lines already marked "D", so nothing entered on this card remains on the
                    // parte.
                    while (ParteActual.GetPagosParte().Count > 0)
                    {
                        ParteActual.GetPagosParte().Remove(ParteActual.GetPagosParte()[0]);
                    }

                    // Runs on both paths that return true, before the card's resources are cleaned
                    // up.
                    cTicket.ReloadDatabaseConnectionsMini();

                    return true;
                }
                else
                {
                    (this.WindowParent as Window).IsEnabled = true;
                    _ContentKeyboardTicket.GainFocus();
                    return false;
                }


            }
            else
            {
                cTicket.ReloadDatabaseConnectionsMini();

                return true;
            }
        }


        /// <summary>
        /// Returns false, and saves nothing, when the user answers false to either question.
        /// Reaching the close steps means both dialogs have been passed.
        /// </summary>
        public bool Finalizar()
        {
            // The deficit warning appears only for users with UP_VERARQUEO and only when tickets
            // exceed the parte, for example tickets 120 against parte 100. A balanced parte or a
            // surplus skips it.
            if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_VERARQUEO) && ParteActual.GetCabecera().ImporteTickets > ParteActual.GetCabecera().ImporteParte)
            {
                (this.WindowParent as Window).IsEnabled = false;


                gsAbstractMessage _TheMessage = new gsAbstractMessage(this.WindowParent);
                _TheMessage.Kind = gsMessage.MensajeKind.Custom;
                _TheMessage.Message = gsLanguaje.GetLanguajeString("Va a cerrar el parte con déficit de caja.\n\n¿Es correcto?.");
                _TheMessage.StackTrace = "";



                bool? _Respuesta = _TheMessage.Run(this.WindowParent);
                (this.WindowParent as Window).IsEnabled = true;
                _ContentKeyboardTicket.GainFocus();

                // Only an explicit false stops the close; a null result continues to the next
                // step.
                if (_Respuesta == false)
                {
                    return false;
                }
            }
            
            {
                (this.WindowParent as Window).IsEnabled = false;


                // Shown every time, whether or not the deficit warning came first.
                gsAbstractMessage _TheMessage = new gsAbstractMessage(this.WindowParent);
                _TheMessage.Kind = gsMessage.MensajeKind.Custom;
                _TheMessage.Message = gsLanguaje.GetLanguajeString("¿Desea cerrar el parte de caja?.\n\nEsta operación no se puede deshacer.");
                _TheMessage.StackTrace = "";



                bool? _Respuesta = _TheMessage.Run(this.WindowParent);
                (this.WindowParent as Window).IsEnabled = true;
                _ContentKeyboardTicket.GainFocus();

                if (_Respuesta == false)
                {
                    return false;
                }
            }






            #region CIERRE

            // State, closing time and closing user are set on the header before the parte is
            // passed to AjustaFechaInicioParte and SaveParte. CerrarParte then runs on the saved
            // parte.
            ParteActual.GetCabecera().Estado = "A";
            ParteActual.GetCabecera().FechaCierre = DateTime.Now;
            ParteActual.GetCabecera().UsuarioCierre = Codigo_Usuario;

            cParte.AjustaFechaInicioParte(ParteActual);

            cParte.SaveParte(ParteActual);

            cParte.CerrarParte(ParteActual);

            // The parte is created twice, first with true and then with false, before cParte
            // reloads its connections.
            cTicket.Create_Parte_Caja(true);
            cTicket.Create_Parte_Caja(false);


            cParte.ReloadDatabaseConnectionsMini();

            return true;
            #endregion
        }

        /// <summary>
        /// The drawer is released for the sales screen, which loads its devices again, and the
        /// field references are cleared.
        /// </summary>
        public override void Close()
        {
            // The device is closed and its reference dropped first, so DRA_OpenDrawer does nothing
            // afterwards.
            CloseDevices();
            UnloadDevices();
            _ContentKeyboardTicket = null;

            _ContentLabelTotalDeficit = null;
            _ContentLabelTotalVentas = null;
            _ContentLabelTotalParte = null;
            _ContentTextTotalDeficit = null;
            _ContentTextTotalVentas = null;
            _ContentTextTotalParte = null;

            _Rectangle = null;
        }



        /// <summary>
        /// Button 0 runs Finalizar and button 1 runs Continuar; CleanUpResources runs only when
        /// these return true. Button 2 toggles gsAbstractCommon.gsaVK and returns true without
        /// cleaning up. Any other id returns false.
        /// </summary>
        protected override bool TheCard_OnButtonClick(object sender, int ButtonId)
        {
            switch (ButtonId)
            {
                case 0:
                    if (Finalizar())
                    {
                        CleanUpResources();
                        return true;
                    }

                    return false;
                case 1:
                    if (Continuar())
                    {
                        CleanUpResources();
                        return true;
                    }

                    return false;
                case 2:
                    // Hides gsaVK when it is visible and shows it otherwise, so repeated presses
                    // switch it back and forth.
                    if (gsAbstractCommon.gsaVK.Visible == true)
                    {
                        gsAbstractCommon.gsaVK.Hide();
                    }
                    else
                    {
                        gsAbstractCommon.gsaVK.Show();
                    }
                    return true;
                default:
                    return false;
            }
        }
    }
}
