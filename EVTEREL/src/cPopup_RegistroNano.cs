/*
 * Shows a registration card for a NANO device and stores the license entered in configuration.
 * When the editors are shown it prepares two working popups and checks whether the license server
 * can be reached. Then it builds the controls, whose help text and counter-key field depend on
 * that result, and fills in the machine key. The Licenciar button takes one of two paths: offline
 * it checks the license against the counter-key locally with gsUniqueID; online it asks the
 * license activator for the kind, a prefetch and a fetch in turn. A successful registration saves
 * three config values and raises RegisterComplete.
 */
using System;
using System.Windows;
using System.Windows.Media;

using pellaVo;
using pellaVo.Data;
using pellaVo.Abstract;
using static pellaVo.gsEnum;
using pellaVo.Persistence;
using pellaVo.WPF;
using pellaVo.WebServer;
using pellaVo.WebServer.Client;

namespace EVTEREL
{	
	class cPopup_RegistroNano : gsGenericData
	{
		public delegate void RegisterCompleteEvent();
		public event RegisterCompleteEvent RegisterComplete;
		protected pAsistentePage pAP;
		protected gsAbstractEditLabel __ContentLabelAviso;
		protected gsAbstractEditText __ContentEditLicencia;
		protected gsAbstractEditText __ContentEditClave;
		protected gsAbstractEditText __ContentEditContraClave;
		protected gsAbstractEditButton __ContentButtonLicenciar;
		protected gsEditPanel __ContentRectangle;

		protected gsLicenseActivator ws_LicenseActivator;

		/// <summary>
		/// PW covers the reachability check and PW1 covers the licensing calls. Both are created in
		/// DisplayEditors before they are used.
		/// </summary>
		private gsAbstractPopupWorking PW;
		private gsAbstractPopupWorking PW1;
		/// <summary>
		/// Set by VerifyServer. It chooses the help text, whether the counter-key field is visible
		/// and which path the button takes.
		/// </summary>
		private bool ServerAccesible = false;		

		public cPopup_RegistroNano(object theParent) : base(null)
		{
			this.WindowParent = theParent;

			this.gsGenericDataKind = gsGenericDataKindEnum.Grid;
			this.HelpCaption = "Ayuda - Registro del dispositivo NANO";
			this.HelpMessage = "HELPREGISTRONANO";
			this.CardHeight = 670;
			this.CardWidth = 870;
			this.ws_LicenseActivator = new gsLicenseActivator();
		}


		public override bool? CreateLayout(string id)
		{
			// The controls are only created here. CreateComponents later configures and places
			// these same instances.
			this.__ContentLabelAviso = new gsAbstractEditLabel(this.Parent);
			this.__ContentRectangle = new gsEditPanel();
			this.__ContentEditClave = new gsAbstractEditText(this.Parent);
			this.__ContentEditContraClave = new gsAbstractEditText(this.Parent);
			this.__ContentEditLicencia = new gsAbstractEditText(this.Parent);
			this.__ContentButtonLicenciar = new gsAbstractEditButton(this.Parent);

			return base.CreateLayout(id);
		}


		protected override void DisplayEditors(gsEditor gsEContainer)
		{
			base.DisplayEditors(gsEContainer);

			// The card is built only for the top-level call, when no container is passed.
			if (gsEContainer != null)
				return;

			// The order matters. VerifyServer shows PW, so CreatePopup must run first.
			// CreateComponents reads ServerAccesible, so it must follow VerifyServer.
			// AssignMachineValue fills an edit that CreateComponents configures.
			CreatePopup();
			MessageLicenciando();
			VerifyServer();
			
			this.CreateComponents();
			this.AssignMachineValue();
			this.Refresh();
		}


		private Action EmptyDelegate = delegate() { };
		public void Refresh()
		{
			// A synchronous Invoke at Render priority of a no-op returns only after the queued
			// work of higher priority, including the render pass, has run, so the new controls are
			// painted before the method returns.
			this.Dispatcher.Invoke(
				System.Windows.Threading.DispatcherPriority.Render,
				EmptyDelegate
			);
		}
		


