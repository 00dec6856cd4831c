/*
 * Defines a card form for one family record of the "main" source. The constructor sets the window
 * parent, grid kind and a 620 by 350 card size. CreateFields lays out editors for code,
 * visibility, image and name, then ties the image editor's color to the Color field.
 */
using System.Windows;
using System.Windows.Controls;
using pellaVo;
using pellaVo.Persistence;
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.Nano;

namespace EVTEREL
{
    public class cFamilias_Card : gsGenericData
    {
        public string WhereCondition;
              
        /// <summary>
        /// Unlike the listing forms, it builds no page of its own; theParent only becomes
        /// WindowParent.
        /// </summary>
        public cFamilias_Card(object theParent) : base(null)
        {
            base.WindowParent = theParent;
            
            gsGenericDataKind = gsEnum.gsGenericDataKindEnum.Grid;
            HelpCaption = "";
            HelpMessage = "";
            CardHeight = 350;
            CardWidth = 620;
        }
        protected override void CreateFields()
        {            
            base.CreateFields();

            EditorAdd("main", gsEnum.EditorKindEnum.Edit, "Ed_Codigo", null, 20, 80, 100, gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
            EditorAdd("main", gsEnum.EditorKindEnum.Switch, "Ed_Visible", null, 220, 86, 130, 40, gsLanguaje.GetLanguajeString("Visible"), GetDataSourceFindById("main").FieldCollectionFindByName("Visible"), "DM_FAMILIAVISIBLE");
            EditorAdd("main", gsEnum.EditorKindEnum.Image, "Ed_Imagen", null, 420, 80, 155, 150, gsLanguaje.GetLanguajeString("Imagen"), GetDataSourceFindById("main").FieldCollectionFindByName("Imagen"), "DM_IMAGEN");
            EditorAdd("main", gsEnum.EditorKindEnum.Edit, "Ed_Nombre", null, 20, 140, 350, gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");

            // Color has no editor of its own; the image editor shows it through FieldColor.
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Imagen").FieldColor = GetDataSourceFindById("main").FieldCollectionFindByName("Color");
        }
    }
}
