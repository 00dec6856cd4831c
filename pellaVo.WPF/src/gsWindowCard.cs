/*
 * Builds a modal card window on gsBaseWindowV4. Its header holds a title label, a separator bar, a
 * small per-kind icon and a large logo, and its footer holds an accept button, a cancel button and
 * a toggle for the shared on-screen keyboard. InitializeLayout creates the controls and then calls
 * LoadMessageButtons. InitializeStyle must come after it: it picks colours, icon and title from
 * Kind and the application theme, places everything relative to InnerSize and calls MoveButtons.
 * The footer buttons and ForceClose both route the choice through WindowCardClick, and the card
 * closes only when a subscriber returns true, with DialogResult true for accept and false for
 * cancel. A confirmed close also removes the keyboard subscription that keeps the toggle and
 * gsCore.gsPVK in step.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using pellaVo.WPF.Properties;

namespace pellaVo.WPF
{
    public class gsWindowCard : gsBaseWindowV4
    {
        /// <summary>
        /// Number of the Card buttons
        /// </summary>
        protected int NumButtons;

        /// <summary>
        /// List of mini buttons into the Message Dialog
        /// </summary>
        public List<gsEditButton> TheButtons;
        /// <summary>
        /// Round toggle centred along the bottom edge whose ItemActive mirrors
        /// gsCore.gsPVK.Activated. It is created in LoadMessageButtons, so it stays null until
        /// InitializeLayout has run with ComponentInitialized set.
        /// </summary>
        public gsGridViewItemCommand _ContentButtonKeyboard;
        
        /// <summary>
        /// Signature of WindowCardClick subscribers. The returned bool decides the outcome: true
        /// lets the card close, and false keeps it open with its buttons enabled again.
        /// </summary>
        public delegate bool gsWindowCardClick(object sender, ButtonKindEnum ButtonKind);
        
        /// <summary>
        /// Each Window card button kind
        /// </summary>
        public enum ButtonKindEnum
        {
            /// <summary>
            /// Accept button
            /// </summary>
            Aceptar = 0,
            /// <summary>
            /// Cancel Button
            /// </summary>
            Cancelar,
        }

        #region Variables

        /// <summary>
        /// Variable for Kind of the form
        /// </summary>
        protected gsEnum.CardKind kind;                        // Modo del componente

        /// <summary>
        /// Variable for the caption of the form
        /// </summary>
        protected string caption;                            // Elemento Caption

        /// <summary>
        /// Variable for the message of the form
        /// </summary>
        protected string message;

        /// <summary>
        /// Variable for the stack trace of the error form
        /// </summary>
        protected string stackTrace;

        /// <summary>
        /// IHM Controls
        /// </summary>
        ////////////////////////////////////////////////////////////
        /// 1) Label de Titulo o Caption                         ///
        /// 2) Imagen: Icono normal para mostrar la ventana      ///
        /// 3) Rectangulo de separacion                          ///
        /// 4) Imagen flotante, situado debajo del Icono normal  ///
        ////////////////////////////////////////////////////////////
        protected Label _ContentCaption;
        /// <summary>
        /// Large logo at the top right. InitializeLayout chooses its image from gsCore._Server and
        /// gsCore._Version.
        /// </summary>
        protected Image _ContentIcon;
        /// <summary>
        /// Bar under the caption, 2 units high, whose Fill depends on Kind.
        /// </summary>
        protected Rectangle _ContentSeparator;
        /// <summary>
        /// Small icon at the top left. Its image depends on Kind and is assigned in
        /// InitializeStyle, not when the control is created.
        /// </summary>
        protected Image _ContentIcon1;

        #endregion

        #region Properties

        /// <summary>
        /// Get and Set for <see cref="CardKind" />
        /// </summary>
        public gsEnum.CardKind Kind
        {
            get { return kind; }
            // Setting Kind only stores the value. Nothing here restyles the card, so the look
            // changes only when InitializeStyle runs again.
            set { kind = value; }
        }

        /// <summary>
        /// Get and Set for <see cref="Caption" />
        /// </summary>
        public string Caption
        {
            get { return caption; }
            set
            {
                // Before InitializeLayout creates the label, only the field changes, and
                // InitializeStyle copies it in later for the kinds that show Caption. Afterwards
                // the label updates at once, which also replaces the fixed title shown by the
                // Custom, None and Directory kinds.
                caption = value;
                if (_ContentCaption != null) _ContentCaption.Content = Caption;
            }
        }

        /// <summary>
        /// Get and Set for <see cref="Message" />
        /// </summary>
        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        /// <summary>
        /// Get and Set for <see cref="StackTrace" />
        /// </summary>
        public string StackTrace
        {
            get { return stackTrace; }
            set { stackTrace = value; }
        }

        /// <summary>
        /// Get and Set for <see cref="PhisicalCanvas" />
        /// </summary>
        public Canvas PhisicalCanvas
        {
            // Read-only access to the base window's _ContentCanvas, on which every control of this
            // card is placed.
            get { return _ContentCanvas; }
        }

        #endregion

        #region Constructores

        /// <summary>
        /// Constructor
        /// </summary>
        public gsWindowCard()
        {
            // Every other constructor chains here, so Kind starts as Edit unless the four-argument
            // constructor replaces it.
            Kind = gsEnum.CardKind.Edit;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_TheCallerForm">Form who calls the card</param>
        public gsWindowCard(object _TheCallerForm)
            : this()
        {
            // The cast throws InvalidCastException when the caller is not a Window, while null
            // passes through as a null owner.
            TheCallerWindow = (Window)_TheCallerForm;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="msgWidth">Card width</param>
        /// <param name="msgHeight">Card Height</param>
        public gsWindowCard(int msgWidth, int msgHeight)
            : this()
        {
            // The sizes go into the base fields windowWidth and windowHeight. The card's controls
            // are later placed from InnerSize rather than from these numbers directly.
            windowWidth = msgWidth;
            windowHeight = msgHeight;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_TheCallerForm">Calling form</param>
        /// <param name="msgWidth">Card width</param>
        /// <param name="msgHeight">Card Height</param>
        public gsWindowCard(object _TheCallerForm, int msgWidth, int msgHeight)
            : this()
        {
            TheCallerWindow = (Window)_TheCallerForm;
            windowWidth = msgWidth;
            windowHeight = msgHeight;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_TheCallerForm">Calling form</param>
        /// <param name="msgWidth">Card width</param>
        /// <param name="msgHeight">Card Height</param>
        /// <param name="fMK">Card Kind</param>
        public gsWindowCard(object _TheCallerForm, int msgWidth, int msgHeight, gsEnum.CardKind fMK)
            : this()
        {
            TheCallerWindow = (Window)_TheCallerForm;
            windowWidth = msgWidth;
            windowHeight = msgHeight;
            // Kind is assigned after this() has run, so it overrides the Edit default.
            Kind = fMK;
        }

        #endregion

        #region Funciones Internas

        /// <summary>
        /// Inicialize all the Controls for the  <see cref="gsWindowCard" />
        /// </summary>
        protected override void InitializeLayout()
        {
            // Nothing is created until ComponentInitialized is true. InitializeStyle checks the
            // same flag and relies on the controls made here.
            if (!ComponentInitialized) return;

            // The base layout runs first and the card's children are added after it. In a Canvas,
            // later children draw above earlier ones, so the caption and separator lie over both
            // images where they overlap.
            base.InitializeLayout();

            _ContentIcon = new Image();
            // HighQuality scaling keeps the logo smooth when it is drawn at a size other than the
            // bitmap's own.
            RenderOptions.SetBitmapScalingMode(_ContentIcon, BitmapScalingMode.HighQuality);
            // A combination not listed here, such as _Server 0 with a _Version other than 0 or 1,
            // leaves Source unset and the logo blank.
            switch (gsCore._Server)
            {
                case 0:
                    {
                        switch (gsCore._Version)
                        {
                            case 0:
                                {
                                    _ContentIcon.Source = gsResourceManager.getResourceBitmapSourceByBitmap(Properties.Resources.LogotipoPrincipal100);
                                }
                                break;
                            case 1:
                                {
                                    _ContentIcon.Source = gsResourceManager.getResourceBitmapSourceByBitmap(Properties.Resources.LogotipoPrincipal100_P);
                                }
                                break;
                        }
                    }
                    break;
                case 1:
                    {
                        _ContentIcon.Source = gsResourceManager.getResourceBitmapSourceByBitmap(Properties.Resources.LogotipoPrincipal100_S);
                    }
                    break;

            }
            _ContentCanvas.Children.Add(_ContentIcon);

            // Added with no image for now, because InitializeStyle assigns its picture per Kind.
            _ContentIcon1 = new Image();
            RenderOptions.SetBitmapScalingMode(_ContentIcon1, BitmapScalingMode.HighQuality);
            _ContentCanvas.Children.Add(_ContentIcon1);

            _ContentCaption = new Label();
            // Right alignment with zero padding makes the title end flush with the label's right
            // edge. InitializeStyle places that edge 5 units in from the inner right side.
            _ContentCaption.HorizontalContentAlignment = HorizontalAlignment.Right;
            _ContentCaption.Padding = new Thickness(0);
            _ContentCanvas.Children.Add(_ContentCaption);

            _ContentSeparator = new Rectangle();
            _ContentCanvas.Children.Add(_ContentSeparator);

            // Buttons and the keyboard toggle are created last, after every header control is on
            // the canvas.
            LoadMessageButtons();
        }

        /// <summary>
        /// Inicialize the styles for the <see cref="gsWindowCard" />
        /// </summary>
        protected override void InitializeStyle()
        {
            // All styling and positioning sits inside this check and a catch that discards any
            // exception. A null control or any other failure stops the styling at that point, and
            // the caller sees no error.
            if (ComponentInitialized)
            {
                try
                {
                    // Kind selects the small icon, background gradient, separator and border
                    // colours, and title. Unbound, Insert, Edit, Device and Puestos show Caption
                    // and take their stops from the theme, while Custom, None and Directory use
                    // fixed colours and a localized fixed title. Any other Kind changes none of
                    // these.
                    switch (Kind)
                    {
                        case gsEnum.CardKind.Unbound:
                            {
                                gsResourceManager.AssignImage(_ContentIcon1, gsCore.BitmapUnbound);
                                LinearGradientBrush linearGradientBrush = new LinearGradientBrush();

                                // Only the Blue and Gray themes add stops. Under any other theme
                                // the brush has no gradient stops and paints nothing.
                                switch (gsCore.ApplicationTheme)
                                {
                                    case gsCore.ApplicationThemeEnum.Blue:
                                        {
                                            linearGradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(115, 136, 175), 0.0));
                                            linearGradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(51, 70, 100), 1.0));
                                        }
                                        break;
                                    case gsCore.ApplicationThemeEnum.Gray:
                                        {
                                            linearGradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(134, 147, 171), 0.0));
                                            linearGradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(108, 119, 139), 1.0));
                                        }
                                        break;
                                }
                                    
                                // The angle stays at its default of 0, so the gradient is not
                                // turned. The 0.5, 0.5 centre is in the brush's relative space, so
                                // any angle set on this transform would turn the gradient about
                                // its middle.
                                RotateTransform transform = new RotateTransform();
                                transform.CenterX = 0.5;
                                transform.CenterY = 0.5;
                                linearGradientBrush.RelativeTransform = transform;

                                // elementBackground and elementBorderBrush belong to the base
                                // window. They are assigned here, before base.InitializeStyle runs
                                // further down.
                                elementBackground = linearGradientBrush;

                                _ContentSeparator.Fill = new SolidColorBrush(Colors.White);
                                elementBorderBrush = new SolidColorBrush(Colors.White);

                                _ContentCaption.Foreground = new SolidColorBrush(Colors.White);
                                _ContentCaption.FontStyle = System.Windows.FontStyles.Normal;
                                _ContentCaption.FontWeight = System.Windows.FontWeights.Bold;
                                _ContentCaption.FontSize = 14;
                                // The label takes the current Caption here, so a caption set
                                // before the layout existed appears at this point.
                                _ContentCaption.Content = Caption;
                            }
                            break;
                        // Identical to Unbound except for the icon.
                        case gsEnum.CardKind.Insert:
                            {
                                gsResourceManager.AssignImage(_ContentIcon1, gsCore.Card_Add);
                                LinearGradientBrush linearGradientBrush = new LinearGradientBrush();

                                switch (gsCore.ApplicationTheme)
                                {
                                    case gsCore.ApplicationThemeEnum.Blue:
                                        {
                                            linearGradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(115, 136, 175), 0.0));
                                            linearGradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(51, 70, 100), 1.0));
                                        }
                                        break;
                                    case gsCore.ApplicationThemeEnum.Gray:
                                        {
                                            linearGradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(134, 147, 171), 0.0));
                                            linearGradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(108, 119, 139), 1.0));
                                        }
                                        break;
                                }

                                RotateTransform transform = new RotateTransform();
                                transform.CenterX = 0.5;
                                transform.CenterY = 0.5;
                                linearGradientBrush.RelativeTransform = transform;

                                elementBackground = linearGradientBrush;

                                _ContentSeparator.Fill = new SolidColorBrush(Colors.White);
                                elementBorderBrush = new SolidColorBrush(Colors.White);

                                _ContentCaption.Foreground = new SolidColorBrush(Colors.White);
                                _ContentCaption.FontStyle = System.Windows.FontStyles.Normal;
                                _ContentCaption.FontWeight = System.Windows.FontWeights.Bold;
                                _ContentCaption.FontSize = 14;
                                _ContentCaption.Content = Caption;
                            }
                            break;
                        // Follows the Unbound steps but uses the edit icon and a green pair of
                        // stops for each theme.
                        case gsEnum.CardKind.Edit:
                            {
                                gsResourceManager.AssignImage(_ContentIcon1, gsCore.Card_Edit);
                                LinearGradientBrush linearGradientBrush = new LinearGradientBrush();

                                switch (gsCore.ApplicationTheme)
                                {
                                    case gsCore.ApplicationThemeEnum.Blue:
                                        {
                                            linearGradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(103, 169, 122), 0.0));
                                            linearGradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(71, 116, 73), 1.0));
                                        }
                                        break;
                                    case gsCore.ApplicationThemeEnum.Gray:
                                        {
                                            linearGradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(132, 167, 142), 0.0));
                                            linearGradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(114, 143, 120), 1.0));
                                        }
                                        break;
                                }

                                RotateTransform transform = new RotateTransform();
                                transform.CenterX = 0.5;
                                transform.CenterY = 0.5;
                                linearGradientBrush.RelativeTransform = transform;

                                elementBackground = linearGradientBrush;

                                _ContentSeparator.Fill = new SolidColorBrush(Colors.White);
                                elementBorderBrush = new SolidColorBrush(Colors.White);

                                _ContentCaption.Foreground = new SolidColorBrush(Colors.White);
                                _ContentCaption.FontStyle = System.Windows.FontStyles.Normal;
                                _ContentCaption.FontWeight = System.Windows.FontWeights.Bold;
                                _ContentCaption.FontSize = 14;
                                _ContentCaption.Content = Caption;
                            }
                            break;
                        // Custom ignores both the theme and Caption. The colours are fixed and the
                        // title comes from gsLanguaje by a fixed key.
                        case gsEnum.CardKind.Custom:
                            {
                                gsResourceManager.AssignImage(_ContentIcon1, gsCore.Card_Custom);
                                LinearGradientBrush linearGradientBrush = new LinearGradientBrush();
                                linearGradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(255, 168, 168), 0.0));
                                linearGradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(255, 90, 90), 1.0));
                                RotateTransform transform = new RotateTransform();
                                transform.CenterX = 0.5;
                                transform.CenterY = 0.5;
                                linearGradientBrush.RelativeTransform = transform;

                                elementBackground = linearGradientBrush;

                                _ContentSeparator.Fill = new SolidColorBrush(Color.FromRgb(255, 60, 60));
                                elementBorderBrush = new SolidColorBrush(Color.FromRgb(255, 60, 60));

                                _ContentCaption.Foreground = new SolidColorBrush(Colors.Maroon);
                                _ContentCaption.FontStyle = System.Windows.FontStyles.Normal;
                                _ContentCaption.FontWeight = System.Windows.FontWeights.Bold;
                                _ContentCaption.FontSize = 14;
                                _ContentCaption.Content = gsLanguaje.GetLanguajeString("Fallo en el programa");
                            }
                            break;
                        // Like Custom, with fixed light colours, a navy separator and title, a
                        // separate border colour and its own localized title.
                        case gsEnum.CardKind.None:
                            {
                                gsResourceManager.AssignImage(_ContentIcon1, gsCore.Card_None);
                                LinearGradientBrush linearGradientBrush = new LinearGradientBrush();
                                linearGradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(204, 239, 255), 0.0));
                                linearGradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(140, 219, 255), 1.0));
                                RotateTransform transform = new RotateTransform();
                                transform.CenterX = 0.5;
                                transform.CenterY = 0.5;
                                linearGradientBrush.RelativeTransform = transform;

                                elementBackground = linearGradientBrush;

                                _ContentSeparator.Fill = new SolidColorBrush(Colors.Navy);
                                elementBorderBrush = new SolidColorBrush(Color.FromRgb(62, 146, 217));

                                _ContentCaption.Foreground = new SolidColorBrush(Colors.Navy);
                                _ContentCaption.FontStyle = System.Windows.FontStyles.Normal;
                                _ContentCaption.FontWeight = System.Windows.FontWeights.Bold;
                                _ContentCaption.FontSize = 14;
                                _ContentCaption.Content = gsLanguaje.GetLanguajeString("Información al usuario");
                            }
                            break;
                        // Same pattern as None and Custom, with a dark fixed gradient, a white
                        // separator, its own border colour and a localized title.
                        case gsEnum.CardKind.Directory:
                            {
                                gsResourceManager.AssignImage(_ContentIcon1, gsCore.Card_Directory);
                                LinearGradientBrush linearGradientBrush = new LinearGradientBrush();
                                linearGradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(55, 78, 114), 0.0));
                                linearGradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(41, 55, 75), 1.0));
                                RotateTransform transform = new RotateTransform();
                                transform.CenterX = 0.5;
                                transform.CenterY = 0.5;
                                linearGradientBrush.RelativeTransform = transform;

                                elementBackground = linearGradientBrush;

                                _ContentSeparator.Fill = new SolidColorBrush(Colors.White);
                                elementBorderBrush = new SolidColorBrush(Color.FromRgb(245, 130, 32));

                                _ContentCaption.Foreground = new SolidColorBrush(Colors.White);
                                _ContentCaption.FontStyle = System.Windows.FontStyles.Normal;
                                _ContentCaption.FontWeight = System.Windows.FontWeights.Bold;
                                _ContentCaption.FontSize = 14;
                                _ContentCaption.Content = gsLanguaje.GetLanguajeString("Seleccione un archivo");
                            }
                            break;
                        // Device and Puestos repeat the Unbound styling with their own icons.
                        case gsEnum.CardKind.Device:
                            {
                                gsResourceManager.AssignImage(_ContentIcon1, gsCore.Card_Device);
                                LinearGradientBrush linearGradientBrush = new LinearGradientBrush();

                                switch (gsCore.ApplicationTheme)
                                {
                                    case gsCore.ApplicationThemeEnum.Blue:
                                        {
                                            linearGradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(115, 136, 175), 0.0));
                                            linearGradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(51, 70, 100), 1.0));
                                        }
                                        break;
                                    case gsCore.ApplicationThemeEnum.Gray:
                                        {
                                            linearGradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(134, 147, 171), 0.0));
                                            linearGradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(108, 119, 139), 1.0));
                                        }
                                        break;
                                }

                                RotateTransform transform = new RotateTransform();
                                transform.CenterX = 0.5;
                                transform.CenterY = 0.5;
                                linearGradientBrush.RelativeTransform = transform;

                                elementBackground = linearGradientBrush;

                                _ContentSeparator.Fill = new SolidColorBrush(Colors.White);
                                elementBorderBrush = new SolidColorBrush(Colors.White);

                                _ContentCaption.Foreground = new SolidColorBrush(Colors.White);
                                _ContentCaption.FontStyle = System.Windows.FontStyles.Normal;
                                _ContentCaption.FontWeight = System.Windows.FontWeights.Bold;
                                _ContentCaption.FontSize = 14;
                                _ContentCaption.Content = Caption;
                            }
                            break;
                        case gsEnum.CardKind.Puestos:
                            {
                                gsResourceManager.AssignImage(_ContentIcon1, gsCore.Puestos);

                                LinearGradientBrush linearGradientBrush = new LinearGradientBrush();

                                switch (gsCore.ApplicationTheme)
                                {
                                    case gsCore.ApplicationThemeEnum.Blue:
                                        {
                                            linearGradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(115, 136, 175), 0.0));
                                            linearGradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(51, 70, 100), 1.0));
                                        }
                                        break;
                                    case gsCore.ApplicationThemeEnum.Gray:
                                        {
                                            linearGradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(134, 147, 171), 0.0));
                                            linearGradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(108, 119, 139), 1.0));
                                        }
                                        break;
                                }

                                RotateTransform transform = new RotateTransform();
                                transform.CenterX = 0.5;
                                transform.CenterY = 0.5;
                                linearGradientBrush.RelativeTransform = transform;

                                elementBackground = linearGradientBrush;

                                _ContentSeparator.Fill = new SolidColorBrush(Colors.White);
                                elementBorderBrush = new SolidColorBrush(Colors.White);

                                _ContentCaption.Foreground = new SolidColorBrush(Colors.White);
                                _ContentCaption.FontStyle = System.Windows.FontStyles.Normal;
                                _ContentCaption.FontWeight = System.Windows.FontWeights.Bold;
                                _ContentCaption.FontSize = 14;
                                _ContentCaption.Content = Caption;
                            }
                            break;
                    }

                    // The base style step runs after the kind-specific brushes are set and before
                    // any control is placed. Every placement below reads InnerSize after that
                    // step.
                    base.InitializeStyle();

                    // Caption de la ventana Mensaje
                    PosicionaLeftTop(_ContentCaption, 5, 30);
                    // Left 5 and width InnerSize.Width - 10 leave a 5-unit margin on both sides.
                    // With an inner width of 400, the label spans 5 to 395.
                    _ContentCaption.Width = InnerSize.Width - 10;

                    // Rectangulo de la ventana Mensaje
                    PosicionaLeftTop(_ContentSeparator, 5, 50);
                    // The separator sits at top 50, 20 units below the caption's top, and spans
                    // the same range from 5 to Width - 5.
                    _ContentSeparator.Width = InnerSize.Width - 10;
                    // Further down, the logo's left is InnerSize.Width - 100 - 5, leaving 100
                    // units plus a 5-unit margin at the right edge. With an inner width of 400 it
                    // starts at 295. The buttons are moved last because MoveButtons also reads
                    // InnerSize.
                    _ContentSeparator.Height = 2;

                    // Icono normal de la ventana Mensaje
                    PosicionaLeftTop(_ContentIcon1, 5, 4);

                    // Icono grande de la ventana Mensaje
                    PosicionaLeftTop(_ContentIcon, InnerSize.Width - 100 - 5, 15);

                    // Mueve los Botones
                    MoveButtons();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Load and all the mini buttons of the card
        /// </summary>
        protected virtual void LoadMessageButtons()
        {
            // Each call starts a new list. NumButtons must equal the number of buttons created,
            // because MoveButtons divides the free width by NumButtons + 1.
            TheButtons = new List<gsEditButton>();

            NumButtons = 2;

            // Only the shown label is localized. The Name that CreateButton sets from the kind
            // stays fixed, and gsMessageDialog_Click dispatches on that Name. The click and close
            // paths use TheButtons[0] and TheButtons[1], so an override must still create at least
            // two buttons.
            CreateButton(0, gsLanguaje.GetLanguajeString("Aceptar"), ButtonKindEnum.Aceptar);
            CreateButton(1, gsLanguaje.GetLanguajeString("Cancelar"), ButtonKindEnum.Cancelar);

            // Properties are set between BeginInit and EndInit, the WPF initialization pair.
            // Transparent brushes, zero borders and a null ItemText leave only the keyboard image
            // visible.
            _ContentButtonKeyboard = new gsGridViewItemCommand();
            _ContentButtonKeyboard.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_OnButtonsGridItemsClick);
            _ContentButtonKeyboard.BeginInit();
            _ContentButtonKeyboard.Width = 40;
            _ContentButtonKeyboard.Height = 40;
            _ContentButtonKeyboard.ItemSelected = true;
            _ContentButtonKeyboard.ElementBackground = new SolidColorBrush(Colors.Transparent);
            _ContentButtonKeyboard.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
            _ContentButtonKeyboard.ElementBorderCornerRadius = new CornerRadius(0);
            _ContentButtonKeyboard.ElementBorderPadding = new Thickness(0);
            _ContentButtonKeyboard.ElementBorderThickness = new Thickness(0);
            _ContentButtonKeyboard.ElementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
            _ContentButtonKeyboard.ElementButtonTextBackground.Opacity = 1.0;
            _ContentButtonKeyboard.ItemCodigo = "0";
            _ContentButtonKeyboard.ItemImage = gsCore.Command_Keyboard;
            _ContentButtonKeyboard.ItemText = null;
            _ContentButtonKeyboard.GridViewMode = gsEnum.ButtonsGridModeEnum.Normal;
            _ContentButtonKeyboard.EndInit();
            _ContentCanvas.Children.Add(_ContentButtonKeyboard);

            // The toggle starts in the keyboard's current state and then follows it through the
            // event. The shared gsCore.gsPVK keeps this handler, and with it the card, until a
            // confirmed close removes it.
            _ContentButtonKeyboard.ItemActive = gsCore.gsPVK.Activated;
            gsCore.gsPVK.OnKeyboardActivatedChanged += new gsPopupVirtualKeyboard.KeyboardActivatedChangedHandler(_OnKeyboardActivatedChanged);
        }

        // Handler de evento: Cambio en modo de uso del teclado en pantalla
        private void _OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            // A click flips the toggle and the shared keyboard's Activated flag together, without
            // reading ButtonCodigo. If setting Activated raises OnKeyboardActivatedChanged,
            // _OnKeyboardActivatedChanged finds the states already equal and leaves the toggle
            // alone.
            if (_ContentButtonKeyboard.ItemActive)
            {
                _ContentButtonKeyboard.ItemActive = false;
                gsCore.gsPVK.Activated = false;
            }
            else
            {
                _ContentButtonKeyboard.ItemActive = true;
                gsCore.gsPVK.Activated = true;
            }
        }

        // Handler de evento: Evento generado por el teclado en pantalla
        private void _OnKeyboardActivatedChanged(bool activated)
        {
            // ItemActive is set only when it differs from the keyboard. A change that this card's
            // own toggle started therefore does nothing here.
            if (_ContentButtonKeyboard.ItemActive != activated)
                _ContentButtonKeyboard.ItemActive = activated;
        }

        /// <summary>
        /// Create each of the puch card buttons
        /// </summary>
        /// <param name="i"></param>
        /// <param name="thecaption"></param>
        /// <param name="ButtonKind"></param>
        protected void CreateButton(int i, string thecaption, ButtonKindEnum ButtonKind)
        {
            // The new button is always the last element, so each step below addresses it as
            // TheButtons[TheButtons.Count - 1]. Its position is computed later in MoveButtons from
            // its index in the list.
            TheButtons.Add(new gsEditButton());

            // gsMessageDialog_Click switches on Name, so Name is always "Aceptar" or "Cancelar"
            // whatever text the button displays.
            switch (ButtonKind)
            {
                case ButtonKindEnum.Aceptar:
                    {
                        TheButtons[TheButtons.Count - 1].Name = "Aceptar";
                    }
                    break;
                case ButtonKindEnum.Cancelar:
                    {
                        TheButtons[TheButtons.Count - 1].Name = "Cancelar";
                    }
                    break;
            }

            TheButtons[TheButtons.Count - 1].BeginInit();

            // The button receives _ContentCanvas through its own Parent property instead of being
            // added to Children here.
            TheButtons[TheButtons.Count - 1].Parent = _ContentCanvas;

            TheButtons[TheButtons.Count - 1].ButtonText = thecaption;
            // Every button shares this one handler, which tells them apart by Name.
            TheButtons[TheButtons.Count - 1].OnButtonClick += gsMessageDialog_Click;

            TheButtons[TheButtons.Count - 1].EndInit();
        }

        /// <summary>
        /// Move the buttons into the Card
        /// </summary>
        private void MoveButtons()
        {
            // Buttons sit 5 units above the inner bottom, with equal gaps at both ends and between
            // them. gap = (InnerSize.Width - Width * NumButtons) / (NumButtons + 1), and left =
            // gap * (i + 1) + Width * i. For example, with width 400, buttons 100 wide and
            // NumButtons 2, the gap is 200 / 3 ≈ 66.7. Button 0 then starts at 66.7 and button 1
            // at 133.3 + 100 = 233.3. Each button's own Width goes into the formula, so even
            // spacing assumes equal widths.
            for (int i = 0; i < TheButtons.Count; i++)
            {
                TheButtons[i].SetValue(Canvas.TopProperty, (double)(InnerSize.Height - TheButtons[i].Height - 5));
                TheButtons[i].SetValue(Canvas.LeftProperty, (double)((((InnerSize.Width - (TheButtons[i].Width * NumButtons)) / (NumButtons + 1)) * (i + 1)) + (TheButtons[i].Width * i)));
            }

            // The 40-unit toggle is centred horizontally: for width 400 its left is 200 - 20 =
            // 180, in the middle gap of the example above. It sits 8 units above the bottom rather
            // than 5.
            _ContentButtonKeyboard.SetValue(Canvas.TopProperty, (double)(InnerSize.Height - _ContentButtonKeyboard.Height - 8));
            _ContentButtonKeyboard.SetValue(Canvas.LeftProperty, (double)((InnerSize.Width / 2) - (_ContentButtonKeyboard.Width / 2)));

        }

        /// <summary>
        /// Create an event to send a info for choose one from card buttons
        /// </summary>
        public event gsWindowCardClick WindowCardClick;

        /// <summary>
        /// On window click Event handler
        /// </summary>
        /// <param name="accion">Action to perform</param>
        /// <returns>true if ok, false if not</returns>
        protected bool OnWindowCardClick(ButtonKindEnum accion)
        {
            // With no subscriber the result is false, so nothing may close. With several
            // subscribers, a multicast delegate returns only the last one's answer. The click and
            // close methods below invoke the event directly under the same rule.
            return (WindowCardClick != null) && WindowCardClick(this, accion);
        }

        /// <summary>
        /// Card button click Event Handler
        /// </summary>
        /// <param name="sender">Sender button</param>
        protected virtual void gsMessageDialog_Click(object sender)
        {
            // Both buttons are disabled while a subscriber decides, so they can't be clicked
            // during that call. They are re-enabled at the end whether or not the card closed.
            bool btnOK = false;
            TheButtons[0].IsEnabled = false;
            TheButtons[1].IsEnabled = false;

            // The cast requires the sender to be a gsEditButton. A Name other than the two known
            // ones matches no case and only re-enables the buttons.
            switch (((gsEditButton)sender).Name)
            {
                case "Aceptar":
                    {
                        if (WindowCardClick != null) btnOK = WindowCardClick(this, ButtonKindEnum.Aceptar);
                        if (btnOK)
                        {
                            // On approval, the closing animation starts and the keyboard
                            // subscription is removed. A new delegate for the same method and
                            // instance compares equal, so the -= finds the one added in
                            // LoadMessageButtons. DialogResult then becomes true and the window
                            // closes. Setting DialogResult works only when the card was opened
                            // with ShowDialog.
                            RunDownAnnimation();
                            gsCore.gsPVK.OnKeyboardActivatedChanged -= new gsPopupVirtualKeyboard.KeyboardActivatedChangedHandler(_OnKeyboardActivatedChanged);
                            DialogResult = true;
                            Close();
                        }
                    }
                    break;
                case "Cancelar":
                    {
                        // Cancel takes the same path with DialogResult false. A subscriber that
                        // returns false keeps the card open even for cancel.
                        if (WindowCardClick != null) btnOK = WindowCardClick(this, ButtonKindEnum.Cancelar);
                        if (btnOK)
                        {
                            RunDownAnnimation();
                            gsCore.gsPVK.OnKeyboardActivatedChanged -= new gsPopupVirtualKeyboard.KeyboardActivatedChangedHandler(_OnKeyboardActivatedChanged);
                            DialogResult = false;
                            Close();
                        }
                    }
                    break;
            }

            // Also reached after Close, so the buttons are re-enabled on a closed window as well.
            TheButtons[0].IsEnabled = true;
            TheButtons[1].IsEnabled = true;
        }

        /// <summary>
        /// To close the message card and get info about in what way wants to be closed: Accept or Cancel
        /// </summary>
        /// <param name="Modo"></param>
        public virtual void ForceClose(bool Modo)
        {
            // Lets code outside the buttons start the same decision: true acts like accept and
            // false like cancel. Subscribers can still refuse, and then the card stays open. This
            // path does not depend on any button's Name.
            const bool ACEPTAR = true;
            const bool CANCELAR = false;
            bool btnOK = false;
            TheButtons[0].IsEnabled = false;
            TheButtons[1].IsEnabled = false;

            if (Modo == CANCELAR)
            {
                if (WindowCardClick != null) btnOK = WindowCardClick(this, ButtonKindEnum.Cancelar);
                if (btnOK)
                {
                    RunDownAnnimation();
                    gsCore.gsPVK.OnKeyboardActivatedChanged -= new gsPopupVirtualKeyboard.KeyboardActivatedChangedHandler(_OnKeyboardActivatedChanged);
                    DialogResult = false;
                    Close();
                }
            }
            else if (Modo == ACEPTAR)
            {
                if (WindowCardClick != null) btnOK = WindowCardClick(this, ButtonKindEnum.Aceptar);
                if (btnOK)
                {
                    RunDownAnnimation();
                    gsCore.gsPVK.OnKeyboardActivatedChanged -= new gsPopupVirtualKeyboard.KeyboardActivatedChangedHandler(_OnKeyboardActivatedChanged);
                    DialogResult = true;
                    Close();
                }
            }

            TheButtons[0].IsEnabled = true;
            TheButtons[1].IsEnabled = true;
        }

        /// <summary>
        /// Virtual Function for Running the window card
        /// </summary>
        public virtual void Run()
        {
        }

        #endregion

        #region GoTo

        /// <summary>
        /// Focusing waits for the window's Loaded event. The element must be a gsEditText, or the
        /// cast in the handler throws. Each call adds another handler, and every handler focuses
        /// the element stored by the latest call. A call made after Loaded has fired takes effect
        /// only if Loaded is raised again.
        /// </summary>
        public void ForceFocus(object element)
        {
            ELEMENTO = element;
            Loaded += new RoutedEventHandler(gsWindowCard_Loaded);
        }

        /// <summary>
        /// Element to focus, written by ForceFocus and read only in gsWindowCard_Loaded. When it is
        /// null, nothing gets focus.
        /// </summary>
        private object ELEMENTO;
        private void gsWindowCard_Loaded(object sender, RoutedEventArgs e)
        {
            if(ELEMENTO != null) ((gsEditText)ELEMENTO).SetFocus();
        }

        #endregion
    }
}
