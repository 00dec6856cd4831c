/*
 * Turns the lines of a sales ticket into kitchen slips for up to six printers, then records what
 * was sent. PrintTicketCocina makes six CocinaData objects, one per printer slot, each with header
 * data from CreateCocinaTicket. It fills them with the gap between each line's current units and
 * the units already sent (UnidadesCocina). A bitmask from the article's production group decides
 * which slots receive a line. Each slot that has lines is printed on the device dDevices loads for
 * CO1 to CO6, and ConcileTicket runs last so the next print carries only later changes.
 */
using System;

using CustomPrinterLib;
using pellaVo.Abstract;
using pellaVo.Persistence;
using InterchangeDataLib;
using pellaVo;
using pellaVo.Devices;
using System.Data;

namespace EVTEREL
{
    /// <summary>
    /// Holds no state; everything it needs comes from the ticket and from the device table.
    /// </summary>
    public static class cCocina
    {
        // ######################################################################################################################
        // ----------------------------------------------------------------------------------------------------------------------
        // Conciliar con cocina
        // ----------------------------------------------------------------------------------------------------------------------
        // ######################################################################################################################
        public static void ConcileTicket(gsTicket ticket)
        {
            // Marks every line as fully sent. A line in state "D", or any line of a header in
            // state "D", gets 0 kitchen units; any other line gets its current Unidades. For
            // example, a line with Unidades 3 ends with UnidadesCocina 3, so a second print with
            // no changes produces no leg for it.
            foreach (gsTicketLinea oLinea in ticket.GetLineasTicket())
            {
                if (oLinea.Estado == "D" || ticket.GetCabecera().Estado == "D")
                {
                    oLinea.UnidadesCocina = 0;
                }
                else
                {
                    oLinea.UnidadesCocina = oLinea.Unidades;
                }

            }
        }

