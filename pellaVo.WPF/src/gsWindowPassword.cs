/*
 * A modal window that asks for a password with Accept and Cancel buttons. It shows a logo picked
 * from gsCore's server and version settings, plus an info icon, a caption and a separator line.
 * InitializeLayout builds the children and buttons and focuses the password panel. InitializeStyle
 * colors and positions them. A button click disables both buttons and calls MessageDialogClick.
 * The window closes, with DialogResult true for Accept or false for Cancel, only when the handler
 * returns true. Otherwise the buttons are enabled again and the window stays open.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.Windows.Media.Animation;

namespace pellaVo.WPF
{
    public class gsWindowPassword : gsBaseWindowV4
    {
        /// <summary>
        /// Used by MoveButtons as the number of button slots. It is set to 2 in LoadMessageButtons,
        /// separately from TheButtons.Count.
        /// </summary>
        private int NumButtons;
        public List <gsEditButton> TheButtons;

        private gsMessage.MensajeKind kind;
        public gsMessage.MensajeKind Kind
        {
            get { return kind; }
            set { kind = value; }
        }

        private string caption;
        public string Caption
        {
            get
            {
                return caption;
            }
            set
            {
                caption = value;
            }
        }
        private string message;
        public string Message
        {
            get
            {
                return message;
            }
            set
            {
                message = value;
            }
        }

        private string stackTrace;
        public string StackTrace
        {
            get
            {
                return stackTrace;
            }
            set
            {
                stackTrace = value;
            }
        }

        protected Label _ContentCaption;
        protected Image _ContentIcon;
        protected Rectangle _ContentSeparator;
        protected Image _ContentIcon1;
        protected gsPanelPassword _ContentPassword;

        public gsWindowPassword()
            : base()
        {
            Kind = gsMessage.MensajeKind.Information;
        }

        /// <summary>
        /// _TheCallerWindow must be a Window or null. Any other object makes the cast throw.
        /// </summary>
        public gsWindowPassword(object _TheCallerWindow)
            : this()
        {
            TheCallerWindow = (Window)_TheCallerWindow;
        }

        public gsWindowPassword(int msgWidth, int msgHeight)
            : this()
        {
            WindowWidth = msgWidth;
            WindowHeight = msgHeight;
        }

        public gsWindowPassword(object _TheCallerWindow, int msgWidth, int msgHeight)
            : this()
        {
            TheCallerWindow = (Window)_TheCallerWindow;
            WindowWidth = msgWidth;
            WindowHeight = msgHeight;
        }
        public gsWindowPassword(object _TheCallerWindow, int msgWidth, int msgHeight, gsMessage.MensajeKind fMK)
            : this()
        {
            TheCallerWindow = (Window)_TheCallerWindow;
            WindowWidth = msgWidth;
            WindowHeight = msgHeight;
            Kind = fMK;
        }

        /// <summary>
        /// Children are added in this order, so later ones draw above earlier ones. The buttons are
        /// created after the password panel, and focus moves to the panel last.
        /// </summary>
        protected override void InitializeLayout()
        {
            if (ComponentInitialized)
            {
                base.InitializeLayout();

                _ContentIcon = new Image();
                System.Windows.Media.RenderOptions.SetBitmapScalingMode(_ContentIcon, BitmapScalingMode.HighQuality);
                // If gsCore._Server is neither CLIENT nor SERVER, or a client's _Version is
                // neither BASIC nor FULL, the logo is left without a source.
                switch (gsCore._Server)
                {
                    case (int)gsEnum.ServerEnum.CLIENT:
                        switch (gsCore._Version)
                        {
                            case (int)gsEnum.VersionEnum.BASIC:
                                _ContentIcon.Source = gsResourceManager.getResourceBitmapSourceByBitmap(pellaVo.WPF.Properties.Resources.LogotipoPrincipal100);
                                break;
                            case (int)gsEnum.VersionEnum.FULL:
                                _ContentIcon.Source = gsResourceManager.getResourceBitmapSourceByBitmap(pellaVo.WPF.Properties.Resources.LogotipoPrincipal100_P);
                                break;
                        }
                        break;
                    case (int)gsEnum.ServerEnum.SERVER:
                        _ContentIcon.Source = gsResourceManager.getResourceBitmapSourceByBitmap(pellaVo.WPF.Properties.Resources.LogotipoPrincipal100_S);
                        break;
 
                }
                _ContentCanvas.Children.Add(_ContentIcon);

                _ContentIcon1 = new Image();
                System.Windows.Media.RenderOptions.SetBitmapScalingMode(_ContentIcon1, BitmapScalingMode.HighQuality);
                _ContentCanvas.Children.Add(_ContentIcon1);

                _ContentCaption = new Label();
                _ContentCaption.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Right;
                _ContentCaption.Padding = new Thickness(0);
                _ContentCanvas.Children.Add(_ContentCaption);

                _ContentSeparator = new Rectangle();
                _ContentCanvas.Children.Add(_ContentSeparator);

                _ContentPassword = new gsPanelPassword();
                _ContentPassword.BeginInit();
                _ContentPassword.FrameOwner = _ContentCanvas;
                _ContentPassword.EndInit();
                _ContentCanvas.Children.Add(_ContentPassword);

                LoadMessageButtons();
                _ContentPassword.GainFocus();
            }
        }

        /// <summary>
        /// All styling sits in one try, so any exception leaves the rest of the styling undone
        /// without an error. Positioning happens after base.InitializeStyle and reads InnerSize
        /// from that point.
        /// </summary>
        protected override void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                try
                {
                    gsResourceManager.AssignImage(_ContentIcon1, gsCore.IconInfo);
                    // Two-stop gradient from a lighter to a darker blue. With no StartPoint or
                    // EndPoint set, the brush runs along its default top-left to bottom-right
                    // diagonal.
                    LinearGradientBrush br = new LinearGradientBrush();
                    br.GradientStops.Add(new GradientStop(Color.FromRgb(115, 136, 175), 0));
                    br.GradientStops.Add(new GradientStop(Color.FromRgb(51, 70, 100), 1));
                    RotateTransform rc = new RotateTransform();
                    rc.CenterX = 0.5;
                    rc.CenterY = 0.5;
                    br.RelativeTransform = rc;
                    elementBackground = br;
                    elementBorderBrush = new SolidColorBrush(Colors.White);

                    _ContentSeparator.Fill = new SolidColorBrush(Colors.White);

                    _ContentCaption.Foreground = new SolidColorBrush(Colors.White);
                    _ContentCaption.FontStyle = System.Windows.FontStyles.Normal;
                    _ContentCaption.FontWeight = System.Windows.FontWeights.Bold;
                    _ContentCaption.FontSize = 14;
                    _ContentCaption.Content = gsLanguaje.GetLanguajeString("Contraseña de Acceso");

                    base.InitializeStyle();

                    PosicionaLeftTop(_ContentCaption, 5, 30);
                    _ContentCaption.Width = this.InnerSize.Width - 10;
                    PosicionaLeftTop(_ContentSeparator, 5, 50);
                    _ContentSeparator.Width = this.InnerSize.Width - 10;
                    _ContentSeparator.Height = 2;
                    PosicionaLeftTop(_ContentIcon1, 5, 4);
                    // Places the logo 100 units plus a 5-unit margin in from the right edge.
                    PosicionaLeftTop(_ContentIcon, InnerSize.Width - 100 - 5, 15);

                    PosicionaLeftTop(_ContentPassword, 65, 70);
                    MoveButtons();
                }
                catch { }
            }
        }

        /// <summary>
        /// Two buttons, both created with localized captions through gsLanguaje.
        /// </summary>
        private void LoadMessageButtons()
        {
            TheButtons = new List<gsEditButton>();
            NumButtons = 2;
            CreateButton(0, gsLanguaje.GetLanguajeString("Aceptar"), gsWindowPassword.ButtonKindEnum.Aceptar);
            CreateButton(1, gsLanguaje.GetLanguajeString("Cancelar"), gsWindowPassword.ButtonKindEnum.Cancelar);
        }

        /// <summary>
        /// The Name set here is what gsMessageDialog_Click switches on, so the names and the case
        /// labels must match. Each button is set up on the canvas between BeginInit and EndInit.
        /// </summary>
        private void CreateButton(int i, string thecaption, gsWindowPassword.ButtonKindEnum ButtonKind)
        {
            TheButtons.Add(new gsEditButton());
            switch (ButtonKind)
            {
                case gsWindowPassword.ButtonKindEnum.Aceptar:
                    TheButtons[TheButtons.Count -1].Name = "Aceptar";
                    break;
                case gsWindowPassword.ButtonKindEnum.Cancelar:
                    TheButtons[TheButtons.Count -1].Name = "Cancelar";
                    break;

            }

            TheButtons[TheButtons.Count - 1].BeginInit();
            TheButtons[TheButtons.Count - 1].Parent = _ContentCanvas;
            TheButtons[TheButtons.Count - 1].OnButtonClick += new gsEditButton.ButtonClickHandler(gsMessageDialog_Click);
            TheButtons[TheButtons.Count - 1].ButtonText = thecaption;
            TheButtons[TheButtons.Count - 1].EndInit();
        }

        /// <summary>
        /// Spreads the buttons evenly along the bottom, 5 units above the edge. The free width is
        /// split into NumButtons + 1 equal gaps. For example, a width of 400 with two 100-wide
        /// buttons gives gaps of 66.7. The first button's left edge is then at 66.7 and the second
        /// at 2 × 66.7 + 100 = 233.3.
        /// </summary>
        private void MoveButtons()
        {
            for (int i = 0; i < TheButtons.Count;i++ )
            {
                TheButtons[i].SetValue(Canvas.TopProperty, InnerSize.Height - TheButtons[i].Height - 5);
                TheButtons[i].SetValue(Canvas.LeftProperty, (InnerSize.Width - (TheButtons[i].Width * NumButtons)) / (NumButtons + 1) * (i + 1) + (TheButtons[i].Width * i));
            }
        }

        public enum ButtonKindEnum { Aceptar, Cancelar };

        /// <summary>
        /// Returning true lets the window close. With more than one subscriber, only the last
        /// handler's return value counts.
        /// </summary>
        public delegate bool gsMessageDialogClick(object sender, ButtonKindEnum ButtonKind, string Password);
        public event gsMessageDialogClick MessageDialogClick;

        /// <summary>
        /// Both buttons are disabled while the handler runs and enabled again afterwards. With no
        /// subscriber, cbret stays false and the window never closes from these buttons.
        /// </summary>
        private void gsMessageDialog_Click(object sender)
        {
            bool cbret = false;
            int i;
            for (i = 0; i < TheButtons.Count; i++) { TheButtons[i].IsEnabled = false; }

            switch (((gsEditButton)sender).Name)
            {
                case "Aceptar":
                    if (MessageDialogClick != null) { cbret=MessageDialogClick(this,ButtonKindEnum.Aceptar,_ContentPassword.GetPassword()); }
                    if (cbret)
                    {
                        RunDownAnnimation();
                        DialogResult = true;
                        Close();
                    }
                    break;
                case "Cancelar":
                    // Cancel always passes an empty password.
                    if (MessageDialogClick != null) { cbret=MessageDialogClick(this, ButtonKindEnum.Cancelar,""); }
                    if (cbret)
                    {
                        RunDownAnnimation();
                        DialogResult = false;
                        Close();
                    }
                    break;
 
            }
             
            for (i = 0; i < TheButtons.Count; i++) { TheButtons[i].IsEnabled = true; }
        }

        public virtual void Run()
        {
        }

    }
}
