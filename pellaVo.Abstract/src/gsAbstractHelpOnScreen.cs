/*
 * Shows a modal help window whose caption and message come from this wrapper's properties. A
 * constructor picks the gsWindowHelpOnScreen overload, optionally with the calling form and a
 * message size. Run copies Caption and Message into that window, hides the shared gsaVK, shows the
 * window as a dialog and returns its result.
 */
using System.Windows;
using pellaVo.WPF;

namespace pellaVo.Abstract
{
    public class gsAbstractHelpOnScreen
    {
        /// <summary>
        /// Created by each constructor, so it is never null when Run uses it.
        /// </summary>
        private gsWindowHelpOnScreen fHOS;

        #region Properties
        private string caption;

        public string Caption
        {
            get { return this.caption; }
            set { this.caption = value; }
        }

        private string message;

        public string Message
        {
            get { return this.message; }
            set { this.message = value; }
        }

        private object parent;

        public object Parent
        {
            get { return this.parent; }
            set { this.parent = value; }
        }
        #endregion

        public gsAbstractHelpOnScreen()
        {
            fHOS = new gsWindowHelpOnScreen();
        }

        public gsAbstractHelpOnScreen(object _TheCallerForm)
        {
            fHOS = new gsWindowHelpOnScreen(_TheCallerForm);
        }

        public gsAbstractHelpOnScreen(int msgWidth, int msgHeight)
        {
            fHOS = new gsWindowHelpOnScreen(msgWidth, msgHeight);
        }

        public gsAbstractHelpOnScreen(object _TheCallerForm, int msgWidth, int msgHeight)
        {
            fHOS = new gsWindowHelpOnScreen(_TheCallerForm, msgWidth, msgHeight);
        }

        public bool? Run()
        {
            bool BoolVK = false;
            gsAbstractCommon.gsaVK.Hide();


            // Message and Caption are copied only here, so setting them once the dialog is showing
            // does not change the window.
            fHOS.BeginInit();

            fHOS.Message = this.Message;
            fHOS.Caption = this.Caption;

            fHOS.EndInit();

            fHOS.HelpButtonClick += new gsWindowHelpOnScreen.gsHelpButtonClick(fHOS_HelpButtonClick);
            bool? res = fHOS.ShowDialog();
            if (BoolVK == true)
            {
                gsAbstractCommon.gsaVK.Show();
            }
            return res;
        }

        void fHOS_HelpButtonClick(object sender, gsWindowHelpOnScreen.ButtonKindEnum ButtonKind)
        {
        }
    }
}
