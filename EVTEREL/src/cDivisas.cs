/*
 * Builds the currency management screen on gsGenericData, hosted inside an assistant page that
 * replaces whatever the parent canvas held. CreateDataConnection loads tm_Divisas into the "main"
 * data source, and CreateFields binds two views to it: "main" shows currencies as a grid of
 * buttons, and "grid" shows them in a grid with text editors. Each view has a button that switches
 * to the other through a ChangeView action registered in CreateActions. Each view also has a
 * default-currency combo that writes the CLNT/DIVISA config entry and DivisaActual. Run reloads
 * that value into the active view's combo, CanClose refuses to close while it is empty, and the
 * Insert and Edit actions open a cDivisas_Card that shares this screen's DataSources.
 */
using System;
using System.Diagnostics;

using pellaVo;
using pellaVo.Data;
using pellaVo.Abstract;
using pellaVo.Persistence;

namespace EVTEREL
{
   internal class cDivisas : gsGenericData
   {
      /// <summary>
      /// Page that frames the screen; the constructor makes its content canvas the Parent of every
      /// editor.
      /// </summary>
      protected pAsistentePage pAP;
      
      /// <summary>
      /// One default-currency combo per view ("main" and "grid"); both handlers write the same
      /// config entry and the same DivisaActual.
      /// </summary>
      private gsEditor Ed_DivisaPorDefecto;
      private gsEditor Ed_DivisaPorDefecto1;
      
      /// <summary>
      /// Code of the default currency; empty means none is chosen. Run fills it from config only
      /// while it is empty, and CanClose blocks closing while it stays empty.
      /// </summary>
      public string DivisaActual="";
      

      #region  ---- Constructor ----       
       /// <summary>
       /// theParent is cast directly to Canvas, so any other type throws InvalidCastException; base
       /// receives null and Parent is set below instead.
       /// </summary>
       public cDivisas(Object theParent) : base(null)
      {
         pAP=new pAsistentePage();
         // Caption and FrameOwner are set between BeginInit and EndInit so the page applies them
         // as one initialisation.
         pAP.BeginInit();
         pAP.Caption=gsLanguaje.GetLanguajeString("Gestión de Divisas");
	     pAP.FrameOwner=(System.Windows.Controls.Canvas) theParent;
         pAP.EndInit();
         // Editors created later go into the page's content canvas; the parent canvas is then
         // emptied and holds only the page.
         Parent=pAP._ContentCanvas;  
         
        ((System.Windows.Controls.Canvas) theParent).Children.Clear();
        ((System.Windows.Controls.Canvas) theParent).Children.Add(pAP);
         
        // Marks this screen as the grid kind of generic data screen.
        gsGenericDataKind=gsEnum.gsGenericDataKindEnum.Grid;
        HelpCaption="Ayuda - Gestión de Divisas";
        HelpMessage="HELPDIVISAS";
             
      } // cDivisas
      #endregion
      
      #region "Main Functions"
  
