/*
 * Holds application-wide static state for the WPF client: display option flags, the current theme,
 * the last section name, a shared on-screen keyboard and a large set of bitmaps that other code
 * reads directly from static fields. InitializeResources fills the bitmap fields once by resource
 * name, and they stay null until it runs. When CACHE is true, CacheGrid creates, measures and
 * initializes one instance of each grid, editor and custom control, runs both template engines
 * over an empty receipt, and keeps all of them in static fields. ShowVirtualKeyboard and
 * RepositionPopup convert an element's top-left corner to screen coordinates through gsScreen.
 * They then place a popup above, below or beside that element, clamped against the app or screen
 * size. ShowVirtualKeyboard also picks a numeric or qwerty layout from the element's type and edit
 * mask, and FocusMain hands focus back to the main window.
 */
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DevExpress.Wpf.Grid;
using DevExpress.Wpf.Editors;

namespace pellaVo.WPF
{
    /// <summary>
    /// Static class, so every member is shared by the whole process: a flag or field set from one
    /// window is seen by every other. No member takes a lock.
    /// </summary>
    public static class gsCore
    {
        /// <summary>
        /// Tells RepositionPopup which side of the anchor element to use. Bottom is handled first
        /// and returns early without any screen clamping. Left and Right each flip to the opposite
        /// side of the element when the popup would run off that edge of the screen.
        /// </summary>
        public enum PopupAlignEnum
        {
            Left,
            Right,
            Bottom
        }
        /// <summary>
        /// Only declared and stored in ApplicationTheme here. No method in this class reads the
        /// value or switches anything on it.
        /// </summary>
        public enum ApplicationThemeEnum
        {
            Blue,
            Gray
        }
        /// <summary>
        /// Both counters start at zero, and no method in this class reads or changes them.
        /// </summary>
        public static int _Version = 0;
        public static int _Server = 0;
        /// <summary>
        /// Variables Globales
        /// </summary>
        /// 

        public static bool CACHE = false;

        /// <summary>
        /// The single shared keyboard popup. Until other code assigns it, ShowVirtualKeyboard and
        /// HideVirtualKeyboard both do nothing, so a null value is a valid "no keyboard" state
        /// rather than an error.
        /// </summary>
        public static gsPopupVirtualKeyboard gsPVK = null;

        /// <summary>
        /// Starts as Blue. Assigning another value only stores it, because nothing in this class
        /// reacts to the change.
        /// </summary>
        public static ApplicationThemeEnum ApplicationTheme = ApplicationThemeEnum.Blue;

        /// <summary>
        /// Backing fields for the five public properties below, all false at start.
        /// </summary>
        private static bool graphicGoodies = false;
        private static bool graphicFullFrameRate = false;
        private static bool graphic43 = false;
        private static bool graphic1024 = false;
        private static bool highContrast = false;

        /// <summary>
        /// Starts false and is only stored here. Any effect on product images depends on code that
        /// reads it.
        /// </summary>
        public static bool NoProductsImages = false;

        /// <summary>
        /// Starts empty and is not updated by any method in this class.
        /// </summary>
        public static string LastSection = "";

        /// <summary>
        /// Plain pass-through to the backing field: no validation and no change event. A control
        /// bound to it will not refresh when the value is set; it only sees the value read at bind
        /// time.
        /// </summary>
        public static bool GraphicGoodies 
        {
            get { return gsCore.graphicGoodies; }
            set { gsCore.graphicGoodies = value; }
        }
        /// <summary>
        /// Same pass-through pattern as GraphicGoodies, with no side effects on set.
        /// </summary>
        public static bool GraphicFullFrameRate
        {
            get { return gsCore.graphicFullFrameRate; }
            set { gsCore.graphicFullFrameRate = value; }
        }
        /// <summary>
        /// Same pass-through pattern, backed by graphic43.
        /// </summary>
        public static bool Graphic43 
        {
            get { return gsCore.graphic43; }
            set { gsCore.graphic43 = value; }
        }
        /// <summary>
        /// Same pass-through pattern, backed by graphic1024.
        /// </summary>
        public static bool Graphic1024
        {
            get { return gsCore.graphic1024; }
            set { gsCore.graphic1024 = value; }
        }
        /// <summary>
        /// Same pass-through pattern, backed by highContrast.
        /// </summary>
        public static bool HighContrast 
        {
            get { return gsCore.highContrast; }
            set { gsCore.highContrast = value; }
        }

        
        /// <summary>
        /// Recursos
        /// </summary>
        /// 

        public static BitmapSource Scroller_ButtonPopUp;
        /// <summary>
        /// Every BitmapSource field from here down is null until InitializeResources assigns it.
        /// Code that reads one before that call gets null, not a placeholder image.
        /// </summary>
        public static BitmapSource Scroller_ButtonPageUp;
        public static BitmapSource Scroller_ButtonLineUp;
        public static BitmapSource Scroller_ButtonLineDown;
        public static BitmapSource Scroller_ButtonPageDown;

        /// <summary>
        /// Popup_ images come from resources with the sbar_ prefix.
        /// </summary>
        public static BitmapSource Popup_Primero;
        public static BitmapSource Popup_Ultimo;
        public static BitmapSource Popup_Grande;
        public static BitmapSource Popup_Mediano;
        public static BitmapSource Popup_Pequeno;
        public static BitmapSource Popup_Salir;

        /// <summary>
        /// Popup_Directorio1 and the Directory field further down load the same resource name,
        /// sbar_directorio1.png.
        /// </summary>
        public static BitmapSource Popup_Directorio;
        public static BitmapSource Popup_Directorio1;

        public static BitmapSource Popup_Print;
        public static BitmapSource Popup_Export;

        public static BitmapSource Popup_Ordenar;

        public static BitmapSource Popup_Marcar;
        public static BitmapSource Popup_Desmarcar;

        public static BitmapSource Popup_Imagen;

        public static BitmapSource Popup_Previsualizar;
        public static BitmapSource Popup_Borrar;

