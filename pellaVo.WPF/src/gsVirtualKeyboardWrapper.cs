/*
 * Injects synthetic keystrokes into Windows through user32 keybd_event, so an on-screen keyboard
 * can type into the focused window. VirtualKeyPress takes one of three inputs. A single character
 * is translated with VkKeyScan into a virtual-key code plus the Shift, Ctrl and Alt it needs. A
 * named token such as {ENTER} or {^}{TAB} maps to a fixed key sequence. A character prefixed with
 * [^] or [%] is typed while Ctrl or Alt is held. Each path presses modifiers, presses and releases
 * the main key, then releases the modifiers it pressed. The Caps Lock toggle, read with
 * GetKeyState, decides whether Shift is sent.
 */
using System;
using System.Windows.Input;
using System.Runtime.InteropServices;

namespace pellaVo.WPF
{
    public static class gsVirtualKeyboardWrapper
    {
        #region Constants to press keys
        /// <summary>
        /// Bits of the high byte that VkKeyScan returns: 0x0100 means the character needs Shift,
        /// 0x0200 Ctrl and 0x0400 Alt, while the low byte holds the virtual-key code.
        /// </summary>
        public static short SHIFTON = 0x0100;
        public static short CTRLON = 0x0200;
        public static short ALTON = 0x0400;

        /// <summary>
        /// Win32 virtual-key codes for the modifier keys pressed around a character or token.
        /// </summary>
        public static byte VK_SHIFT = 0x10;
        public static byte VK_CONTROL = 0x11;
        public static byte VK_ALT = 0x12;

        /// <summary>
        /// Virtual-key codes sent by the Backspace, Tab, Delete and Enter tokens.
        /// </summary>
        public static byte VK_BACK = 0x08;
        public static byte VK_TAB = 0x09;
        public static byte VK_DEL = 0x2E;
        public static byte VK_ENTER = 0x0D;

        /// <summary>
        /// Arrow-key codes sent by the {KEYUP}, {KEYDOWN}, {KEYLEFT} and {KEYRIGHT} tokens.
        /// </summary>
        public static byte VK_DOWN = 0x28;
        public static byte VK_RIGHT = 0x27;
        public static byte VK_LEFT = 0x25;
        public static byte VK_UP = 0x26;
        #endregion

        #region Keyboard Structures
        /// <summary>
        /// Managed mirror of the Win32 KEYBDINPUT structure, used as the keyboard member of INPUT.
        /// </summary>
        public struct KEYBDINPUT
        {
            /*Virtual Key code.  Must be from 1-254.  If the dwFlags member specifies KEYEVENTF_UNICODE, wVk must be 0.*/
            public char wVk;
            /*A hardware scan code for the key. If dwFlags specifies KEYEVENTF_UNICODE, wScan specifies a Unicode character which is to be sent to the foreground application.*/
            public short wScan;
            /*Specifies various aspects of a keystroke.  See the KEYEVENTF_ constants for more information.*/
            public int dwFlags;
            /*The time stamp for the event, in milliseconds. If this parameter is zero, the system will provide its own time stamp.*/
            public int time;
            /*An additional value associated with the keystroke. Use the GetMessageExtraInfo function to obtain this information.*/
            public IntPtr dwExtraInfo;
        }

        /// <summary>
        /// The mouse and hardware structures give INPUT the shape of the Win32 union; their fields
        /// are private and are never set in this class.
        /// </summary>
        private struct MOUSEINPUT
        {
            private int dx;
            private int dy;
            private int mouseData;
            private int dwFlags;
            private int time;
            private IntPtr dwExtraInfo;
        }

        private struct HARDWAREINPUT
        {
            private int uMsg;
            private short wParamL;
            private short wParamH;
        }

        /// <summary>
        /// Explicit layout reproduces the Win32 INPUT union: type at offset 0 selects which of the
        /// three overlapping members at offset 4 is meaningful.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct INPUT
        {
            [FieldOffset(0)]
            public int type;
            [FieldOffset(4)]
            private MOUSEINPUT mi;
            [FieldOffset(4)]
            public KEYBDINPUT ki;
            [FieldOffset(4)]
            private HARDWAREINPUT hi;
        }
        #endregion

        #region DLLs to press keys
        /// <summary>
        /// keybd_event is declared twice, differing only in the type of its last parameter.
        /// VirtualKeyPress passes UIntPtr.Zero and so binds to the UIntPtr form;
        /// PressKeyboardButton passes the literal 0 and binds to the int form.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, int dwExtraInfo);
        [DllImport("user32.dll")]
        private static extern uint SendInput(uint nInputs, ref INPUT pInputs, int cbSize);
        /// <summary>
        /// For the current keyboard layout, VkKeyScan returns the virtual-key code in the low byte
        /// and the modifiers the character needs in the high byte.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern short VkKeyScan(char ch);
        [DllImport("user32.dll")]
        private static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, UIntPtr dwExtraInfo);

