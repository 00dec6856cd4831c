/*
 * Holds the settings for one keypad key: a key code and key state from gsVirtualKey, three text
 * strings and a width. Each property only reads or writes its backing field, with no checks, so
 * null strings or a negative width are stored as given.
 */
namespace pellaVo.WPF
{
    /// <summary>
    /// Keypad virtual key definition
    /// </summary>
    public class gsVirtualKeyPadKey
    {
        private gsVirtualKey.KeyCodeEnum keyCode;
        private gsVirtualKey.KeyStateEnum keyState;

        /// <summary>
        /// KeyTextAltGr, KeyTextMay and KeyTextMin are three separate captions for the same key,
        /// and nothing in this class chooses which one is shown.
        /// </summary>
        private string keyTextAltGr;

        private string keyTextMay;

        private string keyTextMin;

        /// <summary>
        /// Plain int whose range is not limited anywhere in this class.
        /// </summary>
        private int keyWidth;

        #region Properties to expose


        public gsVirtualKey.KeyCodeEnum KeyCode
        {
            get
            {
                return keyCode;
            }
            set
            {
                keyCode = value;
            }
        }

        public gsVirtualKey.KeyStateEnum KeyState
        {
            get
            {
                return keyState;
            }
            set
            {
                keyState = value;
            }
        }

        public string KeyTextAltGr
        {
            get
            {
                return keyTextAltGr;
            }
            set
            {
                keyTextAltGr = value;
            }
        }

        public string KeyTextMay
        {
            get
            {
                return keyTextMay;
            }
            set
            {
                keyTextMay = value;
            }
        }

        public string KeyTextMin
        {
            get
            {
                return keyTextMin;
            }
            set
            {
                keyTextMin = value;
            }
        }

        public int KeyWidth
        {
            get
            {
                return keyWidth;
            }
            set
            {
                keyWidth = value;
            }
        }

        #endregion

        /// <summary>
        /// Leaves every field at its default: both enums at their zero value, the strings null and
        /// the width 0.
        /// </summary>
        public gsVirtualKeyPadKey()
        {

        }

    }
}
