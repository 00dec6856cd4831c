/*
 * Card for inserting or editing one tax. cImpuestos sets its caption, kind, parent and shared
 * DataSources before calling CreateLayout. The card declares no fields and no query of its own, so
 * its editors bind by name to the fields of that page's main data source.
 */
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.Persistence;
using pellaVo.WPF;

namespace EVTEREL
{
	internal class cImpuestos_Card : gsGenericData
	{
        // Sentencias asociadas a la Página
		public string WhereCondition;

        // Constructor
		public cImpuestos_Card(object theParent): base(null)
		{
			WindowParent = theParent;
			gsGenericDataKind = gsEnum.gsGenericDataKindEnum.Grid;
			HelpCaption = "";
			HelpMessage = "";
            // Editors sit in rows at y 80, 140 and 200. The French region adds a row at y 260, so
            // the card grows by 60, from 350 to 410.
            if (cCore.IsRegionFrancia() == false)
            {
			    CardHeight = 350;
            }
            else
            {
                CardHeight = 410;
            }
			CardWidth = 430;
		}

        // Crea los campos/variables asociados al objeto
		protected override void CreateFields()
		{
            base.CreateFields();

            // FieldCollectionFindByName needs the main data source from the shared DataSources to
            // be present already, because this card adds no fields itself.
            EditorAdd("main", gsEnum.EditorKindEnum.Edit, "Ed_Codigo", null, 20, 80, 100, gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
            EditorAdd("main", gsEnum.EditorKindEnum.Edit, "Ed_Nombre", null, 20, 140, 350, gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
            EditorAdd("main", gsEnum.EditorKindEnum.Edit, "Ed_Impuesto", null, 20, 200, 125, gsLanguaje.GetLanguajeString("% Impuesto"), GetDataSourceFindById("main").FieldCollectionFindByName("PorImpuesto"), "DM_PERCENT_2DEC");
            EditorAdd("main", gsEnum.EditorKindEnum.Edit, "Ed_Recargo", null, 220, 200, 125, gsLanguaje.GetLanguajeString("% Recargo"), GetDataSourceFindById("main").FieldCollectionFindByName("PorRecargo"), "DM_PERCENT_2DEC");
			// The Fiche Repas percentage is editable only in the French region. Elsewhere the
			// field keeps whatever value it already has.
			if (cCore.IsRegionFrancia() == true)
			{
				EditorAdd("main", gsEnum.EditorKindEnum.Edit, "Ed_FicheRepas", null, 20, 260, 125, gsLanguaje.GetLanguajeString("% Fiche Repas"), GetDataSourceFindById("main").FieldCollectionFindByName("PorFicheRepas"), "DM_PERCENT_2DEC");
			}
		}

        #region CreateDataConnection
        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();
        }
        #endregion
	}
}
