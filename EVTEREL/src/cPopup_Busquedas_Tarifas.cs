/*
 * Shows a popup card that lists the active tariffs in a grid and, for a given article, the price
 * each tariff has for it. The tariff data is loaded while the fields are being created:
 * CreateFields builds the grid, then resets the "tarifas" table's columns and fills one row per
 * tariff from tm_Tarifas. For each tariff it reads the matching tm_TarifasArticulos price. The
 * action handler opens tax cards for Insert, Edit and the "Cambiar" custom code. CanClose keeps
 * the card open while the "main" source has no rows.
 */
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using static pellaVo.gsEnum;
using pellaVo.Persistence;
using System;
using System.Data;
using System.Windows.Controls;
using gsCore = pellaVo.gsCore;

namespace EVTEREL
{
    internal class cPopup_Busquedas_Tarifas : gsGenericData
    {
        /// <summary>
        /// Row of the article whose prices are shown. It must be set before CreateFields runs,
        /// because TarifasToTable reads it there; while it is null, every Importe is 0.
        /// </summary>
        public DataRow ARTICULO = null;
        private DataTable TTable;

        /// <summary>
        /// The card is 620 wide and 440 high. Its help caption and message are left empty.
        /// </summary>
        public cPopup_Busquedas_Tarifas(object theParent) : base(null)
        {
            WindowParent = theParent;
            gsGenericDataKind = gsGenericDataKindEnum.Grid;
            HelpCaption = "";
            HelpMessage = "";
            CardHeight = 440;
            CardWidth = 620;
        }

