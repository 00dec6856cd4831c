/*
 * Part of the sales screen. It builds article tiles from data rows and switches the article grid
 * when a family is chosen. It sends taps on articles and ticket lines either to ticket insertion
 * or to context popups, and it removes lines or discounts according to user permissions. Article
 * pages are looked up in cTicket.ArticulosCollection by family code, created on demand through
 * CreateArticulos, shown with gvArticulos.ReplaceItems and remembered in PageFamiliaActual. Taps
 * on ticket lines either apply text typed on _ContentKeyboardTicket or set up and open
 * PopupLineas, keeping one highlighted line. Alerts are shown with the parent window disabled,
 * after which it is re-enabled and the keyboard text is cleared and refocused.
 */
using System;
using System.IO;
using System.Data;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using System.Windows.Threading;
using System.Windows.Interop;

using pellaVo;
using pellaVo.WPF;
using pellaVo.Data;
using pellaVo.Abstract;
using pellaVo.Persistence;
using gsCore = pellaVo.WPF.gsCore;

namespace EVTEREL
{
    public partial class cVenta : gsGenericData
    {
        #region Métodos

        /// <summary>
        /// Builds one article tile from a row that must hold the columns Color, Codigo, Orden,
        /// Nombre, ControlaStock, Unidades, StMin, UVendidas, HasChildren, Favorito and Imagen,
        /// then appends it to the page AP. Every property is set between BeginInit and EndInit.
        /// </summary>
        protected void InsertArticulo(ArticulosPage AP, DataRow row)
        {
            gsGridViewItemArticulo itemArticulo = new gsGridViewItemArticulo();

            itemArticulo.BeginInit();

            // Tamaños
            itemArticulo.Width = this.gvArticulos.GridItemsWidth;
            // Size comes from the articles grid, so every tile on a page has the dimensions the
            // grid expects.
            itemArticulo.Height = this.gvArticulos.GridItemsHeight;

            // Establece color si existe
            itemArticulo.ItemColor = row.Field<int?>("Color");

            // Activo
            itemArticulo.ItemActive = true;
            
            // Codigo
            itemArticulo.ItemCodigo = row.Field<string>("Codigo");

            // Orden
            itemArticulo.ItemOrder = row.Field<int>("Orden");

            // Seleccionado
            itemArticulo.ItemSelected = false;

            // Texto
            itemArticulo.ItemText = row.Field<string>("Nombre");

            // Stock y mínimo
            if( gsConfigData.GetConfig("CLNT", "STOCKENVENTA") == "S" && 
                row.Field<string>("ControlaStock") == "S" )
            {
                // Stock and minimum are filled only when the STOCKENVENTA setting is "S" and the
                // row's ControlaStock is also "S". In every other case both keep the tile's
                // default values.
                itemArticulo.ItemStock = row.Field<decimal?>("Unidades");
                itemArticulo.ItemMinimum = row.Field<decimal?>("StMin");
            }

            // Contador
            if( row.IsNull("UVendidas") == true )
            {
                // A null UVendidas shows as zero. Reading it with the non-nullable Field<decimal>
                // would fail on a null cell.
                itemArticulo.ItemCount = 0;
            }
            else
            {
                itemArticulo.ItemCount = row.Field<decimal>("UVendidas");
            }

            // HasChildren ( Si tiene hijos es un pack )
            if( row.IsNull("HasChildren") == true )
            {
                itemArticulo.ItemHasChildren = false;
            }
            else
            {
                // Only the exact value "S" marks the article as a pack. A null cell or any other
                // text leaves ItemHasChildren false.
                if( row.Field<string>("HasChildren") == "S" )
                    itemArticulo.ItemHasChildren = true;
                else
                    itemArticulo.ItemHasChildren = false;
            }

            // Es favorito
            if( row.Field<string>("Favorito") == "S" )
                itemArticulo.ItemFavorito = true;
            else
                itemArticulo.ItemFavorito = false;

            // Row de referencia
            itemArticulo.Row = row;

            // Imagen
            if( row.Field<byte[]>("Imagen") != null )
            {
                // The image is decoded only when the row has no colour, so a coloured tile ignores
                // any stored image.
                if(itemArticulo.ItemColor == null)
                {
                    // The row's bytes are wrapped in a MemoryStream, which becomes the bitmap
                    // source. The same stream is then kept on the tile through ItemImageMS instead
                    // of being closed here.
                    MemoryStream mmt = new MemoryStream(row.Field<byte[]>("Imagen"));
                    BitmapImage bmi = new BitmapImage();
                    bmi.BeginInit();
                    bmi.StreamSource = mmt;
                    bmi.EndInit();
                    // The tile shows a clone of the decoded bitmap, and the local reference is
                    // dropped right after.
                    itemArticulo.ItemImage = bmi.Clone() as ImageSource;
                    bmi = null;
                    itemArticulo.ItemImageMS = mmt;
                }    
            }

            // EndInit ends the batch of property changes before the tile is added to the page's
            // collection.
            itemArticulo.EndInit();
            
            // Inserta en la colleccion del artículo
            AP.ArticulosCollection.Add(itemArticulo);
        }

