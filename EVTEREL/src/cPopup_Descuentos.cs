/*
 * Lists the discount records from tm_Descuentos, sorted by Nombre, in a grid with a default
 * toolbar beside it. The grid's editors are bound to the Codigo, Nombre, Tipo, Porcentaje and
 * Importe fields. The Insert and Edit toolbar actions open a cVenta_Descuentos_Card that is handed
 * this popup's DataSources, so the card binds to the same main fields the grid shows; other
 * actions go to the base class. Accept passes the current row's Codigo to DescuentoButtonClick
 * subscribers, and cancel passes id 1 with an empty string; both then release resources. Accept
 * with no current row shows an error message and returns false.
 */
using System;
using System.Data;
using pellaVo;
using pellaVo.Data;
using g = pellaVo.Abstract.gsAbstractCommon;
using pellaVo.Abstract;
namespace EVTEREL
{
    class cPopup_Descuentos : gsGenericData
    {
        /// <summary>
        /// Id 0 carries the selected discount's Codigo in the parameter named cliente, and id 1
        /// carries an empty string.
        /// </summary>
        public delegate bool DescuentoButtonClickHandler(object sender, int ButtonId, string cliente);
        private DescuentoButtonClickHandler descuentoButtonClick;
        protected pAsistentePage pAP;

        public cPopup_Descuentos(object theParent) : base(null)
        {
            this.WindowParent = theParent;
            gsGenericDataKind = gsEnum.gsGenericDataKindEnum.Grid;
            this.HelpCaption = "";
            this.HelpMessage = "";
            this.CardHeight = 670;
            this.CardWidth = 870;
        }

        protected override void CreateFields()
        {
            base.CreateFields();
            // These fields make up the main data source; the grid editors here and the card's
            // editors find them by these exact names, so renaming one breaks
            // FieldCollectionFindByName lookups in both files.
            FieldAdd("main", "Codigo", "DM_CODIGO_20", true, false, true).FieldDomainNext = "NEXT_DESCUENTO";
            FieldAdd("main", "Nombre", "DM_NOMBRE_60", false, false);
            FieldAdd("main", "Tipo", "DM_TIPO_DESCUENTO", true, false, "1");
            FieldAdd("main", "Porcentaje", "DM_PERCENT_2DEC", false, false);
            FieldAdd("main", "Importe", "DM_MONEY", false, false);

            // The grid is bound to the main data source and is added first because each text
            // editor below looks it up by name as its parent editor.
            EditorAdd("main", gsEnum.EditorKindEnum.Grid, "Gr_Descuentos", null, 30, 90, 700, 490, gsLanguaje.GetLanguajeString("Lista de Descuentos"), GetDataSourceFindById("main"), true, "");
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Codigo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Descuentos"), 50, 170, 70, gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Nombre", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Descuentos"), 50, 210, 280, gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Tipo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Descuentos"), 50, 210, 80, gsLanguaje.GetLanguajeString("Tipo"), GetDataSourceFindById("main").FieldCollectionFindByName("Tipo"), "DM_TIPO_DESCUENTO");
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Porcentaje", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Descuentos"), 50, 210, 80, gsLanguaje.GetLanguajeString("% Dto"), GetDataSourceFindById("main").FieldCollectionFindByName("Porcentaje"), "DM_PERCENT_2DEC");
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Importe", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Descuentos"), 50, 210, 80, gsLanguaje.GetLanguajeString("Imp. Dto."), GetDataSourceFindById("main").FieldCollectionFindByName("Importe"), "DM_MONEY");
        }

        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();
            // The query fills the main data source, and its order by Nombre is the order rows
            // appear in the grid.
            QueryAdd("main", "SELECT * FROM tm_Descuentos order by Nombre", "main");
        }

        protected override void CreateActions()
        {
            base.CreateActions();
            CreateDefaultActions("main", "main");
        }

        protected override void CreateToolBar()
        {
            base.CreateToolBar();
            // The toolbar is placed at x 740, y 90, just right of the grid, which starts at x 30
            // and is 700 wide and so ends at 730.
            CreateDefaultToolBar("main", "main", "main", 740, 90);
        }

        public override void gda_OnDataActionExecute(pellaVo.Persistence.gsAction gsA)
        {
            switch (gsA.Action)
            {
                case gsEnum.ToolBarAction.Insert:
                    {
                        // DataSources must be assigned before CreateLayout, because the card's
                        // CreateFields looks up the Codigo, Nombre, Tipo, Porcentaje and Importe
                        // fields of the shared main source.
                        cVenta_Descuentos_Card Card = (new cVenta_Descuentos_Card(WindowParent));
                        Card.CardCaption = gsLanguaje.GetLanguajeString("Insertar Descuento");
                        Card.CardKind = gsEnum.CardKind.Insert;
                        Card.DataSources = DataSources;
                        Card.CardParent = WindowParent;
                        Card.CreateLayout("main");
                    }
                    break;
                case gsEnum.ToolBarAction.Edit:
                    {
                        // Set up like Insert apart from the caption and CardKind.Edit.
                        cVenta_Descuentos_Card Card = (new cVenta_Descuentos_Card(WindowParent));
                        Card.CardCaption = gsLanguaje.GetLanguajeString("Modificar Descuento");
                        Card.CardKind = gsEnum.CardKind.Edit;
                        Card.CardParent = WindowParent;
                        Card.DataSources = DataSources;
                        Card.CreateLayout("main");
                    }
                    break;
                default:
                    // Every other action keeps the base-class handling.
                    base.gda_OnDataActionExecute(gsA);
                    break;
            }
        }


        protected override bool TheCard_OnButtonClick(object sender, int ButtonId)
        {
            switch (ButtonId)
            {
                case 0: //Aceptar
                    // Current is null when the binding source has no current row, for example when
                    // tm_Descuentos is empty.
                    if (GetDataSourceFindById("main").DatabaseTable.BindingSource.Current != null)
                    {
                        // Reads the Codigo column of the current row as text and raises the event
                        // before CleanUpResources, so handlers run while the data source is still
                        // in place.
                        OnDescuentoButtonClick(0, GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<string>("Codigo"));
                        CleanUpResources();
                        return true;
                    }
                    else
                    {
                        (new gsAbstractMessage(WindowParent)
                        {
                            Kind = gsMessage.MensajeKind.Error,
                            Message = gsLanguaje.GetLanguajeString("No ha seleccionado ningún descuento."),
                            StackTrace = ""
                        }).Run(WindowParent); ;
                        // The only handled button that returns false, after the error message has
                        // been shown.
                        return false;
                    }
                case 1: //Cancelar
                    // Cancel reports id 1 with an empty code, then releases resources as accept
                    // does.
                    OnDescuentoButtonClick(1, "");
                    CleanUpResources();
                    return true;
                case 2: //Teclado virtual
                    // Toggles the shared virtual keyboard between shown and hidden.
                    if (gsAbstractCommon.gsaVK.Visible)
                    { gsAbstractCommon.gsaVK.Hide(); }
                    else
                    { gsAbstractCommon.gsaVK.Show(); }
                    return true;
            }
            return false;
        }

        public event DescuentoButtonClickHandler DescuentoButtonClick
        {
            // Synchronized locks on the instance while a handler is added or removed.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { descuentoButtonClick += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { descuentoButtonClick -= value; }
        }

        protected bool OnDescuentoButtonClick(int ButtonId, string cliente)
        {
            // Returns false when nobody has subscribed; otherwise it returns the handler's result,
            // which with several handlers is the last one's.
            return (descuentoButtonClick != null) && (descuentoButtonClick(this, ButtonId, cliente));
        }
    }
}
