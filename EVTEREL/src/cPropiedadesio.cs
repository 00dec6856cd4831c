/*
 * Builds an editing screen for article classifications and their values on the gsGenericData
 * framework. cPropiedades loads both tables and ties the "valores" source to the "main" source
 * through a subscriptor that maps Codigo onto Codigo_Propiedad. It lays out two views: "main"
 * shows both lists as button grids, while "grid" shows values in a data grid. ChangeView actions
 * switch between the two views. Insert and Edit toolbar actions open one of the two card classes,
 * which are handed this screen's DataSources. Deletes pass through OnBeforeDelete handlers that
 * can veto them.
 */
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using static pellaVo.gsEnum;
using pellaVo.Persistence;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace EVTEREL
{
    /// <summary>
    /// Dialog card for a single classification, with Codigo and Nombre editors on the "main"
    /// source. The source is looked up by id, and the only shown creator sets DataSources before
    /// calling CreateLayout.
    /// </summary>
    public class cPropiedades_Card : gsGenericData
    {
        public string WhereCondition;

        /// <summary>
        /// Passes null to the base constructor and keeps theParent only as WindowParent; the card
        /// is 620 by 350.
        /// </summary>
        public cPropiedades_Card(object theParent) :
            base(null)
        {
            this.WindowParent = theParent;
            this.gsGenericDataKind = gsGenericDataKindEnum.Grid;
            this.HelpCaption = "";
            this.HelpMessage = "";
            this.CardHeight = 350;
            this.CardWidth = 620;
        }

        protected override void CreateFields()
        {
            base.CreateFields();
            // The domain names match the ones cPropiedades gives these fields in FieldAdd. The
            // second editor sits 60 units below the first, at 140 instead of 80.
            base.EditorAdd("main", EditorKindEnum.Edit, "Ed_Codigo", null, 20, 80, 100, gsLanguaje.GetLanguajeString("Código"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
            base.EditorAdd("main", EditorKindEnum.Edit, "Ed_Nombre", null, 20, 140, 350, gsLanguaje.GetLanguajeString("Nombre"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
        }
    }
    /// <summary>
    /// Dialog card for a single value on the "valores" source, with a combo box that picks its
    /// classification.
    /// </summary>
    public class cPropiedadesValores_Card : gsGenericData
    {
        public string WhereCondition;

        public cPropiedadesValores_Card(object theParent) :
            base(null)
        {
            this.WindowParent = theParent;
            this.gsGenericDataKind = gsGenericDataKindEnum.Grid;
            this.HelpCaption = "";
            this.HelpMessage = "";
            this.CardHeight = 420;
            this.CardWidth = 520;
        }

        protected override void CreateFields()
        {
            base.CreateFields();
            base.EditorAdd("valores", EditorKindEnum.Edit, "Ed_Codigo", null, 20, 80, 100, gsLanguaje.GetLanguajeString("Código"), this.GetDataSourceFindById("valores").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
            base.EditorAdd("valores", EditorKindEnum.Edit, "Ed_Nombre", null, 20, 140, 350, gsLanguaje.GetLanguajeString("Nombre"), this.GetDataSourceFindById("valores").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
            // Binds Codigo_Propiedad with the DM_PROPIEDADES domain, the same domain FieldAdd
            // declares for that field in cPropiedades.
            base.EditorAdd("valores", EditorKindEnum.ComboBox, "Ed_Propiedad", null, 20, 200, 125, gsLanguaje.GetLanguajeString("Clasificación"), this.GetDataSourceFindById("valores").FieldCollectionFindByName("Codigo_Propiedad"), "DM_PROPIEDADES");
        }
    }
    /// <summary>
    /// Entidad Propiedades
    /// </summary>
    public class cPropiedades : gsGenericData
    {
        /// <summary>
        /// Page that hosts the whole screen; its _ContentCanvas, not theParent, becomes the base
        /// Parent for every editor.
        /// </summary>
        protected pAsistentePage pAP;

        public cPropiedades(object theParent) :
            base(null)
        {
            pAP = new pAsistentePage();
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Gestión de Clasificaciones de Artículo");
            // theParent must be a Canvas; this cast and the two below throw InvalidCastException
            // for anything else. Its existing children are cleared so the page is its only child.
            pAP.FrameOwner = (Canvas)theParent;
            pAP.EndInit();
            base.Parent = pAP._ContentCanvas;
            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(pAP);
            this.gsGenericDataKind = gsGenericDataKindEnum.Grid;
            this.HelpCaption = "Ayuda - Gestión de Clasificaciones de Artículo";
            this.HelpMessage = "HELPCLASIFICACIONES";
        }

        protected override void CreateFields()
        {
            base.CreateFields();

            // The fields must be declared before the FieldCollectionFindByName calls below that
            // bind editors to them.
            base.FieldAdd("main", "Codigo", "DM_CODIGO_20", true, false, true).FieldDomainNext = "NEXT_PROPIEDAD";
            base.FieldAdd("main", "Nombre", "DM_NOMBRE_60", true, false);

            // Left-hand classification list: one column, ten rows of text-only items, keyed by
            // Codigo and labelled with Nombre. Values cannot be changed from it.
            base.EditorAdd("main", EditorKindEnum.ButtonsGrid, "Grv_Propiedades", null, 50, 130, 150, 470, gsLanguaje.GetLanguajeString("Lista de Clasificaciones"), this.GetDataSourceFindById("main"), true, "");
            gsEditor grv = this.GetDataViewFindById("main").EditorCollectionFindByName("Grv_Propiedades");
            grv.GridOrderMode = gsGridOrderModeEnum.Text;
            grv.GridItemsType = "Imageless";
            grv.GridCellsCanDecreaseSize = false;
            grv.GridCellsCanIncreaseSize = false;
            grv.GridCols = 1;
            grv.GridRows = 10;
            grv.GridItemsWidth = 100;
            grv.GridItemsHeight = 40;
            grv.ButtonsGridMode = ButtonsGridModeEnum.Normal;
            grv.FieldCodigo = this.GetDataSourceFindById("main").FieldCollectionFindByName("Codigo");
            grv.FieldImage = null;
            grv.FieldOrder = null;
            grv.FieldSelected = null;
            grv.FieldTexto = this.GetDataSourceFindById("main").FieldCollectionFindByName("Nombre");
            grv.GridCanChangeValues = false;

            // Codigo_Propiedad is the field the subscriptor fills from the selected
            // classification's Codigo.
            base.FieldAdd("valores", "Codigo", "DM_CODIGO_20", true, false, true).FieldDomainNext = "NEXT_PROPIEDADES_VALOR";
            base.FieldAdd("valores", "Codigo_Propiedad", "DM_PROPIEDADES", true, false);
            base.FieldAdd("valores", "Nombre", "DM_NOMBRE_60", true, false);

            // Value list as a 7 by 5 grid of 75 by 75 items whose cells may grow or shrink, keyed
            // by Codigo and labelled with Nombre.
            base.EditorAdd("main", EditorKindEnum.ButtonsGrid, "Grv_Valores", null, 300, 130, 584, 470, gsLanguaje.GetLanguajeString("Lista de Valores"), this.GetDataSourceFindById("valores"), true, "");
            gsEditor grv2 = this.GetDataViewFindById("main").EditorCollectionFindByName("Grv_Valores");
            grv2.GridOrderMode = gsGridOrderModeEnum.Text;
            grv2.GridItemsType = "Articulo";
            grv2.GridCellsCanDecreaseSize = true;
            grv2.GridCellsCanIncreaseSize = true;
            grv2.GridCols = 7;
            grv2.GridRows = 5;
            grv2.GridItemsWidth = 75;
            grv2.GridItemsHeight = 75;
            grv2.ButtonsGridMode = ButtonsGridModeEnum.Normal;
            grv2.FieldCodigo = this.GetDataSourceFindById("valores").FieldCollectionFindByName("Codigo");
            grv2.FieldImage = null;
            grv2.FieldOrder = null;
            grv2.FieldSelected = null;
            grv2.FieldTexto = this.GetDataSourceFindById("valores").FieldCollectionFindByName("Nombre");
            grv2.GridCanChangeValues = false;
            
            // Runs the "ButtonGrid" action, which CreateActions defines as ChangeView to the
            // "grid" view.
            base.EditorAdd("main", EditorKindEnum.Button, "Bt_ButtonGrid", null, 50, 90, 100, 30, gsLanguaje.GetLanguajeString("Vista Rejilla"), this.GetDataSourceFindById("main"), true, "");
            this.GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonGrid").ActionOnClick = this.GetDataActionFindById("main").ActionCollectionFindByName("ButtonGrid");            
           
           
            // The "grid" view repeats the classification button grid with identical settings, so
            // only the value list differs between the two views.
            base.EditorAdd("grid", EditorKindEnum.ButtonsGrid, "Grv_Propiedades", null, 50, 130, 150, 470, gsLanguaje.GetLanguajeString("Lista de Clasificaciones"), this.GetDataSourceFindById("main"), true, "");
            gsEditor grvgrid = this.GetDataViewFindById("grid").EditorCollectionFindByName("Grv_Propiedades");
            grvgrid.GridOrderMode = gsGridOrderModeEnum.Text;
            grvgrid.GridItemsType = "Imageless";
            grvgrid.GridCellsCanDecreaseSize = false;
            grvgrid.GridCellsCanIncreaseSize = false;
            grvgrid.GridCols = 1;
            grvgrid.GridRows = 10;
            grvgrid.GridItemsWidth = 100;
            grvgrid.GridItemsHeight = 40;
            grvgrid.ButtonsGridMode = ButtonsGridModeEnum.Normal;
            grvgrid.FieldCodigo = this.GetDataSourceFindById("main").FieldCollectionFindByName("Codigo");
            grvgrid.FieldImage = null;
            grvgrid.FieldOrder = null;
            grvgrid.FieldSelected = null;
            grvgrid.FieldTexto = this.GetDataSourceFindById("main").FieldCollectionFindByName("Nombre");
            grvgrid.GridCanChangeValues = false;

            // Data grid over "valores". The two Text editors below pass it as their container
            // argument, so they become its Codigo and Nombre columns.
            base.EditorAdd("grid", EditorKindEnum.Grid, "Gr_Valores", null, 300, 130, 584, 470, gsLanguaje.GetLanguajeString("Lista de Valores"), this.GetDataSourceFindById("valores"), true, "");
            
            base.EditorAdd("grid", EditorKindEnum.Text, "Ed_Codigo", this.GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Valores"), 50, 170, 70, gsLanguaje.GetLanguajeString("Código"), this.GetDataSourceFindById("valores").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
            base.EditorAdd("grid", EditorKindEnum.Text, "Ed_Nombre", this.GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Valores"), 50, 210, 315, gsLanguaje.GetLanguajeString("Nombre"), this.GetDataSourceFindById("valores").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
            
            // Runs the reverse ChangeView, back to "main".
            base.EditorAdd("grid", EditorKindEnum.Button, "Bt_ButtonGridView", null, 50, 90, 100, 30, gsLanguaje.GetLanguajeString("Vista Botones"), this.GetDataSourceFindById("main"), true, "");
            this.GetDataViewFindById("grid").EditorCollectionFindByName("Bt_ButtonGridView").ActionOnClick = this.GetDataActionFindById("grid").ActionCollectionFindByName("ButtonGridView");
            
            
        }

        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();

            // Both lists are sorted by Nombre, not by Codigo.
            base.QueryAdd("main", "SELECT * FROM t0_Propiedades order by Nombre", "main");
            base.QueryAdd("valores", "SELECT * FROM t0_PropiedadesValores order by Nombre", "main", true);

            // The subscriptor's destination is "valores" and its source is "main", with Codigo
            // mapped onto Codigo_Propiedad. For example, with classification "C1" selected, the
            // mapped Codigo_Propiedad value is "C1". AttachBinding puts the mapping into effect.
            gsSubscriptor subs = new gsSubscriptor();
            subs.SubscriptorName = "name";
            subs.SubscriptorDestination = this.GetDataSourceFindById("valores");
            gsSubscriptorSource subsource = subs.AddSource("propiedad", GetDataSourceFindById("main"));
            subsource.AddFieldMap("Codigo", "Codigo_Propiedad");
            subsource.AttachBinding();

            // Each handler returns false to cancel the delete.
            this.GetDataSourceFindById("main").OnBeforeDelete += this.cPropiedades_OnBeforeDelete;
            this.GetDataSourceFindById("valores").OnBeforeDelete += this.cValores_OnBeforeDelete;
        }

        protected override void CreateActions()
        {
            base.CreateActions();
            // One default action set per toolbar: two toolbars per view, for classifications and
            // for values.
            base.CreateDefaultActions("mainpropiedades", "main");
            base.CreateDefaultActions("mainvalores", "valores");
            base.CreateDefaultActions("gridpropiedades", "main");
            base.CreateDefaultActions("gridvalores", "valores");
            // The two view-switch actions, each naming the view it switches to.
            base.ActionAdd("main", 0, "ButtonGrid", "ButtonGrid", ToolBarAction.ChangeView, "grid");
            base.ActionAdd("grid", 0, "ButtonGridView", "ButtonGridView", ToolBarAction.ChangeView, "main");
            
        }

        protected override void CreateToolBar()
        {
            base.CreateToolBar();
            // Each toolbar sits 10 units to the right of its grid and at the grids' top of 130.
            // For example, 50 + 150 + 10 = 210 and 300 + 584 + 10 = 894.
            base.CreateDefaultToolBar("mainpropiedades", "main", "mainpropiedades", 210, 130, "main");
            base.CreateDefaultToolBar("mainvalores", "valores", "mainvalores", 894, 130, "main");
            base.CreateDefaultToolBar("gridpropiedades", "main", "gridpropiedades", 210, 130, "grid");
            base.CreateDefaultToolBar("gridvalores", "valores", "gridvalores", 894, 130, "grid");

        }

        /// <summary>
        /// Refuses the delete while the values source's table holds any row, then asks
        /// cQuestions.CanDeletePropiedad with the row's Codigo. Either refusal shows an alert and
        /// returns false.
        /// </summary>
        private bool cPropiedades_OnBeforeDelete(object sender, System.Data.DataRow rowchanged)
        {
            if (this.GetDataSourceFindById("valores").DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                new gsAbstractMessage(this.WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Alert, Message = gsLanguaje.GetLanguajeString("No se puede eliminar una clasificación que tiene valores. Elimine primero los valores."), StackTrace = "" }.
                    Run(this.WindowParent);
                return false;
            }

            string whyMessage;
            bool can = cQuestions.CanDeletePropiedad(rowchanged.Field<string>("Codigo"), this.WindowParent, out whyMessage);
            if (can == false)
            {
                new gsAbstractMessage(this.WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Alert, Message = whyMessage, StackTrace = "" }.
                Run(this.WindowParent);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Values are checked by both keys, Codigo_Propiedad and Codigo. A refusal shows
        /// cQuestions' explanation and returns false.
        /// </summary>
        private bool cValores_OnBeforeDelete(object sender, System.Data.DataRow rowchanged)
        {
            string whyMessage;
            bool can = cQuestions.CanDeletePropiedadValores(rowchanged.Field<string>("Codigo_Propiedad"), rowchanged.Field<string>("Codigo"), this.WindowParent, out whyMessage);
            if (can == false)
            {
                new gsAbstractMessage(this.WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Alert, Message = whyMessage, StackTrace = "" }.
                Run(this.WindowParent);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Insert and Edit open a card whose kind and caption match the action, chosen by
        /// DataSourceId. Insert or Edit for any other source id matches no inner case and does
        /// nothing. Every other action goes to the base handler.
        /// </summary>
        public override void gda_OnDataActionExecute(gsAction gsA)
        {
            switch (gsA.Action)
            {
                case ToolBarAction.Insert:
                    switch (gsA.DataSourceId)
                    {
                        case "main":
                            // The card receives this screen's DataSources, so its
                            // CreateLayout("main") finds the same data source objects.
                            new cPropiedades_Card(this.WindowParent)
                            {
                                CardCaption = gsLanguaje.GetLanguajeString("Crear nueva Clasificación"),
                                CardKind = CardKind.Insert,
                                CardParent = this.WindowParent,
                                DataSources = this.DataSources
                            }.CreateLayout("main");
                            break;
                        case "valores":
                            new cPropiedadesValores_Card(this.WindowParent)
                            {
                                CardCaption = gsLanguaje.GetLanguajeString("Crear nuevo Valor"),
                                CardKind = CardKind.Insert,
                                CardParent = this.WindowParent,
                                DataSources = this.DataSources
                            }.CreateLayout("valores");
                            break;
                    }
                    break;
                case ToolBarAction.Edit:
                    switch (gsA.DataSourceId)
                    {
                        case "main":
                            new cPropiedades_Card(this.WindowParent)
                            {
                                CardCaption = gsLanguaje.GetLanguajeString("Modificar Clasificación existente"),
                                CardKind = CardKind.Edit,
                                CardParent = this.WindowParent,
                                DataSources = this.DataSources
                            }.CreateLayout("main");
                            break;
                        case "valores":
                            new cPropiedadesValores_Card(this.WindowParent)
                            {
                                CardCaption = gsLanguaje.GetLanguajeString("Modificar valor existente"),
                                CardKind = CardKind.Edit,
                                CardParent = this.WindowParent,
                                DataSources = this.DataSources
                            }.CreateLayout("valores");
                            break;
                    }
                    break;
                default:
                    base.gda_OnDataActionExecute(gsA);
                    break;
            }
        }

    }
}
