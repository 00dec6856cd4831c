/*
 * Shows a price grid with one row per article and one money column per active tariff. CreateFields
 * defines three fixed fields and the grid. CreateCustomTable then reads active tariffs from
 * tm_Tarifas and, for each tariff of type '1' or '2', adds a decimal column, a field and a grid
 * editor, all named by the tariff code. The loading method fills one row per top-level article,
 * taking each price from tm_TarifasArticulos by tariff and article code, or 0 when none exists.
 * The 'main' query has empty text, so the table is built only in code. Print and export commands
 * go to the grid.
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
    /// <summary>
    /// Listado Básico Documentos. Tarifas
    /// </summary>
    public class cListados_Tarifas : gsGenericData
    {
        /// <summary>
        /// Listing page whose content canvas is Parent for the grid and its editors.
        /// </summary>
        protected pListadosPage pAP;
        /// <summary>
        /// Table of the 'main' data source. CreateCustomTable sets it and adds columns, and the
        /// loader then adds rows, so CreateCustomTable must run first.
        /// </summary>
        private DataTable TTable;

        /// <summary>
        /// theParent must be a Canvas; its existing children are removed and replaced by the
        /// listing page.
        /// </summary>
        public cListados_Tarifas(object theParent) : base(null)
        {
            pAP = new pListadosPage();
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Lista de Tarifas");
            pAP.FrameOwner = (Canvas)theParent;
            pAP.EndInit();
            Parent = pAP._ContentCanvas;
            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(pAP);

            this.gsGenericDataKind = gsGenericDataKindEnum.Grid;
            this.HelpCaption = "Ayuda - Lista de Tarifas";
            this.HelpMessage = "HELPLISTATARIFAS";
        }

        /// <summary>
        /// Crear Campos de la Fuente de Datos
        /// </summary>
        protected override void CreateFields()
        {
            // These three fields and their matching columns take the first three table positions,
            // which the loader's column loop skips by starting at index 3.
            FieldAdd("main", "Codigo", "DM_CODIGO_20", true, true);
            FieldAdd("main", "Nombre", "DM_NOMBRE_60", true, true);
            FieldAdd("main", "Familia", "DM_NOMBRE_40", false, true);

            // The grid is created before the tariff editors so they can find 'Gr_Tarifas' by name
            // as their container.
            EditorAdd(
                "main",
                EditorKindEnum.Grid,
                "Gr_Tarifas",
                null,
                10,
                70,
                1000,
                530,
                gsLanguaje.GetLanguajeString("Lista de Artículos / Tarifas"),
                GetDataSourceFindById("main"),
                true,
                ""
            );

            EditorAdd("main", EditorKindEnum.Text, "Ed_Codigo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Tarifas"), 50, 170, 70, 0, gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20", true);
            EditorAdd("main", EditorKindEnum.Text, "Ed_Nombre", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Tarifas"), 50, 210, 225, 0, gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60", true);
            EditorAdd("main", EditorKindEnum.Text, "Ed_Familia", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Tarifas"), 50, 210, 100, 0, gsLanguaje.GetLanguajeString("Familia"), GetDataSourceFindById("main").FieldCollectionFindByName("Familia"), "DM_NOMBRE_40", true);

            // Tariff columns, fields and editors are added here, after the fixed ones, so how many
            // there are depends on the tm_Tarifas rows.
            CreateCustomTable();
            TarifasToTable();
        }

        /// <summary>
        /// Crear una conexion con la Fuente de Datos
        /// </summary>
        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();

            // The 'main' query has empty text; the table behind it receives columns and rows in
            // code.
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
                gsGenericDataSource dTarifas = new gsGenericDataSource(WindowParent);
                dTarifas.ConnectionId = "main";
                // Only tariffs with Estado 'A' produce columns.
                dTarifas.Query = "SELECT * FROM tm_Tarifas where Estado = 'A' order by Tipo";
                dTarifas.ActivateDataConnection(false);

                // The fixed text columns go first, in the same order as the fields, so tariff
                // columns start at index 3.
                TTable = GetDataSourceFindById("main").DatabaseTable.BindingSource.TheDataTable;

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

                // Two passes put every type '1' tariff (green cells) before every type '2' tariff
                // (red cells); tariffs of any other type get no column. Example: T1 type 1, T2
                // type 2 and T3 type 1 give columns T1, T3, T2.
                foreach (DataRow row in dTarifas.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    if (row.Field<string>("Tipo") == "1")
                    {
                        column = new DataColumn();
                        column.Caption = row.Field<string>("Nombre");
                        // The tariff code serves as column, field and editor name at once. A
                        // duplicate code, or one equal to Codigo, Nombre or Familia, makes
                        // Columns.Add throw, and the catch stops any further columns.
                        column.ColumnName = row.Field<string>("Codigo");
                        column.AllowDBNull = true;
                        column.ColumnMapping = MappingType.Hidden;
                        column.DataType = Type.GetType("System.Decimal");
                        TTable.Columns.Add(column);

                        FieldAdd("main", row.Field<string>("Codigo"), "DM_MONEY", false, true);
                        // The new editor is looked up by the tariff code right after creation so
                        // it can receive its cell style.
                        EditorAdd("main", EditorKindEnum.Text, row.Field<string>("Codigo"), GetDataViewFindById("main").EditorCollectionFindByName("Gr_Tarifas"), 50, 210, 90, 0, row.Field<string>("Nombre"), GetDataSourceFindById("main").FieldCollectionFindByName(row.Field<string>("Codigo")), "DM_MONEY", false);
                        GetDataViewFindById("main").EditorCollectionFindByName(row.Field<string>("Codigo")).ColumnClass = "CellGreenStyle";
                    }
                }

                foreach (DataRow row in dTarifas.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    if (row.Field<string>("Tipo") == "2")
                    {
                        column = new DataColumn();
                        column.Caption = row.Field<string>("Nombre");
                        column.ColumnName = row.Field<string>("Codigo");
                        column.AllowDBNull = true;
                        column.ColumnMapping = MappingType.Hidden;
                        column.DataType = Type.GetType("System.Decimal");
                        TTable.Columns.Add(column);

                        FieldAdd("main", row.Field<string>("Codigo"), "DM_MONEY", false, true);
                        EditorAdd("main", EditorKindEnum.Text, row.Field<string>("Codigo"), GetDataViewFindById("main").EditorCollectionFindByName("Gr_Tarifas"), 50, 210, 90, 0, row.Field<string>("Nombre"), GetDataSourceFindById("main").FieldCollectionFindByName(row.Field<string>("Codigo")), "DM_MONEY", false);
                        GetDataViewFindById("main").EditorCollectionFindByName(row.Field<string>("Codigo")).ColumnClass = "CellRedStyle";
                    }
                }

                // The tariff source is only needed to define columns, so it is closed and
                // destroyed here.
                dTarifas.CloseDataConnection();
                dTarifas.Destroy();
                dTarifas = null;

            }
            catch (Exception ex)
            {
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
        /// Cargar la Tabla Tarifas
        /// </summary>
        protected void TarifasToTable()
        {
            try
            {

                gsGenericDataSource dArticulos = new gsGenericDataSource(WindowParent);
                dArticulos.ConnectionId = "main";
                // Only articles with PerteneceA null are listed, and the inner join drops articles
                // without a matching family.
                dArticulos.Query = "select A.Codigo \"A.Codigo\", A.Nombre \"A.Nombre\", A.Familia \"A.Familia\", F.Codigo \"F.Codigo\", F.Nombre \"F.Nombre\" from tm_Articulos A, tm_familias F where F.Codigo = A.Familia and A.PerteneceA IS NULL order by A.Codigo";
                dArticulos.ActivateDataConnection(false);

                gsGenericDataSource dTarifas = new gsGenericDataSource(WindowParent);
                dTarifas.ConnectionId = "main";
                // All tariff prices are loaded at once and then looked up cell by cell.
                dTarifas.Query = "select * from tm_TarifasArticulos";
                dTarifas.ActivateDataConnection(false);

                foreach (DataRow FilaArt in dArticulos.DatabaseTable.BindingSource.TheDataTable.Rows)
                {

                    DataRow NewRow = TTable.NewRow();
                    NewRow.SetField("Codigo", FilaArt.Field<string>("A.Codigo"));
                    NewRow.SetField("Nombre", FilaArt.Field<string>("A.Nombre"));
                    NewRow.SetField("Familia", FilaArt.Field<string>("F.Nombre"));

                    // Columns from index 3 on are the tariff columns, in the order they were
                    // created.
                    for (int x = 3; x < TTable.Columns.Count; x++)
                    {
                        // Find uses the price table's primary key, which must have two columns in
                        // the order tariff code, article code. Example: with T1 and T2 at indexes
                        // 3 and 4 and a price of 5.50 only for (T1, A1), article A1 gets 5.50 and
                        // 0.
                        DataRow Fila = dTarifas.DatabaseTable.BindingSource.TheDataTable.Rows.Find(new object[] { TTable.Columns[x].ColumnName, FilaArt.Field<string>("A.Codigo") });

                        // A missing price becomes 0, so every tariff cell holds a decimal.
                        if (Fila != null)
                            NewRow.SetField(x, Fila.Field<decimal>("Importe"));
                        else
                            NewRow.SetField(x, 0m);
                    }
                    TTable.Rows.Add(NewRow);

                }

                // Both temporary sources are closed and destroyed after all rows are copied.
                dTarifas.CloseDataConnection();
                dTarifas.Destroy();
                dTarifas = null;

                dArticulos.CloseDataConnection();
                dArticulos.Destroy();
                dArticulos = null;
            }
            catch (Exception ex)
            {
                // Any failure is shown as an information message; rows added before it stay in the
                // grid's table.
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
            // Codes '1', '2' and '3' print or export the grid to Excel or PDF; '0' and any other
            // code do nothing.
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
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Tarifas").ComponentReference).Command_Print();
        }

        /// <summary>
        /// Exportar a EXCEL
        /// </summary>
        public void Command_ExportExcel()
        {
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Tarifas").ComponentReference).Command_Excel();
        }

        /// <summary>
        /// Exportar a PDF
        /// </summary>
        public void Command_ExportPDF()
        {
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Tarifas").ComponentReference).Command_PDF();
        }
        #endregion

    }
}
