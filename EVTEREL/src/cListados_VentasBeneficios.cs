/*
 * Builds a profit-per-article listing for a date range. The "main" query sums ticket units and
 * amounts per article from accepted ticket headers and non-deleted lines. Comp_Any_ToTable copies
 * each of its rows into the in-memory "comp_any" table and adds cost, margin and margin percent.
 * The unit cost comes from the first non-zero price in a type "2" tariff (GetImporteArticulo). The
 * view starts on the current month; ViewInitialized builds the table schema once and fills it, and
 * the filter button rewrites the "main" query and refills it. Print and export go straight to the
 * grid component.
 */
using System;
using System.Linq;


using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using pellaVo;
using pellaVo.Persistence;
using pellaVo.Data;
using static pellaVo.gsEnum;
using pellaVo.Abstract;

using System.Data;
using System.IO.Compression;
using System.Globalization;



namespace EVTEREL
{
    /// <summary>
    /// Listing screen whose grid shows "comp_any", a table filled in code from the aggregated
    /// "main" query rather than read directly from the database.
    /// </summary>
    public class cListados_VentasBeneficios : gsGenericData
    {
        /// <summary>
        /// Page hosting this listing; its content canvas is the parent for every editor added in
        /// CreateFields.
        /// </summary>
        protected pListadosPage pAP;
        //Tablas
        private DataTable TTable_comp_any;

        /// <summary>
        /// theParent must be a Canvas or the casts throw. Its children are cleared, so this page
        /// replaces whatever the canvas showed before.
        /// </summary>
        public cListados_VentasBeneficios(object theParent)
            : base(null)
        {
            pAP = new pListadosPage();
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Beneficios por Periodo");
            pAP.FrameOwner = (System.Windows.Controls.Canvas)theParent;
            pAP.EndInit();
            // base(null) is given no parent, so the parent is set here once the page exists, to
            // the page's content canvas instead of the outer canvas.
            base.Parent = (object)this.pAP._ContentCanvas;
            System.Windows.Controls.Canvas tLienzo = (System.Windows.Controls.Canvas)theParent;
            tLienzo.Children.Clear();
            tLienzo.Children.Add(this.pAP);
            this.gsGenericDataKind = gsGenericDataKindEnum.Grid;
            base.HelpCaption = "Ayuda - Beneficios por Periodo";
            base.HelpMessage = "HELPBENEFICIOPERIODO";
        }

