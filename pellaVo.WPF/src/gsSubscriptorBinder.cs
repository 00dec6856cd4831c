/*
 * Links subscriptor sources to WPF edit controls. After Initialize registers the handler, each
 * bind event points the control's value-changed event at its source and then has the control load
 * its starting value.
 */
using pellaVo.Persistence;

namespace pellaVo.WPF
{
    public static class gsSubscriptorBinder
    {
        public static void Initialize()
        {
            gsSubscriptorWrapper.OnSubscriptorOriginWPFBind += gsSubscriptorWrapper_OnSubscriptorOriginWPFBind;
        }

        /// <summary>
        /// The casts throw InvalidCastException unless origin is a gsSubscriptorSource whose
        /// SubscriptorOrigin is a gsEditBaseControl.
        /// </summary>
        private static void gsSubscriptorWrapper_OnSubscriptorOriginWPFBind(object origin, System.Collections.Generic.List<gsSubscriptorFieldMap> fieldValues)
        {
            ((gsEditBaseControl)((gsSubscriptorSource)origin).SubscriptorOrigin).OnBindingValueChanged += ((gsSubscriptorSource)origin).SubscriptorOriginChanged;
            ((gsEditBaseControl)((gsSubscriptorSource)origin).SubscriptorOrigin).InitializeSubscriptorValue();
        }
    }
}
