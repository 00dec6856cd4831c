/*
 * Shows sales totals per article in a grid inside a listing page. The constructor puts a new
 * pListadosPage into the given Canvas, replacing whatever it held, and makes the page's content
 * canvas the base class's Parent. CreateFields declares the "main" fields, a date-range editor, a
 * filter button and the grid with its columns. CreateDataConnection registers the starting query
 * for the current calendar month, and CreateActions adds the action the button triggers.
 * gda_OnDataActionExecute handles that action by rewriting the "main" query from the chosen range
 * and reopening the source, while the Command_ methods pass print and export requests on to the
 * grid component.
 */
using System;
using System.Windows;
using System.Windows.Controls;
//
using pellaVo;
using static pellaVo.gsEnum;
using pellaVo.Data;
using pellaVo.Abstract;
using pellaVo.Persistence;

namespace EVTEREL
{
    public class cListados_VentasArticulos : gsGenericData
    {
        protected pListadosPage pAP;                //Objeto del tipo pListadosPage que utilizaremos para mostrar textos y otros objetos.

        /// <summary>
        /// Constructor de la clase.
        /// </summary>
        /// <param name="theParent">El contenedor donde se visualizará la clase.</param>
        public cListados_VentasArticulos(object theParent)
            : base(null)
        {
            //Creación del Objeto Principal de la Vista
            pAP = new pListadosPage();

            //Propiedades principales del OP.
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Ventas por Artículo");
            // theParent must be a Canvas; this cast and the two below throw InvalidCastException
            // for any other object.
            pAP.FrameOwner = (Canvas)theParent;
            pAP.EndInit();

            // The base class gets the page's inner content canvas as its Parent; theParent itself
            // only hosts the page.
            Parent = pAP._ContentCanvas;

            //Muestra el objeto principal en el contenedor.
            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(pAP);                  //Añadimos el objeto de presentación a su contenedor.

            //Estas son las asignaciones obligatorias y fijas que hay que hacer a todos los objetos que representen vistas.
            gsGenericDataKind = gsGenericDataKindEnum.Grid;     //Especificamos al IGenericData que esto es un objeto del tipo vista.

            // Both help values are plain strings; unlike the caption they are not passed through
            // gsLanguaje.
            HelpCaption = "Ayuda - Ventas por Artículo";
            HelpMessage = "HELPVENTASPORARTICULO";
        }

