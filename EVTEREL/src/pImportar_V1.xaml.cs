/*
 * Shows a card with four large buttons. Three of them import families, articles or tariffs from an
 * .xls file into the "main" data connection, and the fourth cancels. EndInit builds the buttons
 * and the grid that holds them. Clicking a button runs the matching import to completion,
 * including its file selector and result dialogs, and then closes the card with DialogResult true.
 * Every import follows the same sequence: pick a file with SelectFileName, run gsGenericDataImport
 * against a fixed table, then offer the import log whatever the outcome.
 */
namespace EVTEREL
{
    using System.Collections.Generic;
    using System.Windows.Media.Animation;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;
    using pellaVo;
    using pellaVo.WPF;
    using pellaVo.Data;
    using pellaVo.Abstract;
    using pellaVo.Persistence;
    using pellaVo.Devices;
    using gsResourceManager = pellaVo.WPF.gsResourceManager;

    /// <summary>
    /// A gsWindowCard sized 500 by 520. The imports use the connection from gsCommon.gsGDC rather
    /// than any data held by the card.
    /// </summary>
    public class pImportar : gsWindowCard
    {
        /// <summary>
        /// The four menu items in creation order. SetMode relies on indices 0 to 3 matching
        /// Familias, Artículos, Tarifas and Cancelar.
        /// </summary>
        private List<gsGridViewItem> GridItems;
        /// <summary>
        /// Next ItemOrder to assign. It starts at 0 and rises by one per NewSubmenuElement call, so
        /// the four items get orders 0 to 3.
        /// </summary>
        private int elementOrder;
        /// <summary>
        /// Set to "3" only when Cancelar is clicked and otherwise left as it was, null on a new
        /// card. This lets the caller tell cancelling apart from an import, even though both close
        /// with DialogResult true.
        /// </summary>
        public string OpcionEscogida;

        public pImportar(object _TheCallerForm)
            : base(_TheCallerForm)
        {
            windowWidth = 500;
            windowHeight = 520;
            this.Kind = gsEnum.CardKind.Unbound;
        }

        /// <summary>
        /// Components are built only after base.EndInit has finished. GridItems is null until then,
        /// so SetMode must be called after EndInit.
        /// </summary>
        public override void EndInit()
        {
            base.EndInit();
            CreateComponents();
        }

        /// <summary>
        /// Each element is cast to gsGridViewItem for the list. The codes "0" to "3" given here are
        /// the values the click handler switches on.
        /// </summary>
        protected void CreateComponents()
        {
            GridItems = new List<gsGridViewItem>();
            GridItems.Add((gsGridViewItem)NewSubmenuElement("0", "Importar Familias", "menu_articulos.png"));
            GridItems.Add((gsGridViewItem)NewSubmenuElement("1", "Importar Artículos", "menu_articulos.png"));
            GridItems.Add((gsGridViewItem)NewSubmenuElement("2", "Importar Tarifas", "menu_tarifas.png"));
            GridItems.Add((gsGridViewItem)NewSubmenuElement("3", "Cancelar", "off_cancel.png"));

            NewSubmenu(GridItems);
        }

