using System;
using System.IO;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace pellaVo.WPF
{
    /// <summary>
    /// Las imágenes de pellaVo.gsResourceManager (el ensamblado de recursos abierto con
    /// initResourceFile) como imágenes WPF.
    /// </summary>
    public static class gsResourceManager
    {
        /// <summary>
        /// Devuelve null si el recurso no está (pellaVo.gsResourceManager ya lo ha avisado).
        /// </summary>
        public static BitmapSource getResourceBitmapImageByName(string name)
        {
            byte[] data = pellaVo.gsResourceManager.getResourceByteByName(name);
            if (data == null)
                return null;
            return getBitmapImageByBytes(data);
        }

        public static BitmapSource getResourceBitmapSourceByName(string name)
        {
            return getResourceBitmapImageByName(name);
        }

        public static BitmapSource getResourceBitmapSourceByBitmap(System.Drawing.Bitmap bitmap)
        {
            if (bitmap == null)
                return null;
            // GetHbitmap creates a GDI bitmap that this method owns. The finally frees it with
            // DeleteObject even when the conversion throws.
            IntPtr hBitmap = bitmap.GetHbitmap();
            try
            {
                return Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(hBitmap);
            }
        }

        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        public static void AssignImage(Image image, BitmapSource source)
        {
            image.Source = source;
        }

        public static void AssignImage(Image image, string name)
        {
            image.Source = getResourceBitmapImageByName(name);
        }

        /// <summary>
        /// Reduce la imagen para que quepa en maxWidth x maxHeight sin deformarla y la devuelve
        /// codificada en PNG.
        /// </summary>
        public static byte[] CreateResizedImageArray(byte[] image, int maxWidth, int maxHeight)
        {
            BitmapSource source = getBitmapImageByBytes(image);
            // The scale is capped at 1, so images are only shrunk, never enlarged. One factor on
            // both axes keeps the aspect ratio. For example, 2000x1000 with a 500x500 limit gives
            // min(0.25, 0.5) = 0.25, or 500x250.
            double scale = Math.Min(1.0, Math.Min((double)maxWidth / source.PixelWidth, (double)maxHeight / source.PixelHeight));
            TransformedBitmap resized = new TransformedBitmap(source, new System.Windows.Media.ScaleTransform(scale, scale));
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(resized));
            using (MemoryStream ms = new MemoryStream())
            {
                encoder.Save(ms);
                return ms.ToArray();
            }
        }

        internal static BitmapImage getBitmapImageByBytes(byte[] data)
        {
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            // OnLoad reads the whole stream during EndInit, so the image no longer depends on the
            // stream. Freeze makes it read-only and usable from other threads.
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.StreamSource = new MemoryStream(data);
            image.EndInit();
            image.Freeze();
            return image;
        }
    }
}