        protected override void CreateFields()
        {
            base.CreateFields();

            // ARTICULO, UNI and IMP must stay in step with the column aliases of the SQL in
            // CreateDataConnection and gda_OnDataActionExecute, since each grid column is bound by
            // field name.
            FieldAdd("main", "ARTICULO", "DM_CODIGO_50", true, false, true);
            FieldAdd("main", "UNI", "DM_NUMERIC_3DEC", false, false);
            FieldAdd("main", "IMP", "DM_MONEY", false, false);

            // No query in this class returns these two columns; each is declared with ARTICULO as
            // its last argument and is shown in the grid as article name and family.
            FieldAdd("main", "Unbound_Nombre_Articulo", "DM_ARTICULOS", false, false, true, "ARTICULO");
            FieldAdd("main", "Unbound_Nombre_Familia", "DM_ARTICULOSFAMILIAS", false, false, true, "ARTICULO");

            // Its current value is read back as a DateRange when the filter button is pressed.
            EditorAdd("main", EditorKindEnum.DateRange, "Ed_RangoFechas", null, 20, 71, 300, "", null, "DM_NOMBRE_20");
            EditorAdd("main", EditorKindEnum.Button, "Bt_ButtonTicketsFiltro", null, 330, 92, 70, 30, gsLanguaje.GetLanguajeString("Filtrar"), GetDataSourceFindById("main"), true, "");
            // The button and the grid are both bound to the "main" data source; the text editors
            // below look the grid up by name as their container, so it has to be added before
            // them.
            EditorAdd("main", EditorKindEnum.Grid, "Gr_Documentos", null, 10, 135, 1000, 455, gsLanguaje.GetLanguajeString("Lista de Artículos"), GetDataSourceFindById("main"), true, "");
            EditorAdd("main", EditorKindEnum.Text, "Ed_CodArticulo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 170, 100, gsLanguaje.GetLanguajeString("Cod. Artículo"), GetDataSourceFindById("main").FieldCollectionFindByName("ARTICULO"), "DM_CODIGO_50");
            EditorAdd("main", EditorKindEnum.Text, "Ed_CodArticulo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 170, 200, gsLanguaje.GetLanguajeString("Nombre Artículo"), GetDataSourceFindById("main").FieldCollectionFindByName("Unbound_Nombre_Articulo"), "DM_NOMBRE_60");
            EditorAdd("main", EditorKindEnum.Text, "Ed_CodArticulo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 170, 100, gsLanguaje.GetLanguajeString("Familia"), GetDataSourceFindById("main").FieldCollectionFindByName("Unbound_Nombre_Familia"), "DM_NOMBRE_60");

            EditorAdd("main", EditorKindEnum.Text, "Ed_Unidades", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 110, gsLanguaje.GetLanguajeString("Unidades"), GetDataSourceFindById("main").FieldCollectionFindByName("UNI"), "DM_NUMERIC_3DEC");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Importe", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 110, gsLanguaje.GetLanguajeString("Total"), GetDataSourceFindById("main").FieldCollectionFindByName("IMP"), "DM_MONEY");
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Unidades").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;    //Este editor de tipo array, con propiedad práctica de suma (o total).
            // Label shown with the units sum, translated through gsLanguaje like the column
            // captions.
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Unidades").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Unid.: ");
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;    //Este editor de tipo array, con propiedad práctica de suma (o total).
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Total: ");
            // Links the button to the action that CreateActions adds under the same name, so that
            // action must already exist when this line runs; gda_OnDataActionExecute then receives
            // it.
            GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonTicketsFiltro").ActionOnClick = GetDataActionFindById("main").ActionCollectionFindByName("Bt_ButtonTicketsFiltro");
        }

        protected override void CreateDataConnection() //Creación de las conexiones de datos.
        {
            base.CreateDataConnection();

            DateRange gdto = new DateRange();

            // The default range is the whole current month, with DaysInMonth giving the last day:
            // in a 30-day month it runs from day 1 at 00:00:00 to day 30 at 23:59:59.
            gdto.FromDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1, 0, 0, 0);
            gdto.ToDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month), 23, 59, 59);