     /// <summary>
     /// Defines the six tm_Divisas fields on "main", then the editors of both views, wiring each
     /// view's combo handler and view-switch button.
     /// </summary>
     protected override void CreateFields()
     {
       base.CreateFields();
       // Codigo is the only field given the extra true flag and a FieldDomainNext of
       // "NEXT_DIVISA".
       base.FieldAdd("main", "Codigo", "DM_CODIGO_20", true, false, true).FieldDomainNext="NEXT_DIVISA";
       base.FieldAdd("main", "Nombre", "DM_NOMBRE_60", true, false);
       base.FieldAdd("main", "Conversion", "DM_MONEY", true, false);
       // Simbolo, Estado and Imagen pass one more argument (a single space, "A" and "empty.png").
       base.FieldAdd("main", "Simbolo", "DM_NOMBRE_10", true, false," " );
       base.FieldAdd("main", "Estado", "DM_ESTADO", true, false,"A");
       base.FieldAdd("main", "Imagen", "DM_IMAGEN", true, false, "empty.png");

       // Button grid at 50,130, 700 by 470, bound to the whole "main" data source; the editor is
       // looked up by name right after.
       base.EditorAdd("main",gsEnum.EditorKindEnum.ButtonsGrid,"Grv_Divisas", null, 
                      50,130,700,470, 
                      gsLanguaje.GetLanguajeString("Lista de Divisas"), 
                      GetDataSourceFindById("main"),true,"");
       
        // Editor De Tipo Rejilla
       
       gsEditor edit=GetDataViewFindById("main").EditorCollectionFindByName("Grv_Divisas");
       
       edit.GridOrderMode=gsEnum.gsGridOrderModeEnum.Order;
       edit.GridItemsType="Button";
       
       edit.GridCellsCanDecreaseSize=true;
       edit.GridCellsCanIncreaseSize=true;
       
       // Lays the items out 6 columns by 4 rows, each 100 by 100, with cells allowed to shrink or
       // grow.
       edit.GridCols=6;
       edit.GridRows=4;
       
       edit.GridItemsWidth = 100;
       edit.GridItemsHeight = 100;
       
       edit.ButtonsGridMode = gsEnum.ButtonsGridModeEnum.SelectionONEPLUS;
       
       // Each button takes its code from Codigo, picture from Imagen, selected state from Estado
       // and text from Nombre; with FieldOrder null, no field orders the buttons.
       edit.FieldCodigo=GetDataSourceFindById("main").FieldCollectionFindByName("Codigo");
       edit.FieldImage=GetDataSourceFindById("main").FieldCollectionFindByName("Imagen");
       edit.FieldOrder=null;
       edit.FieldSelected=GetDataSourceFindById("main").FieldCollectionFindByName("Estado");
       edit.FieldTexto=GetDataSourceFindById("main").FieldCollectionFindByName("Nombre");
       
       // Editor Combo Divisa principal
       base.EditorAdd("main",gsEnum.EditorKindEnum.ComboBox, "Ed_DivisaPorDefecto", null, 
                      220,75,150, 
                      gsLanguaje.GetLanguajeString("Divisa por defecto:"), 
                      (gsField)null,"DM_DIVISAS");
                      
       // The reference is kept so Run can push DivisaActual into this combo when the "main" view
       // runs.
       Ed_DivisaPorDefecto=GetDataViewFindById("main").EditorCollectionFindByName("Ed_DivisaPorDefecto"); 
       Ed_DivisaPorDefecto.OnCurrentValueChanged+=new gsEditor.CurrentValueChangedHandler(Ed_DivisaPorDefecto_OnCurrentValueChanged);  
       
       // Editor Botón Ir a la vista de Rejilla
       base.EditorAdd("main",gsEnum.EditorKindEnum.Button,"Bt_ButtonGrid", null, 
                      50,90,100,30, gsLanguaje.GetLanguajeString("Vista Rejilla"), 
                      GetDataSourceFindById("main"),true,"");
                      
       // Clicking runs the ButtonGrid action from CreateActions, which changes the view to "grid".
       GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonGrid").ActionOnClick=GetDataActionFindById(
                                                                   "main").ActionCollectionFindByName("ButtonGrid");

       // Editor De Tipo Grid
       base.EditorAdd("grid",
                      gsEnum.EditorKindEnum.Grid,
                      "Gr_Divisas",
                      null, 
                      50,130,700,470, 
                      gsLanguaje.GetLanguajeString("Lista de Divisas"), 
                      GetDataSourceFindById("main"),true,"");

     
       
       // Text editors for the "grid" view take the Gr_Divisas editor as their parent and are each
       // bound to one "main" field and its domain.
       base.EditorAdd("grid",
                      gsEnum.EditorKindEnum.Text,
                      "Ed_Codigo",
                      GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Divisas"), 
                      50,170,70, 
                      gsLanguaje.GetLanguajeString("Código"), 
		              GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"),
		              "DM_CODIGO_20");
       
