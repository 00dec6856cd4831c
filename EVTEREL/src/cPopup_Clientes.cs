/*
 * Client picker popup: a grid over tm_Clientes with a text filter, a default toolbar and
 * insert/edit cards. Fields are declared on the "main" data source, and the first query loads
 * every client ordered by Nombre. The filter button replaces that query with one limited to active
 * clients whose code, name, NIF or phone matches. The insert and edit toolbar actions check
 * UP_MODIFICARCLIENTES and then open a cPopup_Clientes_Card that shares this instance's
 * DataSources. Deletes go through the same permission check plus cQuestions.CanDeleteCliente.
 * Button 0 returns the selected client's Codigo through ClienteButtonClick, but only for an active
 * client.
 */
using System;
using pellaVo.Data;
using pellaVo.Persistence;
using System.Windows;
using pellaVo.Abstract;
using pellaVo;
using static pellaVo.gsEnum;
using System.Data;
using Microsoft.Win32;
using gsCore = pellaVo.gsCore;

namespace EVTEREL
{    
    #region PopUp Clientes
    class cPopup_Clientes : gsGenericData
    {
        #region Constructor

        /// <summary>
        /// Passes null to the base constructor and keeps theParent as WindowParent, which owns
        /// every message box and each card opened from here.
        /// </summary>
        public cPopup_Clientes(object theParent)
            : base(null)
        {
            this.WindowParent = theParent;
            this.gsGenericDataKind = pellaVo.gsEnum.gsGenericDataKindEnum.Grid;

            this.HelpCaption = "";
            this.HelpMessage = "";

            // 870 wide by 670 high: the grid spans x 20 to 720 and the toolbar starts at x 740.
            this.CardHeight = 670;
            this.CardWidth = 870;
        }

        #endregion

