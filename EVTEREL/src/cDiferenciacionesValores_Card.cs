/*
 * Edits one differentiation value in a card that cDiferenciaciones opens for Insert and Edit and
 * hands its DataSources. The card therefore defines no query of its own and binds five editors to
 * the valores source. ManuallyCreateComponents hooks a before-post check on that source, and
 * ManuallyDestroyComponents unhooks it. The check requires both suffixes and rejects a suffix that
 * another value of the same differentiation already uses, querying the database once per suffix.
 */
using System;
using System.Linq;
using pellaVo.Data;
using static pellaVo.gsEnum;
using pellaVo.Persistence;
using pellaVo.Abstract;
using System.Data;

namespace EVTEREL
{
    public class cDiferenciacionesValores_Card : gsGenericData
    {
        public string WhereCondition;

        /// <summary>
        /// Keeps theParent only as WindowParent, which owns the error messages. Unlike the list
        /// page it builds no page of its own, and the card is 520 wide and 420 high.
        /// </summary>
        public cDiferenciacionesValores_Card(object theParent)
            : base(null)
        {
            WindowParent = theParent;

            this.gsGenericDataKind = gsGenericDataKindEnum.Grid;
            this.HelpCaption = "";
            this.HelpMessage = "";

            this.CardHeight = 420;
            this.CardWidth = 520;
        }

