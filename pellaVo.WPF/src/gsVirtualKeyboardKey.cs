/*
 * Holds the settings of one on-screen keyboard key as plain values: a bitmap resource name, a key
 * code and state from gsVirtualKey, three text variants, a width and a capitalization flag. Every
 * property stores and returns its field as given, with no checks or change notifications.
 */
namespace pellaVo.WPF
{
    public class gsVirtualKeyboardKey
    {
        private string keyBitmapResource;

        public string KeyBitmapResource
        {
            get { return keyBitmapResource; }
            set { keyBitmapResource = value; }
        }
        private gsVirtualKey.KeyCodeEnum keyCode;

        public gsVirtualKey.KeyCodeEnum KeyCode
        {
            get { return keyCode; }
            set { keyCode = value; }
        }
        private gsVirtualKey.KeyStateEnum keyState;

        public gsVirtualKey.KeyStateEnum KeyState
        {
            get { return keyState; }
            set { keyState = value; }
        }
        private string keyTextAltGr;

        public string KeyTextAltGr
        {
            get { return keyTextAltGr; }
            set { keyTextAltGr = value; }
        }
        private string keyTextMay;

        public string KeyTextMay
        {
            get { return keyTextMay; }
            set { keyTextMay = value; }
        }
        private string keyTextMin;

        public string KeyTextMin
        {
            get { return keyTextMin; }
            set { keyTextMin = value; }
        }
        /// <summary>
        /// No unit or range is enforced, and an unset width stays 0.
        /// </summary>
        private int keyWidth;

        public int KeyWidth
        {
            get { return keyWidth; }
            set { keyWidth = value; }
        }
        /// <summary>
        /// This is a public field rather than a property, and it starts as true for each new key.
        /// </summary>
        public bool CanCapitalize = true;
        
    }
}
