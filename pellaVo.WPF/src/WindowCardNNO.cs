/*
 * Two WPF pieces: a device card for NNO devices and a popup that shows a message with an optional
 * icon. The card gets its device in the constructor. Its serial-panel test button hands that
 * device to Nano.Device, opens the serial link, reads system info into a buffer and shows it in a
 * modal message while the device's visible mode is on. The popup keeps its text and icon resource
 * in fields. Its layout and style overrides add the label and image to the content canvas, size
 * them and centre the popup on the screen, and the property setters update those controls
 * afterwards.
 */
using System.Windows.Controls;
using System.IO.Ports;
using System.Windows.Media;
using System.Windows;
using pellaVo;
using pellaVo.Devices;
using pellaVo.Nano;

namespace pellaVo.WPF
{
    /// <summary>
    /// Device card that ties the generic card to an NNO device; each constructor sets DeviceKind to
    /// NNO and makes sure TheDevice is set.
    /// </summary>
    public class gsWindowCardDeviceNNO : gsWindowCardDeviceGeneric
    {
        public gsWindowCardDeviceNNO()
            : base()
        {
            this.DeviceKind = gsEnum.DeviceKindEnum.NNO;
            TheDevice = new gsDeviceNNO();
        }
        public gsWindowCardDeviceNNO(object _TheCallerForm)
            : base(_TheCallerForm)
        {
            this.DeviceKind = gsEnum.DeviceKindEnum.NNO;
            TheDevice = new gsDeviceNNO();
        }
        /// <summary>
        /// A non-null _theDevice is cast to gsBaseDevice and used as given; null falls back to a
        /// new gsDeviceNNO.
        /// </summary>
        public gsWindowCardDeviceNNO(object _TheCallerForm, object _theDevice)
            : base(_TheCallerForm)
        {
            this.DeviceKind = gsEnum.DeviceKindEnum.NNO;
            if (_theDevice != null)
                this.TheDevice = (pellaVo.Devices.gsBaseDevice)_theDevice;
            else
                TheDevice = new gsDeviceNNO();
        }
        //--------------------------------------------------------------------------------
        // SOBREESCRITURA de Inicializaciones - InicializeLayout - InicializeStyle
        //--------------------------------------------------------------------------------	
        protected override void InitializeLayout()
        {
            // The base layout runs only once ComponentInitialized is true; before that the
            // override does nothing.
            if (this.ComponentInitialized)
            {
                base.InitializeLayout();
            }
        }
        protected override void InitializeStyle()
        {
            if (this.ComponentInitialized)
            {
                base.InitializeStyle();
            }
        }
        public override void _PanelSerie_OnButtonTestClick(object sender)
        {
            if (this.TheDevice != null)
            {
                // The cast requires TheDevice to be a gsDeviceNNO, so a different gsBaseDevice
                // passed to the third constructor would throw InvalidCastException here.
                Nano.Device.DeviceNANO = (gsDeviceNNO)this.TheDevice;
                // A return value of 1 is the success case; any other value leads to the alert
                // branch.
                if (Nano.Device.OpenSerial() == 1)
                {
                    // The 200-character buffer filled with '\0' is passed by ref so ReqSysInfo can
                    // replace it; whatever it holds afterwards becomes the dialog's StackTrace
                    // text.
                    string bufmsg = new string('\0', 200);
                    Nano.Device.ReqSysInfo(ref bufmsg);
                    // Visible mode is enabled before the modal dialog and disabled only after
                    // ShowDialog returns, so it stays on for as long as the user keeps the message
                    // open.
                    Nano.Device.EnabledVisibleMode();

                    gsWindowMessage message = new gsWindowMessage(null);
                    message.BeginInit();
                    message.Kind = pellaVo.gsMessage.MensajeKind.Information;
                    message.Message = pellaVo.gsLanguaje.GetLanguajeString("Punto de acceso NANO localizado.");
                    message.StackTrace = bufmsg;
                    message.EndInit();
                    message.ShowDialog();

                    Nano.Device.DisabledVisibleMode();
                }
                else
                {
                    gsWindowMessage message = new gsWindowMessage(null);
                    message.BeginInit();
                    message.Kind = pellaVo.gsMessage.MensajeKind.Alert;
                    message.Message = pellaVo.gsLanguaje.GetLanguajeString("No se ha podido conectar con el punto de acceso NANO.");
                    message.StackTrace = "";
                    message.EndInit();
                    message.ShowDialog();
                }
            }
        }
        public override void _PanelWindows_OnButtonTestClick(object sender)
        {
        }
    }
    /// <summary>
    /// Popup that shows a caption with an optional image from a named resource, and can be opened,
    /// closed or opened for a set time.
    /// </summary>
    public class gsPopupTimedMessage : gsBasePopupV4
    {
        #region Propiedades privadas de la clase
        protected string mensaje;
        protected string resource;
        protected Label _ContentCaption;
        protected Image _ContentIcon;
        protected Image _ContentIconTemporal;
        #endregion

