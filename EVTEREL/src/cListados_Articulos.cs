/*
 * Shows a list of articles with no PerteneceA value, sorted by Nombre, in a grid hosted by a
 * pListadosPage that replaces the parent canvas's content. CreateFields declares the main source's
 * fields, then adds the grid Gr_Articulos and eight text editors under it. Nothing is added beyond
 * the base actions and toolbars. Command_Generic maps command codes to print, Excel or PDF export,
 * and each of these calls the grid's own component.
 */
using pellaVo.Persistence;
using pellaVo.Data;
using static pellaVo.gsEnum;
using pellaVo.Abstract;
using InterchangeDataLib;
using pellaVo.WebServer.Client;
using System.Windows;

namespace EVTEREL
{
    #region Lista de Artículos
    public class cListados_Articulos : gsGenericData
    {
        protected pListadosPage pAP;

        /// <summary>
        /// theParent must be a Canvas, or the casts throw InvalidCastException. The canvas is
        /// emptied before the page is added, so the listing replaces whatever was shown.
        /// </summary>
        public cListados_Articulos(object theParent)
            : base(null)
        {
            pAP = new pListadosPage();
            pAP.BeginInit();
            pAP.Caption = pellaVo.gsLanguaje.GetLanguajeString("Lista de Artículos");
            pAP.FrameOwner = (System.Windows.Controls.Canvas)theParent;
            pAP.EndInit();
            Parent = pAP._ContentCanvas;
            ((System.Windows.Controls.Canvas)theParent).Children.Clear();
            ((System.Windows.Controls.Canvas)theParent).Children.Add(pAP);
            
            this.gsGenericDataKind = gsGenericDataKindEnum.Grid;
            this.HelpCaption = "Ayuda - Lista de Artículos";
            this.HelpMessage = "HELPLISTAARTICULOS";
        }

