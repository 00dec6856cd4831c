/*
 * Shows a modal WPF message window built from the Kind, Message and StackTrace set on this object
 * and returns its dialog result. Run hides gsAbstractCommon.gsaVK and copies the values into the
 * window between BeginInit and EndInit. Unless gsAbstractCommon.NoGrayMode is set, it disables the
 * application's main window while the dialog is open and afterwards restores the enabled state
 * that window had before. Calls to these shared UI objects sit in catch-all try blocks, so an
 * exception there does not prevent the dialog from showing.
 */
using System;
using System.Windows;

using System.Collections.ObjectModel; //ObservableCollection<>..
using System.Windows.Media; // for brushes
using pellaVo.WPF;

namespace pellaVo.Abstract
{
    public class gsAbstractMessage
    {
        /// <summary>
        /// Created once per instance by the chosen constructor, so caller form and size are fixed
        /// at construction.
        /// </summary>
        private pellaVo.WPF.gsWindowMessage TheMensaje;

        private gsMessage.MensajeKind kind;
        private string caption;
        private string message;
        private string stackTrace;
        

        public gsMessage.MensajeKind Kind
        {
            get { return kind; }
            set { kind = value; }
        }
        public string Caption
        {
            get { return caption;}
            set { caption = value; }
        }
        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        public string StackTrace
        {
            get { return stackTrace; }
            set { stackTrace = value; }
        }

        public gsAbstractMessage()
        {
            TheMensaje = new pellaVo.WPF.gsWindowMessage();
        }
        public gsAbstractMessage(Object _TheCallerForm )
        {
            TheMensaje = new pellaVo.WPF.gsWindowMessage(_TheCallerForm); 
        }
        public gsAbstractMessage(int msgWidth, int msgHeight)
        {
            TheMensaje = new pellaVo.WPF.gsWindowMessage(msgWidth, msgHeight); 
        }
        public gsAbstractMessage(Object _TheCallerForm, int msgWidth, int msgHeight)
        {
            TheMensaje = new pellaVo.WPF.gsWindowMessage(_TheCallerForm, msgWidth, msgHeight); 
        }
        /// <summary>
        /// Only this constructor sets kind; the others leave it at the enum's default until Kind is
        /// assigned.
        /// </summary>
        public gsAbstractMessage(Object _TheCallerForm, int msgWidth, int msgHeight, gsMessage.MensajeKind fMK)
        {
            TheMensaje = new pellaVo.WPF.gsWindowMessage(_TheCallerForm, msgWidth, msgHeight, fMK); 
            kind = fMK;
        }

        /// <summary>
        /// Returns the window's ShowDialog result unchanged, so it may be null as well as true or
        /// false.
        /// </summary>
        public bool? Run(object Parent = null)
        {
            bool GraymodeOn = false;
           
            // Any exception from Hide is swallowed so the message is still shown.
            try
            {
                gsAbstractCommon.gsaVK.Hide();
            }
            catch {}

            this.TheMensaje.BeginInit();
            this.TheMensaje.Kind = this.Kind;
            this.TheMensaje.Message = this.Message;
            this.TheMensaje.StackTrace  = this.StackTrace;
            this.TheMensaje.EndInit();
            this.TheMensaje.MessageDialogClick +=new gsWindowMessage.gsMessageDialogClick(TheMensaje_MessageDialogClick);

            // Starts as true so that, if reading the main window throws, the restore step has a
            // defined value.
            bool EstabaHabilitada = true;
            try
            {

                EstabaHabilitada = System.Windows.Application.Current.MainWindow.IsEnabled;

                // Disabling the main window keeps the user working only in the message while it is
                // open.
                if (!gsAbstractCommon.NoGrayMode)
                {
                    System.Windows.Application.Current.MainWindow.IsEnabled = false;
                }

            }
            catch { }
            // Blocks until the message window closes.
            Nullable<bool>  LaRespuesta = this.TheMensaje.ShowDialog();

            if (GraymodeOn)
            {
                try
                { 
                    gsAbstractCommon.gsaVK.Show();
                }
                catch { }
            }

            try
            {
                // Solo cuando el GrayMode sea true
                if (!gsAbstractCommon.NoGrayMode)
                {
                    // Puts back the saved state rather than forcing true: a main window that was
                    // already disabled before Run stays disabled, while an enabled one goes false
                    // during the dialog and true again here.
                    System.Windows.Application.Current.MainWindow.IsEnabled = EstabaHabilitada;
                }
            }
            catch { }
            
            return LaRespuesta;

    

        }

        private void TheMensaje_MessageDialogClick(object sender, gsWindowMessage.ButtonKindEnum ButtonKind)
        {

        }
      
    } // end class
}
