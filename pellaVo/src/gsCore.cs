/*
 * Shared UI helpers: a user32 SendMessage import with the WM_SETREDRAW code, five message-icon
 * bitmaps loaded from embedded resources, and quote doubling for text placed in SQL literals.
 * InitializeResources reads every icon through gsResourceManager, so initResourceFile must succeed
 * first; otherwise each lookup shows an error and its field stays null.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;

namespace pellaVo
{
    public static class gsCore
    {
        /// <summary>
        /// With WM_SETREDRAW, passing false as wParam stops the window from repainting, and passing
        /// true lets it repaint again.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd,
                            int wMsg, bool wParam, int lParam);


        public const int WM_SETREDRAW = 11;

		//Imagenes de los mensajes
		public static Bitmap MsgIconAlert;
        public static Bitmap MsgIconInformation;
        public static Bitmap MsgIconError;
        public static Bitmap MsgIconCustom;
        public static Bitmap MsgHelp;

		/// <summary>
        /// Carga las imagenes de los mensajes
		/// </summary>
		public static void InitializeResources()
        {
                MsgIconAlert = gsResourceManager.getResourceBitmapByName("alert.png");
                MsgIconCustom = gsResourceManager.getResourceBitmapByName("star.png");
                MsgIconError = gsResourceManager.getResourceBitmapByName("stop.png");
                MsgIconInformation = gsResourceManager.getResourceBitmapByName("info.png");
                MsgHelp = gsResourceManager.getResourceBitmapByName("moreinfo.png");
        }


        /// <summary>
        /// Doubles each single quote so the text can sit inside a SQL string literal: it's becomes
        /// it''s. Null and empty input come back unchanged.
        /// </summary>
        public static string Normalize(string source)
        {
            if (source == null || source == "")
                return source;
            else
                return source.Replace("'", "''");
        }

    }
}
