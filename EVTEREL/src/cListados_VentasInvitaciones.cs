/*
 * Shows a report of invitation ticket lines, grouped by article, with total units and total amount
 * in a grid that can be printed or exported. The constructor places a listing page on the given
 * canvas. The overrides then declare the fields, the editors, the starting query for the current
 * month and one custom filter action. The filter button is linked by name to that action.
 * gda_OnDataActionExecute handles the action by swapping the data source's SQL for one built from
 * the date range editor and reloading it. Command_Generic routes numbered commands to the grid's
 * print and export commands.
 */
using System;
using System.Linq;
using System.Windows;

using pellaVo;
using pellaVo.Persistence;
using pellaVo.Data;

using pellaVo.WPF;


namespace EVTEREL
{
    public class cListados_VentasInvitaciones : gsGenericData
    {
        /// <summary>
        /// Listing page that hosts this screen; its _ContentCanvas becomes Parent, so every editor
        /// declared later is drawn inside the page.
        /// </summary>
        protected pListadosPage pAP;

        /// <summary>
        /// theParent must be a Canvas: it is cast directly, so any other type throws
        /// InvalidCastException. The canvas is emptied before the page is added, so any screen
        /// shown there before is removed.
        /// </summary>
        public cListados_VentasInvitaciones(object theParent)
            : base(null)
        {
            pAP = new pListadosPage();
            // Caption and FrameOwner are set between BeginInit and EndInit, so the page gets them
            // as one initialisation.
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Listado de Invitaciones");
            pAP.FrameOwner = (System.Windows.Controls.Canvas)theParent;
            pAP.EndInit();

            // Parent must be set before the page goes onto the canvas and before any editor is
            // created, because editors are placed on Parent.
            Parent = pAP._ContentCanvas;

            ((System.Windows.Controls.Canvas)theParent).Children.Clear();
            ((System.Windows.Controls.Canvas)theParent).Children.Add(pAP);

            gsGenericDataKind = gsEnum.gsGenericDataKindEnum.Grid;

            HelpCaption = "Ayuda - Listado de Invitaciones";
            HelpMessage =
                "HELPLISTADOINVITACIONES";
        }

