/*
 * Builds receipt data from the company row, the ticket header and the customer, then prints it
 * through a template on the configured receipt printer. PrintFicheRepas and PrintVale follow the
 * same path. Each takes the first company row, creates a TemplateManager set up with the printer's
 * character commands, and picks a template file by printer width. It then fills a ReceiptData with
 * company, amount, footer and customer fields and, when a printer device exists, sends the record
 * through a CustomPrinterEngine over a serial or other port. Both methods share
 * cTicket.PRINTERINITIALIZED: the company logo is attached only while it is false, and each method
 * sets it to true at its end.
 */
using System;
using InterchangeDataLib;
using CustomPrinterLib;
using System.Data;
using System.Globalization;
using pellaVo;

namespace EVTEREL
{
    public partial class zTicket
    {       
        /// <summary>
        /// Prints a receipt using template Repas1, Repas2 or Repas3, chosen by TipoTicket. Any
        /// other TipoTicket value skips template loading, but the record is still built and sent to
        /// Print. The string arguments comensales, importe and imp1 are turned into decimals with
        /// Convert.ToDecimal under the current culture, so text that is not numeric throws
        /// FormatException. A null comensales or importe becomes 0. imp1 picks how the tax lines
        /// are produced: from the tax table when null or empty, or as two fixed lines when given.
        /// </summary>
        public void PrintFicheRepas( pellaVo.Persistence.gsTicket ticket, int TipoTicket, bool CutPaper, string comensales, string importe, string imp1)
        {
            DataRow RowEmpresa;
            // Only the first company row is used. With an empty table, RowEmpresa stays null, so
            // the company section is left unset and the footer falls back to a single thanks line.
            if (cTicket.gds_Empresa.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
                RowEmpresa = cTicket.gds_Empresa.DatabaseTable.BindingSource.TheDataTable.Rows[0];
            else
                RowEmpresa = null;

            CustomPrinterLib.TemplateManager TPLTEMP = null;

            InterchangeDataLib.ReceiptData record;

            // The same DocumentName is passed to LoadTemplate and later to Print, so both calls
            // refer to the same loaded document.
            string DocumentName = "PruebaReceipt";

            TPLTEMP = new CustomPrinterLib.TemplateManager();

            // LoadDevicePRT may return null. The template is then still initialised from the
            // relative path xml\InternationalChars.xml and the record is still built, but the
            // print block further down is skipped, so nothing is printed.
            pellaVo.Devices.gsDevicePRT DevicePRT = dDevices.LoadDevicePRT();

            if (DevicePRT == null)
                TPLTEMP.Init("xml" + @"\" + "InternationalChars.xml");
            else
                TPLTEMP.Init(DevicePRT.Get_Command_Characters());

            // The template manager keeps the device so template processing can use the printer's
            // own command set.
            TPLTEMP.DevicePRT = DevicePRT;

            // TipoTicket 1, 2 and 3 differ only in the template file name; the width-based folder
            // choice is the same in each case.
            switch (TipoTicket)
            {
               	case 1:
                    // Get_Command_Length returns a string. "57" loads from the 57mm subfolder and
                    // "dotmatrix" from the dotmatrix subfolder. "60", any other value and a
                    // missing device all load the file directly under xml.
                    if (DevicePRT == null)
                        TPLTEMP.LoadTemplate("xml" + @"\" + "Repas1.xml", "ES", DocumentName);
                    else
                        switch (DevicePRT.Get_Command_Length())
                        {                           
                            case "60":
                                TPLTEMP.LoadTemplate("xml" + @"\" + "Repas1.xml", "ES", DocumentName);
                                break;
                            case "57":
                                TPLTEMP.LoadTemplate("xml" + @"\" + "57mm" + @"\" + "Repas1.xml", "ES", DocumentName);
                                break;
                            case "dotmatrix":
                                TPLTEMP.LoadTemplate("xml" + @"\" + "dotmatrix" + @"\" + "Repas1.xml", "ES", DocumentName);
                                break;
                            default:
                                TPLTEMP.LoadTemplate("xml" + @"\" + "Repas1.xml", "ES", DocumentName);
                                break;
                        }
                    break;
                case 2:
                        
                    if (DevicePRT == null)
                        TPLTEMP.LoadTemplate("xml" + @"\" + "Repas2.xml", "ES", DocumentName);
                    else
                        switch (DevicePRT.Get_Command_Length())
                        {                           
                            case "60":
                                TPLTEMP.LoadTemplate("xml" + @"\" + "Repas2.xml", "ES", DocumentName);
                                break;
                            case "57":
                                TPLTEMP.LoadTemplate("xml" + @"\" + "57mm" + @"\" + "Repas2.xml", "ES", DocumentName);
                                break;
                            case "dotmatrix":
                                TPLTEMP.LoadTemplate("xml" + @"\" + "dotmatrix" + @"\" + "Repas2.xml", "ES", DocumentName);
                                break;
                            default:
                                TPLTEMP.LoadTemplate("xml" + @"\" + "Repas2.xml", "ES", DocumentName);
                                break;
                        }
                    break;
                case 3:
                        
                    if (DevicePRT == null)
                        TPLTEMP.LoadTemplate("xml" + @"\" + "Repas3.xml", "ES", DocumentName);
                    else
                        switch (DevicePRT.Get_Command_Length())
                        {                           
                            case "60":
                                TPLTEMP.LoadTemplate("xml" + @"\" + "Repas3.xml", "ES", DocumentName);
                                break;
                            case "57":
                                TPLTEMP.LoadTemplate("xml" + @"\" + "57mm" + @"\" + "Repas3.xml", "ES", DocumentName);
                                break;
                            case "dotmatrix":
                                TPLTEMP.LoadTemplate("xml" + @"\" + "dotmatrix" + @"\" + "Repas3.xml", "ES", DocumentName);
                                break;
                            default:
                                TPLTEMP.LoadTemplate("xml" + @"\" + "Repas3.xml", "ES", DocumentName);
                                break;
                        }
                    break;
            }

            record = new InterchangeDataLib.ReceiptData();

            record.BetType = "multiple";

            // Flags in ReceiptData are the text values "Yes" or "No", which the template reads
            // instead of booleans.
            if (CutPaper)
                record.cortar_papel = "Yes";
            else record.cortar_papel = "No";
            

            //Sección Empresa
            if (RowEmpresa != null)
            {
                // The logo bytes from the Imagen column are attached only while PRINTERINITIALIZED
                // is false. The shown code only ever sets this flag to true, at the end of each
                // print method. After the first print in the process, later receipts send no logo
                // and set cargar_logotipo to "No".
                if (!(cTicket.PRINTERINITIALIZED))
                {
                    record.Logotipo = RowEmpresa.Field<byte[]>("Imagen");
                    record.cargar_logotipo = "Yes";
                }
                else
                {
                    record.Logotipo = null;
                    record.cargar_logotipo = "No";
                }

                record.NombreFiscal = RowEmpresa.Field<string>("NombreFiscal");

                record.NombreEmpresa = RowEmpresa.Field<string>("NombreComercial");
                record.Direccion = RowEmpresa.Field<string>("Direccion");
                record.Poblacion = RowEmpresa.Field<string>("Poblacion");
                record.CPostal = RowEmpresa.Field<string>("CPostal");
                record.Provincia = RowEmpresa.Field<string>("Provincia");

                record.Telefono = RowEmpresa.Field<string>("Telefono");
                record.Fax = RowEmpresa.Field<string>("Fax");

                record.NIF = RowEmpresa.Field<string>("NIF");

                // The fiscal number is zero-padded to seven digits; for example, 123 becomes
                // "0000123". Numbers longer than seven digits print in full.
                record.NumFactura = ticket.GetCabecera().Numfiscal.ToString("0000000");

                // FechaCobro is nullable, and .Value throws InvalidOperationException when the
                // ticket has no charge date. Date and time use the current culture's short
                // patterns.
                record.Fecha = ticket.GetCabecera().FechaCobro.Value.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
                record.Hora = ticket.GetCabecera().FechaCobro.Value.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);

                record.Empleado = ticket.GetCabecera().UsuarioCobro_Nombre;
            }


            // importedividir is the total that the tax breakdown below is computed from. A decimal
            // separator that differs from the current culture's can change or reject the parsed
            // value.
            record.comensales = System.Convert.ToDecimal(comensales);
            record.importedividir =  System.Convert.ToDecimal(importe);

            // A header Tipo of exactly "A" selects the abono label; any other value, including
            // null, selects the factura label.
            if (ticket.GetCabecera().Tipo == "A")
                record.label_facturaabono = gsLanguaje.GetLanguajeString("Num. Abono:");
            else
                record.label_facturaabono = gsLanguaje.GetLanguajeString("Num. Factura:");

            // With no imp1, one tax line is produced for each tax row that has both PorFicheRepas
            // and PorImpuesto set. Rows missing either value add nothing.
            if (imp1 == null || imp1 == "")
            {
                foreach (DataRow dr in cTicket.gds_Impuestos.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    decimal Porcentaje;
                    decimal BaseImp;
                    decimal CuotaImp;
                    decimal TipoImp;
                    InterchangeDataLib.ReceiptImpData ImpData;

                    if (dr.Field<decimal?>("PorFicheRepas") != null)
                    {
                        Porcentaje = dr.Field<decimal?>("PorFicheRepas").Value;
                        // BaseImp is the share of the total assigned to this tax row. For example,
                        // a total of 20 with PorFicheRepas 50 gives 10.
                        BaseImp = ((record.importedividir) / decimal.Parse("100")) * Porcentaje;

                        if (dr.Field<decimal?>("PorImpuesto") != null)
                        {
                            // This splits the tax-inclusive share into net and tax. With a share
                            // of 10 and PorImpuesto 10, the net is 10 / 1.10 = 9.0909… and the tax
                            // is 0.9090…. Nothing is rounded here. TipoImp holds the net only
                            // briefly and is then reused for the rate.
                            TipoImp = BaseImp / ((dr.Field<decimal?>("PorImpuesto").Value / decimal.Parse("100")) + 1);

                            CuotaImp = BaseImp - TipoImp;
                            BaseImp = TipoImp;

                            TipoImp = dr.Field<decimal?>("PorImpuesto").Value;
                            ImpData = new InterchangeDataLib.ReceiptImpData();
                            ImpData.base_imponible = BaseImp;
                            // The rate is shown with two decimals, for example "10.00%", using the
                            // current culture's decimal separator.
                            ImpData.porcentaje = TipoImp.ToString("##0.00") + "%";
                            ImpData.cuota_impuesto = CuotaImp;
                            record.AddImp(ImpData);
                        }
                    }
                }
            }
            else
            {
                decimal ImpuestosYSuplementos;
                decimal Bruto;
                InterchangeDataLib.ReceiptImpData ImpData;

                // When imp1 is given, two lines are added with an empty rate and zero tax: first
                // imp1 itself, then the total minus imp1. A total of 20 with imp1 3 gives lines of
                // 3 and 17. An imp1 larger than the total makes the second line negative.
                ImpuestosYSuplementos = System.Convert.ToDecimal(imp1);
                Bruto = record.importedividir;

                ImpData = new InterchangeDataLib.ReceiptImpData();
                ImpData.base_imponible = ImpuestosYSuplementos;
                ImpData.porcentaje = "";
                ImpData.cuota_impuesto = 0;
                record.AddImp(ImpData);
                ImpData = new InterchangeDataLib.ReceiptImpData();
                ImpData.base_imponible = Bruto - ImpuestosYSuplementos;
                ImpData.porcentaje = "";
                ImpData.cuota_impuesto = 0;
                record.AddImp(ImpData);
            }

            //recoger los textos del pie
            if (RowEmpresa != null)
            {
                // Footer lines PIE1, PIE2 and PIE3 are added in that order. A column that is
                // DBNull or holds an empty string adds no line, so blank footers leave no gap.
                if (!(RowEmpresa.IsNull("PIE1")))
                {
                    if (RowEmpresa.Field<string>("PIE1") != "")
                    {
                        InterchangeDataLib.ReceiptPieData PieData;
                        PieData = new InterchangeDataLib.ReceiptPieData();
                        PieData.texto = RowEmpresa.Field<string>("PIE1");
                        record.AddPie(PieData);
                    }
                 }

                if (!(RowEmpresa.IsNull("PIE2")))
                {
                    if (RowEmpresa.Field<string>("PIE2") != "")
                    {
                        InterchangeDataLib.ReceiptPieData PieData;
                        PieData = new InterchangeDataLib.ReceiptPieData();
                        PieData.texto = RowEmpresa.Field<string>("PIE2");
                        record.AddPie(PieData);
                    }
                }

                if (!(RowEmpresa.IsNull("PIE3")))
                {
                    if (RowEmpresa.Field<string>("PIE3") != "")
                    {
                        InterchangeDataLib.ReceiptPieData PieData;
                        PieData = new InterchangeDataLib.ReceiptPieData();
                        PieData.texto = RowEmpresa.Field<string>("PIE3");
                        record.AddPie(PieData);
                    }
                }
            }
            else
            {
                // Without a company row, the footer is one localised thanks line.
                InterchangeDataLib.ReceiptPieData PieData;
                PieData = new InterchangeDataLib.ReceiptPieData();
                PieData.texto = pellaVo.gsLanguaje.GetLanguajeString("Gracias por su Compra");
                record.AddPie(PieData);
            }

            //Imprimir cliente
            if (ticket.GetCabecera().Cliente != null && ticket.GetCabecera().Cliente != "")
            {
                // A non-empty customer code turns the customer block on. If the lookup finds no
                // row, localised placeholder labels and zero-filled postal code and NIF are
                // printed instead of leaving the block empty.
                DataRow datacliente = cTicket.GetClienteByCodigo(ticket.GetCabecera().Cliente);

                record.imprimir_cliente = "Yes";

                if (datacliente != null)
                {
                    record.nombre_cliente = datacliente.Field<string>("Nombre");
                    record.direccion_cliente = datacliente.Field<string>("Direccion");
                    record.poblacion_cliente = datacliente.Field<string>("Poblacion");
                    record.cpostal_cliente = datacliente.Field<string>("CPostal");
                    record.provincia_cliente = datacliente.Field<string>("Provincia");
                    record.nif_cliente = datacliente.Field<string>("NIF");
                }
                else
                {
                    record.nombre_cliente = pellaVo.gsLanguaje.GetLanguajeString("Nombre del Cliente");
                    record.direccion_cliente = pellaVo.gsLanguaje.GetLanguajeString("Dirección del Cliente");
                    record.poblacion_cliente = pellaVo.gsLanguaje.GetLanguajeString("Población del Cliente");
                    record.cpostal_cliente = "00000";
                    record.provincia_cliente = pellaVo.gsLanguaje.GetLanguajeString("Provincia del Cliente");
                    record.nif_cliente = "000000000";
                }
            }
            else
                record.imprimir_cliente = "No";
            
            // Printing happens only with a configured device. A serial connection passes baud
            // rate, parity, data bits and stop bits converted from the device enums; any other
            // connection kind passes just the port.
            if (DevicePRT != null)
            {                
                //crear impresion, puerto serie o lpt
                CustomPrinterLib.CustomPrinterEngine cpe;
                if (DevicePRT.ConnectionKind == pellaVo.gsEnum.DeviceConnectionKindEnum.Serial)
                    cpe = new CustomPrinterLib.CustomPrinterEngine(DevicePRT.Port, gsEnum.BaudFromEnum(DevicePRT.PortSpeed), gsEnum.ParityFromEnum(DevicePRT.PortParity),
                        gsEnum.BitsFromEnum(DevicePRT.PortBits), gsEnum.StopBitsFromEnum(DevicePRT.PortStopBits));
                else
                    cpe = new CustomPrinterLib.CustomPrinterEngine(DevicePRT.Port);
            
                
                //pasar datos
                cpe.DataToPrint = record;
                // Print merges the record into the template loaded above under the same language
                // code and DocumentName.
                cpe.Print(TPLTEMP, "ES", DocumentName);
                
                // The port is closed and disposed right after printing, and the local reference is
                // cleared, so each call opens its own connection.
                DevicePRT.ClosePort();
                DevicePRT.DisposePort();

                DevicePRT = null;
            }

            // The flag is set even when no device was found and nothing was printed, so later
            // calls still omit the logo.
            cTicket.PRINTERINITIALIZED = true;
        }


        /// <summary>
        /// Prints a vale for a ticket payment through the Vale template. It differs from
        /// PrintFicheRepas in several ways: the printer language is set on the template manager,
        /// the paper is always cut, the number combines the payment's till with the fiscal number,
        /// and date and time come from the clock. The amount comes from tp.Importe, localised
        /// strings use the printer language, and no tax lines are added.
        /// </summary>
        public void PrintVale(pellaVo.Persistence.gsTicket ticket, pellaVo.Persistence.gsTicketPago tp)
        {
            DataRow RowEmpresa;
            if (cTicket.gds_Empresa.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
                RowEmpresa = cTicket.gds_Empresa.DatabaseTable.BindingSource.TheDataTable.Rows[0];
            else
                RowEmpresa = null;

            CustomPrinterLib.TemplateManager TPLTEMP = null;

            InterchangeDataLib.ReceiptData record;

            string DocumentName = "PruebaReceipt";

            TPLTEMP = new CustomPrinterLib.TemplateManager();

            // The printer language drives the template manager's output, while LoadTemplate and
            // Print below still receive "ES" as their language argument.
            TPLTEMP.PrintLanguage = pellaVo.gsLanguaje.LanguajeID_Printer;

            // As in PrintFicheRepas, a null device still gets a template and a built record but
            // skips printing.
            pellaVo.Devices.gsDevicePRT DevicePRT = dDevices.LoadDevicePRT();

            if (DevicePRT == null)
                TPLTEMP.Init("xml" + @"\" + "InternationalChars.xml");
            else
                TPLTEMP.Init(DevicePRT.Get_Command_Characters());

            TPLTEMP.DevicePRT = DevicePRT;

            
            

            // Template selection by width matches PrintFicheRepas: "57" and "dotmatrix" use
            // subfolders, and everything else uses xml\Vale.xml.
            if (DevicePRT == null)
                TPLTEMP.LoadTemplate("xml" + @"\" + "Vale.xml", "ES", DocumentName);
            else
                switch (DevicePRT.Get_Command_Length())
                {                    
                    case "60":
                        TPLTEMP.LoadTemplate("xml" + @"\" + "Vale.xml", "ES", DocumentName);
                        break;
                    case "57":
                        TPLTEMP.LoadTemplate("xml" + @"\" + "57mm" + @"\" + "Vale.xml", "ES", DocumentName);
                        break;
                    case "dotmatrix":
                        TPLTEMP.LoadTemplate("xml" + @"\" + "dotmatrix" + @"\" + "Vale.xml", "ES", DocumentName);
                        break;
                    default:
                        TPLTEMP.LoadTemplate("xml" + @"\" + "Vale.xml", "ES", DocumentName);
                        break;
                }
           

            record = new InterchangeDataLib.ReceiptData();


            record.BetType = "multiple";

            // Unlike PrintFicheRepas, the cut flag is fixed to "Yes" because there is no CutPaper
            // parameter.
            record.cortar_papel = "Yes";


            //Sección Empresa
            if (RowEmpresa != null)
            {
                // The logo is sent only while PRINTERINITIALIZED is false, the same state shared
                // with PrintFicheRepas.
                if (!(cTicket.PRINTERINITIALIZED))
                {
                    record.Logotipo = RowEmpresa.Field<byte[]>("Imagen");
                    record.cargar_logotipo = "Yes";
                }
                else
                {
                    record.Logotipo = null;
                    record.cargar_logotipo = "No";
                }

                record.NombreFiscal = RowEmpresa.Field<string>("NombreFiscal");

                record.NombreEmpresa = RowEmpresa.Field<string>("NombreComercial");
                record.Direccion = RowEmpresa.Field<string>("Direccion");
                record.Poblacion = RowEmpresa.Field<string>("Poblacion");
                record.CPostal = RowEmpresa.Field<string>("CPostal");
                record.Provincia = RowEmpresa.Field<string>("Provincia");

                record.Telefono = RowEmpresa.Field<string>("Telefono");
                record.Fax = RowEmpresa.Field<string>("Fax");

                record.NIF = RowEmpresa.Field<string>("NIF");

                // The number is built as text: "0", then CajaCobro, then the seven-digit fiscal
                // number. For example, CajaCobro 3 and Numfiscal 45 give "03" + "0000045" =
                // "030000045".
                record.NumFactura = "0" + tp.CajaCobro + ticket.GetCabecera().Numfiscal.ToString("0000000");

                // Date and time are the moment of printing, not the ticket's charge date, so a
                // reprint shows the new time.
                record.Fecha = System.DateTime.Now.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
                record.Hora = System.DateTime.Now.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
                record.Empleado = ticket.GetCabecera().UsuarioCobro_Nombre;
            }


            // The label is looked up in the printer's language rather than the default one used in
            // PrintFicheRepas.
            record.label_facturaabono = pellaVo.gsLanguaje.GetLanguajeString("Num. Vale:", pellaVo.gsLanguaje.LanguajeID_Printer);
            // The payment amount is stored as is; no tax breakdown is computed for a vale.
            record.importedividir = tp.Importe;
           
          

           

            //recoger los textos del pie
            if (RowEmpresa != null)
            {
                // Footer handling matches PrintFicheRepas: each non-null, non-empty PIE column
                // adds one line, in order.
                if (!(RowEmpresa.IsNull("PIE1")))
                {
                    if (RowEmpresa.Field<string>("PIE1") != "")
                    {
                        InterchangeDataLib.ReceiptPieData PieData;
                        PieData = new InterchangeDataLib.ReceiptPieData();
                        PieData.texto = RowEmpresa.Field<string>("PIE1");
                        record.AddPie(PieData);
                    }
                }

                if (!(RowEmpresa.IsNull("PIE2")))
                {
                    if (RowEmpresa.Field<string>("PIE2") != "")
                    {
                        InterchangeDataLib.ReceiptPieData PieData;
                        PieData = new InterchangeDataLib.ReceiptPieData();
                        PieData.texto = RowEmpresa.Field<string>("PIE2");
                        record.AddPie(PieData);
                    }
                }

                if (!(RowEmpresa.IsNull("PIE3")))
                {
                    if (RowEmpresa.Field<string>("PIE3") != "")
                    {
                        InterchangeDataLib.ReceiptPieData PieData;
                        PieData = new InterchangeDataLib.ReceiptPieData();
                        PieData.texto = RowEmpresa.Field<string>("PIE3");
                        record.AddPie(PieData);
                    }
                }
            }
            else
            {
                InterchangeDataLib.ReceiptPieData PieData;
                PieData = new InterchangeDataLib.ReceiptPieData();
                // The fallback thanks line uses the printer language.
                PieData.texto = pellaVo.gsLanguaje.GetLanguajeString("Gracias por su Compra", pellaVo.gsLanguaje.LanguajeID_Printer);
                record.AddPie(PieData);
            }

            //Imprimir cliente
            if (ticket.GetCabecera().Cliente != null && ticket.GetCabecera().Cliente != "")
            {
                // A missing customer row produces placeholder labels in the printer language and
                // zero-filled postal code and NIF.
                DataRow datacliente = cTicket.GetClienteByCodigo(ticket.GetCabecera().Cliente);

                record.imprimir_cliente = "Yes";

                if (datacliente != null)
                {
                    record.nombre_cliente = datacliente.Field<string>("Nombre");
                    record.direccion_cliente = datacliente.Field<string>("Direccion");
                    record.poblacion_cliente = datacliente.Field<string>("Poblacion");
                    record.cpostal_cliente = datacliente.Field<string>("CPostal");
                    record.provincia_cliente = datacliente.Field<string>("Provincia");
                    record.nif_cliente = datacliente.Field<string>("NIF");
                }
                else
                {
                    record.nombre_cliente = pellaVo.gsLanguaje.GetLanguajeString("Nombre del Cliente", pellaVo.gsLanguaje.LanguajeID_Printer);
                    record.direccion_cliente = pellaVo.gsLanguaje.GetLanguajeString("Dirección del Cliente", pellaVo.gsLanguaje.LanguajeID_Printer);
                    record.poblacion_cliente = pellaVo.gsLanguaje.GetLanguajeString("Población del Cliente", pellaVo.gsLanguaje.LanguajeID_Printer);
                    record.cpostal_cliente = "00000";
                    record.provincia_cliente = pellaVo.gsLanguaje.GetLanguajeString("Provincia del Cliente", pellaVo.gsLanguaje.LanguajeID_Printer);
                    record.nif_cliente = "000000000";
                }
            }
            else
                record.imprimir_cliente = "No";

            // The connection is opened the same way as in PrintFicheRepas: full serial settings
            // for a serial device, the port alone otherwise.
            if (DevicePRT != null)
            {
                //crear impresion, puerto serie o lpt
                CustomPrinterLib.CustomPrinterEngine cpe;
                if (DevicePRT.ConnectionKind == pellaVo.gsEnum.DeviceConnectionKindEnum.Serial)
                    cpe = new CustomPrinterLib.CustomPrinterEngine(DevicePRT.Port, gsEnum.BaudFromEnum(DevicePRT.PortSpeed), gsEnum.ParityFromEnum(DevicePRT.PortParity),
                        gsEnum.BitsFromEnum(DevicePRT.PortBits), gsEnum.StopBitsFromEnum(DevicePRT.PortStopBits));
                else
                    cpe = new CustomPrinterLib.CustomPrinterEngine(DevicePRT.Port);


                //pasar datos
                cpe.DataToPrint = record;
                cpe.Print(TPLTEMP, "ES", DocumentName);

                // The port is released right after printing so the next call can open it again.
                DevicePRT.ClosePort();
                DevicePRT.DisposePort();

                DevicePRT = null;
            }

            // Setting the flag here also stops PrintFicheRepas from sending the logo on its next
            // call.
            cTicket.PRINTERINITIALIZED = true;
        }
        
     
    }
}
