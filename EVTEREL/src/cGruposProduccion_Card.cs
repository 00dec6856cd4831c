/*
 * Builds the insert and edit card for a production group, which cGruposProduccion opens after
 * assigning that screen's DataSources to it. CreateFields adds only editors: Codigo and Nombre as
 * text boxes, and the six kitchen printer fields as switches laid out in two columns of three.
 * Every editor is bound by name to a field of the "main" source.
 */
using pellaVo;
using pellaVo.Abstract;
using static pellaVo.gsEnum;
using pellaVo.Persistence;
using pellaVo.Data;
using System.Windows.Controls;
using System.Xml.Serialization;
using System.Windows;

namespace EVTEREL
{
    class cGruposProduccion_Card : gsGenericData
    {
        public string WhereCondition;

        // Constructor de la Clase
        public cGruposProduccion_Card(object theParent) : base(null)
        {
            // The card keeps the window it was opened from; the caller also sets CardParent to
            // that same object.
            WindowParent = theParent;
            // Asignación de ciertas propiedades
            gsGenericDataKind = gsGenericDataKindEnum.Grid;

            HelpCaption = "";
            HelpMessage = "";

            // The card is 510 wide and 500 high. The switch columns start at x 20 and 255 and are
            // each 225 wide, so the right column ends at 480, inside the card width.
            CardHeight = 500;
            CardWidth = 510;
        }

        protected override void CreateFields()
        {
            // No fields are declared here. The lookups below need "main" to already hold Codigo,
            // Nombre and Impresora1 to Impresora6, which the listing screen declares on the
            // DataSources it passes in.
            base.CreateFields();

            #region ************* Desktop Form Design ***************
            EditorAdd("main", EditorKindEnum.Edit, "Ed_Codigo", (gsEditor)null, 20, 80, 100, gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
            EditorAdd("main", EditorKindEnum.Edit, "Ed_Nombre", (gsEditor)null, 20, 140, 350, gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
            
            // Printers 1 to 3 fill the left column at y 220, 280 and 340, spaced 60 pixels apart;
            // printers 4 to 6 repeat those rows in the right column.
            EditorAdd("main", EditorKindEnum.Switch, "Ed_Cocina1", (gsEditor)null, 20, 220, 225, 40, gsLanguaje.GetLanguajeString("Impresora de Cocina 1"), GetDataSourceFindById("main").FieldCollectionFindByName("Impresora1"), "DM_COCINA1");
            EditorAdd("main", EditorKindEnum.Switch, "Ed_Cocina2", (gsEditor)null, 20, 280, 225, 40, gsLanguaje.GetLanguajeString("Impresora de Cocina 2"), GetDataSourceFindById("main").FieldCollectionFindByName("Impresora2"), "DM_COCINA2");
            EditorAdd("main", EditorKindEnum.Switch, "Ed_Cocina3", (gsEditor)null, 20, 340, 225, 40, gsLanguaje.GetLanguajeString("Impresora de Cocina 3"), GetDataSourceFindById("main").FieldCollectionFindByName("Impresora3"), "DM_COCINA3");

            EditorAdd("main", EditorKindEnum.Switch, "Ed_Cocina4", (gsEditor)null, 255, 220, 225, 40, gsLanguaje.GetLanguajeString("Impresora de Cocina 4"), GetDataSourceFindById("main").FieldCollectionFindByName("Impresora4"), "DM_COCINA4");
            EditorAdd("main", EditorKindEnum.Switch, "Ed_Cocina5", (gsEditor)null, 255, 280, 225, 40, gsLanguaje.GetLanguajeString("Impresora de Cocina 5"), GetDataSourceFindById("main").FieldCollectionFindByName("Impresora5"), "DM_COCINA5");
            EditorAdd("main", EditorKindEnum.Switch, "Ed_Cocina6", (gsEditor)null, 255, 340, 225, 40, gsLanguaje.GetLanguajeString("Impresora de Cocina 6"), GetDataSourceFindById("main").FieldCollectionFindByName("Impresora6"), "DM_COCINA6");
            #endregion

        }
    }
}
