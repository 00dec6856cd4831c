/*
 * Shows, in a card-sized grid, the debt detail of one customer whose code, name and total debt the
 * caller sets on the public fields. CreateFields lays out a header with the name and the debt, and
 * a grid bound to the internal comp_any source. CreateDataConnection opens that source with an
 * empty query. On the first ViewInitialized, CreateCustomTable replaces the source table's columns
 * and Comp_Any_ToTable fills the rows. Deferred ticket payments go into Aplazados and sales-part
 * lines charged to the customer go into Ingresos, and each column has a footer sum. Print and
 * export commands are handed on to the grid control.
 */
using System;
using System.Globalization;
using System.Data;
using System.Windows.Controls;

using pellaVo;
using pellaVo.Data;
using pellaVo.Persistence;
using pellaVo.Abstract;
using static pellaVo.gsEnum;
using static pellaVo.gsMessage;
using pellaVo.WPF;
using gsCore = pellaVo.gsCore;

namespace EVTEREL
{
    /// <summary>
    /// The grid rows are built in code rather than read straight from a query. The DataTable stays
    /// owned by the comp_any source, and only its columns and rows are replaced here.
    /// </summary>
    public class cListados_Deudas_Clientes_Detalle : gsGenericData
    {
        /// <summary>
        /// Matched against the ticket header Cliente column and the part line Analitica column. It
        /// is passed through gsCore.Normalize and then concatenated into the SQL text.
        /// </summary>
        public String CodigoCliente;
        /// <summary>
        /// Shown on the left header label. It is read when CreateFields runs, so it must be set
        /// before then.
        /// </summary>
        public String NombreCliente;
        /// <summary>
        /// Shown on the right header label in the current culture's currency format. It is taken as
        /// given and is not derived from the grid rows.
        /// </summary>
        public Decimal DeudaCliente;

        protected pListadosPage pAP;
		private gsEditChart _ContentChart;

        /// <summary>
        /// Once CreateCustomTable runs, this is the same object as the comp_any source's DataTable.
        /// It is null until then, and ViewInitialized uses that null as its run-once flag.
        /// </summary>
        private DataTable TTable_comp_any;

        //###### Constructor
        public cListados_Deudas_Clientes_Detalle(Object theParent)
            : base(null)
        {
            // Only the parent is stored here; no page frame is built. The card size below gives
            // the dimensions.
            WindowParent = theParent;

            gsGenericDataKind = gsGenericDataKindEnum.Grid;

            HelpCaption = "";
            HelpMessage = "";
            CardHeight = 700;
            CardWidth = 1020;
        }

