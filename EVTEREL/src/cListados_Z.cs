/*
 * Shows the day's charged tickets in a filterable grid and prints the "Z" cash report summarising
 * them on a receipt printer. The constructor hosts a pListadosPage in the given canvas. The
 * CreateFields, CreateDataConnection, CreateActions and ManuallyCreateComponents overrides declare
 * the grid columns, load today's tickets and set the date-range editor to today. The filter button
 * goes through gda_OnDataActionExecute, which rebuilds the grid query from the chosen range.
 * PrintZ reads that same range, runs grouped totals for payment methods, articles, families,
 * users, taxes and optionally hours, fills a ZData and sends it to the configured printer through
 * a template picked by paper width.
 */
using System;
using System.Data;
using System.Windows;
using pellaVo;
using pellaVo.Data;
using pellaVo.Devices;
using static pellaVo.gsEnum;
using CustomPrinterLib;
using InterchangeDataLib;
using pellaVo.Persistence;
using pellaVo.Abstract;

namespace EVTEREL
{
    public class cListados_Z : gsGenericData
    {
        protected pListadosPage pAP;

        /// <summary>
        /// theParent must be a WPF Canvas, or the casts throw InvalidCastException. Its existing
        /// children are cleared, so the new page replaces whatever the canvas was showing.
        /// </summary>
        public cListados_Z(object theParent)
            : base(null)
        {
            pAP = new pListadosPage();

            // Caption and FrameOwner are set between BeginInit and EndInit so the page applies
            // them together as one initialisation.
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Informe Z");
            pAP.FrameOwner = (System.Windows.Controls.Canvas)theParent;
            pAP.EndInit();

            // Editors added later in CreateFields are placed on the page's content canvas, not on
            // the outer frame passed in.
            Parent = pAP._ContentCanvas;

            ((System.Windows.Controls.Canvas)theParent).Children.Clear();
            ((System.Windows.Controls.Canvas)theParent).Children.Add(pAP);

            // Grid kind makes this a list-style screen. HelpMessage is the key for the help text
            // and HelpCaption is its window title.
            gsGenericDataKind = gsGenericDataKindEnum.Grid;
            HelpCaption = "Ayuda - Informe Z";
            HelpMessage = "HELPINFORMEZ";
        }

