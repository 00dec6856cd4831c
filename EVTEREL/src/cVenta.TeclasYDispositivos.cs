/*
 * Drives the sale screen's ticket keyboard commands and its peripheral devices. Special keys
 * discard, park or charge TicketActual; discarding and parking empty the gvTicket grid and rebuild
 * the parked list, while charging is handed to subscribers of OnCobroButton and OnCobroFastButton.
 * Devices follow a set order: LoadDevices fills the Device fields and hooks the scanner and card
 * handlers, InitializeDevices starts their asynchronous reads, CloseDevices unhooks them and
 * releases the ports, and UnloadDevices drops the references. Scanner and card data reach the UI
 * through the Dispatcher, feeding the keyboard text or selecting a customer or employee.
 * Pre-ticket checks, stock refresh and keyboard text parsing are the remaining shared helpers.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Security;
using System.Xml.Schema;
using System.Data;
using Microsoft.Win32;

using pellaVo;
using pellaVo.Data;
using pellaVo.WPF;
using pellaVo.Persistence;
using pellaVo.Devices;
using pellaVo.Abstract;
using gsCore = pellaVo.gsCore;

namespace EVTEREL
{
    public partial class cVenta : gsGenericData
    {
        /// <summary>
        /// Dispatches on the caption of the pressed special key, and any caption not listed here is
        /// ignored. Many branches disable the parent window while a message runs, then re-enable it
        /// and give focus back to the keyboard. Every exit from such a branch has to undo the
        /// disable, or the screen stays locked.
        /// </summary>
        void _ContentKeyboardTicket_OnSpecialCharacterPress(object sender, string key)
        {
            switch (key)
            {
                case "DEL TICKET":
                    {
                        // Without a current ticket the discard key does nothing. No permission
                        // check runs and no message is shown.
                        if (TicketActual != null)
                        {
                            // Discarding needs the UP_BORRARTICKET permission. Without it only an
                            // error message is shown and the ticket is left untouched.
                            if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_BORRARTICKET))
                            {
                                ((Window)WindowParent).IsEnabled = false;
                                gsAbstractMessage message = new gsAbstractMessage(WindowParent);
                                message.Kind = gsMessage.MensajeKind.Custom;
                                message.Message = gsLanguaje.GetLanguajeString("¿Desea descartar el ticket actual?");
                                message.StackTrace = "";
                                // Run returns a nullable bool, and a null result is treated like a
                                // refusal.
                                bool? result = message.Run(WindowParent);
                                if (result ?? false)
                                {
                                    ((Window)WindowParent).IsEnabled = true;
                                    _ContentKeyboardTicket.GainFocus();
                                    // The ticket is not deleted. Its header state is set to "D"
                                    // and it is saved, so it stays stored but marked as discarded.
                                    TicketActual.GetCabecera().Estado = "D";
                                    cTicket.zTicket.SaveTicket(TicketActual);
                                    // Freeze and UnFreeze bracket the removal. Between them the
                                    // grid is emptied one item at a time, always from index 0,
                                    // until the count reaches zero.
                                    gvTicket.Freeze();
                                    while (gvTicket.Items.Count > 0)
                                    {
                                        gvTicket.RemoveItem(gvTicket.Items[0]);
                                    }
                                    gvTicket.UnFreeze();
                                    // Once TicketActual is null the screen has no active ticket,
                                    // and the parked ticket list is rebuilt.
                                    TicketActual = null;
                                    FillTicketsAparcados();
                                }
                                else
                                {
                                    ((Window)WindowParent).IsEnabled = true;
                                    _ContentKeyboardTicket.GainFocus();
                                }
                            }
                            else
                            {
                                gsAbstractMessage message = new gsAbstractMessage(WindowParent);
                                message.Kind = gsMessage.MensajeKind.Error;
                                message.Message = gsLanguaje.GetLanguajeString("No tiene permisos para descartar tickets.");
                                message.StackTrace = "";
                                message.Run(WindowParent);
                            }
                        }
                        break;
                    }
                case "PARK TICKET":
                    {
                        if (TicketActual != null)
                        {
                            // Parking saves the ticket first. It then calls UntakeTicket with the
                            // register (Caja) and number, the same pair RemoveCurrentTicket uses
                            // to identify a parked ticket.
                            cTicket.zTicket.SaveTicket(TicketActual);

                            cTicket.zTicket.UntakeTicket(TicketActual.GetCabecera().Caja, TicketActual.GetCabecera().Numticket);

                            // Unlike the discard branch, the grid here is emptied with a single
                            // ClearItems call.
                            gvTicket.ClearItems();

                            TicketActual = null;
                            FillTicketsAparcados();
                        }
                        break;
                    }
                case "OPEN DRAWER":
                    {
                        // Uses the same rule as OpenCashDrawer: with UP_ABRIRCAJON the drawer
                        // opens, otherwise an error is shown while the window is disabled.
                        if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_ABRIRCAJON))
                            DRA_OpenDrawer();
                        else
                        {
                            ((Window)WindowParent).IsEnabled = false;
                            gsAbstractMessage message = new gsAbstractMessage(WindowParent);
                            message.Kind = gsMessage.MensajeKind.Error;
                            message.Message = gsLanguaje.GetLanguajeString("No tiene permiso para abrir el cajón.");
                            message.StackTrace = "";
                            message.Run(WindowParent);
                            ((Window)WindowParent).IsEnabled = true;
                            _ContentKeyboardTicket.GainFocus();
                        }
                        break;
                    }
                case "COBRAR FAST":
                    {
                        // Quick charge checks four things in order: the UP_COBRORAPIDO permission,
                        // a current ticket, at least one line in state "A", and a total that is
                        // not negative. Each failure shows its own error and leaves the ticket as
                        // it is.
                        if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_COBRORAPIDO))
                        {
                            if (TicketActual != null)
                            {
                                // Only lines whose Estado is "A" are counted, so a ticket whose
                                // lines are all in other states is treated as empty. Example:
                                // lines in states A, D, A give num = 2.
                                int num = 0;
                                foreach (gsTicketLinea ticketlinea in TicketActual.GetLineasTicket())
                                {
                                    if (ticketlinea.Estado == "A")
                                        num++;
                                }
                                if (num > 0)
                                {
                                    decimal importe = 0;
                                    // The keyboard text is the amount handed over. Empty or null
                                    // text leaves importe at 0, and "20" gives 20. Text that
                                    // Convert.ToDecimal cannot parse under the current culture
                                    // ends the handler at once, before ClearText. The typed text
                                    // then stays on the keyboard and nothing is charged.
                                    string texto = _ContentKeyboardTicket.GetText();
                                    if (texto != null && texto != "")
                                    {
                                        try
                                        {
                                            importe = Convert.ToDecimal(texto);
                                        }
                                        catch
                                        {
                                            return;
                                        }
                                    }
                                    _ContentKeyboardTicket.ClearText();
                                    // A total of exactly zero passes this check; only a negative
                                    // total is refused.
                                    if (TicketActual.GetCabecera().Importe >= 0)
                                    {
                                        // The total is captured before the handler runs and is
                                        // passed afterwards to SetImporteAnterior. The subscriber
                                        // receives the ticket itself and may change it, so the
                                        // value is read first.
                                        decimal importecache = TicketActual.GetCabecera().Importe;
                                        CobroFastButton(TicketActual, importe);
                                        gvCabecera.SetImporteAnterior(importecache);
                                        break;
                                    }
                                    else
                                    {
                                        ((Window)WindowParent).IsEnabled = false;
                                        gsAbstractMessage message = new gsAbstractMessage(WindowParent);
                                        message.Kind = gsMessage.MensajeKind.Error;
                                        message.Message = gsLanguaje.GetLanguajeString("No puede realizar un cobro rápido de un ticket de importe negativos.");
                                        message.StackTrace = "";
                                        message.Run(WindowParent);
                                        ((Window)WindowParent).IsEnabled = true;
                                        _ContentKeyboardTicket.GainFocus();
                                        break;
                                    }
                                }
                                else
                                {
                                    ((Window)WindowParent).IsEnabled = false;
                                    gsAbstractMessage message = new gsAbstractMessage(WindowParent);
                                    message.Kind = gsMessage.MensajeKind.Error;
                                    message.Message = gsLanguaje.GetLanguajeString("No puede cobrar un ticket sin líneas.");
                                    message.StackTrace = "";
                                    message.Run(WindowParent);
                                    ((Window)WindowParent).IsEnabled = true;
                                    _ContentKeyboardTicket.GainFocus();
                                    break;
                                }
                            }
                            else
                            {
                                ((Window)WindowParent).IsEnabled = false;
                                gsAbstractMessage message = new gsAbstractMessage(WindowParent);
                                message.Kind = gsMessage.MensajeKind.Error;
                                message.Message = gsLanguaje.GetLanguajeString("No tiene ningún ticket activado para cobrar.");
                                message.StackTrace = "";
                                message.Run(WindowParent);
                                ((Window)WindowParent).IsEnabled = true;
                                _ContentKeyboardTicket.GainFocus();
                                break;
                            }
                        }
                        else
                        {
                            ((Window)WindowParent).IsEnabled = false;
                            gsAbstractMessage message = new gsAbstractMessage(WindowParent);
                            message.Kind = gsMessage.MensajeKind.Error;
                            message.Message = gsLanguaje.GetLanguajeString("No tiene permiso para efectuar un Cobro Rápido.");
                            message.StackTrace = "";
                            message.Run(WindowParent);
                            ((Window)WindowParent).IsEnabled = true;
                            _ContentKeyboardTicket.GainFocus();
                            break;
                        }
                    }
                case "COBRAR":
                    {
                        // The normal charge counts lines the same way as the quick charge. It
                        // needs no permission, reads no amount and does not check the sign of the
                        // total.
                        if (TicketActual != null)
                        {
                            int num = 0;
                            foreach (gsTicketLinea ticketlinea in TicketActual.GetLineasTicket())
                            {
                                if (ticketlinea.Estado == "A")
                                    num++;
                            }
                            if (num > 0)
                            {
                                // The charge is delegated to the OnCobroButton subscribers; if
                                // none is subscribed, nothing happens.
                                CobroButton(TicketActual);
                            }
                            else
                            {
                                ((Window)WindowParent).IsEnabled = false;
                                gsAbstractMessage message = new gsAbstractMessage(WindowParent);
                                message.Kind = gsMessage.MensajeKind.Error;
                                message.Message = gsLanguaje.GetLanguajeString("No puede cobrar un ticket sin líneas.");
                                message.StackTrace = "";
                                message.Run(WindowParent);
                                ((Window)WindowParent).IsEnabled = true;
                                _ContentKeyboardTicket.GainFocus();
                            }
                        }
                        else
                        {
                            ((Window)WindowParent).IsEnabled = false;
                            gsAbstractMessage message = new gsAbstractMessage(WindowParent);
                            message.Kind = gsMessage.MensajeKind.Error;
                            message.Message = gsLanguaje.GetLanguajeString("No tiene ningún ticket activado para cobrar.");
                            message.StackTrace = "";
                            message.Run(WindowParent);
                            ((Window)WindowParent).IsEnabled = true;
                            _ContentKeyboardTicket.GainFocus();
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// The custom accessors keep subscribers in _onCobroButton, which CobroButton reads to
        /// raise the event.
        /// </summary>
        public event CobroButtonHandler OnCobroButton
        {
            add { _onCobroButton += value; }
            remove { _onCobroButton -= value; }
        }

        void CobroButton(gsTicket ticket)
        {
            // The event is raised through the backing field _onCobroButton. When nothing is subscribed the call
            // does nothing.
            if (_onCobroButton != null)
                _onCobroButton(ticket);
        }

        public event CobroFastButtonHandler OnCobroFastButton
        {
            add { _onCobroFastButton += value; }
            remove { _onCobroFastButton -= value; }
        }

        /// <summary>
        /// Raises OnCobroFastButton with the ticket and the amount read from the keyboard, which is
        /// 0 when nothing was typed. Without subscribers it does nothing.
        /// </summary>
        void CobroFastButton(gsTicket ticket, decimal importe)
        {
            if (_onCobroFastButton != null)
                _onCobroFastButton(ticket, importe);
        }

        /// <summary>
        /// Reloads and starts the devices, restores the current ticket's lines and price rate, then
        /// refreshes the parked-ticket buttons.
        /// </summary>
        public void CobroButtonClick()
        {
            // LoadDevices hooks the scanner and card handlers every time it runs. CloseDevices is
            // the step that removes those hooks, so it belongs before a later reload.
            LoadDevices();

            InitializeDevices();

            if (TicketActual != null)
            {
                RecoverLineas(TicketActual);

                // Selects the rate whose Codigo matches the Tarifa in the ticket header. The loop
                // does not stop at the first match, so if two entries share a code the last one
                // wins. With no match, TarifaActual keeps its previous value and TarifaChanged is
                // not called.
                foreach (ArticulosTarifas l in TarifasCollection)
                {
                    if (l.Codigo == TicketActual.GetCabecera().Tarifa)
                    {
                        TarifaActual = TarifasCollection.IndexOf(l);
                        TarifaChanged(TarifasCollection[TarifaActual].Nombre);
                    }
                }
            }

            FillButtonsWithTicketsAparcados();
        }

        public void ComprasButton()
        {
            LoadDevices();

            InitializeDevices();

            cTicket.ReloadDatabaseConnectionsMini();
        }

        /// <summary>
        /// Switches the screen to the ticket identified by register and number. Any current ticket
        /// is saved and its grid emptied first, so its state is stored before TicketActual is
        /// replaced.
        /// </summary>
        public void ForceRecover(string _Caja, decimal _Numticket)
        {
            if (TicketActual != null)
            {
                cTicket.zTicket.SaveTicket(TicketActual);
                gvTicket.Freeze();
                while (gvTicket.Items.Count > 0)
                {
                    gvTicket.RemoveItem(gvTicket.Items[0]);
                }
                gvTicket.UnFreeze();
                TicketActual = null;
            }

            // The loaded ticket is used straight away by RecoverLineas and by the rate lookup,
            // which reads its header.
            TicketActual = cTicket.zTicket.GetTicketByCodigo(_Caja, _Numticket);

            RecoverLineas(TicketActual);

            foreach (ArticulosTarifas l in TarifasCollection)
            {
                if (l.Codigo == TicketActual.GetCabecera().Tarifa)
                {
                    TarifaActual = TarifasCollection.IndexOf(l);
                    TarifaChanged(TarifasCollection[TarifaActual].Nombre);
                }
            }

            FillTicketsAparcados();
        }

        /// <summary>
        /// Takes the current ticket off the screen without saving it. It also drops the ticket from
        /// the in-memory parked list if it is there.
        /// </summary>
        public void RemoveCurrentTicket()
        {
            if (TicketActual != null)
            {
                gsTicket rem = null;
                // A parked ticket matches when both Caja and Numticket equal those of the current
                // ticket. The removal happens after the loop, not inside the foreach over the same
                // collection. If several tickets match, only the last one found is removed.
                foreach (gsTicket ticket in cTicket.zTicket.TicketsAparcados)
                {
                    if (ticket.GetCabecera().Caja == TicketActual.GetCabecera().Caja && ticket.GetCabecera().Numticket == TicketActual.GetCabecera().Numticket)
                    {
                        rem = ticket;
                    }
                }
                if (rem != null)
                    cTicket.zTicket.TicketsAparcados.Remove(rem);
                gvTicket.Freeze();
                while (gvTicket.Items.Count > 0)
                {
                    gvTicket.RemoveItem(gvTicket.Items[0]);
                }
                gvTicket.UnFreeze();
                TicketActual = null;
            }
        }

        // Devices

        public void LoadDevices()
        {
            // Each loader may return null, and every device method in this class checks its field
            // for null first. A device that is not loaded therefore turns its operations into
            // no-ops.
            DeviceDRA = dDevices.LoadDeviceDRA();
            DeviceSCA = dDevices.LoadDeviceSCA();
            DeviceVFD = dDevices.LoadDeviceVFD();
            DeviceSCN = dDevices.LoadDeviceSCN();
            // Only these two devices get an OnAsyncDataReceived handler. The subscriptions made
            // here are removed only in CloseDevices.
            if (DeviceSCN != null)
            {
                DeviceSCN.OnAsyncDataReceived += new gsBaseDevice.AsyncDataReceivedHandler(DeviceSCN_OnAsyncDataReceived);
            }
            DeviceWAN = dDevices.LoadDeviceWAN();
            if (DeviceWAN != null)
            {
                DeviceWAN.OnAsyncDataReceived += new gsBaseDevice.AsyncDataReceivedHandler(DeviceWAN_OnAsyncDataReceived);
            }
        }

        /// <summary>
        /// Starts asynchronous reading on the two devices that deliver data by callback. The other
        /// three devices are driven only by explicit commands.
        /// </summary>
        public void InitializeDevices()
        {
            if (DeviceSCN != null)
                DeviceSCN.InitAsync();
            if (DeviceWAN != null)
                DeviceWAN.InitAsync();
        }

        /// <summary>
        /// For the asynchronous devices the order matters: the read is stopped and the handler
        /// removed before the port is closed and disposed. Removing a newly created delegate works
        /// because delegates compare equal when they wrap the same method on the same instance.
        /// </summary>
        public void CloseDevices()
        {
            if (DeviceDRA != null)
            {
                DeviceDRA.ClosePort();
                DeviceDRA.DisposePort();
            }
            if (DeviceSCA != null)
            {
                DeviceSCA.ClosePort();
                DeviceSCA.DisposePort();
            }
            if (DeviceSCN != null)
            {
                DeviceSCN.CloseAsync();
                DeviceSCN.OnAsyncDataReceived -= new gsBaseDevice.AsyncDataReceivedHandler(DeviceSCN_OnAsyncDataReceived);
                DeviceSCN.ClosePort();
                DeviceSCN.DisposePort();
            }
            if (DeviceVFD != null)
            {
                DeviceVFD.ClosePort();
                DeviceVFD.DisposePort();
            }
            if (DeviceWAN != null)
            {
                DeviceWAN.CloseAsync();
                DeviceWAN.OnAsyncDataReceived -= new gsBaseDevice.AsyncDataReceivedHandler(DeviceWAN_OnAsyncDataReceived);
                DeviceWAN.ClosePort();
                DeviceWAN.DisposePort();
            }
        }

        /// <summary>
        /// Only clears the references and closes no ports. CloseDevices has to run first to release
        /// the ports and unhook the handlers.
        /// </summary>
        public void UnloadDevices()
        {
            DeviceDRA = null;
            DeviceSCA = null;
            DeviceVFD = null;
            DeviceSCN = null;
            DeviceWAN = null;
        }

        public void VFD_Clear()
        {
            if (DeviceVFD != null)
            {
                DeviceVFD.Command_SendClear();
            }
        }

        public void VFD_Display(decimal unidades, string articulo, decimal precio, decimal total)
        {
            if (DeviceVFD != null)
            {
                VFD_Clear();
                string linea = "";
                string linea2 = "";
                linea = unidades.ToString("0.##0", System.Globalization.CultureInfo.CurrentCulture) + " x " + precio.ToString("0.00", System.Globalization.CultureInfo.CurrentCulture);
                if (linea.Length > DeviceVFD.GetCols())
                    linea = linea.Substring(0, DeviceVFD.GetCols());
                // The article text is padded before Substring, so a name shorter than the width
                // does not make Substring throw.
                linea2 = articulo.PadRight(DeviceVFD.GetCols() - 8, ' ').Substring(0, DeviceVFD.GetCols() - 8) + total.ToString("0.#0", System.Globalization.CultureInfo.CurrentCulture).PadLeft(8, ' ');
                DeviceVFD.Command_SendClear();

                // Only the second argument changes between the two writes, so it selects the row.
                DeviceVFD.Command_Position(1, 1);
                DeviceVFD.SendText(linea, DeviceVFD.GetCols());

                DeviceVFD.Command_Position(1, 2);
                DeviceVFD.SendText(linea2, DeviceVFD.GetCols());
            }
        }

        /// <summary>
        /// Overload whose total is units times price. Example: 3 units at 1.50 give a total of
        /// 4.50.
        /// </summary>
        public void VFD_Display(decimal unidades, string articulo, decimal precio)
        {
            VFD_Display(unidades, articulo, precio, unidades * precio);
        }

        /// <summary>
        /// Requests a reading from the device and returns ReadedValueDecimal, or 0 when no device
        /// is loaded. The device model coded SCA00001 gets a request that carries the price as a
        /// framed string; other models get the plain request.
        /// </summary>
        public decimal SCA_ReadValue(decimal precio)
        {
            if (DeviceSCA != null)
            {
                if (DeviceSCA.DeviceModel.DeviceCode == "SCA00001")
                {
                    // The frame is the fixed prefix "98", the price formatted as 000.00 with its
                    // separator removed, one checksum character and CR LF. Example: 12.5 formats
                    // as "012.50" (or "012,50" under a comma culture), becomes "01250", and the
                    // frame body is "9801250".
                    string cadena = "98";
                    // ToString without a culture uses the current culture, which is why both '.'
                    // and ',' are stripped.
                    string pre = precio.ToString("000.00");
                    if (pre.IndexOf('.') >= 0)
                        pre = pre.Remove(pre.IndexOf('.'), 1);
                    if (pre.IndexOf(',') >= 0)
                        pre = pre.Remove(pre.IndexOf(','), 1);
                    cadena += pre;
                    // The checksum is the XOR of the character codes of the first seven
                    // characters, appended as one character. For prices below 1000 those seven
                    // characters are the whole prefix plus the price.
                    int xorchar = Convert.ToInt16(Convert.ToByte(cadena[0])) ^ Convert.ToInt16(Convert.ToByte(cadena[1]));
                    xorchar = xorchar ^ Convert.ToInt16(Convert.ToByte(cadena[2]));
                    xorchar = xorchar ^ Convert.ToInt16(Convert.ToByte(cadena[3]));
                    xorchar = xorchar ^ Convert.ToInt16(Convert.ToByte(cadena[4]));
                    xorchar = xorchar ^ Convert.ToInt16(Convert.ToByte(cadena[5]));
                    xorchar = xorchar ^ Convert.ToInt16(Convert.ToByte(cadena[6]));
                    cadena += Convert.ToChar(xorchar);
                    cadena += "\r\n";

                    DeviceSCA.Command_ReadValue(cadena);
                }
                else
                {
                    DeviceSCA.Command_ReadValue();
                }
                // Whichever request was sent, the result is read from ReadedValueDecimal after the
                // command returns.
                return DeviceSCA.ReadedValueDecimal;
            }
            else
                return 0;
        }

        public void DRA_OpenDrawer()
        {
            if (DeviceDRA != null)
            {
                DeviceDRA.Command_OpenDrawer();
            }
        }

        // SCN Read

        void DeviceSCN_OnAsyncDataReceived(string cadena)
        {
            // BeginInvoke queues the work on this control's dispatcher at Background priority and
            // returns without waiting. The keyboard and any message are therefore touched from the
            // dispatcher thread, whatever thread raised the device callback.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new AsyncDataReceivedDefinition(DeviceSCN_AsyncDataReceived), cadena);
        }

        void DeviceSCN_AsyncDataReceived(string cadena)
        {
            // Scanned data is appended to the text already typed, so a prefix such as "3*" entered
            // before scanning is kept. ProcesarProducto then runs on the combined text.
            _ContentKeyboardTicket.SetText(_ContentKeyboardTicket.GetText() + cadena);
            ProcesarProducto();
        }

        // WAN Read
        void DeviceWAN_OnAsyncDataReceived(string cadena)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new AsyncDataReceivedDefinition(DeviceWAN_AsyncDataReceived), cadena);
        }

        void DeviceWAN_AsyncDataReceived(string cadena)
        {
            gsAbstractMessage amsg;
            // The kind of card code decides the action. A customer card selects that customer, an
            // employee card switches the user, and an unrecognised code shows an error.
            switch (gsEnum.GetCardCodeKind(cadena))
            {
                case gsEnum.CardCodeKindEnum.Cliente:
                    string nombre = cTicket.zTicket.GetClienteByTarjeta(cadena);
                    // An empty name from GetClienteByTarjeta is treated as no customer linked to
                    // the card.
                    if (nombre != "")
                    {
                        // Passes the name found to cIF_Sc_ClienteButtonClick with button id 0.
                        cIF_Sc_ClienteButtonClick(this, 0, nombre);
                    }
                    else
                    {
                        ((Window)WindowParent).IsEnabled = false;
                        amsg = new gsAbstractMessage(WindowParent);
                        amsg.Kind = gsMessage.MensajeKind.Error;
                        amsg.Message = gsLanguaje.GetLanguajeString("No existe un cliente asociado a esta tarjeta.");
                        amsg.StackTrace = "";
                        amsg.Run(WindowParent);
                        ((Window)WindowParent).IsEnabled = true;
                        _ContentKeyboardTicket.GainFocus();
                    }
                    break;

                case gsEnum.CardCodeKindEnum.Empleado:
                    string trabajador = cTicket.zTicket.GetEmpleadoByTarjeta(cadena);
                    if (trabajador != "")
                    {
                        // Rows.Find looks the code up by the primary key of the users table.
                        // TipoAcceso "T" sets the training flag, and the card's user must match
                        // the screen's Training_Usuario mode. A mismatch is refused with a message
                        // instead of switching user.
                        DataRow EmpleadoSelf = cTicket.gds_Usuarios.DatabaseTable.BindingSource.TheDataTable.Rows.Find(trabajador);
                        bool empleado_training = EmpleadoSelf.Field<string>("TipoAcceso") == "T";
                        if (empleado_training != Training_Usuario)
                        {
                            ((Window)WindowParent).IsEnabled = false;
                            amsg = new gsAbstractMessage(WindowParent);
                            amsg.Kind = gsMessage.MensajeKind.Error;
                            amsg.Message = gsLanguaje.GetLanguajeString("Para poder seleccionar este usuario, deberá salir de la pantalla de venta.");
                            amsg.StackTrace = "";
                            amsg.Run(WindowParent);
                            ((Window)WindowParent).IsEnabled = true;
                            _ContentKeyboardTicket.GainFocus();
                        }
                        else
                        {
                            // A matching user is applied by raising OnChangeUserForce with its
                            // code, name and image.
                            gvCabecera_OnChangeUserForce(EmpleadoSelf.Field<string>("Codigo"), EmpleadoSelf.Field<string>("Nombre"), EmpleadoSelf.Field<byte[]>("Imagen"));
                        }
                    }
                    else
                    {
                        ((Window)WindowParent).IsEnabled = false;
                        amsg = new gsAbstractMessage(WindowParent);
                        amsg.Kind = gsMessage.MensajeKind.Error;
                        amsg.Message = gsLanguaje.GetLanguajeString("No existe un empleado asociado a esta tarjeta.");
                        amsg.StackTrace = "";
                        amsg.Run(WindowParent);
                        ((Window)WindowParent).IsEnabled = true;
                        _ContentKeyboardTicket.GainFocus();
                    }
                    break;

                case gsEnum.CardCodeKindEnum.Unknown:
                    ((Window)WindowParent).IsEnabled = false;
                    amsg = new gsAbstractMessage(WindowParent);
                    amsg.Kind = gsMessage.MensajeKind.Error;
                    amsg.Message = gsLanguaje.GetLanguajeString("La codificación de la tarjeta es inválida.");
                    amsg.StackTrace = "";
                    amsg.Run(WindowParent);
                    ((Window)WindowParent).IsEnabled = true;
                    _ContentKeyboardTicket.GainFocus();
                    break;
            }
        }

        /// <summary>
        /// Signature used to queue the scanner and card callbacks through Dispatcher.BeginInvoke.
        /// </summary>
        delegate void AsyncDataReceivedDefinition(string cadena);

        public event ChangeUserForceHandler OnChangeUserForce
        {
            add { _onChangeUserForce += value; }
            remove { _onChangeUserForce -= value; }
        }

        void gvCabecera_OnChangeUserForce(string codigo, string nombre, byte[] foto)
        {
            if (_onChangeUserForce != null)
                _onChangeUserForce(codigo, nombre, foto);
        }

        /// <summary>
        /// Public way to open the drawer, with the same UP_ABRIRCAJON check and error message as
        /// the OPEN DRAWER key.
        /// </summary>
        public void OpenCashDrawer()
        {
            if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_ABRIRCAJON))
                DRA_OpenDrawer();
            else
            {
                ((Window)WindowParent).IsEnabled = false;
                gsAbstractMessage message = new gsAbstractMessage(WindowParent);
                message.Kind = gsMessage.MensajeKind.Error;
                message.Message = gsLanguaje.GetLanguajeString("No tiene permiso para abrir el cajón.");
                message.StackTrace = "";
                message.Run(WindowParent);
                ((Window)WindowParent).IsEnabled = true;
                _ContentKeyboardTicket.GainFocus();
            }
        }

        /// <summary>
        /// Only the exact config value "S" turns line consolidation on. Any other value, empty
        /// included, returns false.
        /// </summary>
        public bool ConsolidarLineas()
        {
            string consli = gsConfigData.GetConfig("CLNT", "CONSOLIDARSINO");
            if (consli == "S")
                return true;
            else
                return false;
        }

        public delegate bool ChangeUserItemOnRecoverHandler(object sender);
        public delegate bool ChangeUserItemClickHandler(object sender);
        public delegate void ClienteChangedHandler(string nombre);
        public delegate void ChangeUserForceHandler(string codigo, string nombre, byte[] foto);

        /// <summary>
        /// Both checks run even when the first one fails, so the diners dialog can still appear
        /// after the user check has refused. The result is true only if every enabled check passes.
        /// </summary>
        private bool PreTicketCreationActions()
        {
            bool start = true;
            string usu = gsConfigData.GetConfig("CLNT", "USUARIOSINO");
            if (usu == "S")
            {
                if (!PreTicketCreationActionUsuario())
                {
                    start = false;
                }
            }
            string com = gsConfigData.GetConfig("CLNT", "COMENSALESSINO");
            if (com == "S")
            {
                if (!PreTicketCreationActionComensales())
                {
                    start = false;
                }
            }
            else
            {
                // When the diner count is disabled, the count is reset to 1 for the new ticket.
                _Comensales = 1;
            }
            return start;
        }

        private bool PreTicketCreationActionUsuario()
        {
            // With no handler subscribed to OnChangeUserItemClick, the user check fails and
            // ticket creation is blocked.
            bool start = false;
            if (OnChangeUserItemClick != null)
            {
                // With several handlers, the value returned by the last one invoked decides, as
                // for any multicast delegate.
                start = OnChangeUserItemClick(this);
            }
            return start;
        }

        private bool PreTicketCreationActionComensales()
        {
            bool? result;
            // The dialog reports the chosen count through cIF_Ti_NumeroComensalesButtonClick,
            // which sets _Comensales. A null result from CreateLayout counts as success, so only
            // an explicit false blocks ticket creation.
            cVenta_NumeroComensales comensales = new cVenta_NumeroComensales(WindowParent);
            comensales.CardCaption = gsLanguaje.GetLanguajeString("Seleccionar número de comensales");
            comensales.CardKind = gsEnum.CardKind.Custom;
            comensales.CardParent = base.WindowParent;
            comensales.NumeroComensalesButtonClick += cIF_Ti_NumeroComensalesButtonClick;
            result = comensales.CreateLayout("main");
            comensales.Close();
            comensales = null;
            _ContentKeyboardTicket.ClearText();
            _ContentKeyboardTicket.GainFocus();
            return result ?? true;
        }

        /// <summary>
        /// Text that cannot be converted falls back to 1 diner, and the callback always reports
        /// success. Example: "4" gives 4, "abc" gives 1.
        /// </summary>
        private bool cIF_Ti_NumeroComensalesButtonClick(object sender, int ButtonId, string newvalue)
        {
            try
            {
                _Comensales = Convert.ToInt32(newvalue);
            }
            catch
            {
                _Comensales = 1;
            }
            return true;
        }

        /// <summary>
        /// Adds the configured diners article as a line whose quantity is the diner count in the
        /// header. Nothing is added in any of these cases: a null ticket, a null or non-positive
        /// count, the option not set to "S", an empty article code, or an article that cannot be
        /// found.
        /// </summary>
        public void PrecreateArticuloComensales(gsTicket ticket)
        {
            if (ticket == null)
                return;
            if (ticket.GetCabecera().Comensales == null)
                return;
            if (ticket.GetCabecera().Comensales.Value <= 0)
                return;
            string artipsin = gsConfigData.GetConfig("CLNT", "ARTICULOCOMENSALES");
            string arti;
            if (artipsin == "S")
            {
                arti = gsConfigData.GetConfig("CLNT", "ARTICULOCOMENSALESC");
                if (arti != "")
                {
                    DataRow articulo = cTicket.GetArticuloByCodigo(arti);
                    if (articulo != null)
                    {
                        InsertaLineaTicketArticuloComensales(ticket, arti, ticket.GetCabecera().Comensales.Value, articulo);
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Refreshes stock for every line not in state "D" and for each supplement of such a line.
        /// Supplements of a "D" line are skipped along with it.
        /// </summary>
        public void ReajustaStocksBotones(gsTicket ticket)
        {
            foreach (gsTicketLinea tl in ticket.GetLineasTicket())
            {
                if (tl.Estado != "D")
                {
                    SearchArticulo(tl.CodigoArticulo);
                    foreach (gsTicketLinea tls in tl.Suplementos)
                    {
                        SearchArticulo(tls.CodigoArticulo);
                    }
                }
            }
        }

        /// <summary>
        /// Unknown articles, and articles whose ControlaStock is not "S", are ignored. For the
        /// others it reads the td_Stocks rows through a temporary data source, releases the source,
        /// and passes Unidades to ButtonArticuloStockProcedure.
        /// </summary>
        protected void SearchArticulo(string articulo)
        {
            DataRow arti = cTicket.GetArticuloByCodigo(articulo);
            decimal unidades;
            if (arti != null)
            {
                if (arti.Field<string>("ControlaStock") != "S")
                    return;
                gsGenericDataSource gds = new gsGenericDataSource(WindowParent);
                gds.ConnectionId = cTicket.zTicket.ConnectionId;
                gds.Query = "SELECT * FROM td_Stocks where Articulo = '" + gsCore.Normalize(articulo) + "'";
                gds.ActivateDataConnection(false);
                // An article that controls stock but has no stock row yet is skipped, after the
                // data source is released.
                if (gds.DatabaseTable.BindingSource.TheDataTable.Rows.Count == 0)
                {
                    gds.CloseDataConnection();
                    gds.Destroy();
                    return;
                }
                // If several stock rows exist for the article, only the first one is used.
                unidades = gds.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<decimal>("Unidades");
                gds.CloseDataConnection();
                gds.Destroy();
                gds = null;
                cTicket.ButtonArticuloStockProcedure(articulo, unidades);
            }
        }

        /// <summary>
        /// Opens the modifiers card bound to the given ticket and line, and closes it once
        /// CreateLayout returns. The keyboard is then left empty and focused.
        /// </summary>
        protected void ShowModificadores(gsTicket ticket, gsTicketLinea ticketlinea)
        {
            cVentaModificadores modlinea = new cVentaModificadores(WindowParent);
            modlinea.CardCaption = gsLanguaje.GetLanguajeString("Editar los modificadores del artículo");
            modlinea.CardKind = gsEnum.CardKind.Custom;
            modlinea.CardParent = base.WindowParent;
            modlinea.Master = ticketlinea.CodigoArticulo;
            modlinea.TicketActual = ticket;
            modlinea.LineaActual = ticketlinea;
            modlinea.CreateLayout("main");
            modlinea.Close();
            modlinea = null;
            _ContentKeyboardTicket.ClearText();
            _ContentKeyboardTicket.GainFocus();
        }

        protected void ShowSuplementos(gsTicket ticket, gsTicketLinea ticketlinea)
        {
            cVentaSuplementos supllinea = new cVentaSuplementos(WindowParent);
            supllinea.CardCaption = gsLanguaje.GetLanguajeString("Editar los suplementos del artículo");
            supllinea.CardKind = gsEnum.CardKind.Custom;
            supllinea.CardParent = base.WindowParent;
            supllinea.Master = ticketlinea.CodigoArticulo;
            supllinea.TicketActual = ticket;
            supllinea.LineaActual = ticketlinea;
            // Unlike the modifiers card, the supplements card also receives the code of the
            // selected rate. TarifaActual must therefore index a valid entry of TarifasCollection.
            supllinea.Tarifa = TarifasCollection[TarifaActual].Codigo;
            supllinea.CreateLayout("main");
            supllinea.Close();
            supllinea = null;
            _ContentKeyboardTicket.ClearText();
            _ContentKeyboardTicket.GainFocus();
        }

        /// <summary>
        /// Splits keyboard text into units, amount and product. A null or empty argument falls back
        /// to the keyboard's current text, and if that is empty too, everything comes back empty or
        /// null. Numbers are parsed with the current culture, and any parse failure gives null
        /// instead of throwing.
        /// </summary>
        protected TextExtryInfo DecomposeText(string texto, bool pulsaproducto)
        {
            TextExtryInfo retorno = new TextExtryInfo();
            if (texto == null || texto == "")
            {
                texto = _ContentKeyboardTicket.GetText();
            }
            if (texto == null || texto == "")
            {
                retorno.Producto = "";
                retorno.Importe = null;
                retorno.Unidades = null;
                return retorno;
            }
            // With pulsaproducto set, Producto is always empty and only numbers are read. With '.'
            // as the decimal separator: "3*" gives 3 units; "3*2.5" gives 3 units and amount 2.5;
            // "2.5" alone gives amount 2.5. A lone "*" parses an empty string and leaves units
            // null.
            if (pulsaproducto)
            {
                if (texto.IndexOf('*') >= 0)
                {
                    if (texto.IndexOf('*') == texto.Length - 1)
                    {
                        retorno.Producto = "";
                        retorno.Importe = null;
                        try
                        {
                            retorno.Unidades = Convert.ToDecimal(texto.Substring(0, texto.IndexOf('*')));
                        }
                        catch
                        {
                            retorno.Unidades = null;
                        }
                    }
                    else
                    {
                        // Only the first '*' splits the text. So "2*3*4" gives 2 units and tries
                        // to read "3*4" as the amount, which ends as null.
                        retorno.Producto = "";
                        try
                        {
                            retorno.Importe = Convert.ToDecimal(texto.Substring(texto.IndexOf('*') + 1));
                        }
                        catch
                        {
                            retorno.Importe = null;
                        }
                        try
                        {
                            retorno.Unidades = Convert.ToDecimal(texto.Substring(0, texto.IndexOf('*')));
                        }
                        catch
                        {
                            retorno.Unidades = null;
                        }
                    }
                }
                else
                {
                    retorno.Producto = "";
                    try
                    {
                        retorno.Importe = Convert.ToDecimal(texto);
                    }
                    catch
                    {
                        retorno.Importe = null;
                    }
                    retorno.Unidades = null;
                }
            }
            else
            {
                // Otherwise the text after '*' is the product code: "2*7501" gives 2 units and
                // product "7501". Text with no '*' is taken whole as the product. Importe is not
                // assigned in the '*' case.
                if (texto.IndexOf('*') >= 0)
                {
                    try
                    {
                        retorno.Unidades = Convert.ToDecimal(texto.Substring(0, texto.IndexOf('*')));
                    }
                    catch
                    {
                        retorno.Unidades = null;
                    }
                    retorno.Producto = texto.Substring(texto.IndexOf('*') + 1);
                }
                else
                {
                    retorno.Producto = texto;
                    retorno.Importe = null;
                    retorno.Unidades = null;
                }
            }
            return retorno;
        }
    }
}
