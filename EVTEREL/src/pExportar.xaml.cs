/*
 * Shows a popup menu of four buttons: export families, export articles, export tariffs, and
 * cancel. Pressing any of them runs the matching action and then closes the popup with
 * DialogResult true. Each export asks for an .xls file name through SelectFileName, points a
 * gsGenericDataExport at the "main" connection, and reports the result in a message that can open
 * a log window. Tariffs are first gathered into an in-memory table by GeneraTarifas, which joins
 * each tariff row with its article's name, and that table is exported instead of a database table.
 */
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using static pellaVo.gsEnum;
using pellaVo.WPF;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Media;
using gsResourceManager = pellaVo.WPF.gsResourceManager;

namespace EVTEREL
{
    // Parent: gsWindowCard (WPF part)
    // This class is a base form based on "Popup" window template
    //
    public class pExportar : gsWindowCard
    {
        /// <summary>
        /// Filled by CreateComponents during EndInit; SetMode indexes it by position, so SetMode
        /// must only be called after EndInit.
        /// </summary>
        private List<gsGridViewItem> GridItems;
        /// <summary>
        /// Starts at 0 and grows with each NewSubmenuElement call, so the four items get orders 0
        /// to 3 in creation order.
        /// </summary>
        private int elementOrder;
        /// <summary>
        /// Set only when the cancel item ("3") is clicked. The export items also close with
        /// DialogResult true, so this field is what tells a cancel apart.
        /// </summary>
        public string OpcionEscogida;

        /// <summary>
        /// A fixed 500 by 520 card of kind Unbound.
        /// </summary>
        public pExportar(Object _TheCallerForm) : base(_TheCallerForm)
        {
            windowWidth = 500;
            windowHeight = 520;
            Kind = CardKind.Unbound;
        }

        override public void EndInit()
        {
            // The base EndInit runs first so that _ContentCanvas exists before the grid is
            // attached to it.
            base.EndInit();
            //
            // Layout Atributes
            //
            CreateComponents();
        }

        protected void CreateComponents()
        {
            //Inicializamos los elementos que contendrá el submenú
            GridItems = new List<gsGridViewItem>();
            // The first argument is each item's ItemCodigo, the code that
            // iElement_OnButtonsGridItemsClick switches on, and the list position is what SetMode
            // relies on.
            GridItems.Add(NewSubmenuElement("0", "Exportar Familias", "menu_articulos.png"));
            GridItems.Add(NewSubmenuElement("1", "Exportar Artículos", "menu_articulos.png"));
            GridItems.Add(NewSubmenuElement("2", "Exportar Tarifas", "menu_tarifas.png"));
            GridItems.Add(NewSubmenuElement("3", "Cancelar", "off_cancel.png"));
            NewSubmenu(GridItems);
        }

        protected void NewSubmenu(List<gsGridViewItem> items)
        {
            // A one-column, four-row grid with 440-wide cells fits the four 410-wide items without
            // scrolling. Its values cannot be changed and cells cannot be resized.
            gsEditGridView TheGridView = new gsEditGridView();
            TheGridView.BeginInit();
            TheGridView.Width = 450;
            TheGridView.Height = 370;
            TheGridView.ElementBackground = new SolidColorBrush(Colors.Transparent);
            TheGridView.ElementBorderThickness = new Thickness(0);
            TheGridView.Parent = _ContentCanvas;
            TheGridView.ParentWindow = null;
            TheGridView.GridOrderMode = gsGridOrderModeEnum.Order;
            TheGridView.GridItemsType = "Familia";
            TheGridView.GridCellsCanDecreaseSize = false;
            TheGridView.GridCellsCanIncreaseSize = false;
            TheGridView.GridCols = 1;
            TheGridView.GridRows = 4;
            TheGridView.GridItemsWidth = 440;
            TheGridView.GridItemsHeight = 80;
            TheGridView.GridCanChangeValues = false;
            TheGridView.GridScrollerBarMode = gsGridViewScrollerBarModeEnum.FullNormal;
            TheGridView.ButtonsGridMode = ButtonsGridModeEnum.Normal;
            TheGridView.Left = 10;
            TheGridView.Top = 60;
            TheGridView.EndInit();
            // Hands the prebuilt items to the grid. The grid is not kept in a field, so later
            // access goes through GridItems.
            TheGridView.ReplaceItems(items);
        }