        /// <summary>
        /// Returns the first page whose Familia equals codigo, or null when no page has been built
        /// for that family yet.
        /// </summary>
        public ArticulosPage GetArticulosPageByFamilia(string codigo)
        {
            return cTicket.ArticulosCollection.Find(
                delegate(ArticulosPage o)
                {
                    return o.Familia == codigo;
                }
            );
        }
        
        /// <summary>
        /// Marks only the tile whose ItemCodigo equals codigo as selected, then loads that family's
        /// articles the same way a tap on a family does.
        /// </summary>
        private void Force_Seleccion_Familia(string codigo)
        {
            // Seleccionar solo la familia indicada
            foreach (gsGridViewItemFamilia x in gvFamilias.Items)
            {
                if (x.ItemCodigo == codigo)
                    x.ItemSelected = true;
                else
                    x.ItemSelected = false;
            }

            // Seleccionar los artículos de la familia seleccionada
            ArticulosPage ap = GetArticulosPageByFamilia(codigo);
            // The page is looked up twice: the first lookup decides whether CreateArticulos must
            // build it, and the second fetches the page that call added. If it still doesn't
            // exist, the grid and PageFamiliaActual stay as they were.
            if (ap == null)
                this.CreateArticulos(codigo);

            ap = GetArticulosPageByFamilia(codigo);

            if (ap != null)
            {
                gvArticulos.ReplaceItems(ap.ArticulosCollection);
                PageFamiliaActual = ap;
            }
        }
        /// <summary>
        /// A long press on a family does nothing.
        /// </summary>
        private void gvFamilias_OnButtonsGridItemHoldClick(object sender, string ButtonCodigo)
        {
        }
        /// <summary>
        /// Same page loading as Force_Seleccion_Familia, but the family tiles' ItemSelected flags
        /// are not changed here.
        /// </summary>
        private void gvFamilias_OnButtonsGridItemClick(object sender, string ButtonCodigo)
        {
            // Seleccionar los artículos de la familia seleccionada
            ArticulosPage ap = GetArticulosPageByFamilia(ButtonCodigo);
            if( ap == null )
                this.CreateArticulos(ButtonCodigo);

            ap = GetArticulosPageByFamilia(ButtonCodigo);

            if (ap != null)
            {
                gvArticulos.ReplaceItems(ap.ArticulosCollection);
                PageFamiliaActual = ap;
            }
        }

