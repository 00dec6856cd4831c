/*
 * Shows a stock valuation grid. The constructor places a listing page into the given canvas.
 * CreateFields defines six fields and a grid with one text column per field, then builds the
 * in-memory table and fills it with one row per qualifying article. Each row joins article and
 * family data with stock units from td_Stocks and a unit cost from cDocumento.GetImporteArticulo,
 * and Total is units times cost. The 'main' query has empty text, so the grid's table gets its
 * columns and rows only from CreateCustomTable and then the loading method, which writes into
 * TTable and so must run second. Print and export commands are passed on to the grid component.
 */
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using static pellaVo.gsEnum;
using pellaVo.Persistence;
using pellaVo.WPF;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace EVTEREL
{
    /// <summary>
    /// Listado Gestión de Stocks. Stocks
    /// </summary>
    public class cDocumentos_ListadoStock : gsGenericData
    {
        /// <summary>
        /// Listing page that hosts the grid; its content canvas becomes Parent, so editors created
        /// later are placed inside the page.
        /// </summary>
        protected pListadosPage pAP;
        /// <summary>
        /// Table behind the 'main' data source's binding source. CreateCustomTable sets it and adds
        /// columns, and the loader adds rows, so both write to the table the grid shows.
        /// </summary>
        private DataTable TTable;

        /// <summary>
        /// theParent must be a Canvas: the casts throw for any other type, and all of the canvas's
        /// existing children are removed and replaced by the listing page.
        /// </summary>
        public cDocumentos_ListadoStock(object theParent) : base(null)
        {
            pAP = new pListadosPage();
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Listado Stock Actual");
            pAP.FrameOwner = (Canvas)theParent;
            pAP.EndInit();
            // Editors built later in CreateFields are placed on the page's content canvas rather
            // than directly on theParent.
            Parent = pAP._ContentCanvas;
            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(pAP);

            this.gsGenericDataKind = gsGenericDataKindEnum.Grid;
            this.HelpCaption = "Ayuda - Listado Stock Actual";
            this.HelpMessage = "HELPLISTADOSTOCKACTUAL";
        }

        /// <summary>
        /// Crear Campos de la Fuente de Datos
        /// </summary>
        protected override void CreateFields()
        {
            // These field names must match the DataColumn names added in CreateCustomTable and the
            // SetField names used by the loader, because the editors bind to the fields by name.
            FieldAdd("main", "Codigo", "DM_CODIGO_20", true, true);
            FieldAdd("main", "Nombre", "DM_NOMBRE_60", true, true);
            FieldAdd("main", "Familia", "DM_NOMBRE_40", false, true);
            FieldAdd("main", "Unidades", "DM_NUMERIC_3DEC", false, true);
            FieldAdd("main", "Coste", "DM_MONEY", false, true);
            FieldAdd("main", "Total", "DM_MONEY", false, true);

            // The grid is added first because every column editor below looks it up by the name
            // 'Gr_Stocks' to use it as its container.
            EditorAdd(
                "main",
                EditorKindEnum.Grid,
                "Gr_Stocks",
                null,
                10,
                70,
                1000,
                530,
                gsLanguaje.GetLanguajeString("Listado Valorado de Stocks"),
                GetDataSourceFindById("main"),
                true,
                ""
            );

            EditorAdd("main", EditorKindEnum.Text, "Ed_Codigo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Stocks"), 50, 170, 70, 0, gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20", true);
            EditorAdd("main", EditorKindEnum.Text, "Ed_Nombre", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Stocks"), 50, 210, 225, 0, gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60", true);
            EditorAdd("main", EditorKindEnum.Text, "Ed_Familia", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Stocks"), 50, 210, 100, 0, gsLanguaje.GetLanguajeString("Familia"), GetDataSourceFindById("main").FieldCollectionFindByName("Familia"), "DM_NOMBRE_40", true);
            EditorAdd("main", EditorKindEnum.Text, "Ed_Unidades", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Stocks"), 50, 210, 90, 0, gsLanguaje.GetLanguajeString("Unidades"), GetDataSourceFindById("main").FieldCollectionFindByName("Unidades"), "DM_NUMERIC_3DEC", true);
            EditorAdd("main", EditorKindEnum.Text, "Ed_Coste", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Stocks"), 50, 210, 90, 0, gsLanguaje.GetLanguajeString("Coste Unit."), GetDataSourceFindById("main").FieldCollectionFindByName("Coste"), "DM_MONEY", true);
            EditorAdd("main", EditorKindEnum.Text, "Ed_Total", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Stocks"), 50, 210, 90, 0, gsLanguaje.GetLanguajeString("Total"), GetDataSourceFindById("main").FieldCollectionFindByName("Total"), "DM_MONEY", true);
            // Only the Total column gets a Sum column operation, labelled with the translated
            // 'Total: ' text; Unidades and Coste have none.
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Total").ColumnOperationKind = pellaVo.Persistence.gsEditor.ColumnOperationKindEnum.Sum;
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Total").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Total: ");

            // Order matters: the table needs its columns before any rows are added, and both steps
            // run after the grid and its editors exist.
            CreateCustomTable();
            TarifasToTable();
        }

        /// <summary>
        /// Crear una conexion con la Fuente de Datos
        /// </summary>
        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();

            // The 'main' query is registered with empty text, so the data source is only activated
            // here; CreateCustomTable later adds its columns in code.
            QueryAdd("main", "", "internal");
            GetDataSourceFindById("main").ActivateDataConnection(false);
        }

        /// <summary>
        /// Crear las Acciones Personalizadas del Elemento Central
        /// </summary>
        protected override void CreateActions()
        {
            base.CreateActions();
        }

        /// <summary>
        /// Crear el toolbar [DETAIL]
        /// </summary>
        protected override void CreateToolBar()
        {
            base.CreateToolBar();
        }

        /// <summary>
        /// Crear Tabla en EditorCollection
        /// </summary>
        protected void CreateCustomTable()
        {
            try
            {

                // Columns are added to the existing table of 'main' rather than to a new table, so
                // the grid bound to that data source sees them.
                TTable = GetDataSourceFindById("main").DatabaseTable.BindingSource.TheDataTable;

                // The three text columns set no DataType and so hold strings. Unidades, Coste and
                // Total are decimal, so the loader's SetField and Field<decimal> calls match.
                // Hidden mapping only affects the table's XML output.
                DataColumn column;
                column = new DataColumn();
                column.Caption = gsLanguaje.GetLanguajeString("Codigo");
                column.ColumnName = "Codigo";
                column.AllowDBNull = true;
                column.ColumnMapping = MappingType.Hidden;
                TTable.Columns.Add(column);
                column = new DataColumn();
                column.Caption = gsLanguaje.GetLanguajeString("Nombre");
                column.ColumnName = "Nombre";
                column.AllowDBNull = true;
                column.ColumnMapping = MappingType.Hidden;
                TTable.Columns.Add(column);
                column = new DataColumn();
                column.Caption = gsLanguaje.GetLanguajeString("Familia");
                column.ColumnName = "Familia";
                column.AllowDBNull = true;
                column.ColumnMapping = MappingType.Hidden;
                TTable.Columns.Add(column);
                column = new DataColumn();
                column.Caption = "Unidades";
                column.ColumnName = "Unidades";
                column.AllowDBNull = true;
                column.ColumnMapping = MappingType.Hidden;
                column.DataType = Type.GetType("System.Decimal");
                TTable.Columns.Add(column);
                column = new DataColumn();
                column.Caption = "Coste Unit.";
                column.ColumnName = "Coste";
                column.AllowDBNull = true;
                column.ColumnMapping = MappingType.Hidden;
                column.DataType = Type.GetType("System.Decimal");
                TTable.Columns.Add(column);
                column = new DataColumn();
                column.Caption = "Total";
                column.ColumnName = "Total";
                column.AllowDBNull = true;
                column.ColumnMapping = MappingType.Hidden;
                column.DataType = Type.GetType("System.Decimal");
                TTable.Columns.Add(column);
            }
            catch (Exception ex)
            {
                // A failure here, such as a column name already in the table, is only reported;
                // CreateFields still calls the loader afterwards.
                gsAbstractMessage message = new gsAbstractMessage(WindowParent)
                {
                    Kind = pellaVo.gsMessage.MensajeKind.Information,
                    Message = ex.Message,
                    StackTrace = ex.StackTrace
                };
                message.Run(WindowParent);
            }
        }

        /// <summary>
        /// Cargar la Tabla de Stocks
        /// </summary>

        protected void TarifasToTable()
        {
            // Fills TTable with one row per article. Article and family come from 'main', units
            // from the stock table, and cost from GetImporteArticulo.
            try
            {

                gsGenericDataSource dArticulos = new gsGenericDataSource(WindowParent);
                dArticulos.ConnectionId = "main";
                // The inner join on family drops articles without a matching family. An article is
                // listed when it controls stock ('S') with HasChildren null, or when PerteneceA is
                // set. Rows keep the query's order by code.
                dArticulos.Query = "select A.Codigo \"A.Codigo\", A.Nombre \"A.Nombre\", A.Familia \"A.Familia\", F.Codigo \"F.Codigo\", F.Nombre \"F.Nombre\" from tm_Articulos A, tm_familias F where F.Codigo = A.Familia and ((A.ControlaStock = 'S' and A.HasChildren IS NULL) or (A.PerteneceA IS NOT NULL)) order by A.Codigo";
                dArticulos.ActivateDataConnection(false);


                gsGenericDataSource dStocks = new gsGenericDataSource(WindowParent);
                // Training users read stock units from the 'training' connection, while the
                // article list always comes from 'main'.
                if (!cCore._TrainingUsuario)
                    dStocks.ConnectionId = "main";
                else
                    dStocks.ConnectionId = "training";

                dStocks.Query = "select * from td_Stocks";
                dStocks.ActivateDataConnection(false);


                foreach (DataRow FilaArt in dArticulos.DatabaseTable.BindingSource.TheDataTable.Rows)
                {

                    DataRow NewRow = TTable.NewRow();
                    NewRow.SetField("Codigo", FilaArt.Field<string>("A.Codigo"));
                    NewRow.SetField("Nombre", FilaArt.Field<string>("A.Nombre"));
                    NewRow.SetField("Familia", FilaArt.Field<string>("F.Nombre"));

                    // Rows.Find searches the stock table's primary key, so that table needs a
                    // single-column key holding the article code. Without a primary key, Find
                    // throws and the outer catch ends the whole load.
                    DataRow Fila = dStocks.DatabaseTable.BindingSource.TheDataTable.Rows.Find(FilaArt.Field<string>("A.Codigo"));

                    // An article with no stock row still gets a row, with 0 units.
                    if (Fila != null)
                        NewRow.SetField("Unidades", Fila.Field<decimal>("Unidades"));
                    else
                        NewRow.SetField("Unidades", 0m);

                    try
                    {
                        // Any exception from the cost lookup is swallowed and the cost becomes 0,
                        // so one failing article does not stop the list.
                        NewRow.SetField<decimal?>("Coste", cDocumento.GetImporteArticulo("", FilaArt.Field<string>("A.Codigo"), "PP"));
                    }
                    catch
                    {
                        //Si falla no pasaria nada. Ponemos un 0 y ala
                        NewRow.SetField<decimal?>("Coste", 0m);
                    }

                    try
                    {
                        // Example: 12.5 units at 3.20 gives 40.00. If Coste holds null,
                        // Field<decimal> throws and Total falls back to 0.
                        NewRow.SetField<decimal?>("Total", NewRow.Field<decimal>("Unidades") * NewRow.Field<decimal>("Coste"));
                    }
                    catch
                    {
                        //Si falla no pasaria nada. Ponemos un 0 y ala
                        NewRow.SetField<decimal?>("Total", 0m);
                    }


                    TTable.Rows.Add(NewRow);
                }

                // Both temporary sources are closed and destroyed once their rows have been copied
                // into TTable.
                dStocks.CloseDataConnection();
                dStocks.Destroy();
                dStocks = null;

                dArticulos.CloseDataConnection();
                dArticulos.Destroy();
                dArticulos = null;
            }
            catch (Exception ex)
            {
                // Errors are shown as an information message with the stack trace. Rows already
                // added stay in the table.
                gsAbstractMessage message = new gsAbstractMessage(WindowParent)
                {
                    Kind = pellaVo.gsMessage.MensajeKind.Information,
                    Message = ex.Message,
                    StackTrace = ex.StackTrace
                };
                message.Run(WindowParent);
            }
        }


        #region Commands Section

        /// <summary>
        /// Elegir un comando generico
        /// </summary>
        /// <param name="command"></param>
        public void Command_Generic(string command)
        {
            // Codes '1', '2' and '3' print, export to Excel or export to PDF through the grid; '0'
            // and any other code do nothing.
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
        /// Ejecutar la impresión de la página
        /// </summary>
        public void Command_Print()
        {
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Stocks").ComponentReference).Command_Print();
        }

        /// <summary>
        /// Exportar a EXCEL
        /// </summary>
        public void Command_ExportExcel()
        {
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Stocks").ComponentReference).Command_Excel();
        }

        /// <summary>
        /// Exportar a PDF
        /// </summary>
        public void Command_ExportPDF()
        {
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Stocks").ComponentReference).Command_PDF();
        }

        #endregion

    }
}
