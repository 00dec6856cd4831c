/*
 * Builds the screen that lists product families as a grid read from tm_Familias, ordered by Orden.
 * The constructor puts a pListadosPage in place of whatever the parent canvas held and points this
 * object's Parent at the page's content canvas. The base class then calls the Create* overrides to
 * set up the fields, the grid with its columns, and the query. Command_Generic maps a command code
 * to the grid's print, Excel or PDF export.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using pellaVo;
using pellaVo.Abstract;
using pellaVo.WebServer.Client;
using pellaVo.Persistence;
using pellaVo.Data;
using pellaVo.Nano;

namespace EVTEREL
{
    public class cListados_Familias : gsGenericData
    {
        /// <summary>
        /// Page that hosts this listing. Its content canvas becomes this object's Parent, so the
        /// editors built later are placed inside the page.
        /// </summary>
        protected pListadosPage pAP;
        /// <summary>
        /// theParent must be a Canvas, or the casts below throw InvalidCastException.
        /// </summary>
        public cListados_Familias(Object theParent)
            : base(null)
        {
            this.pAP = new pListadosPage();

            pAP.BeginInit();
            pAP.Caption = pellaVo.gsLanguaje.GetLanguajeString("Lista de Familias");
            pAP.FrameOwner = (System.Windows.Controls.Canvas)theParent;
            pAP.EndInit();

            // Must run after EndInit, so the page's content canvas is taken from an initialised
            // page.
            this.Parent = pAP._ContentCanvas as Object;

            ((System.Windows.Controls.Canvas)theParent).Children.Clear();
            ((System.Windows.Controls.Canvas)theParent).Children.Add(pAP);

            this.gsGenericDataKind = pellaVo.gsEnum.gsGenericDataKindEnum.Grid;

            this.HelpCaption = "Ayuda - Lista de Familias";
            this.HelpMessage = "HELPLISTAFAMILIAS";
        }
        protected override void CreateFields()
        {
            base.CreateFields();
            // Codigo is the key column of the listing.
            var fi_Codigo = this.FieldAdd("main", "Codigo", "DM_CODIGO_20", true, false, true);
            fi_Codigo.FieldDomainNext = "NEXT_FAMILIA";
            this.FieldAdd("main", "Nombre", "DM_NOMBRE_60", true, false);
            this.FieldAdd("main", "Visible", "DM_ESTADO", true, false, "A");
            this.FieldAdd("main", "Orden", "DM_ORDEN_FAMILIAS", true, false);
            this.FieldAdd("main", "Imagen", "DM_IMAGEN", false, false, "noimage.png");

            // Grid editor for the main data source. The four text editors below are parented to
            // this grid and become its columns.
            this.EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Grid, "Gr_Familias", null, 220, 80, 584, 520, pellaVo.gsLanguaje.GetLanguajeString("Lista de Familias"), this.GetDataSourceFindById("main"), true, "");
            this.EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Text, "Ed_Codigo", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Familias"), 50, 170, 70, pellaVo.gsLanguaje.GetLanguajeString("Código"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
            this.EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Text, "Ed_Nombre", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Familias"), 50, 210, 325, pellaVo.gsLanguaje.GetLanguajeString("Nombre"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
            // The column captioned Estado shows the Visible field.
            this.EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Text, "Ed_Estado", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Familias"), 50, 210, 100, pellaVo.gsLanguaje.GetLanguajeString("Estado"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Visible"), "DM_ESTADO");
        }

        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();

            this.QueryAdd("main", "SELECT * FROM tm_Familias order by Orden", "main");
        }

        protected override void CreateActions()
        {
            base.CreateActions();
        }
        protected override void CreateToolBar()
        {
            base.CreateToolBar();
        }

        /// <summary>
        /// Code "0" and any code not listed do nothing. For example, "2" leads to
        /// Command_ExportExcel and then to the grid's Command_Excel.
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
        /// The three commands below look up the grid editor by name and cast its component to
        /// gsAbstractEditGrid. A component of any other type makes the cast throw.
        /// </summary>
        public void Command_Print()
        {
            ((gsAbstractEditGrid)this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Familias").ComponentReference).Command_Print();
        }
        public void Command_ExportExcel()
        {
            ((gsAbstractEditGrid)this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Familias").ComponentReference).Command_Excel();
        }
        public void Command_ExportPDF()
        {
            ((gsAbstractEditGrid)this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Familias").ComponentReference).Command_PDF();
        }
    }
}
