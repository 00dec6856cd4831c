/*
 * Builds a maintenance screen for article modifiers and their values on top of gsGenericData. The
 * constructor places a pAsistentePage on the caller's canvas, and the overridden Create* hooks
 * then define two data sources, two views and their toolbars. The "main" source holds modifiers.
 * The "valores" source holds values, bound to the current modifier through a subscriptor. The
 * "main" view shows both lists as button grids, and the "grid" view shows values in a data grid
 * with text editors. Paired ChangeView actions switch between the views. Deletes on either source
 * go through before-delete handlers that consult cQuestions, and Insert/Edit actions open card
 * dialogs that share this screen's DataSources.
 */
using System;
using System.Data;
using pellaVo.Data;
using pellaVo.Persistence;
using pellaVo;
using System.Windows;
using System.Windows.Controls;
using static pellaVo.gsEnum;
using static pellaVo.gsMessage;
using pellaVo.Abstract;

namespace EVTEREL
{
    public class cModificadores : gsGenericData
    {
        /// <summary>
        /// Page that hosts the screen; its _ContentCanvas is used as the base Parent, not the outer
        /// canvas.
        /// </summary>
        protected pAsistentePage pAP;


        #region CONSTRUCTOR - COMPONENTES - BASE - CONEXION

        /// <summary>
        /// theParent must be a Canvas, or the casts below throw InvalidCastException. Its children
        /// are cleared first, so whatever was shown there is replaced by the new page.
        /// </summary>
        public cModificadores(Object theParent) :
            base(null)
        {
            pAP = new pAsistentePage();
            // Caption and owner are set between BeginInit and EndInit so the page applies them as
            // one initialization.
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Gestión de Modificadores de Artículo");
            pAP.FrameOwner = (Canvas)theParent;
            pAP.EndInit();
            // The base is constructed with a null parent, so Parent is set here, after the page
            // exists.
            base.Parent = pAP._ContentCanvas;

            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(pAP);

            base.gsGenericDataKind = gsGenericDataKindEnum.Grid;

            base.HelpCaption = "Ayuda - Gestión de Modificadores de Artículo";
            base.HelpMessage = "HELPMODIFICADORES";

        }