            // Both branches register the same SQL under source id "main"; only the connection
            // differs, with "training" used when cCore._TrainingUsuario is set. Per article the
            // query sums units and total amount, converted to numeric(18,3) and numeric(18,2). It
            // takes lines joined to their ticket header by ticket code and till, keeps headers
            // with Estado 'A' and lines whose Estado is not 'D', and writes the date bounds into
            // the SQL as yyyy-MM-dd HH:mm:ss text.
            if (!cCore._TrainingUsuario)
                QueryAdd("main", "select LINT.Articulo \"ARTICULO\", convert(numeric(18,3), sum (LINT.Unidades)) \"UNI\", convert(numeric(18,2), sum(LINT.ImporteTotal)) \"IMP\" from td_LineasTicket LINT, td_CabecerasTicket CABT where CABT.Codigo = LINT.CodigoTicket and CABT.Caja = LINT.CodigoCaja and CABT.Estado = 'A' and LINT.Estado <> 'D' and FechaCobro >= '" + gdto.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + gdto.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' group by LINT.Articulo order by LINT.Articulo asc", "main");
            else
                QueryAdd("main", "select LINT.Articulo \"ARTICULO\", convert(numeric(18,3), sum (LINT.Unidades)) \"UNI\", convert(numeric(18,2), sum(LINT.ImporteTotal)) \"IMP\" from td_LineasTicket LINT, td_CabecerasTicket CABT where CABT.Codigo = LINT.CodigoTicket and CABT.Caja = LINT.CodigoCaja and CABT.Estado = 'A' and LINT.Estado <> 'D' and FechaCobro >= '" + gdto.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + gdto.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' group by LINT.Articulo order by LINT.Articulo asc", "training");
        }

        protected override void CreateActions() //Creación de las acciones disponibles en la evaluación.
        {
            base.CreateActions();

            // Registers a Custom action whose code and name are both "Bt_ButtonTicketsFiltro";
            // that code is what gda_OnDataActionExecute switches on.
            ActionAdd("main", 0, "Bt_ButtonTicketsFiltro", "Bt_ButtonTicketsFiltro", ToolBarAction.Custom, "main");
        }

        protected override void CreateToolBar()
        {
            base.CreateToolBar();
        }

        public override void gda_OnDataActionExecute(gsAction gsA)
        {
            DateRange DTO;
            gsGenericDataSource gDataSource;

            // Only Custom actions are handled here and every other kind goes to the base handler;
            // a Custom action whose code is not the filter button's does nothing.
            switch (gsA.Action)
            {
                case ToolBarAction.Custom:
                    switch (gsA.Codigo)
                    {
                        case "Bt_ButtonTicketsFiltro":
                            // The range editor's value is cast straight to DateRange; when its
                            // AllDates flag is set, the date bounds are not used at all.
                            DTO = (DateRange)GetDataViewFindById("main").EditorCollectionFindByName("Ed_RangoFechas").GetCurrentValue();
                            if (DTO.AllDates)
                            {
                                gDataSource = GetDataSourceFindById("main");
                                // The connection is closed before Query is replaced and activated
                                // again afterwards, so the new SQL is the one used. This always
                                // targets the "main" source, whichever connection
                                // CreateDataConnection chose for it.
                                gDataSource.CloseDataConnection();
                                // Same aggregate as the starting query, without the FechaCobro
                                // bounds.
                                gDataSource.Query = "select LINT.Articulo \"ARTICULO\", convert(numeric(18,3), sum (LINT.Unidades)) \"UNI\", convert(numeric(18,2), sum(LINT.ImporteTotal)) \"IMP\" from td_LineasTicket LINT, td_CabecerasTicket CABT where CABT.Codigo = LINT.CodigoTicket and CABT.Caja = LINT.CodigoCaja and CABT.Estado = 'A' and LINT.Estado <> 'D' group by LINT.Articulo order by LINT.Articulo asc";
                                gDataSource.ActivateDataConnection(false);
                            }
                            else
                            {
                                gDataSource = GetDataSourceFindById("main");
                                gDataSource.CloseDataConnection();
                                // Both bounds are inclusive and use the same text format as the
                                // default month range.
                                gDataSource.Query = "select LINT.Articulo \"ARTICULO\", convert(numeric(18,3), sum (LINT.Unidades)) \"UNI\", convert(numeric(18,2), sum(LINT.ImporteTotal)) \"IMP\" from td_LineasTicket LINT, td_CabecerasTicket CABT where CABT.Codigo = LINT.CodigoTicket and CABT.Caja = LINT.CodigoCaja and CABT.Estado = 'A' and LINT.Estado <> 'D' and FechaCobro >= '" + DTO.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + DTO.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' group by LINT.Articulo order by LINT.Articulo asc";
                                gDataSource.ActivateDataConnection(false);
                            }
                            break;
                    }
                    break;

                default:
                    base.gda_OnDataActionExecute(gsA);
                    break;
            }
        }

        public void Command_Generic(string command)
        {
            // "0" and any unlisted command do nothing.
            switch (command)
            {
                case "0":
                    break;
                case "1":   //TOOLBARVIEW---> Imprimir.
                    Command_Print();
                    break;
                case "2":   //TOOLBARVIEW---> Exportar a Excel.
                    Command_ExportExcel();
                    break;
                case "3":   //TOOLBARVIEW---> Exportar a PDF.
                    Command_ExportPDF();
                    break;
            }
        }

        /// <summary>
        /// Each of these commands casts the grid editor's ComponentReference to gsAbstractEditGrid,
        /// which throws if the component is of another type, and then asks the grid to print or
        /// export.
        /// </summary>
        public void Command_Print()
        {
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference).Command_Print();
        }

        public void Command_ExportExcel()
        {
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference).Command_Excel();
        }

        public void Command_ExportPDF()
        {
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference).Command_PDF();
        }
    }
}
