/*
 * Lets scripts create a WAN card: each constructor first runs the generic base constructor, then
 * builds a gsWindowCardDeviceWAN from whatever caller form and device it was given and stores it
 * in the inherited TheCard.
 */
using pellaVo.WPF;
namespace pellaVo.Abstract
{
    /// <summary>
    /// classe para uso em scripts
    /// </summary>
    public class gsAbstractCardDeviceWAN : gsAbstractCardDeviceGeneric  
    {
        public gsAbstractCardDeviceWAN()
            : base()
        {
            TheCard = new gsWindowCardDeviceWAN();
        }

        public gsAbstractCardDeviceWAN(object _TheCallerForm)
            : base()
        {
            TheCard = new gsWindowCardDeviceWAN(_TheCallerForm);
        }

        public gsAbstractCardDeviceWAN(object _TheCallerForm,object device)
            : base()
        {
            TheCard = new gsWindowCardDeviceWAN(_TheCallerForm,device);
        }
    }
}
