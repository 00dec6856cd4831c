/*
 * Lets the user fill or change the contents of one pack line (LineaActual) of a ticket
 * (TicketActual) on a scratch copy, and writes that copy back only when asked. On start it copies
 * the pack line and its child lines into TicketDummy and lists them in gvTicket. It also loads the
 * pack's groups into gvFamilias and, for each group as it is first opened, the articles the pack
 * allows into gvArticulos. Pressing an article adds a child line to TicketDummy in group order and
 * moves on to the next unfinished group. A popup on ticket lines deletes, counts or annotates
 * lines through the shared PopupObject. Card button 0 then rebuilds the pack's lines in
 * TicketActual from TicketDummy.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;



using pellaVo;
using pellaVo.Abstract;
using static pellaVo.gsEnum;
using pellaVo.Data;
using pellaVo.Persistence;
using pellaVo.WPF;
using CustomViewLib;

namespace EVTEREL
{
    /// <summary>
    /// Card in grid mode. The caller must set LineaActual and TicketActual before the view
    /// initializes, because ViewInitialized reads both at once and nothing in this class assigns
    /// them.
    /// </summary>
    public class cVentaPacks : gsGenericData 
    {
        /// <summary>
        /// One cached page of article buttons per family code, filled lazily by CreateArticulos. A
        /// family is queried at most once unless CreateArticulos is called for it again.
        /// </summary>
        protected List<ArticulosPage> ArticulosCollection;

        /// <summary>
        /// The pack line being edited. Its Linea is the key that child lines in TicketActual point
        /// to through PerteneceA.
        /// </summary>
        public gsTicketLinea LineaActual;

        public gsTicket TicketActual;
        /// <summary>
        /// Scratch ticket that holds all edits. Index 0 is always the copy of LineaActual with
        /// Linea 0, and every child added later gets a Linea of at least 1.
        /// </summary>
        protected gsTicket TicketDummy;

        public string Master;
        public DataRow NEWROW;
        private gsGenericDataSource PACKS;
        private gsGenericDataSource MODIFICADOR;

        private DataTable Propiedades;

        protected gsAbstractEditGridView gvFamilias;
        protected gsAbstractEditGridView gvArticulos;
        protected gsAbstractEditGridViewVariable gvTicket;

        /// <summary>
        /// TipoPack of the pack article, read in CreateFamilias and stamped on every new child
        /// line. It stays null when the article row is not found.
        /// </summary>
        private string CODIGOPACK;

        /// <summary>
        /// Page last put into gvArticulos by either selection path.
        /// </summary>
        private ArticulosPage PageFamiliaActual; 

        /// <summary>
        /// Shared line menu. Its PopupObject is the highlighted gvTicket item while the menu is
        /// open, and it is cleared when a menu item is chosen.
        /// </summary>
        private gsPopupMenu PopupLineas;


        /// <summary>
        /// Takes the owning window and builds TicketDummy up front, so CreateTicketItems can fill
        /// it once the view exists.
        /// </summary>
        public cVentaPacks(object theParent)
            : base(null)
        {
            WindowParent = theParent;

            gsGenericDataKind = gsGenericDataKindEnum.Grid;

            HelpCaption = "";
            HelpMessage = "";

            // The card size matches the layout in CreateComponents: families on top, articles on
            // the left, the ticket list on the right edge.
            CardHeight = 760;
            CardWidth = 1024;

            // Starts empty; pages are added only as families are opened.
            ArticulosCollection = new List<ArticulosPage>();

            //Inicializo el Ticket Dummy para la venta de los packs
            TicketDummy = new gsTicket();
        }

        /// <summary>
        /// Builds the three grids with fixed pixel geometry and hooks their click events. It must
        /// run before anything that fills or reads gvFamilias, gvArticulos or gvTicket.
        /// </summary>
        protected void CreateComponents()
        {
            gvFamilias = new gsAbstractEditGridView(Parent);
            gvFamilias.Clase = "Orange";
            // Single selection. InsertaLineaTicket reads the chosen group from whichever family
            // item has ItemSelected.
            gvFamilias.ButtonsGridMode = ButtonsGridModeEnum.SelectionONE;
            gvFamilias.GridOrderMode = gsGridOrderModeEnum.Order;
            gvFamilias.Top = 70;
            gvFamilias.Left = 4;
            gvFamilias.Width = 690;
            gvFamilias.Height = 100;
            gvFamilias.GridCellsCanIncreaseSize = false;
            gvFamilias.GridCellsCanDecreaseSize = false;
            // 5 columns by 130 px gives 650 px of cells inside the 690 px grid, and 2 rows give
            // one 100 px band of family buttons.
            gvFamilias.GridCols = 5;
            gvFamilias.GridRows = 2;
            gvFamilias.GridCellsWidth = 130;
            gvFamilias.GridCellsHeight = 48;
            gvFamilias.GridItemsWidth = 125;
            gvFamilias.GridItemsHeight = 45;
            gvFamilias.Parent = Parent;
            gvFamilias.ParentWindow = WindowParent;
            gvFamilias.OnButtonsGridItemClick += gvFamilias_OnButtonsGridItemClick;
            gvFamilias.GridScrollerBarMode = gsGridViewScrollerBarModeEnum.FullNormal;
            gvFamilias.CreateComponent();

            gvArticulos = new gsAbstractEditGridView(Parent);
            gvArticulos.ButtonsGridMode = ButtonsGridModeEnum.Normal;
            gvArticulos.GridOrderMode = gsGridOrderModeEnum.Order;
            gvArticulos.Top = 180;
            gvArticulos.Left = 4;
            gvArticulos.Width = 690;
            gvArticulos.Height = 470;
            // Unlike the family grid, article cells may grow or shrink from their 105 px base.
            gvArticulos.GridCellsCanIncreaseSize = true;
            gvArticulos.GridCellsCanDecreaseSize = true;
            gvArticulos.GridCols = 6;
            gvArticulos.GridRows = 4;
            gvArticulos.GridCellsWidth = 105;
            gvArticulos.GridCellsHeight = 105;
            gvArticulos.GridItemsWidth = 105;
            gvArticulos.GridItemsHeight = 105;
            gvArticulos.Parent = Parent;
            gvArticulos.ParentWindow = WindowParent;
            gvArticulos.OnButtonsGridItemClick += gvArticulos_OnButtonsGridItemClick;
            gvArticulos.GridScrollerBarMode = gsGridViewScrollerBarModeEnum.FullNormal;
            // Articles are ordered by count, order and text but not by code.
            gvArticulos.GridOrderByCode = false;
            gvArticulos.GridOrderByCount = true;
            gvArticulos.GridOrderByOrder = true;
            gvArticulos.GridOrderByText = true;
            gvArticulos.CreateComponent();

            gvTicket = new gsAbstractEditGridViewVariable(Parent);
            // Deletion does not go through the grid; it goes through each item's
            // OnLineaTicketDelete event or the popup menu, both of which end in EliminarLinea.
            gvTicket.AllowDeleting = false;
            gvTicket.AllowSorting = false;
            gvTicket.ElementClass = "LightBlue";
            gvTicket.ButtonsGridMode = ButtonsGridModeEnum.Normal;
            gvTicket.GridOrderMode = gsGridOrderModeEnum.Order;
            gvTicket.Top = 180;
            gvTicket.Left = 700;
            gvTicket.Width = 310;
            gvTicket.Height = 470;
            gvTicket.Parent = Parent;
            gvTicket.ParentWindow = WindowParent;
            gvTicket.OnButtonsGridItemClick += gvTicket_OnButtonsGridItemClick;
            // A long press does the same as a tap; both open the line popup.
            gvTicket.OnButtonsGridItemHoldClick += gvTicket_OnButtonsGridItemHoldClick;
            gvTicket.GridScrollerBarMode = gsGridViewScrollerBarModeEnum.FullNormal;
            gvTicket.CreateComponent();
        }

        protected override void CreateFields()
        {
            base.CreateFields();
        }

        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();
        }

        /// <summary>
        /// The order matters. The grids must exist before CreateTicketItems fills gvTicket and
        /// CreateFamilias fills gvFamilias, and the first family is selected only after the family
        /// buttons exist.
        /// </summary>
        protected override void ViewInitialized()
        {
            base.ViewInitialized();

            CreateComponents();
            CreateTicketItems();
            CreateFamilias();

            //Forzamos la selección de la primera familia
            if (gvFamilias.Items.Count > 0)
            {
                // Loads and shows the first group's articles and marks it selected, so an article
                // tap has a group code. With no families this is skipped, and gvArticulos stays
                // empty.
                Force_Seleccion_Familia(gvFamilias.Items[0].ItemCodigo);
            }
            // The popup is built last; it is only used from ticket-line clicks, which cannot
            // happen before the view is shown.
            CreatePopupLineas();
        }

        /// <summary>
        /// The return value goes back to the card. Button 0 returns whatever ProcesaGeneracion
        /// reports, button 1 returns true only on a confirmed discard, button 2 returns true, and
        /// any other id returns false.
        /// </summary>
        protected override bool TheCard_OnButtonClick(object sender, int ButtonId)
        {
            switch (ButtonId)
            {
                // Commit: writes TicketDummy back into TicketActual.
                case 0:
                    return ProcesaGeneracion();
                // On discard TicketActual is left as it is, because TicketDummy's lines are
                // separate objects filled by DuplicateLinea. The owning window is disabled while
                // the question is open.
                case 1:
                    ((Window)WindowParent).IsEnabled = false;
                    gsAbstractMessage gsAMessage = new gsAbstractMessage(WindowParent);
                    gsAMessage.Kind = pellaVo.gsMessage.MensajeKind.Custom;
                    gsAMessage.Message = gsLanguaje.GetLanguajeString("¿Desea descatar los cambios realizados en el pack?");
                    gsAMessage.StackTrace = "";
                    bool? gsAMessageResponse = gsAMessage.Run(WindowParent);
                    ((Window)WindowParent).IsEnabled = true;

                    // A null response (dialog dismissed) counts as no, so the method falls through
                    // and returns false.
                    if (gsAMessageResponse != null && gsAMessageResponse == true)
                        return true;

                    break;
                case 2: //Visibilidad del teclado virtual
                    // Toggles the shared virtual keyboard and reports the button as handled.
                    if (gsAbstractCommon.gsaVK.Visible)
                        gsAbstractCommon.gsaVK.Hide();
                    else
                        gsAbstractCommon.gsaVK.Show();
                    return true;
            }

            return false;
        }

        protected bool ProcesaGeneracion()
        {
            bool repeat;
            int i, j, inicio;
            gsTicketLinea LINEA;

            try
            {
                //Eliminar todos los cuadros de packs
                repeat = true;
                // Deleting inside the indexed for loop shifts later lines down, so the line after
                // a deleted one is skipped in that pass. The while keeps making full passes until
                // one deletes nothing.
                while (repeat)
                {
                 repeat = false;
                 // Only Tipo "3" lines owned by this pack line are deleted; other children of
                 // LineaActual stay in TicketActual.
                 for (i = 0; i < TicketActual.GetLineasTicket().Count; i++)
                    if ((TicketActual.GetLineasTicket()[i].Tipo == "3") && (TicketActual.GetLineasTicket()[i].PerteneceA == LineaActual.Linea))
                     {
                       TicketActual.DeleteLineaTicket(TicketActual.GetLineasTicket()[i].Linea);
                       repeat = true;
                     }
               }

               // Index 0 of TicketDummy is the head copy made in CreateTicketItems; its edited
               // Unidades and completion flag go back to the real pack line.
               LineaActual.Unidades = TicketDummy.GetLineasTicket()[0].Unidades; //Actualizamos el numero de unidades del Pack
               LineaActual.IsPackComplete = TicketDummy.GetLineasTicket()[0].IsPackComplete; //Actualizamos si está completo o no

               //Calculamos el nº de lineas que tiene la línea del padre, y nos desplazamos tontas posiciones abajo para insertar los valores del template
               for (i = 0; i < TicketActual.GetLineasTicket().Count; i++)
                {
                  if (TicketActual.GetLineasTicket()[i].Linea > LineaActual.Linea)
                    TicketActual.GetLineasTicket()[i].Linea = TicketActual.GetLineasTicket()[i].Linea + TicketDummy.GetLineasTicket().Count;
                }

                //Insertamos las líneas pertenecientes al Pack
                inicio = 1;
                // Starts at 1 to skip the head copy. Lines marked Estado "D" are copied too, since
                // DuplicateLinea copies Estado.
                for (i = inicio; i < TicketDummy.GetLineasTicket().Count; i++)
                {
                    LINEA = TicketActual.AddLineaTicket();
                    DuplicateLinea(TicketDummy.GetLineasTicket()[i], LINEA);
                    // Dummy index i becomes pack line + i, so dummy order (already sorted) carries
                    // over. Linea and PerteneceA are set after DuplicateLinea because it copies
                    // neither.
                    LINEA.Linea = (LineaActual.Linea + i);
                    LINEA.PerteneceA = LineaActual.Linea;
                }

                //Ordenamos finalmente el ticket
                TicketActual.SortLineasTicket();

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Fills TicketDummy with a copy of LineaActual at Linea 0 plus a copy of each TicketActual
        /// line whose PerteneceA is LineaActual.Linea, then shows them. The Freeze/UnFreeze pair
        /// brackets all additions.
        /// </summary>
        protected void CreateTicketItems()
        {
            TicketDummy.Freeze();

            gsTicketLinea LINEA = TicketDummy.AddLineaTicket();
            DuplicateLinea(LineaActual, LINEA);
            LINEA.Linea = 0;

            //Añadir las líneas descendientes de la línea principal
            foreach (gsTicketLinea LT in TicketActual.GetLineasTicket())
            {
                // Children are picked only by PerteneceA, whatever their Tipo, so
                // ProcesaGeneracion later deletes only the Tipo "3" ones.
                if (LT.PerteneceA == LineaActual.Linea)
                {
                    // Duplicar ItemTicketLinea
                    gsTicketLinea LINEACHILD = TicketDummy.AddLineaTicket();
                    DuplicateLinea(LT, LINEACHILD);
                    // Each child's number is its index in the dummy (1, 2, ...), and PerteneceA is
                    // set to the head's 0 so later checks against index 0 find them.
                    LINEACHILD.Linea = (TicketDummy.GetLineasTicket().Count - 1);
                    LINEACHILD.PerteneceA = LINEA.Linea;
                }
            }
            TicketDummy.UnFreeze();

            RecoverLineas(TicketDummy);
        }

        /// <summary>
        /// Rebuilds gvTicket from scratch for the given ticket. Every item is removed, then one
        /// 260x40 item is added per line, in list order, skipping lines marked Estado "D". The
        /// remaining items are then renumbered through cTicket.zTicket.
        /// </summary>
        private void RecoverLineas(gsTicket Ticket)
        {
            gvTicket.Freeze();

            // Items are removed one at a time from the front until the collection is empty.
            while (gvTicket.Items.Count > 0)
                gvTicket.RemoveItem(gvTicket.Items[0]);

            foreach (gsTicketLinea Linea in Ticket.GetLineasTicket())
            {
                // A line marked "D" stays in the ticket's list but is no longer shown.
                if (Linea.Estado != "D")
                {
                    gsGridViewItemLineaTicket ItemTicketLinea = new gsGridViewItemLineaTicket();
                    ItemTicketLinea.BeginInit();
                    ItemTicketLinea.Width = 260;
                    ItemTicketLinea.Height = 40;
                    ItemTicketLinea.ItemText = Linea.CodigoArticulo;
                    ItemTicketLinea.ItemTicketLinea = Linea;
                    // The grid is in Order mode, so the line number sets the item's position.
                    ItemTicketLinea.ItemOrder = Linea.Linea;
                    // Every rebuilt item hooks the delete handler again; the old items were
                    // dropped from the grid above.
                    ItemTicketLinea.OnLineaTicketDelete += LT_OnLineaTicketDelete;
                    ItemTicketLinea.EndInit();

                    gvTicket.AddItem(ItemTicketLinea);
                }
            }

            if (Ticket != null)
                cTicket.zTicket.RenumerateLineas(Ticket, gvTicket.Items);

            gvTicket.UnFreeze();
        }

        /// <summary>
        /// Deletion from the item itself passes an empty code; EliminarLinea works only from the
        /// item.
        /// </summary>
        private void LT_OnLineaTicketDelete(gsGridViewItemLineaTicket sender)
        {
            EliminarLinea("", sender);
        }

        /// <summary>
        /// With the delete-lines permission, the line is marked Estado "D" and its item removed.
        /// Without it, the line and item stay but Unidades drops to 0. Either way the lines are
        /// renumbered and the head's IsPackComplete is recomputed, because removing a child can
        /// turn a complete pack incomplete.
        /// </summary>
        protected void EliminarLinea(string codigo, gsGridViewItemLineaTicket elemento)
        {
            if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_BORRARLINEAS))
            {
                elemento.ItemTicketLinea.Estado = "D";
                gvTicket.RemoveItem(elemento);
            }
            else
            {
                elemento.ItemTicketLinea.Unidades = 0;
            }

            cTicket.zTicket.RenumerateLineas(TicketDummy, gvTicket.Items);
            if (cTicket.IsPackComplete(TicketDummy, TicketDummy.GetLineasTicket()[0]))
                TicketDummy.GetLineasTicket()[0].IsPackComplete = true;
            else
                TicketDummy.GetLineasTicket()[0].IsPackComplete = false;
        }

        /// <summary>
        /// Looks up the pack article by LineaActual.CodigoArticulo and reads its TipoPack, then
        /// loads that pack type's groups from t0_PacksValores in Orden order as family buttons. If
        /// the article row is missing, no families are added and CODIGOPACK stays unset.
        /// </summary>
        protected void CreateFamilias()
        {
            //Primero buscamos las Familias que tiene el Artículo
            gsGenericDataSource packs = new gsGenericDataSource(WindowParent);
            packs.ConnectionId = "main";
            packs.Query = "SELECT * FROM tm_Articulos where Codigo = '" + pellaVo.gsCore.Normalize(LineaActual.CodigoArticulo) + "'";
            packs.ActivateDataConnection(false);

            // Only the first matching article row is used.
            if (packs.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                CODIGOPACK = packs.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<string>("TipoPack");

                gsGenericDataSource valores = new gsGenericDataSource(WindowParent);
                valores.ConnectionId = "main";
                valores.Query = "SELECT * FROM t0_PacksValores where Codigo_Pack = '" + pellaVo.gsCore.Normalize(packs.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<string>("TipoPack")) + "' order by Orden";
                valores.ActivateDataConnection(false);

                // Freeze/UnFreeze bracket the batch of family additions.
                gvFamilias.Freeze();
                foreach (DataRow row in valores.DatabaseTable.BindingSource.TheDataTable.Rows)
                    InsertFamilia(row);
                gvFamilias.UnFreeze();

                // Each data source is closed and destroyed once its rows have been turned into
                // items.
                valores.CloseDataConnection();
                valores.Destroy();
                valores = null;
            }

            packs.CloseDataConnection();
            packs.Destroy();
            packs = null;
        }

        /// <summary>
        /// Builds one family button sized from the grid's item size. A null row still yields an
        /// active, empty button with no code.
        /// </summary>
        protected void InsertFamilia(DataRow row)
        {
            gsGridViewItemFamilia ITM = new gsGridViewItemFamilia();
            ITM.BeginInit();
            ITM.Width = gvFamilias.GridItemsWidth;
            ITM.Height = gvFamilias.GridItemsHeight;
            ITM.ItemActive = true;

            if (row != null)
            {
                ITM.ItemColor = null;
                ITM.ItemCodigo = row.Field<string>("Codigo");
                // Orden must be a non-null int here, or the Field<int> conversion throws.
                ITM.ItemOrder = row.Field<int>("Orden");
                ITM.ItemSelected = false;
                ITM.ItemText = row.Field<string>("Nombre");
                ITM.Row = row;
            }
            ITM.EndInit();

            gvFamilias.AddItem(ITM);
        }

        /// <summary>
        /// Queries the active (Estado 'A') articles linked to the current pack article and the
        /// given group, ordered by Orden, and puts them in the family's page. It creates the page
        /// if missing, or empties it first, so a page is cached even when the query returns no
        /// rows.
        /// </summary>
        protected void CreateArticulos(string familia)
        {
            gsGenericDataSource articulos = new gsGenericDataSource(WindowParent);
            articulos.ConnectionId = "main";
            articulos.Query = "SELECT * FROM tm_Articulos, tm_ArticulosPacks where Codigo = Codigo_Pack and Codigo_Articulo = '" + pellaVo.gsCore.Normalize(LineaActual.CodigoArticulo) + "' and Grupo = '" + pellaVo.gsCore.Normalize(familia) + "' and Estado = 'A' order by Orden";
            articulos.ActivateDataConnection(false);

            ArticulosPage AP = GetArticulosPageByFamilia(familia);
            if (AP == null)
            {
                AP = new ArticulosPage();
                AP.Familia = familia;
                ArticulosCollection.Add(AP);
            }
            else
                AP.ArticulosCollection.Clear();

            
            // Items are only collected on the page here; Force_Seleccion_Familia or the family
            // click handler puts them in the grid.
            foreach (DataRow row in articulos.DatabaseTable.BindingSource.TheDataTable.Rows)
                InsertArticulo(AP, row);

            articulos.CloseDataConnection();
            articulos.Destroy();
            articulos = null;
        }

        /// <summary>
        /// Turns one article row into a button on the page. Null UVendidas becomes count 0;
        /// HasChildren and Favorito are true only for "S". Null or non-"S" HasChildren is false,
        /// matching ArticuloHasChildren.
        /// </summary>
        protected void InsertArticulo(ArticulosPage AP, DataRow row)
        {
            gsGridViewItemArticulo ITM = new gsGridViewItemArticulo();
            ITM.BeginInit();
            ITM.Width = gvArticulos.GridItemsWidth;
            ITM.Height = gvArticulos.GridItemsHeight;
            ITM.ItemColor = row.Field<int?>("Color");
            ITM.ItemActive = true;
            ITM.ItemCodigo = row.Field<string>("Codigo");
            ITM.ItemOrder = row.Field<int>("Orden");
            ITM.ItemSelected = false;
            ITM.ItemText = row.Field<string>("Nombre");
            if (row.IsNull("UVendidas"))
                ITM.ItemCount = 0;
            else
                ITM.ItemCount = row.Field<decimal>("UVendidas");
            if (row.IsNull("HasChildren"))
                ITM.ItemHasChildren = false;
            else if (row.Field<string>("HasChildren") == "S")
                ITM.ItemHasChildren = true;
            else
                ITM.ItemHasChildren = false;

            if (row.Field<string>("Favorito") == "S")
                ITM.ItemFavorito = true;
            else
                ITM.ItemFavorito = false;


            ITM.Row = row;

            // With image bytes, a BitmapImage is decoded from a MemoryStream over them. The item
            // gets a clone of the image and keeps the stream itself in ItemImageMS.
            if (row.Field<byte[]>("Imagen") != null)
            {
                MemoryStream ms = new MemoryStream(row.Field<byte[]>("Imagen"));
                BitmapImage bmp = new BitmapImage();
                bmp.BeginInit();
                bmp.StreamSource = ms;
                bmp.EndInit();
                ITM.ItemImage = (System.Windows.Media.ImageSource)bmp.Clone();
                bmp = null;
                ITM.ItemImageMS = ms;
            }
            ITM.EndInit();

            AP.ArticulosCollection.Add(ITM);
        }

        /// <summary>
        /// First page whose Familia equals the code, or null if none (List.Find returns the default
        /// for no match).
        /// </summary>
        public ArticulosPage GetArticulosPageByFamilia(string codigo)
        {
            return ArticulosCollection.Find(delegate(ArticulosPage AP)
            {
                return AP.Familia == codigo;
            });
        }

        /// <summary>
        /// Marks only the family with this code as selected, loads its page if it was never loaded,
        /// and shows it. An unknown code clears every selection, still creates an (empty) page, and
        /// shows nothing new.
        /// </summary>
        private void Force_Seleccion_Familia(string codigo)
        {
            foreach (gsGridViewItemFamilia item in gvFamilias.Items)
            {
                if (item.ItemCodigo == codigo)
                    item.ItemSelected = true;
                else
                    item.ItemSelected = false;
            }

            ArticulosPage AP = GetArticulosPageByFamilia(codigo);

            if (AP == null)
                CreateArticulos(codigo);
            

            // Looked up again because CreateArticulos adds the page to the collection rather than
            // returning it.
            AP = GetArticulosPageByFamilia(codigo);
            if (AP != null)
            {
                gvArticulos.ReplaceItems(AP.ArticulosCollection);
                
                PageFamiliaActual = AP;
            }
        }

        /// <summary>
        /// The tap path for a family: the same lazy load and show as Force_Seleccion_Familia,
        /// except that it does not change ItemSelected on any family item.
        /// </summary>
        private void gvFamilias_OnButtonsGridItemClick(object sender, string ButtonCodigo)
        {
            ArticulosPage AP = GetArticulosPageByFamilia(ButtonCodigo);

            if (AP == null)
                CreateArticulos(ButtonCodigo);


            AP = GetArticulosPageByFamilia(ButtonCodigo);
            if (AP != null)
            {
                gvArticulos.ReplaceItems(AP.ArticulosCollection);
                PageFamiliaActual = AP;
            }
        }

        /// <summary>
        /// True only when HasChildren is present and exactly "S".
        /// </summary>
        protected bool ArticuloHasChildren(DataRow row)
        {
            bool retorno = false;

            if (!row.IsNull("HasChildren") && row.Field<string>("HasChildren") == "S")
                retorno = true;

            return retorno;
        }

        /// <summary>
        /// An article with children first goes through the variant chooser with quantity 1; any
        /// other article is added directly using the button's own row.
        /// </summary>
        private void gvArticulos_OnButtonsGridItemClick(object sender, string ButtonCodigo)
        {
            if (ArticuloHasChildren(((gsGridViewItemArticulo)sender).Row))
                ProcesaArticuloPadre(((gsGridViewItemArticulo)sender).Row, 1);
            else
                InsertaLineaTicket(ButtonCodigo, ((gsGridViewItemArticulo)sender).Row);
        }

        /// <summary>
        /// Long press is routed to the normal click handler.
        /// </summary>
        private void gvTicket_OnButtonsGridItemHoldClick(object sender, string ButtonCodigo)
        {
            gvTicket_OnButtonsGridItemClick(sender, ButtonCodigo);
        }

        /// <summary>
        /// Sets up and opens the line popup for the tapped ticket item. For Tipo "2" lines, delete,
        /// kitchen text and modifiers are all disabled. For other lines, delete and kitchen text
        /// are enabled, and modifiers only if the article has modifiers. The menu codes used here
        /// must match those in CreatePopupLineas.
        /// </summary>
        private void gvTicket_OnButtonsGridItemClick(object sender, string ButtonCodigo)
        {
            if (((gsGridViewItemLineaTicket)sender).ItemTicketLinea.Tipo == "2")
            {
                PopupLineas.GetPopupMenuItemByCodigo("DEL LINEA").IsEnabled = false;
                PopupLineas.GetPopupMenuItemByCodigo("SET TEXTO COCINA").IsEnabled = false;
                PopupLineas.GetPopupMenuItemByCodigo("SET MODIFICADORES").IsEnabled = false;
            }
            else
            {
                PopupLineas.GetPopupMenuItemByCodigo("DEL LINEA").IsEnabled = true;
                PopupLineas.GetPopupMenuItemByCodigo("SET TEXTO COCINA").IsEnabled = true;
                if (cTicket.zTicket.ArticuloHasModificadores(((gsGridViewItemLineaTicket)sender).ItemTicketLinea.CodigoArticulo))
                    PopupLineas.GetPopupMenuItemByCodigo("SET MODIFICADORES").IsEnabled = true;
                else
                    PopupLineas.GetPopupMenuItemByCodigo("SET MODIFICADORES").IsEnabled = false;
            }

            cTicket.GetArticuloByCodigo(((gsGridViewItemLineaTicket)sender).ItemTicketLinea.CodigoArticulo);

            // When the popup already belongs to another line, only the highlight moves. On first
            // open the article and family grids are disabled, until PopupLineas_MenuItemClick
            // calls EnableUI.
            if (PopupLineas.PopupObject != null)
            {
                ((gsGridViewItemLineaTicket)PopupLineas.PopupObject).NormalizarElemento();

                ((gsGridViewItemLineaTicket)sender).ResaltarElemento();
            }
            else
            {
                ((gsGridViewItemLineaTicket)sender).ResaltarElemento();

                DisableUI();
            }

            // PopupCodigo and PopupObject are read later by the plus/minus handler, the menu
            // handler and the kitchen-text callback.
            PopupLineas.PopupCodigo = ButtonCodigo;
            PopupLineas.PopupObject = sender;
            // Places the popup to the left of the tapped item; the ticket list sits at the card's
            // right edge.
            pellaVo.WPF.gsCore.RepositionPopup(PopupLineas, (UIElement)sender, pellaVo.WPF.gsCore.PopupAlignEnum.Left);
            PopupLineas.IsOpen = true;
        }

        private void DisableUI()
        {
            gvArticulos.Enabled = false;
            gvFamilias.Enabled = false;
        }

        private void EnableUI()
        {
            gvArticulos.Enabled = true;
            gvFamilias.Enabled = true;
        }

        /// <summary>
        /// Opens the variant chooser for the parent article's code and returns its NEWROW, read
        /// right after CreateLayout returns. A null result means no variant was chosen.
        /// </summary>
        private DataRow InternalProcesaArticuloPadre(DataRow row, decimal cantidad)
        {
            cVentaArticulosGenera Form = new cVentaArticulosGenera(WindowParent);
            Form.Master = row.Field<string>("Codigo");
            Form.CardCaption = gsLanguaje.GetLanguajeString("Seleccionar Diferenciación");
            Form.CardKind = CardKind.Custom;
            Form.CardParent = WindowParent;

            Form.CreateLayout("main");
            DataRow articulo = Form.NEWROW;

            Form.Close();
            Form = null;

            return articulo;
        }

        /// <summary>
        /// Adds a line only when a variant row came back, using the variant's own code and row.
        /// </summary>
        protected void ProcesaArticuloPadre(DataRow row, decimal cantidad)
        {
            DataRow articulo = InternalProcesaArticuloPadre(row, cantidad);

            if (articulo != null)
                InsertaLineaTicket(articulo.Field<string>("Codigo"), articulo);
        }

        /// <summary>
        /// Adds one unit of an article to the dummy under the selected group, unless that group is
        /// already full. It keeps the children sorted by group code, and when the whole pack is
        /// complete it marks the head and closes the card. Otherwise, if the current group just
        /// filled, it jumps to the first family that is not yet complete.
        /// </summary>
        protected void InsertaLineaTicket(string codigoarticulo, DataRow Row)
        {
            decimal unidades = 1;
            if (TicketDummy != null)
            {
                string codigoGrupo="", nombreGrupo="";

                // If several items were selected the last one wins; with none, both strings stay
                // empty.
                foreach (gsGridViewItemFamilia item in gvFamilias.Items)
                {
                    if (item.ItemSelected)
                    {
                        codigoGrupo = item.ItemCodigo;
                        nombreGrupo = item.ItemText;
                    }
                }

                // A full group only shows a message. The pack-complete and next-group checks below
                // still run.
                if (cTicket.IsPackGroupComplete(TicketDummy, TicketDummy.GetLineasTicket()[0], codigoGrupo))
                {
                    ((Window)WindowParent).IsEnabled = false;
                    gsAbstractMessage gsAMessage = new gsAbstractMessage(WindowParent);
                    gsAMessage.Kind = pellaVo.gsMessage.MensajeKind.Custom;
                    gsAMessage.Message = gsLanguaje.GetLanguajeString("Ya ha completado este grupo del pack.");
                    gsAMessage.StackTrace = "";
                    gsAMessage.Run(WindowParent);
                    ((Window)WindowParent).IsEnabled = true;
                }
                else
                {
                    int inicio = 0;
                    // Children whose GrupoPack sorts after the new group (String.CompareTo) move
                    // down one number. inicio takes the Linea of the first such line met in list
                    // order. Example: head 0, group A at 1, group C at 2. Adding B moves C to 3
                    // and gives B the number 2.
                    for (var i = 1; i < TicketDummy.GetLineasTicket().Count; i++)
                    {
                        if ((TicketDummy.GetLineasTicket()[i].GrupoPack.CompareTo(codigoGrupo)) > 0)
                        {
                            //Calculamos el nº de lineas que tiene la línea del padre, y nos desplazamos tontas posiciones abajo para insertar los valores del template
                            if (inicio == 0)
                                inicio = TicketDummy.GetLineasTicket()[i].Linea;

                            TicketDummy.GetLineasTicket()[i].Linea = TicketDummy.GetLineasTicket()[i].Linea + 1;
                        }
                    }

                    // No later group found: the new line goes at the end, numbered with the line
                    // count before it is added (e.g. 3 lines give 3).
                    if (inicio==0)
                        inicio = TicketDummy.GetLineasTicket().Count - 0;

                    //Insertamos las líneas pertenecientes al Pack
                    gsTicketLinea LINEA = TicketDummy.AddLineaTicket();

                    LINEA.Freeze();
                    LINEA.CodigoArticulo = codigoarticulo;
                    LINEA.NombreArticulo = Row.Field<string>("Nombre");
                    LINEA.ImporteArticulo = 0;
                    // Tariff, creating user and tax data come from the pack line, and the amount
                    // is 0.
                    LINEA.Tarifa = LineaActual.Tarifa;
                    LINEA.Unidades = unidades;
                    LINEA.UsuarioCreacion = LineaActual.UsuarioCreacion;
                    LINEA.ImagenArticulo = Row.Field<byte[]>("Imagen");
                    LINEA.FechaCreacion = DateTime.Now;

                    var drIVA = cTicket.gds_Impuestos.DatabaseTable.BindingSource.TheDataTable.Rows.Find(Row.Field<string>("IVA"));
                    LINEA.CodigoImpuesto = LineaActual.CodigoImpuesto;
                    LINEA.PorcentajeIva = LineaActual.PorcentajeIva;
                    LINEA.PorcentajeRecargo = LineaActual.PorcentajeRecargo;
                    LINEA.Tipo = "3";
                    LINEA.Invitacion = "";
                    LINEA.GrupoPack = codigoGrupo;
                    LINEA.GrupoPackNombre = nombreGrupo;
                    // Owned by the head copy, so pack-completion checks and ProcesaGeneracion
                    // treat it as a child.
                    LINEA.PerteneceA = TicketDummy.GetLineasTicket()[0].Linea;
                    LINEA.TipoPack = CODIGOPACK;
                    LINEA.Linea = inicio;
                    LINEA.UnFreeze();

                    ConfirmarSonido();

                    // Sort, then rebuild the list, so the grid shows the new numbering.
                    TicketDummy.SortLineasTicket();
                    RecoverLineas(TicketDummy);
                }

                if (cTicket.IsPackComplete(TicketDummy, TicketDummy.GetLineasTicket()[0]))
                {
                    TicketDummy.GetLineasTicket()[0].IsPackComplete = true;
                    // A complete pack closes the card right away.
                    TheCard.ForceClose(true);
                }
                else
                    TicketDummy.GetLineasTicket()[0].IsPackComplete = false;

                // Moves selection to the first family, in grid order, whose group is not complete.
                // When all are complete the selection stays where it is.
                if (cTicket.IsPackGroupComplete(TicketDummy, TicketDummy.GetLineasTicket()[0], codigoGrupo))
                {
                    foreach (gsGridViewItemFamilia item in gvFamilias.Items)
                    {
                        if (!cTicket.IsPackGroupComplete(TicketDummy, TicketDummy.GetLineasTicket()[0], item.ItemCodigo))
                        {
                            Force_Seleccion_Familia(item.ItemCodigo);
                            break;
                        }
                    }
                }
            }
        }

        private void ConfirmarSonido()
        {
        }

        /// <summary>
        /// Builds the one-column line menu with eight entries. PopupLineas_MenuItemClick acts on
        /// "DEL LINEA", "SET MODIFICADORES" and "SET TEXTO COCINA". The three "6" entries are "_"
        /// dividers, "Salir" has no case and only closes the menu, and "PLUS MINUS" reports through
        /// gm_OnPlusMinusClick instead.
        /// </summary>
        private void CreatePopupLineas()
        {
            PopupLineas = new gsPopupMenu();
            PopupLineas.WindowWidth = 220;
            PopupLineas.WindowHeight = 250;

            PopupLineas.MenuCols = 1;
            PopupLineas.MenuRows = 8;
            PopupLineas.EndInit();
            // Freeze/UnFreeze bracket the batch of menu items.
            PopupLineas.Freeze();
            CreatePopupMenuPopupLineas(214, 28, "DEL LINEA", 0, gsLanguaje.GetLanguajeString("Eliminar Línea"));
            CreatePopupMenuPopupLineas(214, 28, "6", 1, "_");
            CreatePopupMenuPopupLineas(214, 28, "SET MODIFICADORES", 2, gsLanguaje.GetLanguajeString("Modificadores"));
            CreatePopupMenuPopupLineas(214, 28, "SET TEXTO COCINA", 3, gsLanguaje.GetLanguajeString("Texto Cocina"));
            CreatePopupMenuPopupLineas(214, 28, "6", 4, "_");
            CreatePopupMenuPopupLineasPlusMinus(214, 50, "PLUS MINUS", 5, "");
            CreatePopupMenuPopupLineas(214, 28, "6", 6, "_");
            CreatePopupMenuPopupLineas(214, 28, "Salir", 999, gsLanguaje.GetLanguajeString("Salir"));
            PopupLineas.UnFreeze();
            // In the shown code the popup is closed only by PopupLineas_MenuItemClick setting
            // IsOpen to false.
            PopupLineas.StaysOpen = true;
            // Absolute placement; RepositionPopup sets the coordinates on each open.
            PopupLineas.Placement = System.Windows.Controls.Primitives.PlacementMode.Absolute;
            PopupLineas.MenuItemClick += PopupLineas_MenuItemClick;
        }

        /// <summary>
        /// Creates a plain menu entry with the given size, code, order and text, adds it to
        /// PopupLineas, and returns it.
        /// </summary>
        public gsGridViewItemMenu CreatePopupMenuPopupLineas(int Width, int Height, string ItemCodigo, int ItemOrder, string ItemText)
        {
            gsGridViewItemMenu NUM = new gsGridViewItemMenu();
            NUM.BeginInit();
            NUM.Width = Width;
            NUM.Height = Height;
            NUM.ItemCodigo = ItemCodigo;
            NUM.ItemOrder = ItemOrder;
            NUM.ItemText = ItemText;
            NUM.EndInit();

            PopupLineas.AddItem(NUM);

            return NUM;
        }

        /// <summary>
        /// Same as CreatePopupMenuPopupLineas, but the entry raises plus/minus clicks to
        /// gm_OnPlusMinusClick.
        /// </summary>
        public gsGridViewItemMenuPlusMinus CreatePopupMenuPopupLineasPlusMinus(int Width, int Height, string ItemCodigo, int ItemOrder, string ItemText)
        {
            gsGridViewItemMenuPlusMinus NUM = new gsGridViewItemMenuPlusMinus();
            NUM.BeginInit();
            NUM.Width = Width;
            NUM.Height = Height;
            NUM.ItemCodigo = ItemCodigo;
            NUM.ItemOrder = ItemOrder;
            NUM.ItemText = ItemText;
            NUM.OnPlusMinusClick += gm_OnPlusMinusClick;
            NUM.EndInit();

            PopupLineas.AddItem(NUM);

            return NUM;
        }

        /// <summary>
        /// Changes units on the popup's current line: code "0" adds one, "1" removes one. For Tipo
        /// "2" lines, a decrease needs CanDecreasePack. For Tipo "3" lines, an increase is refused
        /// once the line's group is complete, and a decrease stops at 0 with a hint to delete the
        /// line. Other types are ignored. The head's completion flag is recomputed afterwards.
        /// </summary>
        private void gm_OnPlusMinusClick(gsGridViewItemMenuPlusMinus sender, string codigo)
        {
            if (((gsGridViewItemLineaTicket)PopupLineas.PopupObject).ItemTicketLinea.Tipo == "2")
                switch (codigo)
                {
                        case "0":
                            ((gsGridViewItemLineaTicket)PopupLineas.PopupObject).ItemTicketLinea.Unidades++;
                            break;
                        case "1":
                            if (cTicket.CanDecreasePack(TicketDummy, TicketDummy.GetLineasTicket()[0]))
                                ((gsGridViewItemLineaTicket)PopupLineas.PopupObject).ItemTicketLinea.Unidades--;
                            else
                            {
                                gsAbstractMessage gsAMessage = new gsAbstractMessage(WindowParent);
                                gsAMessage.Kind = pellaVo.gsMessage.MensajeKind.Custom;
                                gsAMessage.Message = gsLanguaje.GetLanguajeString("No se puede reducir la cantidad de packs");
                                gsAMessage.StackTrace = "";
                                gsAMessage.Run(WindowParent);
                            }
                            break;
                }
            else if (((gsGridViewItemLineaTicket)PopupLineas.PopupObject).ItemTicketLinea.Tipo == "3")
                switch (codigo)
                {
                    case "0":
                        if (cTicket.IsPackGroupComplete(TicketDummy, TicketDummy.GetLineasTicket()[0], ((gsGridViewItemLineaTicket)PopupLineas.PopupObject).ItemTicketLinea.GrupoPack))
                        {
                                gsAbstractMessage gsAMessage = new gsAbstractMessage(WindowParent);
                                gsAMessage.Kind = pellaVo.gsMessage.MensajeKind.Custom;
                                gsAMessage.Message = gsLanguaje.GetLanguajeString("Este grupo del pack, ya está completo.");
                                gsAMessage.StackTrace = "";
                                gsAMessage.Run(WindowParent);
                        }
                        else
                            ((gsGridViewItemLineaTicket)PopupLineas.PopupObject).ItemTicketLinea.Unidades++;
                        break;
                    case "1":
                        // A Tipo "3" line can reach 0 units but not go below.
                        if (((gsGridViewItemLineaTicket)PopupLineas.PopupObject).ItemTicketLinea.Unidades > 0)
                            ((gsGridViewItemLineaTicket)PopupLineas.PopupObject).ItemTicketLinea.Unidades--;
                        else
                        {
                                gsAbstractMessage gsAMessage = new gsAbstractMessage(WindowParent);
                                gsAMessage.Kind = pellaVo.gsMessage.MensajeKind.Custom;
                                gsAMessage.Message = gsLanguaje.GetLanguajeString("Si desea eliminar la línea, utilice la opción Eliminar Línea.");
                                gsAMessage.StackTrace = "";
                                gsAMessage.Run(WindowParent);
                        }
                        break;
                }

            // Recomputed on every press, whether or not anything changed.
            TicketDummy.GetLineasTicket()[0].IsPackComplete = cTicket.IsPackComplete(TicketDummy, TicketDummy.GetLineasTicket()[0]);
        }

        /// <summary>
        /// Handles the chosen menu entry. The popup closes, the line's highlight is removed and the
        /// other grids are re-enabled before the action runs. PopupObject stays set through the
        /// switch and is cleared only at the end.
        /// </summary>
        private void PopupLineas_MenuItemClick(object sender, string codigo)
        {

            PopupLineas.IsOpen = false;
            ((gsGridViewItemLineaTicket)PopupLineas.PopupObject).NormalizarElemento();

            EnableUI();
            switch (codigo)
            {
                case "DEL LINEA":
                    // Works on the popup's item. The code argument is the ticket item's button
                    // code saved when the popup opened.
                    EliminarLinea(PopupLineas.PopupCodigo, (gsGridViewItemLineaTicket)PopupLineas.PopupObject);
                    break;
                case "SET MODIFICADORES":
                    ((Window)WindowParent).IsEnabled = false;

                    cVentaModificadores Form = new cVentaModificadores(WindowParent);
                    Form.CardCaption = gsLanguaje.GetLanguajeString("Editar los modificadores del artículo");
                    Form.CardKind = CardKind.Custom;
                    Form.CardParent = WindowParent;
                    Form.Master = ((gsGridViewItemLineaTicket)PopupLineas.PopupObject).ItemTicketLinea.CodigoArticulo;
                    // The modifiers form edits a line of TicketDummy, not of TicketActual, so the
                    // change reaches the real ticket only through ProcesaGeneracion.
                    Form.TicketActual = TicketDummy;
                    Form.LineaActual = ((gsGridViewItemLineaTicket)PopupLineas.PopupObject).ItemTicketLinea;
                    Form.CreateLayout("main");
                    Form.Close();
                    Form = null;
                    break;
                case "SET TEXTO COCINA":
                    // The note dialog is modal. Its callback cIF_TextoCocinaButtonClick reads
                    // PopupObject while the dialog is open, so PopupObject may be cleared only
                    // after this case returns.
                    cVenta_TextoCocina ven = new cVenta_TextoCocina(WindowParent);
                    ven.CardCaption = gsLanguaje.GetLanguajeString("Modificar texto a cocina");
                    ven.CardKind = CardKind.Custom;
                    ven.CardParent = WindowParent;
                    // The dialog starts with the line's current kitchen text; the new value comes
                    // back through cIF_TextoCocinaButtonClick.
                    ven.VALOR = ((gsGridViewItemLineaTicket)PopupLineas.PopupObject).ItemTicketLinea.TextoCocina;
                    ven.NombreButtonClick += cIF_TextoCocinaButtonClick;
                    ven.CreateLayout("main");
                    ven.Close();
                    ven = null;
                    break;
            }
            PopupLineas.PopupObject = null;
        }

        /// <summary>
        /// Dialog callback for the kitchen text. Button 0 stores the typed value, even an empty
        /// one. Any other button, when the line already has text, asks whether to clear it and
        /// clears it only on a yes. It always returns true.
        /// </summary>
        private bool cIF_TextoCocinaButtonClick(object sender, int ButtonId, string newvalue)
        {
            if (ButtonId == 0)
            {
                ((gsGridViewItemLineaTicket)PopupLineas.PopupObject).ItemTicketLinea.TextoCocina = newvalue;
            }
            else if (!string.IsNullOrEmpty(((gsGridViewItemLineaTicket)PopupLineas.PopupObject).ItemTicketLinea.TextoCocina))
            {
                ((Window)WindowParent).IsEnabled = false;
                gsAbstractMessage gsAMessage = new gsAbstractMessage(WindowParent);
                gsAMessage.Kind = pellaVo.gsMessage.MensajeKind.Custom;
                gsAMessage.Message = gsLanguaje.GetLanguajeString("¿Desea eliminar el texto a cocina?.");
                gsAMessage.StackTrace = "";
                bool? gsAMessageResponse = gsAMessage.Run(WindowParent);
                ((Window)WindowParent).IsEnabled = true;

                if (gsAMessageResponse != null && gsAMessageResponse == true)
                    ((gsGridViewItemLineaTicket)PopupLineas.PopupObject).ItemTicketLinea.TextoCocina = "";
            }

            return true;

        }

        /// <summary>
        /// Copies the listed line fields from Origen to Destino inside a Freeze/UnFreeze pair.
        /// Linea and PerteneceA are not copied, so every caller sets them afterwards.
        /// </summary>
        protected void DuplicateLinea(gsTicketLinea Origen, gsTicketLinea Destino)
        {
            Destino.Freeze();
            Destino.CodigoArticulo = Origen.CodigoArticulo;
            Destino.CodigoImpuesto = Origen.CodigoImpuesto;
            Destino.Estado = Origen.Estado;
            Destino.FechaCreacion = Origen.FechaCreacion;
            Destino.ImagenArticulo = Origen.ImagenArticulo;
            Destino.Unidades = Origen.Unidades;
            Destino.ImporteArticulo = Origen.ImporteArticulo;
            Destino.NombreArticulo = Origen.NombreArticulo;
            Destino.Nombre = Origen.Nombre;
            Destino.PorcentajeDescuento = Origen.PorcentajeDescuento;
            Destino.PorcentajeIva = Origen.PorcentajeIva;
            Destino.PorcentajeRecargo = Origen.PorcentajeRecargo;
            Destino.Tarifa = Origen.Tarifa;
            Destino.UsuarioCreacion = Origen.UsuarioCreacion;
            Destino.Tipo = Origen.Tipo;
            Destino.Suplementos = Origen.Suplementos;
            Destino.Invitacion = Origen.Invitacion;
            Destino.Modificadores = Origen.Modificadores;
            Destino.GrupoPack = Origen.GrupoPack;
            Destino.GrupoPackNombre = Origen.GrupoPackNombre;
            Destino.TipoPack = Origen.TipoPack;
            Destino.IsPackComplete = Origen.IsPackComplete;
            Destino.UnidadesCocina = Origen.UnidadesCocina;
            Destino.TextoCocina = Origen.TextoCocina;
            Destino.UnFreeze();
        }

        /// <summary>
        /// Copies the same fields as DuplicateLinea, in a slightly different order. Linea and
        /// PerteneceA are not set here either.
        /// </summary>
        protected void InsertLineIntoTicket(gsTicketLinea Origen, gsTicketLinea Destino)
        {
            Destino.Freeze();
            Destino.CodigoArticulo = Origen.CodigoArticulo;
            Destino.CodigoImpuesto = Origen.CodigoImpuesto;
            Destino.Estado = Origen.Estado;
            Destino.FechaCreacion = Origen.FechaCreacion;
            Destino.ImagenArticulo = Origen.ImagenArticulo;
            Destino.Unidades = Origen.Unidades;
            Destino.ImporteArticulo = Origen.ImporteArticulo;
            Destino.NombreArticulo = Origen.NombreArticulo;
            Destino.Nombre = Origen.Nombre;
            Destino.PorcentajeDescuento = Origen.PorcentajeDescuento;
            Destino.PorcentajeIva = Origen.PorcentajeIva;
            Destino.PorcentajeRecargo = Origen.PorcentajeRecargo;
            Destino.Tarifa = Origen.Tarifa;
            Destino.UsuarioCreacion = Origen.UsuarioCreacion;
            Destino.Tipo = Origen.Tipo;
            Destino.Suplementos = Origen.Suplementos;
            Destino.Invitacion = Origen.Invitacion;
            Destino.Modificadores = Origen.Modificadores;
            Destino.GrupoPack = Origen.GrupoPack;
            Destino.GrupoPackNombre = Origen.GrupoPackNombre;
            Destino.TipoPack = Origen.TipoPack;
            Destino.UnidadesCocina = Origen.UnidadesCocina;
            Destino.IsPackComplete = Origen.IsPackComplete;
            Destino.TextoCocina = Origen.TextoCocina;
            Destino.UnFreeze();
        }
    }
}
