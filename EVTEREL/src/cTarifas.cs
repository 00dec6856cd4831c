/*
 * Builds the rate (tarifa) maintenance screen: the constructor mounts a wizard page into the given
 * canvas and seeds default rates when none is active, while the overridden Create methods declare
 * the fields, editors, queries, actions and toolbars. A subscription ties the articulos source to
 * the Codigo of the current main rate, so the price grid follows the rate picked in the list.
 * Toolbar actions go through gda_OnDataActionExecute, which opens card windows that share this
 * screen's DataSources and DataSubscriptors, or fills in missing articles in place. Row events add
 * price rows for a new rate and clear them before a rate is deleted. CanClose refuses to leave
 * until at least one active sale rate and one active purchase rate exist.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using pellaVo;
using pellaVo.Data;
using pellaVo.Abstract;
using static pellaVo.gsEnum;
using pellaVo.WPF;
using pellaVo.Persistence;
using gsCore = pellaVo.WPF.gsCore;
using System.Data;

namespace EVTEREL
{
    public class cTarifas : gsGenericData
    {
        /// <summary>
        /// Page that hosts the screen; its content canvas becomes this screen's Parent.
        /// </summary>
        protected pAsistentePage pAP;

        /// <summary>
        /// theParent must be a Canvas, or each cast throws InvalidCastException. The canvas is
        /// emptied before the page is added, so the page replaces whatever was shown there.
        /// </summary>
        public cTarifas(object theParent) : base(null)
        {
            pAP = new pAsistentePage();
            // BeginInit and EndInit group the caption and owner settings into one initialization
            // batch.
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Gestión de Tarifas");
            pAP.FrameOwner = (Canvas)theParent;
            pAP.EndInit();
            // The base was built with a null parent, so Parent is set here to the page's content
            // canvas rather than to theParent itself.
            Parent = pAP._ContentCanvas;
            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(pAP);

            gsGenericDataKind = gsGenericDataKindEnum.Grid;
            HelpCaption = "Ayuda - Gestión de Tarifas";
            HelpMessage = "HELPTARIFAS";

            // Runs last in the constructor, after the help settings. It uses its own temporary
            // data source, and any failure of the reload it attempts is swallowed.
            CreateTarifas();

        }



        /// <summary>
        /// Declares the fields of the main, articulos and familias sources and the editors bound to
        /// them. The lookups below find fields and editors by name, so each one only works after
        /// its FieldAdd or EditorAdd.
        /// </summary>
        protected override void CreateFields()
        {
            base.CreateFields();

            // Codigo takes its next value from the NEXT_TARIFA domain; Codigo, Nombre, Estado and
            // Tipo are the columns read elsewhere in this class.
            FieldAdd("main", "Codigo", "DM_CODIGO_20", true, false, true).FieldDomainNext = "NEXT_TARIFA";
            FieldAdd("main", "Nombre", "DM_NOMBRE_60", true, false);
            // The trailing "A" and "1" are the same values the seed rows use and that EsCorrecto
            // checks for an active sale rate (Tipo 1).
            FieldAdd("main", "Estado", "DM_ESTADO", true, false, "A");
            FieldAdd("main", "Tipo", "DM_TIPO_TARIFA", true, false, "1");
            FieldAdd("main", "Impuesto", "DM_IVA_TARIFAS", true, false, "1");

            // Rate list at x 50, y 130, 150 wide and 470 high. It ends at x 200, so the
            // maintarifas toolbar at x 210 leaves a 10-unit gap.
            EditorAdd("main", EditorKindEnum.ButtonsGrid, "Grv_Tarifas", null, 50, 130, 150, 470, gsLanguaje.GetLanguajeString("Lista de Tarifas"), GetDataSourceFindById("main"), true, "");
            gsEditor gsE = GetDataViewFindById("main").EditorCollectionFindByName("Grv_Tarifas");
            gsE.GridOrderMode = gsGridOrderModeEnum.Text;
            gsE.GridItemsType = "Imageless";
            gsE.GridCellsCanDecreaseSize = false;
            gsE.GridCellsCanIncreaseSize = false;
            // A single column of ten buttons, each 100 by 40.
            gsE.GridCols = 1;
            gsE.GridRows = 10;
            gsE.GridItemsWidth = 100;
            gsE.GridItemsHeight = 40;
            // Each button is keyed by Codigo, labelled with Nombre and marked as selected from
            // Estado, with no image or order field.
            gsE.ButtonsGridMode = ButtonsGridModeEnum.SelectionONEPLUS;
            gsE.FieldCodigo = GetDataSourceFindById("main").FieldCollectionFindByName("Codigo");
            gsE.FieldImage = null;
            gsE.FieldOrder = null;
            gsE.FieldSelected = GetDataSourceFindById("main").FieldCollectionFindByName("Estado");
            gsE.FieldTexto = GetDataSourceFindById("main").FieldCollectionFindByName("Nombre");
            gsE.GridCanChangeValues = false;

            // Price rows, one per pair of rate and article. The pair Codigo_Tarifa plus
            // Codigo_Articulo is what ExecCompleta passes to Rows.Find.
            FieldAdd("articulos", "Codigo_Tarifa", "DM_CODIGO_20", true, false, true);
            FieldAdd("articulos", "Codigo_Articulo", "DM_CODIGO_20", true, false);
            // These two fields pass false where the stored fields pass true, and both take
            // Codigo_Articulo as their last argument, so the article and family names in the grid
            // follow the row's article code.
            FieldAdd("articulos", "Unbound_Nombre_Articulo", "DM_ARTICULOS", false, false, true, "Codigo_Articulo");
            FieldAdd("articulos", "Unbound_Nombre_Familia", "DM_ARTICULOSFAMILIAS", false, false, true, "Codigo_Articulo");
            FieldAdd("articulos", "Importe", "DM_MONEY", true, false);

            // Price grid at x 300 and 584 wide. It ends at x 884, and the mainarticulos toolbar
            // sits at x 894.
            EditorAdd("main", EditorKindEnum.Grid, "Gr_Articulos", null, 300, 130, 584, 470, gsLanguaje.GetLanguajeString("Lista de Artículos"), GetDataSourceFindById("articulos"), false, "");
            // Column editors parented to Gr_Articulos, with widths 70, 225, 100 and 90 (485 in
            // all). Only Ed_Importe passes false as its final flag; the other three pass true.
            EditorAdd("main", EditorKindEnum.Text, "Ed_Codigo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Articulos"), 50, 170, 70, 0, gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("articulos").FieldCollectionFindByName("Codigo_Articulo"), "DM_CODIGO_20", true);
            EditorAdd("main", EditorKindEnum.Text, "Ed_Nombre", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Articulos"), 50, 210, 225, 0, gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("articulos").FieldCollectionFindByName("Unbound_Nombre_Articulo"), "DM_NOMBRE_60", true);
            EditorAdd("main", EditorKindEnum.Text, "Ed_Familia", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Articulos"), 50, 210, 100, 0, gsLanguaje.GetLanguajeString("Familia"), GetDataSourceFindById("articulos").FieldCollectionFindByName("Unbound_Nombre_Familia"), "DM_NOMBRE_60", true);
            EditorAdd("main", EditorKindEnum.Text, "Ed_Importe", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Articulos"), 50, 210, 90, 0, gsLanguaje.GetLanguajeString("Importe"), GetDataSourceFindById("articulos").FieldCollectionFindByName("Importe"), "DM_MONEY", false);

            // Fields for the familias query declared in CreateDataConnection; no editor in this
            // class is bound to them.
            FieldAdd("familias", "Codigo", "DM_CODIGO_20", true, false);
            FieldAdd("familias", "Nombre", "DM_NOMBRE_60", true, false);


        }
        /// <summary>
        /// Seeds default rates when the table has no active rate (Estado 'A'). It works on a
        /// separate gsGenericDataSource on connection "main" rather than on the screen's own
        /// sources. It adds the rows to that source's DataTable, calls MustRefreshData, then tries
        /// to reload the main source so the new rows show.
        /// </summary>
        private void CreateTarifas()
        {
            gsGenericDataSource gsG;
            // With _Version 0, four rates are seeded: sale rates 1, 2 and 3 (Tipo 1) and purchase
            // rate 100 (Tipo 2). Otherwise only purchase rate 100 is seeded, so EsCorrecto stays
            // false until the user creates a sale rate.
            if (cCore._Version == 0)
            {
                gsG = new gsGenericDataSource(WindowParent);
                gsG.ConnectionId = "main";
                gsG.Query = "SELECT * FROM tm_Tarifas where Estado = 'A'";
                gsG.ActivateDataConnection(false);
                // Zero rows means no active rate. Inactive rates are not read by this query, so
                // seeding also happens when only inactive rates exist.
                if (gsG.DatabaseTable.BindingSource.TheDataTable.Rows.Count < 1)
                {
                    System.Data.DataRow dr;
                    dr = gsG.DatabaseTable.BindingSource.TheDataTable.NewRow();
                    dr.SetField("Codigo", "1");
                    dr.SetField("Nombre", gsLanguaje.GetLanguajeString("Tarifa 1"));
                    dr.SetField("Tipo", "1");
                    dr.SetField("Estado", "A");
                    gsG.DatabaseTable.BindingSource.TheDataTable.Rows.Add(dr);

                    dr = gsG.DatabaseTable.BindingSource.TheDataTable.NewRow();
                    dr.SetField("Codigo", "2");
                    dr.SetField("Nombre", gsLanguaje.GetLanguajeString("Tarifa 2"));
                    dr.SetField("Tipo", "1");
                    dr.SetField("Estado", "A");
                    gsG.DatabaseTable.BindingSource.TheDataTable.Rows.Add(dr);

                    dr = gsG.DatabaseTable.BindingSource.TheDataTable.NewRow();
                    dr.SetField("Codigo", "3");
                    dr.SetField("Nombre", gsLanguaje.GetLanguajeString("Tarifa 3"));
                    dr.SetField("Tipo", "1");
                    dr.SetField("Estado", "A");
                    gsG.DatabaseTable.BindingSource.TheDataTable.Rows.Add(dr);

                    // Code 100 with Tipo 2 is the purchase rate; together with any active Tipo 1
                    // row it satisfies EsCorrecto.
                    dr = gsG.DatabaseTable.BindingSource.TheDataTable.NewRow();
                    dr.SetField("Codigo", "100");
                    dr.SetField("Nombre", gsLanguaje.GetLanguajeString("Compra"));
                    dr.SetField("Tipo", "2");
                    dr.SetField("Estado", "A");
                    gsG.DatabaseTable.BindingSource.TheDataTable.Rows.Add(dr);

                    gsG.DatabaseTable.BindingSource.MustRefreshData();
                    // Any exception from the reload is swallowed, so the reload never stops
                    // construction of the screen.
                    try
                    {
                        GetDataSourceFindById("main").DatabaseTable.ReloadDatabaseTable();
                    }
                    catch { }
                }
                // The temporary source is closed and destroyed whether or not rows were seeded.
                gsG.CloseDataConnection();
                gsG.Destroy();
                gsG = null;
            }
            else
            {
                // Same steps as the branch above, with only the purchase rate seeded.
                gsG = new gsGenericDataSource(WindowParent);
                gsG.ConnectionId = "main";
                gsG.Query = "SELECT * FROM tm_Tarifas where Estado = 'A'";
                gsG.ActivateDataConnection(false);
                if (gsG.DatabaseTable.BindingSource.TheDataTable.Rows.Count < 1)
                {
                    System.Data.DataRow dr;
                    dr = gsG.DatabaseTable.BindingSource.TheDataTable.NewRow();
                    dr.SetField("Codigo", "100");
                    dr.SetField("Nombre", gsLanguaje.GetLanguajeString("Compra"));
                    dr.SetField("Tipo", "2");
                    dr.SetField("Estado", "A");
                    gsG.DatabaseTable.BindingSource.TheDataTable.Rows.Add(dr);

                    gsG.DatabaseTable.BindingSource.MustRefreshData();
                    try
                    {
                        GetDataSourceFindById("main").DatabaseTable.ReloadDatabaseTable();
                    }
                    catch { }
                }
                gsG.CloseDataConnection();
                gsG.Destroy();
                gsG = null;
            }
        }


        /// <summary>
        /// Declares four queries on connection "main" and links articulos to the selected rate.
        /// Only the articulos query passes true as a fourth argument.
        /// </summary>
        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();

            QueryAdd("main", "SELECT * FROM tm_Tarifas order by Nombre", "main");
            QueryAdd("articulos", "SELECT * FROM tm_TarifasArticulos order by Codigo_Articulo", "main", true);
            // Source articles used by ExecCompleta and by the handler for new rates. Only rows
            // with PerteneceA NULL are read, so only those articles get price rows.
            QueryAdd("articulossource", "SELECT * FROM tm_Articulos where PerteneceA IS NULL", "main");

            QueryAdd("familias", "SELECT * FROM tm_Familias order by Nombre", "main");

            // The subscriptor maps main.Codigo onto articulos.Codigo_Tarifa and attaches the
            // binding, which ties the price rows to the rate selected in the list.
            gsSubscriptor gsS = new gsSubscriptor();
            gsS.SubscriptorName = "name";
            gsS.SubscriptorDestination = GetDataSourceFindById("articulos");
            gsSubscriptorSource src;
            src = gsS.AddSource("tarifa", GetDataSourceFindById("main"));
            src.AddFieldMap("Codigo", "Codigo_Tarifa");
            src.AttachBinding();
            // DataSubscriptors is also handed to each card opened from gda_OnDataActionExecute.
            DataSubscriptors.Add(GetDataSourceFindById("articulos"));


            // The handler names start with cUsuarios, but they act on rate rows: added rates get
            // price rows, and deletions can be vetoed.
            GetDataSourceFindById("main").OnRowChanged += cUsuarios_OnRowChanged;
            GetDataSourceFindById("main").OnBeforeDelete += cUsuarios_OnBeforeDelete;
            GetDataSourceFindById("articulos").OnBeforeClose += cTarifas_OnBeforeClose;
        }

        /// <summary>
        /// Closes any open cell editor in Gr_Articulos so a pending edit ends before the source
        /// closes, then refreshes the source. Errors, including a failed cast of the component, are
        /// swallowed.
        /// </summary>
        private bool cTarifas_OnBeforeClose(object sender, System.Data.DataRow rowchanged)
        {
            try
            {
                ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Articulos").ComponentReference).CloseEditor();
                GetDataSourceFindById("articulos").DatabaseTable.BindingSource.MustRefreshData();
            }
            catch { }
            // Returns true in every case, so this handler never blocks the close.
            return true;
        }

        /// <summary>
        /// maintarifas gets the default actions for the main source. The four custom actions belong
        /// to articulos, and their names must match both the cases in gda_OnDataActionExecute and
        /// the lookups in CreateToolBar, including the period in "Inc.".
        /// </summary>
        protected override void CreateActions()
        {
            base.CreateActions();

            CreateDefaultActions("maintarifas", "main");

            // Indexes 0 to 3 set the order: Duplicar, Completa, Inc., Cambiar.
            ActionAdd("mainarticulos", 0, "Duplicar", "Duplicar", ToolBarAction.Custom, "articulos", gsCore.ToolBar_Duplicar);
            ActionAdd("mainarticulos", 1, "Completa", "Completa", ToolBarAction.Custom, "articulos", gsCore.ToolBar_Completar);
            ActionAdd("mainarticulos", 2, "Inc.", "Inc.", ToolBarAction.Custom, "articulos", gsCore.ToolBar_Incrementar);
            ActionAdd("mainarticulos", 3, "Cambiar", "Cambiar", ToolBarAction.Custom, "articulos", gsCore.ToolBar_Cambiar);


        }

        protected override void CreateToolBar()
        {
            base.CreateToolBar();

            // maintarifas sits beside the rate list at x 210, and mainarticulos beside the price
            // grid at x 894, both at y 130.
            CreateDefaultToolBar("maintarifas", "main", "maintarifas", 210, 130, "main");
            CreateDefaultToolBar("mainarticulos", "articulos", "mainarticulos", 894, 130, "main");
            
            // A height of 400 split into 4 rows gives each custom button a 100-unit row.
            GetDataToolBarFindById("mainarticulos").Height = 400;
            GetDataToolBarFindById("mainarticulos").Rows = 4;

            // Actions are looked up by name, so these strings must equal the names given in
            // CreateActions.
            ToolBarActionAdd("mainarticulos", GetDataActionFindById("mainarticulos").ActionCollectionFindByName("Duplicar"));
            ToolBarActionAdd("mainarticulos", GetDataActionFindById("mainarticulos").ActionCollectionFindByName("Completa"));
            ToolBarActionAdd("mainarticulos", GetDataActionFindById("mainarticulos").ActionCollectionFindByName("Inc."));
            ToolBarActionAdd("mainarticulos", GetDataActionFindById("mainarticulos").ActionCollectionFindByName("Cambiar"));

        }

        /// <summary>
        /// Insert and Edit are handled only for the main source, along with the four custom codes.
        /// Insert or Edit on other sources and unknown custom codes return without calling the
        /// base; every other action goes to the base handler.
        /// </summary>
        public override void gda_OnDataActionExecute(gsAction gsA)
        {
            switch (gsA.Action)
            {
                case pellaVo.gsEnum.ToolBarAction.Insert:

                    switch (gsA.DataSourceId)
                    {
                        case "main":

                            // The card receives this screen's DataSources and DataSubscriptors, so
                            // it works on the same source objects the grids are bound to.
                            var cTC_A = new cTarifas_Card(WindowParent);
                            cTC_A.CardCaption = gsLanguaje.GetLanguajeString("Crear nueva Tarifa");
                            cTC_A.CardKind = CardKind.Insert;
                            cTC_A.CardParent = WindowParent;
                            cTC_A.DataSources = DataSources;
                            cTC_A.DataSubscriptors = DataSubscriptors;
                            cTC_A.CreateLayout("main");
                            break;
                        default: return;
                    };
                    break;


                case pellaVo.gsEnum.ToolBarAction.Edit:

                    switch (gsA.DataSourceId)
                    {
                        case "main":

                            var cTC_E = new cTarifas_Card(WindowParent);
                            cTC_E.CardCaption = gsLanguaje.GetLanguajeString("Modificar Tarifa existente");
                            cTC_E.CardKind = CardKind.Edit;
                            cTC_E.CardParent = WindowParent;
                            cTC_E.DataSources = DataSources;
                            cTC_E.DataSubscriptors = DataSubscriptors;
                            cTC_E.CreateLayout("main");
                            break;
                        default: return;
                    };
                    break;


                case ToolBarAction.Custom:


                    switch (gsA.Codigo)
                    {
                        case "Duplicar":

                            // Duplicar, Cambiar and Inc. all need a current rate; with none
                            // selected, only an information message is shown.
                            if (GetDataSourceFindById("main").DatabaseTable.BindingSource.Current != null)
                            {
                                var cTC_D = new cTarifas_CardDuplicate(WindowParent);
                                cTC_D.CardCaption = gsLanguaje.GetLanguajeString("Duplicar Tarifa existente");
                                cTC_D.CardKind = CardKind.Custom;
                                cTC_D.CardParent = WindowParent;
                                cTC_D.DataSources = DataSources;
                                cTC_D.DataSubscriptors = DataSubscriptors;
                                cTC_D.CreateLayout("main");
                                cTC_D = null;
                            }
                            else
                            {
                                new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Information, Message = gsLanguaje.GetLanguajeString("No tiene ninguna tarifa seleccionada."), StackTrace = "" }.Run(WindowParent);
                            }
                            break;

                        // Completa checks for a selected rate inside ExecCompleta.
                        case "Completa": ExecCompleta(); break;

                        case "Cambiar":

                            if (GetDataSourceFindById("main").DatabaseTable.BindingSource.Current != null)
                            {
                                var cTC_C = new cTarifas_CardCambiar(WindowParent);
                                cTC_C.CardCaption = gsLanguaje.GetLanguajeString("Cambiar Tarifa");
                                cTC_C.CardKind = CardKind.Custom;
                                cTC_C.CardParent = WindowParent;
                                cTC_C.DataSources = DataSources;
                                cTC_C.DataSubscriptors = DataSubscriptors;
                                cTC_C.CreateLayout("main");
                                cTC_C = null;
                            }
                            else
                            {
                                new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Information, Message = gsLanguaje.GetLanguajeString("No tiene ninguna tarifa seleccionada."), StackTrace = "" }.Run(WindowParent);
                            }
                            break;


                        case "Inc.":

                            if (GetDataSourceFindById("main").DatabaseTable.BindingSource.Current != null)
                            {
                                var cTC_C = new cTarifas_CardIncrementa(WindowParent);
                                cTC_C.CardCaption = gsLanguaje.GetLanguajeString("Incrementar Tarifa");
                                cTC_C.CardKind = CardKind.Custom;
                                cTC_C.CardParent = WindowParent;
                                cTC_C.DataSources = DataSources;
                                cTC_C.DataSubscriptors = DataSubscriptors;
                                cTC_C.CreateLayout("main");
                                cTC_C = null;
                            }
                            else
                            {
                                new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Information, Message = gsLanguaje.GetLanguajeString("No tiene ninguna tarifa seleccionada."), StackTrace = "" }.Run(WindowParent);
                            }
                            break;


                        default: return;
                    };
                    break;


                default: base.gda_OnDataActionExecute(gsA); break;


            }


        }


        /// <summary>
        /// Adds a zero-priced row to the current rate for each source article it lacks. Example:
        /// with source articles A, B and C and the rate already priced for A, rows for B and C are
        /// added with Importe 0 and A is left unchanged.
        /// </summary>
        protected void ExecCompleta()
        {
            if (GetDataSourceFindById("main").DatabaseTable.BindingSource.Current != null)
            {

                // Goes on only when the message returns true; any other answer leaves the rows as
                // they are.
                if (new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Information, Message = gsLanguaje.GetLanguajeString("¿Desea añadir a la tarifa los artículos nuevos?"), StackTrace = "" }.Run(WindowParent) == true)
                {

                    gsGenericDataSource gsGT = GetDataSourceFindById("articulos");
                    gsGenericDataSource gsGA = GetDataSourceFindById("articulossource");
                    // Reads the DataTable behind the articulossource view directly, so every
                    // loaded source row is scanned, not only the rows a view filter would show.
                    System.Data.DataTable dt = (System.Data.DataTable)((System.Windows.Data.CollectionViewSource)gsGA.DatabaseTable.DataSource).Source;
                    string codigo = GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<string>("Codigo");
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Rows.Find with two values needs the articulos DataTable to have a
                        // two-column primary key in this order, Codigo_Tarifa then
                        // Codigo_Articulo; if no key is set, it throws MissingPrimaryKeyException.
                        System.Data.DataRow dr = gsGT.DatabaseTable.BindingSource.TheDataTable.Rows.Find(
                             new object[] { codigo, dt.Rows[i].Field<string>("Codigo") });

                        if (dr == null)
                        {
                            // AddNew makes the new row Current, which is why the next line reads
                            // Current to fill it.
                            gsGT.DatabaseTable.BindingSource.AddNew();
                            System.Data.DataRow drr = gsGT.DatabaseTable.BindingSource.Current;

                            drr.SetField<string>("Codigo_Tarifa", codigo);
                            drr.SetField<string>("Codigo_Articulo", dt.Rows[i].Field<string>("Codigo"));
                            drr.SetField<decimal>("Importe", 0);
                            // If EndEdit fails, the error is ignored and the loop moves on to the
                            // next article.
                            try
                            {
                                gsGT.DatabaseTable.BindingSource.EndEdit();
                            }
                            catch
                            {
                            }
                        }
                    }
                    // The refresh runs whenever the source table has rows, even if none was added,
                    // and the success message is shown in both cases.
                    if (dt.Rows.Count > 0)
                    {
                        gsGT.DatabaseTable.BindingSource.MustRefreshData();
                    }

                    new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Custom, Message = gsLanguaje.GetLanguajeString("La tarifa se ha completado correctamente."), StackTrace = "" }.Run(WindowParent);

                }
            }
            else
            {
                new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Information, Message = gsLanguaje.GetLanguajeString("No tiene ninguna tarifa seleccionada."), StackTrace = "" }.Run(WindowParent);
            }
        }
            

        /// <summary>
        /// Runs before a rate is deleted. If CanDeleteTarifa refuses, its errormsg is shown and
        /// false cancels the delete. Otherwise every row of the in-memory articulos table is
        /// removed, and true lets the delete go ahead.
        /// </summary>
        bool cUsuarios_OnBeforeDelete(object sender, System.Data.DataRow rowchanged)
        {

            string errormsg;
            bool r = cQuestions.CanDeleteTarifa(rowchanged.Field<string>("Codigo"), WindowParent, out errormsg);
            if (r == false)
            {
                new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Information, Message = errormsg, StackTrace = "" }.Run(WindowParent);
                return false;
            }
            else
            {
                gsGenericDataSource gsG = GetDataSourceFindById("articulos");
                // Removes the first row until the count reaches zero. DataRowCollection.RemoveAt
                // takes rows out of the collection rather than marking them Deleted.
                while (((System.Data.DataTable)((System.Windows.Data.CollectionViewSource)gsG.DatabaseTable.DataSource).Source).Rows.Count > 0)
                {
                    ((System.Data.DataTable)((System.Windows.Data.CollectionViewSource)gsG.DatabaseTable.DataSource).Source).Rows.RemoveAt(0);
                }
                gsG.DatabaseTable.BindingSource.MustRefreshData();
                return true;
            }
        }
        /// <summary>
        /// Only added rate rows are handled. Each source article gets a price row carrying the new
        /// rate's Codigo and Importe 0, so three source articles give three rows. Modified or
        /// deleted rates are ignored.
        /// </summary>
        void cUsuarios_OnRowChanged(object sender, System.Data.DataRow rowchanged, System.Data.DataRowState rowchangedstate)
        {
            if (rowchangedstate == System.Data.DataRowState.Added)
            {

                gsGenericDataSource gsGT = GetDataSourceFindById("articulos");
                gsGenericDataSource gsGA = GetDataSourceFindById("articulossource");
                System.Data.DataTable dt = (System.Data.DataTable)((System.Windows.Data.CollectionViewSource)gsGA.DatabaseTable.DataSource).Source;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    gsGT.DatabaseTable.BindingSource.AddNew();
                    System.Data.DataRow dr = gsGT.DatabaseTable.BindingSource.Current;

                    dr.SetField<string>("Codigo_Tarifa", rowchanged.Field<string>("Codigo"));
                    dr.SetField<string>("Codigo_Articulo", dt.Rows[i].Field<string>("Codigo"));
                    dr.SetField<decimal>("Importe", 0);
                    try
                    {
                        gsGT.DatabaseTable.BindingSource.EndEdit();
                    }
                    catch
                    {
                    }
                }
                // The refresh is skipped when the article source is empty, since no row was added
                // then.
                if (dt.Rows.Count > 0)
                {
                    gsGT.DatabaseTable.BindingSource.MustRefreshData();
                }
            }
        }

        /// <summary>
        /// Blocks leaving the screen while EsCorrecto is false and shows the reason.
        /// </summary>
        public override bool CanClose()
        {

            if (!EsCorrecto())
            {
                new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Information, Message = gsLanguaje.GetLanguajeString("Debe crear como mínimo una tarifa de venta y una de compra."), StackTrace = "" }.Run(WindowParent);
                return false;
            }
            else
            {
                return true;
            }

        }

        public bool EsCorrecto()
        {
            bool b_compras = false;
            bool b_ventas= false;
            // Scans the whole loaded DataTable, which the main query fills with every rate, active
            // or not, so the Estado check matters.
            foreach (System.Data.DataRow row in GetDataSourceFindById("main").DatabaseTable.BindingSource.TheDataTable.Rows)
            {
                if (row.Field<string>("Tipo") == "2" && row.Field<string>("Estado") == "A")
                {
                    b_compras = true;
                }

                if (row.Field<string>("Tipo") == "1" && row.Field<string>("Estado") == "A")
                {
                    b_ventas = true;
                }
            }

            if (b_compras)
            {
                if (b_ventas)
                {
                    return true;
                }
            }
            return false;
        }


    }
}
