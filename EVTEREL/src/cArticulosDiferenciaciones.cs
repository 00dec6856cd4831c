/*
 * Shows one parent article (Master) in a header and, in a grid, the articles whose PerteneceA
 * column equals Master. Toolbar actions edit a row, delete one row, delete all rows, or open a
 * generator. CreateFields declares the data sources and editors, and CreateDataConnection builds
 * their SQL from Master, so Master is read when the queries are built. Deletes pass a cQuestions
 * check first; afterwards the parent's children flag is set to "S" or null depending on how many
 * rows remain. The file also holds a small property/value row pair with two comparers that order
 * it by OrderCodigo or OrderCBarra.
 */
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.Persistence;
using pellaVo.WPF;
using static pellaVo.gsEnum;
using static pellaVo.gsMessage;
using System;
using System.Collections.Generic;
using System.Data;
using gsCore = pellaVo.WPF.gsCore;

namespace EVTEREL
{
    public class cArticulosDiferenciaciones : gsGenericData
    {
        protected pAsistentePage pAP;
        /// <summary>
        /// Code of the parent article. It filters both queries, is passed to the generator card and
        /// identifies whose children flag gets updated; a null value is queried as an empty string.
        /// </summary>
        public string Master;
   
        /// <summary>
        /// The base receives null and the owning window is kept in WindowParent, which every
        /// message, card and cQuestions call below uses.
        /// </summary>
        public cArticulosDiferenciaciones(object theParent)
            : base(null)
        {
            WindowParent = theParent;
            gsGenericDataKind = gsGenericDataKindEnum.Grid;
            HelpCaption = "";
            HelpMessage = "";
            CardHeight = 700;
            CardWidth = 715;
        }