        /// <summary>
        /// Each device image is loaded from a DEVICE_ resource whose suffix matches the field name;
        /// for example, Image_TEF comes from DEVICE_TEF.png.
        /// </summary>
        public static BitmapSource Image_VFD;
        public static BitmapSource Image_PRN;
        public static BitmapSource Image_DRA;
        public static BitmapSource Image_SCA;
        public static BitmapSource Image_SCN;
        public static BitmapSource Image_TEF;
        public static BitmapSource Image_WAN;
        public static BitmapSource Image_NNO;

        /// <summary>
        /// Image_KO loads cancel.png rather than a resource named after KO.
        /// </summary>
        public static BitmapSource Image_OK;
        public static BitmapSource Image_KO;

        /// <summary>
        /// Three logo pairs, each a plain name and a name with 100. They are loaded from resources
        /// with no suffix, the _P suffix and the _S suffix respectively.
        /// </summary>
        public static BitmapSource LogotipoPrincipal100;
        public static BitmapSource LogotipoPrincipal;

        public static BitmapSource LogotipoPrincipal100_P;
        public static BitmapSource LogotipoPrincipal_P;

        public static BitmapSource LogotipoPrincipal100_S;
        public static BitmapSource LogotipoPrincipal_S;

        /// <summary>
        /// Several of these icon files are loaded again under other field names in
        /// InitializeResources. info.png also feeds Card_None, stop.png feeds Card_Custom, and
        /// help.png feeds Command_Help.
        /// </summary>
        public static BitmapSource IconAlert;
        public static BitmapSource IconIdea;
        public static BitmapSource IconStop;
        public static BitmapSource IconInfo;
        public static BitmapSource IconHelp;

        public static BitmapSource Hardware_CD;
        public static BitmapSource Hardware_HD;
        public static BitmapSource Hardware_USB;

        /// <summary>
        /// ToolBar_Add and ToolBar_Edit share their files, add.png and edit.png, with Card_Add and
        /// Card_Edit.
        /// </summary>
        public static BitmapSource ToolBar_Add;
        public static BitmapSource ToolBar_Edit;
        public static BitmapSource ToolBar_Delete;
        public static BitmapSource ToolBar_Duplicar;
        public static BitmapSource ToolBar_Completar;
        public static BitmapSource ToolBar_Incrementar;
        public static BitmapSource ToolBar_Cambiar;
        public static BitmapSource ToolBar_Diferenciaciones;
        public static BitmapSource ToolBar_BorrarTodo;

        /// <summary>
        /// Card_ images reuse general icon files rather than card-specific ones. For example,
        /// Card_Directory loads search.png and Card_Device loads preferences.png.
        /// </summary>
        public static BitmapSource Card_Add;
        public static BitmapSource Card_Edit;
        public static BitmapSource Card_Custom;
        public static BitmapSource Card_None;
        public static BitmapSource Card_Directory;
        public static BitmapSource Card_Device;

        /// <summary>
        /// Loaded from luz_on.png and luz_off.png.
        /// </summary>
        public static BitmapSource Luz_ON;
        public static BitmapSource Luz_OFF;

        public static BitmapSource Deleting;
        public static BitmapSource Star;

        /// <summary>
        /// Loaded from SI.png and NO.png; the leading underscore is part of the field names.
        /// </summary>
        public static BitmapSource _SI;
        public static BitmapSource _NO;

        /// <summary>
        /// File-list icons: one for going up a level, one for folders, two for specific file types,
        /// and FileUnk for any other file.
        /// </summary>
        public static BitmapSource DirUp;
        public static BitmapSource FileDir;
        public static BitmapSource FileXls;
        public static BitmapSource FilePdf;
        public static BitmapSource FileUnk;

        /// <summary>
        /// Loaded from window.png.
        /// </summary>
        public static BitmapSource BitmapUnbound;

        public static BitmapSource HasChildren;

        /// <summary>
        /// Loaded from lleno.png and vacio.png respectively.
        /// </summary>
        public static BitmapSource IsLLeno;
        public static BitmapSource IsVacio;

        /// <summary>
        /// IsTicket loads ticket.png, which Command_Documentos also loads.
        /// </summary>
        public static BitmapSource IsTicket;
        public static BitmapSource Puestos;

        /// <summary>
        /// Command_ images. A few share files with Menu_ fields: Command_Estadisticas uses
        /// menu_chart.png and Command_Caja uses menu_calendar.png.
        /// </summary>
        public static BitmapSource Command_Tarifa;
        public static BitmapSource Command_Exit;
        public static BitmapSource Command_Keyboard;
        public static BitmapSource Command_Help;

        public static BitmapSource Command_Clientes;
        public static BitmapSource Command_Descuentos;
        public static BitmapSource Command_Configuracion;
        public static BitmapSource Command_Estadisticas;

        public static BitmapSource Command_Login;
        public static BitmapSource Command_Utilidades;
        public static BitmapSource Command_DividirTicket;

        public static BitmapSource Command_Continuar;
        public static BitmapSource Command_Finalizar;

        public static BitmapSource Command_AbrirCajon;
        public static BitmapSource Command_Back;
        public static BitmapSource Command_Forward;

        public static BitmapSource Command_Actualizar;
        public static BitmapSource Command_Buscar;
        public static BitmapSource Command_Documentos;

        public static BitmapSource Command_Caja;
        public static BitmapSource Command_Proveedores;
        
        public static BitmapSource Command_Imprimir;
        public static BitmapSource Command_Cerrar;
        public static BitmapSource Command_Previsualizar;
        public static BitmapSource Command_Abonar;
        public static BitmapSource Command_Proforma;
        
        public static BitmapSource Command_Restore;
        public static BitmapSource Command_Pedido;
        public static BitmapSource Command_Plantilla;
        public static BitmapSource Command_Genera;
        public static BitmapSource Command_Cajon;
        public static BitmapSource Command_Acciones;
        
        /// <summary>
        /// Menu_ images. Some pairs load the same file: Menu_Tarifas and Menu_TarifasAvanzadas,
        /// Menu_Propiedades and Menu_TienePropiedades, and Menu_Zonas and Menu_TieneZonas.
        /// </summary>
        public static BitmapSource Menu_Idiomas;
        public static BitmapSource Menu_Hora;
        public static BitmapSource Menu_Regiones;
        public static BitmapSource Menu_Modelos;
        public static BitmapSource Menu_Dispositivos;
        public static BitmapSource Menu_Empresa;
        public static BitmapSource Menu_Divisas;
        public static BitmapSource Menu_Impuestos;
        public static BitmapSource Menu_IvaIncluido;
        public static BitmapSource Menu_Medios;
        public static BitmapSource Menu_Usuarios;

