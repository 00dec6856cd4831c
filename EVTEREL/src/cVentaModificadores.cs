/*
 * Builds a sales card for choosing the modifiers of one article and writing them onto the current
 * ticket line. CreateDataConnection loads the article and its modifier list into MODIFICADORES. It
 * then registers one data source per modifier code that holds that modifier's values. CreateFields
 * walks the same rows to place one single-column selection grid and one clear button per modifier,
 * and ViewInitialized preselects the values already on LineaActual. Button 0 runs
 * ProcesaGeneracion, which replaces the line's modifiers with every selected grid item. Master,
 * LineaActual and TicketActual are public and are read by these methods, so the caller sets them
 * before the card builds its data.
 */
using System;
using System.Data;

using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.Devices;
using pellaVo.Persistence;

using pellaVo.WebServer.Client;
using static pellaVo.gsEnum;
using EVTEREL;
using pellaVo.WPF;

namespace EVTEREL
{
    public class cVentaModificadores : gsGenericData
    {
        #region VARIABLES

        /// <summary>
        /// Ticket line whose modifiers are shown as preselected, then cleared and rebuilt;
        /// ViewInitialized, the clear button and ProcesaGeneracion use it without a null check.
        /// </summary>
        public gsTicketLinea LineaActual;
        /// <summary>
        /// Ticket that is frozen while ProcesaGeneracion rebuilds LineaActual's modifiers.
        /// </summary>
        public gsTicket TicketActual;
        /// <summary>
        /// Article code that filters both the article query and the modifier list query in
        /// CreateDataConnection.
        /// </summary>
        public string Master;
        public DataRow NEWROW;
        /// <summary>
        /// Modifier rows of the article joined with their definitions; each row's
        /// Codigo_Modificador names a data source, a grid editor and, with the "BT_" and "BC_"
        /// prefixes, a button and an action.
        /// </summary>
        gsGenericDataSource MODIFICADORES;
        gsGenericDataSource MODIFICADOR;
        DataTable Propiedades;
        #endregion

        #region CONSTRUCTOR
		public cVentaModificadores(object theParent) : base(null)
		{
			base.WindowParent = theParent;
            base.gsGenericDataKind = pellaVo.gsEnum.gsGenericDataKindEnum.Grid;
            base.HelpCaption = "";
            base.HelpMessage = "";
            base.CardHeight =660;
            base.CardWidth = 930;
		}
        #endregion

#region METODOS

        /// <summary>
        /// Lays out the article header and one column per modifier. It reads the MODIFICADORES
        /// rows, so CreateDataConnection must already have run; until then MODIFICADORES is null.
        /// </summary>
        protected override void CreateFields()
        {
            base.CreateFields();
            //PESTAÑA ARTICULO
            base.FieldAdd("articulo", "Codigo", "DM_CODIGO_20", false, true);
            base.FieldAdd("articulo", "Nombre", "DM_NOMBRE_60", false, true);
            base.FieldAdd("articulo", "Imagen", "DM_IMAGEN", false, true);

            //PESTAÑA MAIN
            base.EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Panel, "Edd_Panel", null, 20, 60, 862, 110, null, null, "DM_NOMBRE_60");
            base.GetDataViewFindById("main").EditorCollectionFindByName("Edd_Panel").LabelClass = "BorderlessBlack";


            base.EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Label, "Edd_Codigo", null, 150, 60, 350, 60, gsLanguaje.GetLanguajeString("Nombre"), base.GetDataSourceFindById("articulo").FieldCollectionFindByName("Codigo"), "DM_NOMBRE_60");
            base.GetDataViewFindById("main").EditorCollectionFindByName("Edd_Codigo").LabelClass = "LeftBigTransparent";

            base.EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Label, "Edd_Nombre", null, 150, 120, 350, gsLanguaje.GetLanguajeString("Nombre"), base.GetDataSourceFindById("articulo").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
            base.GetDataViewFindById("main").EditorCollectionFindByName("Edd_Nombre").LabelClass = "LeftNormalTransparent";
                       