        [DllImport("user32.dll")]
        private static extern int FindWindow(string _ClassName, string _WindowName);

        [DllImport("User32.dll")]
        public static extern int SetForegroundWindow(int hWnd);


        public const int KEYEVENTF_KEYUP = 0x0002; // Release key

        /// <summary>
        /// Caps Lock key; the low bit of GetKeyState for it is 1 while Caps Lock is toggled on,
        /// which is what the Shift tests below check.
        /// </summary>
        internal const byte VK_CAPITAL = 0x14;

        [DllImport("user32.dll", ExactSpelling = true)]
        internal static extern ushort GetKeyState(uint nVirtKey);
        #endregion
        
        #region Functions
        /// <summary>
        /// Pulsa la tecla pasada como argumento o bien si es string varias teclas
        /// </summary>
        public static void VirtualKeyPress(object sender, string theKey)
        {
            // A one-character string is a literal character to type; any longer string is treated
            // as a token or a prefixed character.
            if (theKey.Length == 1)
            {
                System.Text.Encoding.ASCII.GetBytes(theKey);
                // retValue supplies only the modifier bits; the main key is sent as the low byte
                // of a second VkKeyScan call on the same character, which returns the same code.
                short retValue = VkKeyScan(theKey[0]);
                // Letters, including accented and Spanish ones, whose capital Caps Lock can
                // produce. For a character outside this list, Shift is sent whenever VkKeyScan
                // asks for it.
                string ContieneMayuscula = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZñÑçÇáéíúóàèìòùäëïöü";

                // Typing 'A' sets the Shift bit. With Caps Lock off, Shift is pressed around the
                // key; with Caps Lock on, 'A' is in the list, so Shift is skipped and Caps Lock
                // alone gives the capital. A shifted symbol outside the list gets Shift whatever
                // the Caps Lock state.
                if ((retValue & SHIFTON) == SHIFTON)
                {
                    //Si el caracter es mayuscula es imposible usar el capslock para pulsar la tecla, se pulsa un shift
                    if ((GetKeyState(VK_CAPITAL) & 0x0001) != 1 || ContieneMayuscula.IndexOf(theKey[0]) == -1)
                        keybd_event(VK_SHIFT, 0, 0, UIntPtr.Zero);
                }
                // Ctrl and Alt go down after Shift and come up before it, so the modifiers nest
                // around the main key.
                if ((retValue & CTRLON) == CTRLON) keybd_event(VK_CONTROL, 0, 0, UIntPtr.Zero);
                if ((retValue & ALTON) == ALTON) keybd_event(VK_ALT, 0, 0, UIntPtr.Zero);

                keybd_event((byte)VkKeyScan(theKey[0]), 0, 0, UIntPtr.Zero);
                keybd_event((byte)VkKeyScan(theKey[0]), 0, KEYEVENTF_KEYUP, UIntPtr.Zero);

                if ((retValue & ALTON) == ALTON) keybd_event(VK_ALT, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                if ((retValue & CTRLON) == CTRLON) keybd_event(VK_CONTROL, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);

                // The release repeats the same test as the press, so Shift is released only when
                // it was pressed above.
                if ((retValue & SHIFTON) == SHIFTON)
                    //Si el caracter ha sido una mayúscula hay ue hacer unshift 
                    if ((GetKeyState(VK_CAPITAL) & 0x0001) != 1 || ContieneMayuscula.IndexOf(theKey[0]) == -1)
                        keybd_event(VK_SHIFT, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
            }
            else
            {

                // Tokens write ^ for Ctrl, % for Alt and + for Shift before the key.
                // Ctrl+Alt+Delete is spelled ^%{DEL}, while the Ctrl+Alt forms of Enter and Tab
                // are {^%}{ENTER} and {^%}{TAB}. A token that matches no case and does not start
                // with [^] or [%] sends nothing.
                switch (theKey)
                {
                    case ("{BACKSPACE}"):
                        {
                            keybd_event(VK_BACK, 0, 0, UIntPtr.Zero);
                            keybd_event(VK_BACK, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                        }
                        break;
                    case ("{DEL}"):
                        {
                            keybd_event(VK_DEL, 0, 0, UIntPtr.Zero);
                            keybd_event(VK_DEL, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                        }
                        break;
                    // Alt then Ctrl go down, Delete is pressed and released, and the modifiers
                    // come up in reverse order.
                    case ("^%{DEL}"):
                        {
                            keybd_event(VK_ALT, 0, 0, UIntPtr.Zero);
                            keybd_event(VK_CONTROL, 0, 0, UIntPtr.Zero);
                            keybd_event(VK_DEL, 0, 0, UIntPtr.Zero);
                            keybd_event(VK_DEL, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                            keybd_event(VK_CONTROL, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                            keybd_event(VK_ALT, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                        }
                        break;
                    case ("{^}{DEL}"):
                        {
                            keybd_event(VK_CONTROL, 0, 0, UIntPtr.Zero);
                            keybd_event(VK_DEL, 0, 0, UIntPtr.Zero);
                            keybd_event(VK_DEL, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                            keybd_event(VK_CONTROL, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                        }
                        break;
                    case ("{%}{DEL}"):
                        {
                            keybd_event(VK_ALT, 0, 0, UIntPtr.Zero);
                            keybd_event(VK_DEL, 0, 0, UIntPtr.Zero);
                            keybd_event(VK_DEL, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                            keybd_event(VK_ALT, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                        }
                        break;
                    case ("{ENTER}"):
                        {
                            keybd_event(VK_ENTER, 0, 0, UIntPtr.Zero);
                            keybd_event(VK_ENTER, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                        }
                        break;
                    case ("{+}{ENTER}"):
                        {
                            keybd_event(VK_SHIFT, 0, 0, UIntPtr.Zero);
                            keybd_event(VK_ENTER, 0, 0, UIntPtr.Zero);
                            keybd_event(VK_ENTER, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                            keybd_event(VK_SHIFT, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                        }
                        break;
                    case ("{^}{ENTER}"):
                        {
                            keybd_event(VK_CONTROL, 0, 0, UIntPtr.Zero);
                            keybd_event(VK_ENTER, 0, 0, UIntPtr.Zero);
                            keybd_event(VK_ENTER, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                            keybd_event(VK_CONTROL, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                        }
                        break;
                    case ("{%}{ENTER}"):
                        {
                            keybd_event(VK_ALT, 0, 0, UIntPtr.Zero);
                            keybd_event(VK_ENTER, 0, 0, UIntPtr.Zero);
                            keybd_event(VK_ENTER, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                            keybd_event(VK_ALT, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                        }
                        break;
                    case ("{^%}{ENTER}"):
                        {
                            keybd_event(VK_CONTROL, 0, 0, UIntPtr.Zero);
                            keybd_event(VK_ALT, 0, 0, UIntPtr.Zero);
                            keybd_event(VK_ENTER, 0, 0, UIntPtr.Zero);
                            keybd_event(VK_ENTER, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                            keybd_event(VK_ALT, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                            keybd_event(VK_CONTROL, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                        }
                        break;
                    case ("{TAB}"):
                        {
                            keybd_event(VK_TAB, 0, 0, UIntPtr.Zero);
                            keybd_event(VK_TAB, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                        }
                        break;
                    case ("{^}{TAB}"):
                        {
                            keybd_event(VK_CONTROL, 0, 0, UIntPtr.Zero);
                            keybd_event(VK_TAB, 0, 0, UIntPtr.Zero);
                            keybd_event(VK_TAB, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                            keybd_event(VK_CONTROL, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                        }
                        break;
                    case ("{+}{TAB}"):
                        {
                            keybd_event(VK_SHIFT, 0, 0, UIntPtr.Zero);
                            keybd_event(VK_TAB, 0, 0, UIntPtr.Zero);
                            keybd_event(VK_TAB, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                            keybd_event(VK_SHIFT, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                        }
                        break;
                    case ("{%}{TAB}"):
                        {
                            keybd_event(VK_ALT, 0, 0, UIntPtr.Zero);
                            keybd_event(VK_TAB, 0, 0, UIntPtr.Zero);
                            keybd_event(VK_TAB, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                            keybd_event(VK_ALT, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                        }
                        break;
                    case ("{^%}{TAB}"):
                        {
                            keybd_event(VK_CONTROL, 0, 0, UIntPtr.Zero);
                            keybd_event(VK_ALT, 0, 0, UIntPtr.Zero);
                            keybd_event(VK_TAB, 0, 0, UIntPtr.Zero);
                            keybd_event(VK_TAB, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                            keybd_event(VK_ALT, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                            keybd_event(VK_CONTROL, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                        }
                        break;
                    // Here KEYUP names the Up arrow, not a key release; this and the next three
                    // tokens each send one arrow keystroke.
                    case ("{KEYUP}"):
                        {
                            keybd_event(VK_UP, 0, 0, UIntPtr.Zero);
                            keybd_event(VK_UP, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                        }
                        break;
                    case ("{KEYDOWN}"):
                        {
                            keybd_event(VK_DOWN, 0, 0, UIntPtr.Zero);
                            keybd_event(VK_DOWN, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                        }
                        break;
                    case ("{KEYLEFT}"):
                        {
                            keybd_event(VK_LEFT, 0, 0, UIntPtr.Zero);
                            keybd_event(VK_LEFT, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                        }
                        break;
                    case ("{KEYRIGHT}"):
                        {
                            keybd_event(VK_RIGHT, 0, 0, UIntPtr.Zero);
                            keybd_event(VK_RIGHT, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                        }
                        break;
                    default:
                        {
                            // With the [^] prefix, Ctrl is held for the whole sequence and only
                            // the first character after the prefix is typed, with the modifiers
                            // VkKeyScan reports for it. For example, "[^]c" sends Ctrl down, C
                            // down and up, then Ctrl up.
                            if (theKey.Substring(0, 3) == "[^]")
                            {
                                theKey = theKey.Remove(0, 3);
                                keybd_event(VK_CONTROL, 0, 0, UIntPtr.Zero);
                                System.Text.Encoding.ASCII.GetBytes(theKey);
                                short retValue = VkKeyScan(theKey[0]);
                                // In the prefixed forms, Shift depends only on Caps Lock being
                                // off; the letter list used for single characters is not
                                // consulted.
                                if (((retValue & SHIFTON) == SHIFTON) && ((GetKeyState(VK_CAPITAL) & 0x0001) != 1))
                                    keybd_event(VK_SHIFT, 0, 0, UIntPtr.Zero);
                                if ((retValue & CTRLON) == CTRLON) keybd_event(VK_CONTROL, 0, 0, UIntPtr.Zero);
                                if ((retValue & ALTON) == ALTON) keybd_event(VK_ALT, 0, 0, UIntPtr.Zero);
                                keybd_event((byte)VkKeyScan(theKey[0]), 0, 0, UIntPtr.Zero);
                                keybd_event((byte)VkKeyScan(theKey[0]), 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                                if ((retValue & ALTON) == ALTON) keybd_event(VK_ALT, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                                if ((retValue & CTRLON) == CTRLON) keybd_event(VK_CONTROL, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                                if (((retValue & SHIFTON) == SHIFTON) && ((GetKeyState(VK_CAPITAL) & 0x0001) != 1))
                                    keybd_event(VK_SHIFT, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                                // Releases the Ctrl pressed for the prefix, after any modifiers
                                // the character itself needed have been released.
                                keybd_event(VK_CONTROL, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                            }
                            else
                            {
                                // The [%] prefix works the same way with Alt held around the
                                // character; "[%]f" sends Alt down, F down and up, then Alt up.
                                if (theKey.Substring(0, 3) == "[%]")
                                {
                                    theKey = theKey.Remove(0, 3);
                                    keybd_event(VK_ALT, 0, 0, UIntPtr.Zero);
                                    System.Text.Encoding.ASCII.GetBytes(theKey);
                                    short retValue = VkKeyScan(theKey[0]);
                                    if (((retValue & SHIFTON) == SHIFTON) && ((GetKeyState(VK_CAPITAL) & 0x0001) != 1))
                                        keybd_event(VK_SHIFT, 0, 0, UIntPtr.Zero);
                                    if ((retValue & CTRLON) == CTRLON) keybd_event(VK_CONTROL, 0, 0, UIntPtr.Zero);
                                    if ((retValue & ALTON) == ALTON) keybd_event(VK_ALT, 0, 0, UIntPtr.Zero);
                                    keybd_event((byte)VkKeyScan(theKey[0]), 0, 0, UIntPtr.Zero);
                                    keybd_event((byte)VkKeyScan(theKey[0]), 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                                    if ((retValue & ALTON) == ALTON) keybd_event(VK_ALT, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                                    if ((retValue & CTRLON) == CTRLON) keybd_event(VK_CONTROL, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                                    if (((retValue & SHIFTON) == SHIFTON) && ((GetKeyState(VK_CAPITAL) & 0x0001) != 1))
                                        keybd_event(VK_SHIFT, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                                    keybd_event(VK_ALT, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                                }
                            }
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Fuerza la tecla Caps Lock
        /// </summary>
        private static void ForzeCapsLock()
        {
            // Sends one Caps Lock keystroke through PressKeyboardButton, which flips the Caps Lock
            // toggle.
            PressKeyboardButton(Key.Capital);
        }
        private static void PressKeyboardButton(Key keyCode)
        {
            // A down followed by an up of VK_CAPITAL makes one complete keystroke; flag 0x1 marks
            // it as an extended key, and the release adds KEYEVENTF_KEYUP to it.
            keybd_event(VK_CAPITAL, (byte)0x45, 0x1, 0);
            keybd_event(VK_CAPITAL, (byte)0x45, 0x1 | KEYEVENTF_KEYUP, 0);
        }
        #endregion
    }
}
