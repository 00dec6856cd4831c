/*
 * Supplier maintenance: cProveedores puts a titled page into the canvas it receives and declares
 * the supplier fields. It also sets up a query on tm_Proveedores ordered by Nombre, a grid with
 * four columns, and the default actions and toolbar, all tied to the "main" source. Insert and
 * Edit toolbar actions open a cProveedores_Card that is handed this object's DataSources, so the
 * card edits the same "main" source the grid shows; every other action goes to the base class.
 * Before a row is deleted, cQuestions.CanDeleteProveedor is asked about its Codigo, and a refusal
 * is shown to the operator and cancels the delete.
 */
using System;
using System.Data;
using pellaVo;
using pellaVo.Data;
using pellaVo.Persistence;

using static pellaVo.gsEnum;
using static pellaVo.gsMessage;
using System.Windows;
using pellaVo.Abstract;
using pellaVo.WPF;
using System.Windows.Controls;

namespace EVTEREL
{
    /// <summary>
    /// Insert or edit form for a single supplier. It declares no fields or queries of its own and
    /// finds each field by name in the "main" data source. DataSources must therefore already hold
    /// that source, with those fields, when the editors are built. Both callers set it in the
    /// object initializer before calling CreateLayout.
    /// </summary>
    class cProveedores_Card : gsGenericData
    {
        public string WhereCondition;

        /// <summary>
        /// Unlike cProveedores, the card builds no page and clears no canvas. It only records
        /// theParent as WindowParent, chooses the grid kind and sets the card's size.
        /// </summary>
        public cProveedores_Card(object theParent)
            : base(null)
        {
            WindowParent = theParent;
            gsGenericDataKind = gsGenericDataKindEnum.Grid;
            HelpCaption = "";
            HelpMessage = "";
            CardHeight = 550;
            CardWidth = 620;
        }

