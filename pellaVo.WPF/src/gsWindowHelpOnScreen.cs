/*
 * Builds a help window showing a product logo chosen from gsCore settings, a help icon, a caption,
 * provider details read from the registry, a separator line, a message area and one localized
 * accept button. InitializeLayout creates the controls and the button and reads the registry.
 * InitializeStyle then colours the controls, places them from InnerSize and lays out the message
 * and button; both methods do nothing until ComponentInitialized is true. Clicking the button
 * disables it, raises HelpButtonClick, starts the closing animation, sets DialogResult to true and
 * closes the window. Opening and closing fade the window's opacity with the storyboards built in
 * LoadAnnimation.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using pellaVo.WPF.Properties;

namespace pellaVo.WPF
{
    /// <summary>
    /// Ventana de ayuda en pantalla.
    /// </summary>
    public class gsWindowHelpOnScreen : gsBaseWindowV4
    {
        /// <summary>
        /// Signature of HelpButtonClick: it passes the window itself and which kind of button was
        /// pressed.
        /// </summary>
        public delegate void gsHelpButtonClick(object sender, gsWindowHelpOnScreen.ButtonKindEnum ButtonKind);

        /// <summary>
        /// Number of buttons used by the enable and disable loops and by the MoveButtons spacing
        /// formula. LoadMessageButtons sets it to 1, and it must not exceed TheButtons.Count, or
        /// those loops index past the list.
        /// </summary>
        int NumButtons;
        /// <summary>
        /// Filled by CreateButton; the click handler tells the buttons' roles apart by their Name.
        /// </summary>
        public List<gsEditButton> TheButtons;

        /// <summary>
        /// Titulo de la ventana.
        /// </summary>
        private string caption;

        /// <summary>
        /// Texto del Mensaje a mostrar.
        /// </summary>
        private string message;

        /// <summary>
        /// Titulo de la ventana.
        /// </summary>
        public string Caption
        {
            get { return caption; }
            // The setter only stores the text. It reaches _ContentCaption when InitializeStyle
            // copies it, so it must be set before styling runs.
            set { caption = value; }
        }

        /// <summary>
        /// Texto del mensaje a mostrar.
        /// </summary>
        public string Message
        {
            get { return message; }
            // Setting the message refreshes the message area at once if the component is
            // initialized. Before that, LoadMessageMessage does nothing, and InitializeStyle shows
            // the text later.
            set { message = value; LoadMessageMessage(); }
        }

        #region Constructores

        /// <summary>
        /// Constructor sin parametros de llamada.
        /// </summary>
        public gsWindowHelpOnScreen()
        {
            // Default size is 800 by 600; the other constructors chain here and then override it.
            this.WindowWidth = 800;
            this.WindowHeight = 600;
        }

        public gsWindowHelpOnScreen(object _TheCallerForm):this()
        {
            // The caller must be a Window; any other object makes the cast throw
            // InvalidCastException.
            TheCallerWindow = (Window)_TheCallerForm;
        }

        public gsWindowHelpOnScreen(int msgWidth, int msgHeight):this()
        {
            this.WindowWidth = msgWidth;
            this.WindowHeight = msgHeight;
        }

        public gsWindowHelpOnScreen(object _TheCallerForm, int msgWidth, int msgHeight):this()
        {
            TheCallerWindow = (Window)_TheCallerForm;
            this.WindowWidth = msgWidth;
            this.WindowHeight = msgHeight;
        }

        #endregion

        #region Controles Aspecto

        /// <summary>
        /// Componentes para mostrar el titulo
        /// </summary>
        protected System.Windows.Controls.Label _ContentCaption;
        /// <summary>
        /// Componentes para mostrar el mensaje
        /// </summary>
        protected gsEditLabel _ContentMessage;
        /// <summary>
        /// Bitmap que se utiliza como icono de fondo
        /// </summary>
        protected System.Windows.Controls.Image _ContentIcon;
        /// <summary>
        /// Componente usado para mostrar la linea separadora
        /// </summary>
        protected System.Windows.Shapes.Rectangle _ContentSeparator;

        /// <summary>
        /// _ContentIcon1 holds the help icon at the top left. _ContentEmpresa and _ContentMasInfo
        /// show the Empresa and MasInfo strings that LoadProviderInfo reads.
        /// </summary>
        protected System.Windows.Controls.Image _ContentIcon1;
        protected System.Windows.Controls.Label _ContentEmpresa;
        protected System.Windows.Controls.Label _ContentMasInfo;
        private string Empresa;
        private string MasInfo;

        #endregion

        #region Overrided Methods

        protected override void InitializeLayout()
        {
            if (this.ComponentInitialized == true)
            {
                base.InitializeLayout();

                this._ContentIcon = new Image();
                // High-quality scaling keeps the logo smooth when the image is resized.
                System.Windows.Media.RenderOptions.SetBitmapScalingMode(this._ContentIcon, System.Windows.Media.BitmapScalingMode.HighQuality);

                // The logo depends on gsCore._Server and, for CLIENT, also on gsCore._Version. For
                // any value not listed, Source stays unset and the image shows nothing.
                switch (gsCore._Server)
                {
                    case (int)gsEnum.ServerEnum.CLIENT: // evterel
                        switch (gsCore._Version)
                        {
                            case (int)gsEnum.VersionEnum.BASIC: // Profesional
                                this._ContentIcon.Source = gsResourceManager.getResourceBitmapSourceByBitmap(Properties.Resources.LogotipoPrincipal);
                                break;
                            case (int)gsEnum.VersionEnum.FULL: // Pymes
                                this._ContentIcon.Source = gsResourceManager.getResourceBitmapSourceByBitmap(Properties.Resources.LogotipoPrincipal_P);
                                break;

                        }
                        break;
                    case (int)gsEnum.ServerEnum.SERVER: // evterel services
                        this._ContentIcon.Source = gsResourceManager.getResourceBitmapSourceByBitmap(Properties.Resources.LogotipoPrincipal_S);
                        break;
                }

               

                // Canvas children paint in the order they are added, so controls added later draw
                // over the logo.
                this._ContentCanvas.Children.Add(this._ContentIcon);

                this._ContentIcon1 = new Image();
                System.Windows.Media.RenderOptions.SetBitmapScalingMode(this._ContentIcon1, System.Windows.Media.BitmapScalingMode.HighQuality);
                this._ContentCanvas.Children.Add(this._ContentIcon1);

                
                // Componentes para mostrar el titulo
                this._ContentCaption = new System.Windows.Controls.Label();

                this._ContentCaption.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Right;
                this._ContentCaption.Padding = new Thickness(0.0);
                this._ContentCanvas.Children.Add(this._ContentCaption);


                this._ContentEmpresa = new System.Windows.Controls.Label();

                this._ContentEmpresa.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
                this._ContentEmpresa.Padding = new Thickness(0.0);
                this._ContentCanvas.Children.Add(this._ContentEmpresa);

                this._ContentMasInfo = new System.Windows.Controls.Label();

                this._ContentMasInfo.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
                this._ContentMasInfo.Padding = new Thickness(0.0);
                this._ContentCanvas.Children.Add(this._ContentMasInfo);


                // Componente usado para mostrar la linea separadora
                this._ContentSeparator = new System.Windows.Shapes.Rectangle();
                this._ContentCanvas.Children.Add(this._ContentSeparator);

                // Componentes para mostrar el mensaje
                this._ContentMessage = new gsEditLabel();
                // The message label is parented to the canvas here; LoadMessageMessage sets its
                // size, text and position later.
                this._ContentMessage.Parent = this._ContentCanvas;

                

                // The button is created here, before InitializeStyle, which positions it through
                // MoveButtons.
                this.LoadMessageButtons();

                // Registry values are read here, before InitializeStyle copies them into the
                // labels.
                this.LoadProviderInfo();
            }
        }
        protected void LoadProviderInfo()
        {
            try
            {
                // CreateSubKey makes the key if it is absent and the user's rights allow it; the
                // key is then opened read-only, and if it is missing or a read fails the catch
                // leaves both values empty.
                Microsoft.Win32.RegistryKey RegKey = null;
                try { RegKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\EVTEREL"); } catch (Exception) { }
                RegKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\EVTEREL", false);

                // GetValue returns the "" default when a value is absent. A value of another
                // registry type makes the string cast throw, and the catch then clears both
                // fields, including one already read.
                Empresa = (string)RegKey.GetValue("Empresa", "");
                MasInfo = (string)RegKey.GetValue("MasInfo", "");
            }


            catch (Exception)
            {
                Empresa = "";
                MasInfo = "";
            }

        }

        protected override void InitializeStyle()
        {
            if (this.ComponentInitialized == true)
            {
                try
                {
                    gsResourceManager.AssignImage(this._ContentIcon1, gsCore.IconHelp);

                    // Background del componente
                    LinearGradientBrush TheBrush = new LinearGradientBrush();
                    // With the brush's default start and end points, the gradient runs from light
                    // peach at the top left to orange at the bottom right.
                    TheBrush.GradientStops.Add(new GradientStop(Color.FromRgb(255, 229, 189), 0.0));
                    TheBrush.GradientStops.Add(new GradientStop(Color.FromRgb(255, 181, 79), 1.0));
                    System.Windows.Media.RotateTransform MyRotate = new RotateTransform();
                    MyRotate.CenterX = 0.5;
                    MyRotate.CenterY = 0.5;
                   

                    this.elementBackground = TheBrush;
                    this.elementBorderBrush = new SolidColorBrush(Colors.Orange);
                    this._ContentSeparator.Fill = new SolidColorBrush(Colors.Orange);
                    this._ContentCaption.Foreground = new SolidColorBrush(Colors.Maroon);
                    this._ContentCaption.FontStyle = FontStyles.Normal;
                    this._ContentCaption.FontWeight = FontWeights.Bold;
                    this._ContentCaption.FontSize = 16;
                    // Caption, Empresa and MasInfo are copied into the labels only here, so later
                    // changes to those values reach the screen only if this runs again.
                    this._ContentCaption.Content = this.Caption;

                    this._ContentEmpresa.Foreground = new SolidColorBrush(Colors.Maroon);
                    this._ContentEmpresa.FontStyle = FontStyles.Normal;
                    this._ContentEmpresa.FontWeight = FontWeights.Bold;
                    this._ContentEmpresa.FontSize = 18;
                    this._ContentEmpresa.Content = Empresa;

                    this._ContentMasInfo.Foreground = new SolidColorBrush(Colors.Maroon);
                    this._ContentMasInfo.FontStyle = FontStyles.Normal;
                    this._ContentMasInfo.FontWeight = FontWeights.Normal;
                    this._ContentMasInfo.FontSize = 16;
                    this._ContentMasInfo.Content = MasInfo;

                    // The base style runs after the colours are set and before anything is placed;
                    // every position below is computed from InnerSize.
                    base.InitializeStyle();
                    
                    this.PosicionaLeftTop(this._ContentCaption, 5, 45);
                    // Caption and separator start at x 5 and are 10 pixels narrower than the inner
                    // width, which leaves 5 pixels on each side.
                    this._ContentCaption.Width = this.InnerSize.Width - 10;
                    // Empresa and MasInfo sit at x 80, to the right of the help icon at 5,5, on
                    // rows 18 and 40.
                    this.PosicionaLeftTop(this._ContentEmpresa, 80, 18);
                    this._ContentEmpresa.Width = 400;
                    this.PosicionaLeftTop(this._ContentMasInfo, 80, 40);
                    this._ContentMasInfo.Width = 400;
                    this.PosicionaLeftTop(this._ContentSeparator, 5, 70);
                    this._ContentSeparator.Width = this.InnerSize.Width - 10;
                    this._ContentSeparator.Height = 2;
                    this.PosicionaLeftTop(this._ContentIcon1, 5, 5);
                    // Places a 200-pixel-wide logo 5 pixels from the inner right edge; for
                    // example, an inner width of 790 puts it at x 585.
                    this.PosicionaLeftTop(this._ContentIcon, this.InnerSize.Width-(200.0)-5, 15);
                    

                    // Message and button layout run last because they size and place themselves
                    // from InnerSize.
                    this.LoadMessageMessage();
                    this.MoveButtons();
                }
                catch
                {
                }
            }
        }

        #endregion

        #region Metodos de Carga de Contenidos de la Ventana

        private void LoadMessageButtons()
        {
            // Starts a fresh list and sets the count to 1, then creates a single accept button
            // whose caption is looked up through gsLanguaje.
            TheButtons = new List<gsEditButton>();

            NumButtons = 1;

            this.CreateButton(0,
                              gsLanguaje.GetLanguajeString("Aceptar"),
                              ButtonKindEnum.Aceptar);
        }

        private void LoadMessageMessage()
        {
            try
            {

                // The message area starts at y 80, just below the separator at 70 to 72, with
                // 10-pixel side margins. Its height leaves 80 pixels above it and 50 below it for
                // the button; an inner height of 560 gives 430, spanning 80 to 510.
                if (this.ComponentInitialized == true)
                {
                    this._ContentMessage.ElementBackground = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
                    this._ContentMessage.ElementBorderThickness = new Thickness(0.0);
                    this._ContentMessage.TextHAlignment = TextAlignment.Left;
                    this._ContentMessage.TextColor = new SolidColorBrush(System.Windows.Media.Colors.Black);
                    this._ContentMessage.TextSize = 14;
                    this._ContentMessage.Width = this.InnerSize.Width - 20;
                    this._ContentMessage.Height = this.InnerSize.Height - 50.0 - 80.0;
                    this._ContentMessage.Caption = this.Message;
                    this._ContentMessage.EndInit();
                    this._ContentMessage.SetValue(Canvas.TopProperty, 80.0);
                    this._ContentMessage.SetValue(Canvas.LeftProperty, 10.0);
                }
            }
            catch
            {
            }
        }

        private void DisableMessageButtons()
        {
            // Loops to NumButtons rather than TheButtons.Count, so the two must agree.
            for (int i = 0; i < NumButtons; i++)
            {
                TheButtons[i].IsEnabled = false;
            }
        }

        private void EnableMessageButtons()
        {
            for (int i = 0; i < NumButtons; i++)
            {
                TheButtons[i].IsEnabled = true;
            }
        }

        #endregion

        #region Creacion de controles del Componente
        /// <summary>
        /// Clase Tipo Enumerado que defnie la forma del botones que aparecera en el componente
        /// </summary>
        public enum ButtonKindEnum
        {
            /// <summary>
            /// The only kind defined; gsMessageDialog_Click matches it through the button Name
            /// "Aceptar".
            /// </summary>
            Aceptar = 0,
       }
        private void CreateButton(int i, string thecaption, ButtonKindEnum ButtonKind)
        {
            // The new button is always the last list entry, so TheButtons.Count - 1 addresses it
            // in every step below.
            TheButtons.Add(new gsEditButton());
            switch (ButtonKind)
            {
                case ButtonKindEnum.Aceptar:
                    // This Name is the key that the click handler switches on.
                    TheButtons[TheButtons.Count-1].Name = "Aceptar";
                    break;
            }

            // Parent, caption and click handler are set between BeginInit and EndInit.
            TheButtons[TheButtons.Count-1].BeginInit();
            TheButtons[TheButtons.Count - 1].Parent = this._ContentCanvas;
            TheButtons[TheButtons.Count - 1].ButtonText = thecaption;

            // Every button shares gsMessageDialog_Click, which dispatches on the sender's Name.
            TheButtons[TheButtons.Count - 1].OnButtonClick += new gsEditButton.ButtonClickHandler(gsMessageDialog_Click);

            TheButtons[TheButtons.Count - 1].EndInit();
        }
        private void MoveButtons()
        {
            for (int i = 0; i < TheButtons.Count; i++)
            {
                // The bottom edge of each button sits 5 pixels above the inner bottom.
                TheButtons[i].SetValue(Canvas.TopProperty, this.InnerSize.Height - TheButtons[i].Height - 5);
                // Splits the free width into NumButtons + 1 equal gaps: gap = (innerWidth - width
                // * NumButtons) / (NumButtons + 1), and left = gap * (i + 1) + width * i. For
                // example, an inner width of 780 and one 100-wide button give a gap of 340, so the
                // button is centred at x 340.
                TheButtons[i].SetValue(Canvas.LeftProperty, (this.InnerSize.Width - (TheButtons[i].Width * NumButtons)) / (NumButtons + 1) * (i + 1) + TheButtons[i].Width * i);
            }
        }
        #endregion

        #region Eventos del Componente
        /// <summary>
        /// Evento que se lanza cuando se ha pulsado uno de los botones del componente
        /// </summary>
        public event gsHelpButtonClick HelpButtonClick;
        /// <summary>
        /// Metodo que se lanza al hacer click sobre cualquier botiion del componente
        /// </summary>
        private void gsMessageDialog_Click(object sender)
        {
            // Dispatches on the Name set in CreateButton; a click from a button with any other
            // name does nothing.
            switch (((gsEditButton)sender).Name)
            {
                case "Aceptar":
                    // The buttons are disabled first, so another click during the fade cannot run
                    // this path again.
                    this.DisableMessageButtons();
                    // Subscribers are notified before the window starts to close.
                    if (this.HelpButtonClick != null)
                        this.HelpButtonClick(this, ButtonKindEnum.Aceptar);
                    this.RunDownAnnimation();
                    // A DialogResult of true becomes the return value of the caller's ShowDialog.
                    this.DialogResult = true;
                    this.Close();
                    break;
            }
        }
        #endregion

        #region Metodos de apertura y cierre de la ventana

        protected override void LoadAnnimation()
        {
            storyboard_in = new Storyboard();
            // Both storyboards animate Window.Opacity over 300 ms: the fade-in goes from 0 to 0.95
            // and the fade-out from 0.95 back to 0, so the open window stays slightly see-through.
            duration_in = new TimeSpan(0, 0, 0, 0, 300);
            DoubleAnimation OpacityAnimationIn = new DoubleAnimation();
            OpacityAnimationIn.From = 0.0;
            OpacityAnimationIn.To = 0.95;
            OpacityAnimationIn.Duration = new Duration(duration_in);
            Storyboard.SetTargetProperty(OpacityAnimationIn, new PropertyPath(Window.OpacityProperty));
            storyboard_in.Children.Add(OpacityAnimationIn);

            storyboard_out = new Storyboard();
            duration_out = new TimeSpan(0, 0, 0, 0, 300);
            DoubleAnimation OpacityAnimationOut = new DoubleAnimation();
            OpacityAnimationOut.From = 0.95;
            OpacityAnimationOut.To = 0.0;
            OpacityAnimationOut.Duration = new Duration(duration_out);
            Storyboard.SetTargetProperty(OpacityAnimationOut, new PropertyPath(Window.OpacityProperty));
            storyboard_out.Children.Add(OpacityAnimationOut);
        }
        
        #endregion
    }
}
