/*
 * Lays out the insert or edit card for one discount, with edit boxes for Codigo, Nombre,
 * Porcentaje and Importe and a combo box for Tipo. It declares no fields or query of its own:
 * every editor is bound by looking up a field of the "main" data source. The caller must therefore
 * assign DataSources before calling CreateLayout.
 */
using pellaVo;
using g = pellaVo.Abstract.gsAbstractCommon;
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.Persistence;
namespace EVTEREL
{
    class cVenta_Descuentos_Card : gsGenericData
    {
        public string WhereCondition;

		public cVenta_Descuentos_Card(object theParent) : base(null)
        {
		    this.WindowParent = theParent;
		    gsGenericDataKind = gsEnum.gsGenericDataKindEnum.Grid;
		    this.HelpCaption = "";
            this.HelpMessage = "";
		    this.CardHeight = 420;
		    this.CardWidth = 430;
    	}
		
		protected override void CreateFields()
        {
			base.CreateFields();
			this.EditorAdd("main", gsEnum.EditorKindEnum.Edit, "Ed_Codigo", null, 20, 80, 100, gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
			this.EditorAdd("main", gsEnum.EditorKindEnum.Edit, "Ed_Nombre", null, 20, 140, 350, gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
            // The combo uses the same DM_TIPO_DESCUENTO domain as the grid's Tipo column.
            this.EditorAdd("main", gsEnum.EditorKindEnum.ComboBox, "Ed_Tipo", null, 20, 200, 125, gsLanguaje.GetLanguajeString("Tipo Descuento"), GetDataSourceFindById("main").FieldCollectionFindByName("Tipo"), "DM_TIPO_DESCUENTO");
			// Ed_Impuesto and Ed_Recargo are bound to Porcentaje and Importe; the binding comes
			// from the field argument, not the editor name.
			this.EditorAdd("main", gsEnum.EditorKindEnum.Edit, "Ed_Impuesto", null, 20, 260, 125, gsLanguaje.GetLanguajeString("% Dto."), GetDataSourceFindById("main").FieldCollectionFindByName("Porcentaje"), "DM_PERCENT_2DEC");
			this.EditorAdd("main", gsEnum.EditorKindEnum.Edit, "Ed_Recargo", null, 220, 260, 125, gsLanguaje.GetLanguajeString("Imp. Dto."), GetDataSourceFindById("main").FieldCollectionFindByName("Importe"), "DM_MONEY");
		}
	}
}