        /// <summary>
        /// Builds a one-column, four-row grid of 440 by 80 cells on the content canvas, with fixed
        /// cell sizes and no scroll bar, so the four items fit without scrolling. The grid is not
        /// kept in a field, and the items are handed over with ReplaceItems only after its EndInit.
        /// </summary>
        protected void NewSubmenu(List<gsGridViewItem> items)
        {
            var _Eliminarx = new gsEditGridView();
            _Eliminarx.BeginInit();
            _Eliminarx.Width = 450;
            _Eliminarx.Height = 370;
            _Eliminarx.ElementBackground = new SolidColorBrush(Colors.Transparent);
            _Eliminarx.ElementBorderThickness = new Thickness(0);
            _Eliminarx.Parent = this._ContentCanvas;
            _Eliminarx.ParentWindow = null;
            _Eliminarx.GridOrderMode = gsEnum.gsGridOrderModeEnum.Order;
            _Eliminarx.GridItemsType = "Familia";
            _Eliminarx.GridCellsCanDecreaseSize = false;
            _Eliminarx.GridCellsCanIncreaseSize = false;
            _Eliminarx.GridCols = 1;
            _Eliminarx.GridRows = 4;

            _Eliminarx.GridItemsWidth = 440;
            _Eliminarx.GridItemsHeight = 80;
            _Eliminarx.GridCanChangeValues = false;
            _Eliminarx.GridScrollerBarMode = gsEnum.gsGridViewScrollerBarModeEnum.None;
            _Eliminarx.ButtonsGridMode = gsEnum.ButtonsGridModeEnum.Normal;

            _Eliminarx.Left = 10;
            _Eliminarx.Top = 60;

            _Eliminarx.EndInit();

            _Eliminarx.ReplaceItems(items);
        }

        /// <summary>
        /// Creates one menu button. Its text goes through gsLanguaje.GetLanguajeString and gets two
        /// trailing spaces. An empty recurso leaves the item without an image, and the click
        /// handler is attached before EndInit. Example: the third call, codigo "2", gets ItemOrder
        /// 2 and the image menu_tarifas.png.
        /// </summary>
        protected gsGridViewItemFamilia NewSubmenuElement(string codigo, string texto, string recurso)
        {
            gsGridViewItemFamilia iElement = new gsGridViewItemFamilia();
            iElement.BeginInit();
            iElement.Width = 410;
            iElement.Height = 76;
            iElement.ItemCodigo = codigo;
            iElement.ItemText = gsLanguaje.GetLanguajeString(texto) + "  ";
            if (recurso != "")
            {
                iElement.ItemImage = gsResourceManager.getResourceBitmapImageByName(recurso);
            }
            iElement.ItemOrder = elementOrder;
            iElement.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(iElement_OnButtonsGridItemsClick);
            elementOrder = elementOrder + 1;
            iElement.EndInit();

            return iElement;
        }

        /// <summary>
        /// Handles the card's own dialog buttons by name. Aceptar closes with DialogResult true and
        /// Cancelar with false, both after RunDownAnnimation, and other names are ignored.
        /// </summary>
        protected override void gsMessageDialog_Click(object sender)
        {
            switch (((gsEditButton)sender).Name)
            {

                case "Aceptar":
                    this.RunDownAnnimation();
                    this.DialogResult = true;
                    this.Close();
                    break;
                case "Cancelar":
                    this.RunDownAnnimation();
                    this.DialogResult = false;
                    this.Close();
                    break;
            }
        }


        /// <summary>
        /// Runs the chosen import before closing. Afterwards the card closes with DialogResult true
        /// for every code, Cancelar included, so callers must read OpcionEscogida rather than
        /// DialogResult to detect cancelling. A declined file selection also ends here and closes
        /// the card.
        /// </summary>
        private void iElement_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            switch (ButtonCodigo)
            {
                case "0":
                    // Familias
                    this.ImportarFamilias();
                    break;
                case "1":
                    // Articulos
                    this.ImportarArticulos();
                    break;
                case "2":
                    // Tarifas
                    this.ImportarTarifas();
                    break;
                // Cancelling only records the choice and imports nothing.
                case "3":
                    // CANCELAR
                    this.OpcionEscogida = "3";
                    break;

            }
            this.RunDownAnnimation();
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Enables or disables the four items by position. opc_ticket controls Familias, opc_print
        /// Artículos, opc_excel Tarifas and opc_pdf Cancelar.
        /// </summary>
        public void SetMode(bool opc_ticket, bool opc_print, bool opc_excel, bool opc_pdf)
        {
            GridItems[0].IsEnabled = opc_ticket;
            GridItems[1].IsEnabled = opc_print;
            GridItems[2].IsEnabled = opc_excel;
            GridItems[3].IsEnabled = opc_pdf;
        }