        /// <summary>
        /// A long press on an article opens PopupArticuloHold for that tile. The parent window is
        /// disabled first, and each menu entry is enabled to match the tile's state.
        /// </summary>
        private void gvArticulos_OnButtonsGridItemHoldClick(object sender, string ButtonCodigo)
        {
            // HOLD ARTICULO
            ((Window)WindowParent).IsEnabled = false;
            PopupArticuloHold.PopupCodigo = ButtonCodigo;
            PopupArticuloHold.PopupObject = sender;
            // ADD FAVORITO and DEL FAVORITO are mutually exclusive, so only the action that
            // changes the current favourite flag is offered.
            if ((sender as gsGridViewItemArticulo).ItemFavorito)
            {
                PopupArticuloHold.GetPopupMenuItemByCodigo("ADD FAVORITO").IsEnabled = false;
                PopupArticuloHold.GetPopupMenuItemByCodigo("DEL FAVORITO").IsEnabled = true;
            }
            else
            {
                PopupArticuloHold.GetPopupMenuItemByCodigo("ADD FAVORITO").IsEnabled = true;
                PopupArticuloHold.GetPopupMenuItemByCodigo("DEL FAVORITO").IsEnabled = false;
            }
            // Any price-change mode above zero (1 or 2 in the checks further down) enables both
            // price-modification entries. Mode 0 disables them.
            if (ArticuloCambiarPrecio((sender as gsGridViewItemArticulo).Row) > 0)
            {
                PopupArticuloHold.GetPopupMenuItemByCodigo("MOD PRECIO").IsEnabled = true;
                PopupArticuloHold.GetPopupMenuItemByCodigo("MOD PRECIO SIEMPRE").IsEnabled = true;
            }
            else
            {
                PopupArticuloHold.GetPopupMenuItemByCodigo("MOD PRECIO").IsEnabled = false;
                PopupArticuloHold.GetPopupMenuItemByCodigo("MOD PRECIO SIEMPRE").IsEnabled = false;
            }

            // Stock
            if (gsConfigData.GetConfig("CLNT", "STOCKENVENTA") == "S")
            {
                // With stock shown in sales, the entries add the tile's values in the format
                // "#,###,##0.000". For example, 1234.5 shows as 1,234.500 where the culture uses
                // comma grouping and a dot decimal. A null value leaves just the translated label.
                PopupArticuloHold.GetPopupMenuItemByCodigo("STOCK ACTUAL").IsEnabled = true;
                PopupArticuloHold.GetPopupMenuItemByCodigo("STOCK MINIMO").IsEnabled = true;
                if ((sender as gsGridViewItemArticulo).ItemStock != null)
                    (PopupArticuloHold.GetPopupMenuItemByCodigo("STOCK ACTUAL") as gsGridViewItem).ItemText = gsLanguaje.GetLanguajeString("Stock actual:") + " " + (sender as gsGridViewItemArticulo).ItemStock.Value.ToString("#,###,##0.000");
                else
                    (PopupArticuloHold.GetPopupMenuItemByCodigo("STOCK ACTUAL") as gsGridViewItem).ItemText = gsLanguaje.GetLanguajeString("Stock actual:");
                if ((sender as gsGridViewItemArticulo).ItemMinimum != null)
                    (PopupArticuloHold.GetPopupMenuItemByCodigo("STOCK MINIMO") as gsGridViewItem).ItemText = gsLanguaje.GetLanguajeString("Stock mínimo:") + " " + (sender as gsGridViewItemArticulo).ItemMinimum.Value.ToString("#,###,##0.000");
                else
                    (PopupArticuloHold.GetPopupMenuItemByCodigo("STOCK MINIMO") as gsGridViewItem).ItemText = gsLanguaje.GetLanguajeString("Stock mínimo:");            
            }
            else
            {
                // Without the setting, both stock entries are disabled and reset to their bare
                // labels. This keeps a value left from an earlier tile from staying on screen.
                PopupArticuloHold.GetPopupMenuItemByCodigo("STOCK ACTUAL").IsEnabled = false;
                PopupArticuloHold.GetPopupMenuItemByCodigo("STOCK MINIMO").IsEnabled = false;
                (PopupArticuloHold.GetPopupMenuItemByCodigo("STOCK ACTUAL") as gsGridViewItem).ItemText = gsLanguaje.GetLanguajeString("Stock actual:");
                (PopupArticuloHold.GetPopupMenuItemByCodigo("STOCK MINIMO") as gsGridViewItem).ItemText = gsLanguaje.GetLanguajeString("Stock mínimo:");
            }

            
            // The popup is placed left-aligned against the pressed tile before it opens.
            gsCore.RepositionPopup(PopupArticuloHold, sender as UIElement, gsCore.PopupAlignEnum.Left);
            PopupArticuloHold.IsOpen = true;
        }
        /// <summary>
        /// A tap on a non-pack article inserts a ticket line. Packs go to ProcesaArticuloPadre with
        /// 1.
        /// </summary>
        private void gvArticulos_OnButtonsGridItemClick(object sender, string ButtonCodigo)
        {
            if (this.ArticuloHasChildren((sender as gsGridViewItemArticulo).Row) == false)
            {
                // In price mode 2, when DecomposeText finds no amount in the typed text,
                // ForzarCambioPrecio asks for a price. The line is then inserted with NUEVOPRECIO,
                // or not inserted at all if the prompt returns false. Every other case inserts
                // with no price override.
                if (this.ArticuloCambiarPrecio((sender as gsGridViewItemArticulo).Row) == 2
                    && DecomposeText("", true).Importe == null)
                {
                    if (ForzarCambioPrecio())
                    {
                        this.InsertaLineaTicket(ButtonCodigo, (sender as gsGridViewItemArticulo).Row, NUEVOPRECIO, null, false);
                    }
                }
                else
                {
                    this.InsertaLineaTicket(ButtonCodigo, (sender as gsGridViewItemArticulo).Row, null, null, false);
                }
            }
            else
            {
                this.ProcesaArticuloPadre((sender as gsGridViewItemArticulo).Row, 1);
            }
        }

