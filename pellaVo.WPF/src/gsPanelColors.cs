using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace pellaVo.WPF
{
    /// <summary>
    /// Paleta de colores de la ficha de imágenes: un gsGridViewItemColour por color; el elegido
    /// se entrega como color y como una muestra de 100 x 100 (imagen y PNG). Se coloca a sí mismo
    /// en FrameOwner.
    /// </summary>
    public class gsPanelColors : Canvas
    {
        public Window WindowOwner;
        public Canvas FrameOwner;

        private bool ComponentInitialized;
        private gsEditGridView _ContentColors;
        private Color? currentColor = null;

        /// <summary>
        /// Twenty-four colours fill the 8 by 3 grid exactly, so the grid needs no scroller.
        /// </summary>
        private static readonly Color[] Paleta = new Color[] {
            Colors.White, Colors.LightGray, Colors.Gray, Colors.Black, Colors.Red, Colors.DarkRed,
            Colors.Orange, Colors.DarkOrange, Colors.Yellow, Colors.Gold, Colors.LightGreen, Colors.Green,
            Colors.DarkGreen, Colors.LightBlue, Colors.Blue, Colors.Navy, Colors.Pink, Colors.Purple,
            Colors.Brown, Colors.Beige, Colors.Turquoise, Colors.Teal, Colors.Violet, Colors.Maroon };

        public gsPanelColors()
        {
            _ContentColors = new gsEditGridView();
        }

        public override void EndInit()
        {
            ComponentInitialized = true;
            base.EndInit();
            if (ComponentInitialized)
            {
                gsPanelCatalog.SetupGrid(_ContentColors, this, WindowOwner, 8, 3, gsEnum.gsGridViewScrollerBarModeEnum.None);
                _ContentColors.OnButtonsGridItemClick += new gsEditGridView.ButtonsGridItemClick(_ContentColors_OnButtonsGridItemClick);
                _ContentColors.Freeze();
                for (int i = 0; i < Paleta.Length; i++)
                {
                    gsGridViewItemColour item = new gsGridViewItemColour();
                    item.BeginInit();
                    item.Width = 80;
                    item.Height = 80;
                    // The code is just the palette index; the click handler reads ItemColor from
                    // the clicked item instead.
                    item.ItemCodigo = i.ToString();
                    item.ItemOrder = i;
                    item.ItemText = "";
                    item.ItemColor = Paleta[i];
                    item.ElementBackground = new SolidColorBrush(Paleta[i]);
                    item.EndInit();
                    _ContentColors.AddItem(item);
                }
                _ContentColors.UnFreeze();
                if (FrameOwner != null)
                {
                    FrameOwner.Children.Add(this);
                    FrameOwner.SizeChanged += new SizeChangedEventHandler(FrameOwner_SizeChanged);
                }
            }
        }

        private void FrameOwner_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Width = e.NewSize.Width;
            Height = e.NewSize.Height;
            _ContentColors.Left = 5;
            _ContentColors.Top = 0;
            _ContentColors.Width = Width - 10;
            _ContentColors.Height = Height;
        }

        private void _ContentColors_OnButtonsGridItemClick(object sender, string ButtonCodigo)
        {
            currentColor = ((gsGridViewItemColour)sender).ItemColor;
        }

        public Color? GetCurrentColor()
        {
            return currentColor;
        }

        public ImageSource GetCurrentImage()
        {
            // With no colour chosen, both the image and the PNG buffer are null.
            if (currentColor == null)
                return null;
            DrawingVisual muestra = new DrawingVisual();
            using (DrawingContext dc = muestra.RenderOpen())
            {
                dc.DrawRectangle(new SolidColorBrush(currentColor.Value), null, new Rect(0, 0, 100, 100));
            }
            // The bitmap is 100 by 100 pixels at 96 dpi, so there is one pixel per
            // device-independent unit and the 100-unit rectangle fills it exactly. Freezing makes
            // it read-only and usable from other threads.
            RenderTargetBitmap bmp = new RenderTargetBitmap(100, 100, 96, 96, PixelFormats.Pbgra32);
            bmp.Render(muestra);
            bmp.Freeze();
            return bmp;
        }

        public byte[] GetCurrentImageBuffer()
        {
            // The cast holds because GetCurrentImage returns either a RenderTargetBitmap or null.
            BitmapSource image = (BitmapSource)GetCurrentImage();
            if (image == null)
                return null;
            // The swatch is rendered and PNG-encoded anew on every call, giving a fresh array each
            // time.
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(image));
            using (MemoryStream ms = new MemoryStream())
            {
                encoder.Save(ms);
                return ms.ToArray();
            }
        }
    }
}
