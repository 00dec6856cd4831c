/*
 * Handles reopening, creating, merging and closing parked sales tickets for the cVenta sales view,
 * including selection by zone and puesto. A click on a parked-ticket button in gvAparcados does
 * one of three things. It may reopen that ticket directly. When CLNT/ZONASSINO is "S", it instead
 * looks up or creates the ticket for a typed puesto, or opens a gsWindowCardPuestos dialog whose
 * events call the gWCP_ handlers below. Each path that switches to a different ticket releases or
 * saves any current TicketActual, empties gvTicket, loads the new ticket, rebuilds its lines
 * through RecoverLineas and reselects its tariff. The shared state is TicketActual, the gvTicket
 * grid and the cTicket.zTicket.TicketsAparcados list, which FillTicketsAparcados refills before
 * lookups; CanCloseVenta and CloseVenta release the open ticket and tear down devices, collections
 * and UI fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Threading;

using pellaVo;
using pellaVo.Data;
using pellaVo.WPF;
using pellaVo.Abstract;
using pellaVo.Persistence;
using gsCore = pellaVo.WPF.gsCore;

namespace EVTEREL
{
    public partial class cVenta : gsGenericData
    {
        #region Tickets y Ventas

        /// <summary>
        /// Handles a click on a parked-ticket button; sender is the clicked gsGridViewItemArticulo.
        /// When CLNT/ZONASSINO is not "S", the button's Tag holds a gsTicket that is reopened
        /// directly. Otherwise ItemCodigo is a zone code, and the ticket is found through the
        /// puesto typed in _ContentKeyboardTicket, or through the puestos dialog when nothing was
        /// typed. Refusals (creator lock, Owner lock, failed user change, unknown puesto) return
        /// before the current ticket is released, so it stays open.
        /// </summary>
        private void gvAparcados_OnButtonsGridItemClick(object sender, string ButtonCodigo)
        {

            ((gsGridViewItemArticulo)sender).ItemSelected = false;

            // Any value other than "S" takes the direct-reopen branch. The ticket is fetched
            // through GetTicketByCodigo using the Caja and Numticket of the Tag, and that fetched
            // header is what the lock check reads.
            if (gsConfigData.GetConfig("CLNT", "ZONASSINO") != "S")
            {
                gsTicket TicketAparcado = cTicket.zTicket.GetTicketByCodigo(((gsTicket)((gsGridViewItemArticulo)sender).Tag).GetCabecera().Caja, ((gsTicket)((gsGridViewItemArticulo)sender).Tag).GetCabecera().Numticket);

                // With CLNT/BLOQUEO set to "S", only the user recorded as UsuarioCreacion may
                // reopen the ticket. The parent window is disabled while the message shows, and
                // focus goes back to the ticket keyboard afterwards.
                if (gsConfigData.GetConfig("CLNT", "BLOQUEO") == "S" && TicketAparcado.GetCabecera().UsuarioCreacion != codigo_Usuario)
                {
                    ((Window)this.WindowParent).IsEnabled = false;
                    gsAbstractMessage mensaje = new gsAbstractMessage(this.WindowParent);
                    mensaje.Kind = gsMessage.MensajeKind.Information;
                    mensaje.Message = gsLanguaje.GetLanguajeString("Ticket asociado a otro usuario.");
                    mensaje.StackTrace = "";
                    mensaje.Run(this.WindowParent);
                    ((Window)this.WindowParent).IsEnabled = true;
                    this._ContentKeyboardTicket.GainFocus();
                    return;
                }

                // When CLNT/USUARIOSINO is "S", gvCabecera_OnChangeUserItemOnRecover must return
                // true before anything is changed; false aborts with the current ticket still
                // open.
                if (gsConfigData.GetConfig("CLNT", "USUARIOSINO") == "S")
                {
                    if (!this.gvCabecera_OnChangeUserItemOnRecover(this))
                    {
                        return;
                    }
                }

                // In this branch the outgoing ticket is saved with SaveTicket, whereas the zone
                // branch releases it with UntakeTicket. gvTicket is then emptied so no line of the
                // old ticket stays on screen once TicketActual is cleared.
                if (this.TicketActual != null)
                {
                    cTicket.zTicket.SaveTicket(this.TicketActual);
                    this.gvTicket.Freeze();
                    while (this.gvTicket.Items.Count > 0)
                    {
                        this.gvTicket.RemoveItem(this.gvTicket.Items[0]);
                    }
                    this.gvTicket.UnFreeze();
                    this.TicketActual = null;
                }

                this.TicketActual = cTicket.zTicket.GetTicketByCodigo(((gsTicket)((gsGridViewItemArticulo)sender).Tag).GetCabecera().Caja, ((gsTicket)((gsGridViewItemArticulo)sender).Tag).GetCabecera().Numticket);
                // RecoverLineas rebuilds gvTicket from the loaded lines and points gvCabecera at
                // the ticket, so it has to follow the assignment of TicketActual.
                RecoverLineas(TicketActual);

                // Selects the price list whose Codigo equals the header's Tarifa and notifies the
                // UI through TarifaChanged; if no entry matches, TarifaActual keeps its previous
                // index.
                foreach (ArticulosTarifas Tarifa in this.TarifasCollection)
                {
                    if (Tarifa.Codigo == this.TicketActual.GetCabecera().Tarifa)
                    {
                        this.TarifaActual = this.TarifasCollection.IndexOf(Tarifa);
                        this.TarifaChanged(this.TarifasCollection[this.TarifaActual].Nombre);
                    }
                }

                // The reopening user becomes the ticket's creator, which is the value the BLOQUEO
                // check compares on later clicks. The header change is then persisted and the
                // parked buttons are refilled.
                TicketActual.GetCabecera().UsuarioCreacion = this.codigo_Usuario;
                TicketActual.GetCabecera().UsuarioCreacion_Foto = this.foto_Usuario;
                TicketActual.GetCabecera().UsuarioCreacion_Nombre = this.nombre_Usuario;

                cTicket.zTicket.SaveTicket(TicketActual);

                this.FillTicketsAparcados();
            }
            else
            {
                // Before switching, the current ticket is saved and its entry in TicketsAparcados,
                // matched on Caja plus Numticket, is replaced by the TicketActual object, so the
                // list and buttons show the edited version. If several entries match, only the
                // last one found is removed.
                if (this.TicketActual != null)
                {
                    cTicket.zTicket.SaveTicket(this.TicketActual);

                    gsTicket Borrar = null;
                    foreach (gsTicket ticket in cTicket.zTicket.TicketsAparcados)
                    {
                        if (ticket.GetCabecera().Caja == this.TicketActual.GetCabecera().Caja && ticket.GetCabecera().Numticket == this.TicketActual.GetCabecera().Numticket)
                        {
                            Borrar = ticket;
                        }
                    }
                    if (Borrar != null)
                    {
                        cTicket.zTicket.TicketsAparcados.Remove(Borrar);
                    }
                    cTicket.zTicket.TicketsAparcados.Add(this.TicketActual);

                    FillButtonsWithTicketsAparcados();
                }

                // A null or empty text means no puesto was typed, and the puestos dialog further
                // down is opened instead.
                string puesto = _ContentKeyboardTicket.GetText();

                if (puesto != null && puesto != "")
                {
                    gsTicket Encontrado = null;

                    // The typed puesto must exist in the clicked zone (ItemCodigo); otherwise the
                    // typed text is cleared and nothing else changes.
                    if (!cTicket.IsPuestoExists(((gsGridViewItemArticulo)sender).ItemCodigo, puesto))
                    {
                        gsAbstractMessage mensaje = new gsAbstractMessage(this.WindowParent);
                        mensaje.Kind = gsMessage.MensajeKind.Information;
                        mensaje.Message = gsLanguaje.GetLanguajeString("No existe el código de mesa.");
                        mensaje.StackTrace = "";
                        mensaje.Run(this.WindowParent);
                        this._ContentKeyboardTicket.ClearText();
                        return;
                    }

                    // The parked list is refilled first so the search sees the current state; the
                    // first ticket whose Puesto and Zona both match is used.
                    this.FillTicketsAparcados();
                    foreach (gsTicket Parcado in cTicket.zTicket.TicketsAparcados)
                    {
                        if (Parcado.GetCabecera().Puesto == puesto && Parcado.GetCabecera().Zona == ((gsGridViewItemArticulo)sender).ItemCodigo)
                        {
                            Encontrado = Parcado;
                            break;
                        }
                    }
                    if (Encontrado != null)
                    {
                        // A non-null, non-empty Owner blocks the ticket for every user.
                        // gWCP_OnContainerViewItemDesbloquearClick is what sets Owner back to an
                        // empty string.
                        if (Encontrado.GetCabecera().Owner != "" && Encontrado.GetCabecera().Owner != null)
                        {
                            gsAbstractMessage mensaje = new gsAbstractMessage(this.WindowParent);
                            mensaje.Kind = gsMessage.MensajeKind.Information;
                            mensaje.Message = gsLanguaje.GetLanguajeString("Ticket bloqueado por otro usuario.");
                            mensaje.StackTrace = "";
                            mensaje.Run(this.WindowParent);
                            this._ContentKeyboardTicket.ClearText();
                            return;
                        }

                        if (gsConfigData.GetConfig("CLNT", "BLOQUEO") == "S" && Encontrado.GetCabecera().UsuarioCreacion != codigo_Usuario)
                        {
                            ((Window)this.WindowParent).IsEnabled = false;
                            gsAbstractMessage mensaje = new gsAbstractMessage(this.WindowParent);
                            mensaje.Kind = gsMessage.MensajeKind.Information;
                            mensaje.Message = gsLanguaje.GetLanguajeString("Ticket asociado a otro usuario.");
                            mensaje.StackTrace = "";
                            mensaje.Run(this.WindowParent);
                            ((Window)this.WindowParent).IsEnabled = true;
                            this._ContentKeyboardTicket.GainFocus();
                            return;
                        }

                        if (gsConfigData.GetConfig("CLNT", "USUARIOSINO") == "S")
                        {
                            if (!this.gvCabecera_OnChangeUserItemOnRecover(this))
                            {
                                return;
                            }
                        }

                        // The outgoing ticket is released with UntakeTicket, the grid emptied and
                        // the parked list refilled. Only then is the found ticket fetched with
                        // GetParkedTicket and claimed with TakeTicket under "TPV".
                        if (this.TicketActual != null)
                        {
                            cTicket.zTicket.UntakeTicket(this.TicketActual.GetCabecera().Caja, this.TicketActual.GetCabecera().Numticket);
                            this.gvTicket.Freeze();
                            while (this.gvTicket.Items.Count > 0)
                            {
                                this.gvTicket.RemoveItem(this.gvTicket.Items[0]);
                            }
                            this.gvTicket.UnFreeze();
                            this.TicketActual = null;
                            this.FillTicketsAparcados();
                        }

                        this.TicketActual = cTicket.zTicket.GetParkedTicket(Encontrado.GetCabecera().Caja, Encontrado.GetCabecera().Numticket);
                        cTicket.zTicket.TakeTicket(this.TicketActual.GetCabecera().Caja, this.TicketActual.GetCabecera().Numticket,"TPV");
                        RecoverLineas(TicketActual);

                        foreach (ArticulosTarifas Tarifa in this.TarifasCollection)
                        {
                            if (Tarifa.Codigo == this.TicketActual.GetCabecera().Tarifa)
                            {
                                this.TarifaActual = this.TarifasCollection.IndexOf(Tarifa);
                                this.TarifaChanged(this.TarifasCollection[this.TarifaActual].Nombre);
                            }
                        }

                        // The creator fields are changed in memory here; this path makes no
                        // SaveTicket call after stamping them.
                        TicketActual.GetCabecera().UsuarioCreacion = this.codigo_Usuario;
                        TicketActual.GetCabecera().UsuarioCreacion_Foto = this.foto_Usuario;
                        TicketActual.GetCabecera().UsuarioCreacion_Nombre = this.nombre_Usuario;

                        this._ContentKeyboardTicket.ClearText();
                        return;
                    }
                    else
                    {
                        // No parked ticket sits on this puesto, so the user is asked whether to
                        // create one. Only an explicit true answer creates it; false, or a
                        // dismissed dialog giving null, just clears the typed text.
                        bool? ReturnValue = new gsAbstractMessage(this.WindowParent)
                        {
                            Kind = gsMessage.MensajeKind.Information,
                            Message = gsLanguaje.GetLanguajeString("¿Desea crear un nuevo ticket en este puesto?."),
                            StackTrace = ""
                        }.Run(this.WindowParent);

                        if (ReturnValue == true)
                        {
                            // The current ticket is released before creation. If
                            // gWCP_OnContainerViewItemCreateClick then refuses and returns null,
                            // the view is left with no ticket open.
                            if (this.TicketActual != null)
                            {
                                cTicket.zTicket.UntakeTicket(this.TicketActual.GetCabecera().Caja, this.TicketActual.GetCabecera().Numticket);
                                this.gvTicket.Freeze();
                                while (this.gvTicket.Items.Count > 0)
                                {
                                    this.gvTicket.RemoveItem(this.gvTicket.Items[0]);
                                }
                                this.gvTicket.UnFreeze();
                                this.TicketActual = null;
                                this.FillTicketsAparcados();
                            }
                            this.TicketActual = this.gWCP_OnContainerViewItemCreateClick(this
                                , ((gsGridViewItemArticulo)sender).ItemCodigo
                                , puesto);

                            if (this.TicketActual == null)
                            {
                                this._ContentKeyboardTicket.ClearText();
                                return;
                            }

                            // gWCP_OnContainerViewItemCreateClick has already chosen a tariff. The
                            // loop below realigns TarifaActual with the header's Tarifa, which
                            // reselects the same entry when the zone had no row.
                            this.RecoverLineas(TicketActual);
                            
                            foreach (ArticulosTarifas Tarifa in this.TarifasCollection)
                            {
                                if (Tarifa.Codigo == this.TicketActual.GetCabecera().Tarifa)
                                {
                                    this.TarifaActual = this.TarifasCollection.IndexOf(Tarifa);
                                    this.TarifaChanged(this.TarifasCollection[this.TarifaActual].Nombre);
                                }
                            }
                        }
                        this._ContentKeyboardTicket.ClearText();
                        return;
                    }
                }

                // No puesto was typed, so the puestos dialog is built. Its handler events are
                // attached between BeginInit and EndInit, and ZonaActual is set afterwards to the
                // clicked zone code.
                this._ContentKeyboardTicket.ClearText();
                gsWindowCardPuestos WCP = new gsWindowCardPuestos(this.WindowParent);

                // MultiEnvironment is true when cCore._MultiTPV equals 1 or dDevices.LoadDeviceNNO
                // returns a non-null value; any other case sets it false.
                if (cCore._MultiTPV == 1 || dDevices.LoadDeviceNNO() != null)
                {
                    WCP.MultiEnvironment = true;
                }
                else
                {
                    WCP.MultiEnvironment = false;
                }
                WCP.BeginInit();
                // Whether the dialog lets the user discard tickets follows the UP_BORRARTICKET
                // permission of the current user.
                WCP._CanUserDescartar = cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_BORRARTICKET);
                WCP.Caption = gsLanguaje.GetLanguajeString("Tickets en puestos de consumo.");

                // The dialog receives the zone and puesto DataRowCollections and the
                // TicketsAparcados list held by cTicket.
                WCP.RowsZonas = cTicket.gds_Zonas.DatabaseTable.BindingSource.TheDataTable.Rows;
                WCP.RowsPuestos = cTicket.gds_Puestos.DatabaseTable.BindingSource.TheDataTable.Rows;
                WCP.RowsTickets = cTicket.zTicket.TicketsAparcados;

                // ForzarMesa is true only when CLNT/FORZARMESASINO equals "S".
                if (gsConfigData.GetConfig("CLNT", "FORZARMESASINO") != "S")
                {
                    WCP.ForzarMesa = false;
                }
                else
                {
                    WCP.ForzarMesa = true;
                }

                // Each dialog event is routed to a gWCP_ handler in this class. Creation,
                // recovery, proforma printing, saving, moving, merging, unlocking and refreshing
                // requested from the dialog therefore run against this view's state.
                WCP.OnContainerViewItemCreateClick += new gsWindowCardPuestos.ContainerViewItemCreateClick(this.gWCP_OnContainerViewItemCreateClick);
                WCP.OnContainerViewItemRecoverClick += new gsWindowCardPuestos.ContainerViewItemRecoverClick(this.gWCP_OnContainerViewItemRecoverClick);
                WCP.OnContainerViewItemProformaClick += new gsWindowCardPuestos.ContainerViewItemProformaClick(this.gWCP_OnContainerViewItemProformaClick);
                WCP.OnContainerViewItemSaveTicket += new gsWindowCardPuestos.ContainerViewItemSaveTicket(this.gWCP_OnContainerViewItemSaveTicket);
                WCP.OnContainerViewItemMoveTicket += new gsWindowCardPuestos.ContainerViewItemMoveTicket(this.gWCP_OnContainerViewItemMoveTicket);
                WCP.OnContainerViewItemAddTicket += new gsWindowCardPuestos.ContainerViewItemAddTicket(this.gWCP_OnContainerViewItemAddTicket);
                WCP.OnContainerViewItemDesbloquearClick += new gsWindowCardPuestos.ContainerViewItemDesbloquearClick(this.gWCP_OnContainerViewItemDesbloquearClick);
                WCP.OnContainerViewItemRefreshTickets += new gsWindowCardPuestos.ContainerViewItemRefreshTickets(this.gWCP_OnContainerViewItemRefreshTickets);
                WCP.EndInit();

                WCP.ZonaActual = ((gsGridViewItemArticulo)sender).ItemCodigo;

                // Run is called before ShowDialog, which blocks until the dialog closes; only a
                // true result counts as accepted.
                WCP.Run();
                if (WCP.ShowDialog() == true)
                {
                    // The dialog was accepted with a chosen ticket. The current one is released
                    // and cleared and the parked list refilled. The chosen ticket is then
                    // re-fetched by Caja and Numticket and claimed under "TPV" before its lines,
                    // tariff and creator are loaded.
                    if (WCP.TicketActual != null)
                    {
                        if (this.TicketActual != null)
                        {
                            cTicket.zTicket.UntakeTicket(this.TicketActual.GetCabecera().Caja, this.TicketActual.GetCabecera().Numticket);
                            this.gvTicket.Freeze();
                            while (this.gvTicket.Items.Count > 0)
                            {
                                this.gvTicket.RemoveItem(this.gvTicket.Items[0]);
                            }
                            this.gvTicket.UnFreeze();
                            this.TicketActual = null;
                        }

                        this.FillTicketsAparcados();
                        this.TicketActual = cTicket.zTicket.GetParkedTicket(WCP.TicketActual.GetCabecera().Caja, WCP.TicketActual.GetCabecera().Numticket);
                        cTicket.zTicket.TakeTicket(this.TicketActual.GetCabecera().Caja, this.TicketActual.GetCabecera().Numticket,"TPV");
                        this.RecoverLineas(this.TicketActual);

                        foreach (ArticulosTarifas Tarifa in this.TarifasCollection)
                        {
                            if (Tarifa.Codigo == this.TicketActual.GetCabecera().Tarifa)
                            {
                                this.TarifaActual = this.TarifasCollection.IndexOf(Tarifa);
                                this.TarifaChanged(this.TarifasCollection[this.TarifaActual].Nombre);
                            }
                        }

                        TicketActual.GetCabecera().UsuarioCreacion = this.codigo_Usuario;
                        TicketActual.GetCabecera().UsuarioCreacion_Foto = this.foto_Usuario;
                        TicketActual.GetCabecera().UsuarioCreacion_Nombre = this.nombre_Usuario;
                    }
                    else
                    {
                        // The dialog was accepted without a choice. The current ticket, if any, is
                        // fetched again from the refilled parked list and reclaimed, so the grid
                        // shows the parked version after the dialog's handlers have run.
                        this.FillTicketsAparcados();
                        if (this.TicketActual != null)
                        {
                            this.TicketActual = cTicket.zTicket.GetParkedTicket(this.TicketActual.GetCabecera().Caja, this.TicketActual.GetCabecera().Numticket);
                            cTicket.zTicket.TakeTicket(this.TicketActual.GetCabecera().Caja, this.TicketActual.GetCabecera().Numticket, "TPV");
                            this.RecoverLineas(this.TicketActual);
                        }
                    } 
                }
                else // Cuando cierro sin tomar ninguno, miro si existe el ticket. Y si no existe, vacío.

                {
                    // The scan does not stop at a match, so each matching entry triggers a fetch,
                    // TakeTicket and RecoverLineas. When none match, the current ticket is no
                    // longer parked and the view is emptied.
                    this.FillTicketsAparcados();
                    if (this.TicketActual != null)
                    {
                        bool encontrado = false;
                        for (int i = 0; i < cTicket.zTicket.TicketsAparcados.Count; i++)
                        {
                            if (cTicket.zTicket.TicketsAparcados[i].GetCabecera().Caja == TicketActual.GetCabecera().Caja && cTicket.zTicket.TicketsAparcados[i].GetCabecera().Numticket == TicketActual.GetCabecera().Numticket)
                            {
                                encontrado = true;
                                TicketActual = cTicket.zTicket.GetParkedTicket(cTicket.zTicket.TicketsAparcados[i].GetCabecera().Caja, cTicket.zTicket.TicketsAparcados[i].GetCabecera().Numticket);
                                // Se lo reasignamos.
                                cTicket.zTicket.TakeTicket(TicketActual.GetCabecera().Caja, TicketActual.GetCabecera().Numticket, "TPV");
                                this.RecoverLineas(this.TicketActual);

                            }                                
                        }
                        if (!encontrado)
                        {
                            this.gvTicket.Freeze();
                            while (this.gvTicket.Items.Count > 0)
                            {
                                this.gvTicket.RemoveItem(this.gvTicket.Items[0]); //borra lineas
                            }
                            this.gvTicket.UnFreeze();
                            this.TicketActual = null;
                        }
                    }
                }
                // After any dialog outcome, focus returns to the main window and then to the
                // ticket keyboard.
                WCP = null;
                gsCore.FocusMain();
                this._ContentKeyboardTicket.GainFocus();
            }
        }
        
        
        
        /// <summary>
        /// Unlocks a ticket by clearing its header Owner and saving it; a null ticket is ignored.
        /// An empty Owner is what the puesto lookup in gvAparcados_OnButtonsGridItemClick accepts
        /// as unlocked.
        /// </summary>
        private void gWCP_OnContainerViewItemDesbloquearClick(object sender, gsTicket ticket)                                                           // FUNCIÓN DESBLOQUEAR
        {
            if (ticket != null)
            {
                ticket.GetCabecera().Owner = "";
                cTicket.zTicket.SaveTicket(ticket);
            }
        }

        /// <summary>
        /// Merges ticket into TicketDestino by moving lines one at a time from the front of the
        /// source list, then saves only TicketDestino. A Tipo "1" line is copied alone. A Tipo "2"
        /// line is copied together with every Tipo "3" line whose PerteneceA equals its Linea, and
        /// those copies are re-pointed to the new parent. Copied lines are removed from the source.
        /// The loop stops when the front line has any other Tipo, leaving it and the rest in the
        /// source.
        /// </summary>
        private void gWCP_OnContainerViewItemAddTicket(object sender, gsTicket ticket, gsTicket TicketDestino)                                          // FUNCIÓN AÑADIR UN TICKET A ÉSTE
        {
            // The source ticket is switched to the destination's price list before its lines are
            // copied, so the copied lines carry the destination's prices.
            if (ticket.GetCabecera().Tarifa != TicketDestino.GetCabecera().Tarifa)
            {
                cTicket.Cambiar_Tarifa_Ticket(ticket, TicketDestino.GetCabecera().Tarifa);
            }

            // terminar starts true so the loop is entered, and is set back to true only when the
            // front line was Tipo "1" or "2".
            bool terminar = true;
            while (ticket.GetLineasTicket().Count > 0 && terminar != false)
            {
                terminar = false;
                if (ticket.GetLineasTicket()[0].Tipo == "1" || ticket.GetLineasTicket()[0].Tipo == "2")
                {
                    terminar = true;
                    gsTicketLinea LineaClone = TicketDestino.AddLineaTicket();
                    cTicket.zTicket.DuplicateLinea(ticket.GetLineasTicket()[0], LineaClone);
                    LineaClone.Unidades = ticket.GetLineasTicket()[0].Unidades;
                    LineaClone.UnidadesCocina = ticket.GetLineasTicket()[0].UnidadesCocina;
                    // New numbers are the destination's line count plus 1000, read after
                    // AddLineaTicket has added the line. Example: a destination with 3 lines gets
                    // the copy as its 4th line, Linea 1004. Its first complement becomes the 5th,
                    // Linea 1005, with PerteneceA 1004.
                    LineaClone.Linea = TicketDestino.GetLineasTicket().Count + 1000;
                    if (ticket.GetLineasTicket()[0].Tipo == "2")
                    {
                        // Removing complement i inside the for loop shifts the later lines down by
                        // one, so the next index skips a line. The pass therefore repeats until a
                        // full pass finds no matching Tipo "3" line.
                        bool fin = false;
                        while (!fin)
                        {
                            fin = true;
                            for (int i = 0; i < ticket.GetLineasTicket().Count; i++)
                            {
                                if (ticket.GetLineasTicket()[i].Tipo == "3" && ticket.GetLineasTicket()[i].PerteneceA == ticket.GetLineasTicket()[0].Linea)
                                {
                                    fin = false;
                                    gsTicketLinea LineaComplemento = TicketDestino.AddLineaTicket();
                                    cTicket.zTicket.DuplicateLinea(ticket.GetLineasTicket()[i], LineaComplemento);
                                    LineaComplemento.Unidades = ticket.GetLineasTicket()[i].Unidades;
                                    LineaComplemento.Linea = TicketDestino.GetLineasTicket().Count + 1000;
                                    LineaComplemento.PerteneceA = LineaClone.Linea;
                                    ticket.GetLineasTicket().Remove(ticket.GetLineasTicket()[i]);
                                }
                            }
                        }
                    }
                    // The front line is removed only after its complements, because the complement
                    // search compares against ticket.GetLineasTicket()[0].Linea. IsPackComplete is
                    // evaluated once the complements are already in the destination.
                    ticket.GetLineasTicket().Remove(ticket.GetLineasTicket()[0]);
                    LineaClone.IsPackComplete = cTicket.IsPackComplete(TicketDestino, LineaClone);
                }
            }

            cTicket.zTicket.SaveTicket(TicketDestino);
        }

        /// <summary>
        /// Only converts the ticket to the tariff of the destination zone; nuevopuesto is not read.
        /// Rows.Find needs the zone table's primary key. When the zone row is missing, or already
        /// carries the ticket's tariff, nothing changes.
        /// </summary>
        private void gWCP_OnContainerViewItemMoveTicket(object sender, gsTicket ticket, string nuevazona, string nuevopuesto)                            // FUNCIÓN CAMBIAR LA TARIFA
        {
            DataRow Zona = cTicket.gds_Zonas.DatabaseTable.BindingSource.TheDataTable.Rows.Find(nuevazona);
            if (Zona != null)
            {
                if (Zona.Field<string>("Tarifa") != ticket.GetCabecera().Tarifa)
                {
                    cTicket.Cambiar_Tarifa_Ticket(ticket
                        , Zona.Field<string>("Tarifa"));
                }
            }
        }

        /// <summary>
        /// Saves a ticket handed back by the dialog; a null ticket is ignored.
        /// </summary>
        private void gWCP_OnContainerViewItemSaveTicket(object sender, gsTicket ticket)                                                                 // FUNCIÓN GUARDAR TICKET
        {
            if (ticket != null)
            {
                cTicket.zTicket.SaveTicket(ticket);
            }
        }

        /// <summary>
        /// Prints a proforma using the format number read from CLNT/FORMATO. A null or empty
        /// setting shows a message and prints nothing. The value is parsed with Convert.ToInt16, so
        /// non-numeric text or a number outside -32768..32767 throws.
        /// </summary>
        private void gWCP_OnContainerViewItemProformaClick(object sender, gsTicket ticket)
        {
            if (ticket != null)
            {
                string formato = gsConfigData.GetConfig("CLNT", "FORMATO");

                if (formato == null || formato == "")
                {
                    gsAbstractMessage mensaje = new gsAbstractMessage(this.WindowParent);
                    mensaje.Kind = gsMessage.MensajeKind.Information;
                    mensaje.Message = gsLanguaje.GetLanguajeString("No tiene ningún formato de ticket configurado.");
                    mensaje.StackTrace = "";
                    mensaje.Run(this.WindowParent);
                    return;
                }

                int Tipo = Convert.ToInt16(formato);

                cTicket.zTicket.PrintProforma(ticket
                    , Tipo);
            }
        }

        /// <summary>
        /// Decides whether the dialog may recover ticket: it returns the ticket with the current
        /// user stamped as creator, or null to refuse. Only CLNT/BLOQUEO equal to "N" skips the
        /// creator check, so any other value, empty included, requires UsuarioCreacion to match
        /// codigo_Usuario. The button handler above blocks only on "S".
        /// </summary>
        private gsTicket gWCP_OnContainerViewItemRecoverClick(object sender, gsTicket ticket)
        {
            if (gsConfigData.GetConfig("CLNT", "BLOQUEO") == "N" || ticket.GetCabecera().UsuarioCreacion == codigo_Usuario)
            {
                if (gsConfigData.GetConfig("CLNT", "USUARIOSINO") == "S")
                {
                    if (!this.gvCabecera_OnChangeUserItemOnRecover(this))
                    {
                        return null;
                    }
                }

                ticket.GetCabecera().UsuarioCreacion = this.codigo_Usuario;
                ticket.GetCabecera().UsuarioCreacion_Foto = this.foto_Usuario;
                ticket.GetCabecera().UsuarioCreacion_Nombre = this.nombre_Usuario;

                return ticket;
            }
            else
            {
                ((Window)this.WindowParent).IsEnabled = false;
                gsAbstractMessage mensaje = new gsAbstractMessage(this.WindowParent);
                mensaje.Kind = gsMessage.MensajeKind.Information;
                mensaje.Message = gsLanguaje.GetLanguajeString("Ticket asociado a otro usuario.");
                mensaje.StackTrace = "";
                mensaje.Run(this.WindowParent);
                ((Window)this.WindowParent).IsEnabled = true;
                this._ContentKeyboardTicket.GainFocus();
            }
            return null;
        }

        /// <summary>
        /// Creates, registers, saves and claims a new parked ticket for Zona and Puesto and returns
        /// it, or returns null when creation is refused. Refusal comes from the daily limit under
        /// cCore.IsDemo or from PreTicketCreationActions returning false; in both cases no ticket
        /// is created.
        /// </summary>
        private gsTicket gWCP_OnContainerViewItemCreateClick(object sender, string Zona, string Puesto)
        {

            // With cCore.IsDemo set, creation stops once NumeroTicketsDiario returns 20 or more,
            // so the 21st ticket of the day is refused.
            if (cCore.IsDemo && cTicket.zTicket.NumeroTicketsDiario() >= 20)
            {
                ((Window)this.WindowParent).IsEnabled = false;
                gsAbstractMessage mensaje = new gsAbstractMessage(this.WindowParent);
                mensaje.Kind = gsMessage.MensajeKind.Information;
                mensaje.Message = gsLanguaje.GetLanguajeString("Ya ha realizado 20 tickets hoy.\nLa versión de demostración sólo permite 20 tickets por día.");
                mensaje.StackTrace = "";
                mensaje.Run(this.WindowParent);
                ((Window)this.WindowParent).IsEnabled = true;
                this._ContentKeyboardTicket.GainFocus();
                return null;
            }

            if (!this.PreTicketCreationActions())
            {
                return null;
            }

            gsTicket tick = new gsTicket();
            tick.GetCabecera().Freeze(); //Para que no me envíe información dos veces, cuando haga las modificaciones termino diciendo "UnFreeze" para que guarde la información.

            string caja = gsConfigData.GetConfig("CAJA", "CAJA");
            if (caja == null || caja == "")
            {
                caja = "01"; //Es que no tenemos valor de caja en el configurar.ini
            }

            tick.GetCabecera().Caja = caja;
            // The number comes from NextTicket for the resolved caja, so Caja is assigned first.
            // The header stays frozen while these fields are filled and is unfrozen once the
            // tariff is set.
            tick.GetCabecera().Numticket = cTicket.zTicket.NextTicket(caja);
            tick.GetCabecera().Estado = "P";
            tick.GetCabecera().Tipo = "N";
            tick.GetCabecera().Zona = Zona;
            tick.GetCabecera().Puesto = Puesto;

            // The puestos key is searched with zone first and puesto second, matching the key
            // array's order. A missing row leaves Puesto_Nombre unset.
            DataRow row = cTicket.gds_Puestos.DatabaseTable.BindingSource.TheDataTable.Rows.Find(
                new string[]{
                        Zona
                        , Puesto});

            if (row != null)
            {
                tick.GetCabecera().Puesto_Nombre = row.Field<string>("Nombre");
            }

            tick.GetCabecera().FechaCreacion = DateTime.Now;
            tick.GetCabecera().UsuarioCreacion = Codigo_Usuario;
            tick.GetCabecera().UsuarioCreacion_Nombre = Nombre_Usuario;
            tick.GetCabecera().UsuarioCreacion_Foto = Foto_Usuario;
            tick.GetCabecera().Comensales = _Comensales;

            // The tariff comes from the zone's Tarifa column when the zone row exists and that
            // code is in TarifasCollection. A zone tariff absent from the collection leaves the
            // header's tariff unassigned here. With no zone row, the tariff currently selected in
            // the view is used.
            DataRow rowzona = cTicket.gds_Zonas.DatabaseTable.BindingSource.TheDataTable.Rows.Find(Zona);

            if (rowzona != null)
            {
                string tarifaenzona = rowzona.Field<string>("Tarifa");
                foreach (ArticulosTarifas s in TarifasCollection)
                {
                    if (s.Codigo == tarifaenzona)
                    {
                        tick.GetCabecera().Tarifa = TarifasCollection[TarifasCollection.IndexOf(s)].Codigo;
                        tick.GetCabecera().Tarifa_Nombre = TarifasCollection[TarifasCollection.IndexOf(s)].Nombre;
                        this.TarifaActual = this.TarifasCollection.IndexOf(s);
                        this.TarifaChanged(this.TarifasCollection[this.TarifaActual].Nombre);
                    }
                }
            }
            else
            {
                tick.GetCabecera().Tarifa = TarifasCollection[TarifaActual].Codigo;
                tick.GetCabecera().Tarifa_Nombre = TarifasCollection[TarifaActual].Nombre;
            }

            tick.GetCabecera().UnFreeze();

            // The ticket joins TicketsAparcados before it is saved and taken, and
            // PrecreateArticuloComensales then runs on it. Comensales is assigned again from
            // _Comensales afterwards.
            cTicket.zTicket.TicketsAparcados.Add(tick);

            cTicket.zTicket.SaveTicket(tick);
            cTicket.zTicket.TakeTicket(tick.GetCabecera().Caja, tick.GetCabecera().Numticket,caja);

            PrecreateArticuloComensales(tick);

            tick.GetCabecera().Comensales = _Comensales;

            return tick;
        }

        /// <summary>
        /// Rebuilds gvTicket from Ticket's lines and binds gvCabecera to it; a null Ticket empties
        /// the grid. Lines in Estado "D" are left out, so ItemOrder counts only the shown items.
        /// Example: with the second of three lines in Estado "D", the first and third lines get
        /// ItemOrder 0 and 1.
        /// </summary>
        private void RecoverLineas(gsTicket Ticket)
        {
            List<gsGridViewItem> Lista = new List<gsGridViewItem>();

            this.gvCabecera.Ticket = Ticket;

            if (Ticket != null)
            {

                foreach (gsTicketLinea Linea in Ticket.GetLineasTicket())
                {
                    if (Linea.Estado != "D")
                    {
                        gsGridViewItemLineaTicket lp = new gsGridViewItemLineaTicket();
                        lp.BeginInit();
                        lp.Width = 260;
                        lp.Height = 40;
                        lp.ItemOrder = Lista.Count;
                        lp.ItemText = Linea.CodigoArticulo;
                        lp.ItemTicketLinea = Linea;

                        lp.EndInit();
                        Lista.Add(lp);
                    }
                } 
            }

            // All items replace the grid contents in one call, and only then are the ticket's
            // lines renumbered against the grid items. The layout is then flushed and the view
            // scrolled to the last item.
            this.gvTicket.ReplaceItems(Lista);
            if (Ticket != null)
            {
                cTicket.zTicket.RenumerateLineas(Ticket, this.gvTicket.Items);
            }
            
            this.Refresh();

            if (this.gvTicket.Items.Count > 0)
            {
                this.gvTicket.GotoItem(this.gvTicket.Items.Count - 1);
            }
        }

        /// <summary>
        /// Magic Function for WPF :
        /// This Method is called when wee need to refresh ALL the wpf layout
        /// </summary>
        public void Refresh()
        {
            // Dispatcher.Invoke runs synchronously at Render priority, so queued dispatcher work
            // of higher priority is processed before this call returns.
            this.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);
        }
        
        ///--------------------------- PARA CERRAR LA APLICACIÓN DESBLOQUEANDO TICKET ---------------------------
        public bool CanCloseVenta()
        {
            // Returns true when the view may close, having closed it first. With a ticket open, a
            // true answer to the alert releases the ticket with UntakeTicket and closes the view.
            // Any other answer re-enables the window and returns false with nothing changed. With
            // no ticket open, the view closes at once.
            if (this.TicketActual != null)
            {
                ((Window)this.WindowParent).IsEnabled = false;

                bool? MessageAnswer = new gsAbstractMessage(this.WindowParent)
                {
                    Kind = gsMessage.MensajeKind.Alert,
                    Message = gsLanguaje.GetLanguajeString("Tiene tickets en edición. Si sale se guardarán automáticamente en la BB.DD."),
                    StackTrace = ""
                }.Run(this.WindowParent);

                if (MessageAnswer == true)
                {
                    ((Window)this.WindowParent).IsEnabled = true;
                    this._ContentKeyboardTicket.GainFocus();

                    cTicket.zTicket.UntakeTicket(this.TicketActual.GetCabecera().Caja, this.TicketActual.GetCabecera().Numticket);
                    
                    this.CloseVenta();
                    return true;
                }
                else
                {
                    ((Window)this.WindowParent).IsEnabled = true;
                    this._ContentKeyboardTicket.GainFocus();
                    return false;
                }
            }
            else
            {
                ((Window)this.WindowParent).IsEnabled = true;
                this._ContentKeyboardTicket.GainFocus();

                this.CloseVenta();
                return true;
            }
        }

        /// <summary>
        /// Tears down the view in a fixed order. Devices are closed before being unloaded.
        /// ResetArticulos runs before cTicket.ArticulosCollection is set to null because it
        /// iterates that collection. ResetTicketsAparcados runs before BotonesAparcados is nulled
        /// because it calls Clear on it. Swapping either pair would throw a NullReferenceException.
        /// </summary>
        protected void CloseVenta()
        {
            this.CloseDevices();
            this.UnloadDevices();

            pAP = null;

            ResetArticulos();

            cTicket.ArticulosCollection = null;
            TarifasCollection = null;

            ResetTicketsAparcados();

            BotonesAparcados = null;

            ResetUI();
        }


        /// <summary>
        /// Empties every page's ArticulosCollection, forces a garbage collection, then empties the
        /// outer list. RemoveRange(0, Count) clears a list of any size, including an empty one.
        /// </summary>
        protected void ResetArticulos()
        {
            foreach (ArticulosPage AP in cTicket.ArticulosCollection)
            {
                AP.ArticulosCollection.RemoveRange(0, AP.ArticulosCollection.Count);
            }
            GC.Collect();
            cTicket.ArticulosCollection.RemoveRange(0, cTicket.ArticulosCollection.Count);
        }

        protected void ResetTicketsAparcados()
        {
            BotonesAparcados.Clear();
        }

        /// <summary>
        /// Drops the references to the grids, header and ticket keyboard. Any member that uses them
        /// fails on this instance afterwards, which is why this comes last in CloseVenta.
        /// </summary>
        protected void ResetUI()
        {
            gvFamilias = null;
            gvArticulos = null;
            gvAparcados = null;

            gvTicket = null;
            gvCabecera = null;

            _ContentKeyboardTicket = null;
        }


        #endregion
    }

}
