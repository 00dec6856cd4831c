/*
 * Defines the edit card for records of the "valores" data source. It is a grid-kind card of 520 by
 * 420 with a code editor, a name editor and a lookup that links each value to a modifier.
 */
using System.Windows;
using System.Windows.Controls;

using pellaVo;
using static pellaVo.gsEnum;
using pellaVo.Data;
using pellaVo.Abstract;
using pellaVo.Persistence;

namespace EVTEREL
{	
	public class cModificadoresValores_Card : gsGenericData
	{
		public string WhereCondition;

		public cModificadoresValores_Card(object theParent) : base(null)
		{
			this.WindowParent = theParent;

			this.gsGenericDataKind = gsGenericDataKindEnum.Grid;
			this.HelpCaption = "";
			this.HelpMessage = "";
			this.CardHeight = 420;
			this.CardWidth = 520;
		}


		protected override void CreateFields()
		{
			// Base fields are set up first, and the three editors are added after them.
			base.CreateFields();

			this.EditorAdd("valores", EditorKindEnum.Edit, "Ed_Codigo", null, 20, 80, 100, gsLanguaje.GetLanguajeString("Código"), base.GetDataSourceFindById("valores").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
			this.EditorAdd("valores", EditorKindEnum.Edit, "Ed_Nombre", null, 20, 140, 350, gsLanguaje.GetLanguajeString("Nombre"), base.GetDataSourceFindById("valores").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
			// A lookup rather than a plain edit, bound to Codigo_Modificador with the
			// DM_MODIFICADORES domain.
			this.EditorAdd("valores", EditorKindEnum.Lookup, "Ed_Propiedad", null, 20, 200, 125, gsLanguaje.GetLanguajeString("Modificador"), base.GetDataSourceFindById("valores").FieldCollectionFindByName("Codigo_Modificador"), "DM_MODIFICADORES");
		}
	}
}