        public static BitmapSource Menu_TienePropiedades;
        public static BitmapSource Menu_Propiedades;
        public static BitmapSource Menu_Articulos;

        public static BitmapSource Menu_Tarifas;
        public static BitmapSource Menu_TarifasAvanzadas;
        public static BitmapSource Menu_TieneZonas;
        public static BitmapSource Menu_Zonas;
        public static BitmapSource Menu_Descuentos;
        public static BitmapSource Menu_Clientes;
        public static BitmapSource Menu_Proveedores;
        public static BitmapSource Menu_Chart;
        public static BitmapSource Menu_Calendar;

        public static BitmapSource Directory;

        /// <summary>
        /// Calendar_Calendar loads a background image; the other four load images named for one
        /// year, month, day or period.
        /// </summary>
        public static BitmapSource Calendar_Calendar;
        public static BitmapSource Calendar_Anyo;
        public static BitmapSource Calendar_Mes;
        public static BitmapSource Calendar_Dia;
        public static BitmapSource Calendar_Periodo;

        /// <summary>
        /// Loaded from printer1.png through printer3.png in matching order.
        /// </summary>
        public static BitmapSource Printer1;
        public static BitmapSource Printer2;
        public static BitmapSource Printer3;

        /// <summary>
        /// Loaded from the database- resource family; for example, UtBackup uses
        /// database-export.png and UtRestore uses database-import.png.
        /// </summary>
        public static BitmapSource UtBackup;
        public static BitmapSource UtRestore;
        public static BitmapSource UtDelete;
        public static BitmapSource UtClear;
        public static BitmapSource UtImpExp;

        /// <summary>
        /// Null until InitializeResources creates it with exactly seven slots, indexed 0 to 6. The
        /// order is line, area, bar, pie, 3D area, 3D bar, 3D pie. Any index of 7 or more throws.
        /// </summary>
        public static BitmapSource[] Chart;

        /// <summary>
        /// Control instances kept by CacheGrid. They stay null unless CacheGrid ran with CACHE set
        /// to true.
        /// </summary>
        public static GridControl TC;
        public static TableView TV;
        public static TextEdit TT;
        public static DateEdit TF;
        public static SpinEdit TS;
        public static gsScroller _TS;
        public static gsEditGrid _EG;
        public static gsEditDateRange _DR;
        public static gsGridViewVariable _GVV;
        public static gsGridViewItemLineaTicketView _TT1;
        public static gsGridViewItemLineaTicketViewLogotipo _TT2;
        public static gsGridViewItemLineaTicket _TT3;
        /// <summary>
        /// Two TemplateManager types from different libraries, one for printing and one for
        /// viewing. CacheGrid initializes both from the same character file and the same template.
        /// </summary>
        public static CustomPrinterLib.TemplateManager _TM;
        public static CustomViewLib.TemplateManager _TN;
                
