/*
 * Maintains zones and their consumption points (puestos). The "main" source reads tm_Zonas and the
 * "puestos" source reads tm_PuestosConsumo, tied together by a subscriptor that maps the zone's
 * Codigo to the puesto's Zona_Codigo. Two views show the data: "main" uses button grids for both,
 * while "grid" keeps the zone buttons and lists puestos in a table, and buttons in each view
 * switch to the other through ChangeView actions. Insert and Edit open card dialogs that share
 * this object's DataSources, and custom actions open either the floor-plan designer or the puesto
 * generation card. Before-delete handlers cancel removing a zone that still has puestos, or a
 * puesto that cQuestions refuses.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

using pellaVo;
using pellaVo.Persistence;
using pellaVo.WPF;
using pellaVo.Data;
using pellaVo.Abstract;
using static pellaVo.gsEnum;
using static pellaVo.gsMessage;
using gsCore = pellaVo.WPF.gsCore;

namespace EVTEREL
{
    public class cPuestos : gsGenericData
    {
        /// <summary>
        /// Page hosting this screen. Its content canvas becomes this object's Parent.
        /// </summary>
        protected pAsistentePage pAP;
        /// <summary>
        /// Same setup as the other list screens: theParent must be a Canvas, and its previous
        /// children are replaced by the new page.
        /// </summary>
        public cPuestos(object theParent) : base(null)
        {
              pAP = new pAsistentePage();
              pAP.BeginInit();
              pAP.Caption = gsLanguaje.GetLanguajeString("Gestión de Zonas y Puestos de Consumo");
              pAP.FrameOwner = (Canvas)theParent;
              pAP.EndInit();
              this.Parent = pAP._ContentCanvas;

              /* Mov */
              ((Canvas)theParent).Children.Clear();
              ((Canvas)theParent).Children.Add(pAP);
              this.gsGenericDataKind = gsEnum.gsGenericDataKindEnum.Grid;

              /* Ayuda */
              HelpCaption = "Ayuda - Gestión de Zonas y Puestos de Consumo";
              HelpMessage = "HELPPUESTOS";
        }

        /// <summary>
        /// Declares the fields of both sources and builds two views. "main" shows zones and puestos
        /// as button grids, and "grid" shows zones as buttons and puestos in a table.
        /// </summary>
        protected override void CreateFields()
        {
            base.CreateFields();
            /****************************************************************
             *                      MAIN
             **************************************************************/

           
            FieldAdd("main", "Codigo", "DM_CODIGO_20", true, false, true).FieldDomainNext = "NEXT_ZONA";
            // Codigo is declared on the line above with FieldDomainNext "NEXT_ZONA"; puesto Codigo
            // likewise uses "NEXT_PUESTO".
            FieldAdd("main", "Nombre", "DM_NOMBRE_60", true, false);
            FieldAdd("main", "Tarifa", "DM_TARIFAS_VENTA", true, false);

            // The zone list is a single column of 10 rows of 100x40 buttons without images, each
            // showing Nombre and keyed by Codigo, with fixed cell size.
            EditorAdd("main", EditorKindEnum.ButtonsGrid, "Grv_Zonas", null, 50, 130, 150, 470, gsLanguaje.GetLanguajeString("Lista de Zonas"), GetDataSourceFindById("main"), true, "");
            gsEditor eg = GetDataViewFindById("main").EditorCollectionFindByName("Grv_Zonas");
            eg.GridOrderMode = gsGridOrderModeEnum.Order;	/* gsGridOrderModeEnum.Horizontal = 1, gsGridOrderModeEnum.Vertical = 2 */
            eg.GridItemsType = "Imageless";
            eg.GridCellsCanDecreaseSize = false;		/* Si se puede disminuir el tamaño de las celdas = true | false */
            eg.GridCellsCanIncreaseSize = false;		/* Si se puede aumentar el tamaño de las celdas = true | false */
            eg.GridCols = 1;
            eg.GridRows = 10;
            eg.GridItemsWidth = 100.0d;
            eg.GridItemsHeight = 40.0d;
            eg.ButtonsGridMode = ButtonsGridModeEnum.Normal;		/* ButtonsGridModeEnum.No_Buttons	=	0,	ButtonsGridModeEnum.DimensionButtons	=	1, ButtonsGridModeEnum.AlphabeticButtons	=	2,	ButtonsGridModeEnum.All = 3, ButtonsGridModeEnum.Only_ModifyDimension	=	4	 */
            eg.FieldCodigo = GetDataSourceFindById("main").FieldCollectionFindByName("Codigo");
            eg.FieldImage = null;
            eg.FieldOrder = null;
            eg.FieldSelected = null;
            eg.FieldTexto = GetDataSourceFindById("main").FieldCollectionFindByName("Nombre");
            // The button grids are used only for navigation and selection, so changing values from
            // them is turned off.
            eg.GridCanChangeValues = false;

            /****************************************************************
             *                      PUESTOS
             **************************************************************/
            FieldAdd("puestos", "Codigo", "DM_CODIGO_20", true, false, true).FieldDomainNext = "NEXT_PUESTO";
            // Zona_Codigo is the target column of the subscriptor mapping set up in
            // CreateDataConnection.
            FieldAdd("puestos", "Zona_Codigo", "DM_CODIGO_20", true, false);
            FieldAdd("puestos", "Nombre", "DM_NOMBRE_60", true, false);
            FieldAdd("puestos", "Tipo", "DM_TIPO_PUESTO", true, false, "PTO");
            FieldAdd("puestos", "NumComensales", "DM_NUMERIC_0DEC", false, false);
            FieldAdd("puestos", "Agrupable", "DM_AGRUPABLE", true, false, "S");
            FieldAdd("puestos", "Imagen", "DM_IMAGEN", true, false);


            // Puestos are shown as a 7x5 grid of 75x75 buttons that display Imagen and Nombre.
            // Unlike the zone list, these cells may grow or shrink.
            EditorAdd("main", EditorKindEnum.ButtonsGrid, "Grv_Puestos", null, 300, 130, 584, 470, gsLanguaje.GetLanguajeString("Lista de Puestos"), GetDataSourceFindById("puestos"), true, "");
            eg = GetDataViewFindById("main").EditorCollectionFindByName("Grv_Puestos");
            eg.GridOrderMode = gsGridOrderModeEnum.Order;	/* gsGridOrderModeEnum.Horizontal = 1, gsGridOrderModeEnum.Vertical = 2 */
            eg.GridItemsType = "Articulo";		/* Articulo, Imageless, Comanda, ImageLeft, ImageRight, ImageTop, ImageBottom */
            eg.GridCellsCanDecreaseSize = true;		/* Si se puede disminuir el tamaño de las celdas = true | false */
            eg.GridCellsCanIncreaseSize = true;		/* Si se puede aumentar el tamaño de las celdas = true | false */
            eg.GridCols = 7;
            eg.GridRows = 5;
            eg.GridItemsWidth = 75.0d;
            eg.GridItemsHeight = 75.0d;
            eg.ButtonsGridMode = ButtonsGridModeEnum.Normal;		/* ButtonsGridModeEnum.No_Buttons	=	0,	ButtonsGridModeEnum.DimensionButtons	=	1, ButtonsGridModeEnum.AlphabeticButtons	=	2,	ButtonsGridModeEnum.All = 3, ButtonsGridModeEnum.Only_ModifyDimension	=	4	 */
            eg.FieldCodigo = GetDataSourceFindById("puestos").FieldCollectionFindByName("Codigo");
            eg.FieldImage = GetDataSourceFindById("puestos").FieldCollectionFindByName("Imagen");
            eg.FieldOrder = null;
            eg.FieldSelected = null;
            eg.FieldTexto = GetDataSourceFindById("puestos").FieldCollectionFindByName("Nombre");
            eg.GridCanChangeValues = false;


            EditorAdd("main", EditorKindEnum.Button, "Bt_ButtonGrid", null, 50, 90, 100, 30, gsLanguaje.GetLanguajeString("Vista Rejilla"), GetDataSourceFindById("main"), true, "");
            EditorAdd("main", EditorKindEnum.Button, "Bt_ButtonDesigner", null, 160, 90, 100, 30, gsLanguaje.GetLanguajeString("Plano"), GetDataSourceFindById("main"), true, "");
            // Actions are looked up by name. ButtonGrid switches to the "grid" view, and
            // GoDesigner is a custom action handled in gda_OnDataActionExecute.
            GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonGrid").ActionOnClick = GetDataActionFindById("main").ActionCollectionFindByName("ButtonGrid");
            GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonDesigner").ActionOnClick = GetDataActionFindById("main").ActionCollectionFindByName("GoDesigner");

            /****************************************************************
             *               GRID
             **************************************************************/
            EditorAdd("grid", EditorKindEnum.ButtonsGrid, "Grv_Zonas", null, 50, 130, 150, 470, gsLanguaje.GetLanguajeString("Lista de Zonas"), GetDataSourceFindById("main"), true, "");
            // Each view owns its editors, so the "grid" view repeats the zone button grid with
            // identical settings, bound to the same "main" source.
            eg = GetDataViewFindById("grid").EditorCollectionFindByName("Grv_Zonas");
            eg.GridOrderMode = gsGridOrderModeEnum.Order;	/* gsGridOrderModeEnum.Horizontal = 1, gsGridOrderModeEnum.Vertical = 2 */
            eg.GridItemsType = "Imageless";
            eg.GridCellsCanDecreaseSize = false;		/* Si se puede disminuir el tamaño de las celdas = true | false */
            eg.GridCellsCanIncreaseSize = false;		/* Si se puede aumentar el tamaño de las celdas = true | false */
            eg.GridCols = 1;
            eg.GridRows = 10;
            eg.GridItemsWidth = 100.0d;
            eg.GridItemsHeight = 40.0d;
            eg.ButtonsGridMode = ButtonsGridModeEnum.Normal;		/* ButtonsGridModeEnum.No_Buttons	=	0,	ButtonsGridModeEnum.DimensionButtons	=	1, ButtonsGridModeEnum.AlphabeticButtons	=	2,	ButtonsGridModeEnum.All = 3, ButtonsGridModeEnum.Only_ModifyDimension	=	4	 */
            eg.FieldCodigo = GetDataSourceFindById("main").FieldCollectionFindByName("Codigo");
            eg.FieldImage = null;
            eg.FieldOrder = null;
            eg.FieldSelected = null;
            eg.FieldTexto = GetDataSourceFindById("main").FieldCollectionFindByName("Nombre");
            eg.GridCanChangeValues = false;

            // Table alternative to the puesto buttons, with columns for Codigo, Nombre and
            // NumComensales from the "puestos" source.
            EditorAdd("grid", EditorKindEnum.Grid, "Gr_Puestos", null, 300, 130, 584, 470, gsLanguaje.GetLanguajeString("Lista de Puestos"), GetDataSourceFindById("puestos"), true, "");
            EditorAdd("grid", EditorKindEnum.Text, "Ed_Codigo", GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Puestos"), 50, 170, 70, gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("puestos").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
            EditorAdd("grid", EditorKindEnum.Text, "Ed_Nombre", GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Puestos"), 50, 210, 315, gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("puestos").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
            EditorAdd("grid", EditorKindEnum.Text, "Ed_NumComensales", GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Puestos"), 50, 210, 100, gsLanguaje.GetLanguajeString("Comensales"), GetDataSourceFindById("puestos").FieldCollectionFindByName("NumComensales"), "DM_NUMERIC_0DEC");

            EditorAdd("grid", EditorKindEnum.Button, "Bt_ButtonGridView", null, 50, 90, 100, 30, gsLanguaje.GetLanguajeString("Vista Botones"), GetDataSourceFindById("main"), true, "");
            EditorAdd("grid", EditorKindEnum.Button, "Bt_ButtonViewDesigner", null, 160, 90, 100, 30, gsLanguaje.GetLanguajeString("Plano"), GetDataSourceFindById("main"), true, "");
            // ButtonGridView switches back to the "main" view, and the Plano button triggers the
            // same GoDesigner handling as in the main view.
            GetDataViewFindById("grid").EditorCollectionFindByName("Bt_ButtonGridView").ActionOnClick = GetDataActionFindById("grid").ActionCollectionFindByName("ButtonGridView");
            GetDataViewFindById("grid").EditorCollectionFindByName("Bt_ButtonViewDesigner").ActionOnClick = GetDataActionFindById("grid").ActionCollectionFindByName("GoDesigner");
        }

        /// <summary>
        /// Both queries are ordered by Nombre. The subscriptor then binds the "puestos" destination
        /// to the "main" source via the Codigo to Zona_Codigo map.
        /// </summary>
        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();

            QueryAdd("main", "SELECT * FROM tm_Zonas order by Nombre", "main");
            QueryAdd("puestos", "SELECT * FROM tm_PuestosConsumo order by Nombre", "main",true);

            gsSubscriptor gss = new gsSubscriptor();
            gss.SubscriptorName = "name";
            gss.SubscriptorDestination = GetDataSourceFindById("puestos");
            gsSubscriptorSource gsource = gss.AddSource("zona", GetDataSourceFindById("main"));
            gsource.AddFieldMap("Codigo", "Zona_Codigo");
            // The field map is added before AttachBinding.
            gsource.AttachBinding();

            // Both handlers return false after showing a message, which is how they refuse the
            // delete, and true to let it go ahead.
            GetDataSourceFindById("main").OnBeforeDelete += new gsGenericDataSource.DataTableActionBeforeHandler(cZonas_OnBeforeDelete);
            GetDataSourceFindById("puestos").OnBeforeDelete += new gsGenericDataSource.DataTableActionBeforeHandler(cPuestos_OnBeforeDelete);
        }

        /// <summary>
        /// Creates one default action set per view and source: zones and puestos for the "main"
        /// view, and the same pair for the "grid" view.
        /// </summary>
        protected override void CreateActions()
        {
            base.CreateActions();

            CreateDefaultActions("mainzonas", "main");
            CreateDefaultActions("mainpuestos", "puestos");
            CreateDefaultActions("gridzonas", "main");
            CreateDefaultActions("gridpuestos", "puestos");

            // The two ChangeView actions point at each other's view, so the buttons toggle between
            // "main" and "grid".
            ActionAdd("main", 0, "ButtonGrid", "ButtonGrid", gsEnum.ToolBarAction.ChangeView, "grid");
            ActionAdd("grid", 0, "ButtonGridView", "ButtonGridView", gsEnum.ToolBarAction.ChangeView, "main");
            ActionAdd("main", 0, "GoDesigner", "GoDesigner", gsEnum.ToolBarAction.Custom, "main");
            ActionAdd("grid", 0, "GoDesigner", "GoDesigner", gsEnum.ToolBarAction.Custom, "main");
            // Generar is added to both puesto action sets, so it appears on the puesto toolbar in
            // either view.
            ActionAdd("mainpuestos", 3, "Generar", "Generar", ToolBarAction.Custom, "puestos",gsCore.ToolBar_Diferenciaciones);
            ActionAdd("gridpuestos", 3, "Generar", "Generar", ToolBarAction.Custom, "puestos", gsCore.ToolBar_Diferenciaciones);
        }
        /// <summary>
        /// Toolbars sit at y 130, level with the grids. The zone bars are at x 210, just right of
        /// the zone grid (50 + 150 = 200), and the puesto bars at x 894, right of the puesto grid
        /// (300 + 584 = 884).
        /// </summary>
        protected override void CreateToolBar()
        {
            base.CreateToolBar();

            CreateDefaultToolBar("mainzonas", "main", "mainzonas", 210, 130, "main");
            CreateDefaultToolBar("mainpuestos", "puestos", "mainpuestos", 894, 130, "main");
            CreateDefaultToolBar("gridzonas", "main", "gridzonas", 210, 130, "grid");
            CreateDefaultToolBar("gridpuestos", "puestos", "gridpuestos", 894, 130, "grid");

            // The puesto toolbars are enlarged to 400 high with 4 rows before the extra Generar
            // action is added to them.
            GetDataToolBarFindById("mainpuestos").Height = 400;
            GetDataToolBarFindById("mainpuestos").Rows = 4;
            ToolBarActionAdd("mainpuestos", GetDataActionFindById("mainpuestos").ActionCollectionFindByName("Generar"));

            GetDataToolBarFindById("gridpuestos").Height = 400;
            GetDataToolBarFindById("gridpuestos").Rows = 4;
            ToolBarActionAdd("gridpuestos", GetDataActionFindById("gridpuestos").ActionCollectionFindByName("Generar"));
        }

        /// <summary>
        /// Refuses the zone delete whenever the table behind the "puestos" source holds any row,
        /// showing an informational message instead.
        /// </summary>
        private bool cZonas_OnBeforeDelete(object sender, System.Data.DataRow rowchanged)
        {
            if (GetDataSourceFindById("puestos").DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                gsAbstractMessage gsam = new gsAbstractMessage(WindowParent) { Kind = MensajeKind.Information, Message = gsLanguaje.GetLanguajeString("No se puede eliminar una zonas que tiene puestos. Elimine primero los puestos."), StackTrace = "" };
                gsam.Run(WindowParent);
                return false;
            }
            return true;
        }
        private bool cPuestos_OnBeforeDelete(object sender, System.Data.DataRow rowchanged)
        {
            string msg;
            // The zone and puesto codes from the row being deleted go to
            // cQuestions.CanDeletePuesto. It returns the verdict and fills msg with the text shown
            // when the delete is refused.
            bool b = cQuestions.CanDeletePuesto(rowchanged.Field<string>("Zona_Codigo"), rowchanged.Field<string>("Codigo"), WindowParent, out msg);
            if (!b)
            {
                gsAbstractMessage gsam = new gsAbstractMessage(WindowParent) { Kind = MensajeKind.Information, Message = msg, StackTrace = "" };
                gsam.Run(WindowParent);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Insert and Edit open a zone or puesto card depending on DataSourceId, passing this
        /// object's DataSources. Unknown source ids and custom codes fall through silently, and all
        /// other actions go to the base handler.
        /// </summary>
        public override void gda_OnDataActionExecute(gsAction gsA)
        {
            switch (gsA.Action)
            {
                case ToolBarAction.Insert:
                    switch (gsA.DataSourceId)
                    {
                        case "main":
                            // Insert and Edit build the same card class; only CardCaption and
                            // CardKind differ.
                            cZonas_Card c1 = new cZonas_Card(WindowParent) { CardCaption = gsLanguaje.GetLanguajeString("Crear nueva Zona"), CardKind = CardKind.Insert, CardParent = WindowParent, DataSources = DataSources };
                            c1.CreateLayout("main");
                            break;
                        case "puestos":
                            cPuestos_Card c2_ = new cPuestos_Card(WindowParent) { CardCaption = gsLanguaje.GetLanguajeString("Crear nuevo Puesto"), CardKind = CardKind.Insert, CardParent = WindowParent, DataSources = DataSources };
                            c2_.CreateLayout("puestos");
                            break;
                    }
                    break;
                case ToolBarAction.Edit:
                    switch (gsA.DataSourceId)
                    {
                        case "main":
                            cZonas_Card c1 = new cZonas_Card(WindowParent) { CardCaption = gsLanguaje.GetLanguajeString("Modificar Zona existente"), CardKind = CardKind.Edit, CardParent = WindowParent, DataSources = DataSources };
                            c1.CreateLayout("main");
                            break;
                        case "puestos":
                            cPuestos_Card c2_ = new cPuestos_Card(WindowParent) { CardCaption = gsLanguaje.GetLanguajeString("Modificar Puesto existente"), CardKind = CardKind.Edit, CardParent = WindowParent, DataSources = DataSources };
                            c2_.CreateLayout("puestos");
                            break;
                    }
                    break;
                  
                // Custom codes come from the ActionAdd calls: GoDesigner from both views and
                // Generar from the puesto toolbars.
                case ToolBarAction.Custom:        /* Consultar */
                    switch (gsA.Codigo)
                    {
                        case "GoDesigner":
                            GoDesigner();
                            break;
                        case "Generar":
                            GoGenerar();
                            break;
                    }
                    break;

                default:
                    base.gda_OnDataActionExecute(gsA);
                    break;
            }
        }

        /// <summary>
        /// The designer needs a selected zone and a cCore._Version other than 0. Otherwise an
        /// informational message is shown and nothing else happens.
        /// </summary>
        private void GoDesigner()
        {
            /* Verificación de versión */
            if (cCore._Version == 0)
            {
                gsAbstractMessage gsam = new gsAbstractMessage(WindowParent) { Kind = MensajeKind.Information, Message = gsLanguaje.GetLanguajeString("No puede acceder al plano con la versión ONE."), StackTrace = "" };
                gsam.Run(WindowParent);
                return;
            }
            if (GetDataSourceFindById("main").DatabaseTable.BindingSource.Current != null)
            {
                // The designer receives the whole puestos DataTable and its rows, plus the current
                // zone's Codigo, and calls back into gsAD_OnCreateNewPuestoClick when a new puesto
                // is requested.
                gsAbstractCardDesigner gsca = new gsAbstractCardDesigner(null);

                /* Datos que necesita el designer */
                gsca.Rows = GetDataSourceFindById("puestos").DatabaseTable.BindingSource.TheDataTable.Rows;
                gsca.Table = GetDataSourceFindById("puestos").DatabaseTable.BindingSource.TheDataTable;

                gsca.Zona = GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<string>("Codigo");
                gsca.OnCreateNewPuestoClick += gsAD_OnCreateNewPuestoClick;

                /* Sacamos el designer */
                gsca.Run(null);
                // Once the dialog returns, the puestos binding source is marked for refresh and
                // reloaded, so the grids pick up whatever the designer changed.
                gsca.RunDialog();
                GetDataSourceFindById("puestos").DatabaseTable.BindingSource.MustRefreshData();
                GetDataSourceFindById("puestos").DatabaseTable.BindingSource.ReloadData();
            }
            else
            {
                gsAbstractMessage gsam = new gsAbstractMessage(WindowParent) { Kind = MensajeKind.Information, Message = gsLanguaje.GetLanguajeString("No tiene ninguna Zona seleccionada."), StackTrace = "" };
                gsam.Run(WindowParent);
            }


        }

        /// <summary>
        /// Opens the puesto generation card as a Custom card on the "main" layout, sharing this
        /// object's DataSources.
        /// </summary>
        private void GoGenerar()
        {
            cPuestos_CardGenera c1 = new cPuestos_CardGenera(WindowParent);
            c1.CardCaption = gsLanguaje.GetLanguajeString("Generar Puestos");
            c1.CardKind = CardKind.Custom;
            c1.CardParent = WindowParent;
            c1.DataSources = DataSources;
            c1.CreateLayout("main");
            c1 = null;
        }

        /* Devuelve null si no se agrega ningún puesto */
        private string gsAD_OnCreateNewPuestoClick(object sender)
        {
            // Outcomes: null when the card's CreateLayout does not return true; otherwise the
            // current puesto's Codigo, or "" if the puestos source has no current row.
            string s;
            cPuestos_Card c2_ = new cPuestos_Card(WindowParent) { CardCaption = gsLanguaje.GetLanguajeString("Crear nuevo Puesto"), CardKind = CardKind.Insert, CardParent = WindowParent, DataSources = DataSources };
            // After a successful insert the new puesto is expected to be the current row, so its
            // Codigo is read from Current.
            if (c2_.CreateLayout("puestos") == true)
            {
                s = "";
                if (GetDataSourceFindById("puestos").DatabaseTable.BindingSource.Current != null)
                {
                    s = GetDataSourceFindById("puestos").DatabaseTable.BindingSource.Current.Field<string>("Codigo");
                }
                return s;
            }
            return null;
        }
    }
}
