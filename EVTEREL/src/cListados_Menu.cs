/*
 * Builds the reports screen as a host page containing a tabbed menu. Each menu button stands for
 * one report and is forwarded to subscribers as a string code. The constructor puts a captioned
 * pAsistentePage into the caller's canvas and sets that page's content canvas as this object's
 * Parent. CreateLayout then creates the gsTabMenu in that content canvas and fills four pages. For
 * the BASIC version it disables the advanced statistics page, and it opens on the first page. The
 * constructor has to run before CreateLayout, and the menu has to exist before it is filled or
 * reconfigured.
 */
using pellaVo;

namespace EVTEREL
{
    public class cListados_Menu:pellaVo.Data.gsGenericData
    {
        /// <summary>
        /// Host page that the constructor places in the caller's canvas. Its content canvas is
        /// where every control built later is placed.
        /// </summary>
        public pAsistentePage pAP;
        /// <summary>
        /// Stays null until CreateComponents runs, so FillMenuComponent and ReconfigureActions only
        /// work after CreateLayout.
        /// </summary>
        pellaVo.WPF.gsTabMenu gvMenu;

        /// <summary>
        /// ButtonCodigo is the code string of the clicked item, for example
        /// ((int)pListados.Fichas.Familias).ToString().
        /// </summary>
        public delegate void MenuItemClickHandler(object sender, string ButtonCodigo);
        /// <summary>
        /// Raised once for each menu click, with the sender that gsTabMenu passed in.
        /// </summary>
        public event MenuItemClickHandler OnMenuItemClick;

        /// <summary>
        /// theParent has to be a Canvas. The as-casts below give null for any other object, and the
        /// Children calls would then throw.
        /// </summary>
        public cListados_Menu(object theParent)
            : base(null)
        {
            // The BeginInit/EndInit pair brackets the property setup, so the caption and frame
            // owner are in place together.
            pAP = new pAsistentePage();
            pAP.BeginInit();
                pAP.Caption = gsLanguaje.GetLanguajeString("Listados / Informes");
                pAP.FrameOwner = theParent as System.Windows.Controls.Canvas;
            pAP.EndInit();
            // Later controls take this.Parent as their parent (see CreateComponents), so they end
            // up inside the page's content area rather than directly in theParent.
            this.Parent = pAP._ContentCanvas;
            //            
            (theParent as System.Windows.Controls.Canvas).Children.Clear();
            (theParent as System.Windows.Controls.Canvas).Children.Add(pAP);
            //
            gsGenericDataKind = gsEnum.gsGenericDataKindEnum.Grid;
            //
            this.HelpCaption = "Ayuda - Listados e Informes";
            this.HelpMessage = "HELPLISTADOS";
        }

        /// <summary>
        /// Builds the menu and then fills it; that order is required because FillMenuComponent
        /// works on gvMenu. It ignores id and always returns true.
        /// </summary>
        public override bool? CreateLayout(string id)
        {
            CreateComponents();
            FillMenuComponent();
            return true;
        }

        /// <summary>
        /// Places the menu at 20,90 with a size of 984x510 inside the page content canvas. It then
        /// subscribes to the menu's clicks so they reach gvMenu_OnMenuItemClick.
        /// </summary>
        protected void CreateComponents()
        {
            gvMenu = new pellaVo.WPF.gsTabMenu();
            gvMenu.BeginInit();
                gvMenu.Top = 90;
                gvMenu.Left = 20;
                gvMenu.Width = 984;
                gvMenu.Height = 510;
                // Must come after the constructor has set this.Parent to the page's content
                // canvas.
                gvMenu.Parent = this.Parent;
                gvMenu.ParentWindow = this.WindowParent;
            gvMenu.EndInit();
            //
            gvMenu.OnMenuItemClick += new pellaVo.WPF.gsTabMenu.MenuItemClickHandler(gvMenu_OnMenuItemClick);
        }

