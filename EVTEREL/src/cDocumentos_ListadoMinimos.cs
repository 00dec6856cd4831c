/*
 * Builds a listing of stock-controlled articles whose units on hand are at or below their minimum
 * stock, and shows it in a grid that can be printed or exported. The constructor puts a listings
 * page into the given canvas and points this data object at that page's content area. CreateFields
 * declares the fields and grid columns of the "main" source. It then calls CreateCustomTable to
 * give that source's in-memory table its columns, and TarifasToTable to fill the table from an
 * article query and a stock query. The view sends numbered commands through Command_Generic, which
 * forwards print and export requests to the grid component.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

using pellaVo;
using static pellaVo.gsEnum;
using static pellaVo.gsMessage;
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.Persistence;

namespace EVTEREL 
{
    public class cDocumentos_ListadoMinimos: gsGenericData
    {
        /// <summary>
        /// Listings page that hosts this screen; the constructor creates it and adds it as the only
        /// child of the parent canvas.
        /// </summary>
        protected pListadosPage pAP;
        /// <summary>
        /// In-memory table of the "main" data source. CreateCustomTable stores it and adds its
        /// columns, and TarifasToTable adds the qualifying rows to it.
        /// </summary>
        private System.Data.DataTable TTable;

        /// <summary>
        /// theParent must be a Canvas, or the casts throw. The page is configured between BeginInit
        /// and EndInit, and the canvas's existing children are removed so that only the listing
        /// page remains in it.
        /// </summary>
        public cDocumentos_ListadoMinimos(object theParent) : base(null) 
        {
            pAP = new pListadosPage();
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Listado Stock Bajo Mínimos");
            pAP.FrameOwner = (Canvas)theParent;
            pAP.EndInit();

            // The data object's editors are built inside the page's content canvas, not directly
            // in theParent.
            this.Parent = pAP._ContentCanvas;
            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(pAP);

            this.gsGenericDataKind = gsGenericDataKindEnum.Grid;
            this.HelpCaption = "Ayuda - Listado Stock Bajo Mínimos";
            this.HelpMessage = "HELPLISTADOSTOCKBAJOMINIMOS";
        }

        /// <summary>
        /// The field names declared here are the same as the column names that CreateCustomTable
        /// later gives the table.
        /// </summary>
        protected override void CreateFields()
        {                   
            // Campos de la Fuente de Datos
            this.FieldAdd("main", "Codigo", "DM_CODIGO_20", true, true);
            this.FieldAdd("main", "Nombre", "DM_NOMBRE_60", true, true);
            this.FieldAdd("main", "Familia", "DM_NOMBRE_40", false, true);
            this.FieldAdd("main", "Unidades", "DM_NUMERIC_3DEC", false, true);
            this.FieldAdd("main", "Coste", "DM_MONEY", false, true);
            this.FieldAdd("main", "Total", "DM_MONEY", false, true);
            this.FieldAdd("main", "Minimo", "DM_NUMERIC_3DEC", false, true);

            // Componentes que Visualizan los Datos
            this.EditorAdd("main", EditorKindEnum.Grid, "Gr_Stocks", null, 10, 70, 1000, 530, gsLanguaje.GetLanguajeString("Listado Valorado de Stocks"), this.GetDataSourceFindById("main"), true, "");
            // Each text editor is a column of the Gr_Stocks grid, which is looked up by name, and
            // is bound to the field of the same name. Only Codigo, Nombre, Familia, Minimo and
            // Unidades get a column; Coste and Total are filled in the table but have no editor
            // here.
            this.EditorAdd("main", EditorKindEnum.Text, "Ed_Codigo", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Stocks"), 50, 170, 70, 0, gsLanguaje.GetLanguajeString("Código"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20", true);
            this.EditorAdd("main", EditorKindEnum.Text, "Ed_Nombre", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Stocks"), 50, 210, 225, 0, gsLanguaje.GetLanguajeString("Nombre"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60", true);
            this.EditorAdd("main", EditorKindEnum.Text, "Ed_Familia", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Stocks"), 50, 210, 100, 0, gsLanguaje.GetLanguajeString("Familia"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Familia"), "DM_NOMBRE_40", true);
            this.EditorAdd("main", EditorKindEnum.Text, "Ed_Minimo", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Stocks"), 50, 210, 90, 0, gsLanguaje.GetLanguajeString("Mínimo"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Minimo"), "DM_NUMERIC_3DEC", true);
            this.EditorAdd("main", EditorKindEnum.Text, "Ed_Unidades", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Stocks"), 50, 210, 90, 0, gsLanguaje.GetLanguajeString("Unidades"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Unidades"), "DM_NUMERIC_3DEC", true);

            // The columns must exist before TarifasToTable adds rows, so these two calls must stay
            // in this order.
            CreateCustomTable();
            TarifasToTable();
        }

        /// <summary>
        /// The "main" source is registered with an empty query on the "internal" connection; its
        /// rows are the ones TarifasToTable adds.
        /// </summary>
        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();

            this.QueryAdd("main", "", "internal");
            GetDataSourceFindById("main").ActivateDataConnection(false);
        }

        protected override void CreateActions()
        {
            base.CreateActions();
        }

        protected override void CreateToolBar()
        {
            base.CreateToolBar();
        }

        /// <summary>
        /// Adds seven columns to the "main" table, all nullable and with Hidden mapping. Unidades,
        /// Coste, Total and Minimo are decimal; the other three keep the default type, string.
        /// Calling it a second time would add duplicate column names, which DataTable rejects with
        /// an exception that ends in the error message below.
        /// </summary>
        protected void CreateCustomTable()
        {
            try
            {
                TTable = GetDataSourceFindById("main").DatabaseTable.BindingSource.TheDataTable;

                System.Data.DataColumn DC = new System.Data.DataColumn();
                DC.Caption = gsLanguaje.GetLanguajeString("Codigo");
                DC.ColumnName = "Codigo";
                DC.AllowDBNull = true;
                DC.ColumnMapping = System.Data.MappingType.Hidden;
                TTable.Columns.Add(DC);
                DC = new System.Data.DataColumn();
                DC.Caption = gsLanguaje.GetLanguajeString("Nombre");
                DC.ColumnName = "Nombre";
                DC.AllowDBNull = true;
                DC.ColumnMapping = System.Data.MappingType.Hidden;
                TTable.Columns.Add(DC);
                DC = new System.Data.DataColumn();
                DC.Caption = gsLanguaje.GetLanguajeString("Familia");
                DC.ColumnName = "Familia";
                DC.AllowDBNull = true;
                DC.ColumnMapping = System.Data.MappingType.Hidden;
                TTable.Columns.Add(DC);
                DC = new System.Data.DataColumn();
                DC.Caption = "Unidades";
                DC.ColumnName = "Unidades";
                DC.AllowDBNull = true;
                DC.ColumnMapping = System.Data.MappingType.Hidden;
                DC.DataType = System.Type.GetType("System.Decimal");
                TTable.Columns.Add(DC);
                DC = new System.Data.DataColumn();
                DC.Caption = "Coste Unit.";
                DC.ColumnName = "Coste";
                DC.AllowDBNull = true;
                DC.ColumnMapping = System.Data.MappingType.Hidden;
                DC.DataType = System.Type.GetType("System.Decimal");
                TTable.Columns.Add(DC);
                DC = new System.Data.DataColumn();
                DC.Caption = "Total";
                DC.ColumnName = "Total";
                DC.AllowDBNull = true;
                DC.ColumnMapping = System.Data.MappingType.Hidden;
                DC.DataType = System.Type.GetType("System.Decimal");
                TTable.Columns.Add(DC);
                DC = new System.Data.DataColumn();
                DC.Caption = "Mínimo";
                DC.ColumnName = "Minimo";
                DC.AllowDBNull = true;
                DC.ColumnMapping = System.Data.MappingType.Hidden;
                DC.DataType = System.Type.GetType("System.Decimal");
                TTable.Columns.Add(DC);
            }
            catch (Exception ex)
            {
                // Any failure is shown to the user in an error message and is not rethrown, so
                // CreateFields still goes on to TarifasToTable.
                new gsAbstractMessage(WindowParent) { Kind = MensajeKind.Error, Message = ex.Message, StackTrace = ex.StackTrace }.Run(WindowParent);
            }


        }

        /// <summary>
        /// Reads every stock-controlled article (ControlaStock 'S', HasChildren null) together with
        /// its family. For each one it looks up the units in the stock table and the unit cost, and
        /// adds a row only when units are at or below the minimum. Example: StMin 5 with 3 units is
        /// listed with Total = 3 * cost, while StMin 5 with 7 units is skipped. An article with no
        /// StMin counts as minimum 0 and one with no stock row counts as 0 units, so such an
        /// article is listed.
        /// </summary>
        protected void TarifasToTable()
        {
            try
            {
                gsGenericDataSource GDS1 = new gsGenericDataSource(WindowParent);
                GDS1.ConnectionId = "main";
                // The inner join with tm_familias drops articles whose family code has no matching
                // family row. Each column is aliased with its table prefix, and the loop below
                // reads the row fields by those aliases.
                GDS1.Query = "select A.Codigo \"A.Codigo\", A.Nombre \"A.Nombre\", A.Familia \"A.Familia\", A.StMin \"A.StMin\", F.Codigo \"F.Codigo\", F.Nombre \"F.Nombre\" from tm_Articulos A, tm_familias F where F.Codigo = A.Familia and A.ControlaStock = 'S' and A.HasChildren IS NULL order by A.Codigo";
                GDS1.ActivateDataConnection(false);

                gsGenericDataSource GDS2 = new gsGenericDataSource(WindowParent);

                // In training mode the stock comes from the "training" connection, while the
                // articles still come from "main".
                if (!cCore._TrainingUsuario)
                {
                    GDS2.ConnectionId = "main";
                }
                else
                {
                    GDS2.ConnectionId = "training";
                }

                GDS2.Query = "select * from td_Stocks";
                GDS2.ActivateDataConnection(false);

                System.Data.DataRow DR, ExD;
                foreach (System.Data.DataRow LIP in GDS1.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    DR = TTable.NewRow();
                    DR.SetField<string>("Codigo", LIP.Field<string>("A.Codigo"));
                    DR.SetField<string>("Nombre", LIP.Field<string>("A.Nombre"));
                    DR.SetField<string>("Familia", LIP.Field<string>("F.Nombre"));
                    DR.SetField<decimal?>("Minimo", LIP.Field<decimal?>("A.StMin"));
                    
                    // MInCalc is the threshold for the final comparison. A null StMin leaves it at
                    // 0, while the Minimo cell stays null.
                    decimal MInCalc = 0;
                    if (LIP.Field<decimal?>("A.StMin") != null)
                        MInCalc = LIP.Field<decimal?>("A.StMin").Value;

                    // Rows.Find looks the article code up by the stock table's primary key. No
                    // match means no stock row, which is handled as zero units.
                    ExD = GDS2.DatabaseTable.BindingSource.TheDataTable.Rows.Find(LIP.Field<string>("A.Codigo"));
                    if (ExD != null)
                    {
                        DR.SetField<decimal>("Unidades", ExD.Field<decimal>("Unidades"));
                    }
                    else
                    {
                        DR.SetField<decimal>("Unidades", 0);
                    }
                    try
                    {
                        // The unit cost comes from cDocumento.GetImporteArticulo with an empty
                        // first argument and "PP". If that call throws, the cost is set to 0 and
                        // the article is kept.
                        DR.SetField<decimal?>("Coste", cDocumento.GetImporteArticulo("", LIP.Field<string>("A.Codigo"), "PP"));
                    }
                    catch
                    {
                        DR.SetField<decimal?>("Coste", 0);
                    }
                    try
                    {
                        // Field<decimal> throws when Coste is null, so a null cost gives a Total
                        // of 0 instead of an error.
                        DR.SetField<decimal?>("Total", (DR.Field<decimal>("Unidades") * DR.Field<decimal>("Coste")));
                    }
                    catch
                    {
                        DR.SetField<decimal?>("Total", 0);
                    }
                    // The comparison includes equality, so 5 units with a minimum of 5 is listed.
                    if (DR.Field<decimal?>("Unidades").Value <= MInCalc)
                        TTable.Rows.Add(DR);
                }
                GDS2.CloseDataConnection();
                GDS2.Destroy();
                GDS2 = null;
                GDS1.CloseDataConnection();
                GDS1.Destroy();
                GDS1 = null;

            }
            catch (Exception ex)
            {
                // An exception outside the per-row cost and total guards, such as a failed query
                // or a null Unidades value in a stock row, stops the loop. Rows added up to that
                // point stay in the table, and the error is shown.
                new gsAbstractMessage(WindowParent) { Kind = MensajeKind.Error, Message = ex.Message, StackTrace = ex.StackTrace }.Run(WindowParent);
            }
        }

        #region Comunicación con la vista
        /// <summary>
        /// Maps the view's command codes to actions: "1" prints, "2" exports to Excel and "3"
        /// exports to PDF; any other code does nothing.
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
        /// Each command finds the Gr_Stocks editor by name and casts its component to
        /// gsAbstractEditGrid, so the grid must already have been created by CreateFields.
        /// </summary>
        public void Command_Print()
        {
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Stocks").ComponentReference).Command_Print();
        }

        public void Command_ExportExcel()
        {
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Stocks").ComponentReference).Command_Excel();
        }

        public void Command_ExportPDF()
        {
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Stocks").ComponentReference).Command_PDF();
        }
        #endregion
    }
}
