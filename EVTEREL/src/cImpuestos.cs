/*
 * Builds the tax maintenance screen over tm_Impuestos. The constructor empties the given Canvas,
 * places a new pAsistentePage in it and uses that page's content canvas as Parent. Each Create
 * override calls its base version first, then declares the main data source's fields, the grid
 * with its editors, the query, the default actions plus a custom Cambiar action, and the toolbar.
 * Insert and Edit open a cImpuestos_Card that shares this screen's DataSources. Cambiar opens
 * cImpuestos_CardCambiar only while a row is current. Deletes are checked through
 * cQuestions.CanDeleteImpuesto, and closing is refused while the table is empty.
 */
using System;
using System.Windows.Controls;
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.Persistence;
using pellaVo.WPF;
using System.Data;
using g = pellaVo.gsCore;
using System.Windows;
using System.Linq;
using System.Data.SqlClient;

namespace EVTEREL
{
	internal class cImpuestos : gsGenericData
	{
        protected pAsistentePage pAP;

        // Constructor
		public cImpuestos(object theParent): base(null)
		{
            // Creamos el Card que hará el mantenimiento
            // Lo creamos y añadimos al panel principal del Corner
            pAP = new pAsistentePage();
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Gestión de Impuestos");
            // theParent must be a Canvas, here and in the two casts below; any other object throws
            // InvalidCastException before the page is shown.
            pAP.FrameOwner = (Canvas)theParent;
            pAP.EndInit();

            // Ahora añadimos ese layout
            Parent = pAP._ContentCanvas;

            // Ahora vaciamos el canvas -- por si hay cosas anteriores, y lo metmos en este
            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(pAP);

			gsGenericDataKind = gsEnum.gsGenericDataKindEnum.Grid;
			HelpCaption = "Ayuda - Mantenimiento de Impuestos";
			HelpMessage = "HELPIMPUESTOS";
		}

