/*
 * Builds a sales-by-hour listing. A query over td_CabecerasTicket gives per-hour ticket counts and
 * gross amounts in the "main" source. Comp_Any_ToTable copies them into a 24-row table behind the
 * "comp_any" source, which feeds both the grid and the bar chart. Hours with no sales keep
 * zero-valued rows, so every hour from 00 to 23 is listed. CreateCustomTable defines the table's
 * columns once, on the first ViewInitialized. Later refreshes only clear and refill rows. The
 * filter button reloads "main" from the chosen range, refills the table and rebinds the chart.
 */
using System;
using System.Data;
using System.Windows.Controls;
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.Persistence;
using pellaVo.WPF;

namespace EVTEREL
{
    /// <summary>
    /// Hourly sales listing that shows a derived table instead of the query result directly.
    /// </summary>
    public class cListados_VentasTramos : gsGenericData
    {
        /// <summary>
        /// Hosting page whose _ContentCanvas becomes this view's Parent.
        /// </summary>
        protected pListadosPage pAP;

        // Lista publica de componentes
        private gsEditChart _ContentChart;

        /// <summary>
        /// The DataTable behind the "comp_any" binding source, captured in CreateCustomTable. While
        /// it is null, ViewInitialized still has to build the columns.
        /// </summary>
        private DataTable TTable_comp_any;

        /// <summary>
        /// theParent must be a Canvas, or the casts throw. Its existing children are cleared before
        /// the page is added.
        /// </summary>
        public cListados_VentasTramos(object theParent) : base(null)
        {
            // Componente Padre
            pAP = new pListadosPage();
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Ventas por tramo horario");
            pAP.FrameOwner = (Canvas) theParent;
            pAP.EndInit();

            // La vista empieza en contentCanvas
            Parent = pAP._ContentCanvas;

            // Limpiamos e insertamos en contenedor de evterelLib
            ((Canvas) theParent).Children.Clear();
            ((Canvas) theParent).Children.Add(pAP);

            // Marks this generic data view as grid-based.
            gsGenericDataKind = gsEnum.gsGenericDataKindEnum.Grid;

            HelpCaption = "Ayuda - Ventas por tramo horario";
            HelpMessage = "HELPVENTASTRAMOS";
        }