       base.EditorAdd("grid",gsEnum.EditorKindEnum.Text,"Ed_Nombre", GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Divisas"), 
                      50,210,325, 
                      gsLanguaje.GetLanguajeString("Nombre"), 
                      GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"),"DM_NOMBRE_60");
       
       
       base.EditorAdd("grid",gsEnum.EditorKindEnum.Text,"Ed_Conversion", GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Divisas"), 
                      50,210,100, 
                      gsLanguaje.GetLanguajeString("Conversión"), 
                      GetDataSourceFindById("main").FieldCollectionFindByName("Conversion"),"DM_MONEY");

       base.EditorAdd("grid",gsEnum.EditorKindEnum.Text,"Ed_Simbolo", GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Divisas"), 
                      50,210,100, 
                      gsLanguaje.GetLanguajeString("Símbolo"), 
                      GetDataSourceFindById("main").FieldCollectionFindByName("Simbolo"),"DM_NOMBRE_10");
       
       
       
       base.EditorAdd("grid",gsEnum.EditorKindEnum.Text,"Ed_Estado", GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Divisas"), 
                      50,210,100, 
                      gsLanguaje.GetLanguajeString("Estado"), 
                      GetDataSourceFindById("main").FieldCollectionFindByName("Estado"),"DM_ESTADO");


       base.EditorAdd("grid",gsEnum.EditorKindEnum.Text,"Ed_Imagen", GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Divisas"), 
                      50,210,100, 
                      gsLanguaje.GetLanguajeString("Imagen"), 
		      GetDataSourceFindById("main").FieldCollectionFindByName("Imagen"), "DM_IMAGEN");
       
       // Editor Botón Ir a la vista de Botones
       base.EditorAdd("grid",gsEnum.EditorKindEnum.Button,"Bt_ButtonGridView", null, 
                      50,90,100,30, gsLanguaje.GetLanguajeString("Vista Botones"), 
                      GetDataSourceFindById("main"), true, "");
       
       // Editor Combo Divisa principal
       base.EditorAdd("grid",gsEnum.EditorKindEnum.ComboBox, "Ed_DivisaPorDefecto1", null, 
                      220,75,150, 
                      "Divisa por defecto:", 
                      (gsField)null,
                      "DM_DIVISAS");
       
       // Kept so Run can set it when any view other than "main" runs.
       Ed_DivisaPorDefecto1=GetDataViewFindById("grid").EditorCollectionFindByName("Ed_DivisaPorDefecto1"); 
       
       Ed_DivisaPorDefecto1.OnCurrentValueChanged+=new gsEditor.CurrentValueChangedHandler(Ed_DivisaPorDefecto1_OnCurrentValueChanged);              
       
       // Clicking runs ButtonGridView, which changes the view back to "main".
       GetDataViewFindById("grid").EditorCollectionFindByName("Bt_ButtonGridView").ActionOnClick=GetDataActionFindById(   
                                             "grid").ActionCollectionFindByName("ButtonGridView");
       
       
     } // CreateFields
     
     
     /// <summary>
     /// A null selection deletes CLNT/DIVISA and clears DivisaActual. Otherwise the value is cast
     /// to String and stored in both, so choosing "X" sets the config to "X" and lets CanClose
     /// pass. An empty string is stored as-is and still blocks closing.
     /// </summary>
     private void Ed_DivisaPorDefecto_OnCurrentValueChanged(object sender, Object value)
     {
         if (value==null)
         {
             gsConfigData.DelConfig("CLNT","DIVISA");
             DivisaActual="";
             return;
         }
         
         gsConfigData.SetConfig("CLNT","DIVISA",(String) value);
         DivisaActual=(String) value;

     }
     
     /// <summary>
     /// Same logic as the "main" combo handler, so a choice made in either view is what Run later
     /// shows in both.
     /// </summary>
     private void Ed_DivisaPorDefecto1_OnCurrentValueChanged(object sender, Object value)
     {
         if (value==null)
         {
             gsConfigData.DelConfig("CLNT","DIVISA");
             DivisaActual="";
             return;
         }
         
         gsConfigData.SetConfig("CLNT","DIVISA",(String) value);
         DivisaActual=(String) value;

     }
          
     protected override void CreateDataConnection() 
     {
       // Execute the generic data connection component routine.
       base.CreateDataConnection();
       // Rows come ordered by Nombre; TableName names the table behind the "main" data source.
       base.QueryAdd("main","SELECT * FROM tm_Divisas order by Nombre","main");
       GetDataSourceFindById("main").TableName="tm_Divisas";
       
     } // CreateDataConnection
     