        #region Inicio
        /// <summary>
        /// Crear Campos
        /// </summary>
        protected override void CreateFields()
        {
            base.CreateFields();

            // Campos
            FieldAdd("comp_any", "Fecha", "DM_DATETIME", false, false);
            // These fields, together with Fecha above, must match the DataColumn names built in
            // CreateCustomTable. The grid editors bind to these fields, and the rows are written
            // by column name.
            FieldAdd("comp_any", "Caja", "DM_CODIGO_20", false, false);
            FieldAdd("comp_any", "Documento", "DM_NUMERIC_0DEC", false, false);
            FieldAdd("comp_any", "TipoDocumento", "DM_NOMBRE_60", false, false);
            FieldAdd("comp_any", "Aplazados", "DM_MONEY", false, false);
            FieldAdd("comp_any", "Ingresos", "DM_MONEY", false, false);

            // A borderless panel sits behind the two header labels and shares their top and
            // height.
            EditorAdd("main", EditorKindEnum.Panel, "Edd_Panel", null, 10, 70, 970, 55, null, null, "DM_NOMBRE_60");
            GetDataViewFindById("main").EditorCollectionFindByName("Edd_Panel").LabelClass = "BorderlessBlack";

            // The name and the formatted debt are copied into the label text at this point. Later
            // changes to the public fields are not reflected by this code.
            EditorAdd("main", EditorKindEnum.Label, "Edd_Nombre", null, 20, 70, 350, 55, NombreCliente, null, "DM_NOMBRE_60");
            GetDataViewFindById("main").EditorCollectionFindByName("Edd_Nombre").LabelClass = "LeftBigTransparent";
            // The debt uses the current culture's currency pattern. For example, a debt of 1234.5
            // gets that culture's symbol, separators and two decimals, after the translated
            // prefix.
            EditorAdd("main", EditorKindEnum.Label, "Edd_Deuda", null, 620, 70, 350, 55, gsLanguaje.GetLanguajeString("Deuda:") + " " + DeudaCliente.ToString("C", CultureInfo.CurrentCulture), null, "DM_NOMBRE_60");
            GetDataViewFindById("main").EditorCollectionFindByName("Edd_Deuda").LabelClass = "RightBigTransparent";

            // The grid is bound to comp_any, so it shows whatever CreateCustomTable and
            // Comp_Any_ToTable put into that source's DataTable.
            EditorAdd("main", EditorKindEnum.Grid, "Gr_Ventas", null, 10, 135, 970, 450, gsLanguaje.GetLanguajeString("Detalle Deudas de Clientes"), GetDataSourceFindById("comp_any"), true, "");

            // Each column editor is a child of Gr_Ventas and binds to one comp_any field by name.
            EditorAdd("main", EditorKindEnum.Text, "Ed_Fecha", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Ventas"), 50, 170, 120, 0, gsLanguaje.GetLanguajeString("Fecha"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Fecha"), "DM_DATETIME", true);
            EditorAdd("main", EditorKindEnum.Text, "Ed_Caja", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Ventas"), 50, 170, 70, 0, gsLanguaje.GetLanguajeString("Caja"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Caja"), "DM_CODIGO_20", true);
            EditorAdd("main", EditorKindEnum.Text, "Ed_Codigo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Ventas"), 50, 210, 100, 0, gsLanguaje.GetLanguajeString("Documento"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Documento"), "DM_NUMERIC_0DEC", true);
			EditorAdd("main", EditorKindEnum.Text, "Ed_TipoDoc", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Ventas"), 50, 210, 225, 0, gsLanguaje.GetLanguajeString("Tipo Documento"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("TipoDocumento"), "DM_NOMBRE_60", true);
            EditorAdd("main", EditorKindEnum.Text, "Ed_Aplazados", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Ventas"), 50, 210, 125, 0, gsLanguaje.GetLanguajeString("Aplazados"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Aplazados"), "DM_MONEY", true);
            EditorAdd("main", EditorKindEnum.Text, "Ed_Ingresos", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Ventas"), 50, 210, 125, 0, gsLanguaje.GetLanguajeString("Ingresos"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Ingresos"), "DM_MONEY", true);

