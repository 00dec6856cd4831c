/*
 * Turns a ticket into a `ReceiptData` and sends it to the configured receipt printer, either as a
 * final ticket (`PrintTicket`) or as a proforma (`PrintProforma`). Both methods follow the same
 * path: read the first company row, create a `TemplateManager`, load the printer device, load the
 * character table, pick a template by ticket type and paper width, fill the receipt from the
 * ticket's header, lines, discounts, payments, taxes, footer texts and customer, then print
 * through a `CustomPrinterEngine` and close the port. They share the static
 * `cTicket.PRINTERINITIALIZED` flag. The logo bytes are loaded only while it is false, and each
 * call that reaches its end sets it to true, so the logo is sent only on the first completed
 * print. The proforma uses the till and ticket number and the creation date instead of the fiscal
 * ones, counts only payments with state "A", and leaves the employee blank.
 */
using System;
using System.Data;
using pellaVo;
using pellaVo.Data;
using pellaVo.Persistence;
using InterchangeDataLib;
using CustomPrinterLib;
using pellaVo.Devices;


namespace EVTEREL
{
    /// <summary>
    /// 
    /// Clase de impresión de tickets
    /// 
    /// </summary>
    public partial class zTicket
    {
        public String ConnectionId = null;

        /// <summary>
        /// Builds and prints the final ticket. `TipoTicket` 1, 2 or 3 selects the Ticket1, Ticket2
        /// or Ticket3 template; any other value loads no template before printing. `CutPaper`
        /// becomes the "Yes"/"No" string the template reads. When the shared company data source is
        /// missing, the method opens its own and destroys it before returning.
        /// </summary>
        public void PrintTicket(gsTicket ticket, int TipoTicket, bool CutPaper)
        {
            // Stays null unless this method opened its own company query; the cleanup at the end
            // relies on that to close only a connection it created.
            gsGenericDataSource gds_Datasource = null;
            System.Data.DataRow ticket_empresa;
            // Tomamos los datos de la empresa
            if (cTicket.gds_Empresa != null)
            {
                // Only the first row of the company table is used; an empty table leaves
                // `ticket_empresa` null, which later removes the whole company and header block
                // and prints a generic footer.
                if (cTicket.gds_Empresa.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
                {
                    ticket_empresa = cTicket.gds_Empresa.DatabaseTable.BindingSource.TheDataTable.Rows[0];
                }
                else
                {
                    ticket_empresa = null;
                }

            }
            else
            {
                // With no shared company source, a temporary one on the "main" connection is
                // opened against `t0_Empresa`; it is released at the end of the method, after
                // printing.
                gds_Datasource = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
                gds_Datasource.ConnectionId = "main";
                gds_Datasource.Query = "SELECT * from t0_Empresa";
                gds_Datasource.ActivateDataConnection(false);
                // Rows are read straight after activation, so the same first-row rule applies as
                // for the shared source.
                if (gds_Datasource.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
                {
                    ticket_empresa = gds_Datasource.DatabaseTable.BindingSource.TheDataTable.Rows[0];
                }
                else
                {
                    ticket_empresa = null;
                }
            }
   

            TemplateManager pt = null;
            ReceiptData datos_recibo;
            // The same fixed key goes to every `LoadTemplate` call and to `Print`, together with
            // "ES", so both calls name the same template entry.
            string lang = "PruebaReceipt"; // Siempre


            pt = new CustomPrinterLib.TemplateManager();
            // The printer language is set before `Init` and `LoadTemplate`, and the translated
            // labels below are requested with this same language id.
            pt.PrintLanguage = gsLanguaje.LanguajeID_Printer;

            // Impresora
            gsDevicePRT device = EVTEREL.dDevices.LoadDevicePRT();

            // No configured printer: the character table comes from the default XML file and the
            // template from the base folder. No engine is created further down, so nothing is sent
            // to a port, yet `PRINTERINITIALIZED` is still set to true.
            if (device == null)
            {
                pt.Init("xml\\InternationalChars.xml");
            }
            else
            {
                // With a device, its own character table replaces the default XML file.
                pt.Init(device.Get_Command_Characters());
            }
            // The manager keeps the device reference, which may be null here.
            pt.DevicePRT = device;

            // Template choice by type and width. For example, `TipoTicket` 2 on a device reporting
            // "57" loads `xml\57mm\Ticket2.xml`, "dotmatrix" loads `xml\dotmatrix\Ticket2.xml`,
            // and "60" or any unrecognised width falls back to `xml\Ticket2.xml`, the same file
            // used when there is no device.
            switch (TipoTicket)
            {
                // Abierto o directo
                case 1:
                    if (device == null)
                    {
                        pt.LoadTemplate("xml\\Ticket1.xml", "ES", lang);
                    }
                    else
                    {
                        // The width is compared as a string, so only the exact values "60", "57"
                        // and "dotmatrix" are told apart; "60" and the default branch load the
                        // same file.
                        switch (device.Get_Command_Length())
                        {
                            case "60":
                                pt.LoadTemplate("xml\\Ticket1.xml", "ES", lang);
                                break;
                            case "57":
                                pt.LoadTemplate("xml\\57mm\\Ticket1.xml", "ES", lang);
                                break;

                            case "dotmatrix":
                                pt.LoadTemplate("xml\\dotmatrix\\Ticket1.xml", "ES", lang);
                                break;
                            default:
                                pt.LoadTemplate("xml\\Ticket1.xml", "ES", lang);
                                break;
                        }
                    }

                    break;
                // Cerrada Detallada
                case 2:

                    // Same folder rule as case 1, with the Ticket2 file name.
                    if (device == null)
                    {
                        pt.LoadTemplate("xml\\Ticket2.xml", "ES", lang);
                    }
                    else
                    {
                        switch (device.Get_Command_Length())
                        {
                            case "60":
                                pt.LoadTemplate("xml\\Ticket2.xml", "ES", lang);
                                break;
                            case "57":
                                pt.LoadTemplate("xml\\57mm\\Ticket2.xml", "ES", lang);
                                break;

                            case "dotmatrix":
                                pt.LoadTemplate("xml\\dotmatrix\\Ticket2.xml", "ES", lang);
                                break;
                            default:
                                pt.LoadTemplate("xml\\Ticket2.xml", "ES", lang);
                                break;
                        }
                    }
                    break;
                // Cerrada Resumida
                case 3:
                    // Same folder rule as case 1, with the Ticket3 file name.
                    if (device == null)
                    {
                        pt.LoadTemplate("xml\\Ticket3.xml", "ES", lang);
                    }
                    else
                    {
                        switch (device.Get_Command_Length())
                        {
                            case "60":
                                pt.LoadTemplate("xml\\Ticket3.xml", "ES", lang);
                                break;
                            case "57":
                                pt.LoadTemplate("xml\\57mm\\Ticket3.xml", "ES", lang);
                                break;

                            case "dotmatrix":
                                pt.LoadTemplate("xml\\dotmatrix\\Ticket3.xml", "ES", lang);
                                break;
                            default:
                                pt.LoadTemplate("xml\\Ticket3.xml", "ES", lang);
                                break;
                        }
                    }

                    break;

            }

            // Collects everything the template prints; its switches are "Yes"/"No" strings rather
            // than booleans, so each optional block below sets one explicitly.
            datos_recibo = new ReceiptData();
            datos_recibo.BetType = "multiple"; // Siempre aparece este modo de apuesta.

            // `true` becomes "Yes" and `false` becomes "No".
            datos_recibo.cortar_papel = (CutPaper) ? "Yes" : "No";

            // Empresa
            if (ticket_empresa != null)
            {
                // The logo is attached only while the shared flag is still false; once any print
                // has finished, later receipts send "No" and a null image.
                if (cTicket.PRINTERINITIALIZED == false)
                {
                    // `Field<byte[]>` gives null when the Imagen column holds `DBNull`, so a
                    // company without an image still gets "Yes" with a null logo.
                    datos_recibo.Logotipo = ticket_empresa.Field<byte[]>("Imagen");
                    datos_recibo.cargar_logotipo = "Yes";
                }
                else
                {
                    datos_recibo.Logotipo = null;
                    datos_recibo.cargar_logotipo = "No";
                }
              
                // These text fields, and the invoice number, date, time, employee and kitchen
                // number below, are filled only when a company row exists; `Field<string>` returns
                // null for empty columns.
                datos_recibo.NombreFiscal = ticket_empresa.Field<string>("NombreFiscal");
                datos_recibo.NombreEmpresa = ticket_empresa.Field<string>("NombreComercial");
                datos_recibo.Direccion = ticket_empresa.Field<string>("Direccion");
                datos_recibo.Poblacion = ticket_empresa.Field<string>("Poblacion");
                datos_recibo.CPostal = ticket_empresa.Field<string>("CPostal");
                datos_recibo.Provincia = ticket_empresa.Field<string>("Provincia");
                datos_recibo.Telefono = ticket_empresa.Field<string>("Telefono");
                datos_recibo.Fax = ticket_empresa.Field<string>("Fax");
                datos_recibo.NIF = ticket_empresa.Field<string>("NIF");

                // Fiscal till and fiscal number joined with a slash, the number padded to seven
                // digits. For example, till "01" with number 42 gives "01/0000042"; numbers longer
                // than seven digits print in full.
                datos_recibo.NumFactura = ticket.GetCabecera().CajaFiscal + "/" + ticket.GetCabecera().Numfiscal.ToString("0000000");
                // The collection date is cast to `DateTime`, so a ticket without one throws here
                // and nothing is printed; the short date pattern of the current culture is used.
                datos_recibo.Fecha = ((DateTime)ticket.GetCabecera().FechaCobro).ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
                // Only the exact value "N" for `CLNT`/`HORA` hides the time; any other value,
                // including an absent setting that does not equal "N", prints it.
                if (gsConfigData.GetConfig("CLNT", "HORA") != "N")
                {
                    datos_recibo.Hora = ((DateTime)ticket.GetCabecera().FechaCobro).ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
                }
                else
                {
                    datos_recibo.Hora = "";
                }
                datos_recibo.Empleado = ticket.GetCabecera().UsuarioCobro_Nombre;

                try
                {
                    // A kitchen code of 15 prints as "0000015". If the cast fails, for example
                    // because the code has no value, the catch prints seven zeros instead of
                    // aborting the receipt.
                    datos_recibo.NumCocina = ((int)ticket.GetCabecera().CodigoCocina).ToString("0000000");
                }
                catch
                {
                    datos_recibo.NumCocina = "0000000";
                }
            }

            // Se informa el puesto si lo tiene
            if (ticket.GetCabecera().Puesto == null || ticket.GetCabecera().Puesto == "")
            {
                // A null or empty post code hides the post line. When a code is set, the printed
                // text is the post's name, not the code.
                datos_recibo.imprimir_puesto = "No";
                datos_recibo.nombre_puesto = "";
            }
            else
            {
                datos_recibo.imprimir_puesto = "Yes";
                datos_recibo.nombre_puesto = ticket.GetCabecera().Puesto_Nombre;
            }

            // Comensales
            if (ticket.GetCabecera().Comensales != null && gsConfigData.GetConfig("CLNT", "MODELO") == "1")
            {
                // Diners print only when the header has a value and config `CLNT`/`MODELO` is
                // exactly "1"; otherwise the block is switched off even if diners are known.
                datos_recibo.imprimir_comensales = "Yes";
                datos_recibo.comensales = Convert.ToDecimal(ticket.GetCabecera().Comensales);
            }
            else
            {
                datos_recibo.imprimir_comensales = "No";
            }

            // Division Cuenta
            if (ticket.GetCabecera().DividirEntre != null)
            {
                // A non-null divisor enables the split block. `TotalDividir` is cast to `decimal`
                // on the assumption that it is set whenever `DividirEntre` is.
                datos_recibo.imprimir_division = "Yes";
                datos_recibo.dividirentre = (int)ticket.GetCabecera().DividirEntre;
                datos_recibo.importedividir = (decimal)ticket.GetCabecera().TotalDividir;
            }
            else
            {
                datos_recibo.imprimir_division = "No";
            }

            // Informamos de las lineas de tickets
            datos_recibo.label_articulos = gsLanguaje.GetLanguajeString("Articulos:", gsLanguaje.LanguajeID_Printer);
          
            // Descuentos
            if (ticket.GetDtosTicket().Count > 0)
            {
                // Subtotal and discount amount come from the header totals, while the label takes
                // only the first discount's name. For example, two discounts print as one line
                // named after the first, with the combined header amount.
                datos_recibo.imprimir_descuento = "Yes";
                datos_recibo.total_subtotal = ticket.GetCabecera().Importe_Bruto;
                datos_recibo.total_descuento = ticket.GetCabecera().Importe_Descuentos;
                datos_recibo.label_descuento = ticket.GetDtosTicket()[0].Descuento_Nombre;
            }
            else
            {
                datos_recibo.imprimir_descuento = "No";
            }

            // Header type "A" gets the translated credit-note label; every other type gets the
            // invoice-number label.
            if (ticket.GetCabecera().Tipo == "A")
            {
                datos_recibo.label_facturaabono = gsLanguaje.GetLanguajeString("Num. Abono:", gsLanguaje.LanguajeID_Printer);
            }
            else
            {
                datos_recibo.label_facturaabono = gsLanguaje.GetLanguajeString("Num. Factura:", gsLanguaje.LanguajeID_Printer);
            }

            // Read once before the loop; only "S" lets zero-amount lines print.
            string precio0 = gsConfigData.GetConfig("CLNT", "PRECIO0");



            // A line prints only if its state is not "D", its type is not "3", and either
            // `PRECIO0` is "S" or its total is non-zero. For example, a free item with total 0 is
            // skipped unless `PRECIO0` is "S".
            foreach (gsTicketLinea linea in ticket.GetLineasTicket())
            {

                if (linea.Estado != "D" && linea.Tipo != "3")
                { // no imprime lineas sin cantidad

                    if (precio0 == "S" || linea.ImporteTotal != 0)
                    { // no imprime lineas de articulo 0

                        InterchangeDataLib.ReceiptLegData leg = new InterchangeDataLib.ReceiptLegData();
                        leg.Codigo_Articulo = linea.CodigoArticulo;
                        // A line's own name, when set, overrides the article's catalogue name.
                        if (linea.Nombre != null && linea.Nombre != "")
                        {
                            leg.Nombre_Articulo = linea.Nombre;
                        }
                        else
                        {
                            leg.Nombre_Articulo = linea.NombreArticulo;
                        }

                        leg.Unidades = linea.Unidades;
                        leg.Precio_Unitario = linea.ImporteArticulo;
                        // Gross is units times unit price, for example 3 × 2.50 = 7.50, computed
                        // here rather than read from the line.
                        leg.Precio_Bruto = linea.Unidades * linea.ImporteArticulo;
                        leg.Precio_Total = linea.ImporteTotal;

                        // Gross text appears only when the line total differs from units × price.
                        // With 3 × 2.50 and a total of 6.75, "7.50" prints in the current
                        // culture's currency format; with a total of 7.50 it stays empty.
                        if (linea.ImporteTotal == linea.Unidades * linea.ImporteArticulo)
                        {
                            leg.Texto_Bruto = "";
                        }
                        else
                        {
                            leg.Texto_Bruto = leg.Precio_Bruto.ToString("C");
                        }


                        if (linea.PorcentajeDescuento != 0)
                        {
                            leg.imprime_descuento = "Yes";
                            // The sign is flipped before formatting, so a stored 10 prints as
                            // "-10.00%" and 5.5 as "-5.50%", with the current culture's decimal
                            // separator.
                            leg.Porcentaje_Descuento = (linea.PorcentajeDescuento * -1).ToString("##0.00") + "%";
                        }
                        else
                        {
                            // Seven spaces, the same length as a text such as "-10.00%".
                            leg.Porcentaje_Descuento = "       ";
                            leg.imprime_descuento = "No";
                        }

                        datos_recibo.AddLeg(leg);

                        // Supplements are attached to the leg just added, with no state or amount
                        // filter and always the catalogue name; they print only under lines that
                        // passed the filters above.
                        foreach (gsTicketLinea sup in linea.Suplementos)
                        {
                            InterchangeDataLib.ReceiptSuplementosData supdata = new InterchangeDataLib.ReceiptSuplementosData();
                            supdata.Codigo_Articulo = sup.CodigoArticulo;
                            supdata.Nombre_Articulo = sup.NombreArticulo;
                            supdata.Unidades = sup.Unidades;
                            supdata.Precio_Total = sup.ImporteTotal;

                            leg.AddSuplemento(supdata);
                        }
                    }
                }
            }

            // The total comes from the header, not from the printed legs, so lines skipped by the
            // filters still count in the printed total.
            datos_recibo.Total = ticket.GetCabecera().Importe;

            // Muestra el total de lo entregado y el cambio del ticket

            decimal total_entregado = 0;
            // The delivered amount sums payments whose state is "A" or "T"; for example, payments
            // of 20 and 5 give 25, and payments in any other state are left out.
            foreach (gsTicketPago pago in ticket.GetPagosTicket())
            {
                if ((pago.Estado == "A") || (pago.Estado == "T"))
                {
                    total_entregado = total_entregado + pago.Importe;
                }
            }

            datos_recibo.total_entregado = total_entregado;
            // The change is computed by `CalcularCambio` from the ticket itself, not from the
            // `total_entregado` just summed.
            datos_recibo.total_cambio = cTicket.CalcularCambio(ticket);

            // Se informa de los impuestos del ticket
            foreach (gsTicketImpuesto imp in ticket.GetImpuestosTicket())
            {

                // One tax entry per tax row of the ticket; a rate of 21 prints as "21.00%".
                InterchangeDataLib.ReceiptImpData data_impuesto = new InterchangeDataLib.ReceiptImpData();
                data_impuesto.base_imponible = imp.Base_Imponible;
                data_impuesto.porcentaje = imp.Porcentaje.ToString("##0.00") + "%";
                data_impuesto.cuota_impuesto = imp.Cuota;

                datos_recibo.AddImp(data_impuesto);
            }
            // Se informan de los pagos del ticket
            foreach (gsTicketPago pago in ticket.GetPagosTicket())
            {
                // Same state filter as the delivered total, so the listed payments add up to the
                // printed delivered amount.
                if (pago.Estado == "A" || pago.Estado == "T")
                {
                    InterchangeDataLib.ReceiptEntData data_pagos = new InterchangeDataLib.ReceiptEntData();

                    data_pagos.medio_pago = pago.MedioPago_Nombre;
                    data_pagos.importe = pago.Importe;

                    datos_recibo.AddEnt(data_pagos);
                }
            }

            // Footer lines PIE1 to PIE3 are added in that order, each only if non-null and
            // non-empty. For example, an empty PIE2 gives two footer lines, PIE1 then PIE3.
            if (ticket_empresa != null)
            {
                // Linea 1
                if (ticket_empresa.IsNull("PIE1") == false && ticket_empresa.Field<string>("PIE1") != "")
                {
                    InterchangeDataLib.ReceiptPieData pie = new InterchangeDataLib.ReceiptPieData();
                    pie.texto = ticket_empresa.Field<string>("PIE1");

                    datos_recibo.AddPie(pie);
                }
                // Linea 2
                if (ticket_empresa.IsNull("PIE2") == false && ticket_empresa.Field<string>("PIE2") != "")
                {
                    InterchangeDataLib.ReceiptPieData pie = new InterchangeDataLib.ReceiptPieData();
                    pie.texto = ticket_empresa.Field<string>("PIE2");
                    datos_recibo.AddPie(pie);
                }
                // Linea 3
                if (ticket_empresa.IsNull("PIE3") == false && ticket_empresa.Field<string>("PIE3") != "")
                {
                    InterchangeDataLib.ReceiptPieData pie = new InterchangeDataLib.ReceiptPieData();
                    pie.texto = ticket_empresa.Field<string>("PIE3");
                    datos_recibo.AddPie(pie);
                }
            }
            else
            {
                // With no company row, a single translated thank-you line is printed instead.
                InterchangeDataLib.ReceiptPieData pie = new InterchangeDataLib.ReceiptPieData();
                pie.texto = gsLanguaje.GetLanguajeString("Gracias por su Compra", gsLanguaje.LanguajeID_Printer);
                datos_recibo.AddPie(pie);

            }


            // Se informan los datos del cliente de la factura, si es que ha sido seleccionado
            if (ticket.GetCabecera().Cliente != null && ticket.GetCabecera().Cliente != "")
            {

                // A customer code switches the customer block on even when the lookup finds no
                // row. In that case translated generic captions and a zero-filled postal code and
                // NIF are printed.
                System.Data.DataRow cliente = cTicket.GetClienteByCodigo(ticket.GetCabecera().Cliente);
                datos_recibo.imprimir_cliente = "Yes";
                if (cliente != null)
                {
                    datos_recibo.nombre_cliente = cliente.Field<string>("Nombre");
                    datos_recibo.direccion_cliente = cliente.Field<string>("Direccion");
                    datos_recibo.poblacion_cliente = cliente.Field<string>("Poblacion");
                    datos_recibo.cpostal_cliente = cliente.Field<string>("CPostal");
                    datos_recibo.provincia_cliente = cliente.Field<string>("Provincia");
                    datos_recibo.nif_cliente = cliente.Field<string>("NIF");
                }
                else
                {
                    datos_recibo.nombre_cliente = gsLanguaje.GetLanguajeString("Nombre del Cliente", gsLanguaje.LanguajeID_Printer);
                    datos_recibo.direccion_cliente = gsLanguaje.GetLanguajeString("Dirección del Cliente", gsLanguaje.LanguajeID_Printer);
                    datos_recibo.poblacion_cliente = gsLanguaje.GetLanguajeString("Población del Cliente", gsLanguaje.LanguajeID_Printer);
                    datos_recibo.cpostal_cliente = "00000";
                    datos_recibo.provincia_cliente = gsLanguaje.GetLanguajeString("Provincia del Cliente", gsLanguaje.LanguajeID_Printer);
                    datos_recibo.nif_cliente = "000000000";
                }
            }
            else
            {
                datos_recibo.imprimir_cliente = "No";
            }

            // The engine exists only when a device is configured. Serial devices get speed,
            // parity, data bits and stop bits converted from the device's enums; other kinds open
            // by port name alone.
            CustomPrinterEngine pe;
            if (device != null)
            {
                if (device.ConnectionKind == gsEnum.DeviceConnectionKindEnum.Serial)
                {
                    pe = new CustomPrinterEngine(device.Port, gsEnum.BaudFromEnum(device.PortSpeed), gsEnum.ParityFromEnum(device.PortParity), gsEnum.BitsFromEnum(device.PortBits), gsEnum.StopBitsFromEnum(device.PortStopBits));
                }
                else
                {
                    pe = new CustomPrinterEngine(device.Port);
                }
                pe.DataToPrint = datos_recibo;
                // The data is assigned before `Print`, and `Print` receives the same manager, "ES"
                // and key used to load the template.
                pe.Print(pt, "ES", lang);
                // The port is closed and disposed straight after printing. If `Print` throws,
                // these lines and the flag below are not reached, because there is no
                // `try`/`finally`.
                device.ClosePort();
                device.DisposePort();
                device = null;
            }

            // Set even when no device printed, so later calls skip the logo from then on.
            cTicket.PRINTERINITIALIZED = true;

            // Only the temporary source opened by this method is closed and destroyed; the shared
            // `cTicket.gds_Empresa` is left as it was.
            if (gds_Datasource != null)
            {
                gds_Datasource.CloseDataConnection();
                gds_Datasource.Destroy();
                gds_Datasource = null;
            }

        }

        /// <summary>
        /// Builds and prints a proforma with Proforma1 to Proforma3 templates. It reads
        /// `cTicket.gds_Empresa` with no null check, so that shared source must already be set. It
        /// leaves the cut-paper and credit/invoice label fields unset, and counts only payments in
        /// state "A".
        /// </summary>
        public void PrintProforma(gsTicket ticket, int TipoTicket)
        {
         

            System.Data.DataRow ticket_empresa;

        
            // Tomamos los datos de la empresa
            if (cTicket.gds_Empresa.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                // Only the first company row is used; an empty table gives null and hides the
                // company and header block.
                ticket_empresa = cTicket.gds_Empresa.DatabaseTable.BindingSource.TheDataTable.Rows[0];
            }
            else
            {
                ticket_empresa = null;
            }

            TemplateManager pt = null;
            ReceiptData datos_recibo;
            // Passed unchanged to every `LoadTemplate` call and to `Print`.
            string lang = "PruebaReceipt"; // Siempre


            // Se crea la impresora y se le cargan las plantillas de configuracion
            pt = new CustomPrinterLib.TemplateManager();
            pt.PrintLanguage = gsLanguaje.LanguajeID_Printer;

            // A null device means the default character table, base-folder templates and no
            // printing, as in `PrintTicket`.
            gsDevicePRT device = EVTEREL.dDevices.LoadDevicePRT();

            if (device == null)
            {
                pt.Init("xml\\InternationalChars.xml");
            }
            else
            {
                pt.Init(device.Get_Command_Characters());
            }

            pt.DevicePRT = device;

            // Same type and width rule as `PrintTicket`. For example, type 3 on a "dotmatrix"
            // device loads `xml\dotmatrix\Proforma3.xml`, and any type outside 1 to 3 loads
            // nothing.
            switch (TipoTicket)
            {
                // Abierto o directo
                case 1:
                    if (device == null)
                    {
                        pt.LoadTemplate("xml\\Proforma1.xml", "ES", lang);
                    }
                    else
                    {
                        switch (device.Get_Command_Length())
                        {
                            case "60":
                                pt.LoadTemplate("xml\\Proforma1.xml", "ES", lang);
                                break;
                            case "57":
                                pt.LoadTemplate("xml\\57mm\\Proforma1.xml", "ES", lang);
                                break;

                            case "dotmatrix":
                                pt.LoadTemplate("xml\\dotmatrix\\Proforma1.xml", "ES", lang);
                                break;
                            default:
                                pt.LoadTemplate("xml\\Proforma1.xml", "ES", lang);
                                break;
                        }
                    }

                    break;
                // Cerrada Detallada
                case 2:

                    if (device == null)
                    {
                        pt.LoadTemplate("xml\\Proforma2.xml", "ES", lang);
                    }
                    else
                    {
                        switch (device.Get_Command_Length())
                        {
                            case "60":
                                pt.LoadTemplate("xml\\Proforma2.xml", "ES", lang);
                                break;
                            case "57":
                                pt.LoadTemplate("xml\\57mm\\Proforma2.xml", "ES", lang);
                                break;

                            case "dotmatrix":
                                pt.LoadTemplate("xml\\dotmatrix\\Proforma2.xml", "ES", lang);
                                break;
                            default:
                                pt.LoadTemplate("xml\\Proforma2.xml", "ES", lang);
                                break;
                        }
                    }
                    break;
                // Cerrada Resumida
                case 3:
                    if (device == null)
                    {
                        pt.LoadTemplate("xml\\Proforma3.xml", "ES", lang);
                    }
                    else
                    {
                        switch (device.Get_Command_Length())
                        {
                            case "60":
                                pt.LoadTemplate("xml\\Proforma3.xml", "ES", lang);
                                break;
                            case "57":
                                pt.LoadTemplate("xml\\57mm\\Proforma3.xml", "ES", lang);
                                break;

                            case "dotmatrix":
                                pt.LoadTemplate("xml\\dotmatrix\\Proforma3.xml", "ES", lang);
                                break;
                            default:
                                pt.LoadTemplate("xml\\Proforma3.xml", "ES", lang);
                                break;
                        }
                    }

                    break;

            }

            // Unlike `PrintTicket`, `cortar_papel` and `label_facturaabono` are never assigned
            // here, so the receipt keeps whatever `ReceiptData` starts with.
            datos_recibo = new ReceiptData();
            datos_recibo.BetType = "multiple"; // Siempre aparece este modo de apuesta.

            // Empresa
            if (ticket_empresa != null)
            {
                // The same first-print logo rule, driven by the flag shared with `PrintTicket`.
                if (cTicket.PRINTERINITIALIZED == false)
                {
                    datos_recibo.Logotipo = ticket_empresa.Field<byte[]>("Imagen");
                    datos_recibo.cargar_logotipo = "Yes";
                }
                else
                {
                    datos_recibo.Logotipo = null;
                    datos_recibo.cargar_logotipo = "No";
                }
                datos_recibo.NombreFiscal = ticket_empresa.Field<string>("NombreFiscal");
                datos_recibo.NombreEmpresa = ticket_empresa.Field<string>("NombreComercial");
                datos_recibo.Direccion = ticket_empresa.Field<string>("Direccion");
                datos_recibo.Poblacion = ticket_empresa.Field<string>("Poblacion");
                datos_recibo.CPostal = ticket_empresa.Field<string>("CPostal");
                datos_recibo.Provincia = ticket_empresa.Field<string>("Provincia");
                datos_recibo.Telefono = ticket_empresa.Field<string>("Telefono");
                datos_recibo.Fax = ticket_empresa.Field<string>("Fax");
                datos_recibo.NIF = ticket_empresa.Field<string>("NIF");

                // Uses the ordinary till and ticket number instead of the fiscal ones. For
                // example, till "2" and ticket 315 give "2/0000315".
                datos_recibo.NumFactura = ticket.GetCabecera().Caja + "/" + ticket.GetCabecera().Numticket.ToString("0000000");
                // The creation date is used instead of the collection date; a missing value makes
                // the cast throw.
                datos_recibo.Fecha = ((DateTime)ticket.GetCabecera().FechaCreacion).ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
                if (gsConfigData.GetConfig("CLNT", "HORA") != "N")
                {
                    datos_recibo.Hora = ((DateTime)ticket.GetCabecera().FechaCreacion).ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
                }
                else
                {
                    datos_recibo.Hora = "";
                }
                // A proforma prints no employee name.
                datos_recibo.Empleado = "";

                try
                {
                    // A kitchen code of 7 prints as "0000007"; any failure in the cast prints
                    // seven zeros.
                    datos_recibo.NumCocina = ((int)ticket.GetCabecera().CodigoCocina).ToString("0000000");
                }
                catch
                {
                    datos_recibo.NumCocina = "0000000";
                }
            }

            // Comensales
            if (ticket.GetCabecera().Comensales != null && gsConfigData.GetConfig("CLNT", "MODELO") == "1")
            {
                // Same rule as the ticket: needs diners on the header and `MODELO` equal to "1".
                datos_recibo.imprimir_comensales = "Yes";
                datos_recibo.comensales = Convert.ToDecimal(ticket.GetCabecera().Comensales);
            }
            else
            {
                datos_recibo.imprimir_comensales = "No";
            }

            // Division Cuenta
            if (ticket.GetCabecera().DividirEntre != null)
            {
                datos_recibo.imprimir_division = "Yes";
                // `TotalDividir` is assumed to be set whenever `DividirEntre` is.
                datos_recibo.dividirentre = (int)ticket.GetCabecera().DividirEntre;
                datos_recibo.importedividir = (decimal)ticket.GetCabecera().TotalDividir;
            }
            else
            {
                datos_recibo.imprimir_division = "No";
            }

            // Informamos de las lineas de tickets
            datos_recibo.label_articulos = gsLanguaje.GetLanguajeString("Articulos:", gsLanguaje.LanguajeID_Printer);

            // Se informa el puesto si lo tiene
            if (ticket.GetCabecera().Puesto == null || ticket.GetCabecera().Puesto == "")
            {
                // An empty post code hides the post line; otherwise the post's name is printed.
                datos_recibo.imprimir_puesto = "No";
                datos_recibo.nombre_puesto = "";
            }
            else
            {
                datos_recibo.imprimir_puesto = "Yes";
                datos_recibo.nombre_puesto = ticket.GetCabecera().Puesto_Nombre;
            }


            // Descuentos
            if (ticket.GetDtosTicket().Count > 0)
            {
                // The label comes from the first discount only; the amounts come from the header
                // totals.
                datos_recibo.imprimir_descuento = "Yes";
                datos_recibo.total_subtotal = ticket.GetCabecera().Importe_Bruto;
                datos_recibo.total_descuento = ticket.GetCabecera().Importe_Descuentos;
                datos_recibo.label_descuento = ticket.GetDtosTicket()[0].Descuento_Nombre;
            }
            else
            {
                datos_recibo.imprimir_descuento = "No";
            }

          

            // Only "S" lets zero-amount lines through the filter below.
            string precio0 = gsConfigData.GetConfig("CLNT", "PRECIO0");



            foreach (gsTicketLinea linea in ticket.GetLineasTicket())
            {

                // The same three-part filter as the ticket: not state "D", not type "3", and a
                // non-zero total unless `PRECIO0` is "S".
                if (linea.Estado != "D" && linea.Tipo != "3")
                { // no imprime lineas sin cantidad

                    if (precio0 == "S" || linea.ImporteTotal != 0)
                    { // no imprime lineas de articulo 0

                        InterchangeDataLib.ReceiptLegData leg = new InterchangeDataLib.ReceiptLegData();
                        leg.Codigo_Articulo = linea.CodigoArticulo;
                        if (linea.Nombre != null && linea.Nombre != "")
                        {
                            leg.Nombre_Articulo = linea.Nombre;
                        }
                        else
                        {
                            leg.Nombre_Articulo = linea.NombreArticulo;
                        }

                        leg.Unidades = linea.Unidades;
                        leg.Precio_Unitario = linea.ImporteArticulo;
                        // For example, 2 units at 4.00 give a gross of 8.00; when the total also
                        // equals 8.00, no gross text is printed.
                        leg.Precio_Bruto = linea.Unidades * linea.ImporteArticulo;
                        leg.Precio_Total = linea.ImporteTotal;

                        if (linea.ImporteTotal == linea.Unidades * linea.ImporteArticulo )
                        {
                            leg.Texto_Bruto = "";
                        }
                        else
                        {
                            leg.Texto_Bruto = leg.Precio_Bruto.ToString("C");
                        }

                       
                        if (linea.PorcentajeDescuento != 0)
                        {
                            leg.imprime_descuento = "Yes";
                            // A stored 15 prints as "-15.00%".
                            leg.Porcentaje_Descuento = (linea.PorcentajeDescuento * -1).ToString("##0.00") + "%";
                        }
                        else
                        {
                            leg.Porcentaje_Descuento = "       ";
                            leg.imprime_descuento = "No";
                        }

                        datos_recibo.AddLeg(leg);

                        // Supplements are copied without filters and hang off the leg added just
                        // before.
                        foreach (gsTicketLinea sup in linea.Suplementos)
                        {
                            InterchangeDataLib.ReceiptSuplementosData supdata = new InterchangeDataLib.ReceiptSuplementosData();
                            supdata.Codigo_Articulo = sup.CodigoArticulo;
                            supdata.Nombre_Articulo = sup.NombreArticulo;
                            supdata.Unidades = sup.Unidades;
                            supdata.Precio_Total = sup.ImporteTotal;

                            leg.AddSuplemento(supdata);
                        }
                    }
                }
            }

            // The header total is printed regardless of which lines were filtered out.
            datos_recibo.Total = ticket.GetCabecera().Importe;

            // Muestra el total de lo entregado y el cambio del ticket

            decimal total_entregado = 0;
            foreach (gsTicketPago pago in ticket.GetPagosTicket())
            {
                // Only state "A" counts here, unlike `PrintTicket`, which also adds "T". For
                // example, payments of 10 in state "A" and 5 in state "T" give 10.
                if ((pago.Estado == "A"))
                {
                    total_entregado = total_entregado + pago.Importe;
                }
            }

            datos_recibo.total_entregado = total_entregado;
            // The change still comes from `CalcularCambio`, independent of the narrower sum above.
            datos_recibo.total_cambio = cTicket.CalcularCambio(ticket);

            // Se informa de los impuestos del ticket
            foreach (gsTicketImpuesto imp in ticket.GetImpuestosTicket())
            {

                // One entry per tax row; a rate of 10 prints as "10.00%".
                InterchangeDataLib.ReceiptImpData data_impuesto = new InterchangeDataLib.ReceiptImpData();
                data_impuesto.base_imponible = imp.Base_Imponible;
                data_impuesto.porcentaje = imp.Porcentaje.ToString("##0.00") + "%";
                data_impuesto.cuota_impuesto = imp.Cuota;

                datos_recibo.AddImp(data_impuesto);
            }
 
            // Se informan de los pagos del ticket
            foreach (gsTicketPago pago in ticket.GetPagosTicket())
            {
                // The same single-state filter as the delivered sum above.
                if (pago.Estado == "A")
                {
                    InterchangeDataLib.ReceiptEntData data_pagos = new InterchangeDataLib.ReceiptEntData();

                    data_pagos.medio_pago = pago.MedioPago_Nombre;
                    data_pagos.importe = pago.Importe;

                    datos_recibo.AddEnt(data_pagos);
                }
            }

            // Se informan los datos del cliente de la factura, si es que ha sido seleccionado
            if (ticket.GetCabecera().Cliente != null && ticket.GetCabecera().Cliente != "")
            {

                // A customer code always enables the block; a failed lookup prints translated
                // generic captions and zero-filled codes.
                System.Data.DataRow cliente = cTicket.GetClienteByCodigo(ticket.GetCabecera().Cliente);
                datos_recibo.imprimir_cliente = "Yes";
                if (cliente != null)
                {
                    datos_recibo.nombre_cliente = cliente.Field<string>("Nombre");
                    datos_recibo.direccion_cliente = cliente.Field<string>("Direccion");
                    datos_recibo.poblacion_cliente = cliente.Field<string>("Poblacion");
                    datos_recibo.cpostal_cliente = cliente.Field<string>("CPostal");
                    datos_recibo.provincia_cliente = cliente.Field<string>("Provincia");
                    datos_recibo.nif_cliente = cliente.Field<string>("NIF");
                }
                else
                {
                    datos_recibo.nombre_cliente = gsLanguaje.GetLanguajeString("Nombre del Cliente", gsLanguaje.LanguajeID_Printer);
                    datos_recibo.direccion_cliente = gsLanguaje.GetLanguajeString("Dirección del Cliente", gsLanguaje.LanguajeID_Printer);
                    datos_recibo.poblacion_cliente = gsLanguaje.GetLanguajeString("Población del Cliente", gsLanguaje.LanguajeID_Printer);
                    datos_recibo.cpostal_cliente = "00000";
                    datos_recibo.provincia_cliente = gsLanguaje.GetLanguajeString("Provincia del Cliente", gsLanguaje.LanguajeID_Printer);
                    datos_recibo.nif_cliente = "000000000";
                }
            }
            else
            {
                datos_recibo.imprimir_cliente = "No";
            }

            // Footers PIE1 to PIE3 are added when present; with no company row, the translated
            // thank-you line is added instead.
            if (ticket_empresa != null)
            {
                // Linea 1
                if (ticket_empresa.IsNull("PIE1") == false && ticket_empresa.Field<string>("PIE1") != "")
                {
                    InterchangeDataLib.ReceiptPieData pie = new InterchangeDataLib.ReceiptPieData();
                    pie.texto = ticket_empresa.Field<string>("PIE1");

                    datos_recibo.AddPie(pie);
                }
                // Linea 2
                if (ticket_empresa.IsNull("PIE2") == false && ticket_empresa.Field<string>("PIE2") != "")
                {
                    InterchangeDataLib.ReceiptPieData pie = new InterchangeDataLib.ReceiptPieData();
                    pie.texto = ticket_empresa.Field<string>("PIE2");
                    datos_recibo.AddPie(pie);
                }
                // Linea 3
                if (ticket_empresa.IsNull("PIE3") == false && ticket_empresa.Field<string>("PIE3") != "")
                {
                    InterchangeDataLib.ReceiptPieData pie = new InterchangeDataLib.ReceiptPieData();
                    pie.texto = ticket_empresa.Field<string>("PIE3");
                    datos_recibo.AddPie(pie);
                }
            }
            else
            {
                InterchangeDataLib.ReceiptPieData pie = new InterchangeDataLib.ReceiptPieData();
                pie.texto = gsLanguaje.GetLanguajeString("Gracias por su Compra", gsLanguaje.LanguajeID_Printer);
                datos_recibo.AddPie(pie);

            }

       
      
            // As in `PrintTicket`: serial devices use the converted port settings, and the port is
            // closed and disposed after `Print`.
            CustomPrinterEngine pe;
            if (device != null)
            {
                if (device.ConnectionKind == gsEnum.DeviceConnectionKindEnum.Serial)
                {
                    pe = new CustomPrinterEngine(device.Port, gsEnum.BaudFromEnum(device.PortSpeed), gsEnum.ParityFromEnum(device.PortParity), gsEnum.BitsFromEnum(device.PortBits), gsEnum.StopBitsFromEnum(device.PortStopBits));
                }
                else
                {
                    pe = new CustomPrinterEngine(device.Port);
                }
                pe.DataToPrint = datos_recibo;
                pe.Print(pt, "ES", lang);
                device.ClosePort();
                device.DisposePort();
                device = null;
            }

            // Marks the printer as initialised even without a device, so the next ticket or
            // proforma skips the logo.
            cTicket.PRINTERINITIALIZED = true;

         
        }
    }

}
