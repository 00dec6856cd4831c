/*
 * Builds a grid screen that lists, for each customer, the deferred amount, the income and the
 * balance between them. The constructor places a listing page inside the caller's canvas. The
 * overrides then declare the fields, the "Gr_Ventas" grid, the "Detalle" action and the toolbar.
 * On the first `ViewInitialized`, the "comp_any" source's own DataTable is rebuilt as a keyed
 * local table by `CreateCustomTable`. `Comp_Any_ToTable` then fills it with two aggregate queries,
 * one over ticket payments and one over parte lines. The "Detalle" action opens a detail card for
 * the selected row, and the `Command_*` methods pass printing and exporting on to the grid
 * component.
 */
using System;
using System.Data;
using InterchangeDataLib;
using System.Windows;
using System.Windows.Controls;
using pellaVo;
using pellaVo.Abstract;
using pellaVo.WPF;
using pellaVo.Persistence;
using pellaVo.Data;
using pellaVo.WebServer.Client;
using pellaVo.Devices;
using gsCore = pellaVo.WPF.gsCore;

namespace EVTEREL
{
    /// <summary>
    /// Grid listing whose rows are computed in code rather than loaded by the "comp_any" query.
    /// </summary>
    public class cListados_Deudas_Clientes : gsGenericData
    {
        // Required command
        protected pListadosPage pAP;
        // Required custom
        private DataTable TTable_comp_any;

        /// <summary>
        /// `theParent` must be a Canvas, otherwise the casts throw InvalidCastException. Any
        /// controls already in that canvas are removed before the page is added, so this screen
        /// replaces whatever was shown there. The base receives null and `Parent` is set to the
        /// page's content canvas afterwards.
        /// </summary>
        public cListados_Deudas_Clientes(object theParent)
            : base(null)
        {
            this.pAP = new pListadosPage();
            this.pAP.BeginInit();
            //Extended properties
            this.pAP.Caption = gsLanguaje.GetLanguajeString("Deudas de Clientes");
            // --
            this.pAP.FrameOwner = (Canvas)theParent;
            this.pAP.EndInit();
            // ---
            this.Parent = this.pAP._ContentCanvas;
            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(this.pAP);
            // ---
            this.gsGenericDataKind = gsEnum.gsGenericDataKindEnum.Grid;
            this.HelpCaption = "Ayuda - Deudas de Clientes";
            // Key for the help content, paired with the caption above.
            this.HelpMessage = "HELPDEUDASCLIENTES";
        }


