/*
 * Shows the tickets with Estado 'A' from td_CabecerasTicket in a grid with column totals, plus a
 * date range editor and a Filtrar button that reloads the rows. At startup the query covers the
 * current calendar month and is added under either "main" or "training" as the last QueryAdd
 * argument, depending on cCore._TrainingUsuario. The filter button fires a Custom action; its
 * handler rebuilds the data source query from the chosen range, or drops the date condition when
 * the range is set to all dates. Command_Generic maps a command string to printing the grid or
 * exporting it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Persistence;
using pellaVo.Data;
using static pellaVo.gsEnum;

namespace EVTEREL
{ 
 	public class cListados_Tickets: gsGenericData
	{
        /// <summary>
        /// Listing page that hosts the screen; its content canvas becomes Parent for every editor
        /// added later.
        /// </summary>
        protected pListadosPage pAP;

		/// <summary>
		/// theParent must be a Canvas because it is cast on each use. Its previous children are
		/// removed, so the listing page is the only thing the canvas shows.
		/// </summary>
		public cListados_Tickets(object theParent): base(null)
        {
            // Create the MasterPage Content
            pAP = new pListadosPage();
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Lista de Tickets");
            pAP.FrameOwner = (Canvas)theParent;
            // Caption and owner are set between BeginInit and EndInit, so the page takes them in a
            // single initialization.
            pAP.EndInit();
            Parent = pAP._ContentCanvas;

            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(pAP);

            // Initializing propierties  	
            gsGenericDataKind = pellaVo.gsEnum.gsGenericDataKindEnum.Grid;
            HelpCaption = "Ayuda - Lista de Tickets";
            HelpMessage = "HELPLISTATICKETS";
		}

        protected override void CreateFields()
        {
            base.CreateFields();
            
            // Fields declared on the "main" source. Each one is looked up by name for a grid
            // column below, so renaming a field means changing both places.
            FieldAdd("main", "Caja", "DM_CODIGO_20", true, false, true);
            FieldAdd("main", "Codigo", "DM_NUMERIC_0DEC", true, false, true);
            FieldAdd("main", "CodigoFiscal", "DM_NUMERIC_0DEC", true, false);
            FieldAdd("main", "FechaCobro", "DM_DATETIME", false, false);            
            FieldAdd("main", "Unbound_NombreAnalitica", "DM_NOMBRECLIENTES", false, false, true, "Cliente");
            FieldAdd("main", "BaseImponible", "DM_MONEY", false, false);
            FieldAdd("main", "Impuestos", "DM_MONEY", false, false);
            FieldAdd("main", "Importe", "DM_MONEY", false, false);
            FieldAdd("main", "Impresiones", "DM_NUMERIC_0DEC", false, false);
            FieldAdd("main", "Tipo", "DM_TIPO_TICKET", false, false);
            

            #region ************* Desktop Form Design ***************
            // Desktop DataView of DataSource
            EditorAdd("main", EditorKindEnum.DateRange, "Ed_RangoFechas", (gsEditor)null, 20, 71, 300, "", (gsField)null, "DM_NOMBRE_20");            
            // The date range editor above has no bound field; its value is read only when this
            // button's Custom action runs.
            EditorAdd("main", EditorKindEnum.Button, "Bt_ButtonTicketsFiltro", null, 330, 92, 70, 30, gsLanguaje.GetLanguajeString("Filtrar"), GetDataSourceFindById("main"), true, "");
            // Table for the ticket fields. The Text editors below become its columns because each
            // one names it as its parent.
            EditorAdd("main", EditorKindEnum.Grid, "Gr_Documentos", null, 10, 135, 1000, 455, gsLanguaje.GetLanguajeString("Lista de Tickets"), GetDataSourceFindById("main"), true, "");

            EditorAdd("main", EditorKindEnum.Text, "Ed_Caja", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 170, 50, gsLanguaje.GetLanguajeString("Caja"), GetDataSourceFindById("main").FieldCollectionFindByName("Caja"), "DM_CODIGO_20");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Codigo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 170, 70, gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_NUMERIC_0DEC");
            EditorAdd("main", EditorKindEnum.Text, "Ed_CodigoFiscal", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 170, 70, gsLanguaje.GetLanguajeString("Factura"), GetDataSourceFindById("main").FieldCollectionFindByName("CodigoFiscal"), "DM_NUMERIC_0DEC");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Fecha", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 120, gsLanguaje.GetLanguajeString("Fecha"), GetDataSourceFindById("main").FieldCollectionFindByName("FechaCobro"), "DM_DATETIME");       
            EditorAdd("main", EditorKindEnum.Text, "Ed_Nombre", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 145, gsLanguaje.GetLanguajeString("Cliente"), GetDataSourceFindById("main").FieldCollectionFindByName("Unbound_NombreAnalitica"), "DM_NOMBRE_60");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Base", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 100, gsLanguaje.GetLanguajeString("Base Imp."), GetDataSourceFindById("main").FieldCollectionFindByName("BaseImponible"), "DM_MONEY");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Impuestos", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 100, gsLanguaje.GetLanguajeString("Impuestos"), GetDataSourceFindById("main").FieldCollectionFindByName("Impuestos"), "DM_MONEY");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Importe", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 100, gsLanguaje.GetLanguajeString("Total"), GetDataSourceFindById("main").FieldCollectionFindByName("Importe"), "DM_MONEY");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Tipo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 70, gsLanguaje.GetLanguajeString("Tipo"), GetDataSourceFindById("main").FieldCollectionFindByName("Tipo"), "DM_TIPO_TICKET");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Impresiones", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 80, gsLanguaje.GetLanguajeString("Impresiones"), GetDataSourceFindById("main").FieldCollectionFindByName("Impresiones"), "DM_NUMERIC_0DEC");


            // Column operations: Ed_Codigo counts rows, while base, taxes and total are summed,
            // each shown after its own label. For three tickets with totals of 10, 20 and 30, the
            // total column shows 60 and the count shows 3.
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Codigo").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Count;
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Codigo").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Líneas: ");
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Base").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Base").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("B.Imp: ");
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Impuestos").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Impuestos").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Imp: ");
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Total: ");

            // The filter action is looked up by name, so this relies on CreateActions having
            // registered Bt_ButtonTicketsFiltro when it runs.
            GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonTicketsFiltro").ActionOnClick = GetDataActionFindById("main").ActionCollectionFindByName("Bt_ButtonTicketsFiltro");


            #endregion

            }
        protected override void CreateDataConnection()
        {
            // The starting range is the current month: FromDate is day 1 at 00:00:00, and ToDate
            // is the last day at 23:59:59, taken from DaysInMonth (28 to 31). In a 30-day month,
            // ToDate is day 30 at 23:59:59.
            DateRange dr = new DateRange();
            dr.FromDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1, 0, 0, 0);
            dr.ToDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month), 23, 59, 59);
            
            base.CreateDataConnection();
            if (!cCore._TrainingUsuario)
            {
                // Dates are written into the SQL as yyyy-MM-dd HH:mm:ss text and both ends are
                // inclusive, so a ticket paid at exactly 23:59:59 on the last day is still listed.
                QueryAdd("main", "SELECT * FROM td_CabecerasTicket where Estado = 'A' and FechaCobro >= '" + dr.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + dr.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' order by FechaCobro desc", "main");
            }
            else
            {
                // Same SQL as above; only the last QueryAdd argument differs, being "training"
                // instead of "main" for a training user.
                QueryAdd("main", "SELECT * FROM td_CabecerasTicket where Estado = 'A' and FechaCobro >= '" + dr.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + dr.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' order by FechaCobro desc", "training");
            }
        }
        protected override void CreateActions()
        {
            base.CreateActions();
            // Custom action whose code matches the button name; gda_OnDataActionExecute switches
            // on that code to run the filter.
            ActionAdd("main", 0, "Bt_ButtonTicketsFiltro", "Bt_ButtonTicketsFiltro", ToolBarAction.Custom, "main");            
        }

        protected override void CreateToolBar()
        {
            // No toolbar is added here beyond what the base builds.
            base.CreateToolBar();
        }

        #region ---------- Programming Actions ----------
        /// <summary>
        /// Handles only the Custom filter action. Other Custom codes do nothing, and every
        /// non-Custom action goes to the base handler.
        /// </summary>
        public override void gda_OnDataActionExecute(pellaVo.Persistence.gsAction gsA)
        {
            switch (gsA.Action)
            {                
                case ToolBarAction.Custom:
                    switch (gsA.Codigo)
                    {
                        case "Bt_ButtonTicketsFiltro":
                            // The range editor's current value is cast to DateRange, so the editor
                            // must hold one; a null value fails when AllDates is read below.
                            DateRange dr = (DateRange)GetDataViewFindById("main").EditorCollectionFindByName("Ed_RangoFechas").GetCurrentValue();
                            if (dr.AllDates)
                            {
                                gsGenericDataSource ds = GetDataSourceFindById("main");
                                // The connection is closed before Query is replaced, then opened
                                // again, so the source is reopened on the new SQL text.
                                ds.CloseDataConnection();
                                // With all dates chosen, the date condition is dropped and rows
                                // are sorted by FechaCreacion instead of FechaCobro.
                                ds.Query = "SELECT * FROM td_CabecerasTicket where Estado = 'A' order by FechaCreacion desc";
                                ds.ActivateDataConnection(false);
                            }
                            else 
                            {
                                gsGenericDataSource ds = GetDataSourceFindById("main");
                                ds.CloseDataConnection();
                                // Same shape as the startup query, using the user's FromDate and
                                // ToDate as inclusive ends.
                                ds.Query = "SELECT * FROM td_CabecerasTicket where Estado = 'A' and FechaCobro >= '" + dr.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + dr.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' order by FechaCobro desc";
                                ds.ActivateDataConnection(false);
                            }
                            break;                        
                        default:
                            break;
                    }
                    break;
               
                default:
                    base.gda_OnDataActionExecute(gsA);
                    break;
            }
        }

        /// <summary>
        /// "1" prints the grid, "2" exports it to Excel and "3" exports it to PDF; any other
        /// string, including null, falls to default and does nothing.
        /// </summary>
        public void Command_Generic(string command)
        {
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
                default:
                    break;
            }
        }
        /// <summary>
        /// Each command casts the grid's ComponentReference to gsAbstractEditGrid and hands the
        /// work to it, so Gr_Documentos must already be built as that type, or the cast throws.
        /// </summary>
        public void Command_Print()
        {
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference).Command_Print();
        }

        /// <summary>
        /// Excel export goes through the same cast as Command_Print.
        /// </summary>
        public void Command_ExportExcel()
        {
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference).Command_Excel();
        }

        /// <summary>
        /// PDF export goes through the same cast as Command_Print.
        /// </summary>
        public void Command_ExportPDF()
        {
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference).Command_PDF();
        }
        
        #endregion
	}
}
