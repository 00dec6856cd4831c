/*
 * Drives a screen for maintaining families (tm_Familias) and their top-level articles
 * (tm_Articulos) on the pellaVo gsGenericData framework, hosted inside a pAsistentePage that
 * replaces whatever the given Canvas held. CreateFields declares the fields of each data source
 * and the editors of two views: "main" shows both lists as button grids, and "grid" shows articles
 * in a plain grid; a button in each view switches to the other. CreateDataConnection loads both
 * tables, makes the article list follow the selected family through a Codigo→Familia mapping, and
 * hooks the row-changed and before-delete handlers. Toolbar actions reach gda_OnDataActionExecute,
 * which opens insert or edit cards, or runs the duplicate and differentiation flows. Duplicating
 * copies the current article and its modifier, supplement, property and pack rows under a new
 * code, and every added article gets a zero-priced row for each tariff.
 */
using System;
using System.Data;
using pellaVo;
using static pellaVo.gsEnum;
using static pellaVo.gsMessage;
using pellaVo.Data;
using pellaVo.Abstract;
using pellaVo.Persistence;
using pellaVo.WPF;

namespace EVTEREL
{
    /// <summary>
    /// The framework drives this screen through the overrides below. CreateFields,
    /// CreateDataConnection, CreateActions and CreateToolBar each call their base version before
    /// adding their own items.
    /// </summary>
    public class cArticulos : gsGenericData
    {
        /// <summary>
        /// Page that wraps the screen; its _ContentCanvas becomes the Parent that the editors are
        /// placed on.
        /// </summary>
        protected pAsistentePage pAP;

        /// <summary>
        /// theParent must be a System.Windows.Controls.Canvas, otherwise the casts below throw
        /// InvalidCastException. The base receives null and Parent is only assigned once the page
        /// exists.
        /// </summary>
        public cArticulos(object theParent) :
            base(null)
        {
            pAP = new pAsistentePage();
            // Caption and FrameOwner are set between BeginInit and EndInit, so the page gets all
            // of them as one batch of initialisation.
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Gestión de Familias y Artículos");
            pAP.FrameOwner = (System.Windows.Controls.Canvas)theParent;
            pAP.EndInit();
            // Editors created later land on the page's content canvas, not directly on theParent.
            Parent = pAP._ContentCanvas;
            ((System.Windows.Controls.Canvas)theParent).Children.Clear();
            ((System.Windows.Controls.Canvas)theParent).Children.Add(pAP);

            // Marks the screen as grid-kind; HelpMessage below is a help key, not display text.
            gsGenericDataKind = gsGenericDataKindEnum.Grid;
            base.HelpCaption = "Ayuda - Gestión de Familias y Artículos";
            base.HelpMessage = "HELPARTICULOS";
        }

