/*
 * Combines a single-line text box with an on-screen keypad of the Documento kind on a 300 by 300
 * canvas. Each keypad press first moves focus to the text box and then sends the key through
 * gsVirtualKeyboardWrapper, so the keystroke lands in that box. Pressing Return in the box raises
 * OnEnterKey, and special characters from the keypad are passed on through
 * OnSpecialCharacterPress. Its children are built and placed only from EndInit, so callers must
 * wrap setup in BeginInit and EndInit.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using pellaVo.Persistence;

namespace pellaVo.WPF
{
    public class gsPanelKeyboardDocumento : Canvas
    {
        /// <summary>
        /// The handler takes no arguments; subscribers read the entered text through GetText.
        /// </summary>
        public delegate void EnterKeyHandler();
        public delegate void SpecialCharacterPressHandler(object sender, string key);

        public Window WindowOwner;
        public Canvas FrameOwner;

        private TextBox _ContentTextBox;
        private gsVirtualKeyPad _ContentKeyboard;

        /// <summary>
        /// Set only in EndInit; until then the layout and style methods do nothing.
        /// </summary>
        private Boolean ComponentInitialized;

        private gsEnum.VirtualLanguageLayout keyboardLayout;
        /// <summary>
        /// Changing the layout is passed to the keypad at once. Setting it before EndInit is kept
        /// and applied when InitializeLayout builds the keypad.
        /// </summary>
        public gsEnum.VirtualLanguageLayout KeyboardLayout
        {
            get { return keyboardLayout; }
            set
            {
                if (keyboardLayout != value)
                {
                    keyboardLayout = value;
                    ChangeVirtualKeyboardLayout();
                }
            }
        }

        /// <summary>
        /// Both children are created here, so the fields are never null, but they are not added to
        /// the canvas until EndInit.
        /// </summary>
        public gsPanelKeyboardDocumento()
        {
            this.Width = 300;
            this.Height = 300;

            _ContentTextBox = new TextBox();
            _ContentKeyboard = new gsVirtualKeyPad();

            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(gsPanelKeyboardTicket_IsEnabledChanged);
        }

        /// <summary>
        /// Re-enabling the panel puts focus back in the text box so typing can continue.
        /// </summary>
        void gsPanelKeyboardTicket_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == true)
            {
                this._ContentTextBox.Focus();
            }
        }

        /// <summary>
        /// The flag must be set before InitializeLayout and InitializeStyle run, because both
        /// return without doing anything while it is false.
        /// </summary>
        public override void EndInit()
        {
            ComponentInitialized = true;
            base.EndInit();

            InitializeLayout();
            InitializeStyle();
        }

        protected virtual void InitializeLayout()
        {
            if (ComponentInitialized)
            {
                // The keypad is configured between its own BeginInit and EndInit, and then its
                // buttons are built by CreateComponent.
                _ContentKeyboard.BeginInit();
                _ContentKeyboard.VirtualKeyboardKind = gsEnum.VirtualKeyPadKindEnum.Documento;
                _ContentKeyboard.KeyboardLayout = this.KeyboardLayout;
                _ContentKeyboard.Width = 300;
                _ContentKeyboard.Height = 250;
                _ContentKeyboard.EndInit();
                _ContentKeyboard.CreateComponent();
                _ContentKeyboard.OnVirtualKeyPress += new gsVirtualKeyPad.VirtualKeyboardHandler(_ContentKeyboard_OnVirtualKeyPress);
                _ContentKeyboard.OnSpecialCharacterPress += new gsVirtualKeyPad.SpecialCharacterHandler(_ContentKeyboard_OnSpecialCharacterPress);

                // The name lets other code recognise this box, and Enter traversal is turned off,
                // so Return stays here and raises OnEnterKey instead of moving focus.
                _ContentTextBox.Name = "NOVIRTUAL";
                _ContentTextBox.Width = 240;
                _ContentTextBox.Height = 40;
                _ContentTextBox.FontSize = 24;
                _ContentTextBox.KeyDown += new KeyEventHandler(_ContentTextBox_KeyDown);
                _ContentTextBox.SetValue(EnterKeyTraversal.IsEnabledProperty, false);
                // In WPF, handling the preview focus-loss event cancels the focus change, so the
                // text box keeps focus while keypad buttons are pressed.
                _ContentTextBox.PreviewLostKeyboardFocus += new KeyboardFocusChangedEventHandler(_ContentTextBox_PreviewLostKeyboardFocus);
                this.Children.Add(_ContentTextBox);
                this.Children.Add(_ContentKeyboard);
            }
        }

        private void ChangeVirtualKeyboardLayout()
        {
            if (_ContentKeyboard != null) _ContentKeyboard.KeyboardLayout = this.KeyboardLayout;
        }

        /// <summary>
        /// Passes keypad special characters straight on to subscribers; with no subscriber they are
        /// dropped.
        /// </summary>
        void _ContentKeyboard_OnSpecialCharacterPress(object sender, string Key)
        {
            if (OnSpecialCharacterPress != null)
            {
                OnSpecialCharacterPress(sender, Key);
            }
        }

        void _ContentTextBox_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            e.Handled = true;//This routed event will not progress further along the route.
        }
        public event EnterKeyHandler OnEnterKey;
        public event SpecialCharacterPressHandler OnSpecialCharacterPress;
        /// <summary>
        /// Only Return is acted on; other keys reach the text box normally.
        /// </summary>
        void _ContentTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (OnEnterKey != null)
                    OnEnterKey();
            }
        }

        private void _ContentKeyboard_OnVirtualKeyPress(object sender, string Key)
        {
            // Focus must be in the text box before the key is sent, or the key would go to
            // whichever element has focus.
            this._ContentTextBox.Focus();
            pellaVo.WPF.gsVirtualKeyboardWrapper.VirtualKeyPress(sender, Key);
        }

        #region Manejo del panel de contenido de la ventana.

        /// <summary>
        /// Se encarga de mostrar el estilo especificado a los elementos que se crean en el tiempo de ejecución
        /// </summary>
        protected virtual void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                // iniciamos las posiciones.

                PosicionaLeftTop(_ContentTextBox, 0, 0);
                // The keypad sits at y = 38, so its 250-high area overlaps the bottom 2 pixels of
                // the 40-high text box. The offset of -5 pulls it slightly left of the canvas
                // edge.
                PosicionaLeftTop(_ContentKeyboard, -5, 38);

            }
        }

        #endregion Manejo del panel de contenido de la ventana.

        public void GainFocus()
        {
            this._ContentTextBox.Focus();
        }

        protected void PosicionaLeftTop(Visual Elemento, Double X, Double Y)
        {
            Elemento.SetValue(Canvas.LeftProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }

        protected void PosicionaRightTop(Visual Elemento, Double X, Double Y)
        {
            Elemento.SetValue(Canvas.RightProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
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
