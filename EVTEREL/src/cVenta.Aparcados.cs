/*
 * Handles the sales screen's parent articles that need a price change, creates new tickets and
 * builds the grid of parked tickets. A parent article first goes through
 * InternalProcesaArticuloPadre. The resulting row is then either inserted straight away with
 * NUEVOPRECIO, or stored in __NEWROW for a price-change card whose button callbacks insert it
 * later. CrearNuevoTicket and FillButtonsWithTicketsAparcados both branch on the CLNT settings
 * ZONASSINO and FORZARMESASINO. Without zones, tickets are built directly and shown one button
 * each. With zones, the grid shows one button per zone, and forced tables send ticket creation
 * through a zones-and-positions window.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using pellaVo;
using pellaVo.Data;
using pellaVo.Persistence;
using pellaVo.Abstract;
using pellaVo.WPF;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Threading;
using System.Windows.Media.Effects;
using pellaVo.Devices;
using gsCore = pellaVo.WPF.gsCore;

namespace EVTEREL
{
    public partial class cVenta : gsGenericData
    {
        #region MÉTODOS PRIVADOS

        protected void ProcesaArticuloPadre(DataRow row, decimal cantidad, bool CambiarPrecioEnTarifa)
        {
            // A null result means the article produced nothing to insert, and the method does
            // nothing more.
            DataRow resultrow = InternalProcesaArticuloPadre(row, cantidad);
            if (resultrow != null)
            {
                // The flag only chooses which confirmation check runs. Either way, a line is
                // inserted here only when that check returns true, using the NUEVOPRECIO field
                // rather than a value returned by the check.
                if (CambiarPrecioEnTarifa == true)
                {
                    if (ForzarCambioPrecioEnTarifa())
                    {
                        if (ArticuloPorPeso(row))
                        {
                            InsertaLineaTicket(resultrow.Field<string>("Codigo"), resultrow, NUEVOPRECIO, null, false);
                        } 
                        else
                        {
                            InsertaLineaTicket(resultrow.Field<string>("Codigo"), resultrow, NUEVOPRECIO, null, false);
                        }
                    }
                }
                else
                {
                    if (ForzarCambioPrecio())
                    {
                        if (ArticuloPorPeso(row))
                        {
                            InsertaLineaTicket(resultrow.Field<string>("Codigo"), resultrow, NUEVOPRECIO, null, false); 
                        }
                        else
                        {
                            InsertaLineaTicket(resultrow.Field<string>("Codigo"), resultrow, NUEVOPRECIO, null, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Variant driven by a code: 1 opens a card that changes the price only on the ticket, 2
        /// opens one that also changes it in the current tarifa. Any other value stores the row and
        /// opens nothing.
        /// </summary>
        protected void ProcesaArticuloPadre(DataRow row, decimal cantidad, int cambioprecio)
        {
            DataRow resultrow = InternalProcesaArticuloPadre(row, cantidad);
            if (resultrow != null)
            {
                // The card callbacks receive only a button id and a price, so they read the row to
                // insert from this field. It must be set before the card is created.
                __NEWROW = resultrow;
                switch (cambioprecio)
                {
                    case 1:
                        cVenta_CambioPrecio wp = new cVenta_CambioPrecio(WindowParent);
                        wp.CardCaption = gsLanguaje.GetLanguajeString("Modificar precio en ticket");
                        wp.CardKind = gsEnum.CardKind.Custom;
                        wp.CardParent = WindowParent;
                        // The handler is attached before CreateLayout, so a button pressed while
                        // the card is shown reaches cIF_Ti_CambioPrecioButtonPadreClick.
                        wp.CambioPrecioButtonClick += new cVenta_CambioPrecio.CambioPrecioButtonClickHandler(cIF_Ti_CambioPrecioButtonPadreClick);
                        wp.CreateLayout("main");
                        wp.Close();
                        wp = null;
                        break;
                    case 2:
                        cVenta_CambioPrecio wp2 = new cVenta_CambioPrecio(this.WindowParent);
                        wp2.CardCaption = gsLanguaje.GetLanguajeString("Modificar precio en tarifa y en ticket");
                        wp2.CardKind = gsEnum.CardKind.Custom;
                        wp2.CardParent = WindowParent;
                        wp2.CambioPrecioButtonClick += new cVenta_CambioPrecio.CambioPrecioButtonClickHandler(cIF_Ta_CambioPrecioButtonPadreClick);
                        wp2.CreateLayout("main");
                        wp2.Close();
                        wp2 = null;
                        break;
                }
            }
        }

        /// <summary>
        /// Callback for the tarifa-and-ticket card. Button 0 first stores newvalue as the article's
        /// price in the current tarifa, then inserts the __NEWROW line at that price. Any other
        /// button inserts nothing. It always returns true.
        /// </summary>
        bool cIF_Ta_CambioPrecioButtonPadreClick(object sender, int ButtonId, decimal newvalue)
        {
            // Focus goes back to the ticket keyboard before the button is checked, so it is
            // restored even when the card is cancelled.
            gsCore.FocusMain();
            _ContentKeyboardTicket.GainFocus();
            if (ButtonId == 0)
            {
                cTicket.SetImporteArticulo(TarifasCollection[TarifaActual].Codigo, __NEWROW.Field<string>("Codigo"), newvalue);
                InsertaLineaTicket(__NEWROW.Field<string>("Codigo"), __NEWROW, newvalue, null, false);
            }
            return true;
        }
        /// <summary>
        /// Same as the tarifa callback, but button 0 only inserts the line at newvalue and leaves
        /// the tarifa price unchanged.
        /// </summary>
        bool cIF_Ti_CambioPrecioButtonPadreClick(object sender, int ButtonId, decimal newvalue)
        {
            gsCore.FocusMain();
            _ContentKeyboardTicket.GainFocus();
            if (ButtonId == 0)
            {
                InsertaLineaTicket(__NEWROW.Field<string>("Codigo"), __NEWROW, newvalue, null, false);
            }
            return true;
        }


        /// <summary>
        /// Returns the ticket the user will work on, or null when creation is blocked or the user
        /// cancels.
        /// </summary>
        public gsTicket CrearNuevoTicket()
        {
            // In demo mode, once 20 tickets exist for today (20 >= 20), a message is shown and no
            // ticket is created.
            if (cCore.IsDemo && cTicket.zTicket.NumeroTicketsDiario() >= 20)
            {
                ((Window)WindowParent).IsEnabled = false;
                // The parent window is disabled while the message runs and enabled again
                // afterwards, then keyboard focus returns to the ticket.
                new gsAbstractMessage(WindowParent)
                {
                    Kind = gsMessage.MensajeKind.Information,
                    Message = gsLanguaje.GetLanguajeString("Ya ha realizado 20 tickets hoy.\nLa versión de demostración sólo permite 20 tickets por día."),
                    StackTrace = ""
                }.Run(WindowParent);
                ((Window)WindowParent).IsEnabled = true;
                _ContentKeyboardTicket.GainFocus();
                return null;
            }
            string vZONASSINO = gsConfigData.GetConfig("CLNT", "ZONASSINO");
            // Any value other than "S", including a missing setting, creates a ticket with no zone
            // or table.
            if (vZONASSINO != "S")
            {
                // Diners are reset to 1 before PreTicketCreationActions; a false result from that
                // call aborts with null.
                _Comensales = 1;
                if (!PreTicketCreationActions()) return null;
                var tt = new gsTicket();
                // The header fields are assigned between Freeze and UnFreeze; new header fields
                // belong inside that pair.
                tt.GetCabecera().Freeze();
                string caja = gsConfigData.GetConfig("CAJA", "CAJA");
                // An empty or missing till code falls back to "01", and that code is used both for
                // the number and for the header.
                if (caja == null || caja == "") caja = "01";
                tt.GetCabecera().Caja = caja;
                // The number comes from NextTicket for this till. TakeTicket is called only after
                // the ticket is in the parked list, with the same till and number.
                tt.GetCabecera().Numticket = cTicket.zTicket.NextTicket(caja);
                tt.GetCabecera().Estado = "P";
                tt.GetCabecera().Tipo = "N";
                tt.GetCabecera().FechaCreacion = DateTime.Now;
                tt.GetCabecera().UsuarioCreacion = Codigo_Usuario;
                tt.GetCabecera().UsuarioCreacion_Nombre = Nombre_Usuario;
                tt.GetCabecera().UsuarioCreacion_Foto = Foto_Usuario;
                tt.GetCabecera().Tarifa = TarifasCollection[TarifaActual].Codigo;
                tt.GetCabecera().Tarifa_Nombre = TarifasCollection[TarifaActual].Nombre;
                tt.GetCabecera().Comensales = _Comensales;
                tt.GetCabecera().UnFreeze();
                cTicket.zTicket.TicketsAparcados.Add(tt);
                cTicket.zTicket.TakeTicket(tt.GetCabecera().Caja, tt.GetCabecera().Numticket, caja);
                // Runs last, on a ticket that is already parked and numbered.
                PrecreateArticuloComensales(tt);
                return tt;
            }
            else
            {
                string _FORZARMESASINO = gsConfigData.GetConfig("CLNT", "FORZARMESASINO");
                // Only the exact value "N" allows tickets without a table. Any other value,
                // including null, forces choosing a table in the window below.
                if (_FORZARMESASINO == "N")
                {
                    _Comensales = 1;
                    if (!PreTicketCreationActions()) return null;
                    var tt = new gsTicket();
                    tt.GetCabecera().Freeze();
                    string caja = gsConfigData.GetConfig("CAJA", "CAJA");
                    if (caja == null || caja == "") caja = "01";
                    tt.GetCabecera().Caja = caja;
                    tt.GetCabecera().Numticket = cTicket.zTicket.NextTicket(caja);
                    tt.GetCabecera().Estado = "P";
                    tt.GetCabecera().Tipo = "N";
                    tt.GetCabecera().FechaCreacion = DateTime.Now;
                    tt.GetCabecera().UsuarioCreacion = Codigo_Usuario;
                    tt.GetCabecera().UsuarioCreacion_Nombre = Nombre_Usuario;
                    tt.GetCabecera().UsuarioCreacion_Foto = Foto_Usuario;
                    tt.GetCabecera().Tarifa = TarifasCollection[TarifaActual].Codigo;
                    tt.GetCabecera().Tarifa_Nombre = TarifasCollection[TarifaActual].Nombre;
                    tt.GetCabecera().Comensales = _Comensales;
                    tt.GetCabecera().UnFreeze();
                    cTicket.zTicket.TicketsAparcados.Add(tt);
                    cTicket.zTicket.TakeTicket(tt.GetCabecera().Caja, tt.GetCabecera().Numticket, caja);
                    PrecreateArticuloComensales(tt);
                    return tt;
                }
                else
                {
                    string caja = gsConfigData.GetConfig("CAJA", "CAJA");
                    if (caja == null || caja == "") caja = "01";
                    gsWindowCardPuestos wCP = new gsWindowCardPuestos(WindowParent);
                    // The window runs in multi-environment mode when _MultiTPV is 1 or
                    // LoadDeviceNNO returns a device.
                    if (cCore._MultiTPV == 1 || dDevices.LoadDeviceNNO() != null)
                    {
                        wCP.MultiEnvironment = true;
                    }
                    else
                    {
                        wCP.MultiEnvironment = false;
                    }
                    // Data sources and handlers are set between BeginInit and EndInit, so the
                    // window starts with zones, positions, parked tickets and all callbacks in
                    // place.
                    wCP.BeginInit();
                    // Whether the user may discard tickets in the window follows the
                    // UP_BORRARTICKET permission.
                    wCP._CanUserDescartar = cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_BORRARTICKET);
                    wCP.RowsZonas = cTicket.gds_Zonas.DatabaseTable.BindingSource.TheDataTable.Rows;
                    wCP.RowsPuestos = cTicket.gds_Puestos.DatabaseTable.BindingSource.TheDataTable.Rows;
                    wCP.RowsTickets = cTicket.zTicket.TicketsAparcados;
                    wCP.OnContainerViewItemCreateClick += new gsWindowCardPuestos.ContainerViewItemCreateClick(gWCP_OnContainerViewItemCreateClick);
                    wCP.OnContainerViewItemRecoverClick += new gsWindowCardPuestos.ContainerViewItemRecoverClick(gWCP_OnContainerViewItemRecoverClick);
                    wCP.OnContainerViewItemProformaClick += new gsWindowCardPuestos.ContainerViewItemProformaClick(gWCP_OnContainerViewItemProformaClick);
                    wCP.OnContainerViewItemSaveTicket += new gsWindowCardPuestos.ContainerViewItemSaveTicket(gWCP_OnContainerViewItemSaveTicket);
                    wCP.OnContainerViewItemMoveTicket += new gsWindowCardPuestos.ContainerViewItemMoveTicket(gWCP_OnContainerViewItemMoveTicket);
                    wCP.OnContainerViewItemAddTicket += new gsWindowCardPuestos.ContainerViewItemAddTicket(gWCP_OnContainerViewItemAddTicket);
                    wCP.OnContainerViewItemRefreshTickets += new gsWindowCardPuestos.ContainerViewItemRefreshTickets(gWCP_OnContainerViewItemRefreshTickets);
                    wCP.OnContainerViewItemDesbloquearClick += new gsWindowCardPuestos.ContainerViewItemDesbloquearClick(gWCP_OnContainerViewItemDesbloquearClick);
                    wCP.ForzarMesa = true;
                    wCP.EndInit();
                    // The first zone row is selected at start; with no zones, the selected zone is
                    // an empty string.
                    if (cTicket.gds_Zonas.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
                    {
                        wCP.ZonaActual = cTicket.gds_Zonas.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<string>("Codigo");
                    }
                    else
                    {
                        wCP.ZonaActual = "";
                    }
                    wCP.Run();
                    // ShowDialog returns a nullable bool, so both true and null count as accepted.
                    // Only an explicit false returns null.
                    if (wCP.ShowDialog() != false)
                    {
                        // After the chosen ticket's lines are loaded, the loop selects the tarifa
                        // whose code matches the ticket header. If no code matches, TarifaActual
                        // stays as it was. If several match, the last one wins.
                        RecoverLineas(wCP.TicketActual);
                        foreach (var tt in TarifasCollection)
                        {
                            if (tt.Codigo == wCP.TicketActual.GetCabecera().Tarifa)
                            {
                                TarifaActual = TarifasCollection.IndexOf(tt);
                                TarifaChanged(TarifasCollection[TarifaActual].Nombre);
                            }
                        }
                    }
                    else
                    {
                        return null;
                    }
                    return wCP.TicketActual;
                }
            }
        }

        /// <summary>
        /// Reloads the parked-ticket list when the window asks for a refresh, but, unlike
        /// FillTicketsAparcados, does not rebuild the grid buttons.
        /// </summary>
        void gWCP_OnContainerViewItemRefreshTickets(object sender)
        {
            ResetTicketsAparcados();
            cTicket.zTicket.FillTicketsAparcados();
        }

        /// <summary>
        /// Full reload: clears the parked tickets, fills them from the store and then rebuilds the
        /// grid from the new list.
        /// </summary>
        public void FillTicketsAparcados()
        {
            ResetTicketsAparcados();
            cTicket.zTicket.FillTicketsAparcados();
            FillButtonsWithTicketsAparcados();
        }

        protected void FillButtonsWithTicketsAparcados()
        {
            //Leemos del config la configuración de la POS respecto a las zonas y si se fuerzan o no las mesas..
            string vZONASSINO = gsConfigData.GetConfig("CLNT", "ZONASSINO");
            if (vZONASSINO != "S")
            {
                // Without zones, each parked ticket gets its own button. The collection is rebuilt
                // while the grid is frozen and swapped in with ReplaceItems.
                gvAparcados.Freeze();
                BotonesAparcados.Clear();
                foreach (var gt in cTicket.zTicket.TicketsAparcados)
                {
                    AddTicketAparcado(gt.GetCabecera().Numticket.ToString(), gt);
                }
                gvAparcados.ReplaceItems(BotonesAparcados);
                gvAparcados.UnFreeze();

            }
            else
            {
                gvAparcados.Freeze();
                BotonesAparcados.Clear();
                string _FORZARMESASINO = gsConfigData.GetConfig("CLNT", "FORZARMESASINO");
                if (_FORZARMESASINO == "N")
                {
                    // The "Sin zona" button has an empty code, so AddZona marks it as occupied
                    // when any parked ticket has an empty Zona. It is added only when tables are
                    // not forced, matching CrearNuevoTicket.
                    AddZona("", gsLanguaje.GetLanguajeString("Sin zona"), null);
                }
                foreach (DataRow dr in cTicket.gds_Zonas.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    AddZona(dr.Field<string>("Codigo"), dr.Field<string>("Nombre"), dr);
                }
                gvAparcados.ReplaceItems(BotonesAparcados);
                gvAparcados.UnFreeze();
            }
        }

        /// <summary>
        /// Ticket buttons use a 4-column layout, switched only when the grid is not already at 4
        /// columns.
        /// </summary>
        private gsGridViewItemArticulo AddTicketAparcado(string codigo, gsTicket ticket)
        {
            if (gvAparcados.GridCols != 4)
            {
                gvAparcados.GridCols = 4;
                gvAparcados.GridItemsWidth = 85;
            }
            gsGridViewItemArticulo nBoton = new gsGridViewItemArticulo();
            nBoton.BeginInit();
            nBoton.Width = 80;
            nBoton.Height = 40;
            nBoton.ItemCodigo = codigo;
            string cja = "";
            try
            {
                // A numeric till code is padded to two digits: till "2" with code "57" gives
                // "02/000057". A non-numeric till shows "00/". The code itself is converted
                // outside the try, so it must be numeric.
                int icaja = Convert.ToInt32(ticket.GetCabecera().Caja);
                cja = icaja.ToString("00") + "/";
            }
            catch
            {
                cja = "00/";
            }
            nBoton.ItemText = cja + Convert.ToInt32(codigo).ToString("000000");
            // The order is the current count of parked tickets, not the button's position in the
            // list.
            nBoton.ItemOrder = cTicket.zTicket.TicketsAparcados.Count;
            nBoton.ItemImage = gsCore.IsTicket;
            // The ticket is kept in Tag so a click on the button can reach the parked ticket it
            // represents.
            nBoton.Tag = ticket;
            nBoton.EndInit();
            BotonesAparcados.Add(nBoton);
            return nBoton;
        }
        /// <summary>
        /// Zone buttons use a 5-column layout with narrower items than ticket buttons.
        /// </summary>
        private gsGridViewItemArticulo AddZona(string codigo, string nombre, DataRow row)
        {
            if (gvAparcados.GridCols != 5)
            {
                gvAparcados.GridCols = 5;
                gvAparcados.GridItemsWidth = 65;
            }
            gsGridViewItemArticulo nBoton = new gsGridViewItemArticulo();
            nBoton.BeginInit();
            nBoton.Width = 63;
            nBoton.Height = 40;
            nBoton.ItemCodigo = codigo;
            nBoton.ItemText = nombre;
            nBoton.ItemOrder = cTicket.zTicket.TicketsAparcados.Count;
            nBoton.ItemImage = gsCore.IsVacio;
            // The icon starts as empty and switches to full at the first parked ticket whose Zona
            // equals this code.
            foreach (var t in cTicket.zTicket.TicketsAparcados)
            {
                if (t.GetCabecera().Zona == codigo)
                {
                    nBoton.ItemImage = gsCore.IsLLeno;
                    break;
                }
            }
            // Keeps the zone's DataRow on the button; for "Sin zona" it is null.
            nBoton.Row = row;
            nBoton.EndInit();
            BotonesAparcados.Add(nBoton);
            return nBoton;
        }

        private void gvAparcados_OnButtonsGridItemHoldClick(object sender, string ButtonCodigo)
        {
        }

        #endregion

        public event ChangeUserItemOnRecoverHandler OnChangeUserItemOnRecover;
        /// <summary>
        /// Re-raises the recover user-change request to this class's subscribers with this as
        /// sender. Returns false when nobody is subscribed.
        /// </summary>
        private bool gvCabecera_OnChangeUserItemOnRecover(object sender)
        {
            if (OnChangeUserItemOnRecover != null)
            {
                return OnChangeUserItemOnRecover(this);
            }
            return false;
        }
    }
}
