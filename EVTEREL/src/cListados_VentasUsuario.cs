/*
 * Shows total ticket payments per user for a date range, both as a grid and as a bar chart next to
 * it. The constructor places a listing page on the given canvas. CreateFields declares the user
 * and amount fields and the editors. ManuallyCreateComponents sets the date range editor to the
 * current month and builds the chart. CreateDataConnection loads the same month. The filter action
 * swaps the data source's SQL, reloads it and rebuilds the chart series from the reloaded table.
 * The grid and the chart share the main data source, so they show the same rows.
 */
using System;
using System.Linq;
using System.Windows;

using pellaVo;
using pellaVo.Persistence;
using pellaVo.Data;

using pellaVo.WPF;

using pellaVo.Devices;

namespace EVTEREL
{
    /// <summary>
    /// Per-user payments screen; it follows the same page setup and filter pattern as the
    /// invitations listing, with a chart added.
    /// </summary>
    public class cListados_VentasUsuario : gsGenericData
    {
        /// <summary>
        /// Listing page hosting the screen; its _ContentCanvas is used as Parent for editors and
        /// for the chart.
        /// </summary>
        protected pListadosPage pAP;
        /// <summary>
        /// Chart created in ManuallyCreateComponents and set to null in ManuallyDestroyComponents.
        /// The filter handler calls it directly, so filtering needs the chart to exist.
        /// </summary>
        gsEditChart _ContentChart;

        /// <summary>
        /// theParent is cast to Canvas and emptied, so a non-Canvas argument throws and any earlier
        /// content of the canvas is removed.
        /// </summary>
        public cListados_VentasUsuario(object theParent) : base(null)
        {
            pAP = new pListadosPage();
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Ventas por Usuario");
            pAP.FrameOwner = (System.Windows.Controls.Canvas)theParent;
            pAP.EndInit();

            // Set before any editor or chart is created, because both are placed on Parent.
            Parent = pAP._ContentCanvas;

            ((System.Windows.Controls.Canvas)theParent).Children.Clear();
            ((System.Windows.Controls.Canvas)theParent).Children.Add(pAP);

            // Grid kind, as in the invitations listing.
            gsGenericDataKind = gsEnum.gsGenericDataKindEnum.Grid;

            HelpCaption = "Ayuda - Ventas por Usuario";
            HelpMessage =
                "HELPVENTASUSUARIO";
        }

        protected override void CreateFields()
        {
            base.CreateFields();

            // USUARIO and IMP match the aliases in every query in this class.
            FieldAdd("main", "USUARIO", "DM_CODIGO_20", false, false);
            FieldAdd("main", "IMP", "DM_MONEY", false, false);

            //  Campos FK
            FieldAdd("main", "Unbound_Nombre_Usuario", "DM_NOMBREUSUARIOS", false, true, true, "USUARIO");

            //  Editores
            //      Busqueda y filtro
            EditorAdd("main", gsEnum.EditorKindEnum.DateRange, "Ed_RangoFechas", null, 20, 71, 300, "", null, "DM_NOMBRE_20");
            // The filter button uses the main data source; its click action is linked at the end
            // of CreateFields.
            EditorAdd("main", gsEnum.EditorKindEnum.Button, "Bt_ButtonTicketsFiltro", null, 330, 92, 70, 30, gsLanguaje.GetLanguajeString("Filtrar"), GetDataSourceFindById("main"), true, "");

            //      Grid
            EditorAdd("main", gsEnum.EditorKindEnum.Grid, "Gr_Documentos", null, 10, 135, 500, 455, gsLanguaje.GetLanguajeString("Lista de Usuarios"), GetDataSourceFindById("main"), true, "");

            // The grid shows the user name from the unbound field keyed by USUARIO, not the raw
            // code. It has only two columns, name and total.
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Usuario", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 170, 200, gsLanguaje.GetLanguajeString("Usuario"), GetDataSourceFindById("main").FieldCollectionFindByName("Unbound_Nombre_Usuario"), "DM_NOMBREUSUARIOS");
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Importe", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 110, gsLanguaje.GetLanguajeString("Total"), GetDataSourceFindById("main").FieldCollectionFindByName("IMP"), "DM_MONEY");
            // The total column is summed and labelled with the given literal.
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Total: ");

            //  Enlaces de acciones
            GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonTicketsFiltro").ActionOnClick = GetDataActionFindById("main").ActionCollectionFindByName("Bt_ButtonTicketsFiltro");
        }

