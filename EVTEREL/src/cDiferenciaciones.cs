/*
 * Runs the maintenance screen for article differentiations and their values. The constructor
 * places a pAsistentePage into the parent canvas. CreateFields, CreateDataConnection,
 * CreateActions and CreateToolBar then build two views, "main" and "grid". Both list the
 * differentiations on the left and show the "valores" source either as buttons or as a table, with
 * a button in each view that switches to the other. CreateDataConnection binds valores to main
 * through a subscriptor that maps Codigo to Codigo_Diferenciacion. Insert and Edit open a card on
 * this page's DataSources, and delete handlers guard both sources.
 */
using System;
using pellaVo.Data;
using static pellaVo.gsEnum;
using pellaVo.Persistence;
using System.Data;
using pellaVo.Abstract;

namespace EVTEREL
{
    #region Lista de Propiedades
    public class cDiferenciaciones : gsGenericData
    {
        /// <summary>
        /// Page that hosts the whole screen, kept for the object's lifetime. The constructor hands
        /// its _ContentCanvas to the base class as Parent.
        /// </summary>
        protected pAsistentePage pAP;

        /// <summary>
        /// theParent must be a Canvas: it is cast three times, and an object of any other type
        /// makes the constructor throw InvalidCastException. The page is configured between
        /// BeginInit and EndInit. The canvas is then emptied before the page is added, so the page
        /// replaces whatever the canvas showed instead of stacking on top of it.
        /// </summary>
        public cDiferenciaciones(object theParent)
            : base(null)
        {
            pAP = new pAsistentePage();
            pAP.BeginInit();
            pAP.Caption = pellaVo.gsLanguaje.GetLanguajeString("Gestión de Diferenciaciones de Artículo");
            pAP.FrameOwner = (System.Windows.Controls.Canvas)theParent;
            pAP.EndInit();
            Parent = pAP._ContentCanvas;
            ((System.Windows.Controls.Canvas)theParent).Children.Clear();
            ((System.Windows.Controls.Canvas)theParent).Children.Add(pAP);
            
            this.gsGenericDataKind = gsGenericDataKindEnum.Grid;
            this.HelpCaption = "Ayuda - Gestión de Diferenciaciones de Artículo";
            this.HelpMessage = "HELPDIFERENCIACIONES";
        }

