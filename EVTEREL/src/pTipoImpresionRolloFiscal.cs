/*
 * A small modal card that asks where to send a fiscal roll listing, showing two large buttons: the
 * ticket printer (code "0") or a file (code "1"). Clicking a button stores its code in
 * OpcionEscogida and closes the card with DialogResult true. The Aceptar and Cancelar dialog
 * buttons close it with true or false without picking an option. The components are built only
 * after the base EndInit has run, and the first dialog button is then hidden.
 */
using System;
using System.Collections.Generic;
using pellaVo.WPF;
using pellaVo;
using System.Windows.Media;
using System.Windows;
using pellaVo.Data;
using static pellaVo.gsEnum;
using gsResourceManager = pellaVo.WPF.gsResourceManager;

namespace EVTEREL
{
    /// <summary>
    /// An unbound card of 500 by 350; the caller reads DialogResult and OpcionEscogida after it
    /// closes.
    /// </summary>
    public class pTipoImpresionRolloFiscal : gsWindowCard
    {
        private List<gsGridViewItem> GridItems;
        /// <summary>
        /// Incremented for each element created, so the display order follows creation order: 0 for
        /// the printer, 1 for the file.
        /// </summary>
        private int elementOrder = 0;
        /// <summary>
        /// Stays null unless one of the two buttons is clicked. Closing through Aceptar returns
        /// true while it is still null.
        /// </summary>
        public string OpcionEscogida;

        public pTipoImpresionRolloFiscal(Object _TheCallerForm)
            : base(_TheCallerForm)
        {
            windowWidth = 500;
            windowHeight = 350;
            Kind = pellaVo.gsEnum.CardKind.Unbound;
        }

        /// <summary>
        /// Builds the two buttons after the base initialisation, because they go onto
        /// _ContentCanvas and change TheButtons.
        /// </summary>
        public override void EndInit()
        {
            base.EndInit();
            CreateComponents();
        }
        protected void CreateComponents()
        {
            GridItems = new List<gsGridViewItem>();
            GridItems.Add(NewSubmenuElement("0", "Listar en impresora de Tickets", "ticketsprinter.png"));
            GridItems.Add(NewSubmenuElement("1", "Listar en un archivo", "fileunk.png"));

            NewSubmenu(GridItems);

            // Hides the first of the card's dialog buttons.
            TheButtons[0].Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// One column and two rows of 440 by 80 cells hold exactly the two 410 by 76 buttons, with
        /// no scroll bar.
        /// </summary>
        protected void NewSubmenu(List<gsGridViewItem> items)
        {
            pellaVo.WPF.gsEditGridView iSubmenu = new pellaVo.WPF.gsEditGridView();
            iSubmenu.BeginInit();
            iSubmenu.Width = 450;
            iSubmenu.Height = 200;
            iSubmenu.ElementBackground = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
            iSubmenu.ElementBorderThickness = new System.Windows.Thickness(0);
            iSubmenu.Parent = _ContentCanvas;
            iSubmenu.ParentWindow = null;

            iSubmenu.GridOrderMode = gsGridOrderModeEnum.Order;
            iSubmenu.GridItemsType = "Familia";
            iSubmenu.GridCellsCanDecreaseSize = false;
            iSubmenu.GridCellsCanIncreaseSize = false;
            iSubmenu.GridCols = 1;
            iSubmenu.GridRows = 2;
            iSubmenu.GridItemsWidth = 440;
            iSubmenu.GridItemsHeight = 80;
            iSubmenu.GridCanChangeValues = false;
            iSubmenu.GridScrollerBarMode = gsGridViewScrollerBarModeEnum.None;
            iSubmenu.ButtonsGridMode = ButtonsGridModeEnum.Normal;
            iSubmenu.Left = 10;
            iSubmenu.Top = 60;
            iSubmenu.EndInit();

            iSubmenu.ReplaceItems(items);
        }
        protected gsGridViewItemFamilia NewSubmenuElement(string codigo, string texto, String recurso)
        {
            gsGridViewItemFamilia iElement = new gsGridViewItemFamilia();
            iElement.BeginInit();
            iElement.Width = 410;
            iElement.Height = 76;
            iElement.ItemCodigo = codigo;
            // The text is translated and followed by two spaces. An empty resource name leaves the
            // button without an image.
            iElement.ItemText =  gsLanguaje.GetLanguajeString(texto) + "  ";
            if (recurso != "")
            {
                iElement.ItemImage = gsResourceManager.getResourceBitmapImageByName(recurso);
            }
            iElement.ItemOrder = elementOrder++;
            iElement.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(iElement_OnButtonsGridItemsClick);
            iElement.EndInit();
            return iElement;
        }

        protected override void gsMessageDialog_Click(object sender)
        {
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

        /// <summary>
        /// A code other than "0" or "1" leaves OpcionEscogida as it was, but the card still closes
        /// with true.
        /// </summary>
        private void iElement_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            switch (ButtonCodigo)
            {
                case "0":
                    OpcionEscogida = "0";
                    break;
                case "1":
                    OpcionEscogida = "1";
                    break;
            }
            RunDownAnnimation();
            this.DialogResult = true;
            this.Close();
        }
    }
}
