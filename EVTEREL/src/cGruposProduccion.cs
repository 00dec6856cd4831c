/*
 * Sets up a screen for maintaining production groups. The constructor places a page into the given
 * Canvas, and the Create overrides declare the fields of the tm_GruposProduccion query, two views
 * over the same "main" data source, the actions that switch between them, and their toolbars. The
 * "main" view shows rows as a button grid and the "grid" view shows them as an ordinary table;
 * each view has a button whose ChangeView action shows the other. Insert and Edit open
 * cGruposProduccion_Card over the same DataSources, and every delete is first checked through
 * cQuestions.
 */
using pellaVo;
using pellaVo.Abstract;
using static pellaVo.gsEnum;
using pellaVo.Persistence;
using pellaVo.Data;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

namespace EVTEREL
{
    class cGruposProduccion : gsGenericData
    {
        /// <summary>
        /// Page that hosts the screen; its content canvas becomes Parent, so every editor added
        /// later is drawn inside it.
        /// </summary>
        protected pAsistentePage pAP;

        /// <summary>
        /// theParent must be a Canvas because it is cast on each use, and any other type throws
        /// InvalidCastException. Whatever the canvas showed before is removed and replaced by the
        /// new page.
        /// </summary>
        public cGruposProduccion(object theParent)
            : base(null)
        {
            // Create the MasterPage Content
            pAP = new pAsistentePage();
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Gestión de Grupos de Producción");
            // Caption and owner are set between BeginInit and EndInit, so the page takes them in a
            // single initialization.
            pAP.FrameOwner = (Canvas)theParent;
            pAP.EndInit();
            Parent = pAP._ContentCanvas;

            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(pAP);

            // Initializing propierties  	
            gsGenericDataKind = gsGenericDataKindEnum.Grid;

            HelpCaption = "Ayuda - Gestión de Grupos de Producción";
            HelpMessage = "HELPGRUPOSPRODUCCION";
        }

        protected override void CreateFields()
        {
            #region ********** Connection DATA Schema *******************
            base.CreateFields();
            // Name
            FieldAdd("main", "Codigo", "DM_CODIGO_20", true, false, true).FieldDomainNext = "NEXT_GRUPOPRODUCCION";
            // Codigo, declared above with a FieldDomainNext name, and Nombre are looked up by name
            // further down, so these names must stay in step with those lookups.
            FieldAdd("main", "Nombre", "DM_NOMBRE_60", true, false);            

            // Six printer flags, one per kitchen printer, each created with the same default value
            // "I"; the card binds each one to a switch.
            FieldAdd("main", "Impresora1", "DM_COCINA1", true, false, (object)"I");
            FieldAdd("main", "Impresora2", "DM_COCINA2", true, false, (object)"I");
            FieldAdd("main", "Impresora3", "DM_COCINA3", true, false, (object)"I");
            FieldAdd("main", "Impresora4", "DM_COCINA4", true, false, (object)"I");
            FieldAdd("main", "Impresora5", "DM_COCINA5", true, false, (object)"I");
            FieldAdd("main", "Impresora6", "DM_COCINA6", true, false, (object)"I");

            #endregion
            #region ********** Detail Form Design ******************
            // Button grid of the "main" view, bound to the whole data source; the settings below
            // shape its cells.
            EditorAdd("main", EditorKindEnum.ButtonsGrid, "Grv_Pagos", null, 50, 130, 700, 470, gsLanguaje.GetLanguajeString("Lista de Grupos de Producción"), GetDataSourceFindById("main"), true, "");
            gsEditor grid = GetDataViewFindById("main").EditorCollectionFindByName("Grv_Pagos");
            grid.GridOrderMode = gsGridOrderModeEnum.Order;
            grid.GridItemsType = "Button";
            grid.GridCellsCanDecreaseSize = true;
            grid.GridCellsCanIncreaseSize = true;
            // 6 columns by 4 rows gives 24 cell positions at the 100 by 100 base size, and the two
            // size flags let cells shrink or grow from that size.
            grid.GridCols = 6;
            grid.GridRows = 4;
            grid.GridItemsWidth = 100;
            grid.GridItemsHeight = 100;
            grid.ButtonsGridMode = ButtonsGridModeEnum.Normal;
            // Each button takes its key from Codigo and its caption from Nombre; FieldOrder is
            // left null, so no field is named for the order mode set above.
            grid.FieldCodigo = GetDataSourceFindById("main").FieldCollectionFindByName("Codigo");
            grid.FieldOrder = null;
            grid.FieldTexto = GetDataSourceFindById("main").FieldCollectionFindByName("Nombre");

            #endregion
            #region ------ Desktop Form ------
            EditorAdd("main", EditorKindEnum.Button, "Bt_ButtonGrid", null, 50, 90, 100, 30, gsLanguaje.GetLanguajeString("Vista Rejilla"), GetDataSourceFindById("main"), true, "");
            // The click action is found by name in the "main" action set, so it relies on
            // ButtonGrid having been registered by CreateActions when this runs.
            GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonGrid").ActionOnClick = GetDataActionFindById("main").ActionCollectionFindByName("ButtonGrid");

            // Grid DataView of Explorer
            EditorAdd("grid", EditorKindEnum.Grid, "Gr_Pagos", null, 50, 130, 700, 470, gsLanguaje.GetLanguajeString("Lista de Grupos de Producción"), GetDataSourceFindById("main"), true, "");

            EditorAdd("grid", EditorKindEnum.Text, "Ed_Codigo", GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Pagos"), 50, 170, 70, gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
            // These columns are children of Gr_Pagos and show the same Codigo and Nombre fields as
            // the button grid, so both views list the same rows.
            EditorAdd("grid", EditorKindEnum.Text, "Ed_Nombre", GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Pagos"), 50, 210, 325, gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");                 
          
            EditorAdd("grid", EditorKindEnum.Button, "Bt_ButtonGridView", null, 50, 90, 100, 30, gsLanguaje.GetLanguajeString("Vista Botones"), GetDataSourceFindById("main"), true, "");
            // Like Bt_ButtonGrid, this depends on ButtonGridView already existing in the "grid"
            // action set.
            GetDataViewFindById("grid").EditorCollectionFindByName("Bt_ButtonGridView").ActionOnClick = GetDataActionFindById("grid").ActionCollectionFindByName("ButtonGridView");
            #endregion

        }
        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();            
            // Rows are read sorted by Nombre. The delete check is attached as soon as the query is
            // added, so it applies to deletes on this source.
            QueryAdd("main", "SELECT * FROM tm_GruposProduccion order by Nombre", "main");
            GetDataSourceFindById("main").OnBeforeDelete += cGruposProduccion_OnBeforeDelete;
        }