        /// <summary>
        /// Assigns every bitmap field and the Chart array by passing a resource file name to
        /// gsResourceManager.getResourceBitmapImageByName. The calls are independent, so running it
        /// again simply reassigns each field with a fresh lookup. Whatever the lookup returns for a
        /// missing name is stored as is.
        /// </summary>
        public static void InitializeResources()
        {
            // Scroller buttons. PopUp uses the expand image; the line and page buttons use the up
            // and down arrow variants.
            gsCore.Scroller_ButtonPopUp = gsResourceManager.getResourceBitmapImageByName("tb_expand.png");
            gsCore.Scroller_ButtonLineUp = gsResourceManager.getResourceBitmapImageByName("tb_linarriba.png");
            gsCore.Scroller_ButtonLineDown = gsResourceManager.getResourceBitmapImageByName("tb_linabajo.png");
            gsCore.Scroller_ButtonPageUp = gsResourceManager.getResourceBitmapImageByName("tb_pagarriba.png");
            gsCore.Scroller_ButtonPageDown = gsResourceManager.getResourceBitmapImageByName("tb_pagabajo.png");

            // Popup bar images, all from the sbar_ prefix. Popup_Primero and Popup_Ultimo use the
            // up and down arrows.
            gsCore.Popup_Primero = gsResourceManager.getResourceBitmapImageByName("sbar_Arriba.png");
            gsCore.Popup_Ultimo = gsResourceManager.getResourceBitmapImageByName("sbar_Abajo.png");
            gsCore.Popup_Grande = gsResourceManager.getResourceBitmapImageByName("sbar_grande.png");
            gsCore.Popup_Mediano = gsResourceManager.getResourceBitmapImageByName("sbar_mediano.png");
            gsCore.Popup_Pequeno = gsResourceManager.getResourceBitmapImageByName("sbar_pequeno.png");
            gsCore.Popup_Salir = gsResourceManager.getResourceBitmapImageByName("sbar_salir.png");
            gsCore.Popup_Directorio = gsResourceManager.getResourceBitmapImageByName("sbar_directorio.png");
            gsCore.Popup_Directorio1 = gsResourceManager.getResourceBitmapImageByName("sbar_directorio1.png");
            gsCore.Popup_Print = gsResourceManager.getResourceBitmapImageByName("sbar_print.png");
            gsCore.Popup_Export = gsResourceManager.getResourceBitmapImageByName("sbar_export.png");
            gsCore.Popup_Marcar = gsResourceManager.getResourceBitmapImageByName("sbar_marcar.png");
            gsCore.Popup_Desmarcar = gsResourceManager.getResourceBitmapImageByName("sbar_desmarcar.png");
            gsCore.Popup_Ordenar = gsResourceManager.getResourceBitmapImageByName("sbar_ordenar.png");
            gsCore.Popup_Borrar = gsResourceManager.getResourceBitmapImageByName("sbar_borrar.png");
            gsCore.Popup_Imagen = gsResourceManager.getResourceBitmapImageByName("sbar_imagen.png");
            gsCore.Popup_Previsualizar = gsResourceManager.getResourceBitmapImageByName("sbar_previsualizar.png");

            // Device images, one per DEVICE_ resource, loaded in a different order from their
            // field declarations; order does not matter because each line is independent.
            gsCore.Image_VFD = gsResourceManager.getResourceBitmapImageByName("DEVICE_VFD.png");
            gsCore.Image_DRA = gsResourceManager.getResourceBitmapImageByName("DEVICE_DRA.png");
            gsCore.Image_PRN = gsResourceManager.getResourceBitmapImageByName("DEVICE_PRN.png");
            gsCore.Image_SCA = gsResourceManager.getResourceBitmapImageByName("DEVICE_SCA.png");
            gsCore.Image_SCN = gsResourceManager.getResourceBitmapImageByName("DEVICE_SCN.png");
            gsCore.Image_TEF = gsResourceManager.getResourceBitmapImageByName("DEVICE_TEF.png");
            gsCore.Image_WAN = gsResourceManager.getResourceBitmapImageByName("DEVICE_WAN.png");
            gsCore.Image_NNO = gsResourceManager.getResourceBitmapImageByName("DEVICE_NNO.png"); 
           
            // The OK and KO status images.
            gsCore.Image_OK = gsResourceManager.getResourceBitmapImageByName("ok.png");
            gsCore.Image_KO = gsResourceManager.getResourceBitmapImageByName("cancel.png");

            // Logo images. Each _P and _S variant sits next to its plain counterpart.
            gsCore.LogotipoPrincipal100 = gsResourceManager.getResourceBitmapImageByName("LogotipoPrincipal100.png");
            gsCore.LogotipoPrincipal = gsResourceManager.getResourceBitmapImageByName("LogotipoPrincipal.png");
            gsCore.LogotipoPrincipal100_P = gsResourceManager.getResourceBitmapImageByName("LogotipoPrincipal100_P.png");
            gsCore.LogotipoPrincipal_P = gsResourceManager.getResourceBitmapImageByName("LogotipoPrincipal_P.png");
            gsCore.LogotipoPrincipal100_S = gsResourceManager.getResourceBitmapImageByName("LogotipoPrincipal100_S.png");
            gsCore.LogotipoPrincipal_S = gsResourceManager.getResourceBitmapImageByName("LogotipoPrincipal_S.png");

            // Message-box style icons.
            gsCore.IconAlert = gsResourceManager.getResourceBitmapImageByName("alert.png");
            gsCore.IconIdea = gsResourceManager.getResourceBitmapImageByName("idea.png");
            gsCore.IconStop = gsResourceManager.getResourceBitmapImageByName("stop.png");
            gsCore.IconInfo = gsResourceManager.getResourceBitmapImageByName("info.png");
            gsCore.IconHelp = gsResourceManager.getResourceBitmapImageByName("help.png");

            // Storage hardware images.
            gsCore.Hardware_CD = gsResourceManager.getResourceBitmapImageByName("CD.png");
            gsCore.Hardware_HD = gsResourceManager.getResourceBitmapImageByName("HD.png");
            gsCore.Hardware_USB = gsResourceManager.getResourceBitmapImageByName("USB.png");

            // Card images reuse the general add, edit, info, stop, search and preferences files.
            gsCore.Card_Add = gsResourceManager.getResourceBitmapImageByName("add.png");
            gsCore.Card_Edit = gsResourceManager.getResourceBitmapImageByName("edit.png");
            gsCore.Card_None = gsResourceManager.getResourceBitmapImageByName("info.png");
            gsCore.Card_Custom = gsResourceManager.getResourceBitmapImageByName("stop.png");
            gsCore.Card_Directory = gsResourceManager.getResourceBitmapImageByName("search.png");
            gsCore.Card_Device = gsResourceManager.getResourceBitmapImageByName("preferences.png");

            // On and off light images.
            gsCore.Luz_ON = gsResourceManager.getResourceBitmapImageByName("luz_on.png");
            gsCore.Luz_OFF = gsResourceManager.getResourceBitmapImageByName("luz_off.png");

            gsCore.Deleting = gsResourceManager.getResourceBitmapImageByName("deleting.png");
            gsCore.Star = gsResourceManager.getResourceBitmapImageByName("star.png");

            // The yes and no images stored in the underscore-prefixed fields.
            gsCore._SI = gsResourceManager.getResourceBitmapImageByName("SI.png");
            gsCore._NO = gsResourceManager.getResourceBitmapImageByName("NO.png");

            // File browser icons. Excel and Acrobat files have their own images, folders use
            // folder.png, and fileunk.png covers anything else.
            gsCore.DirUp = gsResourceManager.getResourceBitmapImageByName("dirup.png");
            gsCore.FileDir = gsResourceManager.getResourceBitmapImageByName("folder.png");
            gsCore.FileXls = gsResourceManager.getResourceBitmapImageByName("excel.png");
            gsCore.FilePdf = gsResourceManager.getResourceBitmapImageByName("acrobat.png");
            gsCore.FileUnk = gsResourceManager.getResourceBitmapImageByName("fileunk.png");

            // The image stored as BitmapUnbound comes from window.png.
            gsCore.BitmapUnbound = gsResourceManager.getResourceBitmapImageByName("window.png");

            gsCore.HasChildren = gsResourceManager.getResourceBitmapImageByName("haschildren.png");

            gsCore.IsLLeno = gsResourceManager.getResourceBitmapImageByName("lleno.png");
            gsCore.IsVacio = gsResourceManager.getResourceBitmapImageByName("vacio.png");

            gsCore.IsTicket = gsResourceManager.getResourceBitmapImageByName("ticket.png");
            gsCore.Puestos = gsResourceManager.getResourceBitmapImageByName("puestos.png");

            // Command button images. Several reuse files loaded elsewhere, such as help.png,
            // search.png, ticket.png, menu_chart.png and menu_calendar.png; Command_Cajon loads
            // cajon2.png.
            gsCore.Command_Tarifa = gsResourceManager.getResourceBitmapImageByName("tarifas.png");
            gsCore.Command_Login = gsResourceManager.getResourceBitmapImageByName("login.png");
            gsCore.Command_Exit = gsResourceManager.getResourceBitmapImageByName("salir.png");
            gsCore.Command_Help = gsResourceManager.getResourceBitmapImageByName("help.png");
            gsCore.Command_Keyboard = gsResourceManager.getResourceBitmapImageByName("teclado.png");
            gsCore.Command_Configuracion = gsResourceManager.getResourceBitmapImageByName("mantenimientos.png");
            gsCore.Command_Clientes = gsResourceManager.getResourceBitmapImageByName("clientes.png");
            gsCore.Command_Proveedores = gsResourceManager.getResourceBitmapImageByName("proveedores.png");
            gsCore.Command_Descuentos = gsResourceManager.getResourceBitmapImageByName("dto.png");
            gsCore.Command_Estadisticas = gsResourceManager.getResourceBitmapImageByName("menu_chart.png");
            gsCore.Command_Caja = gsResourceManager.getResourceBitmapImageByName("menu_calendar.png");
            gsCore.Command_Utilidades = gsResourceManager.getResourceBitmapImageByName("utilidades.png");
            gsCore.Command_Actualizar = gsResourceManager.getResourceBitmapImageByName("actualizar.png");
            gsCore.Command_AbrirCajon = gsResourceManager.getResourceBitmapImageByName("abrircajon.png");
            gsCore.Command_Continuar = gsResourceManager.getResourceBitmapImageByName("continuar.png");
            gsCore.Command_Finalizar = gsResourceManager.getResourceBitmapImageByName("finalizar.png");
            gsCore.Command_Proforma = gsResourceManager.getResourceBitmapImageByName("proforma.png");
            gsCore.Command_DividirTicket = gsResourceManager.getResourceBitmapImageByName("dividir.png");
            gsCore.Command_Back = gsResourceManager.getResourceBitmapImageByName("back.png");
            gsCore.Command_Forward = gsResourceManager.getResourceBitmapImageByName("forward.png");
            gsCore.Command_Buscar = gsResourceManager.getResourceBitmapImageByName("search.png");
            gsCore.Command_Documentos = gsResourceManager.getResourceBitmapImageByName("ticket.png");
            gsCore.Command_Imprimir = gsResourceManager.getResourceBitmapImageByName("print.png");
            gsCore.Command_Cerrar = gsResourceManager.getResourceBitmapImageByName("cerrar.png");
            gsCore.Command_Previsualizar = gsResourceManager.getResourceBitmapImageByName("previsualizar.png");
            gsCore.Command_Abonar = gsResourceManager.getResourceBitmapImageByName("abonar.png");
            gsCore.Command_Restore = gsResourceManager.getResourceBitmapImageByName("restore.png");
            gsCore.Command_Pedido = gsResourceManager.getResourceBitmapImageByName("pedido.png");
            gsCore.Command_Plantilla = gsResourceManager.getResourceBitmapImageByName("plantilla.png");
            gsCore.Command_Genera = gsResourceManager.getResourceBitmapImageByName("genera.png");
            gsCore.Command_Cajon = gsResourceManager.getResourceBitmapImageByName("cajon2.png");
            gsCore.Command_Acciones = gsResourceManager.getResourceBitmapImageByName("actions.png");

            // Toolbar images. ToolBar_BorrarTodo loads eliminartodo.png.
            gsCore.ToolBar_Add=gsResourceManager.getResourceBitmapImageByName("add.png");
			gsCore.ToolBar_Delete=gsResourceManager.getResourceBitmapImageByName("delete.png");
            gsCore.ToolBar_Edit = gsResourceManager.getResourceBitmapImageByName("edit.png");
            gsCore.ToolBar_Completar = gsResourceManager.getResourceBitmapImageByName("completar.png");
            gsCore.ToolBar_Cambiar = gsResourceManager.getResourceBitmapImageByName("cambiar.png");
            gsCore.ToolBar_Duplicar = gsResourceManager.getResourceBitmapImageByName("duplicar.png");
            gsCore.ToolBar_Incrementar = gsResourceManager.getResourceBitmapImageByName("incrementar.png");
            gsCore.ToolBar_Diferenciaciones = gsResourceManager.getResourceBitmapImageByName("diferenciaciones.png");
            gsCore.ToolBar_BorrarTodo = gsResourceManager.getResourceBitmapImageByName("eliminartodo.png");

            // Menu images, mostly from menu_ resources. Some menu entries share one file, as noted
            // at the field declarations.
            gsCore.Menu_Articulos = gsResourceManager.getResourceBitmapImageByName("menu_articulos.png");
            gsCore.Menu_Clientes = gsResourceManager.getResourceBitmapImageByName("menu_clientes.png");
            gsCore.Menu_Descuentos = gsResourceManager.getResourceBitmapImageByName("menu_dto.png");
            gsCore.Menu_Dispositivos = gsResourceManager.getResourceBitmapImageByName("menu_devices.png");
            gsCore.Menu_Divisas = gsResourceManager.getResourceBitmapImageByName("menu_divisas.png");
            gsCore.Menu_Empresa = gsResourceManager.getResourceBitmapImageByName("menu_empresa.png");
            gsCore.Menu_Hora = gsResourceManager.getResourceBitmapImageByName("menu_hora.png");
            gsCore.Menu_Idiomas = gsResourceManager.getResourceBitmapImageByName("menu_idiomas.png");
            gsCore.Menu_Impuestos = gsResourceManager.getResourceBitmapImageByName("menu_medios.png");
            gsCore.Menu_IvaIncluido = gsResourceManager.getResourceBitmapImageByName("menu_ivaincluido.png");
            gsCore.Menu_Medios = gsResourceManager.getResourceBitmapImageByName("menu_mediopago.png");
            gsCore.Menu_Modelos = gsResourceManager.getResourceBitmapImageByName("menu_modelos.png");
            gsCore.Menu_Propiedades = gsResourceManager.getResourceBitmapImageByName("menu_propiedades.png");
            gsCore.Menu_Proveedores = gsResourceManager.getResourceBitmapImageByName("menu_proveedores.png");
            gsCore.Menu_Regiones = gsResourceManager.getResourceBitmapImageByName("menu_region.png");
            gsCore.Menu_Tarifas = gsResourceManager.getResourceBitmapImageByName("menu_tarifas.png");
            gsCore.Menu_TarifasAvanzadas = gsResourceManager.getResourceBitmapImageByName("menu_tarifas.png");
            gsCore.Menu_TienePropiedades = gsResourceManager.getResourceBitmapImageByName("menu_propiedades.png");
            gsCore.Menu_TieneZonas = gsResourceManager.getResourceBitmapImageByName("menu_puestos.png");
            gsCore.Menu_Usuarios = gsResourceManager.getResourceBitmapImageByName("menu_usuarios.png");
            gsCore.Menu_Zonas=gsResourceManager.getResourceBitmapImageByName("menu_puestos.png");
            gsCore.Menu_Chart = gsResourceManager.getResourceBitmapImageByName("menu_chart.png");
            gsCore.Menu_Calendar = gsResourceManager.getResourceBitmapImageByName("menu_calendar.png");

            // Directory reuses the same sbar_directorio1.png file as Popup_Directorio1.
            gsCore.Directory = gsResourceManager.getResourceBitmapImageByName("sbar_directorio1.png");

            // Calendar images: a normal background plus one image each for year, month, day and
            // period.
            gsCore.Calendar_Calendar = gsResourceManager.getResourceBitmapImageByName("calendar_fondonormal.png");
            gsCore.Calendar_Anyo = gsResourceManager.getResourceBitmapImageByName("calendar_unanyo.png");
            gsCore.Calendar_Mes = gsResourceManager.getResourceBitmapImageByName("calendar_unmes.png");
            gsCore.Calendar_Dia = gsResourceManager.getResourceBitmapImageByName("calendar_undia.png");
            gsCore.Calendar_Periodo = gsResourceManager.getResourceBitmapImageByName("calendar_unperiodo.png");

            // Printer images, numbered to match their fields.
            gsCore.Printer1 = gsResourceManager.getResourceBitmapImageByName("printer1.png");
            gsCore.Printer2 = gsResourceManager.getResourceBitmapImageByName("printer2.png");
            gsCore.Printer3 = gsResourceManager.getResourceBitmapImageByName("printer3.png");

            // Utility images from the database- family. UtClear uses database-refresh.png and
            // UtImpExp uses database-impexp.png.
            gsCore.UtBackup = gsResourceManager.getResourceBitmapImageByName("database-export.png");
            gsCore.UtRestore = gsResourceManager.getResourceBitmapImageByName("database-import.png");
            gsCore.UtDelete = gsResourceManager.getResourceBitmapImageByName("database-delete.png");
            gsCore.UtClear = gsResourceManager.getResourceBitmapImageByName("database-refresh.png");
            gsCore.UtImpExp = gsResourceManager.getResourceBitmapImageByName("database-impexp.png");

            // The array is created here with seven slots, and each slot is filled from a .bmp
            // resource. Unlike every other image here, these are not .png files.
            gsCore.Chart = new BitmapSource[7];
            gsCore.Chart[0] = gsResourceManager.getResourceBitmapImageByName("chart_line.bmp");
            gsCore.Chart[1] = gsResourceManager.getResourceBitmapImageByName("chart_area.bmp");
            gsCore.Chart[2] = gsResourceManager.getResourceBitmapImageByName("chart_bar.bmp");
            gsCore.Chart[3] = gsResourceManager.getResourceBitmapImageByName("chart_pie.bmp");
            gsCore.Chart[4] = gsResourceManager.getResourceBitmapImageByName("chart_3d_area.bmp");
            gsCore.Chart[5] = gsResourceManager.getResourceBitmapImageByName("chart_3d_bar.bmp");
            gsCore.Chart[6] = gsResourceManager.getResourceBitmapImageByName("chart_3d_pie.bmp");

            // Explicit return at the end of a void method; it has no effect on the result.
            return;
        }

