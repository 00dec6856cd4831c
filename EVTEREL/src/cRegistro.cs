/*
 * Shows a licence registration screen inside a wizard page and stores the licence the user
 * registers. The constructor puts the wizard page into the given canvas. CreateLayout then builds
 * two busy popups, asks whether the licence server answers, lays out the fields according to that
 * answer and fills in the machine key. The button handler takes one of two paths chosen by
 * ServerAccesible: offline it checks the typed counter key locally against the machine key and
 * licence number, and online it asks the server for the licence kind and the counter key.
 * Successful paths store the values through SaveLicense, which also sets the demo flag and version
 * on cCore, and then raise RegisterComplete.
 */
using System;
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.WebServer.Client;
using pellaVo.WPF;
using System.Windows;
using System.Windows.Controls;
using pellaVo.Persistence;

namespace EVTEREL
{
    /// <summary>
    /// Works as a Grid-kind generic data control whose Parent is redirected to the wizard page's
    /// content canvas, so every control it builds is drawn inside that page.
    /// </summary>
    public class cRegistro : gsGenericData
    {
        #region Campos Protegidos

        //Campos Protegidos
        protected pAsistentePage pAP;
        /// <summary>
        /// Controls built in CreateLayout and placed in CreateComponents; the handler reads the
        /// licence number, machine key and counter key from the three edits.
        /// </summary>
        protected pellaVo.Abstract.gsAbstractEditLabel __ContentLabelAviso;
        protected pellaVo.Abstract.gsAbstractEditText __ContentEditLicencia;
        protected pellaVo.Abstract.gsAbstractEditText __ContentEditClave;
        protected pellaVo.Abstract.gsAbstractEditText __ContentEditContraClave;
        protected pellaVo.Abstract.gsAbstractEditButton __ContentButtonLicenciar;
        protected pellaVo.WPF.gsEditPanel __ContentRectangle;
        /// <summary>
        /// Web client used for every server call: the reachability check, licence kind, prefetch
        /// and fetch, each started with Begin and finished with End.
        /// </summary>
        protected pellaVo.WebServer.Client.gsLicenseActivator ws_LicenseActivator;

        #endregion

        #region Campos privados

        /// <summary>
        /// Does nothing when run; Refresh only uses it so that Dispatcher.Invoke returns after
        /// queued work of Render priority or higher has been processed.
        /// </summary>
        private System.Action EmptyDelegate = delegate { };

        #endregion

        #region Ciclo de vida

        /// <summary>
        /// theParent must be a Canvas, or the casts below throw InvalidCastException; its current
        /// children are cleared so the wizard page replaces whatever it showed.
        /// </summary>
        public cRegistro(object theParent)
            : base(null)
        {
            //Creamos el asistente envolvente
            pAP = new pAsistentePage();
            // Caption and FrameOwner are set between BeginInit and EndInit so the page is
            // configured as one batch.
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Registro de la aplicación");
            pAP.FrameOwner = (Canvas)theParent;
            pAP.EndInit();

            //Sobreescribimos el setter del control envolvente
            this.Parent = pAP._ContentCanvas;

            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(pAP); 


            //Marcamos la funcionalidad inicial del control
            this.gsGenericDataKind = gsEnum.gsGenericDataKindEnum.Grid;

            //Definimos la ayuda del formulario
            HelpCaption = "Ayuda - Registro de la aplicación";
            // Help key resolved elsewhere, in the same way as the HELPREGISTRO... keys passed to
            // gsLanguaje.GetHelpString below.
            HelpMessage = "HELPREGISTRO";
            // Created here so it already exists when CreateLayout calls VerifyServer.
            ws_LicenseActivator = new pellaVo.WebServer.Client.gsLicenseActivator();

        }