        protected override void CreateFields()
        {
            // The base fields are created first. The Codigo fields of both sources get a
            // FieldDomainNext name: NEXT_MODIFICADOR for modifiers and NEXT_MODIFICADORES_VALOR
            // for values.
            base.CreateFields();
            //realiza los fields necesarios para las conexiones
            base.FieldAdd("main", "Codigo", "DM_CODIGO_20", true, false, true).FieldDomainNext = "NEXT_MODIFICADOR";
            base.FieldAdd("main", "Nombre", "DM_NOMBRE_60", true, false);

            // Modifier list in the main view: one column by ten rows of 100x40 text-only buttons.
            base.EditorAdd("main", EditorKindEnum.ButtonsGrid, "Grv_Propiedades", null, 50, 130, 150, 470, gsLanguaje.GetLanguajeString("Lista de Modificadores"), base.GetDataSourceFindById("main"), true, "");
            // Looked up by the name just passed to EditorAdd, so the two strings must match.
            gsEditor temp = base.GetDataViewFindById("main").EditorCollectionFindByName("Grv_Propiedades");

            temp.GridOrderMode = gsGridOrderModeEnum.Order;
            temp.GridItemsType = "Imageless";
            temp.GridCellsCanDecreaseSize = false;
            temp.GridCellsCanIncreaseSize = false;
            temp.GridCols = 1;
            temp.GridRows = 10;
            temp.GridItemsWidth = 100;
            temp.GridItemsHeight = 40;
            temp.ButtonsGridMode = ButtonsGridModeEnum.Normal;

            // Each button takes its code and caption from Codigo and Nombre. Image, order and
            // selection fields stay null, and GridCanChangeValues is false, so the grid only lists
            // rows.
            temp.FieldCodigo = base.GetDataSourceFindById("main").FieldCollectionFindByName("Codigo");
            temp.FieldImage = null;
            temp.FieldOrder = null;
            temp.FieldSelected = null;
            temp.FieldTexto = base.GetDataSourceFindById("main").FieldCollectionFindByName("Nombre");
            temp.GridCanChangeValues = false;


            // Codigo_Modificador stores the parent modifier's code; the subscriptor in
            // CreateDataConnection maps main.Codigo onto it.
            base.FieldAdd("valores", "Codigo", "DM_CODIGO_20", true, false, true).FieldDomainNext = "NEXT_MODIFICADORES_VALOR";
            base.FieldAdd("valores", "Codigo_Modificador", "DM_MODIFICADORES", true, false);
            base.FieldAdd("valores", "Nombre", "DM_NOMBRE_60", true, false);

            // Values list in the main view: seven columns by five rows of 75x75 "Articulo" items,
            // with cells allowed to grow and shrink.
            base.EditorAdd("main", EditorKindEnum.ButtonsGrid, "Grv_Valores", null, 300, 130, 584, 470, gsLanguaje.GetLanguajeString("Lista de Valores"), base.GetDataSourceFindById("valores"), true, "");
            gsEditor temp1 = base.GetDataViewFindById("main").EditorCollectionFindByName("Grv_Valores");

            temp1.GridOrderMode = gsGridOrderModeEnum.Order;
            temp1.GridItemsType = "Articulo";
            temp1.GridCellsCanDecreaseSize = true;
            temp1.GridCellsCanIncreaseSize = true;
            temp1.GridCols = 7;
            temp1.GridRows = 5;
            temp1.GridItemsWidth = 75;
            temp1.GridItemsHeight = 75;
            temp1.ButtonsGridMode = ButtonsGridModeEnum.Normal;

            temp1.FieldCodigo = base.GetDataSourceFindById("valores").FieldCollectionFindByName("Codigo");
            temp1.FieldImage = null;
            temp1.FieldOrder = null;
            temp1.FieldSelected = null;
            temp1.FieldTexto = base.GetDataSourceFindById("valores").FieldCollectionFindByName("Nombre");
            temp1.GridCanChangeValues = false;

            // Clicking runs the "ButtonGrid" action, which CreateActions registers as a ChangeView
            // to "grid".
            base.EditorAdd("main", EditorKindEnum.Button, "Bt_ButtonGrid", null, 50, 90, 100, 30, gsLanguaje.GetLanguajeString("Vista Rejilla"), base.GetDataSourceFindById("main"), true, "");
            base.GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonGrid").ActionOnClick = base.GetDataActionFindById("main").ActionCollectionFindByName("ButtonGrid");


            // The modifier list is defined again for the grid view with identical settings, so it
            // looks the same after the view changes.
            base.EditorAdd("grid", EditorKindEnum.ButtonsGrid, "Grv_Propiedades", null, 50, 130, 150, 470, gsLanguaje.GetLanguajeString("Lista de Modificadores"), base.GetDataSourceFindById("main"), true, "");
            gsEditor temp2 = base.GetDataViewFindById("grid").EditorCollectionFindByName("Grv_Propiedades");

            temp2.GridOrderMode = gsGridOrderModeEnum.Order;
            temp2.GridItemsType = "Imageless";
            temp2.GridCellsCanDecreaseSize = false;
            temp2.GridCellsCanIncreaseSize = false;
            temp2.GridCols = 1;
            temp2.GridRows = 10;
            temp2.GridItemsWidth = 100;
            temp2.GridItemsHeight = 40;
            temp2.ButtonsGridMode = ButtonsGridModeEnum.Normal;

            temp2.FieldCodigo = base.GetDataSourceFindById("main").FieldCollectionFindByName("Codigo");
            temp2.FieldImage = null;
            temp2.FieldOrder = null;
            temp2.FieldSelected = null;
            temp2.FieldTexto = base.GetDataSourceFindById("main").FieldCollectionFindByName("Nombre");
            temp2.GridCanChangeValues = false;

            // In the grid view, values appear in a data grid instead of buttons.
            base.EditorAdd("grid", EditorKindEnum.Grid, "Gr_Valores", null, 300, 130, 584, 470, gsLanguaje.GetLanguajeString("Lista de Valores"), base.GetDataSourceFindById("valores"), true, "");
            // Both text editors are children of Gr_Valores and are bound to the values source's
            // Codigo and Nombre fields with their domains.
            base.EditorAdd("grid", EditorKindEnum.Text, "Ed_Codigo", base.GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Valores"), 50, 170, 70, gsLanguaje.GetLanguajeString("Código"), base.GetDataSourceFindById("valores").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
            base.EditorAdd("grid", EditorKindEnum.Text, "Ed_Nombre", base.GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Valores"), 50, 210, 315, gsLanguaje.GetLanguajeString("Nombre"), base.GetDataSourceFindById("valores").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");

            // Mirror of Bt_ButtonGrid: its action changes the view back to "main".
            base.EditorAdd("grid", EditorKindEnum.Button, "Bt_ButtonGridView", null, 50, 90, 100, 30, gsLanguaje.GetLanguajeString("Vista Botones"), base.GetDataSourceFindById("main"), true, "");
            base.GetDataViewFindById("grid").EditorCollectionFindByName("Bt_ButtonGridView").ActionOnClick = base.GetDataActionFindById("grid").ActionCollectionFindByName("ButtonGridView");
        }       

        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();
            // Both queries sort by Nombre; the values query names "main" and passes a true flag
            // that the modifier query does not.
            base.QueryAdd("main", "SELECT * FROM t0_Modificadores order by Nombre", "main");
            base.QueryAdd("valores", "SELECT * FROM t0_ModificadoresValores order by Nombre", "main",true);
           
            // Binds the values source to the modifier source by mapping main's Codigo onto
            // valores' Codigo_Modificador, and then attaches the binding.
            gsSubscriptor temp = new gsSubscriptor();
            temp.SubscriptorName = "name";
            temp.SubscriptorDestination = base.GetDataSourceFindById("valores");
            gsSubscriptorSource temp1 = temp.AddSource("propiedad", base.GetDataSourceFindById("main"));
            temp1.AddFieldMap("Codigo", "Codigo_Modificador");
            temp1.AttachBinding();

            // The handlers return a Boolean that decides whether the row may be deleted.
            base.GetDataSourceFindById("main").OnBeforeDelete += new gsGenericDataSource.DataTableActionBeforeHandler(cPropiedades_OnBeforeDelete);
            base.GetDataSourceFindById("valores").OnBeforeDelete += new gsGenericDataSource.DataTableActionBeforeHandler(cValores_OnBeforeDelete);
        }