        /// <summary>
        /// Adds an article found by search, with the same pack and price rules as a tap. The
        /// difference is that mode 2 always triggers the price prompt, without checking the typed
        /// text for an amount.
        /// </summary>
        public void BuscarArticuloAdd(string articulo, DataRow row)
        {
            if (this.ArticuloHasChildren(row) == false)
            {
                if (this.ArticuloCambiarPrecio(row) == 2)
                {
                    if (ForzarCambioPrecio())
                    {
                        this.InsertaLineaTicket(articulo, row, NUEVOPRECIO, null, false);
                    }
                }
                else
                {
                    this.InsertaLineaTicket(articulo, row, null, null, false);
                }
            }
            else
            {
                this.ProcesaArticuloPadre(row, 1);
            }
        }

        /// <summary>
        /// A long press on a ticket line behaves exactly like a tap.
        /// </summary>
        private void gvTicket_OnButtonsGridItemHoldClick(object sender, string ButtonCodigo)
        {
            this.gvTicket_OnButtonsGridItemClick(sender, ButtonCodigo);
        }
        private void gvTicket_OnButtonsGridItemClick(object sender, string ButtonCodigo)
        {
            // Lines of Tipo "3" get a reduced menu. Deletion, naming, invitation, supplements,
            // pack, price and discount entries are all disabled, and only SET MODIFICADORES
            // depends on the article.
            if ((sender as gsGridViewItemLineaTicket).ItemTicketLinea.Tipo == "3")
            {
                PopupLineas.GetPopupMenuItemByCodigo("DEL LINEA").IsEnabled = false;
                PopupLineas.GetPopupMenuItemByCodigo("SET NOMBRE").IsEnabled = false;
                PopupLineas.GetPopupMenuItemByCodigo("DEL NOMBRE").IsEnabled = false;
                PopupLineas.GetPopupMenuItemByCodigo("SET INVITACION").IsEnabled = false;
                PopupLineas.GetPopupMenuItemByCodigo("DEL INVITACION").IsEnabled = false;
                PopupLineas.GetPopupMenuItemByCodigo("SET SUPLEMENTOS").IsEnabled = false;
                PopupLineas.GetPopupMenuItemByCodigo("SET PACK").IsEnabled = false;
                PopupLineas.GetPopupMenuItemByCodigo("CAMBIAR PRECIO").IsEnabled = false;
                PopupLineas.GetPopupMenuItemByCodigo("DEL DESCUENTO").IsEnabled = false;
                if (cTicket.zTicket.ArticuloHasModificadores((sender as gsGridViewItemLineaTicket).ItemTicketLinea.CodigoArticulo))
                    PopupLineas.GetPopupMenuItemByCodigo("SET MODIFICADORES").IsEnabled = true;
                else
                    PopupLineas.GetPopupMenuItemByCodigo("SET MODIFICADORES").IsEnabled = false;

                // Desactiva el cambio de unidades
                foreach (gsGridViewItem x in PopupLineas.PopupItems)
                {
                    // Unit changes are blocked for these lines by disabling every PLUS MINUS entry
                    // in the popup.
                    if (x.ItemCodigo == "PLUS MINUS")
                    {
                        (x as gsGridViewItemMenuPlusMinus).IsEnabled = false;
                    }
                }
                // If another line was already tied to the popup, it is returned to its normal look
                // before the new one is highlighted. The UI is disabled only when no line was tied
                // to the popup yet.
                if(PopupLineas.PopupObject != null) { 
                    (PopupLineas.PopupObject as gsGridViewItemLineaTicket).NormalizarElemento();
                    (sender as gsGridViewItemLineaTicket).ResaltarElemento();
                }
                else
                {
                    (sender as gsGridViewItemLineaTicket).ResaltarElemento();
                    this.DisableUI();
                }

                // The tapped line is stored as the popup's object, so the next tap can find it and
                // un-highlight it.
                PopupLineas.PopupCodigo = ButtonCodigo;
                PopupLineas.PopupObject = sender;
                gsCore.RepositionPopup(PopupLineas, sender as UIElement, gsCore.PopupAlignEnum.Left);
                PopupLineas.IsOpen = true;
            }
            else
            {
                // Edita el valor de la línea en lugar de seleccionarlo
                if (_ContentKeyboardTicket.GetText() != null && _ContentKeyboardTicket.GetText() != "")
                {
                    // Es porcentaje
                    if (_ContentKeyboardTicket.GetText().IndexOf("%") >= 0)
                    {
                        // Without UP_DESCUENTOS, a typed percentage is refused with an alert, the
                        // typed text is discarded, and the popup is not opened.
                        if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_DESCUENTOS) == false)
                        {
                            ((Window)WindowParent).IsEnabled = false;
                            gsAbstractMessage zDiag = new gsAbstractMessage(WindowParent);
                            zDiag.Kind = gsMessage.MensajeKind.Alert;
                            zDiag.Message = gsLanguaje.GetLanguajeString("No tiene permisos para aplicar descuentos a las líneas del ticket.");
                            zDiag.StackTrace = "";
                            zDiag.Run(WindowParent);
                            ((Window)WindowParent).IsEnabled = true;
                            _ContentKeyboardTicket.ClearText();
                            _ContentKeyboardTicket.GainFocus();
                            return;
                        }

                        try
                        {
                            // The number before "%" becomes the line's discount, rounded to two
                            // decimals with Math.Round's default to-even rule. For example,
                            // "10.125%" becomes 10.12. Text that fails to parse is ignored by the
                            // empty catch, and the discount is left unchanged.
                            decimal nuevo = Convert.ToDecimal(_ContentKeyboardTicket.GetText().Substring(0, _ContentKeyboardTicket.GetText().IndexOf("%")));
                            nuevo = Math.Round(nuevo, 2);
                            (sender as gsGridViewItemLineaTicket).ItemTicketLinea.PorcentajeDescuento = nuevo;
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        // Typed text without "%" sets the line's units. Parse errors are swallowed
                        // the same way.
                        try
                        {
                            // Comprobamos si es pack antes de poder variar las unidades
                            if ((sender as gsGridViewItemLineaTicket).ItemTicketLinea.Tipo == "2")
                            {
                                // No permitimos cambiar unidades a un pack
                                ((Window)WindowParent).IsEnabled = false;
                                // Packs (Tipo "2") refuse unit changes from this screen and show
                                // an alert instead.
                                gsAbstractMessage zDiag = new gsAbstractMessage(WindowParent);
                                zDiag.Kind = gsMessage.MensajeKind.Alert;
                                zDiag.Message = gsLanguaje.GetLanguajeString("No puede variar las unidades de un pack desde esta pantalla.");
                                zDiag.StackTrace = "";
                                zDiag.Run(WindowParent);
                                ((Window)WindowParent).IsEnabled = true;
                                _ContentKeyboardTicket.ClearText();
                                _ContentKeyboardTicket.GainFocus();
                            }
                            else
                            {
                                // A nonzero value replaces the units, so typing 3 sets 3 units.
                                // Zero deletes the line through EliminarLinea, which applies its
                                // own permission rules.
                                decimal ndsc = Convert.ToDecimal(_ContentKeyboardTicket.GetText().Replace('*', '\0'));
                                if (ndsc != 0)
                                    (sender as gsGridViewItemLineaTicket).ItemTicketLinea.Unidades = ndsc;
                                else
                                    this.EliminarLinea((sender as gsGridViewItemLineaTicket).ItemTicketLinea.CodigoArticulo, (sender as gsGridViewItemLineaTicket));
                            }
                        }
                        catch
                        {
                        }
                    }
                    // After typed text has been applied, it is cleared and the method returns
                    // without opening the popup.
                    _ContentKeyboardTicket.ClearText();
                    return;
                }
                else
                {
                    // Comprobamos si es pack antes de poder variar las unidades
                    if ((sender as gsGridViewItemLineaTicket).ItemTicketLinea.Tipo == "2")
                    {
                        // Packs get the PLUS MINUS control disabled, and all other lines get it
                        // enabled. This matches the rule against typing units for a pack.
                        foreach (gsGridViewItem x in PopupLineas.PopupItems)
                        {
                            if (x.ItemCodigo == "PLUS MINUS")
                            {
                                (x as gsGridViewItemMenuPlusMinus).IsEnabled = false;
                            }
                        }
                    }
                    else
                    {
                        foreach (gsGridViewItem x in PopupLineas.PopupItems)
                        {
                            if (x.ItemCodigo == "PLUS MINUS")
                            {
                                (x as gsGridViewItemMenuPlusMinus).IsEnabled = true;
                            }
                        }
                    }

                    // DEL DESCUENTO is always offered here. The permission check happens later, in
                    // EliminarDescuento.
                    PopupLineas.GetPopupMenuItemByCodigo("DEL DESCUENTO").IsEnabled = true;
                    // DEL LINEA depends on UP_BORRARLINEAS.
                    if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_BORRARLINEAS) == true)
                    {
                        PopupLineas.GetPopupMenuItemByCodigo("DEL LINEA").IsEnabled = true;
                    }
                    else
                    {
                        PopupLineas.GetPopupMenuItemByCodigo("DEL LINEA").IsEnabled = false;
                    }

