/*
 * Shows one class of document headers in a read-only grid and hands the user's choice to the
 * caller through events. The data source loads every active header of all classes, newest first,
 * and ViewInitialized then drops the rows whose Clase differs. So Clase must already be set when
 * the rows are first shown as well as when the fields are built. The Insertar and Modificar
 * buttons are bound to actions of the same name; gda_OnDataActionExecute switches on that name and
 * raises the matching event. Command_Generic forwards print and export requests to the grid
 * component.
 */
using System;
using System.Data;
using System.Windows.Controls;

using pellaVo;
using static pellaVo.gsEnum;
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.Persistence;

namespace EVTEREL
{
    /// <summary>
    /// List of the open documents of one Clase ("PC", "AC", "IN" or "PP"), newest first. Insertar
    /// and Modificar hand the choice back through OnInsertarButtonClick and OnEditarButtonClick,
    /// and the caller opens the editor. Clase must be set before CreateLayout.
    /// </summary>
    public class cDocumentos_Seleccion : gsGenericData
    {
        /// <summary>
        /// Page that hosts the list; its content canvas becomes this object's Parent, so every
        /// editor is drawn inside it.
        /// </summary>
        public pListadosPage pAP;
        /// <summary>
        /// Compared with each loaded row's Clase column and passed to both events; the value "IN"
        /// also leaves out the supplier column.
        /// </summary>
        public string Clase;

        /// <summary>
        /// The bool a handler returns is not read by gda_OnDataActionExecute.
        /// </summary>
        public delegate bool InsertarButtonClickHandler(string clase);
        public event InsertarButtonClickHandler OnInsertarButtonClick;
        public delegate bool EditarButtonClickHandler(string clase, gsDocumento documento);
        public event EditarButtonClickHandler OnEditarButtonClick;

        /// <summary>
        /// theParent must be a Canvas, or the casts throw. Its children are cleared before the page
        /// is added, so the list replaces whatever the canvas showed. The base gets no parent;
        /// Parent is set to the page's content canvas instead.
        /// </summary>
        public cDocumentos_Seleccion(object theParent) : base(null)
        {
            pAP = new pListadosPage();
            // FrameOwner is set between BeginInit and EndInit, so it is already in place when the
            // page ends its initialization.
            pAP.BeginInit();
            pAP.FrameOwner = (Canvas)theParent;
            pAP.EndInit();
            this.Parent = pAP._ContentCanvas;
            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(pAP);

            this.gsGenericDataKind = gsGenericDataKindEnum.Grid;
            this.HelpCaption = "Ayuda - Lista de Documentos";
            this.HelpMessage = "HELPLISTADOCUMENTOS";
        }

