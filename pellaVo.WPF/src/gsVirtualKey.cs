/*
 * Implements one key of an on-screen keyboard as a gsBaseComponents control that hosts a
 * gsVirtualKeyBase in its content canvas. The key holds texts for lower case, upper case and
 * AltGr, and Render copies the text matching KeyKeybState, together with ItemImage, to the hosted
 * control. Clicks on the hosted control are re-raised as this key's own event with the key as
 * sender. The hosted control is created in the constructor but is sized, initialized and added
 * only at EndInit, through the overridden InitializeLayout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace pellaVo.WPF
{
    /// <summary>
    /// Componente para implementación en Teclado virtual
    /// </summary>
    public class gsVirtualKey : gsBaseComponents
    {
        #region Eventos
        /// <summary>
        /// Callback para procesar la pulsación de una tecla
        /// </summary>
        /// <param name="sender"></param>
        public delegate void ButtonsGridItemsClick(object sender);

        /// <summary>
        /// Evento de pulsación de tecla
        /// </summary>
        public event ButtonsGridItemsClick OnButtonsGridItemsClick;
        #endregion

        #region Enums
        public enum KeyCodeEnum
        {
            Caracter,
            Tab,
            BloqMay,
            Shift,
            Control,
            Alt,
            Space,
            AltGr,
            Del,
            Enter,
            EnterL,
            KeyUp,         // Flecha cursor para arriba
            KeyDown,       // Flecha cursor para abajo
            KeyLeft,       // Flecha cursor para izquierda
            KeyRight,      // Flecha cursor para derecha
            KeyClear,      // Tecla para limpiar la entrada
            None,
            Special        // Is used for special inputs, e.g. F1, Home, ins etc.
        }
        public enum KeyStateEnum
        {
            Dummy,              // Variable initialised to Zero. Shouldn't be used
            Normal,             // Non-active key
            LockOff,            // Temporary set
            LockOn,             // Permanent set
            LockOffPermanent,
            LockOnPermanent,
        }
        public enum KeyKeybStateEnum
        {
            Dummy,
            Min,
            May,
            AltGr
        }

        /// <summary>
        /// Define el estado de la tecla
        /// </summary>
        public KeyStateEnum KeyState
        {
            get { return keyState; }
            set
            {
                if (keyState != value)
                {
                    // Render reads only text and image, so the new state reaches the hosted
                    // control only through KeyStateInternal.
                    keyState = value;
                    Render();
                    vKB.KeyStateInternal = value;
                }
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Caracter a escribir en minúscula
        /// </summary>
        public string TextMin
        {
            get { return textMin; }
            // The text setters do not re-render: new text shows at the next Render, which a
            // KeyKeybState, KeyState or ItemImage change triggers.
            set
            {
                textMin = value;
            }
        }
        /// <summary>
        /// Caracter a escribir en mayúsculas
        /// </summary>
        public string TextMay
        {
            get { return textMay; }
            set
            {
                textMay = value;
            }
        }
        /// <summary>
        /// Caracter a escribir en AltGr
        /// </summary>
        public string TextAltGr
        {
            get { return textAltGr; }
            set
            {
                textAltGr = value;
            }
        }
        /// <summary>
        /// Código clave correspondiente
        /// </summary>
        public KeyCodeEnum KeyCode
        {
            get { return keyCode; }
            set
            {
                // Copied to the hosted control only in InitializeLayout, so a later change is not
                // passed on.
                keyCode = value;
            }
        }
        /// <summary>
        /// Estado pulsado o no de la tecla
        /// </summary>
        public bool Pulsado
        {
            get { return pulsado; }
            set
            {
                // Only stored; nothing in this class reads it.
                pulsado = value;
            }
        }
        /// <summary>
        /// Imagen que representa la pulsación
        /// </summary>
        public ImageSource ItemImage
        {
            get { return itemImage; }
            set
            {
                itemImage = value;
                SetImage();
            }
        }
        private void SetImage()
        {
            Render();
        }

        /// <summary>
        /// Estado del teclado
        /// </summary>
        public KeyKeybStateEnum KeyKeybState
        {
            get { return keyKeybState; }
            set
            {
                if (keyKeybState != value)
                {
                    keyKeybState = value;
                    // Any exception from Render is swallowed, so the state is changed even if the
                    // display fails to update.
                    try
                    {
                        Render();
                    }
                    catch { }
                }
            }
        }
        #endregion
        #region Variables privadas
        private KeyStateEnum keyState = KeyStateEnum.Normal; //Define el estado de la tecla
        private KeyKeybStateEnum keyKeybState = KeyKeybStateEnum.Min;
        #endregion
        /// <summary>
        /// Constructor de Clase
        /// </summary>
        public gsVirtualKey()
        {
            // Makes every layer transparent so only the hosted control draws; the base border
            // thickness of 2 still takes space.
            this.Background = new SolidColorBrush(Colors.Transparent);
            this.elementBackground = new SolidColorBrush(Colors.Transparent);
            this.elementBorderBrush = new SolidColorBrush(Colors.Transparent);
            this.elementBorderPadding = new Thickness(0);
            this.vKB = new gsVirtualKeyBase();
        }

        #region Methods

        protected override void InitializeLayout()
        {
            if (ComponentInitialized)
            {
                base.InitializeLayout();
                this.vKB.BeginInit();
                // The hosted control fills the canvas: Width minus twice the left border thickness
                // and padding, so 60 − 2×2 − 0 gives 56.
                this.vKB.Width = this.Width - (this.elementBorderThickness.Left * 2) - (elementBorderPadding.Left * 2);
                this.vKB.Height = this.Height - (this.elementBorderThickness.Top * 2) - (elementBorderPadding.Top * 2);
                this.vKB.KeyCode = this.KeyCode;
                this.vKB.EndInit();
                // Subscribes on every InitializeLayout call, so a second EndInit adds a second
                // subscription.
                this.vKB.OnButtonsGridItemsClick += new gsVirtualKeyBase.ButtonsGridItemsClick(vKB_OnButtonsGridItemsClick);
                _ContentCanvas.Children.Add(this.vKB);

            }
        }
        protected override void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                base.InitializeStyle();
                // Puts the hosted control at the canvas origin, matching the canvas size computed
                // above.
                PosicionaLeftTop(this.vKB, 0, 0);
            }
        }
        public void Render()
        {
            if (ComponentInitialized)
            {

                // Text is assigned only when it differs; Dummy has no case, so the text stays as
                // it was.
                switch (KeyKeybState)
                {
                    case KeyKeybStateEnum.Min:
                        if (vKB.ItemText != this.TextMin)
                        {
                            vKB.ItemText = this.TextMin;
                        }
                        break;
                    case KeyKeybStateEnum.May:
                        if (vKB.ItemText != this.TextMay)
                        {
                            vKB.ItemText = this.TextMay;
                        }
                        break;
                    case KeyKeybStateEnum.AltGr:
                        if (vKB.ItemText != this.TextAltGr)
                        {
                            vKB.ItemText = this.TextAltGr;
                        }
                        break;
                }

                if (vKB.ItemImage != this.ItemImage)
                {
                    this.vKB.ItemImage = this.ItemImage;
                }
            }
        }

        public delegate void RenderCallback();
        public delegate void ProcessRender();

        #endregion

        #region Eventos
        protected ImageSource itemImage;

        protected gsVirtualKeyBase vKB = null;
        /// <summary>
        /// Re-raises the click with this key as sender, so handlers get the key and its KeyCode and
        /// texts rather than the hosted control.
        /// </summary>
        void vKB_OnButtonsGridItemsClick(object sender)
        {
            if (this.OnButtonsGridItemsClick != null)
            {
                this.OnButtonsGridItemsClick(this);
            }
        }

        private string textMin;
        private string textMay;
        private string textAltGr;
        private KeyCodeEnum keyCode;
        public bool CanCapitalize = true;
        private bool pulsado;

        #endregion
    }


}
