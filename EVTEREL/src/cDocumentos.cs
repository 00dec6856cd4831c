using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.Devices;
using pellaVo.Persistence;
using pellaVo.WPF;
using gsCore = pellaVo.WPF.gsCore;
using gsGenericDataKindEnum = pellaVo.gsEnum.gsGenericDataKindEnum;
using ButtonsGridModeEnum = pellaVo.gsEnum.ButtonsGridModeEnum;
using gsGridOrderModeEnum = pellaVo.gsEnum.gsGridOrderModeEnum;
using gsGridViewScrollerBarModeEnum = pellaVo.gsEnum.gsGridViewScrollerBarModeEnum;
using CardKind = pellaVo.gsEnum.CardKind;
using EditorKindEnum = pellaVo.gsEnum.EditorKindEnum;
using MensajeKind = pellaVo.gsMessage.MensajeKind;
using gsResourceManager = pellaVo.WPF.gsResourceManager;

namespace EVTEREL
{
	/// <summary>
	/// The grids, canvases and data-source helpers used below (Parent, WindowParent, QueryAdd,
	/// FieldAdd, EditorAdd, GetDataSourceFindById, DataSources) are members inherited from
	/// gsGenericData, not declared in this class.
	/// </summary>
	public class cDocumentos : gsGenericData
	{
		/// <summary>
		/// Signature of OnTarifaChanged, raised by TarifaChanged with the Nombre of the tariff that
		/// has just become current, whenever Cambiar_Tarifa, Cambiar_TarifaSolo or
		/// ConfiguracionButtonClick settle on a tariff index.
		/// </summary>
		public delegate void TarifaChangedHandler(string nombre);

		public delegate void ClienteChangedHandler(string nombre);

		/// <summary>
		/// Signature of OnCrearArticulo, raised when a code typed or scanned matches no article and
		/// the user agrees to create it; the keyboard text is cleared before the event fires.
		/// </summary>
		public delegate void CrearArticuloHandler();

		/// <summary>
		/// Signature of OnDisableUI, raised at the end of DisableUI after the local grids, keyboard
		/// and buttons have been disabled, so a host can lock its own controls in step.
		/// </summary>
		public delegate void DisableUIHandler();

		/// <summary>
		/// Signature of OnEnableUI, raised at the end of EnableUI after the local controls have
		/// been re-enabled or, for a closed document, left locked.
		/// </summary>
		public delegate void EnableUIHandler();

		/// <summary>
		/// Signature of OnCloseAsistente, which receives the Clase code after Save, Discard or
		/// order generation has closed this screen.
		/// </summary>
		public delegate void CloseAsistentHandler(string clase);

		/// <summary>
		/// Lets scanner data received on the device's thread be queued onto this control's
		/// dispatcher and processed through DeviceSCN_AsyncDataReceived.
		/// </summary>
		private delegate void AsyncDataReceivedDefinition(string cadena);

		/// <summary>
		/// Index into TarifasCollection of the tariff used to price new lines and new documents. It
		/// stays -1 until CreateLayout finds at least one tariff, and every
		/// TarifasCollection[TarifaActual] access below assumes it has been set by then.
		/// </summary>
		private int TarifaActual = -1;

		/// <summary>
		/// For PC and AC documents, false limits the article pages to articles linked to the
		/// document's supplier through cDocumento.IsArticuloOnProveedor, and true shows every
		/// article. The other kinds ignore it.
		/// </summary>
		private bool articulosFullViewMode;

		/// <summary>
		/// Current user's code, name, training flag and photo. The code, name and photo are copied
		/// into each new document header, and the code into each new line.
		/// </summary>
		private string codigo_Usuario;

		private string nombre_Usuario;

		private bool training_Usuario;

		private byte[] foto_Usuario;

		/// <summary>
		/// Document kind code that drives nearly every branch in this class. It must be set before
		/// CreateLayout, because CreateComponents already reads it to pick permissions and button
		/// visibility.
		/// </summary>
		private string clase;

		/// <summary>
		/// Page that hosts this screen; its content canvas becomes the parent of all controls built
		/// in CreateComponents.
		/// </summary>
		protected pDocumentosPage pAP;

		/// <summary>
		/// Cache with one ArticulosPage per family code, including the favourites pseudo-family,
		/// built lazily by CreateArticulos and emptied by ResetArticulos.
		/// </summary>
		protected List<ArticulosPage> ArticulosCollection;

		/// <summary>
		/// Tariffs read from cDocumento.gds_Tarifas by FillTarifasCollection, in table order;
		/// TarifaActual is a position in this list.
		/// </summary>
		protected List<ArticulosTarifas> TarifasCollection;

		/// <summary>
		/// Family tiles; clicking one swaps the article grid to that family's cached page.
		/// </summary>
		private gsAbstractEditGridView gvFamilias;

		/// <summary>
		/// Article buttons of the current family; a click inserts a line and a long press opens
		/// PopupArticuloHold.
		/// </summary>
		private gsAbstractEditGridView gvArticulos;

		/// <summary>
		/// Lines of the current document, each a gsGridViewItemLineaDocumento wrapping one
		/// gsDocumentoLinea.
		/// </summary>
		private gsAbstractEditGridViewVariable gvDocumentos;

		/// <summary>
		/// Header view; the DocumentoActual setter pushes each new document into it, and its date
		/// click opens CambioFecha.
		/// </summary>
		private gsCabeceraDocumento gvCabecera;

		/// <summary>
		/// Keyboard panel whose text buffer is read as a quantity, a percentage, a "quantity*code"
		/// entry or a scanned code, and is cleared after each use.
		/// </summary>
		public gsPanelKeyboardDocumento _ContentKeyboardDocumento;

		private Button _ContentButtonGenerar;

		private Button _ContentButtonGuardar;

		private Button _ContentButtonDescartar;

		/// <summary>
		/// Menu opened by a long press on an article. Its PopupCodigo and PopupObject keep the
		/// pressed article so that the price-dialog callbacks can read it after the dialog closes.
		/// </summary>
		private gsPopupMenu PopupArticuloHold;

		private gsPopupMenu PopupTarifas;

		/// <summary>
		/// Menu opened by a click on a document line. While PopupObject is not null a line is
		/// highlighted and the rest of the UI is disabled.
		/// </summary>
		private gsPopupMenu PopupLineas;

		/// <summary>
		/// Page currently shown in gvArticulos; ReloadFamiliasArticulos and
		/// ConfiguracionButtonClick read its Familia to reselect the same family after a rebuild.
		/// </summary>
		private ArticulosPage PageFamiliaActual;

		/// <summary>
		/// Backing field of DocumentoActual. Assign through the property so that the header view
		/// and the closed-document lock follow.
		/// </summary>
		private gsDocumento documentoActual;

		/// <summary>
		/// Document passed to CreateLayout, null when the screen starts empty. DescartarDocumento
		/// passes true to AccionDescartar only when this is null, that is when the document was
		/// created on this screen.
		/// </summary>
		private gsDocumento DocumentoMaestro;

		/// <summary>
		/// Price entered in the last confirmed price dialog, written by the dialog callbacks and
		/// read by callers right after ForzarCambioPrecio or ForzarCambioPrecioEnTarifa return
		/// true.
		/// </summary>
		private decimal NUEVOPRECIO;

		/// <summary>
		/// Variant row chosen in the int overload of ProcesaArticuloPadre, kept so the price-dialog
		/// callbacks that insert it can reach it.
		/// </summary>
		private DataRow __NEWROW;

		/// <summary>
		/// Barcode scanner device, if any. LoadDevices creates it, InitializeDevices starts
		/// asynchronous reading, and CloseDevices stops and disposes it.
		/// </summary>
		private gsDeviceSCN DeviceSCN;

		/// <summary>
		/// Table of the temporary "tmp" data source that the print and export routines fill with
		/// document lines.
		/// </summary>
		private DataTable TTable_comp_any;

		public bool ArticulosFullViewMode
		{
			get
			{
				return articulosFullViewMode;
			}
			set
			{
				// An unchanged value returns at once, so setting the same mode twice does not
				// rebuild the article pages.
				if (articulosFullViewMode == value)
				{
					return;
				}
				articulosFullViewMode = value;
				string text = Clase;
				if (text != null)
				{
					// Only PC and AC filter articles by supplier, so for every other kind the mode
					// change needs no rebuild.
					if (!(text == "PC") && !(text == "AC"))
					{
						return;
					}
					// The rebuilt article buttons are created without the on-document mark, so
					// ReloadButtonsState must run after the rebuild to mark again the articles
					// already in the document.
					ReloadFamiliasArticulos();
					ReloadButtonsState();
				}
			}
		}

		public string Codigo_Usuario
		{
			get
			{
				return codigo_Usuario;
			}
			set
			{
				codigo_Usuario = value;
			}
		}

		public byte[] Foto_Usuario
		{
			get
			{
				return foto_Usuario;
			}
			set
			{
				foto_Usuario = value;
			}
		}

		public string Nombre_Usuario
		{
			get
			{
				return nombre_Usuario;
			}
			set
			{
				nombre_Usuario = value;
			}
		}

		public bool Training_Usuario
		{
			get
			{
				return training_Usuario;
			}
			set
			{
				training_Usuario = value;
			}
		}

		/// <summary>
		/// Document kind code; see the clase field for when it must be set.
		/// </summary>
		public string Clase
		{
			get
			{
				return clase;
			}
			set
			{
				clase = value;
			}
		}

		public gsDocumento DocumentoActual
		{
			get
			{
				return documentoActual;
			}
			set
			{
				documentoActual = value;
				// The header view is updated even when the new value is null.
				gvCabecera.Documento = DocumentoActual;
				// Estado "C" marks a closed document and locks every editing control. The setter
				// only locks; unlocking is left to EnableUI, so assigning an open document after a
				// closed one does not by itself re-enable these controls.
				if (DocumentoActual != null && DocumentoActual.GetCabecera().Estado == "C")
				{
					_ContentButtonGenerar.IsEnabled = false;
					_ContentButtonGuardar.IsEnabled = false;
					_ContentKeyboardDocumento.IsEnabled = false;
					gvArticulos.Enabled = false;
					gvFamilias.Enabled = false;
					gvDocumentos.AllowDeleting = false;
					gvDocumentos.AllowSorting = false;
				}
			}
		}

		public event TarifaChangedHandler OnTarifaChanged;

		public event ClienteChangedHandler OnClienteChanged;

		public event CrearArticuloHandler OnCrearArticulo;

		public event DisableUIHandler OnDisableUI;

		public event EnableUIHandler OnEnableUI;

		public event CloseAsistentHandler OnCloseAsistente;

		/// <summary>
		/// theParent must be a Canvas; its existing children are removed and the page becomes its
		/// only child.
		/// </summary>
		public cDocumentos(object theParent)
			: base(null)
		{
			pAP = new pDocumentosPage();
			pAP.BeginInit();
			pAP.FrameOwner = (Canvas)theParent;
			pAP.EndInit();
			// base.Parent is the page's content canvas, so every grid, button and keyboard added
			// in CreateComponents lands inside the page rather than in the caller's canvas.
			base.Parent = pAP._ContentCanvas;
			((Canvas)theParent).Children.Clear();
			((Canvas)theParent).Children.Add(pAP);
			base.gsGenericDataKind = gsGenericDataKindEnum.Grid;
			base.HelpCaption = "Ayuda - Documentos";
			base.HelpMessage = "HELPDOCUMENTOS";
			ArticulosCollection = new List<ArticulosPage>();
			TarifasCollection = new List<ArticulosTarifas>();
			// Any key pressed while this control has focus moves focus back to the keyboard panel.
			PreviewKeyDown += cVenta_PreviewKeyDown;
		}

		private void cVenta_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (_ContentKeyboardDocumento != null)
			{
				_ContentKeyboardDocumento.GainFocus();
			}
		}

		/// <summary>
		/// Returns true in every case. The order matters: the controls must exist before families
		/// and articles are added, and the article pages for PC and AC stay empty until a document
		/// with a supplier is assigned.
		/// </summary>
		public bool? CreateLayout(string id, gsDocumento documento)
		{
			CreateComponents();
			string text = Clase;
			if (text != null)
			{
				// Each kind refreshes its cached queries in cDocumento, plus the stock query. AV
				// and PV refresh nothing here.
				switch (text)
				{
				case "PP":
				case "PC":
					cDocumento.RefreshConsultasPC();
					cDocumento.RefrestConsultasSTOCK();
					break;
				case "AC":
					cDocumento.RefreshConsultasAC();
					cDocumento.RefrestConsultasSTOCK();
					break;
				case "IN":
					cDocumento.RefreshConsultasIN();
					cDocumento.RefrestConsultasSTOCK();
					break;
				}
			}
			CreateFamilias();
			// The favourites page is built by CreateFamilias, so this only marks its tile and
			// shows it in the article grid.
			Force_Seleccion_Familia("***FAVORITOS...");
			if (TarifasCollection.Count > 0)
			{
				// With the first tariff at index 0 and TarifaActual still -1, Cambiar_Tarifa
				// raises OnTarifaChanged with that tariff's Nombre and returns 0. DocumentoActual
				// has not been assigned yet at this point.
				TarifaActual = Cambiar_Tarifa(TarifasCollection[0].Codigo);
			}
			// Recorded even when null, because DescartarDocumento uses the null case to tell a new
			// document from an existing one.
			DocumentoMaestro = documento;
			if (documento != null)
			{
				DocumentoActual = documento;
				string text2 = Clase;
				// For PC and AC the pages built above were filtered with no document, so they hold
				// no articles; now that the document and its supplier are known they are rebuilt.
				if (text2 != null && (text2 == "PC" || text2 == "AC"))
				{
					ReloadFamiliasArticulos();
				}
				// Rebuilds the line grid from the stored lines and marks their article buttons.
				RecoverLineas(DocumentoActual);
				if (DocumentoActual.GetCabecera().Estado == "C")
				{
					_ContentButtonGenerar.IsEnabled = false;
					_ContentButtonGuardar.IsEnabled = false;
					_ContentKeyboardDocumento.IsEnabled = false;
					gvArticulos.Enabled = false;
					gvFamilias.Enabled = false;
					gvDocumentos.AllowDeleting = false;
					gvDocumentos.AllowSorting = false;
				}
				// Selects the tariff recorded in the header without repricing the lines. If that
				// code is not in TarifasCollection, the index chosen above is kept.
				TarifaActual = Cambiar_TarifaSolo(DocumentoActual.GetCabecera().Tarifa);
			}
			return true;
		}

