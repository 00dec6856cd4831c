/*
 * Builds a fiscal sales listing that totals paid tax lines per tax code over a date range. The
 * constructor places a listings page into the host canvas. The framework overrides then declare
 * the fields, a grid with summed columns, a date-range editor, a filter button and its action, and
 * a bar chart. Both the first load and the filter button rebuild one SQL aggregate, run it on the
 * "main" data source and rebind the chart. Command_Generic sends print and export commands to the
 * grid.
 */
using System;
using System.Windows.Controls;
using System.Windows.Threading;
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Persistence;
using pellaVo.WPF;
using pellaVo.Data;
namespace EVTEREL
{
    public class cListados_VentasFiscal : gsGenericData
    {
        /// <summary>
        /// Page that hosts the listing; its content canvas becomes the parent for every editor and
        /// the chart.
        /// </summary>
        protected pListadosPage pAP;
        /// <summary>
        /// Bar chart of CUOTA per tax name, built in ManuallyCreateComponents and rebound after
        /// each filter run.
        /// </summary>
        private gsEditChart _ContentChart;
        /// <summary>
        /// theParent must be a Canvas, otherwise the casts throw InvalidCastException.
        /// </summary>
        public cListados_VentasFiscal(object theParent) : base(null)
        {
            // Caption and owner are set between BeginInit and EndInit so the page is initialized
            // with them in place.
            pAP = new pListadosPage();
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Ventas Fiscales");
            pAP.FrameOwner = (Canvas)theParent;
            pAP.EndInit();
            // Editors and the chart are later placed on the page's content canvas, not directly on
            // theParent.
            Parent = pAP._ContentCanvas;
            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(pAP);
            // Whatever the host canvas held before is removed, so this page is its only child.
            gsGenericDataKind = gsEnum.gsGenericDataKindEnum.Grid;
            HelpCaption = "Ayuda - Ventas Fiscales";
            HelpMessage = "HELPVENTASFISCALES";
        }

        protected override void CreateFields()
        {
            base.CreateFields();

            // These four names match the column aliases of the SQL built in CreateDataConnection
            // and in the filter handler, so the query and the grid line up by name.
            FieldAdd("main", "IMPUESTO", "DM_CODIGO_20", false, false);
            FieldAdd("main", "BASE", "DM_MONEY", false, false);
            FieldAdd("main", "CUOTA", "DM_MONEY", false, false);
            FieldAdd("main", "TOTAL", "DM_MONEY", false, false);

            // Unbound field tied to IMPUESTO under the DM_IMPUESTOS domain; the grid and the chart
            // show it in place of the raw tax code.
            FieldAdd("main", "Unbound_Nombre_Impuesto", "DM_IMPUESTOS", false, true, true, "IMPUESTO"); // Nombre del Impuesto

            // Date-range editor whose value is read by the filter button; its initial bounds are
            // set in ManuallyCreateComponents.
            EditorAdd("main", gsEnum.EditorKindEnum.DateRange, "Ed_RangoFechas", null, 20, 71, 300, "", null, "DM_NOMBRE_20");
            EditorAdd("main", gsEnum.EditorKindEnum.Button, "Bt_ButtonTicketsFiltro", null, 330, 92, 70, 30, gsLanguaje.GetLanguajeString("Filtrar"), GetDataSourceFindById("main"), true, "");

            // The grid spans x 10 to 510, and the chart is placed at x 520, to its right.
            EditorAdd("main", gsEnum.EditorKindEnum.Grid, "Gr_Documentos", null, 10, 135, 500, 455, gsLanguaje.GetLanguajeString("Lista de Impuestos"), GetDataSourceFindById("main"), true, "");
            // Passing the grid editor as parent makes these four Text editors grid columns bound
            // to the named fields.
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Impuesto", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 170, 135, gsLanguaje.GetLanguajeString("Impuesto"), GetDataSourceFindById("main").FieldCollectionFindByName("Unbound_Nombre_Impuesto"), "DM_NOMBRE_60");
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Base", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 90, gsLanguaje.GetLanguajeString("Base"), GetDataSourceFindById("main").FieldCollectionFindByName("BASE"), "DM_MONEY");
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Cuota", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 90, gsLanguaje.GetLanguajeString("Cuota"), GetDataSourceFindById("main").FieldCollectionFindByName("CUOTA"), "DM_MONEY");
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Importe", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 90, gsLanguaje.GetLanguajeString("Total"), GetDataSourceFindById("main").FieldCollectionFindByName("TOTAL"), "DM_MONEY");

            // Each money column gets a Sum footer with its own label, so the grid shows overall
            // base, cuota and total for the loaded rows.
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Base").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Base").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Base: ");
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Cuota").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Cuota").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Cuota: ");
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Total: ");

