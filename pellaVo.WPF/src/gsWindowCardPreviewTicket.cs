/*
 * Read-only card that previews a ticket: a header control above a grid of its lines. The
 * constructor makes placeholder controls, and InitializeLayout replaces them with configured ones
 * placed on _ContentCanvas. InitializeStyle then binds TicketActual to the header and fills the
 * grid, so TicketActual must be set before styling runs; a null ticket would fail in
 * RecoverLineas. Button clicks are dispatched by the button's Name.
 */
using System;
using pellaVo.Persistence;

namespace pellaVo.WPF
{
    public class gsWindowCardPreviewTicket : gsWindowCard
    {
        public gsTicket TicketActual;
        private gsEditGridViewVariable gvTicket;
        private gsCabeceraTicket gvCabecera;

        public gsWindowCardPreviewTicket()
        {
            this.Kind = gsEnum.CardKind.None;
            this.windowWidth = 360;
            this.windowHeight = 590;
            // The handler always sets Cancel to false, so closing the card is never held back
            // here.
            this.Closing += new System.ComponentModel.CancelEventHandler(gsWindowCardPreviewTicket_Closing);
            // These instances keep the fields non-null until InitializeLayout replaces them with
            // the configured controls.
            this.gvTicket = new gsEditGridViewVariable();
            this.gvCabecera = new gsCabeceraTicket();
        }
        public gsWindowCardPreviewTicket(System.Object _TheCallerForm)
            : this()
        {
            this.TheCallerWindow = (System.Windows.Window)_TheCallerForm;
        }
        void gsWindowCardPreviewTicket_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = false;
        }
        #region Eventos - Métodos - Sobreescritura
        protected override void InitializeLayout()
        {
            if (ComponentInitialized)
            {
                base.InitializeLayout();
                this.gvCabecera = new gsCabeceraTicket();
                this.gvCabecera.BeginInit();
                this.gvCabecera.Width = 310;
                this.gvCabecera.Height = 100;
                this.gvCabecera.Parent = _ContentCanvas;
                this.gvCabecera.Left = 10;
                this.gvCabecera.Top = 60;
                this.gvCabecera.EndInit();

                this.gvTicket = new gsEditGridViewVariable();
                this.gvTicket.BeginInit();
                this.gvTicket.AllowDeleting = false;
                this.gvTicket.AllowSorting = false;
                this.gvTicket.ElementClass = "LightBlue";
                this.gvTicket.ButtonsGridMode = gsEnum.ButtonsGridModeEnum.Normal;
                this.gvTicket.GridOrderMode = gsEnum.gsGridOrderModeEnum.Order;
                this.gvTicket.Top = 170;
                this.gvTicket.Left = 10;
                this.gvTicket.Width = 310;
                this.gvTicket.Height = 328;
                this.gvTicket.Parent = _ContentCanvas;
                this.gvTicket.ParentWindow = this;
                this.gvTicket.GridScrollerBarMode = gsEnum.gsGridViewScrollerBarModeEnum.FullNormal;
                this.gvTicket.EndInit();
            }
        }
        protected override void InitializeStyle()
        {
            if (this.ComponentInitialized)
            {
                base.InitializeStyle();
                this.gvCabecera.Ticket = this.TicketActual;
                this.RecoverLineas(TicketActual);

                this.TheButtons[0].Visibility = System.Windows.Visibility.Hidden;
                this.TheButtons[1].ButtonText = gsLanguaje.GetLanguajeString("Volver");
            }
        }
        void RecoverLineas(gsTicket Ticket)
        {
            this.gvTicket.Freeze();
            // Clears the grid by repeatedly removing the first item until none remain, so repeated
            // calls never duplicate lines.
            while (this.gvTicket.Items.Count > 0)
                this.gvTicket.RemoveItem(this.gvTicket.Items[0]);

            foreach (gsTicketLinea Linea in Ticket.GetLineasTicket())
            {
                // Lines whose Estado is "D" are left out of the preview.
                if (Linea.Estado != "D")
                {
                    gsGridViewItemLineaTicket gridItem;
                    gridItem = new gsGridViewItemLineaTicket();
                    gridItem.BeginInit();
                    gridItem.Width = 260;
                    gridItem.Height = 40;
                    // Orders follow the added items rather than the ticket's own positions. For
                    // example, if the second of three lines is skipped, the third gets ItemOrder
                    // 1.
                    gridItem.ItemOrder = this.gvTicket.Items.Count;
                    gridItem.ItemText = Linea.CodigoArticulo;
                    gridItem.ItemTicketLinea = Linea;
                    gridItem.EndInit();
                    this.gvTicket.AddItem(gridItem);
                }
            }
            this.gvTicket.UnFreeze();
        }
        protected override void gsMessageDialog_Click(System.Object sender)
        {
            // The sender must be a gsEditButton; a Name other than "Aceptar" or "Cancelar" does
            // nothing.
            switch (((gsEditButton)sender).Name)
            {
                case "Aceptar":
                    // Accepting notifies listeners, plays the closing animation, then sets
                    // DialogResult to true before closing; cancelling follows the same order with
                    // false.
                    if (CanCloseCard())
                    {
                        OnWindowCardClick(gsWindowCard.ButtonKindEnum.Aceptar);
                        RunDownAnnimation();
                        this.DialogResult = true;
                        this.Close();
                    }
                    break;
                case "Cancelar":
                    OnWindowCardClick(gsWindowCard.ButtonKindEnum.Cancelar);
                    RunDownAnnimation();
                    this.DialogResult = false;
                    this.Close();
                    break;
            }
        }
        /// <summary>
        /// Always returns true, so Aceptar always closes the card.
        /// </summary>
        protected bool CanCloseCard()
        {
            return true;
        }
        #endregion
    }
}