        // Añadira un nuevo botón en el submenu con identificador e icono
        protected gsGridViewItemFamilia NewSubmenuElement(string codigo, string texto, string recurso)
        {
            gsGridViewItemFamilia newEle = new gsGridViewItemFamilia();
            newEle.BeginInit();
            newEle.Width = 410;
            newEle.Height = 76;
            newEle.ItemCodigo = codigo;
            // The text is passed through the language table, and two spaces are appended after the
            // translated string.
            newEle.ItemText = gsLanguaje.GetLanguajeString(texto) + "  ";
            // An empty resource name leaves the item without an image instead of looking up a
            // resource named "".
            if (recurso != "")
            {
                newEle.ItemImage = gsResourceManager.getResourceBitmapImageByName(recurso);
            }
            newEle.ItemOrder = elementOrder;
            // Every item shares one click handler, which tells them apart by ItemCodigo.
            newEle.OnButtonsGridItemsClick += iElement_OnButtonsGridItemsClick;
            elementOrder++;
            newEle.EndInit();
            return newEle;
        }

        /// <summary>
        /// Only buttons named "Aceptar" or "Cancelar" close the card, with DialogResult true or
        /// false. Other names are ignored.
        /// </summary>
        override protected void gsMessageDialog_Click(Object sender)
        {
            switch (((gsEditButton)sender).Name)
            {
                case "Aceptar":
                    RunDownAnnimation();
                    DialogResult = true;
                    Close();
                    break;
                case "Cancelar":
                    RunDownAnnimation();
                    DialogResult = false;
                    Close();
                    break;
            }
        }