            base.EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Image, "Edd_Imagen", null, 30, 60, 100, 90, null, base.GetDataSourceFindById("articulo").FieldCollectionFindByName("Imagen"), "DM_IMAGEN");


            // Pos always equals i here and serves as the column index for the x offset.
            int Pos = 0;
            // Aqui pintamos los modificadores
            for (int i = 0; i < MODIFICADORES.DatabaseTable.BindingSource.TheDataTable.Rows.Count; i++)
            {
                // Columns share 882 pixels by integer division. With 3 modifiers ancho is 294, so
                // grids start at x 20, 314 and 608, each is 274 wide, and items are 214 wide. With
                // zero rows the loop body never runs, so the division never sees zero.
                int ancho = 882 / MODIFICADORES.DatabaseTable.BindingSource.TheDataTable.Rows.Count;
                //Etiqueta
                base.EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.ButtonsGrid, MODIFICADORES.DatabaseTable.BindingSource.TheDataTable.Rows[i].Field<string>("Codigo_Modificador"), null, 20 + (Pos * ancho), 180, ancho - 20, 330, MODIFICADORES.DatabaseTable.BindingSource.TheDataTable.Rows[i].Field<string>("Nombre"), base.GetDataSourceFindById(MODIFICADORES.DatabaseTable.BindingSource.TheDataTable.Rows[i].Field<string>("Codigo_Modificador")), true,""); 

                gsEditor editorTemp_1 = this.GetDataViewFindById("main").EditorCollectionFindByName(MODIFICADORES.DatabaseTable.BindingSource.TheDataTable.Rows[i].Field<string>("Codigo_Modificador"));

                editorTemp_1.GridOrderMode = gsEnum.gsGridOrderModeEnum.Text;
                editorTemp_1.GridItemsType = "PermissionSimple";
                editorTemp_1.GridCellsCanDecreaseSize = false;
                editorTemp_1.GridCellsCanIncreaseSize = false;
                editorTemp_1.GridCols = 1;
                editorTemp_1.GridRows = 6;
                editorTemp_1.GridItemsWidth = ancho - 80;
                editorTemp_1.GridItemsHeight = 46;
                editorTemp_1.ButtonsGridMode = gsEnum.ButtonsGridModeEnum.Selection;


                // Item code and text come from the Codigo and Nombre fields added per modifier;
                // ProcesaGeneracion and ViewInitialized later read the same columns through each
                // item's Row.
                editorTemp_1.FieldCodigo = base.GetDataSourceFindById(MODIFICADORES.DatabaseTable.BindingSource.TheDataTable.Rows[i].Field<string>("Codigo_Modificador")).FieldCollectionFindByName("Codigo");
                editorTemp_1.FieldImage = null;
                editorTemp_1.FieldOrder = null;
                editorTemp_1.FieldSelected = null;
                editorTemp_1.FieldTexto = base.GetDataSourceFindById(MODIFICADORES.DatabaseTable.BindingSource.TheDataTable.Rows[i].Field<string>("Codigo_Modificador")).FieldCollectionFindByName("Nombre");
                editorTemp_1.GridCanChangeValues = false;

                //Desmarcar Todos
                base.EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Button, "BT_" + MODIFICADORES.DatabaseTable.BindingSource.TheDataTable.Rows[i].Field<string>("Codigo_Modificador"), null, 20 + (Pos * ancho), 520, ancho - 20, 40, gsLanguaje.GetLanguajeString("Desmarcar todos"), null, false, "");
                base.ActionAdd("main", 0, "BC_" + MODIFICADORES.DatabaseTable.BindingSource.TheDataTable.Rows[i].Field<string>("Codigo_Modificador"), "BC_" + MODIFICADORES.DatabaseTable.BindingSource.TheDataTable.Rows[i].Field<string>("Codigo_Modificador"), pellaVo.gsEnum.ToolBarAction.Custom, null);
                base.GetDataViewFindById("main").EditorCollectionFindByName("BT_" + MODIFICADORES.DatabaseTable.BindingSource.TheDataTable.Rows[i].Field<string>("Codigo_Modificador")).ActionOnClick = base.GetDataActionFindById("main").ActionCollectionFindByName("BC_" + MODIFICADORES.DatabaseTable.BindingSource.TheDataTable.Rows[i].Field<string>("Codigo_Modificador"));

                Pos++;
            }

        }

        /// <summary>
        /// Handles the clear buttons. Each Custom action here carries a "BC_" code, and the
        /// remainder selects the grid whose items are all deselected; other action kinds are
        /// ignored.
        /// </summary>
        public override void gda_OnDataActionExecute(gsAction gsA)
        {
            switch (gsA.Action)
            {
                case ToolBarAction.Custom:
                    {
                        // For example, "BC_SALSA" gives "SALSA", which matches the editor of the
                        // modifier row with that code.
                        string Codigo = gsA.Codigo.Substring(3);
                        for (int i = 0; i < MODIFICADORES.DatabaseTable.BindingSource.TheDataTable.Rows.Count; i++)
                        {
                            if (this.GetDataViewFindById("main").EditorCollectionFindByName(MODIFICADORES.DatabaseTable.BindingSource.TheDataTable.Rows[i].Field<string>("Codigo_Modificador")).EditorName == Codigo)
                            {
                                // Only the item selection flags change; the line's modifiers stay
                                // as they are until button 0 rebuilds them.
                                foreach (gsGridViewItemPermissionSimple ITEM in ((gsAbstractEditGridView)this.GetDataViewFindById("main").EditorCollectionFindByName(MODIFICADORES.DatabaseTable.BindingSource.TheDataTable.Rows[i].Field<string>("Codigo_Modificador")).ComponentReference).Items)
                                {
                                    ITEM.ItemSelected = false;
                                }
                            }
                        }
                        break;
                    }
            }
        }
        /// <summary>
        /// Registers the article query and fetches the modifier list at once, because its rows
        /// drive the per-modifier fields and queries below.
        /// </summary>
        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();


            //Preparamos el articulo
            base.QueryAdd("articulo", "SELECT * FROM tm_Articulos where Codigo ='" + pellaVo.gsCore.Normalize(this.Master) + "'", "main");

            MODIFICADORES = new gsGenericDataSource(this.WindowParent);
            MODIFICADORES.ConnectionId = "main";
            // Quotes in Master are doubled so the code stays inside the SQL string literal; a null
            // Master becomes an empty code.
            MODIFICADORES.Query = "SELECT * FROM tm_ArticulosModificadores, t0_Modificadores where Codigo = Codigo_Modificador and Codigo_Articulo = '" + (this.Master ?? "").Replace("'", "''") + "'";

            // The rows are read right after this call, and CreateFields, ViewInitialized and
            // ProcesaGeneracion all work from the table filled here.
            MODIFICADORES.ActivateDataConnection(false);

            for (int i = 0; i < MODIFICADORES.DatabaseTable.BindingSource.TheDataTable.Rows.Count; i++)
            {
                // Each modifier gets a data source named after its code, with Codigo and Nombre
                // fields that its grid in CreateFields binds to.
                base.FieldAdd(MODIFICADORES.DatabaseTable.BindingSource.TheDataTable.Rows[i].Field<string>("Codigo_Modificador"), "Codigo", "DM_CODIGO_20", true, false);
                base.FieldAdd(MODIFICADORES.DatabaseTable.BindingSource.TheDataTable.Rows[i].Field<string>("Codigo_Modificador"), "Nombre", "DM_NOMBRE_60", true, false);

                // Values of one modifier, with the same quote doubling as the list query.
                String SQL = "SELECT * FROM t0_ModificadoresValores where Codigo_Modificador = '" + (MODIFICADORES.DatabaseTable.BindingSource.TheDataTable.Rows[i].Field<string>("Codigo_Modificador") ?? "").Replace("'", "''") + "'";
                base.QueryAdd(MODIFICADORES.DatabaseTable.BindingSource.TheDataTable.Rows[i].Field<string>("Codigo_Modificador"), SQL, "main",false);
            }

        }
        #endregion
        #region EVENTOS


        /// <summary>
        /// Marks grid items that match a modifier already on LineaActual, comparing both the
        /// modifier code and the value code. Each grid is handled separately, and EstaMarcado
        /// records whether any of its items matched.
        /// </summary>
        protected override void ViewInitialized()
        {
            base.ViewInitialized();
            for (int i = 0; i < MODIFICADORES.DatabaseTable.BindingSource.TheDataTable.Rows.Count; i++)
            {
                gsEditor editorTemp = this.GetDataViewFindById("main").EditorCollectionFindByName(MODIFICADORES.DatabaseTable.BindingSource.TheDataTable.Rows[i].Field<string>("Codigo_Modificador"));
                bool EstaMarcado = false;
                foreach (gsGridViewItemPermissionSimple Temp in ((gsAbstractEditGridView)editorTemp.ComponentReference).Items)
                {
                    // A match selects the item and stops the scan, and a non-matching modifier
                    // deselects it. A later match in the list still selects it again. With no
                    // modifiers on the line the item keeps its state, which the block below then
                    // resets.
                    foreach (gsTicketLineaModificador X in LineaActual.GetModificadores())
                    {
                        if (X.CodigoModificador == MODIFICADORES.DatabaseTable.BindingSource.TheDataTable.Rows[i].Field<string>("Codigo_Modificador") && X.CodigoModificadorValor == Temp.Row.Field<string>("Codigo"))
                        {
                            Temp.ItemSelected = true;
                            EstaMarcado = true;
                            break;
                        }
                        else
                        {
                            Temp.ItemSelected = false;
                        }
                    }
                    
                }
                //Como los valores a veces se borran al salir.
                if (!EstaMarcado)
                {
                    this.GetDataSourceFindById( MODIFICADORES.DatabaseTable.BindingSource.TheDataTable.Rows[i].Field<string>("Codigo_Modificador")).DatabaseTable.BindingSource.Current=null;
                    foreach (gsGridViewItemPermissionSimple Temp in ((gsAbstractEditGridView)editorTemp.ComponentReference).Items)
                    {
                        Temp.ItemSelected = false;
                    }
                }
            }
        }
        /// <summary>
        /// Maps card buttons: 0 rebuilds the modifiers, 1 asks for confirmation and then empties
        /// them, and 2 toggles gsAbstractCommon.gsaVK. Any other id returns false.
        /// </summary>
        protected override bool TheCard_OnButtonClick(object sender, int ButtonId)
        {
            switch (ButtonId)
            {
                case 0://Generar
                    {
                        return ProcesaGeneracion(); 
                    }
                case 1://Limpiar
                    {
                        bool? Resultado = new gsAbstractMessage(this.WindowParent)
                        {
                            Kind = pellaVo.gsMessage.MensajeKind.Information,
                            Message = gsLanguaje.GetLanguajeString("¿Desea eliminar los modificadores del artículo?."),
                            StackTrace = ""
                        }.Run(this.WindowParent);

                        // Only an explicit yes clears the modifiers; a null or false answer still
                        // returns true and leaves them intact.
                        if (Resultado == true && Resultado != null)
                        {
                            LineaActual.GetModificadores().Clear();
                            LineaActual.Refresh();
                        }



                        return true;
                    }
                case 2:
                    {
                        if (gsAbstractCommon.gsaVK.Visible)
                        {
                            gsAbstractCommon.gsaVK.Hide();
                        }
                        else
                        {
                            gsAbstractCommon.gsaVK.Show();
                        }
                        return true;
                    }
            }
            return false;

        }


        /// <summary>
        /// Replaces rather than merges: the line's modifiers are cleared first. Then one modifier
        /// is added for each selected item, in grid order and then item order. Returns true on
        /// success and false if any step throws.
        /// </summary>
        protected bool ProcesaGeneracion()
        {
            try
            {
                // Freeze and UnFreeze bracket the whole rebuild of the line's modifiers.
                TicketActual.Freeze();
                LineaActual.GetModificadores().Clear();

                for (int i = 0; i < MODIFICADORES.DatabaseTable.BindingSource.TheDataTable.Rows.Count; i++)
                {
                    gsEditor editorTemp = this.GetDataViewFindById("main").EditorCollectionFindByName(MODIFICADORES.DatabaseTable.BindingSource.TheDataTable.Rows[i].Field<string>("Codigo_Modificador"));
                    foreach (gsGridViewItemPermissionSimple Temp in ((gsAbstractEditGridView)editorTemp.ComponentReference).Items)
                    {
                        if (Temp.ItemSelected)
                        {
                            gsTicketLineaModificador X;
                            X = LineaActual.AddModificadorLinea();
                            X.CodigoModificador = MODIFICADORES.DatabaseTable.BindingSource.TheDataTable.Rows[i].Field<string>("Codigo_Modificador");
                            // Linea stores the new modifier's index in the line's modifier list,
                            // as found by IndexOf.
                            X.Linea = LineaActual.GetModificadores().IndexOf(X);
                            X.CodigoModificadorValor = Temp.Row.Field<string>("Codigo");
                            X.NombreModificadorValor = Temp.Row.Field<string>("Nombre");
                        
                        }
                    }

                }
                TicketActual.UnFreeze();
                return true;
            }
            catch 
            {
                return false;
            }

        }
        #endregion


    }

}