        /// <summary>
        /// Empty body: calling it changes no state.
        /// </summary>
        public static void InitializeWindowsCache()
        {
        }

        /// <summary>
        /// Builds one instance of each heavy control and template engine and keeps them in static
        /// fields, so their setup has already been done once before any screen needs them. It does
        /// nothing at all unless CACHE is true.
        /// </summary>
        public static void CacheGrid()
        {
            // With CACHE false every cached control field stays null, and no template files are
            // read.
            if (!CACHE)
                return;

            // The grid gets the Azure theme, then a new TableView, which is themed separately.
            // Both are measured against a 100 by 100 size so WPF lays them out, and applies their
            // templates, even though they sit in no window. The BeginInit and EndInit pair runs
            // with nothing between.
            gsCore.TC = new GridControl();
            DevExpress.Wpf.Utils.Themes.ThemeManager.SetThemeName(gsCore.TC, "Azure");
            gsCore.TC.View = new TableView();
            DevExpress.Wpf.Utils.Themes.ThemeManager.SetThemeName(gsCore.TC.View, "Azure");
            gsCore.TC.Measure(new Size(100, 100));
            gsCore.TC.View.Measure(new Size(100, 100));
            gsCore.TC.BeginInit();
            gsCore.TC.EndInit();

            // Same theme, measure and init sequence for a single text editor.
            gsCore.TT = new TextEdit();
            DevExpress.Wpf.Utils.Themes.ThemeManager.SetThemeName(gsCore.TT, "Azure");
            gsCore.TT.Measure(new Size(100, 100));
            gsCore.TT.BeginInit();
            gsCore.TT.EndInit();
            
			// Same sequence for a date editor.
			gsCore.TF = new DateEdit();
            DevExpress.Wpf.Utils.Themes.ThemeManager.SetThemeName(gsCore.TF, "Azure");
            gsCore.TF.Measure(new Size(100, 100));
            gsCore.TF.BeginInit();
            gsCore.TF.EndInit();

            // Same sequence for a spin editor.
            gsCore.TS = new SpinEdit();
            DevExpress.Wpf.Utils.Themes.ThemeManager.SetThemeName(gsCore.TS, "Azure");
            gsCore.TS.Measure(new Size(100, 100));
            gsCore.TS.BeginInit();
            gsCore.TS.EndInit();

            // The custom scroller gets the measure and init steps only; no theme name is set on
            // it.
            gsCore._TS = new gsScroller();
            gsCore._TS.Measure(new Size(100, 100));
            gsCore._TS.BeginInit();
            gsCore._TS.EndInit();

            // The edit grid is not measured. Instead its Width and Height are set to 100 inside
            // the BeginInit and EndInit pair.
            gsCore._EG = new gsEditGrid();
            gsCore._EG.BeginInit();
            gsCore._EG.Width = 100;
            gsCore._EG.Height = 100;
            gsCore._EG.EndInit();

            // The date range editor and the grid views that follow get the same measure, BeginInit
            // and EndInit steps as the scroller, again without a theme name.
            gsCore._DR = new gsEditDateRange();
            gsCore._DR.Measure(new Size(100, 100));
            gsCore._DR.BeginInit();
            gsCore._DR.EndInit();

            gsCore._GVV = new gsGridViewVariable();
            gsCore._GVV.Measure(new Size(100, 100));
            gsCore._GVV.BeginInit();
            gsCore._GVV.EndInit();

            // The three line-ticket view controls are created and measured the same way, one per
            // static field.
            gsCore._TT1 = new gsGridViewItemLineaTicketView();
            gsCore._TT1.Measure(new Size(100, 100));
            gsCore._TT1.BeginInit();
            gsCore._TT1.EndInit();

            gsCore._TT2 = new gsGridViewItemLineaTicketViewLogotipo();
            gsCore._TT2.Measure(new Size(100, 100));
            gsCore._TT2.BeginInit();
            gsCore._TT2.EndInit();

            gsCore._TT3 = new gsGridViewItemLineaTicket();
            gsCore._TT3.Measure(new Size(100, 100));
            gsCore._TT3.BeginInit();
            gsCore._TT3.EndInit();

            // Init must run before LoadTemplate, because both read files from the xml folder
            // relative to the working directory. Test.xml is loaded with the ES and CACHE
            // arguments, which are passed again to Print below.
            gsCore._TM = new CustomPrinterLib.TemplateManager();
            gsCore._TM.Init("xml\\InternationalChars.xml");
            gsCore._TM.LoadTemplate("xml\\Test.xml", "ES", "CACHE");

            // The view library's manager gets the same Init and LoadTemplate calls as the printer
            // library's manager.
            gsCore._TN = new CustomViewLib.TemplateManager();
            gsCore._TN.Init("xml\\InternationalChars.xml");
            gsCore._TN.LoadTemplate("xml\\Test.xml", "ES", "CACHE");
            
            // A new ReceiptData with no fields set serves as the data for both test runs below.
            InterchangeDataLib.ReceiptData d = new InterchangeDataLib.ReceiptData();

            // Runs the view engine once against the cached view template, with the same ES and
            // CACHE arguments used to load it.
            CustomViewLib.CustomViewEngine cve = new CustomViewLib.CustomViewEngine();
            cve.DataToPrint = d;
            cve.Print(gsCore._TN, "ES", "CACHE");

            // The printer engine is built with an empty string and runs the same empty receipt
            // through the printer template manager. Neither engine is kept after this method
            // returns.
            CustomPrinterLib.CustomPrinterEngine cpe = new CustomPrinterLib.CustomPrinterEngine("");
            cpe.DataToPrint = d;
            cpe.Print(gsCore._TM, "ES", "CACHE");

            return;
        }

