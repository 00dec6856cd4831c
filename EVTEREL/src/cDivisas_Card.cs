/*
 * Builds the card used to insert or edit one currency, sized 430 by 500. The list screen sets its
 * caption, kind, parent and DataSources, then calls CreateLayout("main"). CreateFields binds edit,
 * switch and image editors to the Codigo, Nombre, Conversion, Simbolo, Estado and Imagen fields of
 * that shared "main" data source.
 */
using System;
using pellaVo;
using pellaVo.Data;
using pellaVo.Abstract;

namespace EVTEREL
{
   internal class cDivisas_Card : gsGenericData
   {
      #region  ---- Campos ----  

      public String WhereCondition;
      
      #endregion
      
      #region  ---- Constructor ----  
      /// <summary>
      /// Stores the parent window and fixes the card size; help texts are left empty.
      /// </summary>
      public cDivisas_Card(Object theParent) : base(null)
      {
         WindowParent=theParent;     
         gsGenericDataKind=gsEnum.gsGenericDataKindEnum.Grid;
         HelpCaption="";
         HelpMessage="";
         CardHeight=500;
         CardWidth=430;
      
      } // cDivisas_Card

      #endregion

      // Crear la visión por defecto (Default) 
      protected override void CreateFields ()
      {   
         // Fields are looked up by name in the "main" data source, which the list screen assigns
         // through DataSources before CreateLayout.
         base.CreateFields();  

         base.EditorAdd("main",gsEnum.EditorKindEnum.Edit, "Ed_Codigo", null, 
                        20,80,100, 
                          gsLanguaje.GetLanguajeString("Código"), 
			          GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"),"DM_CODIGO_20");
			          							
         base.EditorAdd("main",gsEnum.EditorKindEnum.Edit, "Ed_Nombre", null, 
                        20,140,350, 
                          gsLanguaje.GetLanguajeString("Nombre"), 
			          GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"),"DM_NOMBRE_60");
			          							
         
         base.EditorAdd("main",gsEnum.EditorKindEnum.Edit, "Ed_Conversion", null,20,200,125,
                          gsLanguaje.GetLanguajeString("Conversión"),
                        GetDataSourceFindById("main").FieldCollectionFindByName("Conversion"),"DM_MONEY");
							
         
         base.EditorAdd("main",gsEnum.EditorKindEnum.Edit, "Ed_Simbolo", null, 
                        220,200,125, 
                         gsLanguaje.GetLanguajeString("Símbolo"),
                        GetDataSourceFindById("main").FieldCollectionFindByName("Simbolo"),"DM_NOMBRE_10");
			          
			          				
         // Estado is edited with a 130 by 40 switch rather than a text box.
         base.EditorAdd("main",gsEnum.EditorKindEnum.Switch, "Ed_Estado", null, 
                        220,86,130,40, 
                          gsLanguaje.GetLanguajeString("Estado"), 
			          GetDataSourceFindById("main").FieldCollectionFindByName("Estado"),"DM_ESTADO"); 			          							

	     // Image editor of 155 by 150 for Imagen.
	     base.EditorAdd("main",gsEnum.EditorKindEnum.Image, "Ed_Imagen",null, 
                        20,260,155,150, 
			          gsLanguaje.GetLanguajeString("Imagen"),
			          GetDataSourceFindById("main").FieldCollectionFindByName("Imagen"),"DM_IMAGEN");
			          
	     // Gives the image editor "divisas" as its DefaultSection.
	     GetDataViewFindById("main").EditorCollectionFindByName("Ed_Imagen").DefaultSection="divisas"; 

      } // CreateFields       

   }  // class
   
}
