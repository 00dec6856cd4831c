/*
 * Hosts a gsVirtualKeyboard control inside the base popup and ties its visibility to focus.
 * Activated either opens the keyboard through gsCore for a suitable focused field or hides it,
 * then raises OnKeyboardActivatedChanged. Show and Hide pair opening and closing with the
 * keyboard's CreateThread and CancelThread. Key presses are forwarded to gsVirtualKeyboardWrapper,
 * focus is handed back when the popup would take it, and the popup size follows the keyboard kind.
 */
namespace pellaVo.WPF {
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Input;
    using System.Windows.Threading;

    using pellaVo;
    
    public class gsPopupVirtualKeyboard : gsBasePopupV4 {
        private bool activated;

        public gsVirtualKeyboard _ContentVirtualKeyboard;

        /// <summary>
        /// The change event is raised on every assignment, even when the value is unchanged.
        /// Setting true does not open the popup directly: TryShow goes through
        /// gsCore.ShowVirtualKeyboard, and only for an eligible focused element.
        /// </summary>
        public bool Activated
        {
            get {
                return this.activated;
            }
            set {
                this.activated = value;
                if (this.activated == false)
                {
                    this.Hide();
                }
                else
                {
                    this.TryShow();
                }
                this.KeyboardActivatedChanged(this.activated);
            }
        }
        
        /// <summary>
        /// Setting true opens the popup only while Activated is true; in every other case it hides
        /// the popup.
        /// </summary>
        public bool Visible {
            get {
                return this.IsVisible();
            }
            set {
                if (value == true) {
                    if (activated) {
                        Show();
                    } else {
                        Hide();
                    }
                } else {
                    Hide();
                }
            }
        }
        
        public bool IsVisible() {
            return this.IsOpen;
        }
        
        /// <summary>
        /// These sizes are set before initialization, so ChangeSize does nothing yet and EndInit
        /// applies them later. With zero external and element padding plus the base 4-pixel border
        /// and 1-pixel border padding, the scroll area is 1020 − 8 − 2 = 1010 by 280 − 8 − 2 = 270,
        /// which matches the keyboard size set in InitializeLayout.
        /// </summary>
        public gsPopupVirtualKeyboard(gsEnum.VirtualKeyboardKindEnum virtualKeyboardKind) : 
                base() {
            this.AnnimatePopup = false;
            this.WindowWidth = 1020;
            this.WindowHeight = 280;
            this.StaysOpen = true;
            this._ContentVirtualKeyboard = new gsVirtualKeyboard();
            this._ContentVirtualKeyboard.VirtualKeyboardKind = virtualKeyboardKind;
            this._ContentVirtualKeyboard.OnVirtualKeyboardKindChanged += _ContentVirtualKeyboard_OnVirtualKeyboardKindChanged;
            this.ElementExternalPadding = new System.Windows.Thickness(0);
            this.ElementPadding = new System.Windows.Thickness(0);
            this.PreviewGotKeyboardFocus += gsPopupVirtualKeyboard_PreviewGotKeyboardFocus;
            this.MouseDown += gsPopupVirtualKeyboard_MouseDown;
            this.StaysOpen = true;
        }

        /// <summary>
        /// Marks mouse presses as handled so they do not bubble past the popup.
        /// </summary>
        void gsPopupVirtualKeyboard_MouseDown(object sender, MouseButtonEventArgs e) {
            e.Handled = true;
        }

        /// <summary>
        /// Qwerty and Numeric each get their own logical size, and any other kind keeps the current
        /// size. Resizing goes through ChangeSize, which applies only after initialization.
        /// </summary>
        private void _ContentVirtualKeyboard_OnVirtualKeyboardKindChanged() {
            switch(_ContentVirtualKeyboard.VirtualKeyboardKind) {
                case gsEnum.VirtualKeyboardKindEnum.Qwerty: {
                        this.WindowWidth = 1020;
                        this.WindowHeight = 280;
                        break;
                    }
                case gsEnum.VirtualKeyboardKindEnum.Numeric: {
                        this.WindowWidth = 380;
                        this.WindowHeight = 230;
                        break;
                    }

            }
        }

