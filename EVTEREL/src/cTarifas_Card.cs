/*
 * Builds the edit card for one tarifa record. It is a grid-kind generic data form with a fixed
 * size of 620 by 360. Its five editors are bound to the Codigo, Estado, Nombre, Tipo and Impuesto
 * fields of the "main" data source, and each editor names a domain such as DM_TIPO_TARIFA.
 */
using System.Windows;
using System.Windows.Controls;


using pellaVo;
using pellaVo.Data;
using pellaVo.WPF;
using pellaVo.Abstract;
using pellaVo.Persistence;
using pellaVo.Devices;

using System.Windows.Threading;
using System.Collections.Concurrent;

namespace EVTEREL
{
    public class cTarifas_Card : gsGenericData
    {
        public string WhereCondition;

        public cTarifas_Card(object theParent)
            : base(null)
        {
            WindowParent = theParent;
            gsGenericDataKind = pellaVo.gsEnum.gsGenericDataKindEnum.Grid;
            HelpCaption = "";
            HelpMessage = "";
            CardHeight = 360;
            CardWidth = 620;
        }

        protected override void CreateFields()
        {
            base.CreateFields();
            
            EditorAdd("main", gsEnum.EditorKindEnum.Edit, "Ed_Codigo", null, 20, 80, (int)100, gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
            // Ed_Visible is a switch bound to the Estado field, and Ed_TipoIva below is bound to
            // Impuesto. Editor names do not match their field names, so a lookup by field must use
            // Estado and Impuesto.
            EditorAdd("main", gsEnum.EditorKindEnum.Switch, "Ed_Visible", null, 220, 86, (int)(130), 40, gsLanguaje.GetLanguajeString("Estado"), GetDataSourceFindById("main").FieldCollectionFindByName("Estado"), "DM_ESTADO");
            EditorAdd("main", gsEnum.EditorKindEnum.Edit, "Ed_Nombre", null, 20, 140, (int)350, gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
            EditorAdd("main", gsEnum.EditorKindEnum.ComboBox, "Ed_Tipo", null, 400, 140, 130, 50, gsLanguaje.GetLanguajeString("Tipo"), GetDataSourceFindById("main").FieldCollectionFindByName("Tipo"), "DM_TIPO_TARIFA");
            EditorAdd("main", gsEnum.EditorKindEnum.ComboBox, "Ed_TipoIva", null, 400, 200, 130, 50, gsLanguaje.GetLanguajeString("Tipo Iva"), GetDataSourceFindById("main").FieldCollectionFindByName("Impuesto"), "DM_IVA_TARIFAS");
         }
    }
}
