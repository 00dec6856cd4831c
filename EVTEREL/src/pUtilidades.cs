/*
 * Builds an unbound 500×600 card window that holds a one-column menu of five utility entries, and
 * routes a click on each entry to an action. EndInit runs the base initialisation and then
 * CreateComponents. CreateComponents makes one item per entry through NewSubmenuElement and hands
 * the list to NewSubmenu, which places the grid on the card's content canvas. Each item carries a
 * code from "0" to "4" and a shared click handler. iElement_OnButtonsGridItemsClick switches on
 * that code, so the codes given here and the cases handled there must stay in step.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using pellaVo;
using pellaVo.WPF;
using gsResourceManager = pellaVo.WPF.gsResourceManager;

namespace EVTEREL
{
    public class pUtilidades : gsWindowCard
    {
        #region Variables

        //Privadas
        private List<gsGridViewItem> GridItems;
        /// <summary>
        /// The next ItemOrder to hand out. It starts at 0 by default and goes up once per
        /// NewSubmenuElement call, so the five entries get orders 0 to 4.
        /// </summary>
        private int elementOrder;
        #endregion
        #region Ciclo de vida
        public pUtilidades(object _TheCallerForm) 
            : base(_TheCallerForm)
        {
            this.windowWidth = 500; this.windowHeight = 600;
            this.Kind = pellaVo.gsEnum.CardKind.Unbound;
        }
        public override void EndInit()
        {
            base.EndInit();
            // The menu is built only after base.EndInit has finished the card's own
            // initialisation.
            CreateComponents();
        }
        #endregion
        #region [ Helpers ]
        /// <summary>
        /// Establece la ventana con el menú raiz de utilidades
        /// </summary>
        protected void CreateComponents()
        {
            GridItems = new List<gsGridViewItem>();
            // The first argument is the code later matched in iElement_OnButtonsGridItemsClick,
            // the second the text shown, and the third the name of an image resource.
            GridItems.Add(NewSubmenuElement("0", "Hacer copias de seguridad", "database-export.png"));
            GridItems.Add(NewSubmenuElement("1", "Recuperar copias de seguridad", "database-import.png"));
            GridItems.Add(NewSubmenuElement("2", "Vaciado datos de ventas", "database-delete.png"));
            GridItems.Add(NewSubmenuElement("3", "Vaciado bases de datos", "database-refresh.png"));
            GridItems.Add(NewSubmenuElement("4", "Importación / Exportación datos", "database-impexp.png"));
            NewSubmenu(GridItems);
        }
        protected void NewSubmenu(List<gsGridViewItem> items)
        {
            gsEditGridView iSubmenuFamilias = new gsEditGridView();
            iSubmenuFamilias.BeginInit();
            iSubmenuFamilias.Width = 450; iSubmenuFamilias.Height = 450;
            iSubmenuFamilias.ElementBackground = new SolidColorBrush(Colors.Transparent);
            iSubmenuFamilias.ElementBorderThickness = new Thickness(0);
            iSubmenuFamilias.Parent = this._ContentCanvas; iSubmenuFamilias.ParentWindow = null;

            iSubmenuFamilias.GridOrderMode = pellaVo.gsEnum.gsGridOrderModeEnum.Order;
            iSubmenuFamilias.GridItemsType = "Familia";
            iSubmenuFamilias.GridCellsCanDecreaseSize = false;
            iSubmenuFamilias.GridCellsCanIncreaseSize = false;
            // One column and five rows give one cell per entry for the five entries. The 440×80
            // cells hold the 410×76 items built by NewSubmenuElement.
            iSubmenuFamilias.GridCols = 1;
            iSubmenuFamilias.GridRows = 5;
            iSubmenuFamilias.GridItemsWidth = 440; iSubmenuFamilias.GridItemsHeight = 80;
            iSubmenuFamilias.GridCanChangeValues = false;
            iSubmenuFamilias.GridScrollerBarMode = pellaVo.gsEnum.gsGridViewScrollerBarModeEnum.LitleV;
            iSubmenuFamilias.ButtonsGridMode = pellaVo.gsEnum.ButtonsGridModeEnum.Normal;

            iSubmenuFamilias.Left = 10; iSubmenuFamilias.Top = 60;

            // All grid properties are set between BeginInit and EndInit; the items are supplied
            // only afterwards, through ReplaceItems.
            iSubmenuFamilias.EndInit();
            iSubmenuFamilias.ReplaceItems(items);
        }
        protected gsGridViewItemFamilia NewSubmenuElement(string codigo, string texto, string recurso)
        {
            gsGridViewItemFamilia iElement = new gsGridViewItemFamilia();
            iElement.BeginInit();
            // The height works out to 70 + 6 = 76, four pixels less than the 80-pixel grid cell.
            iElement.Width = 410; iElement.Height = 70 + 6;
            iElement.ItemCodigo = codigo;
            // The Spanish text goes through gsLanguaje.GetLanguajeString, and two spaces are
            // appended to the result.
            iElement.ItemText = gsLanguaje.GetLanguajeString(texto) + "  ";
            // An empty resource name leaves the item without an image.
            if (recurso != "")
            {
                //imágen del botón
                iElement.ItemImage = gsResourceManager.getResourceBitmapImageByName(recurso);
            }
            // The order is read before the increment, so the first item gets 0 and the fifth gets
            // 4.
            iElement.ItemOrder = elementOrder;
            // Every item shares one handler, which tells the entries apart by the ButtonCodigo
            // string it receives.
            iElement.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(iElement_OnButtonsGridItemsClick);
            elementOrder++;
            iElement.EndInit();
            return iElement;
        }
        protected override void gsMessageDialog_Click(object sender)
        {
            // The sender must be a gsEditButton or the cast throws. Buttons with any name other
            // than "Aceptar" or "Cancelar" are ignored.
            switch (((gsEditButton)sender).Name)
            {
                case "Aceptar":
                    {
                        // Both cases run the closing animation, set DialogResult (true for
                        // Aceptar, false for Cancelar) and then close the window.
                        RunDownAnnimation();
                        DialogResult = true;
                        this.Close();
                    }
                    break;
                case "Cancelar":
                    {
                        RunDownAnnimation();
                        DialogResult = false;
                        this.Close();
                    }
                    break;
            }
        }
        private void iElement_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            // Codes "0" to "3" pass this window to the matching cUtilidades action. Any code not
            // listed does nothing.
            switch (ButtonCodigo)
            {
                case "0":
                    {
                        cUtilidades.DoBackup(this);
                    }
                    break;
                case "1":
                    {
                        cUtilidades.DoRestore(this);
                    }
                    break;
                case "2":
                    {
                        cUtilidades.DoClear(this);
                    }
                    break;
                case "3":
                    {
                        cUtilidades.DoReset(this);
                    }
                    break;
                case "4":
                    {
                        // Code "4" runs no action; instead it shows an error-kind message, owned
                        // by the application's main window, with an empty stack trace.
                        pellaVo.Abstract.gsAbstractMessage iMessage = new pellaVo.Abstract.gsAbstractMessage(System.Windows.Application.Current.MainWindow);
                        iMessage.Kind = pellaVo.gsMessage.MensajeKind.Error;
                        iMessage.Message = gsLanguaje.GetLanguajeString("Opción no implementada. Consulte con su distribuidor.");
                        iMessage.StackTrace = "";
                        iMessage.Run(System.Windows.Application.Current.MainWindow);
                    }
                    break;
            }
        }
        #endregion
    }
}