		protected override void CreateFields()
		{
			base.CreateFields();

            // Every column is bound to the "main" data source, whose rows come from
            // td_CabecerasTicket. Caja plus Codigo match the pair that the PrintZ queries join on.
            FieldAdd("main", "Caja", "DM_CODIGO_20", true, false, true);
            FieldAdd("main", "Codigo", "DM_NUMERIC_0DEC", true, false, true);
            FieldAdd("main", "CodigoFiscal", "DM_NUMERIC_0DEC", true, false);
            FieldAdd("main", "FechaCobro", "DM_DATETIME", false, false);
            // Unbound_NombreAnalitica is captioned "Cliente" and uses the DM_NOMBRECLIENTES type,
            // which sets it apart from the other columns.
            FieldAdd("main", "Unbound_NombreAnalitica", "DM_NOMBRECLIENTES", false, false, true, "Cliente");
            FieldAdd("main", "BaseImponible", "DM_MONEY", false, false);
            FieldAdd("main", "Impuestos", "DM_MONEY", false, false);
            FieldAdd("main", "Importe", "DM_MONEY", false, false);
            FieldAdd("main", "Tipo", "DM_TIPO_TICKET", false, false);

			// The date-range editor is set to today in ManuallyCreateComponents. Both the filter
			// action and PrintZ read their range from it, so the grid and the printed Z cover
			// whatever range it shows.
			EditorAdd("main", EditorKindEnum.DateRange, "Ed_RangoFechas", (gsEditor)null, 20, 71, 300, "", (gsField)null, "DM_NOMBRE_20");
			EditorAdd("main", EditorKindEnum.Button, "Bt_ButtonTicketsFiltro", null, 330, 92, 70, 30, gsLanguaje.GetLanguajeString("Filtrar"), GetDataSourceFindById("main"), true, "");
            // Grid editors below pass Gr_Documentos as their parent, which makes them columns of
            // this grid rather than free-standing controls.
            EditorAdd("main", EditorKindEnum.Grid, "Gr_Documentos", null, 10, 135, 1000, 455, gsLanguaje.GetLanguajeString("Lista de Tickets"), GetDataSourceFindById("main"), true, "");

            EditorAdd("main", EditorKindEnum.Text, "Ed_Caja", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 170, 50, gsLanguaje.GetLanguajeString("Caja"), GetDataSourceFindById("main").FieldCollectionFindByName("Caja"), "DM_CODIGO_20");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Codigo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 170, 70, gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_NUMERIC_0DEC");
            EditorAdd("main", EditorKindEnum.Text, "Ed_CodigoFiscal", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 170, 70, gsLanguaje.GetLanguajeString("Factura"), GetDataSourceFindById("main").FieldCollectionFindByName("CodigoFiscal"), "DM_NUMERIC_0DEC");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Fecha", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 120, gsLanguaje.GetLanguajeString("Fecha"), GetDataSourceFindById("main").FieldCollectionFindByName("FechaCobro"), "DM_DATETIME");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Nombre", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 195, gsLanguaje.GetLanguajeString("Cliente"), GetDataSourceFindById("main").FieldCollectionFindByName("Unbound_NombreAnalitica"), "DM_NOMBRE_60");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Base", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 110, gsLanguaje.GetLanguajeString("Base Imp."), GetDataSourceFindById("main").FieldCollectionFindByName("BaseImponible"), "DM_MONEY");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Impuestos", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 110, gsLanguaje.GetLanguajeString("Impuestos"), GetDataSourceFindById("main").FieldCollectionFindByName("Impuestos"), "DM_MONEY");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Importe", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 110, gsLanguaje.GetLanguajeString("Total"), GetDataSourceFindById("main").FieldCollectionFindByName("Importe"), "DM_MONEY");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Tipo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 70, gsLanguaje.GetLanguajeString("Tipo"), GetDataSourceFindById("main").FieldCollectionFindByName("Tipo"), "DM_TIPO_TICKET");

