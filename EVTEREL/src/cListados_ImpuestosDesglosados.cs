/*
 * Builds a read-only grid listing of daily sales broken down by tax code. A SQL query on the main
 * data source sums tax base, quota plus surcharge, and total per collection timestamp and tax for
 * tickets in state 'A'. Comp_Any_ToTable then folds those rows into an in-memory table behind the
 * comp_any source, one row per calendar day and tax, taking the tax name from tm_Impuestos. The
 * framework overrides declare fields, editors, queries and the filter action, with both the
 * initial query and the date editor defaulting to the current month. The filter button rewrites
 * the main query from the chosen range, reopens it and rebuilds the table, and Command_Generic
 * routes print and export requests to the grid.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Data.SqlClient;

using pellaVo;
using pellaVo.Data;
using pellaVo.Persistence;
using pellaVo.Abstract;

namespace EVTEREL
{
    /// <summary>
    /// Planteamiento de los listados en base a la situación de un momento
    /// concreto.
    /// 
    ///	Para la realización de este tipo de listados desarrollaremos o creamos una nueva consulta
    /// con los datos tal y como queremos exponerlos. Partiendo de esta consulta desarrollaremos
    /// el formulario usando los componentes necesarios para la edición.
    /// 
    /// Las características de este tipo de listados son las siguientes:
    /// 
    /// - 1.- Como se realiza por medio de una consulta, combinaremos las tablas en el editor se
    /// la consulta tal y como queramos que nos lo muestre el listado.
    /// - 2.- Podemos crear distintos camos de búsqueda para filtrar la información a presentar,
    /// pero como la consulta no nos remite ningún campo a Base de Datos, no estaremos habilitados
    /// para corregir los datos.
    /// - 3.- Como el único medio de impresión del listado es grid, este explotará en detalle, pudiendo
    /// cuadrar e incluir totalizadores múltiples.
    /// </summary>
    class cListados_ImpuestosDesglosados : pellaVo.Data.gsGenericData
    {
        /// <summary>
        /// Page that hosts the listing; the view's editors are placed on its content canvas rather
        /// than directly on the caller's canvas.
        /// </summary>
        protected pListadosPage pAP;

        /// <summary>
        /// theParent must be a Canvas, otherwise the casts throw InvalidCastException; any children
        /// it already shows are removed so this page replaces them.
        /// </summary>
        public cListados_ImpuestosDesglosados(object theParent)
            : base(null)
        {
            pAP = new pListadosPage();
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Ventas Diarias por Impuesto");
            pAP.FrameOwner = (Canvas)theParent;
            pAP.EndInit();

            // Set only after EndInit, so the page's content canvas exists when the view is given
            // it as its parent.
            this.Parent = pAP._ContentCanvas;

            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(pAP);

            this.gsGenericDataKind = gsEnum.gsGenericDataKindEnum.Grid;
            this.HelpCaption = "Ayuda - Ventas Diarias por Impuesto";
            this.HelpMessage = "HELPVENTASDIARIASPORIMPUESTO";
        }

        /// <summary>
        /// Creo los campos del objeto de datos.
        /// </summary>
        protected override void CreateFields()
        {
            base.CreateFields();

            // These fields describe the in-memory table built by CreateCustomTable, so names and
            // kinds must match its column names and types; comp_any has no database query of its
            // own.
            FieldAdd("comp_any", "Fecha", "DM_DATE", false, false);
            FieldAdd("comp_any", "TipoImpuesto", "DM_CODIGO_20", false, false);
            FieldAdd("comp_any", "Nombre", "DM_NOMBRE_60", false, false);
            FieldAdd("comp_any", "BaseImponible", "DM_MONEY", false, false);
            FieldAdd("comp_any", "CuotaIVA", "DM_MONEY", false, false);
            FieldAdd("comp_any", "Total", "DM_MONEY", false, false);

            // Date range editor whose current value drives the filter button; its initial range is
            // set in ManuallyCreateComponents.
            EditorAdd("main", gsEnum.EditorKindEnum.DateRange, "Ed_RangoFechas",
                null, 20, 71, 300, "",
                null, "DM_NOMBRE_20");

            // Button bound to the main source; its click is wired at the end of this method to the
            // custom action of the same name.
            EditorAdd("main", gsEnum.EditorKindEnum.Button, "Bt_ButtonTicketsFiltro",
                null, 330, 92, 70, 30, gsLanguaje.GetLanguajeString("Filtrar"),
                GetDataSourceFindById("main"), true, "");

            // The grid shows comp_any, the aggregated per-day table, not the raw query rows of
            // main.
            EditorAdd("main", gsEnum.EditorKindEnum.Grid, "Gr_Documentos",
                null, 10, 135, 900, 455,
                gsLanguaje.GetLanguajeString("Lista de Impuestos / Dia"),
                GetDataSourceFindById("comp_any"), true, "");


            // Each Text editor parented to the grid becomes one of its columns, bound to a
            // comp_any field with a matching domain.
            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Fecha",
                GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"),
                50, 170, 135, gsLanguaje.GetLanguajeString("Fecha"),
                GetDataSourceFindById("comp_any").FieldCollectionFindByName("Fecha"),
                "DM_DATE");

            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Impuesto",
                GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"),
                50, 170, 95, gsLanguaje.GetLanguajeString("Impuesto"),
                GetDataSourceFindById("comp_any").FieldCollectionFindByName("TipoImpuesto"),
                "DM_CODIGO_20");

            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_NombreImpuesto",
                GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"),
                50, 170, 135, gsLanguaje.GetLanguajeString("Nombre"),
                GetDataSourceFindById("comp_any").FieldCollectionFindByName("Nombre"),
                "DM_NOMBRE_60");

            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Base",
                GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"),
                50, 210, 110, gsLanguaje.GetLanguajeString("Base"),
                GetDataSourceFindById("comp_any").FieldCollectionFindByName("BaseImponible"),
                "DM_MONEY");

            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Cuota",
                GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"),
                50, 210, 110, gsLanguaje.GetLanguajeString("Cuota"),
                GetDataSourceFindById("comp_any").FieldCollectionFindByName("CuotaIVA"),
                "DM_MONEY");

            EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Importe",
                GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"),
                50, 210, 110, gsLanguaje.GetLanguajeString("Total"),
                GetDataSourceFindById("comp_any").FieldCollectionFindByName("Total"),
                "DM_MONEY");

            // Base, quota and total columns get a Sum footer, with the literal shown in front of
            // the summed value.
            this.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Base").ColumnOperationKind =
                gsEditor.ColumnOperationKindEnum.Sum;
            this.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Base").ColumnOperationLiteral =
                gsLanguaje.GetLanguajeString("Base: ");

            this.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Cuota").ColumnOperationKind =
                gsEditor.ColumnOperationKindEnum.Sum;
            this.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Cuota").ColumnOperationLiteral =
                gsLanguaje.GetLanguajeString("Cuota: ");

            this.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ColumnOperationKind =
                gsEditor.ColumnOperationKindEnum.Sum;
            this.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ColumnOperationLiteral =
                gsLanguaje.GetLanguajeString("Total: ");

            // Connects the button to the action registered in CreateActions; the lookup needs that
            // action to exist under the same name.
            this.GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonTicketsFiltro").ActionOnClick =
                this.GetDataActionFindById("main").ActionCollectionFindByName("Bt_ButtonTicketsFiltro");
        }

        /// <summary>
        /// Creación de los componentes manuales.
        /// </summary>
        protected override void ManuallyCreateComponents()
        {
            base.ManuallyCreateComponents();

            DateRange tDateRange = new DateRange();
            // From the first day of the current month at 00:00:00 to its last day at 23:59:59;
            // DaysInMonth handles 28 to 31 days, so in a 30-day month ToDate is day 30 at
            // 23:59:59. This matches the range used by CreateDataConnection's initial query.
            tDateRange.FromDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1, 0, 0, 0);
            tDateRange.ToDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month), 23, 59, 59);

            gsAbstractEditDateRange tD = (gsAbstractEditDateRange)this.GetDataViewFindById("main").EditorCollectionFindByName("Ed_RangoFechas").ComponentReference;
            tD.FromDate = tDateRange.FromDate;
            tD.ToDate = tDateRange.ToDate;
            // Day mode sets how the editor presents and steps its range; the query uses FromDate
            // and ToDate as set here.
            tD.DateRangeMode = gsEnum.DateRangeModeEnum.Day;
        }

        protected override void ViewInitialized()
        {
            base.ViewInitialized();

            // The custom table is built and filled only while the field is still null, so later
            // view initializations keep the existing table; the button refreshes it instead.
            if (TTable_comp_any == null)
            {
                // Must run before Comp_Any_ToTable, which looks rows up by the primary key this
                // call defines.
                CreateCustomTable();
                Comp_Any_ToTable();
            }
        }

        protected override void ManuallyDestroyComponents()
        {
            base.ManuallyDestroyComponents();
        }

        /// <summary>
        /// Creación de conexiones.
        /// </summary>
        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();

            //Seleccion de Fecha
            DateRange tDateRange = new DateRange();
            // Same current-month range as the date editor default, so the first load agrees with
            // what the editor shows.
            tDateRange.FromDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1, 0, 0, 0);
            tDateRange.ToDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month), 23, 59, 59);

            // The training flag only picks the connection: "training" instead of "main". The SQL
            // text is identical in both branches.
            if (!cCore._TrainingUsuario)
            {
                // Joins ticket taxes to ticket headers on ticket code and till, keeps headers in
                // state 'A', and groups by full FechaCobro and tax. CUOTA adds surcharge to quota,
                // and TOTAL is base plus both, each rounded to numeric(18,2). The range bounds are
                // inserted as literal text in yyyy-MM-dd HH:mm:ss format.
                this.QueryAdd("main",
                    "select CABT.FechaCobro \"FECHA\", IMPT.Impuesto \"IMPUESTO\", convert(numeric(18,2), sum(IMPT.BaseCalculo)) \"BASE\", " +
                    "convert(numeric(18,2), sum(IMPT.ImporteCuota)+sum(IMPT.ImporteRecargo)) \"CUOTA\", " +
                    "convert(numeric(18,2), sum(IMPT.BaseCalculo)+sum(IMPT.ImporteCuota)+sum(IMPT.ImporteRecargo)) \"TOTAL\" " +
                    "from td_ImpuestosTicket IMPT, td_CabecerasTicket CABT " +
                    "where CABT.Codigo = IMPT.CodigoTicket and CABT.Caja = IMPT.CodigoCaja and CABT.Estado = 'A' " +
                    "and FechaCobro >= '" + tDateRange.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' " +
                    "and FechaCobro <= '" + tDateRange.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' " +
                    "group by CABT.FechaCobro, IMPT.Impuesto " +
                    "order by CABT.FechaCobro, IMPT.Impuesto asc", "main");
            }
            else
            {
                this.QueryAdd("main",
                    "select CABT.FechaCobro \"FECHA\", IMPT.Impuesto \"IMPUESTO\", convert(numeric(18,2), sum(IMPT.BaseCalculo)) \"BASE\", " +
                    "convert(numeric(18,2), sum(IMPT.ImporteCuota)+sum(IMPT.ImporteRecargo)) \"CUOTA\", " +
                    "convert(numeric(18,2), sum(IMPT.BaseCalculo)+sum(IMPT.ImporteCuota)+sum(IMPT.ImporteRecargo)) \"TOTAL\" " +
                    "from td_ImpuestosTicket IMPT, td_CabecerasTicket CABT " +
                    "where CABT.Codigo = IMPT.CodigoTicket and CABT.Caja = IMPT.CodigoCaja and CABT.Estado = 'A' " +
                    "and FechaCobro >= '" + tDateRange.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' " +
                    "and FechaCobro <= '" + tDateRange.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' " +
                    "group by CABT.FechaCobro, IMPT.Impuesto " +
                    "order by CABT.FechaCobro, IMPT.Impuesto asc", "training");

            }

            // comp_any gets an empty query on the "internal" connection; its rows come only from
            // CreateCustomTable and Comp_Any_ToTable.
            this.QueryAdd("comp_any", "", "internal");
            this.GetDataSourceFindById("comp_any").ActivateDataConnection(false);
        }

        /// <summary>
        /// Creación de las acciones de la página.
        /// </summary>
        protected override void CreateActions()
        {
            base.CreateActions();

            // Registers the custom action under the name the button and gda_OnDataActionExecute
            // look it up by.
            this.ActionAdd("main", 0, "Bt_ButtonTicketsFiltro",
                    "Bt_ButtonTicketsFiltro", gsEnum.ToolBarAction.Custom, "main");
        }

        protected override void CreateToolBar()
        {
            base.CreateToolBar();
        }

        /// <summary>
        /// Proceso de las acciones.
        /// </summary>
        public override void gda_OnDataActionExecute(gsAction gsA)
        {
            // Only custom actions are handled here; every other toolbar action goes to the base
            // class.
            switch (gsA.Action)
            {
                case gsEnum.ToolBarAction.Custom:

                    // Custom actions with a code other than Bt_ButtonTicketsFiltro do nothing.
                    switch (gsA.Codigo)
                    {
                        case "Bt_ButtonTicketsFiltro":
                            {
                                // The editor value is cast to DateRange, so the editor must return
                                // that type or the cast throws.
                                DateRange tDR = (DateRange)this.GetDataViewFindById("main").EditorCollectionFindByName("Ed_RangoFechas").GetCurrentValue();
                                // AllDates drops the FechaCobro conditions and lists every
                                // state-'A' ticket. Otherwise the chosen FromDate and ToDate are
                                // used as inclusive bounds.
                                if (tDR.AllDates)
                                {
                                    gsGenericDataSource tS = GetDataSourceFindById("main");
                                    // The source is closed before its Query changes and reopened
                                    // afterwards. Its connection id is left as set in
                                    // CreateDataConnection, so training mode keeps querying the
                                    // training connection.
                                    tS.CloseDataConnection();
                                    tS.Query =
                                    "select CABT.FechaCobro \"FECHA\", IMPT.Impuesto \"IMPUESTO\", convert(numeric(18,2), sum(IMPT.BaseCalculo)) \"BASE\", " +
                                    "convert(numeric(18,2), sum(IMPT.ImporteCuota)+sum(IMPT.ImporteRecargo)) \"CUOTA\", " +
                                    "convert(numeric(18,2), sum(IMPT.BaseCalculo)+sum(IMPT.ImporteCuota)+sum(IMPT.ImporteRecargo)) \"TOTAL\" " +
                                    "from td_ImpuestosTicket IMPT, td_CabecerasTicket CABT " +
                                    "where CABT.Codigo = IMPT.CodigoTicket and CABT.Caja = IMPT.CodigoCaja and CABT.Estado = 'A' " +
                                    "group by CABT.FechaCobro, IMPT.Impuesto " +
                                    "order by CABT.FechaCobro, IMPT.Impuesto asc";
                                    tS.ActivateDataConnection(false);
                                }
                                else
                                {
                                    gsGenericDataSource tS = GetDataSourceFindById("main");
                                    tS.CloseDataConnection();
                                    // Same query as CreateDataConnection, but with the bounds
                                    // taken from the editor value instead of the current month.
                                    tS.Query =
                                    "select CABT.FechaCobro \"FECHA\", IMPT.Impuesto \"IMPUESTO\", convert(numeric(18,2), sum(IMPT.BaseCalculo)) \"BASE\", " +
                                    "convert(numeric(18,2), sum(IMPT.ImporteCuota)+sum(IMPT.ImporteRecargo)) \"CUOTA\", " +
                                    "convert(numeric(18,2), sum(IMPT.BaseCalculo)+sum(IMPT.ImporteCuota)+sum(IMPT.ImporteRecargo)) \"TOTAL\" " +
                                    "from td_ImpuestosTicket IMPT, td_CabecerasTicket CABT " +
                                    "where CABT.Codigo = IMPT.CodigoTicket and CABT.Caja = IMPT.CodigoCaja and CABT.Estado = 'A' " +
                                    "and FechaCobro >= '" + tDR.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' " +
                                    "and FechaCobro <= '" + tDR.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' " +
                                    "group by CABT.FechaCobro, IMPT.Impuesto " +
                                    "order by CABT.FechaCobro, IMPT.Impuesto asc";
                                    tS.ActivateDataConnection(false);
                                }
                                
                                // Rebuilds the grid table from the reloaded main rows; without
                                // this the grid would keep the previous aggregation.
                                Comp_Any_ToTable();
                            }

                            break;
                    }
                    break;
                default:
                    base.gda_OnDataActionExecute(gsA);
                    break;
            }
        }

        #region METODOS PUBLICOS

        /// <summary>
        /// "0" and any unlisted code do nothing; "1" prints, "2" exports to Excel and "3" exports
        /// to PDF, all through the grid component.
        /// </summary>
        public void Command_Generic(String command)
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
        /// Each command casts the grid editor's component to gsAbstractEditGrid, so it requires the
        /// grid to have been created.
        /// </summary>
        public void Command_Print()
        {
            ((gsAbstractEditGrid)(this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference)).Command_Print();
        }

        public void Command_ExportExcel()
        {
            ((gsAbstractEditGrid)(this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference)).Command_Excel();
        }

        public void Command_ExportPDF()
        {
            ((gsAbstractEditGrid)(this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference)).Command_PDF();
        }

        #endregion

        #region MANEJO_CUSTOM_TABLE

        /// <summary>
        /// Table behind the comp_any binding source; null until CreateCustomTable assigns it, which
        /// is what ViewInitialized tests.
        /// </summary>
        private DataTable TTable_comp_any;
        protected void CreateCustomTable()
        {
            try
            {
                // Reuses the binding source's own DataTable instead of a new one, so the grid
                // bound to comp_any shows whatever is put here.
                TTable_comp_any = GetDataSourceFindById("comp_any").DatabaseTable.BindingSource.TheDataTable;
                TTable_comp_any.Rows.Clear();
                // Rows are cleared before columns; defining the schema afresh drops any columns
                // the data source created.
                TTable_comp_any.Columns.Clear();

                DataColumn TFieldCol;
                // Two-column key (Fecha, TipoImpuesto) that lets Comp_Any_ToTable find an existing
                // day-and-tax row with Rows.Find.
                DataColumn[] TFieldPK = new DataColumn[2];

                TFieldCol = new DataColumn();
                TFieldCol.Caption = gsLanguaje.GetLanguajeString("Fecha");
                TFieldCol.ColumnName = "Fecha";
                // Key columns must reject nulls; Unique is false on each because only the pair is
                // unique.
                TFieldCol.AllowDBNull = false;
                TFieldCol.DataType = Type.GetType("System.DateTime");
                // Hidden affects only XML serialization of the DataTable, not the grid binding.
                TFieldCol.ColumnMapping = MappingType.Hidden;
                TFieldCol.Unique = false;
                TTable_comp_any.Columns.Add(TFieldCol);
                TFieldPK[0] = TFieldCol;

                TFieldCol = new DataColumn();
                TFieldCol.Caption = gsLanguaje.GetLanguajeString("Tipo Impuesto");
                TFieldCol.ColumnName = "TipoImpuesto";
                TFieldCol.AllowDBNull = false;
                TFieldCol.DataType = Type.GetType("System.String");
                TFieldCol.ColumnMapping = MappingType.Hidden;
                TFieldCol.Unique = false;
                TTable_comp_any.Columns.Add(TFieldCol);
                TFieldPK[1] = TFieldCol;

                TFieldCol = new DataColumn();
                TFieldCol.Caption = gsLanguaje.GetLanguajeString("Nombre");
                TFieldCol.ColumnName = "Nombre";
                // Nombre allows null because a tax code missing from tm_Impuestos leaves it unset.
                TFieldCol.AllowDBNull = true;
                TFieldCol.DataType = Type.GetType("System.String");
                TFieldCol.ColumnMapping = MappingType.Hidden;
                TTable_comp_any.Columns.Add(TFieldCol);

                TFieldCol = new DataColumn();
                TFieldCol.Caption = gsLanguaje.GetLanguajeString("Base Imponible");
                TFieldCol.ColumnName = "BaseImponible";
                TFieldCol.AllowDBNull = true;
                TFieldCol.ColumnMapping = MappingType.Hidden;
                TFieldCol.DataType = Type.GetType("System.Decimal");
                TTable_comp_any.Columns.Add(TFieldCol);

                TFieldCol = new DataColumn();
                TFieldCol.Caption = gsLanguaje.GetLanguajeString("Cuota IVA");
                TFieldCol.ColumnName = "CuotaIVA";
                TFieldCol.AllowDBNull = true;
                TFieldCol.ColumnMapping = MappingType.Hidden;
                TFieldCol.DataType = Type.GetType("System.Decimal");
                TTable_comp_any.Columns.Add(TFieldCol);

                TFieldCol = new DataColumn();
                TFieldCol.Caption = gsLanguaje.GetLanguajeString("Total");
                TFieldCol.ColumnName = "Total";
                TFieldCol.AllowDBNull = true;
                TFieldCol.ColumnMapping = MappingType.Hidden;
                TFieldCol.DataType = Type.GetType("System.Decimal");
                TTable_comp_any.Columns.Add(TFieldCol);

                // Setting the key after all columns are added; adding a row with a duplicate day
                // and tax then throws ConstraintException, which Comp_Any_ToTable avoids by
                // finding first.
                TTable_comp_any.PrimaryKey = TFieldPK;
            }
            catch (Exception ex)
            {
                // Errors are shown in a message window and not rethrown, so the listing can stay
                // with a partial or empty table.
                new gsAbstractMessage(WindowParent)
                {
                    Kind = gsMessage.MensajeKind.Error,
                    Message = ex.Message,
                    StackTrace = ex.StackTrace
                }.Run(WindowParent);
            }
        }

        /// <summary>
        /// Rebuilds comp_any from the rows currently loaded in main; existing rows are discarded
        /// first.
        /// </summary>
        protected void Comp_Any_ToTable()
        {
            try
            {
                TTable_comp_any.Rows.Clear();

                // Temporary source for tax names, always on the "main" connection whatever the
                // training flag; it is closed and destroyed after the loop.
                gsGenericDataSource tSourceImpuestos = new gsGenericDataSource(WindowParent);
                tSourceImpuestos.ConnectionId = "main";
                tSourceImpuestos.Query = "SELECT * FROM tm_Impuestos";
                tSourceImpuestos.ActivateDataConnection(false);

                // Main groups by full FechaCobro, so one day can yield several rows for the same
                // tax; they are merged by day here.
                foreach (DataRow TRow in GetDataSourceFindById("main").DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    // The key passes the date truncated to midnight plus the tax code, in the same
                    // order as the primary key columns.
                    DataRow TCountRow = TTable_comp_any.Rows.Find(new object[] {
                    GetTimeSpan(TRow.Field<DateTime>("FECHA")),
                    TRow.Field<string>("IMPUESTO")});

                    // Existing day and tax: amounts are added. Rows at 10:15 and 18:40 on the same
                    // day with tax code X and bases 100.00 and 50.00 end as one row with
                    // BaseImponible 150.00.
                    if (TCountRow != null)
                    {
                        TCountRow.BeginEdit();
                        // Field<decimal> throws on a null BASE, CUOTA or TOTAL. The exception
                        // reaches the catch, leaving the rows added so far in the table.
                        TCountRow.SetField<decimal>("BaseImponible", TCountRow.Field<decimal>("BaseImponible") + TRow.Field<decimal>("BASE"));
                        TCountRow.SetField<decimal>("CuotaIVA", TCountRow.Field<decimal>("CuotaIVA") + TRow.Field<decimal>("CUOTA"));
                        TCountRow.SetField<decimal>("Total", TCountRow.Field<decimal>("Total") + TRow.Field<decimal>("TOTAL"));

                        TCountRow.EndEdit();
                    }
                    else
                    {
                        // New day and tax: the row is built and added only after all its key and
                        // amount fields are set.
                        TCountRow = TTable_comp_any.NewRow();

                        TCountRow.SetField<DateTime>("Fecha", GetTimeSpan(TRow.Field<DateTime>("FECHA")));
                        TCountRow.SetField<string>("TipoImpuesto", TRow.Field<string>("IMPUESTO"));

                        // Find by the tax code alone needs tm_Impuestos' table to have a
                        // single-column primary key on that code.
                        DataRow TImpuesto = tSourceImpuestos.DatabaseTable.BindingSource.TheDataTable.Rows.Find(TRow.Field<string>("IMPUESTO"));
                        // When the tax code has no match, Nombre stays null, which the column
                        // allows.
                        if (TImpuesto != null)
                        {
                            TCountRow.SetField<string>("Nombre", TImpuesto.Field<string>("Nombre"));
                        }

                        TCountRow.SetField<decimal>("BaseImponible", TRow.Field<decimal>("BASE"));
                        TCountRow.SetField<decimal>("CuotaIVA", TRow.Field<decimal>("CUOTA"));
                        TCountRow.SetField<decimal>("Total", TRow.Field<decimal>("TOTAL"));

                        TTable_comp_any.Rows.Add(TCountRow);
                    }
                }

                // Releases the temporary tax source once the loop finishes.
                tSourceImpuestos.CloseDataConnection();
                tSourceImpuestos.Destroy();
                tSourceImpuestos = null;

            }
            catch (Exception ex)
            {
                // Same error handling as CreateCustomTable: the message is shown and the method
                // returns without rethrowing.
                new gsAbstractMessage(WindowParent)
                {
                    Kind = gsMessage.MensajeKind.Error,
                    Message = ex.Message,
                    StackTrace = ex.StackTrace
                }.Run(WindowParent);
            }
        }

        /// <summary>
        /// Returns FF at midnight of the same day, dropping hours through milliseconds; 14:32:10
        /// becomes 00:00:00 on that date. Comp_Any_ToTable uses it as the per-day grouping key.
        /// </summary>
        public DateTime GetTimeSpan(DateTime FF)
        {
            return new DateTime(FF.Year, FF.Month, FF.Day, 0, 0, 0, 0);
        }

        #endregion

    }
}
