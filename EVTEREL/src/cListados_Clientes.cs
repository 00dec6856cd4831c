/*
 * Lists all rows of table tm_Clientes, ordered by Nombre, in a grid with one text editor per
 * client field, and forwards print, Excel and PDF export requests to that grid. The constructor
 * installs a listing page into the given canvas. CreateFields declares the fields of data source
 * "main" and then the grid and its text editors, and CreateDataConnection attaches the query to
 * that same source. Command_Generic maps numeric command strings onto the three grid commands.
 */
using System;
using pellaVo;
using pellaVo.Data;
using pellaVo.Persistence;
using pellaVo.WPF;
using pellaVo.Abstract;
using static pellaVo.gsEnum;

namespace EVTEREL
{
    public class cListados_Clientes : pellaVo.Data.gsGenericData
    {
        protected pListadosPage pAP;

        /// <summary>
        /// theParent must be a Canvas or the casts throw. Its children are cleared before the page
        /// is added, and Parent is set to the page's content canvas for the controls built later.
        /// </summary>
        public cListados_Clientes(Object theParent):base(null)
        {
            pAP = new pListadosPage();
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Lista de Clientes");
            pAP.FrameOwner = (System.Windows.Controls.Canvas)theParent;
            pAP.EndInit();
            Parent = pAP._ContentCanvas;
            ((System.Windows.Controls.Canvas)theParent).Children.Clear();
            ((System.Windows.Controls.Canvas)theParent).Children.Add(pAP);
            gsGenericDataKind = gsGenericDataKindEnum.Grid;
            HelpCaption = "Ayuda - Lista de Clientes";
            HelpMessage = "HELPLISTACLIENTES";
        }
        protected override void CreateFields()
        {
            // Fields are declared before the editors below because each editor looks its field up
            // by name in source "main", so every name used there must match one declared here.
            base.CreateFields();
            FieldAdd("main", "Codigo", "DM_CODIGO_20", true, false, true);
            FieldAdd("main", "Nombre", "DM_NOMBRE_60", true, false);
            FieldAdd("main", "Direccion", "DM_NOMBRE_60", true, false);
            FieldAdd("main", "Poblacion", "DM_NOMBRE_60", false, false);
            FieldAdd("main", "CPostal", "DM_CODIGO_20", true, false, (object)"N");
            FieldAdd("main", "Provincia", "DM_NOMBRE_60", true, false, (object)"1");
            FieldAdd("main", "Telefono", "DM_CODIGO_20", true, false);            
            FieldAdd("main", "NIF", "DM_CODIGO_20", false, false);
            FieldAdd("main", "Email", "DM_NOMBRE_60", true, false);
            // The two Unbound_ fields use their own domains, DM_DESCUENTOS and DM_TARIFAS, and
            // pass an extra caption argument.
            FieldAdd("main", "Unbound_Nombre_Descuento", "DM_DESCUENTOS", true, false, true, "Descuento");
            FieldAdd("main", "Unbound_Nombre_Tarifa", "DM_TARIFAS", false, false, true, "Tarifa");
            FieldAdd("main", "Estado", "DM_ESTADO", true, false, (object)"A");

            // Editores

            EditorAdd("main", EditorKindEnum.Grid, "Gr_Clientes", null, 10, 80, 1000, 520, gsLanguaje.GetLanguajeString("Lista de Artículos"), GetDataSourceFindById("main"), true, "");
            // The grid editor, at 10,80 and 1000 by 520, is added just before this line. It must
            // come first because every text editor here is attached to it by looking up
            // "Gr_Clientes" in view "main"; they are added in the order written.
            EditorAdd("main", EditorKindEnum.Text, "Ed_Codigo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 170, 70, gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Nombre", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 210, 225, gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Direccion", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 210, 100, gsLanguaje.GetLanguajeString("Dirección"), GetDataSourceFindById("main").FieldCollectionFindByName("Direccion"), "DM_NOMBRE_60");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Poblacion", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 210, 100, gsLanguaje.GetLanguajeString("Población"), GetDataSourceFindById("main").FieldCollectionFindByName("Poblacion"), "DM_NOMBRE_20");
            EditorAdd("main", EditorKindEnum.Text, "Ed_CPostal", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 210, 100, gsLanguaje.GetLanguajeString("C.Postal"), GetDataSourceFindById("main").FieldCollectionFindByName("CPostal"), "DM_CODIGO_20");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Provincia", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 210, 100, gsLanguaje.GetLanguajeString("Provincia"), GetDataSourceFindById("main").FieldCollectionFindByName("Provincia"), "DM_NOMBRE_60");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Telefono", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 210, 100, gsLanguaje.GetLanguajeString("Teléfono"), GetDataSourceFindById("main").FieldCollectionFindByName("Telefono"), "DM_CODIGO_20");
            EditorAdd("main", EditorKindEnum.Text, "Ed_NIF", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 210, 100, gsLanguaje.GetLanguajeString("NIF"), GetDataSourceFindById("main").FieldCollectionFindByName("NIF"), "DM_CODIGO_20");
            EditorAdd("main", EditorKindEnum.Text, "Ed_EMAIL", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 210, 100, gsLanguaje.GetLanguajeString("e-mail"), GetDataSourceFindById("main").FieldCollectionFindByName("Email"), "DM_NOMBRE_60");
            // Ed_Tipo is bound to the discount field and Ed_Balanza to the tariff field.
            EditorAdd("main", EditorKindEnum.Text, "Ed_Tipo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 210, 80, gsLanguaje.GetLanguajeString("Descuento"), GetDataSourceFindById("main").FieldCollectionFindByName("Unbound_Nombre_Descuento"), "DM_CODIGO_20");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Balanza", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 210, 80, gsLanguaje.GetLanguajeString("Tarifa"), GetDataSourceFindById("main").FieldCollectionFindByName("Unbound_Nombre_Tarifa"), "DM_CODIGO_20");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Estado", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 210, 80, gsLanguaje.GetLanguajeString("Estado"), GetDataSourceFindById("main").FieldCollectionFindByName("Estado"), "DM_ESTADO");
        }
        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();
            // The query is registered under id "main" and targets source "main", the same id the
            // fields and editors use; rows come back sorted by Nombre.
            QueryAdd("main", "SELECT * FROM tm_Clientes order by Nombre", "main");
        }
        protected override void CreateActions()
        {
            // Adds no actions of its own; only the base set is kept.
            base.CreateActions();

        }
        protected override void CreateToolBar()
        {
            // Adds no toolbar items of its own beyond the base ones.
            base.CreateToolBar();
        }
        //----------------------------------------------------
        public void Command_Generic(string command)
        {
            // Codes "1", "2" and "3" print, export to Excel and export to PDF. Each of those
            // methods finds Gr_Clientes in view "main" and casts its ComponentReference to
            // gsAbstractEditGrid, so the grid must already exist. "0" and any unknown code do
            // nothing. Example: "3" calls Command_ExportPDF, which calls the grid's Command_PDF.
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
        //----------------------------------------------------
        public void Command_Print()
        {
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes").ComponentReference).Command_Print();

        }
        //----------------------------------------------------
        public void Command_ExportExcel()
        {
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes").ComponentReference).Command_Excel();

        }
        //----------------------------------------------------
        public void Command_ExportPDF()
        {
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes").ComponentReference).Command_PDF();

        }
    }
}
