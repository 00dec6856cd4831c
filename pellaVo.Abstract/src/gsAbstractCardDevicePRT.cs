/*
 * Specializes gsAbstractCardDeviceGeneric by storing a gsWindowCardDevicePRT in the base class's
 * TheCard. Each constructor hands its caller form and optional device object to the matching
 * window constructor.
 */
using System;
using System.Windows;

using System.Collections.ObjectModel; //ObservableCollection<>..
using System.Windows.Media; // for brushes
using pellaVo;

namespace pellaVo.Abstract
{
    public class gsAbstractCardDevicePRT : gsAbstractCardDeviceGeneric
    {
        /// <summary>
        /// The base class's parameterless constructor runs before this assignment.
        /// </summary>
        public gsAbstractCardDevicePRT()
        {
            base.TheCard = new pellaVo.WPF.gsWindowCardDevicePRT();
        }
        public gsAbstractCardDevicePRT(Object _TheCallerForm)
        {
            base.TheCard = new pellaVo.WPF.gsWindowCardDevicePRT(_TheCallerForm);
        }
        public gsAbstractCardDevicePRT(Object _TheCallerForm, Object device)
        {
            base.TheCard = new pellaVo.WPF.gsWindowCardDevicePRT(_TheCallerForm, device);
        }
    }
}
