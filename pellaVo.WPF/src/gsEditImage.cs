using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace pellaVo.WPF
{
    /// <summary>
    /// Editor de imagen enlazado a un campo byte[]: muestra la imagen del registro actual y, al
    /// pulsarla (si no es de sólo lectura), abre gsWindowCardSelectorImage en la sección
    /// DefaultSection del editor y guarda en el registro la imagen elegida (a MaxImageWidth, en
    /// blanco y negro con BW) y su color en FieldColor.
    /// </summary>
    public class gsEditImage : gsEditBaseControl
    {
        private Image _ContentImage;

        public gsEditImage()
        {
            _ContentImage = new Image();
        }

        protected override void InitializeLayout()
        {
            if (ComponentInitialized)
            {
                base.InitializeLayout();
                _ContentCanvas.Children.Add(_ContentImage);
                _ContentCanvas.MouseLeftButtonUp += new MouseButtonEventHandler(_ContentCanvas_MouseLeftButtonUp);
            }
        }

        protected override void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                base.InitializeStyle();
                try
                {
                    // The caption band at the top is 16 high, as in the other editors.
                    _ContentImage.Width = innerSize.Width - 10;
                    _ContentImage.Height = innerSize.Height - 21;
                    PosicionaLeftTop(_ContentImage, 5, 16);
                }
                catch
                {
                }
            }
        }

        public void CreateComponent()
        {
            if ((this.Editor != null) && (this.DataSource != null))
            {
                ((System.Windows.Data.CollectionViewSource)this.DataSource).View.CurrentChanged += new System.EventHandler(View_CurrentChanged);
                View_CurrentChanged(null, null);
            }
        }

        private DataRow CurrentRow()
        {
            int cur = ((System.Windows.Data.CollectionViewSource)this.DataSource).View.CurrentPosition;
            DataTable table = (DataTable)((System.Windows.Data.CollectionViewSource)this.DataSource).Source;
            if ((cur != -1) && (cur < table.Rows.Count))
                return table.Rows[cur];
            return null;
        }

        public void View_CurrentChanged(object sender, System.EventArgs e)
        {
            if ((this.Editor == null) || (this.DataSource == null))
                return;
            DataRow row = CurrentRow();
            byte[] data = row == null ? null : row.Field<byte[]>(Editor.EditorField.FieldName);
            SetImage(data);
        }

        private void SetImage(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                _ContentImage.Source = null;
                return;
            }
            try
            {
                _ContentImage.Source = gsResourceManager.getBitmapImageByBytes(data);
            }
            catch
            {
                _ContentImage.Source = null;
            }
        }

        private void _ContentCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (OnlyRead || (this.Editor == null) || (this.DataSource == null) || CurrentRow() == null)
                return;
            gsWindowCardSelectorImage card = new gsWindowCardSelectorImage(ParentWindow);
            card.DefaultSection = Editor.DefaultSection;
            card.BeginInit();
            card.EndInit();
            if (card.ShowDialog() == true)
            {
                byte[] data = Editor.MaxImageWidth > 0 ? card.GetImageSourceBufferNR(Editor.MaxImageWidth) : card.GetImageSourceBuffer();
                if (Editor.BW && data != null)
                    data = BlackWhite(data);
                DataRow row = CurrentRow();
                row.BeginEdit();
                row.SetField<byte[]>(Editor.EditorField.FieldName, data);
                // A colour from the colours tab goes to FieldColor as packed ARGB, which the
                // buttons show instead of the picture; any other choice clears it.
                if (Editor.FieldColor != null)
                {
                    System.Windows.Media.Color? color = card.GetCurrentColor();
                    row.SetField<int?>(Editor.FieldColor.FieldName, color == null ? (int?)null : (color.Value.A << 24) | (color.Value.R << 16) | (color.Value.G << 8) | color.Value.B);
                }
                SetImage(data);
                ControlValueChanged(this, data);
            }
        }

        /// <summary>
        /// The picture in black and white (one bit per pixel), as PNG.
        /// </summary>
        private static byte[] BlackWhite(byte[] data)
        {
            BitmapImage image = gsResourceManager.getBitmapImageByBytes(data);
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(new FormatConvertedBitmap(image, System.Windows.Media.PixelFormats.BlackWhite, null, 0)));
            using (MemoryStream ms = new MemoryStream())
            {
                encoder.Save(ms);
                return ms.ToArray();
            }
        }

        protected override void DestroyComponent()
        {
            base.DestroyComponent();
            try
            {
                ((System.Windows.Data.CollectionViewSource)this.DataSource).View.CurrentChanged -= new System.EventHandler(View_CurrentChanged);
            }
            catch
            {
            }
        }
    }
}
