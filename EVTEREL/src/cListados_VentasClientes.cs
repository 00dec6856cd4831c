/*
 * Builds a "sales by customer" listing: the total of active tickets per customer over a date
 * range, shown in a grid with a summed total column. The constructor places a listing page into
 * the given Canvas. The framework overrides define three pieces: the "main" query that sums
 * td_CabecerasTicket amounts per Cliente, an in-memory "resultado" source, and the grid and filter
 * editors bound to "resultado". FillCustomTable joins the "main" rows with tm_Clientes and copies
 * them into the "resultado" table, which is what the grid shows. The filter button rebuilds the
 * "main" query from the chosen dates and calls FillCustomTable again.
 */
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using static pellaVo.gsEnum;
using pellaVo.Persistence;
using System;
using System.Data;
using System.Windows.Controls;

namespace EVTEREL
{
    public class cListados_VentasClientes : gsGenericData
    {
        protected pListadosPage pAP;
        /// <summary>
        /// Data table of the "resultado" source. CreateCustomTable sets it and gives it its
        /// columns, and FillCustomTable fills it.
        /// </summary>
        private DataTable TTable;
        #region Constructors

        /// <summary>
        /// theParent must be a Canvas, or the casts throw InvalidCastException. Anything already in
        /// that Canvas is removed before the listing page is added.
        /// </summary>
        public cListados_VentasClientes(object theParent) : base(null)
        {
            pAP = new pListadosPage();
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Ventas por Cliente");
            pAP.FrameOwner = (Canvas)theParent;
            pAP.EndInit();
            // The editors created later are placed on the page's content canvas, not on the outer
            // Canvas.
            Parent = pAP._ContentCanvas;
            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(pAP);

            gsGenericDataKind = gsGenericDataKindEnum.Grid;
            HelpCaption = "Ayuda - Ventas por Cliente";
            HelpMessage = "HELPVENTASPORCLIENTE";
        }

        #endregion Constructors

        #region Construccion Objetos Generica
        protected override void CreateFields()
        {
            base.CreateFields();
            // The "resultado" fields match the columns that CreateCustomTable adds by name, so the
            // grid columns can bind to them.
            FieldAdd("resultado", "Codigo", "DM_CODIGO_50", true, false, true);
            FieldAdd("resultado", "Nombre", "DM_NOMBRE_60", true, false);
            FieldAdd("resultado", "Importe", "DM_MONEY", false, false);

            //Filtros
            EditorAdd("main", EditorKindEnum.DateRange, "Ed_RangoFechas", null, 20, 71, 300, "", null, "DM_NOMBRE_20");
            EditorAdd("main", EditorKindEnum.Button, "Bt_ButtonTicketsFiltro", null, 330, 92, 70, 30, gsLanguaje.GetLanguajeString("Filtrar"), GetDataSourceFindById("resultado"), true, "");

            // The grid and its three columns are bound to "resultado", not to the "main" query, so
            // they show only what FillCustomTable writes.
            EditorAdd("main", EditorKindEnum.Grid, "Gr_Documentos", null, 10, 135, 1000, 455, gsLanguaje.GetLanguajeString("Lista de Clientes"), GetDataSourceFindById("resultado"), true, "");
            EditorAdd("main", EditorKindEnum.Text, "Ed_CodFamilia", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 170, 100, gsLanguaje.GetLanguajeString("Cod. Cliente"), GetDataSourceFindById("resultado").FieldCollectionFindByName("Codigo"), "DM_CODIGO_50");
            EditorAdd("main", EditorKindEnum.Text, "Ed_CodArticulo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 170, 200, gsLanguaje.GetLanguajeString("Nombre cliente"), GetDataSourceFindById("resultado").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Importe", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 110, gsLanguaje.GetLanguajeString("Total"), GetDataSourceFindById("resultado").FieldCollectionFindByName("Importe"), "DM_MONEY");

            // The Importe column shows a footer that sums its values, labelled with the translated
            // "Total: ".
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ColumnOperationKind = pellaVo.Persistence.gsEditor.ColumnOperationKindEnum.Sum;
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Total: ");

            // Ties the button click to the custom action with the same name;
            // gda_OnDataActionExecute handles it by matching on that code.
            GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonTicketsFiltro").ActionOnClick = GetDataActionFindById("main").ActionCollectionFindByName("Bt_ButtonTicketsFiltro");
        }

        /// <summary>
        /// Order matters here: the columns and primary key must exist before FillCustomTable, which
        /// looks rows up with Rows.Find.
        /// </summary>
        protected override void ViewInitialized()
        {
            base.ViewInitialized();
            CreateCustomTable();
            FillCustomTable();
        }