        // Evento Sobrecargado
        protected override void CreateFields()
        {
            // *********************
            // CREACION DE CAMPOS
            // *********************
            base.CreateFields();

            // These fields match the column names that CreateCustomTable defines, not the SQL
            // aliases (HORA, BRUTO, TICKETS). The query's columns reach the grid only through the
            // copy step.
            FieldAdd("comp_any", "Hora", "DM_NOMBRE_20", false, false);
            FieldAdd("comp_any", "Tickets", "DM_NUMERIC_0DEC", false, false);
            FieldAdd("comp_any", "Importe", "DM_MONEY", false, false);
            FieldAdd("comp_any", "HoraReducida", "DM_NOMBRE_20", false, false);


            // *****************************
            // CREACION DE EDITORES
            // *****************************
            EditorAdd("main", gsEnum.EditorKindEnum.DateRange, "Ed_RangoFechas",null,
                20, 71, 300, "", null, "DM_NOMBRE_20");
            EditorAdd("main", gsEnum.EditorKindEnum.Button, "Bt_ButtonTicketsFiltro", null, 
                330 , 92, 70, 30, gsLanguaje.GetLanguajeString("Filtrar"), GetDataSourceFindById("main"), true, "");
            // The grid is bound to "comp_any", not "main", so it always shows the padded 24-hour
            // table.
            EditorAdd("main", gsEnum.EditorKindEnum.Grid, "Gr_Documentos", null, 
                10, 135, 500, 455, gsLanguaje.GetLanguajeString("Tramos Horarios"), GetDataSourceFindById("comp_any"), true, "");
            // Shows the Hora labels, for example "09:00 - 09:59".
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Mes", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 
                50, 170, 110, gsLanguaje.GetLanguajeString("Tramo"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Hora"), "DM_NOMBRE_20");
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Tickets", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 
                50, 210, 110, gsLanguaje.GetLanguajeString("Tickets"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Tickets"), "DM_NUMERIC_0DEC");
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Importe", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 
                50, 210, 110, gsLanguaje.GetLanguajeString("Total"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Importe"), "DM_MONEY");

            // Sum adds totals for ticket count and amount, labelled by the literals set next.
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Tickets").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;

            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Tickets").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Tickets: ");
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Total: ");

            // Looks up the action by the code registered in CreateActions, so the names must
            // match.
            GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonTicketsFiltro").ActionOnClick = GetDataActionFindById("main").ActionCollectionFindByName("Bt_ButtonTicketsFiltro");
        }

        // Evento Sobrecargado
        protected override void ManuallyCreateComponents()
        {
            base.ManuallyCreateComponents();

            // The editor starts in All mode while holding current-year bounds from Y-01-01
            // 00:00:00 to Y-12-31 23:59:59.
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
            // Sits right of the grid (grid ends at 510, chart starts at 520) with the same Top and
            // Height. The series is added later, in ViewInitialized.
            _ContentChart.BeginInit();
            _ContentChart.Top = 135;
            _ContentChart.Left = 520;
            _ContentChart.Width = 480;
            _ContentChart.Height = 455;
            _ContentChart.Parent = Parent;
            _ContentChart.ParentWindow = WindowParent;
            _ContentChart.EndInit();


            _ContentChart.CreateComponent();
        }

        // Evento Sobrecargado
        protected override void ManuallyDestroyComponents()
        {
            // After this, a filter click would throw NullReferenceException until the chart is
            // created again.
            base.ManuallyDestroyComponents();
            _ContentChart = null;
        }

        // Evento Sobrecargado
        protected override void ViewInitialized()
        {
            // Comp_Any_ToTable reads the "main" rows here, so "main" must already hold the query
            // result. Only the first call builds the columns and fills the rows. Every call
            // rebinds the chart.
            base.ViewInitialized();

            if (TTable_comp_any == null)
            {
                CreateCustomTable();
                Comp_Any_ToTable();
            }

            _ContentChart.ClearSeries();
            _ContentChart.AddSerie(gsEditChart.SeriesChartKindEnum.BarSeries2D, gsLanguaje.GetLanguajeString("Tramos"),
                (gsField) GetDataSourceFindById("comp_any").FieldCollectionFindByName("HoraReducida"),
                (gsField) GetDataSourceFindById("comp_any").FieldCollectionFindByName("Importe"),
                GetDataSourceFindById("comp_any").DatabaseTable.DataSource, false);
        }


        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();

            DateRange mydate = new DateRange
            {
                FromDate = new DateTime(DateTime.Now.Year, 1, 1, 0, 0, 0),
                ToDate = new DateTime(DateTime.Now.Year, 12, 31, 23, 59, 59)
            };
            // The same SQL goes to the "main" or "training" connection depending on the user flag.
            // It returns one row per hour 0 to 23 that has tickets with Estado 'A' in the current
            // year, giving the count and summed Importe.
            if (!cCore._TrainingUsuario)
                QueryAdd("main", "SELECT datepart (hour, FechaCobro) \"HORA\", " +
                                 "convert (numeric(18,2), sum (Importe)) \"BRUTO\", " +
                                 "count(*) \"TICKETS\" "
                                 + "FROM td_CabecerasTicket"
                                 + " where Estado = 'A' and FechaCobro >= '" + mydate.FromDate.ToString("yyyy-MM-dd HH:mm:ss") +
                                 "' and FechaCobro <= '" + mydate.ToDate.ToString("yyyy-MM-dd HH:mm:ss")
                                 + "' group by datepart (hour, FechaCobro) "
                                 + "order by datepart (hour, FechaCobro) asc", "main");
            else
                QueryAdd("main", "SELECT datepart (hour, FechaCobro) \"HORA\", " +
                                 "convert (numeric(18,2), sum (Importe)) \"BRUTO\", " +
                                 "count(*) \"TICKETS\" "
                                 + "FROM td_CabecerasTicket"
                                 + " where Estado = 'A' and FechaCobro >= '" + mydate.FromDate.ToString("yyyy-MM-dd HH:mm:ss") +
                                 "' and FechaCobro <= '" + mydate.ToDate.ToString("yyyy-MM-dd HH:mm:ss")
                                 + "' group by datepart (hour, FechaCobro) "
                                 + "order by datepart (hour, FechaCobro) asc", "training");

            // "comp_any" has an empty query and the "internal" kind, so it reads no SQL. It is
            // activated here so CreateCustomTable can take its DataTable.
            QueryAdd("comp_any", "", "internal");
            GetDataSourceFindById("comp_any").ActivateDataConnection(false);
        }

        protected override void CreateActions()
        {
            base.CreateActions();

            // Registers the custom action whose code equals the button name used by the handler.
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
            // Only the filter code is handled among custom actions. Non-custom actions go to the
            // base handler.
            switch (gsA.Action)
            {
                case gsEnum.ToolBarAction.Custom:

                    switch (gsA.Codigo)
                    {
                        case "Bt_ButtonTicketsFiltro":
                            //ventas por tramo
                            DateRange myRange = (DateRange)
                                GetDataViewFindById("main").EditorCollectionFindByName("Ed_RangoFechas").GetCurrentValue();
                            // Without a date filter, hours merge across all dates. For example,
                            // tickets at 10:15 on two different days both count in HORA 10.
                            if (myRange.AllDates)
                            {
                                gsGenericDataSource gdsimp;
                                //Actualizar la tabla de datos
                                gdsimp = GetDataSourceFindById("main");
                                // The connection is closed, the Query replaced, then reopened so
                                // "main" reloads.
                                gdsimp.CloseDataConnection();
                                gdsimp.Query = "SELECT datepart (hour, FechaCobro) \"HORA\", " +
                                                      "convert (numeric(18,2), sum (Importe)) \"BRUTO\", " +
                                                      "count(*) \"TICKETS\" "
                                                      + "FROM td_CabecerasTicket where Estado = 'A' "
                                                      + "group by datepart (hour, FechaCobro) "
                                                      + "order by datepart (hour, FechaCobro) asc";
                                gdsimp.ActivateDataConnection(false);
                            }
                            else
                            {
                                gsGenericDataSource gdsimp;
                                //Actualizar la tabla de datos
                                gdsimp = GetDataSourceFindById("main");
                                gdsimp.CloseDataConnection();
                                // Both bounds are inclusive and written into the SQL as yyyy-MM-dd
                                // HH:mm:ss.
                                gdsimp.Query = "SELECT datepart (hour, FechaCobro) \"HORA\", " +
                                                      "convert (numeric(18,2), sum (Importe)) \"BRUTO\", " +
                                                      "count(*) \"TICKETS\" "
                                                      + "FROM td_CabecerasTicket where Estado = 'A' and FechaCobro >= '" + myRange.FromDate.ToString("yyyy-MM-dd HH:mm:ss") +
                                                      "' and FechaCobro <= '" + myRange.ToDate.ToString("yyyy-MM-dd HH:mm:ss")
                                                      + "' group by datepart (hour, FechaCobro) "
                                                      + "order by datepart (hour, FechaCobro) asc";
                                gdsimp.ActivateDataConnection(false);
                            }
                            
                            // Must run after the reload, because it copies the current "main" rows
                            // into the 24-hour table.
                            Comp_Any_ToTable();

                            GetDataSourceFindById("comp_any").FieldCollectionFindByName("Hora");

                            // Categories are the two-digit HoraReducida values and bars are
                            // Importe, read from the refilled "comp_any" table.
                            _ContentChart.ClearSeries();
                            _ContentChart.AddSerie(gsEditChart.SeriesChartKindEnum.BarSeries2D, gsLanguaje.GetLanguajeString("Tramos"),
                                (gsField) GetDataSourceFindById("comp_any").FieldCollectionFindByName("HoraReducida"),
                                (gsField)GetDataSourceFindById("comp_any").FieldCollectionFindByName("Importe"),
                                GetDataSourceFindById("comp_any").DatabaseTable.DataSource, false);
                            break;
                    }
                    break;

                // Non-custom actions keep the base behaviour.
                default:
                    base.gda_OnDataActionExecute(gsA);
                    break;
            }
        }

        /// <summary>
        /// "0" does nothing, "1" prints, "2" exports to Excel, "3" exports to PDF. Other strings
        /// are ignored.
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
        /// Casts the grid's component, so the components must exist.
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

        /// <summary>
        /// Takes over the DataTable of the "comp_any" binding source and replaces its schema with
        /// four columns. If fetching the table throws, TTable_comp_any stays null, so the next
        /// ViewInitialized tries again. Errors are shown in a dialog rather than rethrown.
        /// </summary>
        protected void CreateCustomTable()
        {
            try
            {
                // All later row work uses this same table object, so the grid and chart see the
                // changes.
                TTable_comp_any = GetDataSourceFindById("comp_any").DatabaseTable.BindingSource.TheDataTable;
                TTable_comp_any.Rows.Clear();
                TTable_comp_any.Columns.Clear();

                // Creamos columnas
                DataColumn _Column;

                // Hora has no DataType set, so it is a string column holding labels from
                // GetTimeSpan.
                _Column = new DataColumn();
                _Column.Caption = gsLanguaje.GetLanguajeString("Tramo");
                _Column.ColumnName = "Hora";
                _Column.AllowDBNull = false;
                _Column.ColumnMapping = MappingType.Hidden;
                // Unique plus the primary key set at the end means each hour label can appear
                // once. This is what lets Rows.Find locate an hour by its label.
                _Column.Unique = true;
                TTable_comp_any.Columns.Add(_Column);     //Añadimos columna a la tabla

                // The key column is captured before _Column is reused for the next columns.
                DataColumn[] PrimaryKeyColumn = new DataColumn[1];
                PrimaryKeyColumn[0] = _Column;

                _Column = new DataColumn();
                _Column.Caption = gsLanguaje.GetLanguajeString("Tickets");
                _Column.ColumnName = "Tickets";
                _Column.AllowDBNull = true;
                _Column.ColumnMapping = MappingType.Hidden;
                // Int32 for counts and Decimal for amounts, matching the SetField calls in
                // PrecreateLines and Comp_Any_ToTable.
                _Column.DataType = Type.GetType("System.Int32");
                TTable_comp_any.Columns.Add(_Column);     //Añadimos columna a la tabla

                _Column = new DataColumn();
                _Column.Caption = gsLanguaje.GetLanguajeString("Importe");
                _Column.ColumnName = "Importe";
                _Column.AllowDBNull = true;
                _Column.ColumnMapping = MappingType.Hidden;
                _Column.DataType = Type.GetType("System.Decimal");
                TTable_comp_any.Columns.Add(_Column);     //Añadimos columna a la tabla

                // HoraReducida holds the two-digit hour used as the chart's category label.
                _Column = new DataColumn();
                _Column.Caption = gsLanguaje.GetLanguajeString("TR");
                _Column.ColumnName = "HoraReducida";
                _Column.AllowDBNull = true;
                _Column.ColumnMapping = MappingType.Hidden;
                TTable_comp_any.Columns.Add(_Column);     //Añadimos columna a la tabla

                // Añado la PK a la tabla
                TTable_comp_any.PrimaryKey = PrimaryKeyColumn;
            }
            catch (Exception ex)
            {
                // Shows the exception text and stack trace in an error message owned by the
                // window.
                gsAbstractMessage myMessage = new gsAbstractMessage(WindowParent);
                myMessage.Kind = gsMessage.MensajeKind.Error;
                myMessage.Message = ex.Message;
                myMessage.StackTrace = ex.StackTrace;
                myMessage.Run(WindowParent);
            }
        }

        /// <summary>
        /// Rebuilds the rows: 24 zero rows first, then each "main" row overwrites its hour's
        /// Tickets and Importe. For example, a row with HORA 9, TICKETS 12 and BRUTO 345.50 finds
        /// key "09:00 - 09:59" and sets 12 and 345.50 there. HoraReducida stays "09".
        /// </summary>
        protected void Comp_Any_ToTable()
        {
            try
            {
                // Clearing first is required, because re-adding an existing hour label would break
                // the primary key.
                TTable_comp_any.Rows.Clear();
                for (int i = 0; i <= 23; i++)
                {
                    PrecreateLines(i);
                }
                // Recorremos origen y rellenamos destino
                DataRow thisRrec;

                // HORA must be a non-null int. Otherwise Field<int> throws, the catch below
                // reports it, and rows copied so far remain.
                foreach (DataRow Rrec in GetDataSourceFindById("main").DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    // The lookup key is built with the same formatter as the precreated rows, so
                    // the two must stay identical.
                    thisRrec = TTable_comp_any.Rows.Find(GetTimeSpan(Rrec.Field<int>("HORA")));

                    // A HORA outside 0 to 23 finds no row and is skipped.
                    if (thisRrec != null)
                    {
                        thisRrec.BeginEdit();
                        // A null ticket count is stored as 0.
                        if (Rrec.IsNull("TICKETS"))
                            thisRrec.SetField<int>("Tickets", 0);
                        else
                        thisRrec.SetField<int>("Tickets", Rrec.Field<int>("TICKETS"));
                        thisRrec.SetField<decimal>("Importe", Rrec.Field<decimal>("BRUTO"));
                        thisRrec.EndEdit();
                    }
                }
            }
            catch (Exception ex)
            {
                gsAbstractMessage myMessage = new gsAbstractMessage(WindowParent);
                myMessage.Kind = gsMessage.MensajeKind.Error;
                myMessage.Message = ex.Message;
                myMessage.StackTrace = ex.StackTrace;
                myMessage.Run(WindowParent);
            }
        }
        /// <summary>
        /// Adds one zero-valued row for an hour. For example, 7 gives Hora "07:00 - 07:59" and
        /// HoraReducida "07". Adding an hour already present violates the primary key, so callers
        /// clear the rows first.
        /// </summary>
        public void PrecreateLines(int value)
        {
            DataRow _row = TTable_comp_any.NewRow();
            _row.SetField<string>("Hora", GetTimeSpan(value));
            _row.SetField<int>("Tickets", 0);
            _row.SetField<decimal>("Importe", 0);
            _row.SetField<string>("HoraReducida", value.ToString("00"));
            TTable_comp_any.Rows.Add(_row);
        }

        /// <summary>
        /// Formats an hour as a label with zero padding: 5 gives "05:00 - 05:59". There is no range
        /// check, so 123 gives "123:00 - 123:59".
        /// </summary>
        public string GetTimeSpan(int value)
        {
            string result;

            result = value.ToString("00") + ":00 - " + value.ToString("00") + ":59";

            return result;
        }
    }
}
