/*
 * Builds a screen that compares monthly paid ticket totals for two chosen years, shown either as a
 * two-line chart (view "main") or as a printable, exportable grid (view "grid"). The framework
 * base class calls the overridden Create* methods to declare fields, editors, actions and the
 * "comp_any" data source, and calls ViewInitialized each time a view is shown. The rows are not
 * loaded by the declared query: CreateCustomTable rebuilds the data source's own DataTable once,
 * and Comp_Any_ToTable refills it with twelve rows by running one SUM query per month and year.
 * The chart and the grid both bind to that same table, so refilling it and re-adding the chart
 * series is all a filter or a view change needs. The date ranges live in separate editors per view
 * and are copied across whenever the view changes.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Data.SqlClient;
using pellaVo;
using static pellaVo.gsEnum;
using pellaVo.Data;
using pellaVo.Persistence;
using pellaVo.WPF;

namespace EVTEREL
{
    public class cListados_EvolucionAnual : pellaVo.Data.gsGenericData
    {
        /// <summary>
        /// Page that hosts this screen; its content canvas becomes this object's Parent, where
        /// editors and the chart are placed.
        /// </summary>
        protected pListadosPage pAP;
        /// <summary>
        /// Chart drawn on the "main" view only; it is created in ManuallyCreateComponents and
        /// removed in ManuallyDestroyComponents, and it is used only while ActualView is "main".
        /// </summary>
        private gsEditChart _ContentChart;

        /// <summary>
        /// The "comp_any" source's DataTable once CreateCustomTable has rebuilt its columns; while
        /// it is null, ViewInitialized knows that the columns and the first load have not yet been
        /// done.
        /// </summary>
        private DataTable TTable_comp_any = null; 

        /// <summary>
        /// Builds the hosting page inside the given canvas, which must be a Canvas or the casts
        /// throw; any content already in that canvas is cleared first, so each call replaces what
        /// was on screen.
        /// </summary>
        public cListados_EvolucionAnual(object theParent)
            : base(null)
        {
            pAP = new pListadosPage();

            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Comparativa Anual Ventas");
            pAP.FrameOwner = (Canvas)theParent;
            pAP.EndInit();

            // Editors and the chart are added to the page's content canvas, not to theParent
            // itself.
            Parent = pAP._ContentCanvas;

            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(pAP);

            this.gsGenericDataKind = gsGenericDataKindEnum.Grid;

            this.HelpCaption = "Ayuda - Comparativa Anual Ventas";
            this.HelpMessage = "HELPCOMPATATIVAANUALVENTAS";
        }

        /// <summary>
        /// Declares the five columns of "comp_any" and the editors of both views; each view has its
        /// own date range editors and buttons with the same names, which is why values must be
        /// copied when the view changes.
        /// </summary>
        protected override void CreateFields()
        {
            base.CreateFields();

            // Mes holds a translated month name; the two amounts, their difference and the ratio
            // are filled by Comp_Any_ToTable, not by a query.
            FieldAdd("comp_any", "Mes", "DM_NOMBRE_60", false, false);
            FieldAdd("comp_any", "Importe", "DM_MONEY", false, false);
            FieldAdd("comp_any", "Importe2", "DM_MONEY", false, false);
            FieldAdd("comp_any", "Diferencia", "DM_MONEY", false, false);
            FieldAdd("comp_any", "Porcentaje", "DM_PERCENT_2DEC", false, false);


            EditorAdd("main", EditorKindEnum.DateRange, "Ed_RangoFechas", null, 20, 71, 300,"", null,"DM_NOMBRE_20");
            EditorAdd("main", EditorKindEnum.DateRange, "Ed_RangoFechas2", null,330, 71, 300, "", null, "DM_NOMBRE_20");
            // The editor and the action share the name "Bt_ButtonTicketsFiltro";
            // gda_OnDataActionExecute matches this name in its Custom case.
            EditorAdd("main", EditorKindEnum.Button, "Bt_ButtonTicketsFiltro", null, 640, 92, 70, 30, gsLanguaje.GetLanguajeString("Filtrar"), null, true, "");
            GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonTicketsFiltro").ActionOnClick =
                GetDataActionFindById("main").ActionCollectionFindByName("Bt_ButtonTicketsFiltro");

            // The view-toggle editor is named "Bt_ButtonGrid" but is linked to the action named
            // "ButtonGrid", the name declared in CreateActions.
            EditorAdd("main", EditorKindEnum.Button, "Bt_ButtonGrid", null, 900, 92, 100, 30, gsLanguaje.GetLanguajeString("Vista Rejilla"), GetDataSourceFindById("comp_any"), true, "");
            GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonGrid").ActionOnClick =
                GetDataActionFindById("main").ActionCollectionFindByName("ButtonGrid");

            EditorAdd("grid", EditorKindEnum.DateRange, "Ed_RangoFechas", null, 20, 71, 300, "", null, "DM_NOMBRE_20");
            EditorAdd("grid", EditorKindEnum.DateRange, "Ed_RangoFechas2", null, 330, 71, 300, "", null, "DM_NOMBRE_20");
            EditorAdd("grid", EditorKindEnum.Button, "Bt_ButtonTicketsFiltro", null, 640, 92, 70, 30, gsLanguaje.GetLanguajeString("Filtrar"), null, true, "");
            GetDataViewFindById("grid").EditorCollectionFindByName("Bt_ButtonTicketsFiltro").ActionOnClick =
                GetDataActionFindById("grid").ActionCollectionFindByName("Bt_ButtonTicketsFiltro");


            // Grid bound to "comp_any"; the text editors below become its columns, one per field,
            // in this order.
            EditorAdd("grid", EditorKindEnum.Grid, "Gr_Ventas", null, 10, 135,1000,450, gsLanguaje.GetLanguajeString("Comparativa Anual"), GetDataSourceFindById("comp_any"), true, "");
            EditorAdd("grid", EditorKindEnum.Text, "Ed_Codigo", GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Ventas"),
                50, 170, 70, 0, gsLanguaje.GetLanguajeString("Mes"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Mes"),"DM_CODIGO_20",true);
            EditorAdd("grid", EditorKindEnum.Text, "Ed_Importe", GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Ventas"),
                50, 210, 225, 0, gsLanguaje.GetLanguajeString("Importe 1"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Importe"), "DM_MONEY", true);
            EditorAdd("grid", EditorKindEnum.Text, "Ed_Importe2", GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Ventas"),
                50, 210, 225, 0, gsLanguaje.GetLanguajeString("Importe 2"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Importe2"), "DM_MONEY", true);
            EditorAdd("grid", EditorKindEnum.Text, "Ed_Diferencia", GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Ventas"),
                50, 210, 225, 0, gsLanguaje.GetLanguajeString("Diferencia"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Diferencia"), "DM_MONEY", true);

            EditorAdd("grid", EditorKindEnum.Text, "Ed_Porcentaje", GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Ventas"),
                50, 210, 100, 0, gsLanguaje.GetLanguajeString("Porcentaje"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Porcentaje"), "DM_PERCENT_2DEC", true);


            // Same editor name as on the main view, but here its caption leads back to the chart
            // view, matching the "grid" to "main" action.
            EditorAdd("grid", EditorKindEnum.Button, "Bt_ButtonGrid", null, 900, 92, 100, 30, gsLanguaje.GetLanguajeString("Vista Gráfica"), GetDataSourceFindById("comp_any"), true, "");
            GetDataViewFindById("grid").EditorCollectionFindByName("Bt_ButtonGrid").ActionOnClick =
                GetDataActionFindById("grid").ActionCollectionFindByName("ButtonGrid");

        }

        /// <summary>
        /// Sets default ranges on whichever view is being built: the first range covers last year
        /// and the second covers the current year, e.g. with today in 2024 they become 2023-01-01
        /// 00:00:00 to 2023-12-31 23:59:59 and 2024-01-01 to 2024-12-31 23:59:59.
        /// </summary>
        protected override void ManuallyCreateComponents()
        {
            base.ManuallyCreateComponents();

            DateRange DRA = new DateRange();
            DRA.FromDate = new DateTime(DateTime.Now.Year - 1, 1, 1, 0, 0, 0);
            DRA.ToDate = new DateTime(DateTime.Now.Year - 1, 12, 31, 23, 59, 59);
            pellaVo.Abstract.gsAbstractEditDateRange ED1 = (pellaVo.Abstract.gsAbstractEditDateRange)
                GetDataViewFindById(ActualView.Id).EditorCollectionFindByName("Ed_RangoFechas").ComponentReference;
            ED1.FromDate = DRA.FromDate;
            ED1.ToDate = DRA.ToDate;
            // Only the year page is left enabled, so the user can pick whole years only;
            // Comp_Any_ToTable reads just FromDate.Year anyway.
            ED1.DateRangeMode = DateRangeModeEnum.Year;
            ED1.Page_All_Enabled = false;
            ED1.Page_Day_Enabled = false;
            ED1.Page_Period_Enabled = false;
            ED1.Page_Year_Enabled = true;
            ED1.Page_Month_Enabled = false;


            DateRange DRA2 = new DateRange();
            DRA2.FromDate = new DateTime(DateTime.Now.Year, 1, 1, 0, 0, 0);
            DRA2.ToDate = new DateTime(DateTime.Now.Year, 12, 31, 23, 59, 59);
            pellaVo.Abstract.gsAbstractEditDateRange ED2 = (pellaVo.Abstract.gsAbstractEditDateRange)
                GetDataViewFindById(ActualView.Id).EditorCollectionFindByName("Ed_RangoFechas2").ComponentReference;
            ED2.FromDate = DRA2.FromDate;
            ED2.ToDate = DRA2.ToDate;
            ED2.DateRangeMode = DateRangeModeEnum.Year;
            ED2.Page_All_Enabled = false;
            ED2.Page_Day_Enabled = false;
            ED2.Page_Period_Enabled = false;
            ED2.Page_Year_Enabled = true;
            ED2.Page_Month_Enabled = false;

            // The chart exists only on the chart view; on the grid view _ContentChart is not
            // created here.
            if (ActualView.Id == "main")
            {
                _ContentChart = new gsEditChart();
                _ContentChart.BeginInit();
                _ContentChart.Top = 135;
                _ContentChart.Left = 10;
                _ContentChart.Width = 1000;
                _ContentChart.Height = 450;

                // The chart goes onto the same canvas as the editors, at the position and size the
                // grid takes on the other view.
                _ContentChart.Parent = this.Parent;
                _ContentChart.ParentWindow = this.WindowParent;

                _ContentChart.EndInit();
                _ContentChart.CreateComponent();

                _ContentChart.XAXIS_TEXT = gsLanguaje.GetLanguajeString("Meses");
                _ContentChart.YAXIS_TEXT = gsLanguaje.GetLanguajeString("Ventas Mensuales");
            }

        }

        /// <summary>
        /// Runs after a view is shown; the first time, it builds the table columns and loads data
        /// with the ranges now in the editors, and later calls skip this because TTable_comp_any is
        /// set.
        /// </summary>
        protected override void ViewInitialized()
        {
            base.ViewInitialized();
            if (TTable_comp_any == null)
            {
                CreateCustomTable();
                Comp_Any_ToTable();
            }

            // On the chart view the series are rebuilt from the current editors, each labelled
            // with the word for year plus the range's year, e.g. the word for year followed by
            // 2023 for Importe and by 2024 for Importe2.
            if (ActualView.Id == "main")
            {
                pellaVo.Abstract.gsAbstractEditDateRange ED1 = (pellaVo.Abstract.gsAbstractEditDateRange)
                   GetDataViewFindById(ActualView.Id).EditorCollectionFindByName("Ed_RangoFechas").ComponentReference;
                pellaVo.Abstract.gsAbstractEditDateRange ED2 = (pellaVo.Abstract.gsAbstractEditDateRange)
                    GetDataViewFindById(ActualView.Id).EditorCollectionFindByName("Ed_RangoFechas2").ComponentReference;
                // Clearing first stops series from piling up each time the view is initialised.
                _ContentChart.ClearSeries();
                _ContentChart.AddSerie(gsEditChart.SeriesChartKindEnum.LineSeries2D, gsLanguaje.GetLanguajeString("Año") + " " + ED1.FromDate.Year.ToString(),
                    GetDataSourceFindById("comp_any").FieldCollectionFindByName("Mes"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Importe"),
                    GetDataSourceFindById("comp_any").DatabaseTable.DataSource, false);
                _ContentChart.AddSerie(gsEditChart.SeriesChartKindEnum.LineSeries2D, gsLanguaje.GetLanguajeString("Año") + " " + ED2.FromDate.Year.ToString(),
                    GetDataSourceFindById("comp_any").FieldCollectionFindByName("Mes"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Importe2"),
                    GetDataSourceFindById("comp_any").DatabaseTable.DataSource, false);
            }
        }

        /// <summary>
        /// Takes the chart off the canvas and drops the reference, so a later "main" view must
        /// create a new chart in ManuallyCreateComponents.
        /// </summary>
        protected override void ManuallyDestroyComponents()
        {
            base.ManuallyDestroyComponents();
            ((Canvas)this.Parent).Children.Remove(_ContentChart);
            _ContentChart = null;
        }

        /// <summary>
        /// Registers "comp_any" with an empty query on the "internal" connection; its rows come
        /// from Comp_Any_ToTable, which writes straight into this source's DataTable.
        /// </summary>
        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();

            QueryAdd("comp_any", "", "internal");

            GetDataSourceFindById("comp_any").ActivateDataConnection(false);
        }

        /// <summary>
        /// Both views get the filter as a Custom action; the toggle is a ChangeView action whose
        /// last argument is the target view, so "main" goes to "grid" and "grid" goes to "main".
        /// </summary>
        protected override void CreateActions()
        {
            base.CreateActions();

            ActionAdd("main", 0, "Bt_ButtonTicketsFiltro", "Bt_ButtonTicketsFiltro", ToolBarAction.Custom, "main");

            ActionAdd("grid", 0, "Bt_ButtonTicketsFiltro", "Bt_ButtonTicketsFiltro", ToolBarAction.Custom, "main");

            ActionAdd("main", 0, "ButtonGrid", "ButtonGrid", ToolBarAction.ChangeView, "grid");

            ActionAdd("grid", 0, "ButtonGrid", "ButtonGrid", ToolBarAction.ChangeView, "main");

        }

        protected override void CreateToolBar()
        {
            base.CreateToolBar();
        }

        /// <summary>
        /// Handles the filter and the view switch here; any other action kind goes to the base
        /// class.
        /// </summary>
        public override void gda_OnDataActionExecute(gsAction gsA)
        {
            // dra and dra2 hold the ranges for filtering, dra3 and dra4 hold them across a view
            // switch.
            DateRange dra, dra2,dra3,dra4;
            switch (gsA.Action)
            {
                case ToolBarAction.Custom:
                    switch (gsA.Codigo)
                    {
                        case "Bt_ButtonTicketsFiltro":
                            // The ranges are read only to label the chart series; Comp_Any_ToTable
                            // reads the same editors again for the queries.
                            dra = (DateRange)this.GetDataViewFindById(ActualView.Id).EditorCollectionFindByName("Ed_RangoFechas").GetCurrentValue();
                            dra2 = (DateRange)this.GetDataViewFindById(ActualView.Id).EditorCollectionFindByName("Ed_RangoFechas2").GetCurrentValue();
                            // Refills the shared table in place, so the grid, if shown, updates
                            // through its binding with no other step.
                            Comp_Any_ToTable();
                            if (ActualView.Id == "main")
                            {
                                _ContentChart.ClearSeries();
                                _ContentChart.AddSerie(gsEditChart.SeriesChartKindEnum.LineSeries2D, gsLanguaje.GetLanguajeString("Año") + " " + dra.FromDate.Year.ToString(),
                                    GetDataSourceFindById("comp_any").FieldCollectionFindByName("Mes"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Importe"),
                                    GetDataSourceFindById("comp_any").DatabaseTable.DataSource, false);
                                _ContentChart.AddSerie(gsEditChart.SeriesChartKindEnum.LineSeries2D, gsLanguaje.GetLanguajeString("Año") + " " + dra2.FromDate.Year.ToString(),
                                    GetDataSourceFindById("comp_any").FieldCollectionFindByName("Mes"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Importe2"),
                                    GetDataSourceFindById("comp_any").DatabaseTable.DataSource, false);
                            }
                          
                            break;
                    }
                    break;
                case ToolBarAction.ChangeView:
                    // The ranges must be read before the base call, because once the view has
                    // changed ActualView points at the other view's editors.
                    dra3 = (DateRange)this.GetDataViewFindById(ActualView.Id).EditorCollectionFindByName("Ed_RangoFechas").GetCurrentValue();
                    dra4 = (DateRange)this.GetDataViewFindById(ActualView.Id).EditorCollectionFindByName("Ed_RangoFechas2").GetCurrentValue();
                    // Switches ActualView to the target view; after this call the lookups below
                    // find the new view's editors.
                    base.gda_OnDataActionExecute(gsA);
                    // Copies the ranges chosen on the old view into the new view's editors, which
                    // otherwise would not show them; the table is not reloaded, so it still holds
                    // the amounts for these years.
                    this.GetDataViewFindById(ActualView.Id).EditorCollectionFindByName("Ed_RangoFechas").SetCurrentValue(dra3);
                    this.GetDataViewFindById(ActualView.Id).EditorCollectionFindByName("Ed_RangoFechas2").SetCurrentValue(dra4);
                    // ActualView is now the new view, so this runs when switching into the chart
                    // view and rebuilds its series with the carried-over years.
                    if (ActualView.Id == "main")
                    {
                        _ContentChart.ClearSeries();
                        _ContentChart.AddSerie(gsEditChart.SeriesChartKindEnum.LineSeries2D, gsLanguaje.GetLanguajeString("Año") + " " + dra3.FromDate.Year.ToString(),
                            GetDataSourceFindById("comp_any").FieldCollectionFindByName("Mes"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Importe"),
                            GetDataSourceFindById("comp_any").DatabaseTable.DataSource, false);
                        _ContentChart.AddSerie(gsEditChart.SeriesChartKindEnum.LineSeries2D, gsLanguaje.GetLanguajeString("Año") + " " + dra4.FromDate.Year.ToString(),
                            GetDataSourceFindById("comp_any").FieldCollectionFindByName("Mes"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Importe2"),
                            GetDataSourceFindById("comp_any").DatabaseTable.DataSource, false);
                    }
                    break;
                default:
                    base.gda_OnDataActionExecute(gsA);
                    break;
            }
        }

        /// <summary>
        /// Entry point for print and export commands by code; they work only on the grid view,
        /// since they act on the grid editor, so on the chart view an information message asks the
        /// user to switch first and nothing else happens.
        /// </summary>
        public void Command_Generic(string command)
        {
            if (ActualView.Id != "grid")
            {
                new pellaVo.Abstract.gsAbstractMessage(this.WindowParent)
                {
                    Kind = pellaVo.gsMessage.MensajeKind.Information,
                    Message = gsLanguaje.GetLanguajeString("Para poder imprimir, seleccione primero el modo rejilla."),
                    StackTrace = ""
                }.Run(this.WindowParent);
                return;
            }
            switch (command)
            {
                // Code "0" leaves without doing anything; unknown codes do the same.
                case "0": //Preview
                    break;
                case "1": //Print
                    Command_Print();
                    break;
                case "2": //Excel
                    Command_ExportExcel();
                    break;
                case "3": //PDF
                    Command_ExportPDF();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Prints through the grid editor of the "grid" view; the cast assumes that editor's
        /// component is a gsAbstractEditGrid.
        /// </summary>
        public void Command_Print()
        {
            ((pellaVo.Abstract.gsAbstractEditGrid)this.GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Ventas").ComponentReference).Command_Print();
        }

        /// <summary>
        /// Exports the grid's contents to Excel through the same grid component.
        /// </summary>
        public void Command_ExportExcel()
        {
            ((pellaVo.Abstract.gsAbstractEditGrid)this.GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Ventas").ComponentReference).Command_Excel();
        }

        /// <summary>
        /// Exports the grid's contents to PDF through the same grid component.
        /// </summary>
        public void Command_ExportPDF()
        {
            ((pellaVo.Abstract.gsAbstractEditGrid)this.GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Ventas").ComponentReference).Command_PDF();
        }

        /// <summary>
        /// Takes the DataTable behind "comp_any" and replaces its schema with the five columns the
        /// grid and chart bind to; any error is shown in a message box and TTable_comp_any may then
        /// hold a partly built table.
        /// </summary>
        protected void CreateCustomTable()
        {
            DataColumn TColumn;
            try
            {
                TTable_comp_any = GetDataSourceFindById("comp_any").DatabaseTable.BindingSource.TheDataTable; 
                // Rows are cleared before columns because the table is rebuilt from an empty
                // state.
                TTable_comp_any.Rows.Clear();
                TTable_comp_any.Columns.Clear();

                TColumn = new DataColumn();
                // No DataType is set for Mes, so DataColumn keeps its default type of string,
                // matching the SetField<string> call in Comp_Any_ToTable.
                TColumn.Caption = gsLanguaje.GetLanguajeString("Mes");
                TColumn.ColumnName = "Mes";
                TColumn.AllowDBNull = true;
                // Hidden mapping only affects how the column is written to XML; the column is
                // still a normal column for binding.
                TColumn.ColumnMapping = MappingType.Hidden;
                TTable_comp_any.Columns.Add(TColumn);

                TColumn = new DataColumn();
                TColumn.Caption = gsLanguaje.GetLanguajeString("Importe");
                TColumn.ColumnName = "Importe";
                TColumn.AllowDBNull = true;
                TColumn.ColumnMapping = MappingType.Hidden;
                // Amounts use System.Decimal so Comp_Any_ToTable can read them back with
                // Field<decimal>.
                TColumn.DataType = System.Type.GetType("System.Decimal");
                TTable_comp_any.Columns.Add(TColumn);

                TColumn = new DataColumn();
                TColumn.Caption = gsLanguaje.GetLanguajeString("Importe2");
                TColumn.ColumnName = "Importe2";
                TColumn.AllowDBNull = true;
                TColumn.ColumnMapping = MappingType.Hidden;
                TColumn.DataType = System.Type.GetType("System.Decimal");
                TTable_comp_any.Columns.Add(TColumn);

                TColumn = new DataColumn();
                TColumn.Caption = gsLanguaje.GetLanguajeString("Diferencia");
                TColumn.ColumnName = "Diferencia";
                TColumn.AllowDBNull = true;
                TColumn.ColumnMapping = MappingType.Hidden;
                TColumn.DataType = System.Type.GetType("System.Decimal");
                TTable_comp_any.Columns.Add(TColumn);

                TColumn = new DataColumn();
                TColumn.Caption = gsLanguaje.GetLanguajeString("Porcentaje");
                TColumn.ColumnName = "Porcentaje";
                TColumn.AllowDBNull = true;
                TColumn.ColumnMapping = MappingType.Hidden;
                TColumn.DataType = System.Type.GetType("System.Decimal");
                TTable_comp_any.Columns.Add(TColumn);
            }
            catch (Exception Ex)
            {
                new pellaVo.Abstract.gsAbstractMessage(this.WindowParent)
                {
                    Kind = pellaVo.gsMessage.MensajeKind.Error,
                    Message = Ex.Message,
                    StackTrace = Ex.StackTrace
                }.Run(this.WindowParent);
            }
        }

        /// <summary>
        /// Fills twelve rows, one per month, from the two ranges in the current view's editors; for
        /// each month it runs two separate SUM queries, so one call runs 24 queries.
        /// </summary>
        protected void Comp_Any_ToTable()
        {          
                string IdSql = "";
                int aD1,aD2;
                gsGenericDataSource DBTable;

                try
                {
                    // Old rows go first; if a later step throws, the rows added so far stay and
                    // the error is shown in a message box.
                    TTable_comp_any.Rows.Clear();

                    DateRange DRA = (DateRange)this.GetDataViewFindById(ActualView.Id).EditorCollectionFindByName("Ed_RangoFechas").GetCurrentValue();
                    DateRange DRA2 = (DateRange)this.GetDataViewFindById(ActualView.Id).EditorCollectionFindByName("Ed_RangoFechas2").GetCurrentValue();
                    // Only the start year of each range is used, so a range's months are always
                    // January to December of that year, whatever days it covers.
                    aD1 = DRA.FromDate.Year;
                    aD2 = DRA2.FromDate.Year;

                    // Queries go to the "training" connection while the training flag in cCore is
                    // set and to "main" otherwise.
                    if (!cCore._TrainingUsuario)
                    {
                        IdSql = "main";
                    }
                    else
                    {
                        IdSql = "training";
                    }

                    // One row per month, from 1 to 12, with the month as the loop counter.
                    for (int i = 1; i <= 12; i++)
                    {
                        DateRange DRMes = new DateRange();
                        DRMes.FromDate = new DateTime(aD1, i, 1, 0, 0, 0);
                        // The last day comes from DaysInMonth, e.g. for February 2024 the range is
                        // 2024-02-01 00:00:00 to 2024-02-29 23:59:59, and for February 2023 it
                        // ends on the 28th.
                        DRMes.ToDate = new DateTime(aD1, i, DateTime.DaysInMonth(aD1, i), 23, 59, 59);

                        DataRow row = TTable_comp_any.NewRow();
                        // Month names come from GetMes and are translated before being stored.
                        row.SetField<string>("Mes", gsLanguaje.GetLanguajeString(GetMes(i)));

                        // A new data source is created for each query and destroyed right after it
                        // is read, so no connection is kept between months.
                        DBTable = new gsGenericDataSource(this.WindowParent);
                        DBTable.ConnectionId = IdSql;
                        // Sums Importe of tickets with Estado 'A' whose FechaCobro falls inside
                        // the month, with both dates written in yyyy-MM-dd HH:mm:ss form.
                        DBTable.Query = "SELECT sum (Importe) \"IMPORTE\" FROM " +
                            " td_CabecerasTicket where Estado = 'A' and FechaCobro >= '" + DRMes.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + DRMes.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                        DBTable.ActivateDataConnection(false);
                        if (DBTable.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
                        {
                            // SQL SUM over no matching rows yields NULL, which reads here as a
                            // null decimal and is stored as 0.
                            decimal? importe = DBTable.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<decimal?>("IMPORTE");

                            if (importe != null)
                            {
                                row.SetField("Importe", importe.Value);
                            }
                            else
                            {
                                row.SetField("Importe", (decimal)0);
                            }
                        }
                        else
                        {
                            row.SetField("Importe", (decimal)0);
                        }
                        // Closes and destroys this source before the second year's query, which
                        // builds its own.
                        DBTable.CloseDataConnection();
                        DBTable.Destroy();
                        DBTable = null;

                        // Same month of the second year, queried the same way, filling Importe2.
                        DRMes = new DateRange();
                        DRMes.FromDate = new DateTime(aD2, i, 1, 0, 0, 0);
                        DRMes.ToDate = new DateTime(aD2, i, DateTime.DaysInMonth(aD2, i), 23, 59, 59);

                        DBTable = new gsGenericDataSource(this.WindowParent);
                        DBTable.ConnectionId = IdSql;
                        DBTable.Query = "SELECT sum (Importe) \"IMPORTE\" FROM " +
                            " td_CabecerasTicket where Estado = 'A' and FechaCobro >= '" + DRMes.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + DRMes.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                        DBTable.ActivateDataConnection(false);
                        if (DBTable.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
                        {
                            decimal? importe = DBTable.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<decimal?>("IMPORTE");

                            if (importe != null)
                            {
                                row.SetField("Importe2", importe.Value);
                            }
                            else
                            {
                                row.SetField("Importe2", (decimal)0);
                            }
                        }
                        else
                        {
                            row.SetField("Importe2", (decimal)0);
                        }
                        DBTable.CloseDataConnection();
                        DBTable.Destroy();
                        DBTable = null;

                        // Both amounts are always set by this point, so reading them as non-null
                        // decimal is sound; Diferencia is second year minus first, e.g. 250 - 200
                        // = 50.
                        row.SetField("Diferencia", row.Field<decimal>("Importe2") - row.Field<decimal>("Importe"));

                        // No change gives a ratio of 0, which also covers both amounts being 0.
                        if (row.Field<decimal>("Diferencia") == 0)
                        {
                            row.SetField("Porcentaje", (decimal)0);
                        }
                        else
                        {
                            // The ratio is the difference over the first year's amount, e.g. 50 /
                            // 200 = 0.25, rounded to two decimals with midpoint to even, so 0.125
                            // becomes 0.12 and 0.135 becomes 0.14.
                            if (row.Field<decimal>("Importe") != 0)
                            {
                                decimal cal_porcentaje = row.Field<decimal>("Diferencia") / row.Field<decimal>("Importe");
                                cal_porcentaje = Math.Round(cal_porcentaje, 2, MidpointRounding.ToEven);
                                row.SetField("Porcentaje", cal_porcentaje);
                            }
                            else
                            {
                                // When the first year is 0 but the second is not, dividing is not
                                // possible, so the fixed value 1000.00 is stored.
                                row.SetField("Porcentaje", 1000.00m);
                            }
                        }

                        // The row is added only after all its fields are set, so the bound grid
                        // and chart never see a half-filled month.
                        TTable_comp_any.Rows.Add(row);
                    }
                }
                catch (Exception Ex)
                {
                    new pellaVo.Abstract.gsAbstractMessage(this.WindowParent)
                    {
                        Kind = pellaVo.gsMessage.MensajeKind.Error,
                        Message = Ex.Message,
                        StackTrace = Ex.StackTrace
                    }.Run(this.WindowParent);
                }        
        }

        /// <summary>
        /// Maps 1 to 12 onto Spanish month names that are then passed through gsLanguaje; any other
        /// value returns "Mes incorrecto", which the 1 to 12 loop in Comp_Any_ToTable never
        /// reaches.
        /// </summary>
        protected string GetMes(int mes)
        {
           switch (mes)
            {
            case 1:
                    return "Enero";
            case 2:
                    return "Febrero";
            case 3:
                    return "Marzo";
            case 4:
                    return "Abril";
            case 5:
                    return "Mayo";
            case 6:
                    return "Junio";
            case 7:
                    return "Julio";
            case 8:
                    return "Agosto";
            case 9:
                    return "Septiembre";
            case 10:
                    return "Octubre";
            case 11:
                    return "Noviembre";
            case 12:
                    return "Diciembre";
            default:
                    return "Mes incorrecto";
            }
           
        }
    }
}
