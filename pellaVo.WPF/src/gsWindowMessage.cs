/*
 * Shows a message to the user in a dialog with a kind-specific icon, colours and caption, the
 * message text, and Aceptar and Cancelar buttons. InitializeLayout creates the canvas children,
 * writes a log entry and builds the buttons. InitializeStyle, which needs those controls to exist,
 * styles them by Kind, places them, fills in the text and lays out the buttons. A button click
 * raises MessageDialogClick, sets DialogResult and closes the window, and a click on the message
 * switches the stack trace on and off. Kind, Message and StackTrace are read when the layout is
 * built, so they should be set before that.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace pellaVo.WPF
{
	/// <summary>
	/// Ventana de mensajes al usuario.
	/// </summary>
	public class gsWindowMessage : gsBaseWindowV4
	{
		#region Atributos

		// Número de botones
		int NumButtons;

		// Coleccion de botónes de mensajes
		public System.Collections.Generic.List<gsEditButton> TheButtons;

		/// <summary>
		/// Every constructor chains through the parameterless one, so kind starts as Alert unless a
		/// constructor or the property changes it.
		/// </summary>
		gsMessage.MensajeKind kind;
		/// <summary>
		/// A null stackTrace is not equal to "", so the click toggle still runs for it and adds
		/// only two blank lines after the message.
		/// </summary>
		string caption, message, stackTrace;

		#endregion

		#region Propiedades

		/// <summary>
		/// Selects the icon, gradient, separator colour and caption in InitializeStyle, and is
		/// passed to the log entry.
		/// </summary>
		public gsMessage.MensajeKind Kind
		{
			get { return kind; }
			set { kind = value; }
		}
		/// <summary>
		/// Used only by the Information kind; the other kinds show fixed translated captions.
		/// </summary>
		public string Caption
		{
			get { return caption; }
			set { caption = value; }
		}
		public string Message
		{
			get { return message; }
			set { message = value; }
		}
		public string StackTrace
		{
			get { return stackTrace; }
			set { stackTrace = value; }
		}

		#endregion

		#region Constructores

		/// <summary>
		/// Constructor de la clase
		/// </summary>
		public gsWindowMessage()
		{
			Kind = gsMessage.MensajeKind.Alert;
		}

		/// <summary>
		/// Constructor de la clase
		/// </summary>
		public gsWindowMessage(object _TheCallerWindow) : this()
		{
			// A caller that is not a Window makes this cast throw InvalidCastException; null
			// passes through as null.
			this.TheCallerWindow = (Window)_TheCallerWindow;
		}


		/// <summary>
		/// Constructor de la clase
		/// </summary>
		public gsWindowMessage(int msgWidth, int msgHeight) : this()
		{
			this.WindowWidth = msgWidth;
			this.WindowHeight = msgHeight;
		}

		/// <summary>
		/// Constructor de la clase
		/// </summary>
		public gsWindowMessage(object _TheCallerWindow, int msgWidth, int msgHeight) : this()
		{
			this.TheCallerWindow = (Window)_TheCallerWindow;
			this.WindowWidth = msgWidth;
			this.WindowHeight = msgHeight;
		}

		/// <summary>
		/// Constructor de la clase
		/// </summary>
		public gsWindowMessage(object _TheCallerWindow, int msgWidth, int msgHeight, gsMessage.MensajeKind fMK) : this()
		{
			this.TheCallerWindow = (Window)_TheCallerWindow;
			this.WindowWidth = msgWidth;
			this.WindowHeight = msgHeight;
			// Replaces the Alert default set by the chained constructor.
			this.Kind = fMK;
		}

		#endregion

		#region Inicializaciones

		#region Layout

		// Elementos de texto
		protected Label _ContentCaption;
		/// <summary>
		/// Hosts _ContentText as its Content, so the message wraps and trims inside the label's
		/// fixed size.
		/// </summary>
		protected Label _ContentMessage;

		// Elementos de imagen
		protected Image _ContentIcon;
		/// <summary>
		/// Drawn as a 2-unit-high line under the caption; InitializeStyle sets its fill by kind.
		/// </summary>
		protected System.Windows.Shapes.Rectangle _ContentSeparator;

		// Elementos de Imagen
		protected Image _ContentIcon1;

		// Texto del mensaje
		protected AccessText _ContentText;

		/// <summary>
		/// Inicializa el Layout
		/// </summary>
		protected override void InitializeLayout()
		{
			// Nothing is built until ComponentInitialized is true; the base layout runs first and
			// the children below are then added to _ContentCanvas.
			if (ComponentInitialized)
			{
				base.InitializeLayout();

				// Añadir imagen
				this._ContentIcon = new Image();
				RenderOptions.SetBitmapScalingMode(_ContentIcon, System.Windows.Media.BitmapScalingMode.HighQuality);
				// The logo bitmap depends on gsCore._Server and gsCore._Version; any combination
				// not listed leaves Source unset, and the image is still added.
				switch (gsCore._Server)
				{
					case 0:
						switch (pellaVo.WPF.gsCore._Version)
						{
							case 0:
								_ContentIcon.Source = WPF.gsResourceManager.getResourceBitmapSourceByBitmap(WPF.Properties.Resources.LogotipoPrincipal100);
								break;
							case 1:
								_ContentIcon.Source = WPF.gsResourceManager.getResourceBitmapSourceByBitmap(WPF.Properties.Resources.LogotipoPrincipal100_P);
								break;
						}
						break;
					case 1:
						_ContentIcon.Source = WPF.gsResourceManager.getResourceBitmapSourceByBitmap(WPF.Properties.Resources.LogotipoPrincipal100_S);
						break;
				}
				this._ContentCanvas.Children.Add(_ContentIcon);
				this._ContentIcon1 = new Image();
				RenderOptions.SetBitmapScalingMode(_ContentIcon1, System.Windows.Media.BitmapScalingMode.HighQuality);
				// Gets no image here; InitializeStyle assigns one by Kind.
				this._ContentCanvas.Children.Add(_ContentIcon1);


				// Añadir caption
				this._ContentCaption = new Label();
				// Right alignment with zero padding lets the caption end exactly at the width set
				// in InitializeStyle.
				this._ContentCaption.HorizontalContentAlignment = HorizontalAlignment.Right;
				this._ContentCaption.Padding = new Thickness(0);
				this._ContentCanvas.Children.Add(_ContentCaption);

				// Añadir separador
				this._ContentSeparator = new System.Windows.Shapes.Rectangle();
				this._ContentCanvas.Children.Add(_ContentSeparator);

				// Añadir mensaje
				this._ContentMessage = new Label();
				this._ContentMessage.HorizontalContentAlignment = HorizontalAlignment.Center;
				this._ContentMessage.VerticalContentAlignment = VerticalAlignment.Top;

				// AccessText treats an underscore as an access-key marker, so a single underscore
				// in the message is not shown. The negative margin pulls the text 4 units into the
				// label's edges.
				_ContentText = new AccessText();
				_ContentText.Margin = new Thickness(-4, -4, -4, -4);
				_ContentText.TextAlignment = System.Windows.TextAlignment.Center;
				_ContentText.TextWrapping = System.Windows.TextWrapping.Wrap;
				_ContentText.TextTrimming = System.Windows.TextTrimming.CharacterEllipsis;
				_ContentMessage.Content = _ContentText;

				this._ContentCanvas.Children.Add(_ContentMessage);

				// Escribir mensaje de aplicación
				pellaVo.gsLog.AppendLog(this.Kind, this.Message, this.StackTrace);

				// Cargar Mensaje al usuario
				LoadMessageButtons();
			}
		}

		//--------------------------------------------------------------------------------------
		/// <summary>
		/// Inicializa los atributos del objeto
		/// </summary>
		protected override void InitializeStyle()
		{
			if (ComponentInitialized)
			{
				// Any exception inside is swallowed, and every step after the one that throws is
				// skipped, including text loading and button placement.
				try
				{
					this._ContentMessage.FontSize = 14;

					// Each case builds a two-stop gradient with a RotateTransform that keeps its
					// default angle of 0 about the centre, so the gradient keeps the brush's
					// default top-left to bottom-right direction.
					switch (Kind)
					{
						case gsMessage.MensajeKind.Alert:
							gsResourceManager.AssignImage(_ContentIcon1, gsCore.IconAlert);

							LinearGradientBrush elementBackground = new LinearGradientBrush();
							elementBackground.GradientStops.Add(new GradientStop(Color.FromRgb(230, 189, 111), 0));
							elementBackground.GradientStops.Add(new GradientStop(Color.FromRgb(232, 153, 0), 1.0));
							RotateTransform rotateTransform = new RotateTransform();
							rotateTransform.CenterX = 0.5; rotateTransform.CenterY = 0.5;
							elementBackground.RelativeTransform = rotateTransform;

							// The brushes are assigned before base.InitializeStyle is called after
							// the switch.
							this.elementBackground = elementBackground;
							this._ContentSeparator.Fill = new SolidColorBrush(Colors.White);
							this.elementBorderBrush = new SolidColorBrush(Colors.White);
							this._ContentCaption.Foreground = new SolidColorBrush(Colors.White);
							this._ContentCaption.FontStyle = FontStyles.Normal;
							this._ContentCaption.FontWeight = FontWeights.Bold;
							this._ContentCaption.FontSize = 14;
							this._ContentCaption.Content = gsLanguaje.GetLanguajeString("Advertencia");
							break;

						case gsMessage.MensajeKind.Information:
							gsResourceManager.AssignImage(_ContentIcon1, gsCore.IconIdea);

							elementBackground = new LinearGradientBrush();
							elementBackground.GradientStops.Add(new GradientStop(Color.FromRgb(205, 255, 192), 0));
							elementBackground.GradientStops.Add(new GradientStop(Color.FromRgb(100, 255, 55), 1.0));
							rotateTransform = new RotateTransform();
							rotateTransform.CenterX = 0.5; rotateTransform.CenterY = 0.5;
							elementBackground.RelativeTransform = rotateTransform;

							this.elementBackground = elementBackground;
							this._ContentSeparator.Fill = new SolidColorBrush(Colors.Green);
							this.elementBorderBrush = new SolidColorBrush(Colors.Green);
							this._ContentCaption.Foreground = new SolidColorBrush(Colors.White);
							this._ContentCaption.FontStyle = FontStyles.Normal;
							this._ContentCaption.FontWeight = FontWeights.Bold;
							this._ContentCaption.FontSize = 14;
							// Only this kind shows the Caption property, passed through
							// translation.
							this._ContentCaption.Content = gsLanguaje.GetLanguajeString(this.Caption);
							break;

						case gsMessage.MensajeKind.Error:
							gsResourceManager.AssignImage(_ContentIcon1, gsCore.IconStop);

							elementBackground = new LinearGradientBrush();
							elementBackground.GradientStops.Add(new GradientStop(Color.FromRgb(255, 168, 168), 0));
							elementBackground.GradientStops.Add(new GradientStop(Color.FromRgb(255, 90, 90), 1.0));
							rotateTransform = new RotateTransform();
							rotateTransform.CenterX = 0.5; rotateTransform.CenterY = 0.5;
							elementBackground.RelativeTransform = rotateTransform;

							this.elementBackground = elementBackground;
							this._ContentSeparator.Fill = new SolidColorBrush(Color.FromRgb(255, 60, 60));
							this.elementBorderBrush = new SolidColorBrush(Colors.White);
							this._ContentCaption.Foreground = new SolidColorBrush(Colors.White);
							this._ContentCaption.FontStyle = FontStyles.Normal;
							this._ContentCaption.FontWeight = FontWeights.Bold;
							this._ContentCaption.FontSize = 14;
							this._ContentCaption.Content = gsLanguaje.GetLanguajeString("Fallo en el programa");
							break;

						case gsMessage.MensajeKind.Custom:
							gsResourceManager.AssignImage(_ContentIcon1, gsCore.IconInfo);

							elementBackground = new LinearGradientBrush();
							elementBackground.GradientStops.Add(new GradientStop(Color.FromRgb(115, 136, 175), 0));
							elementBackground.GradientStops.Add(new GradientStop(Color.FromRgb(51, 70, 100), 1.0));
							rotateTransform = new RotateTransform();
							rotateTransform.CenterX = 0.5; rotateTransform.CenterY = 0.5;
							elementBackground.RelativeTransform = rotateTransform;

							this.elementBackground = elementBackground;
							this.elementBorderBrush = new SolidColorBrush(Colors.White);
							this._ContentSeparator.Fill = new SolidColorBrush(Colors.White);
							this._ContentCaption.Foreground = new SolidColorBrush(Colors.White);
							this._ContentCaption.FontStyle = FontStyles.Normal;
							this._ContentCaption.FontWeight = FontWeights.Bold;
							this._ContentCaption.FontSize = 14;
							this._ContentCaption.Content = gsLanguaje.GetLanguajeString("Información al usuario");

							break;
					}
					// Runs after the kind-specific brushes are set and before the elements are
					// positioned.
					base.InitializeStyle();

					// The caption and separator span the inner width minus 5 on each side, so an
					// inner width of 400 gives 390.
					PosicionaLeftTop(_ContentCaption, Convert.ToDouble(5), Convert.ToDouble(30));
					_ContentCaption.Width = InnerSize.Width - 10;
					PosicionaLeftTop(_ContentSeparator, Convert.ToDouble(5), Convert.ToDouble(50));
					_ContentSeparator.Width = InnerSize.Width - 10;
					_ContentSeparator.Height = 2;
					PosicionaLeftTop(_ContentIcon1, Convert.ToDouble(5), Convert.ToDouble(4));
					// Treats the logo as 100 units wide so that it ends 5 units from the right
					// inner edge. With an inner width of 400 its left is 295.
					PosicionaLeftTop(_ContentIcon, Convert.ToDouble(InnerSize.Width - 100 - 5), Convert.ToDouble(15));

					// Cargar Mensaje al usuario
					LoadMessageMessage();

					// Mover botones
					MoveButtons();
				}
				catch { }
			}
		}

		private void LoadMessageButtons()
		{
			TheButtons = new System.Collections.Generic.List<gsEditButton>();
			// MoveButtons spaces the buttons using NumButtons, not TheButtons.Count, so this value
			// has to match the number of CreateButton calls.
			NumButtons = 2;

			// Aceptar
			CreateButton(0, gsLanguaje.GetLanguajeString("Aceptar"), ButtonKindEnum.Aceptar);
			// Cancelar
			CreateButton(1, gsLanguaje.GetLanguajeString("Cancelar"), ButtonKindEnum.Cancelar);
		}

		private void LoadMessageMessage()
		{
			// Sets up the message area below the separator: top at 58, left at 10, with a width 20
			// less than the inner width. Its height is the inner height minus 20 and minus 80 for
			// the header and buttons. An inner size of 400 by 250 gives 380 by 150.
			this._ContentMessage.Foreground = new SolidColorBrush(Colors.White);
			this._ContentMessage.Width = InnerSize.Width - 2 * 10;

			this._ContentMessage.Height = InnerSize.Height - 2 * 10 - 80;
			this._ContentMessage.SetValue(Canvas.TopProperty, (double)(58));
			this._ContentMessage.SetValue(Canvas.LeftProperty, (double)(10));
			this._ContentMessage.FontSize = 14;
			_ContentText.Text = Message;

			this._ContentMessage.MouseDown += new MouseButtonEventHandler(TheLabel_MouseDown);

		}

		void TheLabel_MouseDown(object sender, MouseButtonEventArgs e)
		{
			// Compares the shown text with Message to tell which state it is in. The first click
			// appends the stack trace in 11-point text, and the next click restores the message at
			// 14.
			if (this.stackTrace != "")
			{
				
				if (_ContentText.Text == this.Message)
				{
					_ContentText.Text = this.Message + "\n\n" + this.StackTrace;
					this._ContentMessage.FontSize = 11;
				}
				else
				{
					_ContentText.Text = this.Message;
					this._ContentMessage.FontSize = 14;
				}
			}

		}

		private void CreateButton(int i, string thecaption, ButtonKindEnum ButtonKind)
		{
			// The new button is always the last item, so it is configured through Count - 1
			// between BeginInit and EndInit.
			TheButtons.Add(new gsEditButton());
			switch (ButtonKind)
			{
				case ButtonKindEnum.Aceptar:
					// gsMessageDialog_Click dispatches on this Name, so the two values must match
					// the strings used there.
					TheButtons[TheButtons.Count - 1].Name = "Aceptar";
					break;
				case ButtonKindEnum.Cancelar:
					TheButtons[TheButtons.Count - 1].Name = "Cancelar";
					break;
			}
			TheButtons[TheButtons.Count - 1].BeginInit();
			TheButtons[TheButtons.Count - 1].Parent = this._ContentCanvas;
			TheButtons[TheButtons.Count - 1].OnButtonClick += new gsEditButton.ButtonClickHandler(gsMessageDialog_Click);
			TheButtons[TheButtons.Count - 1].ButtonText = thecaption;
			TheButtons[TheButtons.Count - 1].EndInit();
		}


		#endregion

		private void MoveButtons()
		{
			for (int i = 0; i < TheButtons.Count; i++)
			{
				TheButtons[i].SetValue(Canvas.TopProperty, (double)(this.InnerSize.Height - TheButtons[i].Height - 5));
				// With N buttons of width w, the N+1 gaps share the free inner width W - w*N
				// equally, and button i starts at gap*(i+1) + w*i. For W=400, w=100 and N=2, the
				// gap is about 66.7, so the buttons start at about 66.7 and 233.3. Each button
				// sits 5 units above the inner bottom.
				TheButtons[i].SetValue(Canvas.LeftProperty, (double)((this.InnerSize.Width - TheButtons[i].Width * NumButtons) / (NumButtons + 1) * (i + 1) + TheButtons[i].Width * i));
			}
		}

		#endregion

		#region eventos

		/// <summary>
		/// Eventos para los botónes de esta ventana 
		/// </summary>
		public enum ButtonKindEnum
		{
			/// <summary>
			///  El usuario ha elegido Aceptar.
			/// </summary>
			Aceptar,
			/// <summary>
			/// El usuario ha elegido Cancelar.
			/// </summary>
			Cancelar
		}

		/// <summary>
		/// <para>Declaración del delegado para el evento gsMessageDialogClick</para>
		/// </summary>
		public delegate void gsMessageDialogClick(object sender, ButtonKindEnum ButtonKind);

		/// <summary>
		/// <para>Evento que se lanza cuando se pulsa un botoón del mensaje.</para>
		/// </summary>
		public event gsMessageDialogClick MessageDialogClick;

		#endregion

		#region gsMessageDialog_Click
		/// <summary>
		/// Subscribers get the chosen button before the closing animation runs and before
		/// DialogResult is set. In WPF, setting DialogResult throws unless the window was shown
		/// with ShowDialog.
		/// </summary>
		private void gsMessageDialog_Click(object sender)
		{
			switch (((gsEditButton)sender).Name)
			{
				case "Aceptar":
					if (this.MessageDialogClick != null)
					{
						this.MessageDialogClick(this, ButtonKindEnum.Aceptar);
					}
					RunDownAnnimation();
					DialogResult = true;
					this.Close();
					break;
				case "Cancelar":
					if (this.MessageDialogClick != null)
					{
						this.MessageDialogClick(this, ButtonKindEnum.Cancelar);
					}
					RunDownAnnimation();
					DialogResult = false;
					this.Close();
					break;
			}
		}

		#endregion

		#region Métodos

		#region Run
		/// <summary>
		/// Does nothing here; derived classes can override it.
		/// </summary>
		public virtual void Run()
		{
		}
		#endregion

		#endregion
	}
}
