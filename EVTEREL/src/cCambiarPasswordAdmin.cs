/*
 * Shows a page for changing the ADMIN user's password. The constructor builds a pAsistentePage,
 * puts it in the caller's Canvas in place of whatever was there, and makes that page's content
 * canvas the Parent for everything that follows. CreateLayout creates the label, the panel, three
 * text fields and the button, then CreateComponents places them and wires the button to the click
 * handler. On click the handler validates the fields and loads the ts_Usuarios row whose Codigo is
 * ADMIN from the "main" connection. It compares that row's Password with the typed current value
 * and writes the new value into the row, reporting each outcome in a message dialog.
 */
using System;
using System.Data;
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.Persistence;
using pellaVo.WPF;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;

namespace EVTEREL
{
	public class cCambiarPasswordAdmin: gsGenericData
	{
        /// <summary>
        /// Wrapper page created in the constructor; its _ContentCanvas becomes the Parent of this
        /// object and of every control built in CreateComponents.
        /// </summary>
        protected pAsistentePage pAP;
		#region Control Variables
		/// <summary>
		/// Label para el aviso
		/// </summary>		
		protected gsAbstractEditLabel __ContentLabelAviso;
		
		/// <summary>
		/// ContentEditPasswordActual
		/// </summary>		
		protected gsAbstractEditText __ContentEditPasswordActual;
		
		/// <summary>
		/// ContentEditNuevoPassword1
		/// </summary>		
		protected gsAbstractEditText __ContentEditNuevoPassword1;
		
		/// <summary>
		/// ContentEditNuevoPassword2
		/// </summary>		
		protected gsAbstractEditText __ContentEditNuevoPassword2;
		
		/// <summary>
		/// Botón para cambiar la contraseña
		/// </summary>		
		protected gsAbstractEditButton __ContentButtonCambiar;
		
		/// <summary>
		/// Caja para encerrar los editores de password
		/// </summary>		
		protected gsEditPanel __ContentRectangle;
		#endregion


		/// <summary>
		/// theParent must be a Canvas, otherwise the casts throw InvalidCastException; base gets
		/// null and Parent is assigned only after pAP's EndInit has run.
		/// </summary>
		public cCambiarPasswordAdmin(object theParent) : base(null)  
		{
            pAP = new pAsistentePage();
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Cambiar Contraseña usuario Admin");
            pAP.FrameOwner = (Canvas)theParent;
            pAP.EndInit();

            base.Parent = pAP._ContentCanvas;
            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(pAP);
            gsGenericDataKind = gsEnum.gsGenericDataKindEnum.Grid;

            HelpCaption = "Ayuda - Cambiar Contraseña usuario Admin";
            HelpMessage = "HELPCAMBIARPASSWORDUSUARIOADMIN";
		}
		
