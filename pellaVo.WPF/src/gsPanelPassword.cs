/*
 * Builds a numeric password entry panel: a 300x300 Canvas holding a PasswordBox and an on-screen
 * keypad. Both children are created in the constructor, but they are configured, wired and added
 * only when EndInit runs, which sets the ComponentInitialized flag that InitializeLayout and
 * InitializeStyle check. Keys typed on a physical keyboard are filtered in PreviewKeyDown
 * according to KeyboardLayout. Keypad presses refocus the password box and are passed on to
 * gsVirtualKeyboardWrapper. Callers read or reset the entry through GetPassword and ClearPassword,
 * and move focus with GainFocus.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using pellaVo.WPF;

namespace pellaVo.WPF
{
    public class gsPanelPassword : Canvas
    {

        #region · Protected Currents Members ·

        /// <summary>
        /// WindowOwner and FrameOwner are only stored for callers; nothing in this class reads
        /// them.
        /// </summary>
        public Window WindowOwner;
        public Canvas FrameOwner;

        #endregion

        #region · Protected BO members ·
        PasswordBox _ContentPassword;
        gsVirtualKeyPad _ContentKeyboard;
        #endregion

        /// <summary>
        /// Both children exist from construction, so the KeyboardLayout setter and GainFocus can
        /// reach them before EndInit, but they join the canvas only in InitializeLayout.
        /// </summary>
        public gsPanelPassword()
        {
            this.Width = 300.0;
            this.Height = 300.0;
            _ContentPassword = new PasswordBox();
            _ContentKeyboard = new gsVirtualKeyPad();

        }

        #region· Private Fields ·

        /// <summary>
        /// Set by EndInit; until then InitializeLayout and InitializeStyle do nothing.
        /// </summary>
        private Boolean
            ComponentInitialized;


        #endregion

        private pellaVo.gsEnum.VirtualLanguageLayout keyboardLayout;

        public pellaVo.gsEnum.VirtualLanguageLayout KeyboardLayout
        {
            get { return keyboardLayout; }
            set 
            { 
                // Only a real change is pushed to the keypad; a value set before EndInit still
                // reaches the keypad object, and InitializeLayout copies it again.
                if (keyboardLayout != value)
                {
                    keyboardLayout = value;
                    ChangeVirtualKeyboardLayout();
                }
            }
        }

        /// <summary>
        /// The flag is set first because both builders check it; the base EndInit completes before
        /// the children are built and placed.
        /// </summary>
        public override void EndInit()
        {
            this.ComponentInitialized = true;
            base.EndInit();

            InitializeLayout();
            InitializeStyle();

        }

        #region · Layout Subfunctions ·

        protected virtual void InitializeLayout()
        {
            if (this.ComponentInitialized)
            {

                // Kind, layout and size are all set between the keypad's own BeginInit and
                // EndInit, and CreateComponent is called only after that EndInit.
                _ContentKeyboard.BeginInit();
                _ContentKeyboard.VirtualKeyboardKind = pellaVo.gsEnum.VirtualKeyPadKindEnum.Password;
                _ContentKeyboard.KeyboardLayout = KeyboardLayout;
                _ContentKeyboard.Width = 300;
                _ContentKeyboard.Height = 250;
                _ContentKeyboard.EndInit();
                _ContentKeyboard.CreateComponent();

                _ContentKeyboard.OnVirtualKeyPress += new gsVirtualKeyPad.VirtualKeyboardHandler(_ContentKeyboard_OnVirtualKeyPress);

                _ContentPassword.Name = "NOVIRTUAL";
                _ContentPassword.Width = 200;
                _ContentPassword.Height = 48;
                _ContentPassword.FontSize = 24;
                // Physical key presses are filtered here before the PasswordBox sees them.
                _ContentPassword.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(_ContentPassword_PreviewKeyDown);
                this.Children.Add(_ContentPassword);
                this.Children.Add(_ContentKeyboard);

            }
            
        }

        private void _ContentPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {

            String PasswordClean = _ContentPassword.Password;
            String NewPassword = "";
            String Valid = "1234567890";

            foreach (Char c in PasswordClean)
            {
                if (Valid.IndexOf(c) >= 0) NewPassword = NewPassword + c;
            }

            if (NewPassword != PasswordClean) _ContentPassword.Password = NewPassword;


        }

        private void ChangeVirtualKeyboardLayout()
        {
            if (_ContentKeyboard != null) _ContentKeyboard.KeyboardLayout = KeyboardLayout;
        }

        public void GainFocus()
        {
            _ContentPassword.Focus();
        }

        /// <summary>
        /// Setting e.Handled stops the key from reaching the PasswordBox. Digits, keypad digits and
        /// the listed navigation and editing keys form the allowed set.
        /// </summary>
        void _ContentPassword_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            Boolean Numbers = (e.Key >= System.Windows.Input.Key.D0 && (e.Key <= System.Windows.Input.Key.D9));
            Boolean Keypad = (e.Key >= System.Windows.Input.Key.NumPad0 && (e.Key <= System.Windows.Input.Key.NumPad9));
            Boolean Function = (e.Key == System.Windows.Input.Key.Return ||
                e.Key == System.Windows.Input.Key.Tab ||
                e.Key == System.Windows.Input.Key.F4 ||
                e.Key == System.Windows.Input.Key.Left ||
                e.Key == System.Windows.Input.Key.Right ||
                e.Key == System.Windows.Input.Key.Up ||
                e.Key == System.Windows.Input.Key.Down ||
                e.Key == System.Windows.Input.Key.Delete ||
                e.Key == System.Windows.Input.Key.Home ||
                e.Key == System.Windows.Input.Key.End ||
                e.Key == System.Windows.Input.Key.Back);

            switch (KeyboardLayout)
            {
                // French: a listed function key passes when no modifier is held. Any other key is
                // blocked unless it is a digit, keypad digit or function key with exactly Shift
                // held, or is a Shift key itself, so Shift can be pressed. Example: Shift+D5
                // passes; D5 alone and NumPad5 alone are blocked.
                case pellaVo.gsEnum.VirtualLanguageLayout.French:

                    if ((Function) && (System.Windows.Input.Keyboard.Modifiers == System.Windows.Input.ModifierKeys.None))
                    {
                        e.Handled = false;
                        break;
                    }
                    else if ((((!Keypad) && (!Numbers) && (!Function)) || (System.Windows.Input.Keyboard.Modifiers != System.Windows.Input.ModifierKeys.Shift)) && (e.Key != System.Windows.Input.Key.LeftShift) && (e.Key != System.Windows.Input.Key.RightShift)) e.Handled = true; // Nor Numbers or KeyPad: stop handling
                    break;

                default:

                    // Other layouts: only unmodified digits, keypad digits and function keys pass,
                    // so Shift+D5 or Ctrl+V is blocked.
                    if (((!Keypad) && (!Numbers) && (!Function)) || (System.Windows.Input.Keyboard.Modifiers != System.Windows.Input.ModifierKeys.None)) e.Handled = true; // Nor Numbers or KeyPad: stop handling
                    break;
            }
        }

        /// <summary>
        /// Focus moves to the password box first, so it is the focused element when the key is
        /// handed to gsVirtualKeyboardWrapper.VirtualKeyPress.
        /// </summary>
        void _ContentKeyboard_OnVirtualKeyPress(object sender, String Key)
        {
            _ContentPassword.Focus();
            gsVirtualKeyboardWrapper.VirtualKeyPress(sender, Key);
        }

        protected virtual void InitializeStyle()
        {
            if (this.ComponentInitialized)
            {
                // The 48-high password box sits at the top; the keypad starts at y=60, leaving a
                // 12-unit gap, and is indented by 6.
                PosicionaLeftTop(this._ContentPassword, 0, 0);

                PosicionaLeftTop(_ContentKeyboard, 6, 60);


            }
        }

        #region · Posicionamento Centralizado ·
        /// <summary>
        /// Sets Canvas attached positions, which take effect only while the element's parent is a
        /// Canvas.
        /// </summary>
        protected void PosicionaLeftTop(Visual Elemento, Double X, Double Y)
        {
            Elemento.SetValue(Canvas.LeftProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }

        //Posiciona Relativamente a Direita e ao Topo  
        protected void PosicionaRightTop(Visual Elemento, Double X, Double Y)
        {
            Elemento.SetValue(Canvas.RightProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }

        #endregion

        /// <summary>
        /// Returns the entered text as a plain string.
        /// </summary>
        public String GetPassword()
        {
            return _ContentPassword.Password;
        }

        public void ClearPassword()
        {
            _ContentPassword.Clear();
        }

        #endregion

    }
}
