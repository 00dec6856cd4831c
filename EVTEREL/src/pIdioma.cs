/*
 * Builds the language-selection page: images plus a carousel of languages read from the
 * "languages" connection, placed on the content canvas when initialization ends. The constructor
 * picks the layout. With mant true the page shows a reduced layout with only the central image and
 * the carousel; otherwise it also shows a server-dependent logo and a welcome image. Clicks on a
 * carousel language are raised again as this page's OnLanguageClick event, and SetIdioma moves the
 * carousel to a given language id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using pellaVo;
using pellaVo.WPF;
using gsResourceManager = pellaVo.WPF.gsResourceManager;

namespace EVTEREL
{
    internal class pIdioma: pMaster
    {
        private gsCarousel _ContentCarousel;
        private Image _ContentImageIdiomas;
        private Image _ContentImageLogotipo;
        private Image _ContentImageCentral;

        /// <summary>
        /// Selects the reduced layout. Only the pIdioma(bool) constructor sets it, and it must be
        /// settled before EndInit builds the layout.
        /// </summary>
        private bool InMant;

        public pIdioma()
        { 
        }

        public pIdioma(bool mant)
        {
            if (mant)
            {
                InMant = true;
            }
        }

        /// <summary>
        /// The layout is built after base.EndInit, on the content canvas of the base page. Each
        /// call to InitializeLayout adds another set of controls.
        /// </summary>
        public override void EndInit()
        {
            base.EndInit();
            InitializeLayout();
        }

        protected void InitializeLayout()
        {
            // The normal layout adds the logo and the welcome image and starts the carousel on
            // item index 2. The reduced layout places the carousel at Canvas top 300 instead of
            // 450 and starts it on index 0.
            if(!InMant)
            {
                #region Imagen de 640
                _ContentImageLogotipo = new Image();
                RenderOptions.SetBitmapScalingMode(_ContentImageLogotipo, BitmapScalingMode.HighQuality);
                // The logo depends on the server kind, and for CLIENT also on the edition. Any
                // other combination leaves the image without a source, though it is still placed.
                switch(cCore._Server)
                {
                    case (int)pellaVo.gsEnum.ServerEnum.CLIENT:
                        switch (cCore._Version)
                        {
                            case (int)pellaVo.gsEnum.VersionEnum.BASIC:
                                _ContentImageLogotipo.Source = gsResourceManager.getResourceBitmapSourceByBitmap(Properties.Resources.LogotipoPrincipal400);
                                break;
                            case (int)pellaVo.gsEnum.VersionEnum.FULL:
                                _ContentImageLogotipo.Source = gsResourceManager.getResourceBitmapSourceByBitmap(Properties.Resources.LogotipoPrincipal400_P);
                                break;
                        }
                        break;
                    case (int)pellaVo.gsEnum.ServerEnum.SERVER:
                        _ContentImageLogotipo.Source = gsResourceManager.getResourceBitmapSourceByBitmap(Properties.Resources.LogotipoPrincipal400_S);
                        break;
                }
                PosicionaLeftTop(_ContentImageLogotipo, 614, 10);
                _ContentCanvas.Children.Add(_ContentImageLogotipo);
                #endregion

                #region Imagen de 128
                _ContentImageIdiomas = new Image();
                RenderOptions.SetBitmapScalingMode(_ContentImageIdiomas, BitmapScalingMode.HighQuality);
                gsResourceManager.AssignImage(_ContentImageIdiomas, "Welcome.png");
                PosicionaLeftTop(_ContentImageIdiomas, 10, 10);
                _ContentCanvas.Children.Add(_ContentImageIdiomas);
                #endregion

                #region Imagen Válida de 384
                _ContentImageCentral = new Image();
                RenderOptions.SetBitmapScalingMode(_ContentImageCentral, BitmapScalingMode.HighQuality);
                gsResourceManager.AssignImage(_ContentImageCentral, "SeleccioneIdioma.png");
                PosicionaLeftTop(_ContentImageCentral, 184, 300);
                _ContentCanvas.Children.Add(_ContentImageCentral);
                #endregion

                #region Carrusel de idiomas
                _ContentCarousel = new gsCarousel();
                _ContentCarousel.OnLanguageClick += new gsCarousel.LanguageClick(_ContentCarousel_OnLanguageClick);             
                _ContentCarousel.BeginInit();
                _ContentCarousel.ImageMoveLeft = (System.Windows.Media.Imaging.BitmapImage)gsResourceManager.getResourceBitmapImageByName("ArrowLeftNormal.png");
                _ContentCarousel.ImageMoveRight = (System.Windows.Media.Imaging.BitmapImage)gsResourceManager.getResourceBitmapImageByName("ArrowRightNormal.png");
                // The items are read from the database each time the layout is built. ItemSelected
                // is an index into this list, which matches each item's Order.
                _ContentCarousel.CarouselItems = GetLanguajeStruct();
                _ContentCarousel.ItemSelected = 2;
                _ContentCarousel.EndInit();
                _ContentCarousel.SetValue(Canvas.TopProperty, 450d);
                _ContentCarousel.SetValue(Canvas.LeftProperty, 92d);
                _ContentCanvas.Children.Add(_ContentCarousel);
                #endregion
            }
            else
            {
                #region Imagen Válida de 384
                _ContentImageCentral = new Image();
                RenderOptions.SetBitmapScalingMode(_ContentImageCentral, BitmapScalingMode.HighQuality);
                gsResourceManager.AssignImage(_ContentImageCentral, "SeleccioneIdioma.png");
                PosicionaLeftTop(_ContentImageCentral, 184, 150);
                _ContentCanvas.Children.Add(_ContentImageCentral);
                #endregion

                #region Carrusel de idiomas
                _ContentCarousel = new gsCarousel();
                _ContentCarousel.OnLanguageClick += new gsCarousel.LanguageClick(_ContentCarousel_OnLanguageClick);
                _ContentCarousel.BeginInit();
                _ContentCarousel.ImageMoveLeft = (System.Windows.Media.Imaging.BitmapImage)gsResourceManager.getResourceBitmapImageByName("ArrowLeftNormal.png");
                _ContentCarousel.ImageMoveRight = (System.Windows.Media.Imaging.BitmapImage)gsResourceManager.getResourceBitmapImageByName("ArrowRightNormal.png");
                _ContentCarousel.CarouselItems = GetLanguajeStruct();
                _ContentCarousel.ItemSelected = 0;
                _ContentCarousel.EndInit();
                _ContentCarousel.SetValue(Canvas.TopProperty, 300d);
                _ContentCarousel.SetValue(Canvas.LeftProperty, 92d);
                _ContentCanvas.Children.Add(_ContentCarousel);
                #endregion
            }
        }

        /// <summary>
        /// The carousel's arguments are passed on unchanged; nothing happens when no handler is
        /// attached.
        /// </summary>
        public delegate void LanguageClick(Object sender, int Value);
        public event LanguageClick OnLanguageClick;

        private void _ContentCarousel_OnLanguageClick(Object sender, int Value)
        {
            if (OnLanguageClick != null)
                OnLanguageClick(sender, Value);
        }

        /// <summary>
        /// Selects the item whose Value equals Idioma, using that item's Order as the index. If no
        /// item matches, the selection stays as it was; if several match, the last one wins.
        /// Exceptions, such as a null carousel before EndInit, are swallowed.
        /// </summary>
        public void SetIdioma(int Idioma)
        {
            try
            {
                foreach (gsCarouselItem GCI in _ContentCarousel.CarouselItems)
                {
                    if (GCI.Value == Idioma)
                        _ContentCarousel.ItemSelected = GCI.Order;
                }
            }
            catch { }
        }

        /// <summary>
        /// Reads the active languages (status 'A') ordered by the "Order" column, and turns each
        /// row into a carousel item with Order = row index, Text = Name and Value = LanguageId.
        /// Example: rows with LanguageId 3, 1 and 7 become items with Order 0, 1 and 2, so
        /// SetIdioma(7) selects index 2. A row with no Image gives an item with no picture.
        /// </summary>
        protected List<gsCarouselItem> GetLanguajeStruct()
        {
            List<gsCarouselItem> result = new List<gsCarouselItem>();

            pellaVo.Data.gsGenericDataTable table = new pellaVo.Data.gsGenericDataTable(pellaVo.Data.gsCommon.gsGDC.GetDataConnectionFindById("languages"));
            table.Query = "SELECT * FROM Idiomas where status = 'A' order by \"Order\"";
            table.OpenDatabaseTable();

            for (int i = 0; i < table.BindingSource.TheDataTable.Rows.Count; i++)
            {
                gsCarouselItem C = new gsCarouselItem();
                C.BeginInit();
                C.Order = i;
                C.Text = table.BindingSource.TheDataTable.Rows[i].Field<string>("Name");
                C.Value = table.BindingSource.TheDataTable.Rows[i].Field<int>("LanguageId");
                if (table.BindingSource.TheDataTable.Rows[i].Field<byte[]>("Image") != null)
                {
                    // The bitmap reads from a second stream over a copy of the bytes, so disposing
                    // MS afterwards does not affect the image's source.
                    System.IO.MemoryStream MS = new System.IO.MemoryStream(table.BindingSource.TheDataTable.Rows[i].Field<byte[]>("Image"));
                    System.Windows.Media.Imaging.BitmapImage TheImage = new System.Windows.Media.Imaging.BitmapImage();
                    TheImage.BeginInit();
                    TheImage.StreamSource = new System.IO.MemoryStream(MS.ToArray());
                    TheImage.EndInit();
                    C.Source = TheImage;
                    MS.Dispose();
                }
                C.EndInit();
                result.Add(C);
            }
            table.CloseDatabaseTable();
            return result;
        }
    }
}
