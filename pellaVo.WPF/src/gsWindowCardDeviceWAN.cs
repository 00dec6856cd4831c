using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using pellaVo;
using pellaVo.Devices;

namespace pellaVo.WPF
{
	/// <summary>
	/// Clase para la ventana de la ficha de un dispositivo de red WAN
	/// </summary>
	public class gsWindowCardDeviceWAN : gsWindowCardDeviceGeneric
	{
		#region Constructores
		/// <summary>
		/// Constructor de la clase
		/// </summary>
		public gsWindowCardDeviceWAN()
		{
			DeviceKind = gsEnum.DeviceKindEnum.WAN;
			TheDevice = new gsDeviceWAN();
		}

		/// <summary>
		/// Constructor de la clase
		/// </summary>
		/// <param name="_TheCallerForm"></param>
		public gsWindowCardDeviceWAN(object _TheCallerForm)
			: base(_TheCallerForm)
		{
			DeviceKind = gsEnum.DeviceKindEnum.WAN;
			TheDevice = new gsDeviceWAN();
		}

		/// <summary>
		/// Constructor de la clase
		/// </summary>
		public gsWindowCardDeviceWAN(object _TheCallerForm, object _theDevice)
			: base(_TheCallerForm)
		{
			DeviceKind = gsEnum.DeviceKindEnum.WAN;
			// A null device falls back to a new WAN device; any other object is cast to
			// gsBaseDevice and throws if it is not one.
			if (_theDevice != null)
				TheDevice = (gsBaseDevice)_theDevice;
			else
				TheDevice = new gsDeviceWAN();
		}
		#endregion

		#region Inicializaciones

		#region Layout

		/// <summary>
		/// Inicializa el layout de la clase
		/// </summary>
		protected override void InitializeLayout()
		{
			if (ComponentInitialized)
			{
				base.InitializeLayout();
			}
		}

		//--------------------------------------------------------------------------------------
		/// <summary>
		/// Inicializa los atributos del objeto
		/// </summary>
		protected override void InitializeStyle()
		{
			if (ComponentInitialized)
			{
				base.InitializeStyle();
			}
		}
		#endregion
		#endregion

		public override void _PanelSerie_OnButtonTestClick(object sender)
		{
			if (TheDevice != null)
			{
				gsWindowCardDeviceWANTest TheTest = new gsWindowCardDeviceWANTest();
				TheTest.BeginInit();
				// The device must be a gsDeviceWAN here, or this cast throws. Run and OpenPort
				// come before ShowDialog, because ShowDialog blocks until the test window closes.
				TheTest.TheDevice = (gsDeviceWAN)TheDevice;
				TheTest.EndInit();
				TheTest.Run();
				TheTest.OpenPort();
				TheTest.ShowDialog();
			}
		}
	}
}