		protected void CreateComponents()
		{
			//caja mensaje
			this.__ContentLabelAviso.ElementBorderThickness = new Thickness(0.0);
			this.__ContentLabelAviso.Top = 120.0;
			this.__ContentLabelAviso.Left = 20.0;
			this.__ContentLabelAviso.Width = 200.0;
			this.__ContentLabelAviso.Height = 440.0;
			this.__ContentLabelAviso.Parent = this.Parent;
			if(ServerAccesible)
				this.__ContentLabelAviso.Caption = gsLanguaje.GetHelpString("HELPREGISTROSERVIDOROK");
			else
				this.__ContentLabelAviso.Caption = gsLanguaje.GetHelpString("HELPREGISTROSERVIDORKO");
			this.__ContentLabelAviso.CreateComponent();
			this.__ContentRectangle.BeginInit();
			this.__ContentRectangle.ElementBorderThickness = new Thickness(0.0); 
			this.__ContentRectangle.ElementBackground = new SolidColorBrush(Colors.Black);
			// A black brush at 0.15 opacity gives a faint panel behind the editors.
			this.__ContentRectangle.ElementBackground.Opacity = 0.15;
			this.__ContentRectangle.Left = 240.0;
			this.__ContentRectangle.Top = 120.0;
			this.__ContentRectangle.Width = 580.0;
			this.__ContentRectangle.Height = 440.0;
			this.__ContentRectangle.Parent = this.Parent;
			this.__ContentRectangle.EndInit();
			//Licencia
			this.__ContentEditLicencia.Top = 150.0;
			this.__ContentEditLicencia.Left = 260.0;
			this.__ContentEditLicencia.Height = 60.0;
			this.__ContentEditLicencia.Width = 400.0;
			this.__ContentEditLicencia.Parent = this.Parent;
			this.__ContentEditLicencia.Caption = gsLanguaje.GetLanguajeString("Número de licencia:");
			this.__ContentEditLicencia.EditTextFontSize = 20.0;
			this.__ContentEditLicencia.CreateComponent();
			//Machine
			this.__ContentEditClave.Top = 280.0;
			this.__ContentEditClave.Left = 260.0;
			this.__ContentEditClave.Height = 60.0;
			this.__ContentEditClave.Width = 400.0;
			this.__ContentEditClave.Parent = this.Parent;
			this.__ContentEditClave.Caption = gsLanguaje.GetLanguajeString("Clave del Equipo:");
			this.__ContentEditClave.EditTextFontSize = 20.0;
			// Filled from the machine identifier, so the user cannot edit it.
			this.__ContentEditClave.OnlyRead = true;
			this.__ContentEditClave.CreateComponent();
			//contraMachine
			this.__ContentEditContraClave.Top = 380.0;
			this.__ContentEditContraClave.Left = 260.0;
			this.__ContentEditContraClave.Height = 60.0;
			this.__ContentEditContraClave.Width = 400.0;
			this.__ContentEditContraClave.Parent = this.Parent;
			this.__ContentEditContraClave.Caption = gsLanguaje.GetLanguajeString("Clave de Registro:");
			this.__ContentEditContraClave.EditTextFontSize = 20.0;
			this.__ContentEditContraClave.CreateComponent();
			// The online path never reads the counter-key, so the field is hidden then; the
			// offline path requires it.
			if(ServerAccesible)
				this.__ContentEditContraClave.Visible=false;
			else
				this.__ContentEditContraClave.Visible=true;

			
			this.__ContentButtonLicenciar.Top = 480.0;
			this.__ContentButtonLicenciar.Left = 720.0;
			this.__ContentButtonLicenciar.Caption = "";
			this.__ContentButtonLicenciar.ButtonText = gsLanguaje.GetLanguajeString("Licenciar");
			this.__ContentButtonLicenciar.Parent = this.Parent;
			this.__ContentButtonLicenciar.OnAbstractButtonClick += new gsAbstractEditButton.AbstractEditButtonClickHandler(this.__ContentButtonLicenciar_OnAbstractButtonClick);
			this.__ContentButtonLicenciar.CreateComponent();
		}


