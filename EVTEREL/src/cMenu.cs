/*
 * Builds the maintenance ("Mantenimientos") screen as a tabbed menu of buttons and reports which
 * button was pressed. The constructor puts a pAsistentePage into the caller's canvas and makes the
 * page's content canvas this control's Parent. CreateLayout then builds the gsTabMenu and fills it
 * with seven pages of separators, menu rows and buttons. Each button's code is a
 * pMantenimientos.Fichas value written as a decimal string. Clicks reach subscribers through
 * OnMenuItemClick with that code. ReconfigureActions finds buttons by those codes and enables or
 * disables them from configuration, user permissions, user code, version and the NANO device, so
 * it only works once the menu is filled.
 */
using pellaVo.Data;
using pellaVo.WPF;
using System.Windows;
using System.Windows.Controls;
using pellaVo;
using pellaVo.Devices;
using System.Windows.Media.Animation;
using gsCore = pellaVo.WPF.gsCore;


namespace EVTEREL
{
    /// <summary>
    /// Grid-kind gsGenericData that owns the maintenance page and its tab menu, and forwards button
    /// clicks to whoever subscribes to OnMenuItemClick.
    /// </summary>
    public class cMenu : gsGenericData
    {
        #region Declaraciones iniciales

        /// <summary>
        /// Page that frames the screen; the menu is drawn inside its _ContentCanvas, not directly
        /// in the caller's canvas.
        /// </summary>
        public pAsistentePage pAP;

        /// <summary>
        /// Null until CreateComponents runs; ReconfigureActions and FillMenuComponent dereference
        /// it, so both need CreateComponents to have run first.
        /// </summary>
        private gsTabMenu gvMenu;

        /// <summary>
        /// ButtonCodigo is the code string given to AddMenuItem, e.g. the Fichas value as text, or
        /// "-2" for the language button.
        /// </summary>
        public delegate void MenuItemClickHandler(object sender, string ButtonCodigo);
        /// <summary>
        /// Raised once per button click on the inner menu; it stays null until a caller subscribes.
        /// </summary>
        public event MenuItemClickHandler OnMenuItemClick;
        
        #endregion        

        #region Construccion del control

        /// <summary>
        /// theParent must be a Canvas; any other type makes the casts below throw
        /// InvalidCastException.
        /// </summary>
        public cMenu(object theParent) : base(null)
        {
            // Caption, FrameOwner and the other properties are set between BeginInit and EndInit
            // so the page applies them together.
            pAP = new pAsistentePage();
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Mantenimientos");            
            pAP.FrameOwner = (Canvas)theParent;            
            pAP.EndInit();

            // Controls created later with Parent = Parent (the menu in CreateComponents) are
            // placed inside the page's content area.
            Parent = pAP._ContentCanvas;

            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(pAP);

            gsGenericDataKind = gsEnum.gsGenericDataKindEnum.Grid;            
            
            // HelpMessage is a key, not displayed text.
            HelpCaption = "Ayuda - Mantenimientos";
            HelpMessage = "HELPMANTENIMIENTOS";
        }
        #endregion

        #region Eventos de construcción
        /// <summary>
        /// The id argument is not used and the result is always true. Components must be created
        /// before filling, because FillMenuComponent adds pages to gvMenu.
        /// </summary>
        public override bool? CreateLayout(string id)
        {
            CreateComponents();
            FillMenuComponent();

            return true;
        }

        #endregion        

        #region Creación de los controles del Header

