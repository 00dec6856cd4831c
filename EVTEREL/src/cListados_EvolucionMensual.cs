/*
 * Builds a screen that compares daily sales totals for two chosen months, shown either as a
 * two-series bar chart (view "main") or as a grid (view "grid"). CreateCustomTable defines the
 * in-memory comp_any table once, and Comp_Any_ToTable fills it with 31 rows, one per day number,
 * running one sum query per day for each month. The filter action refills the table and redraws
 * the chart. The view-change action carries both date ranges over to the newly built view.
 * Printing and export work only while the grid view is active.
 */
using System.Windows.Controls;
using pellaVo.Persistence;
using pellaVo.Data;
using System;
using pellaVo;
using pellaVo.Abstract;
using static pellaVo.gsEnum;
using System.Data;


namespace EVTEREL
{
    public class cListados_EvolucionMensual : gsGenericData
    {
        /// <summary>
        /// Page that hosts this screen; the constructor places it on the caller's canvas, and its
        /// content canvas becomes the parent of every editor and of the chart.
        /// </summary>
        protected pListadosPage pAP;

        /// <summary>
        /// Exists only while the "main" view is built: ManuallyCreateComponents creates it for that
        /// view and ManuallyDestroyComponents removes it, so code in other views must not rely on
        /// it.
        /// </summary>
        private pellaVo.WPF.gsEditChart _ContentChart;

        #region Tablas Internas
        /// <summary>
        /// Holds a reference to the comp_any data source's own DataTable, so rows written here are
        /// the rows the grid and chart are bound to. It stays null until the first ViewInitialized,
        /// and that null test is what makes the columns get built only once.
        /// </summary>
        private System.Data.DataTable TTable_comp_any;
        #endregion
        
        //----------------------------------------------------------------------------------------
        // CONSTRUCTOR
        //----------------------------------------------------------------------------------------
        public cListados_EvolucionMensual(object theParent) : base (null)
        {
            // BeginInit/EndInit bracket the property assignments so the page is initialised with
            // caption and owner already set.
            pAP = new pListadosPage();

            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Comparativa Mensual Ventas");
            // theParent must be a Canvas; the cast here and below throws for any other type.
            pAP.FrameOwner = (Canvas) theParent;
            pAP.EndInit();

            // Editors and the chart are laid out inside the page's content canvas, not directly on
            // theParent, whose previous children are cleared before the page is added.
            this.Parent = pAP._ContentCanvas;

            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(pAP);

            gsGenericDataKind = gsGenericDataKindEnum.Grid;

            this.HelpCaption = "Ayuda - Comparativa Mensual Ventas";
            this.HelpMessage = "HELPCOMPARATIVAMENSUALVENTAS";
        }

