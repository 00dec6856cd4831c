/*
 * Builds a grid card that combines the differentiation values used by a master article's child
 * articles into variant codes. CreateDataConnection loads the master article and the
 * differentiations used by articles whose PerteneceA equals Master. It then registers one data
 * source per differentiation code, holding that differentiation's values. CreateFields and
 * ViewInitialized find each button grid editor and its data source by that same code. On accept,
 * HayAlgoSeleccionado checks the selections and AddLevel recurses over the differentiations to
 * form every combination of selected values. ComponeDiferenciacion then builds each combination's
 * code and looks it up among the master's articles, leaving the result in NEWROW.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using pellaVo;
using pellaVo.Abstract;
using pellaVo.WPF;
using pellaVo.Data;
using pellaVo.Persistence;
using CustomViewLib;
using CustomPrinterLib;
using gsCore = pellaVo.gsCore;

namespace EVTEREL
{
    public class TextExtryInfo
    {
        public string Producto;
        public decimal? Unidades;
        public decimal? Importe;
    }

    public class cVentaArticulosGeneraDiferenciaciones
    {
        public int OrderCodigo;
        public int OrderCBarra;
        public DataRow PropiedadRow;
        public DataRow ValorRow;
    }


    public class cVentaArticulosGenera : gsGenericData
    {
        /// <summary>
        /// Master is the code of the parent article. Every query in this class filters on it,
        /// either as Codigo (the master row) or as PerteneceA (its child articles).
        /// </summary>
        public string WhereCondition;
        public string Master;
        /// <summary>
        /// Receives the row from ComponeDiferenciacion. It is overwritten on every call, so after a
        /// full generation it holds the lookup for the last combination only.
        /// </summary>
        public DataRow NEWROW;

        /// <summary>
        /// PROPIEDADES is a standalone data source that is activated immediately. Propiedades is
        /// its table, with one row per differentiation (Codigo, Nombre, PosCodigo, PosCodBarra),
        /// and its row order fixes the recursion order in AddLevel.
        /// </summary>
        private gsGenericDataSource PROPIEDADES;
        private DataTable Propiedades;
        /// <summary>
        /// Holds the master article row. ComponeDiferenciacion reads Rows[0] for the base Nombre
        /// and CodBarras, so the article named by Master must exist.
        /// </summary>
        private gsGenericDataSource ARTICULOS;
        private DataTable Articulos;

        /// <summary>
        /// The base receives null and WindowParent is assigned afterwards; the card is sized to 910
        /// by 660 to fit the 882-wide area that the property grids share.
        /// </summary>
        public cVentaArticulosGenera(object theParent) : base(null)
        {
            WindowParent = theParent;
            gsGenericDataKind = gsEnum.gsGenericDataKindEnum.Grid;
            HelpCaption = "";
            HelpMessage = "";
            CardHeight = 660;
            CardWidth = 910;
        }

        /// <summary>
        /// Reads Propiedades, so it relies on CreateDataConnection having already filled that
        /// table; it adds the article fields and panel, then one selection grid per
        /// differentiation.
        /// </summary>
        protected override void CreateFields()
        {
            base.CreateFields();
            FieldAdd("articulo", "Codigo","DM_CODIGO_20" , false, true);
            FieldAdd("articulo", "Nombre","DM_NOMBRE_60" , false, true);
            FieldAdd("articulo", "Imagen", "DM_IMAGEN", false, true);

            // Edit box para mostrar la informacion del articulo. (IMAGEN Y NOMBRE)
            EditorAdd("main", gsEnum.EditorKindEnum.Panel, "Edd_Panel", null, 20, 60, 862, 110, null, null, "DM_NOMBRE_60");
            GetDataViewFindById("main").EditorCollectionFindByName("Edd_Panel").LabelClass = "BorderlessBlack";



            // Create out editors
            EditorAdd("main", gsEnum.EditorKindEnum.Edit, "Edd_Codigo", null, 150, 60, 350, 60, gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("articulo").FieldCollectionFindByName("Codigo"), "DM_NOMBRE_60");
            GetDataViewFindById("main").EditorCollectionFindByName("Edd_Codigo").LabelClass = "LeftBigTransparent";

            EditorAdd("main", gsEnum.EditorKindEnum.Edit, "Edd_Nombre", null, 150, 120, 350, gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("articulo").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
            GetDataViewFindById("main").EditorCollectionFindByName("Edd_Nombre").LabelClass = "LeftNormalTransparent";

            // Shows the master article's image in the panel's left area, at x 30 to 130, next to
            // the code and name edits starting at x 150.
            EditorAdd("main", gsEnum.EditorKindEnum.Image, "Edd_Imagen", null, 30, 60, 100, 90, null, GetDataSourceFindById("articulo").FieldCollectionFindByName("Imagen"), "DM_IMAGEN");

            int i = 0;


            // With no differentiation rows the loop never runs, so the division below is never by
            // zero.
            for (int j = 0; j < Propiedades.Rows.Count; j++)
            {
                // Splits the 882 pixel width evenly with integer division. Example: 3
                // differentiations give ANCHO 294, editors at x 20, 314 and 608, each 274 wide,
                // with items 214 wide.
                int ANCHO = ((882 / Propiedades.Rows.Count));
                // The editor is named with the differentiation code and bound to the data source
                // of that same id. HayAlgoSeleccionado, AddLevel and ViewInitialized find it by
                // this code.
                EditorAdd("main", gsEnum.EditorKindEnum.ButtonsGrid, Propiedades.Rows[j].Field<string>("Codigo"), null, 20 + i * ANCHO, 180, ANCHO-20, 370, Propiedades.Rows[j].Field<string>("Nombre"), GetDataSourceFindById(Propiedades.Rows[j].Field<string>("Codigo")), true, "");
                GetDataViewFindById("main").EditorCollectionFindByName(Propiedades.Rows[j].Field<string>("Codigo")).GridOrderMode = gsEnum.gsGridOrderModeEnum.Order;
                GetDataViewFindById("main").EditorCollectionFindByName(Propiedades.Rows[j].Field<string>("Codigo")).GridItemsType = "PermissionSimple";
                GetDataViewFindById("main").EditorCollectionFindByName(Propiedades.Rows[j].Field<string>("Codigo")).GridCellsCanDecreaseSize = false;
                GetDataViewFindById("main").EditorCollectionFindByName(Propiedades.Rows[j].Field<string>("Codigo")).GridCellsCanIncreaseSize = false;
                // One column by six rows of fixed 46-high cells; the grid works in Selection mode
                // with value editing disabled, so the user only toggles values.
                GetDataViewFindById("main").EditorCollectionFindByName(Propiedades.Rows[j].Field<string>("Codigo")).GridCols = 1;
                GetDataViewFindById("main").EditorCollectionFindByName(Propiedades.Rows[j].Field<string>("Codigo")).GridRows = 6;
                GetDataViewFindById("main").EditorCollectionFindByName(Propiedades.Rows[j].Field<string>("Codigo")).GridItemsWidth = (ANCHO - 80);
                GetDataViewFindById("main").EditorCollectionFindByName(Propiedades.Rows[j].Field<string>("Codigo")).GridItemsHeight = 46;
                GetDataViewFindById("main").EditorCollectionFindByName(Propiedades.Rows[j].Field<string>("Codigo")).ButtonsGridMode = gsEnum.ButtonsGridModeEnum.Selection;
                // Binds the button code and text to the aliased "PV.Codigo" and "PV.Nombre"
                // columns that the per-differentiation query returns.
                GetDataViewFindById("main").EditorCollectionFindByName(Propiedades.Rows[j].Field<string>("Codigo")).FieldCodigo = GetDataSourceFindById(Propiedades.Rows[j].Field<string>("Codigo")).FieldCollectionFindByName("PV.Codigo");
                GetDataViewFindById("main").EditorCollectionFindByName(Propiedades.Rows[j].Field<string>("Codigo")).FieldImage = null;
                GetDataViewFindById("main").EditorCollectionFindByName(Propiedades.Rows[j].Field<string>("Codigo")).FieldOrder = null;
                GetDataViewFindById("main").EditorCollectionFindByName(Propiedades.Rows[j].Field<string>("Codigo")).FieldSelected = null;
                GetDataViewFindById("main").EditorCollectionFindByName(Propiedades.Rows[j].Field<string>("Codigo")).FieldTexto = GetDataSourceFindById(Propiedades.Rows[j].Field<string>("Codigo")).FieldCollectionFindByName("PV.Nombre");
                GetDataViewFindById("main").EditorCollectionFindByName(Propiedades.Rows[j].Field<string>("Codigo")).GridCanChangeValues = false;
                i++;
            }
        }

        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();
            base.QueryAdd("articulo", "SELECT * FROM tm_Articulos where Codigo ='" + gsCore.Normalize(Master) + "'", "main");
            

            

            // Activated right away rather than through QueryAdd, because its rows are needed now
            // to register the per-differentiation fields and queries below.
            PROPIEDADES = new gsGenericDataSource(WindowParent);
            PROPIEDADES.ConnectionId = "main";

            // Lists each differentiation attached to any child of Master, with its positions in
            // the generated code and barcode, ordered by name.
            String qd = "SELECT distinct(DI.Codigo), DI.Nombre, DI.PosCodigo, DI.PosCodBarra FROM t0_Diferenciaciones DI, tm_ArticulosDiferenciaciones AD, tm_Articulos AR where AR.PerteneceA = '" + gsCore.Normalize(Master) + "' and AD.Codigo_Articulo = AR.Codigo and DI.Codigo = Ad.Codigo_Diferenciacion order by DI.Nombre";
            

            PROPIEDADES.Query = qd;

            PROPIEDADES.ActivateDataConnection(false);

            Propiedades = PROPIEDADES.DatabaseTable.BindingSource.TheDataTable;

            for (int j = 0; j < Propiedades.Rows.Count; j++)
            {
                // Creates a data source whose id is the differentiation code, with the two value
                // fields that the button grid binds to.
                FieldAdd(Propiedades.Rows[j].Field<string>("Codigo"), "PV.Codigo", "DM_CODIGO_20", true, false);
                FieldAdd(Propiedades.Rows[j].Field<string>("Codigo"), "PV.Nombre", "DM_NOMBRE_60", true, false);

                // The quoted aliases make the result columns literally "PV.Codigo", "PV.Nombre"
                // and so on. This matches the FieldAdd names and the ValorRow.Field reads in
                // ComponeDiferenciacion.
                String q = "SELECT DISTINCT PV.Codigo \"PV.Codigo\", PV.Nombre \"PV.Nombre\", PV.Extender_Articulo \"PV.Extender_Articulo\", PV.Extender_CodBarras \"PV.Extender_CodBarras\" FROM tm_ArticulosDiferenciaciones AP, t0_DiferenciacionesValores PV where ";

                // Limits the values to those of this differentiation that some child of Master
                // actually uses, ordered by name.
                q = q + "AP.Codigo_Diferenciacion ='" + gsCore.Normalize(Propiedades.Rows[j].Field<string>("Codigo")) + "' AND PV.Codigo_Diferenciacion = AP.Codigo_Diferenciacion AND PV.Codigo = AP.Valor_Diferenciacion ";
                q = q + "and AP.Codigo_Articulo in (SELECT Codigo from tm_Articulos where PerteneceA = '" + gsCore.Normalize(Master) + "') order by PV.Nombre"; ;
                QueryAdd(Propiedades.Rows[j].Field<string>("Codigo"), q, "main", false);
            }
            

            ARTICULOS = new gsGenericDataSource(WindowParent);
            ARTICULOS.ConnectionId = "main";
            ARTICULOS.Query = "SELECT * FROM tm_Articulos where Codigo ='" + gsCore.Normalize(Master) + "'";

            ARTICULOS.ActivateDataConnection(false);

            Articulos = ARTICULOS.DatabaseTable.BindingSource.TheDataTable;

        }

        /// <summary>
        /// Resets every differentiation grid so the card opens with no current row and no item
        /// selected; HayAlgoSeleccionado and AddLevel read only ItemSelected.
        /// </summary>
        protected override void ViewInitialized()
        {
            
            base.ViewInitialized();

            for (int j = 0; j < PROPIEDADES.DatabaseTable.BindingSource.TheDataTable.Rows.Count; j++)
            {

                gsEditor TheEditor = GetDataViewFindById("main").EditorCollectionFindByName(PROPIEDADES.DatabaseTable.BindingSource.TheDataTable.Rows[j].Field<string>("Codigo"));

                GetDataSourceFindById(PROPIEDADES.DatabaseTable.BindingSource.TheDataTable.Rows[j].Field<string>("Codigo")).DatabaseTable.BindingSource.Current = null;

                foreach (gsGridViewItemPermissionSimple item in ((gsAbstractEditGridView)TheEditor.ComponentReference).Items)
                {
                    item.ItemSelected = false;
                }
            }

        }

        /// <summary>
        /// Button 0 accepts, and returning false keeps the card open when nothing valid is selected
        /// or generation fails. Button 1 cancels. Button 2 toggles the on-screen virtual keyboard.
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
                        gsAbstractMessage TheMessage1 = new gsAbstractMessage(WindowParent);
                        TheMessage1.Kind = gsMessage.MensajeKind.Error;
                        TheMessage1.Message = gsLanguaje.GetLanguajeString("No ha seleccionado todos los valores.");
                        TheMessage1.StackTrace = "";
                        TheMessage1.Run(WindowParent);
                    }
                    return false;   // Stay in the edit card
                case 1:
                    return true;    // Exit with cancel
                case 2:
                    // Edit Virtual Key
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
                    return false;
            }
        }
        /// <summary>
        /// Starts the recursion at the first differentiation with no prefix. Any exception,
        /// including Rows[0] on an empty Propiedades, is caught and reported as false, which keeps
        /// the card open.
        /// </summary>
        protected bool ProcesaGeneracion()
        {
            try
            {
                AddLevel(null, 0);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true only when every differentiation grid that has items has at least one
        /// selected. An empty grid counts as satisfied, and no differentiations at all gives true.
        /// </summary>
        protected bool HayAlgoSeleccionado()
        {
            bool TodosSeleccionadoAlMenosUno = true;
            for (int j = 0; j < Propiedades.Rows.Count; j++)
            {
                bool Seleccionado = false;
                DataRow PropiedadRow = Propiedades.Rows[j];
                gsEditor TheEditor = GetDataViewFindById("main").EditorCollectionFindByName(PropiedadRow.Field<string>("Codigo"));
                if (((gsAbstractEditGridView)TheEditor.ComponentReference).Items.Count > 0)
                {
                    foreach (gsGridViewItemPermissionSimple item in ((gsAbstractEditGridView)TheEditor.ComponentReference).Items)
                    {
                        if (item.ItemSelected)
                        {
                            Seleccionado = true;
                        }
                    }
                }
                else
                {
                    Seleccionado = true;
                }

                if (Seleccionado == false)
                {
                    TodosSeleccionadoAlMenosUno = false;
                }

            }
            return TodosSeleccionadoAlMenosUno;
        }


        /// <summary>
        /// Builds the cartesian product of the selected values, one differentiation per level in
        /// Propiedades row order. Example: Rojo and Azul selected for colour, and S, M and L for
        /// size, give six calls to ComponeDiferenciacion, each with two entries.
        /// </summary>
        protected void AddLevel(List<cArticulosGeneraDiferenciaciones> ListaPadre, int PropiedadOrden)
        {
            List<cArticulosGeneraDiferenciaciones> ListaActual = new List<cArticulosGeneraDiferenciaciones>();


            cArticulosGeneraDiferenciaciones ORDEN;
            // Copies the parent's entries into new objects that share the same DataRows. This
            // gives each level its own list to branch from.
            if (ListaPadre != null)
            {
                foreach (cArticulosGeneraDiferenciaciones PADRE in ListaPadre)
                {
                    ORDEN = new cArticulosGeneraDiferenciaciones();
                    ORDEN.OrderCBarra = PADRE.OrderCBarra;
                    ORDEN.OrderCodigo = PADRE.OrderCodigo;
                    ORDEN.PropiedadRow = PADRE.PropiedadRow;
                    ORDEN.ValorRow = PADRE.ValorRow;

                    ListaActual.Add(ORDEN);
                }

            }

            DataRow PropiedadRow = Propiedades.Rows[PropiedadOrden];
            gsEditor TheEditor = GetDataViewFindById("main").EditorCollectionFindByName(PropiedadRow.Field<string>("Codigo"));

            bool Seleccionado = false;
            foreach (gsGridViewItemPermissionSimple item in ((gsAbstractEditGridView)TheEditor.ComponentReference).Items)
            {
                if (item.ItemSelected)
                {
                    Seleccionado = true;
                }
            }

            // A differentiation with no selected value is skipped: its level adds no entry, and
            // the list passes unchanged to the next level or, at the last one, to
            // ComponeDiferenciacion.
            if (Seleccionado)
            {
                foreach (gsGridViewItemPermissionSimple item in ((gsAbstractEditGridView)TheEditor.ComponentReference).Items)
                {
                    if (item.ItemSelected)
                    {
                        
                        // Each selected value gets a fresh list, so appending here, and the
                        // in-place sorts in ComponeDiferenciacion, never alter the list that
                        // sibling values build from.
                        List<cArticulosGeneraDiferenciaciones> ListaHija = new List<cArticulosGeneraDiferenciaciones>();
                        
                        if (ListaActual != null)
                        {
                            foreach (cArticulosGeneraDiferenciaciones ACTUAL in ListaActual)
                            {
                                ORDEN = new cArticulosGeneraDiferenciaciones();
                                ORDEN.OrderCBarra = ACTUAL.OrderCBarra;
                                ORDEN.OrderCodigo = ACTUAL.OrderCodigo;
                                ORDEN.PropiedadRow = ACTUAL.PropiedadRow;
                                ORDEN.ValorRow = ACTUAL.ValorRow;

                                ListaHija.Add(ORDEN);
                            }

                        }


                        ORDEN = new cArticulosGeneraDiferenciaciones();
                        // Records where this value's suffix goes in the article code and in the
                        // barcode, using PosCodigo and PosCodBarra from the differentiation row.
                        ORDEN.OrderCBarra = PropiedadRow.Field<int>("PosCodBarra");
                        ORDEN.OrderCodigo = PropiedadRow.Field<int>("PosCodigo");
                        ORDEN.PropiedadRow = PropiedadRow;
                        ORDEN.ValorRow = item.Row;

                        ListaHija.Add(ORDEN);

                        //Para todo lo que halla seleccionado me genero una diferenciacion 
                        // - La lineas recursivas para ir sacando combinaciones.

                        if (PropiedadOrden < Propiedades.Rows.Count - 1)
                        {
                            AddLevel(ListaHija, PropiedadOrden + 1); // El incremento es necesario porque hay un orden de combinacion (Columnas) que tiene que ponerse en un sitio concreto en el producto final. 
                        }
                        else
                        {
                            ComponeDiferenciacion(ListaHija);
                        }
                    }
                }
            }
            else
            {

                if (PropiedadOrden < Propiedades.Rows.Count - 1)
                {
                    AddLevel(ListaActual, PropiedadOrden + 1); // El incremento es necesario porque hay un orden de combinacion (Columnas) que tiene que ponerse en un sitio concreto en el producto final. 
                }
                else
                {
                    ComponeDiferenciacion(ListaActual);
                }
            }
        }


        /// <summary>
        /// Called once per complete combination. It sorts the entries by the code-order comparer
        /// and appends each value's Extender_Articulo to Master. Example: Master "CAM01" with
        /// suffixes "R" and "M" gives "CAM01RM", and the name becomes "Camisa (Rojo;M; )".
        /// </summary>
        protected void ComponeDiferenciacion(List<cArticulosGeneraDiferenciaciones> ListaPadre)
        {
            /*Comprobar que no exita ya el codigo del articulo generado*/
            gsGenericDataSource ARTICULOS2 = new gsGenericDataSource(WindowParent);
            ARTICULOS2.ConnectionId = "main";
            // Loads all children of Master so the composed code can be matched against existing
            // articles.
            ARTICULOS2.Query = "SELECT * FROM tm_Articulos where PerteneceA = '" + gsCore.Normalize(Master) + "'";

            ARTICULOS2.ActivateDataConnection(false);

            cArticulosGeneraDiferenciacionesComparerByOrderCodigo ComparerCodigo = new cArticulosGeneraDiferenciacionesComparerByOrderCodigo();

            ListaPadre.Sort(ComparerCodigo);

            string theCodigo = Master;
            string theNombre = Articulos.Rows[0].Field<string>("Nombre");
            theNombre = theNombre + " (";
            foreach (cArticulosGeneraDiferenciaciones ORDEN in ListaPadre)
            {
                theCodigo = theCodigo +  ORDEN.ValorRow.Field<string>("PV.Extender_Articulo");
                theNombre = theNombre + ORDEN.ValorRow.Field<string>("PV.Nombre") + ";";
            }
            theNombre = theNombre + " )";

            cArticulosGeneraDiferenciacionesComparerByOrderCBarra ComparerCBarra = new cArticulosGeneraDiferenciacionesComparerByOrderCBarra();

            // Re-sorts the same entries with the barcode comparer, because the barcode suffixes
            // can be placed in a different order from the code suffixes.
            ListaPadre.Sort(ComparerCBarra);

            string theCodBarras = Articulos.Rows[0].Field<string>("CodBarras");
            foreach (cArticulosGeneraDiferenciaciones ORDEN in ListaPadre)
            {
                theCodBarras = theCodBarras + ORDEN.ValorRow.Field<string>("PV.Extender_CodBarras");
            }

            // DataRowCollection.Find needs a primary key on the table and returns null when no
            // child has this code.
            NEWROW = ARTICULOS2.DatabaseTable.BindingSource.TheDataTable.Rows.Find(theCodigo);

            // The temporary data source is closed and destroyed on each call, so every combination
            // runs its own query.
            ARTICULOS2.CloseDataConnection();
            ARTICULOS2.Destroy();
            ARTICULOS2 = null;
        }
    }
}