            // The footer of the code column shows a row count with the "Líneas: " label. The base,
            // tax and total columns below show sums instead.
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Codigo").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Count;
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Codigo").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Líneas: ");

            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Base").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Base").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("B.Imp: ");

            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Impuestos").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Impuestos").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Imp: ");

            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Total: ");

            // Clicking the filter button runs the action named Bt_ButtonTicketsFiltro registered
            // in CreateActions, which ends up in gda_OnDataActionExecute.
            GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonTicketsFiltro").ActionOnClick = GetDataActionFindById("main").ActionCollectionFindByName("Bt_ButtonTicketsFiltro");
		}

		protected override void CreateDataConnection()
		{
			base.CreateDataConnection();

			// The initial range runs from today at 00:00:00 to 23:59:59. Both bounds are compared
			// inclusively in the query, so the whole day is covered.
			DateRange dRange = new DateRange();

            dRange.FromDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
            dRange.ToDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59);

            // Both branches use the same SQL. Training users only differ in the last argument,
            // which names the training connection instead of main, the same choice PrintZ makes.
            // Only tickets with Estado 'A' are listed, newest charge first.
            if (!cCore._TrainingUsuario)
             QueryAdd("main", "SELECT * FROM td_CabecerasTicket where Estado = 'A' and FechaCobro >= '" + dRange.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + dRange.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' order by FechaCobro desc", "main");
            else
             QueryAdd("main", "SELECT * FROM td_CabecerasTicket where Estado = 'A' and FechaCobro >= '" + dRange.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + dRange.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' order by FechaCobro desc", "training");
		}

		protected override void ManuallyCreateComponents()
		{
			base.ManuallyCreateComponents();

			// The same today-only range as in CreateDataConnection is rebuilt here, so the editor
			// matches the rows first loaded into the grid.
			DateRange dRange = new DateRange();

            dRange.FromDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
            dRange.ToDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59);

            // ComponentReference is cast to the date-range control to reach properties the generic
            // editor does not expose; the cast throws if Ed_RangoFechas is a different kind of
            // editor.
            pellaVo.Abstract.gsAbstractEditDateRange uxEdit = (pellaVo.Abstract.gsAbstractEditDateRange)GetDataViewFindById("main").EditorCollectionFindByName("Ed_RangoFechas").ComponentReference;

            uxEdit.FromDate = dRange.FromDate;
			uxEdit.ToDate = dRange.ToDate;
					
            // Day mode, with the all, month, period and year pages turned off, limits the user to
            // choosing by day.
            uxEdit.DateRangeMode = DateRangeModeEnum.Day;
			uxEdit.Page_All_Enabled = false;
            uxEdit.Page_Month_Enabled = false;
            uxEdit.Page_Period_Enabled = false;
            uxEdit.Page_Year_Enabled = false;
		}

		protected override void ManuallyDestroyComponents()
		{
			base.ManuallyDestroyComponents();
		}
		
		protected override void CreateActions()
		{
			base.CreateActions();

            // Registers the custom action that the filter button's ActionOnClick is linked to. Its
            // code, Bt_ButtonTicketsFiltro, is the value matched in gda_OnDataActionExecute.
            ActionAdd("main", 0, "Bt_ButtonTicketsFiltro", "Bt_ButtonTicketsFiltro", ToolBarAction.Custom, "main");
		}

		protected override void CreateToolBar()
		{
			base.CreateToolBar();
		}

		/// <summary>
		/// Only Custom actions are handled here, and only the filter code does anything. Other
		/// Custom codes are ignored, and any other action kind falls through to the base handler.
		/// </summary>
		public override void gda_OnDataActionExecute(gsAction gsA)
		{
			switch (gsA.Action)
			{
                case ToolBarAction.Custom:
                        switch(gsA.Codigo)
                        {
                            case "Bt_ButtonTicketsFiltro":
                                // GetCurrentValue is cast straight to DateRange, so the date
                                // editor must hold a DateRange when the filter is pressed.
                                DateRange dRange = (DateRange)GetDataViewFindById("main").EditorCollectionFindByName("Ed_RangoFechas").GetCurrentValue();
                
                                // When AllDates is set, every active ticket is listed with no date
                                // filter, ordered by FechaCreacion rather than FechaCobro.
                                if (dRange.AllDates)
                                {
				                    gsGenericDataSource gd;

				                    gd = GetDataSourceFindById("main");
				                    // The data source is closed before its Query is replaced and
				                    // opened again afterwards. This reopening is what reloads the
				                    // grid with the new result.
				                    gd.CloseDataConnection();
                                    gd.Query = "SELECT * FROM td_CabecerasTicket where Estado = 'A' order by FechaCreacion desc";
				                    gd.ActivateDataConnection(false);
                                }
                                else
                                {
				                    gsGenericDataSource gd;

				                    gd = GetDataSourceFindById("main");
				                    gd.CloseDataConnection();
                                    // Dates are written as "yyyy-MM-dd HH:mm:ss" literals and both
                                    // bounds are inclusive. For example, a range of 5 March from
                                    // 00:00:00 to 23:59:59 lists every ticket charged that day.
                                    gd.Query = "SELECT * FROM td_CabecerasTicket where Estado = 'A' and FechaCobro >= '" + dRange.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + dRange.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' order by FechaCobro desc";
				                    gd.ActivateDataConnection(false);
                                }
                
                            break;
                        }
				    break;
			    default:
				    base.gda_OnDataActionExecute(gsA);
				    break;
			}
		}

        /// <summary>
        /// Maps the command strings to PrintZ flags: "0" prints neither section, "1" adds articles,
        /// "2" adds hourly slots and "3" adds both. Any other string does nothing.
        /// </summary>
        public void Command_Generic(string command)
        {
            switch(command)
            {
                case "0":
                    PrintZ(false, false);

                    break;
                case "1":
                    PrintZ(true, false);

                    break;
                case "2":
                    PrintZ(false, true);

                    break;
                case "3":
                    PrintZ(true, true);

                    break;
            }
        }

		/// <summary>
		/// Print, Excel and PDF export all work on the ticket grid control, so they output exactly
		/// the rows and columns currently loaded.
		/// </summary>
		public void Command_Print()
		{
            ((pellaVo.Abstract.gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference).Command_Print();
		}

		public void Command_ExportExcel()
		{
            ((pellaVo.Abstract.gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference).Command_Excel();
		}

        public void Command_ExportPDF()
		{
            ((pellaVo.Abstract.gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference).Command_PDF();
		}

        /// <summary>
        /// Print_Articulos adds per-article lines and Print_Tramos adds 24 hourly totals. Payment
        /// methods, families, users and taxes are always included. Without a configured printer
        /// device, the report data is still built but nothing is printed.
        /// </summary>
        public void PrintZ(bool Print_Articulos, bool Print_Tramos)
        {
            // Every summary query below uses this range with inclusive bounds. Only tickets with
            // Estado 'A' are counted, matching the grid.
            DateRange dRange = (DateRange)GetDataViewFindById("main").EditorCollectionFindByName("Ed_RangoFechas").GetCurrentValue();


            // These lookup sources always use the "main" connection, even for training users. They
            // are kept open until the end of the method so that Rows.Find can turn codes into
            // names, and they are released at the end.
            gsGenericDataSource gsUsuarios = new gsGenericDataSource(Application.Current.MainWindow);
            gsUsuarios.ConnectionId = "main";
            gsUsuarios.Query = "SELECT * FROM ts_Usuarios order by Codigo";
            gsUsuarios.ActivateDataConnection(false);

            gsGenericDataSource gsFamilias = new gsGenericDataSource(Application.Current.MainWindow);
            gsFamilias.ConnectionId = "main";
            gsFamilias.Query = "SELECT * FROM tm_Familias order by Codigo";
            gsFamilias.ActivateDataConnection(false);

            gsGenericDataSource gsArticulos = new gsGenericDataSource(Application.Current.MainWindow);
            gsArticulos.ConnectionId = "main";
            gsArticulos.Query = "SELECT * FROM tm_Articulos order by Codigo";
            gsArticulos.ActivateDataConnection(false);

            gsGenericDataSource gsImpuestos = new gsGenericDataSource(Application.Current.MainWindow);
            gsImpuestos.ConnectionId = "main";
            gsImpuestos.Query = "SELECT * FROM tm_Impuestos order by Codigo";
            gsImpuestos.ActivateDataConnection(false);

            gsGenericDataSource gsMedios = new gsGenericDataSource(Application.Current.MainWindow);
            gsMedios.ConnectionId = "main";
            gsMedios.Query = "SELECT * FROM tm_MediosPago where Estado = 'A' order by Nombre";
            gsMedios.ActivateDataConnection(false);

            gsGenericDataSource gsEmpresa = new gsGenericDataSource(Application.Current.MainWindow);
            gsEmpresa.ConnectionId = "main";
            gsEmpresa.Query = "SELECT * from t0_Empresa";
            gsEmpresa.ActivateDataConnection(false);

            DataRow drEmpresa;
            // Only the first row of t0_Empresa is used. If the table is empty, the company header
            // fields and Fecha stay unset.
            if (gsEmpresa.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
                drEmpresa = gsEmpresa.DatabaseTable.BindingSource.TheDataTable.Rows[0];
            else
                drEmpresa = null;

            TemplateManager theTemplateManager = null;

            // The same classId is passed to LoadTemplate and to Print, so the printer renders the
            // template loaded under this name.
            string classId = "PruebaReceipt";
            theTemplateManager = new TemplateManager();
            theTemplateManager.PrintLanguage = gsLanguaje.LanguajeID_Printer;
            // A null device means no printer is configured. The template manager is then set up
            // from default files, and the print step near the end is skipped.
            gsDevicePRT theDevice = dDevices.LoadDevicePRT();

            if (theDevice == null)
                theTemplateManager.Init("xml\\InternationalChars.xml");
            else
                theTemplateManager.Init(theDevice.Get_Command_Characters());

            theTemplateManager.DevicePRT = theDevice;

            // The template is chosen by the device's reported length: "57" and "dotmatrix" have
            // their own folders, while "60", any other value and no device all use xml\Z.xml.
            if (theDevice == null)
                theTemplateManager.LoadTemplate("xml\\Z.xml", "ES", classId);
            else
                switch (theDevice.Get_Command_Length())
                {
                    case "60":
                        theTemplateManager.LoadTemplate("xml\\Z.xml", "ES", classId);
                        break;
                    case "57":
                        theTemplateManager.LoadTemplate("xml\\57mm\\Z.xml", "ES", classId);
                        break;
                    case "dotmatrix":
                        theTemplateManager.LoadTemplate("xml\\dotmatrix\\Z.xml", "ES", classId);
                        break;
                    default:
                        theTemplateManager.LoadTemplate("xml\\Z.xml", "ES", classId);
                        break;
                }
            
            ZData zData = new ZData();
            zData.BetType = "multiple";

            if (drEmpresa != null)
            {
                // The company logo is attached and flagged "Yes" only while
                // cTicket.PRINTERINITIALIZED is false. Otherwise no image is sent and the flag is
                // "No".
                if (!cTicket.PRINTERINITIALIZED)
                {
                    zData.Logotipo = drEmpresa.Field<byte[]>("Imagen");
                    zData.cargar_logotipo = "Yes";
                }
                else
                {
                    zData.Logotipo = null;
                    zData.cargar_logotipo = "No";
                }     

                zData.NombreFiscal = drEmpresa.Field<string>("NombreFiscal");
                zData.NombreEmpresa = drEmpresa.Field<string>("NombreComercial");
                zData.Direccion = drEmpresa.Field<string>("Direccion");
                zData.Poblacion = drEmpresa.Field<string>("Poblacion");
                zData.CPostal = drEmpresa.Field<string>("CPostal");
                zData.Provincia = drEmpresa.Field<string>("Provincia");
                zData.Telefono = drEmpresa.Field<string>("Telefono");
                zData.Fax = drEmpresa.Field<string>("Fax");
                zData.NIF = drEmpresa.Field<string>("NIF");
                // Only the start date of the range is printed, in the current culture's short date
                // pattern.
                zData.Fecha = dRange.FromDate.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
            }

            gsGenericDataSource gsMedPag = new gsGenericDataSource(Application.Current.MainWindow);
            if (!cCore._TrainingUsuario)
             gsMedPag.ConnectionId = "main";
            else
             gsMedPag.ConnectionId = "training";
            // Sums payments per payment method for the active tickets in the range. Payments with
            // a Vale value and payment rows with Estado 'D' are left out. Joining on both ticket
            // code and cash register keeps payments from different registers with the same ticket
            // number apart.
            gsMedPag.Query = "select COBT.MedioPago \"MEDIO\", convert(numeric(18,2), sum(COBT.Importe)) \"IMP\" from td_CobrosTicket COBT, td_CabecerasTicket CABT where CABT.Codigo = COBT.CodigoTicket and CABT.Caja = COBT.CodigoCaja and (COBT.Vale is null or COBT.Vale = '') and CABT.Estado = 'A' and COBT.Estado <> 'D' and FechaCobro >= '" + dRange.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + dRange.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' group by COBT.MedioPago order by COBT.MedioPago asc";
            gsMedPag.ActivateDataConnection(false);

            foreach (DataRow dr in gsMedPag.DatabaseTable.BindingSource.TheDataTable.Rows)
            {
                // Looks up the method code in the active payment methods table. If no row matches,
                // the raw code is printed instead of the name.
                DataRow drMedio = gsMedios.DatabaseTable.BindingSource.TheDataTable.Rows.Find(dr.Field<string>("MEDIO"));

                ZEntData theEntData = new ZEntData();

                if (drMedio != null)
                    theEntData.medio_pago = drMedio.Field<string>("Nombre");
                else
                    theEntData.medio_pago = dr.Field<string>("MEDIO");

                theEntData.importe = dr.Field<decimal>("IMP");

                zData.AddMedios(theEntData);
            }
            
            // Each one-off summary source is closed and destroyed right after its rows are copied
            // into zData, so only the lookup sources stay open across the method.
            gsMedPag.CloseDataConnection();
            gsMedPag.Destroy();
            gsMedPag = null;
            
            if (Print_Articulos)
            {
                zData.imprimir_lineas_articulos = "Yes";

                gsGenericDataSource gsArts = new gsGenericDataSource(Application.Current.MainWindow);
                if (!cCore._TrainingUsuario)
                 gsArts.ConnectionId = "main";
                else
                 gsArts.ConnectionId = "training";
                // Units are rounded to three decimals and amounts to two. Lines with Estado 'D'
                // are left out, and the join uses code plus register as for payments.
                gsArts.Query = "select LINT.Articulo \"ARTICULO\", convert(numeric(18,3), sum (LINT.Unidades)) \"UNI\", convert(numeric(18,2), sum(LINT.ImporteTotal)) \"IMP\" from td_LineasTicket LINT, td_CabecerasTicket CABT where CABT.Codigo = LINT.CodigoTicket and CABT.Caja = LINT.CodigoCaja and CABT.Estado = 'A' and LINT.Estado <> 'D' and FechaCobro >= '" + dRange.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + dRange.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' group by LINT.Articulo order by LINT.Articulo asc";
                gsArts.ActivateDataConnection(false);

                foreach (DataRow dr in gsArts.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    // Articles with no matching master row print their code instead of their name.
                    DataRow drArticulo = gsArticulos.DatabaseTable.BindingSource.TheDataTable.Rows.Find(dr.Field<string>("ARTICULO"));

                    ZArtData theArtData = new ZArtData();

                    if (drArticulo != null)
                        theArtData.articulo = drArticulo.Field<string>("Nombre");
                    else
                        theArtData.articulo = dr.Field<string>("ARTICULO");

                    theArtData.unidades = dr.Field<decimal>("UNI");
                    theArtData.importe = dr.Field<decimal>("IMP");

                    zData.AddArticulos(theArtData);
                }

                gsArts.CloseDataConnection();
                gsArts.Destroy();
                gsArts = null;
            }
            else
            {
                zData.imprimir_lineas_articulos = "No";
            }

            // The report total starts at zero and is built only from the tax rows below, each
            // adding base plus quota plus surcharge. It is not taken from the ticket headers.
            zData.total = 0;

            gsGenericDataSource gsFams = new gsGenericDataSource(Application.Current.MainWindow);
            if (!cCore._TrainingUsuario)
             gsFams.ConnectionId = "main";
            else
             gsFams.ConnectionId = "training";

            string orden = "";
            orden += "select FAM.Codigo \"FAMILIA\", convert(numeric(18,3), sum (LINT.Unidades)) \"UNI\", convert(numeric(18,2), sum(LINT.ImporteTotal)) \"IMP\" ";
            // Lines are grouped by the family of their article. Because of the inner join, a line
            // whose article or family is missing from the master tables adds nothing to any family
            // total.
            orden += "from td_LineasTicket LINT, td_CabecerasTicket CABT, tm_Familias FAM, tm_Articulos ART where CABT.Codigo = LINT.CodigoTicket and CABT.Caja = LINT.CodigoCaja and ";
            orden += "ART.Codigo = LINT.Articulo and FAM.Codigo = ART.Familia and ";
            orden += "CABT.Estado = 'A' and LINT.Estado <> 'D' and FechaCobro >= '" + dRange.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + dRange.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' ";
            orden += "group by FAM.Codigo order by FAM.Codigo asc";
            
            gsFams.Query = orden;
            gsFams.ActivateDataConnection(false);

            foreach (DataRow dr in gsFams.DatabaseTable.BindingSource.TheDataTable.Rows)
            {
                DataRow drFamilia = gsFamilias.DatabaseTable.BindingSource.TheDataTable.Rows.Find(dr.Field<string>("FAMILIA"));

                ZFamData theFamData = new ZFamData();

                if (drFamilia != null)
                    theFamData.familia = drFamilia.Field<string>("Nombre");
                else
                    theFamData.familia = dr.Field<string>("FAMILIA");

                theFamData.unidades = dr.Field<decimal>("UNI");
                theFamData.importe = dr.Field<decimal>("IMP");

                zData.AddFamilias(theFamData);
            }
            gsFams.CloseDataConnection();
            gsFams.Destroy();
            gsFams = null;

            gsGenericDataSource gsVend = new gsGenericDataSource(Application.Current.MainWindow);
            if (!cCore._TrainingUsuario)
                gsVend.ConnectionId = "main";
            else
             gsVend.ConnectionId = "training";

            string orden2 = "";
            // Sums header Importe per UsuarioCobro, so each user's total counts the tickets they
            // charged. Line states do not affect this total.
            orden2 += "select CABT.UsuarioCobro \"USUARIO\", convert(numeric(18,2), sum(CABT.Importe)) \"IMP\" from td_CabecerasTicket CABT where ";
            orden2 += "CABT.Estado = 'A' and FechaCobro >= '" + dRange.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + dRange.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' ";
            orden2 += "group by CABT.UsuarioCobro order by CABT.UsuarioCobro asc";

            gsVend.Query = orden2;
            gsVend.ActivateDataConnection(false);

            foreach (DataRow dr in gsVend.DatabaseTable.BindingSource.TheDataTable.Rows)
            {
                // Names come from ts_Usuarios by primary key. Users that are not found are printed
                // by their code.
                DataRow drVendedor = gsUsuarios.DatabaseTable.BindingSource.TheDataTable.Rows.Find(dr.Field<string>("USUARIO"));

                ZVenData theVenData = new ZVenData();
                
                if (drVendedor != null)
                    theVenData.vendedor = drVendedor.Field<string>("Nombre");
                else
                    theVenData.vendedor = dr.Field<string>("USUARIO");

                theVenData.importe = dr.Field<decimal>("IMP");

                zData.AddVendedores(theVenData);
            }

            gsVend.CloseDataConnection();
            gsVend.Destroy();
            gsVend = null;

            gsGenericDataSource gsImps = new gsGenericDataSource(Application.Current.MainWindow);
            if (!cCore._TrainingUsuario)
             gsImps.ConnectionId = "main";
            else
             gsImps.ConnectionId = "training";
            // For each tax code, CUOTA is the tax quota plus the surcharge, and TOTAL is the base
            // plus both. For example, a base of 100.00, quota of 21.00 and surcharge of 5.20 gives
            // CUOTA 26.20 and TOTAL 126.20.
            gsImps.Query = "select IMPT.Impuesto \"IMPUESTO\", convert(numeric(18,2), sum(IMPT.BaseCalculo)) \"BASE\", convert(numeric(18,2), sum(IMPT.ImporteCuota)+sum(IMPT.ImporteRecargo)) \"CUOTA\", convert(numeric(18,2), sum(IMPT.BaseCalculo)+sum(IMPT.ImporteCuota)+sum(IMPT.ImporteRecargo)) \"TOTAL\" from td_ImpuestosTicket IMPT, td_CabecerasTicket CABT where CABT.Codigo = IMPT.CodigoTicket and CABT.Caja = IMPT.CodigoCaja and CABT.Estado = 'A' and FechaCobro >= '" + dRange.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + dRange.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' group by IMPT.Impuesto order by IMPT.Impuesto asc";
            gsImps.ActivateDataConnection(false);

            foreach (DataRow dr in gsImps.DatabaseTable.BindingSource.TheDataTable.Rows)
            {
                DataRow drImpuesto = gsImpuestos.DatabaseTable.BindingSource.TheDataTable.Rows.Find(dr.Field<string>("IMPUESTO"));

                ZImpData theImpData = new ZImpData();

                if (drImpuesto != null)
                    theImpData.porcentaje = drImpuesto.Field<decimal>("PorImpuesto").ToString("##0.00") + "%";
                else
                    theImpData.porcentaje = dr.Field<string>("IMPUESTO");

                theImpData.base_imponible = dr.Field<decimal>("BASE");
                theImpData.cuota_impuesto = dr.Field<decimal>("CUOTA");

                zData.AddImps(theImpData);
                zData.total += dr.Field<decimal>("TOTAL");
            }

            gsImps.CloseDataConnection();
            gsImps.Destroy();
            gsImps = null;

            if (Print_Tramos)
            {
                zData.imprimir_tramos = "Yes";
                // Adds one slot for each hour from 0 to 23, each with its own query through
                // GenerateTramData, so the hourly section makes 24 round trips.
                for (int i = 0; i < 24; i++)
                    zData.AddTramos(GenerateTramData(i));
            }
            else
                zData.imprimir_tramos = "No";

            if (theDevice != null)
            {
                CustomPrinterEngine xyz;

                // Serial devices get the port with baud rate, parity, data bits and stop bits
                // converted from the device settings. Any other connection kind passes only the
                // port.
                if (theDevice.ConnectionKind == DeviceConnectionKindEnum.Serial)
                    xyz = new CustomPrinterEngine(theDevice.Port, gsEnum.BaudFromEnum(theDevice.PortSpeed), gsEnum.ParityFromEnum(theDevice.PortParity), gsEnum.BitsFromEnum(theDevice.PortBits), gsEnum.StopBitsFromEnum(theDevice.PortStopBits));
                else
                    xyz = new CustomPrinterEngine(theDevice.Port);

                xyz.DataToPrint = zData;
                xyz.Print(theTemplateManager, "ES", classId);

                // The device port is closed and disposed right after printing.
                theDevice.ClosePort();
                theDevice.DisposePort();
                theDevice = null;
            }

            // The lookup sources opened at the start are released here. This runs whether or not a
            // printer was found.
            gsEmpresa.CloseDataConnection();
            gsEmpresa.Destroy();
            gsEmpresa = null;

            gsImpuestos.CloseDataConnection();
            gsImpuestos.Destroy();
            gsImpuestos = null;

            gsArticulos.CloseDataConnection();
            gsArticulos.Destroy();
            gsArticulos = null;

            gsFamilias.CloseDataConnection();
            gsFamilias.Destroy();
            gsFamilias = null;

            gsUsuarios.CloseDataConnection();
            gsUsuarios.Destroy();
            gsUsuarios = null;

            gsMedios.CloseDataConnection();
            gsMedios.Destroy();
            gsMedios = null;
        }

        /// <summary>
        /// Reads the date editor again instead of taking the range from PrintZ. It builds a window
        /// from FromDate's day at hour:00:00 to ToDate's day at hour:59:59. For a single day and
        /// hour 14, that is 14:00:00 to 14:59:59.
        /// </summary>
        private ZTramData GenerateTramData(int hour)
        {
            DateRange dRange = (DateRange)GetDataViewFindById("main").EditorCollectionFindByName("Ed_RangoFechas").GetCurrentValue();

            DateRange hRange = new DateRange();

            hRange.FromDate = new DateTime(dRange.FromDate.Year, dRange.FromDate.Month, dRange.FromDate.Day, hour, 0, 0);
            hRange.ToDate = new DateTime(dRange.ToDate.Year, dRange.ToDate.Month, dRange.ToDate.Day, hour, 59, 59);

            gsGenericDataSource tramos = new gsGenericDataSource(Application.Current.MainWindow);
            if (!cCore._TrainingUsuario)
                tramos.ConnectionId = "main";
            else
                tramos.ConnectionId = "training";
            // SUM returns one row even when no ticket matches, with TOTAL as NULL. That case is
            // checked below.
            tramos.Query = "select convert(numeric(18,2), sum (Importe)) \"TOTAL\" from td_CabecerasTicket where Estado = 'A' and FechaCobro >= '" + hRange.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + hRange.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "'";
            tramos.ActivateDataConnection(false);

            ZTramData resultado = new ZTramData();

            // The label is always "HH:00:00 - HH:59:59" with a two-digit hour, so hour 9 gives
            // "09:00:00 - 09:59:59".
            resultado.tramo = hour.ToString("00") + ":00:00 - " + hour.ToString("00") + ":59:59";
            // A NULL TOTAL, meaning no tickets in that hour, gives an amount of zero instead of
            // throwing on the decimal conversion.
            if (tramos.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
                if (!tramos.DatabaseTable.BindingSource.TheDataTable.Rows[0].IsNull("TOTAL"))
                    resultado.importe = tramos.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<decimal>("TOTAL");
                else
                    resultado.importe = 0;
            tramos.CloseDataConnection();
            tramos.Destroy();
            tramos = null;
            
            return resultado;
        }
    }
}
