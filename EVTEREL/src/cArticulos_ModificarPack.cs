/*
 * Shows a dialog where the user picks a group of a pack from a combo box and an article from a
 * filterable grid of active top-level articles of Tipo '1'. The caller sets TipoPack before the
 * view initializes. ViewInitialized then loads that pack's values from t0_PacksValores into
 * LookupList and binds them to the combo. The filter button runs a custom action, which
 * gda_OnDataActionExecute handles by rewriting the "main" source query. Button 0 checks both
 * choices and raises SetValueButtonClick with the group code and the article code.
 */
using System;
using System.Collections.Generic;
using System.Data;

using pellaVo;
using pellaVo.Data;
using pellaVo.Devices;
using pellaVo.Persistence;
using pellaVo.Abstract;
using gsCore = pellaVo.gsCore;
using static pellaVo.gsEnum;

namespace EVTEREL
{
    public class cArticulos_ModificarPack : gsGenericData
    {
        public string WhereCondition;
        public string Propiedad;
        public string ValorInicial;



        private gsEditor jADFamilias;

        /// <summary>
        /// Rebuilt on each ViewInitialized; it is the combo's list source, keyed by Codigo and
        /// shown by Nombre.
        /// </summary>
        public List<cArticulos_ModificarPack_Lookup> LookupList;

        /// <summary>
        /// Pack code whose values fill the combo. It is read in ViewInitialized, so it must be set
        /// before the view initializes.
        /// </summary>
        public string TipoPack;


        

        /// <summary>
        /// Passes null to the base and stores the parent afterwards; that parent is used for the
        /// message boxes and the pack query source.
        /// </summary>
        public cArticulos_ModificarPack(object theParent)
            : base(null)
        {
            this.WindowParent = theParent;
            gsGenericDataKind = gsGenericDataKindEnum.Grid;
            HelpCaption = "";
            HelpMessage = "";
            CardHeight = 640; CardWidth = 800;
  
        }


