/*
 * Wraps a standard WPF Button in the base control's canvas and exposes its text and clicks. The
 * button is created in the constructor, added and wired in InitializeLayout, and sized, styled and
 * placed in InitializeStyle; these last two steps run only while ComponentInitialized is true.
 * Clicks are re-raised as OnButtonClick, and DestroyComponent drops the inner button.
 */
namespace pellaVo.WPF
{
    using System.Windows;
    using System.Windows.Automation.Peers;
    using System.Windows.Automation.Provider;
    using System.Windows.Controls;
    using System.Windows.Media;

    public class gsEditButton : gsEditBaseControl
    {
        private Button _ContentButton;
        protected string buttonText;

        // Delegados
        public delegate void ButtonClickHandler(object sender);

        private ButtonClickHandler ButtonClickHandlerEvent;

        public string ButtonText
        {
            get
            {
                return this.buttonText;
            }
            set
            {
                this.buttonText = value;
                this.SetButtonText();
            }
        }

        /// <summary>
        /// Default size 80 by 40, transparent and borderless. Disabling the control dims it to half
        /// opacity, and enabling it restores full opacity.
        /// </summary>
        public gsEditButton()
        {
            this.Width = 80;
            this.Height = 40;
            this.elementBorderThickness = new Thickness(0);
            this.elementBackground = new SolidColorBrush(Colors.Transparent);
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(this.gsEditButton_IsEnabledChanged);
            this._ContentButton = new Button();
            this._ContentButton.FocusVisualStyle = null;
        }

        private void gsEditButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                this.Opacity = 1;
            }
            else
            {
                this.Opacity = .5;
            }
        }

        protected override void InitializeLayout()
        {
            // The layout is built, and the click handler wired, only when ComponentInitialized is
            // true; otherwise the button is never placed on the canvas.
            if (this.ComponentInitialized)
            {
                base.InitializeLayout();
                this._ContentButton.Click+=new RoutedEventHandler(this._ContentButton_Click);
                this._ContentCanvas.Children.Add(this._ContentButton);
            }
        }

        // Events
        public event ButtonClickHandler OnButtonClick
        {
            add
            {
                this.ButtonClickHandlerEvent += value;
            }
            remove
            {
                this.ButtonClickHandlerEvent -= value;
            }
        }

        /// <summary>
        /// The sender passed on is this control, not the inner Button.
        /// </summary>
        private void _ContentButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.ButtonClickHandlerEvent != null)
                this.ButtonClickHandlerEvent(this);
        }

        protected override void InitializeStyle()
        {
            if (this.ComponentInitialized)
            {
                try
                {
                    // Zero sizes fall back to the constructor defaults before the base style runs.
                    // The button then fills innerSize from the top-left corner and binds to
                    // DataSource. Any exception while styling is swallowed, which can leave the
                    // button partly styled.
                    if (this.Width == 0)
                    {
                        this.Width = 80;
                    }
                    if (this.Height == 0)
                    {
                        this.Height = 40;
                    }
                    base.InitializeStyle();
                    this._ContentButton.IsTabStop = false;
                    this._ContentButton.Width = this.innerSize.Width;
                    this._ContentButton.Height = this.innerSize.Height;
                    this._ContentButton.DataContext = this.DataSource;
                    this._ContentButton.Style = (Style)gsDictionaryManager.Resource("gsGlassButton");
                    this.PosicionaLeftTop(this._ContentButton, 0, 0);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Reads _ContentButton, which exists from construction until DestroyComponent sets it to
        /// null.
        /// </summary>
        private void SetButtonText()
        {
            this._ContentButton.Content = this.ButtonText;
        }

        public void CreateComponent()
        {
        }

        protected override void DestroyComponent()
        {
            base.DestroyComponent();
            this._ContentButton = null;
        }
    }
}
