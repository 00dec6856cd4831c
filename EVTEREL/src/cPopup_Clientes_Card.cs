/*
 * Insert/edit card for one client, opened by cPopup_Clientes with that popup's DataSources already
 * assigned. CreateFields binds each editor to a field of the shared "main" data source, so
 * DataSources must be set before CreateLayout builds the card. When cCore.IsRegionSpain() is true,
 * it also adds a Recargo switch and an Ed_LOPD button. ViewInitialized then attaches the print
 * handler to that button.
 */
using pellaVo.Data;
using pellaVo.Persistence;
using System.Windows;
using pellaVo.Abstract;
using pellaVo;
using static pellaVo.gsEnum;

namespace EVTEREL
{    
    #region PopUp Clientes
    class cPopup_Clientes_Card : gsGenericData
    {
        public string WhereCondition;

        #region Constructor

        /// <summary>
        /// 560 wide by 760 high, tall enough for Ed_Observaciones, which starts at y 500 and is 180
        /// high, ending at 680.
        /// </summary>
        public cPopup_Clientes_Card(object theParent) : base(null)
        {
            this.WindowParent = theParent;
            this.gsGenericDataKind = pellaVo.gsEnum.gsGenericDataKindEnum.Grid;

            this.HelpCaption = "";
            this.HelpMessage = "";

            this.CardHeight = 760;
            this.CardWidth = 560;
        }

        #endregion

        protected override void CreateFields()
        {
            base.CreateFields();

            // Each name passed to FieldCollectionFindByName must match a field that
            // cPopup_Clientes.CreateFields declared on the shared "main" source.
            base.EditorAdd("main", EditorKindEnum.Edit, "Ed_Codigo", null, 20, 80, 100, gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");

            // The Estado switch sits at x 390 on the top row. In the Spain branch, Recargo takes x
            // 180 to 340 of the same row.
            base.EditorAdd("main", EditorKindEnum.Switch, "Ed_Estado", null, 390, 86, 130, 40, gsLanguaje.GetLanguajeString("Estado"), GetDataSourceFindById("main").FieldCollectionFindByName("Estado"), "DM_ESTADO");
            base.EditorAdd("main", EditorKindEnum.Edit, "Ed_Nombre", null, 20, 140, 500, gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
            base.EditorAdd("main", EditorKindEnum.Edit, "Ed_Direccion", null, 20, 200, 300, gsLanguaje.GetLanguajeString("Dirección"), GetDataSourceFindById("main").FieldCollectionFindByName("Direccion"), "DM_NOMBRE_60");
            base.EditorAdd("main", EditorKindEnum.Edit, "Ed_CPostal", null, 340, 200, 180, gsLanguaje.GetLanguajeString("CPostal"), GetDataSourceFindById("main").FieldCollectionFindByName("CPostal"), "DM_POSTAL");
            base.EditorAdd("main", EditorKindEnum.Edit, "Ed_Poblacion", null, 20, 260, 300, gsLanguaje.GetLanguajeString("Población"), GetDataSourceFindById("main").FieldCollectionFindByName("Poblacion"), "DM_NOMBRE_40");
            base.EditorAdd("main", EditorKindEnum.Edit, "Ed_Provincia", null, 340, 260, 180, gsLanguaje.GetLanguajeString("Provincia"), GetDataSourceFindById("main").FieldCollectionFindByName("Provincia"), "DM_NOMBRE_30");
            base.EditorAdd("main", EditorKindEnum.Edit, "Ed_NIF", null, 20, 320, 150, gsLanguaje.GetLanguajeString("NIF"), GetDataSourceFindById("main").FieldCollectionFindByName("NIF"), "DM_NOMBRE_20");
            base.EditorAdd("main", EditorKindEnum.Edit, "Ed_Telefono", null, 190, 320, 150, gsLanguaje.GetLanguajeString("Teléfono"), GetDataSourceFindById("main").FieldCollectionFindByName("Telefono"), "DM_NOMBRE_20");
            base.EditorAdd("main", EditorKindEnum.ComboBox, "Ed_Descuento", null, 360, 320, 140, 50, gsLanguaje.GetLanguajeString("Descuento"), GetDataSourceFindById("main").FieldCollectionFindByName("Descuento"), "DM_DESCUENTOS");
            base.EditorAdd("main", EditorKindEnum.Edit, "Ed_EMAIL", null, 20, 380, 300, gsLanguaje.GetLanguajeString("e-mail"), GetDataSourceFindById("main").FieldCollectionFindByName("Email"), "DM_NOMBRE_60");
            base.EditorAdd("main", EditorKindEnum.ComboBox, "Ed_Tarifa", null, 340, 380, 150, gsLanguaje.GetLanguajeString("Tarifa Especial"), GetDataSourceFindById("main").FieldCollectionFindByName("Tarifa"), "DM_TARIFAS_VENTA");

            // Both region-specific editors are created only here. ViewInitialized repeats the same
            // check, so it looks up Ed_LOPD only when the button was added.
            if (cCore.IsRegionSpain())
            {
                base.EditorAdd("main", EditorKindEnum.Switch, "Ed_Recargo", null, 180, 86, 160, 40, gsLanguaje.GetLanguajeString("Recargo"), GetDataSourceFindById("main").FieldCollectionFindByName("Recargo"), "DM_RECARGO");

                base.EditorAdd("main", EditorKindEnum.Button, "Ed_LOPD", null, 350, 450, 80, gsLanguaje.GetLanguajeString("LOPD"), null, "DM_CODIGO_50");
            }

            base.EditorAdd("main", EditorKindEnum.Edit, "Ed_Observaciones", null, 20, 500, 500, 180, gsLanguaje.GetLanguajeString("Observaciones"), GetDataSourceFindById("main").FieldCollectionFindByName("Observaciones"), "DM_MEMO");
        }

        /// <summary>
        /// Prints the row that is current in the shared "main" data source through
        /// cTicket.zTicket.PrintLOPD. Any exception is swallowed, so a failed print shows no
        /// message.
        /// </summary>
        void cPopup_Clientes_Card_OnAbstractButtonClick(object sender)
        {
            try
            {
                cTicket.zTicket.PrintLOPD(GetDataSourceFindById("main").DatabaseTable.BindingSource.Current);
                cTicket.zTicket.PrintLOPD(GetDataSourceFindById("main").DatabaseTable.BindingSource.Current);
            }
            catch
            { }
        }

        /// <summary>
        /// Casts the editor's ComponentReference to gsAbstractEditButton to reach its click event;
        /// the cast throws if the component is of another type.
        /// </summary>
        protected override void ViewInitialized()
        {
            if (cCore.IsRegionSpain())
            {
                ((gsAbstractEditButton)GetDataViewFindById("main").EditorCollectionFindByName("Ed_LOPD").ComponentReference).OnAbstractButtonClick += new gsAbstractEditButton.AbstractEditButtonClickHandler(cPopup_Clientes_Card_OnAbstractButtonClick);
            }
        }
    }
    #endregion
}
