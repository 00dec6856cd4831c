/*
 * Shows the supplements that can go with one article as a grid of selectable buttons, and writes
 * the chosen ones into the current ticket line. The caller sets Master, LineaActual, TicketActual
 * and Tarifa first. The "main" query filters supplements by Master, SuplementosToTable marks those
 * already on LineaActual as selected, and ProcesaGeneracion uses Tarifa for prices. Rows flow from
 * the "main" query into the internal "suplementos" table, which the buttons grid edits through its
 * Estado field. The accept button checks every selected supplement before replacing the line's
 * supplements.
 */
using System;
using System.Data;
using System.Collections.Generic;

using pellaVo;
using static pellaVo.gsEnum;
using static pellaVo.gsMessage;
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.Persistence;
using gsCore = pellaVo.gsCore;

namespace EVTEREL
{
    public class cVentaSuplementos: gsGenericData
    {
        /// <summary>
        /// Ticket line whose supplements are shown and then replaced; it must be set before the
        /// view is initialized.
        /// </summary>
        public gsTicketLinea LineaActual;
        /// <summary>
        /// Ticket that is frozen while the line's supplements are rebuilt.
        /// </summary>
        public gsTicket TicketActual;
        /// <summary>
        /// Rate passed to cTicket.GetImporteArticulo to price each new supplement line.
        /// </summary>
        public string Tarifa;
        private List<string> Suplementos;

        /// <summary>
        /// Article code whose supplements are listed. It is normalized and embedded in the "main"
        /// query, so it must be set before CreateDataConnection runs.
        /// </summary>
        public string Master;

        public DataRow NEWROW;

        /// <summary>
        /// The "suplementos" source, stored at the start of ProcesaGeneracion.
        /// </summary>
        private gsGenericDataSource SUPLEMENTOS;

        /// <summary>
        /// The "suplementos" in-memory table; CreateCustomTableSuplementos stores it and
        /// SuplementosToTable fills it.
        /// </summary>
        private System.Data.DataTable TTable;

        /// <summary>
        /// Stores theParent as the window parent instead of building a page of its own, and fixes
        /// the card's height and width.
        /// </summary>
        public cVentaSuplementos(object theParent)
            : base(null)
        {
            this.WindowParent = theParent;
            this.gsGenericDataKind = gsGenericDataKindEnum.Grid;
            this.HelpCaption = "";
            this.HelpMessage = "";
            this.CardHeight = 660;
            this.CardWidth = 665;

            Suplementos = new List<string>();
        }
        protected override void CreateFields()
        {
            base.CreateFields();

            // Estado defaults to "A". SuplementosToTable sets it to "A" for a supplement already
            // on the line and "I" otherwise, and ProcesaGeneracion keeps only the rows marked "A".
            this.FieldAdd("suplementos", "Codigo", "DM_CODIGO_20", true, false, true).FieldDomainNext = "NEXT_ARTICULO";
            this.FieldAdd("suplementos", "Nombre", "DM_NOMBRE_60", true, false);
            this.FieldAdd("suplementos", "Estado", "DM_ESTADO", true, false, "A");
            this.FieldAdd("suplementos", "Imagen", "DM_IMAGEN", false, false, "noimage.png");
            this.FieldAdd("suplementos", "Color", "", false, false, null);

            // The buttons grid belongs to the "main" view, but it shows and edits rows of the
            // "suplementos" source.
            this.EditorAdd("main", EditorKindEnum.ButtonsGrid, "Grv_Articulos", null, 20, 80, 614, 470, gsLanguaje.GetLanguajeString("Lista de Suplementos"), this.GetDataSourceFindById("suplementos"), true, "");
            gsEditor GP1 = this.GetDataViewFindById("main").EditorCollectionFindByName("Grv_Articulos");
            GP1.GridOrderMode = gsGridOrderModeEnum.Code;
            GP1.GridItemsType = "Articulo";
            GP1.GridCellsCanDecreaseSize = true;
            GP1.GridCellsCanIncreaseSize = true;
            GP1.GridCols = 6;
            GP1.GridRows = 4;
            GP1.GridItemsWidth = 95;
            GP1.GridItemsHeight = 105;
            GP1.ButtonsGridMode = ButtonsGridModeEnum.Selection;
            GP1.FieldCodigo = this.GetDataSourceFindById("suplementos").FieldCollectionFindByName("Codigo");
            GP1.FieldImage = this.GetDataSourceFindById("suplementos").FieldCollectionFindByName("Imagen");
            // The grid's selected flag is bound to Estado, the same value ProcesaGeneracion later
            // tests for "A".
            GP1.FieldSelected = this.GetDataSourceFindById("suplementos").FieldCollectionFindByName("Estado");
            GP1.FieldTexto = this.GetDataSourceFindById("suplementos").FieldCollectionFindByName("Nombre");
            GP1.FieldColor = this.GetDataSourceFindById("suplementos").FieldCollectionFindByName("Color");
            GP1.GridOrderByCode = false;
            GP1.GridOrderByCount = false;
            GP1.GridOrderByOrder = false;
            GP1.GridOrderByText = true;
            GP1.GridCanChangeValues = true;
        }
        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();

