/*
 * Edits one differentiation in a 620 by 350 card that cDiferenciaciones opens for Insert and Edit
 * on main and hands its DataSources. The card declares no query and binds four edit boxes to the
 * main source's Codigo, Nombre, PosCodigo and PosCodBarra fields.
 */
using pellaVo.Data;
using static pellaVo.gsEnum;
using pellaVo.Persistence;

namespace EVTEREL
{
    public class cDiferenciaciones_Card : gsGenericData
    {
        public string WhereCondition;

        public cDiferenciaciones_Card(object theParent)
            : base(null)
        {
            WindowParent = theParent;

            this.gsGenericDataKind = gsGenericDataKindEnum.Grid;
            this.HelpCaption = "";
            this.HelpMessage = "";

            this.CardHeight = 350;
            this.CardWidth = 620;
        }

        protected override void CreateFields()
        {
            base.CreateFields();
            this.EditorAdd("main", EditorKindEnum.Edit, "Ed_Codigo", null, 20, 80, 100, pellaVo.gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
            this.EditorAdd("main", EditorKindEnum.Edit, "Ed_Nombre", null, 20, 140, 350, pellaVo.gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
            // The two position fields share the row at y 200, at x 20 and x 420, each 155 wide.
            this.EditorAdd("main", EditorKindEnum.Edit, "Ed_PosCodigo", null, 20, 200, 155, pellaVo.gsLanguaje.GetLanguajeString("Posición Código"), GetDataSourceFindById("main").FieldCollectionFindByName("PosCodigo"), "DM_CODIGO_20");
            this.EditorAdd("main", EditorKindEnum.Edit, "Ed_PosCodBarra", null, 420, 200, 155, pellaVo.gsLanguaje.GetLanguajeString("Posición Código Barras"), GetDataSourceFindById("main").FieldCollectionFindByName("PosCodBarra"), "DM_CODIGO_20");
        }
    }
}