        protected override void CreateFields()
        {
            base.CreateFields();

            // The "articulos" source holds the child rows shown in the grid and edited through
            // ExecEditar.
            FieldAdd("articulos", "Codigo", "DM_CODIGO_20", true, false, true);
            FieldAdd("articulos", "Nombre", "DM_NOMBRE_60", true, false);
            FieldAdd("articulos", "Familia", "DM_CODIGO_20", true, false);
            FieldAdd("articulos", "CodBarras", "DM_CODIGO_20", false, false);
            FieldAdd("articulos", "Estado", "DM_ESTADO", true, false, "A");
            FieldAdd("articulos", "PrecioLibre", "DM_ESTADO", true, false, "N");
            FieldAdd("articulos", "Tipo", "DM_CODIGO_20", true, false, "1");
            FieldAdd("articulos", "Orden", "DM_ORDEN_ARTICULOS", true, false);
            FieldAdd("articulos", "Imagen", "DM_IMAGEN", false, false, "noimage.png");
            FieldAdd("articulos", "IVA", "DM_IMPUESTOS", true, false);
                        
            // The "articulo" source holds the single Master record that feeds the header labels
            // and image.
            FieldAdd("articulo", "Codigo", "DM_CODIGO_20", false, true);
            FieldAdd("articulo", "Nombre", "DM_NOMBRE_60", false, true);
            FieldAdd("articulo", "Imagen", "DM_IMAGEN", false, true);

            // Editors are registered by name, and each following line looks one up by that name to
            // set its LabelClass, so an editor must be added before it is looked up.
            EditorAdd("main", EditorKindEnum.Panel, "Edd_Panel", null, 20, 60, 670, 110, null, null, "DM_NOMBRE_60");
            GetDataViewFindById("main").EditorCollectionFindByName("Edd_Panel").LabelClass = "BorderlessBlack";

            EditorAdd("main", EditorKindEnum.Label, "Edd_Codigo", null, 150, 60, 350, 60, gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("articulo").FieldCollectionFindByName("Codigo"), "DM_NOMBRE_60");
            GetDataViewFindById("main").EditorCollectionFindByName("Edd_Codigo").LabelClass = "LeftBigTransparent";

            EditorAdd("main", EditorKindEnum.Label, "Edd_Nombre", null, 150, 120, 350, gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("articulo").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
            GetDataViewFindById("main").EditorCollectionFindByName("Edd_Nombre").LabelClass = "LeftNormalTransparent";

            EditorAdd("main", EditorKindEnum.Image, "Edd_Imagen", null, 30, 60, 100, 90, null, GetDataSourceFindById("articulo").FieldCollectionFindByName("Imagen"), "DM_IMAGEN");

            // The grid is bound to the whole "articulos" source, and the three text editors after
            // it pass the grid editor as their parent argument, each bound to one field of that
            // source.
            EditorAdd("main", EditorKindEnum.Grid, "Gr_Articulos", null, 20, 180, 580, 420, gsLanguaje.GetLanguajeString("Lista de Artículos"), GetDataSourceFindById("articulos"), true, "");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Codigo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Articulos"), 50, 170, 70, gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("articulos").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Nombre", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Articulos"), 50, 210, 325, gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("articulos").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Estado", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Articulos"), 50, 210, 100, gsLanguaje.GetLanguajeString("Estado"), GetDataSourceFindById("articulos").FieldCollectionFindByName("Estado"), "DM_ESTADO");

            // These sources get empty query text under the "internal" id in CreateDataConnection,
            // so their rows do not come from a SELECT on this screen.
            FieldAdd("tarifas", "Codigo", "DM_CODIGO_20", true, true);
            FieldAdd("tarifas", "Nombre", "DM_NOMBRE_60", true, true);
            FieldAdd("tarifas", "TipoTarifa", "DM_TIPO_TARIFA", true, true);
            FieldAdd("tarifas", "Importe", "DM_MONEY", false, false);

            FieldAdd("propiedades", "Codigo", "DM_CODIGO_20", true, true);
            FieldAdd("propiedades", "Nombre", "DM_NOMBRE_60", true, true);
            FieldAdd("propiedades", "Valor", "DM_NOMBRE_60", true, true);
            FieldAdd("propiedades", "Valor_Nombre", "DM_NOMBRE_60", true, true);

            FieldAdd("suplementos", "Codigo", "DM_CODIGO_50", true, true);
            FieldAdd("suplementos", "Nombre", "DM_NOMBRE_60", true, true);

            FieldAdd("modificadores", "Codigo", "DM_CODIGO_50", true, true);
            FieldAdd("modificadores", "Nombre", "DM_NOMBRE_60", true, true);

            FieldAdd("packs", "Codigo", "DM_CODIGO_50", true, true);
            FieldAdd("packs", "Nombre", "DM_NOMBRE_60", true, true);
            FieldAdd("packs", "Grupo", "DM_CODIGO_20", true, true);
            FieldAdd("packs", "NombreGrupo", "DM_NOMBRE_60", true, true);

            FieldAdd("pad", "Codigo", "DM_CODIGO_50", true, true);
            FieldAdd("pad", "Imagen", "DM_IMAGEN", false, false);
            FieldAdd("pad", "Info", "DM_MEMO", false, false);
        }

        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();
            // The "main" query lists tm_Familias ordered by Orden.
            QueryAdd("main", "SELECT * FROM tm_Familias order by Orden", "main");
            // Single quotes in Master are doubled before concatenation, so a code like AB'C
            // becomes 'AB''C' in the WHERE clause; null Master matches rows whose PerteneceA is
            // ''.
            QueryAdd("articulos", "SELECT * FROM tm_Articulos where PerteneceA ='" + (Master ?? "").Replace("'", "''") + "' order by Codigo", "main");
            QueryAdd("articulo", "SELECT * FROM tm_Articulos where Codigo ='" + (Master ?? "").Replace("'", "''") + "'", "main");
            // The before-delete handler can veto a delete by returning false; the after-delete
            // handler recomputes the parent's children flag from the rows left.
            GetDataSourceFindById("articulos").OnBeforeDelete += new gsGenericDataSource.DataTableActionBeforeHandler (cArticulosDiferenciaciones_OnBeforeDelete);
            GetDataSourceFindById("articulos").OnAfterDelete += new gsGenericDataSource.DataTableActionAfterHandler(cArticulosDiferenciaciones_OnAfterDelete);
            QueryAdd("tarifas", "", "internal");
            QueryAdd("propiedades", "", "internal");
            QueryAdd("suplementos", "", "internal");
            QueryAdd("modificadores", "", "internal");
            QueryAdd("packs", "", "internal");
            QueryAdd("pad", "", "internal");
        }

        protected override void CreateActions()
        {
            base.CreateActions();
            // Action names are matched later as strings: "Delete ALL" and "Automatico" must equal
            // the cases in gda_OnDataActionExecute and the lookups in CreateToolBar.
            ActionAdd("main", 0, "ButtonGrid", "ButtonGrid", ToolBarAction.ChangeView, "grid");

            ActionAdd("mainarticulos", 0, "Edit", "Editar", ToolBarAction.Edit, "articulos");
            ActionAdd("mainarticulos", 1, "Delete", "Eliminar", ToolBarAction.Delete, "articulos");
            ActionAdd("mainarticulos", 2, "Delete ALL", "Eliminar TODO", ToolBarAction.Custom, "articulos", gsCore.ToolBar_BorrarTodo);
            ActionAdd("mainarticulos", 3, "Automatico", "Generar", ToolBarAction.Custom, "articulos", gsCore.ToolBar_Completar);
        
        }

