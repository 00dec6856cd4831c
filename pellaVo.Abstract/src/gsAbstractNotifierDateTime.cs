/*
 * Wraps a gsNotifierDateTime for scripts. CreateComponent gives the notifier this wrapper's
 * position, size and parent, hooks its click event and starts it with Run, so the notifier is live
 * once creation returns. Clicks are then relayed to OnAbstractButtonClick subscribers.
 */
using System;
using System.Collections.Generic;
using pellaVo.WPF;
namespace pellaVo.Abstract
{
    public class gsAbstractNotifierDateTime : gsAbstractNotifierBase
    {
        private gsNotifierDateTime gsNDT;

        public gsAbstractNotifierDateTime()
            : base()
        {
        }

        public gsAbstractNotifierDateTime(object theParent)
            : base(theParent)
        {
        }

        public void CreateComponent()
        {
            gsNDT = new gsNotifierDateTime();
            gsNDT.BeginInit();
            gsNDT.Left = this.Left;
            gsNDT.Top = this.Top;
            gsNDT.Width = this.Width;
            gsNDT.Height = this.Height;
            gsNDT.Parent = this.Parent;
            gsNDT.EndInit();

            gsNDT.OnNotifierClick += new gsNotifierBase.NotifierClickHandler(gsNDT_OnNotifierClick);

            gsNDT.Run();
        }

        /// <summary>
        /// Passes the notifier's own sender through unchanged rather than this wrapper; with no
        /// subscribers the click is dropped.
        /// </summary>
        void gsNDT_OnNotifierClick(object sender)
        {
            if (_onAbstractButtonClick != null)
                _onAbstractButtonClick(sender);
        }

        public delegate void AbstractEditButtonClickHandler(object sender);

        private AbstractEditButtonClickHandler _onAbstractButtonClick;
        /// <summary>
        /// The accessors build the new list with Delegate.Combine or Delegate.Remove and store it
        /// with Interlocked.Exchange; removing the last handler leaves null, which the relay
        /// checks.
        /// </summary>
        public event AbstractEditButtonClickHandler OnAbstractButtonClick
        {
            add
            {
                System.Threading.Interlocked.Exchange(ref this._onAbstractButtonClick, (AbstractEditButtonClickHandler)Delegate.Combine(this._onAbstractButtonClick, value));
            }
            remove
            {
                System.Threading.Interlocked.Exchange(ref this._onAbstractButtonClick, (AbstractEditButtonClickHandler)Delegate.Remove(this._onAbstractButtonClick, value));
            }
        }

        /// <summary>
        /// Disposes the notifier after the base teardown, if CreateComponent made one.
        /// </summary>
        protected override void DestroyComponent()
        {
            base.DestroyComponent();

            if (gsNDT != null)
            {
                gsNDT.Dispose();
            }
        }

        private void gsTE_OnControlValueChanged(object sender, object newvalue)
        {
        }

        private void SetInitialValue()
        {
        }
    }
}