        /// <summary>
        /// Picks the keyboard layout from the focused element, then places the keyboard above the
        /// element when there is room and below it otherwise. It then sets the horizontal offset
        /// from the layout and shows the popup last. It does nothing while gsPVK is null.
        /// </summary>
        public static void ShowVirtualKeyboard(UIElement elemento)
        {
            if (gsCore.gsPVK != null)
			{
				// Matches on the exact runtime type name, so a class derived from TextEdit,
				// ComboBox or any other listed control falls through to the default qwerty layout.
				switch (elemento.GetType().FullName)
                {
                    case "DevExpress.Wpf.Editors.TextEdit":
                        // Only these exact mask strings select the numeric layout. Any other mask,
                        // including a null one, falls to the default and gives qwerty.
                        switch (((TextEdit)elemento).Mask)
                        {
                            case "#,###,##0":
                            case "#,###,##0.0":
                            case "#,###,##0.00":
                            case "#,###,##0.000":
                            case "c":
                                gsCore.gsPVK._ContentVirtualKeyboard.VirtualKeyboardKind = gsEnum.VirtualKeyboardKindEnum.Numeric;
                                break;
                            // Masks P and D also select numeric; they are separate cases with the
                            // same result as the group above.
                            case "P":
                                gsCore.gsPVK._ContentVirtualKeyboard.VirtualKeyboardKind = gsEnum.VirtualKeyboardKindEnum.Numeric;
                                break;
                            case "D":
                                gsCore.gsPVK._ContentVirtualKeyboard.VirtualKeyboardKind = gsEnum.VirtualKeyboardKindEnum.Numeric;
                                break;
                            default:
                                gsCore.gsPVK._ContentVirtualKeyboard.VirtualKeyboardKind = gsEnum.VirtualKeyboardKindEnum.Qwerty;
                                break;
                        }
                        break;
                    // Password boxes always get the numeric layout.
                    case "System.Windows.Controls.PasswordBox":
                        gsCore.gsPVK._ContentVirtualKeyboard.VirtualKeyboardKind = gsEnum.VirtualKeyboardKindEnum.Numeric;
                        break;
                    // Combo boxes get the full qwerty layout.
                    case "System.Windows.Controls.ComboBox":
                        gsCore.gsPVK._ContentVirtualKeyboard.VirtualKeyboardKind = gsEnum.VirtualKeyboardKindEnum.Qwerty;
                        break;
                    // Spin and date editors both get the numeric layout, whatever their mask.
                    case "DevExpress.Wpf.Editors.SpinEdit":
                        gsCore.gsPVK._ContentVirtualKeyboard.VirtualKeyboardKind = gsEnum.VirtualKeyboardKindEnum.Numeric;
                        break;
                    case "DevExpress.Wpf.Editors.DateEdit":
                        gsCore.gsPVK._ContentVirtualKeyboard.VirtualKeyboardKind = gsEnum.VirtualKeyboardKindEnum.Numeric;
                        break;
                    // A plain TextBox only receives keyboard focus. The layout is not set here, so
                    // the keyboard opens with whatever kind the previous call left, and the
                    // horizontal step below uses that kind.
                    case "System.Windows.Controls.TextBox":
                        Keyboard.Focus(elemento);
                        break;
                    // Any element type not listed above gets qwerty.
                    default:
                        gsCore.gsPVK._ContentVirtualKeyboard.VirtualKeyboardKind = gsEnum.VirtualKeyboardKindEnum.Qwerty;
                        break;
                }

				// Takes the element's top-left corner in screen coordinates. If the keyboard would
				// cross the top edge when placed above, it goes below the element plus 5. Example
				// with yFactor 1, keyboard height 300 and element height 40: at Y 100, 100 - 300 <
				// 0 gives 145; at Y 500 it goes above at 500 - 300 - 18 = 182.
				Point pantallapos = gsScreen.TransformToScreen(new Point(0.0, 0.0), elemento);
                if (pantallapos.Y - gsCore.gsPVK.Height < 0)
                    gsCore.gsPVK.VerticalOffset = pantallapos.Y + elemento.RenderSize.Height * gsScreen.yFactor + 5;
                else
                    gsCore.gsPVK.VerticalOffset = pantallapos.Y - gsCore.gsPVK.Height - 18 * gsScreen.yFactor;

                // Absolute placement makes the offsets set here screen positions rather than
                // positions relative to a placement target.
                gsCore.gsPVK.Placement=PlacementMode.Absolute;
                // Qwerty is centered across the app width: width 1024 with a keyboard 800 wide
                // gives 112. Numeric starts at the element's left edge but is pulled back to end
                // at the app's right edge. Example: X 900 with keyboard width 300 and app width
                // 1024 gives 1200 > 1024, so the offset is 724.
                switch (gsCore.gsPVK._ContentVirtualKeyboard.VirtualKeyboardKind)
                {
                    case gsEnum.VirtualKeyboardKindEnum.Qwerty:
                        gsCore.gsPVK.HorizontalOffset = gsScreen.TheAppSize.Width / 2 - gsCore.gsPVK.Width / 2;
                        break;
                    case gsEnum.VirtualKeyboardKindEnum.Numeric:
                        if (pantallapos.X + gsCore.gsPVK.Width > gsScreen.TheAppSize.Width)
                            gsCore.gsPVK.HorizontalOffset = gsScreen.TheAppSize.Width - gsCore.gsPVK.Width;
                        else
                            gsCore.gsPVK.HorizontalOffset = pantallapos.X;
                        break;
                    // Any other kind leaves the horizontal offset from the previous showing in
                    // place.
                    default:
                        break;
                }
                // Made visible only after both offsets are set, so it opens at the new position.
                gsCore.gsPVK.Visible = true;
            }//end if..
        }
        /// <summary>
        /// Hides the shared keyboard; it does nothing if none is assigned. The last layout and
        /// offsets stay on the popup.
        /// </summary>
        public static void HideVirtualKeyboard()
        {
            if (gsCore.gsPVK != null)
                gsCore.gsPVK.Visible = false;
        }