        protected override void CreateToolBar()
        {
            base.CreateToolBar();
            // The toolbar sits at x 610, just right of the grid, which starts at x 20 and is 580
            // wide, ending at 600.
            CreateDefaultToolBar("mainarticulos", "articulos", "mainarticulos", 610, 180, "main");
            GetDataToolBarFindById("mainarticulos").Height = 400;
            // Four rows give one slot to each of the four actions registered for "mainarticulos".
            GetDataToolBarFindById("mainarticulos").Rows = 4;
            ToolBarActionAdd("mainarticulos", GetDataActionFindById("mainarticulos").ActionCollectionFindByName("Delete ALL"));
            ToolBarActionAdd("mainarticulos", GetDataActionFindById("mainarticulos").ActionCollectionFindByName("Automatico"));
        }

        /// <summary>
        /// Returns false to cancel the row delete after showing the reason from CanDeleteArticulo.
        /// When allowed, the article is deleted and its diferenciaciones removed through cQuestions
        /// before returning true.
        /// </summary>
        bool cArticulosDiferenciaciones_OnBeforeDelete(object sender, DataRow rowchanged)
        {
            string r_message;
            bool result = cQuestions.CanDeleteArticulo(rowchanged.Field<string>("Codigo"), WindowParent, out r_message);    
            if (result == false)
            {
                gsAbstractMessage del_mes = new gsAbstractMessage(WindowParent);
                del_mes.Kind = MensajeKind.Information;
                del_mes.Message = r_message;
                del_mes.StackTrace = "";
                del_mes.Run(WindowParent);
                return false;
            }

            cQuestions.DeleteArticulo(rowchanged.Field<string>("Codigo"), WindowParent);
            cQuestions.RemoveArticuloDiferenciaciones(rowchanged.Field<string>("Codigo"), WindowParent);

            return true;
        }

        /// <summary>
        /// Counts the rows left in the grid table. For example, three rows with one deleted leaves
        /// two, so the flag becomes "S"; deleting the last row leaves zero, so it becomes null.
        /// </summary>
        void cArticulosDiferenciaciones_OnAfterDelete(object sender)
        {
            if (GetDataSourceFindById("articulos").DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                cQuestions.SetArticuloHasChildren(Master, WindowParent, "S");
            }
            else
            {
                cQuestions.SetArticuloHasChildren(Master, WindowParent, null);
            }
        }

        /// <summary>
        /// Only Edit and Custom are handled here; Delete, ChangeView and every other action go to
        /// the base. A Custom code other than the two listed does nothing.
        /// </summary>
        public override void gda_OnDataActionExecute(gsAction gsA)
        {
            ToolBarAction action = gsA.Action;


            switch(action)
            {
                 case ToolBarAction.Edit:
                    ExecEditar();
                    break;

                 case ToolBarAction.Custom:
                    switch (gsA.Codigo)
                    {
                        case "Automatico":
                            ExecGenerar();
                            // The grid is reloaded because the generator card works outside this
                            // screen's "articulos" rows.
                            GetDataSourceFindById("articulos").DatabaseTable.BindingSource.ReloadData();
                            break;
                        case "Delete ALL":
                            ExecDeleteAll();
                            GetDataSourceFindById("articulos").DatabaseTable.BindingSource.ReloadData();
                            break;
                        default:
                            break;
                    }
                    break;

                default:
                     base.gda_OnDataActionExecute(gsA);                  
                     break;
            }
        }

        /// <summary>
        /// Familia and Tipo are read-only only while CreateLayout runs, then set back to false, so
        /// the edit card shows them locked without leaving the flag set on those field objects.
        /// </summary>
        protected void ExecEditar()
        {

            cArticulos_Card card = new cArticulos_Card(WindowParent);
            card.CardCaption = gsLanguaje.GetLanguajeString("Modificar Artículo existente") ;
            card.CardKind = CardKind.Edit;
            card.CardParent = WindowParent;
            card.DataSources = DataSources;
            card.GetDataSourceFindById("articulos").FieldCollectionFindByName("Familia").FieldOnlyRead = true;
            card.GetDataSourceFindById("articulos").FieldCollectionFindByName("Tipo").FieldOnlyRead = true;
            card.CreateLayout("articulos");
            card.GetDataSourceFindById("articulos").FieldCollectionFindByName("Familia").FieldOnlyRead = false;
            card.GetDataSourceFindById("articulos").FieldCollectionFindByName("Tipo").FieldOnlyRead = false;

        }
        
