#region Directivas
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
#endregion

namespace pellaVo.Abstract
{
    /// <summary>
    /// Inicialización del evento de capturar cambios de lookup para los componentes.
    /// Esta clase respalda el Namespace Persistence de pellaVo, colocándole la funcionalidad
    /// OnSubscriptorOriginAbstractBind
    /// </summary>
    public static class gsAbstractSubscriptorBinding
    {
        /// <summary>
        /// Call this once; each call adds another handler, so every origin would be hooked more
        /// than once.
        /// </summary>
        public static void Initialize()
        {
            // inicializar el evento de lookup
            gsSubscriptorWrapper.OnSubscriptorOriginAbstractBind += new gsSubscriptorWrapper.SubscriptorOriginBindHandler(gsSubscriptorWrapper_OnSubscriptorOriginAbstractBind);
        }

        /// <summary>
        /// Enlazar con el componente de origen, un delegado que conoce a la clase y capta cambios en los componentes.
        /// Aunque gsSubscriptorSource hace esto, se necesita toda la funcionalidad de la vista gsAbstract
        /// </summary>
        /// <param name="origin"></param>
        /// <param name="fieldValues"></param>
        static void gsSubscriptorWrapper_OnSubscriptorOriginAbstractBind(object origin, List<gsSubscriptorFieldMap> fieldValues)
        {
            ((gsAbstractEditBaseControl)((gsSubscriptorSource)origin).SubscriptorOrigin).OnBindingValueChanged += new gsAbstractEditBaseControl.BindingValueChangedHandler(((gsSubscriptorSource)origin).SubscriptorOriginChanged);
        }
    }
}
