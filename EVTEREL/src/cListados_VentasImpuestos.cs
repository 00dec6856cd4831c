/*
 * Builds a report screen of sales per tax: a date-range picker, a Filtrar button, a grid and a bar
 * chart, all fed by one data source "main" whose query sums ticket tax lines grouped by tax code.
 * The constructor mounts a pListadosPage on the given canvas and points Parent at its content
 * canvas, so the editors from CreateFields and the chart from ManuallyCreateComponents are placed
 * inside that page. CreateDataConnection loads the current month at start. Pressing the button
 * reaches gda_OnDataActionExecute, which rewrites the query for the chosen range, reopens the
 * source and rebuilds the chart series. Print and export commands forward to the grid component.
 */
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using static pellaVo.gsEnum;
using pellaVo.Persistence;
using pellaVo.WPF;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Data.Common;
using System.Data.SqlClient;
using System.Media;
using System.Drawing.Printing;      /* A partir de la versión 1.5.5.064 */
using System.Linq.Expressions;


using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.TextFormatting;

using System.Windows.Threading;

using System.Runtime.Remoting.Lifetime;

using System.Xml.Serialization;

using System.Windows.Resources;

namespace EVTEREL
{
    /// <summary>
    /// Fills in the gsGenericData overrides; every data source, view and action lookup here uses
    /// the id "main".
    /// </summary>
    public class cListados_VentasImpuestos : gsGenericData
    {
        /// <summary>
        /// Page that hosts the report; its _ContentCanvas becomes Parent for every editor and for
        /// the chart.
        /// </summary>
        protected pListadosPage pAP;

        /// <summary>
        /// Bar chart shown beside the grid. It is created in ManuallyCreateComponents, rebuilt on
        /// each filter and set to null on destroy, and the filter handler uses it without a null
        /// check, so it must exist while the view is live.
        /// </summary>
        private gsEditChart _ContentChart;

        /// <summary>
        /// theParent must be a Canvas, otherwise the casts throw InvalidCastException; base(null)
        /// is passed and the parent is supplied afterwards through Parent.
        /// </summary>
        public cListados_VentasImpuestos(object theParent)
            : base(null)
        {            
            pAP = new pListadosPage();
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Ventas por Impuesto");
            pAP.FrameOwner = (Canvas)theParent;
            pAP.EndInit();

            // Editors and the chart are placed on Parent, so their coordinates are relative to the
            // page's content canvas rather than to theParent, whose children are cleared so only
            // this page shows.
            Parent = pAP._ContentCanvas;

            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(pAP);

            gsGenericDataKind = gsGenericDataKindEnum.Grid;
          
            
            HelpCaption = "Ayuda - Ventas por Impuesto";
            HelpMessage = "HELPVENTASIMPUESTO";
        }