        //CREACION DEL LAYOUT DEL CONTROL (CORE)
        public override bool? CreateLayout(string id)
        {
            //Componentes
            __ContentLabelAviso = new gsAbstractEditLabel(this.Parent);
            // All six controls are created before CreateComponents, which only configures and
            // places them; the text controls are given this.Parent, the wizard page's canvas.
            __ContentRectangle = new gsEditPanel();
            __ContentEditClave = new gsAbstractEditText(this.Parent);
            __ContentEditContraClave = new gsAbstractEditText(this.Parent);
            __ContentEditLicencia = new gsAbstractEditText(this.Parent);
            __ContentButtonLicenciar = new gsAbstractEditButton(this.Parent);


            //La primera ventana es un mensaje que indica que se está licenciando el producto
            CreatePopup();
            // Order matters: CreatePopup builds PW, which VerifyServer shows; MessageLicenciando
            // builds PW1, which the online button path shows; VerifyServer sets ServerAccesible,
            // which CreateComponents reads to choose the notice text and whether the counter key
            // edit is visible.
            MessageLicenciando();
            //Antes de nada miramos si conseguimos establecer conexión con el servidor
            VerifyServer();
            //Ahora en función de la comunicación con el servidor creamos los componentes necesarios
            CreateComponents();

            // Runs after CreateComponents, so the machine key is written into an edit that has
            // already been created.
            AssignMachineValue();

            //Devolvemos los valores iniciales de los controles
            Refresh();
            // Returns true on every run; server failures only change ServerAccesible, they do not
            // fail the layout.
            return true;
        }

        public void Refresh()
        {
            // Blocks until the empty delegate runs at Render priority, so pending layout and
            // rendering of the new controls are done before returning.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, EmptyDelegate);
        }

        #endregion

        #region Componentes

        protected void CreateComponents()
        {
            //Aviso
            __ContentLabelAviso.ElementBorderThickness = new Thickness(0); 
            // The notice sits at the left, spanning x 120 to 320 and y 150 to 550, beside the
            // shaded panel.
            __ContentLabelAviso.Top = 150;
            __ContentLabelAviso.Left = 120;
            __ContentLabelAviso.Width = 200;
            __ContentLabelAviso.Height = 400;
            __ContentLabelAviso.Parent = this.Parent;
            // The notice text is a help string chosen by the result of VerifyServer.
            if (ServerAccesible)
            {
                __ContentLabelAviso.Caption = gsLanguaje.GetHelpString("HELPREGISTROSERVIDOROK");
            }
            else
            {
                __ContentLabelAviso.Caption = gsLanguaje.GetHelpString("HELPREGISTROSERVIDORKO");
            }
            __ContentLabelAviso.CreateComponent();
            
            //Rectangulo de fondo
            __ContentRectangle.BeginInit();
            // Shaded backdrop spanning x 340 to 920 and y 150 to 550; the three edits sit inside
            // it at x 360.
            __ContentRectangle.ElementBorderThickness = new Thickness(0);
            __ContentRectangle.ElementBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
            // Black at 0.15 opacity gives a faint dark panel; the opacity is set on the brush just
            // assigned.
            __ContentRectangle.ElementBackground.Opacity = 0.15;
            __ContentRectangle.Left = 340;
            __ContentRectangle.Top = 150;
            __ContentRectangle.Width = 580;
            __ContentRectangle.Height = 400;
            __ContentRectangle.Parent = this.Parent;
            __ContentRectangle.EndInit();

            //Captura del número de licencia
            __ContentEditLicencia.Top = 180;
            // The edits are stacked at tops 180, 280 and 380, each 60 high, leaving 40 between
            // them.
            __ContentEditLicencia.Left = 360;
            __ContentEditLicencia.Height = 60;
            __ContentEditLicencia.Width = 400;
            __ContentEditLicencia.Parent = this.Parent;
            __ContentEditLicencia.Caption = gsLanguaje.GetLanguajeString("Número de licencia:");
            __ContentEditLicencia.EditTextFontSize = 20;
            __ContentEditLicencia.CreateComponent();

            __ContentEditClave.Top = 280;
            __ContentEditClave.Left = 360;
            __ContentEditClave.Height = 60;
            __ContentEditClave.Width = 400;
            __ContentEditClave.Parent = this.Parent;
            __ContentEditClave.Caption = gsLanguaje.GetLanguajeString("Clave del Equipo:");
            __ContentEditClave.EditTextFontSize = 20;
            // Read-only: the machine key is filled by AssignMachineValue, not typed.
            __ContentEditClave.OnlyRead = true;
            __ContentEditClave.CreateComponent();

            // Counter key entry, used only on the offline path.
            __ContentEditContraClave.Top = 380;
            __ContentEditContraClave.Left = 360;
            __ContentEditContraClave.Height = 60;
            __ContentEditContraClave.Width = 400;
            __ContentEditContraClave.Parent = this.Parent;
            __ContentEditContraClave.Caption = gsLanguaje.GetLanguajeString("Clave de Registro:");
            __ContentEditContraClave.EditTextFontSize = 20;
            __ContentEditContraClave.CreateComponent();

            // Online, the server supplies the counter key, so the edit is hidden; offline, the
            // user must type it.
            if (ServerAccesible) __ContentEditContraClave.Visible = false;
            else __ContentEditContraClave.Visible = true;

            // Placed at y 480 near the panel's right edge; the caption is blank and the text is on
            // the button itself.
            __ContentButtonLicenciar.Top = 480;
            __ContentButtonLicenciar.Left = 720;
            __ContentButtonLicenciar.Caption = "";
            __ContentButtonLicenciar.ButtonText = gsLanguaje.GetLanguajeString("Licenciar"); ;
            __ContentButtonLicenciar.Parent = this.Parent;
            // The handler below is the only place where registration is attempted.
            __ContentButtonLicenciar.OnAbstractButtonClick += this.__ContentButtonLicenciar_OnAbstractButtonClick;
            __ContentButtonLicenciar.CreateComponent();

        }