        protected override void CreateFields()
        {
            base.CreateFields();

            // Propiedades Generales
            FieldAdd("main", "Codigo", "DM_CODIGO_20", true, false, true);
            FieldAdd("main", "Nombre", "DM_NOMBRE_60", true, false);
            FieldAdd("main", "Familia", "DM_CODIGO_20", true, false);
            FieldAdd("main", "CodBarras", "DM_CODIGO_20", false, false);
            FieldAdd("main", "Estado", "DM_ESTADO", true, false, "A");
            FieldAdd("main", "PrecioLibre", "DM_ESTADO", true, false, "N");
            FieldAdd("main", "Tipo", "DM_CODIGO_20", true, false, "1");
            FieldAdd("main", "Orden", "DM_ORDEN_ARTICULOS", true, false);
            FieldAdd("main", "Imagen", "DM_IMAGEN", false, true, "noimage.png");
            FieldAdd("main", "IVA", "DM_IMPUESTOS", true, false);
            FieldAdd("main", "HasChildren", "DM_NOMBRE_20", true, false);

            // The grid's Familia column (Ed_Familia) is bound to this field, not to Familia.
            FieldAdd("main", "Unbound_Nombre_Familia", "DM_NOMBREFAMILIAS", false, false, true, "Familia");


            // The combo gets no field binding here; its items are attached in ViewInitialized.
            EditorAdd("main", EditorKindEnum.ComboBox, "Ed_Referencia", null, 20, 60, 240, 50, gsLanguaje.GetLanguajeString("Grupo"), null, "DM_STRING");
            EditorAdd("main", EditorKindEnum.Edit, "Ed_Filtro", null, 20, 120, 200, gsLanguaje.GetLanguajeString("Filtro"), null, "DM_NOMBRE_20");
            EditorAdd("main", EditorKindEnum.Button, "Bt_ButtonArticulosFiltro", null, 230, 137, 70, 30, gsLanguaje.GetLanguajeString("Filtrar"), GetDataSourceFindById("main"), true, "");

            EditorAdd("main", EditorKindEnum.Grid, "Gr_Articulos", null, 20, 180, 584, 380, gsLanguaje.GetLanguajeString("Lista de Artículos"), GetDataSourceFindById("main"), true, "");
            // These three text editors take the grid as parent, so they act as the grid's columns.
            EditorAdd("main", EditorKindEnum.Text, "Ed_Codigo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Articulos"), 50, 170, 70, gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Nombre", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Articulos"), 50, 210, 325, gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Familia", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Articulos"), 50, 210, 100, gsLanguaje.GetLanguajeString("Familia"), GetDataSourceFindById("main").FieldCollectionFindByName("Unbound_Nombre_Familia"), "DM_NOMBREFAMILIAS");
            // Sits outside the grid and is bound to Imagen, so it shows the image of the current
            // row.
            EditorAdd("main", EditorKindEnum.Image, "Ed_Imagen", null, 620, 180, 155, 150, gsLanguaje.GetLanguajeString("Imagen"), GetDataSourceFindById("main").FieldCollectionFindByName("Imagen"), "DM_IMAGEN");

            // Looks up the action that CreateActions registers under the same name, so the two
            // names must stay equal for the button to reach gda_OnDataActionExecute.
            GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonArticulosFiltro").ActionOnClick = GetDataActionFindById("main").ActionCollectionFindByName("Bt_ButtonArticulosFiltro");
            // Not editable, so the group can only be chosen from LookupList.
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Referencia").IsEditable = false;


        }

        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();

            // The unfiltered query. The same text appears in the no-filter branch of
            // gda_OnDataActionExecute, and the two must be kept in step.
            QueryAdd("main", "SELECT * FROM tm_Articulos where Tipo = '1' and Estado = 'A' and PerteneceA IS NULL order by Nombre asc", "main");
        }

        protected override void CreateActions()
        {
            base.CreateActions();

            // Registers the Custom action whose code gda_OnDataActionExecute switches on.
            ActionAdd("main", 0, "Bt_ButtonArticulosFiltro", "Bt_ButtonArticulosFiltro", ToolBarAction.Custom, "main");
        }

        


        protected override void ViewInitialized()
        {
            base.ViewInitialized();



            LookupList = new List<cArticulos_ModificarPack_Lookup>();


            gsGenericDataSource VDS_PACKS = new gsGenericDataSource(this.WindowParent);

            VDS_PACKS.ConnectionId = "main";
            // Single quotes in TipoPack are doubled, so O'B becomes 'O''B'. A null TipoPack
            // concatenates as an empty string and yields Codigo_Pack = ''.
            VDS_PACKS.Query = "SELECT * from t0_PacksValores where Codigo_Pack = '" + (TipoPack == null ? null : TipoPack.Replace("'", "''")) + "' order by Orden";
            VDS_PACKS.ActivateDataConnection(false);

            // Copies Codigo and Nombre of each pack value into LookupList in Orden order.
            for (int PACKS_INDICE = 0; PACKS_INDICE < VDS_PACKS.DatabaseTable.BindingSource.TheDataTable.Rows.Count; PACKS_INDICE++)
            {
                LookupList.Add(AddValue(VDS_PACKS.DatabaseTable.BindingSource.TheDataTable.Rows[PACKS_INDICE].Field<string>("Codigo"), VDS_PACKS.DatabaseTable.BindingSource.TheDataTable.Rows[PACKS_INDICE].Field<string>("Nombre")));
            }


            ((gsAbstractEditComboBox)(GetDataViewFindById("main").EditorCollectionFindByName("Ed_Referencia").ComponentReference)).DataSourceList = LookupList;
            ((gsAbstractEditComboBox)(GetDataViewFindById("main").EditorCollectionFindByName("Ed_Referencia").ComponentReference)).DataSourceListKey = "Codigo";
            ((gsAbstractEditComboBox)(GetDataViewFindById("main").EditorCollectionFindByName("Ed_Referencia").ComponentReference)).DataSourceListPath = "Nombre";

        }



        /// <summary>
        /// Builds a combo item from a code and a name and returns it; the caller adds it to
        /// LookupList.
        /// </summary>
        protected cArticulos_ModificarPack_Lookup AddValue(string codigo, string nombre)
        {
            cArticulos_ModificarPack_Lookup theItemAdded = new cArticulos_ModificarPack_Lookup();
            theItemAdded.Codigo = codigo;
            theItemAdded.Nombre = nombre;

            return theItemAdded;
        }



        /// <summary>
        /// Handlers receive the group code and the article code; button 1 sends empty strings for
        /// both.
        /// </summary>
        public delegate Boolean SetValueButtonClickHandler(object sender, int ButtonId, string newvaluegrupo, string newvaluearticulo);
        public event SetValueButtonClickHandler SetValueButtonClick;
        protected Boolean OnSetValueButtonClick(int ButtonId, string newvaluegrupo, string newvaluearticulo)
        {
            // Returns false when nobody is subscribed.
            return SetValueButtonClick != null ? SetValueButtonClick(this, ButtonId, newvaluegrupo, newvaluearticulo) : false;
        }



        /// <summary>
        /// Only Custom actions are handled here; every other action goes to the base
        /// implementation.
        /// </summary>
        public override void gda_OnDataActionExecute(gsAction gsA)
        {
            gsGenericDataSource theDataSource;
            string filter;

            switch (gsA.Action)
            {
                case ToolBarAction.Custom:

                    switch (gsA.Codigo)
                    {
                        case "Bt_ButtonArticulosFiltro":

                            // Reads the filter editor's value directly; it is not a bound field.
                            filter = (string)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Filtro").GetCurrentValue();

                            // A null or empty filter restores the full list instead of matching
                            // everything with "%%".
                            if (filter != null && filter != "")
                            {

                                // Parte Busqueda
                                filter = "%" + filter + "%";

                                theDataSource = GetDataSourceFindById("main");
                                // The source is closed before its Query is replaced and reopened
                                // afterwards, so the grid reloads with the new rows.
                                theDataSource.CloseDataConnection();
                                // The three conditions are ORed inside parentheses, so the fixed
                                // Tipo, Estado and PerteneceA filters still apply to every match.
                                theDataSource.Query = "SELECT * FROM tm_Articulos where Tipo = '1' and Estado = 'A' and PerteneceA IS NULL and (Codigo like '" + gsCore.Normalize(filter) + "' or Nombre like '" + gsCore.Normalize(filter) + "' or CodBarras like '" + gsCore.Normalize(filter) + "') order by Nombre asc";
                                theDataSource.ActivateDataConnection(false);
                            }
                            else
                            {
                                // Parte Sin Filtro
                                theDataSource = GetDataSourceFindById("main");
                                theDataSource.CloseDataConnection();
                                theDataSource.Query = "SELECT * FROM tm_Articulos where Tipo = '1' and Estado = 'A' and PerteneceA IS NULL order by Nombre asc";
                                theDataSource.ActivateDataConnection(false);
                            }

                            break;

                        default:
                            // Other custom codes are ignored.
                            break;
                    }

                    break;

                default:
                    base.gda_OnDataActionExecute(gsA);
                    break;
            }
        }


        protected override bool TheCard_OnButtonClick(object sender, int ButtonId)
    {
        switch (ButtonId)
        {
            case 0:

                gsEditor gsEGrupo;

                string currentValueArticulo;
                string currentValueGrupo;

                gsEGrupo = GetDataViewFindById("main").EditorCollectionFindByName("Ed_Referencia");

                // Only an empty string is rejected here; a null value is not equal to "" and goes
                // on into the try block.
                if ((string)gsEGrupo.GetCurrentValue() != "")
                {
                    try
                    {
                        // Current is null when the grid has no current row, for example after a
                        // filter that matched nothing.
                        if (GetDataSourceFindById("main").DatabaseTable.BindingSource.Current != null)
                        {
                            // The article code comes from the grid's current row and the group
                            // from the combo key.
                            currentValueArticulo = GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<string>("Codigo");
                            currentValueGrupo = (string)gsEGrupo.GetCurrentValue();

                            // The handler's result is ignored; a selection that passes these
                            // checks returns true.
                            OnSetValueButtonClick(0, currentValueGrupo, currentValueArticulo);

                            return true;
                        }
                        else
                        {
                            new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Information, Message = gsLanguaje.GetLanguajeString("No ha seleccionado ningún artículo."), StackTrace = "" }.Run(WindowParent);
                            return false;
                        }
                    }
                    catch
                    {
                        // Any exception inside the try, including one thrown by a subscriber, is
                        // reported with this group message.
                        new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Information, Message = gsLanguaje.GetLanguajeString("El grupo introducido no es correcto."), StackTrace = "" }.Run(WindowParent);
                        return false;
                    }


                }
                else
                {
                    new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Information, Message = gsLanguaje.GetLanguajeString("No ha introducido ningún grupo."), StackTrace = "" }.Run(WindowParent);
                    return false;
                }




            case 1:

                // Button 1 sends empty strings rather than nulls.
                OnSetValueButtonClick(1, "", "");
                
                return true;

            case 2:

                // Toggles the visibility of gsAbstractCommon.gsaVK.
                if (gsAbstractCommon.gsaVK.Visible)
                {
                    gsAbstractCommon.gsaVK.Hide();
                }
                else
                {
                    gsAbstractCommon.gsaVK.Show();
                }

                return true;

            default:
                // Unknown button ids are left unhandled.
                return false;
        }
        }

    }
    /// <summary>
    /// One entry of the pack value combo: Codigo is the stored key (DataSourceListKey) and Nombre the
    /// shown text (DataSourceListPath), read by binding, so both are properties.
    /// </summary>
    public class cArticulos_ModificarPack_Lookup
    {
        public string Codigo { get; set; }
        public string Nombre { get; set; }
    }
}