		private void __ContentButtonLicenciar_OnAbstractButtonClick(object sender)
		{
			if(!ServerAccesible)
			{
				// Offline checks run in order and stop at the first failure: the license is not
				// empty, is exactly 19 characters long, and the counter-key is not empty. A
				// license of 18 characters, for example, gets the format alert.
				if(this.__ContentEditLicencia.GetEditValue() == null || this.__ContentEditLicencia.GetEditValue() == "")
				{
					ShowAlert(gsLanguaje.GetLanguajeString("Debe introducir el código de la licencia para poder registrar el programa."));
					return;
				}

				if(this.__ContentEditLicencia.GetEditValue().Length != 19)
				{
					ShowAlert(gsLanguaje.GetLanguajeString("El formato de la clave de licencia es incorrecto."));
					return;
				}

				if(this.__ContentEditContraClave.GetEditValue() == null || this.__ContentEditContraClave.GetEditValue() == "")
				{
					ShowAlert(gsLanguaje.GetLanguajeString("Debe introducir el código de la contraclave para poder registrar el programa."));
					return;
				}

				// The product read from machine key plus counter-key must equal the product read
				// from the license alone; otherwise nothing is saved.
				gsUniqueID.Product iHW = gsUniqueID.VerifyHW(this.__ContentEditClave.GetEditValue(), this.__ContentEditContraClave.GetEditValue());
				gsUniqueID.Product iSW = gsUniqueID.VerifySW(this.__ContentEditLicencia.GetEditValue());

				if(iHW != iSW)
				{
					ShowAlert(gsLanguaje.GetLanguajeString("No coinciden los tipos de licencia. Inténtelo de nuevo."));
					return;
				}

				// Only Nano is saved. Any other product value not listed here falls
				// through silently with no message.
				switch (iHW)
				{
					case gsUniqueID.Product.Piracy:
						ShowAlert(gsLanguaje.GetLanguajeString("La contaclave es incorrecta. Inténtelo de nuevo."));
						break;

					case gsUniqueID.Product.OneDemo:
					case gsUniqueID.Product.OneRetail:
					case gsUniqueID.Product.ProDemo:
					case gsUniqueID.Product.ProRetail:
					case gsUniqueID.Product.ActRetail:
					case gsUniqueID.Product.DroidDemo:
					case gsUniqueID.Product.DroidRetail:
					case gsUniqueID.Product.ProServerDemo:
					case gsUniqueID.Product.ProServerRetail:
						ShowAlert(gsLanguaje.GetLanguajeString("Sólo se puede instalar una licencia de NANO desde esta pantalla. Consulte con su distribuidor."));
						break;

					case gsUniqueID.Product.Nano:
						
						// Offline, the counter-key typed by the user is stored as the third value.
						SaveLicense(this.__ContentEditLicencia.GetEditValue(), this.__ContentEditClave.GetEditValue(), this.__ContentEditContraClave.GetEditValue());
						ShowInfo(gsLanguaje.GetLanguajeString("El dispositivo NANO ha sido licenciado correctamente."));
						this.OnRegisterComplete();
						
						break;
				}
			}
			else
				if(ServerAccesible==true)
			{
				if(this.__ContentEditLicencia.GetEditValue() == null || this.__ContentEditLicencia.GetEditValue() == "")
				{
					ShowAlert(gsLanguaje.GetLanguajeString("Debe introducir el código de la licencia para poder registrar el programa."));
					return;
				}

				if(this.__ContentEditLicencia.GetEditValue().Length != 19)
				{
					ShowAlert(gsLanguaje.GetLanguajeString("El formato de la clave de licencia es incorrecto."));
					return;
				}

				IAsyncResult iAR;
				string sKind;
				string sType;

				// The window is disabled and PW1 is shown while the remote calls run.
				this.IsEnabled = false;
				PW1.Show();
				iAR = this.ws_LicenseActivator.BeginLicenseKind(this.__ContentEditLicencia.GetEditValue(), this.__ContentEditClave.GetEditValue());
				if (iAR != null)
				{
					// Each wait loop pumps the dispatcher at Background priority until the
					// asynchronous call finishes, so the popup can paint while the UI thread
					// waits.
					while (!iAR.IsCompleted)
						this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new System.Windows.Threading.DispatcherOperationCallback(delegate { return null; }), null);

					sKind = this.ws_LicenseActivator.EndLicenseKind(iAR);

					// Only the kinds "Nano" and "Piracy" go on. Any other kind hides the popup,
					// re-enables the window and stops with an alert.
					if (!(sKind == "Nano" || sKind == "Piracy"))
					{
						this.PW1.Hide();
						this.IsEnabled = true;
						this.ShowAlert(gsLanguaje.GetLanguajeString("Sólo se puede instalar una licencia de NANO desde esta pantalla. Consulte con su distribuidor."));
						return;
					}

					iAR = this.ws_LicenseActivator.BeginPrefetchLicense(this.__ContentEditLicencia.GetEditValue(), this.__ContentEditClave.GetEditValue());
					if (iAR != null)
					{
						while (!iAR.IsCompleted)
							this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new System.Windows.Threading.DispatcherOperationCallback(delegate { return null; }), null);

						sType = this.ws_LicenseActivator.EndPrefetchLicense(iAR);
					}
					else
					{
						sType = "LicenseNotFound";
					}
				}
				else
				{
					// If the kind request could not start, sKind is empty and sType is
					// "LicenseNotFound", so the switch below stops with the invalid-code alert.
					sType = "LicenseNotFound";
					sKind = "";
				}

