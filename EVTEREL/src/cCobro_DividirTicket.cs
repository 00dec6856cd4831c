/*
 * Runs the bill-splitting screen: two side-by-side ticket grids, where a tap on a line in one grid
 * moves one unit of it to the other ticket. The constructor hosts everything in a pAsistentePage
 * placed on the caller's Canvas. CreateLayout builds the panels, headers and grids, and setting
 * TicketActual fills the left grid. Both click handlers lead into MoveLine, which creates the new
 * ticket on first use, adds or increments a destination line and decrements the source line.
 * MoveLine also carries pack contents through MoverContenidoPack and MoveLinePack, then rebuilds
 * both grids with RecoverLineas. QueryDeshacerDivision and DeshacerDivision put units back, and
 * Close removes the controls and the page.
 */
using System;
using System.Data;
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using static pellaVo.gsEnum;
using pellaVo.Persistence;
using pellaVo.WPF;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace EVTEREL
{
    /// <summary>
    /// Grid-kind generic data screen; the base gets a null parent, and Parent is set afterwards in
    /// the constructor to the page's content canvas.
    /// </summary>
    class cCobro_DividirTicket : gsGenericData
    {

        #region Declare

        /// <summary>
        /// Page that frames the screen; created in the constructor, then detached from its owner
        /// and set to null in Close.
        /// </summary>
        public pAsistentePage pAP;

        /// <summary>
        /// Left column: background panel, header and grid, all showing TicketActual.
        /// </summary>
        private gsEditPanel _RectangleL;
        private gsEditGridViewVariable gvTicketL;
        private gsCabeceraTicket gvCabeceraL;

        /// <summary>
        /// Right column: the same three controls showing TicketNuevo, empty until the first unit is
        /// moved across.
        /// </summary>
        private gsEditPanel _RectangleR;
        private gsEditGridViewVariable gvTicketR;
        private gsCabeceraTicket gvCabeceraR;

        private gsEditLabel _LabelOriginal;
        private gsEditLabel _LabelFraccionado;

        /// <summary>
        /// Re-entry guard shared by both click handlers, so a click event that arrives while a move
        /// is still running is dropped instead of moving a second unit.
        /// </summary>
        private bool IsDoing;
        /// <summary>
        /// Backing field of TicketActual; assigning it directly skips the left-grid refresh that
        /// the property setter does.
        /// </summary>
        public gsTicket ticketActual;
        /// <summary>
        /// Null until the first unit is moved right; MoveLine creates it through CrearNuevoTicket,
        /// and DeshacerDivision deletes it and sets it back to null.
        /// </summary>
        public gsTicket TicketNuevo;

        /// <summary>
        /// Cached CONSOLIDARSINO setting: empty means not read yet, and ConsolidarLineas then
        /// leaves it as "S" or "N".
        /// </summary>
        private string _consolidarlineas = "";

        #endregion

        #region Constructor

        public cCobro_DividirTicket(Object theParent)
            : base(null)
        {
            // The page is built between BeginInit and EndInit with its caption and owner;
            // theParent is cast to Canvas, so any other owner type makes the cast throw.
            pAP = new pAsistentePage();
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Dividir Ticket");
            pAP.FrameOwner = (Canvas)theParent;
            pAP.EndInit();

            // Every control built in CreateComponents takes this Parent, so they all end up inside
            // the page's content canvas rather than directly on the owner.
            Parent = pAP._ContentCanvas;
            ((Canvas)theParent).Children.Add(pAP);

            this.gsGenericDataKind = gsGenericDataKindEnum.Grid;

            // HelpMessage holds a lookup key for the help text, not the text itself.
            this.HelpCaption = "Ayuda - Dividir Ticket";
            this.HelpMessage = "HELPDIVIDIRTICKET";
        }

        #endregion Constructor

        #region Form Layout

        /// <summary>
        /// Only builds the controls; id is not used and the result is always true.
        /// </summary>
        public override Nullable<bool> CreateLayout(String id)
        {
            CreateComponents();
            return true;
        }

        public gsTicket TicketActual
        {
            get
            {
                return ticketActual;
            }
            // The setter refills the left grid only once the grids exist; a ticket assigned
            // earlier is loaded at the end of CreateComponents instead.
            set
            {
                ticketActual = value;
                if (ticketActual != null && gvTicketL != null)
                {
                    RecoverLineas(ticketActual, gvTicketL);
                }
            }
        }

        /// <summary>
        /// Lays out two equal columns, at Left 167 and 527, each 330 wide with a 30-pixel gap. In
        /// each column the panel spans Top 70 to 578 (70 + 508), the caption label sits at Top 90,
        /// the header at 130 and the grid from 240 to 568 (240 + 328). Header and grid are inset 10
        /// pixels on each side (177 and 310 = 330 - 20).
        /// </summary>
        public void CreateComponents()
        {
            _RectangleL = new gsEditPanel();
            _RectangleL.BeginInit();
            _RectangleL.ElementBorderThickness = new System.Windows.Thickness(0);
            _RectangleL.ElementBackground = new SolidColorBrush(Colors.Black);
            _RectangleL.ElementBackground.Opacity = 0.15;
            _RectangleL.Left = 167;
            _RectangleL.Top = 70;
            _RectangleL.Width = 330;
            _RectangleL.Height = 508;
            _RectangleL.Parent = Parent;
            _RectangleL.EndInit();

            gvCabeceraL = new gsCabeceraTicket();
            gvCabeceraL.BeginInit();
            gvCabeceraL.Width = 310;
            gvCabeceraL.Height = 100;
            gvCabeceraL.Parent = Parent;
            gvCabeceraL.Left = 177;
            gvCabeceraL.Top = 130;
            gvCabeceraL.EndInit();

            gvTicketL = new gsEditGridViewVariable();
            gvTicketL.BeginInit();
            // Deleting and sorting are off, so lines leave a grid only through MoveLine, and the
            // order shown stays the order from RecoverLineas.
            gvTicketL.AllowDeleting = false;
            gvTicketL.AllowSorting = false;
            gvTicketL.ElementClass = "LightBlue";
            gvTicketL.ButtonsGridMode = ButtonsGridModeEnum.Normal;
            gvTicketL.GridOrderMode = gsGridOrderModeEnum.Order;
            gvTicketL.Top = 240;
            gvTicketL.Left = 177;
            gvTicketL.Width = 310;
            gvTicketL.Height = 328;
            gvTicketL.Parent = Parent;
            gvTicketL.ParentWindow = WindowParent;
            gvTicketL.GridScrollerBarMode = gsGridViewScrollerBarModeEnum.FullNormal;
            // A tap on a left item moves one unit from TicketActual to TicketNuevo.
            gvTicketL.OnButtonsGridItemClick += new gsEditGridViewVariable.ButtonsGridItemClick(gvTicketL_OnButtonsGridItemClick);
            gvTicketL.EndInit();

            _RectangleR = new gsEditPanel();
            _RectangleR.BeginInit();
            _RectangleR.ElementBorderThickness = new System.Windows.Thickness(0);
            _RectangleR.ElementBackground = new SolidColorBrush(Colors.Black);
            _RectangleR.ElementBackground.Opacity = 0.15;
            _RectangleR.Left = 527;
            _RectangleR.Top = 70;
            _RectangleR.Width = 330;
            _RectangleR.Height = 508;
            _RectangleR.Parent = Parent;
            _RectangleR.EndInit();

            gvCabeceraR = new gsCabeceraTicket();
            gvCabeceraR.BeginInit();
            gvCabeceraR.Width = 310;
            gvCabeceraR.Height = 100;
            gvCabeceraR.Parent = Parent;
            gvCabeceraR.Left = 537;
            gvCabeceraR.Top = 130;
            gvCabeceraR.EndInit();

            gvTicketR = new gsEditGridViewVariable();
            gvTicketR.BeginInit();
            gvTicketR.AllowDeleting = false;
            gvTicketR.AllowSorting = false;
            gvTicketR.ElementClass = "LightBlue";
            gvTicketR.ButtonsGridMode = ButtonsGridModeEnum.Normal;
            gvTicketR.GridOrderMode = gsGridOrderModeEnum.Order;
            gvTicketR.Top = 240;
            gvTicketR.Left = 537;
            gvTicketR.Width = 310;
            gvTicketR.Height = 328;
            gvTicketR.Parent = Parent;
            gvTicketR.ParentWindow = WindowParent;
            gvTicketR.GridScrollerBarMode = gsGridViewScrollerBarModeEnum.FullNormal;
            // A tap on a right item moves one unit back from TicketNuevo to TicketActual.
            gvTicketR.OnButtonsGridItemClick += new gsEditGridViewVariable.ButtonsGridItemClick(gvTicketR_OnButtonsGridItemClick);
            gvTicketR.EndInit();




            // The captions are centred across the full panel width, above the headers, on a
            // transparent background.
            _LabelOriginal = new gsEditLabel();
            _LabelOriginal.BeginInit();
            _LabelOriginal.Top = 90;
            _LabelOriginal.Left = 167;
            _LabelOriginal.Width = 330;
            _LabelOriginal.Height = 50;
            _LabelOriginal.LabelClass = "Transparent";
            _LabelOriginal.TextHAlignment = System.Windows.TextAlignment.Center;
            _LabelOriginal.TextColor = new SolidColorBrush(System.Windows.Media.Colors.White);
            _LabelOriginal.TextSize = 20;
            _LabelOriginal.Parent = Parent;
            _LabelOriginal.Caption = gsLanguaje.GetLanguajeString("Ticket Original");
            _LabelOriginal.EndInit();

            _LabelFraccionado = new gsEditLabel();
            _LabelFraccionado.BeginInit();
            _LabelFraccionado.Top = 90;
            _LabelFraccionado.Left = 527;
            _LabelFraccionado.Width = 330;
            _LabelFraccionado.Height = 50;
            _LabelFraccionado.LabelClass = "Transparent";
            _LabelFraccionado.TextHAlignment = System.Windows.TextAlignment.Center;
            _LabelFraccionado.TextColor = new SolidColorBrush(System.Windows.Media.Colors.White);
            _LabelFraccionado.TextSize = 20;
            _LabelFraccionado.Parent = Parent;
            _LabelFraccionado.Caption = gsLanguaje.GetLanguajeString("Nuevo Ticket");
            _LabelFraccionado.EndInit();

            // Loads a ticket that was assigned before the grids existed, when the property setter
            // could not fill the grid.
            if (TicketActual != null)
            {
                RecoverLineas(TicketActual, gvTicketL);
            }
        }

        /// <summary>
        /// Rebuilds a grid from scratch out of the ticket's current lines. Its header is detached
        /// first and gets the ticket back only after the items are rebuilt and renumbered, so it
        /// never shows a half-built state. MoveLine calls this for both grids after every move, so
        /// any item it added itself is replaced here.
        /// </summary>
        private void RecoverLineas(gsTicket Ticket, gsEditGridViewVariable View)
        {
            View.Freeze();
            if (View == gvTicketL)
            {
                gvCabeceraL.Ticket = null;
            }
            if (View == gvTicketR)
            {
                gvCabeceraR.Ticket = null;
            }
            // The grid is frozen and cleared first, so items from the previous state never mix
            // with the new ones.
            View.ClearItems();
            foreach (gsTicketLinea ln in Ticket.GetLineasTicket())
            {
                // Lines with Estado "D" stay in the ticket but are not shown, so they cannot be
                // tapped or moved.
                if (ln.Estado != "D")
                {
                    gsGridViewItemLineaTicket newItem = new gsGridViewItemLineaTicket();
                    newItem.BeginInit();
                    newItem.Width = 260;
                    newItem.Height = 40;
                    // Orders follow the count at insertion time, so three visible lines get
                    // ItemOrder 0, 1 and 2.
                    newItem.ItemOrder = View.Items.Count;
                    newItem.ItemText = ln.CodigoArticulo;
                    newItem.ItemTicketLinea = ln;
                    newItem.EndInit();
                    View.AddItem(newItem);
                }
            }
            if (Ticket != null)
            {
                // Renumbers the ticket's lines against the items just added.
                cTicket.zTicket.RenumerateLineas(Ticket, View.Items);
            }
            View.UnFreeze();
            if (View == gvTicketL)
            {
                gvCabeceraL.Ticket = Ticket;
            }
            if (View == gvTicketR)
            {
                gvCabeceraR.Ticket = Ticket;
            }
        }

        /// <summary>
        /// Mover la linea del TicketNuevo a TicketActual
        /// </summary>
        private void gvTicketR_OnButtonsGridItemClick(Object sender, String ButtonCodigo)
        {
            // Only Tipo "1" and "2" lines react to taps. This test runs before the IsDoing guard,
            // so taps on other lines never touch the guard.
            if (((gsGridViewItemLineaTicket)sender).ItemTicketLinea.Tipo != "1" &&
                ((gsGridViewItemLineaTicket)sender).ItemTicketLinea.Tipo != "2")
            {
                return;
            }
            if (IsDoing)
                return;
            IsDoing = true;
            // The guard is released on this early exit too; otherwise every later tap would be
            // ignored.
            if (gvTicketR.Items.IndexOf((gsGridViewItem)sender) < 0)
            {
                // no existe el objeto, por lo general ha sido borrado anteriormente
                // Esto ocurre por lo que parece ser un fallo en el mouse, , que envía el evento dos veces
                // sin haber pasado por el Up de por medio

                IsDoing = false;
                return;
            }

            // false selects the right-to-left direction in MoveLine.
            MoveLine((gsGridViewItemLineaTicket)sender, false);

            IsDoing = false;
        }

        /// <summary>
        /// Mover la linea del TicketActual a TicketNuevo
        /// </summary>
        private void gvTicketL_OnButtonsGridItemClick(Object sender, String ButtonCodigo)
        {
            // Same Tipo filter as the right grid: Tipo "3" lines move only as part of a pack,
            // through MoverContenidoPack.
            if (((gsGridViewItemLineaTicket)sender).ItemTicketLinea.Tipo != "1" &&
                ((gsGridViewItemLineaTicket)sender).ItemTicketLinea.Tipo != "2")
            {
                return;
            }

            if (IsDoing)
                return;
            IsDoing = true;

            if (gvTicketL.Items.IndexOf((gsGridViewItem)sender) < 0)
            {
                // no existe el objeto, por lo general ha sido borrado anteriormente
                // Esto ocurre por lo que parece ser un fallo en el mouse, , que envía el evento dos veces
                // sin haber pasado por el Up de por medio

                IsDoing = false;
                return;
            }

            // true selects the left-to-right direction, from TicketActual to TicketNuevo.
            MoveLine((gsGridViewItemLineaTicket)sender, true);

            IsDoing = false;
        }

        /// <summary>
        /// Moves exactly one unit of the tapped line. Separar true goes from TicketActual to
        /// TicketNuevo, false the other way. The destination gets a new one-unit copy of the line,
        /// or an increment on a matching line when consolidation is on. The source line then loses
        /// a unit and is removed at zero. Both grids are rebuilt at the end, which is why callers
        /// only need to pass the tapped item.
        /// </summary>
        private void MoveLine(gsGridViewItemLineaTicket sender, bool Separar)
        {
            gsTicket TicketOrigen;
            gsTicket TicketDestino;

            if (Separar)
            {
                TicketOrigen = TicketActual;
                TicketDestino = TicketNuevo;
            }
            else
            {
                TicketOrigen = TicketNuevo;
                TicketDestino = TicketActual;
            }

            gsTicketLinea LineaOrigen = sender.ItemTicketLinea;
            gsTicketLinea LineaDestino = null;

            // With no source ticket or no line behind the item, nothing is moved.
            if (TicketOrigen == null)
                return;
            if (LineaOrigen == null)
                return;

            gsGridViewItemLineaTicket nuevaLinea;
            switch (LineaOrigen.Tipo)
            {
                case "1":
                    // The first move to the right creates the new ticket. It is kept in
                    // TicketNuevo only when separating, because the left side always shows
                    // TicketActual.
                    if (TicketDestino == null)
                    {
                        TicketDestino = CrearNuevoTicket();
                        if (Separar)
                        {
                            TicketNuevo = TicketDestino;
                        }
                    }
                    LineaDestino = null;
                    // With consolidation on, a unit joins an existing Tipo "1" destination line
                    // for the same article, never a pack line. Otherwise every moved unit gets its
                    // own destination line of one unit.
                    if (ConsolidarLineas())
                    {
                        LineaDestino = TicketDestino.GetLineaTicketByArticulo(LineaOrigen.CodigoArticulo);
                        if (LineaDestino != null && LineaDestino.Tipo != "1")
                        {
                            LineaDestino = null;
                        }
                    }
                    // Quantities change inside Freeze/UnFreeze on the ticket that owns the line,
                    // and kitchen units follow the sale units.
                    if (LineaDestino != null)
                    {
                        TicketDestino.Freeze();
                        LineaDestino.Unidades++;
                        LineaDestino.UnidadesCocina++;
                        TicketDestino.UnFreeze();
                    }
                    else
                    {
                        TicketDestino.Freeze();
                        // DuplicateLinea copies the source line into the new line, and the unit
                        // fields are then forced to 1, since only one unit moves per tap.
                        LineaDestino = TicketDestino.AddLineaTicket();
                        cTicket.zTicket.DuplicateLinea(LineaOrigen, LineaDestino);
                        LineaDestino.Unidades = 1;
                        LineaDestino.UnidadesCocina = 1;
                        TicketDestino.UnFreeze();

                        nuevaLinea = new gsGridViewItemLineaTicket();
                        nuevaLinea.BeginInit();
                        nuevaLinea.Width = 260;
                        nuevaLinea.Height = 40;
                        nuevaLinea.ItemText = LineaDestino.CodigoArticulo;
                        nuevaLinea.ItemTicketLinea = LineaDestino;

                        if (Separar)
                        {
                            // The new item goes after the existing ones in the destination grid
                            // and is scrolled into view.
                            nuevaLinea.ItemOrder = gvTicketR.Items.Count;
                        }
                        else
                        {
                            nuevaLinea.ItemOrder = gvTicketL.Items.Count;
                        }

                        nuevaLinea.EndInit();

                        if (Separar)
                        {
                            gvTicketR.AddItem(nuevaLinea);
                            gvTicketR.GotoItem(nuevaLinea);
                        }
                        else
                        {
                            gvTicketL.AddItem(nuevaLinea);
                            gvTicketL.GotoItem(nuevaLinea);
                        }
                    }
                    // The source loses the moved unit only after the destination holds it.
                    TicketOrigen.Freeze();
                    LineaOrigen.Unidades--;
                    LineaOrigen.UnidadesCocina--;
                    TicketOrigen.UnFreeze();
                    // Example: a line with Unidades 3 tapped three times goes 3, 2, 1, 0. On the
                    // third tap it leaves both the ticket and the grid, and the destination holds
                    // 3 units, or three one-unit lines without consolidation.
                    if (LineaOrigen.Unidades == 0)
                    {
                        TicketOrigen.GetLineasTicket().Remove(LineaOrigen);
                        if (Separar)
                        {
                            gvTicketL.RemoveItem(sender);
                        }
                        else
                        {
                            gvTicketR.RemoveItem(sender);
                        }
                    }
                    // Both grids are rebuilt from the tickets so that order, numbering and headers
                    // match the changed data.
                    RecoverLineas(TicketActual, gvTicketL);
                    RecoverLineas(TicketNuevo, gvTicketR);
                    break;
                // A pack line moves like an article line, but after it is moved its contents
                // follow and its completeness is worked out again.
                case "2":
                    if (TicketDestino == null)
                    {
                        TicketDestino = CrearNuevoTicket();
                        if (Separar)
                        {
                            TicketNuevo = TicketDestino;
                        }
                    }
                    LineaDestino = null;
                    // Unlike the Tipo "1" case, a consolidation match here is not checked against
                    // the matched line's Tipo.
                    if (ConsolidarLineas())
                    {
                        LineaDestino = TicketDestino.GetLineaTicketByArticulo(LineaOrigen.CodigoArticulo);
                    }
                    if (LineaDestino != null)
                    {
                        TicketDestino.Freeze();
                        LineaDestino.Unidades++;
                        LineaDestino.UnidadesCocina++;
                        TicketDestino.UnFreeze();
                    }
                    else
                    {
                        TicketDestino.Freeze();
                        LineaDestino = TicketDestino.AddLineaTicket();
                        cTicket.zTicket.DuplicateLinea(LineaOrigen, LineaDestino);
                        LineaDestino.Unidades = 1;
                        LineaDestino.UnidadesCocina = 1;
                        TicketDestino.UnFreeze();

                        nuevaLinea = new gsGridViewItemLineaTicket();
                        nuevaLinea.BeginInit();
                        nuevaLinea.Width = 260;
                        nuevaLinea.Height = 40;
                        nuevaLinea.ItemText = LineaDestino.CodigoArticulo;
                        nuevaLinea.ItemTicketLinea = LineaDestino;

                        if (Separar)
                        {
                            nuevaLinea.ItemOrder = gvTicketR.Items.Count;
                        }
                        else
                        {
                            nuevaLinea.ItemOrder = gvTicketL.Items.Count;
                        }

                        nuevaLinea.EndInit();

                        if (Separar)
                        {
                            gvTicketR.AddItem(nuevaLinea);
                            gvTicketR.GotoItem(nuevaLinea);
                        }
                        else
                        {
                            gvTicketL.AddItem(nuevaLinea);
                            gvTicketL.GotoItem(nuevaLinea);
                        }
                    }
                    TicketOrigen.Freeze();
                    LineaOrigen.Unidades--;
                    LineaOrigen.UnidadesCocina--;
                    TicketOrigen.UnFreeze();
                    // The contents move after the pack unit exists at the destination, because
                    // LineaDestino is the line they must be attached to.
                    MoverContenidoPack(TicketOrigen, TicketDestino, LineaOrigen, LineaDestino, Separar);
                    // Completeness is checked only after the contents have moved, so it reflects
                    // what the destination pack line now holds.
                    if (cTicket.IsPackComplete(TicketDestino, LineaDestino))
                    {
                        LineaDestino.IsPackComplete = true;
                    }
                    else
                    {
                        LineaDestino.IsPackComplete = false;
                    }
                    if (LineaOrigen.Unidades == 0)
                    {
                        TicketOrigen.GetLineasTicket().Remove(LineaOrigen);
                        if (Separar)
                        {
                            gvTicketL.RemoveItem(sender);
                        }
                        else
                        {
                            gvTicketR.RemoveItem(sender);
                        }
                    }
                    RecoverLineas(TicketActual, gvTicketL);
                    RecoverLineas(TicketNuevo, gvTicketR);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Moves one unit of a Tipo "3" content line between the same tickets as MoveLine and ties
        /// it to the destination pack line. Lines of any other Tipo are ignored. MoverContenidoPack
        /// calls it once per content row; MoveLine's closing RecoverLineas replaces the grid items
        /// added here.
        /// </summary>
        private void MoveLinePack(gsTicketLinea LineaOrigen, gsTicketLinea LineaDestino, bool Separar)
        {
            gsTicket TicketOrigen;
            gsTicket TicketDestino;

            if (Separar)
            {
                TicketOrigen = TicketActual;
                TicketDestino = TicketNuevo;
            }
            else
            {
                TicketOrigen = TicketNuevo;
                TicketDestino = TicketActual;
            }

            gsTicketLinea LineaOrigen2 = LineaOrigen;
            gsTicketLinea LineaDestino2 = null;

            if (TicketOrigen == null)
                return;
            if (LineaOrigen2 == null)
                return;

            gsGridViewItemLineaTicket nuevaLinea;
            switch (LineaOrigen2.Tipo)
            {
                case "3":
                    if (TicketDestino == null)
                    {
                        TicketDestino = CrearNuevoTicket();
                        if (Separar)
                        {
                            TicketNuevo = TicketDestino;
                        }
                    }
                    LineaDestino2 = null;
                    if (ConsolidarLineas())
                    {
                        // With consolidation, any destination line with the same article code
                        // takes the unit and keeps its own PerteneceA.
                        LineaDestino2 = TicketDestino.GetLineaTicketByArticulo(LineaOrigen2.CodigoArticulo);
                    }
                    if (LineaDestino2 != null)
                    {
                        TicketDestino.Freeze();
                        LineaDestino2.Unidades++;
                        LineaDestino2.UnidadesCocina++;
                        TicketDestino.UnFreeze();
                    }
                    else
                    {
                        TicketDestino.Freeze();
                        LineaDestino2 = TicketDestino.AddLineaTicket();
                        cTicket.zTicket.DuplicateLinea(LineaOrigen2, LineaDestino2);
                        // A new content line points at the destination pack line's Linea, not the
                        // source pack's, so it belongs to the pack it was moved with.
                        LineaDestino2.PerteneceA = LineaDestino.Linea;
                        LineaDestino2.Unidades = 1;
                        LineaDestino2.UnidadesCocina = 1;
                        TicketDestino.UnFreeze();

                        nuevaLinea = new gsGridViewItemLineaTicket();
                        nuevaLinea.BeginInit();
                        nuevaLinea.Width = 260;
                        nuevaLinea.Height = 40;
                        nuevaLinea.ItemText = LineaDestino2.CodigoArticulo;
                        nuevaLinea.ItemTicketLinea = LineaDestino2;

                        if (Separar)
                        {
                            nuevaLinea.ItemOrder = gvTicketR.Items.Count;
                        }
                        else
                        {
                            nuevaLinea.ItemOrder = gvTicketL.Items.Count;
                        }

                        nuevaLinea.EndInit();

                        if (Separar)
                        {
                            gvTicketR.AddItem(nuevaLinea);
                            gvTicketR.GotoItem(nuevaLinea);
                        }
                        else
                        {
                            gvTicketL.AddItem(nuevaLinea);
                            gvTicketL.GotoItem(nuevaLinea);
                        }
                    }
                    TicketOrigen.Freeze();
                    LineaOrigen2.Unidades--;
                    LineaOrigen2.UnidadesCocina--;
                    TicketOrigen.UnFreeze();
                    // At zero units the line is removed from the ticket only; the grids are
                    // refreshed by the caller, MoveLine.
                    if (LineaOrigen2.Unidades == 0)
                    {
                        TicketOrigen.GetLineasTicket().Remove(LineaOrigen2);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// For a pack line, reads the rows of t0_PacksValores for the article's TipoPack value, in
        /// Orden sequence. For each row it moves one unit of the first matching content line from
        /// the origin ticket. A match is a Tipo "3" line with Estado "A" whose GrupoPack equals the
        /// row's Codigo and whose PerteneceA is the origin pack line. If the article is not found,
        /// nothing moves. Example: rows with Codigo A and B move one A unit and one B unit.
        /// </summary>
        private void MoverContenidoPack(gsTicket TicketOrigen, gsTicket TicketDestino, gsTicketLinea LineaOrigen, gsTicketLinea LineaDestino, bool Separar)
        {
            var Articulo = cTicket.GetArticuloByCodigo(LineaOrigen.CodigoArticulo);
            if (Articulo != null)
            {
                gsGenericDataSource QPacksValores = new gsGenericDataSource(WindowParent);
                QPacksValores.ConnectionId = "main";
                // A null TipoPack becomes an empty code, and single quotes are doubled before the
                // value goes into the SQL text.
                QPacksValores.Query = "SELECT * FROM t0_PacksValores where Codigo_Pack = '" + (Articulo.Field<string>("TipoPack") ?? "").Replace("'", "''") + "' order by Orden";
                QPacksValores.ActivateDataConnection(false);

                foreach (var Composicion in QPacksValores.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    foreach (gsTicketLinea lineaPack2 in TicketOrigen.GetLineasTicket())
                    {
                        if (lineaPack2.Tipo == "3" &&
                            lineaPack2.GrupoPack == ((DataRow)Composicion).Field<string>("Codigo"))
                        {
                            if (lineaPack2.PerteneceA == LineaOrigen.Linea && lineaPack2.PerteneceA != null && lineaPack2.Estado == "A")
                            {
                                MoveLinePack(lineaPack2, LineaDestino, Separar);
                                // Only one content line moves per row. Leaving the loop straight
                                // away also means the line list is not walked further after
                                // MoveLinePack may have removed a line from it.
                                break;
                            }
                        }
                    }
                }
                // The data source is closed and destroyed on each call; nothing is kept between
                // moves.
                QPacksValores.CloseDataConnection();
                QPacksValores.Destroy();
                QPacksValores = null;
            }
        }

        /// <summary>
        /// Builds and saves an empty ticket whose header copies cash register, creator, rate,
        /// customer, zone, station and series from TicketActual, so TicketActual must be set. It
        /// takes the next number for the same register, starts with Estado "P", Tipo "N", no prints
        /// and one diner, and copies only the Tipo "1" discounts. The right header shows it at
        /// once.
        /// </summary>
        private gsTicket CrearNuevoTicket()
        {
            gsTicket res = new gsTicket();

            res.GetCabecera().Freeze();
            res.GetCabecera().Caja = TicketActual.GetCabecera().Caja;
            // The number comes from NextTicket for the original's register, so both tickets belong
            // to the same register sequence.
            res.GetCabecera().Numticket = cTicket.zTicket.NextTicket(TicketActual.GetCabecera().Caja);
            res.GetCabecera().Estado = "P";
            res.GetCabecera().Tipo = "N";
            res.GetCabecera().FechaCreacion = DateTime.Now;
            res.GetCabecera().UsuarioCreacion = TicketActual.GetCabecera().UsuarioCreacion;
            res.GetCabecera().UsuarioCreacion_Nombre = TicketActual.GetCabecera().UsuarioCreacion_Nombre;
            res.GetCabecera().UsuarioCreacion_Foto = TicketActual.GetCabecera().UsuarioCreacion_Foto;
            res.GetCabecera().Tarifa = TicketActual.GetCabecera().Tarifa;
            res.GetCabecera().Tarifa_Nombre = TicketActual.GetCabecera().Tarifa_Nombre;
            res.GetCabecera().Cliente = TicketActual.GetCabecera().Cliente;
            res.GetCabecera().Cliente_Nombre = TicketActual.GetCabecera().Cliente_Nombre;
            res.GetCabecera().NumImpresiones = 0;
            res.GetCabecera().Zona = TicketActual.GetCabecera().Zona;
            res.GetCabecera().Puesto = TicketActual.GetCabecera().Puesto;
            res.GetCabecera().Puesto_Nombre = TicketActual.GetCabecera().Puesto_Nombre;
            res.GetCabecera().Serie = TicketActual.GetCabecera().Serie;
            // The new ticket starts with one diner whatever the original had;
            // QueryDeshacerDivision later restores the original's count.
            res.GetCabecera().Comensales = 1;
            res.GetCabecera().UnFreeze();

            gsTicketDto newDto;
            foreach (gsTicketDto dto in TicketActual.GetDtosTicket())
            {
                // Other discount types are not copied, since they do not apply to the ticket as a
                // whole.
                if (dto.Tipo == "1")
                {
                    // descuento a nivel de ticket
                    newDto = res.AddDtoTicket();
                    newDto.Descuento = dto.Descuento;
                    newDto.Descuento_Importe = dto.Descuento_Importe;
                    newDto.Descuento_Nombre = dto.Descuento_Nombre;
                    newDto.Descuento_Percent = dto.Descuento_Percent;
                    newDto.Tipo = dto.Tipo;
                }
            }

            // The ticket is saved before any line is added, so it exists in storage even if no
            // unit is ever moved.
            cTicket.zTicket.SaveTicket(res);
            gvCabeceraR.Ticket = res;

            return res;

        }

        /// <summary>
        /// Peguntar si el usuario desea deshacer los cambios realizados en el ticket
        /// </summary>
        /// <returns>Devuelve si el usuario desea deshacerlos o no</returns>
        public bool QueryDeshacerDivision()
        {
            ((Window)WindowParent).IsEnabled = false;
            // The window stays disabled while the question is shown and is re-enabled on both
            // answers.
            gsAbstractMessage mensaje = new gsAbstractMessage(WindowParent)
            {
                Kind = pellaVo.gsMessage.MensajeKind.Custom,
                Message = gsLanguaje.GetLanguajeString("¿Desea deshacer la separación del ticket?"),
                StackTrace = ""
            };
            if (mensaje.Run(WindowParent) == true)
            {
                ((Window)WindowParent).IsEnabled = true;
                // The undo here is done by zTicket on the two tickets, not by DeshacerDivision in
                // this class, and the original's diner count is then restored from
                // comensales_originales.
                cTicket.zTicket.DeshacerDivision(TicketActual, TicketNuevo);
                TicketActual.GetCabecera().Comensales = TicketActual.GetCabecera().comensales_originales;
                return true;
            }
            ((Window)WindowParent).IsEnabled = true;
            return false;

        }

        /// <summary>
        /// Deshacer los cambios realizados en el TicketNuevo
        /// </summary>
        public void DeshacerDivision()
        {
            // With no new ticket there is nothing to undo.
            if (TicketNuevo == null)
                return;
            // Each MoveLine call returns one unit of the first article or pack line and rebuilds
            // the right grid. The loop ends when no such line is left; pack contents that no pack
            // line carried back go with the deleted new bill.
            while (TicketNuevo.GetLineasTicket().Count > 0)
            {
                gsGridViewItem item = gvTicketR.Items.Find(i => ((gsGridViewItemLineaTicket)i).ItemTicketLinea.Tipo == "1" || ((gsGridViewItemLineaTicket)i).ItemTicketLinea.Tipo == "2");
                // If only lines other than Tipo "1" or "2" are left, no tap can move them, and
                // this break stops the loop from running forever.
                if (item == null) { break; }
                MoveLine((gsGridViewItemLineaTicket)item, false);
            }
            RecoverLineas(TicketActual, gvTicketL);
            RecoverLineas(TicketNuevo, gvTicketR);
            // After both grids are rebuilt, the new ticket is deleted and the right side is
            // cleared, so a later move starts a fresh ticket.
            cTicket.zTicket.DeleteTicket(TicketNuevo);
            TicketNuevo = null;
            gvCabeceraR.Ticket = null;

        }

        /// <summary>
        /// Reads the client setting CONSOLIDARSINO once and caches it. Any value other than "S",
        /// including an empty one, is stored as "N", so the setting is never read again. Example: a
        /// first read of "" stores "N", and every later call returns false without another
        /// GetConfig.
        /// </summary>
        public bool ConsolidarLineas()
        {
            if (_consolidarlineas == "")
            {
                _consolidarlineas = gsConfigData.GetConfig("CLNT", "CONSOLIDARSINO");
            }
            if (_consolidarlineas == "S")
            {
                return true;
            }
            _consolidarlineas = "N";
            return false;
        }

        /// <summary>
        /// Disposes the labels and panels, drops the grids and headers, then empties the page and
        /// removes it from its owner. pAP is null afterwards, so Close must run only once.
        /// </summary>
        public override void Close()
        {
            _LabelFraccionado.Dispose();
            _LabelFraccionado = null;
            _LabelOriginal.Dispose();
            _LabelOriginal = null;
            _RectangleL.Dispose();
            _RectangleR.Dispose();

            _RectangleL = null;
            _RectangleR = null;
            gvCabeceraL = null;
            gvCabeceraR = null;
            gvTicketL = null;
            gvTicketR = null;

            // The content canvas is cleared before the page leaves the owner, so no control is
            // left attached to a detached page.
            pAP._ContentCanvas.Children.Clear();
            pAP.FrameOwner.Children.Remove(pAP);

            pAP = null;
        }
        #endregion

    }

}