     protected override void CreateActions()
     {
         base.CreateActions();
         // Adds the standard actions for "main", including the Insert and Edit that
         // gda_OnDataActionExecute handles.
         base.CreateDefaultActions("main","main");
         // Each view gets one ChangeView action naming the other view as its target, so the two
         // buttons toggle between "main" and "grid".
         base.ActionAdd("main",0,"ButtonGrid","ButtonGrid",gsEnum.ToolBarAction.ChangeView,"grid");
         
         base.ActionAdd("grid",0,"ButtonGridView","ButtonGridView",gsEnum.ToolBarAction.ChangeView,"main");

     } // CreateActions
   
     protected override void CreateToolBar()
     {
       base.CreateToolBar();
       // Both toolbars use the same "main" arguments and the same position, 770,130.
       base.CreateDefaultToolBar("main","main","main",770,130);
       
       base.CreateDefaultToolBar("grid","main","main",770,130);
       
     } // CreateToolBar
     
      
     /// <summary>
     /// The result of base.Run is ignored and true is always returned. Config is read only when
     /// DivisaActual is empty, so a choice made this session is not overwritten. id "main" sets the
     /// button view's combo; any other id sets the grid view's combo.
     /// </summary>
     protected override bool? Run(string id)
     {
       base.Run(id);
       if (DivisaActual=="")
       {
           DivisaActual=gsConfigData.GetConfig("CLNT","DIVISA");

       }
       
       if (id=="main")
          Ed_DivisaPorDefecto.SetCurrentValue( DivisaActual);
       else
          Ed_DivisaPorDefecto1.SetCurrentValue( DivisaActual);
       
       return true;
         
     }
    #endregion

    #region "Events routine" 
     
    public override void gda_OnDataActionExecute(gsAction gsA)
     {
        // Insert and Edit open a currency card; every other action goes to the base handler.
        switch (gsA.Action)
        {
            case gsEnum.ToolBarAction.Insert:
               {
                  // The card gets this window as its parent and this screen's DataSources object,
                  // and its properties are set before CreateLayout("main") builds it.
                  cDivisas_Card cardInsertar=new cDivisas_Card(WindowParent);
                  cardInsertar.CardCaption=gsLanguaje.GetLanguajeString("Insertar Divisa");
                  cardInsertar.CardKind=gsEnum.CardKind.Insert; 
                  cardInsertar.CardParent=WindowParent;
                  cardInsertar.DataSources= DataSources;
                  cardInsertar.CreateLayout("main");
                 
                  break;
               }
            // Same card set up in Edit mode, differing only in caption and CardKind.
            case gsEnum.ToolBarAction.Edit:
               {
                  cDivisas_Card cardModificar=new cDivisas_Card(WindowParent);
                  cardModificar.CardCaption=gsLanguaje.GetLanguajeString("Modificar Divisa");
                  cardModificar.CardKind=gsEnum.CardKind.Edit; 
                  cardModificar.CardParent=WindowParent;
                  cardModificar.DataSources= DataSources;
                  cardModificar.CreateLayout("main");
                  break;
               }
             default:
                base.gda_OnDataActionExecute(gsA);
                break;
         }
      } // gda_OnDataActionExecute
   
   
     /// <summary>
     /// Returns false and shows an information message while no default currency is set; otherwise
     /// closing is allowed.
     /// </summary>
     public override bool CanClose()
     {
         if (DivisaActual=="")
         {
             // Mostrar el mensaje de que falta seleccionar la divisa principal
             gsAbstractMessage msg=new gsAbstractMessage(WindowParent);
             msg.Kind=gsMessage.MensajeKind.Information; // MENSAJE_INFO
             msg.Message=gsLanguaje.GetLanguajeString("Debe seleccionar primero la divisa principal.");
             msg.StackTrace="";
             msg.Run(WindowParent);

             return false;
         }
         
         return true;
         
     }  
     #endregion           
   }  // class
}  // namespace