        protected override void CreateActions()
        {
            base.CreateActions();
            // Default Actions
            CreateDefaultActions("main", "main");
            // Additional Actions
            ActionAdd("main", 0, "ButtonGrid", "ButtonGrid", ToolBarAction.ChangeView, "grid");

            // The two ChangeView actions point at each other's view: ButtonGrid on "main" switches
            // to "grid", and this one switches back to "main".
            ActionAdd("grid", 0, "ButtonGridView", "ButtonGridView", ToolBarAction.ChangeView, "main");
        }

        protected override void CreateToolBar()
        {
            // Both views get the default toolbar at the same position (770, 130), tied to the same
            // "main" source and actions.
            base.CreateToolBar();
            // Toolbar for Explorer View
            CreateDefaultToolBar("main", "main", "main", 770, 130);
            
            // Toolbar for Grid
            CreateDefaultToolBar("grid", "main", "main", 770, 130);
            
        }

        #region ---------- Programming Actions ----------

        /// <summary>
        /// Asks cQuestions whether the group whose Codigo is in the row may be deleted. On refusal,
        /// the message it returned is shown in an error dialog and false is returned; otherwise the
        /// method returns true. Codigo is read as a string, so the column must hold text.
        /// </summary>
        bool cGruposProduccion_OnBeforeDelete(object sender, DataRow rowchanged)
        {
            string errorMessage;
            bool can = cQuestions.CanDeleteGrupoProduccion(rowchanged.Field<string>("Codigo"),WindowParent, out errorMessage  );
            if (!can)
            {
                gsAbstractMessage msgError = new gsAbstractMessage(WindowParent);
                msgError.Kind = gsMessage.MensajeKind.Error;
                msgError.Message = errorMessage;
                // No exception lies behind this message, so the stack trace is left blank.
                msgError.StackTrace = "";

                msgError.Run(WindowParent);
                return false;
            }
            return true;
        }


        /// <summary>
        /// Insert and Edit open a card that is given this screen's DataSources, so the card works
        /// on the same data the views show. Every other action falls back to the base handler.
        /// </summary>
        public override void gda_OnDataActionExecute(gsAction gsA)
        {    
                switch (gsA.Action)
                {

                    case ToolBarAction.Insert:

                        cGruposProduccion_Card GrupoProduccion = new cGruposProduccion_Card(WindowParent);
                        GrupoProduccion.CardCaption = gsLanguaje.GetLanguajeString("Insertar Grupo de Producción");
                        GrupoProduccion.CardKind = CardKind.Insert;
                        GrupoProduccion.CardParent = WindowParent;
                        GrupoProduccion.DataSources = DataSources;
                        GrupoProduccion.CreateLayout("main");


                        break;

                    case ToolBarAction.Edit:

                        cGruposProduccion_Card GrupoProduccionE = new cGruposProduccion_Card(WindowParent);
                        GrupoProduccionE.CardCaption = gsLanguaje.GetLanguajeString("Modificar Grupo de Producción");
                        GrupoProduccionE.CardKind = CardKind.Edit;

                        GrupoProduccionE.DataSources = DataSources;
                        GrupoProduccionE.CardParent = WindowParent;
                        GrupoProduccionE.CreateLayout("main");


                        break;

                    default:
                        base.gda_OnDataActionExecute(gsA);
                        break;
                }
        }

        /// <summary>
        /// Returns true in every case, so nothing here holds the screen open.
        /// </summary>
        public override bool CanClose()
        {
            return true;
        }


        #endregion      
    }
}
