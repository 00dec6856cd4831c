/*
 * Shows a 500×520 card dialog with four output choices: ticket printer, print or preview, Excel
 * export and PDF export. The choices sit in a single column of four rows. Clicking a choice stores
 * its code, "0" to "3", in OpcionEscogida and closes the card with DialogResult true. The Aceptar
 * and Cancelar buttons close it with true or false without setting a choice. SetMode enables or
 * disables each entry by position, so it can only be called after EndInit has built GridItems.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using pellaVo.WPF;
using static pellaVo.gsEnum;
using pellaVo;
using gsResourceManager = pellaVo.WPF.gsResourceManager;

namespace EVTEREL
{
    public class pTipoImpresion : gsWindowCard
    {
        /// <summary>
        /// Each entry's index in this list equals its code, and SetMode relies on that order.
        /// </summary>
        private List<gsGridViewItem> GridItems;
        /// <summary>
        /// This counter starts at zero and is incremented once per created element, so the four
        /// entries get ItemOrder values 0, 1, 2 and 3.
        /// </summary>
        private Int32 elementOrder;
        /// <summary>
        /// OpcionEscogida stays null until a grid entry is clicked, so closing through Aceptar
        /// returns true with no choice recorded.
        /// </summary>
        public string OpcionEscogida;

        public pTipoImpresion(object _TheCallerForm): base(_TheCallerForm) 
        {
            this.windowWidth = 500;
            this.windowHeight = 520;

            this.Kind = CardKind.Unbound;
        }

        /// <summary>
        /// The menu is built only after base initialization has finished, because NewSubmenu
        /// attaches the grid to _ContentCanvas.
        /// </summary>
        public override void EndInit()
        {
            base.EndInit();

            CreateComponents();
        }

        protected void CreateComponents()
        {
            GridItems = new List<gsGridViewItem>();

            // These codes must match the case labels in iElement_OnButtonsGridItemsClick, which
            // copies the clicked code into OpcionEscogida.
            GridItems.Add(NewSubmenuElement("0", "Impresión en impresora de Tickets", "ticketsprinter.png"));
            GridItems.Add(NewSubmenuElement("1", "Impresión / Previsualización", "print.png"));
            GridItems.Add(NewSubmenuElement("2", "Exportación EXCEL", "excel.png"));
            GridItems.Add(NewSubmenuElement("3", "Exportación PDF", "acrobat.png"));

            NewSubmenu(GridItems);

        }

        protected void NewSubmenu(List<gsGridViewItem> items)
        {
            // Properties are set between BeginInit and EndInit, and items are supplied only after
            // EndInit. Four rows of 80 give 320, which fits within the grid's height of 370.
            gsEditGridView grid = new gsEditGridView();
            grid.BeginInit();
            grid.Width = 450;
            grid.Height = 370;
            grid.ElementBackground = new SolidColorBrush(Colors.Transparent);
            grid.ElementBorderThickness = new Thickness(0);
            grid.Parent = _ContentCanvas;
            grid.ParentWindow = null;

            grid.GridOrderMode = gsGridOrderModeEnum.Order;
            grid.GridItemsType = "Familia";
            grid.GridCellsCanDecreaseSize = false;
            grid.GridCellsCanIncreaseSize = false;
            grid.GridCols = 1;
            grid.GridRows = 4;
            grid.GridItemsWidth = 440;
            grid.GridItemsHeight = 80;
            grid.GridCanChangeValues = false;
            grid.GridScrollerBarMode = gsGridViewScrollerBarModeEnum.FullNormal;
            grid.ButtonsGridMode = ButtonsGridModeEnum.Normal;

            grid.Left = 10;
            grid.Top = 60;

            grid.EndInit();

            grid.ReplaceItems(items);

        }

        protected gsGridViewItemFamilia NewSubmenuElement(string codigo, string texto, string recurso)
        {
            gsGridViewItemFamilia iElement = new gsGridViewItemFamilia();

            iElement.BeginInit();

            iElement.Width = 410;
            iElement.Height = 76;

            iElement.ItemCodigo = codigo;

            // The text is passed through gsLanguaje for translation, and two trailing spaces are
            // appended to it.
            iElement.ItemText = gsLanguaje.GetLanguajeString(texto) + "  ";
            
            // An empty resource name skips the image, while a null name would still pass this
            // check.
            if (recurso != "")
            {
                iElement.ItemImage = gsResourceManager.getResourceBitmapImageByName(recurso);
            }

            // The current counter value is assigned before it is incremented, so the first element
            // gets order 0.
            iElement.ItemOrder = elementOrder;

            iElement.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(iElement_OnButtonsGridItemsClick);

            elementOrder++;

            iElement.EndInit();

            return iElement;
        }

        /// <summary>
        /// The sender's Name decides the result, and buttons with any other name leave the card
        /// open.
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
        /// A code outside "0" to "3" leaves OpcionEscogida unchanged, but the card still closes
        /// with DialogResult true.
        /// </summary>
        private void iElement_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            switch (ButtonCodigo)
            {
                case "0":
                    this.OpcionEscogida = "0";
                    break;
                case "1":
                    this.OpcionEscogida = "1";
                    break;
                case "2":
                    this.OpcionEscogida = "2";
                    break;
                case "3":
                    this.OpcionEscogida = "3";
                    break;
            }

            this.RunDownAnnimation();
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Parameters map to positions 0 to 3 in creation order. Calling this before EndInit
        /// throws, because GridItems is still null.
        /// </summary>
        public void SetMode(bool opc_ticket, bool opc_print, bool opc_excel, bool opc_pdf)
        {
            GridItems[0].IsEnabled = opc_ticket;
            GridItems[1].IsEnabled = opc_print;
            GridItems[2].IsEnabled = opc_excel;
            GridItems[3].IsEnabled = opc_pdf;
        }
    }
}
