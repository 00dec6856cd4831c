/*
 * Wraps a gsPopupVirtualKeyboard popup held in fVK and exposes its kind, layout, activation and
 * visibility. Every member checks fVK for null, so before CreateComponent reads return defaults
 * and writes to the kind and activation are dropped, while KeyboardLayout is kept in a field and
 * applied when the popup is created. Show, Hide and IsVisible swallow any exception from the
 * popup, and the popup's activation-change event is re-raised to subscribers as
 * OnKeyboardActivatedChanged.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using static pellaVo.gsEnum;
using pellaVo.WPF;

namespace pellaVo.Abstract
{
    public class gsAbstractVirtualKeyboard
    {
        //Virtual Keyboard Form
        public gsPopupVirtualKeyboard fVK;

        //Properties
        public VirtualKeyboardKindEnum VirtualKeyboardKind
        {
            get
            {
                // With no popup the getter reports Qwerty and the setter has nothing to write
                // into, so the value is not kept.
                if (fVK != null)
                    return fVK._ContentVirtualKeyboard.VirtualKeyboardKind;
                return VirtualKeyboardKindEnum.Qwerty;
            }
            set
            {
                if (fVK != null)
                    fVK._ContentVirtualKeyboard.VirtualKeyboardKind = value;                
            }
        }

        private Visual formularioParent = null;

        public Visual FormularioParent
        {
            get { return formularioParent; }
            set
            {
                formularioParent = value;
                FormularioParentChanged();
            }
        }

        private VirtualLanguageLayout keyboardLayout;

        public VirtualLanguageLayout KeyboardLayout
        {
            get { return keyboardLayout; }
            set
            {
                // Stored locally as well, so a layout set before CreateComponent is still handed
                // to the popup when it is built.
                keyboardLayout = value;
                if (fVK != null)
                    fVK._ContentVirtualKeyboard.KeyboardLayout = value;
            }
        }

        public bool Activated
        {
            get
            {
                return fVK != null && fVK.Activated;
            }
            set
            {
                if (fVK != null)
                    fVK.Activated = value;

                // Reads the property back instead of value, so with no popup it is false and Hide
                // runs, which then does nothing.
                if (!Activated)
                    Hide();
            }
        }

        public bool Visible
        {
            get { return IsVisible(); }
            set
            {
                // Setting true shows the popup only while it is activated; in every other case it
                // is hidden.
                if (value)
                {
                    if (Activated)
                        Show();
                    else
                        Hide();
                }
                else
                {
                    Hide();
                }
            }
        }

        public event KeyboardActivatedChangedHandler OnKeyboardActivatedChanged;

        public gsAbstractVirtualKeyboard()
        {
        }

        /// <summary>
        /// theParent is not stored; this constructor behaves like the parameterless one.
        /// </summary>
        public gsAbstractVirtualKeyboard(Object theParent)
        {
        }

        //Metodos de acao
        public void CreateComponent()
        {
            fVK = new gsPopupVirtualKeyboard(VirtualKeyboardKind);
            fVK._ContentVirtualKeyboard.KeyboardLayout = KeyboardLayout;
            fVK.BeginInit();
            fVK.EndInit();
            // The popup starts closed; Show opens it, and IsVisible reports its IsOpen state.
            fVK.IsOpen = false;

            fVK.OnKeyboardActivatedChanged += KeyboardActivatedChanged;
        }

        private void FormularioParentChanged()
        {            
        }

        public void Show()
        {
            try
            {
                if (fVK != null)
                    fVK.Show();
            }
            catch { }
        }

        public void Hide()
        {
            try
            {
                if (fVK != null)
                    fVK.Hide();
            }
            catch { }
        }

        public bool IsVisible()
        {
            try
            {
                if (fVK != null)
                    return fVK.IsOpen;
                else
                    return false;
            }
            catch
            {
                // An exception while reading IsOpen is reported as not visible.
                return false;
            }
        }

        public delegate void KeyboardActivatedChangedHandler(Boolean activated);

        public void KeyboardActivatedChanged(Boolean activated)
        {
            if (OnKeyboardActivatedChanged != null)
                OnKeyboardActivatedChanged(activated);
        }
    }
}