        protected override void CreateActions()
        {
            base.CreateActions();
            // Each view gets its own default action group per source, so toolbars in both views
            // act on the same two sources.
            base.CreateDefaultActions("mainpropiedades", "main");
            base.CreateDefaultActions("mainvalores", "valores");

            base.CreateDefaultActions("gridpropiedades", "main");
            base.CreateDefaultActions("gridvalores", "valores");
            // The two ChangeView actions form the round trip between the "main" and "grid" views.
            base.ActionAdd("main", 0, "ButtonGrid", "ButtonGrid", ToolBarAction.ChangeView, "grid");
            base.ActionAdd("grid", 0, "ButtonGridView", "ButtonGridView", ToolBarAction.ChangeView, "main");
        }

        protected override void CreateToolBar()
        {
            base.CreateToolBar();
            
            // Toolbars sit just right of their lists. For modifiers, 50 + 150 + 10 = 210. For
            // values, 300 + 584 + 10 = 894.
            base.CreateDefaultToolBar("mainpropiedades", "main", "mainpropiedades", 210, 130, "main");
            base.CreateDefaultToolBar("mainvalores", "valores", "mainvalores", 894, 130, "main");
          
            base.CreateDefaultToolBar("gridpropiedades", "main", "gridpropiedades", 210, 130, "grid");
            base.CreateDefaultToolBar("gridvalores", "valores", "gridvalores", 894, 130, "grid");
        }
        #endregion