		/// <summary>
		/// All six controls must exist before CreateComponents runs, because it sets properties on
		/// each field; the method returns true unconditionally.
		/// </summary>
		public override Nullable<bool> CreateLayout(string id)
		{
			__ContentLabelAviso =  new gsAbstractEditLabel(this.Parent);
			__ContentRectangle =  new gsEditPanel();
			__ContentEditNuevoPassword1 =  new gsAbstractEditText(this.Parent);
			__ContentEditNuevoPassword2 = new gsAbstractEditText(this.Parent);
			__ContentEditPasswordActual = new gsAbstractEditText(this.Parent);
			__ContentButtonCambiar = new gsAbstractEditButton(this.Parent);
			CreateComponents();
			
			return true;
		}
		protected void CreateComponents()
		{
			__ContentLabelAviso.ElementBorderThickness = new System.Windows.Thickness(0);
			__ContentLabelAviso.Top = 150;
			__ContentLabelAviso.Left = 120;
			__ContentLabelAviso.Width = 200;
			__ContentLabelAviso.Height = 400;
			__ContentLabelAviso.Parent = this.Parent;
			// The notice text comes from gsLanguaje.GetHelpString by key, not from
			// GetLanguajeString like the other captions.
			__ContentLabelAviso.Caption = gsLanguaje.GetHelpString("INFOCAMBIARPASSWORDUSUARIOADMIN");
			__ContentLabelAviso.CreateComponent(); 

			__ContentRectangle.BeginInit();
			__ContentRectangle.ElementBorderThickness = new System.Windows.Thickness(0);
			// Black at 0.15 opacity shades the panel, which spans Left 340 to 920 and Top 150 to
			// 550 and so lies behind the three fields and the button.
			__ContentRectangle.ElementBackground = new SolidColorBrush(Colors.Black);
			__ContentRectangle.ElementBackground.Opacity = 0.15;
			__ContentRectangle.Left = 340;
			__ContentRectangle.Top = 150;
			__ContentRectangle.Width = 580;
			__ContentRectangle.Height = 400;
			__ContentRectangle.Parent = this.Parent;
			__ContentRectangle.EndInit();

            // One gsEditor with domain DM_PASSWORD_100 is assigned to all three text fields, so
            // any change to this object affects every one of them.
            gsEditor EdicionPassword = new gsEditor();
            EdicionPassword.EditorDomain = "DM_PASSWORD_100";

            
            // The three fields are stacked 100 units apart (Top 180, 280, 380) at Left 360, all
            // inside the shaded panel.
            __ContentEditPasswordActual.Top = 180;
			__ContentEditPasswordActual.Left = 360;
			__ContentEditPasswordActual.Height = 60;
			__ContentEditPasswordActual.Width = 400;
			__ContentEditPasswordActual.Parent = this.Parent;
			__ContentEditPasswordActual.Caption = gsLanguaje.GetLanguajeString("Contraseña actual:");
			__ContentEditPasswordActual.EditTextFontSize = 20;
            __ContentEditPasswordActual.Editor = EdicionPassword;
			__ContentEditPasswordActual.CreateComponent();
			
            __ContentEditNuevoPassword1.Top = 280;
			__ContentEditNuevoPassword1.Left = 360;
			__ContentEditNuevoPassword1.Height = 60;
			__ContentEditNuevoPassword1.Width = 400;
			__ContentEditNuevoPassword1.Parent = this.Parent;
			__ContentEditNuevoPassword1.Caption = gsLanguaje.GetLanguajeString("Nueva contraseña:");
			__ContentEditNuevoPassword1.EditTextFontSize = 20;
            __ContentEditNuevoPassword1.OnlyRead = false;
            __ContentEditNuevoPassword1.Editor = EdicionPassword;
			__ContentEditNuevoPassword1.CreateComponent();
			
            
            __ContentEditNuevoPassword2.Top = 380;
			__ContentEditNuevoPassword2.Left = 360;
			__ContentEditNuevoPassword2.Height = 60;
			__ContentEditNuevoPassword2.Width = 400;
			__ContentEditNuevoPassword2.Parent = this.Parent;
			__ContentEditNuevoPassword2.Caption = gsLanguaje.GetLanguajeString("Repita la nueva contraseña:");
			__ContentEditNuevoPassword2.EditTextFontSize = 20;
            
			__ContentEditNuevoPassword2.Editor = EdicionPassword;
			__ContentEditNuevoPassword2.CreateComponent();

			
			__ContentButtonCambiar.Top = 480;
			__ContentButtonCambiar.Left = 720;
			__ContentButtonCambiar.Caption = "";
			__ContentButtonCambiar.ButtonText = gsLanguaje.GetLanguajeString("Cambiar");
			__ContentButtonCambiar.Parent = this.Parent;
			// The click handler is attached before CreateComponent, so the button is wired as soon
			// as it is built.
			__ContentButtonCambiar.OnAbstractButtonClick += new gsAbstractEditButton.AbstractEditButtonClickHandler(__ContentButtonLicenciar_OnAbstractButtonClick);
			__ContentButtonCambiar.CreateComponent();

		}