        protected override void CreateFields()
        {
            base.CreateFields();

            // FieldAdd returns the field, so FieldDomainNext is set on Codigo directly with
            // "NEXT_CLIENTE".
            this.FieldAdd("main", "Codigo", "DM_CODIGO_20", true, false, true).FieldDomainNext = "NEXT_CLIENTE";
            this.FieldAdd("main", "Nombre", "DM_NOMBRE_60", true, false);
            this.FieldAdd("main", "Direccion", "DM_NOMBRE_60", false, false);
            this.FieldAdd("main", "Poblacion", "DM_NOMBRE_60", false, false);
            this.FieldAdd("main", "CPostal", "DM_NOMBRE_60", false, false);
            this.FieldAdd("main", "Provincia", "DM_NOMBRE_60", false, false);
            this.FieldAdd("main", "Telefono", "DM_NOMBRE_60", false, false);
            this.FieldAdd("main", "NIF", "DM_NOMBRE_60", false, false);
            this.FieldAdd("main", "Email", "DM_NOMBRE_60", false, false);
            this.FieldAdd("main", "Descuento", "DM_DESCUENTOS", false, false);
            // Estado defaults to "A" and Recargo to "N". "A" is the value that the filter queries
            // and button 0 treat as active.
            this.FieldAdd("main", "Estado", "DM_ESTADO", true, false, "A");
            this.FieldAdd("main", "Tarifa", "DM_TARIFAS_VENTA", false, false);
            this.FieldAdd("main", "Recargo", "DM_RECARGO", true, false, "N");
            this.FieldAdd("main", "Observaciones", "DM_MEMO", false, false);

            // The filter action reads the typed text from this editor by the name Ed_Filtro.
            base.EditorAdd("main", EditorKindEnum.Edit, "Ed_Filtro", null, 20, 80, 200, gsLanguaje.GetLanguajeString("Filtro"), null, "DM_NOMBRE_20");
            base.EditorAdd("main", EditorKindEnum.Button, "Bt_ButtonClientesFiltro", null, 230, 97, 70, 30, gsLanguaje.GetLanguajeString("Filtrar"),GetDataSourceFindById("main"), true, "");
            // The Text editors below are created with this grid as their parent editor, and each
            // is bound to the field of the same meaning on "main".
            base.EditorAdd("main", EditorKindEnum.Grid, "Gr_Clientes", null, 20, 140, 700, 440, gsLanguaje.GetLanguajeString("Lista de Clientes"), GetDataSourceFindById("main"), true, "");
            base.EditorAdd("main", EditorKindEnum.Text, "Ed_Codigo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 170, 70, gsLanguaje.GetLanguajeString("Código"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
            base.EditorAdd("main", EditorKindEnum.Text, "Ed_Nombre", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 210, 225, gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
            base.EditorAdd("main", EditorKindEnum.Text, "Ed_NIF", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 210, 100, gsLanguaje.GetLanguajeString("NIF"), GetDataSourceFindById("main").FieldCollectionFindByName("NIF"), "DM_NOMBRE_60");
            base.EditorAdd("main", EditorKindEnum.Text, "Ed_Telefono", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 210, 100, gsLanguaje.GetLanguajeString("Teléfono"), GetDataSourceFindById("main").FieldCollectionFindByName("Telefono"), "DM_NOMBRE_60");

            base.EditorAdd("main", EditorKindEnum.Text, "Ed_Estado", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 210, 100, gsLanguaje.GetLanguajeString("ESTADO"), GetDataSourceFindById("main").FieldCollectionFindByName("Estado"), "DM_ESTADO");

            // Binds the filter button to the custom action of the same name.
            // gda_OnDataActionExecute then dispatches on that Codigo.
            GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonClientesFiltro").ActionOnClick = GetDataActionFindById("main").ActionCollectionFindByName("Bt_ButtonClientesFiltro");
        }

        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();
            // The first load includes inactive clients. Both filter branches later replace this
            // with queries restricted to Estado = 'A'.
            base.QueryAdd("main", "SELECT * FROM tm_Clientes order by Nombre", "main");
            // Hooks the permission and dependency check that runs before a row of "main" is
            // deleted.
            GetDataSourceFindById("main").OnBeforeDelete += new gsGenericDataSource.DataTableActionBeforeHandler(cClientes_OnBeforeDelete);
        }
        protected override void CreateActions()
        {
            base.CreateActions();
            // Added as ToolBarAction.Custom, so its execution reaches the inner switch on
            // gsA.Codigo instead of the base handler.
            base.ActionAdd("main", 0, "Bt_ButtonClientesFiltro", "Bt_ButtonClientesFiltro", ToolBarAction.Custom, "main");
            base.CreateDefaultActions("main", "main");
        }

        protected override void CreateToolBar()
        {
            base.CreateToolBar();
            
            // The toolbar is placed at x 740, y 140: the grid starts at x 20 and is 700 wide, so
            // it ends at 720, leaving a 20-unit gap.
            base.CreateDefaultToolBar("main", "main", "main", 740, 140);
        }
        /// <summary>
        /// Runs two checks in order: first the UP_MODIFICARCLIENTES permission, then
        /// cQuestions.CanDeleteCliente for the row's Codigo. Returns true only if both pass; on
        /// either refusal it shows a message and returns false.
        /// </summary>
        private bool cClientes_OnBeforeDelete(object sender, DataRow rowchanged)
        {
            if (!cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_MODIFICARCLIENTES))
            {
                new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Information, Message = gsLanguaje.GetLanguajeString("No tiene permisos para eliminar clientes."), StackTrace = "" }.Run(WindowParent);
                return false;
            }
            else
            {
                string postMessage;
                // postMessage comes from CanDeleteCliente and is shown only when canDelete is
                // false.
                bool canDelete = cQuestions.CanDeleteCliente(rowchanged.Field<string>("Codigo"), WindowParent, out postMessage);
                if (!canDelete)
                {
                    new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Information, Message = postMessage, StackTrace = "" }.Run(WindowParent);
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// Insert and Edit open a card after a permission check; Custom handles the filter button;
        /// every other action goes to the base implementation.
        /// </summary>
        public override void gda_OnDataActionExecute(pellaVo.Persistence.gsAction gsA)
        {
            switch (gsA.Action)
            {
                case pellaVo.gsEnum.ToolBarAction.Insert: // CREAR

                    if (!cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_MODIFICARCLIENTES))
                    {
                        new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Information, Message = gsLanguaje.GetLanguajeString("No tiene permisos para crear nuevos clientes."), StackTrace = "" }.Run(WindowParent);
                        return ;
                    }

                    // The card is given this popup's DataSources, so it works on the same "main"
                    // table the grid shows. CreateLayout is called last, after caption, kind, data
                    // sources and parent are set.
                    cPopup_Clientes_Card theTable_New = new cPopup_Clientes_Card(WindowParent);
                    {
                        theTable_New.CardCaption = gsLanguaje.GetLanguajeString("Insertar Cliente");
                        theTable_New.CardKind = pellaVo.gsEnum.CardKind.Insert;
                        theTable_New.DataSources = this.DataSources;
                        theTable_New.CardParent = this.WindowParent;
                        theTable_New.CreateLayout("main");
                    }
                    break;
                case pellaVo.gsEnum.ToolBarAction.Edit: // MODIFICAR

                    if (!cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_MODIFICARCLIENTES))
                    {
                        new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Information, Message = gsLanguaje.GetLanguajeString("No tiene permisos para modificar clientes."), StackTrace = "" }.Run(WindowParent);
                        return;
                    }

