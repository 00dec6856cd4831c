/*
 * Builds a monthly sales listing: a grid of per-month sums of taxable base, taxes and gross amount
 * from td_CabecerasTicket, with a bar chart of gross amount per month beside it. The constructor
 * mounts the page into the caller's canvas. The overrides then declare the "main" fields and
 * editors, register the filter action, build the chart, and supply the first query, which covers
 * the current year. CreateFields looks up the "main" data source and the filter action, so
 * CreateDataConnection and CreateActions must already have registered them when it runs. The
 * filter button rewrites the "main" query from the chosen range, reloads it and rebinds the chart.
 */
using System;
using System.Windows.Controls;
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.Persistence;
using pellaVo.WPF;

namespace EVTEREL
{
    /// <summary>
    /// Listing screen for tickets grouped by month number; everything it shows comes from the
    /// single "main" data source.
    /// </summary>
    public class cListados_VentasMensuales : gsGenericData
    {
        /// <summary>
        /// Hosting page whose _ContentCanvas becomes this view's Parent, so every editor and the
        /// chart are placed inside it.
        /// </summary>
        protected pListadosPage pAP;

        // Lista publica de componentes
        private gsEditChart _ContentChart;

        /// <summary>
        /// theParent must be a Canvas, or the casts below throw InvalidCastException. Clearing its
        /// children removes whatever screen was shown there before the page is added.
        /// </summary>
        public cListados_VentasMensuales(object theParent) : base(null)
        {
            // Componente Padre
            pAP = new pListadosPage();
            // BeginInit and EndInit bracket the property setup so the page applies caption and
            // owner together.
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Ventas Mensuales");
            pAP.FrameOwner = (Canvas) theParent;
            pAP.EndInit();

            // La vista empieza en contentCanvas
            Parent = pAP._ContentCanvas;

            // Limpiamos e insertamos en contenedor de evterelLib
            ((Canvas) theParent).Children.Clear();
            ((Canvas) theParent).Children.Add(pAP);

            // Marks this generic data view as grid-based.
            gsGenericDataKind = gsEnum.gsGenericDataKindEnum.Grid;

            // Title and message identifier used by the help for this listing.
            HelpCaption = "Ayuda - Ventas Mensuales";
            HelpMessage = "HELPVENTASMENSUALES";
        }

