/*
 * Lists pending vouchers in a grid on a listings page that this class builds inside the caller's
 * Canvas. The constructor creates the page frame, CreateFields binds the grid editors to the main
 * source, and CreateDataConnection opens that source with an empty internal query. On its first
 * run, ViewInitialized replaces the source's DataTable columns and fills the rows from ticket
 * payments in state 'G'. Each voucher code is composed from the cash register and the fiscal
 * number. The footer shows a row count and an amount total, and print and export commands are
 * handed on to the grid control.
 */
using System;
using System.Data;
using System.Windows.Controls;

using pellaVo;
using pellaVo.Data;
using pellaVo.Persistence;
using pellaVo.Abstract;
using static pellaVo.gsEnum;
using static pellaVo.gsMessage;

namespace EVTEREL
{
	public class cListados_Vales : gsGenericData
	{
		protected pListadosPage pAP;

        private DataTable TTable_comp_any;
        
		//###### Constructor
		public cListados_Vales(Object theParent)
			: base(null)
		{
            // The page is configured between BeginInit and EndInit, then replaces everything in
            // the parent Canvas. theParent must be a Canvas, otherwise the casts throw.
            pAP = new pListadosPage();
			pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Lista de Vales Pendientes");
            pAP.FrameOwner = (Canvas)theParent;
            pAP.EndInit();
            
			// The listing's editors are placed on the page's content canvas, not directly on
			// theParent.
			Parent = (Object)pAP._ContentCanvas;
            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(pAP);

			gsGenericDataKind = gsGenericDataKindEnum.Grid;
            
            HelpCaption = "Ayuda - Lista de Vales Pendientes";
            HelpMessage = "HELPLISTAVALES";
		}
        
        #region Inicio
		/// <summary>
		/// Crear Campos
		/// </summary>
		protected override void CreateFields()
		{
			base.CreateFields();

			// Campos
            FieldAdd("main", "Caja", "DM_CODIGO_20", true, false, true);
			// The field names must match the DataColumn names that CreateCustomTable adds. Rows
			// are written by those names and the editors bind to them.
			FieldAdd("main", "Codigo", "DM_NUMERIC_0DEC", true, false, true);
			FieldAdd("main", "CodigoFiscal", "DM_NUMERIC_0DEC", true, false, true);
			FieldAdd("main", "CodigoVale", "DM_CODIGO_20", true, false, true);
			FieldAdd("main", "FechaCreacion", "DM_DATETIME", false, false);
			FieldAdd("main", "TotalRecibido", "DM_MONEY", false, false);

            // The grid is bound to the main source, whose DataTable is rebuilt and filled with
            // custom rows in ViewInitialized.
            EditorAdd("main", EditorKindEnum.Grid, "Gr_Documentos", null, 10, 135, 1000, 455, gsLanguaje.GetLanguajeString("Lista de Vales"), GetDataSourceFindById("main"), true, "");

            EditorAdd("main", EditorKindEnum.Text, "Ed_Caja", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 170, 50, gsLanguaje.GetLanguajeString("Caja"), GetDataSourceFindById("main").FieldCollectionFindByName("Caja"), "DM_CODIGO_20");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Codigo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 170, 100, gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_NUMERIC_0DEC");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Factura", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 170, 100, gsLanguaje.GetLanguajeString("Factura"), GetDataSourceFindById("main").FieldCollectionFindByName("CodigoFiscal"), "DM_NUMERIC_0DEC");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Vale", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 170, 150, gsLanguaje.GetLanguajeString("Vale"), GetDataSourceFindById("main").FieldCollectionFindByName("CodigoVale"), "DM_CODIGO_20");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Fecha", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 130, gsLanguaje.GetLanguajeString("Fecha"), GetDataSourceFindById("main").FieldCollectionFindByName("FechaCreacion"), "DM_DATETIME");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Importe", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 120, gsLanguaje.GetLanguajeString("Importe"), GetDataSourceFindById("main").FieldCollectionFindByName("TotalRecibido"), "DM_MONEY");