				this.PW1.Hide();
				this.IsEnabled = true;
				// Only these two prefetch results stop here; any other value goes on to the fetch.
				switch (sType)
				{
					case "LicenseNotFound":
						this.ShowAlert(gsLanguaje.GetLanguajeString("Código de licencia inválido. Por favor, revise que el código sea correcto."));
						return;

					case "LicenseLicensed":
						this.ShowAlert(gsLanguaje.GetLanguajeString("Código de licencia ya utilizado. Por favor, contacte con su distribuidor."));
						return;
				}

				// The prefetch result is kept because sType is overwritten by the fetch. It is
				// this kept value that gets saved.
				string sLicenseType = sType;
				iAR = this.ws_LicenseActivator.BeginFetchLicense(this.__ContentEditLicencia.GetEditValue(), this.__ContentEditClave.GetEditValue());
				if (iAR != null)
				{
					while (!iAR.IsCompleted)
						this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new System.Windows.Threading.DispatcherOperationCallback(delegate { return null; }), null);

					sType = this.ws_LicenseActivator.EndFetchLicense(iAR);
				}
				else
				{
					sType = "LicenseNotFound";
				}
				
				// A "Piracy" kind is rejected here, after the fetch, without saving. The fetch
				// result only decides between the invalid-code alert and saving.
				if(sKind=="Piracy")
				{
					ShowAlert(gsLanguaje.GetLanguajeString("La contaclave es incorrecta. Inténtelo de nuevo."));
					return;
				}
				else if(sType == "LicenseNotFound")
				{
					this.ShowAlert(gsLanguaje.GetLanguajeString("Código de licencia inválido. Por favor, revise que el código sea correcto."));
					return;
				}
				else
				{
						// Online, the third stored value is the prefetch result, not the
						// counter-key field. At this point sKind can only be "Nano", since other
						// kinds returned earlier.
						SaveLicense(this.__ContentEditLicencia.GetEditValue(), this.__ContentEditClave.GetEditValue(), sLicenseType);
					switch(sKind)
					{
						case "Nano":
							ShowInfo(gsLanguaje.GetLanguajeString("El dispositivo NANO ha sido licenciado correctamente."));
							break;
					}
				}
				