        /// <summary>
        /// Declares the four result columns of the main query, a display field for the tax name,
        /// and the editors. The column names must match the aliases IMPUESTO, BASE, CUOTA and TOTAL
        /// used in every query text in this class.
        /// </summary>
        protected override void CreateFields()
        {
            base.CreateFields();

            base.FieldAdd("main", "IMPUESTO", "DM_CODIGO_20", false, false); // Solo con código es suficiente.
            base.FieldAdd("main", "BASE", "DM_MONEY", false, false);
            base.FieldAdd("main", "CUOTA", "DM_MONEY", false, false);
            base.FieldAdd("main", "TOTAL", "DM_MONEY", false, false);            
            

            // Unbound field of domain DM_IMPUESTOS that refers to the IMPUESTO column; the grid's
            // tax column and the chart labels use it instead of the raw code.
            base.FieldAdd("main", "Unbound_Nombre_Impuesto", "DM_IMPUESTOS", false, true, true, "IMPUESTO");
            

            // Date range editor that the filter handler reads; its starting range is set in
            // ManuallyCreateComponents.
            base.EditorAdd("main", EditorKindEnum.DateRange, "Ed_RangoFechas", null, 20, 71, 300, "", null, "DM_NOMBRE_20");

            // Filter button; its click action is attached at the end of this method.
            base.EditorAdd("main", EditorKindEnum.Button, "Bt_ButtonTicketsFiltro", null, 330, 92, 70, 30, gsLanguaje.GetLanguajeString("Filtrar"), base.GetDataSourceFindById("main"), true, "");

            // Grid at left 10 with width 500, so it ends at 510; the chart starts at 520 with the
            // same top 135 and height 455, and 520 + 480 reaches 1000.
            base.EditorAdd("main", EditorKindEnum.Grid, "Gr_Documentos", null, 10, 135, 500, 455,
                           gsLanguaje.GetLanguajeString("Lista de Impuestos"),
                           base.GetDataSourceFindById("main"), true, "");


            // Column editors are created inside Gr_Documentos by passing it as their container;
            // the tax column shows the unbound name and the others show the money columns.
            base.EditorAdd("main", default(EditorKindEnum), "Ed_Impuesto", base.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 170, 135,
                gsLanguaje.GetLanguajeString("Impuesto"),
                base.GetDataSourceFindById("main").FieldCollectionFindByName("Unbound_Nombre_Impuesto"), "DM_NOMBRE_60");

            base.EditorAdd("main", default(EditorKindEnum), "Ed_Base", base.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 90,
                gsLanguaje.GetLanguajeString("Base"),
                base.GetDataSourceFindById("main").FieldCollectionFindByName("BASE"), "DM_MONEY");

            base.EditorAdd("main", default(EditorKindEnum), "Ed_Cuota", base.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 90,
               gsLanguaje.GetLanguajeString("Cuota"),
               base.GetDataSourceFindById("main").FieldCollectionFindByName("CUOTA"), "DM_MONEY");

            base.EditorAdd("main", default(EditorKindEnum), "Ed_Importe", base.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 90,
               gsLanguaje.GetLanguajeString("Total"),
               base.GetDataSourceFindById("main").FieldCollectionFindByName("TOTAL"), "DM_MONEY");

            // Base, Cuota and Total each get a Sum column operation with a localized literal as
            // its label; the tax column gets none.
            base.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Base").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            base.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Base").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Base: ");
            
            base.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Cuota").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            base.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Cuota").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Cuota: ");
            
            base.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            base.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Total: ");