        /// <summary>
        /// The first load covers the current calendar month. It starts on day 1 at 00:00:00 and
        /// ends on the last day at 23:59:59. A 30-day month gives day 30, because DaysInMonth picks
        /// the last day.
        /// </summary>
        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();
            DateRange range = new DateRange();
            range.FromDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1, 0, 0, 0);
            range.ToDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month), 23, 59, 59);
            // The same query text runs on the "main" connection or the "training" connection,
            // depending on cCore._TrainingUsuario.
            if (!cCore._TrainingUsuario)
                QueryAdd("main", "select Cliente \"CLIENTE\", convert(numeric(18,3), sum (Importe)) \"IMPORTE\" from td_CabecerasTicket where Estado = 'A'" +
                          " and FechaCobro >= '" + range.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + range.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' group by Cliente order by Cliente asc", "main");
            else
                QueryAdd("main", "select Cliente \"CLIENTE\", convert(numeric(18,3), sum (Importe)) \"IMPORTE\" from td_CabecerasTicket where Estado = 'A'" +
                          " and FechaCobro >= '" + range.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + range.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' group by Cliente order by Cliente asc", "training");
            // "resultado" has no SQL of its own. It runs on the "internal" connection, and its
            // table is filled by code.
            QueryAdd("resultado", "", "internal");
            GetDataSourceFindById("resultado").ActivateDataConnection(false);
        }

        protected override void CreateActions()
        {
            base.CreateActions();

            // Registers the filter button as a Custom toolbar action on "main"; its code is the
            // string that gda_OnDataActionExecute switches on.
            ActionAdd("main", 0, "Bt_ButtonTicketsFiltro", "Bt_ButtonTicketsFiltro", ToolBarAction.Custom, "main");
        }

        protected override void CreateToolBar()
        {
            base.CreateToolBar();
        }
        #endregion

        /// <summary>
        /// Only the Custom action with code "Bt_ButtonTicketsFiltro" is handled here. Other Custom
        /// codes do nothing, and every other action kind goes to the base class.
        /// </summary>
        public override void gda_OnDataActionExecute(gsAction gsA)
        {
            switch (gsA.Action)
            {
                case ToolBarAction.Custom:
                    switch (gsA.Codigo)
                    {
                        case ("Bt_ButtonTicketsFiltro"):
                            // The date-range editor returns a DateRange. When AllDates is set, the
                            // date limits are left out of the query completely.
                            DateRange range = (DateRange)GetDataViewFindById("main").EditorCollectionFindByName("Ed_RangoFechas").GetCurrentValue();

                            if (range.AllDates)
                            {
                                gsGenericDataSource sDataParent = GetDataSourceFindById("main");
                                // The connection is closed before its Query is replaced, then
                                // reactivated so the new SQL is run.
                                sDataParent.CloseDataConnection();
                                sDataParent.Query = "select Cliente \"CLIENTE\", convert(numeric(18,3), sum (Importe)) \"IMPORTE\" from td_CabecerasTicket where Estado = 'A'group by Cliente order by Cliente asc";
                                sDataParent.ActivateDataConnection(false);
                            }
                            else
                            {
                                gsGenericDataSource sDataParent = GetDataSourceFindById("main");
                                sDataParent.CloseDataConnection();
                                sDataParent.Query = "select Cliente \"CLIENTE\", convert(numeric(18,3), sum (Importe)) \"IMPORTE\" from td_CabecerasTicket where Estado = 'A'" +
                                    " and FechaCobro >= '" + range.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + range.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' group by Cliente order by Cliente asc";

                                sDataParent.ActivateDataConnection(false);
                            }
                            // The grid shows "resultado", not "main", so it only changes after the
                            // new "main" rows are copied across.
                            FillCustomTable();
                            break;
                    }
                    break;

                default:
                    base.gda_OnDataActionExecute(gsA);
                    break;
            }
        }

        #region METODOS

        /// <summary>
        /// Run once per view, from ViewInitialized. Running it again would add the same column
        /// names a second time, which throws; the catch below would then show that as an error
        /// message.
        /// </summary>
        protected void CreateCustomTable()
        {
            try
            {
                DataColumn col;
                DataColumn[] primaryKey = new DataColumn[1];
                // The columns go into the table that the "resultado" binding source already holds,
                // so the grid sees them without rebinding.
                TTable = GetDataSourceFindById("resultado").DatabaseTable.BindingSource.TheDataTable;

                col = new DataColumn();
                col.Caption = gsLanguaje.GetLanguajeString("Codigo");
                col.ColumnName = "Codigo";
                col.AllowDBNull = false;
                col.ColumnMapping = MappingType.Hidden;
                // Codigo is non-null, unique and the single primary-key column. FillCustomTable
                // depends on this to merge amounts through Rows.Find.
                col.Unique = true;
                TTable.Columns.Add(col);
                primaryKey[0] = col;

                col = new DataColumn();
                col.Caption = gsLanguaje.GetLanguajeString("Nombre");
                col.ColumnName = "Nombre";
                col.AllowDBNull = true;
                col.ColumnMapping = MappingType.Hidden;
                TTable.Columns.Add(col);

                col = new DataColumn();
                col.Caption = gsLanguaje.GetLanguajeString("Importe");
                col.ColumnName = "Importe";
                col.AllowDBNull = true;
                col.ColumnMapping = MappingType.Hidden;
                // Importe is typed decimal so that Field<decimal> reads and SetField<decimal>
                // writes in FillCustomTable work on it.
                col.DataType = System.Type.GetType("System.Decimal");
                TTable.Columns.Add(col);

                TTable.PrimaryKey = primaryKey;
            }
            catch (Exception ex)
            {
                // An error is shown to the user as a message and is not thrown, so the view still
                // opens.
                new gsAbstractMessage(WindowParent)
                {
                    Kind = pellaVo.gsMessage.MensajeKind.Error,
                    Message = ex.Message,
                    StackTrace = ex.StackTrace
                }.Run(WindowParent);
            }
        }

        /// <summary>
        /// Rebuilds "resultado" from scratch each time: all rows are cleared and then rebuilt from
        /// the current "main" rows. The customer list is read again on every call.
        /// </summary>
        protected void FillCustomTable(string t1 = null, string t2 = null)
        {
            try
            {
                TTable.Rows.Clear();
                gsGenericDataSource sVentas = GetDataSourceFindById("main");

                gsGenericDataSource sClientes = new gsGenericDataSource(WindowParent);
                sClientes.ConnectionId = "main";
                sClientes.Query = "select * from tm_Clientes";
                sClientes.ActivateDataConnection(false);

                DataRow clienteRow, row, row2;
                decimal orig_importe;
                DataRow row3;
                DataRow row4;
                decimal orig_importe2;
                foreach (DataRow ventaRow in sVentas.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    // Each sale's CLIENTE value is looked up by key in the full tm_Clientes table,
                    // which a temporary data source loads on the "main" connection.
                    clienteRow = sClientes.DatabaseTable.BindingSource.TheDataTable.Rows.Find(ventaRow.Field<string>("CLIENTE"));

                    if (clienteRow != null)
                    {
                        // Known customers are keyed by their tm_Clientes Codigo. A new code adds a
                        // row; an existing code has the sale's IMPORTE added to it.
                        row = TTable.Rows.Find(clienteRow.Field<string>("Codigo"));
                        if (row == null)
                        {
                            row2 = TTable.NewRow();
                            row2.SetField<string>("Codigo", clienteRow.Field<string>("Codigo"));
                            row2.SetField<string>("Nombre", clienteRow.Field<string>("Nombre"));
                            row2.SetField<decimal>("Importe", ventaRow.Field<decimal>("IMPORTE"));
                            TTable.Rows.Add(row2);
                        }
                        else
                        {
                            row.BeginEdit();
                            orig_importe = row.Field<decimal>("Importe");
                            row.SetField<decimal>("Importe", orig_importe + ventaRow.Field<decimal>("IMPORTE"));
                            row.EndEdit();
                        }
                    }
                    else
                    {
                        // Sales whose CLIENTE has no match in tm_Clientes all merge into one row
                        // with an empty Codigo, named with the translated "VENTAS CONTADO". For
                        // example, two unmatched customers with 10.000 and 5.500 give one row of
                        // 15.500.
                        row3 = TTable.Rows.Find("");
                        if (row3 == null)
                        {
                            row4 = TTable.NewRow();
                            row4.SetField<string>("Codigo", "");
                            row4.SetField<string>("Nombre", gsLanguaje.GetLanguajeString("VENTAS CONTADO"));
                            row4.SetField<decimal>("Importe", ventaRow.Field<decimal>("IMPORTE"));
                            TTable.Rows.Add(row4);
                        }
                        else
                        {
                            row3.BeginEdit();
                            orig_importe2 = row3.Field<decimal>("Importe");
                            row3.SetField<decimal>("Importe", orig_importe2 + ventaRow.Field<decimal>("IMPORTE"));
                            row3.EndEdit();
                        }
                    }
                }
                // The temporary customer source is closed and destroyed once the loop ends, so it
                // does not stay open.
                sClientes.CloseDataConnection();
                sClientes.Destroy();
                sClientes = null;
            }
            catch (Exception ex)
            {
                new gsAbstractMessage(WindowParent)
                {
                    Kind = pellaVo.gsMessage.MensajeKind.Error,
                    Message = ex.Message,
                    StackTrace = ex.StackTrace
                }.Run(WindowParent);
            }
        }

        /// <summary>
        /// "1" prints, "2" exports to Excel, and "3" exports to PDF. Any other string does nothing.
        /// </summary>
        public void Command_Generic(string command)
        {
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

        /// <summary>
        /// Passes the call on to the grid control behind the "Gr_Documentos" editor. The other two
        /// export commands below do the same.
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
        #endregion
    }
}
