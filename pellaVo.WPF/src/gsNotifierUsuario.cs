/*
 * Shows one line of white text, such as a version string, in a transparent, borderless notifier on
 * a Canvas. The label is created in the constructor, added to the content canvas during layout and
 * pinned to the top right during styling. RefreshVersionProcedure replaces its text.
 */
using pellaVo;
using pellaVo.Persistence;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Controls;
using pellaVo.WPF;
using pellaVo.Devices;
using Microsoft.Win32;

namespace pellaVo.WPF
{
    public class gsNotifierUsuario : gsNotifierBase
    {
        protected Label _ContentUsuario = null;

        public gsNotifierUsuario()
            : base()
        {
            // Replaces the base gradient and border with fully transparent, zero-width settings,
            // so only the text shows.
            this.Background = new SolidColorBrush(Colors.Transparent);
            this.elementBackground = new SolidColorBrush(Colors.Transparent);
            this.elementBackground.Opacity = 1;
            this.elementBorderBrush = new SolidColorBrush(Colors.Transparent);
            this.elementBorderThickness = new Thickness(0);
            this.elementBorderPadding = new Thickness(0);
            // Created here so that RefreshVersionProcedure can set text even before layout runs.
            _ContentUsuario = new Label();
        }

        protected override void InitializeLayout()
        {
            if (ComponentInitialized)
            {
                base.InitializeLayout();

                // The width is copied once at layout time, so later size changes do not resize the
                // label.
                _ContentUsuario.Width = this.Width;
                _ContentUsuario.Foreground = new SolidColorBrush(Colors.White);
                _ContentUsuario.FontSize = 11;
                _ContentUsuario.HorizontalContentAlignment = HorizontalAlignment.Left;
                this._ContentCanvas.Children.Add(_ContentUsuario);
            }
        }

        protected override void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                base.InitializeStyle();
                // Pins the label's right edge to the canvas. Canvas uses Right here because Left
                // is never set on this label.
                this.PosicionaRightTop(_ContentUsuario, 0, 0);
            }
        }

        
        public void RefreshVersionProcedure(string version)
        {
            // Sets the label's content directly, so this must be called on the UI thread.
            this._ContentUsuario.Content=version;
        }

        private delegate void RefreshVersion();

    }
}