        /// <summary>
        /// The generator receives Master so it knows which article to build children for; after
        /// CreateLayout returns, the card is closed and released, and the caller reloads the grid.
        /// </summary>
        protected void ExecGenerar()
        {
            cArticulosGenera card = new cArticulosGenera(WindowParent);
            card.Master = Master;
            card.CardCaption = gsLanguaje.GetLanguajeString("Generar Diferenciaciones");
            card.CardKind = CardKind.Custom;
            card.CardParent = WindowParent;
            card.CreateLayout("main");
            card.Close();
            card = null;
        }

        /// <summary>
        /// Asks for confirmation and treats a null answer from Run as "no". Each row passing
        /// CanDeleteArticulo is removed in the database and in the table, while failing rows are
        /// kept and clear result. Their messages in r_msg are not shown.
        /// </summary>
        protected void ExecDeleteAll()
        {
            bool result;
            string r_msg;
            gsAbstractMessage mes = new gsAbstractMessage(WindowParent);
            mes.Kind = MensajeKind.Information;
            mes.Message = gsLanguaje.GetLanguajeString("¿Está seguro que desea eliminar todas las diferenciaciones?");
            mes.StackTrace = "";
            if (mes.Run(WindowParent) ?? false)
            {
                result = true;
                // Rows.Count is read again on every pass because deleting a row can shrink the
                // collection.
                for (int i = 0; i < GetDataSourceFindById("articulos").DatabaseTable.BindingSource.TheDataTable.Rows.Count; i++)
                {
                    bool valid = cQuestions.CanDeleteArticulo(GetDataSourceFindById("articulos").DatabaseTable.BindingSource.TheDataTable.Rows[i].Field<string>("Codigo"), WindowParent, out r_msg);
                    if (valid)
                    {
                        cQuestions.RemoveArticuloDiferenciaciones(GetDataSourceFindById("articulos").DatabaseTable.BindingSource.TheDataTable.Rows[i].Field<string>("Codigo"), WindowParent);
                        cQuestions.DeleteArticulo(GetDataSourceFindById("articulos").DatabaseTable.BindingSource.TheDataTable.Rows[i].Field<string>("Codigo"), WindowParent);
                        DataRow deletedRow = GetDataSourceFindById("articulos").DatabaseTable.BindingSource.TheDataTable.Rows[i];
                        // A row that was never saved becomes Detached and leaves Rows, so i is
                        // stepped back: with rows [A new, B], deleting A at i=0 leaves [B], i goes
                        // to -1 and then 0, and B is still visited. Saved rows only turn Deleted
                        // and stay in place.
                        deletedRow.Delete();
                        if (deletedRow.RowState == DataRowState.Detached)
                            i--;
                    }
                    else
                    {
                        result = false;
                    }
                }
                GetDataSourceFindById("articulos").DatabaseTable.BindingSource.MustRefreshData();
                // If any row could not be deleted, the parent still has children, so the flag is
                // set to "S" and the user is told; otherwise the flag is cleared to null.
                if (!result)
                {
                    cQuestions.SetArticuloHasChildren(Master, WindowParent, "S");
                    mes = new gsAbstractMessage(WindowParent);
                    mes.Kind = MensajeKind.Information;
                    mes.Message = gsLanguaje.GetLanguajeString("No se han podido borrar todas las diferenciaciones.");
                    mes.StackTrace = "";
                    mes.Run(WindowParent);
                    return;
                }
                cQuestions.SetArticuloHasChildren(Master, WindowParent, null);

            }

        }
 
    }

    /// <summary>
    /// Orders generator entries by OrderCodigo in ascending order.
    /// </summary>
    public class cArticulosGeneraDiferenciacionesComparerByOrderCodigo : IComparer<cArticulosGeneraDiferenciaciones>
    {
        public int Compare(cArticulosGeneraDiferenciaciones x, cArticulosGeneraDiferenciaciones y)
        {
            return x.OrderCodigo.CompareTo(y.OrderCodigo);
        }

    }

    /// <summary>
    /// Orders generator entries by OrderCBarra in ascending order.
    /// </summary>
    public class cArticulosGeneraDiferenciacionesComparerByOrderCBarra : IComparer<cArticulosGeneraDiferenciaciones>
    {
        public int Compare(cArticulosGeneraDiferenciaciones x, cArticulosGeneraDiferenciaciones y)
        {
            return x.OrderCBarra.CompareTo(y.OrderCBarra);
        }

    }

    /// <summary>
    /// Pairs one property row with one value row and carries two integer keys that the comparers
    /// above use for sorting.
    /// </summary>
    public class cArticulosGeneraDiferenciaciones
    {
        public int OrderCodigo;
        public int OrderCBarra;
        public DataRow PropiedadRow;
        public DataRow ValorRow;

        public cArticulosGeneraDiferenciaciones()
        {
        }
    }


}
