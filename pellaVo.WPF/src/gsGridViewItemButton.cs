/*
 * A grid item drawn as an image tile with a caption band pinned to its bottom edge. The
 * constructor creates the child elements, InitializeLayout adds them to the content canvas once
 * the component is initialized, and ArrangeChildElements sizes them from the content border. The
 * state-specific render overrides set the border colour, the caption background and either the
 * full-colour or a dimmed grayscale copy of ItemImage. The click and hold overrides recolour the
 * caption too, so a background set through ElementButtonTextBackground is replaced at the next
 * normal, dragging or click restyle.
 */
using pellaVo.WPF;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace pellaVo.WPF
{
	public class gsGridViewItemButton : gsGridViewItem
    {
        /// <summary>
        /// May be null: the grayscale renderers then keep whatever Source was there, while the
        /// normal and dragging renderers assign null and clear the picture.
        /// </summary>
        private ImageSource itemImage = null;
        public ImageSource ItemImage
        {
            get { return itemImage; }
            set
            {
                itemImage = value;
                // Re-renders as soon as the image changes, so a new picture appears without a
                // separate state change.
                SetImage();
            }
        }
        private void SetImage()
        {
            RenderImage();
        }
        private Brush elementButtonTextBackground;
        public Brush ElementButtonTextBackground
        {
            get { return elementButtonTextBackground; }
            // Goes through InitializeStyle so the caption is recoloured at once; before
            // ComponentInitialized that call does nothing and the value is only stored.
            set { elementButtonTextBackground = value; InitializeStyle(); }
        }
        private Brush elementButtonTextForeground;
        public Brush ElementButtonTextForeground
        {
            get { return elementButtonTextForeground; }
            set { elementButtonTextForeground = value; InitializeStyle(); }
        }
    	public gsGridViewItemButton()
		{
            // Default caption is slate blue at 70% opacity with white text; the normal-state
            // renderer swaps in its own brush, (77, 99, 132).
            elementButtonTextBackground = new SolidColorBrush(Color.FromRgb(77, 77, 132));
            elementButtonTextBackground.Opacity = 0.7;
            elementButtonTextForeground = new SolidColorBrush(Colors.White);

			// Created here but only attached to the canvas in InitializeLayout, so SetText and the
			// brush setters can reach them before layout runs.
			_ContentImage = new Image();
            _LabelMaskBorder = new Border();
            _ContentLabel = new Label();
            _ContentText = new AccessText();
		}
       	public gsGridViewItemButton(gsGridViewItemButton org)
            : this()
        {
            // Writes the fields directly rather than through the setters, so copying triggers no
            // SetImage or InitializeStyle call; the image reference is shared with the original.
            itemCodigo = org.itemCodigo;
            itemOrder = org.itemOrder;
            itemText = org.itemText;
            itemState = org.itemState;
            itemRender = org.itemRender;
            itemSelectable = org.itemSelectable;
            itemSelected = org.ItemSelected;
            itemImage = org.itemImage;

            // The copy starts unprepared and gets its own child elements from this(); both
            // caption brushes are not copied and keep their defaults.
            prepared = false;
        }
        private Border _LabelMaskBorder;
        private Label _ContentLabel;
        private Image _ContentImage;
        private AccessText _ContentText;

        protected override void SetText()
        {
            // AccessText treats the first underscore as an access-key marker rather than showing
            // it.
            _ContentText.Text = itemText;
        }
        protected override void InitializeLayout()
        {
            if (ComponentInitialized)
            {
                base.InitializeLayout();
                _ContentImage.VerticalAlignment = VerticalAlignment.Top;
                _LabelMaskBorder.Background = new SolidColorBrush(Colors.White);
                _LabelMaskBorder.CornerRadius = new CornerRadius(0, 0, 10, 10);
                _LabelMaskBorder.Width = this.Width - this.ElementBorderThickness.Left * 4;
                _LabelMaskBorder.Height = 100;
                // The image is added before the label, so the caption draws on top of the picture.
                _ContentCanvas.Children.Add(_ContentImage);
                _ContentLabel.Background = ElementButtonTextBackground;
                _ContentLabel.VerticalContentAlignment = VerticalAlignment.Top;
                _ContentLabel.HorizontalContentAlignment = HorizontalAlignment.Center;
                // The white border with rounded bottom corners acts as a mask, so only the label's
                // bottom corners are cut off.
                _ContentLabel.OpacityMask = new VisualBrush(_LabelMaskBorder);
                _ContentLabel.Foreground = ElementButtonTextForeground;
                // A negative margin pulls the text 4 px outward into the label's padding.
                _ContentText.Margin = new Thickness(-4, -4, -4, -4);
                _ContentText.TextAlignment = TextAlignment.Center;
                _ContentText.TextWrapping = TextWrapping.Wrap;
                // Text wraps line by line and gets an ellipsis once it passes the label's
                // MaxHeight, half the canvas.
                _ContentText.TextTrimming = TextTrimming.CharacterEllipsis;
                _ContentLabel.Content = _ContentText;
                _ContentCanvas.Children.Add(_ContentLabel);
            }
        }
        protected override void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                base.InitializeStyle();
                ArrangeChildElements();
                RenderImage();
            }
        }
        protected override void ArrangeChildElements()
        {
            // Base arrangement runs first so _ContentBorder already has its size. Only the left
            // border thickness is used for both dimensions: a 120×120 border with thickness 3
            // gives a 114×114 canvas and a caption at most 57 high. An exception anywhere in the
            // try leaves the remaining sizes untouched.
            base.ArrangeChildElements();
            try
            {
                _ContentLabel.Background = ElementButtonTextBackground;
                _ContentLabel.Foreground = ElementButtonTextForeground;
                _ContentCanvas.Width = this._ContentBorder.Width - ElementBorderThickness.Left * 2;
                _ContentCanvas.Height = this._ContentBorder.Height - ElementBorderThickness.Left * 2;
                _ContentImage.Width = _ContentCanvas.Width;
                _ContentImage.Height = _ContentCanvas.Height;
                _LabelMaskBorder.Width = _ContentCanvas.Width;
                _LabelMaskBorder.Height = 100;
                _ContentLabel.Width = _ContentCanvas.Width;
                _ContentLabel.MaxHeight = _ContentCanvas.Height / 2;
                _ContentLabel.SetValue(Canvas.LeftProperty, (double)0);
                // Pinning Bottom to 0 makes the caption grow upward from the lower edge as its
                // text wraps.
                _ContentLabel.SetValue(Canvas.BottomProperty, (double)0);
            }
            catch
            {
            }
        }
        protected override void RenderImageNormal()
        {
            try
            {
                _ContentBorder.BorderBrush = new SolidColorBrush(Colors.White);
                // Writes the backing field, not the property, because the setter calls
                // InitializeStyle, which calls RenderImage again.
                elementButtonTextBackground = new SolidColorBrush(Color.FromRgb(77, 99, 132));
                elementButtonTextBackground.Opacity = 0.7;
                _ContentLabel.Background = ElementButtonTextBackground;
                try
                {
                    // Resetting opacity to 1 undoes the 0.4 dimming of the grayscale states; the
                    // OpacityMask they set stays in place.
                    _ContentImage.Opacity = 1;
                    _ContentImage.Source = ItemImage;
                }
                catch
                {
                }
            }
            catch
            {
            }
        }
        protected override void RenderImageDragging()
        {
            try
            {
                // Dragging marks both the border and the caption in green.
                _ContentBorder.BorderBrush = new SolidColorBrush(Colors.Green);
                elementButtonTextBackground = new SolidColorBrush(Colors.Green);
                elementButtonTextBackground.Opacity = 0.7;
                _ContentLabel.Background = ElementButtonTextBackground;
                try
                {
                    _ContentImage.Opacity = 1;
                    _ContentImage.Source = ItemImage;
                }
                catch
                {
                }
            }
            catch
            {
            }
        }
        protected override void RenderImageDisabled()
        {
            try
            {
                _ContentBorder.BorderBrush = new SolidColorBrush(Colors.Gray);
                try
                {
                    if (itemImage != null)
                    {
                        FormatConvertedBitmap myImage = new FormatConvertedBitmap();
                        myImage.BeginInit();
                        // The hard cast throws for any ImageSource that is not a BitmapSource, such
                        // as a DrawingImage; the inner catch swallows it and the previous Source
                        // stays visible.
                        myImage.Source = (BitmapSource)itemImage;
                        // Gray32Float has no alpha channel, so transparent areas of the source
                        // turn opaque in the converted bitmap.
                        myImage.DestinationFormat = PixelFormats.Gray32Float;
                        myImage.EndInit();
                        _ContentImage.Source = myImage;//Gray image
                        // Masking with the original image restores its transparency over the gray
                        // copy.
                        _ContentImage.OpacityMask = new ImageBrush(ItemImage);
                        _ContentImage.Opacity = 0.4;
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
        protected override void RenderImageUnselected()
        {
            try
            {
                // Same gray rendering as the disabled state; the caption background is left as the
                // previous state set it.
                _ContentBorder.BorderBrush = new SolidColorBrush(Colors.Gray);

                try
                {
                    if (itemImage != null)
                    {
                        FormatConvertedBitmap myImage = new FormatConvertedBitmap();
                        myImage.BeginInit();
                        myImage.Source = (BitmapSource)itemImage;
                        myImage.DestinationFormat = PixelFormats.Gray32Float;
                        myImage.EndInit();
                        _ContentImage.Source = myImage;//Gray image
                        _ContentImage.OpacityMask = new ImageBrush(ItemImage);
                        _ContentImage.Opacity = 0.4;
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
		protected override void SetStyleClick()
		{
			// The base style is applied first, then the caption is turned orange at 70% opacity.
			base.SetStyleClick();
			elementButtonTextBackground = new SolidColorBrush(Color.FromRgb(245, 130, 32));
            elementButtonTextBackground.Opacity = 0.7;
            _ContentLabel.Background = ElementButtonTextBackground;
		}
		protected override void SetStyleClickHold()
		{
			// Holding turns the caption green, the same colour as dragging.
			base.SetStyleClickHold();
			elementButtonTextBackground = new SolidColorBrush(Colors.Green);
            elementButtonTextBackground.Opacity = 0.7;
            _ContentLabel.Background = ElementButtonTextBackground;
		}
    }
}
