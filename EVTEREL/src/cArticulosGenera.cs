/*
 * Generates child variant articles of the article whose code is in Master, one for each
 * combination of the differentiation values the user selects. CreateDataConnection loads the
 * differentiations and registers one value query per differentiation. CreateFields then draws one
 * selection grid per differentiation, side by side. On accept, AddLevel walks the differentiations
 * in row order and builds every combination of the active values, skipping differentiations with
 * nothing selected. For each combination, ComponeDiferenciacion appends the value extensions to
 * the master's code, name and barcode, and inserts or updates the child row in tm_Articulos. It
 * then records the combination through cQuestions and marks the master with "S".
 */
using System;
using System.Collections.Generic;
using System.Data;
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Persistence;
using pellaVo.Data;
using static pellaVo.gsEnum;

namespace EVTEREL
{
    public class cArticulosGenera : gsGenericData
    {
        public cArticulosGenera(Object theParent)
            : base(null)
        {
            // The base constructor receives null, so the parent is stored here; it is later passed
            // to every data source and message this class creates.
            WindowParent = theParent;
            gsGenericDataKind = gsGenericDataKindEnum.Grid;
            HelpCaption = "";
            HelpMessage = "";
            CardHeight = 660;
            CardWidth = 920;
        }

        public string WhereCondition;
        /// <summary>
        /// Code of the article whose variants are generated. It filters both article queries, with
        /// single quotes doubled, and starts every generated code, so it must be set before
        /// CreateDataConnection runs.
        /// </summary>
        public string Master;
        /// <summary>
        /// Differentiations ordered by Nombre. A row's index is both its grid position in
        /// CreateFields and the PropiedadOrden level in AddLevel.
        /// </summary>
        gsGenericDataSource PROPIEDADES;
        DataTable Propiedades;
        /// <summary>
        /// Holds the master article. Rows[0] supplies the name, barcode and copied attributes, so
        /// generation throws if Master matches no row.
        /// </summary>
        gsGenericDataSource ARTICULOS;
        DataTable Articulos;

        protected override void CreateFields()
        {
            base.CreateFields();

            int j = 0;
            for (int i = 0; i < Propiedades.Rows.Count; i++)
            {
                // Splits 882 pixels evenly among the grids. For example, 3 differentiations give
                // width 294, grids at x 20, 314 and 608, each 274 wide with 214-wide buttons. With
                // no rows the loop never runs, so there is no division by zero.
                int width = 882 / Propiedades.Rows.Count;

                // The editor name and the data source id are both the differentiation Codigo.
                // HayAlgoSeleccionado and AddLevel use that name to find the grid again, and
                // QueryAdd registers the source under that id in CreateDataConnection.
                EditorAdd("main", EditorKindEnum.ButtonsGrid, Propiedades.Rows[i].Field<string>("Codigo"), null, 20 + (j * width), 80, width - 20, 470, Propiedades.Rows[i].Field<string>("Nombre"), GetDataSourceFindById(Propiedades.Rows[i].Field<string>("Codigo")), true, "");

                gsEditor Editor = GetDataViewFindById("main").EditorCollectionFindByName(Propiedades.Rows[i].Field<string>("Codigo"));
                Editor.GridOrderMode = gsGridOrderModeEnum.Order;

                Editor.GridItemsType = "Permission";
                Editor.GridCellsCanDecreaseSize = false;
                Editor.GridCellsCanIncreaseSize = false;
                Editor.GridCols = 1;
                Editor.GridRows = 8;
                Editor.GridItemsWidth = width - 80;
                Editor.GridItemsHeight = 46;

                // FieldSelected stays null; the chosen values are read back later from each grid
                // item's ItemActive flag.
                Editor.ButtonsGridMode = ButtonsGridModeEnum.SelectionONEPLUS;
                Editor.FieldCodigo = GetDataSourceFindById(Propiedades.Rows[i].Field<string>("Codigo")).FieldCollectionFindByName("Codigo");
                Editor.FieldImage = null;
                Editor.FieldOrder = null;
                Editor.FieldSelected = null;
                Editor.FieldTexto = GetDataSourceFindById(Propiedades.Rows[i].Field<string>("Codigo")).FieldCollectionFindByName("Nombre");

                Editor.GridCanChangeValues = false;

                j++;
            }
        
        }

