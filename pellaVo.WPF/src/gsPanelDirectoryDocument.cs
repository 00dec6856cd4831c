using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace pellaVo.WPF
{
    /// <summary>
    /// Explorador de carpetas táctil de las fichas de selección de archivo: muestra la carpeta
    /// actual, la carpeta superior, sus subcarpetas y los archivos de las extensiones de
    /// Extensions (todos si está vacía) en una rejilla de botones. Pulsar una carpeta entra en
    /// ella y pulsar un archivo lo deja como actual. Se coloca a sí mismo en FrameOwner.
    /// </summary>
    public class gsPanelDirectoryDocument : Canvas
    {
        /// <summary>
        /// Raised with the full path of a clicked file. Clicks on folders never raise it.
        /// </summary>
        public delegate void ElementSelectedHandler(object sender, string archivo);
        public event ElementSelectedHandler OnElementSelected;

        public Window WindowOwner;
        public Canvas FrameOwner;

        private List<string> extensions = new List<string>();
        public List<string> Extensions
        {
            get { return extensions; }
        }

        /// <summary>
        /// Stays empty if the working directory cannot be read. LoadDirectory then fails on the
        /// empty path and shows the error.
        /// </summary>
        protected string currentDirectory = "";
        protected string currentFile = null;
        protected bool ComponentInitialized;

        protected Label _ContentDirectory;
        protected gsEditGridView _ContentFiles;

        public gsPanelDirectoryDocument()
        {
            _ContentDirectory = new Label();
            _ContentFiles = new gsEditGridView();
            try
            {
                currentDirectory = Directory.GetCurrentDirectory();
            }
            catch
            {
            }
        }

        /// <summary>
        /// The flag is set first because InitializeLayout does nothing while it is false.
        /// </summary>
        public override void EndInit()
        {
            ComponentInitialized = true;
            base.EndInit();
            InitializeLayout();
        }

        protected virtual void InitializeLayout()
        {
            if (ComponentInitialized)
            {
                _ContentDirectory.Foreground = new SolidColorBrush(Colors.White);
                _ContentDirectory.FontSize = 14;
                Children.Add(_ContentDirectory);

                gsPanelCatalog.SetupGrid(_ContentFiles, this, WindowOwner, 6, 3, gsEnum.gsGridViewScrollerBarModeEnum.FullNormal);
                _ContentFiles.OnButtonsGridItemClick += new gsEditGridView.ButtonsGridItemClick(_ContentFiles_OnButtonsGridItemClick);

                // Without FrameOwner the panel is not added anywhere and ArrangePanel is never
                // called, so it gets no size.
                if (FrameOwner != null)
                {
                    FrameOwner.Children.Add(this);
                    FrameOwner.SizeChanged += new SizeChangedEventHandler(FrameOwner_SizeChanged);
                }
                LoadDirectory();
            }
        }

        /// <summary>
        /// La ficha da tamaño al marco después de EndInit; la rejilla lo sigue.
        /// </summary>
        private void FrameOwner_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ArrangePanel(e.NewSize.Width, e.NewSize.Height);
        }

        /// <summary>
        /// The label takes the top 30 units and the grid the rest, with 5 on each side. For 600 by
        /// 400 the grid is 590 wide and 370 tall at top 30. Heights under 30 give a grid height of
        /// 0.
        /// </summary>
        protected virtual void ArrangePanel(double width, double height)
        {
            Width = width;
            Height = height;
            _ContentDirectory.Width = width - 10;
            SetValue(Canvas.LeftProperty, 0.0);
            _ContentDirectory.SetValue(Canvas.LeftProperty, 5.0);
            _ContentDirectory.SetValue(Canvas.TopProperty, 0.0);
            _ContentFiles.Left = 5;
            _ContentFiles.Top = 30;
            _ContentFiles.Width = width - 10;
            _ContentFiles.Height = Math.Max(0, height - 30);
        }

        /// <summary>
        /// Rellena la rejilla con la carpeta actual: primero la carpeta superior (..), luego las
        /// subcarpetas y luego los archivos admitidos, por orden alfabético.
        /// </summary>
        protected void LoadDirectory()
        {
            _ContentDirectory.Content = currentDirectory;
            // UnFreeze is reached even after an error, because the catch does not rethrow.
            _ContentFiles.Freeze();
            _ContentFiles.ClearItems();
            // One running counter across the parent, the folders and the files keeps that order in
            // ItemOrder. Skipped files take no number.
            int orden = 0;
            try
            {
                DirectoryInfo dir = new DirectoryInfo(currentDirectory);
                // A root folder has no parent, so it gets no ".." entry.
                if (dir.Parent != null)
                    AddFileItem(dir.Parent.FullName, "..", true, gsCore.DirUp, orden++);
                List<DirectoryInfo> dirs = new List<DirectoryInfo>(dir.GetDirectories());
                dirs.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.CurrentCultureIgnoreCase));
                foreach (DirectoryInfo d in dirs)
                    AddFileItem(d.FullName, d.Name, true, gsCore.FileDir, orden++);
                List<FileInfo> files = new List<FileInfo>(dir.GetFiles());
                files.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.CurrentCultureIgnoreCase));
                foreach (FileInfo f in files)
                {
                    if (IsAllowed(f.Name))
                        AddFileItem(f.FullName, f.Name, false, FileIcon(f.FullName), orden++);
                }
            }
            catch (Exception e)
            {
                // Items added before the failure stay in the grid, so a folder whose files cannot
                // be read still shows its subfolders.
                gsMessage.Show(e.Message, e.StackTrace);
            }
            _ContentFiles.UnFreeze();
        }

        /// <summary>
        /// Matching is on the end of the name and ignores case, so "Foto.JPG" passes ".jpg".
        /// </summary>
        protected bool IsAllowed(string name)
        {
            if (extensions.Count == 0)
                return true;
            foreach (string ext in extensions)
            {
                if (name.EndsWith(ext, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        protected virtual ImageSource FileIcon(string path)
        {
            // A file with no extension gives an empty string and gets the unknown icon.
            switch (Path.GetExtension(path).ToLower())
            {
                case ".xls":
                case ".xlsx":
                    return gsCore.FileXls;
                case ".pdf":
                    return gsCore.FilePdf;
                default:
                    return gsCore.FileUnk;
            }
        }

        private void AddFileItem(string path, string text, bool isDirectory, ImageSource icon, int orden)
        {
            gsGridViewItemFile item = new gsGridViewItemFile();
            item.BeginInit();
            item.Width = 110;
            item.Height = 110;
            item.ItemCodigo = path;
            item.ItemText = text;
            item.ItemOrder = orden;
            item.ItemIsDirectory = isDirectory;
            item.ItemImage.Source = icon;
            // Re-listing a folder marks the file chosen earlier.
            item.ItemSelected = (path == currentFile);
            item.EndInit();
            _ContentFiles.AddItem(item);
        }

        private void _ContentFiles_OnButtonsGridItemClick(object sender, string ButtonCodigo)
        {
            // The cast holds because every item is built in AddFileItem.
            if (((gsGridViewItemFile)sender).ItemIsDirectory)
            {
                SetCurrentDirectory(ButtonCodigo);
            }
            else
            {
                // currentFile is stored first so that FileSelected and the event handlers already
                // see it through GetCurrentFile.
                currentFile = ButtonCodigo;
                FileSelected(ButtonCodigo);
                if (OnElementSelected != null)
                    OnElementSelected(this, ButtonCodigo);
            }
        }

        protected virtual void FileSelected(string path)
        {
        }

        /// <summary>
        /// Archivo elegido, con su ruta completa, o null si aún no hay ninguno.
        /// </summary>
        public virtual string GetCurrentFile()
        {
            return currentFile;
        }

        /// <summary>
        /// A path that does not exist is ignored. A relative path is resolved against the process
        /// working directory. Before EndInit the path is only stored, and InitializeLayout loads it
        /// later.
        /// </summary>
        public void SetCurrentDirectory(string currentdirectory)
        {
            if (!Directory.Exists(currentdirectory))
                return;
            currentDirectory = Path.GetFullPath(currentdirectory);
            if (ComponentInitialized)
                LoadDirectory();
        }
    }
}