        /// <summary>
        /// Builds two views over the same two data sources. View "main" shows the values as a
        /// button grid (Grv_Valores), and view "grid" shows them as a table (Gr_Valores) with four
        /// text columns. Both views carry an identical one-column list named Grv_Propiedades, so
        /// every editor lookup goes through the view id, not the name alone. Each source's fields
        /// are declared before the editors that fetch them by name.
        /// </summary>
        protected override void CreateFields()
        {
            base.CreateFields();
            this.FieldAdd("main", "Codigo", "DM_CODIGO_20", true, false, true).FieldDomainNext = "NEXT_DIFERENCIACION";
            this.FieldAdd("main", "Nombre", "DM_NOMBRE_60", true, false);
            this.FieldAdd("main", "PosCodigo", "DM_NUMERIC_0DEC", true, false).FieldDomainNext = "NEXT_DIFERENCIACION_POSCODIGO";
            this.FieldAdd("main", "PosCodBarra", "DM_NUMERIC_0DEC", true, false).FieldDomainNext = "NEXT_DIFERENCIACION_POSCODIGOBARRA"; ;
            this.EditorAdd("main", EditorKindEnum.ButtonsGrid, "Grv_Propiedades", null, 50, 130, 150, 470, pellaVo.gsLanguaje.GetLanguajeString("Diferenciaciones"), GetDataSourceFindById("main"), true, "");
            // The editor just added is fetched back by view and name so its grid options can be
            // set.
            gsEditor e = GetDataViewFindById("main").EditorCollectionFindByName("Grv_Propiedades");
            e.GridOrderMode = gsGridOrderModeEnum.Order;
            e.GridItemsType = "Imageless";
            e.GridCellsCanDecreaseSize = false;
            e.GridCellsCanIncreaseSize = false;
            // One column of ten rows, each cell 100 by 40 and fixed in size, for the
            // differentiation list.
            e.GridCols = 1;
            e.GridRows = 10;
            e.GridItemsWidth = 100;
            e.GridItemsHeight = 40;
            e.ButtonsGridMode = ButtonsGridModeEnum.Normal;
            // Ties the buttons to the main source's Codigo and Nombre fields and leaves the image,
            // order and selection fields unset.
            e.FieldCodigo = GetDataSourceFindById("main").FieldCollectionFindByName("Codigo");
            e.FieldImage = null;
            e.FieldOrder = null;
            e.FieldSelected = null;
            e.FieldTexto = GetDataSourceFindById("main").FieldCollectionFindByName("Nombre");
            e.GridCanChangeValues = false;
            // Fields of the valores source. Codigo_Diferenciacion is the field the subscriptor in
            // CreateDataConnection maps main's Codigo onto.
            this.FieldAdd("valores", "Codigo", "DM_CODIGO_20", true, false, true).FieldDomainNext = "NEXT_DIFERENCIACIONES_VALOR";
            this.FieldAdd("valores", "Codigo_Diferenciacion", "DM_DIFERENCIACIONES", true, false);
            this.FieldAdd("valores", "Nombre", "DM_NOMBRE_60", true, false);
            this.FieldAdd("valores", "Extender_Articulo", "DM_NOMBRE_2", true, false);
            this.FieldAdd("valores", "Extender_CodBarras", "DM_NOMBRE_2", true, false);
            // The values panel starts at x 300, to the right of the 150-wide list that starts at x
            // 50, and is 584 wide. CreateToolBar places the toolbars just past both right edges.
            this.EditorAdd("main", EditorKindEnum.ButtonsGrid, "Grv_Valores", null, 300, 130, 584, 470, pellaVo.gsLanguaje.GetLanguajeString("Lista de Valores"), GetDataSourceFindById("valores"), true, "");
            gsEditor e1 = GetDataViewFindById("main").EditorCollectionFindByName("Grv_Valores");
            e1.GridOrderMode = gsGridOrderModeEnum.Order;
            e1.GridItemsType = "Articulo";
            e1.GridCellsCanDecreaseSize = true;
            e1.GridCellsCanIncreaseSize = true;
            // Seven columns by five rows of 75 by 75 cells that may grow or shrink, unlike the
            // fixed differentiation list.
            e1.GridCols = 7;
            e1.GridRows = 5;
            e1.GridItemsWidth = 75;
            e1.GridItemsHeight = 75;
            e1.ButtonsGridMode = ButtonsGridModeEnum.Normal;
            e1.FieldCodigo = GetDataSourceFindById("valores").FieldCollectionFindByName("Codigo");
            e1.FieldImage = null;
            e1.FieldOrder = null;
            e1.FieldSelected = null;
            e1.FieldTexto = GetDataSourceFindById("valores").FieldCollectionFindByName("Nombre");
            e1.GridCanChangeValues = false;

            // Button that switches to the table view. The ButtonGrid action it points at is
            // created by ActionAdd in CreateActions, so this lookup finds it only if that method
            // has already run.
            this.EditorAdd("main", EditorKindEnum.Button, "Bt_ButtonGrid", null, 50, 90, 100, 30, pellaVo.gsLanguaje.GetLanguajeString("Vista Rejilla"), GetDataSourceFindById("main"), true, "");
            GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonGrid").ActionOnClick = GetDataActionFindById("main").ActionCollectionFindByName("ButtonGrid");

            #region Grid
                // Same list as in the main view, added again here because each editor belongs to a
                // single view.
                this.EditorAdd("grid", EditorKindEnum.ButtonsGrid, "Grv_Propiedades", null, 50, 130, 150, 470, pellaVo.gsLanguaje.GetLanguajeString("Diferenciaciones"), GetDataSourceFindById("main"), true, "");
                gsEditor e2 = GetDataViewFindById("grid").EditorCollectionFindByName("Grv_Propiedades");
                e2.GridOrderMode = gsGridOrderModeEnum.Order;
                e2.GridItemsType = "Imageless";
                e2.GridCellsCanDecreaseSize = false;
                e2.GridCellsCanIncreaseSize = false;
                e2.GridCols = 1;
                e2.GridRows = 10;
                e2.GridItemsWidth = 100;
                e2.GridItemsHeight = 40;
                e2.ButtonsGridMode = ButtonsGridModeEnum.Normal;
                e2.FieldCodigo = GetDataSourceFindById("main").FieldCollectionFindByName("Codigo");
                e2.FieldImage = null;
                e2.FieldOrder = null;
                e2.FieldSelected = null;
                e2.FieldTexto = GetDataSourceFindById("main").FieldCollectionFindByName("Nombre");
                e2.GridCanChangeValues = false;
                // Table of values in the same place and size as Grv_Valores, so switching view
                // keeps the layout.
                this.EditorAdd("grid", EditorKindEnum.Grid, "Gr_Valores", null, 300, 130, 584, 470, pellaVo.gsLanguaje.GetLanguajeString("Lista de Valores"), GetDataSourceFindById("valores"), true, "");

                // These text editors take Gr_Valores as their parent instead of null, which hangs
                // them under the table and binds them to Codigo, Nombre and the two suffix fields
                // of valores.
                this.EditorAdd("grid", EditorKindEnum.Text, "Ed_Codigo", GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Valores"), 50, 170, 70, pellaVo.gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("valores").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
                this.EditorAdd("grid", EditorKindEnum.Text, "Ed_Nombre", GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Valores"), 50, 210, 315, pellaVo.gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("valores").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
                this.EditorAdd("grid", EditorKindEnum.Text, "Ed_Externder_Articulo", GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Valores"), 50, 210, 100, pellaVo.gsLanguaje.GetLanguajeString("Suf. Artículo"), GetDataSourceFindById("valores").FieldCollectionFindByName("Extender_Articulo"), "DM_NOMBRE_2");
                this.EditorAdd("grid", EditorKindEnum.Text, "Ed_Externder_CodBarras", GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Valores"), 50, 210, 100, pellaVo.gsLanguaje.GetLanguajeString("Suf. Cod. Barras"), GetDataSourceFindById("valores").FieldCollectionFindByName("Extender_CodBarras"), "DM_NOMBRE_2");


                // Return button in the same position as Bt_ButtonGrid in the other view. Its
                // ButtonGridView action changes the view back to main.
                this.EditorAdd("grid", EditorKindEnum.Button, "Bt_ButtonGridView", null, 50, 90, 100, 30, pellaVo.gsLanguaje.GetLanguajeString("Vista Botones"), GetDataSourceFindById("main"), true, "");
                GetDataViewFindById("grid").EditorCollectionFindByName("Bt_ButtonGridView").ActionOnClick = GetDataActionFindById("grid").ActionCollectionFindByName("ButtonGridView");


            #endregion
        }

        

        /// <summary>
        /// Loads every differentiation and every value on connection "main", each sorted by Nombre.
        /// It then links the two: the subscriptor takes valores as its destination and main as its
        /// source, and maps main's Codigo onto Codigo_Diferenciacion before AttachBinding. The
        /// delete handlers are hooked last, once both sources exist.
        /// </summary>
        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();
            this.QueryAdd("main", "SELECT * FROM t0_Diferenciaciones order by Nombre", "main");
            this.QueryAdd("valores", "SELECT * FROM t0_DiferenciacionesValores order by Nombre", "main", true);
            gsSubscriptor gs = new gsSubscriptor();
            gs.SubscriptorName = "name";
            gs.SubscriptorDestination = GetDataSourceFindById("valores");
            gsSubscriptorSource gss = gs.AddSource("propiedad", GetDataSourceFindById("main"));
            gss.AddFieldMap("Codigo", "Codigo_Diferenciacion");
            gss.AttachBinding();

            GetDataSourceFindById("main").OnBeforeDelete += new pellaVo.Data.gsGenericDataSource.DataTableActionBeforeHandler(cPropiedades_OnBeforeDelete);
            GetDataSourceFindById("valores").OnBeforeDelete += new pellaVo.Data.gsGenericDataSource.DataTableActionBeforeHandler(cValores_OnBeforeDelete);
        }

        /// <summary>
        /// Each source gets a default action set per view (mainpropiedades, mainvalores,
        /// gridpropiedades, gridvalores), and these ids match the toolbars built in CreateToolBar.
        /// The two ChangeView actions form a pair: ButtonGrid in main goes to grid, and
        /// ButtonGridView in grid goes back to main.
        /// </summary>
        protected override void CreateActions()
        {
            base.CreateActions();

            CreateDefaultActions("mainpropiedades", "main");
            CreateDefaultActions("mainvalores", "valores");

            CreateDefaultActions("gridpropiedades", "main");
            CreateDefaultActions("gridvalores", "valores");

            ActionAdd("main", 0, "ButtonGrid", "ButtonGrid", ToolBarAction.ChangeView, "grid");
            ActionAdd("grid", 0, "ButtonGridView", "ButtonGridView", ToolBarAction.ChangeView, "main");
        }

        /// <summary>
        /// Toolbar x values follow the panel edges. The list ends at 50 + 150 = 200, so its toolbar
        /// sits at 210. The values panel ends at 300 + 584 = 884, so its toolbar sits at 894. Both
        /// are at y 130 like the panels. The last argument picks the view, so each view gets its
        /// own pair.
        /// </summary>
        protected override void CreateToolBar()
        {
            base.CreateToolBar();
            CreateDefaultToolBar("mainpropiedades", "main", "mainpropiedades", 210, 130, "main");
            CreateDefaultToolBar("mainvalores", "valores", "mainvalores", 894, 130, "main");

            CreateDefaultToolBar("gridpropiedades", "main", "gridpropiedades", 210, 130, "grid");
            CreateDefaultToolBar("gridvalores", "valores", "gridvalores", 894, 130, "grid");
        }

        /// <summary>
        /// Blocks deleting a differentiation while the valores table holds any row: it shows an
        /// error and returns false. The check uses the row count of the valores table as loaded at
        /// that moment and does not read rowchanged. It returns true only when that table is empty.
        /// </summary>
        bool cPropiedades_OnBeforeDelete(object sender, System.Data.DataRow rowchanged)
        {
            if (GetDataSourceFindById("valores").DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                gsAbstractMessage eMessage = new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Error, Message = pellaVo.gsLanguaje.GetLanguajeString("No se puede eliminar una diferenciacion que tiene valores. Elimine primero los valores."), StackTrace = "" };
                eMessage.Run(WindowParent);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Leaves the decision on a value to cQuestions.CanDeleteValores, passing the row's
        /// Codigo_Diferenciacion and Codigo. When that call refuses, the reason it returns in
        /// Motivo is shown as the error text and the delete is stopped with false.
        /// </summary>
        bool cValores_OnBeforeDelete(object sender, System.Data.DataRow rowchanged)
        {
            string Motivo;
            bool Resultado = cQuestions.CanDeleteValores(rowchanged.Field<string>("Codigo_Diferenciacion"), rowchanged.Field<string>("Codigo"), WindowParent, out Motivo);
            if (Resultado == false)
            { 
                    gsAbstractMessage eMessage = new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Error, Message = Motivo, StackTrace = "" };
                    eMessage.Run(WindowParent);
                    return false;
            }
            return true;
        }

        #region "Operaciones sobre los datos"
        /// <summary>
        /// Handles Insert and Edit itself by opening a card, and passes every other action to the
        /// base class. For Insert and Edit, a DataSourceId other than main or valores does nothing
        /// and never reaches the base.
        /// </summary>
        public override void gda_OnDataActionExecute(gsAction gsA)
        {
            switch (gsA.Action)
            {
                case ToolBarAction.Insert:
                    switch (gsA.DataSourceId)
                    {
                        case "main":
                            // The card receives this page's DataSources and is laid out on the id
                            // of the source that raised the action, so its editors find the same
                            // main or valores source by id.
                            new cDiferenciaciones_Card(WindowParent) { CardCaption = pellaVo.gsLanguaje.GetLanguajeString("Crear nueva Diferenciación"), CardKind = CardKind.Insert, CardParent = WindowParent, DataSources = DataSources }.CreateLayout("main");
                            break;
                        case "valores":
                            new cDiferenciacionesValores_Card(WindowParent) { CardCaption = pellaVo.gsLanguaje.GetLanguajeString("Crear nuevo Valor"), CardKind = CardKind.Insert, CardParent = WindowParent, DataSources = DataSources }.CreateLayout("valores");
                            break;
                        default:
                            break;
                    }
                    break;
                case ToolBarAction.Edit:
                    switch (gsA.DataSourceId)
                    {
                        case "main":
                            new cDiferenciaciones_Card(WindowParent) { CardCaption = pellaVo.gsLanguaje.GetLanguajeString("Modificar Diferenciación existente"), CardKind = CardKind.Edit, CardParent = WindowParent, DataSources = DataSources }.CreateLayout("main");
                            break;
                        case "valores":
                            new cDiferenciacionesValores_Card(WindowParent) { CardCaption = pellaVo.gsLanguaje.GetLanguajeString("Modificar valor existente"), CardKind = CardKind.Edit, CardParent = WindowParent, DataSources = DataSources }.CreateLayout("valores");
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
        #endregion
    }
    #endregion
}
