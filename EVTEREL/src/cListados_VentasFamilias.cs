/*
 * Builds a listing page that totals sold units and amounts per article family over a date range.
 * The "main" data source sums units and line totals per article from ticket lines joined to their
 * paid ticket headers. It runs first for the current month and again each time the filter button
 * fires. FillCustomTable maps each article to its family through the full article and family
 * tables and accumulates code, name, units and amount into TTable, the in-memory table behind the
 * "resultado" grid. CreateCustomTable must run before FillCustomTable, as ViewInitialized
 * arranges, because the fill relies on TTable and its primary key. Print and export requests are
 * handed to the grid component.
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
using pellaVo.Abstract;
using System.Windows;

namespace EVTEREL
{
    public class cListados_VentasFamilias : gsGenericData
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
        /// theParent must be a Canvas, or the casts throw InvalidCastException. The canvas is
        /// cleared before the page is added, so this listing replaces whatever the canvas was
        /// showing.
        /// </summary>
        public cListados_VentasFamilias(object theParent)
            : base(null)
        {
            this.pAP = new pListadosPage();
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Ventas por Familia");
            pAP.FrameOwner = (Canvas)theParent;
            pAP.EndInit();
            this.Parent = this.pAP._ContentCanvas;
            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(this.pAP);

            this.gsGenericDataKind = gsGenericDataKindEnum.Grid;

            this.HelpCaption = "Ayuda - Ventas por Familia";
            this.HelpMessage = "HELPVENTASPORFAMILIA";
        }

        protected override void CreateFields()
        {
            base.CreateFields();
            // The in-memory "resultado" fields use the same names as the TTable columns that
            // CreateCustomTable adds and FillCustomTable writes, so the grid editors below can
            // bind to them by name.
            this.FieldAdd("resultado", "Codigo", "DM_CODIGO_50", true, false, true);
            this.FieldAdd("resultado", "Nombre", "DM_NOMBRE_60", true, false);
            this.FieldAdd("resultado", "Unidades", "DM_NUMERIC_3DEC", false, false);
            this.FieldAdd("resultado", "Importe", "DM_MONEY", false, false);

            // Editores
            // Filtro por fechas
            this.EditorAdd("main", EditorKindEnum.DateRange, "Ed_RangoFechas", null, 20, 71, 300, "", null, "DM_NOMBRE_20");
            this.EditorAdd("main", EditorKindEnum.Button, "Bt_ButtonTicketsFiltro", null, 330, 92, 70, 30, gsLanguaje.GetLanguajeString("Filtrar"), this.GetDataSourceFindById("resultado"), true, "");

            // siguiente (la LISTA)
            EditorAdd("main", EditorKindEnum.Grid, "Gr_Documentos", null, 10, 135,
                1000, 455, gsLanguaje.GetLanguajeString("Lista de Familias"), this.GetDataSourceFindById("resultado"), true, "");
            // Column editors take the grid editor as their parent and each binds one "resultado"
            // field: Codigo, then Nombre, then Unidades, then Importe.
            EditorAdd("main", EditorKindEnum.Text, "Ed_CodFamilia", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 170,
                100, gsLanguaje.GetLanguajeString("Cod. Familia"), this.GetDataSourceFindById("resultado").FieldCollectionFindByName("Codigo"), "DM_CODIGO_50");
            // Bound to Nombre, which FillCustomTable fills with the family's name from
            // tm_Familias.
            EditorAdd("main", EditorKindEnum.Text, "Ed_CodArticulo", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 170,
                200, gsLanguaje.GetLanguajeString("Nombre Artículo"), this.GetDataSourceFindById("resultado").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Unidades", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210,
                110, gsLanguaje.GetLanguajeString("Unidades"), this.GetDataSourceFindById("resultado").FieldCollectionFindByName("Unidades"), "DM_NUMERIC_3DEC");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Importe", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210,
                110, gsLanguaje.GetLanguajeString("Total"), this.GetDataSourceFindById("resultado").FieldCollectionFindByName("Importe"), "DM_MONEY");

            // Two footers sum the family rows, one for units and one for amounts. Because every
            // kept article line adds into exactly one family, they total all articles that
            // resolved to a known family.
            this.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Unidades").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            this.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Unidades").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Unid.: ");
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
            // day at 23:59:59. DaysInMonth supplies 28, 29, 30 or 31, so in a 31-day month the
            // range ends on day 31 at 23:59:59.
            DateRange theLocalValue = new DateRange();
            theLocalValue.FromDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1, 0, 0, 0);
            theLocalValue.ToDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month), 23, 59, 59);

            // Training users get the same query on the "training" connection. The source id stays
            // "main" in both cases, so the filter and fill code find it the same way.
            if (!cCore._TrainingUsuario)
            {
                // A line joins its header only when both the ticket code and the cash register
                // match. The query keeps headers in state 'A' and drops lines in state 'D', then
                // sums units and ImporteTotal per article. convert to numeric(18,3) and
                // numeric(18,2) fixes the scales at three and two decimals. The result comes back
                // as decimal, which the Field<decimal> reads in FillCustomTable require.
                this.QueryAdd("main", "select LINT.Articulo \"ARTICULO\", convert(numeric(18,3), sum (LINT.Unidades)) \"UNI\", convert(numeric(18,2), sum(LINT.ImporteTotal)) \"IMP\" " +
                    "from td_LineasTicket LINT, td_CabecerasTicket CABT " +
                    "where CABT.Codigo = LINT.CodigoTicket and CABT.Caja = LINT.CodigoCaja and CABT.Estado = 'A' and LINT.Estado <> 'D' " +
                    "and FechaCobro >= '" + theLocalValue.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + theLocalValue.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' " +
                    "group by LINT.Articulo " +
                    "order by LINT.Articulo asc", "main");
            }
            else
            {
                this.QueryAdd("main", "select LINT.Articulo \"ARTICULO\", convert(numeric(18,3), sum (LINT.Unidades)) \"UNI\", convert(numeric(18,2), sum(LINT.ImporteTotal)) \"IMP\" " +
                    "from td_LineasTicket LINT, td_CabecerasTicket CABT " +
                    "where CABT.Codigo = LINT.CodigoTicket and CABT.Caja = LINT.CodigoCaja and CABT.Estado = 'A' and LINT.Estado <> 'D' " +
                    "and FechaCobro >= '" + theLocalValue.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + theLocalValue.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' " +
                    "group by LINT.Articulo " +
                    "order by LINT.Articulo asc", "training");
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
                            // AllDates keeps the join and state conditions but drops both
                            // FechaCobro bounds, so every qualifying line is summed.
                            if (theLocalValue.AllDates)
                            {
                                gsGenericDataSource theDataSource1 = GetDataSourceFindById("main");
                                // The connection is closed before the Query text changes and
                                // reactivated after it, so the per-article sums are loaded again
                                // with the new query.
                                theDataSource1.CloseDataConnection();
                                theDataSource1.Query = "select LINT.Articulo \"ARTICULO\", convert(numeric(18,3), sum (LINT.Unidades)) \"UNI\", convert(numeric(18,2), sum(LINT.ImporteTotal)) \"IMP\" " +
                                    "from td_LineasTicket LINT, td_CabecerasTicket CABT " +
                                    "where CABT.Codigo = LINT.CodigoTicket and CABT.Caja = LINT.CodigoCaja and CABT.Estado = 'A' and LINT.Estado <> 'D' " +
                                    "group by LINT.Articulo " +
                                    "order by LINT.Articulo asc";
                                theDataSource1.ActivateDataConnection(false);
                            }
                            else
                            {
                                gsGenericDataSource theDataSource2 = GetDataSourceFindById("main");
                                theDataSource2.CloseDataConnection();
                                // Same aggregation as in CreateDataConnection, with inclusive
                                // bounds taken from the editor's FromDate and ToDate.
                                theDataSource2.Query = "select LINT.Articulo \"ARTICULO\", convert(numeric(18,3), sum (LINT.Unidades)) \"UNI\", convert(numeric(18,2), sum(LINT.ImporteTotal)) \"IMP\" " +
                                    "from td_LineasTicket LINT, td_CabecerasTicket CABT " +
                                    "where CABT.Codigo = LINT.CodigoTicket and CABT.Caja = LINT.CodigoCaja and CABT.Estado = 'A' and LINT.Estado <> 'D' " +
                                    "and FechaCobro >= '" + theLocalValue.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + theLocalValue.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' " +
                                    "group by LINT.Articulo " +
                                    "order by LINT.Articulo asc";
                                theDataSource2.ActivateDataConnection(false);
                            }

                            // Regroups the reloaded article sums into families; without it TTable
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
                // Codigo may not be null and must be unique, so each family code appears in one
                // row at most.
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
                // Decimal matches the decimal values returned by the numeric converts. The
                // Field<decimal> reads and the additions in FillCustomTable rely on that type.
                dColumn.DataType = Type.GetType("System.Decimal");
                this.TTable.Columns.Add(dColumn);

                dColumn = new DataColumn();
                dColumn.Caption = gsLanguaje.GetLanguajeString("Importe");
                dColumn.ColumnName = "Importe";
                dColumn.AllowDBNull = true;
                dColumn.ColumnMapping = MappingType.Hidden;
                dColumn.DataType = Type.GetType("System.Decimal");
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
        /// Rebuilds TTable from the per-article rows of "main". Each article is resolved to its
        /// Familia through tm_Articulos and then to a family row through tm_Familias. Its units and
        /// amount are then added to that family's row. An article missing from either table is
        /// skipped, so it appears in no row and in neither footer total. Errors are shown in a
        /// message and not rethrown.
        /// </summary>
        protected void FillCustomTable(string t1, string t2)
        {
            try
            {
                // Vaciar tabla
                this.TTable.Rows.Clear();

                // Vamos por las lineas del ticket
                gsGenericDataSource dsResultado = this.GetDataSourceFindById("main");

                // Articulos
                gsGenericDataSource dsArticulos = new gsGenericDataSource(this.WindowParent);
                // Temporary sources on the "main" connection load every article and every family,
                // so both lookups run in memory; both sources are destroyed after the loop.
                dsArticulos.ConnectionId = "main";
                dsArticulos.Query = "select * from tm_Articulos";
                dsArticulos.ActivateDataConnection(false);

                // Familias de articulos
                gsGenericDataSource dsFamilias = new gsGenericDataSource(this.WindowParent);
                dsFamilias.ConnectionId = "main";
                dsFamilias.Query = "select * from tm_Familias";
                dsFamilias.ActivateDataConnection(false);

                // Example: A1 in family F1 with 2.000 units and 10.50, A2 in F1 with 1.500 and
                // 4.25, and A3 absent from tm_Articulos give one F1 row with 3.500 units and
                // 14.75. A3 is dropped.
                foreach (DataRow R in dsResultado.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    // Buscamos el articulo
                    DataRow R1 = dsArticulos.DatabaseTable.BindingSource.TheDataTable.Rows.Find(R.Field<string>("ARTICULO"));
                    // R1 is null when ARTICULO has no match in tm_Articulos. Rows.Find needs a
                    // primary key on the loaded table; without one it throws, and the catch shows
                    // the message.
                    if (R1 != null)
                    {
                        // Buscamos la familia
                        DataRow R2 = dsFamilias.DatabaseTable.BindingSource.TheDataTable.Rows.Find(R1.Field<string>("Familia"));
                        // R2 is null when the article's Familia has no match in tm_Familias, and
                        // the article's sums are then left out.
                        if (R2 != null)
                        {
                            // The lookup uses the family's own Codigo. An existing row gets this
                            // article's sums added; otherwise a new row is created.
                            DataRow R3 = this.TTable.Rows.Find(R2.Field<string>("Codigo"));
                            if (R3 == null)
                            {
                                DataRow R4 = this.TTable.NewRow();
                                R4.SetField("Codigo", R2.Field<string>("Codigo"));
                                R4.SetField("Nombre", R2.Field<string>("Nombre"));
                                R4.SetField("Unidades", R.Field<decimal>("UNI"));
                                R4.SetField("Importe", R.Field<decimal>("IMP"));
                                this.TTable.Rows.Add(R4);
                            }
                            else
                            {
                                // BeginEdit and EndEdit wrap the reads of the current totals and
                                // the writes of both new totals as a single edit of the row.
                                R3.BeginEdit();
                                decimal iUnidades = R3.Field<decimal>("Unidades");
                                decimal iImporte = R3.Field<decimal>("Importe");
                                R3.SetField("Unidades", iUnidades + R.Field<decimal>("UNI"));
                                R3.SetField("Importe", iImporte + R.Field<decimal>("IMP"));
                                R3.EndEdit();
                            }
                        }
                    }
                }

                // Destruimos data sources de busqueda
                dsFamilias.CloseDataConnection();
                // Destroy releases the temporary family and article sources once every article row
                // has been processed.
                dsFamilias.Destroy();
                dsFamilias = null;
                dsArticulos.CloseDataConnection();
                dsArticulos.Destroy();
                dsArticulos = null;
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
        /// gsAbstractEditGrid, so they act on the family rows the grid is showing.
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
