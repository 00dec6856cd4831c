/*
 * Amount entry panel on a plain Canvas: a single text box for the amount, with an on-screen keypad
 * underneath. Keypad presses refocus the text box and are forwarded to gsVirtualKeyboardWrapper,
 * while physical key presses pass through a filter that depends on culture and layout. EndInit
 * sets the initialization flag and then builds and places the children, so layout and style must
 * not run before it. The text box takes focus whenever the panel or the box becomes visible.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Globalization;
using System.Windows.Threading;

using DevExpress.Data;

using pellaVo;


namespace pellaVo.WPF
{
    public class gsPanelImporteCobro : Canvas
    {
        public Window WindowOwner;
        public Canvas FrameOwner;
        private TextBox _ContentEdit;
        private gsVirtualKeyPad _ContentKeyboard;
        /// <summary>
        /// Blocks InitializeLayout and InitializeStyle until EndInit has run.
        /// </summary>
        private bool ComponentInitialized = false;

        public gsPanelImporteCobro()
        {
            Width = 300;
            Height = 300;
            _ContentEdit = new TextBox();
            _ContentKeyboard = new gsVirtualKeyPad();
            _ContentEdit.IsVisibleChanged += new DependencyPropertyChangedEventHandler(_ContentTextBox_IsVisibleChanged);
            IsVisibleChanged += new DependencyPropertyChangedEventHandler(gsPanelKeyboardTicket_IsVisibleChanged);
        }

        private void gsPanelKeyboardTicket_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Focuses the text box as soon as the panel is shown, so typing goes straight to the
            // amount.
            if ((bool)e.NewValue && _ContentEdit != null )
            {
                _ContentEdit.Focus();
            }
        }

        private void _ContentTextBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                _ContentEdit.Focus();
            }
        }

        public override void EndInit()
        {
            // The flag has to be set before InitializeLayout and InitializeStyle run, because both
            // return early without it.
            ComponentInitialized = true;
            base.EndInit();
            InitializeLayout();
            InitializeStyle();
        }

        private gsEnum.VirtualLanguageLayout keyboardLayout;
        public gsEnum.VirtualLanguageLayout KeyboardLayout
        {
            get
            {
                return keyboardLayout;
            }
            set
            {
                // Only an actual change is passed to the keypad; ChangeVirtualKeyboardLayout skips
                // it if the keypad does not exist.
                if (keyboardLayout != value)
                {
                    keyboardLayout = value;
                    ChangeVirtualKeyboardLayout();
                }
            }
        }

        protected virtual void InitializeLayout()
        {
            if (ComponentInitialized)
            {
                //Editboxes
                _ContentKeyboard.BeginInit();
                // CreateComponent is called after EndInit, so the keypad is built with the kind
                // and layout set above. The handler is attached afterwards.
                _ContentKeyboard.VirtualKeyboardKind = gsEnum.VirtualKeyPadKindEnum.Password;
                _ContentKeyboard.KeyboardLayout = KeyboardLayout;
                _ContentKeyboard.Width = 200;
                _ContentKeyboard.Height = 250;
                _ContentKeyboard.EndInit();
                _ContentKeyboard.CreateComponent();
                _ContentKeyboard.OnVirtualKeyPress += new gsVirtualKeyPad.VirtualKeyboardHandler(_ContentKeyboard_OnVirtualKeyPress);

                _ContentEdit.Name = "NOVIRTUAL";
                _ContentEdit.Width = 200;
                _ContentEdit.Height = 40;
                _ContentEdit.FontSize = 24;
                _ContentEdit.PreviewKeyDown += new KeyEventHandler(_ContentPassword_PreviewKeyDown);

                // Enter-key traversal is off, so Enter stays in the amount box.
                _ContentEdit.SetValue(EnterKeyTraversal.IsEnabledProperty, false);

                _ContentEdit.PreviewLostKeyboardFocus += new KeyboardFocusChangedEventHandler(_ContentEdit_PreviewLostKeyboardFocus);

                Children.Add(_ContentEdit);

                Children.Add(_ContentKeyboard);
            }
        }
        private void ChangeVirtualKeyboardLayout()
        {
            if (_ContentKeyboard != null)
            {
                _ContentKeyboard.KeyboardLayout = KeyboardLayout;
            }
        }

        void _ContentEdit_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
        
        }


        /// <summary>
        /// The key that counts as the decimal separator depends on the current culture: OemPeriod
        /// when the separator is ".", OemComma for any other separator.
        /// </summary>
        private void _ContentPassword_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            bool OEMKeyDecimal;
            if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ".")
            {
                OEMKeyDecimal=(e.Key == Key.OemPeriod);
            }
            else
            {
                OEMKeyDecimal = (e.Key == Key.OemComma);
            }
            bool numKey = ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || OEMKeyDecimal);
            bool mainKey = (e.Key >= Key.D0 && e.Key <= Key.D9);

            bool controlKey = e.Key == Key.Return || e.Key == Key.Tab ||
                              e.Key == Key.F4 || e.Key == Key.Left || e.Key == Key.Right ||
                              e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Delete || 
                              e.Key == Key.Home || e.Key == Key.End || e.Key == Key.Back;
            gsEnum.VirtualLanguageLayout caractergrupo = KeyboardLayout;
            // With the French layout, top-row digits need Shift. D5 with Shift passes, while D5
            // alone, numpad digits and anything with Ctrl are blocked. The decimal key passes in
            // every modifier state. Control keys pass only with no modifier.
            if (caractergrupo == gsEnum.VirtualLanguageLayout.French)
            {
                // Se impiden los numpads pq se ejecutan de forma indebida
                if (OEMKeyDecimal && Keyboard.Modifiers != ModifierKeys.Shift)
                {
                    e.Handled = false;
                    return;
                }
                else if (controlKey && Keyboard.Modifiers == ModifierKeys.None)
                {
                    e.Handled = false;
                    return;
                }
                else
                {
                    // The Shift keys themselves are never blocked, so they can be held down for
                    // the next digit.
                    if (((!mainKey && !numKey && !controlKey) || Keyboard.Modifiers != ModifierKeys.Shift) &&
                        (e.Key != Key.LeftShift && e.Key != Key.RightShift))
                    {
                        e.Handled = true;
                    }
                }
            }
            else
            {
                // Other layouts accept digits, the decimal key and the control keys, and only when
                // no modifier is held.
                if ((!mainKey && !numKey && !controlKey) || Keyboard.Modifiers != ModifierKeys.None)
                {
                    e.Handled = true;
                }
            }
        }

        private void _ContentKeyboard_OnVirtualKeyPress(object sender, string Key)
        {
            // Focus goes back to the text box first so the forwarded key lands there rather than
            // on the keypad button.
            _ContentEdit.Focus();
            gsVirtualKeyboardWrapper.VirtualKeyPress(sender, Key);
        }
        public void GainFocus()
        {
            _ContentEdit.Focus();
        
        }
        protected virtual void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                PosicionaLeftTop(_ContentEdit, 0, 0);
                // The keypad sits at 6,40, just below the 40-high text box placed at the origin.
                PosicionaLeftTop(_ContentKeyboard, 6, 40);
            }
        }

        protected void PosicionaLeftTop(Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(Canvas.LeftProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }
        /// <summary>
        /// Anchors to the right edge, unlike PosicionaLeftTop, which anchors to the left.
        /// </summary>
        protected void PosicionaRightTop(Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(Canvas.RightProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }

        public string GetText()
        {
            return _ContentEdit.Text;
        }
        public void SetText(string texto)
        {
            _ContentEdit.Text = texto;
        }
        public void ClearText()
        {
            _ContentEdit.Text = "";
        }

    }
}