        // Evento Sobrecargado
        protected override void CreateFields()
        {
            // *********************
            // CREACION DE CAMPOS
            // *********************
            base.CreateFields();

            // These names match the column aliases in the SQL (MES, BI, IMP, BRUTO), which is how
            // each field picks up its query column.
            FieldAdd("main", "MES", "DM_MESES", false, false);
            FieldAdd("main", "BI", "DM_MONEY", false, false);
            FieldAdd("main", "IMP", "DM_MONEY", false, false);
            FieldAdd("main", "BRUTO", "DM_MONEY", false, false);
            // Unbound_Nombre_Mes is not a query column. It is passed "MES" as its last argument,
            // and the chart uses it as the category labels.
            FieldAdd("main", "Unbound_Nombre_Mes", "DM_MESES", false, true, true, "MES");

            // *****************************
            // CREACION DE EDITORES
            // *****************************
            EditorAdd("main", gsEnum.EditorKindEnum.DateRange, "Ed_RangoFechas",null,
                20, 71, 300, "", null, "DM_NOMBRE_20");
            // The button's click is wired to the filter action at the end of this method.
            EditorAdd("main", gsEnum.EditorKindEnum.Button, "Bt_ButtonTicketsFiltro", null, 
                330 , 92, 70, 30, gsLanguaje.GetLanguajeString("Filtrar"), GetDataSourceFindById("main"), true, "");
            // The Text editors that follow pass this grid as their container, so each one becomes
            // a grid column bound to one field.
            EditorAdd("main", gsEnum.EditorKindEnum.Grid, "Gr_Documentos", null, 
                10, 135, 500, 455, gsLanguaje.GetLanguajeString("Lista de Meses"), GetDataSourceFindById("main"), true, "");
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Mes", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 
                50, 170, 70, gsLanguaje.GetLanguajeString("Mes"), GetDataSourceFindById("main").FieldCollectionFindByName("MES"), "DM_MESES");
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Base", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 
                50, 210, 110, gsLanguaje.GetLanguajeString("Base Imp."), GetDataSourceFindById("main").FieldCollectionFindByName("BI"), "DM_MONEY");
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Impuestos", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 
                50, 210, 110, gsLanguaje.GetLanguajeString("Impuestos"), GetDataSourceFindById("main").FieldCollectionFindByName("IMP"), "DM_MONEY");
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Importe", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 
                50, 210, 110, gsLanguaje.GetLanguajeString("Total"), GetDataSourceFindById("main").FieldCollectionFindByName("BRUTO"), "DM_MONEY");

            // Sum makes the grid total the three money columns. The literals set next label those
            // totals.
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Base").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Impuestos").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;

            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Base").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("B.Imp: ");
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Impuestos").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Imp: ");
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Total: ");

            // Looks up the action by the code registered in CreateActions, so the two names must
            // match exactly or the button gets no action.
            GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonTicketsFiltro").ActionOnClick = GetDataActionFindById("main").ActionCollectionFindByName("Bt_ButtonTicketsFiltro");
        }

        // Evento Sobrecargado
        protected override void ManuallyCreateComponents()
        {
            base.ManuallyCreateComponents();

            // Current-year bounds: for year Y this gives Y-01-01 00:00:00 to Y-12-31 23:59:59. The
            // editor starts in All mode while holding these bounds.
            DateRange mydate = new DateRange
            {
                FromDate = new DateTime(DateTime.Now.Year, 1, 1, 0, 0, 0),
                ToDate = new DateTime(DateTime.Now.Year, 12, 31, 23, 59, 59)
            };
            ((gsAbstractEditDateRange)GetDataViewFindById("main").EditorCollectionFindByName("Ed_RangoFechas").ComponentReference).FromDate = mydate.FromDate;
            ((gsAbstractEditDateRange)GetDataViewFindById("main").EditorCollectionFindByName("Ed_RangoFechas").ComponentReference).ToDate = mydate.ToDate;
            ((gsAbstractEditDateRange)GetDataViewFindById("main").EditorCollectionFindByName("Ed_RangoFechas").ComponentReference).DateRangeMode = gsEnum.DateRangeModeEnum.All;

            // ************************************
            // CONTROLES
            // ************************************
            _ContentChart = new gsEditChart();
            // Placed to the right of the grid: the grid spans Left 10 to 510, and the chart starts
            // at 520. Top 135 and Height 455 match the grid, so the two line up.
            _ContentChart.BeginInit();
            _ContentChart.Top = 135;
            _ContentChart.Left = 520;
            _ContentChart.Width = 480;
            _ContentChart.Height = 455;
            _ContentChart.Parent = Parent;
            _ContentChart.ParentWindow = WindowParent;
            _ContentChart.EndInit();


            // The component must exist before series can be cleared or added.
            _ContentChart.CreateComponent();

            // Categories come from the unbound month field and bar heights from BRUTO, both read
            // from the "main" table's data source.
            _ContentChart.ClearSeries();
            _ContentChart.AddSerie(gsEditChart.SeriesChartKindEnum.BarSeries2D, gsLanguaje.GetLanguajeString("Meses"),
                (gsField) GetDataSourceFindById("main").FieldCollectionFindByName("Unbound_Nombre_Mes"),
                (gsField) GetDataSourceFindById("main").FieldCollectionFindByName("BRUTO"),
                GetDataSourceFindById("main").DatabaseTable.DataSource, false);
        }

        // Evento Sobrecargado
        protected override void ManuallyDestroyComponents()
        {
            // Dropping the chart reference means a filter click before ManuallyCreateComponents
            // runs again would throw NullReferenceException in the handler.
            base.ManuallyDestroyComponents();
            _ContentChart = null;
        }

        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();

            // Uses the same current-year bounds as the date editor, so the first load matches what
            // the editor shows.
            DateRange mydate = new DateRange
            {
                FromDate = new DateTime(DateTime.Now.Year, 1, 1, 0, 0, 0),
                ToDate = new DateTime(DateTime.Now.Year, 12, 31, 23, 59, 59)
            };
            // Both branches send the same SQL and differ only in the last argument, which picks
            // the "main" or "training" connection from the user's training flag. The query sums
            // tickets with Estado 'A' per month number, ordered 1 to 12. Months with no tickets
            // return no row.
            if(!cCore._TrainingUsuario)
                QueryAdd("main", "SELECT datepart (month, FechaCobro) \"MES\", "                                 
                                 + "convert (numeric(18,2), sum (BaseImponible)) \"BI\", "
                                 + "convert (numeric(18,2), sum (Impuestos)) \"IMP\", "
                                 + "convert (numeric(18,2), sum (Importe)) \"BRUTO\" "
                                 + "FROM td_CabecerasTicket"
                                 + " where Estado = 'A' and FechaCobro >= '" + mydate.FromDate.ToString("yyyy-MM-dd HH:mm:ss") 
                                 + "' and FechaCobro <= '" + mydate.ToDate.ToString("yyyy-MM-dd HH:mm:ss") 
                                 + "' group by datepart (month, FechaCobro) "
                                 + "order by datepart (month, FechaCobro) asc", "main");
            else
                QueryAdd("main", "SELECT datepart (month, FechaCobro) \"MES\", "
                                  + "convert (numeric(18,2), sum (BaseImponible)) \"BI\", "
                                  + "convert (numeric(18,2), sum (Impuestos)) \"IMP\", "
                                  + "convert (numeric(18,2), sum (Importe)) \"BRUTO\" "
                                  + "FROM td_CabecerasTicket"
                                  + " where Estado = 'A' and FechaCobro >= '" + mydate.FromDate.ToString("yyyy-MM-dd HH:mm:ss")
                                  + "' and FechaCobro <= '" + mydate.ToDate.ToString("yyyy-MM-dd HH:mm:ss")
                                  + "' group by datepart (month, FechaCobro) "
                                  + "order by datepart (month, FechaCobro) asc", "training");

        }

        protected override void CreateActions()
        {
            base.CreateActions();

            // Registers a custom action on "main" whose code equals the button name. The handler
            // below dispatches on that code.
            ActionAdd("main", 0, "Bt_ButtonTicketsFiltro", "Bt_ButtonTicketsFiltro", gsEnum.ToolBarAction.Custom, "main");
        }


        // Evento Sobrecargado
        protected override void CreateToolBar()
        {
            // Llamamos a la clase Base
            base.CreateToolBar();
        }

        // Gestor de Botones
        public override void gda_OnDataActionExecute(gsAction gsA)
        {
            // Custom actions are handled only for the filter code, and any other custom code does
            // nothing. All other actions go to the base handler.
            switch (gsA.Action)
            {
                case gsEnum.ToolBarAction.Custom:

                    switch (gsA.Codigo)
                    {
                        case "Bt_ButtonTicketsFiltro":
                            //ventas por mes
                            DateRange myRange = (DateRange)
                                GetDataViewFindById("main").EditorCollectionFindByName("Ed_RangoFechas").GetCurrentValue();
                            // With AllDates the date filter is dropped, so months merge across
                            // years. For example, March tickets from two different years both add
                            // into MES 3.
                            if (myRange.AllDates)
                            {
                                gsGenericDataSource gdsimp;
                                //Actualizar la tabla de datos
                                gdsimp = GetDataSourceFindById("main");
                                // The connection is closed before Query is replaced and reopened
                                // afterwards, so the grid reloads with the new SQL.
                                gdsimp.CloseDataConnection();
                                gdsimp.Query = "SELECT datepart (month, FechaCobro) \"MES\", "
                                                     + "convert (numeric(18,2), sum (BaseImponible)) \"BI\", "
                                                     + "convert (numeric(18,2), sum (Impuestos)) \"IMP\", "
                                                     + "convert (numeric(18,2), sum (Importe)) \"BRUTO\" "
                                                     + "FROM td_CabecerasTicket where Estado = 'A' "
                                                     + "group by datepart (month, FechaCobro) "
                                                     + "order by datepart (month, FechaCobro) asc";
                                gdsimp.ActivateDataConnection(false);
                            }
                            else
                            {
                                // Both date bounds are inclusive and formatted as yyyy-MM-dd
                                // HH:mm:ss inside the SQL text.
                                gsGenericDataSource gdsimp;
                                //Actualizar la tabla de datos
                                gdsimp = GetDataSourceFindById("main");
                                gdsimp.CloseDataConnection();
                                gdsimp.Query = "SELECT datepart (month, FechaCobro) \"MES\", "
                                                     + "convert (numeric(18,2), sum (BaseImponible)) \"BI\", "
                                                     + "convert (numeric(18,2), sum (Impuestos)) \"IMP\", "
                                                     + "convert (numeric(18,2), sum (Importe)) \"BRUTO\" "
                                                     + "FROM td_CabecerasTicket where Estado = 'A' and FechaCobro >= '" + myRange.FromDate.ToString("yyyy-MM-dd HH:mm:ss") +
                                                     "' and FechaCobro <= '" + myRange.ToDate.ToString("yyyy-MM-dd HH:mm:ss")
                                                     + "' group by datepart (month, FechaCobro) "
                                                     + "order by datepart (month, FechaCobro) asc";
                                gdsimp.ActivateDataConnection(false);
                            }
                            GetDataSourceFindById("main").FieldCollectionFindByName("Unbound_Nombre_Mes");

                            // The series is rebuilt after the reload so the chart reads the
                            // refreshed table.
                            _ContentChart.ClearSeries();
                            _ContentChart.AddSerie(gsEditChart.SeriesChartKindEnum.BarSeries2D, gsLanguaje.GetLanguajeString("Meses"),
                                (gsField) GetDataSourceFindById("main").FieldCollectionFindByName("Unbound_Nombre_Mes"),
                                (gsField)GetDataSourceFindById("main").FieldCollectionFindByName("BRUTO"),
                                GetDataSourceFindById("main").DatabaseTable.DataSource, false);
                            break;
                    }
                    break;

                // Non-custom actions keep the base class behaviour.
                default:
                    base.gda_OnDataActionExecute(gsA);
                    break;
            }
        }

        /// <summary>
        /// "0" does nothing, "1" prints, "2" exports to Excel and "3" exports to PDF. Any other
        /// string is ignored.
        /// </summary>
        public void Command_Generic(string command)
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
        /// Each grid command casts the grid's component, so the components must already have been
        /// created.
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
