/*
 * Builds a full-screen login panel and turns a typed password or a scanned employee card into the
 * current user's code, name, training flag and photo. EndInit lays out a logo, a 1024×640 frame,
 * five command buttons, a clock and a version label on the inherited canvas, and starts a
 * card-reader device if one loads. Run must come after that layout, because it builds cLogin
 * inside _ContentFrame; cLogin then handles user selection and password typing, while this class
 * checks the result. On success LoginClose releases cLogin, the device and the keyboard
 * subscription, then raises OnLoginClose so the owner can read the four user properties. Key and
 * enable-state events keep sending focus back to cLogin.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using EVTEREL.Properties;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Data.SqlClient;
using pellaVo;
using pellaVo.WPF;
using System.Windows.Media;
using pellaVo.Abstract;
using pellaVo.Devices;
using System.Windows.Input;
using static pellaVo.gsEnum;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using gsCore = pellaVo.WPF.gsCore;
using gsResourceManager = pellaVo.WPF.gsResourceManager;

namespace EVTEREL
{
	/// <summary>
	/// The canvas, PosicionaLeftTop and WindowOwner come from pMaster; the four Usuario properties
	/// keep their defaults until a password or card check succeeds.
	/// </summary>
	class pLogin : pMaster
	{
		/// <summary>
		/// Both are copied from cLOG in Run and passed as lookup keys to the help dialog, so they
		/// are null if Help is pressed before Run.
		/// </summary>
		protected string				HelpCaption;
		protected string				HelpMessage;

		private string codigo_Usuario;
		public string Codigo_Usuario
		{
			get { return codigo_Usuario; }
			set { codigo_Usuario = value; }
		}

		private byte[] foto_Usuario;
		public byte[] Foto_Usuario
		{
			get { return foto_Usuario; }
			set { foto_Usuario = value; }
		}


		private string nombre_Usuario;
		public string Nombre_Usuario
		{
			get { return nombre_Usuario; }
			set { nombre_Usuario = value; }
		}

		private bool training_Usuario;
		public bool Training_Usuario
		{
			get { return training_Usuario; }
			set { training_Usuario = value; }
		}

		public Image										_ContentImageLogotipo;
		public Canvas										_ContentFrame			= null;
		public gsGridViewItemCommand						_ContentButtonLogin;
		public gsGridViewItemCommand						_ContentButtonHelp;
		public gsGridViewItemCommand						_ContentButtonExit;
		public gsGridViewItemCommand						_ContentButtonKeyboard;
		public gsGridViewItemCommand						_ContentButtonActualizar;
		public gsAbstractNotifierDateTime					_ContentDateTime;
		public gsAbstractNotifierVersion					_ContentVersion;

		/// <summary>
		/// Created in Run and set back to null by LoginClose; the focus handlers test for null, but
		/// the login, select-user and card paths call it directly and so rely on Run having been
		/// called.
		/// </summary>
		public cLogin cLOG = null;


		//
		//
		// ----------- EVENTOS --------------------------------------
		//
		//
		public delegate void LoginCloseHandler();
		/// <summary>
		/// Subscribers are kept in ae, which LoginClose invokes once, as its last step, after the
		/// user properties are filled.
		/// </summary>
		public event LoginCloseHandler OnLoginClose
		{
			add { ae += value; }
			remove { ae -= value; }
		}
		LoginCloseHandler ae;
		/// <summary>
		/// Layout is not built here but in EndInit; focus is requested now and again when
		/// Initialized fires.
		/// </summary>
		public pLogin()
		{
			this.Focus();
			this.Initialized	+= new EventHandler(pLogin_Initialized);
		}

		void pLogin_Initialized(object sender, EventArgs e)
		{
			this.Focus();
		}

		/// <summary>
		/// InitializeLayout runs after base.EndInit, so the inherited _ContentCanvas it fills is
		/// expected to exist by then.
		/// </summary>
		public override void EndInit()
		{
			base.EndInit();

			InitializeLayout();
		}




		protected void InitializeLayout()
		{

			_ContentImageLogotipo				= new Image();
			RenderOptions.SetBitmapScalingMode( _ContentImageLogotipo , System.Windows.Media.BitmapScalingMode.HighQuality );
			// With _Server 0 the logo depends on _Version (0 main, 1 the _P image); _Server 1
			// always uses the _S image; any other pair leaves Source unset, so no logo is drawn.
			// The same choice is repeated after an update.
			switch( cCore._Server )
			{
				case 0:
					switch( cCore._Version )
					{
						case 0:
							_ContentImageLogotipo.Source = gsResourceManager.getResourceBitmapSourceByBitmap( global::EVTEREL.Properties.Resources.LogotipoPrincipal );
							break;
						case 1:
							_ContentImageLogotipo.Source = gsResourceManager.getResourceBitmapSourceByBitmap( global::EVTEREL.Properties.Resources.LogotipoPrincipal_P );
							break;
					}
					break;
				case 1:
					_ContentImageLogotipo.Source = gsResourceManager.getResourceBitmapSourceByBitmap( global::EVTEREL.Properties.Resources.LogotipoPrincipal_S );
					break;
			}
			// Clicking the logo minimizes the application's main window.
			_ContentImageLogotipo.MouseLeftButtonDown += new MouseButtonEventHandler(_ContentImageLogotipo_MouseLeftButtonDown);
			_ContentImageLogotipo.Opacity		= 1d;
			PosicionaLeftTop( _ContentImageLogotipo , 814D , 10D );
			_ContentCanvas.Children.Add( _ContentImageLogotipo );

			// This canvas, placed 60 units below the top, is the container that Run hands to
			// cLogin.
			_ContentFrame						= new Canvas();
			_ContentFrame.Width					= 1024D;
			_ContentFrame.Height				= 640D;
			PosicionaLeftTop( _ContentFrame , 0D , 60D );
			_ContentCanvas.Children.Add( _ContentFrame );

			// Every command button follows the same sequence: hook the click, set size and a
			// transparent look between BeginInit and EndInit, then position and add it. ItemCodigo
			// is "0" on all of them because each button has its own handler and the code is never
			// read.
			_ContentButtonLogin					= new gsGridViewItemCommand();
			_ContentButtonLogin.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonLogin_OnButtonsGridItemsClick);
			_ContentButtonLogin.BeginInit();
			_ContentButtonLogin.Width			= 64D;
			_ContentButtonLogin.Height			= 80D;
			_ContentButtonLogin.ItemSelected	= true;
			_ContentButtonLogin.ElementBackground				= new SolidColorBrush(Colors.Transparent);
			_ContentButtonLogin.ElementBorderBrush				= new SolidColorBrush(Colors.Transparent);
			_ContentButtonLogin.ElementBorderCornerRadius		= new CornerRadius(0d);
			_ContentButtonLogin.ElementBorderPadding			= new Thickness();
			_ContentButtonLogin.ElementBorderThickness			= new Thickness();
			_ContentButtonLogin.ElementButtonTextBackground		= new SolidColorBrush(Colors.Transparent);
			_ContentButtonLogin.ItemCodigo		= "0";
			_ContentButtonLogin.ItemImage		= gsCore.Command_Login;
			_ContentButtonLogin.ItemText		= gsLanguaje.GetLanguajeString("Entrar");
			_ContentButtonLogin.EndInit();
			// The buttons share the row at y 680: Exit at x 20, Help 120, Keyboard 220, Update
			// 320, and Login alone at 940 on the right.
			PosicionaLeftTop( _ContentButtonLogin , 940D , 680D );
			_ContentCanvas.Children.Add( _ContentButtonLogin );

			_ContentButtonHelp					= new gsGridViewItemCommand();
			_ContentButtonHelp.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonHelp_OnButtonsGridItemsClick);
			_ContentButtonHelp.BeginInit();
			_ContentButtonHelp.Width			= 64D;
			_ContentButtonHelp.Height			= 80D;
			_ContentButtonHelp.ItemSelected		= true;
			_ContentButtonHelp.ElementBackground				= new SolidColorBrush(Colors.Transparent);
			_ContentButtonHelp.ElementBorderBrush				= new SolidColorBrush(Colors.Transparent);
			_ContentButtonHelp.ElementBorderCornerRadius		= new CornerRadius(0d);
			_ContentButtonHelp.ElementBorderPadding				= new Thickness();
			_ContentButtonHelp.ElementBorderThickness			= new Thickness();
			_ContentButtonHelp.ElementButtonTextBackground		= new SolidColorBrush(Colors.Transparent);
			_ContentButtonHelp.ItemCodigo		= "0";
			_ContentButtonHelp.ItemImage		= gsCore.Command_Help;
			_ContentButtonHelp.ItemText			= gsLanguaje.GetLanguajeString("Ayuda");
			_ContentButtonHelp.EndInit();
			PosicionaLeftTop( _ContentButtonHelp , 120D , 680D );
			_ContentCanvas.Children.Add( _ContentButtonHelp );

			_ContentButtonExit					= new gsGridViewItemCommand();
			_ContentButtonExit.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonExit_OnButtonsGridItemsClick);
			_ContentButtonExit.BeginInit();
			_ContentButtonExit.Width			= 64D;
			_ContentButtonExit.Height			= 80D;
			_ContentButtonExit.ItemSelected		= true;
			_ContentButtonExit.ElementBackground				= new SolidColorBrush(Colors.Transparent);
			_ContentButtonExit.ElementBorderBrush				= new SolidColorBrush(Colors.Transparent);
			_ContentButtonExit.ElementBorderCornerRadius		= new CornerRadius(0d);
			_ContentButtonExit.ElementBorderPadding				= new Thickness();
			_ContentButtonExit.ElementBorderThickness			= new Thickness();
			_ContentButtonExit.ElementButtonTextBackground		= new SolidColorBrush(Colors.Transparent);
			_ContentButtonExit.ItemCodigo		= "0";
			_ContentButtonExit.ItemImage		= gsCore.Command_Exit;
			_ContentButtonExit.ItemText			= gsLanguaje.GetLanguajeString("Salir");
			_ContentButtonExit.EndInit();
			PosicionaLeftTop( _ContentButtonExit , 20D , 680D );
			_ContentCanvas.Children.Add( _ContentButtonExit );

			//
			// ButtonKeyboard
			//
			_ContentButtonKeyboard				= new gsGridViewItemCommand();
			_ContentButtonKeyboard.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonTeclado_OnButtonsGridItemsClick);
			_ContentButtonKeyboard.BeginInit();
			_ContentButtonKeyboard.Width		= 64D;
			_ContentButtonKeyboard.Height		= 80D;
			_ContentButtonKeyboard.ItemSelected = true;
			_ContentButtonKeyboard.ElementBackground				= new SolidColorBrush(Colors.Transparent);
			_ContentButtonKeyboard.ElementBorderBrush				= new SolidColorBrush(Colors.Transparent);
			_ContentButtonKeyboard.ElementBorderCornerRadius		= new CornerRadius(0d);
			_ContentButtonKeyboard.ElementBorderPadding				= new Thickness();
			_ContentButtonKeyboard.ElementBorderThickness			= new Thickness();
			_ContentButtonKeyboard.ElementButtonTextBackground		= new SolidColorBrush(Colors.Transparent);
			_ContentButtonKeyboard.ItemCodigo	= "0";
			_ContentButtonKeyboard.ItemImage	= gsCore.Command_Keyboard;
			_ContentButtonKeyboard.ItemText		= gsLanguaje.GetLanguajeString("Teclado");
			// Selection mode is set only on the keyboard and update buttons; for the keyboard,
			// ItemActive carries its on/off state.
			_ContentButtonKeyboard.GridViewMode		= ButtonsGridModeEnum.Selection;
			_ContentButtonKeyboard.EndInit();
			PosicionaLeftTop( _ContentButtonKeyboard , 220d , 680d );
			_ContentCanvas.Children.Add( _ContentButtonKeyboard );


			//
			// ButtonActualizar
			//
			_ContentButtonActualizar			= new gsGridViewItemCommand();
			_ContentButtonActualizar.OnButtonsGridItemsClick+= new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonActualizar_OnButtonsGridItemsClick);
			_ContentButtonActualizar.BeginInit();
			_ContentButtonActualizar.Width					= 64D;
			_ContentButtonActualizar.Height					= 80D;
			_ContentButtonActualizar.ItemSelected			= true;
			_ContentButtonActualizar.ItemActive				= true;
			_ContentButtonActualizar.ElementBackground				= new SolidColorBrush(Colors.Transparent);
			_ContentButtonActualizar.ElementBorderBrush				= new SolidColorBrush(Colors.Transparent);
			_ContentButtonActualizar.ElementBorderCornerRadius		= new CornerRadius(0d);
			_ContentButtonActualizar.ElementBorderPadding			= new Thickness();
			_ContentButtonActualizar.ElementBorderThickness			= new Thickness();
			_ContentButtonActualizar.ElementButtonTextBackground	= new SolidColorBrush(Colors.Transparent);
			_ContentButtonActualizar.ItemCodigo				= "0";
			_ContentButtonActualizar.ItemImage				= gsCore.Command_Actualizar;
			_ContentButtonActualizar.ItemText				= gsLanguaje.GetLanguajeString("Actualizar");
			_ContentButtonActualizar.GridViewMode			= ButtonsGridModeEnum.Selection;
			_ContentButtonActualizar.EndInit();
			PosicionaLeftTop( _ContentButtonActualizar , 320D , 680D );
			_ContentCanvas.Children.Add( _ContentButtonActualizar );

			//
			// Teclado
			//
			_ContentButtonKeyboard.ItemActive					= cCore.GsaVK.Activated;

			// The clock and version notifiers are not added to the canvas here; they get Parent
			// and ParentWindow and build themselves in CreateComponent.
			_ContentDateTime					= new gsAbstractNotifierDateTime();
			_ContentDateTime.Left				= 720D;
			_ContentDateTime.Top				= 4D;
			_ContentDateTime.Width				= 80D;
			_ContentDateTime.Height				= 40D;
			_ContentDateTime.Parent				= _ContentCanvas;
			_ContentDateTime.ParentWindow		= this;
			_ContentDateTime.CreateComponent();

			_ContentVersion						= new gsAbstractNotifierVersion();
			_ContentVersion.Left				= 875D;
			_ContentVersion.Top					= 37D;
			_ContentVersion.Width				= 140D;
			_ContentVersion.Height				= 20D;
			_ContentVersion.Parent				= _ContentCanvas;
			_ContentVersion.ParentWindow		= this;
			_ContentVersion.CreateComponent();
			_ContentVersion.SetValue( ConstructVersion() );

			//
			// Eventos
			//
			cCore.GsaVK.OnKeyboardActivatedChanged					+= new gsAbstractVirtualKeyboard.KeyboardActivatedChangedHandler(GsaVK_OnKeyboardActivatedChanged);

			// The update button is shown only for _Version 0 outside demo mode; the same test runs
			// again after an update, since the registration check can change both values.
			if( ( cCore._Version == 0 ) && ( !cCore.IsDemo ) )
			{
				_ContentButtonActualizar.Visibility					= Visibility.Visible;
			}
			else
			{
				_ContentButtonActualizar.Visibility					= Visibility.Hidden;
			}

			// LoadDeviceWAN may return null, and every later use checks for that. The data handler
			// is attached before InitAsync so that readings arriving right after start are not
			// lost.
			DeviceWAN						= dDevices.LoadDeviceWAN();

			if( DeviceWAN != null )
			{
				DeviceWAN.OnAsyncDataReceived					+= new gsBaseDevice.AsyncDataReceivedHandler(DeviceWAN_OnAsyncDataReceived);
				DeviceWAN.InitAsync();
			}

			// All three handlers only return focus to cLOG so that typing lands in the login
			// control.
			this.PreviewKeyDown						+= new KeyEventHandler(pLogin_PreviewKeyDown);
			this.KeyDown							+= new KeyEventHandler(pLogin_KeyDown);
			this.IsEnabledChanged					+= new DependencyPropertyChangedEventHandler(pLogin_IsEnabledChanged);
		}

		public void GainFocus()
		{
			if( cLOG != null )
				cLOG.GainFocus();
		}



		/// <summary>
		/// Losing enablement is ignored; only becoming enabled again moves focus back to cLOG.
		/// </summary>
		void pLogin_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if( ( bool ) e.NewValue == false )
				return;

			if( cLOG != null )
			{
				cLOG.GainFocus(); 
			}
		}

		/// <summary>
		/// Handled stays false so the key still reaches its target after focus has moved.
		/// </summary>
		void pLogin_KeyDown(object sender, KeyEventArgs e)
		{

			if( cLOG != null )
			{
				cLOG.GainFocus();
			}

			e.Handled						= false;
		}

		/// <summary>
		/// PreviewKeyDown tunnels before KeyDown bubbles, so focus is reclaimed before the key
		/// reaches any child; Handled stays false so routing continues.
		/// </summary>
		void pLogin_PreviewKeyDown(object sender, KeyEventArgs e)
		{

			if( cLOG != null )
			{
				cLOG.GainFocus();
			}

			e.Handled						= false;
		}

		void _ContentImageLogotipo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			Application.Current.MainWindow.WindowState		= WindowState.Minimized;
		}

		/// <summary>
		/// The owner is disabled and the registration card is built with CreateLayout, closed once
		/// that call returns, and the registration is re-verified; the logo and the update button's
		/// visibility are then worked out again from the possibly changed _Server, _Version and
		/// IsDemo.
		/// </summary>
		void _ContentButtonActualizar_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
		{
			WindowOwner.IsEnabled						= false;
			cRegistroAct RegistroAct					= new cRegistroAct(WindowOwner);
			RegistroAct.CardCaption						= gsLanguaje.GetLanguajeString("Actualizar EVTEREL/one a EVTEREL/pro.");
			RegistroAct.CardKind						= CardKind.Custom;
			RegistroAct.CardParent						= WindowOwner;
			RegistroAct.CreateLayout( "main" );					
			RegistroAct.Close();
			RegistroAct										= null;
			cCore.VerifyRegistration();

			switch( cCore._Server )
			{
				case 0:
					switch( cCore._Version )
					{
						case 0:
							_ContentImageLogotipo.Source		= gsResourceManager.getResourceBitmapSourceByBitmap( global::EVTEREL.Properties.Resources.LogotipoPrincipal );
							break;
						case 1:
							_ContentImageLogotipo.Source		= gsResourceManager.getResourceBitmapSourceByBitmap( global::EVTEREL.Properties.Resources.LogotipoPrincipal_P );
							break;
					}
					break;
				case 1:
					_ContentImageLogotipo.Source		= gsResourceManager.getResourceBitmapSourceByBitmap( global::EVTEREL.Properties.Resources.LogotipoPrincipal_S );
					break;
			}

			if( ( cCore._Version == 0 ) && ( !cCore.IsDemo ) )
			{
				_ContentButtonActualizar.Visibility				= Visibility.Visible;
			}
			else
			{
				_ContentButtonActualizar.Visibility				= Visibility.Hidden;
			}
		}

		/// <summary>
		/// Builds the translated word "Versión", a space, then Major.Minor.Build, a space, and "R"
		/// with the Revision.
		/// </summary>
		private string ConstructVersion()
		{
			string svers									= gsLanguaje.GetLanguajeString("Versión") + " ";

			Version version									= gsVersion.GetVersion();
			svers											+= version.Major.ToString() + "." + version.Minor.ToString() + "." + version.Build.ToString() + " R" + version.Revision.ToString();

			return svers;
		}

		/// <summary>
		/// The exit dialog runs modally with the owner disabled and is re-enabled whatever the
		/// result. Only a true result acts: "1" closes the ticket database connections and ends the
		/// application; "2" also starts shutdown.exe with "-s -t 0" to power the machine off at
		/// once, and any error from that is swallowed so the application still shuts down; other
		/// options do nothing.
		/// </summary>
		void _ContentButtonExit_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
		{
			pTipoSalir fSalir					= new pTipoSalir(WindowOwner);
			fSalir.BeginInit();
			fSalir.Caption							= gsLanguaje.GetLanguajeString("Salir del Programa");
			fSalir.Message							= "";
			fSalir.EndInit();
			WindowOwner.IsEnabled				= false;
			bool? DialogResult						= fSalir.ShowDialog();
			WindowOwner.IsEnabled				= true;

			// A null or false result, as from cancelling, leaves the application running.
			if( ( DialogResult != null ) && ( DialogResult == true ) )
			{
				switch( fSalir.OpcionEscogida )
				{
					case "1":
						cTicket.CloseDatabaseConnections();
						Application.Current.Shutdown();
						break;
					case "2":
						try
						{
							cTicket.CloseDatabaseConnections();
							System.Diagnostics.Process.Start("shutdown.exe","-s -t 0");
						}
						catch
						{
						}
						Application.Current.Shutdown();
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// The help dialog runs with the owner disabled and re-enables it once Run returns.
		/// </summary>
		void _ContentButtonHelp_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
		{
			gsAbstractHelpOnScreen fHelp					= new gsAbstractHelpOnScreen(WindowOwner);
			fHelp.Caption									= gsLanguaje.GetLanguajeString(HelpCaption);
			fHelp.Message									= gsLanguaje.GetHelpString(HelpMessage);
			WindowOwner.IsEnabled							= false;
			fHelp.Run();
			WindowOwner.IsEnabled							= true;
		}

		/// <summary>
		/// Flips the button and the shared keyboard together; if the keyboard then raises its
		/// change event, the handler below finds the values equal and does nothing.
		/// </summary>
		void _ContentButtonTeclado_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
		{
			if( _ContentButtonKeyboard.ItemActive )
			{
				_ContentButtonKeyboard.ItemActive		= false;
				cCore.GsaVK.Activated					= false;
			}
			else
			{
				_ContentButtonKeyboard.ItemActive		= true;
				cCore.GsaVK.Activated					= true;
			}
		}

		/// <summary>
		/// Mirrors changes made elsewhere, such as on another screen, and only writes ItemActive
		/// when it actually differs.
		/// </summary>
		void GsaVK_OnKeyboardActivatedChanged(bool activated)
		{
			if( _ContentButtonKeyboard.ItemActive != activated )
			{
				_ContentButtonKeyboard.ItemActive		= activated;
			}
		}

		/// <summary>
		/// A user must be selected first. A stored null password counts as "", and the typed text
		/// must match it exactly: stored null and an empty field log in, while stored "1234" and
		/// typed "123" show the error and clear the field. On a match the four properties are
		/// filled before LoginClose raises OnLoginClose.
		/// </summary>
		void _ContentButtonLogin_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
		{
			if( cLOG.IsUserSelected() )
			{
				string sPassword								= cLOG.GetUserPassword();

				if( sPassword == null ) sPassword				= "";

				if( sPassword == cLOG.GetTypedPassword() )
				{
					Codigo_Usuario									= cLOG.GetUserCode();
					Nombre_Usuario									= cLOG.GetUserName();
					Training_Usuario								= cLOG.GetUserTraining();
					Foto_Usuario									= cLOG.GetUserPhoto();
					LoginClose();
				}
				else
				{
					gsAbstractMessage message = new gsAbstractMessage( ( object ) WindowOwner ) { Kind = gsMessage.MensajeKind.Error , Message = gsLanguaje.GetLanguajeString( "PASSWORD INCORRECTO" ) , StackTrace = "" };
					message.Run( WindowOwner );

					cLOG.ClearTypedPassword();
				}
			}
			else
			{
				gsAbstractMessage message = new gsAbstractMessage( ( object ) WindowOwner ) { Kind = gsMessage.MensajeKind.Error , Message = gsLanguaje.GetLanguajeString( "SELECCIONE PRIMERO UN USUARIO" ) , StackTrace = "" };
				message.Run( WindowOwner );

				cLOG.ClearTypedPassword();
			}
		}

		/// <summary>
		/// Uses the same check as the login button but only fills the user properties without
		/// closing the login. It returns true on a match or on Cancelar, and false on a mismatch
		/// (after the error message) or for any other button.
		/// </summary>
		private bool fPassword_MessageDialogClick(object sender, gsWindowPassword.ButtonKindEnum ButtonKind,string Password)
		{
			switch( ButtonKind )
			{
				case gsWindowPassword.ButtonKindEnum.Aceptar:
					string sPassword						= cLOG.GetUserPassword();

					if( sPassword == null ) sPassword		= "";

					if( sPassword == Password )
					{
						Codigo_Usuario						= cLOG.GetUserCode();
						Nombre_Usuario						= cLOG.GetUserName();
						Training_Usuario					= cLOG.GetUserTraining();
						Foto_Usuario						= cLOG.GetUserPhoto();

						return true;
					}
					else
					{
						gsAbstractMessage message = new gsAbstractMessage( ( object ) WindowOwner ) { Kind = gsMessage.MensajeKind.Error , Message = gsLanguaje.GetLanguajeString( "PASSWORD INCORRECTO" ) , StackTrace = "" };
						message.Run( WindowOwner );
						return false;
					}
				case gsWindowPassword.ButtonKindEnum.Cancelar:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Must follow EndInit, since _ContentFrame is created there. The select-user handler is
		/// attached and the help texts are copied before CreateLayout builds the login, and focus
		/// then goes to it.
		/// </summary>
		public void Run()
		{
			//
			// Login
			//
			cLOG							= new cLogin( _ContentFrame );
			cLOG.OnLoginSelectUser			+= new cLogin.LoginSelectUserHandler(cLOG_OnLoginSelectUser);
			cLOG.WindowParent				= WindowOwner;
			
			HelpCaption						= cLOG.HelpCaption;
			HelpMessage						= cLOG.HelpMessage;

			//
			// Creamos el login
			//
			cLOG.CreateLayout("main");

			cLOG.GainFocus();
		}

		/// <summary>
		/// A user with no stored password (null or "") triggers the login-button path at once,
		/// which compares "" with the typed text; with an empty field that logs the user straight
		/// in, and with leftover text it shows the password error.
		/// </summary>
		private void cLOG_OnLoginSelectUser(string ButtonCodigo)
		{
			if( ( cLOG.GetUserPassword() == null ) || ( cLOG.GetUserPassword() == "" ) )
			{
				_ContentButtonLogin_OnButtonsGridItemsClick( this,ButtonCodigo );
			}
		}

		/// <summary>
		/// Order matters: cLOG is closed first, then the controls are dropped, the keyboard handler
		/// is removed and the device is stopped, closed and disposed. OnLoginClose is raised last,
		/// so subscribers see the user properties filled and the device already released.
		/// </summary>
		private void LoginClose()
		{
			//
			// Cerramos el login
			//
			cLOG.Close();
			cLOG											= null;

			//
			// Instrucciones finales
			//
			_ContentButtonExit								= null;
			_ContentButtonHelp								= null;
			_ContentButtonKeyboard							= null;
			_ContentButtonLogin								= null;
			_ContentDateTime								= null;
			_ContentImageLogotipo							= null;
			_ContentVersion									= null;

			//
			// Eventos
			//
			cCore.GsaVK.OnKeyboardActivatedChanged			-= new gsAbstractVirtualKeyboard.KeyboardActivatedChangedHandler(GsaVK_OnKeyboardActivatedChanged);

			if( DeviceWAN != null )
			{
				DeviceWAN.CloseAsync();
				DeviceWAN.OnAsyncDataReceived					-= new gsBaseDevice.AsyncDataReceivedHandler(DeviceWAN_OnAsyncDataReceived);
				DeviceWAN.ClosePort();
				DeviceWAN.DisposePort();
				DeviceWAN										= null;
			}

			if( ae != null ) ae();
		}

		private delegate void AsyncDataReceivedDefinition( string cadena );
		private gsDeviceWAN DeviceWAN						= null;

		/// <summary>
		/// Device data is queued onto this control's Dispatcher at Background priority and this
		/// call returns at once, so the card check and its message boxes run on the UI thread after
		/// more urgent work.
		/// </summary>
		private void DeviceWAN_OnAsyncDataReceived(string cadena)
		{
			this.Dispatcher.BeginInvoke( new AsyncDataReceivedDefinition( DeviceSCN_AsyncDataReceived ) , DispatcherPriority.Background , cadena );
		}

		/// <summary>
		/// Codes that are not employee cards get an alert and stop here. A known card fills the
		/// user properties and closes the login just as a correct password does; an unknown card
		/// shows an alert and clears the typed password.
		/// </summary>
		private void DeviceSCN_AsyncDataReceived(string cadena)
		{
			if( gsEnum.GetCardCodeKind( cadena ) != CardCodeKindEnum.Empleado )
			{
				gsAbstractMessage message							= new gsAbstractMessage( ( object ) WindowOwner ) { Kind = gsMessage.MensajeKind.Alert , Message = gsLanguaje.GetLanguajeString( "La tarjeta no continene una codificación válida para empleados." ) , StackTrace = "" };
				message.Run( WindowOwner );

				return;
			}
			
			if( cLOG.GetUserByCard( cadena ) )
			{
				Codigo_Usuario									= cLOG.GetUserCode();
				Nombre_Usuario									= cLOG.GetUserName();
				Training_Usuario								= cLOG.GetUserTraining();
				Foto_Usuario									= cLOG.GetUserPhoto();

				LoginClose();
			}
			else
			{
				gsAbstractMessage message							= new gsAbstractMessage( ( object ) WindowOwner ) { Kind = gsMessage.MensajeKind.Alert , Message = gsLanguaje.GetLanguajeString( "La tarjeta no corresponde a ningún empleado." ) , StackTrace = "" };
				message.Run( WindowOwner );

				cLOG.ClearTypedPassword();
			}
		}
	}
}