        /// <summary>
        /// Declares the bound fields of "comp_any" and a grid with five text columns bound to them.
        /// The three money columns get Sum footers.
        /// </summary>
        protected override void CreateFields()
        {
            base.CreateFields();
            // These field names must match the column names created in `CreateCustomTable` and
            // read by `gda_OnDataActionExecute`.
            this.FieldAdd("comp_any", "Cliente", "DM_NOMBRE_20", false, false);
            this.FieldAdd("comp_any", "Aplazados", "DM_MONEY", false, false);
            this.FieldAdd("comp_any", "Ingresos", "DM_MONEY", false, false);
            this.FieldAdd("comp_any", "Diferencia", "DM_MONEY", false, false);
            // Unbound nombre cliente
            this.FieldAdd("comp_any", "Unbound_Nombre_Cliente", "DM_NOMBRECLIENTES", false, false, true, "Cliente");
            // ----
            this.EditorAdd("main", gsEnum.EditorKindEnum.Grid, "Gr_Ventas", null, 10, 70, 894, 515, gsLanguaje.GetLanguajeString("Deudas de Clientes"), this.GetDataSourceFindById("comp_any"), true, "");
            // Adding editors to grid
            this.EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Codigo", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Ventas"), 50, 170, 70, 0, gsLanguaje.GetLanguajeString("Código"), this.GetDataSourceFindById("comp_any").FieldCollectionFindByName("Cliente"), "DM_CODIGO_20", true);
            // The name column is bound to the unbound field, and "Detalle" reads the customer's
            // name from that field.
            this.EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Nombre", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Ventas"), 50, 170, 225, 0, gsLanguaje.GetLanguajeString("Cliente"), this.GetDataSourceFindById("comp_any").FieldCollectionFindByName("Unbound_Nombre_Cliente"), "DM_NOMBRE_60", true);
            this.EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Aplazados", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Ventas"), 50, 210, 125, 0, gsLanguaje.GetLanguajeString("Aplazados"), this.GetDataSourceFindById("comp_any").FieldCollectionFindByName("Aplazados"), "DM_MONEY", true);
            this.EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Ingresos", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Ventas"), 50, 210, 125, 0, gsLanguaje.GetLanguajeString("Ingresos"), this.GetDataSourceFindById("comp_any").FieldCollectionFindByName("Ingresos"), "DM_MONEY", true);
            this.EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Diferencia", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Ventas"), 50, 210, 125, 0, gsLanguaje.GetLanguajeString("Diferencia"), this.GetDataSourceFindById("comp_any").FieldCollectionFindByName("Diferencia"), "DM_MONEY", true);
            // Each money column shows a total under the grid. The Diferencia total, labelled
            // "Saldo", equals total Aplazados minus total Ingresos.
            this.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Aplazados").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            this.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Aplazados").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Total Apl.: ");
            this.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Ingresos").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            this.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Ingresos").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Total Ing.: ");
            this.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Diferencia").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            this.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Diferencia").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Saldo: ");
        }
        /// <summary>
        /// The null check makes the table build and fill run only on the first call for this
        /// instance. Later calls keep the rows already computed.
        /// </summary>
        protected override void ViewInitialized()
        {
            base.ViewInitialized();
            if (TTable_comp_any == null)
            {
                CreateCustomTable();
                // The connection is closed and reactivated between replacing the columns and
                // adding the rows.
                GetDataSourceFindById("comp_any").CloseDataConnection();
                GetDataSourceFindById("comp_any").ActivateDataConnection(false);
                Comp_Any_ToTable();
            }
        }

        /// <summary>
        /// The action name "Detalle" is the code that `gda_OnDataActionExecute` switches on. It
        /// reuses the `ToolBar_Duplicar` image.
        /// </summary>
        protected override void CreateActions()
        {
            base.CreateActions();
            this.ActionAdd("main", 0, "Detalle", "Detalle", gsEnum.ToolBarAction.Custom, "comp_any", gsCore.ToolBar_Duplicar);
        }

        /// <summary>
        /// The grid spans x 10 to 904 (10 + 894), so a toolbar at x 914 sits 10 units to its right.
        /// Its height of 515 matches the grid's height.
        /// </summary>
        protected override void CreateToolBar()
        {
            base.CreateToolBar();
            // --- Creating toolbar default composition
            this.CreateDefaultToolBar("main", "comp_any", "main", 914, 70, "main");
            // --- Adapting native tools
            this.GetDataToolBarFindById("main").Height = 515;
            this.GetDataToolBarFindById("main").Rows = 5;
            // --- Adding extended tools
            this.ToolBarActionAdd("main", GetDataActionFindById("main").ActionCollectionFindByName("Detalle"));
        }



        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();
            // The source is registered with an empty query on connection "internal". Its rows are
            // filled in code by `Comp_Any_ToTable`.
            QueryAdd("comp_any", "", "internal");
            this.GetDataSourceFindById("comp_any").ActivateDataConnection(false);
        }
        /// <summary>
        /// Responds to the toolbar actions
        /// </summary>
        /// <param name="gsA"></param>
        public override void gda_OnDataActionExecute(gsAction gsA)
        {
            // Responding to actions
            gsEnum.ToolBarAction a;
            // -----
            a = gsA.Action;
            // ----
            if (a == gsEnum.ToolBarAction.Custom)
            {
                // Custom actions with any other code do nothing.
                switch (gsA.Codigo)
                {
                    case "Detalle":
                        {
                            // Without a current row, an error message is shown instead of the
                            // card.
                            if (this.GetDataSourceFindById("comp_any").DatabaseTable.BindingSource.Current != null)
                            {
                                cListados_Deudas_Clientes_Detalle theCard = new cListados_Deudas_Clientes_Detalle(this.WindowParent);
                                theCard.CardCaption = gsLanguaje.GetLanguajeString("Detalle Deuda de Cliente");
                                theCard.CardKind = gsEnum.CardKind.Custom;
                                theCard.CardParent = this.WindowParent;
                                // The customer code, name and balance of the selected row are
                                // copied into the card before its layout is created.
                                theCard.CodigoCliente = this.GetDataSourceFindById("comp_any").DatabaseTable.BindingSource.Current.Field<string>("Cliente");
                                theCard.NombreCliente = this.GetDataSourceFindById("comp_any").DatabaseTable.BindingSource.Current.Field<string>("Unbound_Nombre_Cliente");
                                // `Field<decimal>` throws on DBNull. `Comp_Any_ToTable` sets
                                // Diferencia on every row it adds.
                                theCard.DeudaCliente = this.GetDataSourceFindById("comp_any").DatabaseTable.BindingSource.Current.Field<decimal>("Diferencia");

                                theCard.CreateLayout("main");
                                theCard.Close();
                                theCard = null;
                            }
                            else
                            {
                                new gsAbstractMessage(this.WindowParent) { Kind = gsMessage.MensajeKind.Error, Message = gsLanguaje.GetLanguajeString("No tiene ningún cliente seleccionado."), StackTrace = "" }.Run(this.WindowParent);
                            }
                            break;
                        }
                }
            }
            else
            {
                // Non-custom actions keep the base behaviour.
                base.gda_OnDataActionExecute(gsA);
            }
        }
        /// <summary>
        /// Generic command for grid printing
        /// </summary>
        /// <param name="command">
        ///  0) Design (no action)
        ///  1) To screen preview print
        ///  2) To export to excel
        ///  3) To export to PDF
        /// </param>
        public void Command_Generic(string command)
        {
            // Codes are strings. "0" and any unlisted code do nothing.
            switch (command)
            {
                // Desing
                case "0":
                    break;
                // Print
                case "1":
                    Command_Print();
                    break;
                // Excel
                case "2":
                    Command_ExportExcel();
                    break;
                // Pdf
                case "3":
                    Command_ExportPDF();
                    break;
            }
        }
        /// <summary>
        /// Command to perform report print
        /// </summary>
        public void Command_Print()
        {
            ((gsAbstractEditGrid)this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Ventas").ComponentReference).Command_Print();
        }
        /// <summary>
        ///  Command to perform report excel export
        /// </summary>
        public void Command_ExportExcel()
        {
            ((gsAbstractEditGrid)this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Ventas").ComponentReference).Command_Excel();
        }
        /// <summary>
        /// Command to perform report PDF export
        /// </summary>
        public void Command_ExportPDF()
        {
            ((gsAbstractEditGrid)this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Ventas").ComponentReference).Command_PDF();
        }



        // Create a local table with neccesary columns
        protected void CreateCustomTable()
        {
            // Reuses the comp_any source's existing DataTable instead of creating a new one, so
            // the grid stays bound to it. The table's rows and columns are cleared and four
            // columns are rebuilt. Exceptions are shown in a message dialog and not rethrown.
            try
            {
                DataColumn dc;
                // Single-element key array. Cliente becomes the primary key so that `Rows.Find`
                // can locate a customer's row.
                DataColumn[] colList = new DataColumn[1];
                // ---
                TTable_comp_any = this.GetDataSourceFindById("comp_any").DatabaseTable.BindingSource.TheDataTable;
                TTable_comp_any.Rows.Clear();
                TTable_comp_any.Columns.Clear();
                dc = new DataColumn();
                dc.Caption = gsLanguaje.GetLanguajeString("Cliente");
                // No DataType is set, so Cliente keeps the DataColumn default of string.
                dc.ColumnName = "Cliente";
                // Rows need a non-null, unique customer code. Adding a row with a null or repeated
                // code throws.
                dc.AllowDBNull = false;
                dc.ColumnMapping = MappingType.Hidden;
                dc.Unique = true;
                TTable_comp_any.Columns.Add(dc);
                colList[0] = dc;
                // ----
                dc = new DataColumn();
                dc.Caption = gsLanguaje.GetLanguajeString("Aplazados");
                dc.ColumnName = "Aplazados";
                dc.AllowDBNull = true;
                dc.ColumnMapping = MappingType.Hidden;
                // The three amount columns are Decimal, matching the `numeric(18,2)` sums and the
                // `Field<decimal>` reads.
                dc.DataType = Type.GetType("System.Decimal");
                TTable_comp_any.Columns.Add(dc);
                dc = new DataColumn();
                dc.Caption = gsLanguaje.GetLanguajeString("Ingresos");
                dc.ColumnName = "Ingresos";
                dc.AllowDBNull = true;
                dc.ColumnMapping = MappingType.Hidden;
                dc.DataType = Type.GetType("System.Decimal");
                TTable_comp_any.Columns.Add(dc);
                dc = new DataColumn();
                dc.Caption = gsLanguaje.GetLanguajeString("Diferencia");
                dc.ColumnName = "Diferencia";
                dc.AllowDBNull = true;
                dc.ColumnMapping = MappingType.Hidden;
                dc.DataType = Type.GetType("System.Decimal");
                TTable_comp_any.Columns.Add(dc);
                // Add colum for primary key
                TTable_comp_any.PrimaryKey = colList;
            }
            catch (Exception exc)
            {
                new gsAbstractMessage(this.WindowParent) { Kind = gsMessage.MensajeKind.Error, Message = exc.Message, StackTrace = exc.StackTrace }.Run(this.WindowParent);
            }
        }

        /// <summary>
        /// Fills the table in two passes. First, each customer's ticket payments made through a
        /// payment method with Tipo "A" are summed into Aplazados. Second, parte line totals are
        /// added into Ingresos under their Analitica code, and Diferencia = Aplazados − Ingresos.
        /// Example: payments of 100.00 and 50.00 by two Tipo "A" methods give Aplazados 150,
        /// Ingresos 0, Diferencia 150. A later parte total of 120 makes it Ingresos 120, Diferencia
        /// 30. A code seen only in partes with 40 ends as 0, 40, −40.
        /// </summary>
        protected void Comp_Any_ToTable()
        {
            try
            {
                // Clearing first makes a repeated call rebuild the figures instead of adding to
                // them.
                this.TTable_comp_any.Rows.Clear();
                // ---
                string db_connection;
                // In training mode, the ticket and parte queries read the "training" connection.
                // Payment methods always come from "main".
                if (!cCore._TrainingUsuario)
                {
                    db_connection = "main";
                }
                else
                {
                    db_connection = "training";
                }
                // ---
                gsGenericDataSource theTotalDS;
                gsGenericDataSource tipoPagoDS;
                DataRow tipoPago, cobros;
                decimal aplazados_decimal;
                // ---
                string cobrosString = "select CA.Cliente \"CLIENTE\", CO.MedioPago \"MEDIOPAGO\", convert(numeric(18,2), sum(CO.Importe)) \"IMPORTE\" from td_CobrosTicket CO, td_CabecerasTicket CA where CA.Caja = CO.CodigoCaja and CA.Codigo = CO.CodigoTicket and CA.Estado = 'A' and CO.Estado = 'A' group by CA.Cliente, CO.MedioPago";
                theTotalDS = new gsGenericDataSource(this.WindowParent);
                theTotalDS.ConnectionId = db_connection;
                theTotalDS.Query = cobrosString;
                theTotalDS.ActivateDataConnection(false);
                tipoPagoDS = new gsGenericDataSource(this.WindowParent);
                tipoPagoDS.ConnectionId = "main";
                tipoPagoDS.Query = "SELECT * FROM tm_MediosPago";
                tipoPagoDS.ActivateDataConnection(false);
                aplazados_decimal = 0;
                foreach (DataRow fvRow in theTotalDS.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    // `DataRowCollection.Find` needs a primary key on the loaded tm_MediosPago
                    // table and throws MissingPrimaryKeyException without one.
                    tipoPago = tipoPagoDS.DatabaseTable.BindingSource.TheDataTable.Rows.Find(fvRow.Field<string>("MEDIOPAGO"));
                    // Payments with an unknown payment method, or one whose Tipo is not "A", are
                    // skipped.
                    if (tipoPago != null)
                    {
                        if (tipoPago.Field<string>("Tipo") == "A")
                        {
                            // A customer may appear once per payment method, so later rows add to
                            // the existing row.
                            cobros = TTable_comp_any.Rows.Find(fvRow.Field<string>("CLIENTE"));
                            if (cobros == null)
                            {
                                cobros = TTable_comp_any.NewRow();
                                cobros.SetField<string>("Cliente", fvRow.Field<string>("CLIENTE"));
                                aplazados_decimal = fvRow.Field<decimal>("IMPORTE");
                                cobros.SetField<decimal>("Aplazados", aplazados_decimal);
                                cobros.SetField<decimal>("Ingresos", 0);
                                cobros.SetField<decimal>("Diferencia", aplazados_decimal);
                                TTable_comp_any.Rows.Add(cobros);
                            }
                            else
                            {
                                cobros.BeginEdit();
                                cobros.SetField<string>("Cliente", fvRow.Field<string>("CLIENTE"));
                                aplazados_decimal = fvRow.Field<decimal>("IMPORTE");
                                // The new sum adds to the amount stored earlier for this customer.
                                aplazados_decimal = aplazados_decimal + cobros.Field<decimal>("Aplazados");
                                cobros.SetField<decimal>("Aplazados", aplazados_decimal);
                                // Ingresos is still 0 during this pass, so Diferencia equals
                                // Aplazados until the second pass adjusts it.
                                cobros.SetField<decimal>("Ingresos", 0);
                                cobros.SetField<decimal>("Diferencia", aplazados_decimal);
                                cobros.EndEdit();
                            }
                        }
                    }
                }
                // Both temporary sources are closed and destroyed before the second query reuses
                // `theTotalDS`.
                tipoPagoDS.CloseDataConnection();
                tipoPagoDS.Destroy();
                tipoPagoDS = null;
                theTotalDS.CloseDataConnection();
                theTotalDS.Destroy();
                theTotalDS = null;
                // ---
                string partesString = "select Analitica \"ANALITICA\", convert(numeric(18,2), sum(ImporteTotal)) \"IMPORTE\" from td_LineasParte where Estado = 'A' group by Analitica";
                theTotalDS = new gsGenericDataSource(this.WindowParent);
                theTotalDS.ConnectionId = db_connection;
                theTotalDS.Query = partesString;
                theTotalDS.ActivateDataConnection(false);
                decimal importe;
                foreach (DataRow fvRow in theTotalDS.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    // la analitica puede venir vacía
                    if (!fvRow.IsNull("ANALITICA"))
                    {
                        // A code with no payment row yet gets a new row. Otherwise the existing
                        // row is updated.
                        cobros = TTable_comp_any.Rows.Find(fvRow.Field<string>("ANALITICA"));
                        if (cobros == null)
                        {
                            cobros = TTable_comp_any.NewRow();
                            cobros.SetField<string>("Cliente", fvRow.Field<string>("ANALITICA"));
                            importe = fvRow.Field<decimal>("IMPORTE");
                            cobros.SetField<decimal>("Aplazados", 0);
                            cobros.SetField<decimal>("Ingresos", importe);
                            // A code with income but no deferred amount has a negative balance.
                            cobros.SetField<decimal>("Diferencia", (-importe));
                            TTable_comp_any.Rows.Add(cobros);
                        }
                        else
                        {
                            cobros.BeginEdit();
                            cobros.SetField<string>("Cliente", fvRow.Field<string>("ANALITICA"));
                            importe = fvRow.Field<decimal>("IMPORTE");
                            importe = importe + cobros.Field<decimal>("Ingresos");
                            cobros.SetField<decimal>("Ingresos", importe);
                            // Recomputed from the first pass's Aplazados and the accumulated
                            // Ingresos.
                            cobros.SetField<decimal>("Diferencia", (cobros.Field<decimal>("Aplazados") - importe));
                            cobros.EndEdit();
                        }
                    }
                }
                theTotalDS.CloseDataConnection();
                theTotalDS.Destroy();
                theTotalDS = null;
                // Called once, after both passes have placed every row.
                this.GetDataSourceFindById("comp_any").AfterFillDataTable();
            }
            catch (Exception exc)
            {
                // Rows added before a failure stay in the table.
                new gsAbstractMessage(this.WindowParent) { Kind = gsMessage.MensajeKind.Error, Message = exc.Message, StackTrace = exc.StackTrace }.Run(this.WindowParent);
            }
        }

        /// <summary>
        /// Maps 1–12 to Spanish month names. Any other value returns "Mes incorrecto".
        /// </summary>
        protected string GetMes(int mes)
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

    }
}
