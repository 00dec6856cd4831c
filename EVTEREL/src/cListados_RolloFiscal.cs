/*
 * Shows a grid of active ticket headers (Estado = 'A') for a date range, and can reprint every
 * loaded ticket on the configured printer or write them all to a text file. The constructor puts a
 * listings page into the parent canvas and makes the page's content canvas this object's Parent.
 * The overrides then declare the fields, editors, initial query, date-range defaults and filter
 * action. The filter button's custom action rebuilds the main data source's query from the chosen
 * range. Command_Generic sends "0" to the printer path and "1" to the file path, and both walk the
 * rows loaded in the main data source and fetch each ticket by Caja and Codigo.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Data;

using pellaVo.Data;
using pellaVo.WPF;
using pellaVo.Persistence;
using pellaVo.Abstract;
using pellaVo;

namespace EVTEREL
{
    /// <summary>
    /// Grid listing of ticket headers, with the same Sum totals and two output paths (printer and
    /// text file) over whatever rows the current filter has loaded.
    /// </summary>
    public class cListados_RolloFiscal : gsGenericData
    {
        /// <summary>
        /// Listings page hosted in the parent canvas; its _ContentCanvas becomes this object's
        /// Parent, so every editor declared below is laid out inside it.
        /// </summary>
        protected pListadosPage pAP;

        /// <summary>
        /// theParent must be a Canvas: the casts below throw InvalidCastException otherwise, and
        /// its existing children are cleared so this page replaces whatever was shown.
        /// </summary>
        public cListados_RolloFiscal(Object theParent)
            : base(null)
        {
            pAP = new pListadosPage();
            // Caption and FrameOwner are set between BeginInit and EndInit so the page applies
            // them as one batch.
            pAP.BeginInit();

            pAP.Caption = gsLanguaje.GetLanguajeString("Rollo Fiscal");
            pAP.FrameOwner = (Canvas)theParent;

            pAP.EndInit();
            // Parent is taken from the page only after EndInit.
            this.Parent = (Object)pAP._ContentCanvas;

            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(pAP);

            gsGenericDataKind = gsEnum.gsGenericDataKindEnum.Grid;
            
            this.HelpCaption = "Ayuda - Rollo Fiscal";
            this.HelpMessage = "HELPROLLOFISCAL";
        }


        /// <summary>
        /// Fields must be declared before the editors that look them up with
        /// FieldCollectionFindByName, and Gr_Documentos must be added before the column editors
        /// that find it by name as their parent editor.
        /// </summary>
        protected override void CreateFields()
        {
            base.CreateFields();
            this.FieldAdd("main", "Caja", "DM_CODIGO_20", true, false, true);
            this.FieldAdd("main", "Codigo", "DM_NUMERIC_0DEC", true, false, true);
            this.FieldAdd("main", "CodigoFiscal", "DM_NUMERIC_0DEC", true, false);
            this.FieldAdd("main", "FechaCobro", "DM_DATETIME", false, false);
            this.FieldAdd("main", "Unbound_NombreAnalitica", "DM_NOMBRECLIENTES", false, false, true, "Cliente");
            this.FieldAdd("main", "BaseImponible", "DM_MONEY", false, false);
            this.FieldAdd("main", "Impuestos", "DM_MONEY", false, false);
            this.FieldAdd("main", "Importe", "DM_MONEY", false, false);
            this.FieldAdd("main", "Tipo", "DM_TIPO_TICKET", false, false);

            // Date-range editor with no bound field (null gsField); its value is read only by the
            // filter action.
            this.EditorAdd("main", gsEnum.EditorKindEnum.DateRange, "Ed_RangoFechas", null, 20, 71, 300, "", (gsField)null, "DM_NOMBRE_20");

            // Filter button bound to the main data source; its click action is attached at the end
            // of this method, after ActionAdd has created it in CreateActions.
            this.EditorAdd("main", gsEnum.EditorKindEnum.Button, "Bt_ButtonTicketsFiltro", null, 330, 92, 70, 30, gsLanguaje.GetLanguajeString("Filtrar"), this.GetDataSourceFindById("main"), true, "");

            this.EditorAdd("main", gsEnum.EditorKindEnum.Grid, "Gr_Documentos", null, 10, 135, 1000, 455,
                gsLanguaje.GetLanguajeString("Lista de Tickets"), this.GetDataSourceFindById("main"), true, "");

            // Each Text editor below passes Gr_Documentos as its parent editor and binds one field
            // of the main data source, so the grid shows Caja, Codigo, CodigoFiscal, FechaCobro,
            // client name, base, taxes, total and type.
            this.EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Caja", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"),
                50, 170, 50, gsLanguaje.GetLanguajeString("Caja"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Caja"), "DM_CODIGO_20");

            this.EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Codigo", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"),
                50, 170, 70, gsLanguaje.GetLanguajeString("Código"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_NUMERIC_0DEC");

            this.EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_CodigoFiscal", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"),
                50, 170, 70, gsLanguaje.GetLanguajeString("Factura"), this.GetDataSourceFindById("main").FieldCollectionFindByName("CodigoFiscal"), "DM_NUMERIC_0DEC");

            this.EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Fecha", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"),
                50, 210, 120, gsLanguaje.GetLanguajeString("Fecha"), this.GetDataSourceFindById("main").FieldCollectionFindByName("FechaCobro"), "DM_DATETIME");

            this.EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Nombre", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"),
                50, 210, 195, gsLanguaje.GetLanguajeString("Cliente"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Unbound_NombreAnalitica"), "DM_NOMBRE_60");

            this.EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Base", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"),
                50, 210, 110, gsLanguaje.GetLanguajeString("Base Imp."), this.GetDataSourceFindById("main").FieldCollectionFindByName("BaseImponible"), "DM_MONEY");

            this.EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Impuestos", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"),
                50, 210, 110, gsLanguaje.GetLanguajeString("Impuestos"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Impuestos"), "DM_MONEY");

            this.EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Importe", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"),
                50, 210, 110, gsLanguaje.GetLanguajeString("Total"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Importe"), "DM_MONEY");

            this.EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Tipo", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"),
                50, 210, 70, gsLanguaje.GetLanguajeString("Tipo"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Tipo"), "DM_TIPO_TICKET");

            // Ed_Codigo, Ed_Base, Ed_Impuestos and Ed_Importe each get a Sum column operation,
            // with a translated caption shown before the result.
            this.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Codigo").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            this.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Codigo").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Líneas: ");

            this.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Base").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            this.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Base").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("B.Imp: ");

            this.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Impuestos").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            this.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Impuestos").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Imp: ");

            this.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            this.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Total: ");

            // Estableciendo las acciones
            this.GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonTicketsFiltro").ActionOnClick = this.GetDataActionFindById("main").ActionCollectionFindByName("Bt_ButtonTicketsFiltro");
        }

        /// <summary>
        /// Loads today's tickets at first: the range runs from 00:00:00 to 23:59:59 of the current
        /// day, and both bounds are written as "yyyy-MM-dd HH:mm:ss" literals inside the SQL text.
        /// </summary>
        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();

            DateRange d = new DateRange();

            d.FromDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
            d.ToDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59);

            // Both branches build the same SQL; only the third QueryAdd argument differs, "main"
            // normally and "training" when cCore._TrainingUsuario is set.
            if (cCore._TrainingUsuario == false)
            {
                this.QueryAdd("main", "SELECT * FROM td_CabecerasTicket where Estado = 'A' and " +
                    "FechaCobro >= '" + d.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" +
                    d.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' order by FechaCobro desc", "main");
            }
            else
            {
                this.QueryAdd("main", "SELECT * FROM td_CabecerasTicket where Estado = 'A' and " +
                    "FechaCobro >= '" + d.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" +
                    d.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' order by FechaCobro desc", "training");
            }
        }

        /// <summary>
        /// Gives the date-range editor the same today bounds as the initial query, so the editor
        /// and the grid agree until the user filters.
        /// </summary>
        protected override void ManuallyCreateComponents()
        {
            base.ManuallyCreateComponents();

            DateRange d = new DateRange();
            d.FromDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
            d.ToDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59);

            // The cast holds only because Ed_RangoFechas was added as a DateRange editor in
            // CreateFields; any other editor kind would throw InvalidCastException here.
            gsAbstractEditDateRange gsAEDR = (gsAbstractEditDateRange)this.GetDataViewFindById("main").
                EditorCollectionFindByName("Ed_RangoFechas").
                ComponentReference;
            gsAEDR.FromDate = d.FromDate;
            gsAEDR.ToDate = d.ToDate;
            // Mode All and all four pages enabled let the user pick the all-dates option that the
            // filter action checks through AllDates.
            gsAEDR.DateRangeMode = gsEnum.DateRangeModeEnum.All;
            gsAEDR.Page_All_Enabled = true;
            gsAEDR.Page_Month_Enabled = true;
            gsAEDR.Page_Period_Enabled = true;
            gsAEDR.Page_Year_Enabled = true;
        }

        /// <summary>
        /// Adds no teardown beyond the base class.
        /// </summary>
        protected override void ManuallyDestroyComponents()
        {
            base.ManuallyDestroyComponents();
        }

        /// <summary>
        /// Registers the custom action that CreateFields attaches to the filter button; both name
        /// arguments are "Bt_ButtonTicketsFiltro", which is the code matched in
        /// gda_OnDataActionExecute.
        /// </summary>
        protected override void CreateActions()
        {
            base.CreateActions();
            this.ActionAdd("main", 0, "Bt_ButtonTicketsFiltro", "Bt_ButtonTicketsFiltro", gsEnum.ToolBarAction.Custom, "main");
        }

        /// <summary>
        /// Keeps the base toolbar unchanged.
        /// </summary>
        protected override void CreateToolBar()
        {
            base.CreateToolBar();
        }

        #region | Eventos |

        /// <summary>
        /// Only the custom action "Bt_ButtonTicketsFiltro" is handled here and then returns; other
        /// custom codes break out without reaching the base handler, and every non-custom action
        /// goes to the base.
        /// </summary>
        public override void gda_OnDataActionExecute(gsAction gsA)
        {
            switch (gsA.Action)
            {
                case gsEnum.ToolBarAction.Custom:
                    switch (gsA.Codigo)
                    {
                        case "Bt_ButtonTicketsFiltro":
                            // The editor's current value must be a DateRange, or the cast throws.
                            DateRange
                                d = (DateRange)this.GetDataViewFindById("main").EditorCollectionFindByName("Ed_RangoFechas").GetCurrentValue();

                            // With AllDates the date filter is dropped and rows are ordered by
                            // FechaCreacion; otherwise the chosen bounds filter FechaCobro and
                            // order by it, newest first.
                            if (d.AllDates)
                            {
                                gsGenericDataSource
                                    gsGdS2 = this.GetDataSourceFindById("main");
                                // The connection is closed before Query is replaced and
                                // reactivated afterwards, so the new SQL is what gets loaded.
                                gsGdS2.CloseDataConnection();
                                gsGdS2.Query = "SELECT * FROM td_CabecerasTicket where Estado = 'A' order by FechaCreacion desc";
                                gsGdS2.ActivateDataConnection(false);
                            }
                            else
                            {
                                gsGenericDataSource
                                    gsGdS = this.GetDataSourceFindById("main");
                                gsGdS.CloseDataConnection();
                                gsGdS.Query = "SELECT * FROM td_CabecerasTicket where Estado = 'A' and " +
                                    "FechaCobro >= '" + d.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" +
                                    d.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' order by FechaCobro desc";
                                gsGdS.ActivateDataConnection(false);
                            }
                            return;
                        default: break;
                    }
                    break;
                default:
                    base.gda_OnDataActionExecute(gsA);
                    break;
            }
        }

        /// <summary>
        /// Only "0" (printer) and "1" (file) do anything; any other command string is ignored.
        /// </summary>
        public void Command_Generic(string command)
        {
            switch (command)
            {
                case "0": // Impresora absoluta
                    Impresora();
                    break;
                case "1": // Archivo
                    Archivo();
                    break;
            }
        }

        #endregion

        // Acciones para enviar a la impresora absoluta
        protected void Impresora()
        {
            // The count in the confirmation is the number of rows currently loaded, so it follows
            // the last filter; printing runs only when Run returns true, not on false or null.
            gsAbstractMessage gsAM = new gsAbstractMessage(WindowParent);
            gsAM.Kind = gsMessage.MensajeKind.Information;
            gsAM.Message = gsLanguaje.GetLanguajeString("¿Está realmente seguro que desea imprimir el " +
                "Rollo Fiscal?\nSe imprimirán") + " " + this.GetDataSourceFindById("main").DatabaseTable.BindingSource.TheDataTable.Rows.Count.ToString() + 
                " " + gsLanguaje.GetLanguajeString("tickets.");
            gsAM.StackTrace = "";
            bool? bRes = gsAM.Run(this);
            if (bRes == true)
            {
                PrintImpresora();
            }
        }

        /// <summary>
        /// Prints every loaded row using the CLNT/FORMATO setting; Convert.ToInt16 throws
        /// FormatException for non-numeric text and OverflowException outside -32768..32767.
        /// </summary>
        protected void PrintImpresora()
        {
            string
                sTipoImpresion = gsConfigData.GetConfig("CLNT", "FORMATO");
            short
                TipoImpresion = Convert.ToInt16(sTipoImpresion);

            // Each row's Caja and Codigo identify the ticket; Field<decimal> throws if Codigo
            // holds DBNull, and rows whose ticket lookup returns null are skipped.
            foreach (DataRow o in this.GetDataSourceFindById("main").DatabaseTable.BindingSource.TheDataTable.Rows)
            {
                gsTicket
                    gsTicket = cTicket.zTicket.GetTicketByCodigo(o.Field<string>("Caja"), o.Field<decimal>("Codigo"));
                if (gsTicket != null)
                {
                    // The third PrintTicket argument is true only for the last row by index; with
                    // three rows the calls get false, false, true. IndexOf scans the collection on
                    // every iteration.
                    if (this.GetDataSourceFindById("main").DatabaseTable.BindingSource.TheDataTable.Rows.IndexOf(o) == 
                        this.GetDataSourceFindById("main").DatabaseTable.BindingSource.TheDataTable.Rows.Count - 1)
                        cTicket.zTicket.PrintTicket(gsTicket, TipoImpresion, true);
                    else
                        cTicket.zTicket.PrintTicket(gsTicket, TipoImpresion, false);
                }
                gsTicket = null;
            }
        }

        // Acciones para enviar un archivo
        protected void Archivo()
        {
            ((Window)WindowParent).IsEnabled = false;

            // The parent window is disabled while the save dialog is open and re-enabled
            // afterwards; WindowParent must be a Window for these casts.
            gsWindowCardSelectorSaveAs
                gsWCSSA = new gsWindowCardSelectorSaveAs(WindowParent);
            gsWCSSA.BeginInit();
            gsWCSSA.Caption = "";
            gsWCSSA.Extensions.Clear();
            // Only the .txt extension is offered; the chosen path reaches PrintArchivo only when
            // ShowDialog returns true.
            gsWCSSA.Extensions.Add(".txt");
            gsWCSSA.EndInit();

            bool?
                bRes = gsWCSSA.ShowDialog();
            if (bRes == true)
            {
                PrintArchivo(gsWCSSA.GetDocument());
            }

            gsWCSSA = null;

            ((Window)WindowParent).IsEnabled = true;
        }

        /// <summary>
        /// Writes every loaded ticket's text lines to one file. An existing file is deleted first
        /// after confirmation, because each ticket is appended with AppendText and would otherwise
        /// follow the old content.
        /// </summary>
        protected void PrintArchivo(string archivo)
        {
            System.IO.FileInfo
                fInfo = new System.IO.FileInfo(archivo);
            if (fInfo.Exists)
            {
                gsAbstractMessage
                    gsAM = new gsAbstractMessage(WindowParent);
                gsAM.Kind = gsMessage.MensajeKind.Information;
                gsAM.Message = gsLanguaje.GetLanguajeString("El archivo ya existe. Si continúa se sobreescribirá.\n" +
                    "¿Desea continuar?");
                gsAM.StackTrace = "";
                bool?
                    bRes = gsAM.Run(WindowParent);
                if (bRes == true)
                {
                    fInfo.Delete();
                }
                else
                {
                    // Declining (false or null) shows a cancellation notice and leaves the
                    // existing file untouched.
                    gsAM = new gsAbstractMessage(WindowParent);
                    gsAM.Kind = gsMessage.MensajeKind.Information;
                    gsAM.Message = gsLanguaje.GetLanguajeString("Proceso de generación del archivo cancelado.");
                    gsAM.StackTrace = "";
                    gsAM.Run(WindowParent);
                    return;
                }
            }

            string
                    sTipoImpresion = gsConfigData.GetConfig("CLNT", "FORMATO");
            short
                TipoImpresion = Convert.ToInt16(sTipoImpresion);

            foreach (DataRow o in this.GetDataSourceFindById("main").DatabaseTable.BindingSource.TheDataTable.Rows)
            {
                gsTicket
                    gsTicket = cTicket.zTicket.GetTicketByCodigo(o.Field<string>("Caja"), o.Field<decimal>("Codigo"));
                if (gsTicket != null)
                {
                    // Unlike the printer path, the preview is always requested with true as its
                    // third argument.
                    List<gsGridViewItem> li = cTicket.zTicket.PreviewTicket(gsTicket, TipoImpresion, true);
                    try
                    {
                        // The file is reopened in append mode for each ticket, so tickets land in
                        // row order.
                        System.IO.StreamWriter sw = System.IO.File.AppendText(archivo);
                        foreach (gsGridViewItem gsGVI in li)
                        {
                            // Only items whose runtime type name is exactly
                            // gsGridViewItemLineaTicketView are written; other preview items are
                            // skipped.
                            if (gsGVI.GetType().Name == "gsGridViewItemLineaTicketView")
                                sw.WriteLine(gsGVI.ItemText);
                        }
                        // Each ticket is followed by two blank lines, two rows of 40 '='
                        // characters and two more blank lines.
                        sw.WriteLine("");
                        sw.WriteLine("");
                        sw.WriteLine("========================================");
                        sw.WriteLine("========================================");
                        sw.WriteLine("");
                        sw.WriteLine("");
                        sw.Close();
                    }
                    catch (Exception ex)
                    {
                        // Errorcillo
                        gsAbstractMessage
                            gsAMErr = new gsAbstractMessage(WindowParent);
                        gsAMErr.Kind = gsMessage.MensajeKind.Error;
                        // On a write error the message is shown and the method returns; tickets
                        // already appended stay in the file.
                        gsAMErr.Message = gsLanguaje.GetLanguajeString("Error al generar el archivo.") + "\n" + ex.Message;
                        // StackTrace falls back to an empty string when the exception has none.
                        gsAMErr.StackTrace = ex.StackTrace ?? "";
                        gsAMErr.Run(WindowParent);
                        return;
                    }
                }
                gsTicket = null;
            }

            // This message appears only when no write error occurred; a write error is reported
            // and stops the process before reaching here.
            gsAbstractMessage
                gsAM2 = new gsAbstractMessage(WindowParent);
            gsAM2.Kind = gsMessage.MensajeKind.Custom;
            gsAM2.Message = gsLanguaje.GetLanguajeString("El archivo se ha generado correctamente.");
            gsAM2.StackTrace = "";
            gsAM2.Run(WindowParent);
        }
    }
}
