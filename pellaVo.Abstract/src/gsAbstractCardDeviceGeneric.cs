/*
 * Base for device configuration cards: a subclass puts a gsWindowCardDeviceGeneric window in the
 * protected TheCard, and this class exposes its serial-port settings as properties. When the card
 * call throws, the serial getters fall back to fixed defaults and the setters drop the value. The
 * other members call TheCard without that guard. Run copies Caption and hooks clicks, RunDialog
 * shows the card, and GetCurrentConfig and Filled forward to it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Runtime.CompilerServices;

namespace pellaVo.Abstract
{
	public class gsAbstractCardDeviceGeneric
	{
		/// <summary>
		/// Neither constructor here assigns this, so it stays null unless a subclass constructor
		/// sets it.
		/// </summary>
		protected pellaVo.WPF.gsWindowCardDeviceGeneric TheCard;

		/// <summary>
		/// Defaults to Device; Run does not pass Kind to the card.
		/// </summary>
		private gsEnum.CardKind kind = gsEnum.CardKind.Device;
		public gsEnum.CardKind Kind
		{
			get
			{
				return this.kind;
			}
			set
			{
				kind = value;
			}
		}

		private string caption;
		public string Caption
		{
			get
			{
				return this.caption;
			}
			set
			{
				caption = value;
			}
		}

		public gsEnum.SerialPortSpeedEnum DeviceSerialSpeed
		{
			get
			{
				// Any exception, including the NullReferenceException raised when TheCard was
				// never set, yields 9600 bps instead of propagating. The other serial getters do
				// the same with their own defaults.
				try
				{
					return TheCard.GetDeviceSerialSpeed();
				}
				catch
				{
					return gsEnum.SerialPortSpeedEnum.bps_9600;
				}
			}
			set
			{
				// A failure is swallowed, so the caller cannot tell whether the speed was applied;
				// the other serial setters behave the same way.
				try
				{
					TheCard.SetDeviceSerialSpeed(value);
				}
				catch
				{
				}
			}
		}

		public gsEnum.SerialPortBitsEnum DeviceSerialBits
		{
			get
			{
				try
				{
					return TheCard.GetDeviceSerialBits();
				}
				catch
				{
					return gsEnum.SerialPortBitsEnum.b_8;
				}
			}
			set
			{
				try
				{
					TheCard.SetDeviceSerialBits(value);
				}
				catch
				{
				}
			}
		}

		public gsEnum.SerialPortStopBitsEnum DeviceSerialStopBits
		{
			get
			{
				try
				{
					return TheCard.GetDeviceSerialStopBits();
				}
				catch
				{
					return gsEnum.SerialPortStopBitsEnum.sb_0;
				}
			}
			set
			{
				try
				{
					TheCard.SetDeviceSerialStopBits(value);
				}
				catch
				{
				}
			}
		}

		public gsEnum.SerialPortParityEnum DeviceSerialParity
		{
			get
			{
				try
				{
					return TheCard.GetDeviceSerialParity();
				}
				catch
				{
					return gsEnum.SerialPortParityEnum.prt_None;
				}
			}
			set
			{
				try
				{
					TheCard.SetDeviceSerialParity(value);
				}
				catch
				{
				}
			}
		}

		public string DeviceSerialPortNumber
		{
			get
			{
				try
				{
					return TheCard.GetDeviceSerialPortNumber();
				}
				catch
				{
					// An empty string is returned when the card cannot supply the port number.
					return "";
				}
			}
			set
			{
				try
				{
					TheCard.SetDeviceSerialPortNumber(value);
				}
				catch
				{
				}
			}
		}

		public gsAbstractCardDeviceGeneric()
		{
		}

		public gsAbstractCardDeviceGeneric(object _TheCallerForm)
		{
		}

		public object PhisicalObject
		{
			get
			{
				return TheCard.PhisicalCanvas;
			}
		}

		/// <summary>
		/// Caption is set between BeginInit and EndInit. Each call adds one more click
		/// subscription.
		/// </summary>
		public void Run(object Parent)
		{
			gsAbstractCommon.gsaVK.Hide();
			TheCard.BeginInit();

			TheCard.Caption = this.Caption;

			TheCard.EndInit();

			TheCard.WindowCardClick += new pellaVo.WPF.gsWindowCard.gsWindowCardClick(TheCard_WindowCardClick);
		}

		/// <summary>
		/// The ShowDialog result is discarded.
		/// </summary>
		public void RunDialog()
		{
			TheCard.ShowDialog();
		}

		public event ButtonHandler OnButtonClick;

		public delegate bool ButtonHandler(object sender, int ButtonId);

		/// <summary>
		/// Maps Aceptar to 0 and Cancelar to 1. Returns false for other buttons or when
		/// OnButtonClick has no subscribers.
		/// </summary>
		protected bool TheCard_WindowCardClick(object sender, pellaVo.WPF.gsWindowCard.ButtonKindEnum ButtonKind)
		{
			bool result = false;
			if (this.OnButtonClick != null)
			{
				if (ButtonKind == pellaVo.WPF.gsWindowCard.ButtonKindEnum.Aceptar)
				{
					result = OnButtonClick(this, 0);
				}
				if (ButtonKind == pellaVo.WPF.gsWindowCard.ButtonKindEnum.Cancelar)
				{
					result = OnButtonClick(this, 1);
				}
			}

			return result;
		}

		public void Close()
		{
		}

		/// <summary>
		/// Unlike the serial properties, this method and Filled have no try block, so a missing or
		/// failing card throws to the caller.
		/// </summary>
		public Object GetCurrentConfig()
		{
			return TheCard.GetCurrentConfig();
		}

		public Boolean Filled()
		{
			return TheCard.Filled();
		}
	}
}
