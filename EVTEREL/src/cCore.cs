/*
 * Runs the start-up and screen flow of a touch point-of-sale front end from static members.
 * Secuence reads three integers from the registry, shows a splash window, loads resources, opens
 * named database connections, wires library events and devices, then shows fMain. Everything after
 * that is driven by close events: the language picker hands over to the setup wizard (pAsistente),
 * the wizard to pLogin, login to pVenta, and closing a sale returns to login. VerifyRegistration
 * checks the stored licence against the machine and sets IsDemo, _Version and _Server, which the
 * property setters mirror into gsCore and write back to the registry. Windows, the current user,
 * the two tickets and the virtual keyboard are held in static fields that each screen reads.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Timers;
using System.Resources;
using System.Reflection;
using System.Windows.Controls.Primitives;
using System.Data;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;
using System.Diagnostics;
using pellaVo;
using pellaVo.Abstract;
using pellaVo.WPF;
using pellaVo.Data;
using static pellaVo.Data.gsCommon;
using pellaVo.Persistence;
using pellaVo.Devices;
using pellaVo.Nano;
using pellaVo.WebServer.Client;
using BindingMode = System.Windows.Data.BindingMode;
using gsCore = pellaVo.WPF.gsCore;
using gsResourceManager = pellaVo.gsResourceManager;

namespace EVTEREL
{
    /// <summary>
    /// All members are static, so every value here lasts for the whole process and is seen by every
    /// screen that touches it; nothing resets them between logins.
    /// </summary>
    static class cCore
    {

        public static string CLASIFICACIONESSINO = "S";
        public static string MODIFICADORESSINO = "S";
        public static string PACKSSINO= "S";
        public static string GRUPOSPRODUCCIONSINO = "S";
        public static string _PARAMS = "";

        /// <summary>
        /// Secuence reads both as 1 for success and -1 for failure; any other value, including the
        /// default 0, shows no message and writes nothing.
        /// </summary>
        public static int IsRestore = 0;
        public static int IsReset = 0;
        /// <summary>
        /// The three licence values are written to CAJA only when a restore or reset reports 1 and
        /// none of the three is empty; if one is missing, the other two are ignored as well.
        /// </summary>
        public static string FORCE_LIC = "";
        public static string FORCE_CLA = "";
        public static string FORCE_CON = "";
        /// <summary>
        /// When not empty, this overrides the CAJA/CAJA setting at the end of start-up. On the full
        /// path that happens after the permission table check; on the IsExit path it happens
        /// straight after the restore and reset messages.
        /// </summary>
        public static string _ForceCaja = "";

        /// <summary>
        /// Starts as true and keeps that value unless VerifyRegistration reaches a product case
        /// that assigns it. InitializeNANO accepts demo mode in place of a Nano licence, and
        /// pI_OnLanguageClick offers licence entry while it is true.
        /// </summary>
        public static bool IsDemo = true;
        /// <summary>
        /// Chooses the Secuence branch. False opens the databases with conversion, loads devices
        /// and subsystems and shows fMain. True opens the databases without conversion, applies
        /// only the restore, reset and forced-till settings, and ends with the splash closed and no
        /// main window.
        /// </summary>
        public static bool IsExit = false;

        /// <summary>
        /// Backing fields are filled from the registry by GetVersion, GetServer and GetMultiTPV at
        /// start-up, and are written only through the public properties, which persist each new
        /// value.
        /// </summary>
        private static int _version = 0;
        private static int _multitpv = 0;
        private static int _server = 0;

        public static int _Version
        {
            get
            {
                return _version;
            }
            // The order is: keep the value, mirror it into gsCore, then persist it under
            // HKLM\SOFTWARE\EVTEREL. A failed registry write is swallowed, so the in-memory value
            // can differ from the stored one until the next successful write.
            set
            {
                _version = value;
                gsCore._Version = _version;

                SetVersion(value);
            }
        }
        /// <summary>
        /// Uses the same store, mirror and persist order as _Version, with gsCore._Server and the
        /// registry value named Server. VerifyRegistration assigns it once it has matched a licence
        /// product.
        /// </summary>
        public static int _Server
        {
            get
            {
                return _server;
            }
            set
            {
                _server = value;
                gsCore._Server = _server;

                SetServer(value);
            }
        }

        /// <summary>
        /// Values of _MultiTPV: 0 single till, 1 multi-till (as cMultiTPV stores them).
        /// </summary>
        public enum MultiCaja { MULTITPV_NO, MULTITPV_SI }

        /// <summary>
        /// Unlike the other two properties, this setter does not copy the value into gsCore; it
        /// only stores and persists it. InitializeDatabase compares it with
        /// (int)MultiCaja.MULTITPV_SI, so only the value 1 switches the connections to SQL Server.
        /// </summary>
        public static int _MultiTPV
        {
            get
            {
                return _multitpv;
            }
            set
            {
                _multitpv = value;
                SetMultiTPV(value);
            }
        }

        public static int WorkingBBDD = 0;

        /// <summary>
        /// The setter also publishes the keyboard to gsAbstractCommon.gsaVK. InitializeKeyboards
        /// assigns through this property; writing gsaVK directly would leave the library holding
        /// the previous instance.
        /// </summary>
        public static gsAbstractVirtualKeyboard GsaVK
        {
            get
            {
                return gsaVK;
            }
            set
            {
                gsaVK = value;
                gsAbstractCommon.gsaVK = gsaVK;
            }
        }

        /// <summary>
        /// Copied from the login screen in pLogn_OnLoginClose. They keep the last user's values
        /// after the sale screen closes, until the next login overwrites them.
        /// </summary>
        public static string _CodigoUsuario;
        public static string _NombreUsuario;
        public static bool _TrainingUsuario;
        public static byte[] _FotoUsuario;

        /// <summary>
        /// Filled by InitializeResources from whichever theme and resolution resource file it
        /// selected, so they are null before Secuence reaches that step.
        /// </summary>
        public static BitmapImage BackgroundMain;
        public static BitmapImage BackgroundAssist;
        public static BitmapImage BackgroundTraining;

        public static fSplash _WindowSplash;
        public static fMain _WindowMain;

        /// <summary>
        /// Created once by ShowLoginForm with two entries: index 0 on connection "main" and index 1
        /// on connection "training".
        /// </summary>
        public static zTicket[] aTicket;

        private static Timer ti;

        private static gsAbstractVirtualKeyboard gsaVK;

        public static gsTestAlive gsTAlive;

        public static pIdioma pI;
        public static pAsistente pA;
        private static pLogin pLogn;
        public static pVenta pVent;

        /// <summary>
        /// Creates the key if needed, then opens it writable and reads Version. When the value is
        /// absent, the default is a string, so the int cast throws and the catch leaves 0 and
        /// copies it to gsCore. An access failure on HKLM also ends in the catch.
        /// </summary>
        private static void GetVersion()
        {
            try
            {
                Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\EVTEREL");
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\EVTEREL", true);
                _version = (int)key.GetValue("Version", "");
            }
            catch
            {
                _version = 0;
                gsCore._Version = _version;
            }
        }

        /// <summary>
        /// CreateSubKey makes sure the key exists before it is opened for writing. An int passed to
        /// SetValue is stored as a DWORD. Any failure, such as no write access to HKLM, is
        /// swallowed, so callers never learn whether the value was stored.
        /// </summary>
        private static void SetVersion(int value)
        {
            try
            {
                Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\EVTEREL");
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\EVTEREL", true);
                key.SetValue("Version", value);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Unlike GetVersion, a successful read also copies the value into gsCore._Server. The
        /// catch only resets the local field to 0 and leaves gsCore as it was.
        /// </summary>
        private static void GetServer()
        {
            try
            {
                Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\EVTEREL");
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\EVTEREL", true);
                _server = (int)key.GetValue("Server", "");
                gsCore._Server = _server;
            }
            catch
            {
                _server = 0;
            }
        }

        /// <summary>
        /// Besides the _Server setter, VerifyRegistration calls this directly. That direct call
        /// changes only the registry, not _server or gsCore._Server.
        /// </summary>
        private static void SetServer(int value)
        {
            try
            {
                Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\EVTEREL");
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\EVTEREL", true);
                key.SetValue("Server", value);
            }
            catch
            {
            }
        }

        /// <summary>
        /// A missing value, a non-int value or a registry error all leave 0, which
        /// InitializeDatabase treats as a single till using the local database files.
        /// </summary>
        private static void GetMultiTPV()
        {
            try
            {
                Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\EVTEREL");
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\EVTEREL", true);
                _multitpv = (int)key.GetValue("MultiTPV", "");
            }
            catch
            {
                _multitpv = 0;
            }
        }

        private static void SetMultiTPV(int value)
        {
            try
            {
                Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\EVTEREL");
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\EVTEREL", true);
                key.SetValue("MultiTPV", value);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Several steps depend on earlier ones. The screen resolution must be set before
        /// InitializeResources, which picks the 1024 or 800 resource set from it. The registry must
        /// be read before InitializeDatabase, which checks _MultiTPV. The splash must exist before
        /// any SetProgress call.
        /// </summary>
        public static void Secuence()
        {
            gsScreen.SetResolution();

            SetFrameRate();

            // These three reads must come before InitializeDatabase, because _MultiTPV decides
            // whether "main", "catalog" and "training" go to SQL Server or to the local files.
            GetVersion();
            GetServer();
            GetMultiTPV();

            ShowSplash();

            InitializeDictionaries();
            InitializeResources();

            _WindowSplash.SetProgress(gsLanguaje.GetLanguajeString("Recursos actualizados"));

            InitializeLogSystem();
            InitializeDisplayMessageHandle();

            // Both branches open the databases and handle restore and reset results. Only the
            // first converts the database, initialises devices and services, and shows the main
            // window.
            if (IsExit == false)
            {
                // The result comes from cTargetDatabaseVersion.ConvertDatabase, not from opening
                // the connections. When it is false, everything up to HideSplash is skipped and
                // the application is left without a main window.
                if (InitializeDatabase(true))
                {
                    _WindowSplash.SetProgress(gsLanguaje.GetLanguajeString("BB.DD. Abiertas"));

                    // Keyboards are built only after the databases are open, because
                    // InitializeKeyboards and SetKeyboardLayout read CAJA/KEYBOARD and CLNT/REGION
                    // through gsConfigData.
                    InitializeKeyboards();

                    // A successful restore writes the forced licence, key and counter-key back
                    // into CAJA config before the next steps, such as VerifyRegistration, read
                    // them.
                    if (IsRestore == 1)
                    {
                        if (FORCE_LIC != "" && FORCE_CLA != "" && FORCE_CON != "")
                        {
                            gsConfigData.SetConfig("CAJA", "LICENCIA", FORCE_LIC);
                            gsConfigData.SetConfig("CAJA", "CLAVE", FORCE_CLA);
                            gsConfigData.SetConfig("CAJA", "CONTRACLAVE", FORCE_CON);
                        }

                        new gsAbstractMessage()
                        {
                            Kind = gsMessage.MensajeKind.Information,
                            Message = gsLanguaje.GetLanguajeString("Copia de seguridad restaurada con éxito."),
                            StackTrace = ""
                        }.Run();
                    }

                    if (IsRestore == -1)
                    {
                        new gsAbstractMessage()
                        {
                            Kind = gsMessage.MensajeKind.Error,
                            Message = gsLanguaje.GetLanguajeString("Se ha producido un problema al recuperar la Copia de Seguridad."),
                            StackTrace = ""
                        }.Run();
                    }

                    // A successful reset reapplies the forced licence values in the same way as a
                    // restore, then reports that all information was removed.
                    if (IsReset == 1)
                    {
                        if (FORCE_LIC != "" && FORCE_CLA != "" && FORCE_CON != "")
                        {
                            gsConfigData.SetConfig("CAJA", "LICENCIA", FORCE_LIC);
                            gsConfigData.SetConfig("CAJA", "CLAVE", FORCE_CLA);
                            gsConfigData.SetConfig("CAJA", "CONTRACLAVE", FORCE_CON);
                        }

                        new gsAbstractMessage()
                        {
                            Kind = gsMessage.MensajeKind.Information,
                            Message = gsLanguaje.GetLanguajeString("Se ha eliminado correctamente toda la información."),
                            StackTrace = ""
                        }.Run();
                    }

                    if (IsReset == -1)
                    {
                        new gsAbstractMessage()
                        {
                            Kind = gsMessage.MensajeKind.Error,
                            Message = gsLanguaje.GetLanguajeString("Se ha producido un problema al intentar eliminar toda la información."),
                            StackTrace = ""
                        }.Run();
                    }

                    _WindowSplash.SetProgress(gsLanguaje.GetLanguajeString("Cargando dispositivos"));

                    // Each of the two calls first runs the library's own initialisation and then
                    // loads the rows into the matching data class, so devices come before
                    // workstations.
                    InitializeDevices();
                    InitializePuestos();

                    _WindowSplash.SetProgress(gsLanguaje.GetLanguajeString("Iniciando cliente SOAP"));

                    InitializeSoapClient();

                    InitializeAutomations();

                    _WindowSplash.SetProgress(gsLanguaje.GetLanguajeString("Cargando dominios"));

                    // The handler registered here writes into the "catalog" connection, so it can
                    // only be attached after InitializeDatabase has created that connection.
                    InitializeImageCatalogCallback();

                    InitializeDomains();
                    InitializeSubscriptors();

                    InitializeWindowCards();

                    // Runs after domains and subscriptors are initialised and before the forced
                    // till number and the main window.
                    cUserPermissions.CheckPermissionTable();

                    if (_ForceCaja != "")
                    {
                        gsConfigData.SetConfig("CAJA", "CAJA", _ForceCaja);
                    }

                    _WindowSplash.SetProgress(gsLanguaje.GetLanguajeString("Proceso finalizado"));

                    // The splash is faded here and then closed by HideSplash at the end of the
                    // method, after fMain has been created and shown.
                    FadeSplash();

                    ShowMainWindow();
                }
            }
            else
            {
                // Passing false skips ConvertDatabase, so this call returns true. The branch loads
                // no devices, SOAP client, domains or main window.
                if (InitializeDatabase(false))
                {
                    _WindowSplash.SetProgress(gsLanguaje.GetLanguajeString("BB.DD. Abiertas"));

                    InitializeKeyboards();

                    if (IsRestore == 1)
                    {
                        if (FORCE_LIC != "" && FORCE_CLA != "" && FORCE_CON != "")
                        {
                            gsConfigData.SetConfig("CAJA", "LICENCIA", FORCE_LIC);
                            gsConfigData.SetConfig("CAJA", "CLAVE", FORCE_CLA);
                            gsConfigData.SetConfig("CAJA", "CONTRACLAVE", FORCE_CON);
                        }

                        new gsAbstractMessage()
                        {
                            Kind = gsMessage.MensajeKind.Information,
                            Message = gsLanguaje.GetLanguajeString("Copia de seguridad restaurada con éxito."),
                            StackTrace = ""
                        }.Run();
                    }

                    if (IsRestore == -1)
                    {
                        new gsAbstractMessage()
                        {
                            Kind = gsMessage.MensajeKind.Error,
                            Message = gsLanguaje.GetLanguajeString("Se ha producido un problema al recuperar la Copia de Seguridad."),
                            StackTrace = ""
                        }.Run();
                    }

                    if (IsReset == 1)
                    {
                        if (FORCE_LIC != "" && FORCE_CLA != "" && FORCE_CON != "")
                        {
                            gsConfigData.SetConfig("CAJA", "LICENCIA", FORCE_LIC);
                            gsConfigData.SetConfig("CAJA", "CLAVE", FORCE_CLA);
                            gsConfigData.SetConfig("CAJA", "CONTRACLAVE", FORCE_CON);
                        }

                        new gsAbstractMessage()
                        {
                            Kind = gsMessage.MensajeKind.Information,
                            Message = gsLanguaje.GetLanguajeString("Se ha eliminado correctamente toda la información."),
                            StackTrace = ""
                        }.Run();
                    }

                    if (IsReset == -1)
                    {
                        new gsAbstractMessage()
                        {
                            Kind = gsMessage.MensajeKind.Error,
                            Message = gsLanguaje.GetLanguajeString("Se ha producido un problema al intentar eliminar toda la información."),
                            StackTrace = ""
                        }.Run();
                    }

                    if (_ForceCaja != "")
                    {
                        gsConfigData.SetConfig("CAJA", "CAJA", _ForceCaja);
                    }

                    _WindowSplash.SetProgress(gsLanguaje.GetLanguajeString("Proceso finalizado"));

                    FadeSplash();
                }
            }

            // Reached by whichever branch ran, including when database conversion returned false,
            // so the splash window is always closed when Secuence returns without throwing.
            HideSplash();
        }

        #region Common ===========================================================================
        private static void InitializeDictionaries()
        {
            gsDictionaryManager.Initialize();
        }

        /// <summary>
        /// OverrideMetadata changes the default frame rate for every Timeline that sets none,
        /// capping animations at 10 frames per second. WPF throws if metadata is overridden twice
        /// for the same type, so this must run at most once per process while GraphicFullFrameRate
        /// is false.
        /// </summary>
        public static void SetFrameRate()
        {
            if (gsCore.GraphicFullFrameRate == false)
            {
                Timeline.DesiredFrameRateProperty.OverrideMetadata(
                    typeof(Timeline),
                    new FrameworkPropertyMetadata { DefaultValue = 10 }
                );
            }
        }

        /// <summary>
        /// The handler is added with +=, so each extra call attaches it again and every added image
        /// would then be stored once per attachment.
        /// </summary>
        public static void InitializeImageCatalogCallback()
        {
            pellaVo.Persistence.gsCore.OnAddImageToCatalogEvent += new pellaVo.Persistence.gsCore.AddImageToCatalogEvent(gsCore_OnAddImageToCatalogEvent);
        }

        /// <summary>
        /// Stores a byte array in the catalog under one fixed category. It first adds the category
        /// row when missing, then inserts the image row, opening and destroying a separate data
        /// source for each table on the "catalog" connection.
        /// </summary>
        static void gsCore_OnAddImageToCatalogEvent(Byte[] image)
        {
            //Comprueba si existe la categoría 'definidas por el usuario'
            string _Nombre = "definidas por el usuario";

            gsGenericDataSource categorias = new gsGenericDataSource(Application.Current.MainWindow);
            categorias.ConnectionId = "catalog";
            categorias.Query = "SELECT * FROM categorias";
            categorias.ActivateDataConnection(false);

            DataRow row;

            // Rows.Find needs a primary key on the loaded DataTable and matches the key against
            // the category name. Without a key it throws instead of returning null.
            if (categorias.DatabaseTable.BindingSource.TheDataTable.Rows.Find(_Nombre) == null)
            {
                row = categorias.DatabaseTable.BindingSource.TheDataTable.NewRow();

                row.SetField<string>("categoria", _Nombre);

                categorias.DatabaseTable.BindingSource.TheDataTable.Rows.Add(row);
                categorias.DatabaseTable.BindingSource.MustRefreshData();
            }

            categorias.CloseDataConnection();
            categorias.Destroy();
            categorias = null;

            //Almacena la imagen
            gsGenericDataSource images = new gsGenericDataSource(Application.Current.MainWindow);
            images.ConnectionId = "catalog";
            images.Query = "SELECT * FROM imagenes";
            images.ActivateDataConnection(false);

            DataRow row2 = images.DatabaseTable.BindingSource.TheDataTable.NewRow();

            row2.SetField<string>("categoria", _Nombre);
            // The row name is the current DateTime.Ticks value written as decimal digits, so two
            // images stored within the same 100-nanosecond tick would get the same name.
            row2.SetField<string>("nombre", DateTime.Now.Ticks.ToString());
            row2.SetField<Byte[]>("imagen", image);

            images.DatabaseTable.BindingSource.TheDataTable.Rows.Add(row2);
            images.DatabaseTable.BindingSource.MustRefreshData();

            images.CloseDataConnection();
            images.Destroy();
            images = null;
        }

        public static void InitializeDevices()
        {
            pellaVo.Persistence.gsCore.InitializeDevices();
            gsDevicesData.LoadDevices();
        }

        public static void InitializePuestos()
        {
            pellaVo.Persistence.gsCore.InitializePuestos();
            gsPuestosData.LoadPuestos();
        }

        /// <summary>
        /// The layout is set before CreateComponent, and fVK is read only after it. Activation
        /// comes from CAJA/KEYBOARD: only "1" turns it on, and any other value, including null,
        /// turns it off. The event hooked last writes the user's toggle back to the same key, so
        /// the choice survives a restart.
        /// </summary>
        public static void InitializeKeyboards()
        {
            GsaVK = new gsAbstractVirtualKeyboard();

            SetKeyboardLayout();

            GsaVK.VirtualKeyboardKind = gsEnum.VirtualKeyboardKindEnum.Qwerty;
            GsaVK.CreateComponent();

            GsaVK.VirtualKeyboardKind = gsEnum.VirtualKeyboardKindEnum.Qwerty;

            if (gsConfigData.GetConfig("CAJA", "KEYBOARD") == "1")
            {
                GsaVK.Activated = true;
            }
            else
            {
                GsaVK.Activated = false;
            }

            gsCore.gsPVK = GsaVK.fVK;
            GsaVK.fVK.OnKeyboardActivatedChanged += new gsPopupVirtualKeyboard.KeyboardActivatedChangedHandler(fVK_OnKeyboardActivatedChanged);
        }

        /// <summary>
        /// Sets the language used for printing. When CLNT/TICKETLANG is empty, it looks up the
        /// language of the configured region, or falls back to the screen language, and stores the
        /// result so later starts skip the query. Example: REGION "4" with a matching row whose
        /// Idioma is 2 stores "2" and sets LanguajeID_Printer to 2.
        /// </summary>
        public static void InitializeRegion()
        {
            string _Idioma = gsConfigData.GetConfig("CLNT", "TICKETLANG");
            string _Region = gsConfigData.GetConfig("CLNT", "REGION");

            int _IDIOMA = -1;

            if (_Idioma == null || _Idioma == "")
            {
                int _CodigoRegion;
                // If REGION is empty or not a number, TryParse leaves 0, so the query asks for
                // region code 0. The text added to the query is always an integer.
                int.TryParse(_Region, out _CodigoRegion);

                gsGenericDataSource CATALOGOREGIONES = new gsGenericDataSource(Application.Current.MainWindow);
                CATALOGOREGIONES.IsReadOnly = true;
                CATALOGOREGIONES.ConnectionId = "glo";
                CATALOGOREGIONES.Query = "SELECT * FROM CatalogoRegiones where Codigo = " + _CodigoRegion;
                CATALOGOREGIONES.ActivateDataConnection(false);

                if (CATALOGOREGIONES.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
                {
                    _IDIOMA = CATALOGOREGIONES.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<int>("Idioma");
                }
                else
                {
                    _IDIOMA = gsLanguaje.LanguajeID;
                }

                CATALOGOREGIONES.CloseDataConnection();
                CATALOGOREGIONES.Destroy();

                CATALOGOREGIONES = null;
                
                gsConfigData.SetConfig("CLNT", "TICKETLANG", _IDIOMA.ToString());

                _Idioma = _IDIOMA.ToString();
            }

            // Convert.ToInt16 throws if a stored TICKETLANG is not a number within the Int16
            // range.
            gsLanguaje.LanguajeID_Printer = Convert.ToInt16(_Idioma);
        }

        /// <summary>
        /// Overwrites entries 0 to 2 of the shared parity label table with translated words.
        /// pI_OnLanguageClick calls it after the language is set, so the labels follow the chosen
        /// language.
        /// </summary>
        public static void InitializeParityLit()
        {
            gsEnum.SerialPortParityLit[0] = gsLanguaje.GetLanguajeString("Ninguna");
            gsEnum.SerialPortParityLit[1] = gsLanguaje.GetLanguajeString("Par");
            gsEnum.SerialPortParityLit[2] = gsLanguaje.GetLanguajeString("Impar");
        }

        /// <summary>
        /// Regions "1" to "3" and any unlisted value, including null, give the Spanish layout, and
        /// "4" gives French. GsaVK must already exist, so this works only inside or after
        /// InitializeKeyboards.
        /// </summary>
        public static void SetKeyboardLayout()
        {
            string _Region = gsConfigData.GetConfig("CLNT", "REGION");

            switch (_Region)
            {
                case "1":
                case "2":
                case "3":
                    GsaVK.KeyboardLayout = gsEnum.VirtualLanguageLayout.Spanish;
                    break;
                case "4":
                    GsaVK.KeyboardLayout = gsEnum.VirtualLanguageLayout.French;
                    break;
                default:
                    GsaVK.KeyboardLayout = gsEnum.VirtualLanguageLayout.Spanish;
                    break;
            }
        }

        /// <summary>
        /// Returns the same region-to-layout mapping that SetKeyboardLayout applies. The two
        /// switches have to be changed together or the returned layout and the keyboard will
        /// differ.
        /// </summary>
        public static gsEnum.VirtualLanguageLayout GetRegionLayout()
        {
            string _Region = gsConfigData.GetConfig("CLNT", "REGION");

            switch (_Region)
            {
                case "1":
                case "2":
                case "3":
                    return gsEnum.VirtualLanguageLayout.Spanish;
                case "4":
                    return gsEnum.VirtualLanguageLayout.French;
                default:
                    return gsEnum.VirtualLanguageLayout.Spanish;
            }
        }
        
        /// <summary>
        /// Only the exact string "4" counts; null, an empty value or a padded value such as "04"
        /// return false.
        /// </summary>
        public static bool IsRegionFrancia()
        {
            string _Region = gsConfigData.GetConfig("CLNT", "REGION");

            if (_Region == "4")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Only region "1" returns true. Regions "2" and "3" get the Spanish keyboard layout but
        /// still return false here.
        /// </summary>
        public static bool IsRegionSpain()
        {
            string _Region = gsConfigData.GetConfig("CLNT", "REGION");

            if (_Region == "1")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        static void fVK_OnKeyboardActivatedChanged(bool activated)
        {
            if (activated == true)
            {
                gsConfigData.SetConfig("CAJA", "KEYBOARD", "1");
            }
            else
            {
                gsConfigData.SetConfig("CAJA", "KEYBOARD", "0");
            }
        }

        /// <summary>
        /// Routes library error and information messages to message boxes. The handlers are added
        /// with +=, so a second call would show each message twice.
        /// </summary>
        public static void InitializeDisplayMessageHandle()
        {
            gsMessage.OnMessageDisplay += new gsMessage.gsMessageHandler(gsMessage_OnMessageDisplay);
            gsMessage.OnMessageInfoDisplay += new gsMessage.gsMessageInfoHandler(gsMessage_OnMessageInfoDisplay);
        }

        static void gsMessage_OnMessageDisplay(object sender, string message, string stacktrace)
        {
            // The owner is whatever Application.Current.MainWindow is when the message arrives.
            // Until ShowMainWindow replaces it with fMain, that is not the main sales window.
            new gsAbstractMessage(Application.Current.MainWindow)
            {
                Kind = gsMessage.MensajeKind.Error,
                Message = message,
                StackTrace = stacktrace
            }.Run(Application.Current.MainWindow);
        }

        static void gsMessage_OnMessageInfoDisplay(object sender, string message, string stacktrace)
        {
            new gsAbstractMessage(Application.Current.MainWindow)
            {
                Kind = gsMessage.MensajeKind.Information,
                Message = message,
                StackTrace = stacktrace
            }.Run(Application.Current.MainWindow);
        }

        /// <summary>
        /// The splash is created and shown first so that every later SetProgress call in Secuence
        /// has a window to update.
        /// </summary>
        private static void ShowSplash()
        {
            cCore._WindowSplash = new fSplash();
            _WindowSplash.Name = "WindowSplash";

            _WindowSplash.Show();

            _WindowSplash.FadeIn();
            _WindowSplash.Yield(20000000);
        }

        private static void FadeSplash()
        {
            _WindowSplash.FadeOut();
        }

        private static void HideSplash()
        {
            _WindowSplash.Close();
        }

        /// <summary>
        /// fMain becomes Application.Current.MainWindow only after it is shown, and from then on
        /// library messages use it as their owner. With no stored CAJA/IDIOMA, the language picker
        /// is placed in the frame and its click continues the flow. Otherwise the stored language
        /// is applied and the handler is called directly with -1, skipping the picker.
        /// </summary>
        private static void ShowMainWindow()
        {
            _WindowMain = new fMain();
            _WindowMain.Show();

            Application.Current.MainWindow = _WindowMain;

            string _Value;
            _Value = gsConfigData.GetConfig("CAJA", "IDIOMA");

            if (_Value == "")
            {
                pI = new pIdioma();

                pI.OnLanguageClick += new pIdioma.LanguageClick(pI_OnLanguageClick);
                pI.WindowOwner = _WindowMain;
                pI.CanvasOwner = _WindowMain.fMainFrame;
                pI.BeginInit();
                pI.EndInit();
                _WindowMain.fMainFrame.Children.Add(pI);
            }
            else
            {
                // Convert.ToInt16 throws on text that is not a number. A null string converts to 0
                // instead, which is the same value InitializeDatabase sets for an empty IDIOMA.
                gsLanguaje.LanguajeID = Convert.ToInt16(_Value);

                pI_OnLanguageClick(null, -1);
            }
        }
        #endregion

        #region Idioma ===========================================================================
        /// <summary>
        /// A value of -1 means the language was already loaded from config, so nothing is saved.
        /// Any other value becomes the current language and is stored in CAJA/IDIOMA. The method
        /// then rebuilds the parity labels, shows the non-release warning, places a new wizard in
        /// the cleared frame, and decides from the licence which wizard step to open or whether to
        /// skip it.
        /// </summary>
        private static void pI_OnLanguageClick(object sender, Int32 Value)
        {
            if (Value != -1)
            {
                gsLanguaje.LanguajeID = Value;
                gsConfigData.SetConfig("CAJA", "IDIOMA", Value.ToString());
            }

            InitializeParityLit();

            if (IsBeta())
            {
                new gsAbstractMessage()
                {
                    Kind = gsMessage.MensajeKind.Alert,
                    Message = gsLanguaje.GetLanguajeString("Está utilizando una versión NO OFICIAL del programa. Contacte con el distribuidor más cercano para adquirir una versión adecuada del programa.") + "\n" + gsLanguaje.GetLanguajeString("EVTEREL no se hace responsable de los daños que pueda ocasionar esta versión del programa."),
                    StackTrace = ""
                }.Run();
            }

            pA = new pAsistente();

            pA.OnAsistenteClose += new pAsistente.AsistenteCloseHandler(pA_OnAsistenteClose);
            pA.WindowOwner = _WindowMain;
            pA.BeginInit();
            pA.EndInit();
            // Clearing the frame removes the language picker, if one was added, before the wizard
            // is added.
            _WindowMain.fMainFrame.Children.Clear();
            _WindowMain.fMainFrame.Children.Add(pA);

            // Every path inside this block ends in return. The wizard's default Run below is
            // reached only when registration fails, and then it is started without a step number.
            if (VerifyRegistration())
            {
                // A demo user who answers yes is sent to the wizard's default start and the rest
                // of the method is skipped. Any other answer continues as a registered install.
                if (IsDemo)
                {
                    Nullable<bool> result = new gsAbstractMessage()
                    {
                        Kind = gsMessage.MensajeKind.Information,
                        Message = gsLanguaje.GetLanguajeString("Está utilizando una versión de demostración. Contacte con el distribuidor más cercano para adquirir una licencia definitiva.") + "\n" + gsLanguaje.GetLanguajeString("¿Desea introducir ahora el código de licencia definitiva?."),
                        StackTrace = ""
                    }.Run();

                    // result == true already rules out null, so only an explicit yes takes this
                    // path.
                    if (result == true && result != null)
                    {
                        pA.Run();
                        return;
                    }
                }

                // Step 2 is chosen for the server licences ProServerDemo and ProServerRetail, step
                // 1 for ProDemo and ProRetail, and step 3 for every other product. In multi-till
                // mode, step 3 is used directly when the server database sg_v2 already exists.
                if (IsAsistenteCompleted() == false)
                {
                    if (_MultiTPV == 1)
                    {
                        string _Servidor = gsConfigData.GetConfig("CAJA", "SQLSERVER");
                        string _Usuario = gsConfigData.GetConfig("CAJA", "SQLUSUARIO");
                        string _Password = gsConfigData.GetConfig("CAJA", "SQLPASSWORD");

                        // Checks for sg_v2 through the "main" connection with the SQL credentials
                        // from CAJA config, as InitializeDatabase did with its test connection.
                        bool _IsSQL = gsGDC.GetDataConnectionFindById("main").GetDatabaseExists(_Servidor, "sg_v2", _Usuario, _Password);

                        if (_IsSQL == false)
                        {
                            switch (GetLicenseKind())
                            {
                                case gsUniqueID.Product.ProServerDemo:
                                case gsUniqueID.Product.ProServerRetail:
                                    pA.Run(2);
                                    break;
                                case gsUniqueID.Product.ProDemo:
                                case gsUniqueID.Product.ProRetail:
                                    pA.Run(1);
                                    break;
                                default:
                                    pA.Run(3);
                                    break;
                            }
                        }
                        else
                        {
                            pA.Run(3);
                        }
                    }
                    else
                    {
                        // This local string hides the _MultiTPV property inside this block and
                        // holds the CAJA/MULTITPV setting, not the registry value. Only "N" goes
                        // straight to step 3; an empty value and any other value both pick the
                        // step from the licence kind.
                        string _MultiTPV = gsConfigData.GetConfig("CAJA", "MULTITPV");

                        if (_MultiTPV == "")
                        {
                            switch (GetLicenseKind())
                            {
                                case gsUniqueID.Product.ProServerDemo:
                                case gsUniqueID.Product.ProServerRetail:
                                    pA.Run(2);
                                    break;
                                case gsUniqueID.Product.ProDemo:
                                case gsUniqueID.Product.ProRetail:
                                    pA.Run(1);
                                    break;
                                default:
                                    pA.Run(3);
                                    break;
                            }
                        }
                        else if (_MultiTPV == "N")
                        {
                            pA.Run(3);
                        }
                        else
                        {
                            switch (GetLicenseKind())
                            {
                                case gsUniqueID.Product.ProServerDemo:
                                case gsUniqueID.Product.ProServerRetail:
                                    pA.Run(2);
                                    break;
                                case gsUniqueID.Product.ProDemo:
                                case gsUniqueID.Product.ProRetail:
                                    pA.Run(1);
                                    break;
                                default:
                                    pA.Run(3);
                                    break;
                            }
                        }
                    }
                }
                else
                {
                    // The wizard is already done, so it is skipped. A multi-till setup whose
                    // server database is missing still reopens it at the client or server step,
                    // or at step 3 for other licences.
                    if (_MultiTPV == 1)
                    {
                        string _Servidor = gsConfigData.GetConfig("CAJA", "SQLSERVER");
                        string _Usuario = gsConfigData.GetConfig("CAJA", "SQLUSUARIO");
                        string _Password = gsConfigData.GetConfig("CAJA", "SQLPASSWORD");

                        bool _IsSQL = gsGDC.GetDataConnectionFindById("main").GetDatabaseExists(_Servidor, "sg_v2", _Usuario, _Password);

                        if (_IsSQL == false)
                        {
                            switch (GetLicenseKind())
                            {
                                case gsUniqueID.Product.ProServerDemo:
                                case gsUniqueID.Product.ProServerRetail:
                                    pA.Run(2);
                                    break;
                                case gsUniqueID.Product.ProDemo:
                                case gsUniqueID.Product.ProRetail:
                                    pA.Run(1);
                                    break;
                                default:
                                    pA.Run(3);
                                    break;
                            }
                        }
                        else
                        {
                            // Calling the close handler directly skips the wizard. It marks the
                            // wizard completed, prepares the ticket language and opens the login
                            // screen.
                            pA_OnAsistenteClose();
                        }
                    }
                    else
                    {
                        pA_OnAsistenteClose();
                    }
                }

                return;
            }

            pA.Run();
        }
        #endregion

        #region Asistente ========================================================================
        /// <summary>
        /// Also called directly when the wizard is skipped. It writes ASISTENTECOMPLETADO on every
        /// call, then InitializeRegion, which needs the "glo" connection, before login. pA is set
        /// to null, so any later use needs a new wizard.
        /// </summary>
        public static void pA_OnAsistenteClose()
        {
            pA.Visibility = Visibility.Hidden;
            _WindowMain.fMainFrame.Children.Clear();
            pA = null;

            SetAsistenteCompleted();
            InitializeRegion();

            ShowLoginForm();
        }
        #endregion

        #region Login
        /// <summary>
        /// ShowLoginForm runs again after every sale screen closes. This flag keeps the ticket
        /// connections, both zTicket instances and the NANO device from being created more than
        /// once.
        /// </summary>
        private static bool IsTicketClassInitialized = false;

        /// <summary>
        /// cTicket.CreateDatabaseConnections must run before the tickets call Initialize on their
        /// connection ids. A new pLogin is built on each call and added to a frame that the callers
        /// have already cleared.
        /// </summary>
        public static void ShowLoginForm()
        {
            if (IsTicketClassInitialized == false)
            {
                cTicket.CreateDatabaseConnections();

                aTicket = new zTicket[2];

                aTicket[0] = new zTicket();
                aTicket[0].Initialize("main");

                aTicket[1] = new zTicket();
                aTicket[1].Initialize("training");

                IsTicketClassInitialized = true;

                InitializeNANO();
            }

            pLogn = new pLogin();

            pLogn.OnLoginClose += new pLogin.LoginCloseHandler(pLogn_OnLoginClose);
            pLogn.WindowOwner = _WindowMain;
            pLogn.BeginInit();
            pLogn.EndInit();
            _WindowMain.fMainFrame.Children.Add(pLogn);
            pLogn.Run();

            pLogn.Focus();
            pLogn.GainFocus();
        }

        /// <summary>
        /// The login values are copied into the new pVenta and the static user fields before pLogn
        /// is hidden and set to null, because they are read from pLogn.
        /// </summary>
        private static void pLogn_OnLoginClose()
        {
            pVent = new pVenta();

            pVent.Codigo_Usuario = pLogn.Codigo_Usuario;
            pVent.Nombre_Usuario = pLogn.Nombre_Usuario;
            pVent.Training_Usuario = pLogn.Training_Usuario;
            pVent.Foto_Usuario = pLogn.Foto_Usuario;

            _CodigoUsuario = pLogn.Codigo_Usuario;
            _NombreUsuario = pLogn.Nombre_Usuario;
            _TrainingUsuario = pLogn.Training_Usuario;
            _FotoUsuario = pLogn.Foto_Usuario;

            pLogn.Visibility = Visibility.Hidden;
            _WindowMain.fMainFrame.Children.Clear();
            pLogn = null;

            ShowVentaForm();
        }
        #endregion

        #region Venta
        /// <summary>
        /// Expects pVent to be set already, as pLogn_OnLoginClose does. The close handler is
        /// attached to that instance, so each new pVenta gets its own single subscription.
        /// </summary>
        public static void ShowVentaForm()
        {
            pVent.OnVentaClose += new pVenta.VentaCloseHandler(pVent_OnVentaClose);
            pVent.WindowOwner = _WindowMain;
            pVent.BeginInit();
            pVent.EndInit();
            _WindowMain.fMainFrame.Children.Add(pVent);
            pVent.Run();
        }

        /// <summary>
        /// A sale screen closing always returns to login, and the next login builds a fresh pVenta.
        /// </summary>
        private static void pVent_OnVentaClose()
        {
            pVent.Visibility = Visibility.Hidden;
            _WindowMain.fMainFrame.Children.Clear();
            pVent = null;

            ShowLoginForm();
        }
        #endregion

        #region Common
        /// <summary>
        /// Uses only the software licence string and makes no hardware or machine check.
        /// pI_OnLanguageClick uses it only to choose a wizard step.
        /// </summary>
        public static gsUniqueID.Product GetLicenseKind()
        {
            string _LicenseData = gsConfigData.GetConfig("CAJA", "LICENCIA");
            
            return gsUniqueID.VerifySW(_LicenseData);
        }

        /// <summary>
        /// The order of checks is: missing key or counter-key, machine id mismatch, hardware versus
        /// software product mismatch, and then the product switch. Each early failure deletes all
        /// three CAJA licence entries and logs its own code (0, 1 or 2) before returning false. A
        /// null LICENCIA is not checked here and goes straight to VerifySW.
        /// </summary>
        public static bool VerifyRegistration()
        {
            string _MyID = gsUniqueID.GetUniqueID("");
            string _LicenseData = gsConfigData.GetConfig("CAJA", "LICENCIA");
            string _DeviceID = gsConfigData.GetConfig("CAJA", "CLAVE");
            string _SecureID = gsConfigData.GetConfig("CAJA", "CONTRACLAVE");

            gsUniqueID.Product _Product = gsUniqueID.VerifySW(_LicenseData);

            // The registry Server value is written from the software licence before any check
            // passes, through SetServer rather than the property, so _server and gsCore._Server
            // keep their old values at this point.
            switch (_Product)
            {
                case gsUniqueID.Product.ProServerDemo:
                case gsUniqueID.Product.ProServerRetail:
                    SetServer(1);
                    break;
                default:
                    SetServer(0);
                    break;
            }

            if (_DeviceID == null || _SecureID == null)
            {
                gsConfigData.DelConfig("CAJA", "LICENCIA");
                gsConfigData.DelConfig("CAJA", "CLAVE");
                gsConfigData.DelConfig("CAJA", "CONTRACLAVE");

                gsLog.AppendLog(gsMessage.MensajeKind.Alert, "LICENCIA ERROR 0", "");

                return false;
            }

            // The machine id from GetUniqueID("") must equal the stored CLAVE exactly; any
            // difference counts as a licence for another device.
            if (_MyID != _DeviceID)
            {
                gsConfigData.DelConfig("CAJA", "LICENCIA");
                gsConfigData.DelConfig("CAJA", "CLAVE");
                gsConfigData.DelConfig("CAJA", "CONTRACLAVE");

                gsLog.AppendLog(gsMessage.MensajeKind.Alert, "LICENCIA ERROR 1", "");

                return false;
            }

            gsUniqueID.Product _ProductHW = gsUniqueID.VerifyHW(_DeviceID, _SecureID);
            gsUniqueID.Product _ProductSW = gsUniqueID.VerifySW(_LicenseData);

            if (_ProductHW != _ProductSW)
            {
                gsConfigData.DelConfig("CAJA", "LICENCIA");
                gsConfigData.DelConfig("CAJA", "CLAVE");
                gsConfigData.DelConfig("CAJA", "CONTRACLAVE");

                gsLog.AppendLog(gsMessage.MensajeKind.Alert, "LICENCIA ERROR 2", "");

                return false;
            }

            // Each accepted product fixes three things: demo mode, BASIC or FULL version, and
            // CLIENT or SERVER role. Assigning through the properties also mirrors the values into
            // gsCore and persists them to the registry. Piracy still sets demo values but returns
            // false, so the caller treats it as unregistered.
            switch (_ProductHW)
            {
                case gsUniqueID.Product.OneDemo:
                    IsDemo = true;
                    _Version = (int)gsEnum.VersionEnum.BASIC;
                    _Server = (int)gsEnum.ServerEnum.CLIENT;
                    return true;
                case gsUniqueID.Product.OneRetail:
                    IsDemo = false;
                    _Version = (int)gsEnum.VersionEnum.BASIC;
                    _Server = (int)gsEnum.ServerEnum.CLIENT;
                    return true;
                case gsUniqueID.Product.ProDemo:
                    IsDemo = true;
                    _Version = (int)gsEnum.VersionEnum.FULL;
                    _Server = (int)gsEnum.ServerEnum.CLIENT;
                    return true;
                case gsUniqueID.Product.ProRetail:
                case gsUniqueID.Product.ActRetail:
                    IsDemo = false;
                    _Version = (int)gsEnum.VersionEnum.FULL;
                    _Server = (int)gsEnum.ServerEnum.CLIENT;
                    return true;
                case gsUniqueID.Product.ProServerDemo:
                    IsDemo = true;
                    _Version = (int)gsEnum.VersionEnum.FULL;
                    _Server = (int)gsEnum.ServerEnum.SERVER;
                    break;
                case gsUniqueID.Product.ProServerRetail:
                    IsDemo = false;
                    _Version = (int)gsEnum.VersionEnum.FULL;
                    _Server = (int)gsEnum.ServerEnum.SERVER;
                    return true;
                case gsUniqueID.Product.Piracy:
                    gsLog.AppendLog(gsMessage.MensajeKind.Alert, "LICENCIA ERROR 3", "");
                    IsDemo = true;
                    _Version = (int)gsEnum.VersionEnum.BASIC;
                    _Server = (int)gsEnum.ServerEnum.CLIENT;
                    return false;
                default:
                    break;
            }

            // Reached when the product switch does not return, for example for a product it does
            // not list. The stored licence is kept, code 4 is logged and the result is false.
            gsLog.AppendLog(gsMessage.MensajeKind.Alert, "LICENCIA ERROR 4", "");

            return false;
        }

        /// <summary>
        /// Same checks as VerifyRegistration, against the separate NANO keys. Only a Nano product
        /// passes, and any failure deletes the three NANO keys.
        /// </summary>
        public static bool VerifyRegistrationNano()
        {
            // Unlike VerifyRegistration, this writes no log entries and does not change IsDemo,
            // _Version or _Server.
            string _MyID = gsUniqueID.GetUniqueID("");
            string _LicenseData = gsConfigData.GetConfig("CAJA", "NANOLICENCIA");
            string _DeviceID = gsConfigData.GetConfig("CAJA", "NANOCLAVE");
            string _SecureID = gsConfigData.GetConfig("CAJA", "NANOCONTRACLAVE");

            if (_DeviceID == null || _SecureID == null)
            {
                gsConfigData.DelConfig("CAJA", "NANOLICENCIA");
                gsConfigData.DelConfig("CAJA", "NANOCLAVE");
                gsConfigData.DelConfig("CAJA", "NANOCONTRACLAVE");

                return false;
            }

            if (_MyID != _DeviceID)
            {
                gsConfigData.DelConfig("CAJA", "NANOLICENCIA");
                gsConfigData.DelConfig("CAJA", "NANOCLAVE");
                gsConfigData.DelConfig("CAJA", "NANOCONTRACLAVE");

                return false;
            }

            gsUniqueID.Product _ProductHW = gsUniqueID.VerifyHW(_DeviceID, _SecureID);
            gsUniqueID.Product _ProductSW = gsUniqueID.VerifySW(_LicenseData);

            if (_ProductHW != _ProductSW)
            {
                gsConfigData.DelConfig("CAJA", "NANOLICENCIA");
                gsConfigData.DelConfig("CAJA", "NANOCLAVE");
                gsConfigData.DelConfig("CAJA", "NANOCONTRACLAVE");

                return false;
            }

            switch (_ProductHW)
            {
                case gsUniqueID.Product.Nano:
                    return true;
                default:
                    break;
            }

            return false;
        }
        #endregion

        #region Asistente
        /// <summary>
        /// Only the exact value "S" means completed. Null, any other text, or an exception from the
        /// config read all give false, which sends start-up through the wizard step selection.
        /// </summary>
        public static bool IsAsistenteCompleted()
        {
            try
            {
                string _Asistente = gsConfigData.GetConfig("CLNT", "ASISTENTECOMPLETADO");

                if (_Asistente == "S")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        private static void SetAsistenteCompleted()
        {
            gsConfigData.SetConfig("CLNT", "ASISTENTECOMPLETADO", "S");
        }
        #endregion

        /// <summary>
        /// The theme and resolution select one of four resource sets. Any resolution other than
        /// r1024 uses the 800 set, and a theme other than Blue or Gray loads no resource file here.
        /// The three backgrounds are then read by name from whichever set is active.
        /// </summary>
        private static void InitializeResources()
        {
            switch (gsCore.ApplicationTheme)
            {
                case gsCore.ApplicationThemeEnum.Blue:
                    if (gsScreen.TheResolution == gsEnum.Resolution.r1024)
                    {
                        gsResourceManager.initResourceFile("gsResources.dll", "gsResources.Resources._1024.");
                    }
                    else
                    {
                        gsResourceManager.initResourceFile("gsResources.dll", "gsResources.Resources._800.");
                    }
                    break;
                case gsCore.ApplicationThemeEnum.Gray:
                    if (gsScreen.TheResolution == gsEnum.Resolution.r1024)
                    {
                        gsResourceManager.initResourceFile("gsResourcesGray.dll", "gsResourcesGray.Resources._1024.");
                    }
                    else
                    {
                        gsResourceManager.initResourceFile("gsResourcesGray.dll", "gsResourcesGray.Resources._800.");
                    }
                    break;
            }

            BackgroundMain = (BitmapImage)pellaVo.WPF.gsResourceManager.getResourceBitmapImageByName("FondoMain.png");
            BackgroundAssist = (BitmapImage)pellaVo.WPF.gsResourceManager.getResourceBitmapImageByName("FondoAsistente.png");
            BackgroundTraining = (BitmapImage)pellaVo.WPF.gsResourceManager.getResourceBitmapImageByName("FondoTraining.png");

            pellaVo.gsCore.InitializeResources();
            gsCore.InitializeResources();
            gsCore.CacheGrid();

            gsAbstractVisualStyles.InitVisualStyles();
        }

        /// <summary>
        /// Creates and opens the named connections in a fixed order. An open that returns -1 only
        /// shows an internal message and start-up continues. The ids matter elsewhere: "catalog" is
        /// used by the image handler, "glo" by InitializeRegion, and "main" and "training" by the
        /// two tickets. The return value comes only from the database conversion step.
        /// </summary>
        private static bool InitializeDatabase(bool actualizar)
        {
            gsGDC.CreateConnection("languages", @"Data Source='.\Languages\sg_languages.sdf'; Pwd=DB_PASSWORD_PLACEHOLDER; flush interval=10");
            if (gsGDC.OpenConnection("languages") == -1)
            {
                gsMessage.ShowInternal("No se ha podido abrir la base de datos [languages].");
            }

            gsGDC.CreateConnection("local", @"Data Source='.\Databases\sg_v2.sdf'; Pwd=DB_PASSWORD_PLACEHOLDER; flush interval=10");
            if (gsGDC.OpenConnection("local") == -1)
            {
                gsMessage.ShowInternal("No se ha podido abrir la base de datos [local].");
            }

                string _Servidor = "";
                string _Usuario = "";
                string _Password = "";

                bool _IsSQL = false;

                // Only in multi-till mode is the server probed, through a separate SQL Server
                // connection object, for sg_v2 using the CAJA SQL settings. In single-till mode
                // _IsSQL stays false and all connections use local files.
                if (_MultiTPV == (int)MultiCaja.MULTITPV_SI)
                {
                    _Servidor = gsConfigData.GetConfig("CAJA", "SQLSERVER");
                    _Usuario = gsConfigData.GetConfig("CAJA", "SQLUSUARIO");
                    _Password = gsConfigData.GetConfig("CAJA", "SQLPASSWORD");

                    gsGenericDataConnection TEST_CONNECTION = new gsGenericDataConnection()
                    {
                        DataConnectionKind = gsEnum.GenericDataConnectionKind.MSSQLServer
                    };

                    _IsSQL = TEST_CONNECTION.GetDatabaseExists(_Servidor, "sg_v2", _Usuario, _Password);
                }

                // Example: with _MultiTPV at 1 but the server unreachable or without sg_v2, _IsSQL
                // is false, so "main", "catalog" and "training" all fall back to the local .sdf
                // files. "local" always opens the local sg_v2 file, whichever mode is used.
                if (_MultiTPV == (int)MultiCaja.MULTITPV_SI && _IsSQL != false)
                {
                    // The three SQL Server connections share the server, user and password and
                    // differ only in database name: sg_v2, sg_catalog and sg_tra.
                    gsGDC.CreateConnection("main", "Data Source='" + _Servidor + "'; Database = 'sg_v2'; User='" + _Usuario + "'; Pwd='" + _Password + "'");
                    gsGDC.GetDataConnectionFindById("main").DataConnectionKind = gsEnum.GenericDataConnectionKind.MSSQLServer;
                    if (gsGDC.OpenConnection("main") == -1)
                    {
                        gsMessage.ShowInternal("No se ha podido abrir la base de datos [main].");
                    }
                }
                else
                {
                    gsGDC.CreateConnection("main", @"Data Source='.\Databases\sg_v2.sdf'; Pwd=DB_PASSWORD_PLACEHOLDER; flush interval=10");
                    if (gsGDC.OpenConnection("main") == -1)
                    {
                        gsMessage.ShowInternal("No se ha podido abrir la base de datos [main].");
                    }
                }

            gsGDC.CreateConnection("ref", @"Data Source='.\Databases\sg_ref.sdf'; Pwd=DB_PASSWORD_PLACEHOLDER; flush interval=10");
            if (gsGDC.OpenConnection("ref") == -1)
            {
                gsMessage.ShowInternal("No se ha podido abrir la base de datos [ref].");
            }

            gsGDC.CreateConnection("dev", @"Data Source='.\Databases\sg_devices.sdf'; Pwd=DB_PASSWORD_PLACEHOLDER; flush interval=10");
            if (gsGDC.OpenConnection("dev") == -1)
            {
                gsMessage.ShowInternal("No se ha podido abrir la base de datos [dev].");
            }

            gsGDC.CreateConnection("glo", @"Data Source='.\Databases\sg_global.sdf'; Pwd=DB_PASSWORD_PLACEHOLDER; flush interval=10");
            if (gsGDC.OpenConnection("glo") == -1)
            {
                gsMessage.ShowInternal("No se ha podido abrir la base de datos [glo].");
            }

            if (_MultiTPV == (int)MultiCaja.MULTITPV_SI && _IsSQL != false)
            {
                gsGDC.CreateConnection("catalog", "Data Source='" + _Servidor + "'; Database = 'sg_catalog'; User='" + _Usuario + "'; Pwd='" + _Password + "'");
                gsGDC.GetDataConnectionFindById("catalog").DataConnectionKind = gsEnum.GenericDataConnectionKind.MSSQLServer;
                if (gsGDC.OpenConnection("catalog") == -1)
                {
                    gsMessage.ShowInternal("No se ha podido abrir la base de datos [catalog].");
                }
            }
            else
            {
                gsGDC.CreateConnection("catalog", @"Data Source='.\Databases\sg_catalog.sdf'; Pwd=DB_PASSWORD_PLACEHOLDER; flush interval=10");
                if (gsGDC.OpenConnection("catalog") == -1)
                {
                    gsMessage.ShowInternal("No se ha podido abrir la base de datos [catalog].");
                }
            }

            if (_MultiTPV == (int)MultiCaja.MULTITPV_SI && _IsSQL != false)
            {
                gsGDC.CreateConnection("training", "Data Source='" + _Servidor + "'; Database = 'sg_tra'; User='" + _Usuario + "'; Pwd='" + _Password + "'");
                gsGDC.GetDataConnectionFindById("training").DataConnectionKind = gsEnum.GenericDataConnectionKind.MSSQLServer;
                if (gsGDC.OpenConnection("training") == -1)
                {
                    gsMessage.ShowInternal("No se ha podido abrir la base de datos [training].");
                }
            }
            else
            {
                gsGDC.CreateConnection("training", @"Data Source='.\Databases\sg_tra.sdf'; Pwd=DB_PASSWORD_PLACEHOLDER; flush interval=10");
                if (gsGDC.OpenConnection("training") == -1)
                {
                    gsMessage.ShowInternal("No se ha podido abrir la base de datos [training].");
                }
            }

            // The "internal" connection has an empty connection string and is marked with the
            // Internal kind instead of a file or server.
            gsGDC.CreateConnection("internal", "");
            gsGDC.GetDataConnectionFindById("internal").DataConnectionKind = gsEnum.GenericDataConnectionKind.Internal;
            if (gsGDC.OpenConnection("internal") == -1)
            {
                gsMessage.ShowInternal("No se ha podido abrir la base de datos [internal].");
            }

            string _Idioma;

            _Idioma = gsConfigData.GetConfig("CAJA", "IDIOMA");

            // An empty CAJA/IDIOMA selects language 0 for now. ShowMainWindow reads the same key
            // again to decide whether to show the language picker.
            if (_Idioma == "")
            {
                gsLanguaje.LanguajeID = 0;
            }
            else
            {
                gsLanguaje.LanguajeID = Convert.ToInt16(_Idioma);
            }

            // Conversion runs against the server (true) only in multi-till mode with sg_v2 found,
            // and otherwise against the local files (false). Without actualizar the method returns
            // true even if connections failed to open.
            if (actualizar)
            {
                if (_MultiTPV == (int)MultiCaja.MULTITPV_SI)
                {
                    if (_IsSQL)
                    {
                        return cTargetDatabaseVersion.ConvertDatabase(true);
                    }
                }

                return cTargetDatabaseVersion.ConvertDatabase(false);
            }
            
            return true;
        }

        /// <summary>
        /// Both log paths are relative, so the files are created in the process's current working
        /// directory.
        /// </summary>
        private static void InitializeLogSystem()
        {
            gsLog.InitializeLog(@".\events.log");
            gsTrace.InitializeLog(@".\trace.log");
        }

        /// <summary>
        /// The SOAP client's server address must be set before Initialize is called.
        /// </summary>
        private static void InitializeSoapClient()
        {
            pellaVo.WebServer.Client.gsCommon.Server = "http://services.evterel.example:1887/GSPOSWEBSERVICES/";

            pellaVo.WebServer.Client.gsCommon.Initialize();
        }

         private static void InitializeDomains()
        {
            gsCommonDomains.Initialize();

            cDominios.Initialize();
            gsGenericDataDomainBinder.Initialize();
        }

         private static void InitializeAutomations()
         {
             gsCurrencyManager.Initialize();
         }

         private static void InitializeSubscriptors()
         {
             gsGenericDataSubscriptorBinder.Initialize();
             gsSubscriptorBinder.Initialize();
             gsAbstractSubscriptorBinding.Initialize();
         }

        private static void InitializeWindowCards()
        {
            gsCore.InitializeWindowsCache();
        }

        /// <summary>
        /// VerifyRegistrationNano is evaluated first, so its clean-up of invalid NANO keys also
        /// happens in demo mode. When the device entry is null, nothing is started. OpenSerial
        /// returning 0 shows an error and skips cNano.InitAsync; any other value starts it.
        /// </summary>
        private static void InitializeNANO()
        {
            if (VerifyRegistrationNano() || IsDemo)
            {
                gsDeviceNNO DVCSNano = dDevices.LoadDeviceNNO();

                if (DVCSNano != null)
                {
                    pellaVo.Nano.Device.DeviceNANO = DVCSNano;

                    if (pellaVo.Nano.Device.OpenSerial() == 0)
                    {
                        Nullable<bool> result = new gsAbstractMessage()
                        {
                            Kind = gsMessage.MensajeKind.Error,
                            Message = gsLanguaje.GetLanguajeString("No se ha podido inicializar el dispositivo NANO."),
                            StackTrace = ""
                        }.Run();

                        if (result == true && result != null)
                        {
                            return;
                        }
                    }
                    else
                    {
                        cNano.InitAsync();
                    }
                }
            }
        }

        /// <summary>
        /// Scans the executing assembly's attributes, and if several configuration attributes are
        /// present, the last one read wins. Only the exact, case-sensitive "RELEASE" counts as an
        /// official build, so a missing attribute or "Release" makes this return true and triggers
        /// the warning in pI_OnLanguageClick.
        /// </summary>
        private static bool IsBeta()
        {
            string sTarget = String.Empty;

            Assembly asm = Assembly.GetExecutingAssembly();
            object[] attrs = asm.GetCustomAttributes(false);

            foreach (object attr in attrs)
            {
                AssemblyConfigurationAttribute configAttr = attr as AssemblyConfigurationAttribute;

                if (configAttr != null)
                {
                    sTarget = configAttr.Configuration;
                }
            }

            if (sTarget != "RELEASE")
            {
                return true;
            }

            return false;
        }
    }
}