		protected void CreateComponents()
		{
			// Tariffs load first because later steps index TarifasCollection.
			FillTarifasCollection();
			// Families sit top left in a fixed 4 by 2 grid of 100 by 40 tiles. Articles go below
			// them in a 2 by 6 grid of 230 by 75 buttons that may grow or shrink, and the header
			// and lines sit to the right, from x 530.
			gvFamilias = new gsAbstractEditGridView(base.Parent);
			gvFamilias.ButtonsGridMode = ButtonsGridModeEnum.Normal;
			gvFamilias.GridOrderMode = gsGridOrderModeEnum.Order;
			gvFamilias.Top = 10.0;
			gvFamilias.Left = 4.0;
			gvFamilias.Width = 520.0;
			gvFamilias.Height = 100.0;
			gvFamilias.GridCellsCanIncreaseSize = false;
			gvFamilias.GridCellsCanDecreaseSize = false;
			gvFamilias.GridCols = 4;
			gvFamilias.GridRows = 2;
			gvFamilias.GridCellsWidth = 100;
			gvFamilias.GridCellsHeight = 40;
			gvFamilias.GridItemsWidth = 100.0;
			gvFamilias.GridItemsHeight = 40.0;
			gvFamilias.Parent = base.Parent;
			gvFamilias.ParentWindow = base.WindowParent;
			gvFamilias.OnButtonsGridItemClick += gvFamilias_OnButtonsGridItemClick;
			gvFamilias.OnButtonsGridItemHoldClick += gvFamilias_OnButtonsGridItemHoldClick;
			gvFamilias.GridScrollerBarMode = gsGridViewScrollerBarModeEnum.LitleV;
			gvFamilias.CreateComponent();
			gvArticulos = new gsAbstractEditGridView(base.Parent);
			gvArticulos.ButtonsGridMode = ButtonsGridModeEnum.Normal;
			gvArticulos.GridOrderMode = gsGridOrderModeEnum.Order;
			gvArticulos.Top = 120.0;
			gvArticulos.Left = 4.0;
			gvArticulos.Width = 520.0;
			gvArticulos.Height = 470.0;
			gvArticulos.GridCellsCanIncreaseSize = true;
			gvArticulos.GridCellsCanDecreaseSize = true;
			gvArticulos.GridCols = 2;
			gvArticulos.GridRows = 6;
			gvArticulos.GridCellsWidth = 230;
			gvArticulos.GridCellsHeight = 75;
			gvArticulos.GridItemsWidth = 230.0;
			gvArticulos.GridItemsHeight = 75.0;
			gvArticulos.Parent = base.Parent;
			gvArticulos.ParentWindow = base.WindowParent;
			gvArticulos.OnButtonsGridItemClick += gvArticulos_OnButtonsGridItemClick;
			gvArticulos.OnButtonsGridItemHoldClick += gvArticulos_OnButtonsGridItemHoldClick;
			gvArticulos.GridScrollerBarMode = gsGridViewScrollerBarModeEnum.FullNormal;
			gvArticulos.GridOrderByCode = false;
			gvArticulos.GridOrderByCount = true;
			gvArticulos.GridOrderByOrder = true;
			gvArticulos.GridOrderByText = true;
			gvArticulos.CreateComponent();
			gvCabecera = new gsCabeceraDocumento();
			gvCabecera.BeginInit();
			gvCabecera.Width = 490.0;
			gvCabecera.Height = 100.0;
			gvCabecera.Parent = base.Parent;
			gvCabecera.Left = 530.0;
			gvCabecera.Top = 10.0;
			gvCabecera.EndInit();
			gvCabecera.OnChangeFechaItemClick += CambioFecha;
			gvDocumentos = new gsAbstractEditGridViewVariable(base.Parent);
			// For AV, line deletion depends on the UP_BORRARLINEAS permission; PC, PV, PP and IN
			// always allow it. AC has no case here, so it keeps the grid's own default.
			string text = Clase;
			if (text != null)
			{
				switch (text)
				{
				case "AV":
					if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_BORRARLINEAS))
					{
						gvDocumentos.AllowDeleting = true;
					}
					else
					{
						gvDocumentos.AllowDeleting = false;
					}
					break;
				case "PC":
				case "PV":
				case "PP":
				case "IN":
					gvDocumentos.AllowDeleting = true;
					break;
				}
			}
			gvDocumentos.AllowSorting = true;
			gvDocumentos.ElementClass = "LightBlue";
			gvDocumentos.ButtonsGridMode = ButtonsGridModeEnum.Normal;
			gvDocumentos.GridOrderMode = gsGridOrderModeEnum.Order;
			gvDocumentos.Top = 120.0;
			gvDocumentos.Left = 530.0;
			gvDocumentos.Width = 490.0;
			gvDocumentos.Height = 328.0;
			gvDocumentos.Parent = base.Parent;
			gvDocumentos.ParentWindow = base.WindowParent;
			gvDocumentos.OnButtonsGridItemClick += gvDocumento_OnButtonsGridItemClick;
			gvDocumentos.OnButtonsGridItemHoldClick += gvDocumento_OnButtonsGridItemHoldClick;
			gvDocumentos.GridScrollerBarMode = gsGridViewScrollerBarModeEnum.FullNormal;
			gvDocumentos.CreateComponent();
			// The keyboard layout follows the region from cCore. Enter runs ProcesarProducto on
			// the typed text, and a special key can discard the whole document.
			_ContentKeyboardDocumento = new gsPanelKeyboardDocumento();
			_ContentKeyboardDocumento.KeyboardLayout = cCore.GetRegionLayout();
			_ContentKeyboardDocumento.BeginInit();
			_ContentKeyboardDocumento.OnEnterKey += _ContentKeyboardDocumento_OnEnterKey;
			_ContentKeyboardDocumento.OnSpecialCharacterPress += _ContentKeyboardDocumento_OnSpecialCharacterPress;
			_ContentKeyboardDocumento.EndInit();
			((Canvas)(object)base.Parent).Children.Add(_ContentKeyboardDocumento);
			PosicionaLeftTop(_ContentKeyboardDocumento, 745.0, 455.0);
			_ContentButtonGenerar = new Button();
			_ContentButtonGenerar.Click += _ContentButtonGenerar_OnButtonsGridItemsClick;
			_ContentButtonGenerar.Width = 120.0;
			_ContentButtonGenerar.Height = 60.0;
			_ContentButtonGenerar.Content = gsLanguaje.GetLanguajeString("Generar Pedidos");
			_ContentButtonGenerar.Style = (Style)(object)gsDictionaryManager.Resource("gsBlueButton");
			PosicionaLeftTop(_ContentButtonGenerar, 570.0, 470.0);
			((Canvas)(object)base.Parent).Children.Add(_ContentButtonGenerar);
			_ContentButtonGuardar = new Button();
			_ContentButtonGuardar.Click += _ContentButtonGuardar_OnButtonsGridItemsClick;
			_ContentButtonGuardar.Width = 120.0;
			_ContentButtonGuardar.Height = 60.0;
			_ContentButtonGuardar.Content = gsLanguaje.GetLanguajeString("Guardar");
			_ContentButtonGuardar.Style = (Style)(object)gsDictionaryManager.Resource("gsGreenButton");
			PosicionaLeftTop(_ContentButtonGuardar, 570.0, 550.0);
			((Canvas)(object)base.Parent).Children.Add(_ContentButtonGuardar);
			_ContentButtonDescartar = new Button();
			_ContentButtonDescartar.Click += _ContentButtonDescartar_OnButtonsGridItemsClick;
			_ContentButtonDescartar.Width = 120.0;
			_ContentButtonDescartar.Height = 60.0;
			_ContentButtonDescartar.Content = gsLanguaje.GetLanguajeString("Descartar");
			_ContentButtonDescartar.Style = (Style)(object)gsDictionaryManager.Resource("gsDeleteButton");
			PosicionaLeftTop(_ContentButtonDescartar, 570.0, 630.0);
			((Canvas)(object)base.Parent).Children.Add(_ContentButtonDescartar);
			// The Generate button exists for every kind but is only visible for PP;
			// GenerarDocumentoPedidos closes a PP document by number.
			if (Clase != "PP")
			{
				_ContentButtonGenerar.Visibility = Visibility.Hidden;
			}
			// The popups and the scanner come last; once InitializeDevices starts reading, scanned
			// data can reach ProcesarProducto, which needs the grids and keyboard in place.
			CreatePopupArticuloHold();
			CreatePopupLineas();
			LoadDevices();
			InitializeDevices();
		}

		/// <summary>
		/// The null check matters because ResetUI sets the keyboard panel to null when the screen
		/// closes.
		/// </summary>
		public void GainFocus()
		{
			if (_ContentKeyboardDocumento != null)
			{
				_ContentKeyboardDocumento.GainFocus();
			}
		}

		/// <summary>
		/// Items are added between Freeze and UnFreeze. The entries with code "6" and text "_", and
		/// "Salir", have no case in PopupArticuloHold_MenuItemClick, so choosing them only closes
		/// the menu.
		/// </summary>
		private void CreatePopupArticuloHold()
		{
			PopupArticuloHold = new gsPopupMenu();
			PopupArticuloHold.Closed += PopupArticuloHold_Closed;
			PopupArticuloHold.WindowWidth = 220.0;
			PopupArticuloHold.WindowHeight = 220.0;
			PopupArticuloHold.MenuCols = 1;
			PopupArticuloHold.MenuRows = 7;
			PopupArticuloHold.EndInit();
			PopupArticuloHold.Freeze();
			CreatePopupMenuPopupArticuloHold(214, 28, "ADD FAVORITO", 0, gsLanguaje.GetLanguajeString("Añadir a Favoritos"));
			CreatePopupMenuPopupArticuloHold(214, 28, "DEL FAVORITO", 1, gsLanguaje.GetLanguajeString("Eliminar de Favoritos"));
			CreatePopupMenuPopupArticuloHold(214, 28, "6", 2, "_");
			CreatePopupMenuPopupArticuloHold(214, 28, "MOD PRECIO", 3, gsLanguaje.GetLanguajeString("Modificar Precio"));
			CreatePopupMenuPopupArticuloHold(214, 28, "MOD PRECIO SIEMPRE", 4, gsLanguaje.GetLanguajeString("Modificar Precio Siempre"));
			CreatePopupMenuPopupArticuloHold(214, 28, "6", 5, "_");
			CreatePopupMenuPopupArticuloHold(214, 28, "Salir", 999, gsLanguaje.GetLanguajeString("Salir"));
			PopupArticuloHold.UnFreeze();
			// With StaysOpen true the menu does not close on an outside click; it stays open until
			// the click handler sets IsOpen to false.
			PopupArticuloHold.StaysOpen = true;
			PopupArticuloHold.Placement = System.Windows.Controls.Primitives.PlacementMode.Absolute;
			PopupArticuloHold.MenuItemClick += PopupArticuloHold_MenuItemClick;
		}

		/// <summary>
		/// Builds one menu item of the given size, code, order and caption and adds it to
		/// PopupArticuloHold; the ItemCodigo is what PopupArticuloHold_MenuItemClick switches on.
		/// </summary>
		public gsGridViewItemMenu CreatePopupMenuPopupArticuloHold(int Width, int Height, string ItemCodigo, int ItemOrder, string ItemText)
		{
			gsGridViewItemMenu itemMenu = new gsGridViewItemMenu();
			itemMenu.BeginInit();
			itemMenu.Width = Width;
			itemMenu.Height = Height;
			itemMenu.ItemCodigo = ItemCodigo;
			itemMenu.ItemOrder = ItemOrder;
			itemMenu.ItemText = ItemText;
			itemMenu.EndInit();
			PopupArticuloHold.AddItem(itemMenu);
			return itemMenu;
		}

		/// <summary>
		/// The hold click disabled the main window, so the handler first closes the menu and
		/// re-enables the window. The price branches disable it again while their dialog is open,
		/// and the dialog callback re-enables it.
		/// </summary>
		private void PopupArticuloHold_MenuItemClick(object sender, string codigo)
		{
			PopupArticuloHold.IsOpen = false;
			((Window)base.WindowParent).IsEnabled = true;
			gsCore.FocusMain();
			_ContentKeyboardDocumento.GainFocus();
			switch (codigo)
			{
			case "ADD FAVORITO":
				ActivarFavorito(PopupArticuloHold.PopupCodigo, (gsGridViewItemArticuloDocumento)PopupArticuloHold.PopupObject);
				break;
			case "DEL FAVORITO":
				DesactivarFavorito(PopupArticuloHold.PopupCodigo, (gsGridViewItemArticuloDocumento)PopupArticuloHold.PopupObject);
				break;
			case "MOD PRECIO":
				// A plain article opens a price dialog whose callback inserts a line at the
				// entered price. An article with variants goes through variant selection first,
				// where the price handling depends on the Clase.
				if (!ArticuloHasChildren(((gsGridViewItemArticuloDocumento)PopupArticuloHold.PopupObject).Row))
				{
					((Window)base.WindowParent).IsEnabled = false;
					cVenta_CambioPrecio cambioPrecio = new cVenta_CambioPrecio(base.WindowParent);
					cambioPrecio.CardCaption = gsLanguaje.GetLanguajeString("Modificar precio en documento");
					cambioPrecio.CardKind = CardKind.Custom;
					cambioPrecio.CardParent = base.WindowParent;
					cambioPrecio.CambioPrecioButtonClick += cIF_Ti_CambioPrecioButtonClick;
					cambioPrecio.CreateLayout("main");
					// The dialog's callback has already run by the time CreateLayout returns, so
					// the dialog can be closed and dropped at once.
					cambioPrecio.Close();
					cambioPrecio = null;
				}
				else
				{
					// With false, AV asks for a document-only price after the variant is chosen.
					// The other kinds insert the variant at whatever NUEVOPRECIO holds, without a
					// dialog.
					ProcesaArticuloPadre(((gsGridViewItemArticuloDocumento)PopupArticuloHold.PopupObject).Row, 1m, false);
				}
				break;
			case "MOD PRECIO SIEMPRE":
				if (!ArticuloHasChildren(((gsGridViewItemArticuloDocumento)PopupArticuloHold.PopupObject).Row))
				{
					((Window)base.WindowParent).IsEnabled = false;
					cVenta_CambioPrecio cambioPrecio = new cVenta_CambioPrecio(base.WindowParent);
					cambioPrecio.CardCaption = gsLanguaje.GetLanguajeString("Modificar precio en tarifa y en documento");
					cambioPrecio.CardKind = CardKind.Custom;
					cambioPrecio.CardParent = base.WindowParent;
					// Same dialog, but cIF_Ta_CambioPrecioButtonClick also writes the new price
					// into the current tariff before inserting the line.
					cambioPrecio.CambioPrecioButtonClick += cIF_Ta_CambioPrecioButtonClick;
					cambioPrecio.CreateLayout("main");
					cambioPrecio.Close();
					cambioPrecio = null;
				}
				else
				{
					ProcesaArticuloPadre(((gsGridViewItemArticuloDocumento)PopupArticuloHold.PopupObject).Row, 1m, true);
				}
				break;
			}
		}

		private void PopupArticuloHold_Closed(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Empty or null codes and a null item are ignored. cDocumento.SetArticuloActivarFavorito
		/// returns the updated article row, or null, in which case no button is updated but the
		/// favourites page is still rebuilt.
		/// </summary>
		private void ActivarFavorito(string codigo, gsGridViewItemArticuloDocumento item)
		{
			if (codigo != "" && codigo != null && item != null)
			{
				DataRow dataRow = cDocumento.SetArticuloActivarFavorito(codigo);
				if (dataRow != null)
				{
					// The same article may also have a button on its family page if that page was
					// already built; updating it keeps both buttons showing the favourite mark and
					// sharing the refreshed row.
					string strFamilia = dataRow.Field<string>("Familia");
					ArticulosPage articulosPageByFamilia = GetArticulosPageByFamilia(strFamilia);
					if (articulosPageByFamilia != null)
					{
						foreach (gsGridViewItemArticuloDocumento articulo in articulosPageByFamilia.ArticulosCollection)
						{
							if (articulo.ItemCodigo == codigo)
							{
								articulo.Row = dataRow;
								articulo.ItemFavorito = true;
							}
						}
					}
					item.Row = dataRow;
					item.ItemFavorito = true;
				}
				// The favourites page is reloaded from the database so the new favourite appears
				// in it.
				CreateArticulos("***FAVORITOS...");
				gvArticulos.UnFreeze();
			}
		}

		/// <summary>
		/// Mirror of ActivarFavorito: both buttons lose the favourite mark, then the favourites
		/// page is rebuilt.
		/// </summary>
		private void DesactivarFavorito(string codigo, gsGridViewItemArticuloDocumento item)
		{
			if (codigo != "" && codigo != null && item != null)
			{
				DataRow dataRow = cDocumento.SetArticuloDesactivarFavorito(codigo);
				if (dataRow != null)
				{
					string strFamilia = dataRow.Field<string>("Familia");
					ArticulosPage articulosPageByFamilia = GetArticulosPageByFamilia(strFamilia);
					if (articulosPageByFamilia != null)
					{
						foreach (gsGridViewItemArticuloDocumento articulo in articulosPageByFamilia.ArticulosCollection)
						{
							if (articulo.ItemCodigo == codigo)
							{
								articulo.Row = dataRow;
								articulo.ItemFavorito = false;
							}
						}
					}
					item.Row = dataRow;
					item.ItemFavorito = false;
				}
				CreateArticulos("***FAVORITOS...");
				// CreateArticulos refills the existing page object, so if the favourites page is
				// the one shown, redisplaying PageFamiliaActual removes the article from the grid
				// at once.
				gvArticulos.ReplaceItems(PageFamiliaActual.ArticulosCollection);
			}
		}

		/// <summary>
		/// Same menu layout as PopupArticuloHold, except that the fifth entry is a taller plus and
		/// minus control that changes units while the menu stays open.
		/// </summary>
		private void CreatePopupLineas()
		{
			PopupLineas = new gsPopupMenu();
			PopupLineas.Closed += PopupLineas_Closed;
			PopupLineas.WindowWidth = 220.0;
			PopupLineas.WindowHeight = 220.0;
			PopupLineas.MenuCols = 1;
			PopupLineas.MenuRows = 7;
			PopupLineas.EndInit();
			PopupLineas.Freeze();
			CreatePopupMenuPopupLineas(214, 28, "DEL LINEA", 0, gsLanguaje.GetLanguajeString("Eliminar Línea"));
			CreatePopupMenuPopupLineas(214, 28, "DEL DESCUENTO", 1, gsLanguaje.GetLanguajeString("Eliminar Descuento"));
			CreatePopupMenuPopupLineas(214, 28, "CAMBIAR PRECIO", 2, gsLanguaje.GetLanguajeString("Cambiar Precio"));
			CreatePopupMenuPopupLineas(214, 28, "6", 3, "_");
			// The plus and minus item raises gm_OnPlusMinusClick, which edits the highlighted line
			// directly instead of going through PopupLineas_MenuItemClick.
			CreatePopupMenuPopupLineasPlusMinus(214, 50, "PLUS MINUS", 4, "");
			CreatePopupMenuPopupLineas(214, 28, "6", 5, "_");
			CreatePopupMenuPopupLineas(214, 28, "Salir", 999, gsLanguaje.GetLanguajeString("Salir"));
			PopupLineas.UnFreeze();
			PopupLineas.StaysOpen = true;
			PopupLineas.Placement = System.Windows.Controls.Primitives.PlacementMode.Absolute;
			PopupLineas.MenuItemClick += PopupLineas_MenuItemClick;
		}

		public gsGridViewItemMenu CreatePopupMenuPopupLineas(int Width, int Height, string ItemCodigo, int ItemOrder, string ItemText)
		{
			gsGridViewItemMenu itemMenu = new gsGridViewItemMenu();
			itemMenu.BeginInit();
			itemMenu.Width = Width;
			itemMenu.Height = Height;
			itemMenu.ItemCodigo = ItemCodigo;
			itemMenu.ItemOrder = ItemOrder;
			itemMenu.ItemText = ItemText;
			itemMenu.EndInit();
			PopupLineas.AddItem(itemMenu);
			return itemMenu;
		}

		public gsGridViewItemMenuPlusMinus CreatePopupMenuPopupLineasPlusMinus(int Width, int Height, string ItemCodigo, int ItemOrder, string ItemText)
		{
			gsGridViewItemMenuPlusMinus itemPlusMinus = new gsGridViewItemMenuPlusMinus();
			itemPlusMinus.BeginInit();
			itemPlusMinus.Width = Width;
			itemPlusMinus.Height = Height;
			itemPlusMinus.ItemCodigo = ItemCodigo;
			itemPlusMinus.ItemOrder = ItemOrder;
			itemPlusMinus.ItemText = ItemText;
			itemPlusMinus.OnPlusMinusClick += gm_OnPlusMinusClick;
			itemPlusMinus.EndInit();
			PopupLineas.AddItem(itemPlusMinus);
			return itemPlusMinus;
		}

		/// <summary>
		/// Code "0" adds one unit and "1" removes one from the line stored in
		/// PopupLineas.PopupObject; the menu stays open, so repeated presses keep acting on the
		/// same line.
		/// </summary>
		private void gm_OnPlusMinusClick(gsGridViewItemMenuPlusMinus sender, string codigo)
		{
			switch (codigo)
			{
			case "0":
				((gsGridViewItemLineaDocumento)PopupLineas.PopupObject).ItemDocumentoLinea.Unidades++;
				break;
			case "1":
				((gsGridViewItemLineaDocumento)PopupLineas.PopupObject).ItemDocumentoLinea.Unidades--;
				break;
			}
		}

		/// <summary>
		/// The order matters. The menu closes, the highlighted line returns to normal and EnableUI
		/// undoes the DisableUI done when the line was clicked, and only then is the chosen action
		/// run.
		/// </summary>
		private void PopupLineas_MenuItemClick(object sender, string codigo)
		{
			PopupLineas.IsOpen = false;
			((gsGridViewItemLineaDocumento)PopupLineas.PopupObject).NormalizarElemento();
			EnableUI();
			gsCore.FocusMain();
			_ContentKeyboardDocumento.GainFocus();
			switch (codigo)
			{
			case "DEL LINEA":
				EliminarLinea(PopupLineas.PopupCodigo, (gsGridViewItemLineaDocumento)PopupLineas.PopupObject);
				break;
			case "DEL DESCUENTO":
				EliminarDescuento(PopupLineas.PopupCodigo, (gsGridViewItemLineaDocumento)PopupLineas.PopupObject);
				break;
			case "CAMBIAR PRECIO":
			{
				// The article row is read before the dialog because the insert overload needs it
				// for a new line. For an existing line it only merges.
				DataRow articuloByCodigo = cDocumento.GetArticuloByCodigo(((gsGridViewItemLineaDocumento)PopupLineas.PopupObject).ItemDocumentoLinea.CodigoArticulo);
				if (ForzarCambioPrecio())
				{
					// Quantity 0 merges into the existing line: units stay the same, the price
					// becomes the normalized NUEVOPRECIO, and the line's tariff code is cleared
					// when that price differs from the tariff's price.
					InsertaLineaDocumento(((gsGridViewItemLineaDocumento)PopupLineas.PopupObject).ItemDocumentoLinea.CodigoArticulo, 0m, articuloByCodigo, NUEVOPRECIO);
				}
				break;
			}
			}
			// Clearing PopupObject records that no line is highlighted, so the next line click
			// disables the UI again.
			PopupLineas.PopupObject = null;
		}

		private void PopupLineas_Closed(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// The favourites tile and page come first, then one tile per family with Visible 'A' in
		/// Orden order; Freeze and UnFreeze wrap the batch of additions.
		/// </summary>
		protected void CreateFamilias()
		{
			InsertFamilia(null);
			CreateArticulos("***FAVORITOS...");
			gsGenericDataSource dataSource = new gsGenericDataSource(base.WindowParent);
			dataSource.ConnectionId = "main";
			dataSource.Query = "SELECT * FROM tm_Familias where Visible = 'A' order by Orden";
			dataSource.ActivateDataConnection(false);
			gvFamilias.Freeze();
			foreach (DataRow row in dataSource.DatabaseTable.BindingSource.TheDataTable.Rows)
			{
				InsertFamilia(row);
			}
			gvFamilias.UnFreeze();
			// The data source is closed and destroyed as soon as the rows have become tiles; each
			// tile keeps its own DataRow reference.
			dataSource.CloseDataConnection();
			dataSource.Destroy();
			dataSource = null;
		}

		/// <summary>
		/// A null row builds the favourites tile with code "***FAVORITOS...", order -1 and a star
		/// image; with the grid ordered by ItemOrder, -1 sorts it ahead of families whose Orden is
		/// not negative.
		/// </summary>
		protected void InsertFamilia(DataRow row)
		{
			gsGridViewItemFamilia itemFamilia = new gsGridViewItemFamilia();
			itemFamilia.BeginInit();
			itemFamilia.Width = gvFamilias.GridItemsWidth;
			itemFamilia.Height = gvFamilias.GridItemsHeight;
			itemFamilia.ItemActive = true;
			if (row != null)
			{
				itemFamilia.ItemCodigo = row.Field<string>("Codigo");
				itemFamilia.ItemOrder = row.Field<int>("Orden");
				itemFamilia.ItemSelected = false;
				itemFamilia.ItemText = row.Field<string>("Nombre");
				itemFamilia.Row = row;
				if (row.Field<byte[]>("Imagen") != null)
				{
					// The stream is kept on the tile instead of being disposed, since a
					// BitmapImage created without CacheOption.OnLoad may still read from its
					// stream after EndInit.
					MemoryStream memoryStream = new MemoryStream(row.Field<byte[]>("Imagen"));
					BitmapImage bitmapImage = new BitmapImage();
					bitmapImage.BeginInit();
					bitmapImage.StreamSource = memoryStream;
					bitmapImage.EndInit();
					itemFamilia.ItemImage = (ImageSource)bitmapImage.Clone();
					itemFamilia.ItemImageMS = memoryStream;
					bitmapImage = null;
				}
			}
			else
			{
				itemFamilia.ItemCodigo = "***FAVORITOS...";
				itemFamilia.ItemOrder = -1;
				itemFamilia.ItemSelected = false;
				itemFamilia.ItemText = gsLanguaje.GetLanguajeString("Favoritos");
				itemFamilia.Row = null;
				itemFamilia.ItemImage = gsResourceManager.getResourceBitmapSourceByName("star.png");
			}
			itemFamilia.EndInit();
			gvFamilias.AddItem(itemFamilia);
		}

		/// <summary>
		/// Builds or refills the cached page for one family code, or for "***FAVORITOS...", which
		/// selects Favorito = 'S' instead of a family. Only active top-level articles of Tipo 1 or
		/// 3 are read (PerteneceA IS NULL leaves variants out), and when cCore._Version is not 0
		/// only stock-controlled ones.
		/// </summary>
		protected void CreateArticulos(string familia)
		{
			gsGenericDataSource dataSource = new gsGenericDataSource(base.WindowParent);
			if (cCore._Version == 0)
			{
				switch (familia)
				{
				default:
					dataSource.ConnectionId = "main";
					dataSource.Query = "SELECT * FROM tm_Articulos where (Tipo = '1' or Tipo = '3') and PerteneceA IS NULL and Estado = 'A' and Familia = '" + pellaVo.gsCore.Normalize(familia) + "' order by Orden";
					dataSource.ActivateDataConnection(false);
					break;
				case "***FAVORITOS...":
					dataSource.ConnectionId = "main";
					dataSource.Query = "SELECT * FROM tm_Articulos where (Tipo = '1' or Tipo = '3') and PerteneceA IS NULL and Estado = 'A' and Favorito = 'S' order by Orden";
					dataSource.ActivateDataConnection(false);
					break;
				}
			}
			else
			{
				switch (familia)
				{
				default:
					dataSource.ConnectionId = "main";
					dataSource.Query = "SELECT * FROM tm_Articulos where (Tipo = '1' or Tipo = '3') and PerteneceA IS NULL and Estado = 'A' and Familia = '" + pellaVo.gsCore.Normalize(familia) + "' and ControlaStock = 'S' order by Orden";
					dataSource.ActivateDataConnection(false);
					break;
				case "***FAVORITOS...":
					dataSource.ConnectionId = "main";
					dataSource.Query = "SELECT * FROM tm_Articulos where (Tipo = '1' or Tipo = '3') and PerteneceA IS NULL and Estado = 'A' and Favorito = 'S' and ControlaStock = 'S' order by Orden";
					dataSource.ActivateDataConnection(false);
					break;
				}
			}
			// An existing page is emptied and refilled rather than replaced, so PageFamiliaActual
			// and any other holder of the page see the new contents.
			ArticulosPage articulosPageByFamilia = GetArticulosPageByFamilia(familia);
			if (articulosPageByFamilia == null)
			{
				articulosPageByFamilia = new ArticulosPage();
				articulosPageByFamilia.Familia = familia;
				ArticulosCollection.Add(articulosPageByFamilia);
			}
			else
			{
				articulosPageByFamilia.ArticulosCollection.Clear();
			}
			foreach (DataRow row in dataSource.DatabaseTable.BindingSource.TheDataTable.Rows)
			{
				// For PC and AC no article is added until a document exists. After that, full view
				// mode adds every article and otherwise only those linked to the header's
				// Analitica supplier. IN, PP and AV add every row, and PV has no case, so its
				// pages stay empty.
				switch (Clase)
				{
				case "PC":
				case "AC":
					if (DocumentoActual != null && (ArticulosFullViewMode || cDocumento.IsArticuloOnProveedor(row.Field<string>("Codigo"), DocumentoActual.GetCabecera().Analitica)))
					{
						InsertArticulo(articulosPageByFamilia, row);
					}
					break;
				case "IN":
				case "PP":
				case "AV":
					InsertArticulo(articulosPageByFamilia, row);
					break;
				}
			}
			dataSource.CloseDataConnection();
			dataSource.Destroy();
			dataSource = null;
		}

		/// <summary>
		/// Builds one article button from a tm_Articulos row and appends it to the given page; the
		/// stock and sales figures are computed here, once per button.
		/// </summary>
		protected void InsertArticulo(ArticulosPage AP, DataRow row)
		{
			gsGridViewItemArticuloDocumento itemArticulo = new gsGridViewItemArticuloDocumento();
			itemArticulo.BeginInit();
			itemArticulo.Width = gvArticulos.GridItemsWidth;
			itemArticulo.Height = gvArticulos.GridItemsHeight;
			itemArticulo.ItemActive = true;
			itemArticulo.ItemCodigo = row.Field<string>("Codigo");
			itemArticulo.ItemOrder = row.Field<int>("Orden");
			itemArticulo.ItemSelected = false;
			itemArticulo.ItemText = row.Field<string>("Nombre");
			// A null HasChildren means no variants, the same rule as ArticuloHasChildren.
			if (row.IsNull("HasChildren"))
			{
				itemArticulo.ItemHasChildren = false;
			}
			else if (row.Field<string>("HasChildren") == "S")
			{
				itemArticulo.ItemHasChildren = true;
			}
			else
			{
				itemArticulo.ItemHasChildren = false;
			}
			if (row.Field<string>("Favorito") == "S")
			{
				itemArticulo.ItemFavorito = true;
			}
			else
			{
				itemArticulo.ItemFavorito = false;
			}
			itemArticulo.Row = row;
			if (row.Field<byte[]>("Imagen") != null)
			{
				MemoryStream memoryStream = new MemoryStream(row.Field<byte[]>("Imagen"));
				BitmapImage bitmapImage = new BitmapImage();
				bitmapImage.BeginInit();
				bitmapImage.StreamSource = memoryStream;
				bitmapImage.EndInit();
				itemArticulo.ItemImage = (ImageSource)bitmapImage.Clone();
				bitmapImage = null;
				itemArticulo.ItemImageMS = memoryStream;
			}
			// The figures come from the latest document of this Clase that holds the article: its
			// date, its units, and the units sold since that date. With no such document the sales
			// are counted from 1 January 1980, and GenerarButtonClick uses that count as the
			// quantity to order.
			DataRow lastDocumentoDate = cDocumento.GetLastDocumentoDate(row.Field<string>("Codigo"), Clase);
			if (lastDocumentoDate != null)
			{
				itemArticulo.ItemFechaUltimoDocumento = lastDocumentoDate.Field<DateTime>("FechaCreacion");
				itemArticulo.ItemUnidadesUltimoDocumento = lastDocumentoDate.Field<decimal>("Unidades");
				itemArticulo.ItemUnidadesVendidasUltimoDocumento = cDocumento.GetVentasAfterDate(row.Field<string>("Codigo"), lastDocumentoDate.Field<DateTime>("FechaCreacion"));
			}
			else
			{
				itemArticulo.ItemUnidadesUltimoDocumento = 0m;
				itemArticulo.ItemFechaUltimoDocumento = null;
				itemArticulo.ItemUnidadesVendidasUltimoDocumento = cDocumento.GetVentasAfterDate(row.Field<string>("Codigo"), new DateTime(1980, 1, 1));
			}
			itemArticulo.ItemUnidadesStock = cDocumento.GetArticuloStock(row.Field<string>("Codigo"));
			itemArticulo.EndInit();
			AP.ArticulosCollection.Add(itemArticulo);
		}

		/// <summary>
		/// Returns the cached page whose Familia equals the code, or null when it has not been
		/// built yet.
		/// </summary>
		public ArticulosPage GetArticulosPageByFamilia(string codigo)
		{
			return ArticulosCollection.Find((ArticulosPage o) => o.Familia == codigo);
		}

		/// <summary>
		/// Marks only the matching tile as selected, builds the page on first use, then shows it.
		/// The second lookup is needed because CreateArticulos adds the page to the cache without
		/// returning it.
		/// </summary>
		private void Force_Seleccion_Familia(string codigo)
		{
			foreach (gsGridViewItemFamilia item in gvFamilias.Items)
			{
				if (item.ItemCodigo == codigo)
				{
					item.ItemSelected = true;
				}
				else
				{
					item.ItemSelected = false;
				}
			}
			ArticulosPage articulosPageByFamilia = GetArticulosPageByFamilia(codigo);
			if (articulosPageByFamilia == null)
			{
				CreateArticulos(codigo);
			}
			articulosPageByFamilia = GetArticulosPageByFamilia(codigo);
			if (articulosPageByFamilia != null)
			{
				gvArticulos.ReplaceItems(articulosPageByFamilia.ArticulosCollection);
				PageFamiliaActual = articulosPageByFamilia;
			}
		}

		private void gvFamilias_OnButtonsGridItemHoldClick(object sender, string ButtonCodigo)
		{
		}

		/// <summary>
		/// Same lookup or build as Force_Seleccion_Familia, without changing any tile's
		/// ItemSelected.
		/// </summary>
		private void gvFamilias_OnButtonsGridItemClick(object sender, string ButtonCodigo)
		{
			ArticulosPage articulosPageByFamilia = GetArticulosPageByFamilia(ButtonCodigo);
			if (articulosPageByFamilia == null)
			{
				CreateArticulos(ButtonCodigo);
			}
			articulosPageByFamilia = GetArticulosPageByFamilia(ButtonCodigo);
			if (articulosPageByFamilia != null)
			{
				gvArticulos.ReplaceItems(articulosPageByFamilia.ArticulosCollection);
				PageFamiliaActual = articulosPageByFamilia;
			}
		}

		/// <summary>
		/// The main window stays disabled while the menu is open, until
		/// PopupArticuloHold_MenuItemClick re-enables it. The favourite entries are switched so
		/// that only the useful one can be chosen.
		/// </summary>
		private void gvArticulos_OnButtonsGridItemHoldClick(object sender, string ButtonCodigo)
		{
			((Window)base.WindowParent).IsEnabled = false;
			PopupArticuloHold.PopupCodigo = ButtonCodigo;
			PopupArticuloHold.PopupObject = sender;
			if (((gsGridViewItemArticuloDocumento)sender).ItemFavorito)
			{
				((UIElement)PopupArticuloHold.GetPopupMenuItemByCodigo("ADD FAVORITO")).IsEnabled = false;
				((UIElement)PopupArticuloHold.GetPopupMenuItemByCodigo("DEL FAVORITO")).IsEnabled = true;
			}
			else
			{
				((UIElement)PopupArticuloHold.GetPopupMenuItemByCodigo("ADD FAVORITO")).IsEnabled = true;
				((UIElement)PopupArticuloHold.GetPopupMenuItemByCodigo("DEL FAVORITO")).IsEnabled = false;
			}
			// Price entries by kind: IN none, PP the document price only, PC and AC both, and AV
			// both only when ArticuloCambiarPrecio returns 1 or 2. PV has no case, so the menu
			// keeps the states from the previous long press.
			string text = Clase;
			if (text != null)
			{
				switch (text)
				{
				case "IN":
					((UIElement)PopupArticuloHold.GetPopupMenuItemByCodigo("MOD PRECIO")).IsEnabled = false;
					((UIElement)PopupArticuloHold.GetPopupMenuItemByCodigo("MOD PRECIO SIEMPRE")).IsEnabled = false;
					break;
				case "PP":
					((UIElement)PopupArticuloHold.GetPopupMenuItemByCodigo("MOD PRECIO")).IsEnabled = true;
					((UIElement)PopupArticuloHold.GetPopupMenuItemByCodigo("MOD PRECIO SIEMPRE")).IsEnabled = false;
					break;
				case "PC":
				case "AC":
					((UIElement)PopupArticuloHold.GetPopupMenuItemByCodigo("MOD PRECIO")).IsEnabled = true;
					((UIElement)PopupArticuloHold.GetPopupMenuItemByCodigo("MOD PRECIO SIEMPRE")).IsEnabled = true;
					break;
				case "AV":
					if (ArticuloCambiarPrecio(((gsGridViewItemArticulo)sender).Row) > 0)
					{
						((UIElement)PopupArticuloHold.GetPopupMenuItemByCodigo("MOD PRECIO")).IsEnabled = true;
						((UIElement)PopupArticuloHold.GetPopupMenuItemByCodigo("MOD PRECIO SIEMPRE")).IsEnabled = true;
					}
					else
					{
						((UIElement)PopupArticuloHold.GetPopupMenuItemByCodigo("MOD PRECIO")).IsEnabled = false;
						((UIElement)PopupArticuloHold.GetPopupMenuItemByCodigo("MOD PRECIO SIEMPRE")).IsEnabled = false;
					}
					break;
				}
			}
			gsCore.RepositionPopup(PopupArticuloHold, (UIElement)sender, gsCore.PopupAlignEnum.Left);
			PopupArticuloHold.IsOpen = true;
		}

		/// <summary>
		/// An article with variants goes to variant selection with quantity 1. For AV, price mode 2
		/// asks for a price first, and cancelling the dialog inserts nothing. PP, AC, PC and IN
		/// insert at the tariff price, and any other kind does nothing.
		/// </summary>
		private void gvArticulos_OnButtonsGridItemClick(object sender, string ButtonCodigo)
		{
			if (!ArticuloHasChildren(((gsGridViewItemArticuloDocumento)sender).Row))
			{
				string text = Clase;
				if (text != null)
				{
					if (!(text == "AV"))
					{
						if (!(text == "PP") && !(text == "AC") && !(text == "PC") && !(text == "IN"))
						{
							return;
						}
						InsertaLineaDocumento(ButtonCodigo, ((gsGridViewItemArticuloDocumento)sender).Row);
					}
					else
					{
						switch (ArticuloCambiarPrecio(((gsGridViewItemArticuloDocumento)sender).Row))
						{
						default:
							InsertaLineaDocumento(ButtonCodigo, ((gsGridViewItemArticuloDocumento)sender).Row);
							break;
						case 1:
							InsertaLineaDocumento(ButtonCodigo, ((gsGridViewItemArticuloDocumento)sender).Row);
							break;
						case 2:
							if (ForzarCambioPrecio())
							{
								InsertaLineaDocumento(ButtonCodigo, ((gsGridViewItemArticuloDocumento)sender).Row, NUEVOPRECIO);
							}
							break;
						}
					}
				}
			}
			else
			{
				ProcesaArticuloPadre(((gsGridViewItemArticuloDocumento)sender).Row, 1m);
			}
		}

		private void gvDocumento_OnButtonsGridItemHoldClick(object sender, string ButtonCodigo)
		{
		}

		/// <summary>
		/// A click on a closed document does nothing. With text in the keyboard the click applies
		/// that text to this line; with an empty keyboard it opens the line menu.
		/// </summary>
		private void gvDocumento_OnButtonsGridItemClick(object sender, string ButtonCodigo)
		{
			if (DocumentoActual != null && DocumentoActual.GetCabecera().Estado == "C")
			{
				return;
			}
			if (_ContentKeyboardDocumento.GetText() != null && _ContentKeyboardDocumento.GetText() != "")
			{
				// Text with "%" sets the line's discount to the number before the sign, rounded to
				// two decimals, so "10%" gives 10. Text that cannot be read is ignored, and the
				// keyboard is cleared in either case.
				if (_ContentKeyboardDocumento.GetText().IndexOf("%") >= 0)
				{
					string text = Clase;
					if (text != null)
					{
						switch (text)
						{
						// AV needs the UP_DESCUENTOS permission. IN and PV have no case, so for
						// them a percentage is dropped without effect.
						case "AV":
							if (!cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_DESCUENTOS))
							{
								new gsAbstractMessage(base.WindowParent)
								{
									Kind = MensajeKind.Information,
									Message = gsLanguaje.GetLanguajeString("No tiene permisos para aplicar descuentos a las líneas del Documento."),
									StackTrace = ""
								}.Run(base.WindowParent);
								_ContentKeyboardDocumento.ClearText();
								_ContentKeyboardDocumento.GainFocus();
								return;
							}
							try
							{
								decimal value = Convert.ToDecimal(_ContentKeyboardDocumento.GetText().Substring(0, _ContentKeyboardDocumento.GetText().IndexOf("%")));
								value = Math.Round(value, 2);
								((gsGridViewItemLineaDocumento)sender).ItemDocumentoLinea.PorcentajeDescuento = value;
							}
							catch
							{
							}
							break;
						case "PP":
						case "PC":
						case "AC":
							try
							{
								decimal value = Convert.ToDecimal(_ContentKeyboardDocumento.GetText().Substring(0, _ContentKeyboardDocumento.GetText().IndexOf("%")));
								value = Math.Round(value, 2);
								((gsGridViewItemLineaDocumento)sender).ItemDocumentoLinea.PorcentajeDescuento = value;
							}
							catch
							{
							}
							break;
						}
					}
				}
				else
				{
					try
					{
						decimal num = Convert.ToDecimal(_ContentKeyboardDocumento.GetText());
						if (num != 0m)
						{
							((gsGridViewItemLineaDocumento)sender).ItemDocumentoLinea.Unidades = num;
						}
						else
						{
							EliminarLinea(((gsGridViewItemLineaDocumento)sender).ItemDocumentoLinea.CodigoArticulo, (gsGridViewItemLineaDocumento)sender);
						}
					}
					catch
					{
					}
				}
				_ContentKeyboardDocumento.ClearText();
				return;
			}
			// Before the menu opens, its entries are enabled for this line: deletion for AV
			// follows UP_BORRARLINEAS, and price change follows the article's PrecioLibre mode for
			// AV and is always off for IN.
			string text2 = Clase;
			if (text2 != null)
			{
				switch (text2)
				{
				case "AV":
					((UIElement)PopupLineas.GetPopupMenuItemByCodigo("DEL LINEA")).IsEnabled = cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_BORRARLINEAS);
					break;
				case "IN":
				case "PC":
				case "AC":
				case "PP":
					((UIElement)PopupLineas.GetPopupMenuItemByCodigo("DEL LINEA")).IsEnabled = true;
					break;
				}
			}
			DataRow articuloByCodigo = cDocumento.GetArticuloByCodigo(((gsGridViewItemLineaDocumento)sender).ItemDocumentoLinea.CodigoArticulo);
			string text3 = Clase;
			if (text3 != null)
			{
				switch (text3)
				{
				case "AV":
					switch (ArticuloCambiarPrecio(articuloByCodigo))
					{
					case 0:
						((UIElement)PopupLineas.GetPopupMenuItemByCodigo("CAMBIAR PRECIO")).IsEnabled = false;
						break;
					// ArticuloCambiarPrecio already returns 1 only when the user holds
					// UP_CAMBIARPRECIOS, so this check agrees with it.
					case 1:
						if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_CAMBIARPRECIOS))
						{
							((UIElement)PopupLineas.GetPopupMenuItemByCodigo("CAMBIAR PRECIO")).IsEnabled = true;
						}
						else
						{
							((UIElement)PopupLineas.GetPopupMenuItemByCodigo("CAMBIAR PRECIO")).IsEnabled = false;
						}
						break;
					case 2:
						((UIElement)PopupLineas.GetPopupMenuItemByCodigo("CAMBIAR PRECIO")).IsEnabled = true;
						break;
					}
					break;
				case "IN":
					((UIElement)PopupLineas.GetPopupMenuItemByCodigo("CAMBIAR PRECIO")).IsEnabled = false;
					break;
				case "PP":
				case "AC":
				case "PC":
					((UIElement)PopupLineas.GetPopupMenuItemByCodigo("CAMBIAR PRECIO")).IsEnabled = true;
					break;
				}
			}
			// If another line is still highlighted from an earlier click, it is returned to normal
			// and the UI stays disabled. Otherwise this click starts the edit and disables the UI.
			if (PopupLineas.PopupObject != null)
			{
				((gsGridViewItemLineaDocumento)PopupLineas.PopupObject).NormalizarElemento();
				((gsGridViewItemLineaDocumento)sender).ResaltarElemento();
			}
			else
			{
				((gsGridViewItemLineaDocumento)sender).ResaltarElemento();
				DisableUI();
			}
			// The code and the line item are stored so the menu handlers know which line to act
			// on.
			PopupLineas.PopupCodigo = ButtonCodigo;
			PopupLineas.PopupObject = sender;
			gsCore.RepositionPopup(PopupLineas, (UIElement)sender, gsCore.PopupAlignEnum.Left);
			PopupLineas.IsOpen = true;
		}

		private void _ContentKeyboardDocumento_OnEnterKey()
		{
			ProcesarProducto();
		}

		/// <summary>
		/// Appends one entry per row of the tariff table and does not clear the list first.
		/// </summary>
		public void FillTarifasCollection()
		{
			foreach (DataRow row in cDocumento.gds_Tarifas.DatabaseTable.BindingSource.TheDataTable.Rows)
			{
				ArticulosTarifas tarifa = new ArticulosTarifas();
				tarifa.Codigo = row.Field<string>("Codigo");
				tarifa.Nombre = row.Field<string>("Nombre");
				TarifasCollection.Add(tarifa);
			}
		}

		/// <summary>
		/// PC, AC, IN, PP, and AV with the UP_BORRARLINEAS permission, mark the line with Estado
		/// "D", unmark its button and remove it from the grid; the line stays in the document's
		/// list with that state. AV without the permission keeps the line at 0 units instead. PV
		/// has no case and only renumbers.
		/// </summary>
		protected void EliminarLinea(string codigo, gsGridViewItemLineaDocumento elemento)
		{
			string text = Clase;
			if (text != null)
			{
				switch (text)
				{
				case "AV":
					if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_BORRARLINEAS))
					{
						elemento.ItemDocumentoLinea.Estado = "D";
						SetButtonState(elemento.ItemDocumentoLinea.CodigoArticulo, elemento.ItemDocumentoLinea.ArticuloPertenece, state: false);
						gvDocumentos.RemoveItem(elemento);
					}
					else
					{
						elemento.ItemDocumentoLinea.Unidades = 0m;
						SetButtonState(elemento.ItemDocumentoLinea.CodigoArticulo, elemento.ItemDocumentoLinea.ArticuloPertenece, state: true);
					}
					break;
				case "PC":
				case "AC":
				case "IN":
				case "PP":
					elemento.ItemDocumentoLinea.Estado = "D";
					SetButtonState(elemento.ItemDocumentoLinea.CodigoArticulo, elemento.ItemDocumentoLinea.ArticuloPertenece, state: false);
					gvDocumentos.RemoveItem(elemento);
					break;
				}
			}
			// The remaining lines are renumbered after any change so their numbers follow the
			// grid's order.
			cDocumento.RenumerateLineas(DocumentoActual, gvDocumentos.Items);
		}

		protected void EliminarDescuento(string codigo, gsGridViewItemLineaDocumento elemento)
		{
			elemento.ItemDocumentoLinea.PorcentajeDescuento = 0m;
		}

		/// <summary>
		/// Quantity comes from the keyboard text, default 1, and unreadable text also gives 1, so
		/// with an empty keyboard one click adds one unit. The text is cleared before a document
		/// may be created, because creating it may open the client or supplier picker.
		/// </summary>
		protected void InsertaLineaDocumento(string codigoarticulo, DataRow Row)
		{
			decimal num = 1m;
			string text = _ContentKeyboardDocumento.GetText();
			if (text != null && text != "")
			{
				try
				{
					num = Convert.ToDecimal(text);
				}
				catch
				{
					num = 1m;
				}
			}
			_ContentKeyboardDocumento.ClearText();
			if (text == null || (text != null && text == ""))
			{
				ArticuloPorPeso(Row);
			}
			// For AV, PC and AC this opens a picker, and the document only exists if the user
			// picks someone. After a cancel, or for PV, whose picker has no case, DocumentoActual
			// stays null and nothing is inserted.
			if (DocumentoActual == null)
			{
				CrearNuevoDocumento();
			}
			if (DocumentoActual != null)
			{
				// One line per article. A second insert of the same code merges into it: a line of
				// 2 units plus a keyboard "3" becomes 5, and the price is read again from the
				// current tariff. IN lines are always priced at 0.
				gsDocumentoLinea lineaDocumentoByArticulo = DocumentoActual.GetLineaDocumentoByArticulo(codigoarticulo);
				if (lineaDocumentoByArticulo != null)
				{
					lineaDocumentoByArticulo.Freeze();
					lineaDocumentoByArticulo.Unidades += num;
					if (Clase != "IN")
					{
						lineaDocumentoByArticulo.ImporteArticulo = cDocumento.GetImporteArticulo(TarifasCollection[TarifaActual].Codigo, codigoarticulo, Clase);
					}
					else
					{
						lineaDocumentoByArticulo.ImporteArticulo = 0m;
					}
					lineaDocumentoByArticulo.UnFreeze();
					// The grid scrolls to the merged line so the user sees which line changed.
					foreach (gsGridViewItemLineaDocumento item in gvDocumentos.Items)
					{
						if (item.ItemDocumentoLinea == lineaDocumentoByArticulo)
						{
							gvDocumentos.GotoItem(item);
						}
					}
					SetButtonState(codigoarticulo, Row.Field<string>("PerteneceA"), state: true);
				}
				else
				{
					// A new line takes its name, image, parent article and current tariff from the
					// article row. Its tax code and rates come from gds_Impuestos, looked up by
					// primary key with the row's IVA value.
					gsDocumentoLinea nuevaLinea = DocumentoActual.AddLineaDocumento();
					nuevaLinea.Freeze();
					nuevaLinea.CodigoArticulo = codigoarticulo;
					nuevaLinea.ArticuloPertenece = Row.Field<string>("PerteneceA");
					nuevaLinea.NombreArticulo = Row.Field<string>("Nombre");
					if (Clase != "IN")
					{
						nuevaLinea.ImporteArticulo = cDocumento.GetImporteArticulo(TarifasCollection[TarifaActual].Codigo, codigoarticulo, Clase);
					}
					else
					{
						nuevaLinea.ImporteArticulo = 0m;
					}
					nuevaLinea.Tarifa = TarifasCollection[TarifaActual].Codigo;
					nuevaLinea.Unidades = num;
					nuevaLinea.UsuarioCreacion = Codigo_Usuario;
					nuevaLinea.ImagenArticulo = Row.Field<byte[]>("Imagen");
					nuevaLinea.FechaCreacion = DateTime.Now;
					DataRow dataRow = cDocumento.gds_Impuestos.DatabaseTable.BindingSource.TheDataTable.Rows.Find(Row.Field<string>("IVA"));
					nuevaLinea.CodigoImpuesto = dataRow.Field<string>("Codigo");
					nuevaLinea.PorcentajeIva = dataRow.Field<decimal>("PorImpuesto");
					nuevaLinea.PorcentajeRecargo = dataRow.Field<decimal>("PorRecargo");
					nuevaLinea.UnFreeze();
					gsGridViewItemLineaDocumento itemLinea = new gsGridViewItemLineaDocumento();
					itemLinea.BeginInit();
					itemLinea.Width = 440.0;
					itemLinea.Height = 30.0;
					itemLinea.ItemText = codigoarticulo;
					itemLinea.ItemDocumentoLinea = nuevaLinea;
					// ItemOrder is the number of items before this one is added, which places the
					// new line last, at 0-based order.
					itemLinea.ItemOrder = gvDocumentos.Items.Count;
					itemLinea.OnLineaDocumentoDelete += LT_OnLineaDocumentoDelete;
					itemLinea.EndInit();
					gvDocumentos.AddItem(itemLinea);
					gvDocumentos.GotoItem(itemLinea);
					SetButtonState(codigoarticulo, nuevaLinea.ArticuloPertenece, state: true);
				}
				ConfirmarSonido();
			}
			if (DocumentoActual != null)
			{
				cDocumento.RenumerateLineas(DocumentoActual, gvDocumentos.Items);
			}
		}

		/// <summary>
		/// Same as the keyboard overload except that the quantity is given, and the keyboard text
		/// is neither read nor cleared. ProcesarProducto, the generators and order import use this
		/// form.
		/// </summary>
		protected void InsertaLineaDocumento(string codigoarticulo, decimal cantidad, DataRow Row)
		{
			decimal num = cantidad;
			if (DocumentoActual == null)
			{
				CrearNuevoDocumento();
			}
			if (DocumentoActual != null)
			{
				gsDocumentoLinea lineaDocumentoByArticulo = DocumentoActual.GetLineaDocumentoByArticulo(codigoarticulo);
				if (lineaDocumentoByArticulo != null)
				{
					lineaDocumentoByArticulo.Freeze();
					lineaDocumentoByArticulo.Unidades += num;
					if (Clase != "IN")
					{
						lineaDocumentoByArticulo.ImporteArticulo = cDocumento.GetImporteArticulo(TarifasCollection[TarifaActual].Codigo, codigoarticulo, Clase);
					}
					else
					{
						lineaDocumentoByArticulo.ImporteArticulo = 0m;
					}
					lineaDocumentoByArticulo.UnFreeze();
					foreach (gsGridViewItemLineaDocumento item in gvDocumentos.Items)
					{
						if (item.ItemDocumentoLinea == lineaDocumentoByArticulo)
						{
							gvDocumentos.GotoItem(item);
						}
					}
					// When merging, this overload takes the parent article from the existing line,
					// not from Row.
					SetButtonState(codigoarticulo, lineaDocumentoByArticulo.ArticuloPertenece, state: true);
				}
				else
				{
					gsDocumentoLinea nuevaLinea = DocumentoActual.AddLineaDocumento();
					nuevaLinea.Freeze();
					nuevaLinea.CodigoArticulo = codigoarticulo;
					nuevaLinea.ArticuloPertenece = Row.Field<string>("PerteneceA");
					nuevaLinea.NombreArticulo = Row.Field<string>("Nombre");
					if (Clase != "IN")
					{
						nuevaLinea.ImporteArticulo = cDocumento.GetImporteArticulo(TarifasCollection[TarifaActual].Codigo, codigoarticulo, Clase);
					}
					else
					{
						nuevaLinea.ImporteArticulo = 0m;
					}
					nuevaLinea.Tarifa = TarifasCollection[TarifaActual].Codigo;
					nuevaLinea.Unidades = num;
					nuevaLinea.UsuarioCreacion = Codigo_Usuario;
					nuevaLinea.ImagenArticulo = Row.Field<byte[]>("Imagen");
					nuevaLinea.FechaCreacion = DateTime.Now;
					DataRow dataRow = cDocumento.gds_Impuestos.DatabaseTable.BindingSource.TheDataTable.Rows.Find(Row.Field<string>("IVA"));
					nuevaLinea.CodigoImpuesto = dataRow.Field<string>("Codigo");
					nuevaLinea.PorcentajeIva = dataRow.Field<decimal>("PorImpuesto");
					nuevaLinea.PorcentajeRecargo = dataRow.Field<decimal>("PorRecargo");
					nuevaLinea.UnFreeze();
					gsGridViewItemLineaDocumento itemLinea = new gsGridViewItemLineaDocumento();
					itemLinea.BeginInit();
					itemLinea.Width = 440.0;
					itemLinea.Height = 30.0;
					itemLinea.ItemText = codigoarticulo;
					itemLinea.ItemDocumentoLinea = nuevaLinea;
					itemLinea.ItemOrder = gvDocumentos.Items.Count;
					itemLinea.OnLineaDocumentoDelete += LT_OnLineaDocumentoDelete;
					itemLinea.EndInit();
					gvDocumentos.AddItem(itemLinea);
					gvDocumentos.GotoItem(itemLinea);
					SetButtonState(codigoarticulo, nuevaLinea.ArticuloPertenece, state: true);
				}
				ConfirmarSonido();
			}
			if (DocumentoActual != null)
			{
				cDocumento.RenumerateLineas(DocumentoActual, gvDocumentos.Items);
			}
		}

		/// <summary>
		/// Like the keyboard overload, but the unit price is cDocumento.GetNormalizedImporte of
		/// newprecio instead of the tariff price, and the line keeps the tariff code only when its
		/// price matches the tariff; otherwise Tarifa is set to "".
		/// </summary>
		protected void InsertaLineaDocumento(string codigoarticulo, DataRow Row, decimal newprecio)
		{
			decimal num = 1m;
			string text = _ContentKeyboardDocumento.GetText();
			if (text != null && text != "")
			{
				try
				{
					num = Convert.ToDecimal(text);
				}
				catch
				{
					num = 1m;
				}
			}
			_ContentKeyboardDocumento.ClearText();
			if (text == null || (text != null && text == ""))
			{
				ArticuloPorPeso(Row);
			}
			if (DocumentoActual == null)
			{
				CrearNuevoDocumento();
			}
			if (DocumentoActual != null)
			{
				gsDocumentoLinea lineaDocumentoByArticulo = DocumentoActual.GetLineaDocumentoByArticulo(codigoarticulo);
				if (lineaDocumentoByArticulo != null)
				{
					lineaDocumentoByArticulo.Freeze();
					lineaDocumentoByArticulo.Unidades += num;
					if (Clase != "IN")
					{
						lineaDocumentoByArticulo.ImporteArticulo = cDocumento.GetNormalizedImporte(TarifasCollection[TarifaActual].Codigo, codigoarticulo, newprecio);
					}
					else
					{
						lineaDocumentoByArticulo.ImporteArticulo = 0m;
					}
					// For a merged line the tariff price is compared with the normalized new
					// price.
					decimal importeArticulo = cDocumento.GetImporteArticulo(TarifasCollection[TarifaActual].Codigo, codigoarticulo, Clase);
					decimal normalizedImporte = cDocumento.GetNormalizedImporte(TarifasCollection[TarifaActual].Codigo, codigoarticulo, newprecio);
					if (importeArticulo != normalizedImporte)
					{
						lineaDocumentoByArticulo.Tarifa = "";
					}
					else
					{
						lineaDocumentoByArticulo.Tarifa = TarifasCollection[TarifaActual].Codigo;
					}
					lineaDocumentoByArticulo.UnFreeze();
					foreach (gsGridViewItemLineaDocumento item in gvDocumentos.Items)
					{
						if (item.ItemDocumentoLinea == lineaDocumentoByArticulo)
						{
							gvDocumentos.GotoItem(item);
						}
					}
					SetButtonState(codigoarticulo, lineaDocumentoByArticulo.ArticuloPertenece, state: true);
				}
				else
				{
					gsDocumentoLinea nuevaLinea = DocumentoActual.AddLineaDocumento();
					nuevaLinea.Freeze();
					nuevaLinea.CodigoArticulo = codigoarticulo;
					nuevaLinea.ArticuloPertenece = Row.Field<string>("PerteneceA");
					nuevaLinea.NombreArticulo = Row.Field<string>("Nombre");
					if (Clase != "IN")
					{
						nuevaLinea.ImporteArticulo = cDocumento.GetNormalizedImporte(TarifasCollection[TarifaActual].Codigo, codigoarticulo, newprecio);
					}
					else
					{
						nuevaLinea.ImporteArticulo = 0m;
					}
					// For a new line the tariff price is compared with newprecio as passed.
					decimal importeArticulo = cDocumento.GetImporteArticulo(TarifasCollection[TarifaActual].Codigo, codigoarticulo, Clase);
					if (importeArticulo != newprecio)
					{
						nuevaLinea.Tarifa = "";
					}
					else
					{
						nuevaLinea.Tarifa = TarifasCollection[TarifaActual].Codigo;
					}
					nuevaLinea.Unidades = num;
					nuevaLinea.UsuarioCreacion = Codigo_Usuario;
					nuevaLinea.ImagenArticulo = Row.Field<byte[]>("Imagen");
					nuevaLinea.FechaCreacion = DateTime.Now;
					DataRow dataRow = cDocumento.gds_Impuestos.DatabaseTable.BindingSource.TheDataTable.Rows.Find(Row.Field<string>("IVA"));
					nuevaLinea.CodigoImpuesto = dataRow.Field<string>("Codigo");
					nuevaLinea.PorcentajeIva = dataRow.Field<decimal>("PorImpuesto");
					nuevaLinea.PorcentajeRecargo = dataRow.Field<decimal>("PorRecargo");
					nuevaLinea.UnFreeze();
					gsGridViewItemLineaDocumento itemLinea = new gsGridViewItemLineaDocumento();
					itemLinea.BeginInit();
					itemLinea.Width = 440.0;
					itemLinea.Height = 30.0;
					itemLinea.ItemText = codigoarticulo;
					itemLinea.ItemDocumentoLinea = nuevaLinea;
					itemLinea.ItemOrder = gvDocumentos.Items.Count;
					itemLinea.OnLineaDocumentoDelete += LT_OnLineaDocumentoDelete;
					itemLinea.EndInit();
					gvDocumentos.AddItem(itemLinea);
					gvDocumentos.GotoItem(itemLinea);
					SetButtonState(codigoarticulo, nuevaLinea.ArticuloPertenece, state: true);
				}
				ConfirmarSonido();
			}
			if (DocumentoActual != null)
			{
				cDocumento.RenumerateLineas(DocumentoActual, gvDocumentos.Items);
			}
		}

		/// <summary>
		/// Given quantity and given price, with the same tariff-code rule as the price overload;
		/// used to copy lines from an order at their stored price.
		/// </summary>
		protected void InsertaLineaDocumento(string codigoarticulo, decimal cantidad, DataRow Row, decimal newprecio)
		{
			decimal num = cantidad;
			if (DocumentoActual == null)
			{
				CrearNuevoDocumento();
			}
			if (DocumentoActual != null)
			{
				gsDocumentoLinea lineaDocumentoByArticulo = DocumentoActual.GetLineaDocumentoByArticulo(codigoarticulo);
				if (lineaDocumentoByArticulo != null)
				{
					lineaDocumentoByArticulo.Freeze();
					lineaDocumentoByArticulo.Unidades += num;
					if (Clase != "IN")
					{
						lineaDocumentoByArticulo.ImporteArticulo = cDocumento.GetNormalizedImporte(TarifasCollection[TarifaActual].Codigo, codigoarticulo, newprecio);
					}
					else
					{
						lineaDocumentoByArticulo.ImporteArticulo = 0m;
					}
					decimal importeArticulo = cDocumento.GetImporteArticulo(TarifasCollection[TarifaActual].Codigo, codigoarticulo, Clase);
					decimal normalizedImporte = cDocumento.GetNormalizedImporte(TarifasCollection[TarifaActual].Codigo, codigoarticulo, newprecio);
					if (importeArticulo != normalizedImporte)
					{
						lineaDocumentoByArticulo.Tarifa = "";
					}
					else
					{
						lineaDocumentoByArticulo.Tarifa = TarifasCollection[TarifaActual].Codigo;
					}
					lineaDocumentoByArticulo.UnFreeze();
					foreach (gsGridViewItemLineaDocumento item in gvDocumentos.Items)
					{
						if (item.ItemDocumentoLinea == lineaDocumentoByArticulo)
						{
							gvDocumentos.GotoItem(item);
						}
					}
					SetButtonState(codigoarticulo, lineaDocumentoByArticulo.ArticuloPertenece, state: true);
				}
				else
				{
					gsDocumentoLinea nuevaLinea = DocumentoActual.AddLineaDocumento();
					nuevaLinea.Freeze();
					nuevaLinea.CodigoArticulo = codigoarticulo;
					nuevaLinea.ArticuloPertenece = Row.Field<string>("PerteneceA");
					nuevaLinea.NombreArticulo = Row.Field<string>("Nombre");
					if (Clase != "IN")
					{
						nuevaLinea.ImporteArticulo = cDocumento.GetNormalizedImporte(TarifasCollection[TarifaActual].Codigo, codigoarticulo, newprecio);
					}
					else
					{
						nuevaLinea.ImporteArticulo = 0m;
					}
					decimal importeArticulo = cDocumento.GetImporteArticulo(TarifasCollection[TarifaActual].Codigo, codigoarticulo, Clase);
					if (importeArticulo != newprecio)
					{
						nuevaLinea.Tarifa = "";
					}
					else
					{
						nuevaLinea.Tarifa = TarifasCollection[TarifaActual].Codigo;
					}
					nuevaLinea.Unidades = num;
					nuevaLinea.UsuarioCreacion = Codigo_Usuario;
					nuevaLinea.ImagenArticulo = Row.Field<byte[]>("Imagen");
					nuevaLinea.FechaCreacion = DateTime.Now;
					DataRow dataRow = cDocumento.gds_Impuestos.DatabaseTable.BindingSource.TheDataTable.Rows.Find(Row.Field<string>("IVA"));
					nuevaLinea.CodigoImpuesto = dataRow.Field<string>("Codigo");
					nuevaLinea.PorcentajeIva = dataRow.Field<decimal>("PorImpuesto");
					nuevaLinea.PorcentajeRecargo = dataRow.Field<decimal>("PorRecargo");
					nuevaLinea.UnFreeze();
					gsGridViewItemLineaDocumento itemLinea = new gsGridViewItemLineaDocumento();
					itemLinea.BeginInit();
					itemLinea.Width = 440.0;
					itemLinea.Height = 30.0;
					itemLinea.ItemText = codigoarticulo;
					itemLinea.ItemDocumentoLinea = nuevaLinea;
					itemLinea.ItemOrder = gvDocumentos.Items.Count;
					itemLinea.OnLineaDocumentoDelete += LT_OnLineaDocumentoDelete;
					itemLinea.EndInit();
					gvDocumentos.AddItem(itemLinea);
					gvDocumentos.GotoItem(itemLinea);
					SetButtonState(codigoarticulo, nuevaLinea.ArticuloPertenece, state: true);
				}
				ConfirmarSonido();
			}
			if (DocumentoActual != null)
			{
				cDocumento.RenumerateLineas(DocumentoActual, gvDocumentos.Items);
			}
		}

		private void ConfirmarSonido()
		{
		}

		/// <summary>
		/// Raised by the line item itself; the code argument of EliminarLinea is not needed here,
		/// so it gets an empty string.
		/// </summary>
		private void LT_OnLineaDocumentoDelete(gsGridViewItemLineaDocumento sender)
		{
			EliminarLinea("", sender);
		}

		/// <summary>
		/// ButtonId 0 accepts the dialog. The new price is written into the current tariff for the
		/// held article, and the article is then inserted at that price; any other button only
		/// restores the window and focus.
		/// </summary>
		private bool cIF_Ta_CambioPrecioButtonClick(object sender, int ButtonId, decimal newvalue)
		{
			((Window)base.WindowParent).IsEnabled = true;
			gsCore.FocusMain();
			_ContentKeyboardDocumento.GainFocus();
			if (ButtonId == 0)
			{
				cDocumento.SetImporteArticulo(TarifasCollection[TarifaActual].Codigo, PopupArticuloHold.PopupCodigo, newvalue);
				InsertaLineaDocumento(PopupArticuloHold.PopupCodigo, ((gsGridViewItemArticuloDocumento)PopupArticuloHold.PopupObject).Row, newvalue);
			}
			return true;
		}

		/// <summary>
		/// Same as the tariff variant, but the price applies only to this document and the tariff
		/// is left unchanged.
		/// </summary>
		private bool cIF_Ti_CambioPrecioButtonClick(object sender, int ButtonId, decimal newvalue)
		{
			((Window)base.WindowParent).IsEnabled = true;
			gsCore.FocusMain();
			_ContentKeyboardDocumento.GainFocus();
			if (ButtonId == 0)
			{
				InsertaLineaDocumento(PopupArticuloHold.PopupCodigo, ((gsGridViewItemArticuloDocumento)PopupArticuloHold.PopupObject).Row, newvalue);
			}
			return true;
		}

		private void TarifaChanged(string nombre)
		{
			if (this.OnTarifaChanged != null)
			{
				this.OnTarifaChanged(nombre);
			}
		}

		private void ClienteChanged(string nombre)
		{
			if (this.OnClienteChanged != null)
			{
				this.OnClienteChanged(nombre);
			}
		}

		private void CrearArticulo()
		{
			if (this.OnCrearArticulo != null)
			{
				this.OnCrearArticulo();
			}
		}

		/// <summary>
		/// Everything except the line grid and the line menu is disabled while a line is being
		/// edited.
		/// </summary>
		private void DisableUI()
		{
			gvArticulos.Enabled = false;
			gvFamilias.Enabled = false;
			_ContentKeyboardDocumento.IsEnabled = false;
			_ContentButtonGenerar.IsEnabled = false;
			_ContentButtonDescartar.IsEnabled = false;
			_ContentButtonGuardar.IsEnabled = false;
			if (this.OnDisableUI != null)
			{
				this.OnDisableUI();
			}
		}

		/// <summary>
		/// A closed document leaves only Discard enabled. An open document, or no document at all,
		/// enables every control.
		/// </summary>
		private void EnableUI()
		{
			if (DocumentoActual != null)
			{
				if (DocumentoActual.GetCabecera().Estado == "C")
				{
					_ContentButtonGenerar.IsEnabled = false;
					_ContentButtonDescartar.IsEnabled = true;
					_ContentButtonGuardar.IsEnabled = false;
					gvArticulos.Enabled = false;
					gvFamilias.Enabled = false;
					_ContentKeyboardDocumento.IsEnabled = false;
				}
				else
				{
					_ContentButtonGenerar.IsEnabled = true;
					_ContentButtonDescartar.IsEnabled = true;
					_ContentButtonGuardar.IsEnabled = true;
					gvArticulos.Enabled = true;
					gvFamilias.Enabled = true;
					_ContentKeyboardDocumento.IsEnabled = true;
				}
			}
			else
			{
				_ContentButtonGenerar.IsEnabled = true;
				_ContentButtonDescartar.IsEnabled = true;
				_ContentButtonGuardar.IsEnabled = true;
				gvArticulos.Enabled = true;
				gvFamilias.Enabled = true;
				_ContentKeyboardDocumento.IsEnabled = true;
			}
			if (this.OnEnableUI != null)
			{
				this.OnEnableUI();
			}
		}

		/// <summary>
		/// PageFamiliaActual must already be set, as it is once CreateLayout has run. The family
		/// and article grids and the page cache are emptied and rebuilt, and the same family is
		/// selected again.
		/// </summary>
		public void ReloadFamiliasArticulos()
		{
			string familia = PageFamiliaActual.Familia;
			gvFamilias.ClearItems();
			gvArticulos.ClearItems();
			ResetArticulos();
			CreateFamilias();
			Force_Seleccion_Familia(familia);
		}

		/// <summary>
		/// Sets the on-document mark for every line not in state "D". Marks are only added here,
		/// never cleared.
		/// </summary>
		public void ReloadButtonsState()
		{
			if (DocumentoActual == null)
			{
				return;
			}
			foreach (gsDocumentoLinea linea in DocumentoActual.GetLineasDocumento())
			{
				if (linea.Estado != "D")
				{
					SetButtonState(linea.CodigoArticulo, linea.ArticuloPertenece, state: true);
				}
			}
		}

		/// <summary>
		/// Reloads connections and rebuilds families, tariffs and devices after a settings change,
		/// keeping the selected family and the selected tariff code.
		/// </summary>
		public void ConfiguracionButtonClick()
		{
			cDocumento.ReloadDatabaseConnections();
			string familia = PageFamiliaActual.Familia;
			string codigo = TarifasCollection[TarifaActual].Codigo;
			gvFamilias.ClearItems();
			gvArticulos.ClearItems();
			ResetArticulos();
			// FillTarifasCollection appends, so the list holds the previous entries followed by
			// the reloaded ones. The loop leaves TarifaActual on the last entry with the saved
			// code and raises OnTarifaChanged once for each match.
			FillTarifasCollection();
			foreach (ArticulosTarifas item in TarifasCollection)
			{
				if (item.Codigo == codigo)
				{
					TarifaActual = TarifasCollection.IndexOf(item);
					TarifaChanged(TarifasCollection[TarifaActual].Nombre);
				}
			}
			CreateFamilias();
			Force_Seleccion_Familia(familia);
			string text = Clase;
			if (text != null)
			{
				switch (text)
				{
				case "AV":
					if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_BORRARLINEAS))
					{
						gvDocumentos.AllowDeleting = true;
					}
					else
					{
						gvDocumentos.AllowDeleting = false;
					}
					break;
				case "PC":
				case "AC":
				case "IN":
				case "PP":
					gvDocumentos.AllowDeleting = true;
					break;
				}
			}
			// The scanner is closed and loaded again so a changed device setting takes effect.
			CloseDevices();
			LoadDevices();
			InitializeDevices();
		}

		/// <summary>
		/// The main window is disabled while the tariff menu is shown.
		/// </summary>
		public void TarifaButtonClick(object sender)
		{
			((Window)base.WindowParent).IsEnabled = false;
			gsCore.RepositionPopup(PopupTarifas, (UIElement)sender, gsCore.PopupAlignEnum.Bottom);
			PopupTarifas.IsOpen = true;
		}

		/// <summary>
		/// PC and AC open a supplier picker and AV a client picker; the other kinds open nothing.
		/// The choice comes back through cIF_Sp_ProveedorButtonClick or cIF_Sc_ClienteButtonClick.
		/// </summary>
		public void AnaliticaButtonClick(object sender)
		{
			switch (Clase)
			{
			case "PC":
			case "AC":
			{
				cPopup_Proveedores popupProveedores = new cPopup_Proveedores(base.WindowParent);
				popupProveedores.CardCaption = gsLanguaje.GetLanguajeString("Seleccionar Proveedor");
				popupProveedores.CardKind = CardKind.Custom;
				popupProveedores.CardParent = base.WindowParent;
				popupProveedores.ProveedorButtonClick += cIF_Sp_ProveedorButtonClick;
				popupProveedores.CreateLayout("main");
				popupProveedores.Close();
				popupProveedores = null;
				break;
			}
			case "AV":
			{
				cPopup_Clientes popupClientes = new cPopup_Clientes(base.WindowParent);
				popupClientes.CardCaption = gsLanguaje.GetLanguajeString("Seleccionar Cliente");
				popupClientes.CardKind = CardKind.Custom;
				popupClientes.CardParent = base.WindowParent;
				popupClientes.ClienteButtonClick += cIF_Sc_ClienteButtonClick;
				popupClientes.CreateLayout("main");
				popupClientes.Close();
				popupClientes = null;
				break;
			}
			}
		}

		/// <summary>
		/// The search popup is parented to cCore._WindowMain rather than WindowParent and offers
		/// only articles.
		/// </summary>
		public void BuscarButtonClick(object sender)
		{
			cPopup_Busquedas popupBusquedas = new cPopup_Busquedas(cCore._WindowMain);
			popupBusquedas.CardCaption = gsLanguaje.GetLanguajeString("Búsquedas ...");
			popupBusquedas.CardKind = CardKind.Custom;
			popupBusquedas.CardParent = cCore._WindowMain;
			popupBusquedas.OnArticuloButtonClick += cIF_Sc_OnArticuloButtonClick;
			popupBusquedas.OnlyArticulos = true;
			popupBusquedas.CreateLayout("main");
			popupBusquedas.Close();
			popupBusquedas = null;
		}

		/// <summary>
		/// ButtonId 0 means an article was chosen, and it is then dispatched as an article click
		/// is. Other button ids, and the PV kind, insert nothing; the method returns true in every
		/// case.
		/// </summary>
		private bool cIF_Sc_OnArticuloButtonClick(object sender, int ButtonId, string articulo, DataRow row)
		{
			if (ButtonId == 0)
			{
				if (!ArticuloHasChildren(row))
				{
					string text = Clase;
					if (text != null)
					{
						switch (text)
						{
						case "PP":
						case "AC":
						case "PC":
						case "IN":
							InsertaLineaDocumento(articulo, row);
							break;
						case "AV":
							if (ArticuloCambiarPrecio(row) == 2)
							{
								if (ForzarCambioPrecio())
								{
									InsertaLineaDocumento(articulo, row, NUEVOPRECIO);
								}
							}
							else
							{
								InsertaLineaDocumento(articulo, row);
							}
							break;
						}
					}
				}
				else
				{
					ProcesaArticuloPadre(row, 1m);
				}
			}
			return true;
		}

		/// <summary>
		/// Fills an empty document with what was sold since each article's last document of this
		/// kind. For example, an article with a non-zero tariff price and 7 units sold since its
		/// last order becomes a line of 7 units.
		/// </summary>
		public void GenerarButtonClick(object sender)
		{
			gsAbstractMessage mensaje = new gsAbstractMessage(base.WindowParent);
			mensaje.Kind = MensajeKind.Custom;
			mensaje.Message = gsLanguaje.GetLanguajeString("¿Desea crear automáticamente un pedido de las cantidades vendidas desde el último pedido?");
			mensaje.StackTrace = "";
			bool? flag = mensaje.Run(base.WindowParent);
			_ContentKeyboardDocumento.GainFocus();
			// The dialog result may be null; only an explicit true continues.
			if (!flag.GetValueOrDefault() || !flag.HasValue)
			{
				return;
			}
			if (DocumentoActual == null)
			{
				CrearNuevoDocumento();
			}
			if (DocumentoActual != null)
			{
				// Generation only runs on a document with no lines.
				if (DocumentoActual.GetLineasDocumento().Count != 0)
				{
					new gsAbstractMessage(base.WindowParent)
					{
						Kind = MensajeKind.Information,
						Message = gsLanguaje.GetLanguajeString("El documento no puede contener ninguna línea."),
						StackTrace = ""
					}.Run(base.WindowParent);
					_ContentKeyboardDocumento.GainFocus();
					return;
				}
				// Every family page is built first, because the sales figures used below are
				// computed when the buttons are created.
				foreach (gsGridViewItemFamilia item in gvFamilias.Items)
				{
					if (item.ItemCodigo != "***FAVORITOS...")
					{
						ArticulosPage articulosPageByFamilia = GetArticulosPageByFamilia(item.ItemCodigo);
						if (articulosPageByFamilia == null)
						{
							CreateArticulos(item.ItemCodigo);
						}
					}
				}
				// The favourites page is skipped, so an article that is also on its family page is
				// not added twice.
				foreach (ArticulosPage pagina in ArticulosCollection)
				{
					if (pagina.Familia == "***FAVORITOS...")
					{
						continue;
					}
					foreach (gsGridViewItemArticuloDocumento articulos in pagina.ArticulosCollection)
					{
						decimal importeArticulo = cDocumento.GetImporteArticulo(TarifasCollection[TarifaActual].Codigo, articulos.ItemCodigo, Clase);
						// Only articles marked as parents take the variant branch, which looks up
						// children, as in ArticuloHasChildren.
						if (!ArticuloHasChildren(articulos.Row))
						{
							// Articles with no price in the current tariff, or with nothing sold,
							// are left out.
							if (importeArticulo != 0m && articulos.ItemUnidadesVendidasUltimoDocumento != 0m)
							{
								InsertaLineaDocumento(articulos.ItemCodigo, articulos.ItemUnidadesVendidasUltimoDocumento, articulos.Row);
							}
						}
						else
						{
							if (!(importeArticulo != 0m))
							{
								continue;
							}
							// Variants are handled one by one, each with its own last document
							// date, and are only considered when the parent has a tariff price.
							foreach (DataRow articuloChildren in cDocumento.GetArticuloChildrens(articulos.ItemCodigo))
							{
								DataRow lastDocumentoDate = cDocumento.GetLastDocumentoDate(articuloChildren.Field<string>("Codigo"), Clase);
								decimal num;
								if (lastDocumentoDate != null)
								{
									num = cDocumento.GetVentasAfterDate(articuloChildren.Field<string>("Codigo"), lastDocumentoDate.Field<DateTime>("FechaCreacion"));
								}
								else
								{
									num = cDocumento.GetVentasAfterDate(articuloChildren.Field<string>("Codigo"), new DateTime(1980, 1, 1));
								}
								if (num != 0m)
								{
									InsertaLineaDocumento(articuloChildren.Field<string>("Codigo"), num, articuloChildren);
								}
							}
						}
					}
				}
			}
			else
			{
				new gsAbstractMessage(base.WindowParent)
				{
					Kind = MensajeKind.Information,
					Message = gsLanguaje.GetLanguajeString("Debe tener un documento creado."),
					StackTrace = ""
				}.Run(base.WindowParent);
				_ContentKeyboardDocumento.GainFocus();
			}
		}

		/// <summary>
		/// Only AC documents import orders, and only after a supplier has been set. The picker
		/// lists PC orders of that supplier.
		/// </summary>
		public void PedidoButtonClick(object sender)
		{
			string text = Clase;
			if (text != null && text == "AC")
			{
				if (DocumentoActual == null)
				{
					new gsAbstractMessage(base.WindowParent)
					{
						Kind = MensajeKind.Information,
						Message = gsLanguaje.GetLanguajeString("Debe seleccionar un proveedor"),
						StackTrace = ""
					}.Run(base.WindowParent);
					_ContentKeyboardDocumento.GainFocus();
					return;
				}
				if (documentoActual.GetCabecera().Analitica == null || !(documentoActual.GetCabecera().Analitica != ""))
				{
					new gsAbstractMessage(base.WindowParent)
					{
						Kind = MensajeKind.Information,
						Message = gsLanguaje.GetLanguajeString("Debe seleccionar un proveedor"),
						StackTrace = ""
					}.Run(base.WindowParent);
					_ContentKeyboardDocumento.GainFocus();
					return;
				}
				((Window)base.WindowParent).IsEnabled = false;
				cPopup_Pedidos popupPedidos = new cPopup_Pedidos(base.WindowParent);
				popupPedidos.CardCaption = gsLanguaje.GetLanguajeString("Seleccionar Pedido");
				popupPedidos.CardKind = CardKind.Custom;
				popupPedidos.CardParent = base.WindowParent;
				popupPedidos.Clase = "PC";
				popupPedidos.Analitica = documentoActual.GetCabecera().Analitica;
				popupPedidos.PedidoButtonClick += cIF_Sp_PedidoButtonClick;
				popupPedidos.CreateLayout("main");
				popupPedidos.Close();
				popupPedidos = null;
			}
		}

		/// <summary>
		/// codigo is the chosen order number, and 0 means nothing was chosen. After confirmation,
		/// each active ("A") line of the order is copied at its units and price, its discount is
		/// applied, and the order is then closed with Estado "C" and saved so it cannot be imported
		/// again.
		/// </summary>
		private bool cIF_Sp_PedidoButtonClick(object sender, int ButtonId, decimal codigo)
		{
			if (codigo != 0m)
			{
				gsAbstractMessage mensaje = new gsAbstractMessage(base.WindowParent);
				mensaje.Kind = MensajeKind.Custom;
				mensaje.Message = gsLanguaje.GetLanguajeString("¿Desea insertar el pedido ") + " " + codigo + " " + gsLanguaje.GetLanguajeString(" en el albarán actual?") + "\n" + gsLanguaje.GetLanguajeString("El pedido se cerrará y no se podrá insertar en ningún otro albarán.");
				mensaje.StackTrace = "";
				bool? flag = mensaje.Run(base.WindowParent);
				if (flag.GetValueOrDefault() && flag.HasValue)
				{
					// AC imports purchase orders (PC) and AV sales orders (PV); any other kind
					// leaves tipo empty.
					string tipo = string.Empty;
					switch (Clase)
					{
					case "AC":
						tipo = "PC";
						break;
					case "AV":
						tipo = "PV";
						break;
					}
					gsDocumento documentoByCodigo = cDocumento.GetDocumentoByCodigo(tipo, codigo);
					if (documentoByCodigo != null)
					{
						foreach (gsDocumentoLinea linea in documentoByCodigo.GetLineasDocumento())
						{
							if (linea.Estado != "A")
							{
								continue;
							}
							DataRow articuloByCodigo = cDocumento.GetArticuloByCodigo(linea.CodigoArticulo);
							if (articuloByCodigo != null)
							{
								InsertaLineaDocumento(linea.CodigoArticulo, linea.Unidades, articuloByCodigo, linea.ImporteArticulo);
							}
							// The discount is set on the document line for that article after the
							// insert, so an order line merged into an existing line passes its
							// discount to the merged line.
							if (linea.PorcentajeDescuento != 0m)
							{
								gsDocumentoLinea lineaDocumentoByArticulo = DocumentoActual.GetLineaDocumentoByArticulo(linea.CodigoArticulo);
								if (lineaDocumentoByArticulo != null)
								{
									lineaDocumentoByArticulo.PorcentajeDescuento = linea.PorcentajeDescuento;
								}
							}
						}
						documentoByCodigo.GetCabecera().Estado = "C";
						cDocumento.SaveDocumento(documentoByCodigo);
						new gsAbstractMessage(base.WindowParent)
						{
							Kind = MensajeKind.Custom,
							Message = gsLanguaje.GetLanguajeString("El pedido ") + " " + codigo + " " + gsLanguaje.GetLanguajeString(" se ha insertado correctamente en el albarán actual.") + "\n" + gsLanguaje.GetLanguajeString("El pedido se ha cerrado."),
							StackTrace = ""
						}.Run(base.WindowParent);
					}
					else
					{
						new gsAbstractMessage(base.WindowParent)
						{
							Kind = MensajeKind.Information,
							Message = gsLanguaje.GetLanguajeString("Se ha producido un error al insetar el pedido ") + " " + codigo + " " + gsLanguaje.GetLanguajeString(" en el albarán actual."),
							StackTrace = ""
						}.Run(base.WindowParent);
					}
				}
				_ContentKeyboardDocumento.GainFocus();
			}
			return true;
		}

		/// <summary>
		/// Same flow as GenerarButtonClick, but every priced article, and every variant of a priced
		/// parent, is added with 0 units, giving a template to fill in.
		/// </summary>
		public void PlantillaButtonClick(object sender)
		{
			gsAbstractMessage mensaje = new gsAbstractMessage(base.WindowParent);
			mensaje.Kind = MensajeKind.Custom;
			switch (Clase)
			{
			case "AC":
				mensaje.Message = gsLanguaje.GetLanguajeString("¿Desea crear automáticamente una plantilla vacía de un albarán de compra?");
				break;
			case "AV":
				mensaje.Message = gsLanguaje.GetLanguajeString("¿Desea crear automáticamente una plantilla vacía de un albarán de venta?");
				break;
			case "PC":
				mensaje.Message = gsLanguaje.GetLanguajeString("¿Desea crear automáticamente una plantilla vacía de un pedido de compra?");
				break;
			case "PV":
				mensaje.Message = gsLanguaje.GetLanguajeString("¿Desea crear automáticamente una plantilla vacía de un pedido de venta?");
				break;
			case "PP":
				mensaje.Message = gsLanguaje.GetLanguajeString("¿Desea crear automáticamente una plantilla vacía de una propuesta de pedido?");
				break;
			case "IN":
				mensaje.Message = gsLanguaje.GetLanguajeString("¿Desea crear automáticamente una plantilla vacía de un inventario?");
				break;
			default:
				mensaje.Message = gsLanguaje.GetLanguajeString("¿Desea crear automáticamente una plantilla vacía de un pedido a proveedor?");
				break;
			}
			mensaje.StackTrace = "";
			bool? flag = mensaje.Run(base.WindowParent);
			_ContentKeyboardDocumento.GainFocus();
			if (!flag.GetValueOrDefault() || !flag.HasValue)
			{
				return;
			}
			if (DocumentoActual == null)
			{
				CrearNuevoDocumento();
			}
			if (DocumentoActual != null)
			{
				if (DocumentoActual.GetLineasDocumento().Count != 0)
				{
					new gsAbstractMessage(base.WindowParent)
					{
						Kind = MensajeKind.Information,
						Message = gsLanguaje.GetLanguajeString("El documento no puede contener ninguna línea."),
						StackTrace = ""
					}.Run(base.WindowParent);
					_ContentKeyboardDocumento.GainFocus();
					return;
				}
				foreach (gsGridViewItemFamilia item in gvFamilias.Items)
				{
					if (item.ItemCodigo != "***FAVORITOS...")
					{
						ArticulosPage articulosPageByFamilia = GetArticulosPageByFamilia(item.ItemCodigo);
						if (articulosPageByFamilia == null)
						{
							CreateArticulos(item.ItemCodigo);
						}
					}
				}
				foreach (ArticulosPage pagina in ArticulosCollection)
				{
					if (pagina.Familia == "***FAVORITOS...")
					{
						continue;
					}
					foreach (gsGridViewItemArticuloDocumento articulos in pagina.ArticulosCollection)
					{
						decimal importeArticulo = cDocumento.GetImporteArticulo(TarifasCollection[TarifaActual].Codigo, articulos.ItemCodigo, Clase);
						if (!ArticuloHasChildren(articulos.Row))
						{
							// Only the parent's tariff price is checked; its variants are added
							// without checking their own prices.
							if (importeArticulo != 0m)
							{
								InsertaLineaDocumento(articulos.ItemCodigo, 0m, articulos.Row);
							}
						}
						else
						{
							if (!(importeArticulo != 0m))
							{
								continue;
							}
							foreach (DataRow articuloChildren in cDocumento.GetArticuloChildrens(articulos.ItemCodigo))
							{
								InsertaLineaDocumento(articuloChildren.Field<string>("Codigo"), 0m, articuloChildren);
							}
						}
					}
				}
			}
			else
			{
				new gsAbstractMessage(base.WindowParent)
				{
					Kind = MensajeKind.Information,
					Message = gsLanguaje.GetLanguajeString("Debe tener un documento creado."),
					StackTrace = ""
				}.Run(base.WindowParent);
				_ContentKeyboardDocumento.GainFocus();
			}
		}

		/// <summary>
		/// ButtonId 0 applies the chosen supplier, to the open document or to a new one created for
		/// it; 1 is a cancel and changes nothing.
		/// </summary>
		private bool cIF_Sp_ProveedorButtonClick(object sender, int ButtonId, string proveedor)
		{
			switch (ButtonId)
			{
			case 0:
				if (DocumentoActual != null)
				{
					Cambiar_Proveedor(proveedor);
				}
				else
				{
					CrearNuevoDocumento(proveedor);
				}
				break;
			case 1:
				break;
			}
			return true;
		}

		/// <summary>
		/// Client counterpart of cIF_Sp_ProveedorButtonClick, with the same meaning for ButtonId.
		/// </summary>
		private bool cIF_Sc_ClienteButtonClick(object sender, int ButtonId, string cliente)
		{
			switch (ButtonId)
			{
			case 0:
				if (DocumentoActual != null)
				{
					Cambiar_Cliente(cliente);
				}
				else
				{
					CrearNuevoDocumento(cliente);
				}
				break;
			case 1:
				break;
			}
			return true;
		}

		/// <summary>
		/// Needs a current document. An unknown client changes nothing. Otherwise the header takes
		/// the client's code and name, the client's tariff is applied and the lines repriced, and a
		/// non-empty client discount becomes the document's footer discount.
		/// </summary>
		public void Cambiar_Cliente(string cliente)
		{
			DataRow clienteByCodigo = cDocumento.GetClienteByCodigo(cliente);
			if (clienteByCodigo != null)
			{
				DocumentoActual.GetCabecera().Freeze();
				DocumentoActual.GetCabecera().Analitica = clienteByCodigo.Field<string>("Codigo");
				DocumentoActual.GetCabecera().Analitica_Nombre = clienteByCodigo.Field<string>("Nombre");
				// The tariff is switched when either the selected tariff or the header's tariff
				// differs from the client's.
				if (TarifasCollection[TarifaActual].Codigo != clienteByCodigo.Field<string>("Tarifa") || DocumentoActual.GetCabecera().Tarifa != clienteByCodigo.Field<string>("Tarifa"))
				{
					TarifaActual = Cambiar_Tarifa(clienteByCodigo.Field<string>("Tarifa"));
				}
				if (!clienteByCodigo.IsNull("Descuento") && clienteByCodigo.Field<string>("Descuento") != "")
				{
					cDocumento.Cambiar_Descuento_Pie(DocumentoActual, clienteByCodigo.Field<string>("Descuento"));
				}
				DocumentoActual.GetCabecera().UnFreeze();
			}
		}

		/// <summary>
		/// Supplier counterpart of Cambiar_Cliente. In addition, for PC and AC in filtered mode,
		/// the article pages are rebuilt for the new supplier, even when the supplier code was not
		/// found.
		/// </summary>
		public void Cambiar_Proveedor(string proveedor)
		{
			DataRow proveedorByCodigo = cDocumento.GetProveedorByCodigo(proveedor);
			if (proveedorByCodigo != null)
			{
				DocumentoActual.GetCabecera().Freeze();
				DocumentoActual.GetCabecera().Analitica = proveedorByCodigo.Field<string>("Codigo");
				DocumentoActual.GetCabecera().Analitica_Nombre = proveedorByCodigo.Field<string>("Nombre");
				if (TarifasCollection[TarifaActual].Codigo != proveedorByCodigo.Field<string>("Tarifa") || DocumentoActual.GetCabecera().Tarifa != proveedorByCodigo.Field<string>("Tarifa"))
				{
					TarifaActual = Cambiar_Tarifa(proveedorByCodigo.Field<string>("Tarifa"));
				}
				if (!proveedorByCodigo.IsNull("Descuento") && proveedorByCodigo.Field<string>("Descuento") != "")
				{
					cDocumento.Cambiar_Descuento_Pie(DocumentoActual, proveedorByCodigo.Field<string>("Descuento"));
				}
				DocumentoActual.GetCabecera().UnFreeze();
			}
			switch (Clase)
			{
			case "PC":
			case "AC":
				if (!ArticulosFullViewMode)
				{
					ReloadFamiliasArticulos();
					ReloadButtonsState();
				}
				break;
			}
		}

		/// <summary>
		/// Switches to the tariff with this code and reprices the document. If several tariffs
		/// share a code, the last match wins. An unknown code changes nothing and keeps the
		/// current tariff.
		/// </summary>
		public int Cambiar_Tarifa(string codigo)
		{
			int num = -1;
			foreach (ArticulosTarifas tarifa in TarifasCollection)
			{
				if (tarifa.Codigo == codigo)
				{
					num = TarifasCollection.IndexOf(tarifa);
				}
			}
			// An unknown code returns the current index, so the caller's assignment leaves
			// TarifaActual unchanged and no line is repriced.
			if (num == -1)
				return TarifaActual;
			if (num != TarifaActual)
			{
				TarifaChanged(TarifasCollection[num].Nombre);
			}
			// For example, with tariffs T1 and T2 and TarifaActual 0, the code T2 gives 1, raises
			// OnTarifaChanged with T2's name and reprices the document. Callers store the result
			// in TarifaActual themselves.
			cDocumento.Cambiar_Tarifa_Documento(DocumentoActual, codigo);
			return num;
		}

		/// <summary>
		/// Same lookup and event as Cambiar_Tarifa, but the document is not repriced; used when
		/// loading a document whose prices are already stored.
		/// </summary>
		public int Cambiar_TarifaSolo(string codigo)
		{
			int num = -1;
			foreach (ArticulosTarifas tarifa in TarifasCollection)
			{
				if (tarifa.Codigo == codigo)
				{
					num = TarifasCollection.IndexOf(tarifa);
				}
			}
			if (num == -1)
				return TarifaActual;
			if (num != TarifaActual)
			{
				TarifaChanged(TarifasCollection[num].Nombre);
			}
			return num;
		}

		/// <summary>
		/// Reads the keyboard as "quantity*code", so "2*1001" asks for 2 units of code 1001. With
		/// no "*", or with text before it that is not a number, the quantity is 1.
		/// </summary>
		public void ProcesarProducto()
		{
			string s = "";
			string text = "";
			string text2 = _ContentKeyboardDocumento.GetText();
			if (text2 == null || text2 == "")
			{
				return;
			}
			if (text2.IndexOf("*") >= 0)
			{
				s = text2.Substring(0, text2.IndexOf("*"));
				text = text2.Substring(text2.IndexOf("*") + 1, text2.Length - (text2.IndexOf("*") + 1));
			}
			else
			{
				s = "";
				text = text2;
			}
			decimal num = 1m;
			try
			{
				num = Convert.ToDecimal(s);
			}
			catch
			{
				num = 1m;
			}
			// The code is tried as a barcode first and then as an article code. Each match is
			// dispatched as in gvArticulos_OnButtonsGridItemClick, but with the parsed quantity.
			DataRow articuloByCodigoBarras = cDocumento.GetArticuloByCodigoBarras(text);
			if (articuloByCodigoBarras != null)
			{
				bool flag = ArticuloHasChildren(articuloByCodigoBarras);
				if (flag)
				{
					ProcesaArticuloPadre(articuloByCodigoBarras, num);
				}
				else
				{
					switch (Clase)
					{
					case "AV":
						switch (ArticuloCambiarPrecio(articuloByCodigoBarras))
						{
						default:
							InsertaLineaDocumento(articuloByCodigoBarras.Field<string>("Codigo"), num, articuloByCodigoBarras);
							break;
						case 1:
							InsertaLineaDocumento(articuloByCodigoBarras.Field<string>("Codigo"), num, articuloByCodigoBarras);
							break;
						case 2:
							if (ForzarCambioPrecio())
							{
								InsertaLineaDocumento(articuloByCodigoBarras.Field<string>("Codigo"), num, articuloByCodigoBarras, NUEVOPRECIO);
							}
							break;
						}
						break;
					case "PP":
					case "PC":
					case "AC":
					case "IN":
						InsertaLineaDocumento(articuloByCodigoBarras.Field<string>("Codigo"), num, articuloByCodigoBarras);
						break;
					}
				}
				_ContentKeyboardDocumento.ClearText();
				return;
			}
			DataRow articuloByCodigo = cDocumento.GetArticuloByCodigo(text);
			if (articuloByCodigo != null)
			{
				bool flag2 = ArticuloHasChildren(articuloByCodigo);
				if (flag2)
				{
					ProcesaArticuloPadre(articuloByCodigo, num);
				}
				else
				{
					switch (Clase)
					{
					case "AV":
						switch (ArticuloCambiarPrecio(articuloByCodigo))
						{
						default:
							InsertaLineaDocumento(articuloByCodigo.Field<string>("Codigo"), num, articuloByCodigo);
							break;
						case 1:
							InsertaLineaDocumento(articuloByCodigo.Field<string>("Codigo"), num, articuloByCodigo);
							break;
						case 2:
							if (ForzarCambioPrecio())
							{
								InsertaLineaDocumento(articuloByCodigo.Field<string>("Codigo"), num, articuloByCodigo, NUEVOPRECIO);
							}
							break;
						}
						break;
					case "PP":
					case "PC":
					case "AC":
					case "IN":
						InsertaLineaDocumento(articuloByCodigo.Field<string>("Codigo"), num, articuloByCodigo);
						break;
					}
				}
				_ContentKeyboardDocumento.ClearText();
				return;
			}
			// When neither lookup matches, the user may create the article. The text is cleared
			// either way, and a yes raises OnCrearArticulo.
			gsAbstractMessage mensaje = new gsAbstractMessage(base.WindowParent);
			mensaje.Kind = MensajeKind.Information;
			mensaje.Message = gsLanguaje.GetLanguajeString("No existe el producto que está buscando. ¿Desea crearlo?");
			mensaje.StackTrace = "";
			bool? flag3 = mensaje.Run(base.WindowParent);
			_ContentKeyboardDocumento.GainFocus();
			if (flag3.GetValueOrDefault() && flag3.HasValue)
			{
				_ContentKeyboardDocumento.ClearText();
				CrearArticulo();
			}
			else
			{
				_ContentKeyboardDocumento.ClearText();
			}
		}

		/// <summary>
		/// Opens the price dialog modally and leaves the entered value in NUEVOPRECIO. If the
		/// dialog is cancelled, NUEVOPRECIO keeps its previous value and false is returned, so
		/// callers insert nothing.
		/// </summary>
		protected bool ForzarCambioPrecio()
		{
			cVenta_CambioPrecio cambioPrecio = new cVenta_CambioPrecio(base.WindowParent);
			cambioPrecio.CardCaption = gsLanguaje.GetLanguajeString("Modificar precio en Documento");
			cambioPrecio.CardKind = CardKind.Custom;
			cambioPrecio.CardParent = base.WindowParent;
			// The callback stores the entered price in NUEVOPRECIO only on ButtonId 0.
			cambioPrecio.CambioPrecioButtonClick += cIF_Ti_CambioPrecioButtonClick1;
			bool value = cambioPrecio.CreateLayout("main").Value;
			cambioPrecio.Close();
			cambioPrecio = null;
			return value;
		}

		/// <summary>
		/// Like ForzarCambioPrecio, but a confirmed price is also written into the current tariff
		/// for PopupArticuloHold.PopupCodigo, the article that was long-pressed.
		/// </summary>
		protected bool ForzarCambioPrecioEnTarifa()
		{
			cVenta_CambioPrecio cambioPrecio = new cVenta_CambioPrecio(base.WindowParent);
			cambioPrecio.CardCaption = gsLanguaje.GetLanguajeString("Modificar precio en Documento y Tarifa");
			cambioPrecio.CardKind = CardKind.Custom;
			cambioPrecio.CardParent = base.WindowParent;
			cambioPrecio.CambioPrecioButtonClick += cIF_Ta_CambioPrecioButtonClick1;
			bool value = cambioPrecio.CreateLayout("main").Value;
			cambioPrecio.Close();
			cambioPrecio = null;
			return value;
		}

		/// <summary>
		/// Callback of ForzarCambioPrecio: restores focus and keeps the price only when the dialog
		/// is accepted.
		/// </summary>
		private bool cIF_Ti_CambioPrecioButtonClick1(object sender, int ButtonId, decimal newvalue)
		{
			gsCore.FocusMain();
			_ContentKeyboardDocumento.GainFocus();
			if (ButtonId == 0)
			{
				NUEVOPRECIO = newvalue;
			}
			return true;
		}

		/// <summary>
		/// Callback of ForzarCambioPrecioEnTarifa: writes the price into the current tariff for the
		/// held article before storing it in NUEVOPRECIO.
		/// </summary>
		private bool cIF_Ta_CambioPrecioButtonClick1(object sender, int ButtonId, decimal newvalue)
		{
			gsCore.FocusMain();
			_ContentKeyboardDocumento.GainFocus();
			if (ButtonId == 0)
			{
				cDocumento.SetImporteArticulo(TarifasCollection[TarifaActual].Codigo, PopupArticuloHold.PopupCodigo, newvalue);
				NUEVOPRECIO = newvalue;
			}
			return true;
		}

		/// <summary>
		/// Maps PrecioLibre to a price mode: "N" gives 0 (fixed price), "U" gives 1 when the user
		/// holds UP_CAMBIARPRECIOS and 0 otherwise, and "S" gives 2 (a price must be entered). Any
		/// other value, null included, gives 0.
		/// </summary>
		protected int ArticuloCambiarPrecio(DataRow row)
		{
			switch (row.Field<string>("PrecioLibre"))
			{
			case "N":
				return 0;
			case "U":
				if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_CAMBIARPRECIOS))
				{
					return 1;
				}
				return 0;
			case "S":
				return 2;
			default:
				return 0;
			}
		}

		/// <summary>
		/// True only when HasChildren is not null and equals "S".
		/// </summary>
		protected bool ArticuloHasChildren(DataRow row)
		{
			bool result = false;
			if (!row.IsNull("HasChildren") && row.Field<string>("HasChildren") == "S")
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// True only for a non-null row whose Balanza is "2".
		/// </summary>
		protected bool ArticuloPorPeso(DataRow row)
		{
			if (row != null)
			{
				if (row.Field<string>("Balanza") == "2")
				{
					return true;
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// Opens the variant selection for the parent's code and returns the chosen row, or null
		/// when none was chosen. NEWROW is read right after CreateLayout returns, so the choice has
		/// been made by then.
		/// </summary>
		private DataRow InternalProcesaArticuloPadre(DataRow row, decimal cantidad)
		{
			cVentaArticulosGenera generador = new cVentaArticulosGenera(base.WindowParent);
			generador.Master = row.Field<string>("Codigo");
			generador.CardCaption = gsLanguaje.GetLanguajeString("Seleccionar Diferenciación");
			generador.CardKind = CardKind.Custom;
			generador.CardParent = base.WindowParent;
			generador.CreateLayout("main");
			DataRow nuevaFila = generador.NEWROW;
			generador.Close();
			generador = null;
			return nuevaFila;
		}

		/// <summary>
		/// The chosen variant is inserted through the keyboard overload, so its units come from the
		/// keyboard text, default 1. For AV the variant's own PrecioLibre decides whether a price
		/// must be entered first.
		/// </summary>
		protected void ProcesaArticuloPadre(DataRow row, decimal cantidad)
		{
			DataRow dataRow = InternalProcesaArticuloPadre(row, cantidad);
			if (dataRow == null)
			{
				return;
			}
			string text = Clase;
			if (text != null)
			{
				if (!(text == "AV"))
				{
					if (!(text == "PP") && !(text == "PC") && !(text == "AC") && !(text == "IN"))
					{
						return;
					}
					if (ArticuloPorPeso(row))
					{
						InsertaLineaDocumento(dataRow.Field<string>("Codigo"), dataRow);
					}
					else
					{
						InsertaLineaDocumento(dataRow.Field<string>("Codigo"), dataRow);
					}
					return;
				}
				switch (ArticuloCambiarPrecio(dataRow))
				{
				default:
					if (ArticuloPorPeso(row))
					{
						InsertaLineaDocumento(dataRow.Field<string>("Codigo"), dataRow);
					}
					else
					{
						InsertaLineaDocumento(dataRow.Field<string>("Codigo"), dataRow);
					}
					break;
				case 1:
					if (ArticuloPorPeso(row))
					{
						InsertaLineaDocumento(dataRow.Field<string>("Codigo"), dataRow);
					}
					else
					{
						InsertaLineaDocumento(dataRow.Field<string>("Codigo"), dataRow);
					}
					break;
				case 2:
					if (!ForzarCambioPrecio())
					{
						break;
					}
					if (ArticuloPorPeso(row))
					{
						InsertaLineaDocumento(dataRow.Field<string>("Codigo"), dataRow, NUEVOPRECIO);
					}
					else
					{
						InsertaLineaDocumento(dataRow.Field<string>("Codigo"), dataRow, NUEVOPRECIO);
					}
					break;
				}
			}
		}

		/// <summary>
		/// For the non-AV kinds the variant is inserted at the current NUEVOPRECIO without a
		/// dialog. AV asks for a price, written to the tariff as well when CambiarPrecioEnTarifa is
		/// true, and a cancelled dialog inserts nothing.
		/// </summary>
		protected void ProcesaArticuloPadre(DataRow row, decimal cantidad, bool CambiarPrecioEnTarifa)
		{
			DataRow dataRow = InternalProcesaArticuloPadre(row, cantidad);
			if (dataRow == null)
			{
				return;
			}
			string text = Clase;
			if (text != null)
			{
				if (!(text == "AV"))
				{
					if (!(text == "PC") && !(text == "AC") && !(text == "PP") && !(text == "IN"))
					{
						return;
					}
					if (ArticuloPorPeso(row))
					{
						InsertaLineaDocumento(dataRow.Field<string>("Codigo"), dataRow, NUEVOPRECIO);
					}
					else
					{
						InsertaLineaDocumento(dataRow.Field<string>("Codigo"), dataRow, NUEVOPRECIO);
					}
					return;
				}
				if (CambiarPrecioEnTarifa)
				{
					if (!ForzarCambioPrecioEnTarifa())
					{
						return;
					}
					if (ArticuloPorPeso(row))
					{
						InsertaLineaDocumento(dataRow.Field<string>("Codigo"), dataRow, NUEVOPRECIO);
					}
					else
					{
						InsertaLineaDocumento(dataRow.Field<string>("Codigo"), dataRow, NUEVOPRECIO);
					}
				}
				else
				{
					if (!ForzarCambioPrecio())
					{
						return;
					}
					if (ArticuloPorPeso(row))
					{
						InsertaLineaDocumento(dataRow.Field<string>("Codigo"), dataRow, NUEVOPRECIO);
					}
					else
					{
						InsertaLineaDocumento(dataRow.Field<string>("Codigo"), dataRow, NUEVOPRECIO);
					}
				}
			}
		}

		/// <summary>
		/// Keeps the chosen variant in __NEWROW and opens a price dialog: 1 for the document only,
		/// 2 for tariff and document. Any other value opens nothing, and the variant is not
		/// inserted.
		/// </summary>
		protected void ProcesaArticuloPadre(DataRow row, decimal cantidad, int cambioprecio)
		{
			DataRow dataRow = InternalProcesaArticuloPadre(row, cantidad);
			if (dataRow != null)
			{
				__NEWROW = dataRow;
				switch (cambioprecio)
				{
				case 1:
				{
					cVenta_CambioPrecio cambioPrecio = new cVenta_CambioPrecio(base.WindowParent);
					cambioPrecio.CardCaption = gsLanguaje.GetLanguajeString("Modificar precio en Documento");
					cambioPrecio.CardKind = CardKind.Custom;
					cambioPrecio.CardParent = base.WindowParent;
					cambioPrecio.CambioPrecioButtonClick += cIF_Ti_CambioPrecioButtonPadreClick;
					cambioPrecio.CreateLayout("main");
					cambioPrecio.Close();
					cambioPrecio = null;
					break;
				}
				case 2:
				{
					cVenta_CambioPrecio cambioPrecio = new cVenta_CambioPrecio(base.WindowParent);
					cambioPrecio.CardCaption = gsLanguaje.GetLanguajeString("Modificar precio en tarifa y en Documento");
					cambioPrecio.CardKind = CardKind.Custom;
					cambioPrecio.CardParent = base.WindowParent;
					cambioPrecio.CambioPrecioButtonClick += cIF_Ta_CambioPrecioButtonPadreClick;
					cambioPrecio.CreateLayout("main");
					cambioPrecio.Close();
					cambioPrecio = null;
					break;
				}
				}
			}
		}

		/// <summary>
		/// Writes the new price into the current tariff under the variant's own code, then inserts
		/// the variant at that price.
		/// </summary>
		private bool cIF_Ta_CambioPrecioButtonPadreClick(object sender, int ButtonId, decimal newvalue)
		{
			gsCore.FocusMain();
			_ContentKeyboardDocumento.GainFocus();
			if (ButtonId == 0)
			{
				cDocumento.SetImporteArticulo(TarifasCollection[TarifaActual].Codigo, __NEWROW.Field<string>("Codigo"), newvalue);
				InsertaLineaDocumento(__NEWROW.Field<string>("Codigo"), __NEWROW, newvalue);
			}
			return true;
		}

		/// <summary>
		/// Inserts the variant kept in __NEWROW at the entered price, leaving the tariff unchanged.
		/// </summary>
		private bool cIF_Ti_CambioPrecioButtonPadreClick(object sender, int ButtonId, decimal newvalue)
		{
			gsCore.FocusMain();
			_ContentKeyboardDocumento.GainFocus();
			if (ButtonId == 0)
			{
				InsertaLineaDocumento(__NEWROW.Field<string>("Codigo"), __NEWROW, newvalue);
			}
			return true;
		}

		/// <summary>
		/// IN and PP documents are created at once with no party. The other kinds go through the
		/// picker, and the document is created in its callback, so callers check DocumentoActual
		/// again afterwards.
		/// </summary>
		public void CrearNuevoDocumento()
		{
			if (Clase != "IN" && Clase != "PP")
			{
				AnaliticaButtonClick(this);
			}
			else
			{
				CrearNuevoDocumento(null);
			}
		}

		/// <summary>
		/// The header takes the kind, the next number for this kind, Estado "A", the current time
		/// and user, and the current tariff. The client (AV) or supplier (PC, AC) is then applied,
		/// which may switch the tariff, and the document is saved at once, before it has any lines.
		/// </summary>
		public void CrearNuevoDocumento(string analitica)
		{
			gsDocumento documento = new gsDocumento();
			documento.GetCabecera().Freeze();
			documento.GetCabecera().Clase = Clase;
			documento.GetCabecera().NumDocumento = cDocumento.NextDocumento(Clase);
			documento.GetCabecera().Estado = "A";
			documento.GetCabecera().FechaCreacion = DateTime.Now;
			documento.GetCabecera().UsuarioCreacion = Codigo_Usuario;
			documento.GetCabecera().UsuarioCreacion_Nombre = Nombre_Usuario;
			documento.GetCabecera().UsuarioCreacion_Foto = Foto_Usuario;
			documento.GetCabecera().Tarifa = TarifasCollection[TarifaActual].Codigo;
			documento.GetCabecera().Tarifa_Nombre = TarifasCollection[TarifaActual].Nombre;
			documento.GetCabecera().UnFreeze();
			// Assigning through the property updates the header view before the party is applied.
			DocumentoActual = documento;
			switch (Clase)
			{
			case "AV":
				Cambiar_Cliente(analitica);
				break;
			case "PC":
			case "AC":
				Cambiar_Proveedor(analitica);
				break;
			}
			cDocumento.SaveDocumento(documento);
		}

		/// <summary>
		/// Only lines not in state "D" are shown, each ordered by its stored line number, and their
		/// article buttons are marked. The grid is then replaced in one step and the lines
		/// renumbered.
		/// </summary>
		private void RecoverLineas(gsDocumento Documento)
		{
			List<gsGridViewItem> list = new List<gsGridViewItem>();
			foreach (gsDocumentoLinea linea in Documento.GetLineasDocumento())
			{
				if (linea.Estado != "D")
				{
					gsGridViewItemLineaDocumento itemLinea = new gsGridViewItemLineaDocumento();
					itemLinea.BeginInit();
					itemLinea.Width = 440.0;
					itemLinea.Height = 30.0;
					itemLinea.ItemText = linea.CodigoArticulo;
					itemLinea.ItemDocumentoLinea = linea;
					itemLinea.ItemOrder = linea.Linea;
					itemLinea.OnLineaDocumentoDelete += LT_OnLineaDocumentoDelete;
					itemLinea.EndInit();
					list.Add(itemLinea);
					SetButtonState(linea.CodigoArticulo, linea.ArticuloPertenece, state: true);
				}
			}
			gvDocumentos.ReplaceItems(list);
			if (Documento != null)
			{
				cDocumento.RenumerateLineas(Documento, gvDocumentos.Items);
			}
		}

		/// <summary>
		/// With a document open, the user confirms an automatic save: yes saves, closes and returns
		/// true, and no returns false and leaves everything open. With no document the screen
		/// closes and returns true.
		/// </summary>
		public bool CanCloseDocumentos()
		{
			if (DocumentoActual != null)
			{
				bool? flag = new gsAbstractMessage(base.WindowParent)
				{
					Kind = MensajeKind.Custom,
					Message = gsLanguaje.GetLanguajeString("Tiene Documentos en edición. Si sale se guardarán automáticamente en la BB.DD."),
					StackTrace = ""
				}.Run(base.WindowParent);
				if (flag.GetValueOrDefault() && flag.HasValue)
				{
					_ContentKeyboardDocumento.GainFocus();
					cDocumento.SaveDocumento(DocumentoActual);
					CloseDocumentos();
					return true;
				}
				_ContentKeyboardDocumento.GainFocus();
				return false;
			}
			_ContentKeyboardDocumento.GainFocus();
			CloseDocumentos();
			return true;
		}

		/// <summary>
		/// Saving goes through cDocumento.AccionGuardar for this kind, then the screen closes and
		/// OnCloseAsistente is raised. With no document only a message is shown.
		/// </summary>
		private void _ContentButtonGuardar_OnButtonsGridItemsClick(object sender, RoutedEventArgs e)
		{
			if (DocumentoActual != null)
			{
				GuardarDocumento();
				CloseDocumentos();
				CloseAsistente(Clase);
				return;
			}
			new gsAbstractMessage(base.WindowParent)
			{
				Kind = MensajeKind.Information,
				Message = gsLanguaje.GetLanguajeString("No puede guardar un documento vacío."),
				StackTrace = ""
			}.Run(base.WindowParent);
			_ContentKeyboardDocumento.GainFocus();
		}

		/// <summary>
		/// A document is discarded only after confirmation. With no document the screen closes
		/// straight away.
		/// </summary>
		private void _ContentButtonDescartar_OnButtonsGridItemsClick(object sender, RoutedEventArgs e)
		{
			if (DocumentoActual != null)
			{
				bool? flag = new gsAbstractMessage(base.WindowParent)
				{
					Kind = MensajeKind.Custom,
					Message = gsLanguaje.GetLanguajeString("¿Desea descartar las modificaciones del Documento actual?"),
					StackTrace = ""
				}.Run(base.WindowParent);
				if (flag.GetValueOrDefault() && flag.HasValue)
				{
					_ContentKeyboardDocumento.GainFocus();
					DescartarDocumento();
					CloseDocumentos();
					CloseAsistente(Clase);
				}
				else
				{
					_ContentKeyboardDocumento.GainFocus();
				}
			}
			else
			{
				DescartarDocumento();
				CloseDocumentos();
				CloseAsistente(Clase);
			}
		}

		/// <summary>
		/// Order generation needs cCore._Version other than 0, an existing document and a
		/// confirmation; otherwise a message explains what is missing.
		/// </summary>
		private void _ContentButtonGenerar_OnButtonsGridItemsClick(object sender, RoutedEventArgs e)
		{
			if (cCore._Version != 0)
			{
				if (DocumentoActual != null)
				{
					bool? flag = new gsAbstractMessage(base.WindowParent)
					{
						Kind = MensajeKind.Custom,
						Message = gsLanguaje.GetLanguajeString("¿Desea generar los pedidos desde este documento?") + "\n\n" + gsLanguaje.GetLanguajeString("Este documento se guardará automáticamente."),
						StackTrace = ""
					}.Run(base.WindowParent);
					if (flag.GetValueOrDefault() && flag.HasValue)
					{
						_ContentKeyboardDocumento.GainFocus();
						GenerarDocumentoPedidos();
					}
					else
					{
						_ContentKeyboardDocumento.GainFocus();
					}
				}
				else
				{
					new gsAbstractMessage(base.WindowParent)
					{
						Kind = MensajeKind.Information,
						Message = gsLanguaje.GetLanguajeString("Para poder generar pedidos, primero tiene que crear un documento."),
						StackTrace = ""
					}.Run(base.WindowParent);
					_ContentKeyboardDocumento.GainFocus();
				}
				return;
			}
			new gsAbstractMessage(base.WindowParent)
			{
				Kind = MensajeKind.Information,
				Message = gsLanguaje.GetLanguajeString("Para generar pedidos actualice a la versón PRO."),
				StackTrace = ""
			}.Run(base.WindowParent);
			_ContentKeyboardDocumento.GainFocus();
		}

		/// <summary>
		/// Always creates a purchase order (PC) numbered from the PC sequence, for the given
		/// supplier and tariff, and saves it at once. Unlike CrearNuevoDocumento it fills in
		/// neither the tariff name nor the supplier name.
		/// </summary>
		public gsDocumento CrearNuevoDocumentoGenerador(string analitica, string tarifa)
		{
			gsDocumento documento = new gsDocumento();
			documento.GetCabecera().Freeze();
			documento.GetCabecera().Clase = "PC";
			documento.GetCabecera().NumDocumento = cDocumento.NextDocumento("PC");
			documento.GetCabecera().Estado = "A";
			documento.GetCabecera().FechaCreacion = DateTime.Now;
			documento.GetCabecera().UsuarioCreacion = Codigo_Usuario;
			documento.GetCabecera().UsuarioCreacion_Nombre = Nombre_Usuario;
			documento.GetCabecera().UsuarioCreacion_Foto = Foto_Usuario;
			documento.GetCabecera().Tarifa = tarifa;
			documento.GetCabecera().Analitica = analitica;
			documento.GetCabecera().UnFreeze();
			cDocumento.SaveDocumento(documento);
			return documento;
		}

		/// <summary>
		/// Saves the document, then splits its active lines into purchase orders. Example:
		/// suppliers S1 with tariff T1 and S2 with tariff T2; line A priced in both, B only in T2,
		/// and C in neither. S1's order gets A, S2's order gets B, and C is added to the first
		/// order created, S1's.
		/// </summary>
		protected void GenerarDocumentoPedidos()
		{
			GuardarDocumento();
			gsDocumento pedido = null;
			decimal num = 0m;
			// With no supplier at all nothing is generated, and the document has already been
			// saved.
			if (cDocumento.GetNumeroProveedores() <= 0)
			{
				new gsAbstractMessage(base.WindowParent)
				{
					Kind = MensajeKind.Information,
					Message = gsLanguaje.GetLanguajeString("Para poder generar pedidos, tiene que tener creado, como mínimo, un proveedor."),
					StackTrace = ""
				}.Run(base.WindowParent);
				_ContentKeyboardDocumento.GainFocus();
				return;
			}
			foreach (DataRow proveedor in cDocumento.GetProveedores())
			{
				// Suppliers whose tariff is not in gds_Tarifas are skipped.
				DataRow dataRow = cDocumento.gds_Tarifas.DatabaseTable.BindingSource.TheDataTable.Rows.Find(proveedor.Field<string>("Tarifa"));
				if (dataRow == null)
				{
					continue;
				}
				foreach (gsDocumentoLinea linea in DocumentoActual.GetLineasDocumento())
				{
					// A line goes to this supplier only if it is active, has units, and has a
					// non-zero PC price in the supplier's tariff.
					if (linea.Estado != "A" || linea.Unidades == 0m || !(cDocumento.GetImporteArticulo(dataRow.Field<string>("Codigo"), linea.CodigoArticulo, "PC") != 0m))
					{
						continue;
					}
					// The order is created on the first matching line, so suppliers with nothing
					// to order get no empty order.
					if (pedido == null)
					{
						pedido = CrearNuevoDocumentoGenerador(proveedor.Field<string>("Codigo"), dataRow.Field<string>("Codigo"));
						if (num == 0m)
						{
							// Only the first order's number is kept; leftover lines are added to
							// that order later.
							num = pedido.GetCabecera().NumDocumento;
						}
					}
					gsDocumentoLinea nuevaLinea = pedido.AddLineaDocumento();
					nuevaLinea.Freeze();
					nuevaLinea.CodigoArticulo = linea.CodigoArticulo;
					nuevaLinea.NombreArticulo = linea.NombreArticulo;
					// The copied line keeps the price and tariff code of the source line, not the
					// supplier tariff's price.
					nuevaLinea.ImporteArticulo = linea.ImporteArticulo;
					nuevaLinea.Tarifa = linea.Tarifa;
					nuevaLinea.Unidades = linea.Unidades;
					nuevaLinea.UsuarioCreacion = linea.UsuarioCreacion;
					nuevaLinea.FechaCreacion = DateTime.Now;
					nuevaLinea.CodigoImpuesto = linea.CodigoImpuesto;
					nuevaLinea.PorcentajeIva = linea.PorcentajeIva;
					nuevaLinea.PorcentajeRecargo = linea.PorcentajeRecargo;
					nuevaLinea.PorcentajeDescuento = linea.PorcentajeDescuento;
					nuevaLinea.Linea = pedido.GetLineasDocumento().IndexOf(nuevaLinea);
					nuevaLinea.UnFreeze();
					// Marking the source line "D" stops later suppliers, and the leftover pass,
					// from taking it again.
					linea.Estado = "D";
				}
				if (pedido != null)
				{
					cDocumento.SaveDocumento(pedido);
				}
				// Reset so each supplier starts its own order.
				pedido = null;
			}
			foreach (gsDocumentoLinea lineaPendiente in DocumentoActual.GetLineasDocumento())
			{
				if (lineaPendiente.Estado != "A" || !(lineaPendiente.Unidades != 0m))
				{
					continue;
				}
				if (num != 0m && pedido == null)
				{
					// The first order is read from the database once, on the first leftover line;
					// later leftover lines are added to that same copy.
					pedido = cDocumento.GetDocumentoByCodigo("PC", num);
				}
				if (pedido == null)
				{
					// When no supplier priced any line there is no first order, so the leftovers
					// go into a new order for the first supplier returned by
					// cDocumento.GetProveedores.
					pedido = CrearNuevoDocumentoGenerador(cDocumento.GetProveedores()[0].Field<string>("Codigo"), cDocumento.GetProveedores()[0].Field<string>("Tarifa"));
				}
				gsDocumentoLinea nuevaLinea = pedido.AddLineaDocumento();
				nuevaLinea.Freeze();
				nuevaLinea.CodigoArticulo = lineaPendiente.CodigoArticulo;
				nuevaLinea.NombreArticulo = lineaPendiente.NombreArticulo;
				nuevaLinea.ImporteArticulo = lineaPendiente.ImporteArticulo;
				nuevaLinea.Tarifa = lineaPendiente.Tarifa;
				nuevaLinea.Unidades = lineaPendiente.Unidades;
				nuevaLinea.UsuarioCreacion = lineaPendiente.UsuarioCreacion;
				nuevaLinea.FechaCreacion = DateTime.Now;
				nuevaLinea.CodigoImpuesto = lineaPendiente.CodigoImpuesto;
				nuevaLinea.PorcentajeIva = lineaPendiente.PorcentajeIva;
				nuevaLinea.PorcentajeRecargo = lineaPendiente.PorcentajeRecargo;
				nuevaLinea.PorcentajeDescuento = lineaPendiente.PorcentajeDescuento;
				nuevaLinea.Linea = pedido.GetLineasDocumento().IndexOf(nuevaLinea);
				nuevaLinea.UnFreeze();
				lineaPendiente.Estado = "D";
			}
			if (pedido != null)
			{
				cDocumento.SaveDocumento(pedido);
			}
			pedido = null;
			// The current document is looked up as a PP document by its own number and closed. The
			// Generate button is only visible for PP.
			pedido = cDocumento.GetDocumentoByCodigo("PP", DocumentoActual.GetCabecera().NumDocumento);
			if (pedido != null)
			{
				pedido.GetCabecera().Estado = "C";
				cDocumento.SaveDocumento(pedido);
			}
			CloseDocumentos();
			CloseAsistente(Clase);
		}

		/// <summary>
		/// Saving rules per kind live in cDocumento.AccionGuardar.
		/// </summary>
		protected void GuardarDocumento()
		{
			cDocumento.AccionGuardar(Clase, DocumentoActual);
		}

		/// <summary>
		/// The third argument is true only for a document created on this screen, when no
		/// DocumentoMaestro was given.
		/// </summary>
		protected void DescartarDocumento()
		{
			if (DocumentoMaestro == null)
			{
				cDocumento.AccionDescartar(Clase, DocumentoActual, true);
			}
			else
			{
				cDocumento.AccionDescartar(Clase, DocumentoActual, false);
			}
		}

		private void CloseAsistente(string clase)
		{
			if (this.OnCloseAsistente != null)
			{
				this.OnCloseAsistente(clase);
			}
		}

		/// <summary>
		/// Stops the scanner and drops the page, the caches, the tariffs and the control
		/// references. Afterwards any call that reaches the grids, the keyboard or the collections
		/// finds them null, so the instance is finished.
		/// </summary>
		protected void CloseDocumentos()
		{
			CloseDevices();
			UnloadDevices();
			pAP = null;
			ResetArticulos();
			ArticulosCollection = null;
			TarifasCollection = null;
			ResetUI();
		}

		/// <summary>
		/// Empties each cached page and then the cache; ArticulosCollection must not be null.
		/// </summary>
		protected void ResetArticulos()
		{
			foreach (ArticulosPage pagina in ArticulosCollection)
			{
				pagina.ArticulosCollection.Clear();
			}
			ArticulosCollection.Clear();
		}

		protected void ResetUI()
		{
			gvFamilias = null;
			gvArticulos = null;
			gvDocumentos = null;
			gvCabecera = null;
			_ContentKeyboardDocumento = null;
			GC.Collect();
		}

		/// <summary>
		/// The "DEL Documento" key, after confirmation, saves the header with Estado "D", empties
		/// the line grid and drops the document, so the next insert starts a new one.
		/// </summary>
		private void _ContentKeyboardDocumento_OnSpecialCharacterPress(object sender, string key)
		{
			string text = key;
			if (text != null && text == "DEL Documento" && DocumentoActual != null)
			{
				bool? flag = new gsAbstractMessage(base.WindowParent)
				{
					Kind = MensajeKind.Custom,
					Message = gsLanguaje.GetLanguajeString("¿Desea descartar el Documento actual?"),
					StackTrace = ""
				}.Run(base.WindowParent);
				if (flag.GetValueOrDefault() && flag.HasValue)
				{
					_ContentKeyboardDocumento.GainFocus();
					DocumentoActual.GetCabecera().Estado = "D";
					cDocumento.SaveDocumento(DocumentoActual);
					gvDocumentos.Freeze();
					while (gvDocumentos.Items.Count > 0)
					{
						gvDocumentos.RemoveItem(gvDocumentos.Items[0]);
					}
					gvDocumentos.UnFreeze();
					DocumentoActual = null;
				}
				else
				{
					_ContentKeyboardDocumento.GainFocus();
				}
			}
		}

		/// <summary>
		/// Clears the screen and drops the document without saving it or changing its state.
		/// </summary>
		public void RemoveCurrentDocumento()
		{
			if (DocumentoActual != null)
			{
				gvDocumentos.Freeze();
				while (gvDocumentos.Items.Count > 0)
				{
					gvDocumentos.RemoveItem(gvDocumentos.Items[0]);
				}
				gvDocumentos.UnFreeze();
				DocumentoActual = null;
			}
		}

		/// <summary>
		/// cDocumento-independent device loader; a null result means no scanner, and every device
		/// method below checks for null first.
		/// </summary>
		public void LoadDevices()
		{
			DeviceSCN = dDevices.LoadDeviceSCN();
			if (DeviceSCN != null)
			{
				DeviceSCN.OnAsyncDataReceived += DeviceSCN_OnAsyncDataReceived;
			}
		}

		public void InitializeDevices()
		{
			if (DeviceSCN != null)
			{
				DeviceSCN.InitAsync();
			}
		}

		/// <summary>
		/// Order used: stop asynchronous reading, detach the handler so no late data arrives, then
		/// close and dispose the port.
		/// </summary>
		public void CloseDevices()
		{
			if (DeviceSCN != null)
			{
				DeviceSCN.CloseAsync();
				DeviceSCN.OnAsyncDataReceived -= DeviceSCN_OnAsyncDataReceived;
				DeviceSCN.ClosePort();
				DeviceSCN.DisposePort();
			}
		}

		public void UnloadDevices()
		{
			DeviceSCN = null;
		}

		/// <summary>
		/// Scanner data may arrive off the UI thread. BeginInvoke queues it on this control's
		/// dispatcher at Background priority, where touching the keyboard and grids is allowed.
		/// </summary>
		private void DeviceSCN_OnAsyncDataReceived(string cadena)
		{
			base.Dispatcher.BeginInvoke(new AsyncDataReceivedDefinition(DeviceSCN_AsyncDataReceived), DispatcherPriority.Background, cadena);
		}

		private void DeviceSCN_AsyncDataReceived(string cadena)
		{
			// The scanned text is appended to whatever is typed, so typing "3*" and then scanning
			// a code inserts 3 units of the scanned article.
			_ContentKeyboardDocumento.SetText(_ContentKeyboardDocumento.GetText() + cadena);
			ProcesarProducto();
		}

		/// <summary>
		/// The main window is disabled while the discount picker is shown; the picker gets this
		/// screen's DataSubscriptors.
		/// </summary>
		public void DescuentoButtonClick(object sender)
		{
			((Window)base.WindowParent).IsEnabled = false;
			cPopup_Descuentos popupDescuentos = new cPopup_Descuentos(base.WindowParent);
			popupDescuentos.CardCaption = gsLanguaje.GetLanguajeString("Seleccionar Descuento");
			popupDescuentos.CardKind = CardKind.Custom;
			popupDescuentos.CardParent = base.WindowParent;
			popupDescuentos.DataSubscriptors = DataSubscriptors;
			popupDescuentos.DescuentoButtonClick += cIF_Sc_DescuentoButtonClick;
			popupDescuentos.CreateLayout("main");
			popupDescuentos.Close();
			popupDescuentos = null;
		}

		/// <summary>
		/// ButtonId 0 applies the chosen footer discount. 1 removes it after confirmation, only
		/// when the document has a client or supplier, and the question is shown over the picker's
		/// window while it is disabled.
		/// </summary>
		private bool cIF_Sc_DescuentoButtonClick(object sender, int ButtonId, string descuento)
		{
			switch (ButtonId)
			{
			case 0:
				if (DocumentoActual != null)
				{
					cDocumento.Cambiar_Descuento_Pie(DocumentoActual, descuento);
				}
				break;
			case 1:
				if (DocumentoActual != null && DocumentoActual.GetCabecera().Analitica != "" && DocumentoActual.GetCabecera().Analitica != null)
				{
					((Window)((cPopup_Descuentos)sender).WindowParent).IsEnabled = false;
					bool? flag = new gsAbstractMessage(((cPopup_Descuentos)sender).WindowParent)
					{
						Kind = MensajeKind.Information,
						Message = gsLanguaje.GetLanguajeString("¿Desea eliminar la asignación del descuento al Documento?."),
						StackTrace = ""
					}.Run(((cPopup_Descuentos)sender).WindowParent);
					if (flag.GetValueOrDefault() && flag.HasValue)
					{
						cDocumento.Eliminar_Descuento_Pie(DocumentoActual);
					}
					((Window)((cPopup_Descuentos)sender).WindowParent).IsEnabled = true;
				}
				break;
			}
			return true;
		}

		/// <summary>
		/// Sets or clears the on-document mark on article buttons. A variant marks its parent's
		/// button instead, and the parent stays marked while any non-deleted line belongs to it.
		/// Example: removing variant V1 of parent P while V2 is still on the document keeps P
		/// marked, since V1 was set to "D" before this call.
		/// </summary>
		private void SetButtonState(string articulo, string perteneceA, bool state)
		{
			if (perteneceA != null && perteneceA != "")
			{
				articulo = perteneceA;
				// DocumentoActual must exist whenever perteneceA is given.
				foreach (gsDocumentoLinea linea in DocumentoActual.GetLineasDocumento())
				{
					if (linea.Estado != "D" && linea.ArticuloPertenece == perteneceA)
					{
						state = true;
					}
				}
			}
			foreach (ArticulosPage pagina in ArticulosCollection)
			{
				foreach (gsGridViewItemArticuloDocumento articulos in pagina.ArticulosCollection)
				{
					// In each page only the first button with this code whose mark differs is
					// changed, so an article shown both in favourites and in its family has both
					// buttons updated.
					if (articulos.ItemCodigo == articulo && articulos.ItemIsOnDocument != state)
					{
						articulos.ItemIsOnDocument = state;
						break;
					}
				}
			}
		}

		public void PrintDocumento()
		{
			cDocumento.PrintDocumento(DocumentoActual, 1);
		}

		/// <summary>
		/// Closed documents and an empty screen ignore the date click. The dialog starts at the
		/// creation date, so FechaCreacion must have a value.
		/// </summary>
		protected void CambioFecha(object sender)
		{
			if (DocumentoActual != null && DocumentoActual.GetCabecera().Estado == "C")
			{
				return;
			}
			if (DocumentoActual != null)
			{
				cDocumentos_CambioFecha cambioFecha = new cDocumentos_CambioFecha(base.WindowParent);
				cambioFecha.CardCaption = gsLanguaje.GetLanguajeString("Modificar fecha del documento");
				cambioFecha.CardKind = CardKind.Custom;
				cambioFecha.CardParent = base.WindowParent;
				cambioFecha.InitialValue = DocumentoActual.GetCabecera().FechaCreacion.Value;
				cambioFecha.CambioFechaButtonClick += cIF_Ti_CambioFechaButtonClick1;
				cambioFecha.CreateLayout("main");
				cambioFecha.Close();
				cambioFecha = null;
			}
		}

		/// <summary>
		/// An accepted dialog replaces the document's creation date; other buttons only restore
		/// focus.
		/// </summary>
		private bool cIF_Ti_CambioFechaButtonClick1(object sender, int ButtonId, DateTime newvalue)
		{
			gsCore.FocusMain();
			_ContentKeyboardDocumento.GainFocus();
			if (ButtonId == 0 && DocumentoActual != null)
			{
				DocumentoActual.GetCabecera().FechaCreacion = newvalue;
			}
			return true;
		}

		/// <summary>
		/// Command "0" prints the document through cDocumento; any other command builds a hidden
		/// grid of the lines, where "1" prints, "2" exports to Excel and "3" exports to PDF.
		/// </summary>
		public void Command_Generic(string command)
		{
			switch (command)
			{
			case "0":
				PrintDocumento();
				break;
			default:
				DoSpecialPrint(command);
				break;
			}
		}

		public void Command_Print(gsAbstractEditGrid gsAG)
		{
			gsAG.Command_Print();
		}

		public void Command_ExportExcel(gsAbstractEditGrid gsAG)
		{
			gsAG.Command_Excel();
		}

		public void Command_ExportPDF(gsAbstractEditGrid gsAG)
		{
			gsAG.Command_PDF();
		}

		private void DoSpecialPrint(string command)
		{
			if (Clase == "IN")
			{
				DoSpecialPrintINV(command);
			}
			else
			{
				DoSpecialPrintNOINV(command);
			}
		}

		/// <summary>
		/// Builds a temporary "tmp" data source and a hidden grid, with sums on the gross total and
		/// total columns, runs the command and then removes everything, so the next call can add
		/// "tmp" again.
		/// </summary>
		private void DoSpecialPrintNOINV(string command)
		{
			QueryAdd("tmp", "", "internal");
			GetDataSourceFindById("tmp").ActivateDataConnection(false);
			CreateCustomTable(GetDataSourceFindById("tmp"));
			Comp_Any_ToTable();
			gsAbstractEditGrid grid = new gsAbstractEditGrid(base.Parent);
			grid.Top = 1.0;
			grid.Left = 1.0;
			grid.Width = 1000.0;
			grid.Height = 500.0;
			grid.Caption = "";
			grid.AbstractBinding = GetDataSourceFindById("tmp").DatabaseTable.BindingSource;
			grid.AllowGroup = false;
			grid.AllowEdit = false;
			grid.Editor = null;
			grid.ParentWindow = base.WindowParent;
			grid.Visible = false;
			grid.CreateComponent();
			FieldAdd("tmp", "Articulo", "DM_CODIGO_50", false, false);
			FieldAdd("tmp", "Nombre", "DM_NOMBRE_60", false, false);
			FieldAdd("tmp", "Unidades", "DM_NUMERIC_3DEC", false, false);
			FieldAdd("tmp", "Precio_Unitario", "DM_MONEY", false, false);
			FieldAdd("tmp", "Total_Bruto", "DM_MONEY", false, false);
			FieldAdd("tmp", "Descuento", "DM_MONEY", false, false);
			FieldAdd("tmp", "Total", "DM_MONEY", false, false);
			EditorAdd("tmp", EditorKindEnum.Text, "Ed_Articulo", null, 50, 170, 120, 0, gsLanguaje.GetLanguajeString("Artículo"), GetDataSourceFindById("tmp").FieldCollectionFindByName("Articulo"), "DM_CODIGO_50", true);
			EditorAdd("tmp", EditorKindEnum.Text, "Ed_Nombre", null, 50, 210, 200, 0, gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("tmp").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60", true);
			EditorAdd("tmp", EditorKindEnum.Text, "Ed_Unidades", null, 50, 210, 90, 0, gsLanguaje.GetLanguajeString("Unidades"), GetDataSourceFindById("tmp").FieldCollectionFindByName("Unidades"), "DM_NUMERIC_3DEC", true);
			EditorAdd("tmp", EditorKindEnum.Text, "Ed_Precio_Unitario", null, 50, 210, 90, 0, gsLanguaje.GetLanguajeString("Precio Un."), GetDataSourceFindById("tmp").FieldCollectionFindByName("Precio_Unitario"), "DM_MONEY", true);
			EditorAdd("tmp", EditorKindEnum.Text, "Ed_Total_Bruto", null, 50, 210, 90, 0, gsLanguaje.GetLanguajeString("Total Bruto"), GetDataSourceFindById("tmp").FieldCollectionFindByName("Total_Bruto"), "DM_MONEY", true);
			EditorAdd("tmp", EditorKindEnum.Text, "Ed_Descuento", null, 50, 210, 90, 0, gsLanguaje.GetLanguajeString("Descuento"), GetDataSourceFindById("tmp").FieldCollectionFindByName("Descuento"), "DM_MONEY", true);
			EditorAdd("tmp", EditorKindEnum.Text, "Ed_Total", null, 50, 210, 90, 0, gsLanguaje.GetLanguajeString("Total"), GetDataSourceFindById("tmp").FieldCollectionFindByName("Total"), "DM_MONEY", true);
			GetDataViewFindById("tmp").EditorCollectionFindByName("Ed_Total_Bruto").ColumnOperationKind = pellaVo.Persistence.gsEditor.ColumnOperationKindEnum.Sum;
			GetDataViewFindById("tmp").EditorCollectionFindByName("Ed_Total_Bruto").ColumnOperationLiteral = "";
			GetDataViewFindById("tmp").EditorCollectionFindByName("Ed_Total").ColumnOperationKind = pellaVo.Persistence.gsEditor.ColumnOperationKindEnum.Sum;
			GetDataViewFindById("tmp").EditorCollectionFindByName("Ed_Total").ColumnOperationLiteral = "";
			grid.AddColumn(GetDataViewFindById("tmp").EditorCollectionFindByName("Ed_Articulo"));
			grid.AddColumn(GetDataViewFindById("tmp").EditorCollectionFindByName("Ed_Nombre"));
			grid.AddColumn(GetDataViewFindById("tmp").EditorCollectionFindByName("Ed_Unidades"));
			grid.AddColumn(GetDataViewFindById("tmp").EditorCollectionFindByName("Ed_Precio_Unitario"));
			grid.AddColumn(GetDataViewFindById("tmp").EditorCollectionFindByName("Ed_Total_Bruto"));
			grid.AddColumn(GetDataViewFindById("tmp").EditorCollectionFindByName("Ed_Descuento"));
			grid.AddColumn(GetDataViewFindById("tmp").EditorCollectionFindByName("Ed_Total"));
			grid.DataSource = GetDataSourceFindById("tmp").DatabaseTable.DataSource;
			grid.DoNow();
			switch (command)
			{
			case "1":
				Command_Print(grid);
				break;
			case "2":
				Command_ExportExcel(grid);
				break;
			case "3":
				Command_ExportPDF(grid);
				break;
			}
			grid.Dispose();
			grid = null;
			GetDataViewFindById("tmp").EditorCollection.Clear();
			GetDataSourceFindById("tmp").FieldCollection.Clear();
			GetDataSourceFindById("tmp").CloseDataConnection();
			GetDataSourceFindById("tmp").Destroy();
			base.DataSources.Remove(GetDataSourceFindById("tmp"));
		}

		/// <summary>
		/// Replaces the temporary table's schema with seven columns: two non-null text columns,
		/// then five decimal columns. Errors are shown in a message box instead of being thrown.
		/// </summary>
		protected void CreateCustomTable(gsGenericDataSource ds)
		{
			try
			{
				TTable_comp_any = ds.DatabaseTable.BindingSource.TheDataTable;
				TTable_comp_any.Rows.Clear();
				TTable_comp_any.Columns.Clear();
				DataColumn dataColumn = new DataColumn();
				dataColumn.Caption = gsLanguaje.GetLanguajeString("Artículo");
				dataColumn.ColumnName = "Articulo";
				dataColumn.AllowDBNull = false;
				dataColumn.ColumnMapping = MappingType.Hidden;
				dataColumn.Unique = false;
				TTable_comp_any.Columns.Add(dataColumn);
				dataColumn = new DataColumn();
				dataColumn.Caption = gsLanguaje.GetLanguajeString("Nombre");
				dataColumn.ColumnName = "Nombre";
				dataColumn.AllowDBNull = false;
				dataColumn.ColumnMapping = MappingType.Hidden;
				dataColumn.Unique = false;
				TTable_comp_any.Columns.Add(dataColumn);
				dataColumn = new DataColumn();
				dataColumn.Caption = gsLanguaje.GetLanguajeString("Unidades");
				dataColumn.ColumnName = "Unidades";
				dataColumn.AllowDBNull = true;
				dataColumn.ColumnMapping = MappingType.Hidden;
				dataColumn.DataType = Type.GetType("System.Decimal");
				TTable_comp_any.Columns.Add(dataColumn);
				dataColumn = new DataColumn();
				dataColumn.Caption = gsLanguaje.GetLanguajeString("Precio Unitario");
				dataColumn.ColumnName = "Precio_Unitario";
				dataColumn.AllowDBNull = true;
				dataColumn.ColumnMapping = MappingType.Hidden;
				dataColumn.DataType = Type.GetType("System.Decimal");
				TTable_comp_any.Columns.Add(dataColumn);
				dataColumn = new DataColumn();
				dataColumn.Caption = gsLanguaje.GetLanguajeString("Total Bruto");
				dataColumn.ColumnName = "Total_Bruto";
				dataColumn.AllowDBNull = true;
				dataColumn.ColumnMapping = MappingType.Hidden;
				dataColumn.DataType = Type.GetType("System.Decimal");
				TTable_comp_any.Columns.Add(dataColumn);
				dataColumn = new DataColumn();
				dataColumn.Caption = gsLanguaje.GetLanguajeString("Descuento");
				dataColumn.ColumnName = "Descuento";
				dataColumn.AllowDBNull = true;
				dataColumn.ColumnMapping = MappingType.Hidden;
				dataColumn.DataType = Type.GetType("System.Decimal");
				TTable_comp_any.Columns.Add(dataColumn);
				dataColumn = new DataColumn();
				dataColumn.Caption = gsLanguaje.GetLanguajeString("Total");
				dataColumn.ColumnName = "Total";
				dataColumn.AllowDBNull = true;
				dataColumn.ColumnMapping = MappingType.Hidden;
				dataColumn.DataType = Type.GetType("System.Decimal");
				TTable_comp_any.Columns.Add(dataColumn);
			}
			catch (Exception ex)
			{
				new gsAbstractMessage(null)
				{
					Kind = MensajeKind.Error,
					Message = ex.Message,
					StackTrace = ex.StackTrace
				}.Run(null);
			}
		}

		/// <summary>
		/// Adds one row per line with units. Example: 3 units at 2.00 with ImporteTotal 5.40 gives
		/// Total_Bruto 6.00, Descuento -0.60 and Total 5.40, so the discount shows as a negative
		/// amount.
		/// </summary>
		protected void Comp_Any_ToTable()
		{
			try
			{
				TTable_comp_any.Rows.Clear();
				foreach (gsDocumentoLinea linea in DocumentoActual.GetLineasDocumento())
				{
					if (linea.Unidades != 0m)
					{
						DataRow dataRow = TTable_comp_any.NewRow();
						dataRow.SetField("Articulo", linea.CodigoArticulo);
						dataRow.SetField("Nombre", linea.NombreArticulo);
						dataRow.SetField("Unidades", linea.Unidades);
						dataRow.SetField("Precio_Unitario", linea.ImporteArticulo);
						dataRow.SetField("Total_Bruto", linea.Unidades * linea.ImporteArticulo);
						dataRow.SetField("Descuento", linea.ImporteTotal - linea.Unidades * linea.ImporteArticulo);
						dataRow.SetField("Total", linea.ImporteTotal);
						TTable_comp_any.Rows.Add(dataRow);
					}
				}
			}
			catch (Exception ex)
			{
				new gsAbstractMessage(null)
				{
					Kind = MensajeKind.Error,
					Message = ex.Message,
					StackTrace = ex.StackTrace
				}.Run(null);
			}
		}

		/// <summary>
		/// Inventory version of the hidden-grid export, comparing counted units with the stock
		/// recorded before the inventory date and summing the three total columns.
		/// </summary>
		private void DoSpecialPrintINV(string command)
		{
			QueryAdd("tmp", "", "internal");
			GetDataSourceFindById("tmp").ActivateDataConnection(false);
			CreateCustomTableINV(GetDataSourceFindById("tmp"));
			Comp_Any_ToTableINV();
			gsAbstractEditGrid grid = new gsAbstractEditGrid(base.Parent);
			grid.Top = 1.0;
			grid.Left = 1.0;
			grid.Width = 1000.0;
			grid.Height = 500.0;
			grid.Caption = "";
			grid.AbstractBinding = GetDataSourceFindById("tmp").DatabaseTable.BindingSource;
			grid.AllowGroup = false;
			grid.AllowEdit = false;
			grid.Editor = null;
			grid.ParentWindow = base.WindowParent;
			grid.Visible = false;
			grid.CreateComponent();
			FieldAdd("tmp", "Articulo", "DM_CODIGO_50", false, false);
			FieldAdd("tmp", "Nombre", "DM_NOMBRE_60", false, false);
			FieldAdd("tmp", "UnidadesInventario", "DM_NUMERIC_3DEC", false, false);
			FieldAdd("tmp", "CosteUnitario", "DM_MONEY", false, false);
			FieldAdd("tmp", "TotalInventario", "DM_MONEY", false, false);
			FieldAdd("tmp", "UnidadesAnteriores", "DM_NUMERIC_3DEC", false, false);
			FieldAdd("tmp", "TotalAnteriores", "DM_MONEY", false, false);
			FieldAdd("tmp", "UnidadesDiferencia", "DM_NUMERIC_3DEC", false, false);
			FieldAdd("tmp", "TotalDiferencia", "DM_MONEY", false, false);
			EditorAdd("tmp", EditorKindEnum.Text, "Ed_Articulo", null, 50, 170, 120, 0, gsLanguaje.GetLanguajeString("Artículo"), GetDataSourceFindById("tmp").FieldCollectionFindByName("Articulo"), "DM_CODIGO_50", true);
			EditorAdd("tmp", EditorKindEnum.Text, "Ed_Nombre", null, 50, 210, 200, 0, gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("tmp").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60", true);
			EditorAdd("tmp", EditorKindEnum.Text, "Ed_UnidadesInventario", null, 50, 210, 90, 0, gsLanguaje.GetLanguajeString("Ud. Inv."), GetDataSourceFindById("tmp").FieldCollectionFindByName("UnidadesInventario"), "DM_NUMERIC_3DEC", true);
			EditorAdd("tmp", EditorKindEnum.Text, "Ed_CosteUnitario", null, 50, 210, 90, 0, gsLanguaje.GetLanguajeString("Coste Ud."), GetDataSourceFindById("tmp").FieldCollectionFindByName("CosteUnitario"), "DM_MONEY", true);
			EditorAdd("tmp", EditorKindEnum.Text, "Ed_TotalInventario", null, 50, 210, 90, 0, gsLanguaje.GetLanguajeString("Total Inv."), GetDataSourceFindById("tmp").FieldCollectionFindByName("TotalInventario"), "DM_MONEY", true);
			EditorAdd("tmp", EditorKindEnum.Text, "Ed_UnidadesAnteriores", null, 50, 210, 90, 0, gsLanguaje.GetLanguajeString("Ud. Ant."), GetDataSourceFindById("tmp").FieldCollectionFindByName("UnidadesAnteriores"), "DM_NUMERIC_3DEC", true);
			EditorAdd("tmp", EditorKindEnum.Text, "Ed_TotalAnteriores", null, 50, 210, 90, 0, gsLanguaje.GetLanguajeString("Total Ant."), GetDataSourceFindById("tmp").FieldCollectionFindByName("TotalAnteriores"), "DM_MONEY", true);
			EditorAdd("tmp", EditorKindEnum.Text, "Ed_UnidadesDiferencia", null, 50, 210, 90, 0, gsLanguaje.GetLanguajeString("Ud. Dif."), GetDataSourceFindById("tmp").FieldCollectionFindByName("UnidadesDiferencia"), "DM_NUMERIC_3DEC", true);
			EditorAdd("tmp", EditorKindEnum.Text, "Ed_TotalDiferencia", null, 50, 210, 90, 0, gsLanguaje.GetLanguajeString("Total Dif."), GetDataSourceFindById("tmp").FieldCollectionFindByName("TotalDiferencia"), "DM_MONEY", true);
			GetDataViewFindById("tmp").EditorCollectionFindByName("Ed_TotalInventario").ColumnOperationKind = pellaVo.Persistence.gsEditor.ColumnOperationKindEnum.Sum;
			GetDataViewFindById("tmp").EditorCollectionFindByName("Ed_TotalInventario").ColumnOperationLiteral = "";
			GetDataViewFindById("tmp").EditorCollectionFindByName("Ed_TotalAnteriores").ColumnOperationKind = pellaVo.Persistence.gsEditor.ColumnOperationKindEnum.Sum;
			GetDataViewFindById("tmp").EditorCollectionFindByName("Ed_TotalAnteriores").ColumnOperationLiteral = "";
			GetDataViewFindById("tmp").EditorCollectionFindByName("Ed_TotalDiferencia").ColumnOperationKind = pellaVo.Persistence.gsEditor.ColumnOperationKindEnum.Sum;
			GetDataViewFindById("tmp").EditorCollectionFindByName("Ed_TotalDiferencia").ColumnOperationLiteral = "";
			grid.AddColumn(GetDataViewFindById("tmp").EditorCollectionFindByName("Ed_Articulo"));
			grid.AddColumn(GetDataViewFindById("tmp").EditorCollectionFindByName("Ed_Nombre"));
			grid.AddColumn(GetDataViewFindById("tmp").EditorCollectionFindByName("Ed_UnidadesInventario"));
			grid.AddColumn(GetDataViewFindById("tmp").EditorCollectionFindByName("Ed_CosteUnitario"));
			grid.AddColumn(GetDataViewFindById("tmp").EditorCollectionFindByName("Ed_TotalInventario"));
			grid.AddColumn(GetDataViewFindById("tmp").EditorCollectionFindByName("Ed_UnidadesAnteriores"));
			grid.AddColumn(GetDataViewFindById("tmp").EditorCollectionFindByName("Ed_TotalAnteriores"));
			grid.AddColumn(GetDataViewFindById("tmp").EditorCollectionFindByName("Ed_UnidadesDiferencia"));
			grid.AddColumn(GetDataViewFindById("tmp").EditorCollectionFindByName("Ed_TotalDiferencia"));
			grid.DataSource = GetDataSourceFindById("tmp").DatabaseTable.DataSource;
			grid.DoNow();
			switch (command)
			{
			case "1":
				Command_Print(grid);
				break;
			case "2":
				Command_ExportExcel(grid);
				break;
			case "3":
				Command_ExportPDF(grid);
				break;
			}
			grid.Dispose();
			grid = null;
			GetDataViewFindById("tmp").EditorCollection.Clear();
			GetDataSourceFindById("tmp").FieldCollection.Clear();
			GetDataSourceFindById("tmp").CloseDataConnection();
			GetDataSourceFindById("tmp").Destroy();
			base.DataSources.Remove(GetDataSourceFindById("tmp"));
		}

		/// <summary>
		/// Inventory schema: article and name, then seven decimal columns for counted, previous and
		/// difference figures.
		/// </summary>
		protected void CreateCustomTableINV(gsGenericDataSource ds)
		{
			try
			{
				TTable_comp_any = ds.DatabaseTable.BindingSource.TheDataTable;
				TTable_comp_any.Rows.Clear();
				TTable_comp_any.Columns.Clear();
				DataColumn dataColumn = new DataColumn();
				dataColumn.Caption = gsLanguaje.GetLanguajeString("Artículo");
				dataColumn.ColumnName = "Articulo";
				dataColumn.AllowDBNull = false;
				dataColumn.ColumnMapping = MappingType.Hidden;
				dataColumn.Unique = false;
				TTable_comp_any.Columns.Add(dataColumn);
				dataColumn = new DataColumn();
				dataColumn.Caption = gsLanguaje.GetLanguajeString("Nombre");
				dataColumn.ColumnName = "Nombre";
				dataColumn.AllowDBNull = false;
				dataColumn.ColumnMapping = MappingType.Hidden;
				dataColumn.Unique = false;
				TTable_comp_any.Columns.Add(dataColumn);
				dataColumn = new DataColumn();
				dataColumn.Caption = gsLanguaje.GetLanguajeString("Unidades Inventario");
				dataColumn.ColumnName = "UnidadesInventario";
				dataColumn.AllowDBNull = true;
				dataColumn.ColumnMapping = MappingType.Hidden;
				dataColumn.DataType = Type.GetType("System.Decimal");
				TTable_comp_any.Columns.Add(dataColumn);
				dataColumn = new DataColumn();
				dataColumn.Caption = gsLanguaje.GetLanguajeString("coste Unitario");
				dataColumn.ColumnName = "CosteUnitario";
				dataColumn.AllowDBNull = true;
				dataColumn.ColumnMapping = MappingType.Hidden;
				dataColumn.DataType = Type.GetType("System.Decimal");
				TTable_comp_any.Columns.Add(dataColumn);
				dataColumn = new DataColumn();
				dataColumn.Caption = gsLanguaje.GetLanguajeString("Total Inventario");
				dataColumn.ColumnName = "TotalInventario";
				dataColumn.AllowDBNull = true;
				dataColumn.ColumnMapping = MappingType.Hidden;
				dataColumn.DataType = Type.GetType("System.Decimal");
				TTable_comp_any.Columns.Add(dataColumn);
				dataColumn = new DataColumn();
				dataColumn.Caption = gsLanguaje.GetLanguajeString("Unidades Anteriores");
				dataColumn.ColumnName = "UnidadesAnteriores";
				dataColumn.AllowDBNull = true;
				dataColumn.ColumnMapping = MappingType.Hidden;
				dataColumn.DataType = Type.GetType("System.Decimal");
				TTable_comp_any.Columns.Add(dataColumn);
				dataColumn = new DataColumn();
				dataColumn.Caption = gsLanguaje.GetLanguajeString("Total Anteriores");
				dataColumn.ColumnName = "TotalAnteriores";
				dataColumn.AllowDBNull = true;
				dataColumn.ColumnMapping = MappingType.Hidden;
				dataColumn.DataType = Type.GetType("System.Decimal");
				TTable_comp_any.Columns.Add(dataColumn);
				dataColumn = new DataColumn();
				dataColumn.Caption = gsLanguaje.GetLanguajeString("Unidades Diferencia");
				dataColumn.ColumnName = "UnidadesDiferencia";
				dataColumn.AllowDBNull = true;
				dataColumn.ColumnMapping = MappingType.Hidden;
				dataColumn.DataType = Type.GetType("System.Decimal");
				TTable_comp_any.Columns.Add(dataColumn);
				dataColumn = new DataColumn();
				dataColumn.Caption = gsLanguaje.GetLanguajeString("Total Diferencia");
				dataColumn.ColumnName = "TotalDiferencia";
				dataColumn.AllowDBNull = true;
				dataColumn.ColumnMapping = MappingType.Hidden;
				dataColumn.DataType = Type.GetType("System.Decimal");
				TTable_comp_any.Columns.Add(dataColumn);
			}
			catch (Exception ex)
			{
				new gsAbstractMessage(null)
				{
					Kind = MensajeKind.Error,
					Message = ex.Message,
					StackTrace = ex.StackTrace
				}.Run(null);
			}
		}

		/// <summary>
		/// The unit cost is the value cDocumento.GetImporteArticulo returns for an empty tariff
		/// code and kind "PP". Example: 10 counted, 12 in stock before the inventory date, and a
		/// cost of 1.50 give totals of 15.00 and 18.00, a unit difference of -2 and a total
		/// difference of -3.00.
		/// </summary>
		protected void Comp_Any_ToTableINV()
		{
			try
			{
				TTable_comp_any.Rows.Clear();
				foreach (gsDocumentoLinea linea in DocumentoActual.GetLineasDocumento())
				{
					if (!(linea.Unidades != 0m))
					{
						continue;
					}
					DataRow dataRow = TTable_comp_any.NewRow();
					decimal importeArticulo = cDocumento.GetImporteArticulo("", linea.CodigoArticulo, "PP");
					dataRow.SetField("Articulo", linea.CodigoArticulo);
					dataRow.SetField("Nombre", linea.NombreArticulo);
					dataRow.SetField("UnidadesInventario", linea.Unidades);
					dataRow.SetField("CosteUnitario", importeArticulo);
					dataRow.SetField("TotalInventario", linea.Unidades * importeArticulo);
					// The previous stock is taken as of the document's creation date, so
					// FechaCreacion must have a value.
					dataRow.SetField("UnidadesAnteriores", cDocumento.GetStockAntesInventario(linea.CodigoArticulo, DocumentoActual.GetCabecera().FechaCreacion.Value));
					dataRow.SetField("TotalAnteriores", dataRow.Field<decimal>("UnidadesAnteriores") * importeArticulo);
					dataRow.SetField("UnidadesDiferencia", dataRow.Field<decimal>("UnidadesInventario") - dataRow.Field<decimal>("UnidadesAnteriores"));
					dataRow.SetField("TotalDiferencia", dataRow.Field<decimal>("TotalInventario") - dataRow.Field<decimal>("totalAnteriores"));
					TTable_comp_any.Rows.Add(dataRow);
				}
			}
			catch (Exception ex)
			{
				new gsAbstractMessage(null)
				{
					Kind = MensajeKind.Error,
					Message = ex.Message,
					StackTrace = ex.StackTrace
				}.Run(null);
			}
		}
	}
}