        //METODO DE ACCION AL HACER CLICK EN EL CONTROL DE LICENCIA
        private void __ContentButtonLicenciar_OnAbstractButtonClick(object sender)
        {
            // Offline path: everything is checked locally against gsUniqueID.
            if (ServerAccesible == false)
            {
                //Validamos los datos
                if (__ContentEditLicencia.GetEditValue() == null || __ContentEditLicencia.GetEditValue() == "")
                {
                    ShowAlert(gsLanguaje.GetLanguajeString("Debe introducir el código de la licencia para poder registrar el programa."));
                    return;
                }
                // The licence number must be exactly 19 characters; for example 18 or 20
                // characters are rejected before any key check.
                if (__ContentEditLicencia.GetEditValue().Length != 19)
                {
                    ShowAlert(gsLanguaje.GetLanguajeString("El formato de la clave de licencia es incorrecto."));
                    return;
                }
                if (__ContentEditContraClave.GetEditValue() == null || __ContentEditContraClave.GetEditValue() == "")
                {
                    ShowAlert(gsLanguaje.GetLanguajeString("Debe introducir el código de la contraclave para poder registrar el programa."));
                    return;
                }

                //Miramos si los valores son correctos
                gsUniqueID.Product hwLicense = gsUniqueID.VerifyHW(__ContentEditClave.GetEditValue(), __ContentEditContraClave.GetEditValue());
                // The product derived from machine key plus counter key must equal the product
                // derived from the licence number alone; otherwise nothing is saved.
                gsUniqueID.Product swLicense = gsUniqueID.VerifySW(__ContentEditLicencia.GetEditValue());
                if (hwLicense != swLicense)
                {
                    ShowAlert(gsLanguaje.GetLanguajeString("No coinciden los tipos de licencia. Inténtelo de nuevo."));
                    return;
                }

                // Only the six One, Pro and Pro SERVER products are saved and raise
                // RegisterComplete; Piracy, update, NANO and SIODROID licences only show an alert,
                // and any other value does nothing.
                switch (hwLicense)
                {
                    // Piracy here means the counter key does not match this machine key.
                    case gsUniqueID.Product.Piracy:
                        ShowAlert(gsLanguaje.GetLanguajeString("La contaclave es incorrecta. Inténtelo de nuevo."));
                        break;

                    case gsUniqueID.Product.OneRetail:
                        SaveLicense(__ContentEditLicencia.GetEditValue(), __ContentEditClave.GetEditValue(), __ContentEditContraClave.GetEditValue());
                        ShowInfo(gsLanguaje.GetLanguajeString("EVTEREL/one ha sido licenciado correctamente. Versión RETAIL."));
                        OnRegisterComplete();
                        break;

                    case gsUniqueID.Product.OneDemo:
                        SaveLicense(__ContentEditLicencia.GetEditValue(), __ContentEditClave.GetEditValue(), __ContentEditContraClave.GetEditValue());
                        ShowInfo(gsLanguaje.GetLanguajeString("EVTEREL/one ha sido licenciado correctamente. Versión DEMO."));
                        OnRegisterComplete();
                        break;

                    case gsUniqueID.Product.ProRetail:
                        SaveLicense(__ContentEditLicencia.GetEditValue(), __ContentEditClave.GetEditValue(), __ContentEditContraClave.GetEditValue());
                        ShowInfo(gsLanguaje.GetLanguajeString("EVTEREL/pro ha sido licenciado correctamente. Versión RETAIL."));
                        OnRegisterComplete();
                        break;

                    case gsUniqueID.Product.ProDemo:
                        SaveLicense(__ContentEditLicencia.GetEditValue(), __ContentEditClave.GetEditValue(), __ContentEditContraClave.GetEditValue());
                        ShowInfo(gsLanguaje.GetLanguajeString("EVTEREL/pro ha sido licenciado correctamente. Versión DEMO."));
                        OnRegisterComplete();
                        break;

                    case gsUniqueID.Product.ProServerRetail:
                        SaveLicense(__ContentEditLicencia.GetEditValue(), __ContentEditClave.GetEditValue(), __ContentEditContraClave.GetEditValue());
                        ShowInfo(gsLanguaje.GetLanguajeString("EVTEREL/pro SERVER ha sido licenciado correctamente. Versión RETAIL."));
                        OnRegisterComplete();
                        break;

                    case gsUniqueID.Product.ProServerDemo:
                        SaveLicense(__ContentEditLicencia.GetEditValue(), __ContentEditClave.GetEditValue(), __ContentEditContraClave.GetEditValue());
                        ShowInfo(gsLanguaje.GetLanguajeString("EVTEREL/pro SERVER ha sido licenciado correctamente. Versión DEMO."));
                        OnRegisterComplete();
                        break;

                    // Update licences are refused on this screen.
                    case gsUniqueID.Product.ActRetail:
                        ShowAlert(gsLanguaje.GetLanguajeString("No se puede instalar una licencia de actualización desde esta pantalla. Consulte con su distribuidor."));
                        break;

                    case gsUniqueID.Product.Nano:
                        ShowAlert(gsLanguaje.GetLanguajeString("No se puede instalar una licencia de NANO desde esta pantalla. Consulte con su distribuidor."));
                        break;

                    case gsUniqueID.Product.DroidDemo:
                    case gsUniqueID.Product.DroidRetail:
                        ShowAlert(gsLanguaje.GetLanguajeString("No se puede instalar una licencia de SIODROID desde esta pantalla. Consulte con su distribuidor."));
                        break;
                }
            }
            else if (ServerAccesible == true)
            {
                // Online path: the same licence number checks, but no counter key is needed.
                if (__ContentEditLicencia.GetEditValue() == null || __ContentEditLicencia.GetEditValue() == "")
                {
                    ShowAlert(gsLanguaje.GetLanguajeString("Debe introducir el código de la licencia para poder registrar el programa."));
                    return;
                }
                if (__ContentEditLicencia.GetEditValue().Length != 19)
                {
                    ShowAlert(gsLanguaje.GetLanguajeString("El formato de la clave de licencia es incorrecto."));
                    return;
                }
                // The control is disabled and PW1 shown while the server calls run; every exit
                // below hides PW1 and re-enables the control first.
                this.IsEnabled = false;
                PW1.Show();

                string kind;
                string status;

                // Called Async tells to the caller thread the methode has finished the call
                IAsyncResult rKind = ws_LicenseActivator.BeginLicenseKind(__ContentEditLicencia.GetEditValue(), __ContentEditClave.GetEditValue());
                // A null async result is treated as an unknown licence, which jumps to the
                // LicenseNotFound alert.
                if (rKind != null)
                {
                    while (!rKind.IsCompleted)
                    {
                        // Invoke with a no-op at Background priority makes the dispatcher process
                        // higher-priority work, such as input and rendering, on each pass, so PW1
                        // stays drawn while the loop polls IsCompleted.
                        this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new System.Windows.Threading.DispatcherOperationCallback(delegate { return null; }), null);
                    }

                    //La variable kind solo puede adquirir los valores ActRetail | OneDemo | OneRetail |ProDemo | ProRetail | ProServerDemo | ProServerRetail
                    kind = ws_LicenseActivator.EndLicenseKind(rKind);

                    // Update, NANO and SIODROID kinds are refused before anything is sent for
                    // prefetch.
                    if (kind == "ActRetail")
                    {
                        PW1.Hide();
                        this.IsEnabled = true;
                        ShowAlert(gsLanguaje.GetLanguajeString("No se puede instalar una licencia de actualización desde esta pantalla. Consulte con su distribuidor."));
                        return;
                    }
                    if (kind == "Nano")
                    {
                        PW1.Hide();
                        this.IsEnabled = true;
                        ShowAlert(gsLanguaje.GetLanguajeString("No se puede instalar una licencia de NANO desde esta pantalla. Consulte con su distribuidor."));
                        return;
                    }
                    if (kind == "DroidDemo" || kind == "DroidRetail")
                    {
                        PW1.Hide();
                        this.IsEnabled = true;
                        ShowAlert(gsLanguaje.GetLanguajeString("No se puede instalar una licencia de SIODROID desde esta pantalla. Consulte con su distribuidor."));
                        return;
                    }

                    //Ahora guardanos la licencia y si todo es correcto el código Hardware cuadrará
                    rKind = ws_LicenseActivator.BeginPrefetchLicense(__ContentEditLicencia.GetEditValue(), __ContentEditClave.GetEditValue());
                    // The prefetch result is either a status word or, in any other case, the
                    // counter key for this machine.
                    if (rKind != null)
                    {
                        while (!rKind.IsCompleted)
                        {
                            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new System.Windows.Threading.DispatcherOperationCallback(delegate { return null; }), null);
                        }
                        status = ws_LicenseActivator.EndPrefetchLicense(rKind);
                    }
                    else
                    {
                        // A null prefetch result is treated as an unknown licence.
                        status = "LicenseNotFound";
                    }
                }
                else
                {
                    status = "LicenseNotFound";
                    kind = "";
                }
                // Any kind the server names that was not refused above continues to the status
                // switch.
                PW1.Hide();
                this.IsEnabled = true;

