/*
 * Wraps a gsPopupTimedMessage popup that is created in the constructor with its message and
 * resource. CreateComponent must run next, to complete initialization and leave the popup closed.
 * Show, ShowTimed and Hide forward to the popup and swallow any exception. Visible maps writes to
 * Show or Hide and reads to the popup's IsOpen state. Mensaje and Resource pass through, returning
 * an empty string when there is no popup.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using pellaVo.WPF;

namespace pellaVo.Abstract
{
    public class gsAbstractPopupTimedMessage
    {
        /// <summary>
        /// Public and writable, so outside code can replace or null it. Every member here checks it
        /// for null first, except CreateComponent.
        /// </summary>
        public gsPopupTimedMessage fVK;
        private Visual formularioParent;
        /// <summary>
        /// Each assignment calls the FormularioParentChanged hook after storing the value, even if
        /// the value did not change.
        /// </summary>
        public Visual FormularioParent
        {
            get
            {
                return formularioParent;
            }
            set
            {
                formularioParent = value;
                FormularioParentChanged();
            }
        }
        /// <summary>
        /// Reads report false instead of throwing when the popup is missing or its state cannot be
        /// read.
        /// </summary>
        public bool Visible
        {
            get
            {
                return IsVisible();
            }
            set
            {
                if (value == true)
                    this.Show();
                else
                    this.Hide();
            }
        }
        public string Mensaje
        {
            get
            {
                if (fVK != null)
                {
                    return fVK.Mensaje;
                }
                else
                    return "";
            }
            set
            {
                if (fVK != null)
                {
                    fVK.Mensaje = value;
                }
            }
        }
        public string Resource
        {
            get
            {
                if (fVK != null)
                {
                    return fVK.Resource;
                }
                else
                    return "";
            }
            set
            {
                if (fVK != null)
                {
                    fVK.Resource = value;
                }
            }
        }
        /// <summary>
        /// The popup is built here and not in CreateComponent, so Mensaje and Resource can be used
        /// as soon as the constructor returns.
        /// </summary>
        public gsAbstractPopupTimedMessage(string Mensaje,string Resource) : base()
        {
            fVK = new gsPopupTimedMessage(Mensaje,Resource);
        }
        public void CreateComponent()
        {
            fVK.BeginInit();
            fVK.EndInit();
            // Setting IsOpen to false after initialization keeps the popup from showing until Show
            // or ShowTimed is called.
            fVK.IsOpen = false;
        }
        private void FormularioParentChanged()
        {

        }
        public void Show()
        {
            // Errors from the popup are swallowed, so a failed show leaves the caller with no
            // signal other than IsVisible.
            try
            {
                if (fVK != null)
                {
                    fVK.Show();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// The duration in seconds is passed through unchecked. The popup's ShowTimed decides how
        /// zero or negative values behave.
        /// </summary>
        public void ShowTimed(double seconds)
        {
            try
            {
                if (fVK != null)
                {
                    fVK.ShowTimed(seconds);
                }

            }
            catch
            {

            }
        }

        public void Hide()
        {
            try
            {
                if (fVK != null)
                {
                    fVK.Hide();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Any exception while reading IsOpen is turned into false.
        /// </summary>
        public bool IsVisible()
        {
            try
            {
                if (fVK != null)
                {
                    return fVK.IsOpen;
                }
                else
                    return (false);
            }
            catch
            {
                return false;
            }

        }

    }
}
