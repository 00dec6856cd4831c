/*
 * Routes user messages either to handlers on two static events or to a Windows message box. Show
 * and ShowInfo raise their event and fall back to MessageBox when no handler is attached or a
 * handler throws. ShowInternal instead chooses by PlatformKind and never falls back.
 */
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace pellaVo
{
    /// <summary>
    /// Mostrar Mensajes
    /// </summary>
    public static class gsMessage
    {
        public enum MensajeKind { Error, Alert, Information, Custom };

        public enum PlatformKindEnum { Windows, Web };

        /// <summary>
        /// Only ShowInternal reads this; under Web with no handler attached, the message is
        /// dropped.
        /// </summary>
        public static PlatformKindEnum PlatformKind = PlatformKindEnum.Windows;

        public delegate void gsMessageHandler(object sender, string message, string stacktrace);
        public delegate void gsMessageInfoHandler(object sender, string message, string stacktrace);

        public static event gsMessageHandler OnMessageDisplay;
        public static event gsMessageInfoHandler OnMessageInfoDisplay;

        public static void Show(string message, string stacktrace)
        {
            // Invoking the event with no subscriber throws NullReferenceException, which the catch
            // turns into a plain message box without the stack trace. An exception from a handler
            // also ends here, so the box can appear after a handler has partly run.
            try { OnMessageDisplay(null, message, stacktrace); }
            catch { System.Windows.Forms.MessageBox.Show(message); }
        }

        public static void ShowInfo(string message, string stacktrace)
        {
            try { OnMessageInfoDisplay(null, message, stacktrace); }
            catch { System.Windows.Forms.MessageBox.Show(message); }
        }

        public static void ShowInternal(string message)
        {
            switch (gsMessage.PlatformKind)
            {
                case gsMessage.PlatformKindEnum.Windows:
                    MessageBox.Show(message);
                    break;
                case gsMessage.PlatformKindEnum.Web:
                    if (OnMessageDisplay != null)
                        OnMessageDisplay(null, message, "");
                    break;
                default:
                    break;
            }
        }
        public static void ShowInternal(string message, string stacktrace)
        {
            switch (gsMessage.PlatformKind)
            {
                // Under Windows the message box is shown even if handlers are attached, and the
                // stack trace is not displayed.
                case gsMessage.PlatformKindEnum.Windows:
                    MessageBox.Show(message);
                    break;
                case gsMessage.PlatformKindEnum.Web:
                    if (OnMessageDisplay != null)
                        OnMessageDisplay(null, message, stacktrace);
                    break;
                default:
                    break;
            }
        }

    }
}