        /// <summary>
        /// Fields must exist before an editor looks them up by name, so each FieldAdd block comes
        /// before the editors that bind to it. The "main" source holds families and "articulos"
        /// holds articles. The sources from "tarifas" down to "pad" get fields only, with no editor
        /// on this screen.
        /// </summary>
        protected override void CreateFields()
        {
            base.CreateFields();

            // The "main" source's fields are the ones the family button grids bind to: code, name,
            // visibility, order, image and color.
            FieldAdd("main", "Codigo", "DM_CODIGO_20", true, false, true).FieldDomainNext = "NEXT_FAMILIA";
            FieldAdd("main", "Nombre", "DM_NOMBRE_60", true, false);
            FieldAdd("main", "Visible", "DM_FAMILIAVISIBLE", true, false, "A");
            FieldAdd("main", "Orden", "DM_ORDEN_FAMILIAS", true, false);
            FieldAdd("main", "Imagen", "DM_IMAGEN", false, false, "noimage.png");
            FieldAdd("main", "Color", "", false, false, null);

            // Family list of the "main" view. The "grid" view repeats it further down with the
            // same geometry numbers, so the family column looks the same in both views.
            EditorAdd("main", EditorKindEnum.ButtonsGrid, "Grv_Familias", null,
                        20, 130, 180, 470, gsLanguaje.GetLanguajeString("Lista de Familias"),
                        GetDataSourceFindById("main"), true, "");

            // The editor is fetched back by name to set its grid options: 1 column × 9 rows of
            // 125×45 items that cannot shrink or grow. Items are sorted by Orden and then by text,
            // and Visible drives the selected state.
            gsEditor e = GetDataViewFindById("main").EditorCollectionFindByName("Grv_Familias");
            e.GridOrderMode = gsGridOrderModeEnum.Order;
            e.GridItemsType = "Familia";
            e.GridCellsCanDecreaseSize = false;
            e.GridCellsCanIncreaseSize = false;
            e.GridCols = 1;
            e.GridRows = 9;
            e.GridItemsWidth = 125;
            e.GridItemsHeight = 45;
            e.ButtonsGridMode = ButtonsGridModeEnum.SelectionONEPLUS;
            e.FieldCodigo = GetDataSourceFindById("main").FieldCollectionFindByName("Codigo");
            e.FieldImage = GetDataSourceFindById("main").FieldCollectionFindByName("Imagen");
            e.FieldOrder = GetDataSourceFindById("main").FieldCollectionFindByName("Orden");
            e.FieldSelected = GetDataSourceFindById("main").FieldCollectionFindByName("Visible");
            e.FieldTexto = GetDataSourceFindById("main").FieldCollectionFindByName("Nombre");
            e.FieldColor = GetDataSourceFindById("main").FieldCollectionFindByName("Color");
            e.GridOrderByCode = false;
            e.GridOrderByCount = false;
            e.GridOrderByOrder = true;
            e.GridOrderByText = true;
            e.GridCanChangeValues = false;

            // Article fields. Estado, PrecioLibre, Tipo, Balanza, ControlaStock, Devolucion and
            // the Fuerza* flags are given the literal values that appear after the domain
            // argument.
            FieldAdd("articulos", "Codigo", "DM_CODIGO_20", true, false, true).FieldDomainNext = "NEXT_ARTICULO";
            FieldAdd("articulos", "Nombre", "DM_NOMBRE_60", true, false);
            FieldAdd("articulos", "Familia", "DM_CODIGO_20", true, false);
            FieldAdd("articulos", "CodBarras", "DM_CODIGO_20", false, false);
            FieldAdd("articulos", "Estado", "DM_ESTADO", true, false, "A");
            FieldAdd("articulos", "PrecioLibre", "DM_ESTADO", true, false, "N");
            FieldAdd("articulos", "Tipo", "DM_CODIGO_20", true, false, "1");
            FieldAdd("articulos", "Orden", "DM_ORDEN_ARTICULOS", true, false);
            FieldAdd("articulos", "Imagen", "DM_IMAGEN", false, false, "noimage.png");
            FieldAdd("articulos", "IVA", "DM_IMPUESTOS", true, false);
            FieldAdd("articulos", "IVA2", "DM_IMPUESTOS", true, false);
            FieldAdd("articulos", "HasChildren", "DM_NOMBRE_20", true, false);
            FieldAdd("articulos", "Balanza", "DM_BALANZA_ARTICULO", true, false, "N");
            FieldAdd("articulos", "Color", "", false, false, null);
            FieldAdd("articulos", "StMax", "DM_NUMERIC_3DEC", false, false, null);
            FieldAdd("articulos", "StMin", "DM_NUMERIC_3DEC", false, false, null);
            FieldAdd("articulos", "GrupoProd", "DM_GRUPOS_PRODUCCION", false, false, null);
            FieldAdd("articulos", "TipoPack", "DM_PACKS", false, false, null);
            FieldAdd("articulos", "ControlaStock", "DM_CONTROLASTOCK", true, false, "N");
            FieldAdd("articulos", "Devolucion", "DM_DEVOLUCION", true, false, "S");
            FieldAdd("articulos", "FuerzaModificadores", "DM_FUERZAMODIFICADORES", true, false, "N");
            FieldAdd("articulos", "FuerzaSuplementos", "DM_FUERZASUPLEMENTOS", true, false, "N");
            FieldAdd("articulos", "Visible", "DM_VISIBLE", true, false, "S");

            // Article button grid: 6 columns × 4 rows, so 24 items of 95×105 on screen at once.
            // Unlike the family grid, its cells may shrink or grow.
            EditorAdd("main", EditorKindEnum.ButtonsGrid, "Grv_Articulos", null,
                        300, 130, 614, 470, gsLanguaje.GetLanguajeString("Lista de Artículos"),
                        GetDataSourceFindById("articulos"), true, "");

            // For articles the selected state comes from Estado rather than Visible, and
            // HasChildren is mapped as well, which the family grid does not do.
            e = GetDataViewFindById("main").EditorCollectionFindByName("Grv_Articulos");
            e.GridOrderMode = gsGridOrderModeEnum.Order;
            e.GridItemsType = "Articulo";
            e.GridCellsCanDecreaseSize = true;
            e.GridCellsCanIncreaseSize = true;
            e.GridCols = 6;
            e.GridRows = 4;
            e.GridItemsWidth = 95;
            e.GridItemsHeight = 105;
            e.ButtonsGridMode = ButtonsGridModeEnum.SelectionONEPLUS;
            e.FieldCodigo = GetDataSourceFindById("articulos").FieldCollectionFindByName("Codigo");
            e.FieldImage = GetDataSourceFindById("articulos").FieldCollectionFindByName("Imagen");
            e.FieldOrder = GetDataSourceFindById("articulos").FieldCollectionFindByName("Orden");
            e.FieldSelected = GetDataSourceFindById("articulos").FieldCollectionFindByName("Estado");
            e.FieldTexto = GetDataSourceFindById("articulos").FieldCollectionFindByName("Nombre");
            e.FieldHasChildren = GetDataSourceFindById("articulos").FieldCollectionFindByName("HasChildren");
            e.FieldColor = GetDataSourceFindById("articulos").FieldCollectionFindByName("Color");
            e.GridOrderByCode = false;
            e.GridOrderByCount = false;
            e.GridOrderByOrder = true;
            e.GridOrderByText = true;
            e.GridCanChangeValues = false;

            // The click action looked up here is the "ButtonGrid" action that CreateActions adds;
            // it changes the view to "grid".
            EditorAdd("main", EditorKindEnum.Button, "Bt_ButtonGrid", null,
                        50, 90, 100, 30, gsLanguaje.GetLanguajeString("Vista Rejilla"), GetDataSourceFindById("main"), true, "");
            GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonGrid").ActionOnClick = GetDataActionFindById("main").ActionCollectionFindByName("ButtonGrid");


            // Same family grid as in the "main" view, but no FieldColor is assigned here.
            EditorAdd("grid", EditorKindEnum.ButtonsGrid, "Grv_Familias", null,
                        20, 130, 180, 470, gsLanguaje.GetLanguajeString("Lista de Familias"),
                        GetDataSourceFindById("main"), true, "");

            e = GetDataViewFindById("grid").EditorCollectionFindByName("Grv_Familias");
            e.GridOrderMode = gsGridOrderModeEnum.Order;
            e.GridItemsType = "Familia";
            e.GridCellsCanDecreaseSize = false;
            e.GridCellsCanIncreaseSize = false;
            e.GridCols = 1;
            e.GridRows = 9;
            e.GridItemsWidth = 125;
            e.GridItemsHeight = 45;
            e.ButtonsGridMode = ButtonsGridModeEnum.SelectionONEPLUS;
            e.FieldCodigo = GetDataSourceFindById("main").FieldCollectionFindByName("Codigo");
            e.FieldImage = GetDataSourceFindById("main").FieldCollectionFindByName("Imagen");
            e.FieldOrder = GetDataSourceFindById("main").FieldCollectionFindByName("Orden");
            e.FieldSelected = GetDataSourceFindById("main").FieldCollectionFindByName("Visible");
            e.FieldTexto = GetDataSourceFindById("main").FieldCollectionFindByName("Nombre");
            e.GridOrderByCode = false;
            e.GridOrderByCount = false;
            e.GridOrderByOrder = true;
            e.GridOrderByText = true;
            e.GridCanChangeValues = false;

            // Plain grid for articles in the "grid" view, bound to the same "articulos" source as
            // the button grid of the "main" view.
            EditorAdd("grid", EditorKindEnum.Grid, "Gr_Articulos", null,
                        300, 130, 614, 470, gsLanguaje.GetLanguajeString("Lista de Artículos"),
                        GetDataSourceFindById("articulos"), true, "");

            // Ed_Codigo, Ed_Nombre and Ed_Estado are added with Gr_Articulos as their owner
            // editor, each bound to one article field and its domain.
            EditorAdd("grid", EditorKindEnum.Text, "Ed_Codigo",
                        GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Articulos"),
                        50, 170, 70, gsLanguaje.GetLanguajeString("Código"),
                        GetDataSourceFindById("articulos").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");

            EditorAdd("grid", EditorKindEnum.Text, "Ed_Nombre",
                        GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Articulos"),
                        50, 210, 325, gsLanguaje.GetLanguajeString("Nombre"),
                        GetDataSourceFindById("articulos").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");

            EditorAdd("grid", EditorKindEnum.Text, "Ed_Estado",
                        GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Articulos"),
                        50, 210, 100, gsLanguaje.GetLanguajeString("Estado"),
                        GetDataSourceFindById("articulos").FieldCollectionFindByName("Estado"), "DM_ESTADO");

            // Returns to the "main" view through the "ButtonGridView" action, which CreateActions
            // defines as ChangeView to "main".
            EditorAdd("grid", EditorKindEnum.Button, "Bt_ButtonGridView", null,
                        50, 90, 100, 30, gsLanguaje.GetLanguajeString("Vista Botones"), GetDataSourceFindById("main"), true, "");
            GetDataViewFindById("grid").EditorCollectionFindByName("Bt_ButtonGridView").ActionOnClick = GetDataActionFindById("grid").ActionCollectionFindByName("ButtonGridView");


            // The tarifas, propiedades, suplementos, modificadores, packs and pad sources are
            // declared here with fields only. CreateDataConnection gives them empty queries on the
            // "internal" connection, and nothing in this class reads them.
            FieldAdd("tarifas", "Codigo", "DM_CODIGO_20", true, true);
            FieldAdd("tarifas", "Nombre", "DM_NOMBRE_60", true, true);
            FieldAdd("tarifas", "TipoTarifa", "DM_TIPO_TARIFA", true, true);
            FieldAdd("tarifas", "Importe", "DM_MONEY", false, false);


            FieldAdd("propiedades", "Codigo", "DM_CODIGO_20", true, true);
            FieldAdd("propiedades", "Nombre", "DM_NOMBRE_60", true, true);
            FieldAdd("propiedades", "Valor", "DM_NOMBRE_60", true, true);
            FieldAdd("propiedades", "Valor_Nombre", "DM_NOMBRE_60", true, true);

            FieldAdd("suplementos", "Codigo", "DM_CODIGO_50", true, true);
            FieldAdd("suplementos", "Nombre", "DM_NOMBRE_60", true, true);

            FieldAdd("modificadores", "Codigo", "DM_CODIGO_50", true, true);
            FieldAdd("modificadores", "Nombre", "DM_NOMBRE_60", true, true);

            FieldAdd("packs", "Codigo", "DM_CODIGO_50", true, true);
            FieldAdd("packs", "Nombre", "DM_NOMBRE_60", true, true);
            FieldAdd("packs", "Grupo", "DM_CODIGO_20", true, true);
            FieldAdd("packs", "NombreGrupo", "DM_NOMBRE_60", true, true);

            FieldAdd("pad", "Codigo", "DM_CODIGO_50", true, true);
            FieldAdd("pad", "Imagen", "DM_IMAGEN", false, false);
            FieldAdd("pad", "Info", "DM_MEMO", false, false);
        }

        /// <summary>
        /// Connection setup: loads families and articles, links the two, hooks the event handlers,
        /// and registers the internal sources.
        /// </summary>
        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();

            // Families come sorted by Orden, matching the ordering the button grids use.
            QueryAdd("main", "SELECT * FROM tm_Familias order by Orden", "main");
            // Only rows with PerteneceA IS NULL are loaded, so articles that belong to another
            // article stay out of the list. The modified-row handler keeps those rows in step with
            // their parent instead.
            QueryAdd("articulos", "SELECT * FROM tm_Articulos where PerteneceA IS NULL order by Orden", "main", true);

            // The subscriptor maps the family source's Codigo onto the article source's Familia.
            // Through it, the article list is tied to the currently selected family.
            gsSubscriptor s = new gsSubscriptor();
            s.SubscriptorName = "name";
            s.SubscriptorDestination = GetDataSourceFindById("articulos");
            gsSubscriptorSource ss = s.AddSource("familia", GetDataSourceFindById("main"));
            ss.AddFieldMap("Codigo", "Familia");
            ss.AttachBinding();

            // Also called directly by DuplicarArticulo, so tariff rows are created for duplicated
            // articles as well.
            GetDataSourceFindById("articulos").OnRowChanged += new gsGenericDataSource.RowChangedHandler(cArticulos_OnRowChanged);

            // Both before-delete handlers return false to stop a delete that cQuestions reports as
            // not allowed.
            GetDataSourceFindById("articulos").OnBeforeDelete += new gsGenericDataSource.DataTableActionBeforeHandler(cArticulos_OnBeforeDelete);
            GetDataSourceFindById("main").OnBeforeDelete += new gsGenericDataSource.DataTableActionBeforeHandler(cFamilias_OnBeforeDelete);

            // Empty query text on the "internal" connection for each auxiliary source declared at
            // the end of CreateFields.
            QueryAdd("tarifas", "", "internal");
            QueryAdd("propiedades", "", "internal");
            QueryAdd("suplementos", "", "internal");
            QueryAdd("modificadores", "", "internal");
            QueryAdd("packs", "", "internal");
            QueryAdd("pad", "", "internal");
        }

        /// <summary>
        /// Four default action sets are built, one per toolbar: the "*familias" sets act on the
        /// "main" source, and the "*articulos" sets act on "articulos", in both views.
        /// </summary>
        protected override void CreateActions()
        {
            base.CreateActions();

            CreateDefaultActions("mainfamilias", "main");
            CreateDefaultActions("mainarticulos", "articulos");
            CreateDefaultActions("gridfamilias", "main");
            CreateDefaultActions("gridarticulos", "articulos");

            // View-switch actions that the two toggle buttons in CreateFields are wired to.
            ActionAdd("main", 0, "ButtonGrid", "ButtonGrid",
                        ToolBarAction.ChangeView, "grid");
            ActionAdd("grid", 0, "ButtonGridView", "ButtonGridView",
                        ToolBarAction.ChangeView, "main");

            // Acciones para artículos
            ActionAdd("mainarticulos", 3, "Duplicar", "Duplicar", ToolBarAction.Custom, "articulos", pellaVo.WPF.gsCore.ToolBar_Duplicar);
            ActionAdd("gridarticulos", 3, "Duplicar", "Duplicar", ToolBarAction.Custom, "articulos", pellaVo.WPF.gsCore.ToolBar_Duplicar);

            ActionAdd("mainarticulos", 4, "Diferenciaciones", "Difer.", ToolBarAction.Custom, "articulos", pellaVo.WPF.gsCore.ToolBar_Diferenciaciones);
            ActionAdd("gridarticulos", 4, "Diferenciaciones", "Difer.", ToolBarAction.Custom, "articulos", pellaVo.WPF.gsCore.ToolBar_Diferenciaciones);
            // Differentiations stay enabled only when the CLNT/DIFERENCIACIONESSINO setting is
            // exactly "S". Any other value, including "s" or an empty result, disables the action
            // in both views.
            string s = gsConfigData.GetConfig("CLNT", "DIFERENCIACIONESSINO");

            if (s != "S")
            {
                GetDataActionFindById("mainarticulos").ActionCollectionFindByName("Diferenciaciones").IsEnabled = false;
                GetDataActionFindById("gridarticulos").ActionCollectionFindByName("Diferenciaciones").IsEnabled = false;
            }
        }

        /// <summary>
        /// One default toolbar per action set. The article toolbars sit at x 924, the family ones
        /// at x 210, and each belongs to its view ("main" or "grid").
        /// </summary>
        protected override void CreateToolBar()
        {
            string s = gsConfigData.GetConfig("CLNT", "DIFERENCIACIONESSINO");
            base.CreateToolBar();
            CreateDefaultToolBar("mainfamilias", "main", "mainfamilias", 210, 130, "main");
            CreateDefaultToolBar("mainarticulos", "articulos", "mainarticulos", 924, 130, "main");
            CreateDefaultToolBar("gridfamilias", "main", "gridfamilias", 210, 130, "grid");
            CreateDefaultToolBar("gridarticulos", "articulos", "gridarticulos", 924, 130, "grid");

            // The article toolbar is made taller, with 5 rows, to fit the two extra custom buttons
            // added after the defaults.
            GetDataToolBarFindById("mainarticulos").Height = 460;
            GetDataToolBarFindById("mainarticulos").Rows = 5;
            ToolBarActionAdd("mainarticulos", GetDataActionFindById("mainarticulos").ActionCollectionFindByName("Duplicar"));
            ToolBarActionAdd("mainarticulos", GetDataActionFindById("mainarticulos").ActionCollectionFindByName("Diferenciaciones"));

            GetDataToolBarFindById("gridarticulos").Height = 460;
            GetDataToolBarFindById("gridarticulos").Rows = 5;
            ToolBarActionAdd("gridarticulos", GetDataActionFindById("gridarticulos").ActionCollectionFindByName("Duplicar"));
            ToolBarActionAdd("gridarticulos", GetDataActionFindById("gridarticulos").ActionCollectionFindByName("Diferenciaciones"));
        }

        /// <summary>
        /// Insert and Edit open a card chosen by DataSourceId; any other id does nothing and does
        /// not reach the base class. Custom actions dispatch on Codigo. Every other action type
        /// goes to the base implementation.
        /// </summary>
        public override void gda_OnDataActionExecute(gsAction gsA)
        {
            switch (gsA.Action)
            {
                case ToolBarAction.Insert:
                    {
                        switch (gsA.DataSourceId)
                        {
                            case "main":
                                // Cards receive the screen's DataSources, so they work on the same
                                // data sources as the lists here. The card's layout id matches the
                                // source id: "main" for families, "articulos" for articles.
                                cFamilias_Card cFC = new cFamilias_Card(WindowParent);
                                cFC.CardCaption = gsLanguaje.GetLanguajeString("Crear nueva Familia");
                                cFC.CardKind = CardKind.Insert;
                                cFC.CardParent = WindowParent;
                                cFC.DataSources = DataSources;
                                cFC.CreateLayout("main");
                                break;
                            case "articulos":
                                cArticulos_Card cAC = new cArticulos_Card(WindowParent);
                                cAC.CardCaption = gsLanguaje.GetLanguajeString("Crear nuevo Artículo");
                                cAC.CardKind = CardKind.Insert;
                                cAC.CardParent = WindowParent;
                                cAC.DataSources = DataSources;
                                cAC.CreateLayout("articulos");
                                break;
                        }
                    }
                    break;

                case ToolBarAction.Edit:
                    {
                        switch (gsA.DataSourceId)
                        {
                            case "main":
                                // Same card types as Insert but in Edit mode; they act on the row
                                // that is current in the source when the action fires.
                                cFamilias_Card cFC = new cFamilias_Card(WindowParent);
                                cFC.CardCaption = gsLanguaje.GetLanguajeString("Modificar Familia existente");
                                cFC.CardKind = CardKind.Edit;
                                cFC.CardParent = WindowParent;
                                cFC.DataSources = DataSources;
                                cFC.CreateLayout("main");
                                break;
                            case "articulos":
                                cArticulos_Card cAC = new cArticulos_Card(WindowParent);
                                cAC.CardCaption = gsLanguaje.GetLanguajeString("Modificar Artículo existente");
                                cAC.CardKind = CardKind.Edit;
                                cAC.CardParent = WindowParent;
                                cAC.DataSources = DataSources;
                                cAC.CreateLayout("articulos");
                                break;
                        }
                    }
                    break;

                case ToolBarAction.Custom:
                    {
                        switch (gsA.Codigo)
                        {
                            // After either custom flow the article binding is reloaded, so rows it
                            // added or changed show up in the list.
                            case "Diferenciaciones":
                                ExecDiferenciaciones();
                                GetDataSourceFindById("articulos").DatabaseTable.BindingSource.ReloadData();
                                break;
                            case "Duplicar":
                                ExecDuplicar();
                                GetDataSourceFindById("articulos").DatabaseTable.BindingSource.ReloadData();
                                break;
                        }
                    }
                    break;

                default:
                    base.gda_OnDataActionExecute(gsA);
                    break;
            }
        }

        /// <summary>
        /// Requires a current article; with none it shows an information message and returns
        /// without opening anything.
        /// </summary>
        protected void ExecDiferenciaciones()
        {
            if (GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current == null)
            {
                gsAbstractMessage gsAM = new gsAbstractMessage(WindowParent);
                gsAM.Kind = MensajeKind.Information;
                gsAM.Message = gsLanguaje.GetLanguajeString("No tiene ningún artículo seleccionado.");
                gsAM.StackTrace = "";
                gsAM.Run(WindowParent);
                return;
            }

            cArticulosDiferenciaciones cBrowse = new cArticulosDiferenciaciones(WindowParent);
            // The window gets the current article's Codigo as Master. Close is called as soon as
            // CreateLayout returns and the reference is dropped.
            cBrowse.Master = GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.Field<string>("Codigo");
            cBrowse.CardCaption = gsLanguaje.GetLanguajeString("Gestionar Diferenciaciones");
            cBrowse.CardKind = CardKind.Custom;
            cBrowse.CardParent = WindowParent;
            cBrowse.CreateLayout("main");
            cBrowse.Close();
            cBrowse = null;
        }

        /// <summary>
        /// Same selection guard as ExecDiferenciaciones. The code-entry window does no work of its
        /// own; duplication happens in cIF_C_NuevoCodigoButtonClick when it raises
        /// NuevoCodigoButtonClick.
        /// </summary>
        protected void ExecDuplicar()
        {
            if (GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current == null)
            {
                gsAbstractMessage gsAM = new gsAbstractMessage(WindowParent);
                gsAM.Kind = MensajeKind.Information;
                gsAM.Message = gsLanguaje.GetLanguajeString("No tiene ningún artículo seleccionado.");
                gsAM.StackTrace = "";
                gsAM.Run(WindowParent);
                return;
            }

            cArticulos_NuevoCodigo cBrowse = new cArticulos_NuevoCodigo(WindowParent);
            cBrowse.CardCaption = gsLanguaje.GetLanguajeString("Nuevo Código");
            cBrowse.CardKind = CardKind.Custom;
            cBrowse.CardParent = WindowParent;
            cBrowse.NuevoCodigoButtonClick += new cArticulos_NuevoCodigo.NuevoCodigoButtonClickHandler(cIF_C_NuevoCodigoButtonClick);
            cBrowse.CreateLayout("main");
            cBrowse.Close();
            cBrowse = null;
        }


        /// <summary>
        /// Only ButtonId 0 acts; any other button returns true at once. For button 0 the result is
        /// false when the code already exists or duplication throws, and true once duplication
        /// succeeded.
        /// </summary>
        private bool cIF_C_NuevoCodigoButtonClick(object sender, int ButtonId, string newvalue)
        {
            if (ButtonId == 0)
            {
                // A throwaway source checks the new code against all of tm_Articulos, not only the
                // top-level rows loaded in the list. Its value is passed through gsCore.Normalize
                // before it goes into the SQL literal.
                gsGenericDataSource gsGDS;
                gsGDS = new gsGenericDataSource(WindowParent);
                gsGDS.ConnectionId = "main";
                gsGDS.Query = "SELECT * FROM tm_Articulos where Codigo = '" + pellaVo.gsCore.Normalize(newvalue) + "'";
                gsGDS.ActivateDataConnection(false);
                bool nexist = (gsGDS.DatabaseTable.BindingSource.TheDataTable.Rows.Count != 0);
                gsGDS.CloseDataConnection();
                gsGDS.Destroy();
                gsGDS = null;
                if (nexist)
                {
                    gsAbstractMessage gsAM = new gsAbstractMessage(WindowParent);
                    gsAM.Kind = MensajeKind.Information;
                    gsAM.Message = gsLanguaje.GetLanguajeString("El código de artículo seleccionado ya existe.");
                    gsAM.StackTrace = "";
                    gsAM.Run(WindowParent);
                    return false;
                }

                try
                {
                    // The origin is whatever article is current when the button is pressed, which
                    // is also the row DuplicarArticulo copies.
                    DuplicarArticulo(GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current.Field<string>("Codigo"), newvalue);
                    // Rows.Find looks up the new row by the table's primary key. The view is then
                    // moved to that row's index so the edit card opened next works on the copy.
                    DataRow dr = GetDataSourceFindById("articulos").DatabaseTable.BindingSource.TheDataTable.Rows.Find(newvalue);
                    ((System.Windows.Data.CollectionViewSource)GetDataSourceFindById("articulos").DatabaseTable.DataSource).View.MoveCurrentToPosition(GetDataSourceFindById("articulos").DatabaseTable.BindingSource.TheDataTable.Rows.IndexOf(dr));
                    if (GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current != null)
                    {
                        cArticulos_Card cAC = new cArticulos_Card(WindowParent);
                        cAC.CardCaption = gsLanguaje.GetLanguajeString("Modificar Artículo existente");
                        cAC.CardKind = CardKind.Edit;
                        cAC.CardParent = WindowParent;
                        cAC.DataSources = DataSources;
                        cAC.CreateLayout("articulos");
                    }
                    return true;
                }
                catch (Exception e)
                {
                    gsAbstractMessage gsAM = new gsAbstractMessage(WindowParent);
                    gsAM.Kind = MensajeKind.Error;
                    gsAM.Message = e.Message;
                    gsAM.StackTrace = e.StackTrace;
                    gsAM.StackTrace = "";
                    gsAM.Run(WindowParent);
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Builds the copy from the current article row (arrivado), not by reading ArtOrigen, so
        /// ArtOrigen must be that row's Codigo. ArtOrigen is only used to find the link rows copied
        /// at the end.
        /// </summary>
        public void DuplicarArticulo(string ArtOrigen, string ArtDestino)
        {
            gsGenericDataSource gsGDS;
            gsGenericDataSource gsGDS2;
            DataRow newrow;
            DataRow arrivado = GetDataSourceFindById("articulos").DatabaseTable.BindingSource.Current;

            newrow = GetDataSourceFindById("articulos").DatabaseTable.BindingSource.TheDataTable.NewRow();
            newrow.SetField<string>("Codigo", ArtDestino);
            // The name is reset to a translated placeholder and the barcode to empty, so the copy
            // never shares them with the origin.
            newrow.SetField<string>("Nombre", gsLanguaje.GetLanguajeString("Introducir Nombre"));
            newrow.SetField<string>("Familia", arrivado.Field<string>("Familia"));

            // The image starts as null; further down it is copied only when the origin has a
            // Color.
            newrow.SetField<byte[]>("Imagen", null);
            newrow.SetField<string>("CodBarras", "");
            newrow.SetField<string>("Tipo", arrivado.Field<string>("Tipo"));
            newrow.SetField<string>("PrecioLibre", arrivado.Field<string>("PrecioLibre"));
            newrow.SetField<string>("Estado", arrivado.Field<string>("Estado"));
            // Keeps the parent link, so duplicating an article that belongs to another keeps that
            // parent.
            if (arrivado.IsNull("PerteneceA"))
                newrow.SetField<string>("PerteneceA", null);
            else
                newrow.SetField<string>("PerteneceA", arrivado.Field<string>("PerteneceA"));

            // The new Orden is one past the highest Orden in the whole table; for example, a max
            // of 41 gives 42. When max(Orden) is NULL, as in an empty table, the cast to int
            // throws and the catch sets 0.
            gsGDS = new gsGenericDataSource(WindowParent);
            gsGDS.ConnectionId = "main";
            gsGDS.Query = "SELECT max(Orden) FROM tm_Articulos";
            gsGDS.ActivateDataConnection(false);
            if (gsGDS.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                try
                { newrow.SetField<int>("Orden", ((int)gsGDS.DatabaseTable.BindingSource.TheDataTable.Rows[0][0]) + 1); }
                catch
                { newrow.SetField<int>("Orden", 0); }
            }
            else
                newrow.SetField<int>("Orden", 0);

            gsGDS.CloseDataConnection();
            gsGDS.Destroy();
            gsGDS = null;

            // Sales and favourite data start fresh. Stock limits are cleared and HasChildren is
            // null, while tax, scale, color, production group, pack type and visibility come from
            // the origin.
            newrow.SetField<string>("Favorito", "");
            newrow.SetField<decimal>("UVendidas", 0m);
            newrow.SetField<string>("IVA", arrivado.Field<string>("IVA"));
            newrow.SetField<string>("IVA2", arrivado.Field<string>("IVA2"));
            newrow.SetField<string>("HasChildren", null);
            newrow.SetField<string>("Balanza", arrivado.Field<string>("Balanza"));
            newrow.SetField<decimal?>("StMax", null);
            newrow.SetField<decimal?>("StMin", null);
            newrow.SetField<int?>("Color", arrivado.Field<int?>("Color"));
            if (!arrivado.IsNull("Color"))
            { newrow.SetField<byte[]>("Imagen", arrivado.Field<byte[]>("Imagen")); }
            newrow.SetField<string>("GrupoProd", arrivado.Field<string>("GrupoProd"));
            newrow.SetField<string>("TipoPack", arrivado.Field<string>("TipoPack"));
            newrow.SetField<string>("Visible", arrivado.Field<string>("Visible"));

            // Adding the row directly does not go through the OnRowChanged subscription, so the
            // handler is called by hand with Added to create the tariff rows. MustRefreshData on
            // the article binding runs after that call.
            GetDataSourceFindById("articulos").DatabaseTable.BindingSource.TheDataTable.Rows.Add(newrow);
            cArticulos_OnRowChanged(this, newrow, DataRowState.Added);
            GetDataSourceFindById("articulos").DatabaseTable.BindingSource.MustRefreshData();

            // Each link table is copied with two sources: one reads the origin's rows, and the
            // other reads the new code's rows to get an empty table with the right schema for the
            // copies. Each copy keeps every key column except Codigo_Articulo, which becomes
            // ArtDestino.
            gsGDS = new gsGenericDataSource(WindowParent);
            gsGDS.ConnectionId = "main";
            gsGDS.Query = "SELECT * FROM tm_ArticulosModificadores where Codigo_Articulo = '" + pellaVo.gsCore.Normalize(ArtOrigen) + "'";
            gsGDS.ActivateDataConnection(false);

            gsGDS2 = new gsGenericDataSource(WindowParent);
            gsGDS2.ConnectionId = "main";
            gsGDS2.Query = "SELECT * FROM tm_ArticulosModificadores where Codigo_Articulo = '" + pellaVo.gsCore.Normalize(ArtDestino) + "'";
            gsGDS2.ActivateDataConnection(false);

            foreach (DataRow _Row in gsGDS.DatabaseTable.BindingSource.TheDataTable.Rows)
            {
                newrow = gsGDS2.DatabaseTable.BindingSource.TheDataTable.NewRow();
                newrow.SetField<string>("Codigo_Articulo", ArtDestino);
                newrow.SetField<string>("Codigo_Modificador", _Row.Field<string>("Codigo_Modificador"));
                gsGDS2.DatabaseTable.BindingSource.TheDataTable.Rows.Add(newrow);
            }
            gsGDS2.DatabaseTable.BindingSource.MustRefreshData();

            gsGDS.CloseDataConnection();
            gsGDS.Destroy();
            gsGDS = null;
            gsGDS2.CloseDataConnection();
            gsGDS2.Destroy();
            gsGDS2 = null;

            // Supplements are copied the same way as modifiers, keeping Codigo_Suplemento.
            gsGDS = new gsGenericDataSource(WindowParent);
            gsGDS.ConnectionId = "main";
            gsGDS.Query = "SELECT * FROM tm_ArticulosSuplementos where Codigo_Articulo = '" + pellaVo.gsCore.Normalize(ArtOrigen) + "'";
            gsGDS.ActivateDataConnection(false);

            gsGDS2 = new gsGenericDataSource(WindowParent);
            gsGDS2.ConnectionId = "main";
            gsGDS2.Query = "SELECT * FROM tm_ArticulosSuplementos where Codigo_Articulo = '" + pellaVo.gsCore.Normalize(ArtDestino) + "'";
            gsGDS2.ActivateDataConnection(false);

            foreach (DataRow _Row in gsGDS.DatabaseTable.BindingSource.TheDataTable.Rows)
            {
                newrow = gsGDS2.DatabaseTable.BindingSource.TheDataTable.NewRow();
                newrow.SetField<string>("Codigo_Articulo", ArtDestino);
                newrow.SetField<string>("Codigo_Suplemento", _Row.Field<string>("Codigo_Suplemento"));
                gsGDS2.DatabaseTable.BindingSource.TheDataTable.Rows.Add(newrow);
            }
            gsGDS2.DatabaseTable.BindingSource.MustRefreshData();

            gsGDS.CloseDataConnection();
            gsGDS.Destroy();
            gsGDS = null;
            gsGDS2.CloseDataConnection();
            gsGDS2.Destroy();
            gsGDS2 = null;

            // Properties also copy Valor_Propiedad, so the copy gets the same property values and
            // not just the same property codes.
            gsGDS = new gsGenericDataSource(WindowParent);
            gsGDS.ConnectionId = "main";
            gsGDS.Query = "SELECT * FROM tm_ArticulosPropiedades where Codigo_Articulo = '" + pellaVo.gsCore.Normalize(ArtOrigen) + "'";
            gsGDS.ActivateDataConnection(false);

            gsGDS2 = new gsGenericDataSource(WindowParent);
            gsGDS2.ConnectionId = "main";
            gsGDS2.Query = "SELECT * FROM tm_ArticulosPropiedades where Codigo_Articulo = '" + pellaVo.gsCore.Normalize(ArtDestino) + "'";
            gsGDS2.ActivateDataConnection(false);

            foreach (DataRow _Row in gsGDS.DatabaseTable.BindingSource.TheDataTable.Rows)
            {
                newrow = gsGDS2.DatabaseTable.BindingSource.TheDataTable.NewRow();
                newrow.SetField<string>("Codigo_Articulo", ArtDestino);
                newrow.SetField<string>("Codigo_Propiedad", _Row.Field<string>("Codigo_Propiedad"));
                newrow.SetField<string>("Valor_Propiedad", _Row.Field<string>("Valor_Propiedad"));
                gsGDS2.DatabaseTable.BindingSource.TheDataTable.Rows.Add(newrow);
            }
            gsGDS2.DatabaseTable.BindingSource.MustRefreshData();

            gsGDS.CloseDataConnection();
            gsGDS.Destroy();
            gsGDS = null;
            gsGDS2.CloseDataConnection();
            gsGDS2.Destroy();
            gsGDS2 = null;

            // Packs keep both Codigo_Pack and Grupo for each row.
            gsGDS = new gsGenericDataSource(WindowParent);
            gsGDS.ConnectionId = "main";
            gsGDS.Query = "SELECT * FROM tm_ArticulosPacks where Codigo_Articulo = '" + pellaVo.gsCore.Normalize(ArtOrigen) + "'";
            gsGDS.ActivateDataConnection(false);

            gsGDS2 = new gsGenericDataSource(WindowParent);
            gsGDS2.ConnectionId = "main";
            gsGDS2.Query = "SELECT * FROM tm_ArticulosPacks where Codigo_Articulo = '" + pellaVo.gsCore.Normalize(ArtDestino) + "'";
            gsGDS2.ActivateDataConnection(false);

            foreach (DataRow _Row in gsGDS.DatabaseTable.BindingSource.TheDataTable.Rows)
            {
                newrow = gsGDS2.DatabaseTable.BindingSource.TheDataTable.NewRow();
                newrow.SetField<string>("Codigo_Articulo", ArtDestino);
                newrow.SetField<string>("Codigo_Pack", _Row.Field<string>("Codigo_Pack"));
                newrow.SetField<string>("Grupo", _Row.Field<string>("Grupo"));
                gsGDS2.DatabaseTable.BindingSource.TheDataTable.Rows.Add(newrow);
            }
            gsGDS2.DatabaseTable.BindingSource.MustRefreshData();

            gsGDS.CloseDataConnection();
            gsGDS.Destroy();
            gsGDS = null;
            gsGDS2.CloseDataConnection();
            gsGDS2.Destroy();
            gsGDS2 = null;
        }

        /// <summary>
        /// A refused delete shows the reason from CanDeleteArticulo and returns false.
        /// DeleteArticulo runs only after the check passes, before true is returned.
        /// </summary>
        private bool cArticulos_OnBeforeDelete(object sender, DataRow rowchanged)
        {
            string problema = "";

            bool purge = cQuestions.CanDeleteArticulo(rowchanged.Field<string>("Codigo"), WindowParent, out problema);
            if (!purge)
            {
                gsAbstractMessage gsAM = new gsAbstractMessage(WindowParent);
                gsAM.Kind = MensajeKind.Information;
                gsAM.Message = problema;
                gsAM.StackTrace = "";
                gsAM.Run(WindowParent);
                return false;
            }

            cQuestions.DeleteArticulo(rowchanged.Field<string>("Codigo"), WindowParent);

            return true;
        }

        /// <summary>
        /// Families get the same check through CanDeleteFamilia, but no extra cleanup call runs
        /// before true is returned.
        /// </summary>
        private bool cFamilias_OnBeforeDelete(object sender, DataRow rowchanged)
        {
            string problema = "";

            bool purge = cQuestions.CanDeleteFamilia(rowchanged.Field<string>("Codigo"), WindowParent, out problema);
            if (!purge)
            {
                gsAbstractMessage gsAM = new gsAbstractMessage(WindowParent);
                gsAM.Kind = MensajeKind.Information;
                gsAM.Message = problema;
                gsAM.StackTrace = "";
                gsAM.Run(WindowParent);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The Added and Modified branches are checked separately; any other row state changes
        /// nothing.
        /// </summary>
        private void cArticulos_OnRowChanged(object sender, DataRow rowchanged, DataRowState rowchangedstate)
        {
            if (rowchangedstate == DataRowState.Added)
            {
                // Loads the article's existing tariff rows and the full tariff list. Rows.Find
                // uses the key in the order {tariff code, article code}, so only missing pairs are
                // added, each with Importe 0. For example, with tariffs T1, T2 and T3 where T2
                // already exists, only T1 and T3 are added.
                gsGenericDataSource gsGDS = new gsGenericDataSource(WindowParent);
                gsGDS.ConnectionId = "main";
                gsGDS.Query = "SELECT * FROM tm_TarifasArticulos where Codigo_Articulo = '" + pellaVo.gsCore.Normalize(rowchanged.Field<string>("Codigo")) + "'";
                gsGDS.ActivateDataConnection(false);

                gsGenericDataSource gsGDS2 = new gsGenericDataSource(WindowParent);
                gsGDS2.ConnectionId = "main";
                gsGDS2.Query = "SELECT * FROM tm_Tarifas";
                gsGDS2.ActivateDataConnection(false);

                for (int itari = 0; itari < gsGDS2.DatabaseTable.BindingSource.TheDataTable.Rows.Count; itari++)
                {
                    if (gsGDS.DatabaseTable.BindingSource.TheDataTable.Rows.Find(new object[] { gsGDS2.DatabaseTable.BindingSource.TheDataTable.Rows[itari].Field<string>("Codigo"), rowchanged.Field<string>("Codigo") }) == null)
                    {
                        DataRow dr = gsGDS.DatabaseTable.BindingSource.TheDataTable.NewRow();
                        dr.SetField<string>("Codigo_Tarifa", gsGDS2.DatabaseTable.BindingSource.TheDataTable.Rows[itari].Field<string>("Codigo"));
                        dr.SetField<string>("Codigo_Articulo", rowchanged.Field<string>("Codigo"));
                        dr.SetField<decimal>("Importe", 0);
                        gsGDS.DatabaseTable.BindingSource.TheDataTable.Rows.Add(dr);
                    }
                }
                // MustRefreshData runs once for all added rows, before both temporary sources are
                // closed and destroyed.
                gsGDS.DatabaseTable.BindingSource.MustRefreshData();
                gsGDS.CloseDataConnection();
                gsGDS.Destroy();
                gsGDS = null;
                gsGDS2.CloseDataConnection();
                gsGDS2.Destroy();
                gsGDS2 = null;
            }

            // Besides the fields named in the note below, each variant also gets Orden 0, an empty
            // Favorito and a null HasChildren. This is why variants are kept out of the family's
            // ordered list.
            if (rowchangedstate == DataRowState.Modified)
            {
                gsGenericDataSource gsGDS = new gsGenericDataSource(WindowParent);
                gsGDS.ConnectionId = "main";
                // Variants are the articles whose PerteneceA is this code. Each change to the
                // parent overwrites their family, image, type, free-price flag, state, IVA and
                // IVA2.
                gsGDS.Query = "SELECT * FROM tm_Articulos where PerteneceA = '" + pellaVo.gsCore.Normalize(rowchanged.Field<string>("Codigo")) + "'";
                gsGDS.ActivateDataConnection(false);

                foreach (DataRow dr in gsGDS.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    // BeginEdit and EndEdit group the field changes of each variant into a single
                    // edit on that row.
                    dr.BeginEdit();
                    dr.SetField<string>("Familia", rowchanged.Field<string>("Familia"));
                    dr.SetField<byte[]>("Imagen", rowchanged.Field<byte[]>("Imagen"));
                    dr.SetField<string>("Tipo", rowchanged.Field<string>("Tipo"));
                    dr.SetField<string>("PrecioLibre", rowchanged.Field<string>("PrecioLibre"));
                    dr.SetField<string>("Estado", rowchanged.Field<string>("Estado"));
                    dr.SetField<int>("Orden", 0);
                    dr.SetField<string>("Favorito", "");
                    dr.SetField<string>("IVA", rowchanged.Field<string>("IVA"));
                    dr.SetField<string>("IVA2", rowchanged.Field<string>("IVA2"));
                    dr.SetField<string>("HasChildren", null);

                    dr.EndEdit();
                }

                // MustRefreshData runs once, after every variant has been updated and before the
                // temporary source is closed.
                gsGDS.DatabaseTable.BindingSource.MustRefreshData();
                gsGDS.CloseDataConnection();
                gsGDS.Destroy();
                gsGDS = null;
            }
        }
    }
}