        //----------------------------------------------------------------------------------------
        // CreateFields:
        //----------------------------------------------------------------------------------------
        protected override void CreateFields()
        {
            base.CreateFields();

            #region fields
            // The five comp_any fields must match, by name, the columns CreateCustomTable builds,
            // because the grid columns and chart series look them up by these names.
            FieldAdd("comp_any", "Dia", "DM_NOMBRE_60", false, false);
            FieldAdd("comp_any", "Importe", "DM_MONEY", false, false);
            FieldAdd("comp_any", "Importe2", "DM_MONEY", false, false);
            FieldAdd("comp_any", "Diferencia", "DM_MONEY", false, false);
            FieldAdd("comp_any", "Porcentaje", "DM_PERCENT_2DEC", false, false);
            #endregion

            #region Editores
            // PANEL -> Vista Normal
            #region Panel Normal
            EditorAdd("main", EditorKindEnum.DateRange, "Ed_RangoFechas", null, 20, 71, 300, "", null, "DM_NOMBRE_20");
            // The first range supplies the reference month (column Importe) and the second the
            // compared month (column Importe2).
            EditorAdd("main", EditorKindEnum.DateRange, "Ed_RangoFechas2", null, 330, 71, 300, "", null, "DM_NOMBRE_20");

            // Clicking runs the action of the same name registered in CreateActions, which refills
            // the table.
            EditorAdd("main", EditorKindEnum.Button, "Bt_ButtonTicketsFiltro", null, 640, 92, 70, 30, gsLanguaje.GetLanguajeString("Filtrar"), null, true, "");
            GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonTicketsFiltro").ActionOnClick = GetDataActionFindById("main").ActionCollectionFindByName("Bt_ButtonTicketsFiltro");

            // In the main view this button switches to the grid view through the ButtonGrid
            // action.
            EditorAdd("main", EditorKindEnum.Button, "Bt_ButtonGrid", null, 900, 92, 100, 30, gsLanguaje.GetLanguajeString("Vista Rejilla"), GetDataSourceFindById("comp_any"), true, "");
            GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonGrid").ActionOnClick = GetDataActionFindById("main").ActionCollectionFindByName("ButtonGrid");
            #endregion

            // PANEL -> Vista Rejilla
            #region Panel Rejilla
            EditorAdd("grid", EditorKindEnum.DateRange, "Ed_RangoFechas", null, 20, 71, 300, "", null, "DM_NOMBRE_20");
            EditorAdd("grid", EditorKindEnum.DateRange, "Ed_RangoFechas2", null, 330, 71, 300, "", null, "DM_NOMBRE_20");

            EditorAdd("grid", EditorKindEnum.Button, "Bt_ButtonTicketsFiltro", null, 640, 92, 70, 30, gsLanguaje.GetLanguajeString("Filtrar"), null, true, "");
            GetDataViewFindById("grid").EditorCollectionFindByName("Bt_ButtonTicketsFiltro").ActionOnClick = GetDataActionFindById("grid").ActionCollectionFindByName("Bt_ButtonTicketsFiltro");

            // Grid bound to comp_any; the five text editors below are its columns, because each is
            // given the grid editor as its parent.
            EditorAdd("grid", EditorKindEnum.Grid, "Gr_Ventas", null, 10, 135, 1000, 450, gsLanguaje.GetLanguajeString("Comparativa Anual"), GetDataSourceFindById("comp_any"), true, "");
            EditorAdd("grid", EditorKindEnum.Text, "Ed_Codigo", GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Ventas"), 50, 170, 70, 0, gsLanguaje.GetLanguajeString("Día"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Dia"), "DM_CODIGO_20", true);
            EditorAdd("grid", EditorKindEnum.Text, "Ed_Importe", GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Ventas"), 50, 210, 225, 0, gsLanguaje.GetLanguajeString("Importe 1"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Importe"), "DM_MONEY", true);
            EditorAdd("grid", EditorKindEnum.Text, "Ed_Importe2", GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Ventas"), 50, 210, 225, 0, gsLanguaje.GetLanguajeString("Importe 2"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Importe2"), "DM_MONEY", true);
            EditorAdd("grid", EditorKindEnum.Text, "Ed_Diferencia", GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Ventas"), 50, 210, 225, 0, gsLanguaje.GetLanguajeString("Diferencia"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Diferencia"), "DM_MONEY", true);
            EditorAdd("grid", EditorKindEnum.Text, "Ed_Porcentaje", GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Ventas"), 50, 210, 100, 0, gsLanguaje.GetLanguajeString("Porcentaje"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Porcentaje"), "DM_PERCENT_2DEC", true);

            // Same editor name as in the main view, but here the ButtonGrid action switches back
            // to the chart view.
            EditorAdd("grid", EditorKindEnum.Button, "Bt_ButtonGrid", null, 900, 92, 100, 30, gsLanguaje.GetLanguajeString("Vista Gráfica"), GetDataSourceFindById("comp_any"), true, "");
            GetDataViewFindById("grid").EditorCollectionFindByName("Bt_ButtonGrid").ActionOnClick = GetDataActionFindById("grid").ActionCollectionFindByName("ButtonGrid");
            #endregion
            #endregion
        }

        //----------------------------------------------------------------------------------------
        // CreateComponent:
        //----------------------------------------------------------------------------------------
        protected override void ManuallyCreateComponents()
        {
            base.ManuallyCreateComponents();

            // Default for the first range is the current month of the previous year, from 00:00:00
            // on day 1 to 23:59:59 on the last day. DaysInMonth supplies the last day, so February
            // gives 28 or 29 depending on that year.
            DateRange t_FechasMain = new DateRange();
            t_FechasMain.FromDate = new DateTime ((DateTime.Now.Year)-1, DateTime.Now.Month, 1, 0, 0, 0);
            t_FechasMain.ToDate = new DateTime ((DateTime.Now.Year)-1, DateTime.Now.Month, DateTime.DaysInMonth((DateTime.Now.Year)-1, DateTime.Now.Month), 23, 59, 59);
            // Uses ActualView.Id so the defaults are applied to whichever view is being built.
            gsAbstractEditDateRange ew = (gsAbstractEditDateRange)GetDataViewFindById(ActualView.Id).EditorCollectionFindByName("Ed_RangoFechas").ComponentReference;
            ew.FromDate = t_FechasMain.FromDate;
            ew.ToDate = t_FechasMain.ToDate;
            // Only the month page stays enabled, so the user can choose whole months only.
            ew.DateRangeMode = DateRangeModeEnum.Month;
            ew.Page_All_Enabled = false;
            ew.Page_Day_Enabled =  false;
            ew.Page_Period_Enabled = false;
            ew.Page_Year_Enabled = false;
            ew.Page_Month_Enabled = true;

            // Default for the second range is the whole current month, built the same way as the
            // first.
            DateRange t_FechasMain2 = new DateRange();
            t_FechasMain2.FromDate = new DateTime (DateTime.Now.Year, DateTime.Now.Month, 1, 0, 0, 0);
            t_FechasMain2.ToDate = new DateTime (DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month), 23, 59, 59);
            gsAbstractEditDateRange ew2 = (gsAbstractEditDateRange)GetDataViewFindById(ActualView.Id).EditorCollectionFindByName("Ed_RangoFechas2").ComponentReference;
            ew2.FromDate = t_FechasMain2.FromDate;
            ew2.ToDate = t_FechasMain2.ToDate;
            ew2.DateRangeMode = DateRangeModeEnum.Month;
            ew2.Page_All_Enabled = false;
            ew2.Page_Day_Enabled =  false;
            ew2.Page_Period_Enabled = false;
            ew2.Page_Year_Enabled = false;
            ew2.Page_Month_Enabled = true;

            // The chart is created only for the main view; it occupies the same 10,135 / 1000×450
            // area the grid uses in the grid view.
            if (ActualView.Id == "main")
            {
                // CHART 1
                _ContentChart = new pellaVo.WPF.gsEditChart();

                _ContentChart.BeginInit();
                _ContentChart.Top = 135;
                _ContentChart.Left =  10;
                _ContentChart.Width = 1000;
                _ContentChart.Height = 450;
                _ContentChart.Parent = this.Parent;
                _ContentChart.ParentWindow = this.WindowParent;
                _ContentChart.EndInit();

                // CreateComponent runs after EndInit, once position, size and parent are set; the
                // axis captions are assigned after that.
                _ContentChart.CreateComponent();

                _ContentChart.XAXIS_TEXT = gsLanguaje.GetLanguajeString("Días");
                _ContentChart.YAXIS_TEXT = gsLanguaje.GetLanguajeString("Ventas Diarias");
            }
        }

        //----------------------------------------------------------------------------------------
        // ViewInitialized:
        //----------------------------------------------------------------------------------------
        protected override void ViewInitialized()
        {
            base.ViewInitialized();

            // On the first view only, the table schema is built and filled from the default
            // ranges. Later views reuse the existing rows without querying again.
            if (TTable_comp_any == null)
            {
                CreateCustomTable();
                Comp_Any_ToTable();
            }

            // Rebuilds both series from the current editors. Each series title is month name plus
            // year; month 3 of year Y gives "Marzo/Y". Both series use Dia as the category and
            // differ only in the value column.
            if (ActualView.Id=="main")
            {
                gsAbstractEditDateRange FechasMain = (gsAbstractEditDateRange)GetDataViewFindById("main").EditorCollectionFindByName("Ed_RangoFechas").ComponentReference;
                gsAbstractEditDateRange FechasMain2 = (gsAbstractEditDateRange)GetDataViewFindById("main").EditorCollectionFindByName("Ed_RangoFechas2").ComponentReference;
                // Clearing first keeps repeated initialisations from stacking extra series on the
                // chart.
                _ContentChart.ClearSeries();
                _ContentChart.AddSerie(pellaVo.WPF.gsEditChart.SeriesChartKindEnum.BarSeries2D, GetMes(FechasMain.FromDate.Month) + "/" + FechasMain.FromDate.Year.ToString(), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Dia"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Importe"), GetDataSourceFindById("comp_any").DatabaseTable.DataSource, false);
                _ContentChart.AddSerie(pellaVo.WPF.gsEditChart.SeriesChartKindEnum.BarSeries2D, GetMes(FechasMain2.FromDate.Month) + "/" + FechasMain2.FromDate.Year.ToString(), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Dia"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Importe2"), GetDataSourceFindById("comp_any").DatabaseTable.DataSource, false);
            }
        }

        //----------------------------------------------------------------------------------------
        // ManuallyDestroyComponents: Libera memoria de componentes no liberados manualmente para
        //                            evitar error por duplicidad de componentes en siguiente
        //                            CreateComponents. Se llama desde gsData.DestroyComponents.
        //----------------------------------------------------------------------------------------
        protected override void ManuallyDestroyComponents()
        {
            // Removes the chart from the canvas and drops the reference so the next
            // ManuallyCreateComponents can create a fresh one without a duplicate.
            base.ManuallyDestroyComponents();
            ((Canvas)Parent).Children.Remove(_ContentChart);
            _ContentChart = null;
        }

        //----------------------------------------------------------------------------------------
        // CreateDataConnection: 
        //----------------------------------------------------------------------------------------
        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();

            // The comp_any source gets an empty query text; its rows are produced by
            // CreateCustomTable and Comp_Any_ToTable instead.
            QueryAdd("comp_any", "", "internal");
            GetDataSourceFindById("comp_any").ActivateDataConnection(false);
        }

        //----------------------------------------------------------------------------------------
        // CreateActions:
        //----------------------------------------------------------------------------------------
        protected override void CreateActions()
        {
            base.CreateActions();

            // The filter action is registered in both views as a Custom action;
            // gda_OnDataActionExecute handles it by its code.
            ActionAdd("main", 0, "Bt_ButtonTicketsFiltro", "Bt_ButtonTicketsFiltro", ToolBarAction.Custom, "main");
            ActionAdd("grid", 0, "Bt_ButtonTicketsFiltro", "Bt_ButtonTicketsFiltro", ToolBarAction.Custom, "main");
            // ButtonGrid is a ChangeView action that toggles between the views: from main it
            // targets grid, and from grid it targets main.
            ActionAdd("main", 0, "ButtonGrid", "ButtonGrid", ToolBarAction.ChangeView, "grid");
            ActionAdd("grid", 0, "ButtonGrid", "ButtonGrid", ToolBarAction.ChangeView, "main");
        }

        //----------------------------------------------------------------------------------------
        // CreateToolBar:
        //----------------------------------------------------------------------------------------
        protected override void CreateToolBar()
        {
            base.CreateToolBar();
        }

        //----------------------------------------------------------------------------------------
        // gda_OnDataActionExecute: React to Action execute
        //----------------------------------------------------------------------------------------
        public override void gda_OnDataActionExecute(gsAction gsA)
        {
            switch (gsA.Action)
            {
                case ToolBarAction.Custom:
                    switch (gsA.Codigo)
                    {
                        // The ranges read here are used only for the chart titles;
                        // Comp_Any_ToTable reads the same editors again to build the rows.
                        case "Bt_ButtonTicketsFiltro":
                            DateRange TFechasMain = (DateRange)GetDataViewFindById(ActualView.Id).EditorCollectionFindByName("Ed_RangoFechas").GetCurrentValue();
                            DateRange TFechasMain2 = (DateRange)GetDataViewFindById(ActualView.Id).EditorCollectionFindByName("Ed_RangoFechas2").GetCurrentValue();
                            Comp_Any_ToTable();
                            // In the grid view the grid is bound to the table, so refilling the
                            // rows is enough; only the chart needs its series rebuilt.
                            if (ActualView.Id=="main")
                            {
                                _ContentChart.ClearSeries();
                                _ContentChart.AddSerie(pellaVo.WPF.gsEditChart.SeriesChartKindEnum.BarSeries2D, GetMes(TFechasMain.FromDate.Month) + "/" + TFechasMain.FromDate.Year.ToString(), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Dia"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Importe"), GetDataSourceFindById("comp_any").DatabaseTable.DataSource, false);
                                _ContentChart.AddSerie(pellaVo.WPF.gsEditChart.SeriesChartKindEnum.BarSeries2D, GetMes(TFechasMain2.FromDate.Month) + "/" + TFechasMain2.FromDate.Year.ToString(), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Dia"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Importe2"), GetDataSourceFindById("comp_any").DatabaseTable.DataSource, false);
                            }

                            break;
                    }
                    break;
                case ToolBarAction.ChangeView:
                    // Both ranges are captured before base switches views, because the new view's
                    // editors start with the defaults set in ManuallyCreateComponents. They are
                    // written back afterwards so the user's choice survives the switch.
                    DateRange TFechasMain1 = (DateRange)GetDataViewFindById(ActualView.Id).EditorCollectionFindByName("Ed_RangoFechas").GetCurrentValue();
                    DateRange TFechasMain21 = (DateRange)GetDataViewFindById(ActualView.Id).EditorCollectionFindByName("Ed_RangoFechas2").GetCurrentValue();
                    // The table is not refilled on a view change; the new view shows the rows from
                    // the last fill, which match the restored ranges.
                    base.gda_OnDataActionExecute(gsA);
                    GetDataViewFindById(ActualView.Id).EditorCollectionFindByName("Ed_RangoFechas").SetCurrentValue(TFechasMain1);
                    GetDataViewFindById(ActualView.Id).EditorCollectionFindByName("Ed_RangoFechas2").SetCurrentValue(TFechasMain21);
                    // In the main view the chart is recreated empty, so its series are added
                    // again, titled from the captured ranges.
                    if (ActualView.Id=="main")
                    {
                        _ContentChart.ClearSeries();
                        _ContentChart.AddSerie(pellaVo.WPF.gsEditChart.SeriesChartKindEnum.BarSeries2D, GetMes(TFechasMain1.FromDate.Month) + "/" + TFechasMain1.FromDate.Year.ToString(), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Dia"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Importe"), GetDataSourceFindById("comp_any").DatabaseTable.DataSource, false);
                        _ContentChart.AddSerie(pellaVo.WPF.gsEditChart.SeriesChartKindEnum.BarSeries2D, GetMes(TFechasMain21.FromDate.Month) + "/" + TFechasMain21.FromDate.Year.ToString(), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Dia"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Importe2"), GetDataSourceFindById("comp_any").DatabaseTable.DataSource, false);
                    }
                    break;
                default:
                    // Every other action kind keeps the base behaviour.
                    base.gda_OnDataActionExecute(gsA);
                    break;
            }
        }

        //----------------------------------------------------------------------------------------
        // Métodos Generales
        //----------------------------------------------------------------------------------------
        public void Command_Generic(string command)
        {
            // The print and export commands act on the grid editor, so outside the grid view an
            // information message is shown and nothing runs.
            if (ActualView.Id != "grid")
            {
                gsAbstractMessage t_Message = new gsAbstractMessage(WindowParent);
                t_Message.Kind = gsMessage.MensajeKind.Information;
                t_Message.Message = gsLanguaje.GetLanguajeString("Para poder imprimir, seleccione primero el modo rejilla.");
                t_Message.StackTrace = "";
                t_Message.Run(WindowParent);
                return;
            }

            // "1" prints, "2" exports to Excel and "3" exports to PDF; any other code does
            // nothing.
            switch (command)
            {
                case "1":
                    Command_Print();
                    break;
                case "2":
                    Command_ExportExcel();
                    break;
                case "3":
                    Command_ExportPDF();
                    break;
            }
        }

        public void Command_Print()
        {
            // Looks up the grid in the "grid" view by name rather than through ActualView, since
            // only that view contains Gr_Ventas.
            gsAbstractEditGrid gre = (gsAbstractEditGrid)GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Ventas").ComponentReference;
            gre.Command_Print();
        }
        public void Command_ExportExcel()
        {
            gsAbstractEditGrid gre = (gsAbstractEditGrid)GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Ventas").ComponentReference;
            gre.Command_Excel();
        }
        public void Command_ExportPDF()
        {
            gsAbstractEditGrid gre = (gsAbstractEditGrid)GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Ventas").ComponentReference;
            gre.Command_PDF();
        }

        protected void CreateCustomTable()
        {
            try
            {
                // Rebuilds the schema on the data source's own table: existing rows and columns
                // are cleared, and then the five columns are added in the same order as the
                // fields.
                TTable_comp_any = GetDataSourceFindById("comp_any").DatabaseTable.BindingSource.TheDataTable;
                TTable_comp_any.Rows.Clear();
                TTable_comp_any.Columns.Clear();

                DataColumn TColumn;

                // Dia has no DataType set, so it uses DataColumn's default string type;
                // Comp_Any_ToTable stores the day number as text.
                TColumn = new DataColumn();
                TColumn.Caption = gsLanguaje.GetLanguajeString("Dia");
                TColumn.ColumnName = "Dia";
                TColumn.AllowDBNull = true;
                TColumn.ColumnMapping = MappingType.Hidden;
                TTable_comp_any.Columns.Add(TColumn);
            
                TColumn = new DataColumn();
                TColumn.Caption = gsLanguaje.GetLanguajeString("Importe");
                TColumn.ColumnName = "Importe";
                TColumn.AllowDBNull = true;
                TColumn.ColumnMapping = MappingType.Hidden;
                // Decimal type is required because Comp_Any_ToTable reads and writes this column
                // with Field<decimal> and SetField<decimal>.
                TColumn.DataType = Type.GetType("System.Decimal");
                TTable_comp_any.Columns.Add(TColumn);

                TColumn = new DataColumn();
                TColumn.Caption = gsLanguaje.GetLanguajeString("Importe2");
                TColumn.ColumnName = "Importe2";
                TColumn.AllowDBNull = true;
                TColumn.ColumnMapping = MappingType.Hidden;
                TColumn.DataType = Type.GetType("System.Decimal");
                TTable_comp_any.Columns.Add(TColumn);

                TColumn = new DataColumn();
                TColumn.Caption = gsLanguaje.GetLanguajeString("Diferencia");
                TColumn.ColumnName = "Diferencia";
                TColumn.AllowDBNull = true;
                TColumn.ColumnMapping = MappingType.Hidden;
                TColumn.DataType = Type.GetType("System.Decimal");
                TTable_comp_any.Columns.Add(TColumn);

                TColumn = new DataColumn();
                TColumn.Caption = gsLanguaje.GetLanguajeString("Porcentaje");
                TColumn.ColumnName = "Porcentaje";
                TColumn.AllowDBNull = true;
                TColumn.ColumnMapping = MappingType.Hidden;
                TColumn.DataType = Type.GetType("System.Decimal");
                TTable_comp_any.Columns.Add(TColumn);
             }
             catch (Exception ex)
             {
                // Any failure is reported in a message box; columns added before the error remain
                // in the table.
                gsAbstractMessage t_Message = new gsAbstractMessage(WindowParent);
                t_Message.Kind = gsMessage.MensajeKind.Error;
                t_Message.Message = ex.Message;
                t_Message.StackTrace = ex.StackTrace;
                t_Message.Run(WindowParent);                
            }
        }

        protected void Comp_Any_ToTable()
        {
            try
            {
                // Clearing first means each fill replaces the previous 31 rows instead of
                // appending to them.
                TTable_comp_any.Rows.Clear();

                int IAnoMain, IAnoMain2, IMesMain, IMesMain2;
                string sTraining;
                // The training flag chooses the connection, so training users sum tickets from the
                // "training" connection and others from "main".
                if (!cCore._TrainingUsuario) sTraining = "main"; else sTraining = "training";

                gsGenericDataSource DsQuery;

                // Only FromDate's year and month are used from each range; ToDate is ignored, so
                // the comparison always covers the whole month in which the range starts.
                DateRange TFechasMain = (DateRange)GetDataViewFindById(ActualView.Id).EditorCollectionFindByName("Ed_RangoFechas").GetCurrentValue();
                DateRange TFechasMain2 = (DateRange)GetDataViewFindById(ActualView.Id).EditorCollectionFindByName("Ed_RangoFechas2").GetCurrentValue();

                IAnoMain = TFechasMain.FromDate.Year;
                IMesMain = TFechasMain.FromDate.Month;

                IAnoMain2 = TFechasMain2.FromDate.Year;
                IMesMain2 = TFechasMain2.FromDate.Month;

                // Always 31 rows, so both months line up by day number. Days beyond a month's
                // length get 0; comparing February with March, for example, rows 29 to 31 (or 30
                // to 31 in a leap year) have Importe 0.
                for (int i=1;i<=31;i++)
                {
                    DateRange DRangoAux;

                    DataRow TRow = TTable_comp_any.NewRow();

                    TRow.SetField("Dia", i.ToString());

                    if (i <= DateTime.DaysInMonth(IAnoMain, IMesMain))
                    {
                        DRangoAux = new DateRange();
                        // The day spans 00:00:00 to 23:59:59 and both bounds are inclusive in the
                        // query below.
                        DRangoAux.FromDate = new DateTime(IAnoMain, IMesMain, i, 0, 0, 0);
                        DRangoAux.ToDate = new DateTime(IAnoMain, IMesMain, i, 23, 59, 59);

                        DsQuery = new gsGenericDataSource(WindowParent);
                        DsQuery.ConnectionId = sTraining;
                        // Sums Importe over tickets with Estado 'A' whose FechaCobro falls within
                        // the day. The dates are formatted as yyyy-MM-dd HH:mm:ss text inside the
                        // SQL.
                        DsQuery.Query = "SELECT sum (Importe) \"IMPORTE\" FROM td_CabecerasTicket where Estado = 'A' and" +
                            " " + "FechaCobro >= '" + DRangoAux.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro" +
                            " <= '" + DRangoAux.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                        DsQuery.ActivateDataConnection(false);
                        // An empty result, or a NULL sum (SQL SUM over no matching rows returns
                        // NULL), both store 0, so Importe is never null when the difference is
                        // computed.
                        if (DsQuery.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
                        {
                            decimal? totalVentasMes = DsQuery.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<decimal?>("IMPORTE");
                            if (totalVentasMes.HasValue)
                            {
                                TRow.SetField<decimal>("Importe", (decimal)totalVentasMes);
                            }
                            else
                            {
                                TRow.SetField<decimal>("Importe", 0);
                            }
                        }
                        else
                        {
                            TRow.SetField<decimal>("Importe", 0);
                        }
                        // Each per-day data source is closed and destroyed right after it is read,
                        // so one fill opens up to 62 short-lived queries, one after another.
                        DsQuery.CloseDataConnection();
                        DsQuery.Destroy();
                        DsQuery = null;
                    }
                    else
                    {
                        TRow.SetField<decimal>("Importe", 0);
                    }

                    // Same per-day query as above, run against the second month, filling Importe2.
                    if (i <= DateTime.DaysInMonth(IAnoMain2, IMesMain2))
                    {
                        DRangoAux = new DateRange();
                        DRangoAux.FromDate = new DateTime(IAnoMain2, IMesMain2, i, 0, 0, 0);
                        DRangoAux.ToDate = new DateTime(IAnoMain2, IMesMain2, i, 23, 59, 59);

                        DsQuery = new gsGenericDataSource(WindowParent);
                        DsQuery.ConnectionId = sTraining;
                        DsQuery.Query = "SELECT sum (Importe) \"IMPORTE\" FROM td_CabecerasTicket where Estado = 'A' and" +
                            " " + "FechaCobro >= '" + DRangoAux.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro" +
                            " <= '" + DRangoAux.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                        DsQuery.ActivateDataConnection(false);
                        if (DsQuery.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
                        {
                            decimal? totalVentasMes = DsQuery.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<decimal?>("IMPORTE");
                            if (totalVentasMes.HasValue)
                            {
                                TRow.SetField<decimal>("Importe2", (decimal)totalVentasMes);
                            }
                            else
                            {
                                TRow.SetField<decimal>("Importe2", 0);
                            }
                        }
                        else
                        {
                            TRow.SetField<decimal>("Importe2", 0);
                        }
                        DsQuery.CloseDataConnection();
                        DsQuery.Destroy();
                        DsQuery = null;
                    }
                    else
                    {
                        TRow.SetField<decimal>("Importe2", 0);
                    }

                    // Diferencia is Importe2 minus Importe, and Porcentaje is Diferencia divided
                    // by Importe. For example, Importe 200 and Importe2 250 give Diferencia 50 and
                    // Porcentaje 0.25.
                    TRow.SetField<decimal>("Diferencia", TRow.Field<decimal>("Importe2") - TRow.Field<decimal>("Importe"));
                    // A zero difference gives 0, which also covers days where both amounts are 0.
                    if (TRow.Field<decimal>("Diferencia") == 0)
                    {
                        TRow.SetField<decimal>("Porcentaje", 0);
                    }
                    else if (TRow.Field<decimal>("Importe")!=0)
                    {
                        decimal nValue = (decimal)TRow.Field<decimal>("Diferencia") / TRow.Field<decimal>("Importe");
                        // Rounded to two decimals with banker's rounding, so 0.125 becomes 0.12
                        // and 0.135 becomes 0.14.
                        nValue = Math.Round(nValue, 2, MidpointRounding.ToEven);
                        TRow.SetField("Porcentaje", nValue);
                    }
                    else
                    {
                        // When Importe is 0 but the difference is not, the division is skipped and
                        // a fixed 1000.00 is stored, whatever Importe2 is.
                        TRow.SetField<decimal>("Porcentaje", 1000.00m);
                    }
                    // The row is added only after all five fields are set; an exception on any day
                    // leaves the rows of earlier days in the table.
                    TTable_comp_any.Rows.Add(TRow);
                }
             }
            catch (Exception ex)
            {
                // Errors are shown to the user rather than rethrown, so the caller continues with
                // a partly filled table.
                gsAbstractMessage t_Message = new gsAbstractMessage(WindowParent);
                t_Message.Kind = gsMessage.MensajeKind.Error;
                t_Message.Message = ex.Message;
                t_Message.StackTrace = ex.StackTrace;
                t_Message.Run(WindowParent);                
            }
        }

        /// <summary>
        /// Returns the Spanish month name used in the chart series titles; any value outside 1..12
        /// returns "Mes incorrecto". Unlike the other captions, the names are not passed through
        /// gsLanguaje.
        /// </summary>
        protected string GetMes(int mes)
        {
            switch (mes)
            {
                case (1):
                    return ("Enero");
                case (2):
                    return ("Febrero");
                case (3):
                    return ("Marzo");
                case (4):
                    return ("Abril");
                case (5):
                    return ("Mayo");
                case (6):
                    return ("Junio");
                case (7):
                    return ("Julio");
                case (8):
                    return ("Agosto");
                case (9):
                    return ("Septiembre");
                case (10):
                    return ("Octubre");
                case (11):
                    return ("Noviembre");
                case (12):
                    return ("Diciembre");
            }
            return ("Mes incorrecto");
        }
    }
}