        /// <summary>
        /// Imports the chosen file into tm_Familias. ImportarArticulos and ImportarTarifas repeat
        /// this sequence with only the table name changed, so a change to one usually belongs in
        /// all three.
        /// </summary>
        protected void ImportarFamilias()
        {
            string filename = SelectFileName();

            // A null filename means the selector was not confirmed, and then nothing is imported
            // or shown.
            if (filename != null)
            {
                // Realizar la importación
                gsGenericDataImport gdi = new gsGenericDataImport();
                gdi.GenericDataConnection = gsCommon.gsGDC.GetDataConnectionFindById("main");
                gdi.TableName = "tm_Familias";
                gdi.Filename = filename;
                // DoAction returning 0 counts as success, and any other value counts as failure.
                gdi.DataImportAction = gsEnum.gsGenericDataImportActionEnum.ValidateEmptyFields;
                if (gdi.DoAction() == 0)
                {
                    bool? _result;
                    _result = new gsAbstractMessage(this.TheCallerWindow)
                    {
                        Kind = gsMessage.MensajeKind.Custom,
                        Message = gsLanguaje.GetLanguajeString("Proceso de importación finalizado correctamente.\n¿Desea ver el log?"),
                        StackTrace = ""
                    }.Run(this.TheCallerWindow);

                    // Only an explicit true from the message opens the log; false or null skip it.
                    if (_result == true)
                    {
                        // The log window is initialised and filled with the importer's LogString
                        // before Run and ShowDialog.
                        gsWindowCardViewLog _vlog = new gsWindowCardViewLog(this.TheCallerWindow);
                        _vlog.BeginInit();
                        _vlog.EndInit();
                        _vlog.SetContent(gdi.LogString);
                        _vlog.Run();
                        _vlog.ShowDialog();
                    }
                }
                else
                {
                    // On failure the same log offer appears, but with the Error message kind
                    // instead of Custom.
                    bool? _result;
                    _result = new gsAbstractMessage(this.TheCallerWindow)
                    {
                        Kind = gsMessage.MensajeKind.Error,
                        Message = gsLanguaje.GetLanguajeString("Ha fallado el proceso de importación.\n¿Desea ver el log?"),
                        StackTrace = ""
                    }.Run(this.TheCallerWindow);

                    if (_result == true)
                    {
                        gsWindowCardViewLog _vlog = new gsWindowCardViewLog(this.TheCallerWindow);
                        _vlog.BeginInit();
                        _vlog.EndInit();
                        _vlog.SetContent(gdi.LogString);
                        _vlog.Run();
                        _vlog.ShowDialog();
                    }
                }
            }
        }

        /// <summary>
        /// Same sequence as ImportarFamilias, writing into tm_Articulos.
        /// </summary>
        protected void ImportarArticulos()
        {
            string filename = SelectFileName();

            if (filename != null)
            {
                // Realizar la importación
                gsGenericDataImport gdi = new gsGenericDataImport();
                gdi.GenericDataConnection = gsCommon.gsGDC.GetDataConnectionFindById("main");
                gdi.TableName = "tm_Articulos";
                gdi.Filename = filename;
                gdi.DataImportAction = gsEnum.gsGenericDataImportActionEnum.ValidateEmptyFields;
                if (gdi.DoAction() == 0)
                {
                    bool? _result;
                    _result = new gsAbstractMessage(this.TheCallerWindow)
                    {
                        Kind = gsMessage.MensajeKind.Custom,
                        Message = gsLanguaje.GetLanguajeString("Proceso de importación finalizado correctamente.\n¿Desea ver el log?"),
                        StackTrace = ""
                    }.Run(this.TheCallerWindow);

                    if (_result == true)
                    {
                        gsWindowCardViewLog _vlog = new gsWindowCardViewLog(this.TheCallerWindow);
                        _vlog.BeginInit();
                        _vlog.EndInit();
                        _vlog.SetContent(gdi.LogString);
                        _vlog.Run();
                        _vlog.ShowDialog();
                    }
                }
                else
                {
                    bool? _result;
                    _result = new gsAbstractMessage(this.TheCallerWindow)
                    {
                        Kind = gsMessage.MensajeKind.Error,
                        Message = gsLanguaje.GetLanguajeString("Ha fallado el proceso de importación.\n¿Desea ver el log?"),
                        StackTrace = ""
                    }.Run(this.TheCallerWindow);

                    if (_result == true)
                    {
                        gsWindowCardViewLog _vlog = new gsWindowCardViewLog(this.TheCallerWindow);
                        _vlog.BeginInit();
                        _vlog.EndInit();
                        _vlog.SetContent(gdi.LogString);
                        _vlog.Run();
                        _vlog.ShowDialog();
                    }
                }
            }
        }