        protected override void CreateFields()
        {
            // The base fields are created first; the FieldAdd and EditorAdd calls below add to
            // them.
            base.CreateFields();

            // ARTICULO, UNI and IMP match the column aliases returned by the SQL in
            // CreateDataConnection and gda_OnDataActionExecute, so renaming an alias there also
            // means renaming it here.
            FieldAdd("main", "ARTICULO", "DM_CODIGO_50", true, false, true);
            FieldAdd("main", "UNI", "DM_NUMERIC_3DEC", false, false);
            FieldAdd("main", "IMP", "DM_MONEY", false, false);

            //  Campos FK
            FieldAdd("main", "Unbound_Nombre_Articulo", "DM_ARTICULOS", false, false, true, "ARTICULO");
            // Both unbound fields give ARTICULO as their last argument, so the article name and
            // family come from the article code in each row, not from a query column.
            FieldAdd("main", "Unbound_Nombre_Familia", "DM_ARTICULOSFAMILIAS", false, false, true, "ARTICULO");

            //  Editores
            //      Busqueda y filtro
            EditorAdd("main", gsEnum.EditorKindEnum.DateRange, "Ed_RangoFechas", null, 20, 71, 300, "", null, "DM_NOMBRE_20");
            // The filter button is bound to the main data source; its click action is attached at
            // the end of CreateFields.
            EditorAdd("main", gsEnum.EditorKindEnum.Button, "Bt_ButtonTicketsFiltro", null, 330, 92, 70, 30, gsLanguaje.GetLanguajeString("Filtrar"), GetDataSourceFindById("main"), true, "");

            //      Grid
            EditorAdd("main", gsEnum.EditorKindEnum.Grid, "Gr_Documentos", null, 10, 135, 1000, 455, gsLanguaje.GetLanguajeString("Lista de Invitaciones"), GetDataSourceFindById("main"), true, "");

            // The column editors look up Gr_Documentos by name as their parent, so the grid's
            // EditorAdd must come before them. The three article columns are bound to ARTICULO,
            // Unbound_Nombre_Articulo and Unbound_Nombre_Familia.
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_CodArticulo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 170, 100, gsLanguaje.GetLanguajeString("Cod. Artículo"), GetDataSourceFindById("main").FieldCollectionFindByName("ARTICULO"), "DM_CODIGO_50");
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_CodArticulo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 170, 200, gsLanguaje.GetLanguajeString("Nombre Artículo"), GetDataSourceFindById("main").FieldCollectionFindByName("Unbound_Nombre_Articulo"), "DM_NOMBRE_60");
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_CodArticulo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 170, 100, gsLanguaje.GetLanguajeString("Familia"), GetDataSourceFindById("main").FieldCollectionFindByName("Unbound_Nombre_Familia"), "DM_NOMBRE_60");
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Unidades", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 110, gsLanguaje.GetLanguajeString("Unidades"), GetDataSourceFindById("main").FieldCollectionFindByName("UNI"), "DM_NUMERIC_3DEC");
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Importe", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 110, gsLanguaje.GetLanguajeString("Total"), GetDataSourceFindById("main").FieldCollectionFindByName("IMP"), "DM_MONEY");
            // The units and amount columns get a Sum column operation, with the given literal as
            // its label. Both editors are found by name, so their names must match the EditorAdd
            // calls above.
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Unidades").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Unidades").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Unid.: ");
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Total: ");

            //  Enlaces de acciones
            GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonTicketsFiltro").ActionOnClick = GetDataActionFindById("main").ActionCollectionFindByName("Bt_ButtonTicketsFiltro");
        }

        /// <summary>
        /// Sets the query used on first load, covering the whole current calendar month.
        /// </summary>
        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();

            //-----------

            DateRange DR_Filter = new DateRange();
            // FromDate is midnight on day 1 of the current month.
            DR_Filter.FromDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1, 0, 0, 0);
            // DaysInMonth gives the last day, so in a 30-day month ToDate is day 30 at 23:59:59,
            // and in February it follows leap years.
            DR_Filter.ToDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month), 23, 59, 59);

            // The SQL is the same in both branches; only the last argument changes, "main" for
            // normal users and "training" in training mode. It joins lines to headers on ticket
            // code and cash register, keeps headers in state 'A', lines not in state 'D' and lines
            // marked as invitation, then groups by article. For example, two lines of one article,
            // 2 × 1.50 and 1 × 3.00, give UNI 3.000 and IMP 6.00.
            if (cCore._TrainingUsuario == false)
                QueryAdd("main", "select LINT.Articulo \"ARTICULO\", convert(numeric(18,3), sum (LINT.Unidades)) \"UNI\", convert(numeric(18,2), sum(LINT.Unidades * LINT.ImporteUnitario)) \"IMP\" from " +
                    "td_LineasTicket LINT, td_CabecerasTicket CABT where CABT.Codigo = LINT.CodigoTicket and CABT.Caja = LINT.CodigoCaja and CABT.Estado = 'A' and LINT.Estado <> 'D' " +
                    "and LINT.Invitacion = 'S' and FechaCobro >= '" + DR_Filter.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + DR_Filter.ToDate.ToString("yyyy-MM-dd HH:mm:ss") +
                    "' group by LINT.Articulo order by LINT.Articulo asc", "main");
            else
                QueryAdd("main", "select LINT.Articulo \"ARTICULO\", convert(numeric(18,3), sum (LINT.Unidades)) \"UNI\", convert(numeric(18,2), sum(LINT.Unidades * LINT.ImporteUnitario)) \"IMP\" from " +
                    "td_LineasTicket LINT, td_CabecerasTicket CABT where CABT.Codigo = LINT.CodigoTicket and CABT.Caja = LINT.CodigoCaja and CABT.Estado = 'A' and LINT.Estado <> 'D' " +
                    "and LINT.Invitacion = 'S' and FechaCobro >= '" + DR_Filter.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + DR_Filter.ToDate.ToString("yyyy-MM-dd HH:mm:ss") +
                    "' group by LINT.Articulo order by LINT.Articulo asc", "training");
        }

        /// <summary>
        /// Registers the custom action under the same name as the filter button, which is the name
        /// CreateFields uses to link them.
        /// </summary>
        protected override void CreateActions()
        {
            base.CreateActions();

            ActionAdd("main", 0, "Bt_ButtonTicketsFiltro", "Bt_ButtonTicketsFiltro", gsEnum.ToolBarAction.Custom, "main");
        }

        /// <summary>
        /// No toolbar items are added beyond the base ones.
        /// </summary>
        protected override void CreateToolBar()
        {
            base.CreateToolBar();
        }

        /// <summary>
        /// Custom actions are dispatched by Codigo. A custom action with any other code does
        /// nothing, because only non-custom actions reach the base handler.
        /// </summary>
        public override void gda_OnDataActionExecute(gsAction gsA)
        {
            switch (gsA.Action)
            {
                case gsEnum.ToolBarAction.Custom:
                    switch (gsA.Codigo)
                    {
                        case "Bt_ButtonTicketsFiltro":
                            //  Filtrar
                            DateRange DR_Filter = (DateRange)GetDataViewFindById("main").EditorCollectionFindByName("Ed_RangoFechas").GetCurrentValue();
                            // When the range editor reports AllDates, the SQL drops both
                            // FechaCobro conditions and totals every invitation line. Otherwise
                            // the editor's FromDate and ToDate bound FechaCobro, inclusive at both
                            // ends.
                            if (DR_Filter.AllDates == true)
                            {
                                gsGenericDataSource gsGDS_Temp1 = GetDataSourceFindById("main");
                                // The connection is closed before Query is replaced and reopened
                                // after, so the grid reloads with the new SQL.
                                gsGDS_Temp1.CloseDataConnection();

                                gsGDS_Temp1.Query = "select LINT.Articulo \"ARTICULO\", convert(numeric(18,3), sum (LINT.Unidades)) \"UNI\", convert(numeric(18,2), sum(LINT.Unidades * LINT.ImporteUnitario)) \"IMP\" from " +
                                                    "td_LineasTicket LINT, td_CabecerasTicket CABT where CABT.Codigo = LINT.CodigoTicket and CABT.Caja = LINT.CodigoCaja and CABT.Estado = 'A' and LINT.Invitacion = 'S' and LINT.Estado <> 'D' " +
                                                    "group by LINT.Articulo order by LINT.Articulo asc";

                                gsGDS_Temp1.ActivateDataConnection(false);
                            }
                            else
                            {
                                gsGenericDataSource gsGDS_Temp1 = GetDataSourceFindById("main");
                                gsGDS_Temp1.CloseDataConnection();

                                gsGDS_Temp1.Query = "select LINT.Articulo \"ARTICULO\", convert(numeric(18,3), sum (LINT.Unidades)) \"UNI\", convert(numeric(18,2), sum(LINT.Unidades * LINT.ImporteUnitario)) \"IMP\" from " +
                                                    "td_LineasTicket LINT, td_CabecerasTicket CABT where CABT.Codigo = LINT.CodigoTicket and CABT.Caja = LINT.CodigoCaja and CABT.Estado = 'A' and LINT.Estado <> 'D' " +
                                                    "and LINT.Invitacion = 'S' and FechaCobro >= '" + DR_Filter.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + DR_Filter.ToDate.ToString("yyyy-MM-dd HH:mm:ss") +
                                                    "' group by LINT.Articulo order by LINT.Articulo asc";

                                gsGDS_Temp1.ActivateDataConnection(false);
                            }

                            break;
                    }
                    break;
                default:
                    base.gda_OnDataActionExecute(gsA);
                    break;
            }
        }

        /// <summary>
        /// "1" prints, "2" exports to Excel and "3" runs Command_ExportPDF. "0" and any other
        /// string do nothing.
        /// </summary>
        public void Command_Generic(string command)
        {
            switch (command)
            {
                case "0":
                    break;
                case "1":
                    //  Imprimir
                    Command_Print();
                    break;
                case "2":
                    //  Exportar Excel
                    Command_ExportExcel();
                    break;
                case "3":
                    //  Email
                    Command_ExportPDF();
                    break;
            }
        }

        /// <summary>
        /// Casts the grid editor's ComponentReference to gsAbstractEditGrid and uses that grid's
        /// own print command, so the output holds the grid's current rows.
        /// </summary>
        public void Command_Print()
        {
            ((pellaVo.Abstract.gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference).Command_Print();
        }

        /// <summary>
        /// Exports the grid's current rows through the grid component's Excel command.
        /// </summary>
        public void Command_ExportExcel()
        {
            ((pellaVo.Abstract.gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference).Command_Excel();
        }

        /// <summary>
        /// Exports the grid's current rows through the grid component's PDF command.
        /// </summary>
        public void Command_ExportPDF()
        {
            ((pellaVo.Abstract.gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference).Command_PDF();
        }
    }
}