        // ######################################################################################################################
        // ----------------------------------------------------------------------------------------------------------------------
        // Imprimir las cocinas
        // ----------------------------------------------------------------------------------------------------------------------
        // ######################################################################################################################
        public static void PrintTicketCocina(gsTicket ticket, bool CutPaper)
        {
            // Indexes 0 to 5 of both arrays match the kitchen slots CO1 to CO6. A slot's printer
            // is loaded only if its data received at least one leg.
            TemplateManager[] oTemplateManager;
            CocinaData[] oCocinaData;

            string generatedReceiptFile;

            // The same name is passed to LoadTemplate and to Print for every slot.
            generatedReceiptFile = "PruebaReceipt";

            oTemplateManager = new TemplateManager[6];
            oCocinaData = new CocinaData[6];

            for (int i = 0; i <= 5; i++)
            {
                oTemplateManager[i] = new TemplateManager();
                // Each manager is first set up with the character file. It is set up again with
                // the device's command characters after its template is loaded.
                oTemplateManager[i].Init("xml\\InternationalChars.xml");
                // Each slot gets its own CocinaData built from the same ticket, so the headers
                // match and only the legs differ.
                oCocinaData[i] = CreateCocinaTicket(ticket);
                if (CutPaper)
                {
                    oCocinaData[i].cortar_papel = "Yes";
                }
                else
                {
                    oCocinaData[i].cortar_papel = "No";
                }
                oCocinaData[i].label_articulos = gsLanguaje.GetLanguajeString("Articulos:");
            }

            // Creo la copia para cocina
            bool IsRemove;
            decimal Unidades;
            CocinaLegData oCocinaLegData;
            CocinaSuplementosData oCocinaSuplementosData;
            CocinaModificadoresData oCocinaModificadoresData;
            int hService;

            foreach (gsTicketLinea oLinea in ticket.GetLineasTicket())
            {
                // Lines of Tipo "2" are never sent to the kitchen.
                if (oLinea.Tipo != "2")
                {
                    IsRemove = false;
                    Unidades = 0;
                    // For a line or ticket in state "D" with UnidadesCocina 3, 3 units are sent as
                    // a removal; Math.Abs keeps the count positive. Otherwise, Unidades 5 against
                    // 3 sent adds 2, and Unidades 1 against 4 sent removes 3. When the two are
                    // equal, Unidades stays 0.
                    if (oLinea.Estado == "D" || ticket.GetCabecera().Estado == "D")
                    {
                        if (oLinea.UnidadesCocina != 0)
                        {
                            IsRemove = true;
                            Unidades = Math.Abs(oLinea.UnidadesCocina);

                        }
                    }
                    else
                    {
                        if (oLinea.Unidades > oLinea.UnidadesCocina)
                        {
                            IsRemove = false;
                            Unidades = oLinea.Unidades - oLinea.UnidadesCocina;
                        }

                        if (oLinea.Unidades < oLinea.UnidadesCocina)
                        {
                            IsRemove = true;
                            Unidades = oLinea.UnidadesCocina - oLinea.Unidades;
                        }
                    }

                    // A line whose sent count already matches yields no leg at all.
                    if (Unidades != 0)
                    {

                        oCocinaLegData = new CocinaLegData();

                        oCocinaLegData.Codigo_Articulo = oLinea.CodigoArticulo;
                        // The line's own Nombre, when not empty, takes the place of the article
                        // name.
                        if (oLinea.Nombre != null && oLinea.Nombre != "")
                        {
                            oCocinaLegData.Nombre_Articulo = oLinea.Nombre;
                        }
                        else
                        {
                            oCocinaLegData.Nombre_Articulo = oLinea.NombreArticulo;
                        }
                        // TextoCocina is copied in both branches. The Yes/No flag tells the
                        // template whether to print it.
                        if (!String.IsNullOrEmpty(oLinea.TextoCocina))
                        {
                            oCocinaLegData.IsTextoCocina = "Yes";
                            oCocinaLegData.TextoCocina = oLinea.TextoCocina;
                        }
                        else
                        {
                            oCocinaLegData.IsTextoCocina = "No";
                            oCocinaLegData.TextoCocina = oLinea.TextoCocina;
                        }

                        // The "@" prefix is added after the name is chosen, so it also applies to
                        // a line's own Nombre.
                        if (oLinea.Tipo == "3")
                        {
                            oCocinaLegData.Nombre_Articulo = "@" + oCocinaLegData.Nombre_Articulo;
                        }
                        oCocinaLegData.Unidades = Unidades;
                        if (IsRemove)
                        {
                            oCocinaLegData.IsDelete = "Yes";
                        }
                        else
                        {
                            oCocinaLegData.IsDelete = "No";
                        }

                        // Supplements carry the Unidades and ImporteTotal stored on the ticket,
                        // and modifiers carry only their value name.
                        foreach (gsTicketLinea oSuplemento in oLinea.Suplementos)
                        {
                            oCocinaSuplementosData = new CocinaSuplementosData();
                            oCocinaSuplementosData.Codigo_Articulo = oSuplemento.CodigoArticulo;
                            oCocinaSuplementosData.Nombre_Articulo = oSuplemento.NombreArticulo;
                            oCocinaSuplementosData.Unidades = oSuplemento.Unidades;
                            oCocinaSuplementosData.Precio_Total = oSuplemento.ImporteTotal;
                            oCocinaLegData.AddSuplemento(oCocinaSuplementosData);
                        }

                        foreach (gsTicketLineaModificador oModificador in oLinea.Modificadores)
                        {
                            oCocinaModificadoresData = new CocinaModificadoresData();
                            oCocinaModificadoresData.Modificador = oModificador.NombreModificadorValor;
                            oCocinaLegData.AddModificador(oCocinaModificadoresData);
                        }

                        // hService is -1 for no printer, otherwise a bitmask in which bit k sends
                        // the leg to slot k. For example, 5 (1 + 4) adds the same leg object to
                        // slot 0 (CO1) and slot 2 (CO3).
                        hService = cTicket.GetImpresoraCocina(cTicket.GetGrupoProduccion(oLinea.CodigoArticulo));

                        if (hService != -1)
                        {
                            if ((hService & 1) == 1)
                            {
                                oCocinaData[0].AddLeg(oCocinaLegData);
                            }
                            if ((hService & 2) == 2)
                            {
                                oCocinaData[1].AddLeg(oCocinaLegData);
                            }
                            if ((hService & 4) == 4)
                            {
                                oCocinaData[2].AddLeg(oCocinaLegData);
                            }
                            if ((hService & 8) == 8)
                            {
                                oCocinaData[3].AddLeg(oCocinaLegData);
                            }
                            if ((hService & 16) == 16)
                            {
                                oCocinaData[4].AddLeg(oCocinaLegData);
                            }
                            if ((hService & 32) == 32)
                            {
                                oCocinaData[5].AddLeg(oCocinaLegData);
                            }
                        }
                    }

                }
            }

            // Only slots that received legs reach the printer.
            for (int i = 0; i <= 5; i++)
            {
                if (oCocinaData[i].LegsCount > 0)
                {
                    gsDevicePRT oDevicePRT;
                    oDevicePRT = null;
                    // A null result, meaning the slot has no row in the device table, skips that
                    // slot without printing.
                    switch (i)
                    {
                        case 0:
                            oDevicePRT = dDevices.LoadDeviceCO1();
                            break;
                        case 1:
                            oDevicePRT = dDevices.LoadDeviceCO2();
                            break;
                        case 2:
                            oDevicePRT = dDevices.LoadDeviceCO3();
                            break;
                        case 3:
                            oDevicePRT = dDevices.LoadDeviceCO4();
                            break;
                        case 4:
                            oDevicePRT = dDevices.LoadDeviceCO5();
                            break;
                        case 5:
                            oDevicePRT = dDevices.LoadDeviceCO6();
                            break;
                    }

                    if (oDevicePRT != null)
                    {
                        // The command length picks the template folder. "57" and "dotmatrix" have
                        // their own folders; "60" and any other value use xml\Cocina.xml.
                        switch (oDevicePRT.Get_Command_Length())
                        {
                            case "60":
                                oTemplateManager[i].LoadTemplate("xml\\Cocina.xml", "ES", generatedReceiptFile);
                                break;
                            case "57":
                                oTemplateManager[i].LoadTemplate("xml\\57mm\\Cocina.xml", "ES", generatedReceiptFile);
                                break;
                            case "dotmatrix":
                                oTemplateManager[i].LoadTemplate("xml\\dotmatrix\\Cocina.xml", "ES", generatedReceiptFile);
                                break;
                            default:
                                oTemplateManager[i].LoadTemplate("xml\\Cocina.xml", "ES", generatedReceiptFile);
                                break;
                        }

                        oTemplateManager[i].Init(oDevicePRT.Get_Command_Characters());

                        CustomPrinterEngine myCustomPrinterEngine;

                        // Serial printers get full line settings converted from the stored enums.
                        // Other connection kinds are opened by port alone.
                        if (oDevicePRT.ConnectionKind == gsEnum.DeviceConnectionKindEnum.Serial)
                        {
                            myCustomPrinterEngine = new CustomPrinterEngine(oDevicePRT.Port, gsEnum.BaudFromEnum(oDevicePRT.PortSpeed), gsEnum.ParityFromEnum(oDevicePRT.PortParity), gsEnum.BitsFromEnum(oDevicePRT.PortBits), gsEnum.StopBitsFromEnum(oDevicePRT.PortStopBits));
                        }
                        else
                        {
                            myCustomPrinterEngine = new CustomPrinterEngine(oDevicePRT.Port);
                        }

                        // The template manager gets the device before Print runs.
                        oTemplateManager[i].DevicePRT = oDevicePRT;
                        myCustomPrinterEngine.DataToPrint = oCocinaData[i];
                        myCustomPrinterEngine.Print(oTemplateManager[i], "ES", generatedReceiptFile);
                        // The port is closed and disposed after each slot, so every slot opens its
                        // own connection.
                        oDevicePRT.ClosePort();
                        oDevicePRT.DisposePort();
                        oDevicePRT= null;
                    }
                }
            }

            // Runs after all slots are handled, so the next call sends only changes made after
            // this print.
            ConcileTicket(ticket);
        }