        private void iElement_OnButtonsGridItemsClick(Object sender, String ButtonCodigo)
        {
            // The chosen export runs to completion, including its file dialog and messages, before
            // the popup closes. Unknown codes just close it.
            switch (ButtonCodigo)
            {
                case "0":
                    ExportarFamilias();
                    break;
                case "1":
                    ExportarArticulos();
                    break;
                case "2":
                    ExportarTarifas();
                    break;
                case "3":
                    OpcionEscogida = "3";
                    break;
                default:
                    break;
            }
            // Every path, cancel included, closes with DialogResult true.
            RunDownAnnimation();
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Enables or disables the four menu items by position, in the order the parameters are
        /// listed.
        /// </summary>
        public void SetMode(bool opc_ticket, bool opc_print, bool opc_excel, bool opc_pdf)
        {
            GridItems[0].IsEnabled = opc_ticket;
            GridItems[1].IsEnabled = opc_print;
            GridItems[2].IsEnabled = opc_excel;
            GridItems[3].IsEnabled = opc_pdf;
        }

        protected void ExportarFamilias()
        {
            // A null file name means the user cancelled or refused to overwrite, and then nothing
            // is exported.
            string filename = SelectFileName();

            if (filename != null)
            {
                gsGenericDataExport TheExport = new gsGenericDataExport();
                TheExport.GenericDataConnection = gsCommon.gsGDC.GetDataConnectionFindById("main");
                // Exports the whole tm_Familias table of the "main" connection into the chosen
                // file.
                TheExport.TableName = "tm_Familias";
                TheExport.Filename = filename;
                // A return value of 0 is treated as success and anything else as failure. In both
                // cases the log window opens only if the message's Run returns true, and a null
                // result counts as false.
                if (TheExport.DoAction() == 0)
                {
                    if ((((gsAbstractMessage)new gsAbstractMessage(TheCallerWindow) { Kind = gsMessage.MensajeKind.Custom, Message = gsLanguaje.GetLanguajeString("Proceso de exportación finalizado correctamente."), StackTrace = "" }).Run(TheCallerWindow) ?? false))
                    {
                        // The log window shows the export's LogString and is opened modally.
                        gsWindowCardViewLog win = new gsWindowCardViewLog(TheCallerWindow);
                        win.BeginInit();
                        win.EndInit();
                        win.SetContent(TheExport.LogString);
                        win.Run();
                        win.ShowDialog();
                    }
                }
                else
                {
                    if ((((gsAbstractMessage)new gsAbstractMessage(TheCallerWindow) { Kind = gsMessage.MensajeKind.Alert, Message = gsLanguaje.GetLanguajeString("Ha fallado el proceso de exportación."), StackTrace = "" }).Run(TheCallerWindow) ?? false))
                    {
                        gsWindowCardViewLog win = new gsWindowCardViewLog(TheCallerWindow);
                        win.BeginInit();
                        win.EndInit();
                        win.SetContent(TheExport.LogString);
                        win.Run();
                        win.ShowDialog();
                    }
                }
            }
        }

        protected void ExportarArticulos()
        {
            string filename = SelectFileName();

            if (filename != null)
            {
                gsGenericDataExport TheExport = new gsGenericDataExport();
                TheExport.GenericDataConnection = gsCommon.gsGDC.GetDataConnectionFindById("main");
                // Same flow as ExportarFamilias, applied to tm_Articulos.
                TheExport.TableName = "tm_Articulos";
                TheExport.Filename = filename;
                if (TheExport.DoAction() == 0)
                {
                    if ((((gsAbstractMessage)new gsAbstractMessage(TheCallerWindow) { Kind = gsMessage.MensajeKind.Custom, Message = gsLanguaje.GetLanguajeString("Proceso de exportación finalizado correctamente."), StackTrace = "" }).Run(TheCallerWindow) ?? false))
                    {
                        gsWindowCardViewLog win = new gsWindowCardViewLog(TheCallerWindow);
                        win.BeginInit();
                        win.EndInit();
                        win.SetContent(TheExport.LogString);
                        win.Run();
                        win.ShowDialog();
                    }
                }
                else
                {
                    if ((((gsAbstractMessage)new gsAbstractMessage(TheCallerWindow) { Kind = gsMessage.MensajeKind.Alert, Message = gsLanguaje.GetLanguajeString("Ha fallado el proceso de exportación."), StackTrace = "" }).Run(TheCallerWindow) ?? false))
                    {
                        gsWindowCardViewLog win = new gsWindowCardViewLog(TheCallerWindow);
                        win.BeginInit();
                        win.EndInit();
                        win.SetContent(TheExport.LogString);
                        win.Run();
                        win.ShowDialog();
                    }
                }
            }
        }

        protected void ExportarTarifas()
        {
            string filename = SelectFileName();

            if (filename != null)
            {
                gsGenericDataExport TheExport = new gsGenericDataExport();
                TheExport.GenericDataConnection = gsCommon.gsGDC.GetDataConnectionFindById("main");
                // TableName is set, but the data exported comes from the table passed to
                // DoInternalTableAction below.
                TheExport.TableName = "tm_TarifasArticulos";
                TheExport.Filename = filename;

                // A null result means GeneraTarifas has already shown its error. The alert further
                // down then reports that the internal table could not be built.
                DataTable GeneralTable = GeneraTarifas();

                if (GeneralTable != null)
                {
                    // Same success rule as the other exports: 0 means success, and the log window
                    // is offered in both outcomes.
                    if (TheExport.DoInternalTableAction(GeneralTable) == 0)
                    {
                        if ((((gsAbstractMessage)new gsAbstractMessage(TheCallerWindow) { Kind = gsMessage.MensajeKind.Custom, Message = gsLanguaje.GetLanguajeString("Proceso de exportación finalizado correctamente."), StackTrace = "" }).Run(TheCallerWindow) ?? false))
                        {
                            gsWindowCardViewLog win = new gsWindowCardViewLog(TheCallerWindow);
                            win.BeginInit();
                            win.EndInit();
                            win.SetContent(TheExport.LogString);
                            win.Run();
                            win.ShowDialog();
                        }
                    }
                    else
                    {
                        if ((((gsAbstractMessage)new gsAbstractMessage(TheCallerWindow) { Kind = gsMessage.MensajeKind.Alert, Message = gsLanguaje.GetLanguajeString("Ha fallado el proceso de exportación."), StackTrace = "" }).Run(TheCallerWindow) ?? false))
                        {
                            gsWindowCardViewLog win = new gsWindowCardViewLog(TheCallerWindow);
                            win.BeginInit();
                            win.EndInit();
                            win.SetContent(TheExport.LogString);
                            win.Run();
                            win.ShowDialog();
                        }
                    }
                }
                else
                {
                    (new gsAbstractMessage(TheCallerWindow) { Kind = gsMessage.MensajeKind.Alert, Message = gsLanguaje.GetLanguajeString("No se ha podigo generar la tabla interna de tarifas."), StackTrace = "" }).Run(TheCallerWindow);
                }
            }
        }

        private string SelectFileName()
        {
            // The caller window is disabled while the save dialog is open and re-enabled on both
            // the accept and the cancel path.
            TheCallerWindow.IsEnabled = false;
            gsWindowCardSelectorSaveAs win = new gsWindowCardSelectorSaveAs(TheCallerWindow);
            win.BeginInit();
            win.Caption = "";
            win.Extensions.Clear();
            // Only the .xls extension is offered.
            win.Extensions.Add(".xls");
            win.EndInit();
            if (win.ShowDialog() == true)
            {
                TheCallerWindow.IsEnabled = true;
                FileInfo fi = new FileInfo(win.GetDocument());
                // An existing file is deleted once the user confirms, so the export starts from a
                // new file. Declining shows a cancel notice and returns null, which makes the
                // caller skip the export.
                if (fi.Exists == true)
                {
                    if ((((gsAbstractMessage)new gsAbstractMessage(TheCallerWindow) { Kind = gsMessage.MensajeKind.Alert, Message = gsLanguaje.GetLanguajeString("El archivo ya existe. Si continúa se sobreescribirá.\n¿Desea continuar?"), StackTrace = "" }).Run(TheCallerWindow) ?? false) == true)
                    {
                        fi.Delete();
                    }
                    else
                    {
                        (new gsAbstractMessage(TheCallerWindow) { Kind = gsMessage.MensajeKind.Alert, Message = gsLanguaje.GetLanguajeString("Proceso de selección del archivo cancelado."), StackTrace = "" }).Run(TheCallerWindow);
                        return null;
                    }
                }
                // Returns the path from the dialog; for example, an accepted name of an existing
                // file returns that same path after the file has been deleted.
                string Full_Name = win.GetDocument();
                win = null;
                return Full_Name;
            }
            else
            {
                win = null;
                TheCallerWindow.IsEnabled = true;
                return null;
            }
        }

        //----------------------------------------------------------
        // Esta función generará una tabla de resumen de información 
        // de las tarifas para ser exportada
        //----------------------------------------------------------
        public DataTable GeneraTarifas()
        {
            // Builds the table that ExportarTarifas exports. Any exception in either phase is
            // shown with its message and stack trace, and the method returns null.
            DataTable Resumen_Tarifas = new DataTable();
            try
            {
                // Declare DataColumn variable.
                DataColumn column;

                // Create new DataColumn, set ColumnName. 
                column = new DataColumn();
                // The three text columns keep the default string type and reject nulls. Every
                // column is MappingType.Hidden, which keeps it out of the table's XML
                // serialization.
                column.Caption = "Codigo_Tarifa";
                column.ColumnName = "Codigo_Tarifa";
                column.AllowDBNull = false;
                column.ColumnMapping = MappingType.Hidden;
                Resumen_Tarifas.Columns.Add(column);

                // Create new DataColumn, set ColumnName. 
                column = new DataColumn();
                column.Caption = "Codigo_Articulo";
                column.ColumnName = "Codigo_Articulo";
                column.AllowDBNull = false;
                column.ColumnMapping = MappingType.Hidden;
                Resumen_Tarifas.Columns.Add(column);

                // Create new DataColumn, set ColumnName. 
                column = new DataColumn();
                column.Caption = "Nombre_Articulo";
                column.ColumnName = "Nombre_Articulo";
                column.AllowDBNull = false;
                column.ColumnMapping = MappingType.Hidden;
                Resumen_Tarifas.Columns.Add(column);

                // Create new DataColumn, set DataType  
                // and ColumnName. 
                column = new DataColumn();
                column.Caption = "Importe";
                column.ColumnName = "Importe";
                column.AllowDBNull = true;
                column.ColumnMapping = MappingType.Hidden;
                // Importe is the only typed column (decimal) and the only one that accepts nulls.
                column.DataType = System.Type.GetType("System.Decimal");
                Resumen_Tarifas.Columns.Add(column);
            }
            catch (Exception Ex)
            {
                (new gsAbstractMessage(TheCallerWindow) { Kind = gsMessage.MensajeKind.Error, Message = Ex.Message, StackTrace = Ex.StackTrace }).Run(TheCallerWindow);
                return null;
            }

            try
            {
                //----------------------------------
                // Source de datos para Tarifas y Artículos
                //----------------------------------
                gsGenericDataSource Articulos = new gsGenericDataSource(TheCallerWindow);
                Articulos.ConnectionId = "main";
                Articulos.Query = "SELECT * FROM tm_Articulos order by Codigo";
                // Both sources are opened with ActivateDataConnection(false). Articles are loaded
                // first so that each tariff row can look up its article.
                Articulos.ActivateDataConnection(false);

                gsGenericDataSource Tarifas = new gsGenericDataSource(TheCallerWindow);
                Tarifas.ConnectionId = "main";
                Tarifas.Query = "SELECT * FROM tm_TarifasArticulos order by Codigo_Tarifa, Codigo_Articulo";
                Tarifas.ActivateDataConnection(false);

                // Makes one output row per tariff row, in tariff then article code order. A null
                // Importe in the source raises an exception in Field<decimal>, which ends in the
                // catch and a null result.
                foreach (DataRow drT in Tarifas.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    // Crea nueva fila para tabla interna
                    DataRow drR = Resumen_Tarifas.NewRow();
                    drR.SetField<string>("Codigo_Tarifa", drT.Field<string>("Codigo_Tarifa"));
                    drR.SetField<string>("Codigo_Articulo", drT.Field<string>("Codigo_Articulo"));
                    drR.SetField<decimal>("Importe", drT.Field<decimal>("Importe"));

                    // Rows.Find searches the articles table by its primary key with the tariff's
                    // article code. For example, tariff "01", article "100" and Importe 2.50
                    // becomes one row whose Nombre_Articulo is article "100"'s Nombre.
                    DataRow aux = Articulos.DatabaseTable.BindingSource.TheDataTable.Rows.Find(drT.Field<string>("Codigo_Articulo"));
                    if (aux != null)
                    {
                        drR.SetField<string>("Nombre_Articulo", aux.Field<string>("Nombre"));
                    }
                    else
                    {
                        // A tariff whose article is not found still gets exported, with an empty
                        // name, because the column rejects null.
                        drR.SetField<string>("Nombre_Articulo", "");
                    }

                    Resumen_Tarifas.Rows.Add(drR);
                }

                // Both data sources are closed and destroyed only after the loop has finished
                // reading their tables.
                Tarifas.CloseDataConnection();
                Tarifas.Destroy();
                Tarifas = null;

                Articulos.CloseDataConnection();
                Articulos.Destroy();
                Articulos = null;

            }
            catch (Exception Ex)
            {
                (new gsAbstractMessage(TheCallerWindow) { Kind = gsMessage.MensajeKind.Error, Message = Ex.Message, StackTrace = Ex.StackTrace }).Run(TheCallerWindow);
                return null;
            }

            return Resumen_Tarifas;
        }
    }
}