        /// <summary>
        /// CreateFields reads Propiedades and the per-differentiation data sources registered here,
        /// so this method has to have run before it.
        /// </summary>
        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();

            
            PROPIEDADES = new pellaVo.Data.gsGenericDataSource(WindowParent);
            PROPIEDADES.ConnectionId = "main";
            PROPIEDADES.Query = "SELECT * FROM t0_Diferenciaciones order by Nombre";
            PROPIEDADES.ActivateDataConnection(false);
            // The rows are read at once, because each differentiation needs its own field pair and
            // value query, registered below.
            Propiedades = PROPIEDADES.DatabaseTable.BindingSource.TheDataTable;

            for (int i = 0; i < Propiedades.Rows.Count; i++)
            {
                FieldAdd(Propiedades.Rows[i].Field<string>("Codigo"), "Codigo", "DM_CODIGO_20", true, false);
                FieldAdd(Propiedades.Rows[i].Field<string>("Codigo"), "Nombre", "DM_NOMBRE_60", true, false);
                // Each value query is registered under the differentiation Codigo and filters on
                // it, with single quotes doubled; a null Codigo becomes an empty filter value.
                QueryAdd(Propiedades.Rows[i].Field<string>("Codigo"), "SELECT * FROM t0_DiferenciacionesValores where Codigo_Diferenciacion ='" + (Propiedades.Rows[i].Field<string>("Codigo") ?? "").Replace("'", "''") + "' order by Nombre", "main", false);
            }

            ARTICULOS = new pellaVo.Data.gsGenericDataSource(WindowParent);
            ARTICULOS.ConnectionId = "main";
            ARTICULOS.Query = "SELECT * FROM tm_Articulos where Codigo ='" + (Master ?? "").Replace("'", "''") +"'";
            ARTICULOS.ActivateDataConnection(false);
            Articulos = ARTICULOS.DatabaseTable.BindingSource.TheDataTable;


        }
 
        /// <summary>
        /// Releases the two data sources opened in CreateDataConnection, after the base cleanup.
        /// </summary>
        protected override void ManuallyDestroyComponents()
        {
            base.ManuallyDestroyComponents();

            PROPIEDADES.CloseDataConnection();
            PROPIEDADES.Destroy();
            PROPIEDADES = null;

            ARTICULOS.CloseDataConnection();
            ARTICULOS.Destroy();
            ARTICULOS = null;
        }