        /// <summary>
        /// Runs the base creation first, then sets up the range editor and the chart, which both
        /// need editors declared in CreateFields.
        /// </summary>
        protected override void ManuallyCreateComponents()
        {
            base.ManuallyCreateComponents();

            //  Filtro Intervalo de fechas
            DateRange DR_Filter = new DateRange();
            // Same current-month bounds as CreateDataConnection, so the editor and the first query
            // show the same period.
            DR_Filter.FromDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1, 0, 0, 0);
            DR_Filter.ToDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month), 23, 59, 59);

            //------------
            //  Específico        
            pellaVo.Abstract.gsAbstractEditDateRange gsED2 = (pellaVo.Abstract.gsAbstractEditDateRange)GetDataViewFindById("main").EditorCollectionFindByName("Ed_RangoFechas").ComponentReference;
            //  Intervalo de fechas
            gsED2.FromDate = DR_Filter.FromDate;
            // Writes the bounds straight into the editor component, so the first filter click uses
            // this month unless the user changes it.
            gsED2.ToDate = DR_Filter.ToDate;
            // Period mode is set after the two dates.
            gsED2.DateRangeMode = gsEnum.DateRangeModeEnum.Period;
            //------------

            _ContentChart = new gsEditChart();

            // The chart uses the grid's top and height (135 and 455). The grid spans x 10 to 510,
            // so the chart starting at 520 with width 480 sits beside it.
            _ContentChart.BeginInit();
            _ContentChart.Top = 135;
            _ContentChart.Left = 520;
            _ContentChart.Width = 480;
            _ContentChart.Height = 455;
            // The chart goes on the same content canvas as the editors, with the screen's window
            // as its owner.
            _ContentChart.Parent = this.Parent;
            _ContentChart.ParentWindow = WindowParent;
            _ContentChart.EndInit();

            // CreateComponent runs after EndInit. The series is then cleared and one 2D bar series
            // is added, taking the category from the user name field and the value from IMP in the
            // main table's DataSource.
            _ContentChart.CreateComponent();

            //  Gráficos
            //  Limpiar coleccion series
            _ContentChart.ClearSeries();
            //  Añadir serie
            _ContentChart.AddSerie(gsEditChart.SeriesChartKindEnum.BarSeries2D, gsLanguaje.GetLanguajeString("Usuarios"), GetDataSourceFindById("main").FieldCollectionFindByName("Unbound_Nombre_Usuario"), GetDataSourceFindById("main").FieldCollectionFindByName("IMP"), GetDataSourceFindById("main").DatabaseTable.DataSource, false);
        }

        /// <summary>
        /// Drops only the chart reference after the base teardown.
        /// </summary>
        protected override void ManuallyDestroyComponents()
        {
            base.ManuallyDestroyComponents();

            // After this, a filter action would hit a null chart.
            _ContentChart = null;
        }

        /// <summary>
        /// Sets the first query for the current month; the bounds are built as in
        /// ManuallyCreateComponents.
        /// </summary>
        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();

            //-----------

            DateRange DR_Filter = new DateRange();
            // Last day from DaysInMonth, for example day 31 at 23:59:59 in a 31-day month.
            DR_Filter.FromDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1, 0, 0, 0);
            DR_Filter.ToDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month), 23, 59, 59);

            // Same SQL in both branches; only the connection name changes, "main" or "training".
            // Payments are joined to headers on ticket code and cash register, headers in state
            // 'A' and payments not in state 'D', grouped by the creating user. For example,
            // payments of 10.00 and 5.50 by one user give IMP 15.50.
            if (cCore._TrainingUsuario == false)
                QueryAdd("main", "select COBT.UsuarioCreacion \"USUARIO\", convert(numeric(18,2), sum(COBT.Importe)) \"IMP\" from " +
                    "td_CobrosTicket COBT, td_CabecerasTicket CABT where CABT.Codigo = COBT.CodigoTicket and CABT.Caja = COBT.CodigoCaja and CABT.Estado = 'A' and COBT.Estado <> 'D' " +
                    "and FechaCobro >= '" + DR_Filter.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + DR_Filter.ToDate.ToString("yyyy-MM-dd HH:mm:ss") +
                    "' group by COBT.UsuarioCreacion order by COBT.UsuarioCreacion asc", "main");
            else
                QueryAdd("main", "select COBT.UsuarioCreacion \"USUARIO\", convert(numeric(18,2), sum(COBT.Importe)) \"IMP\" from " +
                    "td_CobrosTicket COBT, td_CabecerasTicket CABT where CABT.Codigo = COBT.CodigoTicket and CABT.Caja = COBT.CodigoCaja and CABT.Estado = 'A' and COBT.Estado <> 'D' " +
                    "and FechaCobro >= '" + DR_Filter.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + DR_Filter.ToDate.ToString("yyyy-MM-dd HH:mm:ss") +
                    "' group by COBT.UsuarioCreacion order by COBT.UsuarioCreacion asc", "training");
        }

        /// <summary>
        /// The action name matches the button name that CreateFields uses to link them.
        /// </summary>
        protected override void CreateActions()
        {
            base.CreateActions();

            ActionAdd("main", 0, "Bt_ButtonTicketsFiltro", "Bt_ButtonTicketsFiltro", gsEnum.ToolBarAction.Custom, "main");
        }

        /// <summary>
        /// No toolbar items beyond the base ones.
        /// </summary>
        protected override void CreateToolBar()
        {
            base.CreateToolBar();
        }

        /// <summary>
        /// Only custom actions with the filter code are handled here; other custom codes do
        /// nothing, and non-custom actions go to the base handler.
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
                            // With AllDates the FechaCobro conditions are dropped; otherwise the
                            // editor's bounds apply, inclusive. Either way, after the reload the
                            // chart series is cleared and added again from the reloaded table, so
                            // the bars follow the new filter.
                            if (DR_Filter.AllDates == true)
                            {
                                gsGenericDataSource gsGDS_Temp1 = GetDataSourceFindById("main");
                                // Close, replace Query, then reopen: the grid reloads with the new
                                // SQL.
                                gsGDS_Temp1.CloseDataConnection();

                                gsGDS_Temp1.Query = "select COBT.UsuarioCreacion \"USUARIO\", convert(numeric(18,2), sum(COBT.Importe)) \"IMP\" from " +
                                                    "td_CobrosTicket COBT, td_CabecerasTicket CABT where CABT.Codigo = COBT.CodigoTicket and CABT.Caja = COBT.CodigoCaja and CABT.Estado = 'A' and COBT.Estado <> 'D' " +
                                                    "group by COBT.UsuarioCreacion order by COBT.UsuarioCreacion asc";

                                gsGDS_Temp1.ActivateDataConnection(false);
                            }
                            else
                            {
                                gsGenericDataSource gsGDS_Temp1 = GetDataSourceFindById("main");
                                gsGDS_Temp1.CloseDataConnection();

                                gsGDS_Temp1.Query = "select COBT.UsuarioCreacion \"USUARIO\", convert(numeric(18,2), sum(COBT.Importe)) \"IMP\" from " +
                                                    "td_CobrosTicket COBT, td_CabecerasTicket CABT where CABT.Codigo = COBT.CodigoTicket and CABT.Caja = COBT.CodigoCaja and CABT.Estado = 'A' and COBT.Estado <> 'D' " +
                                                    "and FechaCobro >= '" + DR_Filter.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + DR_Filter.ToDate.ToString("yyyy-MM-dd HH:mm:ss") +
                                                    "' group by COBT.UsuarioCreacion order by COBT.UsuarioCreacion asc";

                                gsGDS_Temp1.ActivateDataConnection(false);
                            }
                            //  Refrescar gráfico para nuevo filtro.
                            gsField gsSF_Temp1 = GetDataSourceFindById("main").FieldCollectionFindByName("Unbound_Nombre_Mes");
                            //------------

                            //  Gráficos

                            //  Limpiar coleccion series
                            _ContentChart.ClearSeries();

                            //  Añadir serie
                            _ContentChart.AddSerie(
                                gsEditChart.SeriesChartKindEnum.BarSeries2D,
                                gsLanguaje.GetLanguajeString("Usuarios"),
                                GetDataSourceFindById("main").FieldCollectionFindByName("Unbound_Nombre_Usuario"),
                                GetDataSourceFindById("main").FieldCollectionFindByName("IMP"),
                                GetDataSourceFindById("main").DatabaseTable.DataSource,
                                false);


                            break;
                    }
                    break;
                default:
                    base.gda_OnDataActionExecute(gsA);
                    break;
            }
        }

        /// <summary>
        /// "1" prints, "2" exports to Excel and "3" runs Command_ExportPDF. "0" and unknown strings
        /// do nothing.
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
        /// Prints through the grid component, so only the grid is printed, not the chart.
        /// </summary>
        public void Command_Print()
        {
            ((pellaVo.Abstract.gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference).Command_Print();
        }

        /// <summary>
        /// Exports the grid's rows to Excel through the grid component.
        /// </summary>
        public void Command_ExportExcel()
        {
            ((pellaVo.Abstract.gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference).Command_Excel();
        }

        /// <summary>
        /// Exports the grid's rows to PDF through the grid component.
        /// </summary>
        public void Command_ExportPDF()
        {
            ((pellaVo.Abstract.gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference).Command_PDF();
        }
    }
}
