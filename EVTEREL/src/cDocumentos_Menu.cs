/*
 * Builds the document-selection page: a tab menu with purchase, sales and stock pages, each
 * holding separators, sub-menus and buttons. A button click is passed on to whoever subscribes to
 * OnMenuItemClick. The constructor places a pAsistentePage in the host canvas. CreateLayout
 * creates the gsTabMenu and then fills it, and ReconfigureActions runs last because it finds pages
 * and items by their codes. Each button's code is the integer value of a pDocumentos.Fichas member
 * written as a string, which is what subscribers receive.
 */
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.WPF;
using System.Windows.Controls;
using gsCore = pellaVo.WPF.gsCore;

namespace EVTEREL
{
  public class cDocumentos_Menu : gsGenericData
  {
    public pAsistentePage pAP;
    private gsTabMenu gvMenu;
    /// <summary>
    /// creationOrder numbers the menu pages across the whole menu, while elementOrder numbers the
    /// items within one page and is reset to 0 before each page is filled.
    /// </summary>
    private int creationOrder = 0;
    private int elementOrder = 0;

    public cDocumentos_Menu(object theParent)
      : base(null)
    {
      pAP = new pAsistentePage();
      pAP.BeginInit();
      pAP.Caption = pellaVo.gsLanguaje.GetLanguajeString("Documentos");
      pAP.FrameOwner = (Canvas)theParent;
      pAP.EndInit();
      this.Parent = pAP._ContentCanvas;
      ((Canvas)theParent).Children.Clear();
      ((Canvas)theParent).Children.Add(pAP);
      this.gsGenericDataKind = pellaVo.gsEnum.gsGenericDataKindEnum.Grid;
      this.HelpCaption = "Ayuda - Selección de documentos";
      this.HelpMessage = "HELPSELECCIONDEDOCUMENTOS";
    }
    public override bool? CreateLayout(string id)
    {
      this.CreateComponents();
      this.FillMenuComponent();
      return true;
    }
    protected void CreateComponents()
    {
      this.gvMenu = new gsTabMenu();
      this.gvMenu.BeginInit();

      this.gvMenu.Top = 90;
      this.gvMenu.Left = 20;
      this.gvMenu.Width = 984;
      this.gvMenu.Height = 510;
      this.gvMenu.Parent = this.Parent;
      this.gvMenu.ParentWindow = this.WindowParent;
      this.gvMenu.EndInit();
      // The click handler is attached after EndInit; this class takes no action on clicks itself
      // and only forwards them.
      this.gvMenu.OnMenuItemClick += new gsTabMenu.MenuItemClickHandler(gvMenu_OnMenuItemClick);
    }
    protected void FillMenuComponent()
    {
      // Pages are numbered 0, 1 and 2 in the order they are added: MP_COMPRAS, MP_VENTAS,
      // MP_INVENTARIOS.
      gsTabMenuPage tbpage = this.gvMenu.AddMenuPage(this.creationOrder++, "MP_COMPRAS", "Documentos de Compra", true);
      this.elementOrder = 0;

      // Item codes such as SEP_1 and MEN_1 repeat on other pages, so they are distinct only within
      // a page.
      tbpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMSEPARATOR, this.elementOrder++, "SEP_1", "Pedidos", null, true, 0);
      tbpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMMENU, this.elementOrder++, "MEN_1", "", null, true, 2);
      // Casting the enum member to int and then to string gives a button code that a subscriber
      // can parse back into pDocumentos.Fichas.
      tbpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, this.elementOrder++, ((int)pDocumentos.Fichas.ListaDocumentosPP).ToString(), "Propuestas de Pedido", gsCore.Menu_Articulos, true, 0);
      tbpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, this.elementOrder++, ((int)pDocumentos.Fichas.ListaDocumentosPC).ToString(), "Pedidos de Compras", gsCore.Menu_Articulos, true, 0);
      

      tbpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMSEPARATOR, this.elementOrder++, "SEP_2", "Albaranes", null, true, 0);
      tbpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMMENU, this.elementOrder++, "MEN_2", "", null, true, 1);
      
      tbpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, this.elementOrder++, ((int)pDocumentos.Fichas.ListaDocumentosAC).ToString(), "Albaranes de Compra", gsCore.Menu_Articulos, true, 0);


      tbpage = this.gvMenu.AddMenuPage(this.creationOrder++, "MP_VENTAS", "Documentos de Venta", true);
      this.elementOrder = 0;
      tbpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMSEPARATOR, this.elementOrder++, "SEP_1", "Albaranes", null, true, 0);
      tbpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMMENU, this.elementOrder++, "MEN_1", "", null, true, 1);
      tbpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, this.elementOrder++, ((int)pDocumentos.Fichas.ListaDocumentosAV).ToString(), "Albaranes de Venta", gsCore.Menu_Articulos, true, 0);
      

      tbpage = this.gvMenu.AddMenuPage(this.creationOrder++, "MP_INVENTARIOS", "Documentos de Stocks", true);
      this.elementOrder = 0;
      tbpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMSEPARATOR, this.elementOrder++, "SEP_1", "Inventarios", null, true, 0);
      tbpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMMENU, this.elementOrder++, "MEN_1", "", null, true, 4);
      tbpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, this.elementOrder++, ((int)pDocumentos.Fichas.ListaDocumentosIN).ToString(), "Inventario", gsCore.Menu_Articulos, true, 0);
      tbpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, this.elementOrder++, ((int)pDocumentos.Fichas.ListadoStock).ToString(), "Listado de Stock", gsCore.Menu_Tarifas, true, 0);
      tbpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, this.elementOrder++, ((int)pDocumentos.Fichas.MovimientosStock).ToString(), "Movimientos Stock", gsCore.Menu_Tarifas, true, 0);
      tbpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, this.elementOrder++, ((int)pDocumentos.Fichas.StockMinimo).ToString(), "Stock bajo Mínimos", gsCore.Menu_Tarifas, true, 0);

      // Must come after all pages are added, since it looks pages and items up by code.
      ReconfigureActions();

      // MP_COMPRAS is the page shown first, and ReconfigureActions never disables it.
      this.gvMenu.ShowMenuPage("MP_COMPRAS");

    }

    void gvMenu_OnMenuItemClick(object sender, string ButtonCodigo)
    {
      
      // With no subscriber, the click is ignored.
      if (this.OnMenuItemClick != null)
      {
        this.OnMenuItemClick(sender, ButtonCodigo);
        
      }
    }
    public delegate void MenuItemClickHandler(object sender, string ButtonCodigo);
    /// <summary>
    /// Raised with the code of the clicked item, passed on unchanged from the tab menu.
    /// </summary>
    public event MenuItemClickHandler OnMenuItemClick;
    /// <summary>
    /// MP_VENTAS is always disabled and MP_INVENTARIOS is enabled; when cCore._Version is 0, the
    /// stock page is disabled too, along with the items whose codes are "1" and "2".
    /// </summary>
    public void ReconfigureActions() 
    {
      ((pellaVo.WPF.gsTabMenu)this.gvMenu).MenuPageFindByCodigo("MP_VENTAS").Enabled = false;
      ((pellaVo.WPF.gsTabMenu)this.gvMenu).MenuPageFindByCodigo("MP_INVENTARIOS").Enabled = true;
      if (EVTEREL.cCore._Version == 0) 
      {
        ((pellaVo.WPF.gsTabMenu)this.gvMenu).MenuPageFindByCodigo("MP_INVENTARIOS").Enabled = false;
        ((pellaVo.WPF.gsTabMenu)this.gvMenu).MenuItemFindByCodigo(2.ToString()).Enabled = false;
        ((pellaVo.WPF.gsTabMenu)this.gvMenu).MenuItemFindByCodigo(1.ToString()).Enabled = false;
        
      }
    }
  }
}