            // The footer shows the number of rows under Código and the sum of TotalRecibido under
            // Importe.
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Codigo").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Count;
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Codigo").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Líneas: ");
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Total: ");
        }

        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();

            // The query is empty on purpose; the rows come from Comp_Any_ToTable, not from this
            // source's own query.
            QueryAdd("main", "", "internal");

            GetDataSourceFindById("main").ActivateDataConnection(false);
        }
        
        /// <summary>
        /// Crear Acciones
        /// </summary>
        protected override void CreateActions()
        {
            base.CreateActions();
        }
        
		/// <summary>
		/// Crear Tool BAR
		/// </summary>
		protected override void CreateToolBar()
		{
            base.CreateToolBar();
		}
        
        protected override void ViewInitialized()
		{
            base.ViewInitialized();
    		
	        // A null table marks the first initialization, so the columns are built and filled
	        // only once.
	        if (TTable_comp_any == null)
		    {
			    CreateCustomTable();
			    Comp_Any_ToTable();
    		}
		}
        
        public void Command_Generic(String command)
        {
            // Codes 0 and 2 export to Excel, 1 prints and 3 exports to PDF. Other codes do
            // nothing.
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
        /// Each command casts the Gr_Documentos component to gsAbstractEditGrid and delegates to
        /// it.
        /// </summary>
        public void Command_Print()
        {
            //### GridControl
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference).Command_Print();
        }
        
        public void Command_ExportExcel()
        {
            //### GridControl
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference).Command_Excel();
        }
        
        public void Command_ExportPDF()
        {
            //### GridControl
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference).Command_PDF();
        }
        
		//###### Crear DataTable
		protected void CreateCustomTable()
		{
			try
			{
				// This works on the source's own DataTable, so clearing it empties what the grid
				// shows. Every column added here accepts nulls.
				TTable_comp_any = GetDataSourceFindById("main").DatabaseTable.BindingSource.TheDataTable;
				TTable_comp_any.Rows.Clear();
				TTable_comp_any.Columns.Clear();

				// Caja and CodigoVale have no DataType and therefore hold strings. Codigo,
				// CodigoFiscal and TotalRecibido are decimals, and FechaCreacion is a DateTime.
				DataColumn column = new DataColumn();
                column.Caption = gsLanguaje.GetLanguajeString("Caja");
				column.ColumnName = "Caja";
				column.AllowDBNull = true;
				column.ColumnMapping = MappingType.Hidden;
				TTable_comp_any.Columns.Add(column);

                column = new DataColumn();
                column.Caption = gsLanguaje.GetLanguajeString("Código");
				column.ColumnName = "Codigo";
				column.AllowDBNull = true;
                column.ColumnMapping = MappingType.Hidden;
                column.DataType = System.Type.GetType("System.Decimal");
				TTable_comp_any.Columns.Add(column);
                
                column = new DataColumn();
                column.Caption = gsLanguaje.GetLanguajeString("Factura");
                column.ColumnName = "CodigoFiscal";
                column.AllowDBNull = true;
                column.ColumnMapping = MappingType.Hidden;
                column.DataType = System.Type.GetType("System.Decimal");
                TTable_comp_any.Columns.Add(column);

                column = new DataColumn();
                column.Caption = gsLanguaje.GetLanguajeString("Vale");
                column.ColumnName = "CodigoVale";
                column.AllowDBNull = true;
                column.ColumnMapping = MappingType.Hidden;
                TTable_comp_any.Columns.Add(column);

				column = new DataColumn();
				column.Caption = gsLanguaje.GetLanguajeString("Fecha");
				column.ColumnName = "FechaCreacion";
				column.AllowDBNull = true;
				column.ColumnMapping = MappingType.Hidden;
                column.DataType = System.Type.GetType("System.DateTime");
				TTable_comp_any.Columns.Add(column);
                
				column = new DataColumn();
				column.Caption = gsLanguaje.GetLanguajeString("Total");
				column.ColumnName = "TotalRecibido";
				column.AllowDBNull = true;
				column.ColumnMapping = MappingType.Hidden;
                column.DataType = System.Type.GetType("System.Decimal");
				TTable_comp_any.Columns.Add(column);
			}
			catch (Exception ex)
			{
				new gsAbstractMessage(WindowParent) {Kind = MensajeKind.Alert, Message = ex.Message, StackTrace = ex.StackTrace}.Run(WindowParent);
			}
		}

		protected void Comp_Any_ToTable()
		{
			try
			{
				// Clearing first makes each call a full replacement of the rows.
				TTable_comp_any.Rows.Clear();

                String ConnectionId;
                // Training mode only chooses the connection; the query text is the same in both
                // branches below.
                if (cCore._TrainingUsuario == false)
                    ConnectionId = "main";
                else
                    ConnectionId = "training";
                                
                gsGenericDataSource data = new gsGenericDataSource(WindowParent);
                data.ConnectionId = ConnectionId;
                if (cCore._TrainingUsuario == false)
                {
                    // Each payment is joined with its ticket header, and only payments in state
                    // 'G' are kept, oldest first. A ticket with several such payments yields
                    // several rows.
                    data.Query = "SELECT * FROM td_CobrosTicket COB, td_CabecerasTicket CAB where CAB.Caja = COB.CodigoCaja and CAB.Codigo = COB.CodigoTicket and COB.Estado = 'G' order by COB.FechaCreacion";
                }
                else
                {
                    data.Query = "SELECT * FROM td_CobrosTicket COB, td_CabecerasTicket CAB where CAB.Caja = COB.CodigoCaja and CAB.Codigo = COB.CodigoTicket and COB.Estado = 'G' order by COB.FechaCreacion";
                }
                data.ActivateDataConnection(false);
                
				// Field<Decimal> and Field<DateTime> throw on null. That sends the method to the
				// alert, and the rows added so far stay.
				foreach (DataRow Row in data.DatabaseTable.BindingSource.TheDataTable.Rows)
				{
					DataRow newRow = TTable_comp_any.NewRow();
					newRow.SetField("Caja", Row.Field<String>("Caja"));
                    newRow.SetField("Codigo", Row.Field<Decimal>("Codigo"));
                    newRow.SetField("CodigoFiscal", Row.Field<Decimal>("CodigoFiscal"));
                    // The voucher code is "0", then the register code, then the fiscal number
                    // padded to seven digits. For example, Caja "12" with CodigoFiscal 345 gives
                    // "0120000345"; longer numbers are not truncated.
                    newRow.SetField("CodigoVale", "0" + Row.Field<String>("Caja") + Row.Field<Decimal>("CodigoFiscal").ToString("0000000"));
                    // The date shown is the payment's FechaCobro, stored in the FechaCreacion
                    // column.
                    newRow.SetField("FechaCreacion", Row.Field<DateTime>("FechaCobro"));
					newRow.SetField("TotalRecibido", Row.Field<Decimal>("TotalRecibido"));
					TTable_comp_any.Rows.Add(newRow);
				}
                
                // The temporary source is released once its rows have been copied.
                data.CloseDataConnection();
                data.Destroy();
                data = null;
			}
			catch (Exception ex)
			{
                // Errors show an alert with the message and stack trace on WindowParent. The
                // method then returns without rethrowing.
                new gsAbstractMessage(WindowParent) {Kind = MensajeKind.Alert, Message = ex.Message, StackTrace = ex.StackTrace}.Run(WindowParent);
			}
		}
        #endregion Inicio
	}
}
