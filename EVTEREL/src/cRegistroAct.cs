/*
 * Screen for upgrading the installed license. It shows the current license, the machine key, and
 * fields for the new license and a registration key, then validates and stores the new license
 * when "Licenciar" is pressed. DisplayEditors fixes the setup order: popups first, then a server
 * reachability check that sets ServerAccesible, then components whose captions and visible fields
 * depend on that flag. Offline, the license is checked locally with gsUniqueID against the typed
 * registration key. Online, a chain of ws_LicenseActivator calls checks the kind, prefetches, and
 * fetches the new and old licenses. Either way, success ends in SaveLicense and the
 * RegisterComplete event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using pellaVo;
using pellaVo.Abstract;
using pellaVo.WPF;
using System.Windows.Threading;
using pellaVo.WebServer.Client;
using pellaVo.Data;
using pellaVo.Persistence;
using System.Windows.Media;

namespace EVTEREL
{
    public class cRegistroAct : gsGenericData
    {
        protected gsAbstractEditLabel __ContentLabelAviso;
        protected gsAbstractEditText __ContentEditLicenciaOld;
        protected gsAbstractEditText __ContentEditLicencia;
        protected gsAbstractEditText __ContentEditClave;
        protected gsAbstractEditText __ContentEditContraClave;
        protected gsAbstractEditButton __ContentButtonLicenciar;
        protected gsEditPanel __ContentRectangle;

        /// <summary>
        /// Web-service client created once in the constructor and used for every server call on
        /// this screen.
        /// </summary>
        protected gsLicenseActivator ws_LicenseActivator;

        public delegate void RegisterCompleteEvent();
        /// <summary>
        /// Raised through OnRegisterComplete after a license has been saved on either path.
        /// </summary>
        public event RegisterCompleteEvent RegisterComplete;

        /// <summary>
        /// PW backs the "accessing server" popup in VerifyServer; PW1 backs the "licensing" popup
        /// in the button handler. Both are created in DisplayEditors before any use.
        /// </summary>
        private gsAbstractPopupWorking PW;
        private gsAbstractPopupWorking PW1;

        /// <summary>
        /// Written only by VerifyServer. It selects the help caption, whether the registration key
        /// field is visible, and which licensing path the button takes.
        /// </summary>
        private bool ServerAccesible;

        public cRegistroAct(object theParent)
            : base(null)
        {
            WindowParent = theParent;

            this.gsGenericDataKind = pellaVo.gsEnum.gsGenericDataKindEnum.Grid;

            HelpCaption = "Ayuda - Actualización de la versión";
            HelpMessage = "HELPACTUALIZACION";

            this.CardHeight = 670;
            this.CardWidth = 870;

            ws_LicenseActivator = new gsLicenseActivator();
        }

        /// <summary>
        /// Only instantiates the editors so they exist before DisplayEditors positions and builds
        /// them in CreateComponents.
        /// </summary>
        public override bool? CreateLayout(string id)
        {
            //Created components
            __ContentLabelAviso = new gsAbstractEditLabel(Parent);

            __ContentRectangle = new gsEditPanel();

            __ContentEditClave = new gsAbstractEditText(Parent);
            __ContentEditContraClave = new gsAbstractEditText(Parent);
            __ContentEditLicencia = new gsAbstractEditText(Parent);
            __ContentEditLicenciaOld = new gsAbstractEditText(Parent);
            __ContentButtonLicenciar = new gsAbstractEditButton(Parent);

            //Call base method for binding
            return base.CreateLayout(id);
        }

        /// <summary>
        /// The custom setup runs only when the container is null. The order is required: PW and PW1
        /// must exist before VerifyServer and the button use them, VerifyServer sets
        /// ServerAccesible before CreateComponents reads it, and AssignMachineValue needs the key
        /// field already built.
        /// </summary>
        protected override void DisplayEditors(gsEditor gsEContainer)
        {
            base.DisplayEditors(gsEContainer);

            if (gsEContainer != null)
                return;
            //Creamos componentes
            CreatePopup();
            MessageLicenciando();
            VerifyServer();
            CreateComponents();
            AssignMachineValue();

            Refresh();
        }

        /// <summary>
        /// Invoking an empty delegate synchronously at Render priority makes the dispatcher first
        /// run pending work of higher priority, flushing layout and rendering before this returns.
        /// </summary>
        public void Refresh()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Render,EmptyDelegate);
        }

        private Action EmptyDelegate = delegate { };

        protected void CreateComponents()
        {
            //LabelAviso
            __ContentLabelAviso.ElementBorderThickness = new Thickness(0);
            __ContentLabelAviso.Top = 120;
            __ContentLabelAviso.Left = 20;
            __ContentLabelAviso.Width = 200;
            __ContentLabelAviso.Height = 440;
            __ContentLabelAviso.Parent = this.Parent;
            // The help text differs depending on whether the license server answered.
            if (ServerAccesible)
            {
                __ContentLabelAviso.Caption = gsLanguaje.GetHelpString("HELPREGISTROSERVIDOROK");
            }
            else
            {
                __ContentLabelAviso.Caption = gsLanguaje.GetHelpString("HELPREGISTROSERVIDORKO");
            }
            __ContentLabelAviso.CreateComponent();


            //Rectangle
            __ContentRectangle.BeginInit();
            __ContentRectangle.ElementBorderThickness = new Thickness(0);
            __ContentRectangle.ElementBackground = new SolidColorBrush(Colors.Black);
            // Black at 0.15 opacity gives a faint panel behind the edit fields.
            __ContentRectangle.ElementBackground.Opacity = .15;
            __ContentRectangle.Left = 240;
            __ContentRectangle.Top = 120;
            __ContentRectangle.Width = 580;
            __ContentRectangle.Height = 440;
            __ContentRectangle.Parent = Parent;
            __ContentRectangle.EndInit();


            //EditLicenciaAnt
            __ContentEditLicenciaOld.Top = 150;
            __ContentEditLicenciaOld.Left = 260;
            __ContentEditLicenciaOld.Height = 60;
            __ContentEditLicenciaOld.Width = 400;
            __ContentEditLicenciaOld.Parent = Parent;
            __ContentEditLicenciaOld.Caption = gsLanguaje.GetLanguajeString("Licencia actual:");
            __ContentEditLicenciaOld.EditTextFontSize = 20;
            // Read-only; filled further down from the stored CAJA/LICENCIA value.
            __ContentEditLicenciaOld.OnlyRead = true;
            __ContentEditLicenciaOld.CreateComponent();

            //EditLicencia
            __ContentEditLicencia.Top = 230;
            __ContentEditLicencia.Left = 260;
            __ContentEditLicencia.Height = 60;
            __ContentEditLicencia.Width = 400;
            __ContentEditLicencia.Parent = Parent;
            __ContentEditLicencia.Caption = gsLanguaje.GetLanguajeString("Nuevo número de licencia:");
            __ContentEditLicencia.EditTextFontSize = 20;
            __ContentEditLicencia.CreateComponent();

            //EditClave
            __ContentEditClave.Top = 310;
            __ContentEditClave.Left = 260;
            __ContentEditClave.Height = 60;
            __ContentEditClave.Width = 400;
            __ContentEditClave.Parent = Parent;
            __ContentEditClave.Caption = gsLanguaje.GetLanguajeString("Clave del Equipo:");
            __ContentEditClave.EditTextFontSize = 20;
            // Read-only; AssignMachineValue fills it with the machine ID.
            __ContentEditClave.OnlyRead = true;
            __ContentEditClave.CreateComponent();

            //EditContraClave
            __ContentEditContraClave.Top = 390;
            __ContentEditContraClave.Left = 260;
            __ContentEditContraClave.Height = 60;
            __ContentEditContraClave.Width = 400;
            __ContentEditContraClave.Parent = Parent;
            __ContentEditContraClave.Caption = gsLanguaje.GetLanguajeString("Clave de Registro:");
            __ContentEditContraClave.EditTextFontSize = 20;
            __ContentEditContraClave.CreateComponent();
            // The registration key is only needed for offline licensing, so the field is hidden
            // when the server is reachable.
            if(ServerAccesible)
                __ContentEditContraClave.Visible = false;
            else
                __ContentEditContraClave.Visible = true;


            //ButtonAvanzar
            __ContentButtonLicenciar.Top = 480;
            __ContentButtonLicenciar.Left = 620;
            __ContentButtonLicenciar.Caption = "";
            __ContentButtonLicenciar.ButtonText = gsLanguaje.GetLanguajeString("Licenciar");
            __ContentButtonLicenciar.Parent = Parent;
            __ContentButtonLicenciar.OnAbstractButtonClick += new gsAbstractEditButton.AbstractEditButtonClickHandler(__ContentButtonLicenciar_OnAbstractButtonClick);
            __ContentButtonLicenciar.CreateComponent();

            // Same config key that SaveLicense writes, so after an upgrade the screen would show
            // the new license as current.
            string CAJA_Licencia = gsConfigData.GetConfig("CAJA", "LICENCIA");
            __ContentEditLicenciaOld.SetCurrentValue(CAJA_Licencia);

            (this.TheCard.TheButtons[0]).Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Branches on ServerAccesible: unreachable means offline validation; otherwise the server
        /// path runs. Every failed check shows an alert and returns without saving anything.
        /// </summary>
        private void __ContentButtonLicenciar_OnAbstractButtonClick(object sender)
        {
            bool LocalMode = true;

            string LicenseKind;
            string LicenseState;
            IAsyncResult res;
            string xLicenseState;

            if (!ServerAccesible)
            {
                #region Licenciar sin Servidor

                //Se puede licenciar el producto en modo local.

                //Se comprueban los parámetros como en el resto de los productos
                //pero se puede realizar sólo si se está utilizando una clave de actualización
                //no se puede utilizar otra.

                if (__ContentEditLicencia.GetEditValue() == null || __ContentEditLicencia.GetEditValue() == "")
                {
                    ShowAlert(gsLanguaje.GetLanguajeString("Debe introducir el código de la licencia para poder registrar el programa."));
                    return;
                }
                // Any license not exactly 19 characters long is rejected before any verification.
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

                // VerifyHW derives a product from the machine key plus the registration key, and
                // VerifySW derives one from the license alone. Both must yield ActRetail for the
                // offline upgrade to proceed.
                gsUniqueID.Product Producto_Hardware = gsUniqueID.VerifyHW(__ContentEditClave.GetEditValue(), __ContentEditContraClave.GetEditValue());
                gsUniqueID.Product Producto_License = gsUniqueID.VerifySW(__ContentEditLicencia.GetEditValue());

                //El componente de licencia dice que es una licencia desconocida.
                if ((int)Producto_License != (int)gsUniqueID.Product.ActRetail) 
                {
                    ShowAlert(gsLanguaje.GetLanguajeString("Sólo se puede instalar una licencia de actualización desde esta pantalla. Consulte con su distribuidor."));
                    return;
                }

                //El producto parece incoherente por una vinculación errónea.
                if (Producto_Hardware != Producto_License)
                {
                    ShowAlert(gsLanguaje.GetLanguajeString("No coinciden los tipos de licencia. Inténtelo de nuevo."));
                    return;
                }

                //Salvamos y continuamos el flujo.
                switch ((gsUniqueID.Product)Producto_Hardware)
                {
                    case gsUniqueID.Product.ActRetail:
                        SaveLicense(__ContentEditLicencia.GetEditValue(),
                            __ContentEditClave.GetEditValue(),
                            __ContentEditContraClave.GetEditValue());

                        ShowInfo(gsLanguaje.GetLanguajeString("EVTEREL/one ha sido actualizado a EVTEREL/pro correctamente. Versión RETAIL."));
                        this.TheCard.ForceClose(false);
                        OnRegisterComplete();
                        break;
                }

                #endregion
            }
            else if (LocalMode == true)
            {
                #region Licenciamos en Modo Local

                //Primero: Tratamos de obtener la licencia, validarla. Contra el Servidor.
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

                // The screen stays disabled and PW1 stays visible until the kind and prefetch
                // checks finish or fail.
                this.IsEnabled = false;
                
                #region Usamos Servicio Web para verificar la licencia
                PW1.Show();

                // A null IAsyncResult is treated as an unreachable server: the code falls to the
                // LicenseNotFound alert.
                res = ws_LicenseActivator.BeginLicenseKind(__ContentEditLicencia.GetEditValue(), __ContentEditClave.GetEditValue());

                if (res != null)
                {
                    #region Bloqueante... para que espere resultado
                    // Blocks this handler until the call completes, while pumping an empty
                    // callback at Background priority so the dispatcher keeps processing rendering
                    // and input during the wait.
                    while (!(res.IsCompleted))
                        this.Dispatcher.Invoke(DispatcherPriority.Background,
                                                new DispatcherOperationCallback(delegate { return null; }), null);
                    #endregion

                    LicenseKind = ws_LicenseActivator.EndLicenseKind(res);
                    // Only upgrade licenses are accepted here; any other kind reported by the
                    // server stops the flow.
                    if (LicenseKind != "ActRetail")
                    {
                        PW1.Hide();
                        this.IsEnabled = true;

                        ShowAlert(gsLanguaje.GetLanguajeString("Sólo se puede instalar una licencia de actualización desde esta pantalla. Consulte con su distribuidor."));
                        return;
                    }

                    // Prefetch receives the current license, the new license and the machine key.
                    // Its result string is checked by the switch below.
                    res = ws_LicenseActivator.BeginPrefetchLicenseAct(__ContentEditLicenciaOld.GetEditValue(), __ContentEditLicencia.GetEditValue(), __ContentEditClave.GetEditValue());

                    if (res != null)
                    {
                        #region Bloqueante... para que espere resultado
                        while (!(res.IsCompleted))
                            this.Dispatcher.Invoke(DispatcherPriority.Background,
                                                    new DispatcherOperationCallback(delegate { return null; }), null);
                        #endregion

                        LicenseState = ws_LicenseActivator.EndPrefetchLicenseAct(res);
                    }
                    else
                    {
                        LicenseState = "LicenseNotFound";
                    }
                }
                else //Quiere decir que quizás no ha accesible el servidor
                {
                    LicenseState = "LicenseNotFound";
                    LicenseKind = "";
                }

                PW1.Hide();
                this.IsEnabled = true;

                // Each known failure string shows its own alert and returns. Any other value
                // counts as success and is kept in xLicenseState.
                switch (LicenseState)
                {
                    case "LicenseNotFound":
                        ShowAlert(gsLanguaje.GetLanguajeString("Código de licencia inválido. Por favor, revise que el código sea correcto."));
                        return;
                    case "LicenseLicensed":
                        ShowAlert(gsLanguaje.GetLanguajeString("Código de licencia ya utilizado. Por favor, contacte con su distribuidor."));
                        return;
                    case "OldLicenseNotFound":
                        ShowAlert(gsLanguaje.GetLanguajeString("Código de licencia actual no localizada. Por favor, contacte con su distribuidor."));
                        return;
                    case "OldLicenseNotLicensed":
                        ShowAlert(gsLanguaje.GetLanguajeString("Código de licencia actual no activada. Por favor, contacte con su distribuidor."));
                        return;
                    case "OldLicenseHardwareInconsistence":
                        ShowAlert(gsLanguaje.GetLanguajeString("Código de licencia actual no vinculada a este equipo. Por favor, contacte con su distribuidor."));
                        return;
                }
                #endregion
                
                // Saved later as the third config value (CONTRACLAVE) instead of a typed
                // registration key, and therefore passed to VerifyHW inside SaveLicense.
                xLicenseState = LicenseState;

                #region Usamos Servicio Web para sincronizar con el server
                // Fetch for the new license. Only "LicenseNotFound", including the null-result
                // case, stops the flow.
                res = ws_LicenseActivator.BeginFetchLicense(__ContentEditLicencia.GetEditValue(), __ContentEditClave.GetEditValue());

                if (res != null)
                {
                    #region Bloqueante... para que espere resultado
                    while (!(res.IsCompleted))
                        this.Dispatcher.Invoke(DispatcherPriority.Background,
                                                new DispatcherOperationCallback(delegate { return null; }), null);
                    #endregion

                    LicenseState = ws_LicenseActivator.EndFetchLicense(res);
                }
                else
                {
                    LicenseState = "LicenseNotFound";
                }

                if (LicenseState == "LicenseNotFound")
                {
                    ShowAlert(gsLanguaje.GetLanguajeString("Código de licencia inválido. Por favor, revise que el código sea correcto."));
                    return;
                }

                // Same pattern for the current license, keyed by the old license and the machine
                // key.
                res = ws_LicenseActivator.BeginFetchOldLicense(__ContentEditLicenciaOld.GetEditValue(), __ContentEditClave.GetEditValue());

                if (res != null)
                {
                    #region Bloqueante... para que espere resultado
                    while (!(res.IsCompleted))
                        this.Dispatcher.Invoke(DispatcherPriority.Background,
                                                new DispatcherOperationCallback(delegate { return null; }), null);
                    #endregion

                    LicenseState = ws_LicenseActivator.EndFetchOldLicense(res);
                }
                else
                {
                    LicenseState = "LicenseNotFound";
                }

                if (LicenseState == "LicenseNotFound")
                {
                    ShowAlert(gsLanguaje.GetLanguajeString("Código de licencia actual no localizada. Por favor, contacte con su distribuidor."));
                    return;
                }
                #endregion

                //Se han conseguido las licencias caducadas pasamos a salvar la nueva como válida.
                SaveLicense(__ContentEditLicencia.GetEditValue(),
                            __ContentEditClave.GetEditValue(),
                            xLicenseState);

                //Se acaba el proceso

                //En caso de vinculación exitosa continuamos con el flujo
                switch (LicenseKind) 
                {
                    // LicenseKind can only be "ActRetail" by now, because other kinds returned
                    // earlier. RegisterComplete is raised after the switch in any case.
                    case "ActRetail":
                        ShowInfo(gsLanguaje.GetLanguajeString("EVTEREL/one ha sido actualizado a EVTEREL/pro correctamente. Versión RETAIL."));
                        this.TheCard.ForceClose(false);
                        break;
                }

                OnRegisterComplete();
                #endregion
            }
        }

        private void OnRegisterComplete()
        {
            // Skips the call when no handler is subscribed.
            if (RegisterComplete != null)
                RegisterComplete();
        }

        #region Métodos Auxiliares

        protected void CreatePopup()
        {
            PW = new gsAbstractPopupWorking(gsLanguaje.GetLanguajeString("Accediendo al servidor ..."));
            PW.CreateComponent();
        }

        /// <summary>
        /// Disables the screen and shows PW while waiting, with the same dispatcher-pumping loop as
        /// the button handler. A null IAsyncResult counts as unreachable. Afterwards a timed popup
        /// reports the result.
        /// </summary>
        protected void VerifyServer()
        {
            this.IsEnabled = false;

            PW.Show();

            IAsyncResult res = ws_LicenseActivator.BeginIsReachable();
            if (res != null)
            {
                #region Bloqueante
                while (!(res.IsCompleted))
                    this.Dispatcher.Invoke(DispatcherPriority.Background,
                                            new DispatcherOperationCallback(delegate { return null; }), null);
                #endregion
                ServerAccesible = ws_LicenseActivator.EndIsReachable(res);
            }
            else
            {
                ServerAccesible = false;
            }

            PW.Hide();

            if (ServerAccesible)
                MessageOK();
            else
                MessageKO();

            this.IsEnabled = true;
        }

        protected void MessageOK()
        {
            gsAbstractPopupTimedMessage PopupMsg = new gsAbstractPopupTimedMessage(gsLanguaje.GetLanguajeString("Servidor de licencias accesible"), "remote_ok.png");
            PopupMsg.CreateComponent();
            // Shown through ShowTimed with argument 3; MessageKO does the same for the failure
            // case.
            PopupMsg.ShowTimed(3);
        }

        protected void MessageKO()
        {
            gsAbstractPopupTimedMessage PopupMsg = new gsAbstractPopupTimedMessage(gsLanguaje.GetLanguajeString("Servidor de licencias inaccesible"), "remote_ko.png");
            PopupMsg.CreateComponent();
            PopupMsg.ShowTimed(3);
        }

        protected void MessageLicenciando()
        {
            PW1 = new gsAbstractPopupWorking(gsLanguaje.GetLanguajeString("Licenciando el producto ..."));
            PW1.CreateComponent();
        }

        /// <summary>
        /// The message is built with WindowParent but run with this screen as its owner; ShowInfo
        /// follows the same pattern.
        /// </summary>
        protected void ShowAlert(string alert)
        {
            gsAbstractMessage gsAbsMsg = new gsAbstractMessage(this.WindowParent);
            gsAbsMsg.Kind = pellaVo.gsMessage.MensajeKind.Alert;
            gsAbsMsg.Message = alert;
            gsAbsMsg.StackTrace = "";
            gsAbsMsg.Run(this);
        }

        protected void ShowError(string error)
        {
            gsAbstractMessage gsAbsMsg = new gsAbstractMessage(this.WindowParent);
            gsAbsMsg.Kind = pellaVo.gsMessage.MensajeKind.Error;
            gsAbsMsg.Message = error;
            gsAbsMsg.StackTrace = "";
            gsAbsMsg.Run(this);
        }

        protected void ShowInfo(string info)
        {
            gsAbstractMessage gsAbsMsg = new gsAbstractMessage(this.WindowParent);
            gsAbsMsg.Kind = pellaVo.gsMessage.MensajeKind.Information;
            gsAbsMsg.Message = info;
            gsAbsMsg.StackTrace = "";
            gsAbsMsg.Run(this);
        }

        protected void AssignMachineValue()
        {
            // Fills the read-only key field with the machine ID. This value is sent to every
            // server call and is checked by VerifyHW offline.
            __ContentEditClave.SetEditValue(gsUniqueID.GetUniqueID(""));
        }

        /// <summary>
        /// Salva los campos para la licenciacion
        /// </summary>
        /// <returns>Indica si se ha realizado correctamente (verdadero) o no (falso).</returns>
        private bool SaveLicense(string licencia, string clave, string contraclave)
        {
            // All three values are written before verification, so they stay stored even when the
            // method returns false.
            gsConfigData.SetConfig("CAJA", "LICENCIA", licencia);
            gsConfigData.SetConfig("CAJA", "CLAVE", clave);
            gsConfigData.SetConfig("CAJA", "CONTRACLAVE", contraclave);

            // Maps the product to cCore flags. One* sets _Version 0, and Pro*, ActRetail and
            // ProServer* set _Version 1. Demo variants set IsDemo true. Piracy sets demo and
            // version 0 and returns false. Any other value leaves cCore unchanged and returns
            // true.
            switch (pellaVo.gsUniqueID.VerifyHW(clave, contraclave))
            {
                case pellaVo.gsUniqueID.Product.OneDemo:
                    cCore.IsDemo = true;
                    cCore._Version = 0;
                    break;
                case pellaVo.gsUniqueID.Product.OneRetail:
                    cCore.IsDemo = false;
                    cCore._Version = 0;
                    break;
                case pellaVo.gsUniqueID.Product.ProDemo:
                case pellaVo.gsUniqueID.Product.ProServerDemo:
                    cCore.IsDemo = true;
                    cCore._Version = 1;
                    break;
                case pellaVo.gsUniqueID.Product.ProRetail:
                case pellaVo.gsUniqueID.Product.ActRetail:
                case pellaVo.gsUniqueID.Product.ProServerRetail:
                    cCore.IsDemo = false;
                    cCore._Version = 1;
                    break;
                case pellaVo.gsUniqueID.Product.Piracy:
                    cCore.IsDemo = true;
                    cCore._Version = 0;
                    return false;
            }
            return true;
        }
        #endregion
    }
}
