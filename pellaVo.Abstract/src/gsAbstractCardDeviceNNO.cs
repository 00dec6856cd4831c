/*
 * Supplies gsAbstractCardDeviceGeneric with a gsWindowCardDeviceNNO window, and every inherited
 * member then works through that card.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace pellaVo.Abstract
{
	public class gsAbstractCardDeviceNNO : gsAbstractCardDeviceGeneric
	{
		public gsAbstractCardDeviceNNO()
		{
			TheCard = new pellaVo.WPF.gsWindowCardDeviceNNO();
		}

		public gsAbstractCardDeviceNNO(object _TheCallerForm)
		{
			TheCard = new pellaVo.WPF.gsWindowCardDeviceNNO(_TheCallerForm);
		}

		/// <summary>
		/// The base parameterless constructor runs first and does nothing, so TheCard is set only
		/// here; device is handed straight to the window.
		/// </summary>
		public gsAbstractCardDeviceNNO(object _TheCallerForm, object device)
		{
			TheCard = new pellaVo.WPF.gsWindowCardDeviceNNO(_TheCallerForm, device);
		}
	}
}