        protected override void CreateFields()
        {
            base.CreateFields();
            this.EditorAdd("valores", EditorKindEnum.Edit, "Ed_Codigo", null, 20, 80, 100, pellaVo.gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("valores").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
            this.EditorAdd("valores", EditorKindEnum.Edit, "Ed_Nombre", null, 20, 140, 350, pellaVo.gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("valores").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
            // Codigo_Diferenciacion is chosen with a lookup editor of domain DM_DIFERENCIACIONES,
            // unlike the plain edit boxes around it.
            this.EditorAdd("valores", EditorKindEnum.Lookup, "Ed_Propiedad", null, 20, 200, 125, pellaVo.gsLanguaje.GetLanguajeString("Diferenciación"), GetDataSourceFindById("valores").FieldCollectionFindByName("Codigo_Diferenciacion"), "DM_DIFERENCIACIONES");
            this.EditorAdd("valores", EditorKindEnum.Edit, "Ed_Extender_Articulo", null, 20, 260, 125, pellaVo.gsLanguaje.GetLanguajeString("Sufijo Artículo"), GetDataSourceFindById("valores").FieldCollectionFindByName("Extender_Articulo"), "DM_CODIGO_20");
            this.EditorAdd("valores", EditorKindEnum.Edit, "Ed_Externder_CodBarras", null, 220, 260, 125, pellaVo.gsLanguaje.GetLanguajeString("Sufijo Cod. Barras"), GetDataSourceFindById("valores").FieldCollectionFindByName("Extender_CodBarras"), "DM_CODIGO_20");
        }

        protected override void ManuallyCreateComponents()
        {
            base.ManuallyCreateComponents();
            GetDataSourceFindById("valores").OnBeforePost += new gsGenericDataSource.DataTableActionBeforeHandler(cDiferenciacionesValores_Card_OnBeforePost);            
        }

        /// <summary>
        /// Removing a newly built delegate works because delegates compare equal by target and
        /// method. Any exception from the removal is swallowed, so base.ManuallyDestroyComponents
        /// still runs.
        /// </summary>
        protected override void ManuallyDestroyComponents()
        {
            try
            {
                GetDataSourceFindById("valores").OnBeforePost -= new gsGenericDataSource.DataTableActionBeforeHandler(cDiferenciacionesValores_Card_OnBeforePost);
            }
            catch { }
            base.ManuallyDestroyComponents();
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal: O'Neil becomes
        /// O''Neil. A null stays null, and concatenating null adds nothing, so the literal becomes
        /// ''.
        /// </summary>
        private static string QuoteSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Runs before the valores source posts a row. It returns false after an error message to
        /// refuse the post, and true to let it go on. It reads the row from BindingSource.Current,
        /// not from rowchanged. A suffix counts as missing only when it is null or exactly empty,
        /// so a suffix of spaces passes.
        /// </summary>
        bool cDiferenciacionesValores_Card_OnBeforePost(object sender, DataRow rowchanged)
        {
            if (GetDataSourceFindById("valores").DatabaseTable.BindingSource.Current.Field<string>("Extender_Articulo") == "" ||  GetDataSourceFindById("valores").DatabaseTable.BindingSource.Current.Field<string>("Extender_Articulo") == null
                || GetDataSourceFindById("valores").DatabaseTable.BindingSource.Current.Field<string>("Extender_CodBarras") == "" || GetDataSourceFindById("valores").DatabaseTable.BindingSource.Current.Field<string>("Extender_CodBarras") == null)
            {
                gsAbstractMessage eMessage = new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Error, Message = pellaVo.gsLanguaje.GetLanguajeString("Ha de introducir el Sufijo del Artículo y el Sufijo del Código de Barras."), StackTrace = "" };
                eMessage.Run(WindowParent);
                return false;
            }
            else
            {
                //Comprobamos que no existe un sufijo de artículo igual
                gsGenericDataSource gs = new gsGenericDataSource(WindowParent);
                gs.ConnectionId = "main";
                // Counts the other values (those whose Codigo differs from the current one) of the
                // same differentiation with the same article suffix. Leaving out the row's own
                // Codigo lets an unchanged record be saved again. For example, editing ROJO with
                // suffix R in COLOR counts only rows other than ROJO, so it passes unless another
                // COLOR value also uses R.
                gs.Query = "SELECT count (*) from t0_DiferenciacionesValores where Codigo <> '" + QuoteSql(GetDataSourceFindById("valores").DatabaseTable.BindingSource.Current.Field<string>("Codigo")) + "' and Codigo_Diferenciacion = '" + QuoteSql(GetDataSourceFindById("valores").DatabaseTable.BindingSource.Current.Field<string>("Codigo_Diferenciacion")) + "' and Extender_Articulo = '" + QuoteSql(GetDataSourceFindById("valores").DatabaseTable.BindingSource.Current.Field<string>("Extender_Articulo")) + "'";
                gs.ActivateDataConnection(false);
                // No result row, or a count of 0, passes. The temporary source is closed and
                // destroyed on both paths before the method moves on.
                if (gs.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0 && gs.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<int>(0) != 0)
                {
                    gsAbstractMessage eMessage = new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Error, Message = pellaVo.gsLanguaje.GetLanguajeString("El sufijo de Artículo ya se utiliza en otra diferenciación. Cambie su valor."), StackTrace = "" };
                    eMessage.Run(WindowParent);
                    gs.CloseDataConnection();
                    gs.Destroy();
                    gs = null;
                    return false;
                }
                gs.CloseDataConnection();
                gs.Destroy();
                gs = null;
                //comprobamos que no existe un sufijo de codigo de barras igual
                gs = new gsGenericDataSource(WindowParent);
                gs.ConnectionId = "main";
                // Same query for the barcode suffix, reached only once the article suffix has
                // passed.
                gs.Query = "SELECT count (*) from t0_DiferenciacionesValores where Codigo <> '" + QuoteSql(GetDataSourceFindById("valores").DatabaseTable.BindingSource.Current.Field<string>("Codigo")) + "' and Codigo_Diferenciacion = '" + QuoteSql(GetDataSourceFindById("valores").DatabaseTable.BindingSource.Current.Field<string>("Codigo_Diferenciacion")) + "' and Extender_CodBarras = '" + QuoteSql(GetDataSourceFindById("valores").DatabaseTable.BindingSource.Current.Field<string>("Extender_CodBarras")) + "'";
                gs.ActivateDataConnection(false);
                if (gs.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0 && gs.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<int>(0) != 0)
                {
                    gsAbstractMessage eMessage = new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Error, Message = pellaVo.gsLanguaje.GetLanguajeString("El sufijo de Código de Barras ya se utiliza en otra diferenciación. Cambie su valor."), StackTrace = "" };
                    eMessage.Run(WindowParent);
                    gs.CloseDataConnection();
                    gs.Destroy();
                    gs = null;
                    return false;
                }
                gs.CloseDataConnection();
                gs.Destroy();
                gs = null;

                return true;
            }
        }
    }
}
