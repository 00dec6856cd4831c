/*
 * Adds article lines to the current sale ticket and handles the point-of-sale actions around them:
 * typed or scanned product entry, price-change popups, choosing a rate or customer, and switching
 * the UI on and off. Entry starts in ProcesarProducto, the price popup handlers or
 * ProcesaArticuloPadre, and all of them end in InsertaLineaTicket. That method reads the keyboard
 * text, settles units and price, creates the ticket on demand, and then either merges into a
 * matching line or adds a new line and grid item. Shared state includes TicketActual, TarifaActual
 * as an index into TarifasCollection, the _ContentKeyboardTicket text, and NUEVOPRECIO, which the
 * price popup handlers write before InsertaLineaTicket reads it. The order matters because
 * InsertaLineaTicket reads the keyboard text before clearing it, and whether that text was empty
 * decides if a scale reading replaces the quantity.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using System.Data;
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.Persistence;
using pellaVo.WPF;
using static pellaVo.gsEnum;
using System.Windows.Controls;
using pellaVo.WebServer.Client;
using System.Windows.Media.Animation;
using gsCore = pellaVo.WPF.gsCore;

namespace EVTEREL
{
    public partial class cVenta : gsGenericData
    {
        /// <summary>
        /// newprecio overrides any other price and cantidad overrides the units. IsEnter chooses
        /// between the two decision paths, which differ only in how a price taken from
        /// DecomposeText is treated. The steps run in a fixed order: settle units and price, clear
        /// the input, check for a customer, read the scale, make sure a ticket exists, merge or add
        /// the line, update the display and popups, and finally renumber.
        /// </summary>
        protected void InsertaLineaTicket(string codigoarticulo, DataRow Row, decimal? newprecio, decimal? cantidad, bool IsEnter)
        {
            // Default of one unit, used whenever neither the decomposed entry nor cantidad gives a
            // number.
            decimal lineacantidad = 1;
            // The raw text is captured here because the input is cleared further down, yet both
            // the customer check and the scale decision still need what was typed.
            string _setImporteArticulo = _ContentKeyboardTicket.GetText();

            // The result carries optional Unidades and Importe; a null value means it was not
            // given, so the code falls back to one unit and the rate price.
            TextExtryInfo _cVenta = DecomposeText("", true);
            // Off the Enter path, a decomposed price survives only if the article's price rule
            // allows it.
            if (IsEnter == false)
            {
                if (_cVenta.Unidades != null)
                    lineacantidad = (decimal)_cVenta.Unidades;
                else
                    lineacantidad = 1;
                if (_cVenta.Importe != null)
                {
                    // Codes from ArticuloCambiarPrecio: 2 keeps the price, 0 drops it, and 1 keeps
                    // it only while the user holds UP_CAMBIARPRECIOS.
                    switch (ArticuloCambiarPrecio(Row))
                    {
                        case 2:
                            break;
                        case 0:
                            _cVenta.Importe = null;
                            break;
                        case 1:
                            if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_CAMBIARPRECIOS) == false)
                                _cVenta.Importe = null;
                            break;
                    }
                }
                // An explicit newprecio wins over any decomposed price.
                if (newprecio != null)
                    _cVenta.Importe = newprecio;
                // nuevo para fijar cantidad
                if (cantidad != null)
                {
                    // Type "2" articles take whole units only. Math.Round on a decimal rounds half
                    // to even, so 2.5 becomes 2 and 3.5 becomes 4.
                    if (Row.Field<string>("Tipo") == "2")
                        lineacantidad = Math.Round((decimal)cantidad);
                    else
                        lineacantidad = (decimal)cantidad;
                }
            }
            else
            {
                // On the Enter path a decomposed price is always discarded, so only newprecio can
                // set a custom price here.
                if (_cVenta.Unidades != null)
                    lineacantidad = (decimal)_cVenta.Unidades;
                else
                    lineacantidad = 1;

                if (newprecio != null)
                    _cVenta.Importe = newprecio;
                else
                    _cVenta.Importe = null;

                // nuevo para fijar cantidad
                if (cantidad != null)
                {
                    if (Row.Field<string>("Tipo") == "2")
                        lineacantidad = Math.Round((decimal)cantidad);
                    else
                        lineacantidad = (decimal)cantidad;
                }
            }
            // Me cargo la entrada de caja
            _ContentKeyboardTicket.ClearText();

            // When ProcesarCliente returns true for the captured text, the method stops here: the
            // input is already cleared and no line is added.
            if (ProcesarCliente(_setImporteArticulo) == true) return;

            // The scale is read only when no text was captured. For a weighed article,
            // SCA_ReadValue is given the chosen price, or the rate price for this article, and its
            // result replaces the quantity worked out above.
            if (_setImporteArticulo == null || _setImporteArticulo == "")
            {
                if (ArticuloPorPeso(Row) == true)
                {
                    if (_cVenta.Importe != null)
                        lineacantidad = SCA_ReadValue((decimal)_cVenta.Importe);
                    else
                        lineacantidad = SCA_ReadValue(cTicket.GetImporteArticulo(TarifasCollection[TarifaActual].Codigo, codigoarticulo));
                }
            }
            // The ticket is created lazily on the first line. When the CLNT/ARTICULOCOMENSALES
            // setting is "S", RecoverLineas runs on the new ticket before this line is added.
            if (TicketActual == null)
            {
                TicketActual = CrearNuevoTicket();
                if (gsConfigData.GetConfig("CLNT", "ARTICULOCOMENSALES") == "S")
                    RecoverLineas(TicketActual);
            }
            // If CrearNuevoTicket gives null, no line, display or popup work happens.
            if (TicketActual != null)
            {
                // Rounded again because the scale reading can be fractional; for example, 1.5
                // becomes 2.
                if (Row.Field<string>("Tipo") == "2")
                    lineacantidad = Math.Round(lineacantidad);

                gsTicketLinea gsTL = null;
                // When ConsolidarLineas is true, the search takes the first line that is not in
                // state "D", has the same article code and has the same unit price (the chosen
                // price, or else the rate price). The same article entered at 1.50 and then at
                // 2.00 therefore gives two lines.
                if (ConsolidarLineas() == true)
                {
                    for (int i = 0; i < TicketActual.GetLineasTicket().Count; i++)
                    {
                        if (TicketActual.GetLineasTicket()[i].Estado != "D")
                        {
                            if (TicketActual.GetLineasTicket()[i].CodigoArticulo == codigoarticulo)
                            {
                                if (_cVenta.Importe != null)
                                {
                                    if (_cVenta.Importe == TicketActual.GetLineasTicket()[i].ImporteArticulo)
                                    {
                                        gsTL = TicketActual.GetLineasTicket()[i];
                                        break;
                                    }
                                }
                                else
                                {
                                    if (cTicket.GetImporteArticulo(TarifasCollection[TarifaActual].Codigo, codigoarticulo) == TicketActual.GetLineasTicket()[i].ImporteArticulo)
                                    {
                                        gsTL = TicketActual.GetLineasTicket()[i];
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                if (gsTL != null)
                {
                    //Ya existe una linea con dicho producto en el ticket, incrementamos la cantidad
                    gsTL.Freeze();
                    // Units add up: an existing line with 2 units plus 3 gives 5. The price is
                    // rewritten with the same value that matched it.
                    gsTL.Unidades = gsTL.Unidades + lineacantidad;
                    if (_cVenta.Importe != null)
                        gsTL.ImporteArticulo = (decimal)_cVenta.Importe;
                    else
                        gsTL.ImporteArticulo = cTicket.GetImporteArticulo(TarifasCollection[TarifaActual].Codigo, codigoarticulo);
                    gsTL.UnFreeze();
                    // Finds the grid item that wraps this line, refreshes, and moves the grid to
                    // it.
                    foreach (gsGridViewItemLineaTicket GVI in gvTicket.Items)
                    {
                        if (GVI.ItemTicketLinea == gsTL)
                        {
                            Refresh();
                            gvTicket.GotoItem(GVI);
                        }
                    }
                }
                else
                {
                    //Nueva entrada de linea en el ticket
                    gsTicketLinea tl = TicketActual.AddLineaTicket();
                    tl.Freeze();
                    tl.CodigoArticulo = codigoarticulo;
                    tl.NombreArticulo = Row.Field<string>("Nombre");
                    if (_cVenta.Importe != null)
                        tl.ImporteArticulo = (decimal)_cVenta.Importe;
                    else
                        tl.ImporteArticulo = cTicket.GetImporteArticulo(TarifasCollection[TarifaActual].Codigo, codigoarticulo);
                    tl.Tarifa = TarifasCollection[TarifaActual].Codigo;
                    tl.Unidades = lineacantidad;
                    tl.UsuarioCreacion = Codigo_Usuario;
                    tl.ImagenArticulo = Row.Field<byte[]>("Imagen");
                    tl.FechaCreacion = DateTime.Now;
                    // The tax row is found by the primary key that GetImpuestoArticulo returns for
                    // this article and rate. Its Codigo, PorImpuesto and PorRecargo are copied
                    // onto the line.
                    DataRow dr = cTicket.gds_Impuestos.DatabaseTable.BindingSource.TheDataTable.Rows.Find(cTicket.GetImpuestoArticulo(codigoarticulo, TarifasCollection[TarifaActual].Codigo));
                    tl.CodigoImpuesto = dr.Field<string>("Codigo");
                    tl.PorcentajeIva = dr.Field<decimal>("PorImpuesto");
                    tl.PorcentajeRecargo = dr.Field<decimal>("PorRecargo");
                    // Only types "1" and "2" set Tipo and clear PerteneceA on the line, and type
                    // "2" also copies TipoPack. Other types leave those fields as AddLineaTicket
                    // created them.
                    switch (Row.Field<string>("Tipo"))
                    {
                        case "1":
                            tl.Tipo = "1";
                            tl.PerteneceA = null;
                            break;
                        case "2":
                            tl.Tipo = "2";
                            tl.TipoPack = Row.Field<string>("TipoPack");
                            tl.PerteneceA = null;
                            break;
                        default:
                            break;
                    }
                    tl.UnFreeze();
                    // añadir como en caja
                    gsGridViewItemLineaTicket glt = new gsGridViewItemLineaTicket();
                    glt.BeginInit();
                    glt.Width = 260;
                    glt.Height = 40;
                    glt.ItemText = codigoarticulo;
                    glt.ItemTicketLinea = tl;
                    glt.ItemOrder = gvTicket.Items.Count;
                    glt.OnLineaTicketDelete += new gsGridViewItemLineaTicket.LineaTicketDeleteHandler(LT_OnLineaTicketDelete);
                    glt.EndInit();

                    gvTicket.AddItem(glt);
                    Refresh();
                    gvTicket.GotoItem(glt);

                    // Pointing gsTL at the new line lets the pack, supplement and modifier popups
                    // below act on it.
                    gsTL = tl;
                }
                ConfirmarSonido();
                // The display shows the units from this entry only, not the merged total, together
                // with the unit price used.
                if (_cVenta.Importe != null)
                    VFD_Display(lineacantidad, Row.Field<string>("Nombre"), (decimal)_cVenta.Importe);
                else
                    VFD_Display(lineacantidad, Row.Field<string>("Nombre"), cTicket.GetImporteArticulo(TarifasCollection[TarifaActual].Codigo, codigoarticulo));
                // Pack articles open the pack chooser for the line. The article flags
                // FuerzaSuplementos and FuerzaModificadores set to "S" force their popups as well.
                if (Row.Field<string>("Tipo") == "2")
                {
                    ShowPack(codigoarticulo, gsTL);
                }

                if (Row.Field<string>("FuerzaSuplementos") == "S")
                {
                    ShowSuplementos(ticketActual, gsTL);
                }
                if (Row.Field<string>("FuerzaModificadores") == "S")
                {
                    ShowModificadores(ticketActual, gsTL);
                }

            }

            // Renumbering runs last, after every change to the lines and grid, and follows the
            // grid's item order.
            if (TicketActual != null)
                cTicket.zTicket.RenumerateLineas(TicketActual, gvTicket.Items);
        }

        /// <summary>
        /// Writes an article line into a given ticket without reading the keyboard, the scale or a
        /// custom price: the rate price is always used. No grid item is created and no renumbering
        /// happens here.
        /// </summary>
        protected void InsertaLineaTicketArticuloComensales(gsTicket ticket, string codigoarticulo, decimal cantidad, DataRow Row)
        {
            decimal lineacantidad = cantidad;

            if (ticket == null)
            {
                return;
            }
            if (ticket != null)
            {
                if (Row.Field<string>("Tipo") == "2")
                    lineacantidad = Math.Round(lineacantidad);

                gsTicketLinea gsTL = null;
                // Matches by article code alone, through GetLineaTicketByArticulo, with no price
                // or state comparison.
                gsTL = ticket.GetLineaTicketByArticulo(codigoarticulo);
                if (gsTL != null)
                {
                    //Ya existe una linea con dicho producto en el ticket, fijamos la cantidad
                    gsTL.Freeze();
                    // Units are replaced, not added: an existing 3 with cantidad 5 gives 5.
                    gsTL.Unidades = lineacantidad;
                    gsTL.ImporteArticulo = cTicket.GetImporteArticulo(TarifasCollection[TarifaActual].Codigo, codigoarticulo);
                    gsTL.UnFreeze();
                }
                else
                {
                    //Nueva entrada de linea en el ticket
                    gsTicketLinea tl = ticket.AddLineaTicket();
                    tl.Freeze();
                    tl.CodigoArticulo = codigoarticulo;
                    tl.NombreArticulo = Row.Field<string>("Nombre");
                    tl.ImporteArticulo = cTicket.GetImporteArticulo(TarifasCollection[TarifaActual].Codigo, codigoarticulo);
                    tl.Tarifa = TarifasCollection[TarifaActual].Codigo;
                    tl.Unidades = lineacantidad;
                    tl.UsuarioCreacion = Codigo_Usuario;
                    tl.ImagenArticulo = Row.Field<byte[]>("Imagen");
                    tl.FechaCreacion = DateTime.Now;
                    DataRow dr = cTicket.gds_Impuestos.DatabaseTable.BindingSource.TheDataTable.Rows.Find(cTicket.GetImpuestoArticulo(codigoarticulo, TarifasCollection[TarifaActual].Codigo));
                    tl.CodigoImpuesto = dr.Field<string>("Codigo");
                    tl.PorcentajeIva = dr.Field<decimal>("PorImpuesto");
                    tl.PorcentajeRecargo = dr.Field<decimal>("PorRecargo");
                    switch (Row.Field<string>("Tipo"))
                    {
                        case "1":
                            tl.Tipo = "1";
                            tl.PerteneceA = null;
                            break;
                        case "2":
                            tl.Tipo = "2";
                            tl.TipoPack = Row.Field<string>("TipoPack");
                            tl.PerteneceA = null;
                            break;
                        default:
                            break;
                    }
                    tl.UnFreeze();
                    gsTL = tl;
                }
                ConfirmarSonido();
                VFD_Display(lineacantidad, Row.Field<string>("Nombre"), cTicket.GetImporteArticulo(TarifasCollection[TarifaActual].Codigo, codigoarticulo));
                if (Row.Field<string>("Tipo") == "2")
                {
                    ShowPack(codigoarticulo, gsTL);
                }

                if (Row.Field<string>("FuerzaSuplementos") == "S")
                {
                    ShowSuplementos(ticketActual, gsTL);
                }
                if (Row.Field<string>("FuerzaModificadores") == "S")
                {
                    ShowModificadores(ticketActual, gsTL);
                }
            }
        }

        private void ConfirmarSonido()
        {
        }

        /// <summary>
        /// A delete raised from a grid item is forwarded to EliminarLinea with an empty first
        /// argument.
        /// </summary>
        private void LT_OnLineaTicketDelete(gsGridViewItemLineaTicket sender)
        {
            EliminarLinea("", sender);
        }

        /// <summary>
        /// Confirming with ButtonId 0 stores the new price in the current rate for the held article
        /// and then adds the line at that price. Any other button only gives focus back. The method
        /// always returns true.
        /// </summary>
        private bool cIF_Ta_CambioPrecioButtonClick(object sender, int ButtonId, decimal newvalue)
        {
            gsCore.FocusMain();
            _ContentKeyboardTicket.GainFocus();
            if (ButtonId == 0)
            {
                cTicket.SetImporteArticulo(TarifasCollection[TarifaActual].Codigo, this.PopupArticuloHold.PopupCodigo, newvalue);
                InsertaLineaTicket(this.PopupArticuloHold.PopupCodigo, ((gsGridViewItemArticulo)this.PopupArticuloHold.PopupObject).Row, newvalue, null, false);
            }
            return true;
        }

        /// <summary>
        /// Same as the rate variant, except the new price is used only on this ticket line and the
        /// rate is not touched.
        /// </summary>
        private bool cIF_Ti_CambioPrecioButtonClick(object sender, int ButtonId, decimal newvalue)
        {
            gsCore.FocusMain();
            _ContentKeyboardTicket.GainFocus();
            if (ButtonId == 0)
            {
                InsertaLineaTicket(this.PopupArticuloHold.PopupCodigo, ((gsGridViewItemArticulo)this.PopupArticuloHold.PopupObject).Row, newvalue, null, false);
            }
            return true;
        }

        public event TarifaChangedHandler OnTarifaChanged
        {
            // Events are backed by the _on<Event> fields; the raise methods check for null so
            // raising with no subscribers does nothing.
            add { _onTarifaChanged += value; }
            remove { _onTarifaChanged -= value; }
        }
        /// <summary>
        /// Subscribers get the rate's name, not its code.
        /// </summary>
        private void TarifaChanged(string nombre)
        {
            if (_onTarifaChanged != null)
            {
                _onTarifaChanged(nombre);
            }
        }

        public event ClienteChangedHandler OnClienteChanged
        {
            add { _onClienteChanged += value; }
            remove { _onClienteChanged -= value; }
        }
        private void ClienteChanged(string nombre)
        {
            if (_onClienteChanged != null)
            {
                _onClienteChanged(nombre);
            }
        }

        public event CrearArticuloHandler OnCrearArticulo
        {
            add { _onCrearArticulo += value; }
            remove { _onCrearArticulo -= value; }
        }
        private void CrearArticulo()
        {
            if (_onCrearArticulo != null)
            {
                _onCrearArticulo();
            }
        }

        public event DisableUIHandler OnDisableUI
        {
            add { _onDisableUI += value; }
            remove { _onDisableUI -= value; }
        }
        /// <summary>
        /// The article, family and parked-ticket grids and the keyboard are switched off before
        /// subscribers are told. EnableUI mirrors this step by step.
        /// </summary>
        private void DisableUI()
        {
            gvAparcados.Enabled = false;
            gvArticulos.Enabled = false;
            gvFamilias.Enabled = false;
            _ContentKeyboardTicket.IsEnabled = false;
            if (_onDisableUI != null)
            {
                _onDisableUI();
            }
        }

        public event EnableUIHandler OnEnableUI
        {
            add { _onEnableUI += value; }
            remove { _onEnableUI -= value; }
        }
        private void EnableUI()
        {
            gvAparcados.Enabled = true;
            gvArticulos.Enabled = true;
            gvFamilias.Enabled = true;
            _ContentKeyboardTicket.IsEnabled = true;
            if (_onEnableUI != null)
            {
                _onEnableUI();
            }
       }

        /// <summary>
        /// The family and the rate code are saved before the collections are rebuilt, so that both
        /// can be restored afterwards. The rate is found again by code in the reloaded collection,
        /// and TarifaChanged is raised only when that code is found. Families are then rebuilt and
        /// the old family selected, line deletion follows UP_BORRARLINEAS, devices are reloaded and
        /// initialised, and parked tickets are listed again.
        /// </summary>
        public void ConfiguracionButtonClick()
        {
            cTicket.ReloadDatabaseConnections();
            string OldFamily = PageFamiliaActual.Familia;
            string OldRateCode = TarifasCollection[TarifaActual].Codigo;
            gvFamilias.ClearItems();
            gvArticulos.ClearItems();
            ResetArticulos();
            FillTarifasCollection();
            foreach (ArticulosTarifas sTarifa in TarifasCollection)
            {
                if (sTarifa.Codigo == OldRateCode)
                {
                    TarifaActual = TarifasCollection.IndexOf(sTarifa);
                    TarifaChanged(TarifasCollection[TarifaActual].Nombre);
                }
            }
            CreateFamilias();
            Force_Seleccion_Familia(OldFamily);
            if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_BORRARLINEAS))
                gvTicket.AllowDeleting = true;
            else
                gvTicket.AllowDeleting = false;
            LoadDevices();
            InitializeDevices();
            FillTicketsAparcados();
        }

        /// <summary>
        /// The parent window is switched off and the rate popup is placed below the button that
        /// raised the click.
        /// </summary>
        public void TarifaButtonClick(object sender)
        {
            ((Window)WindowParent).IsEnabled = false;
            gsCore.RepositionPopup(PopupTarifas, (UIElement)sender, gsCore.PopupAlignEnum.Bottom);
            PopupTarifas.IsOpen = true;
        }

        /// <summary>
        /// The selection handler is attached before CreateLayout shows the card; the card is closed
        /// and dropped after CreateLayout returns.
        /// </summary>
        public void ClienteButtonClick(object sender)
        {
            cPopup_Clientes cPopup = new cPopup_Clientes(WindowParent);
            cPopup.CardCaption = gsLanguaje.GetLanguajeString("Seleccionar Cliente");
            cPopup.CardKind = CardKind.Custom;
            cPopup.CardParent = this.WindowParent;
            cPopup.ClienteButtonClick += new cPopup_Clientes.ClienteButtonClickHandler(cIF_Sc_ClienteButtonClick);
            cPopup.CreateLayout("main");
            cPopup.Close();
            cPopup = null;
        }
        /// <summary>
        /// ButtonId 0 assigns the customer, creating a ticket first if there is none, the same way
        /// InsertaLineaTicket does. ButtonId 1 clears the customer only when one is set and the
        /// user confirms. The method always returns true.
        /// </summary>
        private bool cIF_Sc_ClienteButtonClick(object sender, int ButtonId, string cliente)
        {
            switch (ButtonId)
            {
                case 0:
                    if (TicketActual != null)
                    {
                        Cambiar_Cliente(cliente);
                    }
                    else
                    {
                        TicketActual = CrearNuevoTicket();
                        if (gsConfigData.GetConfig("CLNT", "ARTICULOCOMENSALES") == "S")
                            RecoverLineas(TicketActual);
                        if (TicketActual != null)
                        {
                            Cambiar_Cliente(cliente);
                        }
                    }
                    break;
                case 1:
                    if (TicketActual != null)
                    {
                        if (TicketActual.GetCabecera().Cliente != "" && TicketActual.GetCabecera().Cliente != null)
                        {
                            ((Window)((cPopup_Clientes)sender).WindowParent).IsEnabled = false;
                            bool? result = new gsAbstractMessage(((cPopup_Clientes)sender).WindowParent)
                            {
                                Kind = gsMessage.MensajeKind.Custom,
                                Message = gsLanguaje.GetLanguajeString("¿Desea eliminar la asignación de cliente al ticket?. Esta operación no elimina el descuento del ticket."),
                                StackTrace = ""
                            }.Run(((cPopup_Clientes)sender).WindowParent);
                            // Only an explicit true clears the customer; false or null, when the
                            // message is dismissed, leaves it unchanged.
                            if (result == true && result != null)
                            {
                                TicketActual.GetCabecera().Freeze();
                                TicketActual.GetCabecera().Cliente = "";
                                TicketActual.GetCabecera().Cliente_Nombre = "";
                                TicketActual.GetCabecera().UnFreeze();
                            }
                            ((Window)((cPopup_Clientes)sender).WindowParent).IsEnabled = true;
                            _ContentKeyboardTicket.GainFocus();
                        }
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// Does nothing when the code matches no customer. Otherwise, with the header frozen, it
        /// copies the code and name, switches rate when either the active rate or the ticket's rate
        /// differs from the customer's, and applies a non-empty customer discount as a footer
        /// discount.
        /// </summary>
        public void Cambiar_Cliente(string cliente)
        {
            DataRow drCte = null;
            drCte = cTicket.GetClienteByCodigo(cliente);
            if (drCte != null)
            {
                TicketActual.GetCabecera().Freeze();
                TicketActual.GetCabecera().Cliente = drCte.Field<string>("Codigo");
                TicketActual.GetCabecera().Cliente_Nombre = drCte.Field<string>("Nombre");
                if (!drCte.IsNull("Tarifa") && drCte.Field<string>("Tarifa") != "")
                {
                    if (TarifasCollection[TarifaActual].Codigo != drCte.Field<string>("Tarifa") || TicketActual.GetCabecera().Tarifa != drCte.Field<string>("Tarifa"))
                    {
                       // Cambiar_Tarifa does not set TarifaActual itself, so the index is stored
                       // here, and only when the code was found.
                       int nuevaTarifa = Cambiar_Tarifa(drCte.Field<string>("Tarifa"));
                       if (nuevaTarifa != -1)
                           TarifaActual = nuevaTarifa;
                    }
                }
                if (!drCte.IsNull("Descuento") && drCte.Field<string>("Descuento") != "")
                {
                    cTicket.Cambiar_Descuento_Pie(TicketActual, drCte.Field<string>("Descuento"));
                }
                TicketActual.GetCabecera().UnFreeze();
            }
        }

        /// <summary>
        /// Returns the index of the rate whose code matches, or -1. The loop does not break, so
        /// with duplicate codes the last match is used. TarifaChanged fires only when the index
        /// differs from TarifaActual, but the ticket's rate is always changed once a match is
        /// found.
        /// </summary>
        public int Cambiar_Tarifa(string codigo)
        {
            int ct = -1;
            foreach (ArticulosTarifas sTarifa in TarifasCollection)
            {
                if (sTarifa.Codigo == codigo)
                {
                    ct = TarifasCollection.IndexOf(sTarifa);
                }
            }
            // With no match ct stays -1 and nothing is changed.
            if (ct == -1)
                return ct;
            if (ct != TarifaActual)
            {
                TarifaChanged(TarifasCollection[ct].Nombre);
            }
            cTicket.Cambiar_Tarifa_Ticket(TicketActual, codigo);
            return ct;
        }

        /// <summary>
        /// Resolves the typed entry first as a barcode, then as an article code. If neither
        /// matches, it offers to create the article. An empty or null input returns at once.
        /// </summary>
        public void ProcesarProducto()
        {
            string _producto = "";

            string Entrada = _ContentKeyboardTicket.GetText();
            if (Entrada == null | Entrada == "") return;
            else
            {
                TextExtryInfo _cVenta = DecomposeText("", false);

                // The decomposed product text is checked for a customer entry before any article
                // lookup.
                if (ProcesarCliente(_cVenta.Producto) == true) return;

                #region Existen producto.
                decimal? Unidades;
                Unidades = 1;
                _producto = _cVenta.Producto;
                if (_cVenta.Unidades != null)
                    Unidades = (decimal)_cVenta.Unidades;
                else Unidades = 1;

                // The barcode is tried first, so a value that is both a barcode and an article
                // code resolves through the barcode.
                DataRow row_codbarra = cTicket.GetArticuloByCodigoBarras(_producto);
                if (row_codbarra != null)
                {
                    bool hitours = this.ArticuloHasChildren(row_codbarra);
                    _ContentKeyboardTicket.ClearText();
                    // Articles with variants open the picker first; the typed units are passed on
                    // to the picker path.
                    if (hitours == true)
                    {
                        ProcesaArticuloPadre(row_codbarra, (decimal)Unidades);
                    }
                    else
                    {
                        // A free-price article needs the price popup to be confirmed; if it is
                        // cancelled, no line is added. IsEnter is true, so any decomposed price is
                        // dropped and only NUEVOPRECIO applies.
                        if (ArticuloCambiarPrecio(row_codbarra) == 2)
                        {
                            if (this.ForzarCambioPrecio() == true)
                            {
                                InsertaLineaTicket(row_codbarra.Field<string>("Codigo"), row_codbarra, NUEVOPRECIO, (decimal)Unidades, true);
                            }
                        }
                        else
                        {
                            InsertaLineaTicket(row_codbarra.Field<string>("Codigo"), row_codbarra, null, (decimal)Unidades, true);
                        }
                    }
                    _ContentKeyboardTicket.ClearText();
                    return;
                }
                DataRow dr = cTicket.GetArticuloByCodigo(_producto);
                if (dr != null)
                {
                    bool goHijos = this.ArticuloHasChildren(dr);
                    _ContentKeyboardTicket.ClearText();
                    if (goHijos == true)
                    {
                        ProcesaArticuloPadre(dr, (decimal)Unidades);
                    }
                    else
                    {
                        if (ArticuloCambiarPrecio(dr) == 2)
                        {
                            if (this.ForzarCambioPrecio() == true)
                            {
                                InsertaLineaTicket(dr.Field<string>("Codigo"), dr, NUEVOPRECIO, (decimal)Unidades, true);
                            }
                        }
                        else
                        {
                            InsertaLineaTicket(dr.Field<string>("Codigo"), dr, null, (decimal)Unidades, true);
                        }
                    }
                    _ContentKeyboardTicket.ClearText();
                    return;
                }
                #endregion

                #region No existe producto.
                ((Window)WindowParent).IsEnabled = false;
                bool? result = new gsAbstractMessage(this.WindowParent)
                {
                    Kind = gsMessage.MensajeKind.Custom,
                    Message = gsLanguaje.GetLanguajeString("No existe el producto que está buscando.\n¿Desea crearlo ahora?"),
                    StackTrace = ""
                }.Run(this.WindowParent);
                ((Window)WindowParent).IsEnabled = true;
                _ContentKeyboardTicket.GainFocus();

                // Only an explicit true raises OnCrearArticulo. The input is cleared in both
                // branches.
                if (result == true && result != null)
                {
                    _ContentKeyboardTicket.ClearText();
                    CrearArticulo();
                }
                else _ContentKeyboardTicket.ClearText();

                #endregion
            }
        }

        /// <summary>
        /// Shows the ticket price popup and returns the CreateLayout result cast to Boolean. Its
        /// handler sets NUEVOPRECIO to the entered value on ButtonId 0 and to 0 on any other
        /// button, so callers read NUEVOPRECIO only after a true return.
        /// </summary>
        protected bool ForzarCambioPrecio()
        {
            cVenta_CambioPrecio cArtPrecio = new cVenta_CambioPrecio(this.WindowParent);
            cArtPrecio.CardCaption = gsLanguaje.GetLanguajeString("Modificar precio en ticket");
            cArtPrecio.CardKind = CardKind.Custom;
            cArtPrecio.CardParent = this.WindowParent;
            cArtPrecio.CambioPrecioButtonClick += new cVenta_CambioPrecio.CambioPrecioButtonClickHandler(cIF_Ti_CambioPrecioButtonClick1);

            Boolean args = (Boolean)cArtPrecio.CreateLayout("main");
            cArtPrecio.Close();
            cArtPrecio = null;
            return args;
        }

        /// <summary>
        /// Like ForzarCambioPrecio, but on confirmation the handler also writes the price into the
        /// current rate for the held article code.
        /// </summary>
        protected bool ForzarCambioPrecioEnTarifa()
        {
            cVenta_CambioPrecio cArtPrecio = new cVenta_CambioPrecio(this.WindowParent);
            cArtPrecio.CardCaption = gsLanguaje.GetLanguajeString("Modificar precio en Tarifa y Ticket");
            cArtPrecio.CardKind = CardKind.Custom;
            cArtPrecio.CardParent = this.WindowParent;
            cArtPrecio.CambioPrecioButtonClick += new cVenta_CambioPrecio.CambioPrecioButtonClickHandler(cIF_Ta_CambioPrecioButtonClick1);

            Boolean args = (Boolean)cArtPrecio.CreateLayout("main");
            cArtPrecio.Close();
            cArtPrecio = null;
            return args;
        }

        private bool cIF_Ti_CambioPrecioButtonClick1(object sender, int ButtonId, decimal newvalue)
        {
            gsCore.FocusMain();
            _ContentKeyboardTicket.GainFocus();
            if (ButtonId == 0)
            {
                this.NUEVOPRECIO = newvalue;
            }
            else
            {
                this.NUEVOPRECIO = 0;
            }
            return true;
        }

        private bool cIF_Ta_CambioPrecioButtonClick1(object sender, int ButtonId, decimal newvalue)
        {
            gsCore.FocusMain();
            _ContentKeyboardTicket.GainFocus();
            if (ButtonId == 0)
            {
                cTicket.SetImporteArticulo(TarifasCollection[TarifaActual].Codigo, this.PopupArticuloHold.PopupCodigo, newvalue);
                this.NUEVOPRECIO = newvalue;
            }
            else
            {
                this.NUEVOPRECIO = 0;
            }
            return true;
        }

        /// <summary>
        /// Maps PrecioLibre to a price rule: "S" gives 2 (free price), "N" gives 0 (fixed), and "U"
        /// gives 1 only when the user holds UP_CAMBIARPRECIOS, otherwise 0. Null and any other
        /// value give 0.
        /// </summary>
        protected int ArticuloCambiarPrecio(DataRow row)
        {
            switch (row.Field<string>("PrecioLibre"))
            {
                case "S":
                    return 2;
                case "N":
                    return 0;
                case "U":
                    if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_CAMBIARPRECIOS))
                        return 1;
                    return 0;
            }
            return 0;
        }

        /// <summary>
        /// A null HasChildren counts as no variants; only "S" counts as yes.
        /// </summary>
        protected bool ArticuloHasChildren(DataRow row)
        {
            bool haschildren = false;
            if (!row.IsNull("HasChildren"))
            {
                if (row.Field<string>("HasChildren") == "S")
                    haschildren = true;
            }
            return haschildren;
        }

        /// <summary>
        /// True only for a non-null row whose Balanza is "S".
        /// </summary>
        protected bool ArticuloPorPeso(DataRow row)
        {
            if (row != null)
            {
                if (row.Field<string>("Balanza") == "S")
                    return true;
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Shows the variant picker for the parent's code and returns the picker's NEWROW after
        /// closing it. Callers handle a null result, which means nothing was inserted.
        /// </summary>
        private DataRow InternalProcesaArticuloPadre(DataRow row, decimal cantidad)
        {
            cVentaArticulosGenera objArticulos = new cVentaArticulosGenera(this.WindowParent);
            objArticulos.Master = row.Field<string>("Codigo");
            objArticulos.CardCaption = gsLanguaje.GetLanguajeString("Seleccionar Diferenciación");
            objArticulos.CardKind = CardKind.Custom;
            objArticulos.CardParent = this.WindowParent;
            objArticulos.CreateLayout("main");
            DataRow dr = objArticulos.NEWROW;
            objArticulos.Close();
            objArticulos = null;
            return dr;
        }

        /// <summary>
        /// The weighed test uses the parent row, yet both branches make the same call, with the
        /// given quantity only when nothing is typed and not on Enter, so a typed entry decides the units.
        /// </summary>
        protected void ProcesaArticuloPadre(DataRow row, decimal cantidad)
        {
            decimal? unidades = string.IsNullOrEmpty(_ContentKeyboardTicket.GetText()) ? (decimal?)cantidad : null;
            DataRow dr = InternalProcesaArticuloPadre(row, cantidad);
            // No line is added unless a variant row comes back.
            if (dr != null)
            {
                // The price rule is read from the chosen variant row, not from the parent row, so
                // a free-price variant asks for a price even under a fixed-price parent.
                if (ArticuloCambiarPrecio(dr) == 2)
                {
                    if (ForzarCambioPrecio() == true)
                    {
                        if (ArticuloPorPeso(row))
                        {
                            InsertaLineaTicket(dr.Field<string>("Codigo"), dr, NUEVOPRECIO, unidades, false);
                        }
                        else
                        {
                            InsertaLineaTicket(dr.Field<string>("Codigo"), dr, NUEVOPRECIO, unidades, false);
                        }
                    }
                }
                else
                {
                    if (ArticuloPorPeso(row))
                    {
                        InsertaLineaTicket(dr.Field<string>("Codigo"), dr, null, unidades, false);
                    }
                    else
                    {
                        InsertaLineaTicket(dr.Field<string>("Codigo"), dr, null, unidades, false);
                    }
                }
            }
        }
    }
}
