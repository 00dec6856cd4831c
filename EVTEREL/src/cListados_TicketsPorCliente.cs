/*
 * Builds a listing page that counts paid tickets per client over a date range and shows them in a
 * grid with a total. The "main" data source runs a grouped SQL count per client code. It runs
 * first for the current month and again each time the filter button fires. FillCustomTable then
 * resolves each code against the full client table and writes code, name and count into TTable,
 * the in-memory table behind the "resultado" grid. CreateCustomTable has to run before
 * FillCustomTable, as ViewInitialized arranges, because the fill writes into TTable and looks rows
 * up by its primary key. Print and export requests are handed to the grid component.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Windows.Controls;

using pellaVo;
using pellaVo.Persistence;
using pellaVo.Abstract;
using static pellaVo.gsEnum;
using static pellaVo.gsMessage;
using pellaVo.Data;
using System.Windows;

namespace EVTEREL
{
    public class cListados_TicketsPorCliente : gsGenericData
    {
        /// <summary>
        /// Page that hosts the listing; its content canvas becomes this object's Parent, so the
        /// editors created in CreateFields are placed inside it.
        /// </summary>
        protected pListadosPage pAP;
        /// <summary>
        /// Rows shown in the grid. It is the same DataTable object as the "resultado" source's
        /// binding table, so rows added here reach the grid without copying. It stays null until
        /// CreateCustomTable runs.
        /// </summary>
        private DataTable TTable;

        /// <summary>
        /// theParent must be a Canvas, or the casts throw InvalidCastException. Everything already
        /// on that canvas is removed before the page is added, so this listing replaces whatever
        /// the canvas was showing.
        /// </summary>
        public cListados_TicketsPorCliente(object theParent)
            : base(null)
        {
            this.pAP = new pListadosPage();
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Tickets por Cliente");
            pAP.FrameOwner = (Canvas)theParent;
            pAP.EndInit();
            this.Parent = this.pAP._ContentCanvas;
            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(this.pAP);

            this.gsGenericDataKind = gsGenericDataKindEnum.Grid;

            this.HelpCaption = "Ayuda - Tickets por Cliente";
            this.HelpMessage = "HELPTICKETSPORCLIENTE";
        }

        protected override void CreateFields()
        {
            base.CreateFields();
            // The in-memory "resultado" fields use the same names as the TTable columns that
            // CreateCustomTable adds and FillCustomTable writes, so the grid editors below can
            // bind to them by name.
            this.FieldAdd("resultado", "Codigo", "DM_CODIGO_50", true, false, true);
            this.FieldAdd("resultado", "Nombre", "DM_NOMBRE_60", true, false);
            this.FieldAdd("resultado", "Unidades", "DM_NUMERIC_0DEC", false, false);

            // Editores
            // Filtro por fechas
            this.EditorAdd("main", EditorKindEnum.DateRange, "Ed_RangoFechas", null, 20, 71, 300, "", null, "DM_NOMBRE_20");
            this.EditorAdd("main", EditorKindEnum.Button, "Bt_ButtonTicketsFiltro", null, 330, 92, 70, 30, gsLanguaje.GetLanguajeString("Filtrar"), this.GetDataSourceFindById("resultado"), true, "");

            // siguiente (la LISTA)
            EditorAdd("main", EditorKindEnum.Grid, "Gr_Documentos", null, 10, 135,
                1000, 455, gsLanguaje.GetLanguajeString("Lista de Clientes"), this.GetDataSourceFindById("resultado"), true, "");
            // Column editors take the grid editor as their parent and each binds one "resultado"
            // field: Ed_CodFamilia shows Codigo, Ed_CodArticulo shows Nombre and Ed_Importe shows
            // Unidades.
            EditorAdd("main", EditorKindEnum.Text, "Ed_CodFamilia", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 170,
                100, gsLanguaje.GetLanguajeString("Cod. Cliente"), this.GetDataSourceFindById("resultado").FieldCollectionFindByName("Codigo"), "DM_CODIGO_50");
            EditorAdd("main", EditorKindEnum.Text, "Ed_CodArticulo", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 170,
                200, gsLanguaje.GetLanguajeString("Nombre cliente"), this.GetDataSourceFindById("resultado").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Importe", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210,
                110, gsLanguaje.GetLanguajeString("Tickets"), this.GetDataSourceFindById("resultado").FieldCollectionFindByName("Unidades"), "DM_NUMERIC_0DEC");

            // The footer sums the per-client ticket counts, so it equals the total number of
            // tickets that the current filter covers, labelled with the translated "Total: " text.
            this.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            this.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Total: ");

            // Links the button to the custom action that CreateActions registers under the same
            // name, so a click arrives in gda_OnDataActionExecute with that code.
            this.GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonTicketsFiltro").ActionOnClick = this.GetDataActionFindById("main").ActionCollectionFindByName("Bt_ButtonTicketsFiltro");
        }

        protected override void ViewInitialized()
        {
            base.ViewInitialized();
            // Columns and primary key must exist before the first fill, because FillCustomTable
            // clears and searches TTable; if TTable were still null the fill would throw and only
            // show a message.
            this.CreateCustomTable();
            this.FillCustomTable(null, null);
        }

        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();

            // The default filter is the whole current month, from day 1 at 00:00:00 to the last
            // day at 23:59:59. DaysInMonth supplies 28, 29, 30 or 31, so in a 30-day month the
            // range ends on day 30 at 23:59:59.
            DateRange theLocalValue = new DateRange();
            theLocalValue.FromDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1, 0, 0, 0);
            theLocalValue.ToDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month), 23, 59, 59);

            // Training users get the same query on the "training" connection. The source id stays
            // "main" in both cases, so the filter and fill code find it the same way.
            if (!cCore._TrainingUsuario)
            {
                // Counts tickets in state 'A' whose FechaCobro lies in the range, with both ends
                // inclusive. It returns one row per Cliente in ascending order, and the CLIENTE
                // and UNIDADES aliases are the column names FillCustomTable reads.
                this.QueryAdd("main", "select Cliente \"CLIENTE\", count(*) \"UNIDADES\" from td_CabecerasTicket where Estado = 'A' " +
                    "and FechaCobro >= '" + theLocalValue.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' " +
                    "and FechaCobro <= '" + theLocalValue.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' " +
                    "group by Cliente " +
                    "order by Cliente asc", "main");
            }
            else
            {
                this.QueryAdd("main", "select Cliente \"CLIENTE\", count(*) \"UNIDADES\" from td_CabecerasTicket where Estado = 'A' " +
                    "and FechaCobro >= '" + theLocalValue.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' " +
                    "and FechaCobro <= '" + theLocalValue.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' " +
                    "group by Cliente " +
                    "order by Cliente asc", "training");
            }

            // An empty query on the "internal" connection means "resultado" holds no database
            // rows; only FillCustomTable puts rows into it.
            this.QueryAdd("resultado", "", "internal");

            this.GetDataSourceFindById("resultado").ActivateDataConnection(false);
        }

        protected override void CreateActions()
        {
            base.CreateActions();

            // Acciones generales
            this.ActionAdd("main", 0, "Bt_ButtonTicketsFiltro", "Bt_ButtonTicketsFiltro", ToolBarAction.Custom, "main");
        }

        protected override void CreateToolBar()
        {
            base.CreateToolBar();
        }

        /// <summary>
        /// Among custom actions only the filter code is handled; any other custom code does nothing
        /// and is not passed to the base class. All non-custom actions go to the base
        /// implementation.
        /// </summary>
        public override void gda_OnDataActionExecute(gsAction gsA)
        {
            switch (gsA.Action)
            {
                case ToolBarAction.Custom:
                    switch (gsA.Codigo)
                    {
                        case "Bt_ButtonTicketsFiltro":
                            // The range comes from the date editor, and the cast requires that
                            // editor to return a DateRange.
                            DateRange theLocalValue = (DateRange)GetDataViewFindById("main").EditorCollectionFindByName("Ed_RangoFechas").GetCurrentValue();
                            // AllDates drops both FechaCobro bounds, so every ticket in state 'A'
                            // is counted.
                            if (theLocalValue.AllDates)
                            {
                                gsGenericDataSource theDataSource1 = GetDataSourceFindById("main");
                                // The connection is closed before the Query text changes and
                                // reactivated after it, so the grouped rows are loaded again with
                                // the new query.
                                theDataSource1.CloseDataConnection();
                                theDataSource1.Query = "select Cliente \"CLIENTE\", count(*) \"UNIDADES\" from td_CabecerasTicket where Estado = 'A'" +
                                    "group by Cliente " +
                                    "order by Cliente asc";
                                theDataSource1.ActivateDataConnection(false);
                            }
                            else
                            {
                                gsGenericDataSource theDataSource2 = GetDataSourceFindById("main");
                                theDataSource2.CloseDataConnection();
                                // Same grouping as in CreateDataConnection, with the bounds taken
                                // from the editor's FromDate and ToDate.
                                theDataSource2.Query = "select Cliente \"CLIENTE\", count(*) \"UNIDADES\" from td_CabecerasTicket where Estado = 'A' " +
                                    "and FechaCobro >= '" + theLocalValue.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' " +
                                    "and FechaCobro <= '" + theLocalValue.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' " +
                                    "group by Cliente " +
                                    "order by Cliente asc";
                                theDataSource2.ActivateDataConnection(false);
                            }

                            // Rebuilds the grid rows from the reloaded counts; without it TTable
                            // would keep the previous results.
                            this.FillCustomTable(null, null);
                            break;
                    }
                    break;

                default:
                    base.gda_OnDataActionExecute(gsA);
                    break;
            }
        }

        /// <summary>
        /// Adds the result columns to the "resultado" table and makes Codigo its primary key. Any
        /// exception is shown in an Information message rather than rethrown.
        /// </summary>
        protected void CreateCustomTable()
        {
            try
            {
                DataColumn dColumn;

                DataColumn[] Keys = new DataColumn[1];

                // TTable takes the grid's own DataTable, so the columns added here become the
                // grid's data columns.
                this.TTable = this.GetDataSourceFindById("resultado").DatabaseTable.BindingSource.TheDataTable;

                dColumn = new DataColumn();
                dColumn.Caption = gsLanguaje.GetLanguajeString("Codigo");
                dColumn.ColumnName = "Codigo";
                // Codigo may not be null and must be unique. For that reason the empty code used
                // for unmatched clients can exist in one row at most.
                dColumn.AllowDBNull = false;
                dColumn.ColumnMapping = MappingType.Hidden;
                dColumn.Unique = true;
                this.TTable.Columns.Add(dColumn);
                Keys[0] = dColumn;

                dColumn = new DataColumn();
                dColumn.Caption = gsLanguaje.GetLanguajeString("Nombre");
                dColumn.ColumnName = "Nombre";
                dColumn.AllowDBNull = true;
                dColumn.ColumnMapping = MappingType.Hidden;
                this.TTable.Columns.Add(dColumn);

                dColumn = new DataColumn();
                dColumn.Caption = gsLanguaje.GetLanguajeString("Unidades");
                dColumn.ColumnName = "Unidades";
                dColumn.AllowDBNull = true;
                dColumn.ColumnMapping = MappingType.Hidden;
                // Int32 matches the Field<int> reads and the additions in FillCustomTable; Codigo
                // and Nombre keep the default string type.
                dColumn.DataType = Type.GetType("System.Int32");
                this.TTable.Columns.Add(dColumn);

                // Rows.Find on TTable searches this key, and without a primary key it throws.
                this.TTable.PrimaryKey = Keys;
            }
            catch (System.Exception ex)
            {
                new gsAbstractMessage(this.WindowParent) { Kind = MensajeKind.Information, Message = ex.Message, StackTrace = ex.StackTrace }.Run(this.WindowParent);
            }
        }

        /// <summary>
        /// Rebuilds TTable from the grouped rows of "main". Each client code is looked up in the
        /// full client table: a known client gets a row with its own code, name and count. All
        /// unknown codes add into one row with an empty code and the translated "VENTAS CONTADO"
        /// name. Errors are shown in a message and not rethrown.
        /// </summary>
        protected void FillCustomTable(string t1, string t2)
        {
            try
            {
                // Vaciar tabla
                this.TTable.Rows.Clear();

                // Vamos por los tickets agrupados por cliente
                gsGenericDataSource dsResultado = this.GetDataSourceFindById("main");

                // Clientes
                gsGenericDataSource dsClientes = new gsGenericDataSource(this.WindowParent);
                // A temporary source on the "main" connection loads every client so codes can be
                // resolved in memory instead of one query per row.
                dsClientes.ConnectionId = "main";
                dsClientes.Query = "select * from tm_Clientes";
                dsClientes.ActivateDataConnection(false);

                // Example: grouped rows C1:3, X:2 and Y:4, with only C1 present in tm_Clientes,
                // give a C1 row with its name and 3, plus the empty-code row with 6.
                foreach (DataRow R in dsResultado.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    // Buscamos el cliente
                    DataRow R1 = dsClientes.DatabaseTable.BindingSource.TheDataTable.Rows.Find(R.Field<string>("CLIENTE"));
                    // R1 is null when CLIENTE has no match in tm_Clientes. Rows.Find needs a
                    // primary key on that loaded table; without one it throws, and the catch shows
                    // the message.
                    if (R1 != null)
                    {
                        // The lookup uses the client's own Codigo. An existing row has the count
                        // added to it; otherwise a new row is created.
                        DataRow R2 = this.TTable.Rows.Find(R1.Field<string>("Codigo"));
                        if (R2 == null)
                        {
                            DataRow R3 = this.TTable.NewRow();
                            R3.SetField("Codigo", R1.Field<string>("Codigo"));
                            R3.SetField("Nombre", R1.Field<string>("Nombre"));
                            R3.SetField("Unidades", R.Field<int>("UNIDADES"));
                            this.TTable.Rows.Add(R3);

                        }
                        else
                        {
                            // BeginEdit and EndEdit wrap the read of the current count and the
                            // write of the new total as a single edit of the row.
                            R2.BeginEdit();
                            int iUnidades = R2.Field<int>("Unidades");
                            R2.SetField("Unidades", iUnidades + R.Field<int>("UNIDADES"));
                            R2.EndEdit();
                        }
                    }
                    else
                    {
                        // All unmatched codes share the row keyed by the empty string, and that
                        // row is created on first use.
                        DataRow R3 = this.TTable.Rows.Find("");
                        if (R3 == null)
                        {
                            DataRow R4 = this.TTable.NewRow();
                            R4.SetField("Codigo", "");
                            R4.SetField("Nombre", gsLanguaje.GetLanguajeString("VENTAS CONTADO"));
                            R4.SetField("Unidades", R.Field<int>("UNIDADES"));
                            this.TTable.Rows.Add(R4);
                        }
                        else
                        {
                            R3.BeginEdit();
                            int iUnidades = R3.Field<int>("Unidades");
                            R3.SetField("Unidades", iUnidades + R.Field<int>("UNIDADES"));
                            R3.EndEdit();
                        }
                    }
                }

                // Destruimos data sources de busqueda
                dsClientes.CloseDataConnection();
                // Destroy releases the temporary client source once every grouped row has been
                // processed.
                dsClientes.Destroy();
                dsClientes = null;
            }
            catch (System.Exception ex)
            {
                new gsAbstractMessage(this.WindowParent) { Kind = MensajeKind.Information, Message = ex.Message, StackTrace = ex.StackTrace }.Run(this.WindowParent);
            }
        }

        /// <summary>
        /// Maps a command string to a grid operation: "0" does nothing, "1" prints, "2" exports to
        /// Excel and "3" exports to PDF. Any other string is ignored.
        /// </summary>
        public void Command_Generic(string command)
        {
            switch (command)
            {
                case "0":
                    break;

                case "1":
                    this.Command_Print();
                    break;

                case "2":
                    this.Command_ExportExcel();
                    break;

                case "3":
                    this.Command_ExportPDF();
                    break;
            }
        }

        /// <summary>
        /// Print and both exports call the component behind the Gr_Documentos editor, cast to
        /// gsAbstractEditGrid, so they act on the rows the grid is showing.
        /// </summary>
        public void Command_Print()
        {
            ((gsAbstractEditGrid)this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference).Command_Print();
        }

        public void Command_ExportExcel()
        {
            ((gsAbstractEditGrid)this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference).Command_Excel();
        }

        public void Command_ExportPDF()
        {
            ((gsAbstractEditGrid)this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference).Command_PDF();
        }
    }
}