        #region Base
        /// <summary>
        /// Places the menu at fixed coordinates: Left 20 and Width 984 put its right edge at 1004,
        /// and Top 90 with Height 510 puts its bottom at 600, inside the page's content canvas.
        /// </summary>
        protected void CreateComponents()
        {
            gvMenu = new gsTabMenu();
            gvMenu.BeginInit();
                          
            gvMenu.Top = 90;
            gvMenu.Left = 20;
            gvMenu.Width = 984;
            gvMenu.Height = 510;
            // Parent comes from the constructor, so this method needs the constructor to have
            // already set it to the page's content canvas.
            gvMenu.Parent = Parent;
            gvMenu.ParentWindow = WindowParent;
            gvMenu.EndInit();

            // The handler is attached after EndInit; every click from the inner menu then goes
            // through gvMenu_OnMenuItemClick.
            gvMenu.OnMenuItemClick += new gsTabMenu.MenuItemClickHandler(gvMenu_OnMenuItemClick);
        }
        #endregion        
        #endregion
       
        #region Eventos del control
        /// <summary>
        /// Each page follows the same pattern. Position 0 holds a SEPARATOR with the group title,
        /// position 1 a MENU row, then BUTTON items from position 2. A later group on the same page
        /// repeats the separator and menu row with SEP_2/MEN_2. Positions restart at 0 on every
        /// page.
        /// </summary>
        protected void FillMenuComponent()
        {
            gsTabMenuPage gsMP = null;
            gsTabMenuItem gsMI = null;

            // Page 0 "MP_GENERAL" is the page shown first, by the ShowMenuPage call at the end.
            gsMP = gvMenu.AddMenuPage(0, "MP_GENERAL", "Mantenimientos generales", true);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMSEPARATOR, 0, "SEP_1", "Configuración Global", null, true, 0);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMMENU, 1, "MEN_1", "", null, true, 4);

