/*
 * Shows a card window that lists four print options in a one-column grid and records the code of
 * the one the user picks. The grid only exists after EndInit, which runs base.EndInit and then
 * CreateComponents. CreateComponents builds the four items through NewSubmenuElement and hands
 * them to NewSubmenu, which places them on the content canvas. Clicking an item stores its code in
 * OpcionEscogida and closes the window with DialogResult true. The Aceptar and Cancelar dialog
 * buttons close it with true or false without touching OpcionEscogida.
 */
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.Persistence;
using pellaVo.WPF;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Collections.Generic;
using gsResourceManager = pellaVo.WPF.gsResourceManager;
namespace EVTEREL
{
    public class pTipoImpresionZ : gsWindowCard
    {
        private List<gsGridViewItem> GridItems;
        /// <summary>
        /// Source of each item's ItemOrder; it starts at 0 and NewSubmenuElement increments it once
        /// per item, so the four items get 0 to 3.
        /// </summary>
        private int elementOrder;

        /// <summary>
        /// Null until an item is clicked; closing through Aceptar also gives DialogResult true and
        /// can leave it null.
        /// </summary>
        public string OpcionEscogida;

        public pTipoImpresionZ(object _TheCallerForm)
            : base(_TheCallerForm)
        {
            windowWidth = 500;
            windowHeight = 550;
            this.Kind = gsEnum.CardKind.Unbound;
        }

        public override void EndInit()
        {
            base.EndInit();
            CreateComponents();
        }

        protected void CreateComponents()
        {

            GridItems = new List<gsGridViewItem>();

            // Each item code is the value later stored in OpcionEscogida; only the first item uses
            // lleno.png, the others vacio.png.
            GridItems.Add(NewSubmenuElement("0", "Sin artículos ni tramos", "lleno.png"));
            GridItems.Add(NewSubmenuElement("1", "Con artículos", "vacio.png"));
            GridItems.Add(NewSubmenuElement("2", "Con tramos", "vacio.png"));
            GridItems.Add(NewSubmenuElement("3", "Con artículos y tramos", "vacio.png"));
            
            NewSubmenu(GridItems);

            // Hides only the first dialog button, and the other buttons keep the state the base
            // class gave them.
            TheButtons[0].Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// The grid has 1 column and 4 rows of 440x80 cells inside a 450x400 area, so the four
        /// items fit with no scroll bar; ReplaceItems is called only after EndInit.
        /// </summary>
        protected void NewSubmenu(List<gsGridViewItem> items)
        {

            gsEditGridView IGridEditFamilia = new gsEditGridView();

            
            IGridEditFamilia.BeginInit();

            IGridEditFamilia.Width = 450;
            IGridEditFamilia.Height = 400;
            IGridEditFamilia.ElementBackground = new SolidColorBrush(Colors.Transparent);
            IGridEditFamilia.ElementBorderThickness = new System.Windows.Thickness(0);
            IGridEditFamilia.Parent = _ContentCanvas;
            IGridEditFamilia.ParentWindow = null;

            IGridEditFamilia.GridOrderMode = gsEnum.gsGridOrderModeEnum.Order;
            IGridEditFamilia.GridItemsType = "Familia";
            IGridEditFamilia.GridCellsCanDecreaseSize = false;
            IGridEditFamilia.GridCellsCanIncreaseSize = false;
            IGridEditFamilia.GridCols = 1;
            IGridEditFamilia.GridRows = 4;
            IGridEditFamilia.GridItemsWidth = 440;
            IGridEditFamilia.GridItemsHeight = 80;
            IGridEditFamilia.GridCanChangeValues = false;
            IGridEditFamilia.GridScrollerBarMode = gsEnum.gsGridViewScrollerBarModeEnum.None;
            IGridEditFamilia.ButtonsGridMode = gsEnum.ButtonsGridModeEnum.Normal;
            IGridEditFamilia.Left = 10;
            IGridEditFamilia.Top = 60;
            IGridEditFamilia.EndInit();
            IGridEditFamilia.ReplaceItems(items);

        }

        protected gsGridViewItemFamilia NewSubmenuElement(string codigo, string texto, string recurso)
        {
            gsGridViewItemFamilia iElement = new gsGridViewItemFamilia();

            iElement.BeginInit();
            iElement.Width = 410; 
            iElement.Height = 76;
            iElement.ItemCodigo = codigo;
            iElement.ItemText = gsLanguaje.GetLanguajeString(texto) + "  ";
            // An empty resource name leaves ItemImage unset.
            if (recurso != "")
            {
                iElement.ItemImage = gsResourceManager.getResourceBitmapImageByName(recurso);
            }
            iElement.ItemOrder = elementOrder;
            iElement.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(iElement_OnButtonsGridItemsClick);
            elementOrder++;
            iElement.EndInit();
            return iElement;
        }


        protected override void gsMessageDialog_Click(object sender)
        {
            // The sender is cast to gsEditButton and matched by Name; any name other than Aceptar
            // or Cancelar does nothing.
            switch(((gsEditButton)sender).Name)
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
            } //endSwitch


        }

        /// <summary>
        /// Only codes "0" to "3" set OpcionEscogida; any other code still closes the window with
        /// DialogResult true and leaves the earlier value in place.
        /// </summary>
        void iElement_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            switch (ButtonCodigo)
            {
                case "0": OpcionEscogida = "0"; break;
                case "1": OpcionEscogida = "1"; break;
                case "2": OpcionEscogida = "2"; break;
                case "3": OpcionEscogida = "3"; break;
            }

            this.RunDownAnnimation();
            this.DialogResult = true;
            this.Close();
        }


       

    }
}