            // Links the button to the action of the same name from CreateActions;
            // gda_OnDataActionExecute handles the click by matching that name.
            GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonTicketsFiltro").ActionOnClick = GetDataActionFindById("main").ActionCollectionFindByName("Bt_ButtonTicketsFiltro");
        }

        protected override void ManuallyCreateComponents()
        {
            base.ManuallyCreateComponents();

            DateRange o_data = new DateRange();
            // Default range is the current month, from day 1 at 00:00:00 to the last day at
            // 23:59:59. For a 30-day month that runs from day 1 to day 30, 23:59:59.
            // CreateDataConnection uses the same bounds, so the editor matches the first rows
            // loaded.
            o_data.FromDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1, 0, 0, 0);
            o_data.ToDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month), 23, 59, 59);

            gsAbstractEditDateRange rangoFechas = (gsAbstractEditDateRange)GetDataViewFindById("main").EditorCollectionFindByName("Ed_RangoFechas").ComponentReference;
            rangoFechas.FromDate = o_data.FromDate;
            rangoFechas.ToDate = o_data.ToDate;
            // Sets the editor's range mode to Day.
            rangoFechas.DateRangeMode = gsEnum.DateRangeModeEnum.Day;

            // The chart takes the same page canvas and window as the editors.
            _ContentChart = new gsEditChart();
            _ContentChart.BeginInit();
            _ContentChart.Top = 135;
            _ContentChart.Left = 520;
            _ContentChart.Width = 480;
            _ContentChart.Height = 455;
            _ContentChart.Parent = Parent;
            _ContentChart.ParentWindow = WindowParent;
            _ContentChart.EndInit();
            _ContentChart.CreateComponent();
            _ContentChart.ClearSeries();
            // Bar series whose categories come from the tax-name field and whose values come from
            // CUOTA, read from the main table's data source.
            _ContentChart.AddSerie(gsEditChart.SeriesChartKindEnum.BarSeries2D, gsLanguaje.GetLanguajeString("Impuestos"), GetDataSourceFindById("main").FieldCollectionFindByName("Unbound_Nombre_Impuesto"), GetDataSourceFindById("main").FieldCollectionFindByName("CUOTA"), GetDataSourceFindById("main").DatabaseTable.DataSource, false);
        }

        protected override void ManuallyDestroyComponents()
        {
            base.ManuallyDestroyComponents();

            // Releases the chart reference when the components are destroyed.
            _ContentChart = null;
        }

        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();

            // The first load always covers the current month, whatever the date editor will later
            // show.
            DateRange o_data = new DateRange();
            o_data.FromDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1, 0, 0, 0);
            o_data.ToDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month), 23, 59, 59);

            String strSQL = "";

            strSQL += "select IMPT.Impuesto \"IMPUESTO\", ";
            // Each ticket tax line adds base, quota and surcharge into a gross amount. BASE
            // removes the tax rate from that gross, and CUOTA is the rounded gross sum minus the
            // rounded BASE. For gross 121 at PorImpuesto 21, BASE = 121 / 1.21 = 100 and CUOTA =
            // 121 - 100 = 21. Only tickets with Estado 'A' are counted, grouped and ordered by tax
            // code.
            strSQL += "convert(numeric(18,2), sum((IMPT.BaseCalculo + IMPT.ImporteCuota + IMPT.ImporteRecargo) / (1+(TIMP.PorImpuesto/100)))) as \"BASE\", ";
            strSQL += "convert(numeric(18,2), sum(IMPT.BaseCalculo + IMPT.ImporteCuota + IMPT.ImporteRecargo)) - convert(numeric(18,2), sum((IMPT.BaseCalculo + IMPT.ImporteCuota + IMPT.ImporteRecargo) / (1+(TIMP.PorImpuesto/100)))) as \"CUOTA\", ";
            strSQL += "convert(numeric(18,2), sum(IMPT.BaseCalculo + IMPT.ImporteCuota + IMPT.ImporteRecargo)) as \"TOTAL\" ";
            strSQL += "from td_ImpuestosTicket IMPT, td_CabecerasTicket CABT, tm_Impuestos TIMP  where ";
            strSQL += "CABT.Codigo = IMPT.CodigoTicket and CABT.Caja = IMPT.CodigoCaja and CABT.Estado = 'A' and TIMP.Codigo = IMPT.Impuesto and ";
            // Both bounds are inclusive and written as yyyy-MM-dd HH:mm:ss text.
            strSQL += "FechaCobro >= '" + o_data.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + o_data.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' group by IMPT.Impuesto order by IMPT.Impuesto asc";

            // When cCore._TrainingUsuario is set, the same query is registered with "training"
            // instead of "main" as its third argument.
            if (!cCore._TrainingUsuario)
                QueryAdd("main", strSQL, "main");
            else
                QueryAdd("main", strSQL, "training");
        }

        protected override void CreateActions()
        {
            base.CreateActions();

            // Custom action named like the filter button and bound to the main data source, so
            // clicks arrive with Action Custom and Codigo "Bt_ButtonTicketsFiltro".
            ActionAdd("main", 0, "Bt_ButtonTicketsFiltro", "Bt_ButtonTicketsFiltro", gsEnum.ToolBarAction.Custom, "main");
        }

        protected override void CreateToolBar()
        {
            base.CreateToolBar();
        }

        /// <summary>
        /// Only Custom actions are handled here, and of those only the filter button does anything.
        /// Other Custom codes stop at the break without reaching the base class. Every other action
        /// kind goes to the base implementation.
        /// </summary>
        public override void gda_OnDataActionExecute(gsAction gsA)
        {
            switch (gsA.Action)
            {
                case gsEnum.ToolBarAction.Custom:
                    switch (gsA.Codigo)
                    {
                        case "Bt_ButtonTicketsFiltro":
                            // The editor value is cast to DateRange. AllDates drops the date
                            // condition, and any other value filters on its FromDate and ToDate.
                            DateRange dt_range = (DateRange)GetDataViewFindById("main").EditorCollectionFindByName("Ed_RangoFechas").GetCurrentValue();

                            String strSQL = "";

                            if (dt_range.AllDates)
                            {
                                gsGenericDataSource od_MainDataSource = GetDataSourceFindById("main"); // Fuente de datos MAIN

                                // The connection is closed before Query is replaced and reopened
                                // by ActivateDataConnection, so the new SQL is what runs.
                                od_MainDataSource.CloseDataConnection();

                                strSQL = "";

                                strSQL += "select IMPT.Impuesto \"IMPUESTO\", ";
                                strSQL += "convert(numeric(18,2), sum((IMPT.BaseCalculo + IMPT.ImporteCuota + IMPT.ImporteRecargo) / (1+(TIMP.PorImpuesto/100)))) as \"BASE\", ";
                                strSQL += "convert(numeric(18,2), sum(IMPT.BaseCalculo + IMPT.ImporteCuota + IMPT.ImporteRecargo)) - convert(numeric(18,2), sum((IMPT.BaseCalculo + IMPT.ImporteCuota + IMPT.ImporteRecargo) / (1+(TIMP.PorImpuesto/100)))) as \"CUOTA\", ";
                                strSQL += "convert(numeric(18,2), sum(IMPT.BaseCalculo + IMPT.ImporteCuota + IMPT.ImporteRecargo)) as \"TOTAL\" ";
                                strSQL += "from td_ImpuestosTicket IMPT, td_CabecerasTicket CABT, tm_Impuestos TIMP  where ";
                                // Same aggregate as the dated branch, but with no FechaCobro
                                // condition, so all paid tickets are summed.
                                strSQL += "CABT.Codigo = IMPT.CodigoTicket and CABT.Caja = IMPT.CodigoCaja and CABT.Estado = 'A' and TIMP.Codigo = IMPT.Impuesto ";
                                strSQL += "group by IMPT.Impuesto order by IMPT.Impuesto asc";

                                od_MainDataSource.Query = strSQL;
                                od_MainDataSource.ActivateDataConnection(false);
                            }
                            else
                            {
                                gsGenericDataSource od_MainDataSource = GetDataSourceFindById("main"); // Fuente de datos MAIN

                                od_MainDataSource.CloseDataConnection();

                                strSQL = "";

                                strSQL += "select IMPT.Impuesto \"IMPUESTO\", ";
                                strSQL += "convert(numeric(18,2), sum((IMPT.BaseCalculo + IMPT.ImporteCuota + IMPT.ImporteRecargo) / (1+(TIMP.PorImpuesto/100)))) as \"BASE\", ";
                                strSQL += "convert(numeric(18,2), sum(IMPT.BaseCalculo + IMPT.ImporteCuota + IMPT.ImporteRecargo)) - convert(numeric(18,2), sum((IMPT.BaseCalculo + IMPT.ImporteCuota + IMPT.ImporteRecargo) / (1+(TIMP.PorImpuesto/100)))) as \"CUOTA\", ";
                                strSQL += "convert(numeric(18,2), sum(IMPT.BaseCalculo + IMPT.ImporteCuota + IMPT.ImporteRecargo)) as \"TOTAL\" ";
                                strSQL += "from td_ImpuestosTicket IMPT, td_CabecerasTicket CABT, tm_Impuestos TIMP  where ";
                                strSQL += "CABT.Codigo = IMPT.CodigoTicket and CABT.Caja = IMPT.CodigoCaja and CABT.Estado = 'A' and TIMP.Codigo = IMPT.Impuesto and ";
                                // Bounds come from the editor as chosen, with both ends inclusive.
                                strSQL += "FechaCobro >= '" + dt_range.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + dt_range.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' group by IMPT.Impuesto order by IMPT.Impuesto asc";

                                od_MainDataSource.Query = strSQL;
                                od_MainDataSource.ActivateDataConnection(false);
                            }

                            // The series is rebuilt after the reload so the chart takes its data
                            // from the data source as it stands after the new query.
                            _ContentChart.ClearSeries();
                            _ContentChart.AddSerie(gsEditChart.SeriesChartKindEnum.BarSeries2D, gsLanguaje.GetLanguajeString("Impuestos"), GetDataSourceFindById("main").FieldCollectionFindByName("Unbound_Nombre_Impuesto"), GetDataSourceFindById("main").FieldCollectionFindByName("CUOTA"), GetDataSourceFindById("main").DatabaseTable.DataSource, false);

                            // Returning here skips the outer break; the click counts as fully
                            // handled.
                            return;
                    }

                    break;

                default:
                    base.gda_OnDataActionExecute(gsA);
                    break;
            }
        }

        /// <summary>
        /// Command codes are "1" print, "2" Excel and "3" PDF. Any other string does nothing.
        /// </summary>
        public void Command_Generic(String command)
        {
            switch (command)
            {
                case "1": //1-----PRINT
                    Command_Print();
                    break;

                case "2": //2-----EXPORTAR EXCEL
                    Command_ExportExcel();
                    break;

                case "3": //3-----EXPORTAR PDF
                    Command_ExportPDF();
                    break;
            }
        }

        /// <summary>
        /// Each command casts the grid editor's component to gsAbstractEditGrid and calls its own
        /// print or export.
        /// </summary>
        public void Command_Print()
        {
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference).Command_Print();
        }

        public void Command_ExportExcel()
        {
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference).Command_Excel();
        }

        public void Command_ExportPDF()
        {
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference).Command_PDF();
        }
    }
}