        protected override void CreateFields()
        {
            base.CreateFields();
            this.FieldAdd("main", "Codigo", "DM_CODIGO_20", true, false, true).FieldDomainNext = "NEXT_ARTICULO";
            this.FieldAdd("main", "Nombre", "DM_NOMBRE_60", true, false);
            this.FieldAdd("main", "Familia", "DM_CODIGO_20", true, false);
            this.FieldAdd("main", "CodBarras", "DM_CODIGO_20", false, false);
            this.FieldAdd("main", "Estado", "DM_ESTADO", true, false, "A");
            this.FieldAdd("main", "PrecioLibre", "DM_ESTADO", true, false, "N");
            this.FieldAdd("main", "Tipo", "DM_TIPO_ARTICULO", true, false, "1");
            this.FieldAdd("main", "Orden", "DM_ORDEN_ARTICULOS", true, false);
            this.FieldAdd("main", "Imagen", "DM_IMAGEN", false, false, "noimage.png");
            this.FieldAdd("main", "IVA", "DM_IMPUESTOS", true, false);
            this.FieldAdd("main", "HasChildren", "DM_NOMBRE_20", true, false);
            // Unbound_Nombre_Familia and Unbound_Nombre_Impuestos take the field names Familia and
            // IVA as their last argument. The grid's Familia and Impuestos columns show these two
            // fields instead of Familia and IVA themselves.
            this.FieldAdd("main", "Unbound_Nombre_Familia", "DM_NOMBREFAMILIAS", false, false, true, "Familia");
            this.FieldAdd("main", "Unbound_Nombre_Impuestos", "DM_IMPUESTOS", false, false, true, "IVA");
            this.FieldAdd("main", "Balanza", "DM_BALANZA_ARTICULO", true, false, "N");

            // The grid fills a 1000 by 520 area at x 10, y 80. The text editors below name it as
            // their parent, so they hang under it in the order they are added.
            this.EditorAdd("main", EditorKindEnum.Grid, "Gr_Articulos", null, 10, 80, 1000, 520, pellaVo.gsLanguaje.GetLanguajeString("Lista de Artículos"), GetDataSourceFindById("main"), true, "");
            this.EditorAdd("main", EditorKindEnum.Text, "Ed_Codigo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Articulos"), 50, 170, 70, pellaVo.gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
            this.EditorAdd("main", EditorKindEnum.Text, "Ed_Nombre", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Articulos"), 50, 210, 225, pellaVo.gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
            this.EditorAdd("main", EditorKindEnum.Text, "Ed_Familia", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Articulos"), 50, 210, 100, pellaVo.gsLanguaje.GetLanguajeString("Familia"), GetDataSourceFindById("main").FieldCollectionFindByName("Unbound_Nombre_Familia"), "DM_NOMBRE_60");
            this.EditorAdd("main", EditorKindEnum.Text, "Ed_Barras", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Articulos"), 50, 210, 100, pellaVo.gsLanguaje.GetLanguajeString("Cod. Barra"), GetDataSourceFindById("main").FieldCollectionFindByName("CodBarras"), "DM_NOMBRE_20");
            this.EditorAdd("main", EditorKindEnum.Text, "Ed_IVA", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Articulos"), 50, 210, 100, pellaVo.gsLanguaje.GetLanguajeString("Impuestos"), GetDataSourceFindById("main").FieldCollectionFindByName("Unbound_Nombre_Impuestos"), "DM_NOMBRE_60");
            this.EditorAdd("main", EditorKindEnum.Text, "Ed_Tipo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Articulos"), 50, 210, 100, pellaVo.gsLanguaje.GetLanguajeString("Tipo"), GetDataSourceFindById("main").FieldCollectionFindByName("Tipo"), "DM_TIPO_ARTICULO");
            this.EditorAdd("main", EditorKindEnum.Text, "Ed_Balanza", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Articulos"), 50, 210, 100, pellaVo.gsLanguaje.GetLanguajeString("Balanza"), GetDataSourceFindById("main").FieldCollectionFindByName("Balanza"), "DM_BALANZA_ARTICULO");
            this.EditorAdd("main", EditorKindEnum.Text, "Ed_Estado", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Articulos"), 50, 210, 100, pellaVo.gsLanguaje.GetLanguajeString("Estado"), GetDataSourceFindById("main").FieldCollectionFindByName("Estado"), "DM_ESTADO");
        }

        

        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();
            // Only rows whose PerteneceA is NULL are loaded, so an article that names another in
            // PerteneceA is left out of the list.
            this.QueryAdd("main", "SELECT * FROM tm_Articulos where PerteneceA IS NULL order by Nombre", "main");
        }

        /// <summary>
        /// Adds nothing to the base actions. This class does not override gda_OnDataActionExecute,
        /// so it has no insert or edit handling of its own.
        /// </summary>
        protected override void CreateActions()
        {
            base.CreateActions();
        }

        protected override void CreateToolBar()
        {
            base.CreateToolBar();
        }



        #region Operaciones_SobreRejilla
        #region Operaciones_Comunes
        /// <summary>
        /// Maps "1" to print, "2" to Excel and "3" to PDF export. Any other string, null included,
        /// falls to default and does nothing.
        /// </summary>
        public void Command_Generic(string command)
        {
            switch (command)
            {
                case "1":
                    Command_Print();
                    break;
                case "2":
                    Command_ExportExcel();
                    break;
                case "3":
                    Command_ExportPDF();
                    break;
            	default:
            		break;
            }
        }

        /// <summary>
        /// Each command finds Gr_Articulos in view main and casts its ComponentReference to
        /// gsAbstractEditGrid. The grid component must exist by then: otherwise the as cast gives
        /// null and the call throws NullReferenceException.
        /// </summary>
        public void Command_Print()
        {
            (GetDataViewFindById("main").EditorCollectionFindByName("Gr_Articulos").ComponentReference as gsAbstractEditGrid).Command_Print();
        }

        /// <summary>
        /// Same lookup as Command_Print, delegated to the grid's Command_Excel.
        /// </summary>
        public void Command_ExportExcel()
        {
            (GetDataViewFindById("main").EditorCollectionFindByName("Gr_Articulos").ComponentReference as gsAbstractEditGrid).Command_Excel();
        }

        /// <summary>
        /// Same lookup again, delegated to the grid's Command_PDF.
        /// </summary>
        public void Command_ExportPDF()
        {
            (GetDataViewFindById("main").EditorCollectionFindByName("Gr_Articulos").ComponentReference as gsAbstractEditGrid).Command_PDF();
        }
        #endregion
        #endregion
    }
    #endregion
}