        /// <summary>
        /// When an element inside the popup is about to get keyboard focus, focus is returned to
        /// the element that had it, so typing keeps going to the original field.
        /// </summary>
        void gsPopupVirtualKeyboard_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
            if (e.OldFocus != null) {
                e.OldFocus.Focus();
            }
            e.Handled = true;
        }
        
        /// <summary>
        /// The keyboard is sized and initialized before CreateComponent, then placed on
        /// _ContentCanvas inside the base scroll viewer; this runs on each EndInit.
        /// </summary>
        protected override void InitializeLayout() {
            if (this.ComponentInitialized) {
                base.InitializeLayout();
                this._ContentBorder.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                this._ContentBorder.Background.Opacity = 0.8;
                this._ContentVirtualKeyboard.BeginInit();
                this._ContentVirtualKeyboard.Width = 1010;
                this._ContentVirtualKeyboard.Height = 270;
                this._ContentVirtualKeyboard.EndInit();
                this._ContentVirtualKeyboard.OnVirtualKeyPress += _ContentVirtualKeyboard_OnVirtualKeyPress;
                this._ContentVirtualKeyboard.CreateComponent();
                this._ContentCanvas.Children.Add(this._ContentVirtualKeyboard);
            }
        }
        
        /// <summary>
        /// After the base sizing, the border effect is cleared and the keyboard is pinned at the
        /// canvas origin; exceptions are swallowed here too.
        /// </summary>
        protected override void InitializeStyle() {
            if (this.ComponentInitialized) {
                try {
                    base.InitializeStyle();
                    this._ContentBorder.Effect = null;
                    this.PosicionaLeftTop(this._ContentVirtualKeyboard, 0, 0);
                } catch {
                }
            }
        }
        
        private void _ContentVirtualKeyboard_OnVirtualKeyPress(object sender, string theKey) {
            gsVirtualKeyboardWrapper.VirtualKeyPress(sender, theKey);
        }
        
        public void Show() {
            this.IsOpen = true;
            if (this._ContentVirtualKeyboard != null) {
                this._ContentVirtualKeyboard.CreateThread();
            }
        }

        public void Hide() {
            this.IsOpen = false;
            if (this._ContentVirtualKeyboard != null) {
                this._ContentVirtualKeyboard.CancelThread();
            }
        }
        
        /// <summary>
        /// Matches on the exact runtime type name, so subclasses of TextBox, PasswordBox or
        /// ComboBox are not recognized. Fields named NOVIRTUAL and non-editable combo boxes are
        /// skipped, and nothing happens when no element has focus.
        /// </summary>
        public void TryShow() {
            if (Keyboard.FocusedElement != null) {
                switch (Keyboard.FocusedElement.GetType().Name) {
                    case "TextBox": {
                            if (((TextBox)Keyboard.FocusedElement).Name != "NOVIRTUAL") {
                                gsCore.ShowVirtualKeyboard((System.Windows.UIElement)Keyboard.FocusedElement);
                            }
                            break;
                        }
                    case "PasswordBox": {
                            if (((PasswordBox)Keyboard.FocusedElement).Name != "NOVIRTUAL") {
                                gsCore.ShowVirtualKeyboard((System.Windows.UIElement)Keyboard.FocusedElement);
                            }
                            break;
                        }
                    case "ComboBox": {
                            if (((ComboBox)Keyboard.FocusedElement).Name != "NOVIRTUAL" && ((ComboBox)Keyboard.FocusedElement).IsEditable) {
                                gsCore.ShowVirtualKeyboard((System.Windows.UIElement)Keyboard.FocusedElement);
                            }
                            break;
                        }
                }
            }
        }

        public event KeyboardActivatedChangedHandler OnKeyboardActivatedChanged;

        public delegate void KeyboardActivatedChangedHandler(bool activated);

        /// <summary>
        /// Raises OnKeyboardActivatedChanged only when it has subscribers. The Activated setter
        /// calls this after showing or hiding.
        /// </summary>
        public void KeyboardActivatedChanged(bool activated) {
            if (this.OnKeyboardActivatedChanged != null) {
                OnKeyboardActivatedChanged(activated);
            }
        }

    }
}
