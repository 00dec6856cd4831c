/*
 * Draws one article tile for a WPF grid: a picture, a bold name, four small text lines (last
 * document date, units in the last document, units sold, stock), and three overlays (a star, a
 * sub-item icon and a mask). Each property setter stores its value and calls RenderImage, either
 * directly or through SetMultiValues, which first rewrites all four text lines. Controls and
 * brushes are created in the constructor. InitializeLayout adds the controls to the inherited
 * canvas once ComponentInitialized is true. InitializeStyle sizes them and paints the current
 * state. RenderImage does nothing until StyleInitialized is true, so setters called earlier only
 * store values and text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.IO;
using System.Windows.Threading;

namespace pellaVo.WPF
{
    public class gsGridViewItemArticuloDocumento : gsGridViewItem, IDisposable
    {
        #region "Private Members"

        /// <summary>
        /// When false, RenderImage shows the mask over the tile, but only in SelectionONEPLUS or
        /// Edit mode while dragState is Normal.
        /// </summary>
        protected bool itemActive;
        protected bool itemFavorito;
        /// <summary>
        /// Every RenderImage variant assigns this to _ContentImage, so a new value appears on the
        /// next render.
        /// </summary>
        protected ImageSource itemImage;
        protected bool itemHasChildren;
        /// <summary>
        /// A null value makes SetMultiValues show a fixed "---" text instead of a date.
        /// </summary>
        protected DateTime? itemFechaUltimoDocumento;
        /// <summary>
        /// When this is zero, SetMultiValues leaves its line empty instead of printing 0.000.
        /// </summary>
        protected decimal itemUnidadesUltimoDocumento;
        protected decimal itemUnidadesStock;
        protected decimal itemUnidadesVendidasUltimoDocumento;
        /// <summary>
        /// When true, the normal and unselected looks use the green color_Hover gradient instead of
        /// the grey color_Normal.
        /// </summary>
        protected bool itemIsOnDocument;

        /// <summary>
        /// Dispose disposes this stream when it is non-null.
        /// </summary>
        public MemoryStream ItemImageMS;

        /// <summary>
        /// Both text brushes are applied to the name label in InitializeLayout and again in every
        /// ArrangeChildElements call.
        /// </summary>
        private Brush elementButtonTextBackground;
        private Brush elementButtonTextForeground;

        private Border _LabelMaskBorder;
        private TextBlock _ContentLabel;
        private Image _ContentImage;
        /// <summary>
        /// The Viewbox made by the constructor is replaced in InitializeLayout by a clone from
        /// gsDictionaryManager, and that clone is the one added to the canvas.
        /// </summary>
        private Viewbox _ContentIsEnabled;
        private Image _ContentImageFavorito;
        private Image _ContentImageHasChildren;
        private TextBlock _ContentFechaUltimoDocumentoLabel;
        private TextBlock _ContentUnidadesUltimoDocumentoLabel;
        private TextBlock _ContentUnidadesVendidasLabel;
        private TextBlock _ContentUnidadesStock;

        private LinearGradientBrush lgb_IsOnDocument;
        /// <summary>
        /// Each of the three gradients runs from top to bottom with a sharp step near 30%. For a
        /// 100 px high border, the top 29 px are one color, the next 2 px blend, and the rest is
        /// the second color.
        /// </summary>
        private LinearGradientBrush color_Normal;
        private LinearGradientBrush color_Selected;
        private LinearGradientBrush color_Hover;
        
        #endregion

        #region "Public Members"

        /// <summary>
        /// This setter goes through SetMultiValues rather than straight to RenderImage, so the text
        /// lines are refreshed along with the green or grey background.
        /// </summary>
        public bool ItemIsOnDocument
        {
            set
            {
                itemIsOnDocument = value;
                SetMultiValues();
            }
            get { return itemIsOnDocument; }
        }

        /// <summary>
        /// This setter and the three unit setters below each rewrite all four text lines, not only
        /// the one that changed.
        /// </summary>
        public DateTime? ItemFechaUltimoDocumento
        {
            set
            {
                itemFechaUltimoDocumento = value;
                SetMultiValues();
            }
            get { return itemFechaUltimoDocumento; }
        }

        public decimal ItemUnidadesUltimoDocumento
        {
            set
            {
                itemUnidadesUltimoDocumento = value;
                SetMultiValues();
            }
            get { return itemUnidadesUltimoDocumento; }
        }

        public decimal ItemUnidadesStock
        {
            set
            {
                itemUnidadesStock = value;
                SetMultiValues();
            }
            get { return itemUnidadesStock; }
        }

        public decimal ItemUnidadesVendidasUltimoDocumento
        {
            set
            {
                itemUnidadesVendidasUltimoDocumento = value;
                SetMultiValues();
            }
            get { return itemUnidadesVendidasUltimoDocumento; }
        }

        /// <summary>
        /// RenderImage shows or hides the sub-item icon from this flag in every state, disabled
        /// included.
        /// </summary>
        public bool ItemHasChildren
        {
            set
            {
                itemHasChildren = value;
                SetHasChildren();
            }
            get { return itemHasChildren; }
        }

        /// <summary>
        /// RenderImage shows the star while this is true, whether the tile is enabled, selected or
        /// being dragged.
        /// </summary>
        public bool ItemFavorito
        {
            set
            {
                itemFavorito = value;
                SetFavorito();
            }
            get { return itemFavorito; }
        }
        
        /// <summary>
        /// The mask only reacts to this flag in SelectionONEPLUS and Edit modes; in other modes it
        /// stays as it was last set.
        /// </summary>
        public bool ItemActive
        {
            set
            {
                itemActive = value;
                SetDecorator();
            }
            get { return itemActive; }
        }

        /// <summary>
        /// Setting a new image triggers a full RenderImage pass, which assigns it to the picture
        /// control only if it differs.
        /// </summary>
        public ImageSource ItemImage
        {
            set
            {
                itemImage = value;
                SetImage();
            }
            get { return itemImage; }
        }

        /// <summary>
        /// The name label is created in the constructor, so this can run before layout; the text
        /// shows once InitializeLayout adds the label.
        /// </summary>
        protected override void SetText()
        {
            _ContentLabel.Text = itemText;
        }

        /// <summary>
        /// This helper and the three that follow all call RenderImage, because one pass sets the
        /// background, the mask and both icons together.
        /// </summary>
        private void SetImage()
        {
            RenderImage();
        }

        private void SetDecorator()
        {
            RenderImage();
        }

        private void SetFavorito()
        {
            RenderImage();
        }

        private void SetHasChildren()
        {
            RenderImage();
        }

        /// <summary>
        /// Builds the four text lines from the stored values and then repaints. The lookup keys
        /// passed to gsLanguaje are literal strings, so changing them changes which entry is looked
        /// up.
        /// </summary>
        private void SetMultiValues()
        {
            // With a date, the prefix key is looked up and the current culture's short date is
            // appended. Without one, the whole "---" text is looked up as a single key.
            if (ItemFechaUltimoDocumento != null)
            {
                _ContentFechaUltimoDocumentoLabel.Text = gsLanguaje.GetLanguajeString("Fecha Ult. Doc.: ") + ItemFechaUltimoDocumento.Value.ToShortDateString();
            }
            else
            {
                _ContentFechaUltimoDocumentoLabel.Text = gsLanguaje.GetLanguajeString("Fecha Ult. Doc.: ---");
            }

            // For the format "##,##0.000" under an en-US culture, 1234.5 becomes "1,234.500" and
            // 0.25 becomes "0.250". Group and decimal marks follow CurrentCulture.
            if (ItemUnidadesUltimoDocumento != 0)
            {
                _ContentUnidadesUltimoDocumentoLabel.Text = gsLanguaje.GetLanguajeString("Unid. Ult. Doc.: ") + ItemUnidadesUltimoDocumento.ToString("##,##0.000", System.Globalization.CultureInfo.CurrentCulture);
            }
            else
            {
                _ContentUnidadesUltimoDocumentoLabel.Text = "";
            }

            // Units sold and stock are always written, even when zero, unlike the units line
            // above.
            _ContentUnidadesVendidasLabel.Text = gsLanguaje.GetLanguajeString("Unid. Vendidas: ") + ItemUnidadesVendidasUltimoDocumento.ToString("##,##0.000", System.Globalization.CultureInfo.CurrentCulture);

            _ContentUnidadesStock.Text = gsLanguaje.GetLanguajeString("Stock: ") + ItemUnidadesStock.ToString("##,##0.000", System.Globalization.CultureInfo.CurrentCulture);

            RenderImage();
        }
        
        /// <summary>
        /// The setter calls InitializeStyle, which only acts once ComponentInitialized is true;
        /// ArrangeChildElements then copies the brush onto the name label.
        /// </summary>
        public Brush ElementButtonTextBackground
        {
            get { return elementButtonTextBackground; }
            set { elementButtonTextBackground = value; InitializeStyle(); }
        }

        public Brush ElementButtonTextForeground
        {
            get { return elementButtonTextForeground; }
            set { elementButtonTextForeground = value; InitializeStyle(); }
        }

        #endregion

        #region "Constructor"

        /// <summary>
        /// Creates brushes and child controls without placing them. The border thickness ends at 2,
        /// which ArrangeChildElements subtracts on each side to size the canvas.
        /// </summary>
        public gsGridViewItemArticuloDocumento()
        {
            elementBorderThickness = new Thickness(0);
            elementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
            elementButtonTextBackground.Opacity = 1;
            elementButtonTextForeground = new SolidColorBrush(Colors.White);
            elementBorderThickness = new Thickness(2);

            lgb_IsOnDocument = new LinearGradientBrush();
            lgb_IsOnDocument.GradientStops.Add(new GradientStop(Colors.LightGreen, 0.0));
            lgb_IsOnDocument.GradientStops.Add(new GradientStop(Colors.Green, 1.0));

            color_Normal = new LinearGradientBrush();
            color_Normal.StartPoint = new Point(0, 0);
            color_Normal.EndPoint = new Point(0, 1);
            color_Normal.GradientStops.Add(new GradientStop(Colors.DarkGray, 0.0));
            color_Normal.GradientStops.Add(new GradientStop(Colors.DarkGray, 0.29));
            color_Normal.GradientStops.Add(new GradientStop(Colors.Black, 0.31));
            color_Normal.GradientStops.Add(new GradientStop(Colors.Black, 1.0));
            color_Normal.Opacity = 0.7;

            color_Selected = new LinearGradientBrush();
            color_Selected.StartPoint = new Point(0, 0);
            color_Selected.EndPoint = new Point(0, 1);
            color_Selected.GradientStops.Add(new GradientStop(Colors.Orange, 0.0));
            color_Selected.GradientStops.Add(new GradientStop(Colors.Orange, 0.29));
            color_Selected.GradientStops.Add(new GradientStop(Colors.DarkOrange, 0.31));
            color_Selected.GradientStops.Add(new GradientStop(Colors.DarkOrange, 1.0));
            color_Selected.Opacity = 0.7;

            color_Hover = new LinearGradientBrush();
            color_Hover.StartPoint = new Point(0, 0);
            color_Hover.EndPoint = new Point(0, 1);
            color_Hover.GradientStops.Add(new GradientStop(Colors.Green, 0.0));
            color_Hover.GradientStops.Add(new GradientStop(Colors.Green, 0.29));
            color_Hover.GradientStops.Add(new GradientStop(Colors.DarkGreen, 0.31));
            color_Hover.GradientStops.Add(new GradientStop(Colors.DarkGreen, 1.0));
            color_Hover.Opacity = 0.7;

            _ContentImage = new Image();
            _LabelMaskBorder = new Border();
            _ContentLabel = new TextBlock();
            _ContentIsEnabled = new Viewbox();
            _ContentImageFavorito = new Image();
            _ContentImageHasChildren = new Image();
            _ContentFechaUltimoDocumentoLabel = new TextBlock();
            _ContentUnidadesUltimoDocumentoLabel = new TextBlock();
            _ContentUnidadesVendidasLabel = new TextBlock();
            _ContentUnidadesStock = new TextBlock();
        }

        /// <summary>
        /// The shared grid-item state, image and active flag are copied. Favourite, sub-item,
        /// on-document and unit values start at their defaults, and prepared is false whatever the
        /// source had.
        /// </summary>
        public gsGridViewItemArticuloDocumento(gsGridViewItemArticuloDocumento org) : this()
        {
            itemCodigo = org.itemCodigo;
            itemOrder = org.itemOrder;
            itemText = org.itemText;
            itemState = org.itemState;
            itemRender = org.itemRender;
            itemSelectable = org.itemSelectable;
            itemSelected = org.ItemSelected;
            itemImage = org.itemImage;
            itemActive = org.itemActive;
            Row = org.Row;
            prepared = false;
        }

        #endregion

        #region "IDisposable"

        /// <summary>
        /// Once set, later Dispose calls return without doing anything, so disposing twice only
        /// releases things once.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// The finalizer is suppressed because the cleanup below has already run.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer runs the same cleanup as Dispose, because Dispose(bool) never reads its
        /// argument.
        /// </summary>
        ~gsGridViewItemArticuloDocumento()
        {
            Dispose(false);
        }

        /// <summary>
        /// Drops the image and overlay references and disposes ItemImageMS. After this, any render
        /// or arrange call would reach null controls.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposed == false)
            {
                itemImage = null;
                if (ItemImageMS != null)
                {
                    ItemImageMS.Dispose();
                }
                _ContentImage = null;
                _ContentImageFavorito = null;
                _ContentImageHasChildren = null;
                _ContentIsEnabled = null;

                disposed = true;
            }
        }

        #endregion

        #region "Initialize"

        /// <summary>
        /// Adds children in a fixed order that sets their drawing order on the canvas. The mask
        /// comes after the picture, name, star and sub-item icon, so it covers them when visible.
        /// The four text lines come last and stay above the mask.
        /// </summary>
        protected override void InitializeLayout()
        {
            if (ComponentInitialized == true)
            {
                base.InitializeLayout();

                _ContentImage.VerticalAlignment = VerticalAlignment.Center;
                _ContentCanvas.Children.Add(_ContentImage);

                _ContentLabel.Background = ElementButtonTextBackground;
                _ContentLabel.TextAlignment = TextAlignment.Left;
                _ContentLabel.Foreground = ElementButtonTextForeground;
                _ContentLabel.FontSize = 13;
                _ContentLabel.FontWeight = FontWeights.Bold;
                _ContentCanvas.Children.Add(_ContentLabel);

                // The clone starts hidden at 70% opacity and fills the whole tile once
                // ArrangeChildElements sizes it to the canvas.
                _ContentIsEnabled = (Viewbox)gsDictionaryManager.ResourceIsActiveClone();
                _ContentIsEnabled.Opacity = 0.7;
                _ContentIsEnabled.Stretch = System.Windows.Media.Stretch.Fill;
                _ContentIsEnabled.Visibility = Visibility.Hidden;

                // The star and sub-item icons are 20 by 20 and hidden until RenderImage sees their
                // flags set.
                gsResourceManager.AssignImage(_ContentImageFavorito, gsCore.Star);
                _ContentImageFavorito.Width = 20;
                _ContentImageFavorito.Height = 20;
                _ContentImageFavorito.Visibility = Visibility.Hidden;
                _ContentCanvas.Children.Add(_ContentImageFavorito);

                gsResourceManager.AssignImage(_ContentImageHasChildren, gsCore.HasChildren);
                _ContentImageHasChildren.Width = 20;
                _ContentImageHasChildren.Height = 20;
                _ContentImageHasChildren.Visibility = Visibility.Hidden;
                _ContentCanvas.Children.Add(_ContentImageHasChildren);

                _ContentCanvas.Children.Add(_ContentIsEnabled);

                // The four detail lines share a 10 pt white style with no padding so they fit 12
                // px apart.
                _ContentFechaUltimoDocumentoLabel.TextAlignment = TextAlignment.Left;
                _ContentFechaUltimoDocumentoLabel.Padding = new Thickness(0);
                _ContentFechaUltimoDocumentoLabel.Foreground = new SolidColorBrush(Colors.White);
                _ContentFechaUltimoDocumentoLabel.FontSize = 10;
                _ContentCanvas.Children.Add(_ContentFechaUltimoDocumentoLabel);

                _ContentUnidadesUltimoDocumentoLabel.TextAlignment = TextAlignment.Left;
                _ContentUnidadesUltimoDocumentoLabel.Padding = new Thickness(0);
                _ContentUnidadesUltimoDocumentoLabel.Foreground = new SolidColorBrush(Colors.White);
                _ContentUnidadesUltimoDocumentoLabel.FontSize = 10;
                _ContentCanvas.Children.Add(_ContentUnidadesUltimoDocumentoLabel);

                _ContentUnidadesVendidasLabel.TextAlignment = TextAlignment.Left;
                _ContentUnidadesVendidasLabel.Padding = new Thickness(0);
                _ContentUnidadesVendidasLabel.Foreground = new SolidColorBrush(Colors.White);
                _ContentUnidadesVendidasLabel.FontSize = 10;
                _ContentCanvas.Children.Add(_ContentUnidadesVendidasLabel);

                _ContentUnidadesStock.TextAlignment = TextAlignment.Left;
                _ContentUnidadesStock.Padding = new Thickness(0);
                _ContentUnidadesStock.Foreground = new SolidColorBrush(Colors.White);
                _ContentUnidadesStock.FontSize = 10;
                _ContentCanvas.Children.Add(_ContentUnidadesStock);
            }
        }

        /// <summary>
        /// Arranges before painting, so the text brushes and sizes are in place when RenderImage
        /// sets the look for the current state.
        /// </summary>
        protected override void InitializeStyle()
        {
            if (ComponentInitialized == true)
            {
                base.InitializeStyle();

                ArrangeChildElements();
                RenderImage();
            }
        }

        #endregion

        #region "ArrangeChildElements"

        /// <summary>
        /// Lays the tile out from the border size. For a 300 by 100 border with thickness 2, the
        /// canvas is 296 by 96. The picture is a 92 px square at (2,2). The text column starts at x
        /// = 98 and is 296 - 96 - 6 = 194 wide. The star sits at (272,4), and the sub-item icon at
        /// (4,4) over the picture's corner.
        /// </summary>
        protected override void ArrangeChildElements()
        {
            base.ArrangeChildElements();

            try
            {
                _ContentLabel.Background = ElementButtonTextBackground;
                _ContentLabel.Foreground = ElementButtonTextForeground;

                // Both width and height subtract the left thickness, so uneven thickness values
                // are not taken into account.
                _ContentCanvas.Width = _ContentBorder.Width - ElementBorderThickness.Left * 2;
                _ContentCanvas.Height = _ContentBorder.Height - ElementBorderThickness.Left * 2;
                _LabelMaskBorder.Width = _ContentCanvas.Width;
                _LabelMaskBorder.Height = 100;

                _ContentLabel.FontSize = 13;
                _ContentLabel.Width = _ContentCanvas.Width - _ContentCanvas.Height - 6;
                // The name may take at most half the canvas height, 48 px in the example.
                _ContentLabel.MaxHeight = _ContentCanvas.Height / 2;

                _ContentImage.Width = _ContentCanvas.Height - 4;
                _ContentImage.Height = _ContentCanvas.Height - 4;

                _ContentIsEnabled.Width = _ContentCanvas.Width;
                _ContentIsEnabled.Height = _ContentCanvas.Height;

                _ContentImageFavorito.Width = 20;
                _ContentImageFavorito.Height = 20;

                _ContentImageHasChildren.Width = 20;
                _ContentImageHasChildren.Height = 20;

                PosicionaLeftTop(_ContentImage, 2, 2);
                PosicionaLeftTop(_ContentIsEnabled, 0, 0);
                PosicionaLeftTop(_ContentImageFavorito, _ContentCanvas.Width - 24, 4);
                PosicionaLeftTop(_ContentImageHasChildren, 4, 4);

                _ContentFechaUltimoDocumentoLabel.Width = _ContentCanvas.Width - _ContentCanvas.Height - 6;
                _ContentUnidadesUltimoDocumentoLabel.Width = _ContentCanvas.Width - _ContentCanvas.Height - 6;
                _ContentUnidadesVendidasLabel.Width = _ContentCanvas.Width - _ContentCanvas.Height - 6;
                _ContentUnidadesStock.Width = _ContentCanvas.Width - _ContentCanvas.Height - 6;

                // Text rows start at y = 2, 20, 32, 44 and 56. The name gets 18 px, then each 10
                // pt line gets a 12 px step.
                PosicionaLeftTop(_ContentLabel, _ContentCanvas.Height + 2, 2);
                PosicionaLeftTop(_ContentFechaUltimoDocumentoLabel, _ContentCanvas.Height + 2, 20);
                PosicionaLeftTop(_ContentUnidadesUltimoDocumentoLabel, _ContentCanvas.Height + 2, 32);
                PosicionaLeftTop(_ContentUnidadesVendidasLabel, _ContentCanvas.Height + 2, 44);
                PosicionaLeftTop(_ContentUnidadesStock, _ContentCanvas.Height + 2, 56);
            }
            catch
            {
            }
        }
        #endregion

        #region "RenderImage"

        /// <summary>
        /// Chooses a look in priority order. A disabled tile gets the disabled look whatever its
        /// drag or selection state. A dragged tile gets the dragging look. Otherwise, selection and
        /// grid mode decide. Other dragState values leave the border and background as they were,
        /// though the icons are still updated.
        /// </summary>
        protected override void RenderImage()
        {
            if (StyleInitialized == true)
            {
                if (IsEnabled == false)
                {
                    RenderImageDisabled();
                }
                else
                {
                    switch (dragState)
                    {
                        case DragStateEnum.Normal:
                            // A selected tile only gets the orange look in the three selection
                            // modes; in any other mode it is drawn with the normal look.
                            if (itemSelected == true)
                            {
                                if (
                                    GridViewMode == gsEnum.ButtonsGridModeEnum.SelectionONE
                                    ||
                                    GridViewMode == gsEnum.ButtonsGridModeEnum.SelectionONEPLUS
                                    ||
                                    GridViewMode == gsEnum.ButtonsGridModeEnum.Selection
                                    )
                                {
                                    RenderImageSelected();
                                }
                                else
                                {
                                    RenderImageNormal();
                                }
                            }
                            else
                            {
                                RenderImageUnselected();
                            }

                            // Outside these two modes the mask is left as it is, which is hidden
                            // unless an earlier pass showed it.
                            if (
                                GridViewMode == gsEnum.ButtonsGridModeEnum.SelectionONEPLUS
                                ||
                                GridViewMode == gsEnum.ButtonsGridModeEnum.Edit
                                )
                            {
                                if (itemActive == true)
                                {
                                    _ContentIsEnabled.Visibility = Visibility.Hidden;
                                }
                                else
                                {
                                    _ContentIsEnabled.Visibility = Visibility.Visible;
                                }
                            }
                            break;
                        case DragStateEnum.Drag:
                            RenderImageDragging();
                            break;
                    }
                }

                // The icon flags are checked after the state branches, so the star and sub-item
                // icon keep tracking their flags even on a disabled or dragged tile.
                if (ItemFavorito == true)
                {
                    _ContentImageFavorito.Visibility = Visibility.Visible;
                }
                else
                {
                    _ContentImageFavorito.Visibility = Visibility.Hidden;
                }

                if (ItemHasChildren == true)
                {
                    _ContentImageHasChildren.Visibility = Visibility.Visible;
                }
                else
                {
                    _ContentImageHasChildren.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Same result as RenderImageUnselected: a black border at 30% opacity, with a green or
        /// grey background depending on ItemIsOnDocument.
        /// </summary>
        protected override void RenderImageNormal()
        {
            try
            {
                Opacity = 1;
                elementBorderBrush = new SolidColorBrush(Colors.Black);
                elementBorderBrush.Opacity = 0.3;
                _ContentBorder.BorderBrush = ElementBorderBrush;
                if (ItemIsOnDocument == false)
                {
                    elementBackground = color_Normal;
                    _ContentBorder.Background = ElementBackground;
                }
                else
                {
                    elementBackground = color_Hover;
                    _ContentBorder.Background = ElementBackground;
                }
                try
                {
                    // The source is compared by reference and only reassigned when it changed, so
                    // repeated renders keep the current image object.
                    if (_ContentImage.Source != ItemImage)
                    {
                        _ContentImage.Source = ItemImage;
                    }
                }
                catch
                {
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The orange border and gradient are used whether or not the article is on the document.
        /// </summary>
        protected override void RenderImageSelected()
        {
            try
            {
                Opacity = 1;
                elementBorderBrush = new SolidColorBrush(Color.FromRgb(245, 130, 32));
                _ContentBorder.BorderBrush = ElementBorderBrush;
                elementBackground = color_Selected;
                _ContentBorder.Background = ElementBackground;
                try
                {
                    if (_ContentImage.Source != ItemImage)
                    {
                        _ContentImage.Source = ItemImage;
                    }
                }
                catch
                {
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Used for unselected tiles in any mode; being on the document alone turns the background
        /// green.
        /// </summary>
        protected override void RenderImageUnselected()
        {
            try
            {
                Opacity = 1;
                elementBorderBrush = new SolidColorBrush(Colors.Black);
                elementBorderBrush.Opacity = 0.3;
                _ContentBorder.BorderBrush = ElementBorderBrush;
                if (ItemIsOnDocument == false)
                {
                    elementBackground = color_Normal;
                    _ContentBorder.Background = ElementBackground;
                }
                else
                {
                    elementBackground = color_Hover;
                    _ContentBorder.Background = ElementBackground;
                }
                try
                {
                    if (_ContentImage.Source != ItemImage)
                    {
                        _ContentImage.Source = ItemImage;
                    }
                }
                catch
                {
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Dragging uses a green border with the same green gradient as an on-document tile.
        /// </summary>
        protected override void RenderImageDragging()
        {
            try
            {
                Opacity = 1;
                elementBorderBrush = new SolidColorBrush(Colors.Green);
                _ContentBorder.BorderBrush = ElementBorderBrush;
                elementBackground = color_Hover;
                _ContentBorder.Background = ElementBackground;
                try
                {
                    if (_ContentImage.Source != ItemImage)
                    {
                        _ContentImage.Source = ItemImage;
                    }
                }
                catch
                {
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Halves the whole tile's opacity and clears the border and background, but still assigns
        /// the image so it shows faded.
        /// </summary>
        protected override void RenderImageDisabled()
        {
            try
            {
                Opacity = 0.5;
                elementBorderBrush = new SolidColorBrush(Colors.Transparent);
                _ContentBorder.BorderBrush = ElementBorderBrush;
                elementBackground = new SolidColorBrush(Colors.Transparent);
                _ContentBorder.Background = ElementBackground;
                try
                {
                    if (_ContentImage.Source != ItemImage)
                    {
                        _ContentImage.Source = ItemImage;
                    }
                }
                catch
                {
                }
            }
            catch
            {
            }
        }
        #endregion

        #region "MouseEvents"

        /// <summary>
        /// Runs the base click styling first, then overrides the border and background with the
        /// same orange look as RenderImageSelected.
        /// </summary>
        protected override void SetStyleClick()
        {
            base.SetStyleClick();

            elementBorderBrush = new SolidColorBrush(Color.FromRgb(245, 130, 32));
            _ContentBorder.BorderBrush = ElementBorderBrush;
            elementBackground = color_Selected;
            _ContentBorder.Background = ElementBackground;
        }

        /// <summary>
        /// After the base styling, a click-and-hold shows the same green border and gradient as
        /// RenderImageDragging.
        /// </summary>
        protected override void SetStyleClickHold()
        {
            base.SetStyleClickHold();

            elementBorderBrush = new SolidColorBrush(Colors.Green);
            _ContentBorder.BorderBrush = ElementBorderBrush;
            elementBackground = color_Hover;
            _ContentBorder.Background = ElementBackground;
        }

        #endregion

    }
}
