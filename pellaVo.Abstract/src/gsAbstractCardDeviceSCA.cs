/*
 * Specializes gsAbstractCardDeviceGeneric by storing a gsWindowCardDeviceSCA in the base class's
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
    public class gsAbstractCardDeviceSCA : gsAbstractCardDeviceGeneric
    {
        /// <summary>
        /// The base class's parameterless constructor runs before this assignment.
        /// </summary>
        public gsAbstractCardDeviceSCA()
        {
            base.TheCard = new pellaVo.WPF.gsWindowCardDeviceSCA();
        }
        public gsAbstractCardDeviceSCA(Object _TheCallerForm)
        {
            base.TheCard = new pellaVo.WPF.gsWindowCardDeviceSCA(_TheCallerForm);
        }
        public gsAbstractCardDeviceSCA(Object _TheCallerForm, Object device)
        {
            base.TheCard = new pellaVo.WPF.gsWindowCardDeviceSCA(_TheCallerForm, device);
        }
    }
}
