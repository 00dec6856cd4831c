using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using pellaVo.Persistence;

namespace pellaVo.WPF
{
    /// <summary>
    /// Catálogo de imágenes de la base de datos catalog: arriba las categorías (dominio
    /// DM_CATALOG_CATEGORIAS) y debajo las imágenes de la categoría elegida (dominio
    /// DM_CATALOG_IMAGENES, columnas categoria, nombre e imagen). Empieza en DefaultSection, o en la
    /// primera categoría. Se coloca a sí mismo en FrameOwner.
    /// </summary>
    public class gsPanelCatalog : Canvas
    {
        public Window WindowOwner;
        public Canvas FrameOwner;
        public string DefaultSection;

        private bool ComponentInitialized;
        private gsEditGridView _ContentCategorias;
        private gsEditGridView _ContentImagenes;
        private byte[] currentImage = null;

        public gsPanelCatalog()
        {
            _ContentCategorias = new gsEditGridView();
            _ContentImagenes = new gsEditGridView();
        }

        public override void EndInit()
        {
            ComponentInitialized = true;
            base.EndInit();
            // The flag is set two lines above, so this block runs on every EndInit call.
            if (ComponentInitialized)
            {
                // Categories form a single row of six with a small horizontal scroller; images get
                // six by three with the normal scroller.
                SetupGrid(_ContentCategorias, this, WindowOwner, 6, 1, gsEnum.gsGridViewScrollerBarModeEnum.LitleH);
                SetupGrid(_ContentImagenes, this, WindowOwner, 6, 3, gsEnum.gsGridViewScrollerBarModeEnum.FullNormal);
                _ContentCategorias.OnButtonsGridItemClick += new gsEditGridView.ButtonsGridItemClick(_ContentCategorias_OnButtonsGridItemClick);
                _ContentImagenes.OnButtonsGridItemClick += new gsEditGridView.ButtonsGridItemClick(_ContentImagenes_OnButtonsGridItemClick);
                // Without FrameOwner the panel is never attached or sized, though categories still
                // load.
                if (FrameOwner != null)
                {
                    FrameOwner.Children.Add(this);
                    FrameOwner.SizeChanged += new SizeChangedEventHandler(FrameOwner_SizeChanged);
                }
                LoadCategorias();
            }
        }

        /// <summary>
        /// Rejilla de botones de selección única de los paneles de la ficha de imágenes (también
        /// gsPanelColors y gsPanelDirectoryDocument).
        /// </summary>
        internal static void SetupGrid(gsEditGridView grid, Canvas parent, Window owner, int cols, int rows, gsEnum.gsGridViewScrollerBarModeEnum scroller)
        {
            grid.BeginInit();
            grid.Caption = "";
            grid.GridItemsType = "Button";
            grid.GridCols = cols;
            grid.GridRows = rows;
            grid.ButtonsGridMode = gsEnum.ButtonsGridModeEnum.SelectionONE;
            grid.GridScrollerBarMode = scroller;
            grid.Parent = parent;
            grid.ParentWindow = owner;
            grid.EndInit();
        }

        private void FrameOwner_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Width = e.NewSize.Width;
            Height = e.NewSize.Height;
            _ContentCategorias.Left = 5;
            _ContentCategorias.Top = 0;
            _ContentCategorias.Width = Width - 10;
            _ContentCategorias.Height = 50;
            _ContentImagenes.Left = 5;
            _ContentImagenes.Top = 55;
            _ContentImagenes.Width = Width - 10;
            // Categories take a 50-high strip and images start 5 below it. Max keeps the height at
            // 0 when the frame is shorter; for example a 40-high frame gives 0, not -15.
            _ContentImagenes.Height = Math.Max(0, Height - 55);
        }

        private static System.Collections.IEnumerable Rows(string domain)
        {
            gsDataDomain dataDomain = gsCommonDomains.GetDataDomainFindById(domain);
            // A missing domain and a null row set both give an empty sequence, so the grids just
            // stay empty.
            if (dataDomain == null)
                return new DataRow[0];
            return (dataDomain.Domain_Lookup.GetRows() as System.Collections.IEnumerable) ?? new DataRow[0];
        }

        private void LoadCategorias()
        {
            _ContentCategorias.Freeze();
            string primera = null;
            int orden = 0;
            foreach (object o in Rows("DM_CATALOG_CATEGORIAS"))
            {
                DataRow row = o as DataRow;
                if (row == null)
                    continue;
                string categoria = row.Field<string>("categoria");
                gsGridViewItemTab tab = new gsGridViewItemTab();
                tab.BeginInit();
                tab.ItemCodigo = categoria;
                tab.ItemOrder = orden++;
                tab.Height = 40;
                tab.Width = 110;
                tab.ItemText = categoria;
                tab.EndInit();
                _ContentCategorias.AddItem(tab);
                // The first category is chosen unless a later one equals DefaultSection. With A,
                // B, C and DefaultSection "B" it starts on B; with no match it starts on A.
                if (primera == null || categoria == DefaultSection)
                    primera = categoria;
            }
            _ContentCategorias.UnFreeze();
            // With no categories, no images are loaded.
            if (primera != null)
                ShowCategoria(primera);
        }

        private void _ContentCategorias_OnButtonsGridItemClick(object sender, string ButtonCodigo)
        {
            ShowCategoria(ButtonCodigo);
        }

        private void ShowCategoria(string categoria)
        {
            foreach (gsGridViewItem tab in _ContentCategorias.Items)
                tab.ItemSelected = tab.ItemCodigo == categoria;
            // Changing category drops the selection, so both getters return null until an image is
            // clicked.
            currentImage = null;
            _ContentImagenes.Freeze();
            _ContentImagenes.ClearItems();
            int orden = 0;
            foreach (object o in Rows("DM_CATALOG_IMAGENES"))
            {
                DataRow row = o as DataRow;
                // The whole image domain is read on every switch and filtered here; rows without
                // image bytes get no button.
                if (row == null || row.Field<string>("categoria") != categoria || row.Field<byte[]>("imagen") == null)
                    continue;
                gsGridViewItemFile item = new gsGridViewItemFile();
                item.BeginInit();
                item.Width = 110;
                item.Height = 110;
                item.ItemCodigo = row.Field<string>("nombre");
                item.ItemText = row.Field<string>("nombre");
                item.ItemOrder = orden++;
                // The row is kept so the click handler can read the image bytes from it.
                item.Row = row;
                item.ItemImage.Source = gsResourceManager.getBitmapImageByBytes(row.Field<byte[]>("imagen"));
                item.EndInit();
                _ContentImagenes.AddItem(item);
            }
            _ContentImagenes.UnFreeze();
        }

        private void _ContentImagenes_OnButtonsGridItemClick(object sender, string ButtonCodigo)
        {
            currentImage = ((gsGridViewItem)sender).Row.Field<byte[]>("imagen");
        }

        public ImageSource GetCurrentImage()
        {
            // Each call decodes the bytes into a new image.
            return currentImage == null ? null : gsResourceManager.getBitmapImageByBytes(currentImage);
        }

        public byte[] GetCurrentImageBuffer()
        {
            // The stored array itself is returned, or null when nothing is selected.
            return currentImage;
        }
    }
}
