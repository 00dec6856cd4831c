using System.IO;
using System.Windows.Controls;

namespace pellaVo.WPF
{
    /// <summary>
    /// El explorador de gsPanelDirectoryDocument con una caja para el nombre del archivo a
    /// guardar; pulsar un archivo de la carpeta copia su nombre en la caja.
    /// </summary>
    public class gsPanelDirectorySaveAs : gsPanelDirectoryDocument
    {
        protected TextBox _ContentFileName;

        public gsPanelDirectorySaveAs()
        {
            _ContentFileName = new TextBox();
        }

        protected override void InitializeLayout()
        {
            if (ComponentInitialized)
            {
                _ContentFileName.FontSize = 20;
                _ContentFileName.Height = 34;
                Children.Add(_ContentFileName);
                base.InitializeLayout();
            }
        }

        protected override void ArrangePanel(double width, double height)
        {
            base.ArrangePanel(width, height - 40);
            Height = height;
            _ContentFileName.Width = width - 10;
            _ContentFileName.SetValue(Canvas.LeftProperty, 5.0);
            _ContentFileName.SetValue(Canvas.TopProperty, height - 36);
        }

        protected override void FileSelected(string path)
        {
            _ContentFileName.Text = Path.GetFileName(path);
        }

        /// <summary>
        /// Ruta completa del nombre escrito en la carpeta actual, o null sin nombre.
        /// </summary>
        public override string GetCurrentFile()
        {
            if (_ContentFileName.Text.Trim() == "")
                return null;
            return Path.Combine(currentDirectory, _ContentFileName.Text.Trim());
        }

        public void SetCurrentFile(string currentfile)
        {
            _ContentFileName.Text = Path.GetFileName(currentfile);
        }

        public bool CanClose()
        {
            return GetCurrentFile() != null;
        }
    }
}
