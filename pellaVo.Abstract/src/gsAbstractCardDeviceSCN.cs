/*
 * Supplies gsAbstractCardDeviceGeneric with a gsWindowCardDeviceSCN window, and every inherited
 * member then works through that card.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace pellaVo.Abstract
{
	public class gsAbstractCardDeviceSCN : gsAbstractCardDeviceGeneric
	{
		public gsAbstractCardDeviceSCN()
		{
			TheCard = new pellaVo.WPF.gsWindowCardDeviceSCN();
		}

		public gsAbstractCardDeviceSCN(object _TheCallerForm)
		{
			TheCard = new pellaVo.WPF.gsWindowCardDeviceSCN(_TheCallerForm);
		}

		/// <summary>
		/// The base parameterless constructor runs first and does nothing, so TheCard is set only
		/// here; device is handed straight to the window.
		/// </summary>
		public gsAbstractCardDeviceSCN(object _TheCallerForm, object device)
		{
			TheCard = new pellaVo.WPF.gsWindowCardDeviceSCN(_TheCallerForm, device);
		}
	}
}