                    // With UP_INVITACIONES, only the action that toggles the line's current
                    // Invitacion flag ("S" or not) is enabled. Without it, both actions are
                    // disabled.
                    if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_INVITACIONES) == true)
                    {
                        if ((sender as gsGridViewItemLineaTicket).ItemTicketLinea.Invitacion != "S")
                        {
                            PopupLineas.GetPopupMenuItemByCodigo("SET INVITACION").IsEnabled = true;
                            PopupLineas.GetPopupMenuItemByCodigo("DEL INVITACION").IsEnabled = false;
                        }
                        else
                        {
                            PopupLineas.GetPopupMenuItemByCodigo("SET INVITACION").IsEnabled = false;
                            PopupLineas.GetPopupMenuItemByCodigo("DEL INVITACION").IsEnabled = true;
                        }
                    }
                    else
                    {
                        PopupLineas.GetPopupMenuItemByCodigo("SET INVITACION").IsEnabled = false;
                        PopupLineas.GetPopupMenuItemByCodigo("DEL INVITACION").IsEnabled = false;
                    }
                    if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_CAMBIARNOMBRE) == true)
                    {
                        PopupLineas.GetPopupMenuItemByCodigo("SET NOMBRE").IsEnabled = true;
                        // DEL NOMBRE needs a current ticket and a line with a non-empty Nombre.
                        // SET NOMBRE needs only UP_CAMBIARNOMBRE.
                        if (TicketActual != null)
                        {
                            if ((sender as gsGridViewItemLineaTicket).ItemTicketLinea.Nombre != null && (sender as gsGridViewItemLineaTicket).ItemTicketLinea.Nombre != "")
                            {
                                PopupLineas.GetPopupMenuItemByCodigo("DEL NOMBRE").IsEnabled = true;
                            }
                            else
                            {
                                PopupLineas.GetPopupMenuItemByCodigo("DEL NOMBRE").IsEnabled = false;
                            }
                        }
                        else
                        {
                            PopupLineas.GetPopupMenuItemByCodigo("DEL NOMBRE").IsEnabled = false;
                        }
                    }
                    else
                    {
                        PopupLineas.GetPopupMenuItemByCodigo("SET NOMBRE").IsEnabled = false;
                        PopupLineas.GetPopupMenuItemByCodigo("DEL NOMBRE").IsEnabled = false;
                    }
                    // Mas
                    if (cTicket.zTicket.ArticuloHasModificadores((sender as gsGridViewItemLineaTicket).ItemTicketLinea.CodigoArticulo))
                        PopupLineas.GetPopupMenuItemByCodigo("SET MODIFICADORES").IsEnabled = true;
                    else
                        PopupLineas.GetPopupMenuItemByCodigo("SET MODIFICADORES").IsEnabled = false;
                    // Modifier and supplement entries depend on whether the article has any, as
                    // reported by cTicket.zTicket. SET PACK is offered only for Tipo "2" lines.
                    if (cTicket.zTicket.ArticuloHasSuplementos((sender as gsGridViewItemLineaTicket).ItemTicketLinea.CodigoArticulo))
                        PopupLineas.GetPopupMenuItemByCodigo("SET SUPLEMENTOS").IsEnabled = true;
                    else
                        PopupLineas.GetPopupMenuItemByCodigo("SET SUPLEMENTOS").IsEnabled = false;
                    if ((sender as gsGridViewItemLineaTicket).ItemTicketLinea.Tipo == "2")
                        PopupLineas.GetPopupMenuItemByCodigo("SET PACK").IsEnabled = true;
                    else
                        PopupLineas.GetPopupMenuItemByCodigo("SET PACK").IsEnabled = false;
                }


                // This is reached only for non-Tipo "3" lines with no typed text. The article's
                // price mode sets CAMBIAR PRECIO: 0 disables it, 1 enables it only with
                // UP_CAMBIARPRECIOS, and 2 always enables it. Any other value leaves the entry's
                // previous state.
                DataRow rw = cTicket.GetArticuloByCodigo((sender as gsGridViewItemLineaTicket).ItemTicketLinea.CodigoArticulo);
                switch ( this.ArticuloCambiarPrecio(rw))
                {
                    case 0:
                        PopupLineas.GetPopupMenuItemByCodigo("CAMBIAR PRECIO").IsEnabled = false;
                    break;
                    case 1:
                        if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_CAMBIARPRECIOS) == true)
                        {
                            PopupLineas.GetPopupMenuItemByCodigo("CAMBIAR PRECIO").IsEnabled = true;
                        }
                        else
                        {
                            PopupLineas.GetPopupMenuItemByCodigo("CAMBIAR PRECIO").IsEnabled = false;
                        }
                    break;
                    case 2:
                        PopupLineas.GetPopupMenuItemByCodigo("CAMBIAR PRECIO").IsEnabled = true;
                    break;
                }

                // Same highlight handover as for Tipo "3" lines: the previous line is normalized,
                // or the UI is disabled when no line was tied to the popup yet.
                if(PopupLineas.PopupObject != null) { 
                    (PopupLineas.PopupObject as gsGridViewItemLineaTicket).NormalizarElemento();
                    (sender as gsGridViewItemLineaTicket).ResaltarElemento();
                }
                else
                {
                    (sender as gsGridViewItemLineaTicket).ResaltarElemento();
                    this.DisableUI();
                }
                
                PopupLineas.PopupCodigo = ButtonCodigo;
                PopupLineas.PopupObject = sender;
                gsCore.RepositionPopup(PopupLineas, sender as UIElement, gsCore.PopupAlignEnum.Left);
                PopupLineas.IsOpen = true;
            }
        }

        /// <summary>
        /// Pressing Enter on the ticket keyboard runs ProcesarProducto on the typed text.
        /// </summary>
        private void _ContentKeyboardTicket_OnEnterKey()
        {
            ProcesarProducto();
        }
        /// <summary>
        /// Appends one ArticulosTarifas entry (Codigo, Nombre) per row of the tariff table.
        /// TarifasCollection is not cleared first, so a second call adds every tariff again.
        /// </summary>
        public void FillTarifasCollection()
        {
            ArticulosTarifas zTarifa;
            // Crear la colección
            foreach (DataRow row in cTicket.gds_Tarifas.DatabaseTable.BindingSource.TheDataTable.Rows)
            {
                zTarifa = new ArticulosTarifas();

                zTarifa.Codigo = row.Field<string>("Codigo");
                zTarifa.Nombre = row.Field<string>("Nombre");

                this.TarifasCollection.Add(zTarifa);
            }
        }

        /// <summary>
        /// Setting the ticket also passes it to the header gvCabecera. Assigning the backing field
        /// directly would leave the header showing the old ticket.
        /// </summary>
        public gsTicket TicketActual
        {
            get { return ticketActual; }
            set
            {
                ticketActual = value;
                this.gvCabecera.Ticket = ticketActual;
            }
        }


        // Elimina una linea completa
        protected void EliminarLinea(string codigo, gsGridViewItemLineaTicket elemento)
        {
            // Si es pack preguntamos si eliminar todas las líneas y cambiar su estado a D
            if (elemento.ItemTicketLinea.Tipo == "2")
            { 
                // Deleting a pack needs UP_BORRARLINEAS and a confirmed alert. Without the
                // permission, a pack is left untouched.
                if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_BORRARLINEAS) == true)
                {
                    ((Window)WindowParent).IsEnabled = false;
                    gsAbstractMessage zDiag = new gsAbstractMessage(WindowParent);
                    zDiag.Kind = gsMessage.MensajeKind.Alert;
                    zDiag.Message = gsLanguaje.GetLanguajeString("Si elimina el pack, borrará todo su contenido.\n¿Desea realmente eliminarlo?.");
                    zDiag.StackTrace = "";
                    bool? result = zDiag.Run(WindowParent);
                    ((Window)WindowParent).IsEnabled = true;
                    _ContentKeyboardTicket.ClearText();
                    _ContentKeyboardTicket.GainFocus();
                    if (result == true)
                    {
                        // Every ticket line whose PerteneceA equals the pack's Linea is marked "D"
                        // and its grid item removed. The pack line itself is marked and removed
                        // after its children.
                        foreach (gsTicketLinea zlineaEliminar in TicketActual.GetLineasTicket())
                        {
                            if (zlineaEliminar.PerteneceA == elemento.ItemTicketLinea.Linea)
                            {
                                zlineaEliminar.Estado = "D";
                                int x;
                                for (x = 0; x < gvTicket.Items.Count; x++)
                                {
                                    if ((gvTicket.Items[x] as gsGridViewItemLineaTicket).ItemTicketLinea == zlineaEliminar)
                                        gvTicket.RemoveItem(gvTicket.Items[x]);
                                }
                            }
                        }
                        elemento.ItemTicketLinea.Estado = "D";
                        gvTicket.RemoveItem(elemento);
                    }
                }
            }
            // Si no es un pack eliminamos la línea seleccionada y se renumeran las líneas del ticket
            else
            {
                // For a non-pack line, users with UP_BORRARLINEAS mark it "D" and remove it from
                // the grid. Other users only get its units set to 0, and the line stays visible.
                if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_BORRARLINEAS) == true)
                {
                    elemento.ItemTicketLinea.Estado = "D";
                    gvTicket.RemoveItem(elemento);
                }
                else
                {
                    elemento.ItemTicketLinea.Unidades = 0;
                }

                // The remaining lines are renumbered against the grid items. The pack branch above
                // does not renumber.
                cTicket.zTicket.RenumerateLineas(TicketActual, gvTicket.Items);
            }
        }

        /// <summary>
        /// Clears a line's discount by setting PorcentajeDescuento to 0. Without UP_DESCUENTOS it
        /// shows an alert, refocuses the keyboard and leaves the discount as it was.
        /// </summary>
        protected void EliminarDescuento(string codigo, gsGridViewItemLineaTicket elemento)
        {
            if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_DESCUENTOS) == false)
            {
                ((Window)WindowParent).IsEnabled = false;
                gsAbstractMessage zDiag = new gsAbstractMessage(WindowParent);
                zDiag.Kind = gsMessage.MensajeKind.Alert;
                zDiag.Message = gsLanguaje.GetLanguajeString("No tiene permisos para eliminar descuentos a las líneas del ticket.");
                zDiag.StackTrace = "";
                zDiag.Run(WindowParent);
                ((Window)WindowParent).IsEnabled = true;
                _ContentKeyboardTicket.ClearText();
                _ContentKeyboardTicket.GainFocus();
                return;
            }

            elemento.ItemTicketLinea.PorcentajeDescuento = 0;

        }


        // Mostrar edición de pack
        protected void ShowPack(string CodigoArticulo, gsTicketLinea ItemTicketLinea)
        {
            // Editar el pack
            cVentaPacks zVentaPacks = new cVentaPacks(WindowParent);
            // Opens the pack editor for the given master article and line, sharing the current
            // ticket. After CreateLayout("main") returns, the card is closed and released.
            zVentaPacks.CardCaption = gsLanguaje.GetLanguajeString("Editar el pack");
            zVentaPacks.CardKind = gsEnum.CardKind.Custom;
            zVentaPacks.CardParent = WindowParent;
            zVentaPacks.Master = CodigoArticulo;
            zVentaPacks.TicketActual = TicketActual;
            zVentaPacks.LineaActual = ItemTicketLinea;
            zVentaPacks.CreateLayout("main");
            zVentaPacks.Close();
            zVentaPacks = null;
            // Recoger líneas del ticket
            this.RecoverLineas(this.TicketActual);
            // Renumeración de las líneas del ticket
            if (TicketActual != null)
            {
                cTicket.zTicket.RenumerateLineas(this.TicketActual, gvTicket.Items);
            }
            _ContentKeyboardTicket.ClearText();
            _ContentKeyboardTicket.GainFocus();
        }

        /// <summary>
        /// Treats typed text as a customer code when it is longer than two characters and starts
        /// with "CL" or "EM". For example, "CL123" passes, while "CL" alone fails the length test.
        /// </summary>
        protected bool ProcesarCliente(string Cadena)
        {

            // Recepcion Cl
            if (Cadena != null && Cadena != "" && Cadena.Length > 2)
            {
                if (Cadena.StartsWith("CL") || Cadena.StartsWith("EM"))
                {
                    // The text is handed to DeviceWAN_AsyncDataReceived as if it had come from the
                    // device. The keyboard is then cleared, and true tells the caller the text was
                    // used. Any other text returns false and is left in place.
                    DeviceWAN_AsyncDataReceived(Cadena); // PASO MANUAL A LECTURA CLIEN
                    _ContentKeyboardTicket.ClearText();
                    return true;
                }
            }
            return false;
        }

        #endregion
    }
}