        /// <summary>
        /// Same sequence as ImportarFamilias, writing into tm_TarifasArticulos.
        /// </summary>
        protected void ImportarTarifas()
        {
            string filename = SelectFileName();

            if (filename != null)
            {
                // Realizar la importación
                gsGenericDataImport gdi = new gsGenericDataImport();
                gdi.GenericDataConnection = gsCommon.gsGDC.GetDataConnectionFindById("main");
                gdi.TableName = "tm_TarifasArticulos";
                gdi.Filename = filename;
                gdi.DataImportAction = gsEnum.gsGenericDataImportActionEnum.ValidateEmptyFields;
                if (gdi.DoAction() == 0)
                {
                    bool? _result;
                    _result = new gsAbstractMessage(this.TheCallerWindow)
                    {
                        Kind = gsMessage.MensajeKind.Custom,
                        Message = gsLanguaje.GetLanguajeString("Proceso de importación finalizado correctamente.\n¿Desea ver el log?"),
                        StackTrace = ""
                    }.Run(this.TheCallerWindow);

                    if (_result == true)
                    {
                        gsWindowCardViewLog _vlog = new gsWindowCardViewLog(this.TheCallerWindow);
                        _vlog.BeginInit();
                        _vlog.EndInit();
                        _vlog.SetContent(gdi.LogString);
                        _vlog.Run();
                        _vlog.ShowDialog();
                    }
                }
                else
                {
                    bool? _result;
                    _result = new gsAbstractMessage(this.TheCallerWindow)
                    {
                        Kind = gsMessage.MensajeKind.Error,
                        Message = gsLanguaje.GetLanguajeString("Ha fallado el proceso de importación.\n¿Desea ver el log?"),
                        StackTrace = ""
                    }.Run(this.TheCallerWindow);

                    if (_result == true)
                    {
                        gsWindowCardViewLog _vlog = new gsWindowCardViewLog(this.TheCallerWindow);
                        _vlog.BeginInit();
                        _vlog.EndInit();
                        _vlog.SetContent(gdi.LogString);
                        _vlog.Run();
                        _vlog.ShowDialog();
                    }
                }
            }
        }

        /// <summary>
        /// Disables the calling window while the document selector is open and re-enables it on
        /// both outcomes. Only the .xls extension is offered. Returns the chosen document when
        /// ShowDialog returns true. False or null give null, which the import methods treat as no
        /// file chosen.
        /// </summary>
        private string SelectFileName()
        {
            this.TheCallerWindow.IsEnabled = false;

            gsWindowCardSelectorDocument _windowcard = new gsWindowCardSelectorDocument(this.TheCallerWindow);
            _windowcard.BeginInit();
            _windowcard.Caption = "";
            _windowcard.Extensions.Clear();
            _windowcard.Extensions.Add(".xls");
            _windowcard.EndInit();
            if (_windowcard.ShowDialog() == true)
            {
                this.TheCallerWindow.IsEnabled = true;
                // GetDocument is read before the selector reference is dropped.
                string theDoc = _windowcard.GetDocument();
                _windowcard = null;
                return theDoc;
            }
            else
            {
                _windowcard = null;
                this.TheCallerWindow.IsEnabled = true;
                return null;
            }
        }
    }
}