                // LicenseNotFound and LicenseLicensed are the two failure words; any other
                // prefetch result counts as success and is kept as the counter key.
                switch (status)
                {
                    case "LicenseNotFound":
                        ShowAlert(gsLanguaje.GetLanguajeString("Código de licencia inválido. Por favor, revise que el código sea correcto."));
                        break;
                    case "LicenseLicensed":
                        ShowAlert(gsLanguaje.GetLanguajeString("Código de licencia ya utilizado. Por favor, contacte con su distribuidor."));
                        break;
                    default:
                        //Hay que hidratar la clave de registro
                        string hwLicenseOK = status;

                        //Bajamos la licencia
                        rKind = ws_LicenseActivator.BeginFetchLicense(__ContentEditLicencia.GetEditValue(), __ContentEditClave.GetEditValue());
                        // The fetch follows the prefetch; a null result sets status to
                        // LicenseNotFound.
                        if (rKind != null)
                        {
                            while (!rKind.IsCompleted)
                            {
                                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new System.Windows.Threading.DispatcherOperationCallback(delegate { return null; }), null);
                            }
                            status = ws_LicenseActivator.EndFetchLicense(rKind);

                        }
                        else
                        {
                            status = "LicenseNotFound";
                        }

                        // A Piracy kind stops here, before anything is saved or RegisterComplete
                        // is raised.
                        if (kind == "Piracy")
                        {
                            ShowAlert(gsLanguaje.GetLanguajeString("La contaclave es incorrecta. Inténtelo de nuevo."));
                            break;
                        }

