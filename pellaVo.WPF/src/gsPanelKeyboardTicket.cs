/*
 * Pairs a text box with a virtual key pad on a fixed 300 x 300 canvas for touch entry. The
 * children are built and positioned only after EndInit; before then, KeyboardLayout changes go
 * straight to the pad. A pad key press refocuses the text box and hands the key to
 * gsVirtualKeyboardWrapper. Special keys are relayed through OnSpecialCharacterPress, and Return
 * in the text box raises OnEnterKey. Becoming visible or enabled moves focus back to the text box.
 */
using System;

using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;

namespace pellaVo.WPF
{
    public class gsPanelKeyboardTicket : Canvas
    {
        public Window WindowOwner;
        public Canvas FrameOwner;

        private TextBox _ContentTextBox;
        private gsVirtualKeyPad _ContentKeyboard;

        private bool ComponentInitialized = false;

        private gsEnum.VirtualLanguageLayout keyboardLayout;
        public gsEnum.VirtualLanguageLayout KeyboardLayout
        {
            get { return keyboardLayout; }
            set
            {
                // Only a real change is forwarded; the pad exists from the constructor on, so this
                // also works before EndInit.
                if (keyboardLayout != value)
                {
                    keyboardLayout = value;
                    ChangeVirtualKeyboardLayout();
                }
            }
        }

        public delegate void EnterKeyHandler();

        public delegate void SpecialCharacterPressHandler(object sender, string key);

        public gsPanelKeyboardTicket()
        {
            this.Width = 300;
            this.Height = 300;

            _ContentTextBox = new TextBox();
            // Both children are created here so that handlers and setters can use them before
            // EndInit; they are added to the canvas only in InitializeLayout.
            _ContentKeyboard = new gsVirtualKeyPad{};

            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(gsPanelKeyboardTicket_IsEnabledChanged);
            _ContentTextBox.IsVisibleChanged += new DependencyPropertyChangedEventHandler(_ContentTextBox_IsVisibleChanged);
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(gsPanelKeyboardTicket_IsVisibleChanged);
        }

        void gsPanelKeyboardTicket_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Focus is taken only on becoming visible; hiding does nothing.
            if ((Boolean)e.NewValue == true)
            {
                if (_ContentTextBox != null)
                {
                    _ContentTextBox.Focus();
                }
            }
        }

        void _ContentTextBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((Boolean)e.NewValue == true)
            {
                _ContentTextBox.Focus();
            }
        }

        private void gsPanelKeyboardTicket_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((Boolean)e.NewValue == true)
            {
                _ContentTextBox.Focus();
            }
        }

        public override void EndInit()
        {
            // The flag is set first because InitializeLayout and InitializeStyle do nothing while
            // it is false. Layout must come before style, since style positions the children that
            // layout adds.
            ComponentInitialized = true;

            base.EndInit();

            InitializeLayout();

            InitializeStyle();
        }
        protected virtual void InitializeLayout()
        {
            if (ComponentInitialized == true)
            {
                // The pad's kind, layout and size are all set inside BeginInit/EndInit, before
                // CreateComponent runs.
                _ContentKeyboard.BeginInit();
                _ContentKeyboard.VirtualKeyboardKind = gsEnum.VirtualKeyPadKindEnum.Venta;
                _ContentKeyboard.KeyboardLayout = KeyboardLayout;
                _ContentKeyboard.Width = 300;
                _ContentKeyboard.Height = 250;
                _ContentKeyboard.EndInit();
                _ContentKeyboard.CreateComponent();
                // Handlers are attached on every call; EndInit is the only caller here, so each is
                // attached once per EndInit.
                _ContentKeyboard.OnVirtualKeyPress += _ContentKeyboard_OnVirtualKeyPress;
                _ContentKeyboard.OnSpecialCharacterPress += _ContentKeyboard_OnSpecialCharacterPress;



                _ContentTextBox.Name = "NOVIRTUAL";
                _ContentTextBox.Width = 300;
                _ContentTextBox.Height = 40;
                _ContentTextBox.FontSize = 24;
                _ContentTextBox.KeyDown += new System.Windows.Input.KeyEventHandler(_ContentTextBox_KeyDown);
                _ContentTextBox.SetValue(EnterKeyTraversal.IsEnabledProperty, false);
                _ContentTextBox.PreviewLostKeyboardFocus += _ContentTextBox_PreviewLostKeyboardFocus;

                this.Children.Add(_ContentTextBox);
                this.Children.Add(_ContentKeyboard);
            }
        }

        private void ChangeVirtualKeyboardLayout()
        {
            if (_ContentKeyboard != null)
            {
                _ContentKeyboard.KeyboardLayout = KeyboardLayout;
            }
        }

        private void _ContentKeyboard_OnSpecialCharacterPress(object sender, string Key)
        {
            // The pad's own sender is passed on, not this panel.
            if (OnSpecialCharacterPress != null)
            {
                OnSpecialCharacterPress(sender, Key);
            }
        }

        private void _ContentTextBox_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
        }

        public event EnterKeyHandler OnEnterKey;
        public event SpecialCharacterPressHandler OnSpecialCharacterPress;

        void _ContentTextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only Return raises OnEnterKey; other keys are not handled here.
            if(e.Key == Key.Return)
            {
                if(OnEnterKey!=null)
                {
                    OnEnterKey();
                }
            }
        }

        private void _ContentKeyboard_OnVirtualKeyPress(object sender, string Key)
        {
            // Focus moves to the text box before the key is forwarded, so the text box holds
            // keyboard focus while gsVirtualKeyboardWrapper.VirtualKeyPress runs.
            _ContentTextBox.Focus();
            gsVirtualKeyboardWrapper.VirtualKeyPress(sender, Key);
        }


        protected virtual void InitializeStyle()
        {
            if (ComponentInitialized == true)
            {
                PosicionaLeftTop(_ContentTextBox, 0, 0);
                // The 250-high pad starts 38 from the top, within the last 2 units of the 40-high
                // text box, and 5 left of the panel edge.
                PosicionaLeftTop(_ContentKeyboard, -5, 38);
            }
        }

        public void GainFocus()
        {
            _ContentTextBox.Focus();
        }

        protected void PosicionaLeftTop(Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(Canvas.LeftProperty, (double)X);
            Elemento.SetValue(Canvas.TopProperty, (double)Y);
        }
        protected void PosicionaRightTop(Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(Canvas.RightProperty, (double)X);
            Elemento.SetValue(Canvas.TopProperty, (double)Y);
        }

        public string GetText()
        {
            return _ContentTextBox.Text;
        }

        public void ClearText()
        {
            _ContentTextBox.Text = "";
        }

        public void SetText(string value)
        {
            _ContentTextBox.Text = value;
        }
    }
}