        /// <summary>
        /// The checks run in a fixed order and each failure shows one alert and returns: empty
        /// current password, empty first new value, empty second new value, then mismatch. Null and
        /// "" count alike as empty. For example, current "x", new "a" and repeat "b" pass the first
        /// three checks and stop at the mismatch alert.
        /// </summary>
        private void __ContentButtonLicenciar_OnAbstractButtonClick(object sender)
        {
            if (__ContentEditPasswordActual.GetEditValue() == null ||
                __ContentEditPasswordActual.GetEditValue() == "")
            {
                ShowAlert(gsLanguaje.GetLanguajeString("Debe introducir la contraseña actual."));
                return;
            }
            if (__ContentEditNuevoPassword1.GetEditValue() == null ||
                __ContentEditNuevoPassword1.GetEditValue() == "")
            {
                ShowAlert(gsLanguaje.GetLanguajeString("Debe introducir dos veces la nueva contraseña."));
                return;
            }
            if (__ContentEditNuevoPassword2.GetEditValue() == null ||
                __ContentEditNuevoPassword2.GetEditValue() == "")
            {
                ShowAlert(gsLanguaje.GetLanguajeString("Debe introducir dos veces la nueva contraseña."));
                return;
            }
            if (__ContentEditNuevoPassword1.GetEditValue() != __ContentEditNuevoPassword2.GetEditValue())
            {
                ShowAlert(gsLanguaje.GetLanguajeString("La nueva contraseña no coincide."));
                return;
            }


            // Only the first row of the result is used; if the query returns no rows, control
            // falls through to the final alert and nothing is written.
            gsGenericDataSource Temp = new gsGenericDataSource(this.WindowParent);
            Temp.ConnectionId = "main";
            Temp.Query = "SELECT * FROM ts_Usuarios where Codigo = 'ADMIN'";
            Temp.ActivateDataConnection(false);

            if (Temp.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                DataRow R = Temp.DatabaseTable.BindingSource.TheDataTable.Rows[0];
                // The stored Password must equal the typed current value before the row is edited;
                // otherwise the handler alerts and returns.
                if (R.Field<string>("Password") != __ContentEditPasswordActual.GetEditValue())
                {
                    ShowAlert(gsLanguaje.GetLanguajeString("La contraseña actual no es correcta."));
                    return;
                }

                // BeginEdit and EndEdit bracket the change to the Password field of the DataRow;
                // afterwards the binding source is asked to refresh its data.
                R.BeginEdit();
                R.SetField<string>("Password", __ContentEditNuevoPassword1.GetEditValue());
                R.EndEdit();
                Temp.DatabaseTable.BindingSource.MustRefreshData();
                ShowInfo("La contraseña se ha cambiado correctamente.");
                // The three fields are cleared only on success; on every failure path the typed
                // values stay in place.
                __ContentEditNuevoPassword1.SetCurrentValue("");
                __ContentEditNuevoPassword2.SetCurrentValue("");
                __ContentEditPasswordActual.SetCurrentValue("");
                return;
            }

            ShowAlert(gsLanguaje.GetLanguajeString("No se ha localizado el usuario ADMIN.\n\nLa contraseña no se ha cambiado"));
        }
        /// <summary>
        /// ShowAlert, ShowError and ShowInfo differ only in Kind; each builds a gsAbstractMessage
        /// on WindowParent with an empty StackTrace and runs it with this object as argument.
        /// </summary>
        protected void ShowAlert(string alert)
        {
            new gsAbstractMessage(this.WindowParent)
            {
                Kind = gsMessage.MensajeKind.Alert,
                Message = alert,
                StackTrace = ""
            }.Run(this);
        }

        protected void ShowError(string error)
        {
            new gsAbstractMessage(this.WindowParent)
            {
                Kind = gsMessage.MensajeKind.Error,
                Message = error,
                StackTrace = ""
            }.Run(this); ;
        }

        protected void ShowInfo(string info)
        {
            new gsAbstractMessage(this.WindowParent)
            {
                Kind = gsMessage.MensajeKind.Information,
                Message = info,
                StackTrace = ""
            }.Run(this);
        }
	
	} //endClass
} //endNamespace
