/*
 * Keeps a PasswordBox's Password and the bindable BoundPassword attached property in step. Turning
 * BindPassword on subscribes to PasswordChanged, which copies typed text into BoundPassword. A
 * change that the binding makes to BoundPassword is copied into the box by BoundPasswordChanged.
 * The private UpdatingPassword flag marks the first direction, so the second does not run in
 * response to it.
 */
using System.Windows;
using System.Windows.Controls;

namespace pellaVo.WPF
{
    /// <summary>
    /// PasswordBox.Password no admite enlace de datos: con BindPassword a true, la propiedad
    /// adjunta BoundPassword se puede enlazar y se mantiene igual que Password en los dos sentidos.
    /// </summary>
    public class PasswordBoxAssistant : DependencyObject
    {
        public static readonly DependencyProperty BoundPassword =
                DependencyProperty.RegisterAttached("BoundPassword", typeof(string), typeof(PasswordBoxAssistant),
                            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, BoundPasswordChanged));

        public static readonly DependencyProperty BindPassword =
                DependencyProperty.RegisterAttached("BindPassword", typeof(bool), typeof(PasswordBoxAssistant),
                            new PropertyMetadata(false, BindPasswordChanged));

        /// <summary>
        /// Set only while PasswordChanged writes BoundPassword.
        /// </summary>
        private static readonly DependencyProperty UpdatingPassword =
                DependencyProperty.RegisterAttached("UpdatingPassword", typeof(bool), typeof(PasswordBoxAssistant),
                            new PropertyMetadata(false));

        public static void SetBoundPassword(DependencyObject d, string value)
        {
            d.SetValue(BoundPassword, value);
        }

        public static bool GetBindPassword(DependencyObject d)
        {
            return (bool)d.GetValue(BindPassword);
        }

        private static void BoundPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PasswordBox box = d as PasswordBox;
            // Only boxes with BindPassword follow the bound value; a change made by typing is not
            // written back into the box.
            if (box == null || !GetBindPassword(box) || (bool)box.GetValue(UpdatingPassword))
                return;
            // The handler is detached while Password is set, so writing the box does not raise a
            // copy back into BoundPassword; a null value becomes an empty password.
            box.PasswordChanged -= PasswordChanged;
            box.Password = (string)e.NewValue ?? string.Empty;
            box.PasswordChanged += PasswordChanged;
        }

        private static void BindPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PasswordBox box = d as PasswordBox;
            if (box == null)
                return;
            // Removing the handler first keeps it from being attached twice when BindPassword is
            // set true again.
            box.PasswordChanged -= PasswordChanged;
            if ((bool)e.NewValue)
                box.PasswordChanged += PasswordChanged;
        }

        private static void PasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox box = (PasswordBox)sender;
            // The flag is set around the write so BoundPasswordChanged, raised by it, leaves the
            // box alone.
            box.SetValue(UpdatingPassword, true);
            SetBoundPassword(box, box.Password);
            box.SetValue(UpdatingPassword, false);
        }
    }
}
