/*
 * Builds receipt data from the database and sends it to a receipt printer through XML templates,
 * for two documents: a gift ticket made from a sale's header, lines, taxes and payments, and a
 * data-protection notice for one client row. Both methods take the same path: they read the first
 * company row, initialise a TemplateManager with a character table, pick a template folder from
 * the printer's reported length, fill a ReceiptData, and hand it to a CustomPrinterEngine. They
 * share the flag cTicket.PRINTERINITIALIZED. The logo bytes are attached only while that flag is
 * false, and both methods set it to true at the end. If no printer device loads, the data is still
 * built but nothing is sent.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Data;
using System.Globalization;
using pellaVo.Persistence;
using pellaVo;
using CustomPrinterLib; 
using InterchangeDataLib; 

namespace EVTEREL
{
    public partial class zTicket
    {
        /// <summary>
        /// Prints a gift ticket for an already charged sale. TipoTicket selects the template: only
        /// 1, 2 and 3 match a case. CutPaper becomes the "Yes"/"No" cut flag. The sale header must
        /// have FechaCobro set, because its Value is read without a check whenever a company row
        /// exists.
        /// </summary>
        public void PrintTicketRegalo(gsTicket ticket, int TipoTicket, bool CutPaper)
        {
            // This stays null when the shared company source cTicket.gds_Empresa exists. It is
            // only set when a temporary source is opened below, and being non-null is what
            // triggers its cleanup at the end of the method.
            pellaVo.Data.gsGenericDataSource gds = null;
            System.Data.DataRow EMPRESA;
            if (cTicket.gds_Empresa != null)
            {
                // Only the first company row is used. An empty table leaves EMPRESA null, which
                // skips every company and sale header field below and swaps the company footers
                // for a single thank-you line.
                if (cTicket.gds_Empresa.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0) { EMPRESA = cTicket.gds_Empresa.DatabaseTable.BindingSource.TheDataTable.Rows[0]; }
                else { EMPRESA = null; }
            }
            else
            {
                // A temporary source on connection "main" is opened only when no shared company
                // source exists. It is closed and destroyed after printing.
                gds = new pellaVo.Data.gsGenericDataSource(Application.Current.MainWindow);
                gds.ConnectionId = "main";
                gds.Query = "SELECT * from t0_Empresa";
                gds.ActivateDataConnection(false);
                if (gds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0) { EMPRESA = gds.DatabaseTable.BindingSource.TheDataTable.Rows[0]; } else { EMPRESA = null; }
            }
            TemplateManager TM = null;
            ReceiptData DataToPrint;
            // The same key is passed to LoadTemplate and later to CP.Print, so the engine prints
            // the template that was loaded here.
            string name = "PruebaReceipt";
            TM = new TemplateManager();
            // Sets the printer language for the template. The labels below use the same printer
            // language ID through gsLanguaje.
            TM.PrintLanguage = gsLanguaje.LanguajeID_Printer;
            // With no device, the default character map file is used. Otherwise the printer
            // supplies its own command characters, and the device is also attached to the
            // TemplateManager.
            pellaVo.Devices.gsDevicePRT DEVICEPRT = dDevices.LoadDevicePRT();
            if (DEVICEPRT == null)
                TM.Init("xml\\InternationalChars.xml");
            else
                TM.Init(DEVICEPRT.Get_Command_Characters());
            TM.DevicePRT = DEVICEPRT;
            // Each ticket type picks its file name, and the printer's reported length picks the
            // folder. For example, a device reporting "57" with TipoTicket 2 loads
            // xml\57mm\TicketRegalo2.xml. "60", any unlisted value, and having no device at all
            // use the root xml folder.
            switch (TipoTicket)
            {
                case 1:
                    if (DEVICEPRT == null) TM.LoadTemplate("xml\\TicketRegalo1.xml", "ES", name);
                    else switch (DEVICEPRT.Get_Command_Length())
                        {
                            case "60":
                                TM.LoadTemplate("xml\\TicketRegalo1.xml", "ES", name);
                                break;
                            case "57":
                                TM.LoadTemplate("xml\\57mm\\TicketRegalo1.xml", "ES", name);
                                break;
                            case "dotmatrix":
                                TM.LoadTemplate("xml\\dotmatrix\\TicketRegalo1.xml", "ES", name);
                                break;
                            default:
                                TM.LoadTemplate("xml\\TicketRegalo1.xml", "ES", name);
                                break;
                        }
                    break;
                case 2:
                    if (DEVICEPRT == null) TM.LoadTemplate("xml\\TicketRegalo2.xml", "ES", name);
                    else switch (DEVICEPRT.Get_Command_Length())
                        {
                            case "60":
                                TM.LoadTemplate("xml\\TicketRegalo2.xml", "ES", name);
                                break;
                            case "57":
                                TM.LoadTemplate("xml\\57mm\\TicketRegalo2.xml", "ES", name);
                                break;
                            case "dotmatrix":
                                TM.LoadTemplate("xml\\dotmatrix\\TicketRegalo2.xml", "ES", name);
                                break;
                            default:
                                TM.LoadTemplate("xml\\TicketRegalo2.xml", "ES", name);
                                break;
                        }
                    break;
                case 3:
                    if (DEVICEPRT == null) TM.LoadTemplate("xml\\TicketRegalo3.xml", "ES", name);
                    else switch (DEVICEPRT.Get_Command_Length())
                        {
                            case "60":
                                TM.LoadTemplate("xml\\TicketRegalo3.xml", "ES", name);
                                break;
                            case "57":
                                TM.LoadTemplate("xml\\57mm\\TicketRegalo3.xml", "ES", name);
                                break;
                            case "dotmatrix":
                                TM.LoadTemplate("xml\\dotmatrix\\TicketRegalo3.xml", "ES", name);
                                break;
                            default:
                                TM.LoadTemplate("xml\\TicketRegalo3.xml", "ES", name);
                                break;
                        }
                    break;
            }
            // The template reads its switches as the strings "Yes" and "No", not as booleans, so
            // every imprimir_* and cargar_* field below is set to one of those two strings.
            DataToPrint = new InterchangeDataLib.ReceiptData();
            DataToPrint.BetType = "multiple";
            if (CutPaper) DataToPrint.cortar_papel = "Yes"; else DataToPrint.cortar_papel = "No";

            if (EMPRESA != null)
            {
                // The logo is loaded only while the shared flag is still false, meaning on the
                // first print of the session. Later prints send a null logo with cargar_logotipo
                // "No".
                if (cTicket.PRINTERINITIALIZED == false)
                {
                    DataToPrint.Logotipo = EMPRESA.Field<Byte[]>("Imagen");
                    DataToPrint.cargar_logotipo = "Yes";
                }
                else
                {
                    DataToPrint.Logotipo = null;
                    DataToPrint.cargar_logotipo = "No";
                }
                DataToPrint.NombreFiscal = EMPRESA.Field<string>("NombreFiscal");
                DataToPrint.NombreEmpresa = EMPRESA.Field<string>("NombreComercial");
                DataToPrint.Direccion = EMPRESA.Field<string>("Direccion");
                DataToPrint.Poblacion = EMPRESA.Field<string>("Poblacion");
                DataToPrint.CPostal = EMPRESA.Field<string>("CPostal");
                DataToPrint.Provincia = EMPRESA.Field<string>("Provincia");
                DataToPrint.Telefono = EMPRESA.Field<string>("Telefono");
                DataToPrint.Fax = EMPRESA.Field<string>("Fax");
                DataToPrint.NIF = EMPRESA.Field<string>("NIF");
                // Joins the fiscal till and the zero-padded fiscal number. For example, CajaFiscal
                // "C1" and Numfiscal 42 give "C1/0000042".
                DataToPrint.NumFactura = ticket.GetCabecera().CajaFiscal + "/" + ticket.GetCabecera().Numfiscal.ToString("0000000");
                DataToPrint.Fecha = ticket.GetCabecera().FechaCobro.Value.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
                // The time is left empty only when config CLNT/HORA is exactly "N". Any other
                // value prints the charge time in the current culture's short time pattern.
                if (pellaVo.Data.gsConfigData.GetConfig("CLNT", "HORA") != "N")
                    DataToPrint.Hora = ticket.GetCabecera().FechaCobro.Value.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
                else DataToPrint.Hora = "";
                DataToPrint.Empleado = ticket.GetCabecera().UsuarioCobro_Nombre;
                // If CodigoCocina has no value, reading Value throws. The catch then prints seven
                // zeros, and it does the same for any other exception.
                try
                {
                    DataToPrint.NumCocina = ticket.GetCabecera().CodigoCocina.Value.ToString("0000000");
                }
                catch
                {
                    DataToPrint.NumCocina = "0000000";
                }
            }
            // Whether the post is printed depends on the Puesto code being null or empty. The
            // printed text, however, is Puesto_Nombre.
            if (ticket.GetCabecera().Puesto == null || ticket.GetCabecera().Puesto == "")
            {
                DataToPrint.imprimir_puesto = "No";
                DataToPrint.nombre_puesto = "";
            }
            else
            {
                DataToPrint.imprimir_puesto = "Yes";
                DataToPrint.nombre_puesto = ticket.GetCabecera().Puesto_Nombre;
            }
            // Diners are printed only when the header has a value and config CLNT/MODELO is "1".
            // Both conditions are required.
            if (ticket.GetCabecera().Comensales != null && pellaVo.Data.gsConfigData.GetConfig("CLNT", "MODELO") == "1")
            {
                DataToPrint.imprimir_comensales = "Yes";
                DataToPrint.comensales = (decimal)ticket.GetCabecera().Comensales;
            }
            else
                DataToPrint.imprimir_comensales = "No";
            // When DividirEntre is set, TotalDividir is cast to decimal as well, so it must also
            // have a value at that point.
            if (ticket.GetCabecera().DividirEntre != null)
            {
                DataToPrint.imprimir_division = "Yes";
                DataToPrint.dividirentre = (decimal)ticket.GetCabecera().DividirEntre;
                DataToPrint.importedividir = (decimal)ticket.GetCabecera().TotalDividir;
            }
            else
                DataToPrint.imprimir_division = "No";
            DataToPrint.label_articulos = gsLanguaje.GetLanguajeString("Articulos:", gsLanguaje.LanguajeID_Printer);
            // When any discounts exist, only the first one's name becomes the label. The subtotal
            // and discount totals come from the header, not from summing the discounts.
            if (ticket.GetDtosTicket().Count > 0)
            {
                DataToPrint.imprimir_descuento = "Yes";
                DataToPrint.total_subtotal = ticket.GetCabecera().Importe_Bruto;
                DataToPrint.total_descuento = ticket.GetCabecera().Importe_Descuentos;
                DataToPrint.label_descuento = ticket.GetDtosTicket()[0].Descuento_Nombre;
            }
            else
                DataToPrint.imprimir_descuento = "No";
            // A header Tipo of "A" switches the number label to the credit-note text. Every other
            // type gets the invoice label.
            if (ticket.GetCabecera().Tipo == "A")
            {
                DataToPrint.label_facturaabono = gsLanguaje.GetLanguajeString("Num. Abono:", gsLanguaje.LanguajeID_Printer);
            }
            else
            {
                DataToPrint.label_facturaabono = gsLanguaje.GetLanguajeString("Num. Factura:", gsLanguaje.LanguajeID_Printer);
            }
            // The config value is read once before the loop and then applies to every line.
            string cEnviarPrecio0 = pellaVo.Data.gsConfigData.GetConfig("CLNT", "PRECIO0");
            foreach (gsTicketLinea Linea in ticket.GetLineasTicket())
            {
                // Lines with Estado "D" and lines of Tipo "3" are left out entirely, and so are
                // their supplements.
                if (Linea.Estado != "D" && Linea.Tipo != "3")
                {
                    // Lines whose total is zero are skipped unless config CLNT/PRECIO0 is "S".
                    if (cEnviarPrecio0 == "S" || ((decimal)Linea.ImporteTotal) != 0)
                    {
                        InterchangeDataLib.ReceiptLegData LEG;
                        LEG = new InterchangeDataLib.ReceiptLegData();
                        LEG.Codigo_Articulo = Linea.CodigoArticulo;
                        // A non-empty line-level Nombre overrides the article's catalogue name.
                        if (Linea.Nombre != null && Linea.Nombre != "")
                            LEG.Nombre_Articulo = Linea.Nombre;
                        else
                            LEG.Nombre_Articulo = Linea.NombreArticulo;
                        LEG.Unidades = Linea.Unidades;
                        LEG.Precio_Unitario = Linea.ImporteArticulo;
                        LEG.Precio_Bruto = Linea.Unidades * Linea.ImporteArticulo;
                        LEG.Precio_Total = Linea.ImporteTotal;
                        // The gross text is printed only when the line total differs from units
                        // times unit price. For example, 2 units at 3.00 with a total of 5.40
                        // prints 6.00 formatted as currency in the current culture. A total of
                        // 6.00 leaves the text empty.
                        if (Linea.ImporteTotal == Linea.Unidades * Linea.ImporteArticulo)
                            LEG.Texto_Bruto = "";
                        else
                            LEG.Texto_Bruto = ((decimal)LEG.Precio_Bruto).ToString("C");
                        if (Linea.PorcentajeDescuento != 0)
                        {
                            LEG.imprime_descuento = "Yes";
                            // The sign is flipped before formatting, so a PorcentajeDescuento of
                            // 10 prints as "-10.00%", using the current culture's decimal
                            // separator.
                            LEG.Porcentaje_Descuento = (Linea.PorcentajeDescuento * -1).ToString("##0.00") + "%";
                        }
                        else
                        {
                            // With no discount, the percentage is seven spaces rather than an
                            // empty string.
                            LEG.Porcentaje_Descuento = "       ";
                            LEG.imprime_descuento = "No";
                        }
                        DataToPrint.AddLeg(LEG);
                        // Supplements are attached to their parent leg object after that leg has
                        // already been added to DataToPrint. Only the catalogue name, units and
                        // total are copied, and they are not filtered by state or amount.
                        foreach (gsTicketLinea LineaSup in Linea.Suplementos)
                        {
                            InterchangeDataLib.ReceiptSuplementosData SUP;
                            SUP = new InterchangeDataLib.ReceiptSuplementosData();
                            SUP.Codigo_Articulo = LineaSup.CodigoArticulo;
                            SUP.Nombre_Articulo = LineaSup.NombreArticulo;
                            SUP.Unidades = LineaSup.Unidades;
                            SUP.Precio_Total = LineaSup.ImporteTotal;
                            LEG.AddSuplemento(SUP);
                        }
                    }
                }
            }
            // The ticket total is taken from the header, not summed from the printed legs. Lines
            // skipped above can therefore still count toward it.
            DataToPrint.Total = ticket.GetCabecera().Importe;
            {
                Decimal ImporteEntregado = 0;
                // Only payments with Estado "A" or "T" count toward the amount tendered. The same
                // filter is used for the payment list below, so the tendered total always equals
                // the sum of the listed payments.
                foreach (gsTicketPago Pago in ticket.GetPagosTicket())
                {
                    if (Pago.Estado == "A" || Pago.Estado == "T")
                        ImporteEntregado = ImporteEntregado + Pago.Importe;
                }
                DataToPrint.total_entregado = ImporteEntregado;
                // The change is computed by cTicket.CalcularCambio from the whole ticket, not from
                // the tendered sum worked out just above.
                DataToPrint.total_cambio = cTicket.CalcularCambio(ticket);
                foreach (gsTicketImpuesto Impuesto in ticket.GetImpuestosTicket())
                {
                    InterchangeDataLib.ReceiptImpData IMP;
                    IMP = new InterchangeDataLib.ReceiptImpData();
                    IMP.base_imponible = Impuesto.Base_Imponible;
                    // The tax rate is printed with two decimals and a percent sign. For example,
                    // 21 becomes "21.00%" in the current culture's format.
                    IMP.porcentaje = Impuesto.Porcentaje.ToString("##0.00") + "%";
                    IMP.cuota_impuesto = Impuesto.Cuota;
                    DataToPrint.AddImp(IMP);
                }
                foreach (gsTicketPago Pago in ticket.GetPagosTicket())
                {
                    if (Pago.Estado == "A" || Pago.Estado == "T")
                    {
                        InterchangeDataLib.ReceiptEntData ENT;
                        ENT = new InterchangeDataLib.ReceiptEntData();
                        ENT.medio_pago = Pago.MedioPago_Nombre;
                        ENT.importe = Pago.Importe;
                        DataToPrint.AddEnt(ENT);
                    }
                }
                {
                    InterchangeDataLib.ReceiptPieData PIE;
                    // Up to three company footers are added, in the order PIE1, PIE2, PIE3. Each
                    // is added only if it is neither DBNull nor empty. Without a company row, a
                    // single localised thank-you line is used instead.
                    if (EMPRESA != null)
                    {
                        if (EMPRESA.IsNull("PIE1") == false && EMPRESA.Field<string>("PIE1") != "")
                        {
                            PIE = new InterchangeDataLib.ReceiptPieData();
                            PIE.texto = EMPRESA.Field<string>("PIE1");
                            DataToPrint.AddPie(PIE);
                        }
                        if (EMPRESA.IsNull("PIE2") == false && EMPRESA.Field<string>("PIE2") != "")
                        {
                            PIE = new InterchangeDataLib.ReceiptPieData();
                            PIE.texto = EMPRESA.Field<string>("PIE2");
                            DataToPrint.AddPie(PIE);
                        }
                        if (EMPRESA.IsNull("PIE3") == false && EMPRESA.Field<string>("PIE3") != "")
                        {
                            PIE = new InterchangeDataLib.ReceiptPieData();
                            PIE.texto = EMPRESA.Field<string>("PIE3");
                            DataToPrint.AddPie(PIE);
                        }
                    }
                    else
                    {
                        PIE = new InterchangeDataLib.ReceiptPieData();
                        PIE.texto = gsLanguaje.GetLanguajeString("Gracias por su Compra", gsLanguaje.LanguajeID_Printer);
                        DataToPrint.AddPie(PIE);
                    }
                    {
                        // Client details are printed whenever the header carries a client code,
                        // even if that code is not found in the database.
                        if (ticket.GetCabecera().Cliente != null && ticket.GetCabecera().Cliente != "")
                        {
                            System.Data.DataRow CLIENTE = cTicket.GetClienteByCodigo(ticket.GetCabecera().Cliente);
                            DataToPrint.imprimir_cliente = "Yes";
                            // When the code does not resolve to a row, localised placeholder
                            // labels and zero-filled postcode and NIF strings are printed instead.
                            if (CLIENTE != null)
                            {
                                DataToPrint.nombre_cliente = CLIENTE.Field<string>("Nombre");
                                DataToPrint.direccion_cliente = CLIENTE.Field<string>("Direccion");
                                DataToPrint.poblacion_cliente = CLIENTE.Field<string>("Poblacion");
                                DataToPrint.cpostal_cliente = CLIENTE.Field<string>("CPostal");
                                DataToPrint.provincia_cliente = CLIENTE.Field<string>("Provincia");
                                DataToPrint.nif_cliente = CLIENTE.Field<string>("NIF");
                            }
                            else
                            {
                                DataToPrint.nombre_cliente = gsLanguaje.GetLanguajeString("Nombre del Cliente", gsLanguaje.LanguajeID_Printer);
                                DataToPrint.direccion_cliente = gsLanguaje.GetLanguajeString("Dirección del Cliente", gsLanguaje.LanguajeID_Printer);
                                DataToPrint.poblacion_cliente = gsLanguaje.GetLanguajeString("Población del Cliente", gsLanguaje.LanguajeID_Printer);
                                DataToPrint.cpostal_cliente = "00000";
                                DataToPrint.provincia_cliente = gsLanguaje.GetLanguajeString("Provincia del Cliente", gsLanguaje.LanguajeID_Printer);
                                DataToPrint.nif_cliente = "000000000";
                            }
                        }
                        else
                        {
                            DataToPrint.imprimir_cliente = "No";
                        }

                        // Without a device, no engine is created and nothing is printed. The
                        // shared flag below is still set to true.
                        if (DEVICEPRT != null)
                        {
                            CustomPrinterEngine CP;
                            // A serial connection builds the engine with the port's speed, parity,
                            // data bits and stop bits converted from the device enums. Any other
                            // connection kind passes only the port.
                            if (DEVICEPRT.ConnectionKind == pellaVo.gsEnum.DeviceConnectionKindEnum.Serial)
                                CP = new CustomPrinterEngine(DEVICEPRT.Port, gsEnum.BaudFromEnum(DEVICEPRT.PortSpeed), gsEnum.ParityFromEnum(DEVICEPRT.PortParity), gsEnum.BitsFromEnum(DEVICEPRT.PortBits), gsEnum.StopBitsFromEnum(DEVICEPRT.PortStopBits));
                            else
                                CP = new CustomPrinterEngine(DEVICEPRT.Port);

                            CP.DataToPrint = DataToPrint;
                            CP.Print(TM, "ES", name);
                            // After each print the device port is closed and disposed, and the
                            // local reference is dropped. A later call therefore reloads the
                            // device through dDevices.LoadDevicePRT.
                            DEVICEPRT.ClosePort();
                            DEVICEPRT.DisposePort();
                            DEVICEPRT = null;
                        }
                        cTicket.PRINTERINITIALIZED = true;
                        // Only the temporary source opened by this method is released. The shared
                        // cTicket.gds_Empresa is left open.
                        if (gds != null)
                        {
                            gds.CloseDataConnection();
                            gds.Destroy();
                            gds = null;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Prints the data-protection notice for one client row, with the current date and time and
        /// fixed notice paragraphs as footers. The cut flag is always "Yes". The same company
        /// lookup, template selection, device handling and shared flag logic are used as for the
        /// gift ticket.
        /// </summary>
        public void PrintLOPD(System.Data.DataRow CLIENTE)
        {
            // As in the gift ticket, this is set only when the shared company source is missing,
            // and being non-null decides the cleanup at the end.
            pellaVo.Data.gsGenericDataSource gds = null;
            System.Data.DataRow EMPRESA;
            if (cTicket.gds_Empresa != null)
            {
                if (cTicket.gds_Empresa.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0) { EMPRESA = cTicket.gds_Empresa.DatabaseTable.BindingSource.TheDataTable.Rows[0]; }
                else { EMPRESA = null; }
            }
            else
            {
                gds = new pellaVo.Data.gsGenericDataSource(Application.Current.MainWindow);
                gds.ConnectionId = "main";
                gds.Query = "SELECT * from t0_Empresa";
                gds.ActivateDataConnection(false);
                if (gds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0) { EMPRESA = gds.DatabaseTable.BindingSource.TheDataTable.Rows[0]; } else { EMPRESA = null; }
            }
            TemplateManager TM = null;
            ReceiptData DataToPrint;
            string name = "PruebaReceipt";
            TM = new TemplateManager();
            // Unlike the gift ticket, this method does not set PrintLanguage on the
            // TemplateManager. Only the character table is initialised before the template is
            // loaded.
            pellaVo.Devices.gsDevicePRT DEVICEPRT = dDevices.LoadDevicePRT();
            if (DEVICEPRT == null)
                TM.Init("xml\\InternationalChars.xml");
            else
                TM.Init(DEVICEPRT.Get_Command_Characters());
            TM.DevicePRT = DEVICEPRT;
            // Lopd.xml is taken from the 57mm or dotmatrix folder when the printer reports those
            // lengths. "60", unlisted values and having no device use the root xml folder.
            if (DEVICEPRT == null) TM.LoadTemplate("xml\\Lopd.xml", "ES", name);
            else switch (DEVICEPRT.Get_Command_Length())
                {
                    case "60":
                        TM.LoadTemplate("xml\\Lopd.xml", "ES", name);
                        break;
                    case "57":
                        TM.LoadTemplate("xml\\57mm\\Lopd.xml", "ES", name);
                        break;
                    case "dotmatrix":
                        TM.LoadTemplate("xml\\dotmatrix\\Lopd.xml", "ES", name);
                        break;
                    default:
                        TM.LoadTemplate("xml\\Lopd.xml", "ES", name);
                        break;
                }

            DataToPrint = new InterchangeDataLib.ReceiptData();
            DataToPrint.BetType = "multiple";
            DataToPrint.cortar_papel = "Yes";

            if (EMPRESA != null)
            {
                // The same logo rule applies as for the gift ticket: the image is sent only before
                // the shared flag has been set.
                if (cTicket.PRINTERINITIALIZED == false)
                {
                    DataToPrint.Logotipo = EMPRESA.Field<Byte[]>("Imagen");
                    DataToPrint.cargar_logotipo = "Yes";
                }
                else
                {
                    DataToPrint.Logotipo = null;
                    DataToPrint.cargar_logotipo = "No";
                }
                DataToPrint.NombreFiscal = EMPRESA.Field<string>("NombreFiscal");
                DataToPrint.NombreEmpresa = EMPRESA.Field<string>("NombreComercial");
                DataToPrint.Direccion = EMPRESA.Field<string>("Direccion");
                DataToPrint.Poblacion = EMPRESA.Field<string>("Poblacion");
                DataToPrint.CPostal = EMPRESA.Field<string>("CPostal");
                DataToPrint.Provincia = EMPRESA.Field<string>("Provincia");
                DataToPrint.Telefono = EMPRESA.Field<string>("Telefono");
                DataToPrint.Fax = EMPRESA.Field<string>("Fax");
                DataToPrint.NIF = EMPRESA.Field<string>("NIF");
                // The date and time come from the moment of printing, since there is no sale to
                // take them from.
                DataToPrint.Fecha = DateTime.Now.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
                DataToPrint.Hora = DateTime.Now.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
            }
            // Post, diners, division and discount sections are all switched off, and the number
            // label is left empty, so the template prints none of the sale-specific blocks.
            DataToPrint.imprimir_puesto = "No";
            DataToPrint.nombre_puesto = "";
            DataToPrint.imprimir_comensales = "No";
            DataToPrint.imprimir_division = "No";
            // This overload of GetLanguajeString is called without the printer language ID passed
            // in the gift ticket.
            DataToPrint.label_articulos = pellaVo.gsLanguaje.GetLanguajeString("Articulos:");

            DataToPrint.imprimir_descuento = "No";
            DataToPrint.label_facturaabono = "";

            // The client block is switched on even when CLIENTE is null. In that case none of the
            // client fields are assigned here.
            DataToPrint.imprimir_cliente = "Yes";
            if (CLIENTE != null)
            {
                DataToPrint.nombre_cliente = CLIENTE.Field<string>("Nombre");
                DataToPrint.direccion_cliente = CLIENTE.Field<string>("Direccion");
                DataToPrint.poblacion_cliente = CLIENTE.Field<string>("Poblacion");
                DataToPrint.cpostal_cliente = CLIENTE.Field<string>("CPostal");
                DataToPrint.provincia_cliente = CLIENTE.Field<string>("Provincia");
                DataToPrint.nif_cliente = CLIENTE.Field<string>("NIF");
            }

            // The notice is added as separate footer entries. The line breaks are embedded inside
            // each text, and the empty entries between paragraphs act as blank spacer lines.
            InterchangeDataLib.ReceiptPieData PIE;
            PIE = new InterchangeDataLib.ReceiptPieData();
            PIE.texto = "En cumplimiento de lo establecido en la Ley Orgánica \n15/1999, de 13 de diciembre, de Protección de Datos de\nCarácter Personal, le informamos que los datos\npersonales que nos facilite serán incluidos en un\nfichero automatizado de datos de carácter personal,\ncreado y mantenido bajo la responsabilidad de esta\nempresa.";
            DataToPrint.AddPie(PIE);
            PIE = new InterchangeDataLib.ReceiptPieData();
            PIE.texto = "";
            DataToPrint.AddPie(PIE);
            PIE = new InterchangeDataLib.ReceiptPieData();
            PIE.texto = "La finalidad de dicho fichero es facilitar la\ntramitación de los pedidos y enviar ofertas\ncomerciales en el futuro sobre productos y servicios\npropios que puedan resultar de su interés.";
            DataToPrint.AddPie(PIE);
            PIE = new InterchangeDataLib.ReceiptPieData();
            PIE.texto = "";
            DataToPrint.AddPie(PIE);
            PIE = new InterchangeDataLib.ReceiptPieData();
            PIE.texto = "Esta empresa se compromete a no ceder estos datos a\nterceros para su uso comercial o publicitario.";
            DataToPrint.AddPie(PIE);
            PIE = new InterchangeDataLib.ReceiptPieData();
            PIE.texto = "";
            DataToPrint.AddPie(PIE);
            PIE = new InterchangeDataLib.ReceiptPieData();
            PIE.texto = "Derechos de acceso, rectificación, oposición y\ncancelación de los usuarios: Usted podrá ejercer sus\nderechos de acceso, rectificación, oposición y\ncancelación al tratamiento de sus datos personales.\nEstos derechos pueden hacerse efectivos contactando\ncon nosotros en la dirección arriba indicada.";
            DataToPrint.AddPie(PIE);

            // The engine is only built when a device loaded. Serial devices get their port
            // settings, and any other kind gets just the port.
            if (DEVICEPRT != null)
            {
                CustomPrinterEngine CP;
                if (DEVICEPRT.ConnectionKind == pellaVo.gsEnum.DeviceConnectionKindEnum.Serial)
                    CP = new CustomPrinterEngine(DEVICEPRT.Port, gsEnum.BaudFromEnum(DEVICEPRT.PortSpeed), gsEnum.ParityFromEnum(DEVICEPRT.PortParity), gsEnum.BitsFromEnum(DEVICEPRT.PortBits), gsEnum.StopBitsFromEnum(DEVICEPRT.PortStopBits));
                else
                    CP = new CustomPrinterEngine(DEVICEPRT.Port);

                CP.DataToPrint = DataToPrint;
                CP.Print(TM, "ES", name);
                // The port is released right after printing, so every call opens its own
                // connection.
                DEVICEPRT.ClosePort();
                DEVICEPRT.DisposePort();
                DEVICEPRT = null;
            }
            // The flag is set even when no device was found, so the next print in either method
            // skips the logo.
            cTicket.PRINTERINITIALIZED = true;
            if (gds != null)
            {
                gds.CloseDataConnection();
                gds.Destroy();
                gds = null;
            }
        }
    }
}