        /// <summary>
        /// Button 0 runs generation only when some value is selected; otherwise it shows a notice
        /// and returns false. Button 1 returns true without changes. Button 2 toggles gsaVK.
        /// </summary>
        protected override bool TheCard_OnButtonClick(object sender, int ButtonId)
        {
            switch (ButtonId)
            { 
                case 0:
                    if (HayAlgoSeleccionado())
                    {
                        return ProcesaGeneracion();
                    }
                    else
                    {
                        gsAbstractMessage Mess = new gsAbstractMessage(WindowParent);
                        Mess.Kind = pellaVo.gsMessage.MensajeKind.Information;
                        Mess.Message = gsLanguaje.GetLanguajeString("No tiene ningún valor seleccionado.");
                        Mess.StackTrace = "";
                        Mess.Run(WindowParent);

                        return false;
                    }
                case 1:
                    return true;

                case 2:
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
            return false;
        }

        /// <summary>
        /// Starts the combination walk at differentiation 0 with no inherited entries. Any
        /// exception is shown with its stack trace and gives false; combinations already processed
        /// before it are not undone here.
        /// </summary>
        protected bool ProcesaGeneracion()
        {
            try
            {
                AddLevel(null, 0);
                return true;
            }
            catch (Exception ex)
            {
                gsAbstractMessage Mess = new gsAbstractMessage(WindowParent);
                Mess.Kind = pellaVo.gsMessage.MensajeKind.Error;
                Mess.Message = ex.Message;
                Mess.StackTrace = ex.StackTrace;
                Mess.Run(WindowParent);

                return false;
            }
        }

        /// <summary>
        /// Returns true if any item in any differentiation grid is active. With an empty
        /// Propiedades it returns false, which keeps AddLevel from indexing Rows[0] on an empty
        /// table.
        /// </summary>
        protected bool HayAlgoSeleccionado()
        {
            bool Selected = false;

            for (int i = 0; i < Propiedades.Rows.Count; i++)
            {
                DataRow Propiedad = Propiedades.Rows[i];
                gsEditor Editor = GetDataViewFindById("main").EditorCollectionFindByName(Propiedad.Field<string>("Codigo"));
                foreach (pellaVo.WPF.gsGridViewItemPermission item in (Editor.ComponentReference as gsAbstractEditGridView).Items)
                {
                    if (item.ItemActive)
                    {
                        Selected = true;
                    }
                }
            }

            return Selected;
        }

        /// <summary>
        /// Recursive Cartesian product over the differentiations, one level per row of Propiedades.
        /// For example, A with a1 and a2 selected, B with nothing selected and C with c1 selected
        /// calls ComponeDiferenciacion twice, with [a1,c1] and [a2,c1].
        /// </summary>
        protected void AddLevel(List<cArticulosGeneraDiferenciaciones> ListaPadre, int PropiedadOrden)
        {
            List<cArticulosGeneraDiferenciaciones> NuevaLista = new List<cArticulosGeneraDiferenciaciones>();
            cArticulosGeneraDiferenciaciones AGDif;

            // Copies the inherited entries, so appending at this level leaves the caller's list
            // unchanged. The DataRow references are shared, not copied.
            if (ListaPadre != null)
            {
                foreach (cArticulosGeneraDiferenciaciones articuloLevel in ListaPadre)
                {
                    AGDif = new cArticulosGeneraDiferenciaciones();
                    AGDif.OrderCBarra = articuloLevel.OrderCBarra;
                    AGDif.OrderCodigo = articuloLevel.OrderCodigo;
                    AGDif.PropiedadRow = articuloLevel.PropiedadRow;
                    AGDif.ValorRow = articuloLevel.ValorRow;
                    NuevaLista.Add(AGDif);
                }
            }

            DataRow Propiedad = Propiedades.Rows[PropiedadOrden];
            gsEditor Editor = GetDataViewFindById("main").EditorCollectionFindByName(Propiedad.Field<string>("Codigo"));

            // This first pass only decides whether the level adds values or is skipped.
            bool Selected = false;

            foreach (pellaVo.WPF.gsGridViewItemPermission item in (Editor.ComponentReference as gsAbstractEditGridView).Items)
            {
                if (item.ItemActive)
                {
                    Selected = true;
                }
            }

            if (Selected)
            {

                foreach (pellaVo.WPF.gsGridViewItemPermission item in (Editor.ComponentReference as gsAbstractEditGridView).Items)
                {
                    if (item.ItemActive)
                    {

                        List<cArticulosGeneraDiferenciaciones> AGDifTemp;
                        if (NuevaLista != null)
                        {
                            

                            // Each active value gets its own copy of the inherited entries.
                            // Sibling branches append different values, and ComponeDiferenciacion
                            // sorts the list it receives in place.
                            AGDifTemp = new List<cArticulosGeneraDiferenciaciones>();

                            foreach (cArticulosGeneraDiferenciaciones articuloLevel in NuevaLista)
                            {
                                cArticulosGeneraDiferenciaciones AGDifAux = new cArticulosGeneraDiferenciaciones();
                                AGDifAux.OrderCBarra = articuloLevel.OrderCBarra;
                                AGDifAux.OrderCodigo = articuloLevel.OrderCodigo;
                                AGDifAux.PropiedadRow = articuloLevel.PropiedadRow;
                                AGDifAux.ValorRow = articuloLevel.ValorRow;
                                AGDifTemp.Add(AGDifAux);
                            }


                        }
                        else
                        {
                            AGDifTemp = new List<cArticulosGeneraDiferenciaciones>();
                        }

                        cArticulosGeneraDiferenciaciones AGDifAux2 = new cArticulosGeneraDiferenciaciones();
                        // PosCodBarra and PosCodigo set this entry's position when
                        // ComponeDiferenciacion sorts before building the barcode and the code.
                        AGDifAux2.OrderCBarra = Propiedad.Field<int>("PosCodBarra");
                        AGDifAux2.OrderCodigo = Propiedad.Field<int>("PosCodigo");
                        AGDifAux2.PropiedadRow = Propiedad;
                        AGDifAux2.ValorRow = item.Row;
                        AGDifTemp.Add(AGDifAux2);

                        // The last row index ends the recursion and writes one article per
                        // completed combination.
                        if (PropiedadOrden < Propiedades.Rows.Count - 1)
                        {
                            AddLevel(AGDifTemp, PropiedadOrden + 1);
                        }
                        else
                        { 
                            ComponeDiferenciacion(AGDifTemp);
                        }
                    }
                }
            }
            else
            {
                // A differentiation with no active value contributes nothing; the inherited list
                // passes unchanged to the next level or to composition.
                if (PropiedadOrden < Propiedades.Rows.Count - 1)
                {
                    AddLevel(NuevaLista, PropiedadOrden + 1);
                }
                else
                {
                    ComponeDiferenciacion(NuevaLista);
                }
            }
        }

        /// <summary>
        /// Builds and stores one variant for a completed combination. It opens, fills and closes
        /// its own data source on every call, so one query of the master's children runs per
        /// combination.
        /// </summary>
        protected void ComponeDiferenciacion (List<cArticulosGeneraDiferenciaciones> ListaPadre)
        {

            pellaVo.Data.gsGenericDataSource ARTICULOS2 = new pellaVo.Data.gsGenericDataSource(WindowParent);
            ARTICULOS2.ConnectionId = "main";
            ARTICULOS2.Query = "SELECT * FROM tm_Articulos where PerteneceA = '" + (Master ?? "").Replace("'", "''") +"'";
            ARTICULOS2.ActivateDataConnection(false);

            cArticulosGeneraDiferenciacionesComparerByOrderCodigo Comparer = new cArticulosGeneraDiferenciacionesComparerByOrderCodigo();
            // The code and name extensions are taken in the order the comparer named for
            // OrderCodigo produces. Null extensions add nothing, because string concatenation
            // treats null as empty.
            ListaPadre.Sort(Comparer);

            string Codigo = Master;
            string Nombre = Articulos.Rows[0].Field<string>("Nombre");
            Nombre += " (";

            foreach (cArticulosGeneraDiferenciaciones ad in ListaPadre)
            {
                Codigo += ad.ValorRow.Field<string>("Extender_Articulo");
                Nombre += ad.ValorRow.Field<string>("Nombre") + ";";
            }

            // With master name Base and values X and Y the result is "Base (X;Y; )".
            Nombre += " )";

            cArticulosGeneraDiferenciacionesComparerByOrderCBarra Comparer2 = new cArticulosGeneraDiferenciacionesComparerByOrderCBarra();
            // Re-sorts for the barcode; the list stays in this order when it is passed to
            // CreateArticuloDiferenciaciones.
            ListaPadre.Sort(Comparer2);

            string CBarras = Articulos.Rows[0].Field<string>("CodBarras");

            foreach (cArticulosGeneraDiferenciaciones ad in ListaPadre)
            {
                CBarras += ad.ValorRow.Field<string>("Extender_CodBarras");
            }

            // Rows.Find searches the table's primary key, so matching an existing variant assumes
            // that key is the generated Codigo.
            DataRow Articulo = ARTICULOS2.DatabaseTable.BindingSource.TheDataTable.Rows.Find(Codigo);

            if (Articulo == null)
            {
                // New variant: attributes come from the master row, Orden starts at 0 and
                // UVendidas at 0.
                Articulo = ARTICULOS2.DatabaseTable.BindingSource.TheDataTable.NewRow();
                Articulo.SetField<string>("Codigo", Codigo);
                Articulo.SetField<string>("Nombre", Nombre);
                Articulo.SetField<string>("CodBarras", CBarras);
                Articulo.SetField<string>("Familia", Articulos.Rows[0].Field<string>("Familia"));
                Articulo.SetField<byte[]>("Imagen", Articulos.Rows[0].Field<byte[]>("Imagen"));
                Articulo.SetField<string>("Tipo", Articulos.Rows[0].Field<string>("Tipo"));
                Articulo.SetField<string>("PrecioLibre", Articulos.Rows[0].Field<string>("PrecioLibre"));
                Articulo.SetField<string>("Estado", Articulos.Rows[0].Field<string>("Estado"));
                Articulo.SetField<string>("PerteneceA", Master);
                Articulo.SetField<int>("Orden", 0);
                Articulo.SetField<string>("Favorito", "");
                Articulo.SetField<decimal>("UVendidas", 0);
                Articulo.SetField<string>("IVA", Articulos.Rows[0].Field<string>("IVA"));
                Articulo.SetField<string>("IVA2", Articulos.Rows[0].Field<string>("IVA2"));
                Articulo.SetField<string>("HasChildren", null);
                ARTICULOS2.DatabaseTable.BindingSource.TheDataTable.Rows.Add(Articulo);
            }
            else
            {
                // Existing variant: fields are rewritten from the master, but UVendidas is left as
                // it was.
                Articulo.BeginEdit();
                Articulo.SetField<string>("Codigo", Codigo);
                Articulo.SetField<string>("Nombre", Nombre);
                Articulo.SetField<string>("CodBarras", CBarras);
                Articulo.SetField<string>("Familia", Articulos.Rows[0].Field<string>("Familia"));
                Articulo.SetField<byte[]>("Imagen", Articulos.Rows[0].Field<byte[]>("Imagen"));
                Articulo.SetField<string>("Tipo", Articulos.Rows[0].Field<string>("Tipo"));
                Articulo.SetField<string>("PrecioLibre", Articulos.Rows[0].Field<string>("PrecioLibre"));
                Articulo.SetField<string>("Estado", Articulos.Rows[0].Field<string>("Estado"));
                Articulo.SetField<string>("PerteneceA", Master);
                Articulo.SetField<int>("Orden", 0);
                Articulo.SetField<string>("Favorito", "");
                Articulo.SetField<string>("IVA", Articulos.Rows[0].Field<string>("IVA"));
                Articulo.SetField<string>("IVA2", Articulos.Rows[0].Field<string>("IVA2"));
                Articulo.SetField<string>("HasChildren", null);
                Articulo.EndEdit();
            }

            ARTICULOS2.DatabaseTable.BindingSource.MustRefreshData();
            ARTICULOS2.CloseDataConnection();
            ARTICULOS2.Destroy();
            ARTICULOS2 = null;

            // Runs after the data source is destroyed: it records the combination for the
            // generated code, then marks Master with "S".
            cQuestions.CreateArticuloDiferenciaciones(Codigo, WindowParent, ListaPadre);

            cQuestions.SetArticuloHasChildren(Master, WindowParent, "S");
        }

    }

}
