/*
 * Wraps a document selector card for scripts. A constructor creates the
 * gsWindowCardSelectorDocument, and Kind and Caption are set on this wrapper. Run copies them into
 * the card and starts forwarding its clicks to OnButtonClick. RunDialog then shows the card, and
 * GetCurrentFile reads the chosen document back from it. Run must come before RunDialog, or the
 * card shows without this wrapper's kind, caption or click forwarding.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using pellaVo.WPF;
namespace pellaVo.Abstract
{
    public class gsAbstractCardDirectory
    {
        private gsWindowCardSelectorDocument TheCard;
        /// <summary>
        /// Defaults to Directory; only the four-argument constructor replaces it, and the card
        /// receives it in Run.
        /// </summary>
        private gsEnum.CardKind kind = gsEnum.CardKind.Directory;

        private string caption;

        public object PhisicalObject { get { return (object)TheCard.PhisicalCanvas; } }

        public gsAbstractCardDirectory()
        {
            TheCard = new gsWindowCardSelectorDocument();
        }
        public gsAbstractCardDirectory(object _TheCallerForm)
        {
            TheCard = new gsWindowCardSelectorDocument(_TheCallerForm);
        }
        public gsAbstractCardDirectory(int msgWidth, int msgHeight)
        {
            TheCard = new gsWindowCardSelectorDocument(msgWidth, msgHeight);
        }
        public gsAbstractCardDirectory(object _TheCallerForm, int msgWidth, int msgHeight)
        {
            TheCard = new gsWindowCardSelectorDocument(_TheCallerForm, msgWidth, msgHeight);
        }
        public gsAbstractCardDirectory(object _TheCallerForm, int msgWidth, int msgHeight, gsEnum.CardKind fMK)
        {
            TheCard = new gsWindowCardSelectorDocument(_TheCallerForm, msgWidth,msgHeight,fMK );  
            kind = fMK;
        }

        public gsEnum.CardKind Kind
        {
            set
            {
                kind = value;
            }
            get
            {
                return kind;
            }
        }

        public string Caption
        {
            set
            {
                caption = value;
            }
            get
            {
                 return caption;
            }
        }


        public delegate bool ButtonHandler(object sender, int ButtonId);

        private ButtonHandler _onButtonClick;
        /// <summary>
        /// The accessors build the new invocation list with Delegate.Combine or Delegate.Remove and
        /// store it with Interlocked.Exchange; removing the last handler leaves the field null,
        /// which the click handler checks.
        /// </summary>
        public event ButtonHandler OnButtonClick
        {
            add
            {
                System.Threading.Interlocked.Exchange(ref this._onButtonClick, (ButtonHandler)Delegate.Combine(this._onButtonClick, value));
            }
            remove
            {
                System.Threading.Interlocked.Exchange(ref this._onButtonClick, (ButtonHandler)Delegate.Remove(this._onButtonClick, value));
            }
        }

        /// <summary>
        /// Hides gsaVK first, then applies kind and caption inside one BeginInit/EndInit pair, so
        /// changes to Kind or Caption after this call do not reach the card unless Run is called
        /// again.
        /// </summary>
        public void Run(object Parent)
        {
            gsAbstractCommon.gsaVK.Hide();
            TheCard.BeginInit();
            TheCard.Kind = kind;
            TheCard.Caption = Caption;
            TheCard.EndInit();
            TheCard.WindowCardClick += new pellaVo.WPF.gsWindowCard.gsWindowCardClick(TheCard_WindowCardClick);
        }

        public void RunDialog()
        {
            TheCard.ShowDialog();
        }

        /// <summary>
        /// Forwards only Aceptar and Cancelar, passing this wrapper as sender and the enum value
        /// cast to int as ButtonId; the subscriber's bool goes back to the card. Any other button,
        /// or no subscriber, gives false.
        /// </summary>
        bool TheCard_WindowCardClick(object sender, gsWindowCard.ButtonKindEnum ButtonKind)
        {
            bool result = false;
            if (_onButtonClick!=null)
            {
                if (ButtonKind==gsWindowCard.ButtonKindEnum.Aceptar)
                        result=_onButtonClick(this,(int)ButtonKind);
                if (ButtonKind==gsWindowCard.ButtonKindEnum.Cancelar)
                    result= _onButtonClick(this,(int)ButtonKind);
            }
            return result;
        }

        public void Close()
        {
            //donothing
        }

        public string GetCurrentFile()
        {
            return TheCard.GetDocument();
        }
    }
}
