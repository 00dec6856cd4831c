/*
 * Lets scripts create a TEF card: each constructor runs the generic base constructor, then builds
 * a gsWindowCardDeviceTEF from whatever caller form and device it was given and stores it in the
 * inherited TheCard.
 */
using pellaVo.WPF;
namespace pellaVo.Abstract
{
    /// <summary>
    /// classe para uso em scripts
    /// </summary>
    public class gsAbstractCardDeviceTEF : gsAbstractCardDeviceGeneric
    {
        public gsAbstractCardDeviceTEF()
            : base()
        {
            TheCard = new gsWindowCardDeviceTEF();
        }

        public gsAbstractCardDeviceTEF(object _TheCallerForm)
            : base()
        {
            TheCard = new gsWindowCardDeviceTEF(_TheCallerForm);
        }

        public gsAbstractCardDeviceTEF(object _TheCallerForm,object device)
            : base()
        {
            TheCard = new gsWindowCardDeviceTEF(_TheCallerForm,device);
        }
    }
}