        // ######################################################################################################################
        // ----------------------------------------------------------------------------------------------------------------------
        // Crear los datos del ticket de venta para la cocina
        // ----------------------------------------------------------------------------------------------------------------------
        // ######################################################################################################################
        private static  CocinaData CreateCocinaTicket(gsTicket ticket)
        {
            // Builds only the header and totals part of a slip; the caller adds the legs.
            CocinaData oCocinaData = new CocinaData();

            oCocinaData.BetType = "multiple";

            // Sección Cabecera Ticket
            // -----------------------

            oCocinaData.NumFactura = ticket.GetCabecera().Numticket.ToString("0000000");
            // The ticket number is padded to seven digits, so 42 becomes "0000042". CodigoCocina
            // is nullable, and when reading Value throws, the catch writes 0 padded the same way.
            try
            {
                oCocinaData.NumCocina = ticket.GetCabecera().CodigoCocina.Value.ToString("0000000");
            }
            catch
            {
                oCocinaData.NumCocina = "0000000";
            }
            // Date and time are taken at print time, not from the ticket, and follow the current
            // culture's short patterns.
            oCocinaData.Fecha = DateTime.Now.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
            oCocinaData.Hora = DateTime.Now.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
            oCocinaData.Empleado = ticket.GetCabecera().UsuarioCreacion_Nombre;

            // The Puesto code decides whether a place is printed, but the text printed is
            // Puesto_Nombre.
            if (ticket.GetCabecera().Puesto == null || ticket.GetCabecera().Puesto == "")
            {
                oCocinaData.imprimir_puesto = "No";
                oCocinaData.nombre_puesto = "";
            }
            else
            {
                oCocinaData.imprimir_puesto = "Yes";
                oCocinaData.nombre_puesto = ticket.GetCabecera().Puesto_Nombre;
            }

            if (ticket.GetCabecera().Comensales != null)
            {
                oCocinaData.imprimir_comensales = "Yes";
                oCocinaData.comensales = Convert.ToDecimal(ticket.GetCabecera().Comensales);
            }
            else
            {
                oCocinaData.imprimir_comensales = "No";
            }

            // When DividirEntre is set, TotalDividir is also read through Value, so both are
            // expected to be present.
            if (ticket.GetCabecera().DividirEntre != null)
            {
                oCocinaData.imprimir_division = "Yes";
                oCocinaData.dividirentre = ticket.GetCabecera().DividirEntre.Value;
                oCocinaData.importedividir = ticket.GetCabecera().TotalDividir.Value;
            }
            else
            {
                oCocinaData.imprimir_division = "No";
            }

            oCocinaData.label_articulos = gsLanguaje.GetLanguajeString("Articulos:");

            // Only the first ticket discount's name is used as the label. Subtotal and discount
            // amount come from the header totals.
            if (ticket.GetDtosTicket().Count > 0)
            {
                oCocinaData.imprimir_descuento = "Yes";
                oCocinaData.total_subtotal = ticket.GetCabecera().Importe_Bruto;
                oCocinaData.total_descuento = ticket.GetCabecera().Importe_Descuentos;
                oCocinaData.label_descuento = ticket.GetDtosTicket()[0].Descuento_Nombre;
            }
            else
            {
                oCocinaData.imprimir_descuento = "No";
            }
            oCocinaData.Total = ticket.GetCabecera().Importe;

            // Datos de Cliente
            // ----------------

            DataRow oDataRow;
            // The client name comes from the header, and the address fields come from the client
            // row lookup. When that lookup returns null, the address fields are left unset while
            // imprimir_cliente is still "Yes".
            if (ticket.GetCabecera().Cliente != null && ticket.GetCabecera().Cliente != "")
            {
                oCocinaData.imprimir_cliente = "Yes";
                oDataRow = cTicket.GetClienteByCodigo(ticket.GetCabecera().Cliente);
                oCocinaData.nombre_cliente = ticket.GetCabecera().Cliente_Nombre;

                if (oDataRow != null)
                {
                    oCocinaData.direccion_cliente = oDataRow.Field<string>("Direccion");
                    oCocinaData.poblacion_cliente = oDataRow.Field<string>("Poblacion");
                    oCocinaData.cpostal_cliente = oDataRow.Field<string>("CPostal");
                    oCocinaData.provincia_cliente = oDataRow.Field<string>("Provincia");
                    oCocinaData.nif_cliente = oDataRow.Field<string>("NIF");
                }
            }
            else
            {
                oCocinaData.imprimir_cliente = "No";
            }

            // Devolver el objeto        
            return oCocinaData;
        }
    }
}
