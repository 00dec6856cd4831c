// Stand-in for the DevExpress WPF theme support (DevExpress.Wpf.Utils.Themes), with what
// pellaVo.WPF's gsCore and DevExpress.Wpf.Printing use: the theme name is only held on the
// element; no theme is drawn.
using System;
using System.Windows;

namespace DevExpress.Wpf.Utils.Themes
{
    public static class ThemeManager
    {
        public static readonly DependencyProperty ThemeNameProperty = DependencyProperty.RegisterAttached("ThemeName", typeof(string), typeof(ThemeManager));

        public static void SetThemeName(DependencyObject element, string themeName)
        {
            element.SetValue(ThemeNameProperty, themeName);
        }
    }

    /// <summary>
    /// Marks a theme key as shown or hidden in the design tool.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class BlendVisibilityAttribute : Attribute
    {
        public BlendVisibilityAttribute(bool visible)
        {
        }
    }
}