                        // The counter key saved is the prefetch result, not anything the user
                        // typed.
                        SaveLicense(__ContentEditLicencia.GetEditValue(), __ContentEditClave.GetEditValue(), hwLicenseOK);
                        // Only the message depends on the kind; a kind that matches no case shows
                        // nothing but is still saved and still raises RegisterComplete.
                        switch (kind)
                        {
                            case "OneRetail":
                                ShowInfo(gsLanguaje.GetLanguajeString("EVTEREL/one ha sido licenciado correctamente. Versión RETAIL."));
                                break;
                            case "OneDemo":
                                ShowInfo(gsLanguaje.GetLanguajeString("EVTEREL/one ha sido licenciado correctamente. Versión DEMO."));
                                break;
                            case "ProRetail":
                                ShowInfo(gsLanguaje.GetLanguajeString("EVTEREL/pro ha sido licenciado correctamente. Versión RETAIL."));
                                break;
                            case "ProDemo":
                                ShowInfo(gsLanguaje.GetLanguajeString("EVTEREL/pro ha sido licenciado correctamente. Versión DEMO."));
                                break;
                            case "ActRetail":
                                ShowInfo(gsLanguaje.GetLanguajeString("EVTEREL/one ha sido actualizado a EVTEREL/pro correctamente. Versión RETAIL."));
                                break;
                            case "ProServerRetail":
                                ShowInfo(gsLanguaje.GetLanguajeString("EVTEREL/pro SERVER ha sido licenciado correctamente. Versión RETAIL."));
                                break;
                            case "ProServerDemo":
                                ShowInfo(gsLanguaje.GetLanguajeString("EVTEREL/pro SERVER ha sido licenciado correctamente. Versión DEMO."));
                                break;
                            case "Piracy":
                                ShowAlert(gsLanguaje.GetLanguajeString("La contaclave es incorrecta. Inténtelo de nuevo."));
                                break;

                        }