        protected override void CreateFields()
        {
            base.CreateFields();
            // ARTICULO is the only field flagged as the key-like first column, matching the
            // primary key CreateCustomTable sets on the table.
            base.FieldAdd("comp_any", "ARTICULO", "DM_CODIGO_50", true, false, true);
            base.FieldAdd("comp_any", "UNI", "DM_NUMERIC_3DEC", false, false);
            base.FieldAdd("comp_any", "IMP", "DM_MONEY", false, false);
            base.FieldAdd("comp_any", "COSTE", "DM_MONEY", false, false);
            base.FieldAdd("comp_any", "MARGEN", "DM_MONEY", false, false);
            base.FieldAdd("comp_any", "PORBENEFICIO", "DM_PERCENT_2DEC", false, false);
            // Both unbound fields take ARTICULO as their last argument, so each row's article code
            // drives them; they are not columns of the custom table.
            base.FieldAdd("comp_any", "Unbound_Nombre_Articulo", "DM_ARTICULOS", false, false, true, "ARTICULO");
            base.FieldAdd("comp_any", "Unbound_Nombre_Familia", "DM_ARTICULOSFAMILIAS", false, false, true, "ARTICULO");


            // Date-range editor read by the filter button; it has no data field of its own.
            base.EditorAdd("main", EditorKindEnum.DateRange, "Ed_RangoFechas", null, 20, 71, 300, "", null, "DM_NOMBRE_20");
            base.EditorAdd("main", EditorKindEnum.Button, "Bt_ButtonTicketsFiltro", null, 330, 92, 70, 30, gsLanguaje.GetLanguajeString("Filtrar"), base.GetDataSourceFindById("main"), true, "");
           
            // Grid bound to "comp_any"; the text editors below use it as their container, so they
            // become its columns.
            base.EditorAdd("main", EditorKindEnum.Grid, "Gr_Documentos", null, 10, 135, 1000, 455, gsLanguaje.GetLanguajeString("Lista de Artículos"), base.GetDataSourceFindById("comp_any"), true, "");
            base.EditorAdd("main", EditorKindEnum.Text, "Ed_CodArticulo", base.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 170, 100, gsLanguaje.GetLanguajeString("Cod. Artículo"), base.GetDataSourceFindById("comp_any").FieldCollectionFindByName("ARTICULO"), "DM_CODIGO_50");
            base.EditorAdd("main", EditorKindEnum.Text, "Ed_CodArticulo", base.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 170, 200, gsLanguaje.GetLanguajeString("Nombre Artículo"), base.GetDataSourceFindById("comp_any").FieldCollectionFindByName("Unbound_Nombre_Articulo"), "DM_NOMBRE_60");
            base.EditorAdd("main", EditorKindEnum.Text, "Ed_CodArticulo", base.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 170, 100, gsLanguaje.GetLanguajeString("Familia"), base.GetDataSourceFindById("comp_any").FieldCollectionFindByName("Unbound_Nombre_Familia"), "DM_NOMBRE_60");
            base.EditorAdd("main", EditorKindEnum.Text, "Ed_Unidades", base.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 90, gsLanguaje.GetLanguajeString("Unidades"), base.GetDataSourceFindById("comp_any").FieldCollectionFindByName("UNI"), "DM_NUMERIC_3DEC");
            base.EditorAdd("main", EditorKindEnum.Text, "Ed_Importe", base.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 90, gsLanguaje.GetLanguajeString("Total"), base.GetDataSourceFindById("comp_any").FieldCollectionFindByName("IMP"), "DM_MONEY");
            base.EditorAdd("main", EditorKindEnum.Text, "Ed_Coste", base.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 90, gsLanguaje.GetLanguajeString("Coste"), base.GetDataSourceFindById("comp_any").FieldCollectionFindByName("COSTE"), "DM_MONEY");
            base.EditorAdd("main", EditorKindEnum.Text, "Ed_Margen", base.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 90, gsLanguaje.GetLanguajeString("Margen"), base.GetDataSourceFindById("comp_any").FieldCollectionFindByName("MARGEN"), "DM_MONEY");
            base.EditorAdd("main", EditorKindEnum.Text, "Ed_PorMargen", base.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 90, gsLanguaje.GetLanguajeString("% Margen"), base.GetDataSourceFindById("comp_any").FieldCollectionFindByName("PORBENEFICIO"), "DM_PERCENT_2DEC");

            // Only amount, cost and margin get a sum footer; units and margin percent are shown
            // per row only.
            base.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            base.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Total: ");
            base.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Coste").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            base.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Coste").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Coste: ");
            base.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Margen").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            base.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Margen").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Margen: ");
            // Links the button to the action of the same name registered in CreateActions, so a
            // click reaches gda_OnDataActionExecute with that code.
            base.GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonTicketsFiltro").ActionOnClick=base.GetDataActionFindById("main").ActionCollectionFindByName("Bt_ButtonTicketsFiltro");
            
        }

        /// <summary>
        /// Runs the one-time set-up: the table schema must exist before Comp_Any_ToTable, which
        /// clears TTable_comp_any's rows first and would otherwise fail on null.
        /// </summary>
        protected override void ViewInitialized()
        {
            base.ViewInitialized();
            if (this.TTable_comp_any == null)
            {
                this.CreateCustomTable();
                // comp_any's connection is closed and reactivated after its columns are rebuilt,
                // before any rows are copied in.
                this.GetDataSourceFindById("comp_any").CloseDataConnection();
                this.GetDataSourceFindById("comp_any").ActivateDataConnection(false);
                this.Comp_Any_ToTable();
            }
           
        }
        /// <summary>
        /// Registers every query: "main" (the totals), "comp_any" (empty and internal) and the
        /// lookup tables that GetImporteArticulo searches.
        /// </summary>
        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();
            // Se ponen las fechas al mes actual, sino aparecen todos los tickets del año 
            pellaVo.DateRange temp = new pellaVo.DateRange();
            // Default range covers the whole current month. For a 30-day month it runs from day 1
            // at 00:00:00 to day 30 at 23:59:59, since the end time is set to the last second of
            // the last day.
            temp.FromDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1, 0, 0, 0);
            temp.ToDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month), 23, 59, 59);

            // Both branches use the same SQL and differ only in the last argument: "training" when
            // cCore._TrainingUsuario is set, "main" otherwise.
            if (!EVTEREL.cCore._TrainingUsuario)
            {
                // GROUP BY gives one row per article. CreateCustomTable relies on that, because
                // ARTICULO is unique there.
                base.QueryAdd("main", "select LINT.Articulo \"ARTICULO\", convert(numeric(18,3), sum (LINT.Unidades)) \"UNI\", convert(numeric(18,2), sum(LINT.ImporteTotal)) \"IMP\" from td_LineasTicket LINT, td_CabecerasTicket CABT where CABT.Codigo = LINT.CodigoTicket and CABT.Caja = LINT.CodigoCaja and CABT.Estado = 'A' and LINT.Estado <> 'D' and FechaCobro >= '" + temp.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + temp.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' group by LINT.Articulo order by LINT.Articulo asc", "main");
            }
            else
            {
                base.QueryAdd("main", "select LINT.Articulo \"ARTICULO\", convert(numeric(18,3), sum (LINT.Unidades)) \"UNI\", convert(numeric(18,2), sum(LINT.ImporteTotal)) \"IMP\" from td_LineasTicket LINT, td_CabecerasTicket CABT where CABT.Codigo = LINT.CodigoTicket and CABT.Caja = LINT.CodigoCaja and CABT.Estado = 'A' and LINT.Estado <> 'D' and FechaCobro >= '" + temp.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + temp.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' group by LINT.Articulo order by LINT.Articulo asc", "training");
            }
            // Empty query: comp_any gets its rows from Comp_Any_ToTable, not from SQL.
            base.QueryAdd("comp_any", "", "internal");
            base.GetDataSourceFindById("comp_any").ActivateDataConnection(false);
            // Only active tariffs, ordered by name. GetImporteArticulo walks them in this order
            // and the first matching non-zero price wins.
            base.QueryAdd("tarifas", "SELECT * FROM tm_Tarifas where Estado = 'A' order by Nombre", "main");
            // Rows.Find on this table is called with (tariff code, article code). Its primary key
            // must therefore have those two columns in that order.
            base.QueryAdd("precios", "SELECT * FROM tm_TarifasArticulos", "main");
            base.QueryAdd("articulos", "SELECT * FROM tm_Articulos order by Codigo", "main");
            base.QueryAdd("impuestos", "SELECT * FROM tm_Impuestos order by Codigo", "main");
            base.QueryAdd("familias", "SELECT * FROM tm_Familias order by Codigo", "main");


        }
        /// <summary>
        /// Registers the custom action that the filter button is wired to in CreateFields.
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
        /// Custom actions are handled here by code; every other action kind goes to the base
        /// handler. A custom code other than the filter button does nothing.
        /// </summary>
        public override void gda_OnDataActionExecute(gsAction gsA)
        {
            switch (gsA.Action)
            {
                case ToolBarAction.Custom:
                    switch (gsA.Codigo)
                    {
                        case "Bt_ButtonTicketsFiltro":
                            pellaVo.DateRange martian = (pellaVo.DateRange)this.GetDataViewFindById("main").EditorCollectionFindByName("Ed_RangoFechas").GetCurrentValue();
                            // With "all dates" the query drops both FechaCobro bounds. Otherwise
                            // the editor's bounds are written in yyyy-MM-dd HH:mm:ss, the same
                            // format as the default query.
                            if (martian.AllDates)
                            {
                                gsGenericDataSource tempDS = base.GetDataSourceFindById("main");
                                // The query text can only be swapped while the data source is
                                // closed, so the order is close, assign, then activate.
                                tempDS.CloseDataConnection();
                                tempDS.Query ="select LINT.Articulo \"ARTICULO\", convert(numeric(18,3), sum (LINT.Unidades)) \"UNI\", convert(numeric(18,2), sum(LINT.ImporteTotal)) \"IMP\" from td_LineasTicket LINT, td_CabecerasTicket CABT where CABT.Codigo = LINT.CodigoTicket and CABT.Caja = LINT.CodigoCaja and CABT.Estado = 'A' and LINT.Estado <> 'D' group by LINT.Articulo order by LINT.Articulo asc";
                                tempDS.ActivateDataConnection(false);
                            }
                            else
                            {
                                gsGenericDataSource theDS2 = base.GetDataSourceFindById("main");
                                theDS2.CloseDataConnection();
                                theDS2.Query = "select LINT.Articulo \"ARTICULO\", convert(numeric(18,3), sum (LINT.Unidades)) \"UNI\", convert(numeric(18,2), sum(LINT.ImporteTotal)) \"IMP\" from td_LineasTicket LINT, td_CabecerasTicket CABT where CABT.Codigo = LINT.CodigoTicket and CABT.Caja = LINT.CodigoCaja and CABT.Estado = 'A' and LINT.Estado <> 'D' and FechaCobro >= '" + martian.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + martian.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' group by LINT.Articulo order by LINT.Articulo asc";
                                theDS2.ActivateDataConnection(false);
                            }
                            // Rebuilds comp_any from the new "main" rows. Without this the grid
                            // would keep showing the previous period.
                            this.Comp_Any_ToTable();
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    base.gda_OnDataActionExecute(gsA);
                    break;
            }
        }
        /// <summary>
        /// Maps menu codes: "1" prints, "2" exports to Excel, "3" exports to PDF. "0" and any other
        /// value do nothing.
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
                default:
                    break;
            }
        }
        /// <summary>
        /// Print and both exports act on the grid component, so they output the comp_any rows
        /// shown, with their footers, not the raw query.
        /// </summary>
        public void Command_Print()
        {
            gsAbstractEditGrid tComponentGrid = (gsAbstractEditGrid)this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference;
            tComponentGrid.Command_Print();
        }
        public void Command_ExportExcel()
        {
            gsAbstractEditGrid tComponentGrid = (gsAbstractEditGrid)this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference;
            tComponentGrid.Command_Excel();
        }
        public void Command_ExportPDF()
        {
            gsAbstractEditGrid tComponentGrid = (gsAbstractEditGrid)this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference;
            tComponentGrid.Command_PDF();

        }


        /// <summary>
        /// Rebuilds the schema of comp_any's own DataTable in place instead of creating a new
        /// table, so the binding stays attached. Rows must be cleared before columns.
        /// </summary>
        protected void CreateCustomTable()
        {
            
            try{
                TTable_comp_any = this.GetDataSourceFindById("comp_any").DatabaseTable.BindingSource.TheDataTable;
                TTable_comp_any.Rows.Clear();
                TTable_comp_any.Columns.Clear();
                // ARTICULO has no DataType set, so it stays string. It is non-null and unique, and
                // it becomes the primary key below. A duplicate article code in "main" would
                // therefore make Rows.Add fail.
                DataColumn aencope = new DataColumn();
                aencope.Caption = gsLanguaje.GetLanguajeString("Artículo");
                aencope.ColumnName = "ARTICULO";
                aencope.AllowDBNull = false;
                // MappingType.Hidden only affects XML serialization of the DataTable; the grid
                // columns come from the editors.
                aencope.ColumnMapping = MappingType.Hidden;
                aencope.Unique = true;
                TTable_comp_any.Columns.Add(aencope);
                DataColumn[] PKarray = new DataColumn[1];
                PKarray[0] = aencope;
                aencope = new DataColumn();
                aencope.Caption = gsLanguaje.GetLanguajeString("Unidades");
                aencope.ColumnName = "UNI";
                aencope.AllowDBNull = true;
                aencope.ColumnMapping = MappingType.Hidden;
                // The four numeric columns are decimal, matching the numeric(18,x) conversions in
                // the query and the decimal arithmetic in Comp_Any_ToTable.
                aencope.DataType = System.Type.GetType("System.Decimal");
                TTable_comp_any.Columns.Add(aencope);
                // IMPORTE
                aencope = new DataColumn();
                aencope.Caption = gsLanguaje.GetLanguajeString("Importe");
                aencope.ColumnName = "IMP";
                aencope.AllowDBNull = true;
                aencope.ColumnMapping = MappingType.Hidden;
                aencope.DataType = System.Type.GetType("System.Decimal");
                TTable_comp_any.Columns.Add(aencope);
                // COSTE
                aencope = new DataColumn();
                aencope.Caption = gsLanguaje.GetLanguajeString("Coste");
                aencope.ColumnName = "COSTE";
                aencope.AllowDBNull = true;
                aencope.ColumnMapping = MappingType.Hidden;
                aencope.DataType = System.Type.GetType("System.Decimal");
                TTable_comp_any.Columns.Add(aencope);
                // MARGEN
                aencope = new DataColumn();
                aencope.Caption = gsLanguaje.GetLanguajeString("Margen");
                aencope.ColumnName = "MARGEN";
                aencope.AllowDBNull = true;
                aencope.ColumnMapping = MappingType.Hidden;
                aencope.DataType = System.Type.GetType("System.Decimal");
                TTable_comp_any.Columns.Add(aencope);
                // % BENEFICIO
                aencope = new DataColumn();
                aencope.Caption = gsLanguaje.GetLanguajeString("% Beneficio");
                aencope.ColumnName = "PORBENEFICIO";
                aencope.AllowDBNull = true;
                aencope.ColumnMapping = MappingType.Hidden;
                aencope.DataType = System.Type.GetType("System.Decimal");
                TTable_comp_any.Columns.Add(aencope);
                // The key is set last, after ARTICULO is in the table; any error in this block is
                // reported in a message box instead of being raised.
                TTable_comp_any.PrimaryKey = PKarray;
            }
            catch (Exception ex)
            {
                gsAbstractMessage tMsg = new gsAbstractMessage(this.WindowParent);
                tMsg.Kind = pellaVo.gsMessage.MensajeKind.Error; tMsg.Message = ex.Message; tMsg.StackTrace = ex.StackTrace; tMsg.Run(this.WindowParent);
            }
        }
        /// <summary>
        /// Empties comp_any and refills it with one row per "main" row, adding computed columns. It
        /// must run after the "main" data source has been (re)activated.
        /// </summary>
        protected void Comp_Any_ToTable()
        {
            try
            {
                TTable_comp_any.Rows.Clear();
                foreach (System.Data.DataRow dr in this.GetDataSourceFindById("main").DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    DataRow newDR = TTable_comp_any.NewRow();
                    // Field<decimal> throws on a null UNI or IMP. The error goes to the catch
                    // below, rows already added stay, and AfterFillDataTable is not called.
                    newDR.SetField<string>("ARTICULO", dr.Field<string>("ARTICULO"));
                    newDR.SetField<decimal>("UNI", dr.Field<decimal>("UNI"));
                    newDR.SetField<decimal>("IMP", dr.Field<decimal>("IMP"));
                   
                    // Unit cost from tariff prices. 0 means no usable price was found, which gives
                    // a zero cost for the row.
                    decimal Importecalculado = GetImporteArticulo("", dr.Field<string>("ARTICULO"), "");
                    // Worked example: UNI 3, IMP 30, unit price 6 gives COSTE 18 and MARGEN 12.
                    newDR.SetField<decimal>("COSTE", dr.Field<decimal>("UNI") * Importecalculado);
                    newDR.SetField<decimal>("MARGEN", newDR.Field<decimal>("IMP") - newDR.Field<decimal>("COSTE"));
                    // Zero cost would divide by zero, so PORBENEFICIO is set to the fixed value
                    // 1000 instead.
                    if (newDR.Field<decimal>("COSTE") == 0)
                    {
                        newDR.SetField<decimal>("PORBENEFICIO", 1000);
                    }
                    else
                    {
                        // Margin is a percentage of cost, not of sales. With cost 18 and margin 12
                        // it is 12 / 18 * 100 = 66.666…, left unrounded.
                        newDR.SetField<decimal>("PORBENEFICIO", newDR.Field<decimal>("MARGEN") / newDR.Field<decimal>("COSTE") * 100);
                    }
                    TTable_comp_any.Rows.Add(newDR);
                }
                // Tells the comp_any data source that its table was filled in code, after every
                // row has been added.
                this.GetDataSourceFindById("comp_any").AfterFillDataTable();
            }
            catch (Exception ex)
            {
                gsAbstractMessage tMsg = new gsAbstractMessage(this.WindowParent);
                tMsg.Kind = pellaVo.gsMessage.MensajeKind.Error; tMsg.Message = ex.Message; tMsg.StackTrace = ex.StackTrace; tMsg.Run(this.WindowParent);
            }
        }
        /// <summary>
        /// Returns a unit price for the article, or 0. Only codigoarticulo is read; the other two
        /// parameters are not used in the body.
        /// </summary>
        private decimal GetImporteArticulo(string codigotarifa,string codigoarticulo, string clase)
        {
            // Leer la configuración de IVA Sino
            string gsConfig_InGrid_IVASINO = gsConfigData.GetConfig("CLNT", "IVASINO");
            // Rows.Find uses the "articulos" table's primary key. A missing article leaves theRow
            // null, so the code is used as given and no tax row is looked up.
            DataRow theRow = this.GetDataSourceFindById("articulos").DatabaseTable.BindingSource.TheDataTable.Rows.Find(codigoarticulo);

            // Averiguamos si corresponde a un precio del padre o del articulo mismo 
            string theCode = codigoarticulo;
            
            if (theRow != null)
            {
                if (theRow.IsNull("PerteneceA"))
                {
                    theCode = codigoarticulo;
                }
                else
                {
                    // When PerteneceA is set, the price is looked up under that code instead of
                    // the article's own.
                    theCode = theRow.Field<string>("PerteneceA");
                }
            }
            foreach (DataRow row in this.GetDataSourceFindById("tarifas").DatabaseTable.BindingSource.TheDataTable.Rows)
            {
                // Only tariffs whose Tipo is "2" are used; the others are skipped.
                if (row.Field<string>("Tipo") == "2")
                {
                    DataRow theRow2 = this.GetDataSourceFindById("precios").DatabaseTable.BindingSource.TheDataTable.Rows.Find(new object[] { row.Field<string>("Codigo"), theCode });
                    // The tax rate always comes from the article's own IVA code, even when the
                    // price belongs to the PerteneceA code.
                    DataRow theImpuesto = theRow == null ? null : this.GetDataSourceFindById("impuestos").DatabaseTable.BindingSource.TheDataTable.Rows.Find(theRow.Field<string>("IVA"));
                    if (theRow2 != null)
                    {

                        Decimal totalconimpuesto = 0;
                        // With IVASINO "S" the stored Importe is returned as is. Otherwise tax is
                        // added, rounded to the current culture's currency decimals. For example,
                        // 10.00 at 21% gives 10 + Round(2.10) = 12.10.
                        if (gsConfig_InGrid_IVASINO == "S")
                        {
                            totalconimpuesto = theRow2.Field<Decimal>("Importe");
                        }
                        else
                        {
                            totalconimpuesto = theRow2.Field<Decimal>("Importe");
                            if (theImpuesto != null)
                                totalconimpuesto = totalconimpuesto + Math.Round((totalconimpuesto * theImpuesto.Field<Decimal>("PorImpuesto") / 100), CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalDigits);
                        }
                        // A zero price does not end the search; the loop moves on to the next type
                        // "2" tariff.
                        if (totalconimpuesto != 0)
                        {
                            return totalconimpuesto;
                        }
                    }
                    
                }
            }
            // Reached when no type "2" tariff has a non-zero price for the code. Callers then get
            // a cost of 0 and a margin percent of 1000.
            return 0;
        }
    }
}
