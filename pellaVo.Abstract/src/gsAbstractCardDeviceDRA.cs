/*
 * Lets scripts create a DRA card: each constructor runs the generic base constructor, then builds
 * a gsWindowCardDeviceDRA from whatever caller form and device it was given and stores it in the
 * inherited TheCard.
 */
using pellaVo.WPF;
namespace pellaVo.Abstract
{
    /// <summary>
    /// classe para uso em scripts
    /// </summary>
    public class gsAbstractCardDeviceDRA : gsAbstractCardDeviceGeneric
    {
        public gsAbstractCardDeviceDRA()
            : base()
        {
            TheCard = new gsWindowCardDeviceDRA();
        }

        public gsAbstractCardDeviceDRA(object _TheCallerForm)
            : base()
        {
            TheCard = new gsWindowCardDeviceDRA(_TheCallerForm);
        }

        public gsAbstractCardDeviceDRA(object _TheCallerForm,object device)
            : base()
        {
            TheCard = new gsWindowCardDeviceDRA(_TheCallerForm,device);
        }
    }
}