        /// <summary>
        /// Places thePopup next to theElemento in absolute screen coordinates. The element's own
        /// width and height are scaled by gsScreen factors, while the popup's Width and Height are
        /// used as they are.
        /// </summary>
        public static void RepositionPopup(Popup thePopup, UIElement theElemento, PopupAlignEnum theAlign)
        {
			// The element's top-left corner in screen coordinates, the anchor for every offset
			// below.
			Point pantallapos = gsScreen.TransformToScreen(new Point(0.0, 0.0), theElemento);

            thePopup.Placement = PlacementMode.Absolute;

            // Bottom places the popup 10 units below the element and centers it on the element
            // horizontally. Example with xFactor 1: X 200, element width 100 and popup width 300
            // give 200 + 50 - 150 = 100. No clamping is done, so the offset can be negative.
            if (theAlign==PopupAlignEnum.Bottom)
            {
                thePopup.VerticalOffset = pantallapos.Y + theElemento.RenderSize.Height * gsScreen.xFactor + 10;
                thePopup.HorizontalOffset = pantallapos.X + (theElemento.RenderSize.Width * gsScreen.xFactor) / 2 - thePopup.Width / 2;
                return;
            }
            
            // For Left and Right the popup's top lines up with the element's top, and it is pushed
            // up to end at the screen's bottom edge if needed. Example: Y 700, popup height 200
            // and screen height 768 give 900 > 768, so the offset is 568.
            if (pantallapos.Y + thePopup.Height > gsScreen.TheScreenSize.Height)
                thePopup.VerticalOffset = gsScreen.TheScreenSize.Height - thePopup.Height;
            else
                thePopup.VerticalOffset = pantallapos.Y;

            switch (theAlign)
            {
                case PopupAlignEnum.Left:
                    // Left alignment puts the popup's right edge against the element's left edge.
                    // It flips to the element's right side only when the popup's left edge would
                    // lie left of zero.
                    if (pantallapos.X - thePopup.Width < 0)
                        thePopup.HorizontalOffset = pantallapos.X + theElemento.RenderSize.Width * gsScreen.xFactor;
                    else
                        thePopup.HorizontalOffset = pantallapos.X - thePopup.Width;
                    break;
                // Right puts the popup's left edge on the element's right edge, and flips to the
                // element's left side when it would pass the screen width. Example with xFactor 1:
                // X 900, element 100 and popup 200 give 1200 > 1024, so the offset is 700.
                case PopupAlignEnum.Right:
                    if (pantallapos.X + (theElemento.RenderSize.Width * gsScreen.xFactor) +thePopup.Width > gsScreen.TheScreenSize.Width)
                        thePopup.HorizontalOffset = pantallapos.X - thePopup.Width;
                    else
                        thePopup.HorizontalOffset = pantallapos.X + theElemento.RenderSize.Width * gsScreen.xFactor;
                    break;
                // Bottom has already returned, so only a value outside the enum reaches this
                // branch, and it leaves the horizontal offset unchanged.
                default:
                    break;
            }
            
            return;            
        }

        /// <summary>
        /// Gives focus back to the main window when an application and main window exist. Any
        /// exception from Focus is swallowed, and the bool it returns is ignored, so callers cannot
        /// tell whether focus actually moved.
        /// </summary>
        public static void FocusMain()
        {
            if (Application.Current != null && Application.Current.MainWindow != null)
            {
                try
                {
                    Application.Current.MainWindow.Focus();
                }
                catch
                {
                }
            }
        }
    }
}