            // Links the button to the action registered in CreateActions under the same code;
            // gda_OnDataActionExecute recognises it by its Custom kind and that code.
            base.GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonTicketsFiltro").ActionOnClick = base.GetDataActionFindById("main").ActionCollectionFindByName("Bt_ButtonTicketsFiltro");
        }

        /// <summary>
        /// Sets the date editor to the current calendar month in day mode and builds the chart.
        /// </summary>
        protected override void ManuallyCreateComponents()
        {
            base.ManuallyCreateComponents();

            DateRange theDateRange;
            theDateRange = new DateRange();
            // The range runs from the 1st at 00:00:00 to the last day at 23:59:59, and DaysInMonth
            // gives 28, 29, 30 or 31, e.g. 29 for February in a leap year. CreateDataConnection
            // computes the same range separately, so both must change together to keep the editor
            // and the first load in agreement.
            theDateRange.FromDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1, 0, 0, 0);
            theDateRange.ToDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month), 23, 59, 59);
            // The cast throws if the editor's component is not a gsAbstractEditDateRange.
            gsAbstractEditDateRange edr = (gsAbstractEditDateRange) base.GetDataViewFindById("main").EditorCollectionFindByName("Ed_RangoFechas").ComponentReference;
            edr.FromDate = theDateRange.FromDate;
            edr.ToDate = theDateRange.ToDate;
            edr.DateRangeMode = DateRangeModeEnum.Day;

            // Chart properties are set between BeginInit and EndInit, then CreateComponent builds
            // it on the same Parent as the grid.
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

            // One 2D bar series: labels come from the unbound tax name and values from CUOTA (tax
            // plus surcharge), bound to the main table's DataSource.
            _ContentChart.ClearSeries();
            _ContentChart.AddSerie(gsEditChart.SeriesChartKindEnum.BarSeries2D, gsLanguaje.GetLanguajeString("Impuestos"),
                                                                                base.GetDataSourceFindById("main").FieldCollectionFindByName("Unbound_Nombre_Impuesto"),
                                                                                base.GetDataSourceFindById("main").FieldCollectionFindByName("CUOTA"), 
                                                                                base.GetDataSourceFindById("main").DatabaseTable.DataSource, false);            
        }

        protected override void ManuallyDestroyComponents()
        {
            base.ManuallyDestroyComponents();

            _ContentChart = null;
        }

        /// <summary>
        /// Registers the start-up query for the current month.
        /// </summary>
        protected override void CreateDataConnection()
        {

            base.CreateDataConnection();
                        
            DateRange theDateRange;
            theDateRange = new DateRange();
            theDateRange.FromDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1, 0, 0, 0);
            theDateRange.ToDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month), 23, 59, 59);

            // Both branches send the same SQL text; only QueryAdd's last argument differs, "main"
            // when cCore._TrainingUsuario is false and "training" when it is true. Only tickets
            // whose header Estado is 'A' and whose FechaCobro lies in the range, both ends
            // inclusive, are summed, with dates written as yyyy-MM-dd HH:mm:ss literals. Worked
            // row: base 100.00, cuota 21.00 and recargo 5.20 give BASE 100.00, CUOTA 26.20 and
            // TOTAL 126.20, each cast to numeric(18,2).
            if (!cCore._TrainingUsuario) base.QueryAdd("main", "select IMPT.Impuesto \"IMPUESTO\", " +
                                                             "convert(numeric(18,2), sum(IMPT.BaseCalculo)) \"BASE\", " +
                                                             "convert(numeric(18,2), sum(IMPT.ImporteCuota)+sum(IMPT.ImporteRecargo)) \"CUOTA\", " +
                                                             "convert(numeric(18,2), sum(IMPT.BaseCalculo)+sum(IMPT.ImporteCuota)+sum(IMPT.ImporteRecargo)) \"TOTAL\" " +
                                                             "from td_ImpuestosTicket IMPT, td_CabecerasTicket CABT " +
                                                             "where CABT.Codigo = IMPT.CodigoTicket and CABT.Caja = IMPT.CodigoCaja and CABT.Estado = 'A' and FechaCobro >= '" + theDateRange.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + theDateRange.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' " +
                                                             "group by IMPT.Impuesto order by IMPT.Impuesto asc", "main");

            else              base.QueryAdd("main", "select IMPT.Impuesto \"IMPUESTO\", " +
                                                            "convert(numeric(18,2), sum(IMPT.BaseCalculo)) \"BASE\", " +
                                                            "convert(numeric(18,2), sum(IMPT.ImporteCuota)+sum(IMPT.ImporteRecargo)) \"CUOTA\", " +
                                                            "convert(numeric(18,2), sum(IMPT.BaseCalculo)+sum(IMPT.ImporteCuota)+sum(IMPT.ImporteRecargo)) \"TOTAL\" " +
                                                            "from td_ImpuestosTicket IMPT, td_CabecerasTicket CABT " +
                                                            "where CABT.Codigo = IMPT.CodigoTicket and CABT.Caja = IMPT.CodigoCaja and CABT.Estado = 'A' and FechaCobro >= '" + theDateRange.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + theDateRange.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' " +
                                                            "group by IMPT.Impuesto order by IMPT.Impuesto asc", "training");
           
        }

        /// <summary>
        /// Registers the filter button's action with Custom kind on "main"; the code
        /// Bt_ButtonTicketsFiltro is what the handler below switches on.
        /// </summary>
        protected override void CreateActions()
        {
            base.CreateActions();

            base.ActionAdd("main", 0, "Bt_ButtonTicketsFiltro", "Bt_ButtonTicketsFiltro", ToolBarAction.Custom, "main");
        }

        protected override void CreateToolBar()
        {
            base.CreateToolBar();
        }

        /// <summary>
        /// Handles the filter button. Custom actions with any other code are ignored, and every
        /// non-Custom action goes to the base handler.
        /// </summary>
        public override void gda_OnDataActionExecute(gsAction gsA)
        {
            DateRange theDateRange;
            gsGenericDataSource theGds;
            gsGenericDataSource theGdsTraining;

            switch (gsA.Action)
            {
                case ToolBarAction.Custom:
                    switch(gsA.Codigo)
                    {
                        case "Bt_ButtonTicketsFiltro":
                            // The cast assumes the date editor's current value is a DateRange.
                            theDateRange = (DateRange)base.GetDataViewFindById("main").EditorCollectionFindByName("Ed_RangoFechas").GetCurrentValue();
                            // With AllDates set, the date condition is dropped and every ticket
                            // with Estado 'A' is summed; otherwise FromDate and ToDate bound
                            // FechaCobro inclusively.
                            if (theDateRange.AllDates)
                            {
                                theGds = base.GetDataSourceFindById("main");
                                // The source is closed before its Query is replaced and
                                // reactivated afterwards, so the grid reloads with the new text.
                                theGds.CloseDataConnection();
                                // Tax lines join to their header on ticket code and Caja together.
                                // The aliases must stay IMPUESTO, BASE, CUOTA and TOTAL to match
                                // the declared fields.
                                theGds.Query = "select " +
                                                "IMPT.Impuesto \"IMPUESTO\", " +
                                                "convert(numeric(18,2), sum(IMPT.BaseCalculo)) \"BASE\", " +
                                                "convert(numeric(18,2), sum(IMPT.ImporteCuota)+sum(IMPT.ImporteRecargo)) \"CUOTA\", " +
                                                "convert(numeric(18,2), sum(IMPT.BaseCalculo)+sum(IMPT.ImporteCuota)+sum(IMPT.ImporteRecargo)) \"TOTAL\" " +
                                                "from td_ImpuestosTicket IMPT, td_CabecerasTicket CABT " +
                                                "where CABT.Codigo = IMPT.CodigoTicket and CABT.Caja = IMPT.CodigoCaja and CABT.Estado = 'A' " +
                                                "group by IMPT.Impuesto order by IMPT.Impuesto asc";
                                theGds.ActivateDataConnection(false);
                            }
                            else
                            {
                                theGdsTraining = base.GetDataSourceFindById("main");
                                theGdsTraining.CloseDataConnection();
                                theGdsTraining.Query = "select IMPT.Impuesto \"IMPUESTO\", " +
                                                        "convert(numeric(18,2), sum(IMPT.BaseCalculo)) \"BASE\", " +
                                                        "convert(numeric(18,2), sum(IMPT.ImporteCuota)+sum(IMPT.ImporteRecargo)) \"CUOTA\", " +
                                                        "convert(numeric(18,2), sum(IMPT.BaseCalculo)+sum(IMPT.ImporteCuota)+sum(IMPT.ImporteRecargo)) \"TOTAL\" " +
                                                        "from td_ImpuestosTicket IMPT, td_CabecerasTicket CABT " +
                                                        "where CABT.Codigo = IMPT.CodigoTicket and CABT.Caja = IMPT.CodigoCaja and CABT.Estado = 'A' and FechaCobro >= '" + theDateRange.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + theDateRange.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' " +
                                                        "group by IMPT.Impuesto order by IMPT.Impuesto asc";
                                theGdsTraining.ActivateDataConnection(false);
                            }

                            gsGenericDataSource extraGds = base.GetDataSourceFindById("main");                           
                          
                            extraGds.FieldCollectionFindByName("Unbound_Nombre_Mes");

                            // The series is rebuilt after the reload, so it binds to whatever
                            // DataSource the main table holds at that point.
                            _ContentChart.ClearSeries();
                            _ContentChart.AddSerie(gsEditChart.SeriesChartKindEnum.BarSeries2D, gsLanguaje.GetLanguajeString("Impuestos"),
                                                                                                base.GetDataSourceFindById("main").FieldCollectionFindByName("Unbound_Nombre_Impuesto"),
                                                                                                base.GetDataSourceFindById("main").FieldCollectionFindByName("CUOTA"),
                                                                                                base.GetDataSourceFindById("main").DatabaseTable.DataSource, false);            

                            break;
                    }
                    break;

                default:
                    base.gda_OnDataActionExecute(gsA);
                    break;
            }
        }

        /// <summary>
        /// Maps command strings: "1" prints, "2" exports to Excel and "3" exports to PDF, while "0"
        /// and any other string do nothing.
        /// </summary>
        public void Command_Generic(String command)
        {
            switch (command)
            {
                case "0":
                    break;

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

        /// <summary>
        /// Printing goes through the grid component, so the output is the grid's rows, not the
        /// chart; the cast throws if the component is not a gsAbstractEditGrid.
        /// </summary>
        public void Command_Print()
        {
            gsAbstractEditGrid theEditor = (gsAbstractEditGrid)base.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference;
            theEditor.Command_Print();
        }

        /// <summary>
        /// Same lookup as Command_Print, delegating to the grid's Excel export.
        /// </summary>
        public void Command_ExportExcel()
        {
            gsAbstractEditGrid theEditor = (gsAbstractEditGrid)base.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference;
            theEditor.Command_Excel();
        }

        /// <summary>
        /// Same lookup as Command_Print, delegating to the grid's PDF export.
        /// </summary>
        public void Command_ExportPDF()
        {
            gsAbstractEditGrid theEditor = (gsAbstractEditGrid)base.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference;
            theEditor.Command_PDF();
        }

    }
}