            // The language button's code is the literal "-2", not a Fichas value, so a click on it
            // passes "-2" to OnMenuItemClick subscribers.
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 2, "-2", "Idiomas", gsCore.Menu_Idiomas, true, 0);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 3, ((int)pMantenimientos.Fichas.FechaHora).ToString(), "Fecha y Hora", gsCore.Menu_Hora, true, 0);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 4, ((int)pMantenimientos.Fichas.Regiones).ToString(), "Regiones", gsCore.Menu_Regiones, true, 0);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 5, ((int)pMantenimientos.Fichas.Modelos).ToString(), "Modelos", gsCore.Menu_Modelos, true, 0);


            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMSEPARATOR, 6, "SEP_2", "Dispositivos", null, true, 0);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMMENU, 7, "MEN_2", "", null, true, 2);

            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 8, ((int)pMantenimientos.Fichas.Devices).ToString(), "Dispositivos", gsCore.Menu_Dispositivos, true, 0);
            // Its Enabled state depends on the NANO device check at the end of ReconfigureActions.
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 9, ((int)pMantenimientos.Fichas.ConfigNano).ToString(), "Configuración NANO", gsCore.Image_NNO, true, 0);
            

            // Page 1 groups company data and users; the Usuarios and CambiarPasswordAdmin buttons
            // are gated by permission and user code in ReconfigureActions.
            gsMP = gvMenu.AddMenuPage(1, "MP_EMPRESA", "Configuración básica de la Empresa", true);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMSEPARATOR, 0, "SEP_1", "Configuración básica de la Empresa", null, true, 0);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMMENU, 1, "MEN_1", "", null, true, 5);

            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 2, ((int)pMantenimientos.Fichas.DataInfoEmpresa).ToString(), "Datos Empresa", gsCore.Menu_Empresa, true, 0);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 3, ((int)pMantenimientos.Fichas.Divisas).ToString(), "Divisas", gsCore.Menu_Divisas, true, 0);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 4, ((int)pMantenimientos.Fichas.Impuestos).ToString(), "Impuestos", gsCore.Menu_Impuestos, true, 0);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 5, ((int)pMantenimientos.Fichas.IvaSINO).ToString(), "IVA INCLUIDO", gsCore.Menu_IvaIncluido, true, 0);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 6, ((int)pMantenimientos.Fichas.Medios).ToString(), "Medios de Pago", gsCore.Menu_Medios, true, 0);

            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMSEPARATOR, 7, "SEP_2", "Usuarios", null, true, 0);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMMENU, 8, "MEN_2", "", null, true, 2);

            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 9, ((int)pMantenimientos.Fichas.Usuarios).ToString(), "Usuarios", gsCore.Menu_Usuarios, true, 0);
            // Shares the Usuarios image but has its own code, so it can be enabled separately
            // (only for ADMIN).
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 10, ((int)pMantenimientos.Fichas.CambiarPasswordAdmin).ToString(), "Cambiar Contraseña Admin", gsCore.Menu_Usuarios, true, 0);

            // Page 2. Diferenciaciones follows the DIFERENCIACIONESSINO setting. The four buttons
            // after it are disabled when cCore._Version is 0.
            gsMP = gvMenu.AddMenuPage(2, "MP_MANTENIMIENTOSAVANZADOS", "Mantenimientos avanzados", true);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMSEPARATOR, 0, "SEP_1", "Generales", null, true, 0);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMMENU, 1, "MEN_1", "", null, true, 6);

            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 2, ((int)pMantenimientos.Fichas.DIFERENCIACIONESSINO).ToString(), "¿DIFERENCIACIONES?", gsCore.Menu_TienePropiedades, true, 0);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 3, ((int)pMantenimientos.Fichas.Diferenciaciones).ToString(), "Diferenciaciones", gsCore.Menu_Propiedades, true, 0);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 4, ((int)pMantenimientos.Fichas.Propiedades).ToString(), "Clasificaciones", gsCore.Menu_Propiedades, true, 0);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 5, ((int)pMantenimientos.Fichas.Modificadores).ToString(), "Modificadores", gsCore.Menu_Propiedades, true, 0);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 6, ((int)pMantenimientos.Fichas.GruposProduccion).ToString(), "Grupos de Producción", gsCore.Menu_Propiedades, true, 0);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 7, ((int)pMantenimientos.Fichas.Packs).ToString(), "Tipos de Packs", gsCore.Menu_Propiedades, true, 0);
  
            // Page 3 holds items and price lists; none of its buttons is changed by
            // ReconfigureActions.
            gsMP = gvMenu.AddMenuPage(3, "MP_ARTICULOS", "Artículos y Tarifas", true);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMSEPARATOR, 0, "SEP_1", "Artículos y Tarifas", null, true, 0);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMMENU, 1, "MEN_1", "", null, true, 3);

            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 2, ((int)pMantenimientos.Fichas.Articulos).ToString(), "Artículos", gsCore.Menu_Articulos, true, 0);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 3, ((int)pMantenimientos.Fichas.Tarifas).ToString(), "Tarifas", gsCore.Menu_Tarifas, true, 0);            
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 4, ((int)pMantenimientos.Fichas.TarifasWide).ToString(), "Tarifas Adv.", gsCore.Menu_TarifasAvanzadas, true, 0);

            // Page 4. Puestos is enabled only when the ZONASSINO setting is "S".
            gsMP = gvMenu.AddMenuPage(4, "MP_ZONAS", "Zonas de Consumo", true);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMSEPARATOR, 0, "SEP_1", "Zonas y Puestos de Consumo", null, true, 0);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMMENU, 1, "MEN_1", "", null, true, 2);

            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 2, ((int)pMantenimientos.Fichas.ZonasSINO).ToString(), "¿ZONAS Y PUESTOS?", gsCore.Menu_TieneZonas, true, 0);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 3, ((int)pMantenimientos.Fichas.Puestos).ToString(), "Puestos", gsCore.Menu_Zonas, true, 0);

            // Page 5. Descuentos and Clientes are each gated by their own permission in
            // ReconfigureActions.
            gsMP = gvMenu.AddMenuPage(5, "MP_OTROS", "Otros Mantenimientos", true);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMSEPARATOR, 0, "SEP_1", "Otros Mantenimientos", null, true, 0);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMMENU, 1, "MEN_1", "", null, true, 5);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 2, ((int)pMantenimientos.Fichas.Descuentos).ToString(), "Descuentos", gsCore.Menu_Descuentos, true, 0);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 3, ((int)pMantenimientos.Fichas.Clientes).ToString(), "Clientes", gsCore.Menu_Clientes, true, 0);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 4, ((int)pMantenimientos.Fichas.Proveedores).ToString(), "Proveedores", gsCore.Menu_Proveedores, true, 0);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 5, ((int)pMantenimientos.Fichas.Parametros).ToString(), "Otros Parámetros", gsCore.Menu_Proveedores, true, 0);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 6, ((int)pMantenimientos.Fichas.Parametros1).ToString(), "Otros Parámetros", gsCore.Menu_Proveedores, true, 0);
            

            // Page 6. The whole page is gated by UP_UTILIDADES, and the export and import buttons
            // are also disabled when cCore._Version is 0.
            gsMP = gvMenu.AddMenuPage(6, "MP_UTILIDADES", "Utilidades", true);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMSEPARATOR, 0, "SEP_1", "Utilidades", null, true, 0);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMMENU, 1, "MEN_1", "", null, true, 7);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 2, ((int)pMantenimientos.Fichas.UtBackup).ToString(), "Copia de Seguridad", gsCore.UtBackup, true, 0);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 3, ((int)pMantenimientos.Fichas.UtRestore).ToString(), "Restaurar Copia de Seguridad", gsCore.UtRestore, true, 0);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 4, ((int)pMantenimientos.Fichas.UtBorrarVentas).ToString(), "Borrar Ventas", gsCore.UtClear, true, 0);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 5, ((int)pMantenimientos.Fichas.UtInicializar).ToString(), "Eliminar todos los datos", gsCore.UtDelete, true, 0);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 6, ((int)pMantenimientos.Fichas.UtExportar).ToString(), "Exportar Información", gsCore.UtImpExp, true, 0);
            gsMI = gsMP.AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON, 7, ((int)pMantenimientos.Fichas.UtImportar).ToString(), "Importar Información", gsCore.UtImpExp, true, 0);
            
            // Must follow all AddMenuItem calls, because ReconfigureActions finds buttons by code
            // and sets Enabled on the result.
            ReconfigureActions();
            gvMenu.ShowMenuPage("MP_GENERAL");
        }
       
        /// <summary>
        /// Checks for null first, so a click with no subscriber does nothing instead of throwing
        /// NullReferenceException.
        /// </summary>
        void gvMenu_OnMenuItemClick(object sender, string ButtonCodigo)
        {
            if (OnMenuItemClick != null)
                OnMenuItemClick(sender, ButtonCodigo);
        }


        /// <summary>
        /// Public so the menu can be refreshed after settings or the user change. Most checks
        /// assign Enabled in both branches, so a repeat call reflects the current state. The
        /// version-0 block only ever disables.
        /// </summary>
        public void ReconfigureActions()
        {
            string configuracion;
            
            // Only the exact string "S" enables Puestos; any other value, including empty or null,
            // disables it.
            configuracion = gsConfigData.GetConfig("CLNT", "ZONASSINO");
            if (configuracion != "S") gvMenu.MenuItemFindByCodigo(((int)pMantenimientos.Fichas.Puestos).ToString()).Enabled = false;
            else gvMenu.MenuItemFindByCodigo(((int)pMantenimientos.Fichas.Puestos).ToString()).Enabled = true;

            // Same rule as ZONASSINO, applied to the Diferenciaciones button.
            configuracion = gsConfigData.GetConfig("CLNT", "DIFERENCIACIONESSINO");
            if (configuracion != "S") gvMenu.MenuItemFindByCodigo(((int)pMantenimientos.Fichas.Diferenciaciones).ToString()).Enabled = false;
            else gvMenu.MenuItemFindByCodigo(((int)pMantenimientos.Fichas.Diferenciaciones).ToString()).Enabled = true;

            // Each permission check maps one permission to one button: allowed enables it,
            // otherwise it is disabled.
            if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_MODIFICARUSUARIOS) == false) gvMenu.MenuItemFindByCodigo(((int)pMantenimientos.Fichas.Usuarios).ToString()).Enabled = false;
            else gvMenu.MenuItemFindByCodigo(((int)pMantenimientos.Fichas.Usuarios).ToString()).Enabled = true;

            if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_MODIFICARCLIENTES) == false) gvMenu.MenuItemFindByCodigo(((int)pMantenimientos.Fichas.Clientes).ToString()).Enabled = false;
            else gvMenu.MenuItemFindByCodigo(((int)pMantenimientos.Fichas.Clientes).ToString()).Enabled = true;

            if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_DESCUENTOS) == false) gvMenu.MenuItemFindByCodigo(((int)pMantenimientos.Fichas.Descuentos).ToString()).Enabled = false;
            else gvMenu.MenuItemFindByCodigo(((int)pMantenimientos.Fichas.Descuentos).ToString()).Enabled = true;

            // Works at page level: the whole MP_UTILIDADES page is switched, not its single
            // buttons.
            if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_UTILIDADES) == false) gvMenu.MenuPageFindByCodigo("MP_UTILIDADES").Enabled = false;
            else gvMenu.MenuPageFindByCodigo("MP_UTILIDADES").Enabled = true;

            // Exact, case-sensitive comparison, so a user code of "admin" leaves the
            // password-change button disabled.
            if (cCore._CodigoUsuario == "ADMIN") gvMenu.MenuItemFindByCodigo(((int)pMantenimientos.Fichas.CambiarPasswordAdmin).ToString()).Enabled = true;
            else gvMenu.MenuItemFindByCodigo(((int)pMantenimientos.Fichas.CambiarPasswordAdmin).ToString()).Enabled = false;           

            // With version 0 these buttons are disabled. Nothing in this method turns them back
            // on, so they stay disabled on later calls unless other code enables them.
            if (cCore._Version == 0)
            {
                gvMenu.MenuItemFindByCodigo(((int)pMantenimientos.Fichas.UtImportar).ToString()).Enabled = false;
                gvMenu.MenuItemFindByCodigo(((int)pMantenimientos.Fichas.UtExportar).ToString()).Enabled = false;
                // These three buttons are looked up by literal code strings instead of through
                // pMantenimientos.Fichas.
                gvMenu.MenuItemFindByCodigo("14").Enabled = false;
                gvMenu.MenuItemFindByCodigo("12").Enabled = false;
                gvMenu.MenuItemFindByCodigo("11").Enabled = false;

                gvMenu.MenuItemFindByCodigo(((int)pMantenimientos.Fichas.Propiedades).ToString()).Enabled = false;
                gvMenu.MenuItemFindByCodigo(((int)pMantenimientos.Fichas.GruposProduccion).ToString()).Enabled = false;
                gvMenu.MenuItemFindByCodigo(((int)pMantenimientos.Fichas.Packs).ToString()).Enabled = false;
                gvMenu.MenuItemFindByCodigo(((int)pMantenimientos.Fichas.Modificadores).ToString()).Enabled = false;
            }

            // NANO configuration is enabled only when both hold: LoadDeviceNNO returns a device
            // and cCore._Version is not 0. A null device disables it whatever the version; a
            // device with version 0 also disables it.
            gsDeviceNNO gdNNO;
            gdNNO = dDevices.LoadDeviceNNO(); 
            if(gdNNO != null)
            {   
                if (cCore._Version == 0) gvMenu.MenuItemFindByCodigo(((int)pMantenimientos.Fichas.ConfigNano).ToString()).Enabled = false;                
                else gvMenu.MenuItemFindByCodigo(((int)pMantenimientos.Fichas.ConfigNano).ToString()).Enabled = true;
            }
            else gvMenu.MenuItemFindByCodigo(((int)pMantenimientos.Fichas.ConfigNano).ToString()).Enabled = false;
        }

        #endregion
    }
}
