/*
 * Builds two report screens on the gsGenericData form framework, each hosted in a pListadosPage
 * that replaces whatever the given Canvas held. The first screen totals ticket payments by payment
 * method over a date range. It shows the totals in a grid with a summed footer and in a pie chart,
 * and rebuilds its SQL query and the chart each time the filter button is pressed. The second
 * screen compares two price lists article by article. Its rows are not loaded by a query: they are
 * computed in memory into the data source's own DataTable, which gets its columns from
 * CreateCustomTable and its rows from TarifasToTable. On both screens the id "main" ties fields,
 * editors, data source and actions together, and the filter button is linked to a Custom action of
 * the same name, so a click lands in gda_OnDataActionExecute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using pellaVo;
using pellaVo.Persistence;
using pellaVo.Data;
using pellaVo.Abstract;
using pellaVo.WPF;
using System.Windows.Controls;

namespace EVTEREL
{
    /// <summary>
    /// Informe de Ventas por Medios de Pago en un rango de fecha
    /// </summary>
    public class cListados_VentasMediosPago : gsGenericData
    {
        /// <summary>
        /// Page that hosts the report; its content canvas becomes this form's Parent, so every
        /// editor and the chart are drawn inside it.
        /// </summary>
        protected pListadosPage pAP;
        /// <summary>
        /// Pie chart built in ManuallyCreateComponents, refilled after every filter and released in
        /// ManuallyDestroyComponents.
        /// </summary>
        gsEditChart _ContentChart;

        /// <summary>
        /// aCuidado: utilizar solo los métodos generales: no utilizar this. excepto this.Page*
        /// </summary>
        public cListados_VentasMediosPago(Object theParent) :
            base(null)
        {
            // Properties are set between BeginInit and EndInit. theParent must be a Canvas,
            // otherwise the casts below throw InvalidCastException.
            pAP = new pListadosPage();
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Ventas por Medios de Pago");
            pAP.FrameOwner = (Canvas)theParent;
            pAP.EndInit();
            // Editors added later are placed relative to this canvas. The outer canvas is then
            // emptied, so only this page stays visible in it.
            Parent = pAP._ContentCanvas;
            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(pAP);
            // Grid kind: the main view of this form is the Gr_Documentos grid.
            this.gsGenericDataKind = pellaVo.gsEnum.gsGenericDataKindEnum.Grid;
            this.HelpCaption = "Ayuda - Ventas por Medios de Pago";
            this.HelpMessage = "HELPVENTASMEDIOSPAGO";
        }

        //Creación de los campos lógicos: a heredar
        protected override void CreateFields()
        {
            // The base fields are created first; the fields and editors below are added on top of
            // them.
            base.CreateFields();

            // Campos texto
            FieldAdd("main", "MEDIO", "DM_CODIGO_20", false, false);

            // Campos money
            FieldAdd("main", "IMP", "DM_MONEY", false, false);

            // Campos de vista
            FieldAdd("main", "Unbound_Nombre_Medio", "DM_MEDIOSPAGO", false, true, true, "MEDIO");

            // Editores:
            EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.DateRange, "Ed_RangoFechas", null, 20, 71, 300, "", null, "DM_NOMBRE_20");
            // Filter button bound to the main data source; its click is wired to the action of the
            // same name at the end of this method.
            EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Button, "Bt_ButtonTicketsFiltro", null, 330, 92, 70, 30, gsLanguaje.GetLanguajeString("Filtrar"), GetDataSourceFindById("main"), true, "");
            // Grids:
            EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Grid, "Gr_Documentos", null, 10, 135, 500, 455, gsLanguaje.GetLanguajeString("Lista de Medios"), GetDataSourceFindById("main"), true, "");
            // Editores en Grid:
            EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Text, "Ed_Medio", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 170, 200, gsLanguaje.GetLanguajeString("Medio de Pago"), GetDataSourceFindById("main").FieldCollectionFindByName("Unbound_Nombre_Medio"), "DM_MEDIOSPAGO");
            // Amount column bound to IMP; the payment method column above shows the looked-up name
            // from Unbound_Nombre_Medio rather than the raw code.
            EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Text, "Ed_Importe", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 110, gsLanguaje.GetLanguajeString("Total"), GetDataSourceFindById("main").FieldCollectionFindByName("IMP"), "DM_MONEY");
            // Sum makes the grid show the column total in its footer, labelled with the literal
            // set on the next line.
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ColumnOperationKind = pellaVo.Persistence.gsEditor.ColumnOperationKindEnum.Sum;
            // The literal is passed through gsLanguaje, so the footer label follows the active
            // language.
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Total: ");
            // Ligar acciones:
            GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonTicketsFiltro").ActionOnClick = GetDataActionFindById("main").ActionCollectionFindByName("Bt_ButtonTicketsFiltro");

        }

        // Creación de los componentes creados manualmente
        protected override void ManuallyCreateComponents()
        {
            // Runs after the fields exist, because the date range editor created in CreateFields
            // is looked up here.
            base.ManuallyCreateComponents();

            // Inicializo los componentes
            pellaVo.DateRange theDR = new pellaVo.DateRange();
            // Start of the current month at 00:00:00.
            theDR.FromDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1, 0, 0, 0);
            // DaysInMonth gives the last day, so a 30-day month ends on day 30 at 23:59:59. The
            // range covers the whole month.
            theDR.ToDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month), 23, 59, 59);

            // The cast only works because Ed_RangoFechas was added with EditorKindEnum.DateRange.
            pellaVo.Abstract.gsAbstractEditDateRange theEditDR = (pellaVo.Abstract.gsAbstractEditDateRange)GetDataViewFindById("main").EditorCollectionFindByName("Ed_RangoFechas").ComponentReference;
            theEditDR.FromDate = theDR.FromDate;
            theEditDR.ToDate = theDR.ToDate;
            // The editor opens showing the same month that the initial query in
            // CreateDataConnection filters on.
            theEditDR.DateRangeMode = pellaVo.gsEnum.DateRangeModeEnum.Period;

            // Chart placed beside the grid: the grid spans left 10 to 510, so the chart starts at
            // 520. It uses the same top (135) and height (455) as the grid.
            _ContentChart = new gsEditChart();

            _ContentChart.BeginInit();

            _ContentChart.Top = 135;
            _ContentChart.Left = 520;
            _ContentChart.Width = 480;
            _ContentChart.Height = 455;
            _ContentChart.Parent = this.Parent;
            // Parent and ParentWindow must be set before EndInit and CreateComponent so the chart
            // is attached to this page.
            _ContentChart.ParentWindow = this.WindowParent;

            _ContentChart.EndInit();
            // CreateComponent is called after EndInit, once all geometry and parents are set.
            _ContentChart.CreateComponent();

            // Series are cleared before adding one, so the chart always holds exactly one pie.
            _ContentChart.ClearSeries();

            // Slice labels come from Unbound_Nombre_Medio and slice sizes from IMP, both read from
            // the main data source's table.
            _ContentChart.AddSerie(pellaVo.WPF.gsEditChart.SeriesChartKindEnum.Pie2D, gsLanguaje.GetLanguajeString("Medios Pago"),
                GetDataSourceFindById("main").FieldCollectionFindByName("Unbound_Nombre_Medio"),
                GetDataSourceFindById("main").FieldCollectionFindByName("IMP"),
                GetDataSourceFindById("main").DatabaseTable.DataSource, false);
            
        }

        /// <summary>
        /// Runs base cleanup first, then drops the chart reference.
        /// </summary>
        protected override void ManuallyDestroyComponents()
        {
            base.ManuallyDestroyComponents();

            // Later filter clicks dereference _ContentChart, so they require the components to
            // still exist.
            _ContentChart = null;
        }

        //Creación de la conexión con la bd: a heredar
        protected override void CreateDataConnection()
        {
            // Recomputes the same current-month range as ManuallyCreateComponents, so the first
            // load matches what the date editor shows.
            base.CreateDataConnection();

            // Inicializo los componenses
            pellaVo.DateRange theDR = new pellaVo.DateRange();
            // Month start at 00:00:00; both bounds are sent as "yyyy-MM-dd HH:mm:ss" text and
            // compared inclusively.
            theDR.FromDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1, 0, 0, 0);
            theDR.ToDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month), 23, 59, 59);

            // The SQL is identical in both branches; only the connection id changes, from "main"
            // to "training" when the training flag is set. The query sums payments per method,
            // cast to numeric(18,2). It keeps only headers in state 'A', payments not in state
            // 'D', and methods whose Tipo is not 'V', and it orders the result by method code.
            if (!cCore._TrainingUsuario)
                QueryAdd("main", "select COBT.MedioPago \"MEDIO\", convert(numeric(18,2), sum(COBT.Importe)) \"IMP\" from td_CobrosTicket COBT, td_CabecerasTicket CABT, tm_MediosPago MEDP" +
                    " where CABT.Codigo = COBT.CodigoTicket and MEDP.Codigo = COBT.MedioPago and CABT.Caja = COBT.CodigoCaja and CABT.Estado = 'A' and COBT.Estado <> 'D'" +
                    " and FechaCobro >= '" + theDR.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + theDR.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' " +
                    " and MEDP.Tipo <> 'V' group by COBT.MedioPago order by COBT.MedioPago asc", "main"); //automatico
            else
                QueryAdd("main", "select COBT.MedioPago \"MEDIO\", convert(numeric(18,2), sum(COBT.Importe)) \"IMP\" from td_CobrosTicket COBT, td_CabecerasTicket CABT, tm_MediosPago MEDP" +
                    " where CABT.Codigo = COBT.CodigoTicket and MEDP.Codigo = COBT.MedioPago and CABT.Caja = COBT.CodigoCaja and CABT.Estado = 'A' and COBT.Estado <> 'D'" +
                    " and FechaCobro >= '" + theDR.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + theDR.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' " +
                    " and MEDP.Tipo <> 'V' group by COBT.MedioPago order by COBT.MedioPago asc", "training"); //automatico
        }

        //Creación de las acciones
        protected override void CreateActions()
        {
            // Base actions come first; the custom action is then registered under the button's
            // name, so the ActionOnClick lookup in CreateFields can find it.
            base.CreateActions(); //Crea bAdd, bEdit, bDel, bFirst, bPrev, bNext, bLast
            // Acciones lógicas:
            ActionAdd("main", 0, "Bt_ButtonTicketsFiltro", "Bt_ButtonTicketsFiltro", gsEnum.ToolBarAction.Custom, "main");
        }

        //Creación de la barra de herramientas: a heredar
        protected override void CreateToolBar()
        {
            //Por defecto implementa: alta, modificación, borrado y filtrado
            base.CreateToolBar();
        }

        //Creación de los eventos: a heredar
        public override void gda_OnDataActionExecute(gsAction gsA)
        {
            // Filled only by the filter branch, from the date range editor.
            pellaVo.DateRange theDR;

            // Only Custom actions are handled here. A Custom action with any other code falls
            // through the inner switch and does nothing, and non-Custom actions go to the base
            // class.
            switch (gsA.Action)
            {
                case gsEnum.ToolBarAction.Custom:
                    switch (gsA.Codigo)
                    {
                        case "Bt_ButtonTicketsFiltro":
                            // GetCurrentValue returns the editor's DateRange, including its
                            // AllDates flag.
                            theDR = (pellaVo.DateRange)GetDataViewFindById("main").EditorCollectionFindByName("Ed_RangoFechas").GetCurrentValue();
                            // With AllDates set, the same aggregate runs with no FechaCobro
                            // condition, so totals cover every payment.
                            if (theDR.AllDates)
                            {
                                gsGenericDataSource theViewSource = GetDataSourceFindById("main");
                                // The connection is closed before Query changes and reopened after
                                // it, so the grid reloads with the new SQL.
                                theViewSource.CloseDataConnection();
                                theViewSource.Query = "select COBT.MedioPago \"MEDIO\", convert(numeric(18,2), sum(COBT.Importe)) \"IMP\" from td_CobrosTicket COBT, td_CabecerasTicket CABT, tm_MediosPago MEDP" +
                                " where CABT.Codigo = COBT.CodigoTicket and MEDP.Codigo = COBT.MedioPago and CABT.Caja = COBT.CodigoCaja and CABT.Estado = 'A' and COBT.Estado <> 'D' " +
                                " and MEDP.Tipo <> 'V' group by COBT.MedioPago order by COBT.MedioPago asc";
                                // Reopens the data source with the unfiltered query.
                                theViewSource.ActivateDataConnection(false);
                            }
                            else
                            {
                                gsGenericDataSource theViewSource = GetDataSourceFindById("main");
                                theViewSource.CloseDataConnection();

                                // Same aggregate as the initial query, limited to the chosen
                                // FromDate and ToDate, both inclusive.
                                theViewSource.Query = "select COBT.MedioPago \"MEDIO\", convert(numeric(18,2), sum(COBT.Importe)) \"IMP\" from td_CobrosTicket COBT, td_CabecerasTicket CABT, tm_MediosPago MEDP" +
                                    " where CABT.Codigo = COBT.CodigoTicket and MEDP.Codigo = COBT.MedioPago and CABT.Caja = COBT.CodigoCaja and CABT.Estado = 'A' and COBT.Estado <> 'D'" +
                                    " and FechaCobro >= '" + theDR.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + theDR.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' " +
                                    " and MEDP.Tipo <> 'V' group by COBT.MedioPago order by COBT.MedioPago asc";
                                // Reopens the data source with the filtered query.
                                theViewSource.ActivateDataConnection(false);

                            }

                            GetDataSourceFindById("main").FieldCollectionFindByName("Unbound_Nombre_Mes");

                            // The data source was reloaded, so the chart's single series is
                            // rebuilt from the new table.
                            _ContentChart.ClearSeries();

                            _ContentChart.AddSerie(pellaVo.WPF.gsEditChart.SeriesChartKindEnum.Pie2D, gsLanguaje.GetLanguajeString("Medios Pago"),
                                GetDataSourceFindById("main").FieldCollectionFindByName("Unbound_Nombre_Medio"),
                                GetDataSourceFindById("main").FieldCollectionFindByName("IMP"),
                                GetDataSourceFindById("main").DatabaseTable.DataSource, false);

                            break;
                    }
                    // Leaves the outer switch once the Custom action has been handled.
                    break;
                // Any action other than Custom is handled by the base class.
                default:
                    base.gda_OnDataActionExecute(gsA);
                    break;
            }
        }

        //Comandos operación independiente
        public void Command_Generic(string command)
        {
            // "1" prints, "2" exports to Excel and "3" exports to PDF; any other string is
            // ignored.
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
            }
        }

        //Comandos operación independiente
        public void Command_Print()
        {
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference).Command_Print();
        }

        /// <summary>
        /// Each command casts the grid editor's component to gsAbstractEditGrid and delegates to
        /// it, so the output is whatever rows and columns the grid holds.
        /// </summary>
        public void Command_ExportExcel()
        {
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference).Command_Excel();
        }

        public void Command_ExportPDF()
        {
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference).Command_PDF();
        }


    }

    /// <summary>
    /// Informe de la Comparativa de Tarifas por Artículo
    /// </summary>
    public class cListados_Tarifas_Comparativa : gsGenericData
    {
        /// <summary>
        /// Same hosting page pattern as the payment method report.
        /// </summary>
        protected pListadosPage pAP;
        /// <summary>
        /// The main data source's own DataTable, kept so TarifasToTable can write rows straight
        /// into what the grid displays.
        /// </summary>
        private DataTable TTable;

        /// <summary>
        /// aCuidado: utilizar solo los métodos generales: no utilizar this. excepto this.Page*
        /// </summary>
        public cListados_Tarifas_Comparativa(Object theParent) :
            base(null)
        {
            // Same setup as the other report: the page replaces all children of theParent, which
            // must be a Canvas.
            pAP = new pListadosPage();
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Comparativa de Tarifas");
            pAP.FrameOwner = (Canvas)theParent;
            pAP.EndInit();
            Parent = pAP._ContentCanvas;
            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(pAP);
            // Grid kind: the main view of this form is the Gr_Tarifas grid.
            this.gsGenericDataKind = pellaVo.gsEnum.gsGenericDataKindEnum.Grid;
            this.HelpCaption = "Ayuda - Comparativa de Tarifas";
            this.HelpMessage = "HELPCOMPARATIVATARIFAS";
        }

        //Creación de los campos lógicos: a heredar
        protected override void CreateFields()
        {
            // Campos texto
            FieldAdd("main", "Codigo", "DM_CODIGO_20", true, true);
            FieldAdd("main", "Nombre", "DM_NOMBRE_60", true, true);
            // Familia holds the family name, copied in TarifasToTable from F.Nombre rather than
            // the family code.
            FieldAdd("main", "Familia", "DM_NOMBRE_40", false, true);

            // Campos number
            FieldAdd("main", "Tarifa1", "DM_MONEY", false, true);
            // The price, difference and margin fields are filled by code, not by a query.
            FieldAdd("main", "Tarifa2", "DM_MONEY", false, true);
            FieldAdd("main", "Diferencia", "DM_MONEY", false, true);
            FieldAdd("main", "Margen", "DM_MONEY", false, true);

            // Editores:
            EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.ComboBox, "Ed_Tarifa1", null, 20, 70, 180, 50, gsLanguaje.GetLanguajeString("Tarifa 1"), null, "DM_TARIFAS");
            // The two combo boxes pick the price lists to compare; the filter handler reads their
            // values as strings.
            EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.ComboBox, "Ed_Tarifa2", null, 220, 70, 180, 50, gsLanguaje.GetLanguajeString("Tarifa 2"), null, "DM_TARIFAS");
            // The filter button triggers the comparison through the action linked at the end of
            // this method.
            EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Button, "Bt_ButtonTicketsFiltro", null, 420, 92, 70, 30, gsLanguaje.GetLanguajeString("Filtrar"), GetDataSourceFindById("main"), true, "");

            // Grids:
            EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Grid, "Gr_Tarifas", null, 10, 130, 1000, 470, gsLanguaje.GetLanguajeString("Lista de Artículos / Tarifas"), GetDataSourceFindById("main"), true, "");
            // Editores en Grid:
            EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Text, "Ed_Codigo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Tarifas"), 50, 170, 70, 0, gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20", true);
            // The grid columns map one to one onto the DataTable columns added in
            // CreateCustomTable.
            EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Text, "Ed_Nombre", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Tarifas"), 50, 210, 225, 0, gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60", true);
            EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Text, "Ed_Familia", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Tarifas"), 50, 210, 100, 0, gsLanguaje.GetLanguajeString("Familia"), GetDataSourceFindById("main").FieldCollectionFindByName("Familia"), "DM_NOMBRE_40", true);
            EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Text, "Ed_Tarifa1", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Tarifas"), 50, 210, 90, 0, gsLanguaje.GetLanguajeString("Tarifa1"), GetDataSourceFindById("main").FieldCollectionFindByName("Tarifa1"), "DM_MONEY");
            EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Text, "Ed_Tarifa2", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Tarifas"), 50, 210, 90, 0, gsLanguaje.GetLanguajeString("Tarifa2"), GetDataSourceFindById("main").FieldCollectionFindByName("Tarifa2"), "DM_MONEY");
            EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Text, "Ed_Diferencia", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Tarifas"), 50, 210, 90, 0, gsLanguaje.GetLanguajeString("Diferencia"), GetDataSourceFindById("main").FieldCollectionFindByName("Diferencia"), "DM_MONEY");
            // Margin uses a two-decimal percent format, matching the rounding done in
            // TarifasToTable.
            EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Text, "Ed_Margen", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Tarifas"), 50, 210, 90, 0, gsLanguaje.GetLanguajeString("% Margen"), GetDataSourceFindById("main").FieldCollectionFindByName("Margen"), "DM_PERCENT_2DEC");
            // Ligar acciones:
            GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonTicketsFiltro").ActionOnClick = GetDataActionFindById("main").ActionCollectionFindByName("Bt_ButtonTicketsFiltro");

            // Adds the columns and then calls TarifasToTable with nulls. That call only clears the
            // rows and returns, so the grid opens empty until both price lists are chosen.
            CreateCustomTable();
            TarifasToTable(null, null);
        }

        //Creación de la conexión con la bd: a heredar
        protected override void CreateDataConnection()
        {
            // Base connection setup first, then the main query is registered.
            base.CreateDataConnection();
            //Objeto main:
            QueryAdd("main", "", "internal");
            // Opened so the data source has a DataTable that CreateCustomTable can add columns to.
            GetDataSourceFindById("main").ActivateDataConnection(false);
        }

        //Creación de las acciones
        protected override void CreateActions()
        {
            // Registers the custom action that the filter button in CreateFields is linked to.
            base.CreateActions(); //Crea bAdd, bEdit, bDel, bFirst, bPrev, bNext, bLast
            // Acciones lógicas:
            ActionAdd("main", 0, "Bt_ButtonTicketsFiltro", "Bt_ButtonTicketsFiltro", gsEnum.ToolBarAction.Custom, "main");
        }

        //Creación de la barra de herramientas: a heredar
        protected override void CreateToolBar()
        {
            //Por defecto implementa: alta, modificación, borrado y filtrado
            base.CreateToolBar();
        }

        //Creación de los eventos: a heredar
        public override void gda_OnDataActionExecute(gsAction gsA)
        {
            // Filled only by the filter branch, from the two combo boxes.
            string theTarifa1, theTarifa2;

            switch (gsA.Action)
            {
                case gsEnum.ToolBarAction.Custom:
                    switch (gsA.Codigo)
                    {
                        case "Bt_ButtonTicketsFiltro":
                            // A combo value that is not a string makes this cast throw.
                            theTarifa1 = (string)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Tarifa1").GetCurrentValue();
                            theTarifa2 = (string)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Tarifa2").GetCurrentValue();
                            // Both price lists must be non-null and non-empty. Otherwise an
                            // information message is shown and the table is left as it was.
                            if (theTarifa1 != null && theTarifa1 != "" && theTarifa2 != null && theTarifa2 != "")
                            {
                                // Rebuilds every row for the chosen pair.
                                TarifasToTable(theTarifa1, theTarifa2);
                            }
                            else
                            {
                                // The message is shown in the form's window.
                                new gsAbstractMessage(WindowParent)
                                {
                                    Kind = gsMessage.MensajeKind.Information,
                                    Message = gsLanguaje.GetLanguajeString("Seleccione correctamente la Tarifa1 y la Tarifa2"),
                                    StackTrace = ""
                                }.Run(WindowParent);
                            }
                            // Ends the filter branch; other Custom codes do nothing.
                            break;
                    }
                    break;
                // Any action other than Custom is handled by the base class.
                default:
                    base.gda_OnDataActionExecute(gsA);
                    break;
            }
        }

        //Crea las columnas de la tabla propia
        protected void CreateCustomTable()
        {
            try
            {
                // Columns are added to the data source's own table, not to a copy. Adding a name
                // that already exists throws DuplicateNameException, which the catch below
                // reports.
                TTable = GetDataSourceFindById("main").DatabaseTable.BindingSource.TheDataTable;
                DataColumn theColumn = new DataColumn();
                theColumn.Caption = gsLanguaje.GetLanguajeString("Codigo");
                theColumn.ColumnName = "Codigo";
                theColumn.AllowDBNull = true;
                // Hidden mapping only affects how the table is written as XML; the grid still
                // shows these columns.
                theColumn.ColumnMapping = MappingType.Hidden;
                TTable.Columns.Add(theColumn);
                theColumn = new DataColumn();
                theColumn.Caption = gsLanguaje.GetLanguajeString("Nombre");
                theColumn.ColumnName = "Nombre";
                theColumn.AllowDBNull = true;
                theColumn.ColumnMapping = MappingType.Hidden;
                TTable.Columns.Add(theColumn);
                theColumn = new DataColumn();
                theColumn.Caption = gsLanguaje.GetLanguajeString("Familia");
                theColumn.ColumnName = "Familia";
                theColumn.AllowDBNull = true;
                theColumn.ColumnMapping = MappingType.Hidden;
                TTable.Columns.Add(theColumn);
                theColumn = new DataColumn();
                theColumn.Caption = gsLanguaje.GetLanguajeString("Tarifa 1");
                theColumn.ColumnName = "Tarifa1";
                theColumn.AllowDBNull = true;
                theColumn.ColumnMapping = MappingType.Hidden;
                // The four amount columns are Decimal so that SetField<decimal> and the arithmetic
                // in TarifasToTable work; the text columns keep the default String type.
                theColumn.DataType = Type.GetType("System.Decimal");
                TTable.Columns.Add(theColumn);
                theColumn = new DataColumn();
                theColumn.Caption = gsLanguaje.GetLanguajeString("Tarifa 2");
                theColumn.ColumnName = "Tarifa2";
                theColumn.AllowDBNull = true;
                theColumn.ColumnMapping = MappingType.Hidden;
                theColumn.DataType = Type.GetType("System.Decimal");
                TTable.Columns.Add(theColumn);
                theColumn = new DataColumn();
                theColumn.Caption = gsLanguaje.GetLanguajeString("Diferencia");
                theColumn.ColumnName = "Diferencia";
                theColumn.AllowDBNull = true;
                theColumn.ColumnMapping = MappingType.Hidden;
                theColumn.DataType = Type.GetType("System.Decimal");
                TTable.Columns.Add(theColumn);
                theColumn = new DataColumn();
                theColumn.Caption = gsLanguaje.GetLanguajeString("Margen");
                theColumn.ColumnName = "Margen";
                theColumn.AllowDBNull = true;
                theColumn.ColumnMapping = MappingType.Hidden;
                theColumn.DataType = Type.GetType("System.Decimal");
                TTable.Columns.Add(theColumn);

            }
            catch (Exception ex)
            {
                // Any failure is shown as an error message with its stack trace instead of being
                // rethrown.
                new gsAbstractMessage(WindowParent)
                {
                    Kind = gsMessage.MensajeKind.Error,
                    Message = ex.Message,
                    StackTrace = ex.StackTrace
                }.Run(WindowParent);
            }
        }
        protected void TarifasToTable(string t1, string t2)
        {
            try
            {
                // Rows are cleared first, so each call replaces the previous result. With a null
                // price list the table is left empty.
                TTable.Rows.Clear();

                if (t1 == null || t2 == null)
                    return;

                // Temporary data source on the main connection: articles joined with their family,
                // only those with PerteneceA null, ordered by code. The dotted aliases are the
                // names the loop reads back.
                gsGenericDataSource theSource = new gsGenericDataSource(WindowParent);
                theSource.ConnectionId = "main";
                theSource.Query = "select A.Codigo \"A.Codigo\", A.Nombre \"A.Nombre\", A.Familia \"A.Familia\", F.Codigo \"F.Codigo\", F.Nombre \"F.Nombre\"" +
                    " from tm_Articulos A, tm_familias F where F.Codigo = A.Familia and A.PerteneceA IS NULL order by A.Codigo";
                theSource.ActivateDataConnection(false);

                // Loads every price list entry; each article's prices are looked up in it by key.
                gsGenericDataSource theTarifas = new gsGenericDataSource(WindowParent);
                theTarifas.ConnectionId = "main";
                theTarifas.Query = "select * from tm_TarifasArticulos";
                // Activated before the loop, because Find below needs the rows already loaded.
                theTarifas.ActivateDataConnection(false);

                DataRow theRow;
                DataRow theRowAux;
                // One output row per article, in article code order.
                foreach (DataRow dr in theSource.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    theRow = TTable.NewRow();
                    theRow.SetField<string>("Codigo", dr.Field<string>("A.Codigo"));
                    theRow.SetField<string>("Nombre", dr.Field<string>("A.Nombre"));
                    theRow.SetField<string>("Familia", dr.Field<string>("F.Nombre"));

                    // Rows.Find with two values needs the loaded table's primary key to be price
                    // list then article code, in that order; without a primary key it throws
                    // MissingPrimaryKeyException, which lands in the catch.
                    theRowAux = theTarifas.DatabaseTable.BindingSource.TheDataTable.Rows.Find(new object[] { t1, dr.Field<string>("A.Codigo") });
                    // An article without a price in that list gets 0.
                    if (theRowAux != null)
                        theRow.SetField<decimal>("Tarifa1", theRowAux.Field<decimal>("Importe"));
                    else
                        theRow.SetField<decimal>("Tarifa1", 0);

                    // Same lookup for the second price list.
                    theRowAux = theTarifas.DatabaseTable.BindingSource.TheDataTable.Rows.Find(new object[] { t2, dr.Field<string>("A.Codigo") });
                    if (theRowAux != null)
                        theRow.SetField<decimal>("Tarifa2", theRowAux.Field<decimal>("Importe"));
                    else
                        theRow.SetField<decimal>("Tarifa2", 0);

                    // Diferencia is Tarifa2 minus Tarifa1. For example, Tarifa1 6 and Tarifa2 9
                    // give 3.
                    theRow.SetField<decimal>("Diferencia", theRow.Field<decimal>("Tarifa2") - theRow.Field<decimal>("Tarifa1"));
                    decimal mar;
                    // When Tarifa2 is 0, margin is set to 1000 instead of dividing by zero.
                    if (theRow.Field<decimal>("Tarifa2") == 0)
                        mar = 1000;
                    else
                        mar = Math.Round((theRow.Field<decimal>("Diferencia")/theRow.Field<decimal>("Tarifa2"))*100, 2, MidpointRounding.ToEven);
                    theRow.SetField<decimal>("Margen", mar);

                    // The row is added to the table the grid is bound to.
                    TTable.Rows.Add(theRow);
                }

                // Both temporary data sources are closed and destroyed once the table is built.
                theTarifas.CloseDataConnection();
                theTarifas.Destroy();
                theTarifas = null;

                theSource.CloseDataConnection();
                theSource.Destroy();
                theSource = null;

            }
            catch (Exception ex)
            {
                // Any error while loading or computing is shown in a message; rows added before
                // the error stay in the table.
                new gsAbstractMessage(WindowParent)
                {
                    Kind = gsMessage.MensajeKind.Error,
                    Message = ex.Message,
                    StackTrace = ex.StackTrace
                }.Run(WindowParent);
            }
        }

        //Comandos operación independiente
        public void Command_Generic(string command)
        {
            // Same command codes as the other report: "1" prints, "2" exports to Excel, "3"
            // exports to PDF.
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
            }
        }

        //Comandos operación independiente
        public void Command_Print()
        {
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Tarifas").ComponentReference).Command_Print();
        }

        /// <summary>
        /// Each command delegates to the Gr_Tarifas grid component, so the output holds the
        /// computed rows currently shown.
        /// </summary>
        public void Command_ExportExcel()
        {
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Tarifas").ComponentReference).Command_Excel();
        }

        /// <summary>
        /// Exports the grid to PDF.
        /// </summary>
        public void Command_ExportPDF()
        {
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Tarifas").ComponentReference).Command_PDF();
        }


    }

}
