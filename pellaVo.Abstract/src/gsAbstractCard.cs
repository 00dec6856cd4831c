/*
 * Wraps a pellaVo.WPF.gsWindowCard window. Kind and Caption are held here until Run copies them
 * into the card, and RunDialog then shows it modally. Run also hooks the card's click event, so
 * Aceptar and Cancelar presses reach OnButtonClick subscribers as button ids 0 and 1. Most other
 * members pass straight through to the card after checking that it is not null.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Runtime.CompilerServices;
namespace pellaVo.Abstract
{
	public class gsAbstractCard
	{
		private pellaVo.WPF.gsWindowCard TheCard;

		private gsEnum.CardKind kind;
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

		public gsAbstractCard()
		{
			TheCard = new pellaVo.WPF.gsWindowCard();
		}

		/// <summary>
		/// Because of the : this() chain, a parameterless gsWindowCard is built first, and TheCard
		/// is then replaced with the one built here.
		/// </summary>
		public gsAbstractCard(object _TheCallerForm)
			: this()
		{
			TheCard = new pellaVo.WPF.gsWindowCard(_TheCallerForm);
		}

		public gsAbstractCard(int msgWidth, int msgHeight)
		{
			TheCard = new pellaVo.WPF.gsWindowCard(msgWidth, msgHeight);
		}

		public gsAbstractCard(object _TheCallerForm, int msgWidth, int msgHeight)
		{
			TheCard = new pellaVo.WPF.gsWindowCard(_TheCallerForm, msgWidth, msgHeight);
		}

		/// <summary>
		/// Only this constructor sets kind; the others leave it at the enum default until Kind is
		/// assigned.
		/// </summary>
		public gsAbstractCard(object _TheCallerForm, int msgWidth, int msgHeight, gsEnum.CardKind fMK)
		{
			TheCard = new pellaVo.WPF.gsWindowCard(_TheCallerForm, msgWidth, msgHeight, fMK);
			kind = fMK;
		}

		public object PhisicalObject
		{
			get
			{
				return TheCard.PhisicalCanvas;
			}
		}

		public object PhisicalWindow
		{
			get
			{
				return TheCard;
			}
		}

		public event ButtonHandler OnButtonClick;

		public delegate bool ButtonHandler(object sender, int ButtonId);

		/// <summary>
		/// Kind and Caption are set between BeginInit and EndInit, so the card takes them as one
		/// initialization. Each call adds another click subscription, so calling Run twice makes
		/// every click raise OnButtonClick twice.
		/// </summary>
		public void Run(object Parent)
		{
			gsAbstractCommon.gsaVK.Hide();
			TheCard.BeginInit();

			TheCard.Kind = this.Kind;
			TheCard.Caption = this.Caption;

			TheCard.EndInit();

			TheCard.WindowCardClick += new pellaVo.WPF.gsWindowCard.gsWindowCardClick(TheCard_WindowCardClick);
		}

		public bool? RunDialog()
		{
			return TheCard.ShowDialog();
		}

		/// <summary>
		/// Returns false when there are no subscribers or the button is neither Aceptar nor
		/// Cancelar; otherwise the subscriber's answer is handed back to the card.
		/// </summary>
		private bool TheCard_WindowCardClick(object sender, pellaVo.WPF.gsWindowCard.ButtonKindEnum ButtonKind)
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

		public List<pellaVo.WPF.gsEditButton> TheButtons
		{
			get
			{
				if (TheCard != null)
				{
					return TheCard.TheButtons;
				}
				else
				{
					return null;
				}
			}
		}

		public void HideKeyboardButton()
		{
			if (TheCard != null)
			{
				TheCard._ContentButtonKeyboard.Visibility = Visibility.Hidden;
			}
		}

		public void ShowKeyboardButton()
		{
			if (TheCard != null)
			{
				TheCard._ContentButtonKeyboard.Visibility = Visibility.Visible;
			}
		}

		//
		// Hay que tener mucho cuidado cuando se utiliza este metodo
		//

		public void ForceClose(bool Modo)
		{
			if (TheCard != null)
			{
				TheCard.ForceClose(Modo);
			}
		}

		public void ForceFocus(object elemento)
		{
			if (TheCard != null)
			{
				TheCard.ForceFocus(elemento);
			}
		}

		public void Focus()
		{
			if (TheCard != null)
			{
				TheCard.Focus();
			}
		}
	}
}