        #region Propiedades de la clase
        /// <summary>
        /// The label is updated only when the text actually changes, and only if the label already
        /// exists.
        /// </summary>
        public string Mensaje
        {
            get { return mensaje; }
            set 
            { 
                if (mensaje != value)
                {
                    this.mensaje = value;
                    if (_ContentCaption != null) _ContentCaption.Content = this.mensaje;
                }
            }
        }
        /// <summary>
        /// A changed resource reloads the icon through RefreshIcon, which uses the 24x24 size and
        /// positions rather than the 42x42 ones set in InitializeStyle.
        /// </summary>
        public string Resource
        {
            get { return resource; }
            set
            {
                if (resource != value)
                {
                    this.resource = value;
                    if (_ContentIcon != null) RefreshIcon();
                }
            }
        }
        #endregion

        #region Constructores de la clase
        /// <summary>
        /// The fields are set directly rather than through the properties, so construction never
        /// triggers RefreshIcon.
        /// </summary>
        public gsPopupTimedMessage(string Mensaje, string Resource)
            : base()
        {
            _ContentIcon = new Image();
            _ContentIconTemporal = new Image();
            _ContentCaption = new Label();
            _ContentCaption.Content = Mensaje;
            this.PopupAnimation = ((global::System.Windows.Controls.Primitives.PopupAnimation)(global::System.Windows.Controls.Primitives.PopupAnimation.Fade));
            // With Absolute placement, HorizontalOffset and VerticalOffset are screen coordinates,
            // which the centring in InitializeStyle depends on.
            this.Placement = ((global::System.Windows.Controls.Primitives.PlacementMode)(global::System.Windows.Controls.Primitives.PlacementMode.Absolute));
            this.mensaje = Mensaje;
            this.resource = Resource;

            WindowHeight = 84;
            WindowWidth = 350;
        }
        #endregion

        #region Eventos - Métodos - Sobreescritura
        //--------------------------------------------------------------------------------
        // SOBREESCRITURA de Inicializaciones - InicializeLayout - InicializeStyle
        //--------------------------------------------------------------------------------	
        protected override void InitializeLayout()
        {
            if (this.ComponentInitialized)
            {
                base.InitializeLayout();
                this._ContentCanvas.Children.Add(_ContentIcon);
                this._ContentCanvas.Children.Add(_ContentCaption);
            }
        }