        #region EVENTOS 
        /// <summary>
        /// A modifier is refused while the bound values table holds any row, meaning values of the
        /// current modifier. Only after that check does cQuestions decide, using the row's Codigo.
        /// </summary>
        private Boolean cPropiedades_OnBeforeDelete(Object sender, System.Data.DataRow rowchanged)
        {
            if (base.GetDataSourceFindById("valores").DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                
                gsAbstractMessage mensajeAmpliado = new gsAbstractMessage(base.WindowParent);
                mensajeAmpliado.Message = gsLanguaje.GetLanguajeString("No se puede eliminar un modificador que tiene valores. Elimine primero los valores.");
                mensajeAmpliado.Kind = MensajeKind.Information;
                mensajeAmpliado.StackTrace = "";
                mensajeAmpliado.Run(base.WindowParent);
                // Returning false here skips the cQuestions check.
                return false;
            }


            string resultado;
            // cQuestions fills resultado with the text shown when the delete is refused.
            // Field<string> gives null for a DBNull code.
            Boolean permitiendo = cQuestions.CanDeleteModificador(rowchanged.Field<string>("Codigo"), base.WindowParent, out resultado);

            if(!permitiendo)
            { 
                gsAbstractMessage mensajeAmpliado = new gsAbstractMessage(base.WindowParent);
                mensajeAmpliado.Message = resultado;
                mensajeAmpliado.Kind = MensajeKind.Information;
                mensajeAmpliado.StackTrace = "";

                mensajeAmpliado.Run(base.WindowParent);
            }

            return permitiendo;
        }

        private Boolean cValores_OnBeforeDelete(Object sender, System.Data.DataRow rowchanged)
        {
            string resultado;
            // A value is checked by both its parent modifier code and its own code.
            Boolean permitiendo = cQuestions.CanDeleteModificadorValores(rowchanged.Field<string>("Codigo_Modificador"), rowchanged.Field<string>("Codigo"), base.WindowParent, out resultado); 

           
            if(!permitiendo)
            { 
              gsAbstractMessage mensajeAmpliado = new gsAbstractMessage(base.WindowParent);
              mensajeAmpliado.Message = resultado;
              mensajeAmpliado.Kind = MensajeKind.Information;
              mensajeAmpliado.StackTrace = "";

              mensajeAmpliado.Run(base.WindowParent);
            }

            return permitiendo;
        }


        /// <summary>
        /// Insert and Edit open a card for the source that raised the action. Each card gets this
        /// screen's DataSources, so it works on the same data. An unknown source id under Insert or
        /// Edit does nothing, and every other action goes to the base.
        /// </summary>
        public override void gda_OnDataActionExecute(gsAction gsA)
        {

            switch (gsA.Action)
            {
                case ToolBarAction.Insert:
                    switch (gsA.DataSourceId)
                    {
                        case "main":
                            cModificadores_Card miCard = new cModificadores_Card(base.WindowParent);
                            miCard.CardCaption = gsLanguaje.GetLanguajeString("Crear nuevo Modificador");
                            miCard.CardKind = CardKind.Insert;
                            miCard.CardParent = base.WindowParent;
                            miCard.DataSources = DataSources;
                            // CreateLayout receives the source id; the card kind decides whether
                            // it creates a row or edits one.
                            miCard.CreateLayout("main");
                            break;
                        case "valores":
                            cModificadoresValores_Card miCard1 = new cModificadoresValores_Card(base.WindowParent);
                            miCard1.CardCaption = gsLanguaje.GetLanguajeString("Crear nuevo Valor");
                            miCard1.CardKind = CardKind.Insert;
                            miCard1.CardParent = base.WindowParent;
                            miCard1.DataSources = DataSources;
                            miCard1.CreateLayout("valores");
                            break;
                        default:
                            break;
                    }
                    break;
                case ToolBarAction.Edit:
                    switch (gsA.DataSourceId)
                    {
                        case "main":
                            cModificadores_Card miCard = new cModificadores_Card(base.WindowParent);
                            miCard.CardCaption = gsLanguaje.GetLanguajeString("Modificar Modificador existente");
                            miCard.CardKind = CardKind.Edit;
                            miCard.CardParent = base.WindowParent;
                            miCard.DataSources = DataSources;
                            miCard.CreateLayout("main");
                            break;
                        case "valores":
                            cModificadoresValores_Card miCard1 = new cModificadoresValores_Card(base.WindowParent);
                            miCard1.CardCaption = gsLanguaje.GetLanguajeString("Modificar valor existente");
                            miCard1.CardKind = CardKind.Edit;
                            miCard1.CardParent = base.WindowParent;
                            miCard1.DataSources = DataSources;
                            miCard1.CreateLayout("valores");
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    // Actions other than Insert and Edit keep the base behaviour.
                    base.gda_OnDataActionExecute(gsA);
                    break;
            }
        }

        #endregion
    }
}
