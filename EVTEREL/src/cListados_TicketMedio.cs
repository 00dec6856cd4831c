/*
 * Builds an average-ticket report page with a date-range editor, a filter button and a grid. The
 * "main" source runs a single-row SQL aggregate summing Comensales and Importe over
 * td_CabecerasTicket rows whose Estado is 'A', by default limited to the current month. The
 * "resultado" source has an empty internal query. CreateCustomTable adds its columns by hand, and
 * FillCustomTable copies each "main" row into it, adding TM as Importe divided by Comensales. The
 * filter button rewrites the "main" SQL for the chosen range, reloads it and refills "resultado",
 * while print and export commands are passed on to the grid component.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.Persistence;
using pellaVo.WPF;
using static pellaVo.gsEnum;
using static pellaVo.gsMessage;

namespace EVTEREL
{
    public class cListados_TicketMedio : gsGenericData
    {

        /// <summary>
        /// Page that hosts this screen. It is created in the constructor, and its content canvas
        /// becomes this object's Parent.
        /// </summary>
        protected pListadosPage pAP;
        /// <summary>
        /// DataTable behind the "resultado" binding source. It is assigned only in
        /// CreateCustomTable, so FillCustomTable depends on that having run first.
        /// </summary>
        private DataTable TTable;

        /// <summary>
        /// theParent must be a Canvas, otherwise the casts throw. The page is configured between
        /// BeginInit and EndInit, and its inner canvas, not theParent, becomes Parent.
        /// </summary>
        public cListados_TicketMedio(object theParent)
            : base(null)
        {
            pAP = new pListadosPage();
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Ticket Medio");
            pAP.FrameOwner = (Canvas)theParent;
            pAP.EndInit();
            // From here on, this object's Parent is the page's content canvas and no longer the
            // canvas that was passed in.
            this.Parent = pAP._ContentCanvas;

            /* Mov */
            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(pAP);
            this.gsGenericDataKind = gsEnum.gsGenericDataKindEnum.Grid;

            /* Ayuda */
            HelpCaption = "Ayuda - Ticket Medio";
            HelpMessage = "HELPTICKETMEDIO";
        }

        #region Overrides de la clase
        /// <summary>
        /// Declares the three "resultado" fields, whose names must match the DataColumns added in
        /// CreateCustomTable. It then lays out the main view: the date range, the filter button and
        /// a grid with one column per field.
        /// </summary>
        protected override void CreateFields()
        {
            base.CreateFields();

            /********************************************
             *           Datos del resultado
             ********************************************/

            FieldAdd("resultado", "Importe", "DM_MONEY", true, false, true);
            FieldAdd("resultado", "Comensales", "DM_NUMERIC_0DEC", true, false);
            FieldAdd("resultado", "TM", "DM_MONEY", false, false);

            /********************************************
             *          VIEW MAIN
             ********************************************/


            EditorAdd("main", EditorKindEnum.DateRange, "Ed_RangoFechas", null, 20, 71, 300, "", null, "DM_NOMBRE_20");
            // The button is bound to the "resultado" source; clicking it is routed to the action
            // wired further down.
            EditorAdd("main", EditorKindEnum.Button, "Bt_ButtonTicketsFiltro", null, 330, 92, 70, 30, gsLanguaje.GetLanguajeString("Filtrar"), GetDataSourceFindById("resultado"), true, "");


            EditorAdd("main", EditorKindEnum.Grid, "Gr_Documentos", null, 10, 135, 1000, 455, gsLanguaje.GetLanguajeString("Ticket Medio"), GetDataSourceFindById("resultado"), true, "");
            // The grid columns go by the names shown here: Ed_CodFamilia displays Importe,
            // Ed_CodArticulo displays Comensales, and Ed_Importe displays TM.
            EditorAdd("main", EditorKindEnum.Text, "Ed_CodFamilia", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"),
                50, 170, 100, gsLanguaje.GetLanguajeString("Importe"), GetDataSourceFindById("resultado").FieldCollectionFindByName("Importe"), "DM_MONEY");
            EditorAdd("main", EditorKindEnum.Text, "Ed_CodArticulo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"),
                50, 170, 200, gsLanguaje.GetLanguajeString("Comensales"), GetDataSourceFindById("resultado").FieldCollectionFindByName("Comensales"), "DM_NUMERIC_0DEC");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Importe", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 110, gsLanguaje.GetLanguajeString("Ticket Medio"), GetDataSourceFindById("resultado").FieldCollectionFindByName("TM"), "DM_MONEY");
            // Gives the TM column a summed footer prefixed with the translated "Total: " literal.
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Total: ");
            // Links the button to the action registered under the same name in CreateActions. The
            // lookup is by name, so the two strings must stay identical.
            GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonTicketsFiltro").ActionOnClick = GetDataActionFindById("main").ActionCollectionFindByName("Bt_ButtonTicketsFiltro");
        }
        /// <summary>
        /// Order matters: CreateCustomTable sets TTable and adds the columns, and only then can
        /// FillCustomTable copy the "main" result into it. Reversed, Rows.Clear would hit a null
        /// TTable and end up in the error message.
        /// </summary>
        protected override void ViewInitialized()
        {
            base.ViewInitialized();
            CreateCustomTable();
            FillCustomTable(null, null);
        }
        /// <summary>
        /// The default range covers the whole current month. In a 30-day month, for example, it
        /// runs from day 1 at 00:00:00 to day 30 at 23:59:59, because DaysInMonth supplies the last
        /// day.
        /// </summary>
        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();

            DateRange range = new DateRange();
            range.FromDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1, 0, 0, 0);
            range.ToDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month), 23, 59, 59);

            // Both branches build the same SQL. Only the last QueryAdd argument changes, "main"
            // for normal users and "training" when cCore._TrainingUsuario is set.
            if (cCore._TrainingUsuario == false)
            {
                // With no GROUP BY the query returns exactly one row. If no ticket matches, SQL
                // SUM gives NULL for both columns, which FillCustomTable has to tolerate.
                QueryAdd("main", "select sum(Comensales) \"COMENSALES\", sum(Importe) \"IMPORTE\" from td_CabecerasTicket where Estado = 'A' "
                    + "and FechaCobro >= '" + range.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' "
                    + "and FechaCobro <= '" + range.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' ", "main");
            }
            else
            {
                QueryAdd("main", "select sum(Comensales) \"COMENSALES\", sum(Importe) \"IMPORTE\" from td_CabecerasTicket where Estado = 'A' "
                    + "and FechaCobro >= '" + range.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' "
                    + "and FechaCobro <= '" + range.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' ", "training");
            }

            QueryAdd("resultado", ""/* Lo llenaremos por codigo mediante un datatable externo a través de un sobreescritura de viewinitialized */ , "internal");
            // The "resultado" connection is activated right after its empty query is registered,
            // which gives CreateCustomTable a DataTable to add columns to.
            GetDataSourceFindById("resultado").ActivateDataConnection(false);
        }

        #region Actiones y barras de herramientas
        /// <summary>
        /// Registers the custom filter action on the "main" action set. Its name is what
        /// CreateFields uses to find it for the button.
        /// </summary>
        protected override void CreateActions()
        {
            base.CreateActions();
            /********************************************
             *          Acciones
             ********************************************/
            ActionAdd("main", 0, "Bt_ButtonTicketsFiltro", "Bt_ButtonTicketsFiltro", gsEnum.ToolBarAction.Custom, "main");
        }
        protected override void CreateToolBar()
        {
            base.CreateToolBar();
        }
        /// <summary>
        /// Custom actions other than the filter code do nothing and are not passed to the base
        /// class. Every non-custom action goes to the base handler.
        /// </summary>
        public override void gda_OnDataActionExecute(gsAction gsA)
        {
            switch (gsA.Action)
            {
                case ToolBarAction.Custom:
                    switch (gsA.Codigo)
                    {
                        case "Bt_ButtonTicketsFiltro":
                            // The editor's current value is cast directly to DateRange. When
                            // AllDates is set, the query is rebuilt without any FechaCobro
                            // condition.
                            DateRange range = (DateRange)GetDataViewFindById("main").EditorCollectionFindByName("Ed_RangoFechas").GetCurrentValue();
                            if (range.AllDates)
                            {
                                gsGenericDataSource dstemp = GetDataSourceFindById("main");
                                // The connection is closed before Query is replaced and reopened
                                // afterwards, so the new SQL is the one that runs.
                                dstemp.CloseDataConnection();
                                dstemp.Query = "select sum(Comensales) \"COMENSALES\", sum(Importe) \"IMPORTE\" from td_CabecerasTicket where Estado = 'A'";
                                dstemp.ActivateDataConnection(false);
                            }
                            else
                            {
                                gsGenericDataSource dstemp = GetDataSourceFindById("main");
                                dstemp.CloseDataConnection();
                                // The dates are embedded as 'yyyy-MM-dd HH:mm:ss' literals, the
                                // same format CreateDataConnection uses for the default month.
                                dstemp.Query = "select sum(Comensales) \"COMENSALES\", sum(Importe) \"IMPORTE\" from td_CabecerasTicket where Estado = 'A' "
                                    + "and FechaCobro >= '" + range.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' "
                                    + "and FechaCobro <= '" + range.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' ";
                                dstemp.ActivateDataConnection(false);
                            }
                            // Refills the result table from the freshly reloaded "main" data, so
                            // the grid shows totals for the new range.
                            FillCustomTable(null, null);
                            break;
                    }
                    break;

                default:
                    base.gda_OnDataActionExecute(gsA);
                    break;
            }
        }
        #endregion

        #region Tabla de resultado
        /* Tenemos una tabla creada desde SQL con los totales de tickets y otra en C# para el resultado final,
         * con el importe, los comensales y el ticket medio calculado para cada fila.
         * 
         * Para llenarla hay que hacer un select según el rango de fechas que nos presente el EditorItem Ed_RangoFechas */
        protected void CreateCustomTable()
        {
            // Each column is nullable, so NULL sums can be stored, and its names match the field
            // names in CreateFields. Because Columns.Add rejects a duplicate name, a second call
            // would fail and be shown through the catch block as an error message.
            try
            {
                /* Tmenemos que añadir, de manera manual, todos los campos del origen de datos anterior y añadir el nuevo */
                this.TTable = GetDataSourceFindById("resultado").DatabaseTable.BindingSource.TheDataTable;
                DataColumn dc;
                dc = new DataColumn();
                dc.Caption = gsLanguaje.GetLanguajeString("Importe");
                dc.ColumnName = "Importe";
                dc.AllowDBNull = true;
                dc.ColumnMapping = System.Data.MappingType.Hidden;
                // Importe and TM are Decimal and Comensales is Int32, the same types
                // FillCustomTable reads from the SQL row.
                dc.DataType = System.Type.GetType("System.Decimal");
                TTable.Columns.Add(dc);

                dc = new DataColumn();
                dc.Caption = gsLanguaje.GetLanguajeString("Comensales");
                dc.ColumnName = "Comensales";
                dc.AllowDBNull = true;
                dc.ColumnMapping = System.Data.MappingType.Hidden;
                dc.DataType = System.Type.GetType("System.Int32");
                TTable.Columns.Add(dc);

                dc = new DataColumn();
                dc.Caption = gsLanguaje.GetLanguajeString("Ticket Medio");
                dc.ColumnName = "TM";
                dc.AllowDBNull = true;
                dc.ColumnMapping = System.Data.MappingType.Hidden;
                dc.DataType = System.Type.GetType("System.Decimal");
                TTable.Columns.Add(dc);
            }
            catch (Exception ex)
            {
                // Any failure while adding columns is shown to the user as an error message,
                // together with its stack trace, and is not rethrown.
                gsAbstractMessage gsam = new gsAbstractMessage(this.WindowParent);
                gsam.Kind = MensajeKind.Error;
                gsam.Message = ex.Message;
                gsam.StackTrace = ex.StackTrace;
                gsam.Run(this.WindowParent);
            }
        }
        /// <summary>
        /// Rebuilds TTable from scratch on every call, producing one output row per row of the
        /// "main" aggregate.
        /// </summary>
        protected void FillCustomTable(string t1, string t2)
        {
            try
            {
                // Clearing first makes each filter replace the previous result instead of
                // appending another row.
                this.TTable.Rows.Clear();
                gsGenericDataSource ds = GetDataSourceFindById("main");
                DataRow dr;

                foreach (DataRow idr in ds.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    dr = this.TTable.NewRow();
                    // The nullable reads copy NULL sums across as empty cells rather than
                    // throwing.
                    dr.SetField("Importe", idr.Field<decimal?>("IMPORTE"));
                    dr.SetField("Comensales", idr.Field<int?>("COMENSALES"));
                    
                    try
                    {
                        // TM = Importe / Comensales, so for example 450.00 across 18 diners gives
                        // 25.00. A NULL Importe, a NULL Comensales (.Value on a null int?) or zero
                        // diners throws, and TM is then set to 0.
                        dr.SetField("TM", idr.Field<decimal>("IMPORTE") / (decimal)idr.Field<int?>("COMENSALES").Value);
                    }
                    catch
                    {
                        dr.SetField("TM", 0m);
                    }
                    
                    this.TTable.Rows.Add(dr);
                }
            }
            catch (Exception ex)
            {
                // Errors outside the TM calculation abort the refill and are reported the same way
                // as in CreateCustomTable.
                gsAbstractMessage gsam = new gsAbstractMessage(this.WindowParent);
                gsam.Kind = MensajeKind.Error;
                gsam.Message = ex.Message;
                gsam.StackTrace = ex.StackTrace;
                gsam.Run(this.WindowParent);
            }
        }
        #endregion

        #region Commands: estandar EVTEREL

        /* 0 : Vender actualmente
         * 1 : Imprimir 
         * 2 : Exportar a excel
         * 3 : Exportar a PDF
         * */
        public void Command_Generic(string command)
        {
            // Codes "1" to "3" dispatch to print, Excel or PDF. Code "0" and any unrecognised code
            // do nothing.
            switch (command)
            {
                case "0": 
                    /* Vender actualmente, por el momento no */ 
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
        /// All three commands cast the Gr_Documentos editor's ComponentReference to
        /// gsAbstractEditGrid and call the matching grid command on it.
        /// </summary>
        public void Command_Print()
        {
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference).Command_Print();
        }
        public void Command_ExportExcel()
        {
            ((gsAbstractEditGrid)this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference).Command_Excel();
        }
        public void Command_ExportPDF()
        {
            ((gsAbstractEditGrid)this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference).Command_PDF();
        }
        #endregion

        #endregion
    }
}