            // Each result row must supply Codigo, Nombre, Imagen and Color, because
            // SuplementosToTable reads those columns.
            this.QueryAdd("main", "SELECT * FROM tm_ArticulosSuplementos, tm_Articulos where Codigo = Codigo_Suplemento and Codigo_Articulo = '" + gsCore.Normalize(Master) + "'", "main");
            // The "suplementos" source has an empty query on the "internal" connection; its rows
            // are the ones SuplementosToTable adds.
            this.QueryAdd("suplementos", "", "internal");
        }
        protected override void ViewInitialized()
        {
            base.ViewInitialized();
            // The columns are created before the rows are copied, and both steps run only after
            // the base view is initialized.
            CreateCustomTableSuplementos();
            SuplementosToTable();
        }
        /// <summary>
        /// Button 0 returns the result of ProcesaGeneracion, so a failed check or an error returns
        /// false. Button 1 returns true without touching the line, button 2 shows or hides the
        /// shared virtual keyboard, and any other id returns false.
        /// </summary>
        protected override bool TheCard_OnButtonClick(object sender, int ButtonId)
        {
            switch (ButtonId)
            {
                case 0:
                    return ProcesaGeneracion();
                case 1:
                    return true;
                case 2:
                    if (gsAbstractCommon.gsaVK.Visible)
                    {
                        gsAbstractCommon.gsaVK.Hide();
                    }
                    else
                    {
                        gsAbstractCommon.gsaVK.Show();
                    }
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Makes two passes over the "suplementos" rows. The first pass only reads, and returns
        /// false at the first selected row whose article or tax lookup fails. The second pass
        /// rebuilds the line's supplements from the selected rows. Example: three rows with two
        /// marked "A" leave the line with exactly two supplement lines.
        /// </summary>
        protected bool ProcesaGeneracion()
        {
            try
            {
                SUPLEMENTOS = GetDataSourceFindById("suplementos");
                foreach (DataRow DR in SUPLEMENTOS.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    if (DR.Field<string>("Estado") == "A")
                    {
                        DataRow ArticuloR = cTicket.GetArticuloByCodigo(DR.Field<string>("Codigo"));
                        if (ArticuloR == null || cTicket.gds_Impuestos.DatabaseTable.BindingSource.TheDataTable.Rows.Find(ArticuloR.Field<string>("IVA")) == null)
                            return false;
                    }
                }
                //Volcamos datos de tabla a los suplementos del ticket
                TicketActual.Freeze();
                // Clearing first means the line ends up with exactly the selected supplements;
                // supplements attached earlier but no longer selected are dropped.
                LineaActual.GetSuplementos().Clear();
                foreach (DataRow DR in SUPLEMENTOS.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    if (DR.Field<string>("Estado") == "A")
                    {
                        // Each new supplement line copies units, state, rate, creator, discount
                        // and invitation flag from the parent line, and gets type "4". Its price
                        // uses this object's Tarifa, while its Tarifa property is copied from the
                        // parent line.
                        gsTicketLinea GTL = LineaActual.AddSuplementoLinea();
                        GTL.CodigoArticulo = DR.Field<string>("Codigo");
                        GTL.NombreArticulo = DR.Field<string>("Nombre");
                        GTL.Invitacion = LineaActual.Invitacion;
                        GTL.Tipo = "4";
                        GTL.ImporteArticulo = cTicket.GetImporteArticulo(Tarifa, GTL.CodigoArticulo);
                        GTL.Unidades = LineaActual.Unidades;
                        GTL.Estado = LineaActual.Estado;
                        GTL.Tarifa = LineaActual.Tarifa;
                        GTL.UsuarioCreacion = LineaActual.UsuarioCreacion;
                        GTL.ImagenArticulo = null;
                        GTL.PorcentajeDescuento = LineaActual.PorcentajeDescuento;
                        //Busco qué IVA asignar
                        DataRow ArticuloR = cTicket.GetArticuloByCodigo(DR.Field<string>("Codigo"));
                        // The tax row is found through the article's IVA code. A missing article or
                        // tax is detected before the line is changed, and the method returns false.
                        DataRow IVA = cTicket.gds_Impuestos.DatabaseTable.BindingSource.TheDataTable.Rows.Find(ArticuloR.Field<string>("IVA"));
                        // The tax code, VAT percentage and surcharge percentage come from the tax
                        // row. A null percentage throws, and the method then returns false.
                        GTL.CodigoImpuesto = IVA.Field<string>("Codigo");
                        GTL.PorcentajeIva = IVA.Field<decimal>("PorImpuesto");
                        GTL.PorcentajeRecargo = IVA.Field<decimal>("PorRecargo");
                    }
                }
                TicketActual.UnFreeze();
                return true;
            }
            catch
            {
                // Errors are not shown to the user; the caller only sees false.
                return false;
            }
        }

        /// <summary>
        /// Always clears the rows, but adds the columns only when the table has none, so calling it
        /// on every view initialization keeps a single set of columns. Codigo, Nombre and Estado
        /// are strings, Imagen is a byte array and Color is an int, all nullable.
        /// </summary>
        protected void CreateCustomTableSuplementos()
        {
            try
            {
                TTable = GetDataSourceFindById("suplementos").DatabaseTable.BindingSource.TheDataTable;

                TTable.Rows.Clear();
                if (TTable.Columns.Count > 0)
                    return;

                TTable.Columns.Clear();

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
                DC.Caption = gsLanguaje.GetLanguajeString("Estado");
                DC.ColumnName = "Estado";
                DC.AllowDBNull = true;
                DC.ColumnMapping = System.Data.MappingType.Hidden;
                TTable.Columns.Add(DC);
                DC = new System.Data.DataColumn();
                DC.Caption = gsLanguaje.GetLanguajeString("Imagen");
                DC.ColumnName = "Imagen";
                DC.AllowDBNull = true;
                DC.ColumnMapping = System.Data.MappingType.Hidden;
                DC.DataType = System.Type.GetType("System.Byte[]");
                TTable.Columns.Add(DC);
                DC = new System.Data.DataColumn();
                DC.Caption = gsLanguaje.GetLanguajeString("Color");
                DC.ColumnName = "Color";
                DC.AllowDBNull = true;
                DC.ColumnMapping = System.Data.MappingType.Hidden;
                DC.DataType = System.Type.GetType("System.Int32");
                TTable.Columns.Add(DC);
            }
            catch (Exception ex)
            {
                new gsAbstractMessage(WindowParent) { Kind = MensajeKind.Error, Message = ex.Message, StackTrace = ex.StackTrace }.Run(WindowParent);
            }
        }

        /// <summary>
        /// Copies each "main" row into the table with Estado "I", and switches it to "A" when the
        /// current line already has a supplement with the same article code. Example: main returns
        /// codes 10 and 20 and the line holds supplement 20, so 10 shows unselected and 20
        /// selected. If main has rows and LineaActual is null, the resulting exception is shown as
        /// an error message.
        /// </summary>
        protected void SuplementosToTable()
        {
            try
            {
                System.Data.DataRow DR;
                foreach (System.Data.DataRow L in GetDataSourceFindById("main").DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    DR = TTable.NewRow();
                    DR.SetField<string>("Codigo", L.Field<string>("Codigo"));
                    DR.SetField<string>("Nombre", L.Field<string>("Nombre"));
                    DR.SetField<string>("Estado", "I");
                    foreach (gsTicketLinea TL in LineaActual.GetSuplementos())
                    {
                        if (TL.CodigoArticulo == L.Field<string>("Codigo"))
                            DR.SetField<string>("Estado", "A");
                    }

                    DR.SetField<byte[]>("Imagen", L.Field<byte[]>("Imagen"));
                    DR.SetField<int?>("Color", L.Field<int?>("Color"));
                    TTable.Rows.Add(DR);
                }
                // The source is marked for refresh only after all rows have been added.
                GetDataSourceFindById("suplementos").DatabaseTable.BindingSource.MustRefreshData();
            }
            catch (Exception ex)
            {
                new gsAbstractMessage(WindowParent) { Kind = MensajeKind.Error, Message = ex.Message, StackTrace = ex.StackTrace }.Run(WindowParent);
            }
        }

    }
}
