using System.Windows;
using System.Windows.Input;

namespace pellaVo.WPF
{
    /// <summary>
    /// Propiedad adjunta: con IsEnabled a true, la tecla Enter en el control pasa el foco al
    /// siguiente control, como el tabulador; a false Enter llega al propio control.
    /// </summary>
    public class EnterKeyTraversal : DependencyObject
    {
        public static readonly DependencyProperty IsEnabledProperty =
                DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(EnterKeyTraversal),
                            new UIPropertyMetadata(false, IsEnabledChanged));

        private static void IsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = d as UIElement;
            if (element == null)
                return;
            element.PreviewKeyDown -= PreviewKeyDown;
            if ((bool)e.NewValue)
                element.PreviewKeyDown += PreviewKeyDown;
        }

        private static void PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter && Keyboard.Modifiers == ModifierKeys.None)
            {
                UIElement element = Keyboard.FocusedElement as UIElement;
                if (element != null)
                    element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                e.Handled = true;
            }
        }
    }
}