        protected override void InitializeStyle()
        {
            if (this.ComponentInitialized)
            {
                base.InitializeStyle();
                this._ContentCaption.Foreground = new SolidColorBrush(Colors.White);
                this._ContentCaption.FontSize = 18;
                this._ContentCaption.FontSize = 18;
                // The 46 units held back leave room for the icon column. The caption keeps this
                // width even when there is no icon and it moves to x = 3.
                this._ContentCaption.Width = InnerSize.Width - 46;
                this._ContentCaption.Height = InnerSize.Height;
                this._ContentCaption.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                this._ContentCaption.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
                // Centres the popup on the screen. For example, on a 1920 by 1080 screen with a
                // Width of 350 and a Height of 84, the offsets are 960 - 175 = 785 and 540 - 42 =
                // 498.
                this.HorizontalOffset = gsScreen.TheScreenSize.Width / 2 - this.Width / 2;
                this.VerticalOffset = gsScreen.TheScreenSize.Height / 2 - this.Height / 2;

                RenderOptions.SetBitmapScalingMode(_ContentIcon, global::System.Windows.Media.BitmapScalingMode.HighQuality);
                RenderOptions.SetBitmapScalingMode(_ContentIconTemporal, global::System.Windows.Media.BitmapScalingMode.HighQuality);
                if (Resource != null)
                {
                    // The resource is loaded into the temporary image, which is never added to the
                    // canvas; only its Source is used, redrawn at 42x42 into the visible icon.
                    gsResourceManager.AssignImage(_ContentIconTemporal, Resource);
                    this._ContentIcon.Source = CreateResizedImage(_ContentIconTemporal.Source, 42, 42);
                    this._ContentIcon.Visibility = System.Windows.Visibility.Visible;
                    // Centres the 42-unit icon vertically. For example, with an inner height of 80
                    // the top is 40 - 21 = 19, so the icon spans 19 to 61.
                    PosicionaLeftTop(_ContentIcon, 3, (InnerSize.Height / 2) - 21);
                    PosicionaLeftTop(_ContentCaption, 44, 0);
                }
                else
                {
                    this._ContentIcon.Visibility = System.Windows.Visibility.Hidden;
                    PosicionaLeftTop(_ContentCaption, 3, 0);
                }
            }
        }
        /// <summary>
        /// Redraws the icon at 24x24 and shifts the caption's top by its font size. For example,
        /// with an inner height of 80 and font size 18, the icon top is 40 - 14 = 26 and the
        /// caption top is 40 - 18 = 22.
        /// </summary>
        private void RefreshIcon()
        {
            if (Resource != null)
            {
                gsResourceManager.AssignImage(_ContentIconTemporal, Resource);
                this._ContentIcon.Source = CreateResizedImage(_ContentIconTemporal.Source, 24, 24);
                this._ContentIcon.Visibility = System.Windows.Visibility.Visible;

                PosicionaLeftTop(_ContentIcon, 5, (InnerSize.Height / 2) - 14);
                PosicionaLeftTop(_ContentCaption, 40, (InnerSize.Height / 2) - _ContentCaption.FontSize);
            }
            else
            {
                this._ContentIcon.Visibility = System.Windows.Visibility.Hidden;
                PosicionaLeftTop(_ContentCaption, 5, (InnerSize.Height / 2) - _ContentCaption.FontSize);
            }
        }
        /// <summary>
        /// Draws the source scaled into a width-by-height rectangle on a DrawingVisual, then
        /// renders that into a bitmap at 96 DPI, so its pixel size equals the requested
        /// device-independent size.
        /// </summary>
        private System.Windows.Media.ImageSource CreateResizedImage(System.Windows.Media.ImageSource source, int width, int height)
        {
            Rect rect = new Rect(0, 0, width, height);

            DrawingVisual drawingVisual = new DrawingVisual();
            using (DrawingContext drawingContext = drawingVisual.RenderOpen())
            {
                drawingContext.DrawImage(source, rect);
            }

            System.Windows.Media.Imaging.RenderTargetBitmap resizedImage = new System.Windows.Media.Imaging.RenderTargetBitmap((int)rect.Width, (int)rect.Height, 96, 96, PixelFormats.Default);
            resizedImage.Render(drawingVisual);

            return resizedImage;
        }
        #endregion
        #region Metodos publicos para Mostrar y Ocultar la Card con la forma por defecto....

        public void Show()
        {
            this.IsOpen = true;
        }
        public void Hide()
        {
            this.IsOpen = false;
        }
        /// <summary>
        /// Opens the popup, calls Yield with the given seconds, then closes it; the popup stays
        /// visible only for as long as Yield takes to return.
        /// </summary>
        public void ShowTimed(double seconds)
        {
            this.IsOpen = true;
            Yield(seconds);
            this.IsOpen = false;
        }
        #endregion
    }

}
