#region Directivas
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using pellaVo.Persistence;
using pellaVo.WPF;
using System.Data.OleDb;
using System.Windows.Media.Animation;
using System.Windows.Controls.Ribbon;
using System.Linq.Expressions;
using pellaVo;
using System.Runtime.CompilerServices;
#endregion

namespace pellaVo.Abstract
{
    /// <summary>
    /// Utilidades comunes para los componentes abstractos.
    /// </summary>
    public static class gsAbstractCommon
    {
        public static bool NoGrayMode = false;
        public static gsAbstractVirtualKeyboard gsaVK;

        /// <summary>
        /// Limpiar el contenido de un componente Canvas.
        /// </summary>
        /// <param name="theCanvas"></param>
        public static void ClearCanvas(Object theCanvas)
        {
            try
            {
                ((Canvas)theCanvas).Children.Clear();
            }
            catch { }
        }
        /// <summary>
        /// Removes the children from index numero onward. If numero is out of range, RemoveRange
        /// throws and the exception is swallowed, so nothing is removed.
        /// </summary>
        public static void ClearCanvas(Object theCanvas, int numero)
        {
            try
            {
                ((Canvas)theCanvas).Children.RemoveRange(numero, ((Canvas)theCanvas).Children.Count - numero);
            }
            catch { }
        }

        /// <summary>
        /// The visual must be an abstract edit control; any other object, or a cast failure, is
        /// ignored.
        /// </summary>
        public static void RemoveFromCanvas(Object theCanvas, Object theVisual)
        {
            try
            {
                ((Canvas)theCanvas).Children.Remove((UIElement)(theVisual as gsAbstractEditBaseControl).GetVisualObject());
            }
            catch { }
        }
    }
}
