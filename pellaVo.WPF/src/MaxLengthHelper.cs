/*
 * Defines an attached int property, MaxLength, with a default of -1. Its metadata is marked
 * Inherits, so a value set on one element reaches its descendants unless they set their own;
 * SetMaxLength and GetMaxLength just wrap SetValue and GetValue.
 */
using System.Windows;

namespace pellaVo.WPF
{
    public class MaxLengthHelper : DependencyObject
    {
        public static readonly DependencyProperty MaxLengthProperty =
                DependencyProperty.RegisterAttached("MaxLength", typeof(int), typeof(MaxLengthHelper),
                            new FrameworkPropertyMetadata(-1, FrameworkPropertyMetadataOptions.Inherits));

        public static void SetMaxLength(DependencyObject d, int value)
        {
            d.SetValue(MaxLengthProperty, value);
        }

        public static int GetMaxLength(DependencyObject d)
        {
            return (int)d.GetValue(MaxLengthProperty);
        }
    }
}