            // Footer sums are kept per column. Aplazados totals only ticket rows and Ingresos
            // totals only part-line rows, because each row fills just one of the two.
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Aplazados").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Aplazados").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Total Apl.: ");
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Ingresos").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Ingresos").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Total Ing.: ");
        }

        protected override void ViewInitialized()
        {
            base.ViewInitialized();

            // This guard limits the table rebuild and the first load to the first initialization.
            // Later reloads go through the filter button.
            if (TTable_comp_any == null)
            {
                // Order matters here. Comp_Any_ToTable writes rows by the column names that
                // CreateCustomTable adds, so the table must be rebuilt first. The source is closed
                // and reactivated in between, and only then filled.
                CreateCustomTable();
                GetDataSourceFindById("comp_any").CloseDataConnection();
                GetDataSourceFindById("comp_any").ActivateDataConnection(false);
                Comp_Any_ToTable();
            }
        }

        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();

            // The source gets an empty internal query, and its rows are supplied by
            // Comp_Any_ToTable instead.
            QueryAdd("comp_any", "", "internal");
            
            GetDataSourceFindById("comp_any").ActivateDataConnection(false);
        }

        /// <summary>
        /// Evento recibido por una accion ejecutada, a modo de notificacion. 
        /// Se ha de extender en las clases que hereden de esta, dando contenido a los numeros de evento.
        /// </summary>
        public override void gda_OnDataActionExecute(gsAction gsA)
        {
			// Custom and ChangeView actions are handled here. Every other action goes to the base
			// class unchanged.
			switch (gsA.Action)
			{
                case ToolBarAction.Custom:
                    // A Custom action with no Codigo does nothing.
                    if (gsA.Codigo != null)
                    {
						switch (gsA.Codigo)
						{
							case "Bt_ButtonTicketsFiltro":
                                // Both date ranges are read from the current view's editors. The
                                // casts require each editor to hold a pellaVo.DateRange.
                                pellaVo.DateRange filterDate1 = (pellaVo.DateRange)GetDataViewFindById(ActualView.Id).EditorCollectionFindByName("Ed_RangoFechas").GetCurrentValue();
                                pellaVo.DateRange filterDate2 = (pellaVo.DateRange)GetDataViewFindById(ActualView.Id).EditorCollectionFindByName("Ed_RangoFechas2").GetCurrentValue();
								// The table is reloaded before the chart series are rebuilt, so
								// the series read the refreshed source.
								Comp_Any_ToTable();
								if (ActualView.Id == "main")
								{
                                    // The series are rebuilt only on the main view. Each caption
                                    // is the translated Año plus the start year of its range; a
                                    // range starting in year N gives "Año N".
                                    _ContentChart.ClearSeries();
									_ContentChart.AddSerie(gsEditChart.SeriesChartKindEnum.BarSeries2D, gsLanguaje.GetLanguajeString("Año") + " " + filterDate1.FromDate.Year.ToString(), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Mes"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Importe"), GetDataSourceFindById("comp_any").DatabaseTable.DataSource, false);
									_ContentChart.AddSerie(gsEditChart.SeriesChartKindEnum.BarSeries2D, gsLanguaje.GetLanguajeString("Año") + " " + filterDate2.FromDate.Year.ToString(), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Mes"), GetDataSourceFindById("comp_any").FieldCollectionFindByName("Importe2"), GetDataSourceFindById("comp_any").DatabaseTable.DataSource, false);
								}
                                break;
                        }
                    }
                    break;
        		case ToolBarAction.ChangeView:
                    // Porque le cambio el valor al Ed_Rango al hacer la consulta
                	pellaVo.DateRange tempRangeDate = (pellaVo.DateRange)GetDataViewFindById(ActualView.Id).EditorCollectionFindByName("Ed_RangoFechas").GetCurrentValue();
                    pellaVo.DateRange tempRangeDate2 = (pellaVo.DateRange)GetDataViewFindById(ActualView.Id).EditorCollectionFindByName("Ed_RangoFechas2").GetCurrentValue();
                    base.gda_OnDataActionExecute(gsA);
                    GetDataViewFindById(ActualView.Id).EditorCollectionFindByName("Ed_RangoFechas").SetCurrentValue(tempRangeDate);
                	GetDataViewFindById(ActualView.Id).EditorCollectionFindByName("Ed_RangoFechas2").SetCurrentValue(tempRangeDate2);
                    break;
                default:
       			    base.gda_OnDataActionExecute(gsA);
                    break;
            }
        }

        public void Command_Generic(String command)
        {
            // Command codes map as follows: 0 and 2 export to Excel, 1 prints and 3 exports to
            // PDF. Any other code is ignored.
            switch (command)
            {
                case "0":
                    Command_ExportExcel();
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
                default:
                    break;
            }
        }

        /// <summary>
        /// Each of the three commands casts the Gr_Ventas component to gsAbstractEditGrid and lets
        /// it print or export the rows it holds.
        /// </summary>
        public void Command_Print()
        {
            //### GridControl
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Ventas").ComponentReference).Command_Print();
        }

        public void Command_ExportExcel()
        {
            //### GridControl
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Ventas").ComponentReference).Command_Excel();
        }

        public void Command_ExportPDF()
        {
            //### GridControl
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Ventas").ComponentReference).Command_PDF();
        }

        //###### Crear DataTable
        protected void CreateCustomTable()
        {
            try
            {
                // This is the source's own DataTable, not a copy, so clearing its rows and columns
                // empties what the grid is bound to.
                TTable_comp_any = GetDataSourceFindById("comp_any").DatabaseTable.BindingSource.TheDataTable;
                TTable_comp_any.Rows.Clear();
                TTable_comp_any.Columns.Clear();

                // Fecha, Caja, Documento and TipoDocumento reject nulls, so every row added later
                // must set all four. Columns without a DataType default to string.
                DataColumn column = new DataColumn();
				column.Caption = gsLanguaje.GetLanguajeString("Fecha");
				column.ColumnName = "Fecha";
				column.AllowDBNull = false;
				column.ColumnMapping = MappingType.Hidden;
				column.DataType = System.Type.GetType("System.DateTime");
				column.Unique = false;
				TTable_comp_any.Columns.Add(column);
                
                DataColumn[] pk = new DataColumn[4];
                pk[0] = column;
                
                column = new DataColumn();
				column.Caption = gsLanguaje.GetLanguajeString("Caja");
				column.ColumnName = "Caja";
				column.AllowDBNull = false;
				column.ColumnMapping = MappingType.Hidden;
				column.Unique = false;
				TTable_comp_any.Columns.Add(column);
                
                column = new DataColumn();
				column.Caption = gsLanguaje.GetLanguajeString("Documento");
				column.ColumnName = "Documento";
				column.AllowDBNull = false;
				column.ColumnMapping = MappingType.Hidden;
				column.Unique = false;
				TTable_comp_any.Columns.Add(column);

				column = new DataColumn();
				column.Caption = gsLanguaje.GetLanguajeString("Tipo Documento");
				column.ColumnName = "TipoDocumento";
				column.AllowDBNull = false;
				column.ColumnMapping = MappingType.Hidden;
				column.Unique = false;
				TTable_comp_any.Columns.Add(column);

                // Aplazados and Ingresos accept nulls because each row fills only one of them.
                column = new DataColumn();
				column.Caption = gsLanguaje.GetLanguajeString("Aplazados");
				column.ColumnName = "Aplazados";
				column.AllowDBNull = true;
				column.ColumnMapping = MappingType.Hidden;
				column.DataType = System.Type.GetType("System.Decimal");
				TTable_comp_any.Columns.Add(column);
                
                column = new DataColumn();
				column.Caption = gsLanguaje.GetLanguajeString("Ingresos");
				column.ColumnName = "Ingresos";
				column.AllowDBNull = true;
				column.ColumnMapping = MappingType.Hidden;
				column.DataType = System.Type.GetType("System.Decimal");
				TTable_comp_any.Columns.Add(column);
			}
			catch (Exception ex)
			{
                // Any failure while building the columns is shown as an alert with the message and
                // stack trace, and the method returns normally.
                new gsAbstractMessage(null) { Kind = MensajeKind.Alert, Message = ex.Message, StackTrace = ex.StackTrace }.Run(null);
			}
		}

        protected void Comp_Any_ToTable()
        {
            try
            {
                // Rows are cleared first, so each call replaces the grid contents instead of
                // appending.
                TTable_comp_any.Rows.Clear();

                String ConnectionId;
                // Ticket and part-line queries use the training connection in training mode. The
                // payment-method lookup below always reads the main connection.
                if (cCore._TrainingUsuario == false)
                    ConnectionId = "main";
                else
                    ConnectionId = "training";

                gsGenericDataSource data;
                gsGenericDataSource data2;

                //#1 - Cobros aplazados de los tickets del cliente (td_CobrosTicket, td_CabecerasTicket)
                String query = "select CA.FechaCobro \"FECHACOBRO\", CA.Caja \"CAJA\", CA.Codigo \"CODIGO\", CO.Importe \"IMPORTE\", CO.MedioPago \"MEDIOPAGO\" from td_CobrosTicket CO, td_CabecerasTicket CA where CA.Caja = CO.CodigoCaja and CA.Codigo = CO.CodigoTicket and CA.Estado = 'A' and CO.Estado = 'A' and CA.Cliente = '" + gsCore.Normalize(CodigoCliente) + "'";

				// The first query joins payments to their ticket headers on register and ticket
				// code. It keeps only rows where both are in state 'A' and the header belongs to
				// this customer.
				data = new gsGenericDataSource(null);
				data.ConnectionId = ConnectionId;
				data.Query = query;
                data.ActivateDataConnection(false);
                
                // All payment methods are loaded once and looked up per payment row, not joined in
                // SQL.
                data2 = new gsGenericDataSource(WindowParent);
                data2.ConnectionId = "main";
                data2.Query = "SELECT * FROM tm_MediosPago";
                data2.ActivateDataConnection(false);
                
                // A payment becomes a row only when its method is found and that method's Tipo is
                // "A". Payments with an unknown method or any other type are skipped.
                foreach (DataRow Row in data.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    // Rows.Find searches by the primary key of the loaded tm_MediosPago table. It
                    // depends on that table having a key that matches the MEDIOPAGO value.
                    DataRow Medio = data2.DatabaseTable.BindingSource.TheDataTable.Rows.Find(Row.Field<String>("MEDIOPAGO"));
                    if (Medio != null && Medio.Field<String>("Tipo") == "A")
                    {
                        DataRow newRow = TTable_comp_any.NewRow();
                        // Field<DateTime> and Field<Decimal> throw on a null value. That ends the
                        // load in the catch block, and the rows added so far stay in the table.
                        newRow.SetField("Fecha", Row.Field<DateTime>("FECHACOBRO"));
                        newRow.SetField("Caja", Row.Field<String>("CAJA"));
                        newRow.SetField("Documento", Row.Field<Decimal>("CODIGO"));
                        Decimal Importe = Row.Field<Decimal>("IMPORTE");
                        newRow.SetField("Aplazados", Importe);
                        newRow.SetField("TipoDocumento", gsLanguaje.GetLanguajeString("Ticket de Venta"));
                        TTable_comp_any.Rows.Add(newRow);
                    }
                }

                // Both temporary sources are closed and destroyed before the data variable is
                // reused for the second query.
                data2.CloseDataConnection();
                data2.Destroy();
                data2 = null;

                data.CloseDataConnection();
                data.Destroy();
                data = null;
                
                //#2 - td_LineasParte, Partes de Venta, Analitica con código cliente
                String query2 = "select FechaCreacion \"FECHA\", CodigoCaja \"CAJA\", CodigoParte \"CODIGO\", ImporteTotal \"IMPORTE\" from td_LineasParte where Analitica='" + gsCore.Normalize(CodigoCliente) + "' and Estado = 'A'";
				
				// The second query takes active part lines whose Analitica equals the customer
				// code. Each line becomes one Ingresos row with its total amount and the
				// translated "Ingresos en Caja" label.
				data = new gsGenericDataSource(null);
				data.ConnectionId = ConnectionId;
				data.Query = query2;
                data.ActivateDataConnection(false);
                
                foreach (DataRow Row in data.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    DataRow newRow = TTable_comp_any.NewRow();
                    newRow.SetField("Fecha", Row.Field<DateTime>("FECHA"));
                    newRow.SetField("Caja", Row.Field<String>("CAJA"));
                    newRow.SetField("Documento", Row.Field<Decimal>("CODIGO"));
                    Decimal Importe = Row.Field<Decimal>("IMPORTE");
                    newRow.SetField("Ingresos", Importe);
                    newRow.SetField("TipoDocumento", gsLanguaje.GetLanguajeString("Ingresos en Caja"));
                    TTable_comp_any.Rows.Add(newRow);
                }

                data.CloseDataConnection();
                data.Destroy();
                data = null;

                // This runs after all rows are written, so the comp_any source is told the table
                // is filled. An exception earlier in the method skips it.
                GetDataSourceFindById("comp_any").AfterFillDataTable();
            }
            catch (Exception ex)
            {
                new gsAbstractMessage(null) { Kind = MensajeKind.Alert, Message = ex.Message, StackTrace = ex.StackTrace }.Run(null);
            }
        }

		/// <summary>
		/// Turns a month number from 1 to 12 into its Spanish name, without translation. Any other
		/// value returns "Mes incorrecto".
		/// </summary>
		protected String GetMes(int mes)
		{
			switch (mes)
			{
				case 1:
					return "Enero";
				case 2:
					return "Febrero";
				case 3:
					return "Marzo";
				case 4:
					return "Abril";
				case 5:
					return "Mayo";
				case 6:
					return "Junio";
				case 7:
					return "Julio";
				case 8:
					return "Agosto";
				case 9:
					return "Septiembre";
				case 10:
					return "Octubre";
				case 11:
					return "Noviembre";
				case 12:
					return "Diciembre";
				default:
					return "Mes incorrecto";
			}
		}
        #endregion Inicio
    }
}
