/*
 * Shows a setup page that collects a database server, a user, a password and a till number, checks
 * them, and then either opens an existing main database or, for some licences, creates the
 * databases, imports data and restarts the program. The constructor replaces what the given canvas
 * shows with a wizard page and points Parent at that page's canvas. CreateLayout must run next: it
 * builds the controls, lays them out in CreateComponents and fills them from stored configuration
 * in LoadInfo. The Acceder button handler reads the fields back, validates them, talks to the
 * server and stores the values through SaveInfo. ShowAlert, ShowError and ShowInfo each run one
 * modal message.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using pellaVo;
using static pellaVo.gsEnum;
using static pellaVo.gsUniqueID;
using pellaVo.Abstract;
using pellaVo.WPF;
using pellaVo.Data;

namespace EVTEREL
{
	class cConfigSQL : gsGenericData
	{
		/// <summary>
		/// Wizard page that hosts every control here; its content canvas becomes Parent.
		/// </summary>
		protected pAsistentePage pAP;
		protected gsAbstractEditLabel __ContentLabelAviso;
		protected gsAbstractEditText __ContentEditServidor;
		protected gsAbstractEditText __ContentEditUsuario;
		protected gsAbstractEditText __ContentEditPassword;
		protected gsAbstractEditText __ContentEditCaja;
		protected gsAbstractEditButton __ContentButtonConectar;
		protected gsEditPanel __ContentRectangle;

        /// <summary>
        /// theParent must be a Canvas, because the `as` casts yield null for anything else and the
        /// Children calls would then throw a NullReferenceException.
        /// </summary>
        public cConfigSQL(Object theParent) : base(null)
		{
			pAP = new pAsistentePage();
			pAP.BeginInit();
			pAP.Caption = gsLanguaje.GetLanguajeString("Configuración SQL");
			pAP.FrameOwner = (theParent as Canvas);
			pAP.EndInit();
			// Controls created later attach to the page's own canvas, not to theParent.
			Parent = pAP._ContentCanvas;

			(theParent as Canvas).Children.Clear();
			(theParent as Canvas).Children.Add(pAP);

			gsGenericDataKind = gsGenericDataKindEnum.Grid;
			HelpCaption = "Ayuda - Configuración SQL";
			HelpMessage = "HELPCONFSQL";
		}

		/// <summary>
		/// The id argument is not read. The order matters: the fields must exist before
		/// CreateComponents configures them, and LoadInfo writes into controls that are already
		/// built.
		/// </summary>
		public override bool? CreateLayout(String id)
		{
			__ContentLabelAviso = new gsAbstractEditLabel(Parent);
			__ContentRectangle = new gsEditPanel();
			__ContentEditUsuario = new gsAbstractEditText(Parent);
			__ContentEditPassword = new gsAbstractEditText(Parent);
			__ContentEditServidor = new gsAbstractEditText(Parent);
			__ContentEditCaja = new gsAbstractEditText(Parent);
			__ContentButtonConectar = new gsAbstractEditButton(Parent);
			
			this.CreateComponents();
			this.LoadInfo();

			return true;
		}

		protected void CreateComponents()
		{
			// Coordinates are in pixels within Parent. The help label fills the left column (x 120
			// to 320) and the tinted panel the right one (x 340 to 920). The four edits stack
			// inside the panel every 80 pixels, at y 180, 260, 340 and 420.
			__ContentLabelAviso.ElementBorderThickness = new Thickness(0);
			__ContentLabelAviso.Top = 150;
			__ContentLabelAviso.Left = 120;
			__ContentLabelAviso.Width = 200;
			__ContentLabelAviso.Height = 400;
			__ContentLabelAviso.Parent = Parent;
			__ContentLabelAviso.Caption = gsLanguaje.GetHelpString("HELPINFOCONFSQL");
			__ContentLabelAviso.CreateComponent();

			__ContentRectangle.BeginInit();
			__ContentRectangle.ElementBorderThickness = new Thickness(0);
			__ContentRectangle.ElementBackground = new SolidColorBrush(Colors.Black);
			// The brush is changed after it is assigned, which makes the black panel behind the
			// fields 15% opaque.
			__ContentRectangle.ElementBackground.Opacity = 0.15;
			__ContentRectangle.Left = 340;
			__ContentRectangle.Top = 150;
			__ContentRectangle.Width = 550 + 30;
			__ContentRectangle.Height = 400;
			__ContentRectangle.Parent = Parent;
			__ContentRectangle.EndInit();

			__ContentEditServidor.Top = 180; 
			__ContentEditServidor.Left = 360;
			__ContentEditServidor.Height = 60; 
			__ContentEditServidor.Width = 400;
			__ContentEditServidor.Parent = Parent;
			__ContentEditServidor.Caption = gsLanguaje.GetLanguajeString("Servidor de BBDD:");
			__ContentEditServidor.EditTextFontSize = 20;
			__ContentEditServidor.CreateComponent();

			__ContentEditUsuario.Top = 260; 
			__ContentEditUsuario.Left = 360;
			__ContentEditUsuario.Height = 60; 
			__ContentEditUsuario.Width = 400;
			__ContentEditUsuario.Parent = Parent;
			__ContentEditUsuario.Caption = gsLanguaje.GetLanguajeString("Usuario:");
			__ContentEditUsuario.EditTextFontSize = 20;
			__ContentEditUsuario.CreateComponent();

			__ContentEditPassword.Top = 340;
			__ContentEditPassword.Left = 360;
			__ContentEditPassword.Height = 60; 
			__ContentEditPassword.Width = 400;
			__ContentEditPassword.Parent = Parent;
			__ContentEditPassword.Caption = gsLanguaje.GetLanguajeString("Contraseña:");
			__ContentEditPassword.EditTextFontSize = 20;
			__ContentEditPassword.CreateComponent();

			__ContentEditCaja.Top = 420;
			__ContentEditCaja.Left = 360;
			__ContentEditCaja.Height = 60;
			__ContentEditCaja.Width = 300;
			__ContentEditCaja.Parent = Parent;
			__ContentEditCaja.Caption = gsLanguaje.GetLanguajeString("Caja:");
			__ContentEditCaja.EditTextFontSize = 20;
			__ContentEditCaja.CreateComponent();
			__ContentEditCaja.Visible = true;

			__ContentButtonConectar.Top = 490;
			__ContentButtonConectar.Left = 800;
			__ContentButtonConectar.Caption = "";
			__ContentButtonConectar.ButtonText = gsLanguaje.GetLanguajeString("Acceder");
			__ContentButtonConectar.Parent = Parent;
			__ContentButtonConectar.OnAbstractButtonClick += new gsAbstractEditButton.AbstractEditButtonClickHandler(__ContentButtonAcceder_OnAbstractButtonClick);
			__ContentButtonConectar.CreateComponent();
		}

		/// <summary>
		/// Validates the four fields, checks the server, then picks a path based on whether the
		/// sg_v2 database exists. Every failure shows a message and returns without saving the
		/// configuration.
		/// </summary>
		private void __ContentButtonAcceder_OnAbstractButtonClick(object sender)
		{
			String servidor = (String)__ContentEditServidor.GetCurrentValue();
			String usuario = (String)__ContentEditUsuario.GetCurrentValue();
			String password = (String)__ContentEditPassword.GetCurrentValue();
			String caja = (String)__ContentEditCaja.GetCurrentValue();

			if (servidor == "" || usuario == "" || password == "" || caja == "")
			{
				ShowAlert("Rellene antes todos los campos.");
				return;
			}

			int zCaja;
			try
			{
				// Convert.ToInt16 throws for text that is not a number and for values outside
				// -32768..32767, and both cases end up in the catch. For example, "abc" and
				// "40000" raise the alert, while "0" and "-5" parse but are rejected by the range
				// checks below.
				zCaja = Convert.ToInt16(caja);
			}
			catch
			{
				ShowAlert("El campo caja ha de contener un valor numérico entre 01 y 99.");
				return;
			}
			if (zCaja <= 0) { ShowAlert("El campo caja ha de contener un valor numérico entre 01 y 99."); return; }
			if (zCaja >= 100) { ShowAlert("El campo caja ha de contener un valor numérico entre 01 y 99."); return; }

			// Pads the number to two digits, so "7" becomes "07". The value is reread so that the
			// padded form is what gets saved.
			__ContentEditCaja.SetCurrentValue(zCaja.ToString("00"));
			caja = (String)__ContentEditCaja.GetCurrentValue();

			// A separate connection object used only to test whether the server and the database
			// exist.
			gsGenericDataConnection mydataconnection = new gsGenericDataConnection();
			mydataconnection.DataConnectionKind = GenericDataConnectionKind.SQLSERVER;
			if (!mydataconnection.GetServerExists(servidor, usuario, password))
			{
				ShowError("NO SE PUEDE CONECTAR CON EL SERVIDOR");
				return;
			}

			// sg_v2 decides which way the setup goes: if it is missing, creation is offered only
			// for the ProServer licences, and every other licence only gets an alert.
			if (!mydataconnection.GetDatabaseExists(servidor, "sg_v2", usuario, password))
			{
				switch(cCore.GetLicenseKind())
				{
					case Product.ProServerDemo:
					case Product.ProServerRetail:
						if (ShowAlert("NO SE PUEDE ABRIR LA BASE DE DATOS. ¿Desea crear las Bases de Datos?\nEste proceso puede durar unos minutos."))
						{
                            try
							{
								// The scripts are looked up under Databases in the current working
								// directory.
								String zScriptDir = Environment.CurrentDirectory + "\\Databases\\";
 
								// The three databases are created in order. A failure stops at
								// that step and returns, and any database created before it stays
								// in place.
								if (!mydataconnection.CreateDatabase(servidor, "sg_v2", usuario, password, zScriptDir)) { ShowError("No se ha podido crear la base de datos [main]. Consulte con su distribuidor."); return; }
								if (!mydataconnection.CreateDatabase(servidor, "sg_tra", usuario, password, zScriptDir)) { ShowError("No se ha podido crear la base de datos [training]. Consulte con su distribuidor."); return; }
								if (!mydataconnection.CreateDatabase(servidor, "sg_catalog", usuario, password,  zScriptDir)) { ShowError("No se ha podido crear la base de datos [catalog]. Consulte con su distribuidor."); return; }

								// Each connection is registered under a fixed id in the shared
								// gsCommon.gsGDC registry, marked as SQL Server and opened; an
								// OpenConnection result of -1 counts as failure.
								gsCommon.gsGDC.CreateConnection("mainsqlserver", "Data Source='" + servidor + "'; Database = 'sg_v2'; User='" + usuario + "'; Pwd='" + password + "'");
								gsCommon.gsGDC.GetDataConnectionFindById("mainsqlserver").DataConnectionKind = GenericDataConnectionKind.SQLSERVER;
								if (gsCommon.gsGDC.OpenConnection("mainsqlserver") == -1) { ShowError("No se ha podido abrir la base de datos [mainsqlserver]."); return; }

								gsCommon.gsGDC.CreateConnection("trainingsqlserver", "Data Source='" + servidor + "'; Database = 'sg_tra'; User='" + usuario + "'; Pwd='" + password + "'");
								gsCommon.gsGDC.GetDataConnectionFindById("trainingsqlserver").DataConnectionKind = GenericDataConnectionKind.SQLSERVER;
								if (gsCommon.gsGDC.OpenConnection("trainingsqlserver") == -1) { ShowError("No se ha podido abrir la base de datos [trainingsqlserver]."); return; }

								gsCommon.gsGDC.CreateConnection("catalogsqlserver", "Data Source='" + servidor + "'; Database = 'sg_catalog'; User='" + usuario + "'; Pwd='" + password + "'");
								gsCommon.gsGDC.GetDataConnectionFindById("catalogsqlserver").DataConnectionKind = GenericDataConnectionKind.SQLSERVER;
								if (gsCommon.gsGDC.OpenConnection("catalogsqlserver") == -1) { ShowError("No se ha podido abrir la base de datos [catalogsqlserver]."); return; }

								// Creation, conversion and the catalog transfer run in sequence,
								// and the settings are saved only once TransferCatalog succeeds.
								if (cTargetDatabaseVersion.CreateSQLDatabase())
								{
									cTargetDatabaseVersion.ConvertDatabaseOnCreation();
									ShowInfo("Las bases de datos se han creado correctamente. Ahora se completará el catálogo de imágenes.");

									if (cTargetDatabaseVersion.TransferCatalog())
									{
										SaveInfo(servidor, usuario, password, caja);
                                        cCore._MultiTPV = (int)cCore.MultiCaja.MULTITPV_SI;
										gsConfigData.SetConfig("CAJA", "IDIOMA", gsLanguaje.LanguajeID.ToString());

										// The import question repeats until the user declines or
										// an import succeeds, so a failed TransferDatabases asks
										// again.
										bool zFinImportar = false;
										while(!zFinImportar)
										{
											if (ShowAlert("¿Desea realizar la importación de una base de datos?"))
											{
												if (cTargetDatabaseVersion.TransferDatabases())
												{
													zFinImportar = true;
												}
												else
												{
													zFinImportar = false;
												}
											}
											else
											{
												zFinImportar = true;
											}
										}

										ShowInfo("El proceso de ha completado satisfactoriamente. El programa se reiniciará para continuar con el proceso de configuración.");
										// This path restarts without raising RegisterComplete.
										cUtilidades.RestartAPP(null);

									}
									else
									{
										ShowError("NO SE HA PODIDO COMPLETAR EL PROCESO DE CREACIÓN DEL CATÁLOGO DE IMÁGENES. CONSULTE CON SU DISTRIBUIDOR.");
										return;
									}
								}
								else
								{
									ShowError("NO SE HA PODIDO COMPLETAR EL PROCESO DE CREACIÓN DE LAS BASES DE DATOS. CONSULTE CON SU DISTRIBUIDOR.");
									return;
								}
							}
							catch
							{
								ShowError("NO SE HA PODIDO COMPLETAR EL PROCESO DE CREACIÓN DE LAS BASES DE DATOS. CONSULTE CON SU DISTRIBUIDOR.");
								return;
							}
						}
						// Also reached when the user declines creation; in that case nothing is
						// saved.
						return;
					default:
						ShowAlert("NO SE PUEDE ABRIR LA BASE DE DATOS. Revise que los datos introducidos son correctos. Si persiste el problema, consulte con su distribuidor.");
						return;
				}
			}
			else
			{
				// When sg_v2 already exists, only the main connection is registered and opened; no
				// training or catalog connection is registered on this path.
				gsCommon.gsGDC.CreateConnection("mainsqlserver", "Data Source='" + servidor + "'; Database = 'sg_v2'; User='" + usuario + "'; Pwd='" + password + "'");
				gsCommon.gsGDC.GetDataConnectionFindById("mainsqlserver").DataConnectionKind = GenericDataConnectionKind.SQLSERVER;
				if (gsCommon.gsGDC.OpenConnection("mainsqlserver") == -1) { ShowError("No se ha podido abrir la base de datos [mainsqlserver]."); return; }
			}


			// Subscribers run before SaveInfo stores the new values.
			OnRegisterComplete();
			SaveInfo(servidor, usuario, password, caja);
			// Sets multi-till mode and stores the current language id before the restart.
			cCore._MultiTPV = (int)cCore.MultiCaja.MULTITPV_SI;
			gsConfigData.SetConfig("CAJA", "IDIOMA", gsLanguaje.LanguajeID.ToString());
			ShowInfo("El proceso de ha completado satisfactoriamente. El programa se reiniciará para continuar con el proceso de configuración.");
			cUtilidades.RestartAPP(null);
		}

        #region "REGISTRO COMPLETADO"
        /// <summary>
        /// Raised only on the path where the main database already existed.
        /// </summary>
        public delegate void RegisterCompleteEvent();
        public event RegisterCompleteEvent RegisterComplete;

        private void OnRegisterComplete()
        {
            if (RegisterComplete != null)
                RegisterComplete();
        }
        #endregion

		/// <summary>
		/// Returns the user's answer from the dialog. Casting the bool? result to bool throws
		/// InvalidOperationException if Run returns null.
		/// </summary>
		protected bool ShowAlert(String alert)
		{
			gsAbstractMessage AlertMessage = new gsAbstractMessage(WindowParent);
			AlertMessage.Kind = gsMessage.MensajeKind.Alert;
			AlertMessage.Message = alert;
			AlertMessage.StackTrace = "";
			bool? mres = AlertMessage.Run(this);
			return (bool)mres;
		}

		protected bool ShowError(String error)
		{
			gsAbstractMessage AlertMessage = new gsAbstractMessage(WindowParent);
			AlertMessage.Kind = gsMessage.MensajeKind.Error;
			AlertMessage.Message = error;
			AlertMessage.StackTrace = "";
			bool? mres = AlertMessage.Run(this);
			return (bool)mres;
		}

		/// <summary>
		/// Unlike ShowAlert and ShowError, this ignores the dialog's result.
		/// </summary>
		protected void ShowInfo(String info)
		{
			gsAbstractMessage AlertMessage = new gsAbstractMessage(WindowParent);
			AlertMessage.Kind = gsMessage.MensajeKind.Information;
			AlertMessage.Message = info;
			AlertMessage.StackTrace = "";
			AlertMessage.Run(this);
		}

		/// <summary>
		/// Blank stored values for server, user and password are replaced by fixed defaults. The
		/// till number has no default, so a blank one stays blank and must be typed in before
		/// Acceder will accept the form.
		/// </summary>
		protected void LoadInfo()
		{
			String zServidor = gsConfigData.GetConfig("CAJA", "SQLSERVER");
			if (zServidor == "") zServidor = "localhost\\EVTEREL";
			String zUsuario = gsConfigData.GetConfig("CAJA", "SQLUSUARIO");
			if (zUsuario == "") zUsuario = "sa";
			String zPassword = gsConfigData.GetConfig("CAJA", "SQLPASSWORD");
			if (zPassword == "") zPassword = "<SQL_PASSWORD>";
			String zCaja = gsConfigData.GetConfig("CAJA", "CAJA");

			__ContentEditServidor.SetEditValue(zServidor);
			__ContentEditUsuario.SetEditValue(zUsuario);
			__ContentEditPassword.SetEditValue(zPassword);
			__ContentEditCaja.SetEditValue(zCaja);
		}

		/// <summary>
		/// Writes the four values under the CAJA section, using the same keys that LoadInfo reads.
		/// </summary>
		private bool SaveInfo(String servidor, String usuario, String password, String caja)
		{
			gsConfigData.SetConfig("CAJA", "SQLSERVER", servidor);
			gsConfigData.SetConfig("CAJA", "SQLUSUARIO", usuario);
			gsConfigData.SetConfig("CAJA", "SQLPASSWORD", password);
			gsConfigData.SetConfig("CAJA", "CAJA", caja);
			return true;
		}
	}
}