                    // Same setup as the insert card, with CardKind.Edit and a different caption.
                    cPopup_Clientes_Card theTable_Mod = new cPopup_Clientes_Card(WindowParent);
                    {
                        theTable_Mod.CardCaption = gsLanguaje.GetLanguajeString("Modificar Cliente");
                        theTable_Mod.CardKind = pellaVo.gsEnum.CardKind.Edit;
                        theTable_Mod.CardParent = this.WindowParent;
                        theTable_Mod.DataSources = this.DataSources;
                        theTable_Mod.CreateLayout("main");
                    }

                    break;

                case pellaVo.gsEnum.ToolBarAction.Custom:
                    switch (gsA.Codigo)
                    {
                        case "Bt_ButtonClientesFiltro":
                            // The cast assumes the editor returns a string. Null and empty both
                            // fall to the unfiltered branch below.
                            string condicion = (string)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Filtro").GetCurrentValue();

                            if (condicion != null && condicion != "")
                            {
                                // Wraps the text in % so LIKE matches it anywhere: typing ana
                                // gives %ana%. That pattern then goes through gsCore.Normalize and
                                // is used against Codigo, Nombre, NIF and Telefono.
                                condicion = "%" + condicion + "%";
                                string filtro = gsCore.Normalize(condicion);
                                var dsc = GetDataSourceFindById("main");
                                // The data source is closed before Query is replaced, then
                                // reactivated so it runs the new statement.
                                dsc.CloseDataConnection();
                                dsc.Query = "SELECT * FROM tm_Clientes where Estado = 'A' and (Codigo like '" + filtro + "' or Nombre like '" + filtro + "' or NIF like '" + filtro + "' or Telefono like '" + filtro + "') order by Nombre asc";
                                dsc.ActivateDataConnection(false);
                            }
                            else
                            {
                                var dsc = GetDataSourceFindById("main");
                                dsc.CloseDataConnection();
                                // An empty filter still limits the list to active clients, unlike
                                // the initial query in CreateDataConnection.
                                dsc.Query = "SELECT * FROM tm_Clientes where Estado = 'A' order by Nombre asc";
                                dsc.ActivateDataConnection(false);
                            }
                            break;
                    }
                    break;
                default:
                    base.gda_OnDataActionExecute(gsA);
                    break;
            }
           
        }

        /// <summary>
        /// Button 0 returns the selected active client, button 1 reports an empty code, and button
        /// 2 toggles gsaVK. Any other id returns false.
        /// </summary>
        protected override bool TheCard_OnButtonClick(object sender, int ButtonId)
        {
            switch (ButtonId)
            {
                case 0:
                    // Current is null when no row is selected, for example when the filter matched
                    // nothing.
                    if (GetDataSourceFindById("main").DatabaseTable.BindingSource.Current != null)
                    {
                        // Only clients with Estado "A" can be returned. For any other value it
                        // shows a message and returns false without raising the event.
                        if (GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<string>("Estado") == "A")
                        {
                            // The event is raised before CleanUpResources is called.
                            OnClienteButtonClick(0, GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<string>("Codigo"));
                        }
                        else
                        {
                            new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Information, Message = gsLanguaje.GetLanguajeString("Ha seleccionado un Cliente que no está activo. Por favor, seleccione un cliente activo."), StackTrace = "" }.Run(WindowParent);
                            return false;
                        }
                        CleanUpResources();
                        return true;
                    }
                    else
                    {
                        new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Information, Message = gsLanguaje.GetLanguajeString("No ha seleccionado ningún cliente."), StackTrace = "" }.Run(WindowParent);
                        return false;
                    }

                case 1:
                    // Button 1 reports an empty client code with id 1, then cleans up the same way
                    // as a successful selection.
                    OnClienteButtonClick(1,"");
                    CleanUpResources();
                    return true;

                case 2:
                    // Toggles gsaVK: it is hidden when visible and shown otherwise.
                    if (gsAbstractCommon.gsaVK.Visible)
                    {
                        gsAbstractCommon.gsaVK.Hide();
                    }
                    else
                    {
                        gsAbstractCommon.gsaVK.Show();
                    }
                    return true;

            }
            return false;
        }

        #region Acciones / Eventos

        public delegate bool ClienteButtonClickHandler(object sender, int ButtonId, string cliente);

        public event ClienteButtonClickHandler ClienteButtonClick;
        /// <summary>
        /// Returns false when nothing is subscribed. TheCard_OnButtonClick ignores the result.
        /// </summary>
        protected bool OnClienteButtonClick(int ButtonId, string cliente)
        {
            return (ClienteButtonClick != null) && ClienteButtonClick(this, ButtonId, cliente);
        }

        #endregion
    }
    #endregion
}