        /// <summary>
        /// Adds the four pages with indexes 0 to 3. Each page code is the name that ShowMenuPage
        /// and MenuPageFindByCodigo look up.
        /// </summary>
        protected void FillMenuComponent()
        {
            // Each page follows the same pattern: a heading separator at position 0, a button group
            // at 1 with its number of buttons, then buttons from position 2 up. Item
            // codes only need to be unique within a page, which is why "SEP_1" and "MEN_1" repeat
            // across pages.
            pellaVo.WPF.gsTabMenuPage mpage = gvMenu.AddMenuPage(0, "MP_LISTADOS", "Listado de Mantenimientos", true);
                // The heading text repeats the page caption.
                mpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMSEPARATOR, 0, "SEP_1", "Listado de Mantenimientos", null, true, 0);
            // The count after the group matches the buttons that follow it. Here 4 gives positions
            // 2 to 5.
            mpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMMENU, 1, "MEN_1", "", null, true, 4);
                // A button's code is its pListados.Fichas number and is what the click event passes on. Its
                // last argument is 0, whereas group items carry their number of buttons there.
                mpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 2, ((int)pListados.Fichas.Familias).ToString(), "Familias", pellaVo.WPF.gsCore.Menu_Tarifas, true, 0);
                mpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 3, ((int)pListados.Fichas.Articulos).ToString(), "Artículos", pellaVo.WPF.gsCore.Menu_Tarifas, true, 0);
                mpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 4, ((int)pListados.Fichas.Clientes).ToString(), "Clientes", pellaVo.WPF.gsCore.Menu_Tarifas, true, 0);
                mpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 5, ((int)pListados.Fichas.Proveedores).ToString(), "Proveedores", pellaVo.WPF.gsCore.Menu_Tarifas, true, 0);
            // A page can hold more than one heading and group. This second pair continues at
            // positions 6 and 7, so its single button sits at 8.
            mpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMSEPARATOR, 6, "SEP_2", "Tarifas", null, true, 0);
            mpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMMENU, 7, "MEN_2", "", null, true, 1);
                mpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 8, ((int)pListados.Fichas.Tarifas).ToString(), "Tarifas", pellaVo.WPF.gsCore.Menu_Tarifas, true, 0);
            //
            mpage = gvMenu.AddMenuPage(1, "MP_ESTADISTICASB", "Estadísticas Básicas", true);
                mpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMSEPARATOR, 0, "SEP_1", "Estadísticas Básicas", null, true, 0);
            // 9 buttons follow, at positions 2 to 10.
            mpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMMENU, 1, "MEN_1", "", null, true, 9);
                mpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 2, ((int)pListados.Fichas.Tickets).ToString(), "Lista de Tickets", pellaVo.WPF.gsCore.Menu_Tarifas, true, 0);
                mpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 3, ((int)pListados.Fichas.VentasMensuales).ToString(), "Ventas Mensuales", pellaVo.WPF.gsCore.Menu_Chart, true, 0);
                mpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 4, ((int)pListados.Fichas.VentasPorArticulo).ToString(), "Ventas por Artículos", pellaVo.WPF.gsCore.Menu_Chart, true, 0);
                mpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 5, ((int)pListados.Fichas.VentasPorFamilia).ToString(), "Ventas por Familia", pellaVo.WPF.gsCore.Menu_Chart, true, 0);
                mpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 6, ((int)pListados.Fichas.VentasPorMedioPago).ToString(), "Ventas por Medios de Pago", pellaVo.WPF.gsCore.Menu_Chart, true, 0);
                mpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 7, ((int)pListados.Fichas.VentasPorUsuario).ToString(), "Ventas por Usuario", pellaVo.WPF.gsCore.Menu_Chart, true, 0);
                mpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 8, ((int)pListados.Fichas.VentasPorImpuesto).ToString(), "Ventas por Impuesto", pellaVo.WPF.gsCore.Menu_Chart, true, 0);
                mpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 9, ((int)pListados.Fichas.VentasFiscales).ToString(), "Ventas Fiscales", pellaVo.WPF.gsCore.Menu_Chart, true, 0);
                mpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 10, ((int)pListados.Fichas.ImpuestosDia).ToString(), "Impuestos/Dia", pellaVo.WPF.gsCore.Menu_Tarifas, true, 0);
            //
            mpage = gvMenu.AddMenuPage(2, "MP_FISCALES", "Documentos Fiscales", true);
                // This page uses SEP_2 and MEN_2 at positions 0 and 1. That is allowed because
                // item codes only need to be unique within one page.
                mpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMSEPARATOR, 0, "SEP_2", "Documentos Fiscales", null, true, 0);
            // 2 buttons follow, Informe Z and Rollo Fiscal, at positions 2 and 3.
            mpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMMENU, 1, "MEN_2", "", null, true, 2);
                mpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 2, ((int)pListados.Fichas.Listado_Z).ToString(), "Informe Z", pellaVo.WPF.gsCore.Menu_Tarifas, true, 0);
                mpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 3, ((int)pListados.Fichas.RolloFiscal).ToString(), "Rollo Fiscal", pellaVo.WPF.gsCore.Menu_Tarifas, true, 0);
            //
            mpage = gvMenu.AddMenuPage(3, "MP_ESTADISTICASA", "Estadísticas Avanzadas", true);
                mpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMSEPARATOR, 0, "SEP_1", "Estadísticas Avanzadas", null, true, 0);
            // 12 buttons follow, at positions 2 to 13.
            mpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMMENU, 1, "MEN_1", "", null, true, 12);
                mpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 2, ((int)pListados.Fichas.EvolucionAnual).ToString(), "Comparativa Anual Ventas", pellaVo.WPF.gsCore.Menu_Chart, true, 0);
                mpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 3, ((int)pListados.Fichas.EvolucionMensual).ToString(), "Comparativa Mensual Ventas", pellaVo.WPF.gsCore.Menu_Chart, true, 0);
                mpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 4, ((int)pListados.Fichas.DeudasClientes).ToString(), "Deudas Clientes", pellaVo.WPF.gsCore.Menu_Tarifas, true, 0);
                mpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 5, ((int)pListados.Fichas.ComparativaTarifas).ToString(), "Comparativa Tarifas", pellaVo.WPF.gsCore.Menu_Tarifas, true, 0);
                mpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 6, ((int)pListados.Fichas.Beneficios).ToString(), "Beneficios", pellaVo.WPF.gsCore.Menu_Tarifas, true, 0);
                mpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 7, ((int)pListados.Fichas.VentasPorCliente).ToString(), "Ventas por Cliente", pellaVo.WPF.gsCore.Menu_Tarifas, true, 0);
                mpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 8, ((int)pListados.Fichas.TicketsPorCliente).ToString(), "Tickets por Cliente", pellaVo.WPF.gsCore.Menu_Tarifas, true, 0);
                mpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 9, ((int)pListados.Fichas.TicketMedio).ToString(), "Ticket Medio", pellaVo.WPF.gsCore.Menu_Tarifas, true, 0);
                mpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 10, ((int)pListados.Fichas.VentasInvitaciones).ToString(), "Invitaciones", pellaVo.WPF.gsCore.Menu_Tarifas, true, 0);
                mpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 11, ((int)pListados.Fichas.VentasTramo).ToString(), "Ventas por Tramo Horario", pellaVo.WPF.gsCore.Menu_Chart, true, 0);
                mpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 12, ((int)pListados.Fichas.VentasClasificaciones).ToString(), "Ventas por Clasificaciones", pellaVo.WPF.gsCore.Menu_Tarifas, true, 0);
                mpage.AddMenuItem(pellaVo.WPF.gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 13, ((int)pListados.Fichas.Vales).ToString(), "Vales Pendientes", pellaVo.WPF.gsCore.Menu_Tarifas, true, 0);
            //
            ReconfigureActions();
            //
            gvMenu.ShowMenuPage("MP_LISTADOS");
        }

        /// <summary>
        /// Passes the click on unchanged. When nobody has subscribed, OnMenuItemClick is null and
        /// the click is dropped.
        /// </summary>
        void gvMenu_OnMenuItemClick(object sender, string ButtonCodigo)
        {
            if (OnMenuItemClick != null)
                OnMenuItemClick(sender, ButtonCodigo);
        }

        /// <summary>
        /// Only disables the advanced statistics page, and only when cCore._Version equals BASIC.
        /// For any other version the menu stays unchanged. A later call never re-enables the page.
        /// </summary>
        public void ReconfigureActions()
        {
            if (cCore._Version == (int)gsEnum.VersionEnum.BASIC)
            {
                gvMenu.MenuPageFindByCodigo("MP_ESTADISTICASA").Enabled = false;
            }
        }
    }
}
