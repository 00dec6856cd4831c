/*
 * Lets scripts create a VFD card: each constructor first runs the generic base constructor, then
 * builds a gsWindowCardDeviceVFD from whatever caller form and device it was given and stores it
 * in the inherited TheCard.
 */
using pellaVo.WPF;
namespace pellaVo.Abstract
{
    /// <summary>
    /// classe para uso em scripts
    /// </summary>
    public class gsAbstractCardDeviceVFD : gsAbstractCardDeviceGeneric  
    {
        public gsAbstractCardDeviceVFD()
            : base()
        {
            TheCard = new gsWindowCardDeviceVFD();
        }

        public gsAbstractCardDeviceVFD(object _TheCallerForm)
            : base()
        {
            TheCard = new gsWindowCardDeviceVFD(_TheCallerForm);
        }

        public gsAbstractCardDeviceVFD(object _TheCallerForm,object device)
            : base()
        {
            TheCard = new gsWindowCardDeviceVFD(_TheCallerForm,device);
        }
    }
}
