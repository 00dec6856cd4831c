/*
 * Holds an empty visual-style initializer; calling InitVisualStyles has no effect.
 */
using System.Windows;
using System.Windows.Controls;

namespace pellaVo.Abstract
{
    public static class gsAbstractVisualStyles
    {

        public static void InitVisualStyles()
        {
        }

    }

}