				// Both paths raise the event only after SaveLicense has run.
				this.OnRegisterComplete();

			}
		}


		private void OnRegisterComplete()
		{
			// With no subscriber, nothing happens.
			if (RegisterComplete != null)
				RegisterComplete();
		}


		protected void CreatePopup()
		{
			this.PW = new gsAbstractPopupWorking(gsLanguaje.GetLanguajeString("Accediendo al servidor ..."));
			this.PW.CreateComponent();			
		}


		/// <summary>
		/// Disables the window while it waits for the reachability call. A call that could not
		/// start counts as unreachable. The result picks which timed message is shown.
		/// </summary>
		protected void VerifyServer()
		{
			this.IsEnabled = false;
			this.PW.Show();

			IAsyncResult iAR = this.ws_LicenseActivator.BeginIsReachable();
			if (iAR != null)
			{
				while (!iAR.IsCompleted)
					this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new System.Windows.Threading.DispatcherOperationCallback(delegate { return null; }), null);

				this.ServerAccesible = this.ws_LicenseActivator.EndIsReachable(iAR);
			}
			else
			{
				this.ServerAccesible = false;
			}
			
			this.PW.Hide();

			if (this.ServerAccesible)
				this.MessageOK();
			else
				this.MessageKO();

			this.IsEnabled = true;
		}


		protected void MessageOK()
		{
			// Both server messages pass 3.0 to ShowTimed and differ only in text and image.
			gsAbstractPopupTimedMessage ptm = new gsAbstractPopupTimedMessage(gsLanguaje.GetLanguajeString("Servidor de licencias accesible"), "remote_ok.png");			
			ptm.CreateComponent();
			ptm.ShowTimed(3.0);
		}


		protected void MessageKO()
		{
			gsAbstractPopupTimedMessage ptm = new gsAbstractPopupTimedMessage(gsLanguaje.GetLanguajeString("Servidor de licencias inaccesible"), "remote_ko.png");			
			ptm.CreateComponent();
			ptm.ShowTimed(3.0);
		}
		

		protected void MessageLicenciando()
		{
			this.PW1 = new gsAbstractPopupWorking(gsLanguaje.GetLanguajeString("Licenciando el producto ..."));
			this.PW1.CreateComponent();			
		}
		

		protected void ShowAlert(string alert)
		{
			gsAbstractMessage gs_Aviso = new gsAbstractMessage(this.WindowParent);
			gs_Aviso.Kind = pellaVo.gsMessage.MensajeKind.Alert;
			gs_Aviso.Message = alert;
			gs_Aviso.StackTrace = "";
			// The message is built with WindowParent but run with the card itself as its argument.
			gs_Aviso.Run(this);
		}


		protected void ShowError(string error)
		{
			gsAbstractMessage gs_Error = new gsAbstractMessage(this.WindowParent);
			gs_Error.Kind =pellaVo.gsMessage.MensajeKind.Error;
			gs_Error.Message = error;
			gs_Error.StackTrace = "";
			gs_Error.Run(this);
		}


		protected void ShowInfo(string info)
		{
			gsAbstractMessage gs_Info = new gsAbstractMessage(this.WindowParent);
			gs_Info.Kind = pellaVo.gsMessage.MensajeKind.Information;
			gs_Info.Message = info;
			gs_Info.StackTrace = "";
			gs_Info.Run(this);
		}


		protected void AssignMachineValue()
		{
				// Fills the read-only key field with the identifier returned by
				// gsUniqueID.GetUniqueID.
				__ContentEditClave.SetEditValue(pellaVo.gsUniqueID.GetUniqueID(""));			
		}


		private bool SaveLicense(string licencia, string clave, string contraclave)
		{
			// Writes the three values under the CAJA section, then calls VerifyHW on the same pair
			// and ignores its result. Returns true in every case, and both callers ignore the
			// return value.
			pellaVo.Data.gsConfigData.SetConfig("CAJA", "NANOLICENCIA", licencia);
			pellaVo.Data.gsConfigData.SetConfig("CAJA", "NANOCLAVE", clave);
			pellaVo.Data.gsConfigData.SetConfig("CAJA", "NANOCONTRACLAVE", contraclave);

			gsUniqueID.VerifyHW(clave, contraclave);

			return true;
		}
	}
}
