/*
 * Builds a per-article listing that sets sales against purchases and shows the margin. Two SQL
 * sources feed it: "main" sums ticket lines per article, and "albc" sums purchase document lines
 * of class 'AC'. Both cover the current month at first, and the chosen date range once the filter
 * button is pressed. Comp_Any_ToTable merges the two result sets by article code into the
 * in-memory table of the "comp_any" source, which CreateCustomTable shapes once and the grid
 * shows. The filter action rewrites and reloads both queries, then merges again, and the print and
 * export commands act on that grid.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using pellaVo;
using pellaVo.Persistence;
using pellaVo.Abstract;
using pellaVo.Data;

namespace EVTEREL
{
    public class cDocumentos_MovimientosStock : gsGenericData
    {
        /// <summary>
        /// The listing page that hosts this form; its content canvas becomes the base parent in the
        /// constructor.
        /// </summary>
        protected pListadosPage pAP;
        /// <summary>
        /// Points at the comp_any source's own DataTable once CreateCustomTable has run; it stays
        /// null until then, which ViewInitialized uses to build the table only once.
        /// </summary>
        private DataTable TTable_comp_any;

        /// <summary>
        /// theParent must be a Canvas or the casts throw; everything already on it is removed and
        /// replaced by the new page.
        /// </summary>
        public cDocumentos_MovimientosStock(object theParent): base(null)
        {
            pAP = new pListadosPage();
            // Caption and frame owner are set between BeginInit and EndInit, so the page takes
            // them as one initialization batch.
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Listado Movimientos Stock");
            pAP.FrameOwner = (Canvas)theParent;
            pAP.EndInit();
            // The form's own parent is the page's inner content canvas, not theParent itself.
            base.Parent = pAP._ContentCanvas;
            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(pAP);

            gsGenericDataKind = gsEnum.gsGenericDataKindEnum.Grid;
            HelpCaption = "Ayuda - Listado Movimientos Stock";
            HelpMessage = "HELPLISTADOMOVIMIENTOSSTOCK";
        }

        /// <summary>
        /// Declares the in-memory fields of comp_any and lays out the screen: date range, filter
        /// button, grid, and one grid column per comp_any field.
        /// </summary>
        protected override void CreateFields()
        {
            base.CreateFields();

            FieldAdd("comp_any", "ARTICULO", "DM_CODIGO_50", true, false, true);
            FieldAdd("comp_any", "UNI", "DM_NUMERIC_3DEC", false, false);
            FieldAdd("comp_any", "IMP", "DM_MONEY", false, false);
            FieldAdd("comp_any", "UNIC", "DM_NUMERIC_3DEC", false, false);
            FieldAdd("comp_any", "IMPC", "DM_MONEY", false, false);
            FieldAdd("comp_any", "MARGEN", "DM_MONEY", false, false);
            FieldAdd("comp_any", "PORBENEFICIO", "DM_PERCENT_2DEC", false, false);
            // The two Unbound_ fields have no column in the table built by CreateCustomTable; they
            // take ARTICULO as their last argument, and the grid's name and family columns bind to
            // them.
            FieldAdd("comp_any", "Unbound_Nombre_Articulo", "DM_ARTICULOS", false, false, true, "ARTICULO");
            FieldAdd("comp_any", "Unbound_Nombre_Familia", "DM_ARTICULOSFAMILIAS", false, false, true, "ARTICULO");

            EditorAdd("main", gsEnum.EditorKindEnum.DateRange, "Ed_RangoFechas", null, 20, 71, 300, "", null, "DM_NOMBRE_20");
            // The button works on the main source; its click action is linked at the end of this
            // method.
            EditorAdd("main", gsEnum.EditorKindEnum.Button, "Bt_ButtonTicketsFiltro", null, 330, 92, 70, 30, gsLanguaje.GetLanguajeString("Filtrar"), GetDataSourceFindById("main"), true, "");        
            
            
            // The grid binds to comp_any, so it shows the merged table, not the raw ticket totals
            // of main.
            EditorAdd("main", gsEnum.EditorKindEnum.Grid, "Gr_Documentos", null, 10, 135, 1000, 455, gsLanguaje.GetLanguajeString("Lista de Artículos"), GetDataSourceFindById("comp_any"), true, "");
            // Each column editor names Gr_Documentos as its container, so it is placed inside the
            // grid rather than on the page.
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_CodArticulo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 170, 100, gsLanguaje.GetLanguajeString("Cod. Artículo"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("ARTICULO"), "DM_CODIGO_50");
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_CodArticulo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 170, 160, gsLanguaje.GetLanguajeString("Nombre Artículo"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Unbound_Nombre_Articulo"), "DM_NOMBRE_60");
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_CodArticulo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 170, 100, gsLanguaje.GetLanguajeString("Familia"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Unbound_Nombre_Familia"), "DM_NOMBRE_60");
            // Ventas and Compras are units (UNI, UNIC); the Total column after each one is its
            // amount (IMP, IMPC).
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Ventas", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 90, gsLanguaje.GetLanguajeString("Ventas"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("UNI"), "DM_NUMERIC_3DEC");
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_ImporteV", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 90, gsLanguaje.GetLanguajeString("Total"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("IMP"), "DM_MONEY");
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Compras", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 90, gsLanguaje.GetLanguajeString("Compras"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("UNIC"), "DM_NUMERIC_3DEC");
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_ImporteC", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 90, gsLanguaje.GetLanguajeString("Total"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("IMPC"), "DM_MONEY");
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Margen", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 90, gsLanguaje.GetLanguajeString("Margen"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("MARGEN"), "DM_MONEY");
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_PorMargen", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 90,  gsLanguaje.GetLanguajeString("% Margen"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("PORBENEFICIO"), "DM_PERCENT_2DEC");

            // Sales columns get the green cell style and purchase columns the red one.
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Ventas").ColumnClass = "CellGreenStyle";
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_ImporteV").ColumnClass = "CellGreenStyle";
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Compras").ColumnClass = "CellRedStyle";
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_ImporteC").ColumnClass = "CellRedStyle";
            // Sales amount, purchase amount and margin get summed footers with these labels; the
            // unit and percentage columns get none.
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_ImporteV").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_ImporteV").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Ventas: ");
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_ImporteC").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_ImporteC").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Coste: ");
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Margen").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Margen").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Margen: ");

            // Links the button to the custom action that CreateActions registers under the same
            // name; gda_OnDataActionExecute handles it by that code.
            GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonTicketsFiltro").ActionOnClick = GetDataActionFindById("main").ActionCollectionFindByName("Bt_ButtonTicketsFiltro");
        }
        /// <summary>
        /// The null check keeps the table from being rebuilt on later initializations; only the
        /// first call creates the columns and fills them.
        /// </summary>
        protected override void ViewInitialized()
        {
            base.ViewInitialized();
            if (this.TTable_comp_any == null)
            {
                CreateCustomTable();
                // comp_any is closed and reactivated after its columns change, then filled from
                // the main and albc sources.
                GetDataSourceFindById("comp_any").CloseDataConnection();
                GetDataSourceFindById("comp_any").ActivateDataConnection(false);
                Comp_Any_ToTable();
            }
        }
        /// <summary>
        /// Registers every query this form uses. Ticket lines count only when the header Estado is
        /// 'A' and the line Estado is not 'D', with headers matched to lines by code and till.
        /// Purchases use the same state rules on documents of class 'AC', dated by FechaCreacion
        /// instead of FechaCobro. Each query groups by article, so one row per article comes back,
        /// units to 3 decimals and amounts to 2.
        /// </summary>
        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();

            DateRange tR = new DateRange();
            // The default range runs from the first day at 00:00:00 to the last day at 23:59:59;
            // DaysInMonth gives that last day, e.g. 30 for a 30-day month, 28 or 29 for February.
            tR.FromDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1, 0, 0, 0);
            tR.ToDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month), 23, 59, 59);

            // Both branches add the same SQL with the dates embedded as "yyyy-MM-dd HH:mm:ss"
            // literals; only the connection name differs, "main" normally and "training" when the
            // training flag is set.
            if (!cCore._TrainingUsuario)
            {
                //Tickets
                QueryAdd("main", "select LINT.Articulo \"ARTICULO\", convert(numeric(18,3), sum (LINT.Unidades)) \"UNI\", convert(numeric(18,2), sum(LINT.ImporteTotal)) \"IMP\" " +
                                 "from td_LineasTicket LINT, td_CabecerasTicket CABT " +
                                 "where CABT.Codigo = LINT.CodigoTicket and CABT.Caja = LINT.CodigoCaja and CABT.Estado = 'A' and LINT.Estado <> 'D' and FechaCobro >= '" + tR.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + tR.ToDate.ToString("yyyy-MM-dd HH:mm:ss") +
                                 "' group by LINT.Articulo order by LINT.Articulo asc", "main");
                //Albaranes de compra
                QueryAdd("albc", "select LINT.Articulo \"ARTICULO\", convert(numeric(18,3), sum (LINT.Unidades)) \"UNI\", convert(numeric(18,2), sum(LINT.ImporteTotal)) \"IMP\" " +
                                 "from td_LineasDocumento LINT, td_CabecerasDocumento CABT " +
                                 "where CABT.Codigo = LINT.CodigoDocumento and CABT.Clase = LINT.CodigoClase and CABT.Clase = 'AC' and " +
                                 "CABT.Estado = 'A' and LINT.Estado <> 'D' and CABT.FechaCreacion >= '" + tR.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and CABT.FechaCreacion <= '" + tR.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + 
                                 "' group by LINT.Articulo order by LINT.Articulo asc", "main");
            }
            else
            {
                //Tickets
                QueryAdd("main", "select LINT.Articulo \"ARTICULO\", convert(numeric(18,3), sum (LINT.Unidades)) \"UNI\", convert(numeric(18,2), sum(LINT.ImporteTotal)) \"IMP\" " +
                                 "from td_LineasTicket LINT, td_CabecerasTicket CABT " +
                                 "where CABT.Codigo = LINT.CodigoTicket and CABT.Caja = LINT.CodigoCaja and CABT.Estado = 'A' and LINT.Estado <> 'D' and FechaCobro >= '" + tR.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + tR.ToDate.ToString("yyyy-MM-dd HH:mm:ss") +
                                 "' group by LINT.Articulo order by LINT.Articulo asc", "training");
                //Albaranes de compra
                QueryAdd("albc", "select LINT.Articulo \"ARTICULO\", convert(numeric(18,3), sum (LINT.Unidades)) \"UNI\", convert(numeric(18,2), sum(LINT.ImporteTotal)) \"IMP\" " +
                                 "from td_LineasDocumento LINT, td_CabecerasDocumento CABT " +
                                 "where CABT.Codigo = LINT.CodigoDocumento and CABT.Clase = LINT.CodigoClase and CABT.Clase = 'AC' and " +
                                 "CABT.Estado = 'A' and LINT.Estado <> 'D' and CABT.FechaCreacion >= '" + tR.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and CABT.FechaCreacion <= '" + tR.ToDate.ToString("yyyy-MM-dd HH:mm:ss") +
                                 "' group by LINT.Articulo order by LINT.Articulo asc", "training");
            }
            // comp_any has no SQL on the internal connection; its rows come only from
            // Comp_Any_ToTable.
            QueryAdd("comp_any", "", "internal");
            GetDataSourceFindById("comp_any").ActivateDataConnection(false);

            // tarifas, precios, articulos and impuestos are read by GetImporteArticulo; tarifas
            // holds only active tariffs ordered by name, which sets the order in which prices are
            // tried.
            QueryAdd("tarifas", "SELECT * FROM tm_Tarifas where Estado = 'A' order by Nombre", "main");
            QueryAdd("precios", "SELECT * FROM tm_TarifasArticulos", "main");
            QueryAdd("articulos", "SELECT * FROM tm_Articulos order by Codigo", "main");
            QueryAdd("impuestos", "SELECT * FROM tm_Impuestos order by Codigo", "main");
            QueryAdd("familias", "SELECT * FROM tm_Familias order by Codigo", "main");
        }
        protected override void CreateActions()
        {
            base.CreateActions();
                        
            // The button's ActionOnClick in CreateFields and the switch in gda_OnDataActionExecute
            // both find this action by the button's name.
            ActionAdd("main", 0, "Bt_ButtonTicketsFiltro", "Bt_ButtonTicketsFiltro", gsEnum.ToolBarAction.Custom, "main");
        }
        protected override void CreateToolBar()
        {
            base.CreateToolBar(); 
        }
        /// <summary>
        /// Handles the filter button; every non-Custom action goes to the base handler, and Custom
        /// actions with another code do nothing here.
        /// </summary>
        public override void gda_OnDataActionExecute(gsAction gsA)
        {
            switch (gsA.Action)
            {
                case gsEnum.ToolBarAction.Custom:
                    switch (gsA.Codigo)
                    {
                        case "Bt_ButtonTicketsFiltro":
                            // The editor's current value must be a DateRange or the cast throws.
                            DateRange tR = (DateRange)GetDataViewFindById("main").EditorCollectionFindByName("Ed_RangoFechas").GetCurrentValue();
                            // AllDates drops the date conditions entirely; otherwise FromDate and
                            // ToDate bound FechaCobro for tickets and FechaCreacion for purchases,
                            // both ends inclusive.
                            if (tR.AllDates)
                            {
                                gsGenericDataSource d1 = GetDataSourceFindById("main");
                                //Tickets
                                d1.CloseDataConnection();
                                // The query is swapped only while the source is closed, and
                                // reactivating the source runs the new SQL.
                                d1.Query = "select LINT.Articulo \"ARTICULO\", convert(numeric(18,3), sum (LINT.Unidades)) \"UNI\", convert(numeric(18,2), sum(LINT.ImporteTotal)) \"IMP\" " +
                                         "from td_LineasTicket LINT, td_CabecerasTicket CABT " +
                                         "where CABT.Codigo = LINT.CodigoTicket and CABT.Caja = LINT.CodigoCaja and CABT.Estado = 'A' and LINT.Estado <> 'D' " +
                                         "group by LINT.Articulo order by LINT.Articulo asc";
                                d1.ActivateDataConnection(false);
                                gsGenericDataSource d2 = GetDataSourceFindById("albc");
                                //Albaranes de compra
                                d2.CloseDataConnection();
                                d2.Query = "select LINT.Articulo \"ARTICULO\", convert(numeric(18,3), sum (LINT.Unidades)) \"UNI\", convert(numeric(18,2), sum(LINT.ImporteTotal)) \"IMP\" " +
                                         "from td_LineasDocumento LINT, td_CabecerasDocumento CABT " +
                                         "where CABT.Codigo = LINT.CodigoDocumento and CABT.Clase = LINT.CodigoClase and CABT.Clase = 'AC' and " +
                                         "CABT.Estado = 'A' and LINT.Estado <> 'D' " +
                                         "group by LINT.Articulo order by LINT.Articulo asc";
                                d2.ActivateDataConnection(false);
                            }
                            else
                            {
                                gsGenericDataSource d1 = GetDataSourceFindById("main");
                                //Tickets
                                d1.CloseDataConnection();
                                d1.Query = "select LINT.Articulo \"ARTICULO\", convert(numeric(18,3), sum (LINT.Unidades)) \"UNI\", convert(numeric(18,2), sum(LINT.ImporteTotal)) \"IMP\" " +
                                           "from td_LineasTicket LINT, td_CabecerasTicket CABT " +
                                           "where CABT.Codigo = LINT.CodigoTicket and CABT.Caja = LINT.CodigoCaja and CABT.Estado = 'A' and LINT.Estado <> 'D' and FechaCobro >= '" + tR.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + tR.ToDate.ToString("yyyy-MM-dd HH:mm:ss") +
                                           "' group by LINT.Articulo order by LINT.Articulo asc";
                                d1.ActivateDataConnection(false);
                                gsGenericDataSource d2 = GetDataSourceFindById("albc");
                                //Albaranes de compra
                                d2.CloseDataConnection();
                                d2.Query = "select LINT.Articulo \"ARTICULO\", convert(numeric(18,3), sum (LINT.Unidades)) \"UNI\", convert(numeric(18,2), sum(LINT.ImporteTotal)) \"IMP\" " +
                                         "from td_LineasDocumento LINT, td_CabecerasDocumento CABT " +
                                         "where CABT.Codigo = LINT.CodigoDocumento and CABT.Clase = LINT.CodigoClase and CABT.Clase = 'AC' and " +
                                         "CABT.Estado = 'A' and LINT.Estado <> 'D' and CABT.FechaCreacion >= '" + tR.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and CABT.FechaCreacion <= '" + tR.ToDate.ToString("yyyy-MM-dd HH:mm:ss") +
                                         "' group by LINT.Articulo order by LINT.Articulo asc";
                                d2.ActivateDataConnection(false);
                            }
                            // Merges again only after both sources have been reloaded, so sales
                            // and purchase totals come from the same range.
                            Comp_Any_ToTable();
                            break;
                    }
                    break;
                default:
                    base.gda_OnDataActionExecute(gsA);
                    break;
            }
        }
        /// <summary>
        /// Maps command codes to grid output: "1" prints, "2" exports to Excel, "3" to PDF; "0" and
        /// any unknown code do nothing.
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
        /// All three commands cast the grid editor's ComponentReference to gsAbstractEditGrid and
        /// pass the call on, so they act on the merged rows the grid shows.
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
        /// Replaces the comp_any table's schema in place, so the source keeps the same DataTable
        /// object; a failure is shown as an error message, not rethrown.
        /// </summary>
        protected void CreateCustomTable()
        {
            try
            {
                System.Data.DataColumn TColumn;
                System.Data.DataColumn[] TColumns = new System.Data.DataColumn[1];

                // The field points at the source's table itself, so rows that Comp_Any_ToTable
                // adds land where the grid reads.
                TTable_comp_any = GetDataSourceFindById("comp_any").DatabaseTable.BindingSource.TheDataTable;

                TTable_comp_any.Rows.Clear();
                TTable_comp_any.Columns.Clear();

                //Campos Principal
                TColumn = new DataColumn();
                // ARTICULO gets no DataType, so it is a string column; it is non-null and unique,
                // and it becomes the primary key below.
                TColumn.Caption = gsLanguaje.GetLanguajeString("Artículo");
                TColumn.ColumnName = "ARTICULO";
                TColumn.AllowDBNull = false;
                // Hidden mapping only affects how the column is written as XML; the column stays
                // in the table.
                TColumn.ColumnMapping = MappingType.Hidden;
                TColumns[0] = TColumn;
                TColumn.Unique = true;
                TTable_comp_any.Columns.Add(TColumn);

                TColumn = new DataColumn();
                TColumn.Caption = gsLanguaje.GetLanguajeString("Ventas");
                TColumn.ColumnName = "UNI";
                TColumn.AllowDBNull = true;
                TColumn.ColumnMapping = MappingType.Hidden;
                // Each numeric column is decimal and nullable; Comp_Any_ToTable still sets all six
                // on every row, using 0 or a 1000/-1000 marker where there is no value.
                TColumn.DataType = typeof(decimal);
                TTable_comp_any.Columns.Add(TColumn);

                TColumn = new DataColumn();
                TColumn.Caption = gsLanguaje.GetLanguajeString("Importe");
                TColumn.ColumnName = "IMP";
                TColumn.AllowDBNull = true;
                TColumn.ColumnMapping = MappingType.Hidden;
                TColumn.DataType = typeof(decimal);
                TTable_comp_any.Columns.Add(TColumn);

                TColumn = new DataColumn();
                TColumn.Caption = gsLanguaje.GetLanguajeString("Compras");
                TColumn.ColumnName = "UNIC";
                TColumn.AllowDBNull = true;
                TColumn.ColumnMapping = MappingType.Hidden;
                TColumn.DataType = typeof(decimal);
                TTable_comp_any.Columns.Add(TColumn);

                TColumn = new DataColumn();
                TColumn.Caption = gsLanguaje.GetLanguajeString("Importe");
                TColumn.ColumnName = "IMPC";
                TColumn.AllowDBNull = true;
                TColumn.ColumnMapping = MappingType.Hidden;
                TColumn.DataType = typeof(decimal);
                TTable_comp_any.Columns.Add(TColumn);

                TColumn = new DataColumn();
                TColumn.Caption = gsLanguaje.GetLanguajeString("Margen");
                TColumn.ColumnName = "MARGEN";
                TColumn.AllowDBNull = true;
                TColumn.ColumnMapping = MappingType.Hidden;
                TColumn.DataType = typeof(decimal);
                TTable_comp_any.Columns.Add(TColumn);

                TColumn = new DataColumn();
                TColumn.Caption = gsLanguaje.GetLanguajeString("% Beneficio");
                TColumn.ColumnName = "PORBENEFICIO";
                TColumn.AllowDBNull = true;
                TColumn.ColumnMapping = MappingType.Hidden;
                TColumn.DataType = typeof(decimal);
                TTable_comp_any.Columns.Add(TColumn);

                // The key on ARTICULO is what lets Rows.Find in Comp_Any_ToTable look rows up by
                // article code.
                TTable_comp_any.PrimaryKey = TColumns;
            }
            catch (Exception ex)
            {
                new gsAbstractMessage(WindowParent) { Kind = gsMessage.MensajeKind.Error, Message = ex.Message, StackTrace = ex.StackTrace }.Run(WindowParent);
            }
        }
        /// <summary>
        /// Rebuilds the merged table: first one row per sold article, then each purchased article
        /// is merged into its row or added as a new one.
        /// </summary>
        protected void Comp_Any_ToTable()
        {
            try
            {
                // Clears only rows; the columns built by CreateCustomTable are kept, so that
                // method must have run first.
                TTable_comp_any.Rows.Clear();

                DataRow TRow;
                // Field<decimal> throws on a null UNI or IMP; the outer catch then shows the
                // error, and the table keeps only the rows added so far.
                foreach (DataRow DR1 in GetDataSourceFindById("main").DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    TRow = TTable_comp_any.NewRow();
                    TRow.SetField<string>("ARTICULO", DR1.Field<string>("ARTICULO"));
                    TRow.SetField<decimal>("UNI", DR1.Field<decimal>("UNI"));
                    TRow.SetField<decimal>("IMP", DR1.Field<decimal>("IMP"));
                    // A sold article starts with zero purchases, so MARGEN equals IMP;
                    // PORBENEFICIO gets 1000 as a marker, which the purchase pass overwrites if
                    // the article was also bought.
                    TRow.SetField<decimal>("UNIC", 0);
                    TRow.SetField<decimal>("IMPC", 0);
                    TRow.SetField<decimal>("MARGEN", TRow.Field<decimal>("IMP") - TRow.Field<decimal>("IMPC"));
                    TRow.SetField<decimal>("PORBENEFICIO", 1000);
                    // A second row with the same ARTICULO would make Add throw on the unique key;
                    // the GROUP BY in the main query returns one row per article.
                    TTable_comp_any.Rows.Add(TRow);
                }
                foreach (DataRow DR1 in GetDataSourceFindById("albc").DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    // Find works because ARTICULO is the primary key; a null result means the
                    // article was bought but not sold.
                    TRow = TTable_comp_any.Rows.Find(DR1.Field<string>("ARTICULO"));
                    if (TRow == null)
                    {
                        TRow = TTable_comp_any.NewRow();
                        TRow.SetField<string>("ARTICULO", DR1.Field<string>("ARTICULO"));
                        TRow.SetField<decimal>("UNI", 0);
                        TRow.SetField<decimal>("IMP", 0);
                        TRow.SetField<decimal>("UNIC", DR1.Field<decimal>("UNI"));
                        TRow.SetField<decimal>("IMPC", DR1.Field<decimal>("IMP"));
                        TRow.SetField<decimal>("MARGEN", TRow.Field<decimal>("IMP") - TRow.Field<decimal>("IMPC"));
                        // Bought but not sold: the margin is the negated purchase amount, e.g.
                        // IMPC 80 gives MARGEN -80, and PORBENEFICIO gets the -1000 marker.
                        TRow.SetField<decimal>("PORBENEFICIO", -1000);
                        TTable_comp_any.Rows.Add(TRow);
                    }
                    else
                    {
                        // BeginEdit and EndEdit group the four field changes into one row edit.
                        TRow.BeginEdit();
                        TRow.SetField<decimal>("UNIC", DR1.Field<decimal>("UNI"));
                        TRow.SetField<decimal>("IMPC", DR1.Field<decimal>("IMP"));
                        TRow.SetField<decimal>("MARGEN", TRow.Field<decimal>("IMP") - TRow.Field<decimal>("IMPC"));
                        try
                        {
                            // The percentage is margin over purchase cost, e.g. IMP 150 and IMPC
                            // 100 give MARGEN 50 and 50 / 100 * 100 = 50; an IMPC of 0 throws
                            // DivideByZeroException and the catch stores 1000.
                            TRow.SetField<decimal>("PORBENEFICIO", TRow.Field<decimal>("MARGEN") / TRow.Field<decimal>("IMPC") * 100);
                        }
                        catch
                        {
                            TRow.SetField<decimal>("PORBENEFICIO", 1000);
                        }
                        TRow.EndEdit();
                    }
                }

                // Runs the source's after-fill step once every row is in place.
                GetDataSourceFindById("comp_any").AfterFillDataTable();
            }
            catch (Exception ex)
            {
                new gsAbstractMessage(WindowParent) { Kind = gsMessage.MensajeKind.Error, Message = ex.Message, StackTrace = ex.StackTrace }.Run(WindowParent);
            }
        }
        /// <summary>
        /// Returns the first non-zero price found among the active tariffs of Tipo "2", tried in
        /// name order, or 0 when none has one.
        /// </summary>
        private decimal GetImporteArticulo(string codigotarifa, string codigoarticulo, string clase)
        {
            // When IVASINO is "S" the stored price is returned as it is; any other value adds the
            // article's tax.
            string TIvaSINO = gsConfigData.GetConfig("CLNT", "IVASINO");
            // Rows.Find needs a primary key on the articulos table.
            DataRow TArticulo = GetDataSourceFindById("articulos").DatabaseTable.BindingSource.TheDataTable.Rows.Find(codigoarticulo);
            string TPrecioArticulo = codigoarticulo;
            if (TArticulo != null)
            {
                // An article with PerteneceA set is priced under that other code; an unknown code,
                // or one whose PerteneceA is null, is priced under its own code.
                if (TArticulo.IsNull("PerteneceA"))
                    TPrecioArticulo = codigoarticulo;
                else
                    TPrecioArticulo = TArticulo.Field<string>("PerteneceA");
            }

                foreach (DataRow DR1 in GetDataSourceFindById("tarifas").DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    if (DR1.Field<string>("Tipo") == "2")
                    {
                        // The price row is found by a two-part key, tariff code then article code,
                        // so the precios table needs a two-column primary key in that order.
                        DataRow DR = GetDataSourceFindById("precios").DatabaseTable.BindingSource.TheDataTable.Rows.Find(new object[] { DR1.Field<string>("Codigo"), TPrecioArticulo });
                        // An unknown article code has no tax code, so no tax is added to its price.
                        DataRow DRImpuesto = TArticulo == null ? null : GetDataSourceFindById("impuestos").DatabaseTable.BindingSource.TheDataTable.Rows.Find(TArticulo.Field<string>("IVA"));
                        if (DR != null)
                        {
                            decimal TImporte = 0;
                            if (TIvaSINO == "S")
                            {
                                TImporte = DR.Field<decimal>("Importe");
                            }
                            else
                            {                                
                                TImporte = DR.Field<decimal>("Importe");                                
                                // Tax is rounded to the culture's currency decimals, e.g. a price
                                // of 10.00 at 21 with 2 decimals adds 2.10, giving 12.10.
                                if (DRImpuesto != null)
                                    TImporte += Math.Round((TImporte * DRImpuesto.Field<decimal>("PorImpuesto") / 100), System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalDigits);
                            }
                            // A zero price counts as no price, so the loop moves on to the next
                            // tariff.
                            if (TImporte != 0)
                                return TImporte;
                        }
                    }
                }
            return 0;
        }
    }
}