        protected override void CreateFields()
        {
            base.CreateFields();

            FieldAdd("tarifas", "Codigo", "DM_CODIGO_20", true, true);
            FieldAdd("tarifas", "Nombre", "DM_NOMBRE_60", true, true);
            FieldAdd("tarifas", "TipoTarifa", "DM_TIPO_TARIFA", true, true);
            FieldAdd("tarifas", "Importe", "DM_MONEY", false, false);

            // The grid and its columns are bound to the in-memory "tarifas" source that
            // TarifasToTable fills.
            EditorAdd("main", EditorKindEnum.Grid, "Gr_Tarifas", null, 30, 70, 550, 300, gsLanguaje.GetLanguajeString("Lista de Artículos / Tarifas"), GetDataSourceFindById("tarifas"), true, "");

            EditorAdd("main", EditorKindEnum.Text, "Ed_Codigo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Tarifas"), 50, 170, 70, 0, gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("tarifas").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Nombre", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Tarifas"), 50, 210, 195, 0, gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("tarifas").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Familia", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Tarifas"), 50, 210, 100, 0, gsLanguaje.GetLanguajeString("Tipo"), GetDataSourceFindById("tarifas").FieldCollectionFindByName("TipoTarifa"), "DM_TIPO_TARIFA");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Importe", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Tarifas"), 50, 210, 90, 0, gsLanguaje.GetLanguajeString("Importe"), GetDataSourceFindById("tarifas").FieldCollectionFindByName("Importe"), "DM_MONEY", false);

            // The data is loaded here, during field creation, so the grid has its rows as soon as
            // the view exists.
            CreateCustomTable();
            TarifasToTable();
        }

        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();
            // "tarifas" has no SQL of its own. It runs on the "internal" connection, and its rows
            // are written by code.
            QueryAdd("tarifas", "", "internal");

            GetDataSourceFindById("tarifas").ActivateDataConnection(false);
        }

        /// <summary>
        /// Left empty without calling the base class, so the card has no actions of its own.
        /// </summary>
        protected override void CreateActions()
        {
        }

        /// <summary>
        /// Also does not call the base class, so no toolbar is built.
        /// </summary>
        protected override void CreateToolBar()
        {
        }

        protected void CreateCustomTable()
        {
            try
            {
                TTable = GetDataSourceFindById("tarifas").DatabaseTable.BindingSource.TheDataTable;
                // Rows and columns are cleared first, so each call rebuilds the schema instead of
                // adding duplicate column names.
                TTable.Rows.Clear();
                TTable.Columns.Clear();

                DataColumn col;

                col = new DataColumn();
                col.Caption = gsLanguaje.GetLanguajeString("Codigo");
                col.ColumnName = "Codigo";
                col.AllowDBNull = true;
                col.ColumnMapping = MappingType.Hidden;
                TTable.Columns.Add(col);

                col = new DataColumn();
                col.Caption = gsLanguaje.GetLanguajeString("Nombre");
                col.ColumnName = "Nombre";
                col.AllowDBNull = true;
                col.ColumnMapping = MappingType.Hidden;
                TTable.Columns.Add(col);

                col = new DataColumn();
                col.Caption = gsLanguaje.GetLanguajeString("Tipo Tarifa");
                col.ColumnName = "TipoTarifa";
                col.AllowDBNull = true;
                col.ColumnMapping = MappingType.Hidden;
                TTable.Columns.Add(col);

                col = new DataColumn();
                col.Caption = gsLanguaje.GetLanguajeString("Importe");
                col.ColumnName = "Importe";
                col.AllowDBNull = true;
                col.ColumnMapping = MappingType.Hidden;
                // Only Importe is typed (decimal). The other three columns keep the DataColumn
                // default type. No primary key is set, because rows are only appended here.
                col.DataType = System.Type.GetType("System.Decimal");
                TTable.Columns.Add(col);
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
        /// Adds one row per active tariff in tm_Tarifas, in Tipo order. The tariff's Tipo column
        /// goes into TipoTarifa.
        /// </summary>
        protected void TarifasToTable()
        {
            try
            {
                gsGenericDataSource sTarifas = new gsGenericDataSource(WindowParent);
                sTarifas.ConnectionId = "main";
                sTarifas.Query = "SELECT * FROM tm_Tarifas where Estado = 'A' order by Tipo";
                sTarifas.ActivateDataConnection(false);
                gsGenericDataSource sPrecio;

                DataRow row;
                foreach (DataRow tarifaRow in sTarifas.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    // Prices are looked up only when an article is set and the card is not in
                    // Insert mode. Otherwise Importe is 0.
                    if (ARTICULO != null && CardKind != CardKind.Insert)
                    {
                        sPrecio = new gsGenericDataSource(WindowParent);
                        sPrecio.ConnectionId = "main";
                        // One extra query runs per tariff, so N tariffs cost N+1 queries. Single
                        // quotes in the tariff code are doubled (O'Neil becomes O''Neil), and a
                        // null code becomes empty.
                        sPrecio.Query = "select * from tm_TarifasArticulos where Codigo_Articulo = '" + gsCore.Normalize(ARTICULO.Field<string>("Codigo")) + "' and Codigo_Tarifa = '" + (tarifaRow.Field<string>("Codigo") ?? "").Replace("'", "''") + "'";
                        sPrecio.ActivateDataConnection(false);

                        row = TTable.NewRow();
                        row.SetField<string>("Codigo", tarifaRow.Field<string>("Codigo"));
                        row.SetField<string>("Nombre", tarifaRow.Field<string>("Nombre"));
                        row.SetField<string>("TipoTarifa", tarifaRow.Field<string>("Tipo"));
                        // Only the first matching price row is used. With no match, the price is
                        // 0.
                        if (sPrecio.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
                            row.SetField<decimal>("Importe", sPrecio.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<decimal>("Importe"));
                        else
                            row.SetField<decimal>("Importe", 0);
                        TTable.Rows.Add(row);

                        // Each price source is closed and destroyed before the next tariff is
                        // processed.
                        sPrecio.CloseDataConnection();
                        sPrecio.Destroy();
                        sPrecio = null;
                    }
                    else
                    {
                        row = TTable.NewRow();
                        row.SetField<string>("Codigo", tarifaRow.Field<string>("Codigo"));
                        row.SetField<string>("Nombre", tarifaRow.Field<string>("Nombre"));
                        row.SetField<string>("TipoTarifa", tarifaRow.Field<string>("Tipo"));
                        row.SetField<decimal>("Importe", 0);
                        TTable.Rows.Add(row);
                    }
                }
                sTarifas.CloseDataConnection();
                sTarifas.Destroy();
                sTarifas = null;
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
        /// Insert and Edit open a tax card that shares this card's DataSources, so any changes go
        /// to the same sources.
        /// </summary>
        public override void gda_OnDataActionExecute(gsAction gsA)
        {
            cImpuestos_CardCambiar sForm;

            switch (gsA.Action)
            {
                case ToolBarAction.Insert:
                    new cImpuestos_Card(WindowParent)
                    {
                        CardCaption = gsLanguaje.GetLanguajeString("Insertar Impuesto"),
                        CardKind = CardKind.Insert,
                        DataSources = DataSources,
                        CardParent = WindowParent
                    }.CreateLayout("main");
                    break;

                case ToolBarAction.Edit:
                    new cImpuestos_Card(WindowParent)
                    {
                        CardCaption = gsLanguaje.GetLanguajeString("Modificar Impuesto"),
                        CardKind = CardKind.Edit,
                        CardParent = WindowParent,
                        DataSources = DataSources
                    }.CreateLayout("main");
                    break;

                case ToolBarAction.Custom:
                    switch (gsA.Codigo)
                    {
                        case ("Cambiar"):
                            {
                                // "Cambiar" acts only when the "main" binding source has a current
                                // row. Otherwise it shows an information message.
                                if (GetDataSourceFindById("main").DatabaseTable.BindingSource.Current != null)
                                {
                                    sForm = new cImpuestos_CardCambiar(WindowParent);
                                    sForm.CardCaption = gsLanguaje.GetLanguajeString("Cambiar Impuesto");
                                    sForm.CardKind = CardKind.Custom;
                                    sForm.CardParent = WindowParent;
                                    sForm.DataSources = DataSources;
                                    sForm.DataSubscriptors = DataSubscriptors;
                                    // sForm also gets DataSubscriptors. Close is called right
                                    // after CreateLayout returns.
                                    sForm.CreateLayout("main");

                                    sForm.Close();
                                    sForm = null;
                                }
                                else
                                    new gsAbstractMessage(WindowParent)
                                    {
                                        Kind = pellaVo.gsMessage.MensajeKind.Information,
                                        Message = gsLanguaje.GetLanguajeString("No tiene ningún impuesto seleccionado."),
                                        StackTrace = ""
                                    }.Run(WindowParent);
                            }
                            break;
                    }
                    break;

                default:
                    base.gda_OnDataActionExecute(gsA);
                    break;
            }
        }

        /// <summary>
        /// Closing is refused while the "main" source's table has no rows; a message is shown and
        /// false is returned.
        /// </summary>
        public override bool CanClose()
        {
            if (GetDataSourceFindById("main").DatabaseTable.BindingSource.TheDataTable.Rows.Count < 1)
            {
                new gsAbstractMessage(WindowParent)
                {
                    Kind = pellaVo.gsMessage.MensajeKind.Information,
                    Message = gsLanguaje.GetLanguajeString("Debe crear como mínimo un impuesto."),
                    StackTrace = "",
                }.Run(WindowParent);
                return false;
            }
            return true;
        }
    }
}
