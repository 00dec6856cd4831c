/*
 * Wraps a gsNotifierUsuario control. CreateComponent builds it with this object's position, size
 * and parent, then relays its click as OnAbstractButtonClick with the notifier as sender. SetValue
 * passes a version string on to the notifier and needs CreateComponent to have run.
 * DestroyComponent runs the base teardown before disposing the notifier.
 */
using pellaVo.WPF;
using System.Windows;
using System.Windows.Controls;

namespace pellaVo.Abstract
{
    public class gsAbstractNotifierUsuario : gsAbstractNotifierBase
    {
        public delegate void AbstractEditButtonClickHandler(object sender);
        public event AbstractEditButtonClickHandler OnAbstractButtonClick;

        private gsNotifierUsuario gsNDT;

        public gsAbstractNotifierUsuario()
        {
        }

        public gsAbstractNotifierUsuario(object theParent): base(theParent)
        {
        }

        public void CreateComponent()
        {
            gsNDT = new gsNotifierUsuario();
            gsNDT.BeginInit();
            gsNDT.Left = Left;
            gsNDT.Top = Top;
            gsNDT.Width = Width;
            gsNDT.Height = Height;

            gsNDT.Parent = Parent;
            gsNDT.EndInit();

            // The click handler is attached after EndInit, and no further build step is run on the
            // notifier.
            gsNDT.OnNotifierClick += gsNDT_OnNotifierClick; 
        }

        /// <summary>
        /// Copies the event to a local before invoking it, so a handler removed between the check
        /// and the call cannot cause a null invocation.
        /// </summary>
        private void gsNDT_OnNotifierClick(object sender)
        {
            AbstractEditButtonClickHandler k = OnAbstractButtonClick;
            if (k != null)
                k(sender);
        }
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
        /// <summary>
        /// The notifier is null until CreateComponent, so calling this earlier throws a
        /// NullReferenceException.
        /// </summary>
        public void SetValue(string version)
        {
            gsNDT.RefreshVersionProcedure(version);
        }


    }
}
