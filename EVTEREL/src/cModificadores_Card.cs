/*
 * Defines the grid-kind edit card for records of the "main" data source, 620 by 350, with one
 * editor for the code and one for the name.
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
	public class cModificadores_Card : gsGenericData
	{
		public string WhereCondition;

		public cModificadores_Card(object theParent) : base(null)
		{
			this.WindowParent = theParent;

			this.gsGenericDataKind = gsGenericDataKindEnum.Grid;
			this.HelpCaption = "";
			this.HelpMessage = "";
			this.CardHeight = 350;
			this.CardWidth = 620;
		}


		protected override void CreateFields()
		{
			// Base fields are set up first, and both editors bind to fields looked up by name in
			// "main".
			base.CreateFields();

			this.EditorAdd("main", EditorKindEnum.Edit, "Ed_Codigo", null, 20, 80, 100, gsLanguaje.GetLanguajeString("Código"), base.GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
			this.EditorAdd("main", EditorKindEnum.Edit, "Ed_Nombre", null, 20, 140, 350, gsLanguaje.GetLanguajeString("Nombre"), base.GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
		}
	}
}
