/*
 * Displays a version string as a white, right-aligned label on a fully transparent notifier. It
 * has no background worker, so the text changes only when a caller passes a new one to
 * RefreshVersionProcedure. Once ComponentInitialized is true, the overridden layout and style
 * steps size the label to the notifier's width, add it to _ContentCanvas and place it at offsets
 * 0, 0.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using pellaVo.Persistence;

namespace pellaVo.WPF
{
    public class gsNotifierVersion : gsNotifierBase
    {
        protected Label _ContentVersion;

        private delegate void RefreshVersion();

        public gsNotifierVersion()
        {
            this.Background = new SolidColorBrush(Colors.Transparent);

            elementBackground = new SolidColorBrush(Colors.Transparent);
            elementBackground.Opacity = 1;

            elementBorderBrush = new SolidColorBrush(Colors.Transparent);
            elementBorderThickness = new Thickness(0.0);
            elementBorderPadding = new Thickness(0.0);

            _ContentVersion = new Label();
        }

        #region gsNotifier overrides

        protected override void InitializeLayout()
        {
            if (ComponentInitialized)
            {
                base.InitializeLayout();

                _ContentVersion.Width = this.Width;
                _ContentVersion.Foreground = new SolidColorBrush(Colors.White);
                _ContentVersion.FontSize = 11;
                _ContentVersion.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Right;
                _ContentCanvas.Children.Add(_ContentVersion);
            }
        }

        protected override void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                base.InitializeStyle();
                PosicionaRightTop(_ContentVersion, 0, 0);
            }
        }

        public void RefreshVersionProcedure(string version)
        {
            // This sets the label directly, so a caller on another thread has to go through the
            // Dispatcher.
            _ContentVersion.Content = version;
        }

        #endregion
    }
}
