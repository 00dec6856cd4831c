/*
 * Builds an on-screen preview of a printed receipt for a ticket. Both PreviewTicket overloads fill
 * a ReceiptData from the ticket's header, lines, supplements, taxes, payments, client and the
 * company row. They then load one of three XML receipt templates and pass the data through a
 * CustomViewEngine. Each template item the engine returns becomes a fixed-width WPF grid row: text
 * rows for text, taller logo rows for images. The first overload reads the company row itself and
 * can switch between fiscal and ordinary numbering. The second takes the company row as a
 * parameter and stamps the receipt with the payment date, the cashier and the fiscal number.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using pellaVo;
using pellaVo.Data;
using pellaVo.Persistence;
using pellaVo.WPF;
using CustomPrinterLib;
using CustomViewLib;
using InterchangeDataLib;
using System.Windows.Media;


namespace EVTEREL
{
    public partial class zTicket
    {
        /// <summary>
        /// Returns preview rows in template order. When isrollofiscal is true the invoice number
        /// uses the fiscal till and fiscal counter; otherwise it uses the ordinary till and ticket
        /// number. Date and time come from the ticket's creation date, and the employee field is
        /// left empty.
        /// </summary>
        public List<pellaVo.WPF.gsGridViewItem> PreviewTicket(gsTicket ticket,int TipoTicket,Boolean isrollofiscal)
        {
            // Character collection file handed to the template manager's Init before any template
            // is loaded.
            String coleccion = "xml\\InternationalChars.xml";
            System.Data.DataRow CurrentEmpresa;
            // Only the first row of the company table is used. An empty table leaves
            // CurrentEmpresa null, which skips every company field and the numbering, date, time
            // and kitchen-number fields set in the same block below. It also replaces the
            // configured footers with one default thanks line.
            if (cTicket.gds_Empresa.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                CurrentEmpresa = cTicket.gds_Empresa.DatabaseTable.BindingSource.TheDataTable.Rows[0];
            }
            else
            {
                CurrentEmpresa = null;
            }
            CustomViewLib.TemplateManager objformatickets2 = null;
            System.Data.DataRow row;
            ReceiptData rdata;
            String TemplateId;
            // The same template id is passed to LoadTemplate and later to engine.Print, so the two
            // calls must keep using matching ids.
            TemplateId="PruebaReceipt";
            objformatickets2 = new CustomViewLib.TemplateManager();
            objformatickets2.Init(coleccion);
            objformatickets2.PrintLanguage = gsLanguaje.LanguajeID_Printer;
            // TipoTicket picks the layout file: 1, 2 or 3. Any other value loads no template
            // before the engine prints. The template language is fixed to "ES" here, while
            // PrintLanguage above drives the translated labels.
            switch (TipoTicket)
            {
                #region Ticket1
                case 1:
                    objformatickets2.LoadTemplate("xml\\Ticket1.xml", "ES", TemplateId); break;
                #endregion
                #region Ticket2
                case 2:
                    objformatickets2.LoadTemplate("xml\\Ticket2.xml", "ES", TemplateId); break;
                #endregion
                #region Ticket3
                case 3:
                    objformatickets2.LoadTemplate("xml\\Ticket3.xml", "ES", TemplateId); break;
            #endregion
            
            }
			rdata = new ReceiptData();
			rdata.BetType = "multiple";
			// Company data, invoice number, date, time and kitchen number are all filled only
			// inside this block, so a receipt without a company row has none of them.
			if (CurrentEmpresa!=null) {
				rdata.Logotipo = CurrentEmpresa.Field<byte[]>("Imagen");
				rdata.cargar_logotipo = "Yes";
				rdata.NombreFiscal = CurrentEmpresa.Field<string>("NombreFiscal");
				rdata.NombreEmpresa = CurrentEmpresa.Field<string>("NombreComercial");
				rdata.Direccion = CurrentEmpresa.Field<string>("Direccion");
				rdata.Poblacion = CurrentEmpresa.Field<string>("Poblacion");
				rdata.CPostal = CurrentEmpresa.Field<string>("CPostal");
				rdata.Provincia = CurrentEmpresa.Field<string>("Provincia");
				rdata.Telefono = CurrentEmpresa.Field<string>("Telefono");
				rdata.Fax = CurrentEmpresa.Field<string>("Fax");
				rdata.NIF = CurrentEmpresa.Field<string>("NIF");
                try
                {
                    // Numbers are zero-padded to seven digits. For example, till "2" with ticket
                    // number 45 gives "2/0000045".
                    if (isrollofiscal)
                    {
                        rdata.NumFactura = ticket.GetCabecera().CajaFiscal + "/" + ticket.GetCabecera().Numfiscal.ToString("0000000");
                    }
                    else
                    {
                        rdata.NumFactura = ticket.GetCabecera().Caja + "/" + ticket.GetCabecera().Numticket.ToString("0000000");
                    }
                }catch{
                    rdata.NumFactura = ticket.GetCabecera().Caja + "/" + ticket.GetCabecera().Numticket.ToString("0000000");
                }
				rdata.Fecha = ticket.GetCabecera().FechaCreacion.Value.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
				// Any HORA setting other than "N" prints the time, including an empty or missing
				// value. Only an explicit "N" blanks it.
				if (gsConfigData.GetConfig("CLNT", "HORA")!="N") {
					rdata.Hora = ticket.GetCabecera().FechaCreacion.Value.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
				} else {
					rdata.Hora = "";
				}
				rdata.Empleado = "";
				// CodigoCocina is nullable, and .Value throws when it has no value. The catch then
				// prints the zero placeholder "0000000".
				try {
					rdata.NumCocina = ticket.GetCabecera().CodigoCocina.Value.ToString("0000000");
				} catch {
					rdata.NumCocina = "0000000";
				}
			}
			// The post (table or position) line is printed only when the header has a non-empty
			// post code. The printed text is its name, not the code.
			if (ticket.GetCabecera().Puesto==null || ticket.GetCabecera().Puesto=="") {
				rdata.imprimir_puesto = "No";
				rdata.nombre_puesto = "";
			} else {
				rdata.imprimir_puesto = "Yes";
				rdata.nombre_puesto = ticket.GetCabecera().Puesto_Nombre;
			}
			// Diners are printed only when the header has a count and the CLNT/MODELO setting is
			// exactly "1".
			if (ticket.GetCabecera().Comensales!=null && gsConfigData.GetConfig("CLNT", "MODELO")=="1") {
				rdata.imprimir_comensales = "Yes";
				rdata.comensales = Convert.ToDecimal(ticket.GetCabecera().Comensales);
			} else {
				rdata.imprimir_comensales = "No";
			}
			// The split-bill section is enabled by DividirEntre alone. TotalDividir is read with
			// .Value in the same branch, so both are expected to be set together.
			if (ticket.GetCabecera().DividirEntre!=null) {
				rdata.imprimir_division = "Yes";
				rdata.dividirentre = ticket.GetCabecera().DividirEntre.Value;
				rdata.importedividir = ticket.GetCabecera().TotalDividir.Value;
			} else {
				rdata.imprimir_division = "No";
			}
			rdata.label_articulos = pellaVo.gsLanguaje.GetLanguajeString("Articulos:",pellaVo.gsLanguaje.LanguajeID_Printer);
			// When the ticket has any discounts, subtotal and discount totals come from the
			// header. Only the first discount's name is used as the label, even when there are
			// several.
			if (ticket.GetDtosTicket().Count>0) {
				rdata.imprimir_descuento = "Yes";
				rdata.total_subtotal = ticket.GetCabecera().Importe_Bruto;
				rdata.total_descuento = ticket.GetCabecera().Importe_Descuentos;
				rdata.label_descuento = ticket.GetDtosTicket()[0].Descuento_Nombre;
			} else {
				rdata.imprimir_descuento = "No";
			}
            // Header type "A" switches the number label to the credit-note wording. Every other
            // type uses the invoice wording.
            if (ticket.GetCabecera().Tipo == "A")
            {
                rdata.label_facturaabono = pellaVo.gsLanguaje.GetLanguajeString("Num. Abono:", pellaVo.gsLanguaje.LanguajeID_Printer);
            }
            else
            {
                rdata.label_facturaabono = pellaVo.gsLanguaje.GetLanguajeString("Num. Factura:", pellaVo.gsLanguaje.LanguajeID_Printer);
            }

            #region Lineas del Ticket
            // CLNT/PRECIO0 = "S" keeps lines whose total is zero. With any other value,
            // zero-amount lines are left off the receipt.
            String print0Articulos = gsConfigData.GetConfig("CLNT", "PRECIO0");
			foreach( gsTicketLinea linea in ticket.GetLineasTicket() )
			{
				// Lines in state "D" and lines of type "3" never reach the receipt, whatever the
				// zero-price setting.
				if(linea.Estado!="D" && linea.Tipo!="3")
				{
					if (print0Articulos=="S" || linea.ImporteTotal!=0) {
						var rlinea = new InterchangeDataLib.ReceiptLegData();
						rlinea.Codigo_Articulo = linea.CodigoArticulo;
						// A line's own name overrides the article's catalogue name when it is
						// non-empty.
						if (linea.Nombre!=null && linea.Nombre!="") {
							rlinea.Nombre_Articulo = linea.Nombre;
						} else {
							rlinea.Nombre_Articulo = linea.NombreArticulo;
						}
						rlinea.Unidades = linea.Unidades;
						rlinea.Precio_Unitario = linea.ImporteArticulo;
						rlinea.Precio_Bruto = linea.Unidades * linea.ImporteArticulo;
						rlinea.Precio_Total = linea.ImporteTotal;
						// Texto_Bruto shows the gross amount only when it differs from the line
						// total. For example, 3 units at 2.50 with total 6.75 prints 7.50 in the
						// current culture's currency format, while a total of 7.50 leaves the text
						// empty.
						if (linea.ImporteTotal == (linea.Unidades * linea.ImporteArticulo))
						{
							rlinea.Texto_Bruto = "";
						}
						else
						{
							rlinea.Texto_Bruto = rlinea.Precio_Bruto.ToString("C");
						}
						// The discount percentage is printed negated. For example, 10 becomes
						// "-10.00%". With no discount the field gets seven spaces, which keeps the
						// column width instead of an empty string.
						if (linea.PorcentajeDescuento != 0)
						{
							rlinea.imprime_descuento = "Yes";
							rlinea.Porcentaje_Descuento = (linea.PorcentajeDescuento * -1).ToString("##0.00") + "%";
						}
						else
						{
							rlinea.Porcentaje_Descuento = "       ";
							rlinea.imprime_descuento = "No";
						}
						rdata.AddLeg(rlinea);
						// Supplements are listed under their parent line. Only code, catalogue
						// name, units and total are copied, with no unit price or discount.
						foreach (gsTicketLinea suplemento in linea.Suplementos)
						{
							var rsuplemento = new InterchangeDataLib.ReceiptSuplementosData();
							rsuplemento.Codigo_Articulo = suplemento.CodigoArticulo;
							rsuplemento.Nombre_Articulo = suplemento.NombreArticulo;
							rsuplemento.Unidades = suplemento.Unidades;
							rsuplemento.Precio_Total = suplemento.ImporteTotal;
							rlinea.AddSuplemento(rsuplemento);
						}
					}
				}
			}
            #endregion
			rdata.cortar_papel = "No";
			#region Totales del Ticket
            //TOTALES
			rdata.Total = ticket.GetCabecera().Importe;
			// Despite its name, this total sums the amounts of payments in state "A" or "T" and is
			// printed as the amount handed over. For example, payments A 20 and T 5 plus one in
			// another state give 25. The change comes separately from cTicket.CalcularCambio.
			decimal importeDevuelto = 0;
			foreach(gsTicketPago _pago in ticket.GetPagosTicket()) {
				if(_pago.Estado=="A" || _pago.Estado=="T") {
					importeDevuelto += _pago.Importe;
				}
			}
			rdata.total_entregado = importeDevuelto;
			rdata.total_cambio = cTicket.CalcularCambio(ticket);
			foreach(gsTicketImpuesto impuesto in ticket.GetImpuestosTicket()) {
				var rimp = new InterchangeDataLib.ReceiptImpData();
				rimp.base_imponible = impuesto.Base_Imponible;
				// Tax rates are formatted with two decimals and a percent sign. For example, 21
				// gives "21.00%".
				rimp.porcentaje = impuesto.Porcentaje.ToString("##0.00") + "%";
				rimp.cuota_impuesto = impuesto.Cuota;
				rdata.AddImp(rimp);
			}
			// The payment list uses the same "A" or "T" state filter as the handed-over total, so
			// the listed amounts add up to that figure.
			foreach (gsTicketPago pago in ticket.GetPagosTicket())
			{
				if(pago.Estado=="A" || pago.Estado=="T") {
					var rpago = new InterchangeDataLib.ReceiptEntData();
					
					rpago.medio_pago = pago.MedioPago_Nombre;
					rpago.importe = pago.Importe;
					rdata.AddEnt(rpago);
				}
			}
            #endregion
			#region Cliente
			// A client block is printed whenever the header names a client code.
			if (ticket.GetCabecera().Cliente!=null && ticket.GetCabecera().Cliente!="") {
				row = cTicket.GetClienteByCodigo(ticket.GetCabecera().Cliente);
				rdata.imprimir_cliente = "Yes";
				if(row!=null) {
					rdata.nombre_cliente = row.Field<string>("Nombre");
					rdata.direccion_cliente = row.Field<string>("Direccion");
					rdata.poblacion_cliente = row.Field<string>("Poblacion");
					rdata.cpostal_cliente = row.Field<string>("CPostal");
					rdata.provincia_cliente = row.Field<string>("Provincia");
					rdata.nif_cliente = row.Field<string>("NIF");
				}else {
					rdata.nombre_cliente = pellaVo.gsLanguaje.GetLanguajeString("Nombre del Cliente",pellaVo.gsLanguaje.LanguajeID_Printer);
					rdata.direccion_cliente = pellaVo.gsLanguaje.GetLanguajeString("Dirección del Cliente",pellaVo.gsLanguaje.LanguajeID_Printer);
					rdata.poblacion_cliente = pellaVo.gsLanguaje.GetLanguajeString("Población del Cliente",pellaVo.gsLanguaje.LanguajeID_Printer);
					rdata.cpostal_cliente = "00000";
					rdata.provincia_cliente = pellaVo.gsLanguaje.GetLanguajeString("Provincia del Cliente",pellaVo.gsLanguaje.LanguajeID_Printer);
					rdata.nif_cliente = "000000000";
				}
			} else {
				rdata.imprimir_cliente = "No";
			}
			#endregion
            #region PIES
            if (CurrentEmpresa != null)
            {
                // Each of the three footer columns is added in order only when it is neither
                // DBNull nor empty. A company with all three blank adds no footer line at all.
                if (!CurrentEmpresa.IsNull("PIE1") && CurrentEmpresa.Field<string>("PIE1") != "")
                {
                    var rpie = new InterchangeDataLib.ReceiptPieData();
                    rpie.texto = CurrentEmpresa.Field<String>("PIE1");
                    rdata.AddPie(rpie);
                }
                if (!CurrentEmpresa.IsNull("PIE2") && CurrentEmpresa.Field<string>("PIE2") != "")
                {
                    var rpie = new InterchangeDataLib.ReceiptPieData();
                    rpie.texto = CurrentEmpresa.Field<String>("PIE2");
                    rdata.AddPie(rpie);
                }
                if (!CurrentEmpresa.IsNull("PIE3") && CurrentEmpresa.Field<string>("PIE3") != "")
                {
					var rpie = new InterchangeDataLib.ReceiptPieData();
					rpie.texto = CurrentEmpresa.Field<String>("PIE3");
					rdata.AddPie(rpie);
                }
                if (rdata.PiesCount == 0)
                {
                }
            }
            else
            {
                // Without a company row, a single translated thanks line is the only footer.
                var rpie = new InterchangeDataLib.ReceiptPieData();
                rpie.texto = pellaVo.gsLanguaje.GetLanguajeString("Gracias por su Compra",pellaVo.gsLanguaje.LanguajeID_Printer);
                rdata.AddPie(rpie);
            }
            #endregion

			CustomViewLib.CustomViewEngine engine = new CustomViewLib.CustomViewEngine();
			engine.DataToPrint = rdata;
			List<pellaVo.WPF.gsGridViewItem> resultados = new List<pellaVo.WPF.gsGridViewItem>();
			// The engine lays out rdata with the loaded template and returns one item per printed
			// element, text or image, in print order.
			List<CustomViewLib.TemplateCreatedItem> items = engine.Print(objformatickets2, "ES", TemplateId);
			foreach(CustomViewLib.TemplateCreatedItem item in items) {
				// Items without an image are treated as text and must carry _AccessText. Each
				// becomes a 260-by-18 text row copying its text, size and alignment.
				if (item._Image==null) {
					gsGridViewItemLineaTicketView linea = new gsGridViewItemLineaTicketView();
					// Properties are set between BeginInit and EndInit so the row applies them as
					// one initialisation.
					linea.BeginInit();
					linea.Width = 260;
					linea.Height = 18;
					linea.ItemText = item._AccessText.Text;
					// Only left, center and right are mapped onto the row's horizontal alignment.
					// Other text alignments such as Justify leave ItemTextAlignment as the row's
					// default.
					switch(item._AccessText.TextAlignment) {
						case System.Windows.TextAlignment.Left:
							linea.ItemTextAlignment = System.Windows.HorizontalAlignment.Left;break;
						case System.Windows.TextAlignment.Center:
							linea.ItemTextAlignment = System.Windows.HorizontalAlignment.Center;break;
						case System.Windows.TextAlignment.Right:
							linea.ItemTextAlignment = System.Windows.HorizontalAlignment.Right;break;
					}
					linea.ItemFontSize = item._AccessText.FontSize;
					linea.ElementBackground = new SolidColorBrush( System.Windows.Media.Colors.White );
                    linea.ItemCodigo = "";
                    // ItemOrder is the item's position in the engine's list, found with IndexOf.
                    // The rows keep the template's print sequence.
                    linea.ItemOrder = items.IndexOf(item);
					linea.EndInit();
					resultados.Add(linea);
				} else {
					// Image items, such as the company logo, become 260-by-48 logo rows holding
					// the engine's image.
					gsGridViewItemLineaTicketViewLogotipo linea = new gsGridViewItemLineaTicketViewLogotipo();
					linea.BeginInit();
					linea.Width = 260;
					linea.Height = 48;
					linea.ElementBackground = new SolidColorBrush( System.Windows.Media.Colors.White );
					linea.ItemImage = item._Image;
                    linea.ItemCodigo = "";
                    linea.ItemOrder = items.IndexOf(item);
					linea.EndInit();
					resultados.Add(linea);
				}
			}
			return resultados;
        }
        /// <summary>
        /// Same pipeline as the other overload, with these differences. The caller supplies the
        /// company row, and null gives the same no-company behaviour. Fiscal numbering is always
        /// used, with no fallback. Date and time come from the payment date, and the employee is
        /// the cashier's name.
        /// </summary>
        public List<pellaVo.WPF.gsGridViewItem> PreviewTicket(System.Data.DataRow CurrentEmpresa, gsTicket ticket, int TipoTicket) 
        {
            String coleccion = "xml\\InternationalChars.xml";
            CustomViewLib.TemplateManager objformatickets2 = null;
            System.Data.DataRow row;
            ReceiptData rdata;
            String TemplateId;
            TemplateId = "PruebaReceipt";
            objformatickets2 = new CustomViewLib.TemplateManager();
            objformatickets2.Init(coleccion);
            // Labels such as "Articulos:" are translated with the printer language set here. The
            // template itself is still loaded with the fixed "ES" language.
            objformatickets2.PrintLanguage = gsLanguaje.LanguajeID_Printer;
            // Only 1, 2 and 3 load a template file. Other values reach engine.Print with nothing
            // loaded under TemplateId.
            switch (TipoTicket)
            {
                #region Ticket1
                case 1:
                    objformatickets2.LoadTemplate("xml\\Ticket1.xml", "ES", TemplateId); break;
                #endregion
                #region Ticket2
                case 2:
                    objformatickets2.LoadTemplate("xml\\Ticket2.xml", "ES", TemplateId); break;
                #endregion
                #region Ticket3
                case 3:
                    objformatickets2.LoadTemplate("xml\\Ticket3.xml", "ES", TemplateId); break;
            #endregion
            
            }
            rdata = new ReceiptData();
            rdata.BetType = "multiple";
            // Everything in this block depends on the company row. A null row leaves the logo,
            // company details, number, date, time, cashier and kitchen number unset.
            if (CurrentEmpresa != null)
            {
                rdata.Logotipo = CurrentEmpresa.Field<byte[]>("Imagen");
                rdata.cargar_logotipo = "Yes";
                rdata.NombreFiscal = CurrentEmpresa.Field<string>("NombreFiscal");
                rdata.NombreEmpresa = CurrentEmpresa.Field<string>("NombreComercial");
                rdata.Direccion = CurrentEmpresa.Field<string>("Direccion");
                rdata.Poblacion = CurrentEmpresa.Field<string>("Poblacion");
                rdata.CPostal = CurrentEmpresa.Field<string>("CPostal");
                rdata.Provincia = CurrentEmpresa.Field<string>("Provincia");
                rdata.Telefono = CurrentEmpresa.Field<string>("Telefono");
                rdata.Fax = CurrentEmpresa.Field<string>("Fax");
                rdata.NIF = CurrentEmpresa.Field<string>("NIF");
                // Unlike the other overload, this read has no try/catch, so an error reading the
                // fiscal till or number propagates to the caller. Seven-digit padding turns 45
                // into "0000045".
                rdata.NumFactura = ticket.GetCabecera().CajaFiscal + "/" + ticket.GetCabecera().Numfiscal.ToString("0000000");
                // FechaCobro must have a value here, since .Value is read directly for both the
                // date and, unless HORA is "N", the time.
                rdata.Fecha = ticket.GetCabecera().FechaCobro.Value.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
                if (gsConfigData.GetConfig("CLNT", "HORA") != "N")
                {
                    rdata.Hora = ticket.GetCabecera().FechaCobro.Value.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
                }
                else
                {
                    rdata.Hora = "";
                }
                rdata.Empleado = ticket.GetCabecera().UsuarioCobro_Nombre;
                try
                {
                    // A header without a kitchen code makes .Value throw, and the receipt then
                    // shows "0000000".
                    rdata.NumCocina = ticket.GetCabecera().CodigoCocina.Value.ToString("0000000");
                }
                catch
                {
                    rdata.NumCocina = "0000000";
                }
            }
            if (ticket.GetCabecera().Puesto == null || ticket.GetCabecera().Puesto == "")
            {
                rdata.imprimir_puesto = "No";
                rdata.nombre_puesto = "";
            }
            else
            {
                rdata.imprimir_puesto = "Yes";
                rdata.nombre_puesto = ticket.GetCabecera().Puesto_Nombre;
            }
            // Diners need both a count on the header and CLNT/MODELO equal to "1".
            if (ticket.GetCabecera().Comensales != null && gsConfigData.GetConfig("CLNT", "MODELO") == "1")
            {
                rdata.imprimir_comensales = "Yes";
                rdata.comensales = Convert.ToDecimal(ticket.GetCabecera().Comensales);
            }
            else
            {
                rdata.imprimir_comensales = "No";
            }
            // DividirEntre alone enables the split section. TotalDividir is then read with .Value
            // as well.
            if (ticket.GetCabecera().DividirEntre != null)
            {
                rdata.imprimir_division = "Yes";
                rdata.dividirentre = ticket.GetCabecera().DividirEntre.Value;
                rdata.importedividir = ticket.GetCabecera().TotalDividir.Value;
            }
            else
            {
                rdata.imprimir_division = "No";
            }
            rdata.label_articulos = pellaVo.gsLanguaje.GetLanguajeString("Articulos:", pellaVo.gsLanguaje.LanguajeID_Printer);
            // The label shows only the first discount's name, while the subtotal and discount
            // totals are the header's overall figures.
            if (ticket.GetDtosTicket().Count > 0)
            {
                rdata.imprimir_descuento = "Yes";
                rdata.total_subtotal = ticket.GetCabecera().Importe_Bruto;
                rdata.total_descuento = ticket.GetCabecera().Importe_Descuentos;
                rdata.label_descuento = ticket.GetDtosTicket()[0].Descuento_Nombre;
            }
            else
            {
                rdata.imprimir_descuento = "No";
            }
            if (ticket.GetCabecera().Tipo == "A")
            {
                rdata.label_facturaabono = pellaVo.gsLanguaje.GetLanguajeString("Num. Abono:", pellaVo.gsLanguaje.LanguajeID_Printer);
            }
            else
            {
                rdata.label_facturaabono = pellaVo.gsLanguaje.GetLanguajeString("Num. Factura:", pellaVo.gsLanguaje.LanguajeID_Printer);
            }

            #region Lineas del Ticket
            // With PRECIO0 other than "S", lines whose total is exactly zero are dropped.
            // Deleted-state "D" lines and type "3" lines are always dropped.
            String print0Articulos = gsConfigData.GetConfig("CLNT", "PRECIO0");
            foreach (gsTicketLinea linea in ticket.GetLineasTicket())
            {
                if (linea.Estado != "D" && linea.Tipo != "3")
                {
                    if (print0Articulos == "S" || linea.ImporteTotal != 0)
                    {
                        var rlinea = new InterchangeDataLib.ReceiptLegData();
                        rlinea.Codigo_Articulo = linea.CodigoArticulo;
                        if (linea.Nombre != null && linea.Nombre != "")
                        {
                            rlinea.Nombre_Articulo = linea.Nombre;
                        }
                        else
                        {
                            rlinea.Nombre_Articulo = linea.NombreArticulo;
                        }
                        rlinea.Unidades = linea.Unidades;
                        rlinea.Precio_Unitario = linea.ImporteArticulo;
                        rlinea.Precio_Bruto = linea.Unidades * linea.ImporteArticulo;
                        rlinea.Precio_Total = linea.ImporteTotal;
                        // The gross text appears only when units times unit price differs from the
                        // line total. For example, 2 × 4.00 with total 7.20 prints the 8.00 gross.
                        if (linea.ImporteTotal == (linea.Unidades * linea.ImporteArticulo))
                        {
                            rlinea.Texto_Bruto = "";
                        }
                        else
                        {
                            rlinea.Texto_Bruto = rlinea.Precio_Bruto.ToString("C");
                        }
                        if (linea.PorcentajeDescuento != 0)
                        {
                            rlinea.imprime_descuento = "Yes";
                            // The discount is shown negated with two decimals. For example, 15
                            // prints "-15.00%". Lines without a discount get seven spaces so the
                            // column stays aligned.
                            rlinea.Porcentaje_Descuento = (linea.PorcentajeDescuento * -1).ToString("##0.00") + "%";
                        }
                        else
                        {
                            rlinea.Porcentaje_Descuento = "       ";
                            rlinea.imprime_descuento = "No";
                        }
                        rdata.AddLeg(rlinea);
                        foreach (gsTicketLinea suplemento in linea.Suplementos)
                        {
                            var rsuplemento = new InterchangeDataLib.ReceiptSuplementosData();
                            rsuplemento.Codigo_Articulo = suplemento.CodigoArticulo;
                            rsuplemento.Nombre_Articulo = suplemento.NombreArticulo;
                            rsuplemento.Unidades = suplemento.Unidades;
                            rsuplemento.Precio_Total = suplemento.ImporteTotal;
                            rlinea.AddSuplemento(rsuplemento);
                        }
                    }
                }
            }
            #endregion
            rdata.cortar_papel = "No";
            #region Totales del Ticket
            //TOTALES
            rdata.Total = ticket.GetCabecera().Importe;
            // Sums the payments in state "A" or "T" into the handed-over amount. The change is
            // computed separately by cTicket.CalcularCambio.
            decimal importeDevuelto = 0;
            foreach (gsTicketPago _pago in ticket.GetPagosTicket())
            {
                if (_pago.Estado == "A" || _pago.Estado == "T")
                {
                    importeDevuelto += _pago.Importe;
                }
            }
            rdata.total_entregado = importeDevuelto;
            rdata.total_cambio = cTicket.CalcularCambio(ticket);
            foreach (gsTicketImpuesto impuesto in ticket.GetImpuestosTicket())
            {
                var rimp = new InterchangeDataLib.ReceiptImpData();
                rimp.base_imponible = impuesto.Base_Imponible;
                rimp.porcentaje = impuesto.Porcentaje.ToString("##0.00") + "%";
                rimp.cuota_impuesto = impuesto.Cuota;
                rdata.AddImp(rimp);
            }
            // Lists the same "A" or "T" payments, one entry per payment with its method name and
            // amount.
            foreach (gsTicketPago pago in ticket.GetPagosTicket())
            {
                if (pago.Estado == "A" || pago.Estado == "T")
                {
                    var rpago = new InterchangeDataLib.ReceiptEntData();

                    rpago.medio_pago = pago.MedioPago_Nombre;
                    rpago.importe = pago.Importe;
                    rdata.AddEnt(rpago);
                }
            }
            #endregion
            #region PIES
            // Footers are filled before the client block here, the reverse of the other overload.
            // Each sets separate fields on rdata.
            if (CurrentEmpresa != null)
            {
                if (!CurrentEmpresa.IsNull("PIE1") && CurrentEmpresa.Field<string>("PIE1") != "")
                {
                    var rpie = new InterchangeDataLib.ReceiptPieData();
                    rpie.texto = CurrentEmpresa.Field<String>("PIE1");
                    rdata.AddPie(rpie);
                }
                if (!CurrentEmpresa.IsNull("PIE2") && CurrentEmpresa.Field<string>("PIE2") != "")
                {
                    var rpie = new InterchangeDataLib.ReceiptPieData();
                    rpie.texto = CurrentEmpresa.Field<String>("PIE2");
                    rdata.AddPie(rpie);
                }
                // A footer column that is DBNull or an empty string is skipped, so one to three
                // footer lines, or none, can appear.
                if (!CurrentEmpresa.IsNull("PIE3") && CurrentEmpresa.Field<string>("PIE3") != "")
                {
                    var rpie = new InterchangeDataLib.ReceiptPieData();
                    rpie.texto = CurrentEmpresa.Field<String>("PIE3");
                    rdata.AddPie(rpie);
                }
                if (rdata.PiesCount == 0)
                {
                }
            }
            else
            {
                var rpie = new InterchangeDataLib.ReceiptPieData();
                rpie.texto = pellaVo.gsLanguaje.GetLanguajeString("Gracias por su Compra", pellaVo.gsLanguaje.LanguajeID_Printer);
                rdata.AddPie(rpie);
            }
            #endregion
            #region Cliente
            if (ticket.GetCabecera().Cliente != null && ticket.GetCabecera().Cliente != "")
            {
                rdata.imprimir_cliente = "Yes";
                // A client code with no matching row still prints the client block with translated
                // placeholders, "00000" as postcode and "000000000" as tax id.
                row = cTicket.GetClienteByCodigo(ticket.GetCabecera().Cliente);
                if (row != null)
                {
                    rdata.nombre_cliente = row.Field<string>("Nombre");
                    rdata.direccion_cliente = row.Field<string>("Direccion");
                    rdata.poblacion_cliente = row.Field<string>("Poblacion");
                    rdata.cpostal_cliente = row.Field<string>("CPostal");
                    rdata.provincia_cliente = row.Field<string>("Provincia");
                    rdata.nif_cliente = row.Field<string>("NIF");
                }
                else
                {
                    rdata.nombre_cliente = pellaVo.gsLanguaje.GetLanguajeString("Nombre del Cliente", pellaVo.gsLanguaje.LanguajeID_Printer);
                    rdata.direccion_cliente = pellaVo.gsLanguaje.GetLanguajeString("Dirección del Cliente", pellaVo.gsLanguaje.LanguajeID_Printer);
                    rdata.poblacion_cliente = pellaVo.gsLanguaje.GetLanguajeString("Población del Cliente", pellaVo.gsLanguaje.LanguajeID_Printer);
                    rdata.cpostal_cliente = "00000";
                    rdata.provincia_cliente = pellaVo.gsLanguaje.GetLanguajeString("Provincia del Cliente", pellaVo.gsLanguaje.LanguajeID_Printer);
                    rdata.nif_cliente = "000000000";
                }
            }
            else
            {
                rdata.imprimir_cliente = "No";
            }
            #endregion

            CustomViewLib.CustomViewEngine engine = new CustomViewLib.CustomViewEngine();
            engine.DataToPrint = rdata;
            List<pellaVo.WPF.gsGridViewItem> resultados = new List<pellaVo.WPF.gsGridViewItem>();
            // Print must use the same template id and language that LoadTemplate used above to
            // find the loaded layout.
            List<CustomViewLib.TemplateCreatedItem> items = engine.Print(objformatickets2, "ES", TemplateId);
            foreach (CustomViewLib.TemplateCreatedItem item in items)
            {
                // Text items become 260-by-18 rows and image items become 260-by-48 logo rows, all
                // on a white background.
                if (item._Image == null)
                {
                    gsGridViewItemLineaTicketView linea = new gsGridViewItemLineaTicketView();
                    linea.BeginInit();
                    linea.Width = 260;
                    linea.Height = 18;
                    linea.ItemText = item._AccessText.Text;
                    switch (item._AccessText.TextAlignment)
                    {
                        case System.Windows.TextAlignment.Left:
                            linea.ItemTextAlignment = System.Windows.HorizontalAlignment.Left; break;
                        case System.Windows.TextAlignment.Center:
                            linea.ItemTextAlignment = System.Windows.HorizontalAlignment.Center; break;
                        case System.Windows.TextAlignment.Right:
                            linea.ItemTextAlignment = System.Windows.HorizontalAlignment.Right; break;
                    }
                    linea.ItemFontSize = item._AccessText.FontSize;
                    linea.ElementBackground = new SolidColorBrush(System.Windows.Media.Colors.White);
                    linea.ItemCodigo = "";
                    // The row's order is its index in the engine's item list, so the preview keeps
                    // the template sequence.
                    linea.ItemOrder = items.IndexOf(item);
                    linea.EndInit();
                    resultados.Add(linea);
                }
                else
                {
                    gsGridViewItemLineaTicketViewLogotipo linea = new gsGridViewItemLineaTicketViewLogotipo();
                    linea.BeginInit();
                    linea.Width = 260;
                    linea.Height = 48;
                    linea.ElementBackground = new SolidColorBrush(System.Windows.Media.Colors.White);
                    linea.ItemImage = item._Image;
                    linea.ItemCodigo = "";
                    linea.ItemOrder = items.IndexOf(item);
                    linea.EndInit();
                    resultados.Add(linea);
                }
            }
            return resultados;
        }
    }
}
