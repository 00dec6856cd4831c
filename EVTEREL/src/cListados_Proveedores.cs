/*
 * Shows the supplier table in a grid on a listing page and lets the page print it or export it to
 * Excel or PDF. The constructor builds a pListadosPage and puts it into the caller's canvas in
 * place of whatever was there. It then points this data object's Parent at the page's content
 * canvas. CreateFields declares the "main" fields and a grid whose column editors are bound to
 * them, and CreateDataConnection attaches the "main" query to the same id. Command_Generic turns a
 * numeric command code into one of the grid's print or export commands.
 */
namespace EVTEREL
{
    using pellaVo;
    using pellaVo.WPF;
    using pellaVo.Data;
    using System.Windows.Controls;
    using pellaVo.Abstract;
    using System.Windows;
    using InterchangeDataLib;

    /// <summary>
    /// Uses a single data source and view, both with the id "main", for every field, editor and
    /// query, and sets its data kind to Grid.
    /// </summary>
    public class cListados_Proveedores : gsGenericData
    {
        /// <summary>
        /// The page wrapping this listing; its _ContentCanvas is assigned to Parent in the
        /// constructor.
        /// </summary>
        protected pListadosPage pAP;

        /// <summary>
        /// theParent must be a Canvas because it is cast directly, so any other type throws
        /// InvalidCastException. The page is configured between BeginInit and EndInit, so Caption
        /// and FrameOwner are set before its initialisation finishes.
        /// </summary>
        public cListados_Proveedores(object theParent)
            : base(null)
        {
            pAP = new pListadosPage();
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Lista de Proveedores");
            pAP.FrameOwner = (Canvas)theParent;
            pAP.EndInit();
            // Parent is switched to the page's content canvas before the page is inserted. The
            // caller's canvas is then emptied, so any screen shown there before is removed.
            this.Parent = pAP._ContentCanvas;
            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(pAP);

            this.gsGenericDataKind = gsEnum.gsGenericDataKindEnum.Grid;
            this.HelpCaption = "Ayuda - Lista de Proveedores";
            this.HelpMessage = "HELPLISTAPROVEEDORES";
        }