        override protected void CreateFields()
        {
            base.CreateFields();

            // Each editor is bound to the field with the same name in "main", looked up by name on
            // every call. Renaming a field in cProveedores.CreateFields means renaming it here as
            // well, or the lookup finds nothing to bind.
            EditorAdd("main", EditorKindEnum.Edit, "Ed_Codigo", null, 20, 80, 100, gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
            EditorAdd("main", EditorKindEnum.Switch, "Ed_Estado", null, 390, 86, 130, 40, gsLanguaje.GetLanguajeString("Estado"), GetDataSourceFindById("main").FieldCollectionFindByName("Estado"), "DM_ESTADO");
            EditorAdd("main", EditorKindEnum.Edit, "Ed_Nombre", null, 20, 140, 500, gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
            EditorAdd("main", EditorKindEnum.Edit, "Ed_Direccion", null, 20, 200, 300, gsLanguaje.GetLanguajeString("Dirección"), GetDataSourceFindById("main").FieldCollectionFindByName("Direccion"), "DM_NOMBRE_60");
            EditorAdd("main", EditorKindEnum.Edit, "Ed_CPostal", null, 340, 200, 180, gsLanguaje.GetLanguajeString("CPostal"), GetDataSourceFindById("main").FieldCollectionFindByName("CPostal"), "DM_POSTAL");
            EditorAdd("main", EditorKindEnum.Edit, "Ed_Poblacion", null, 20, 260, 300, gsLanguaje.GetLanguajeString("Población"), GetDataSourceFindById("main").FieldCollectionFindByName("Poblacion"), "DM_NOMBRE_40");
            EditorAdd("main", EditorKindEnum.Edit, "Ed_Provincia", null, 340, 260, 180, gsLanguaje.GetLanguajeString("Provincia"), GetDataSourceFindById("main").FieldCollectionFindByName("Provincia"), "DM_NOMBRE_30");
            EditorAdd("main", EditorKindEnum.Edit, "Ed_NIF", null, 20, 320, 150, gsLanguaje.GetLanguajeString("NIF"), GetDataSourceFindById("main").FieldCollectionFindByName("NIF"), "DM_NOMBRE_20");
            EditorAdd("main", EditorKindEnum.Edit, "Ed_Telefono", null, 190, 320, 150, gsLanguaje.GetLanguajeString("Teléfono"), GetDataSourceFindById("main").FieldCollectionFindByName("Telefono"), "DM_NOMBRE_20");
            EditorAdd("main", EditorKindEnum.ComboBox, "Ed_Descuento", null, 360, 320, 140, 50, gsLanguaje.GetLanguajeString("Descuento"), GetDataSourceFindById("main").FieldCollectionFindByName("Descuento"), "DM_DESCUENTOS");
            EditorAdd("main", EditorKindEnum.ComboBox, "Ed_Tarifa", null, 340, 380, 150, gsLanguaje.GetLanguajeString("Tarifa"), GetDataSourceFindById("main").FieldCollectionFindByName("Tarifa"), "DM_TARIFAS_COMPRA");
            EditorAdd("main", EditorKindEnum.Edit, "Ed_EMAIL", null, 20, 380, 300, gsLanguaje.GetLanguajeString("e-mail"), GetDataSourceFindById("main").FieldCollectionFindByName("Email"), "DM_NOMBRE_60");
        }
    }

    class cProveedores : gsGenericData
    {
        /// <summary>
        /// Page that hosts this screen. Its _ContentCanvas becomes Parent, so the editors and
        /// toolbar are placed inside the page rather than directly on the frame canvas.
        /// </summary>
        protected pAsistentePage pAP;

        public cProveedores(object theParent)
            : base(null)
        {
            // Creo el Componente de presentación y lo añado al frame que me indican:
            pAP = new pAsistentePage();
            // BeginInit and EndInit bracket the Caption and FrameOwner settings so the page takes
            // them as one initialization.
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Gestión de Proveedores");
            pAP.FrameOwner = (System.Windows.Controls.Canvas)theParent;
            pAP.EndInit();

            // Once Parent points at the page's content canvas, the frame canvas is emptied and
            // given only this page, so the page replaces whatever screen the frame showed before.
            Parent = pAP._ContentCanvas;

            ((System.Windows.Controls.Canvas)theParent).Children.Clear();
            ((System.Windows.Controls.Canvas)theParent).Children.Add(pAP);

            gsGenericDataKind = gsGenericDataKindEnum.Grid;
            HelpCaption = "Ayuda - Mantenimiento de Proveedores";
            HelpMessage = "HELPPROVEEDORES";
        }

        override protected void CreateFields()
        {
            base.CreateFields();
            // FieldAdd returns the new field, which lets FieldDomainNext be set inline. Codigo is
            // the only field here with a next-value domain, and it takes one more argument than
            // most of the fields.
            FieldAdd("main", "Codigo", "DM_CODIGO_20", true, false, true).FieldDomainNext = "NEXT_PROVEEDOR";
            FieldAdd("main", "Nombre", "DM_NOMBRE_60", true, false);
            FieldAdd("main", "Direccion", "DM_NOMBRE_60", false, false);
            FieldAdd("main", "Poblacion", "DM_NOMBRE_60", false, false);
            FieldAdd("main", "CPostal", "DM_NOMBRE_60", false, false);
            FieldAdd("main", "Provincia", "DM_NOMBRE_60", false, false);
            FieldAdd("main", "Telefono", "DM_NOMBRE_60", false, false);
            FieldAdd("main", "NIF", "DM_NOMBRE_60", true, false);
            FieldAdd("main", "Email", "DM_NOMBRE_60", false, false);
            FieldAdd("main", "Descuento", "DM_DESCUENTOS", false, false);
            FieldAdd("main", "Tarifa", "DM_TARIFAS_COMPRA", true, false);
            // Estado takes the extra value "A". The card edits this field with a switch editor
            // using the same DM_ESTADO domain.
            FieldAdd("main", "Estado", "DM_ESTADO", true, false, "A");

            // The four column editors below find this grid through
            // EditorCollectionFindByName("Gr_Clientes") and pass it as their parent. The name must
            // therefore stay identical in all five places.
            EditorAdd("main", EditorKindEnum.Grid, "Gr_Clientes", null, 50, 90, 700, 490, gsLanguaje.GetLanguajeString("Lista de Clientes"), GetDataSourceFindById("main"), true, "");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Codigo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 170, 70, gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Nombre", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 210, 325, gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
            EditorAdd("main", EditorKindEnum.Text, "Ed_NIF", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 210, 100, gsLanguaje.GetLanguajeString("NIF"), GetDataSourceFindById("main").FieldCollectionFindByName("NIF"), "DM_NOMBRE_60");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Estado", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 210, 100, gsLanguaje.GetLanguajeString("ESTADO"), GetDataSourceFindById("main").FieldCollectionFindByName("Estado"), "DM_ESTADO");
        }

        override protected void CreateDataConnection()
        {
            base.CreateDataConnection();
            // The delete check is attached to the "main" source that this query fills. Deletes
            // requested through this screen's actions on that source pass through
            // cProveedores_OnBeforeDelete.
            QueryAdd("main", "SELECT * FROM tm_Proveedores order by Nombre", "main");
            GetDataSourceFindById("main").OnBeforeDelete += new gsGenericDataSource.DataTableActionBeforeHandler(cProveedores_OnBeforeDelete);
        }
        override protected void CreateActions()
        {
            base.CreateActions();
            CreateDefaultActions("main", "main");
        }

        override protected void CreateToolBar()
        {
            base.CreateToolBar();
            CreateDefaultToolBar("main", "main", "main", 770, 90);
        }

        /// <summary>
        /// Returning false cancels the pending delete of rowchanged and returning true lets it
        /// proceed. The only input used is the row's Codigo.
        /// </summary>
        bool cProveedores_OnBeforeDelete(object sender, DataRow rowchanged)
        {
            // Comprobar que puedo eliminar al proveedor (por ejemplo, que no tenga artículos asociados)
            string Message;
            // CanDeleteProveedor supplies both the verdict and, through Message, the text shown to
            // the operator as is, with an empty stack trace.
            if (!cQuestions.CanDeleteProveedor(rowchanged.Field<string>("Codigo"), WindowParent, out Message))
            {
                gsAbstractMessage theMessage = new gsAbstractMessage(WindowParent);
                theMessage.Kind = MensajeKind.Custom;
                theMessage.Message = Message;
                theMessage.StackTrace = "";
                theMessage.Run(WindowParent);
                return (false);
            }
            return (true);
        }

        public override void gda_OnDataActionExecute(gsAction gsA)
        {
            switch (gsA.Action)
            {
                case ToolBarAction.Insert:
                    // Both cards get this object's DataSources, so whatever the card writes lands
                    // in the same "main" table the grid displays. Insert and Edit differ only in
                    // caption and CardKind.
                    new cProveedores_Card(WindowParent)
                    {
                        CardCaption = gsLanguaje.GetLanguajeString("Insertar Proveedor"),
                        CardKind = CardKind.Insert,
                        DataSources = this.DataSources,
                        CardParent=WindowParent
                    }.CreateLayout("main");
                    break;
                case ToolBarAction.Edit:
                    new cProveedores_Card(WindowParent)
                    {
                        CardCaption = gsLanguaje.GetLanguajeString("Modificar Proveedor"),
                        CardKind = CardKind.Edit,
                        CardParent = WindowParent,
                        DataSources = this.DataSources
                    }.CreateLayout("main");
                    break;
                default:
                    base.gda_OnDataActionExecute(gsA);
                    break;
            }

        }
    }       
}