                        // Raised after every online save, whichever message was shown.
                        OnRegisterComplete();
                        break;
                }
            }

        }

        #endregion

        #region Eventos Personalizados

        //EVENTO LICENCIADO CORRECTAMENTE
        public delegate void RegisterCompleteEvent();
        /// <summary>
        /// Listeners learn that a licence was saved; the control does not close itself.
        /// </summary>
        public event RegisterCompleteEvent RegisterComplete;
        private void OnRegisterComplete()
        {
            // The null check allows the event to be raised when no one has subscribed.
            if (RegisterComplete != null) RegisterComplete();
        }
        #endregion

        #region Metodos privados
        /// <summary>
        /// Busy popup for the reachability check; it is created by CreatePopup, which must run
        /// before VerifyServer.
        /// </summary>
        private pellaVo.Abstract.gsAbstractPopupWorking PW;
        protected void CreatePopup()
        {
            PW = new gsAbstractPopupWorking(gsLanguaje.GetLanguajeString("Accediendo al servidor ..."));
            PW.CreateComponent();
        }
        /// <summary>
        /// Busy popup for the online registration calls; it is created by MessageLicenciando, which
        /// must run before the button is used.
        /// </summary>
        private pellaVo.Abstract.gsAbstractPopupWorking PW1;
        /// <summary>
        /// False until VerifyServer sets it; it chooses the layout and the handler's path.
        /// </summary>
        private bool ServerAccesible;
        /// <summary>
        /// Polls the reachability call in the same way as the handler; a null async result counts
        /// as unreachable.
        /// </summary>
        protected void VerifyServer()
        {
            this.IsEnabled = false;
            PW.Show();

            IAsyncResult result = ws_LicenseActivator.BeginIsReachable();
            if (result != null)
            {
                while (!result.IsCompleted)
                {
                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new System.Windows.Threading.DispatcherOperationCallback(delegate { return null; }), null);
                }
                // The value returned by EndIsReachable becomes ServerAccesible.
                ServerAccesible = ws_LicenseActivator.EndIsReachable(result);
            }
            else
            {
                ServerAccesible = false;
            }

            PW.Hide();
            if (ServerAccesible)
            {
                MessageOK();
            }
            else
            {
                MessageKO();
            }
            // The control is re-enabled only after the result popup has been started.
            this.IsEnabled = true;
        }

        protected void MessageOK()
        {
            gsAbstractPopupTimedMessage tm = new gsAbstractPopupTimedMessage(gsLanguaje.GetLanguajeString("Servidor de licencias accesible"), "remote_ok.png");
            tm.CreateComponent();
            // Shows the result for the time given by the argument 3.
            tm.ShowTimed(3);
        }
        protected void MessageKO()
        {
            gsAbstractPopupTimedMessage tm = new gsAbstractPopupTimedMessage(gsLanguaje.GetLanguajeString("Servidor de licencias inaccesible"), "remote_ko.png");
            tm.CreateComponent();
            tm.ShowTimed(3);
        }

        /// <summary>
        /// Builds PW1 only; it is shown and hidden by the button handler.
        /// </summary>
        protected void MessageLicenciando()
        {
            PW1 = new gsAbstractPopupWorking(gsLanguaje.GetLanguajeString("Licenciando el producto ..."));
            PW1.CreateComponent();
        }

        /// <summary>
        /// ShowAlert, ShowError and ShowInfo differ only in the message kind; each runs a message
        /// with an empty stack trace against WindowParent.
        /// </summary>
        protected void ShowAlert(string alert)
        {
            new pellaVo.Abstract.gsAbstractMessage(this.WindowParent)
            {
                Kind = gsMessage.MensajeKind.Alert,
                Message = alert,
                StackTrace = ""
            }.Run(this);
        }
        protected void ShowError(string error)
        {
            new pellaVo.Abstract.gsAbstractMessage(this.WindowParent)
            {
                Kind = gsMessage.MensajeKind.Error,
                Message = error,
                StackTrace = ""
            }.Run(this);
        }
        protected void ShowInfo(string info)
        {
            new pellaVo.Abstract.gsAbstractMessage(this.WindowParent)
            {
                Kind = gsMessage.MensajeKind.Information,
                Message = info,
                StackTrace = ""
            }.Run(this);
        }

        protected void AssignMachineValue()
        {
            // The machine key comes from gsUniqueID.GetUniqueID with an empty argument; the
            // offline check compares it with the counter key.
            __ContentEditClave.SetEditValue(gsUniqueID.GetUniqueID(""));
        }
        //EL SALVADO DE LA LICENCIA DEBE PONER LOS UNICOS DATOS EN FUNCION DE LAS CONDICIONES LICENCIADAS PARA ARRANCAR LA APLICACION
        private bool SaveLicense(string licencia, string clave, string contraclave)
        {
            // The three values are written under the CAJA section before the product is checked,
            // so they are stored whatever VerifyHW returns.
            gsConfigData.SetConfig("CAJA", "LICENCIA", licencia);
            gsConfigData.SetConfig("CAJA", "CLAVE", clave);
            gsConfigData.SetConfig("CAJA", "CONTRACLAVE", contraclave);
            // The product is re-derived from machine key and counter key; it sets cCore.IsDemo and
            // cCore._Version, with 0 for One products and 1 for Pro, Pro SERVER and update
            // products.
            gsUniqueID.Product hwLicense = gsUniqueID.VerifyHW(clave, contraclave);
            switch (hwLicense)
            {
                // For example, OneDemo gives IsDemo true and version 0, and ProRetail gives IsDemo
                // false and version 1.
                case gsUniqueID.Product.OneDemo:
                    cCore.IsDemo = true;
                    cCore._Version = 0;
                    return true;

                case gsUniqueID.Product.OneRetail:
                    cCore.IsDemo = false;
                    cCore._Version = 0;
                    return true;

                case gsUniqueID.Product.ProDemo:
                case gsUniqueID.Product.ProServerDemo:
                    cCore.IsDemo = true;
                    cCore._Version = 1;
                    return true;

                case gsUniqueID.Product.ProRetail:
                case gsUniqueID.Product.ActRetail:
                case gsUniqueID.Product.ProServerRetail:
                    cCore.IsDemo = false;
                    cCore._Version = 1;
                    return true;

                // Piracy forces demo mode at version 0 and is the only case that returns false.
                case gsUniqueID.Product.Piracy:
                    cCore.IsDemo = true;
                    cCore._Version = 0;
                    return false;


                // Other products, such as NANO or SIODROID, leave cCore unchanged and return true.
                default:
                    return true;
            }
        }

        #endregion
    }
}
