/*
 * Static helpers that enable or disable a WPF Window passed as object. Any other type throws
 * InvalidCastException.
 */
namespace pellaVo.Abstract
{
    public static class gsCore
    {
        public static void EnableWindow(object TheWindow)
        {
            ((System.Windows.Window)TheWindow).IsEnabled = true;
        }
        public static void DisableWindow(object TheWindow)
        {
            ((System.Windows.Window)TheWindow).IsEnabled = false;
        }
    }
}
