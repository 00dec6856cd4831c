/*
 * Shows the client list: the constructor hosts a grid-style data view inside a pAsistentePage
 * placed in the caller's canvas. The Create* overrides declare the tm_Clientes fields, the list
 * grid and its columns, the query, the default actions and the toolbar, all under the id "main".
 * Insert and Edit toolbar actions open a cClientes_Card that shares this object's DataSources, so
 * the card edits the same rows the grid shows. Deletes first ask cQuestions whether the client can
 * be removed, and show its reason when it cannot.
 */
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.Persistence;
using EVTEREL.Properties;
using System;
using System.Data;

namespace EVTEREL
{
    class cClientes : gsGenericData
    {
        /// <summary>
        /// Page wrapper created in the constructor; its content canvas becomes this data view's
        /// Parent.
        /// </summary>
        protected pAsistentePage pAP;
        
        /// <summary>
        /// theParent must be a Canvas, otherwise the casts throw InvalidCastException. Everything
        /// already in that canvas is removed, so the client page becomes its only child.
        /// </summary>
        public cClientes(object theParent):base(null)
        {
            pAP = new pAsistentePage();
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Gestión de Clientes");
            pAP.FrameOwner =(System.Windows.Controls.Canvas) theParent;
            pAP.EndInit();
            // Parent is read from the page only after EndInit has run on it.
            Parent = pAP._ContentCanvas;
            ((System.Windows.Controls.Canvas)theParent).Children.Clear();
            ((System.Windows.Controls.Canvas)theParent).Children.Add(pAP);
            gsGenericDataKind = gsEnum.gsGenericDataKindEnum.Grid;
            HelpCaption = "Ayuda - Mantenimiento de Clientes";
            HelpMessage = "HELPCLIENTES";

        }

        #region Creación de descriptores
        protected override void CreateFields()
        {
            base.CreateFields();
            // Codigo is the only field here given a FieldDomainNext, which names "NEXT_CLIENTE".
            base.FieldAdd("main", "Codigo", "DM_CODIGO_20", true, false, true).FieldDomainNext = "NEXT_CLIENTE";
            base.FieldAdd("main", "Nombre", "DM_NOMBRE_60", true, false);
            base.FieldAdd("main", "Direccion", "DM_NOMBRE_60", false, false);
            base.FieldAdd("main", "Poblacion", "DM_NOMBRE_60", false, false);
            base.FieldAdd("main", "CPostal", "DM_NOMBRE_60", false, false);
            base.FieldAdd("main", "Provincia", "DM_NOMBRE_60", false, false);
            base.FieldAdd("main", "Telefono", "DM_NOMBRE_60", false, false);
            base.FieldAdd("main", "NIF", "DM_NOMBRE_60", false, false);
            base.FieldAdd("main", "Email", "DM_NOMBRE_60", false, false);
            base.FieldAdd("main", "Descuento", "DM_DESCUENTOS", false, false);
            base.FieldAdd("main", "Estado", "DM_ESTADO", true, false, "A");
            base.FieldAdd("main", "Tarifa", "DM_TARIFAS_VENTA", false, false);
            base.FieldAdd("main", "Recargo", "DM_RECARGO", true, false, "N");
            base.FieldAdd("main", "CodigoTarjeta", "DM_CODIGO_50", false, false, null);
            base.FieldAdd("main", "Observaciones", "DM_MEMO", false, false);

            // The grid is added before its columns because each of the four following editors
            // looks it up by the name "Gr_Clientes" and uses it as its parent; renaming the grid
            // means changing all four lookups.
            base.EditorAdd("main", gsEnum.EditorKindEnum.Grid, "Gr_Clientes", null, 50, 90, 700, 490, gsLanguaje.GetLanguajeString("Lista de Clientes"), this.GetDataSourceFindById("main"),true, "");
            base.EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Codigo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 170, 70, gsLanguaje.GetLanguajeString("Código"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
            base.EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Nombre", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 210, 325, gsLanguaje.GetLanguajeString("Nombre"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
            base.EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_NIF", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 210, 100, gsLanguaje.GetLanguajeString("NIF"), this.GetDataSourceFindById("main").FieldCollectionFindByName("NIF"), "DM_NOMBRE_60");
            base.EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Estado", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 210, 100, gsLanguaje.GetLanguajeString("ESTADO"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Estado"), "DM_ESTADO");
        }
        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();
            // Rows come sorted by Nombre, so the grid lists clients by name.
            base.QueryAdd("main", "SELECT * FROM tm_Clientes order by Nombre", "main");