        /// <summary>
        /// Order matters here. Fields must exist before the editors that look them up with
        /// FieldCollectionFindByName.
        /// </summary>
        protected override void CreateFields()
        {
            base.CreateFields();
            FieldAdd("main", "Codigo", "DM_CODIGO_20", true, false, true);
            FieldAdd("main", "Nombre", "DM_NOMBRE_60", true, false);
            FieldAdd("main", "Direccion", "DM_NOMBRE_60", true, false);
            FieldAdd("main", "Poblacion", "DM_NOMBRE_60", false, false);
            FieldAdd("main", "CPostal", "DM_CODIGO_20", true, false, "N");
            FieldAdd("main", "Provincia", "DM_NOMBRE_60", true, false,"1");
            FieldAdd("main", "Telefono", "DM_CODIGO_20", true, false);
            FieldAdd("main", "NIF", "DM_CODIGO_20", false, false);
            FieldAdd("main", "Email", "DM_NOMBRE_60", true, false);
            // The two Unbound_ fields take an extra final argument, Descuento and Tarifa, and use
            // their own domains DM_DESCUENTOS and DM_TARIFAS instead of the plain code or name
            // domains.
            FieldAdd("main", "Unbound_Nombre_Descuento", "DM_DESCUENTOS", true, false, true, "Descuento");
            FieldAdd("main", "Unbound_Nombre_Tarifa", "DM_TARIFAS", false, false, true, "Tarifa");
                
            FieldAdd("main", "Estado", "DM_ESTADO", true, false, "A");


            // The grid must be added before every editor below, because each of them finds it
            // again by the name Gr_Clientes and passes it as its parent editor.
            EditorAdd("main", gsEnum.EditorKindEnum.Grid, "Gr_Clientes", null, 10, 80, 1000, 520, gsLanguaje.GetLanguajeString("Lista de Artículos"), GetDataSourceFindById("main"), true,"");
            // Each column editor pairs a field of "main", found by name, with a caption fetched
            // through gsLanguaje and a domain name.
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Codigo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 170, 70, gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Nombre", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 210, 225, gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Direccion", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 210, 100, gsLanguaje.GetLanguajeString("Dirección"), GetDataSourceFindById("main").FieldCollectionFindByName("Direccion"), "DM_NOMBRE_60");
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Poblacion", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 210, 100, gsLanguaje.GetLanguajeString("Población"), GetDataSourceFindById("main").FieldCollectionFindByName("Poblacion"), "DM_NOMBRE_20");
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_CPostal", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 210, 100, gsLanguaje.GetLanguajeString("C.Postal"), GetDataSourceFindById("main").FieldCollectionFindByName("CPostal"), "DM_CODIGO_20");
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Provincia", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 210, 100, gsLanguaje.GetLanguajeString("Provincia"), GetDataSourceFindById("main").FieldCollectionFindByName("Provincia"), "DM_NOMBRE_60");
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Telefono", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 210, 100, gsLanguaje.GetLanguajeString("Teléfono"), GetDataSourceFindById("main").FieldCollectionFindByName("Telefono"), "DM_CODIGO_20");
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_NIF", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 210, 100, gsLanguaje.GetLanguajeString("NIF"), GetDataSourceFindById("main").FieldCollectionFindByName("NIF"), "DM_CODIGO_20");
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_EMAIL", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 210, 100, gsLanguaje.GetLanguajeString("e-mail"), GetDataSourceFindById("main").FieldCollectionFindByName("Email"), "DM_NOMBRE_60");
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Tipo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 210, 80, gsLanguaje.GetLanguajeString("Descuento"), GetDataSourceFindById("main").FieldCollectionFindByName("Unbound_Nombre_Descuento"), "DM_CODIGO_20");
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Balanza", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 210, 80, gsLanguaje.GetLanguajeString("Tarifa"), GetDataSourceFindById("main").FieldCollectionFindByName("Unbound_Nombre_Tarifa"), "DM_CODIGO_20");
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Estado", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 210, 80, gsLanguaje.GetLanguajeString("Estado"), GetDataSourceFindById("main").FieldCollectionFindByName("Estado"), "DM_ESTADO");
        }

        /// <summary>
        /// Registers the "main" query, whose id matches the data source used by every field and
        /// editor above. SELECT * with ORDER BY Nombre loads every supplier, in Nombre order and
        /// with no filter.
        /// </summary>
        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();

            QueryAdd("main", "SELECT * FROM tm_Proveedores order by Nombre", "main");

        }

        /// <summary>
        /// CreateActions and CreateToolBar add nothing beyond the base behaviour.
        /// </summary>
        protected override void CreateActions()
        {
            base.CreateActions();

        }

        protected override void CreateToolBar()
        {
            base.CreateToolBar();
        }

        /// <summary>
        /// Maps a command code to a grid action: "1" prints, "2" exports to Excel and "3" exports
        /// to PDF. "0" and any other string do nothing. For example, Command_Generic("2") calls
        /// Command_ExportExcel.
        /// </summary>
        public void Command_Generic(string command)
        {
            switch (command)
            {
                case "0":
                    break;
                case "1":
                    Command_Print();
                    break;
                case "2":
                    Command_ExportExcel();
                    break;
                case "3":
                    Command_ExportPDF();
                    break;

            }

        }

        /// <summary>
        /// Each command looks the grid up again by view id and editor name, then casts its
        /// ComponentReference to gsAbstractEditGrid. The cast is direct, so a component of another
        /// type throws InvalidCastException.
        /// </summary>
        public void Command_Print()
        {
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes").ComponentReference).Command_Print();
        }

        /// <summary>
        /// Delegates to the grid component's Command_Excel, and Command_ExportPDF does the same
        /// with Command_PDF.
        /// </summary>
        public void Command_ExportExcel()
        {
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes").ComponentReference).Command_Excel();
        }

        public void Command_ExportPDF()
        {
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes").ComponentReference).Command_PDF();

        }
    }
}
