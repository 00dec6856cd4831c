/*
 * Defines a grid cell that shows an image with an optional caption strip along its bottom edge,
 * plus an overlay picked from a resource dictionary. Child controls are created in the
 * constructor, then put on the base canvas by InitializeLayout, sized by ArrangeChildElements and
 * painted by RenderImage. Several property setters call InitializeStyle or RenderImage again, so
 * changes show at once; nothing draws until the base reports ComponentInitialized and
 * StyleInitialized. When the item is disabled, a greyscale copy of the image is built once, cached
 * in the two newFormated fields, and dropped again whenever ItemImage changes.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;


namespace pellaVo.WPF
{
    public class gsGridViewItemCommand : gsGridViewItem
    {
        #region Propiedades

        #region Privados
        /// <summary>
        /// Used only in SelectionONEPLUS mode: false shows the _ContentIsEnabled overlay and true
        /// hides it.
        /// </summary>
        protected bool itemActive;
        protected ImageSource itemImage;
        protected CornerRadius elementBorderCornerRadius;
        private Brush elementButtonTextBackground;
        private Brush elementButtonTextForeground;
        private Border _LabelMaskBorder;
        
        private Label _ContentLabel;
        private Image _ContentImage;
        private AccessText _ContentText;
        private Viewbox _ContentIsEnabled;

        /// <summary>
        /// Cached greyscale version of itemImage, built the first time RenderImageDisabled runs and
        /// reused after that until SetImage clears it.
        /// </summary>
        private FormatConvertedBitmap newFormatedBitmapSource;
        private ImageBrush newFormatedBitmapSourceImageBrush;
        #endregion
        #region Publicos
        public bool ItemActive
        {
            get {return itemActive;}
            // Setting this redraws the item, so the overlay's visibility follows the new value
            // straight away.
            set { itemActive = value; SetDecorator();}
        }
        public ImageSource ItemImage 
        { 
            get { return itemImage ; }
            // SetImage drops the greyscale cache before it redraws, so a disabled item does not
            // keep showing the grey copy of the previous image.
            set { itemImage = value ; SetImage();}
        }
        public CornerRadius ElementBorderCornerRadius
        {
            get { return elementBorderCornerRadius; }
            set { elementBorderCornerRadius = value;InitializeStyle(); }
        }
        #endregion
        #endregion

        #region Metodos de tratamiento de controles
        protected override void SetText()
        {
            _ContentText.Text = itemText;
        }

        private void SetImage()
        {

            // Clearing both cache fields makes the next RenderImageDisabled call build a new
            // greyscale copy from the current itemImage.
            if (newFormatedBitmapSource != null) { newFormatedBitmapSource = null; }
            if (newFormatedBitmapSourceImageBrush != null) { newFormatedBitmapSourceImageBrush = null; }

            RenderImage();

        }

        private void SetDecorator()
        {
            RenderImage();
        }
        #endregion

        #region Pripiedades, manejo interno la interface
        public Brush ElementButtonTextBackground
        {
          get { return elementButtonTextBackground; }
          set { elementButtonTextBackground = value; InitializeStyle();  }
        }

        public Brush ElementButtonTextForeground
        {
            get { return elementButtonTextForeground; }
            set { elementButtonTextForeground = value; InitializeStyle(); }
        }
        #endregion

        #region Metodos de gestion basica
        /// <summary>
        /// The child controls are created here, not in InitializeLayout, so property setters and
        /// ArrangeChildElements can use them before layout runs.
        /// </summary>
        public gsGridViewItemCommand()
            : base()
        {
            // Sets fields directly rather than through the property setters, so no style or render
            // pass runs while the object is still being built.
            elementBorderCornerRadius = new CornerRadius(10);
            elementBorderThickness = new Thickness(1);
            elementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
            elementButtonTextBackground.Opacity = 1;

            // Picks the caption text colour from the theme: white for Blue, black for Gray. For
            // any other theme value the foreground is left null.
            switch (gsCore.ApplicationTheme)
            {
                case gsCore.ApplicationThemeEnum.Blue:
                    elementButtonTextForeground = new SolidColorBrush(Colors.White);
                    break;
                case gsCore.ApplicationThemeEnum.Gray:
                    elementButtonTextForeground = new SolidColorBrush(Colors.Black);
                    break;
            }

            _ContentImage = new Image();
            _LabelMaskBorder = new Border();
            _ContentLabel = new Label();
            _ContentText = new AccessText();
            // This Viewbox is only a placeholder; InitializeLayout replaces it with a clone taken
            // from gsDictionaryManager.
            _ContentIsEnabled = new Viewbox();

        }

        /// <summary>
        /// Copies the item's state fields straight from the source object. It does not call the
        /// setters, so nothing is redrawn, and prepared is reset to false. The child controls are
        /// new ones from this(), not shared with org.
        /// </summary>
        public gsGridViewItemCommand(gsGridViewItemCommand org)
            : this()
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
            prepared = false;
        }
        #endregion

        #region Metodos GS de visualizacion y gestion

        
        #region InitializeLayout
        protected override void InitializeLayout()
        {
            // Returns until the base marks the component as initialized, so the children are only
            // added once the base canvas is ready.
            if (ComponentInitialized == false) return;
            base.InitializeLayout();

            _ContentImage.VerticalAlignment = VerticalAlignment.Center;
            // The white border is never added to the tree. It is used only as a VisualBrush mask,
            // so the caption label shows only where the border is opaque, with its bottom corners
            // rounded to 10.
            _LabelMaskBorder.Background = new SolidColorBrush(Colors.White);
            _LabelMaskBorder.CornerRadius = new CornerRadius(0, 0, 10, 10);
            // Provisional width. For example, Width 100 with a left border thickness of 1 gives
            // 96; ArrangeChildElements later sets it to the canvas width.
            _LabelMaskBorder.Width = this.Width - this.ElementBorderThickness.Left * 4;
            _LabelMaskBorder.Height = 100;
            // The order of adding sets the stacking: the image goes at the bottom, the caption
            // above it, and the overlay on top of both.
            _ContentCanvas.Children.Add(_ContentImage);
            _ContentLabel.Background = ElementButtonTextBackground;
            _ContentLabel.VerticalContentAlignment = VerticalAlignment.Top;
            _ContentLabel.HorizontalContentAlignment = HorizontalAlignment.Center;
            _ContentLabel.OpacityMask = new VisualBrush(_LabelMaskBorder);
            _ContentLabel.Foreground = ElementButtonTextForeground;
            // The negative margin lets the text use the label's padding area, leaving more room
            // for wrapped text in the narrow strip.
            _ContentText.Margin = new Thickness(-4, -4, -4, -4);
            _ContentText.TextAlignment = TextAlignment.Center;
            _ContentText.TextWrapping = TextWrapping.Wrap;
            _ContentText.TextTrimming = TextTrimming.CharacterEllipsis;
            _ContentLabel.Content = _ContentText;
            _ContentCanvas.Children.Add(_ContentLabel);

            // The dictionary clone is cast to Viewbox; if the resource is of another type, this
            // cast throws an exception.
            _ContentIsEnabled = (Viewbox)(object)gsDictionaryManager.ResourceIsActiveClone();
            _ContentIsEnabled.Opacity = 0.7;
            _ContentIsEnabled.Stretch = Stretch.Fill;
            // The overlay starts hidden. Only RenderImage, in SelectionONEPLUS mode, makes it
            // visible.
            _ContentIsEnabled.Visibility = Visibility.Hidden;
            _ContentCanvas.Children.Add(_ContentIsEnabled);
        }
        #endregion

        #region InitializeStyle
        protected override void InitializeStyle()
        {
            if (ComponentInitialized == false) return;

            // The order matters: the base style runs first, then the children are sized from the
            // base's border, then painted with the current state.
            base.InitializeStyle();
            ArrangeChildElements();
            RenderImage();
        }
        #endregion

        protected override void ArrangeChildElements()
        {
            base.ArrangeChildElements();

            try
            {
            _ContentLabel.Background = ElementButtonTextBackground;
            _ContentLabel.Foreground = ElementButtonTextForeground;
            // The canvas is the border less twice the left border thickness. For example, a
            // 100×100 border with thickness 1 gives a 98×98 canvas.
            _ContentCanvas.Width = _ContentBorder.Width - this.ElementBorderThickness.Left * 2;
            _ContentCanvas.Height = _ContentBorder.Height - this.ElementBorderThickness.Left * 2;
            _LabelMaskBorder.Width = _ContentCanvas.Width;
            _LabelMaskBorder.Height = 100;
            _ContentLabel.FontSize = 13;
            _ContentLabel.Width = _ContentCanvas.Width;
            // The caption can take at most half of the canvas height (49 for a 98-high canvas),
            // and long text is trimmed with an ellipsis.
            _ContentLabel.MaxHeight = _ContentCanvas.Height / 2;

            // Any non-null text, even an empty string, shortens the image and the overlay by 18 so
            // the caption strip has room (98 becomes 80). A null text lets the image fill the
            // whole canvas.
            if (itemText != null)
            {
                _ContentImage.Width = _ContentCanvas.Width;
                _ContentImage.Height = _ContentCanvas.Height - 18;
                _ContentIsEnabled.Width = _ContentCanvas.Width;
                _ContentIsEnabled.Height = _ContentCanvas.Height - 18;
            }
            else
            {
                _ContentImage.Width = _ContentCanvas.Width;
                _ContentImage.Height = _ContentCanvas.Height;
                _ContentIsEnabled.Width = _ContentCanvas.Width;
                _ContentIsEnabled.Height = _ContentCanvas.Height;
            }
             // The caption is anchored to the bottom-left corner of the canvas, so it grows upward
             // over the lower part of the image.
             _ContentLabel.SetValue(Canvas.LeftProperty, 0.0);
            _ContentLabel.SetValue(Canvas.BottomProperty, 0.0);
            PosicionaLeftTop(_ContentImage, 0, 4);
            PosicionaLeftTop(_ContentIsEnabled, 0, 4);

            }
            catch
            { }
        }

        #region Render
        protected override void RenderImage()
        {
            // Nothing is painted until the base reports that the style is initialized. A disabled
            // item always gets the disabled look, whatever its drag or selection state.
            if (StyleInitialized == false) return;

            if (this.IsEnabled == false)
            {
                RenderImageDisabled(); return;
            }
            
            switch (dragState)
            {
                case DragStateEnum.Normal:
                    // A selected item is drawn as Selected in the Selection, SelectionONEPLUS and
                    // Normal modes, and as Normal in any other mode. An unselected item is always
                    // drawn as Unselected.
                    if (itemSelected)
                    {
                        if ((GridViewMode == gsEnum.ButtonsGridModeEnum.Selection) ||
                            (GridViewMode == gsEnum.ButtonsGridModeEnum.SelectionONEPLUS) ||
                            (GridViewMode == gsEnum.ButtonsGridModeEnum.Normal))
                        { RenderImageSelected(); }
                        else
                        { RenderImageNormal(); }
                    }
                    else
                    { RenderImageUnselected(); }
                    // The overlay is switched only in SelectionONEPLUS mode; in other modes it
                    // keeps its current visibility.
                    if (GridViewMode == gsEnum.ButtonsGridModeEnum.SelectionONEPLUS)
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
                // For any dragState other than Normal or Drag, nothing is repainted.
                case DragStateEnum.Drag:
                    RenderImageDragging(); break;
            }
        }

        protected override void RenderImageNormal()
        {
            try
            {
                this.Opacity = 1;
                elementBackground = new SolidColorBrush(Colors.Transparent);
                this._ContentBorder.Background = ElementBackground;
                try
                {
                    // Puts the colour image back and removes the opacity mask that
                    // RenderImageDisabled may have set. The Source check avoids assigning the same
                    // value again.
                    if (_ContentImage.Source != this.ItemImage)
                    { _ContentImage.Source = this.ItemImage; }
                    if (_ContentImage.OpacityMask != null)
                    { _ContentImage.OpacityMask = null; }
                }
                catch
                { }
            }
            catch
            { }
        }

        protected override void RenderImageSelected()
        {
            try
            {
                this.Opacity = 1;
                elementBackground = new SolidColorBrush(Colors.Transparent);
                this._ContentBorder.Background = ElementBackground;
                try
                {
                    if (_ContentImage.Source != this.ItemImage)
                    { _ContentImage.Source = this.ItemImage; }
                    if (_ContentImage.OpacityMask != null)
                    { _ContentImage.OpacityMask = null; }
                }
                catch
                { }
            }
            catch
            { }
        }

        protected override void RenderImageUnselected()
        {
            try
            {
                this.Opacity = 1;
                elementBackground = new SolidColorBrush(Colors.Transparent);
                this._ContentBorder.Background = ElementBackground;
                try
                {
                    if (_ContentImage.Source != this.ItemImage)
                    { _ContentImage.Source = this.ItemImage; }
                    if (_ContentImage.OpacityMask != null)
                    { _ContentImage.OpacityMask = null; }
                }
                catch
                { }
            }
            catch
            { }
        }

        protected override void RenderImageDragging()
        {
            try
            {
                this.Opacity = 1;
                // While dragging, the item differs from the normal states only by its green
                // background.
                elementBackground = new SolidColorBrush(Colors.Green);
                this._ContentBorder.Background = ElementBackground;
                try
                {
                    if (_ContentImage.Source != this.ItemImage)
                    { _ContentImage.Source = this.ItemImage; }
                    if (_ContentImage.OpacityMask != null)
                    { _ContentImage.OpacityMask = null; }
                }
                catch
                { }
            }
            catch
            { }
        }

        protected override void RenderImageDisabled()
        {
            try
            {
                // Greys the whole item by lowering its opacity to 0.4, and also swaps the image
                // for a greyscale copy when itemImage is not null.
                this.Opacity = 0.4;
                elementBackground = new SolidColorBrush(Colors.Transparent);
                this._ContentBorder.Background = ElementBackground;
                if (this.itemImage != null)
                {
                    if (newFormatedBitmapSource == null)
                    {
                        FormatConvertedBitmap greyBitmap = new FormatConvertedBitmap();
                        greyBitmap.BeginInit();
                        // The cast needs itemImage to be a BitmapSource; any other ImageSource
                        // throws, the outer catch swallows it, and only the opacity and background
                        // change.
                        greyBitmap.Source = (BitmapSource)itemImage;
                        // Gray32Float keeps no alpha channel, so the original image is set as an
                        // opacity mask below to bring back its transparent areas.
                        greyBitmap.DestinationFormat = PixelFormats.Gray32Float;
                        greyBitmap.EndInit();
                        newFormatedBitmapSource = greyBitmap;
                        newFormatedBitmapSourceImageBrush = new ImageBrush(this.ItemImage);
                    }
                    // The source and mask are assigned only when the grey copy is not already
                    // shown, so repeated disabled renders do no extra work.
                    if (_ContentImage.Source != newFormatedBitmapSource)
                    {
                        _ContentImage.Source = newFormatedBitmapSource;
                        _ContentImage.OpacityMask = new ImageBrush(this.ItemImage);
                    }
                }
            }
            catch
            { }
        }
        #endregion
        #endregion

        #region Tratamiento de Mouse
        protected override void SetStyleClick()
        {
            base.SetStyleClick();

            // Shows an orange background while the item is pressed. It stays until the next
            // RenderImage call paints the state background again.
            elementBackground = new SolidColorBrush(Color.FromRgb(245, 130, 32));
            this._ContentBorder.Background = ElementBackground;

        }

        protected override void SetStyleClickHold()
        {
            base.SetStyleClickHold();
        }
        #endregion
    }
}