            // Every delete on the "main" data source first runs cClientes_OnBeforeDelete.
            GetDataSourceFindById("main").OnBeforeDelete +=cClientes_OnBeforeDelete;
        }
        protected override void CreateActions()
        {
            base.CreateActions();
            base.CreateDefaultActions("main", "main");
        }
        protected override void CreateToolBar()
        {
            base.CreateToolBar();
            base.CreateDefaultToolBar("main", "main", "main", 770, 90);
        }

        #endregion

        #region Relacion activacion desactivacion

        /// <summary>
        /// Asks cQuestions.CanDeleteCliente about the row's Codigo. When the answer is no, it shows
        /// the reason written into strMessageCantDelete as an information message and returns false
        /// to the data source that raised OnBeforeDelete. When deletion is allowed, it returns true
        /// with no message.
        /// </summary>
        bool cClientes_OnBeforeDelete(object sender,DataRow rowchanged)
       {
           Boolean OkDelete;

           string strMessageCantDelete;
           OkDelete=cQuestions.CanDeleteCliente(rowchanged.Field<string>("Codigo"), this.WindowParent,out strMessageCantDelete);
           if(!OkDelete)
           {                
               gsAbstractMessage TheMessage;
                gsAbstractMessage Mensaje;

                // Mensaje only collects the kind and text; they are copied into TheMessage, which
                // is bound to WindowParent and is the one actually shown.
                Mensaje = new gsAbstractMessage();
                Mensaje.Kind = gsMessage.MensajeKind.Information;
                Mensaje.Message = strMessageCantDelete;
                Mensaje.StackTrace = "";
                TheMessage = new gsAbstractMessage(WindowParent);
                TheMessage.Kind = Mensaje.Kind;
                TheMessage.Message = Mensaje.Message;
                TheMessage.StackTrace = Mensaje.StackTrace;
                TheMessage.Run(WindowParent);
                return false;

           }
           return true;
       }
        #endregion

        #region Acciones

        /// <summary>
        /// Insert and Edit open a cClientes_Card over this view's own DataSources, so a saved card
        /// updates the same "main" rows the grid displays; the two cases differ only in caption and
        /// CardKind. Every other action falls through to the base handling.
        /// </summary>
        public override void gda_OnDataActionExecute(pellaVo.Persistence.gsAction gsA)
        {
            switch(gsA.Action)
            {
                case gsEnum.ToolBarAction.Insert:
                    cClientes_Card gsGenericDataForm_Add = new cClientes_Card(WindowParent);
                    gsGenericDataForm_Add.CardCaption = gsLanguaje.GetLanguajeString("Insertar Cliente");
                    gsGenericDataForm_Add.CardKind = gsEnum.CardKind.Insert;
                    gsGenericDataForm_Add.DataSources = this.DataSources;
                    gsGenericDataForm_Add.CardParent = WindowParent;
                    // CreateLayout is called last, after the caption, kind, parent and data
                    // sources are set on the card.
                    gsGenericDataForm_Add.CreateLayout("main");
                    break;
                case gsEnum.ToolBarAction.Edit:
                    cClientes_Card gsGenericDataForm_Mod = new cClientes_Card(WindowParent);
                    gsGenericDataForm_Mod.CardCaption = gsLanguaje.GetLanguajeString("Modificar Cliente");
                    gsGenericDataForm_Mod.CardKind = gsEnum.CardKind.Edit;
                    gsGenericDataForm_Mod.CardParent = WindowParent;
                    gsGenericDataForm_Mod.DataSources = this.DataSources;
                    gsGenericDataForm_Mod.CreateLayout("main");
                    break;
                default:
                    base.gda_OnDataActionExecute(gsA);
                    break;
            }
        }

        #endregion

    }
}
