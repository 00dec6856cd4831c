/*
 * Builds and handles the sale screen's touch menus: a rate (tarifa) popup, a per-line ticket
 * popup, and the family and article grids. CreateFamilias puts a Favourites tile first and then
 * the visible families. CreateArticulos fills or refills one ArticulosPage per family from
 * tm_Articulos, joined with stock when configured. Favourite toggles update the article row
 * through cTicket, copy it into matching items and rebuild the favourites page. The line popup's
 * actions and dialog callbacks all read the target line from PopupLineas.PopupObject, which the
 * click handler clears only after its switch returns.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.TextFormatting;
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.Persistence;
using pellaVo.WPF;
using EVTEREL;
using pellaVo;
using static pellaVo.gsEnum;
using static pellaVo.gsMessage;
using gsResourceManager = pellaVo.WPF.gsResourceManager;

namespace EVTEREL {
    public partial class cVenta : gsGenericData {
        /// <summary>
        /// Does nothing unless codigo is non-empty and item is non-null. The row returned by
        /// cTicket is the updated article. If it is null, no item is touched, but the favourites
        /// page is still rebuilt and the article grid is unfrozen.
        /// </summary>
        private void ActivarFavorito(string codigo, gsGridViewItemArticulo item) {
            if ((codigo != "") && (codigo != null) && (item != null)) {
                var row = cTicket.SetArticuloActivarFavorito(codigo);
                if (row != null) {
                    string famC = row.Field<string>("Familia");
                    foreach (gsGridViewItemFamilia itemF in gvFamilias.Items) {
                        if (itemF.ItemCodigo == famC) {
                            string famT = itemF.ItemText;
                        }
                    }
                    // Uses the cached page of the article's own family so that copies of the
                    // article shown there also get the new row and the favourite flag. If that
                    // family was never loaded, the lookup gives null and only the clicked item is
                    // updated.
                    ArticulosPage artpage = GetArticulosPageByFamilia(famC);
                    if (artpage != null) {
                        foreach (gsGridViewItemArticulo itemA in artpage.ArticulosCollection) {
                            // Every item with the same code is updated, not just the first, so
                            // duplicate entries on the page stay consistent.
                            if (itemA.ItemCodigo == codigo) {
                                itemA.Row = row;
                                itemA.ItemFavorito = true;
                            }
                        }
                    }
                    item.Row = row;
                    item.ItemFavorito = true;
                }
                // Re-queries the favourites page so that it now includes the article.
                // CreateArticulos clears and refills an existing page object in place rather than
                // replacing it.
                CreateArticulos("***FAVORITOS...");
                gvArticulos.UnFreeze();
            }
        }

        /// <summary>
        /// Mirror of ActivarFavorito with the flag set to false, and with the same preconditions on
        /// codigo and item. The difference is the final step, which pushes the current family's
        /// collection back into the article grid.
        /// </summary>
        private void DesactivarFavorito(string codigo, gsGridViewItemArticulo item) {
            if ((codigo != "") && (codigo != null) && (item != null)) {
                var row = cTicket.SetArticuloDesactivarFavorito(codigo);
                if (row != null) {
                    string famC = row.Field<string>("Familia");
                    foreach (gsGridViewItemFamilia itemF in gvFamilias.Items) {
                        if (itemF.ItemCodigo == famC) {
                            string famT = itemF.ItemText;
                        }
                    }
                    ArticulosPage artpage = GetArticulosPageByFamilia(famC);
                    if (artpage != null) {
                        foreach (gsGridViewItemArticulo itemA in artpage.ArticulosCollection) {
                            if (itemA.ItemCodigo == codigo) {
                                itemA.Row = row;
                                itemA.ItemFavorito = false;
                            }
                        }
                    }
                    item.Row = row;
                    item.ItemFavorito = false;
                }
                // Rebuilding first matters when the favourites page is the one on screen.
                // CreateArticulos refills that same page object, so PageFamiliaActual then no
                // longer holds the article and the grid replaced below drops it.
                CreateArticulos("***FAVORITOS...");
                gvArticulos.ReplaceItems(PageFamiliaActual.ArticulosCollection);
            }
        }

        /// <summary>
        /// Lays out one column with a row for each tarifa plus a separator and Salir. The height is
        /// 10 + 30 per row, so three tarifas give 10 + 30 * 5 = 160, and each 28-high item sits in
        /// a 30-unit slot.
        /// </summary>
        private void CreatePopupTarifas() {
            PopupTarifas = new gsPopupMenu();
            PopupTarifas.Closed += PopupTarifas_Closed;
            PopupTarifas.WindowWidth = 220;
            PopupTarifas.WindowHeight = 10 + 30 * (TarifasCollection.Count + 2);
            PopupTarifas.MenuCols = 1;
            PopupTarifas.MenuRows = TarifasCollection.Count + 2;
            // The menu is ended, frozen, filled with items and then unfrozen. The line popup below
            // uses the same sequence.
            PopupTarifas.EndInit();
            PopupTarifas.Freeze();
            for (int i = 0; (i < TarifasCollection.Count); i++) {
                // Each tarifa item carries the code "TARIFA" and uses its list index as its order.
                // The tarifa's own Codigo goes into Tag so the click handler can tell the items
                // apart.
                CreatePopupMenuTarifas(214, 28, "TARIFA", i, TarifasCollection[i].Nombre, TarifasCollection[i].Codigo);
            }
            // The separator and exit items get orders 998 and 999, above the tarifa indices, and
            // an empty Tag. Neither matches the "TARIFA" case in the click handler.
            CreatePopupMenuTarifas(214, 28, "6", 998, "_", "");
            CreatePopupMenuTarifas(214, 28, "Salir", 999, gsLanguaje.GetLanguajeString("Salir"), "");
            PopupTarifas.UnFreeze();
            PopupTarifas.StaysOpen = true;
            PopupTarifas.Placement = System.Windows.Controls.Primitives.PlacementMode.Absolute;
            PopupTarifas.MenuItemClick += new gsPopupMenu.gsPopupMenuEventClick(PopupTarifas_MenuItemClick);
        }

        /// <summary>
        /// Creates a single menu item and adds it to PopupTarifas, so PopupTarifas must already
        /// exist. The ItemCode argument is stored in Tag as a string, and the click handler casts
        /// Tag back to string.
        /// </summary>
        public gsGridViewItemMenu CreatePopupMenuTarifas(int Width, int Height, string ItemCodigo, int ItemOrder, string ItemText, string ItemCode) {
            var item = new gsGridViewItemMenu();
            item.BeginInit();
            item.Width = Width;
            item.Height = Height;
            item.ItemCodigo = ItemCodigo;
            item.ItemOrder = ItemOrder;
            item.ItemText = ItemText;
            item.Tag = ItemCode;
            item.EndInit();
            PopupTarifas.AddItem(item);
            return item;
        }

        /// <summary>
        /// The popup is closed for every item, including the separator and Salir. Cambiar_Tarifa
        /// receives the clicked item's Tag code, and its return value is used as an index into
        /// TarifasCollection. So the name sent to TarifaChanged is the one found at that index.
        /// </summary>
        private void PopupTarifas_MenuItemClick(object sender, string codigo) {
            PopupTarifas.IsOpen = false;
            if (codigo == "TARIFA") {
                TarifaActual = Cambiar_Tarifa((string)((gsGridViewItemMenu)sender).Tag);
                this.TarifaChanged(TarifasCollection[TarifaActual].Nombre);
            }
        }

        /// <summary>
        /// Re-enables the parent window and returns keyboard focus to the ticket input whenever the
        /// tarifa popup closes, whichever item was pressed.
        /// </summary>
        private void PopupTarifas_Closed(object sender, EventArgs e) {
            ((Window)WindowParent).IsEnabled = true;
            pellaVo.WPF.gsCore.FocusMain();
            _ContentKeyboardTicket.GainFocus();
        }

        /// <summary>
        /// The 18 rows match the 18 items added below: orders 0 to 16 plus Salir. Seventeen items
        /// are 28 high and the plus/minus row is 50 high, all inside a fixed 550-unit window.
        /// </summary>
        private void CreatePopupLineas() {
            PopupLineas = new gsPopupMenu();
            PopupLineas.Closed += PopupLineas_Closed;
            PopupLineas.WindowWidth = 220;
            PopupLineas.WindowHeight = 550;
            PopupLineas.MenuCols = 1;
            PopupLineas.MenuRows = 18;
            PopupLineas.EndInit();
            PopupLineas.Freeze();
            CreatePopupMenuPopupLineas(214, 28, "DEL LINEA", 0, gsLanguaje.GetLanguajeString("Eliminar Línea"));
            CreatePopupMenuPopupLineas(214, 28, "DEL DESCUENTO", 1, gsLanguaje.GetLanguajeString("Eliminar Descuento"));
            CreatePopupMenuPopupLineas(214, 28, "CAMBIAR PRECIO", 2, gsLanguaje.GetLanguajeString("Cambiar Precio"));
            // Items with code "6" and text "_" act as separators. They reach
            // PopupLineas_MenuItemClick, but no case there matches them, so they only close the
            // popup.
            CreatePopupMenuPopupLineas(214, 28, "6", 3, "_");
            CreatePopupMenuPopupLineas(214, 28, "SET NOMBRE", 4, gsLanguaje.GetLanguajeString("Cambiar Nombre"));
            CreatePopupMenuPopupLineas(214, 28, "DEL NOMBRE", 5, gsLanguaje.GetLanguajeString("Eliminar Nombre"));
            CreatePopupMenuPopupLineas(214, 28, "6", 6, "_");
            CreatePopupMenuPopupLineas(214, 28, "SET INVITACION", 7, gsLanguaje.GetLanguajeString("Aplicar Invitacion"));
            CreatePopupMenuPopupLineas(214, 28, "DEL INVITACION", 8, gsLanguaje.GetLanguajeString("Eliminar Invitación"));

            CreatePopupMenuPopupLineas(214, 28, "6", 9, "_");
            CreatePopupMenuPopupLineas(214, 28, "SET MODIFICADORES", 10, gsLanguaje.GetLanguajeString("Modificadores"));
            CreatePopupMenuPopupLineas(214, 28, "SET SUPLEMENTOS", 11, gsLanguaje.GetLanguajeString("Suplementos"));
            CreatePopupMenuPopupLineas(214, 28, "SET PACK", 12, gsLanguaje.GetLanguajeString("Modificar Pack"));
            CreatePopupMenuPopupLineas(214, 28, "SET TEXTO COCINA", 13, gsLanguaje.GetLanguajeString("Texto Cocina"));
            CreatePopupMenuPopupLineas(214, 28, "6", 14, "_");
            // This row is built by a separate helper so that its plus and minus buttons are
            // handled by gm_OnPlusMinusClick.
            CreatePopupMenuPopupLineasPlusMinus(214, 50, "PLUS MINUS", 15, "");
            CreatePopupMenuPopupLineas(214, 28, "6", 16, "_");
            CreatePopupMenuPopupLineas(214, 28, "Salir", 999, gsLanguaje.GetLanguajeString("Salir"));
            PopupLineas.UnFreeze();
            PopupLineas.StaysOpen = true;
            PopupLineas.Placement = System.Windows.Controls.Primitives.PlacementMode.Absolute;
            PopupLineas.MenuItemClick += new gsPopupMenu.gsPopupMenuEventClick(PopupLineas_MenuItemClick);
        }

        /// <summary>
        /// Same as the tarifa helper but with no Tag. Dispatch in PopupLineas_MenuItemClick relies
        /// only on ItemCodigo.
        /// </summary>
        public gsGridViewItemMenu CreatePopupMenuPopupLineas(int Width, int Height, string ItemCodigo, int ItemOrder, string ItemText) {
            var item = new gsGridViewItemMenu();
            item.BeginInit();
            item.Width = Width;
            item.Height = Height;
            item.ItemCodigo = ItemCodigo;
            item.ItemOrder = ItemOrder;
            item.ItemText = ItemText;
            item.EndInit();
            PopupLineas.AddItem(item);
            return item;
        }

        /// <summary>
        /// The click handler is attached before EndInit, so the item is wired up by the time it
        /// joins the popup.
        /// </summary>
        public gsGridViewItemMenuPlusMinus CreatePopupMenuPopupLineasPlusMinus(int Width, int Height, string ItemCodigo, int ItemOrder, string ItemText) {
            var item = new gsGridViewItemMenuPlusMinus();
            item.BeginInit();
            item.Width = Width;
            item.Height = Height;
            item.ItemCodigo = ItemCodigo;
            item.ItemOrder = ItemOrder;
            item.ItemText = ItemText;
            item.OnPlusMinusClick += new gsGridViewItemMenuPlusMinus.PlusMinusClickHandler(gm_OnPlusMinusClick);
            item.EndInit();
            PopupLineas.AddItem(item);
            return item;
        }

        /// <summary>
        /// Changes the quantity of the line stored in PopupLineas.PopupObject. Nothing here closes
        /// the popup, so repeated presses add up: pressing plus twice on a 1-unit line leaves 3
        /// units. Codes other than "1" and "0" are ignored.
        /// </summary>
        private void gm_OnPlusMinusClick(gsGridViewItemMenuPlusMinus sender, string codigo) {
            switch (codigo) {
                // Code "1" (the minus button) removes one unit and "0" (plus) adds one. The customer
                // display receives the signed change with the line's name and price.
                case "1":
                    ((gsGridViewItemLineaTicket)PopupLineas.PopupObject).ItemTicketLinea.Unidades -= 1;
                    this.VFD_Display(-1, ((gsGridViewItemLineaTicket)PopupLineas.PopupObject).ItemTicketLinea.NombreArticulo, ((gsGridViewItemLineaTicket)PopupLineas.PopupObject).ItemTicketLinea.ImporteArticulo);
                    break;
                case "0":
                    ((gsGridViewItemLineaTicket)PopupLineas.PopupObject).ItemTicketLinea.Unidades += 1;
                    this.VFD_Display(1, ((gsGridViewItemLineaTicket)PopupLineas.PopupObject).ItemTicketLinea.NombreArticulo, ((gsGridViewItemLineaTicket)PopupLineas.PopupObject).ItemTicketLinea.ImporteArticulo);
                    break;
            }
        }

        /// <summary>
        /// The order is: close the popup, restore the line item's look, re-enable the UI and
        /// refocus the ticket keyboard, and only then run the chosen action. The cast to
        /// gsGridViewItemLineaTicket assumes that whoever opened the popup stored that type in
        /// PopupObject.
        /// </summary>
        private void PopupLineas_MenuItemClick(object sender, string codigo) {
            PopupLineas.IsOpen = false;
            ((gsGridViewItemLineaTicket)PopupLineas.PopupObject).NormalizarElemento();
            EnableUI();
            pellaVo.WPF.gsCore.FocusMain();
            _ContentKeyboardTicket.GainFocus();
            switch (codigo) {
                case "DEL LINEA":
                    EliminarLinea(PopupLineas.PopupCodigo, (gsGridViewItemLineaTicket)PopupLineas.PopupObject);
                    break;
                case "DEL DESCUENTO":
                    EliminarDescuento(PopupLineas.PopupCodigo, (gsGridViewItemLineaTicket)PopupLineas.PopupObject);
                    break;
                case "CAMBIAR PRECIO":
                    // The article row is read before asking for the price, because
                    // InsertaLineaTicket needs it. If ForzarCambioPrecio returns false, nothing
                    // changes.
                    var row = cTicket.GetArticuloByCodigo(((gsGridViewItemLineaTicket)PopupLineas.PopupObject).ItemTicketLinea.CodigoArticulo);
                    if (ForzarCambioPrecio() == true) {
                        // When ConsolidarLineas is true, the new price goes into a fresh ticket
                        // line for the same article. Otherwise the existing line's ImporteArticulo
                        // is overwritten with NUEVOPRECIO.
                        if (ConsolidarLineas() == true) {
                            InsertaLineaTicket(((gsGridViewItemLineaTicket)PopupLineas.PopupObject).ItemTicketLinea.CodigoArticulo, row, NUEVOPRECIO, 0, false);
                        }
                        else {
                            ((gsGridViewItemLineaTicket)PopupLineas.PopupObject).ItemTicketLinea.ImporteArticulo = NUEVOPRECIO;
                        }
                    }
                    break;
                case "DEL NOMBRE":
                    ((Window)WindowParent).IsEnabled = false;
                    // Asks for confirmation with the parent window disabled and re-enables it
                    // afterwards. Only a true result blanks the custom name.
                    var AbstractMessage1 = new gsAbstractMessage(WindowParent);
                    AbstractMessage1.Kind = MensajeKind.Custom;
                    AbstractMessage1.Message = gsLanguaje.GetLanguajeString("¿Desea eliminar el nombre personalizado del artículo?.");
                    AbstractMessage1.StackTrace = "";
                    var result1 = AbstractMessage1.Run(WindowParent);
                    ((Window)WindowParent).IsEnabled = true;
                    _ContentKeyboardTicket.ClearText();
                    _ContentKeyboardTicket.GainFocus();
                    if ((result1 == true) && (result1 == true)) {
                        ((gsGridViewItemLineaTicket)PopupLineas.PopupObject).ItemTicketLinea.Nombre = "";
                    }
                    break;
                case "SET NOMBRE":
                    // The new name is written by cIF_Ti_CambioNombreButtonClick, which reads
                    // PopupObject. This works because the dialog is created, shown and closed
                    // before this handler reaches the line that clears it.
                    var cIF_Ti = new cVenta_CambioNombre(WindowParent);
                    cIF_Ti.CardCaption = gsLanguaje.GetLanguajeString("Modificar nombre del artículo en el ticket");
                    cIF_Ti.CardKind = CardKind.Custom;
                    cIF_Ti.CardParent = this.WindowParent;
                    cIF_Ti.CambioNombreButtonClick += new cVenta_CambioNombre.CambiNombreButtonClickHandler(cIF_Ti_CambioNombreButtonClick);
                    cIF_Ti.CreateLayout("main");
                    cIF_Ti.Close();
                    cIF_Ti = null;
                    _ContentKeyboardTicket.ClearText();
                    _ContentKeyboardTicket.GainFocus();
                    break;
                case "SET INVITACION":
                    // On confirmation the line is marked as an invitation ("S") with a 100%
                    // discount.
                    var AbstractMessage2 = new gsAbstractMessage(WindowParent);
                    AbstractMessage2.Kind = MensajeKind.Custom;
                    AbstractMessage2.Message = gsLanguaje.GetLanguajeString("¿Desea aplicar una invitación del 100% del importe a la línea?.");
                    AbstractMessage2.StackTrace = "";
                    var result2 = AbstractMessage2.Run(WindowParent);
                    ((Window)WindowParent).IsEnabled = true;
                    _ContentKeyboardTicket.ClearText();
                    _ContentKeyboardTicket.GainFocus();
                    if ((result2 == true) && (result2 == true)) {
                        ((gsGridViewItemLineaTicket)PopupLineas.PopupObject).ItemTicketLinea.Invitacion = "S";
                        ((gsGridViewItemLineaTicket)PopupLineas.PopupObject).ItemTicketLinea.PorcentajeDescuento = 100;
                    }
                    break;
                case "DEL INVITACION":
                    ((Window)WindowParent).IsEnabled = false;
                    // Removing the invitation resets PorcentajeDescuento to 0 regardless of its
                    // earlier value. A line that had a 10% discount before the invitation
                    // therefore ends up with no discount.
                    var AbstractMessage3 = new gsAbstractMessage(WindowParent);
                    AbstractMessage3.Kind = MensajeKind.Custom;
                    AbstractMessage3.Message = gsLanguaje.GetLanguajeString("¿Desea eliminar la invitación aplicada a la línea?.");
                    AbstractMessage3.StackTrace = "";
                    var result3 = AbstractMessage3.Run(WindowParent);
                    ((Window)WindowParent).IsEnabled = true;
                    _ContentKeyboardTicket.ClearText();
                    _ContentKeyboardTicket.GainFocus();
                    if ((result3 == true) && (result3 == true)) {
                        ((gsGridViewItemLineaTicket)PopupLineas.PopupObject).ItemTicketLinea.Invitacion = "";
                        ((gsGridViewItemLineaTicket)PopupLineas.PopupObject).ItemTicketLinea.PorcentajeDescuento = 0;
                    }
                    break;
                case "SET MODIFICADORES":
                    // The modifiers editor is given the article code as Master, the current
                    // ticket, and the line object itself, which it can edit directly.
                    var cMMM_Sel = new cVentaModificadores(WindowParent);
                    cMMM_Sel.CardCaption = gsLanguaje.GetLanguajeString("Editar los modificadores del artículo");
                    cMMM_Sel.CardKind = CardKind.Custom;
                    cMMM_Sel.CardParent = this.WindowParent;
                    cMMM_Sel.Master = ((gsGridViewItemLineaTicket)PopupLineas.PopupObject).ItemTicketLinea.CodigoArticulo;
                    cMMM_Sel.TicketActual = TicketActual;
                    cMMM_Sel.LineaActual = ((gsGridViewItemLineaTicket)PopupLineas.PopupObject).ItemTicketLinea;
                    cMMM_Sel.CreateLayout("main");
                    cMMM_Sel.Close();
                    cMMM_Sel = null;
                    _ContentKeyboardTicket.ClearText();
                    _ContentKeyboardTicket.GainFocus();
                    break;
                case "SET SUPLEMENTOS":
                    // Like the modifiers editor, but it also receives the code of the current
                    // tarifa, taken from TarifasCollection[TarifaActual].
                    var cMMS_Sel = new cVentaSuplementos(WindowParent);
                    cMMS_Sel.CardCaption = gsLanguaje.GetLanguajeString("Editar los suplementos del artículo");
                    cMMS_Sel.CardKind = CardKind.Custom;
                    cMMS_Sel.CardParent = this.WindowParent;
                    cMMS_Sel.Master = ((gsGridViewItemLineaTicket)PopupLineas.PopupObject).ItemTicketLinea.CodigoArticulo;
                    cMMS_Sel.TicketActual = TicketActual;
                    cMMS_Sel.LineaActual = ((gsGridViewItemLineaTicket)PopupLineas.PopupObject).ItemTicketLinea;
                    cMMS_Sel.Tarifa = TarifasCollection[TarifaActual].Codigo;
                    cMMS_Sel.CreateLayout("main");
                    cMMS_Sel.Close();
                    cMMS_Sel = null;
                    _ContentKeyboardTicket.ClearText();
                    _ContentKeyboardTicket.GainFocus();
                    break;
                case "SET PACK":
                    ShowPack(((gsGridViewItemLineaTicket)PopupLineas.PopupObject).ItemTicketLinea.CodigoArticulo, ((gsGridViewItemLineaTicket)PopupLineas.PopupObject).ItemTicketLinea);
                    break;
                case "SET TEXTO COCINA":
                    // The kitchen-text dialog is preloaded with the line's current TextoCocina
                    // through VALOR.
                    var cIF_TextoCocina = new cVenta_TextoCocina(WindowParent);
                    cIF_TextoCocina.CardCaption = gsLanguaje.GetLanguajeString("Modificar texto a cocina");
                    cIF_TextoCocina.CardKind = CardKind.Custom;
                    cIF_TextoCocina.CardParent = this.WindowParent;
                    cIF_TextoCocina.VALOR = ((gsGridViewItemLineaTicket)PopupLineas.PopupObject).ItemTicketLinea.TextoCocina;
                    cIF_TextoCocina.NombreButtonClick += new cVenta_TextoCocina.NombreButtonClickHandler(cIF_TextoCocinaButtonClick);
                    cIF_TextoCocina.CreateLayout("main");
                    cIF_TextoCocina.Close();
                    cIF_TextoCocina = null;
                    _ContentKeyboardTicket.ClearText();
                    _ContentKeyboardTicket.GainFocus();
                    break;
            }
            // Runs after every case, including separators and unmatched codes. Any callback that
            // reads PopupObject after this point would fail the cast on null.
            PopupLineas.PopupObject = null;
        }

        /// <summary>
        /// Button 0 stores the typed text. Any other button offers to delete the existing kitchen
        /// text, and only when there is some text. It always returns true.
        /// </summary>
        private bool cIF_TextoCocinaButtonClick(object sender, int ButtonId, string newvalue) {
            if (ButtonId == 0) {
                ((gsGridViewItemLineaTicket)PopupLineas.PopupObject).ItemTicketLinea.TextoCocina = newvalue;
            }
            else {
                if (String.IsNullOrEmpty(((gsGridViewItemLineaTicket)PopupLineas.PopupObject).ItemTicketLinea.TextoCocina) == false) {
                    ((Window)WindowParent).IsEnabled = false;
                    var AbstractMessage1 = new gsAbstractMessage(WindowParent);
                    AbstractMessage1.Kind = MensajeKind.Custom;
                    AbstractMessage1.Message = gsLanguaje.GetLanguajeString("¿Desea eliminar el texto a cocina?.");
                    AbstractMessage1.StackTrace = "";
                    var result1 = AbstractMessage1.Run(WindowParent);
                    ((Window)WindowParent).IsEnabled = true;
                    _ContentKeyboardTicket.ClearText();
                    _ContentKeyboardTicket.GainFocus();
                    if ((result1 == true) && (result1 == true)) {
                        ((gsGridViewItemLineaTicket)PopupLineas.PopupObject).ItemTicketLinea.TextoCocina = "";
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Only button 0 renames the line; every other button leaves Nombre unchanged. It always
        /// returns true.
        /// </summary>
        private bool cIF_Ti_CambioNombreButtonClick(object sender, int ButtonId, string newvalue) {
            if (ButtonId == 0) {
                ((gsGridViewItemLineaTicket)PopupLineas.PopupObject).ItemTicketLinea.Nombre = newvalue;
            }
            return true;
        }

        /// <summary>
        /// Nothing runs when the line popup closes. The focus and UI restore for this popup happens
        /// in PopupLineas_MenuItemClick.
        /// </summary>
        private void PopupLineas_Closed(object sender, EventArgs e) {
        }

        /// <summary>
        /// The Favourites tile and its article page are created before any real family. Families
        /// with Visible = 'A' are then added in Orden order while the grid is frozen.
        /// </summary>
        protected void CreateFamilias() {
            InsertFamilia(null);
            CreateArticulos("***FAVORITOS...");
            var Datasource = new gsGenericDataSource(WindowParent);
            Datasource.ConnectionId = "main";
            Datasource.Query = "SELECT * FROM tm_Familias where Visible = 'A' order by Orden";
            Datasource.ActivateDataConnection(false);
            gvFamilias.Freeze();
            foreach (var row in Datasource.DatabaseTable.BindingSource.TheDataTable.Rows) {
                InsertFamilia((DataRow)row);
            }
            gvFamilias.UnFreeze();
            // The data source is closed and destroyed once its rows have been turned into tiles,
            // so the tiles keep only their own DataRow references.
            Datasource.CloseDataConnection();
            Datasource.Destroy();
            Datasource = null;
        }

        /// <summary>
        /// A null row builds the Favourites tile. Its code "***FAVORITOS..." is the same sentinel
        /// that CreateArticulos switches on, and its order of -1 places it below any family order
        /// that is 0 or more.
        /// </summary>
        protected void InsertFamilia(DataRow row) {
            var item = new gsGridViewItemFamilia();
            item.BeginInit();
            item.Width = gvFamilias.GridItemsWidth;
            item.Height = gvFamilias.GridItemsHeight;
            item.ItemActive = true;
            if (row != null) {
                // Color is read as int? and may be null. Orden is read as int, so a DBNull Orden
                // makes Field<int> throw.
                item.ItemColor = row.Field<int?>("Color");
                item.ItemCodigo = row.Field<string>("Codigo");
                item.ItemOrder = row.Field<int>("Orden");
                item.ItemSelected = false;
                item.ItemText = row.Field<string>("Nombre");
                item.Row = row;
                // The image bytes are decoded through a MemoryStream. The stream is kept on the
                // item rather than disposed, because a BitmapImage using its default cache option
                // may still read from StreamSource after EndInit.
                if (row.Field<byte[]>("Imagen") != null) {
                    var ms = new MemoryStream(row.Field<byte[]>("Imagen"));
                    var bmimg = new BitmapImage();
                    bmimg.BeginInit();
                    bmimg.StreamSource = ms;
                    bmimg.EndInit();
                    item.ItemImage = bmimg.Clone();
                    item.ItemImageMS = ms;
                    bmimg = null;
                }
            }
            else {
                item.ItemCodigo = "***FAVORITOS...";
                item.ItemOrder = -1;
                item.ItemSelected = false;
                item.ItemText = gsLanguaje.GetLanguajeString("Favoritos");
                item.Row = null;
                item.ItemImage = gsResourceManager.getResourceBitmapSourceByName("star.png");
            }
            item.EndInit();
            gvFamilias.AddItem(item);
        }

        /// <summary>
        /// The familia argument is either the favourites sentinel or a family code. Each call runs
        /// a new query even when the page is already cached.
        /// </summary>
        protected void CreateArticulos(string familia) {
            var Datasource = new gsGenericDataSource(WindowParent);
            switch (familia) {
                case "***FAVORITOS...":
                    // With STOCKENVENTA = "S", articles are left-joined to td_Stocks and limited
                    // to Tipo 1 or 2. The favourites query without stock applies no Tipo filter,
                    // whereas the family query without stock does.
                    if (gsConfigData.GetConfig("CLNT", "STOCKENVENTA") == "S") {
                        Datasource.ConnectionId = "main";
                        Datasource.Query = "SELECT * FROM tm_Articulos LEFT OUTER JOIN td_Stocks on Articulo=Codigo where (Tipo = '1' or Tipo = '2') and PerteneceA IS NULL and Estado = 'A' and Favorito = 'S' and Visible = 'S' order by Orden";
                        Datasource.ActivateDataConnection(false);
                    }
                    else {
                        Datasource.ConnectionId = "main";
                        Datasource.Query = "SELECT * FROM tm_Articulos where PerteneceA IS NULL and Estado = 'A' and Favorito = 'S' and Visible = 'S' order by Orden";
                        Datasource.ActivateDataConnection(false);
                    }
                    break;
                default:
                    if (gsConfigData.GetConfig("CLNT", "STOCKENVENTA") == "S") {
                        Datasource.ConnectionId = "main";
                        // The family code is passed through gsCore.Normalize before being placed
                        // in the quoted Familia condition. For example, a code of BEB would
                        // produce Familia = 'BEB' if Normalize leaves it as is.
                        Datasource.Query = "SELECT * FROM tm_Articulos LEFT OUTER JOIN td_Stocks on Articulo=Codigo where (Tipo = '1' or Tipo = '2') and PerteneceA IS NULL and Estado = 'A' and Familia = '" + pellaVo.gsCore.Normalize(familia) + "' and Visible = 'S' order by Orden";
                        Datasource.ActivateDataConnection(false);
                    }
                    else {
                        Datasource.ConnectionId = "main";
                        Datasource.Query = "SELECT * FROM tm_Articulos where (Tipo = '1' or Tipo = '2') and PerteneceA IS NULL and Estado = 'A' and Familia = '" + pellaVo.gsCore.Normalize(familia) + "' and Visible = 'S' order by Orden";
                        Datasource.ActivateDataConnection(false);
                    }
                    break;
            }

            // An existing page is cleared and refilled in place, so references held elsewhere,
            // such as PageFamiliaActual, see the new contents. A new page is appended to
            // cTicket.ArticulosCollection only the first time a family is loaded.
            ArticulosPage artpage = GetArticulosPageByFamilia(familia);
            if (artpage == null) {
                artpage = new ArticulosPage();
                artpage.Familia = familia;
                cTicket.ArticulosCollection.Add(artpage);
            }
            else {
                artpage.ArticulosCollection.Clear();
            }
            // One article item is added per row, following the query's Orden sort.
            foreach (var row in Datasource.DatabaseTable.BindingSource.TheDataTable.Rows) {
                InsertArticulo(artpage, (DataRow)row);
            }
            Datasource.CloseDataConnection();
            Datasource.Destroy();
            Datasource = null;
        }
    }
}