        protected override void CreateFields()
        {
            base.CreateFields();
            // Fields come before the editors, because each column editor below looks its field up
            // by name in the "main" data source.
            this.FieldAdd("main", "Codigo", "DM_CODIGO_20", true, true, true);
            this.FieldAdd("main", "FechaCreacion", "DM_DATETIME", false, true);
            this.FieldAdd("main", "Unbound_NombreAnalitica", "DM_NOMBREPROVEEDORES", false, true, true, "Analitica");
            this.FieldAdd("main", "Importe", "DM_MONEY", false, true);

            this.EditorAdd("main", EditorKindEnum.Button, "Bt_ButtonInsertar", null, 780, 92, 110, 30, gsLanguaje.GetLanguajeString("Insertar"), this.GetDataSourceFindById("main"), true, "");
            this.EditorAdd("main", EditorKindEnum.Button, "Bt_ButtonEditar", null, 900, 92, 110, 30, gsLanguaje.GetLanguajeString("Modificar"), this.GetDataSourceFindById("main"), true, "");
            // The grid must be added before the column editors, which take it from the view by
            // name as their parent.
            this.EditorAdd("main", EditorKindEnum.Grid, "Gr_Documentos", null, 10, 135, 1000, 455, gsLanguaje.GetLanguajeString("Lista de Documentos"), this.GetDataSourceFindById("main"), true, "");
            this.EditorAdd("main", EditorKindEnum.Text, "Ed_Codigo", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 170, 90, gsLanguaje.GetLanguajeString("Código"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
            this.EditorAdd("main", EditorKindEnum.Text, "Ed_Fecha", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 150, gsLanguaje.GetLanguajeString("Fecha"), this.GetDataSourceFindById("main").FieldCollectionFindByName("FechaCreacion"), "DM_DATETIME");
            // Inventories have no supplier, so their list has no name column.
            if (Clase != "IN")
            {
                this.EditorAdd("main", EditorKindEnum.Text, "Ed_Nombre", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 300, gsLanguaje.GetLanguajeString("Proveedor"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Unbound_NombreAnalitica"), "DM_NOMBRE_60");
            }
            this.EditorAdd("main", EditorKindEnum.Text, "Ed_Importe", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 110, gsLanguaje.GetLanguajeString("Importe"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Importe"), "DM_MONEY");

            // Each button runs the action that has its own name, and gda_OnDataActionExecute
            // switches on that name as the action's Codigo.
            this.GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonInsertar").ActionOnClick = this.GetDataActionFindById("main").ActionCollectionFindByName("Bt_ButtonInsertar");
            this.GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonEditar").ActionOnClick = this.GetDataActionFindById("main").ActionCollectionFindByName("Bt_ButtonEditar");
        }

        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();

            // Training users read the "training" connection. The list is read-only, and the rows
            // of the other classes are dropped from it once loaded (see ViewInitialized).
            this.QueryAdd("main", "SELECT * FROM td_CabecerasDocumento where Estado = 'A' order by FechaCreacion desc", cCore._TrainingUsuario ? "training" : "main");
            // No edits happen in the grid; new and changed documents go through whatever editor
            // the event handlers open.
            this.GetDataSourceFindById("main").IsReadOnly = true;
        }

        protected override void ViewInitialized()
        {
            base.ViewInitialized();

            // Filtering happens in the loaded table, not in the query, and nothing is deleted from
            // the database. The loop runs backwards so removing a row never shifts a row not yet
            // visited: with classes PC, AC, PC and Clase "PC", index 2 is kept, 1 removed, 0 kept.
            // A row whose Clase is null differs from any set Clase and is removed.
            DataTable documentos = this.GetDataSourceFindById("main").DatabaseTable.BindingSource.TheDataTable;
            for (int i = documentos.Rows.Count - 1; i >= 0; i--)
            {
                if (documentos.Rows[i].Field<string>("Clase") != Clase)
                    documentos.Rows.Remove(documentos.Rows[i]);
            }
        }

        protected override void CreateActions()
        {
            base.CreateActions();
            this.ActionAdd("main", 0, "Bt_ButtonInsertar", "Bt_ButtonInsertar", ToolBarAction.Custom, "main");
            this.ActionAdd("main", 0, "Bt_ButtonEditar", "Bt_ButtonEditar", ToolBarAction.Custom, "main");
        }

        public override void gda_OnDataActionExecute(gsAction gsA)
        {
            switch (gsA.Codigo)
            {
                case "Bt_ButtonInsertar":
                    // With no subscriber the click does nothing.
                    if (OnInsertarButtonClick != null)
                        OnInsertarButtonClick(Clase);
                    break;
                case "Bt_ButtonEditar":
                    // Without a selected row nothing opens.
                    DataRow current = this.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current;
                    if (current != null && OnEditarButtonClick != null)
                        OnEditarButtonClick(Clase, cDocumento.GetDocumentoByCodigo(Clase, current.Field<decimal>("Codigo")));
                    break;
                default:
                    // Any other action code keeps the base behaviour.
                    base.gda_OnDataActionExecute(gsA);
                    break;
            }
        }

        #region Comunicación con la vista
        /// <summary>
        /// "1" prints, "2" exports to Excel, "3" exports to PDF, as in the other document lists.
        /// </summary>
        public void Command_Generic(string command)
        {
            // Any other command string does nothing.
            switch (command)
            {
                // Each case needs the grid editor's component to be a gsAbstractEditGrid, or the
                // cast throws.
                case "1":
                    ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference).Command_Print();
                    break;
                case "2":
                    ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference).Command_Excel();
                    break;
                case "3":
                    ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference).Command_PDF();
                    break;
            }
        }
        #endregion
    }
}
