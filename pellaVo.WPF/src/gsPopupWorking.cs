using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace pellaVo.WPF
{
    /// <summary>
    /// Clase para mostrar el aviso de trabajando
    /// </summary>
    public class gsPopupWorking : gsBasePopupV4
    {

        #region Capturados los eventos MouseClick del control

        /// <summary>
        /// Dado que el control utiliza layout y estilo en tiempo de ejecución, esas áreas se inicializaran sólo cuando
        /// tengan que utilizarse por prmera vez.
        /// Obtengo los elementos que tiene en tiempo de ejecución.
        /// </summary>
        protected override void InitializeLayout()
        {
            // The parts are added only once initialized; the icon is cloned from the shared
            // dictionary so each popup animates its own copy.
            if (ComponentInitialized)
            {
                // Ejecuto la inicialización que viene de serie
                base.InitializeLayout();

                _ContentIcon = (Viewbox)gsDictionaryManager.ResourceClone((Viewbox)gsDictionaryManager.Resource("WaitingViewBox"));
                _ContentIcon.Stretch = Stretch.Uniform;
                _ContentIcon.Visibility = Visibility.Visible;
                // The icon is 36x36, which leaves room for the caption that starts at 44.
                _ContentIcon.Width = 36;
                _ContentIcon.Height = 36;
                _ContentCanvas.Children.Add(_ContentIcon);

                _ContentCanvas.Children.Add(_ContentCaption);
            }
        }
        /// <summary>
        /// Dado que el control utiliza layout y estilo en tiempo de ejecución, esas áreas se inicializaran sólo cuando
        /// tengan que utilizarse por prmera vez.
        /// Obtengo los elementos que tiene en tiempo de ejecución y le aplico los estilos correspondientes.
        /// </summary>
        protected override void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                // Ejecuto la inicialización que viene de serie
                base.InitializeStyle();

                _ContentCaption.Foreground = new SolidColorBrush(Colors.White);
                _ContentCaption.FontSize = 18;
                // The caption takes the inner width minus 46, the room the icon column uses on the
                // left.
                _ContentCaption.Width = InnerSize.Width - 46;
                _ContentCaption.Height = InnerSize.Height;
                _ContentCaption.VerticalContentAlignment = VerticalAlignment.Center;
                _ContentCaption.HorizontalContentAlignment = HorizontalAlignment.Left;                

                // The rotation is built after sizing because its centre uses the icon's width and
                // height.
                CreateIconAnnimation();

                // The popup is centred on the screen with absolute placement, set in the
                // constructor.
                this.HorizontalOffset = gsScreen.TheScreenSize.Width / 2 - this.Width / 2;
                this.VerticalOffset = gsScreen.TheScreenSize.Height / 2 - this.Height / 2;

                PosicionaLeftTop(_ContentIcon, 3, InnerSize.Height / 2 - _ContentIcon.Height / 2);
                PosicionaLeftTop(_ContentCaption, 44, 0);
            }
        }
        #endregion
        #region Localizables
        protected string mensaje;
        public string Mensaje
        {
            get
            {
                return mensaje;
            }
            set
            {
                // The caption is updated only on a real change and only once it exists.
                if (mensaje != value)
                {
                    mensaje = value;
                    if (_ContentCaption != null) _ContentCaption.Content = mensaje;
                }
            }
        }
        #endregion

        #region Propiedades a nivel de componente
        /// <summary>
        /// Etiqueta con el mensaje
        /// </summary>
        protected Label _ContentCaption;
        /// <summary>
        /// Elemento contenedor para el icono cuando la ventana se pone en modo espera
        /// </summary>
        protected Viewbox _ContentIcon;

        #endregion

        #region Funciones complementarias
        /// <summary>
        /// The message is stored in the field directly so the setter does not run before the parts
        /// are set up.
        /// </summary>
        public gsPopupWorking(string Mensaje)
            : base()
        {
            _ContentIcon = new Viewbox();
            _ContentCaption = new Label();

            _ContentCaption.Content = Mensaje;

            this.PopupAnimation = System.Windows.Controls.Primitives.PopupAnimation.Fade;

            this.Placement = System.Windows.Controls.Primitives.PlacementMode.Absolute;
            this.WindowHeight = 84;
            this.WindowWidth = 350;
            mensaje = Mensaje;
        }
        private void CreateIconAnnimation()
        {
            DoubleAnimation da = new DoubleAnimation();
            // Turns from 45 to 405 degrees, one full turn, every 1.5 s forever; with 40% easing in
            // and 60% easing out the spin pulses instead of running at an even speed.
            da.From = 45;
            da.To = 405;
            da.AccelerationRatio = 0.40;
            da.DecelerationRatio = 0.60;
            da.Duration = new TimeSpan(0, 0, 0, 1, 500);
            da.AutoReverse = false;
            da.RepeatBehavior = RepeatBehavior.Forever;

            RotateTransform rt = new RotateTransform();
            rt.CenterX = _ContentIcon.Width / 2;
            rt.CenterY = _ContentIcon.Height / 2;
            _ContentIcon.RenderTransform = rt;
            // Compose adds to any running animation instead of replacing it, so each restyle
            // stacks another animation on the same transform.
            rt.BeginAnimation(RotateTransform.AngleProperty, da, HandoffBehavior.Compose);
        }
        /// <summary>
        /// Muestra la ventana
        /// </summary>
        public void Show()
        {
            this.IsOpen = true;            
        }
        /// <summary>
        /// Oculta la ventana
        /// </summary>
        public void Hide()
        {
            this.IsOpen = false;
        }
        #endregion

    }
}