        #region CreateFields
		protected override void CreateFields()
		{
            #region Campos del Formulario principal
            base.CreateFields();
	        
	        // Codigo is tied to the NEXT_IMPUESTO domain through FieldDomainNext. The three
	        // percentage fields below take a decimal zero, 0M, as their last argument.
	        FieldAdd("main", "Codigo", "DM_CODIGO_20", true, false, true).FieldDomainNext = "NEXT_IMPUESTO";
	        FieldAdd("main", "Nombre", "DM_NOMBRE_60", true, false);
	        FieldAdd("main", "PorImpuesto", "DM_PERCENT_2DEC", false, false, 0M);
	        FieldAdd("main", "PorRecargo", "DM_PERCENT_2DEC", false, false, 0M);
			// PorFicheRepas is declared here, but the grid gets no editor for it. Only
			// cImpuestos_Card shows it, and only in the French region.
			FieldAdd("main", "PorFicheRepas", "DM_PERCENT_2DEC", false, false, 0M);

            // The grid must be added first, because each text editor below looks it up by the name
            // Gr_Impuestos and passes it as its parent.
            EditorAdd("main", gsEnum.EditorKindEnum.Grid, "Gr_Impuestos", null, 50, 90, 700, 490, gsLanguaje.GetLanguajeString("Lista de Impuestos"), GetDataSourceFindById("main"), true, "");
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Codigo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Impuestos"), 50, 170, 70, gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
	        EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Nombre", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Impuestos"), 50, 210, 325, gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
	        EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Impuesto", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Impuestos"), 50, 210, 100, gsLanguaje.GetLanguajeString("% Impuesto"), GetDataSourceFindById("main").FieldCollectionFindByName("PorImpuesto"), "DM_PERCENT_2DEC");
	        EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Recargo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Impuestos"), 50, 210, 100, gsLanguaje.GetLanguajeString("% Recargo"), GetDataSourceFindById("main").FieldCollectionFindByName("PorRecargo"), "DM_PERCENT_2DEC");
            #endregion
		}
        #endregion

        #region ConnectionId.MAIN
        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();

            // Rows are sorted by Nombre, so the grid lists taxes in name order. The query id
            // "main" is the one the fields, editors and actions use.
            QueryAdd("main", "SELECT * FROM tm_Impuestos order by Nombre", "main");

            // The handler is attached after the base connection exists. A false result from it
            // comes with an error message and marks the delete as refused.
            GetDataSourceFindById("main").OnBeforeDelete += new gsGenericDataSource.DataTableActionBeforeHandler(cImpuestos_OnBeforeDelete);
        }
        #endregion

        #region CreateActions
        /// <summary>
        /// Cambiar is added with the Custom action kind. Its execution therefore reaches the Custom
        /// branch of gda_OnDataActionExecute, which picks it by the code "Cambiar".
        /// </summary>
        protected override void CreateActions()
        {
            base.CreateActions();

            // Crear las acciones por defecto
            CreateDefaultActions("main", "main");

            // Crear las acciones que faltan
            ActionAdd("main", 3, "Cambiar", "Cambiar", gsEnum.ToolBarAction.Custom, "main", pellaVo.WPF.gsCore.ToolBar_Cambiar);
        }
        #endregion

        #region CreateToolBar
        protected override void CreateToolBar()
        {
            base.CreateToolBar();
            // The grid starts at x 50 and is 700 wide, so it ends at 750; placing the toolbar at
            // 770 leaves a 20-unit gap to its right.
            CreateDefaultToolBar("main", "main", "main", 770, 90);

            // Particular
            GetDataToolBarFindById("main").Height = 400;
            GetDataToolBarFindById("main").Rows = 4;
            // This looks up the Cambiar action by name, so it relies on CreateActions having
            // already added it.
            ToolBarActionAdd("main", GetDataActionFindById("main").ActionCollectionFindByName("Cambiar"));
        }
        #endregion

        /// <summary>
        /// Reads the Codigo of the row about to be deleted and asks cQuestions.CanDeleteImpuesto
        /// whether it may go. TheMessage is shown only when permission is refused.
        /// </summary>
        private bool cImpuestos_OnBeforeDelete(object sender, DataRow rowchanged)
        {
            string TheMessage;

            bool Permiso = cQuestions.CanDeleteImpuesto(rowchanged.Field<string>("Codigo"), WindowParent, out TheMessage);

            if (!Permiso)
            {
                // Mensaje informativo
                new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Error, Message = TheMessage, StackTrace = "" }.Run(WindowParent);
                return false;
            }
            else
            { 
                return true;
            }
        }

        #region PageActions
        /// <summary>
        /// Insert and Edit open the card for the current data. Custom actions are picked by their
        /// code, and every other action goes to the base handler.
        /// </summary>
        public override void gda_OnDataActionExecute(gsAction gsA)
        {
            // Acciones
            switch (gsA.Action)
            {
                case gsEnum.ToolBarAction.Insert:
	                // Insertar
	                cImpuestos_Card NewCardAdd = new cImpuestos_Card(WindowParent);
	                NewCardAdd.CardCaption = gsLanguaje.GetLanguajeString("Insertar Impuesto");
	                NewCardAdd.CardKind = gsEnum.CardKind.Insert;

	                // Sharing DataSources makes the card edit the same main data source the grid
	                // shows, rather than a copy with its own query.
	                NewCardAdd.DataSources = DataSources;
                    NewCardAdd.CardParent = WindowParent;
	                NewCardAdd.CreateLayout("main");
	                break;
                case gsEnum.ToolBarAction.Edit:
	                // Modificar
	                cImpuestos_Card NewCardMod = new cImpuestos_Card(WindowParent);
	                NewCardMod.CardCaption=gsLanguaje.GetLanguajeString("Modificar Impuesto");
	                NewCardMod.CardKind=gsEnum.CardKind.Edit;
                    NewCardMod.CardParent=WindowParent;
	                NewCardMod.DataSources=DataSources;
	                NewCardMod.CreateLayout("main");
	                break;
                // Only the code "Cambiar" is handled here; any other custom code does nothing.
                case gsEnum.ToolBarAction.Custom:
	                switch (gsA.Codigo)
	                {
						case "Cambiar":
                        // Cambiar un impuesto
                        if (GetDataSourceFindById("main").DatabaseTable.BindingSource.Current != null)
                        { 
                            // Unlike the insert and edit cards, this card also gets
                            // DataSubscriptors.
                            cImpuestos_CardCambiar NewCardCambiar = new cImpuestos_CardCambiar(WindowParent);
                            NewCardCambiar.CardCaption = gsLanguaje.GetLanguajeString("Cambiar Impuesto");
                            NewCardCambiar.CardKind = gsEnum.CardKind.Custom;
                            NewCardCambiar.CardParent = WindowParent;
	                        NewCardCambiar.DataSources = DataSources;
                            NewCardCambiar.DataSubscriptors = DataSubscriptors;
                            NewCardCambiar.CreateLayout("main");
                            NewCardCambiar = null;
                        }
                        else
                        {
                            // With no current row there is no tax to work from, so only an error
                            // message is shown.
                            new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Error, Message = gsLanguaje.GetLanguajeString("No tiene ningún impuesto seleccionado."), StackTrace = "" }.Run(WindowParent);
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
        /// Returns false while the loaded table has fewer than one row. For example, after the last
        /// tax is deleted, Rows.Count is 0 and the message below blocks closing.
        /// </summary>
        public override bool CanClose()
        {
            // No se puede cerrar si no hay ningún impuesto creado
            if (GetDataSourceFindById("main").DatabaseTable.BindingSource.TheDataTable.Rows.Count <1)
            {
                new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Error, Message = gsLanguaje.GetLanguajeString("Debe crear como mínimo un impuesto."), StackTrace = "" }.Run(WindowParent);
                return false;
            }
            else
            {
                return true;
            }
        }
        #endregion
	}
}
