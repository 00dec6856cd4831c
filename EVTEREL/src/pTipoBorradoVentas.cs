/*
 * Shows a window card with three options for deleting data: normal, training, or both. The options
 * are built as buttons in a one-column grid. `EndInit` builds the buttons through
 * `CreateComponents`, so `GridItems` exists only after `EndInit`. Clicking an option stores its
 * code in `OpcionEscogida` and closes the card with DialogResult true, while the internal dialog's
 * Aceptar and Cancelar close it with true or false. `SetMode` enables or disables the options by
 * position.
 */
using System.Collections.Generic;
using pellaVo;
using pellaVo.WPF;
using pellaVo.Abstract;
using pellaVo.Persistence;
using System.Windows.Controls;
using gsResourceManager = pellaVo.WPF.gsResourceManager;

namespace EVTEREL
{
    public class pTipoBorradoVentas : gsWindowCard
    {
        /// <summary>
        /// Incremented for each element created, giving the orders 0, 1 and 2.
        /// </summary>
        private int elementOrder;
        /// <summary>
        /// Kept so that `SetMode` can enable or disable items after creation.
        /// </summary>
        private List<gsGridViewItem> GridItems;
        /// <summary>
        /// Stays null if the card is closed through Aceptar or Cancelar without clicking an option.
        /// </summary>
        public string OpcionEscogida;

        #region GSC
        public pTipoBorradoVentas(object _TheCallerForm)
            : base(_TheCallerForm)
        {
            this.windowWidth = 500;
            this.windowHeight = 450;
            // Unbound card kind. The card shows only the generated options.
            this.Kind = gsEnum.CardKind.Unbound;
        }
        #endregion

        #region Initializer
        public override void EndInit()
        {
            base.EndInit();
            // Runs after the base init, so `_ContentCanvas` is available as the grid's parent.
            CreateComponents();
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// Function for components creation
        /// </summary>
        protected void CreateComponents()
        {
            GridItems = new List<gsGridViewItem>();
            // Codes "0", "1" and "2" are what `iElement_OnButtonsGridItemsClick` checks.
            GridItems.Add(NewSubmenuElement("0", "Eliminar datos modo Normal", "database-delete.png"));
            GridItems.Add(NewSubmenuElement("1", "Eliminar datos modo Training", "database-delete.png"));
            GridItems.Add(NewSubmenuElement("2", "Eliminar datos modo Normal y Training", "database-delete.png"));
            NewSubmenu(GridItems);
            // ---
        }
        /// <summary>
        ///  Function to create the options submenu 
        /// </summary>
        protected void NewSubmenu(List<gsGridViewItem> items)
        {
            // A 1×3 grid of 440×80 cells holds the three 410×76 items. Its height of 290 is a
            // little over 3 × 80 = 240.
            gsEditGridView nMenu;
            nMenu = new gsEditGridView();
            nMenu.BeginInit();
            // -
            nMenu.Width = 450;
            nMenu.Height = 290;
            // -
            nMenu.ElementBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            nMenu.ElementBorderThickness = new System.Windows.Thickness(0);
            nMenu.Parent = _ContentCanvas;
            nMenu.ParentWindow = null;
            nMenu.GridOrderMode = gsEnum.gsGridOrderModeEnum.Order;
            nMenu.GridItemsType = "Familia";
            nMenu.GridCellsCanDecreaseSize = false;
            nMenu.GridCellsCanIncreaseSize = false;
            nMenu.GridCols = 1;
            nMenu.GridRows = 3;
            nMenu.GridItemsWidth = 440;
            nMenu.GridItemsHeight = 80;
            nMenu.GridCanChangeValues = false;
            nMenu.GridScrollerBarMode = gsEnum.gsGridViewScrollerBarModeEnum.None;
            nMenu.ButtonsGridMode = gsEnum.ButtonsGridModeEnum.Normal;
            // -
            nMenu.Left = 10;
            nMenu.Top = 60;
            // -
            nMenu.EndInit();
            // Items are replaced after `EndInit`, once the grid is configured.
            nMenu.ReplaceItems(items);
        }

        /// <summary>
        /// Item for the options submenu
        /// </summary>
        protected gsGridViewItemFamilia NewSubmenuElement(string codigo, string texto, string recurso)
        {
            // -----
            gsGridViewItemFamilia iElement;
            // ---
            iElement = new gsGridViewItemFamilia();
            iElement.BeginInit();
            iElement.Width = 410;
            iElement.Height = 76;
            iElement.ItemCodigo = codigo;
            // The translated text gets two trailing spaces.
            iElement.ItemText = gsLanguaje.GetLanguajeString(texto) + "  ";
            // An empty resource name leaves the item without an image.
            if (recurso != "")
            {
                iElement.ItemImage = gsResourceManager.getResourceBitmapImageByName(recurso);
            }
            iElement.ItemOrder = elementOrder;
            // Every item shares one handler, which tells them apart by `ItemCodigo`.
            iElement.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(iElement_OnButtonsGridItemsClick);
            elementOrder++;
            iElement.EndInit();
            return iElement;
        }
        #endregion

        #region Event raise's
        /// <summary>
        /// Captura de eventos proveniente del dialogo interno
        /// </summary>
        /// <param name="sender">Objeto emisor del evento</param>
        protected override void gsMessageDialog_Click(object sender)
        {
            // Lanzando evento de retorno al controlador padre
            switch (((gsEditButton)sender).Name)
            {
                case "Aceptar":
                    RunDownAnnimation();
                    this.DialogResult = true;
                    this.Close();
                    break;
                case "Cancelar":
                    RunDownAnnimation();
                    this.DialogResult = false;
                    this.Close();
                    break;
            }
        }
        private void iElement_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            // Any other code leaves `OpcionEscogida` unchanged, but the card still closes with
            // DialogResult true.
            switch (ButtonCodigo)
            {
                case "0":
                    {
                        this.OpcionEscogida = "0";
                        break;
                    }
                case "1":
                    {
                        this.OpcionEscogida = "1";
                        break;
                    }
                case "2":
                    {
                        this.OpcionEscogida = "2";
                        break;
                    }
            }
            
            RunDownAnnimation();
            this.DialogResult = true;
            this.Close();
        }





        #endregion

        // ----
        public void SetMode(bool opc_ticket, bool opc_print, bool opc_excel, bool opc_pdf)
        {
            // Positions map as ticket→0, print→1, excel→2. Calling this before `EndInit` throws
            // NullReferenceException because `GridItems` is still null.
            GridItems[0].IsEnabled = opc_ticket;
            GridItems[1].IsEnabled = opc_print;
            GridItems[2].IsEnabled = opc_excel;
            // With the three items built in `CreateComponents`, the count is 3 and `opc_pdf` has
            // no effect.
            if (GridItems.Count > 3)
            {
                GridItems[3].IsEnabled = opc_pdf;
            }
        }
    }
}
