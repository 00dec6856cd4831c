/*
 * A grid item that fills its canvas with an image and pins a text strip to the bottom edge. It
 * restyles its border, background and label for each render state. The constructor builds the
 * brushes and child controls. Once ComponentInitialized is set, InitializeLayout puts the image
 * and then the label onto the canvas, so the label draws on top. InitializeStyle sizes the
 * children and renders. Normal, dragging and click states use a half-transparent gradient
 * background. The disabled and unselected states show a faded grayscale copy of the image, cut to
 * the image's own shape.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;

namespace pellaVo.WPF
{
    public class gsGridViewItemButtonToolBar : gsGridViewItem
    {
        protected override void SetText()
        {
            _ContentLabel.Text = itemText;
        }

        /// <summary>
        /// Backing field for the picture. Setting it through ItemImage re-renders straight away,
        /// while the copy constructor writes the field directly and doesn't render.
        /// </summary>
        private ImageSource itemImage;
        public ImageSource ItemImage
        {
            get { return itemImage; }
            set
            {
                itemImage = value;
                SetImage();
            }
        }

        private void SetImage()
        {
            RenderImage();
        }

        /// <summary>
        /// Both label brushes are applied to _ContentLabel again in ArrangeChildElements. Setting
        /// either property calls InitializeStyle, which does nothing until the component is
        /// initialized.
        /// </summary>
        private Brush elementButtonTextBackground;
        public Brush ElementButtonTextBackground
        {
            get { return elementButtonTextBackground; }
            set
            {
                elementButtonTextBackground = value; InitializeStyle();
            }
        }
        private Brush elementButtonTextForeground;
        public Brush ElementButtonTextForeground
        {
            get { return elementButtonTextForeground; }
            set
            {
                elementButtonTextForeground = value; InitializeStyle();
            }
        }

        /// <summary>
        /// All three child controls are created in the constructor, so the layout and render
        /// methods can use them without null checks. _LabelMaskBorder is sized but never added to
        /// the canvas here.
        /// </summary>
        private Border _LabelMaskBorder;
        private TextBlock _ContentLabel;
        private Image _ContentImage;

        /// <summary>
        /// lgb is the shared backdrop for the normal, dragging, unselected and click states. lgb1
        /// is the fully transparent backdrop used only for the disabled state.
        /// </summary>
        LinearGradientBrush lgb;
        SolidColorBrush lgb1;


        public gsGridViewItemButtonToolBar()
            : base()
        {
            // Default label strip: a slate blue at 70% opacity with white text. RenderImageNormal
            // later replaces this field with its own blue.
            elementButtonTextBackground = new SolidColorBrush(Color.FromRgb(77, 77, 132));
            elementButtonTextBackground.Opacity = 0.7;
            elementButtonTextForeground = new SolidColorBrush(Colors.White);

            // Vertical gradient from top (0,0) to bottom (0,1). The stops at 0.29 and 0.31 make an
            // almost hard edge: about the top 30% is dark gray and the rest is black. The whole
            // brush is at 50% opacity.
            lgb = new LinearGradientBrush();
            lgb.StartPoint = new Point(0, 0);
            lgb.EndPoint = new Point(0, 1);
            lgb.GradientStops.Add(new GradientStop(Colors.DarkGray, 0.0));
            lgb.GradientStops.Add(new GradientStop(Colors.DarkGray, 0.29));
            lgb.GradientStops.Add(new GradientStop(Colors.Black, 0.31));
            lgb.GradientStops.Add(new GradientStop(Colors.Black, 1.0));
            lgb.Opacity = 0.50;
            elementBackground = lgb;

            lgb1 = new SolidColorBrush(Colors.Transparent);
            lgb1.Opacity = 1;

            _ContentImage = new Image();

            _LabelMaskBorder = new Border();
            _ContentLabel = new TextBlock();
        }
        
        /// <summary>
        /// Copies the item state but not the visuals. this() has already built fresh child
        /// controls. The two label brushes are the same Brush objects as in org, not new ones.
        /// prepared is reset to false so the copy is set up again before it is shown.
        /// </summary>
        public gsGridViewItemButtonToolBar(gsGridViewItemButtonToolBar org)
            : this()
        {
            this.itemCodigo = org.itemCodigo;
            this.itemOrder = org.itemOrder;
            this.itemText = org.itemText;
            this.itemState = org.itemState;
            this.itemRender = org.itemRender;
            this.itemSelectable = org.itemSelectable;
            this.itemSelected = org.ItemSelected;
            this.itemImage = org.itemImage;
            this.elementButtonTextBackground = org.elementButtonTextBackground;
            this.elementButtonTextForeground = org.elementButtonTextForeground;
            this.prepared = false;
        }

        /// <summary>
        /// Runs only after initialization. Adding the image before the label puts the label above
        /// the image in the canvas's z-order.
        /// </summary>
        protected override void InitializeLayout()
        {
            if (ComponentInitialized)
            {
                base.InitializeLayout();
                _ContentImage.VerticalAlignment = VerticalAlignment.Top; 
                _ContentCanvas.Children.Add(_ContentImage);

                _ContentLabel.Background = this.ElementButtonTextBackground;
                _ContentLabel.TextAlignment = TextAlignment.Center;
                _ContentLabel.Foreground = this.ElementButtonTextForeground;
                _ContentCanvas.Children.Add(_ContentLabel);
            }
        }

        /// <summary>
        /// Sizes the children first, then renders, so each render state works on the final sizes.
        /// </summary>
        protected override void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                base.InitializeStyle();

                ArrangeChildElements();
                RenderImage();
            }
        }

        /// <summary>
        /// The canvas is the border size minus twice the left border thickness, for both width and
        /// height. For example, a 100×80 border with thickness 2 gives a 96×76 canvas. The label
        /// then gets width 96 and at most 38 high, anchored bottom-left. Any exception is
        /// swallowed, and the sizing stops at that step.
        /// </summary>
        protected override void ArrangeChildElements()
        {
            base.ArrangeChildElements();
            try
            {
                _ContentLabel.Background = this.ElementButtonTextBackground;
                _ContentLabel.Foreground = this.ElementButtonTextForeground;

                _ContentCanvas.Width = _ContentBorder.Width - ElementBorderThickness.Left * 2;
                _ContentCanvas.Height = _ContentBorder.Height - ElementBorderThickness.Left * 2;
                _ContentImage.Width = _ContentCanvas.Width;
                _ContentImage.Height = _ContentCanvas.Height;
                _LabelMaskBorder.Width = _ContentCanvas.Width;
                _LabelMaskBorder.Height = 100;
                _ContentLabel.Width = _ContentCanvas.Width;
                _ContentLabel.MaxHeight = _ContentCanvas.Height / 2;
                _ContentLabel.SetValue(Canvas.LeftProperty, (double)0);
                _ContentLabel.SetValue(Canvas.BottomProperty, (double)0);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Normal state. It overwrites elementButtonTextBackground, so a brush set through
        /// ElementButtonTextBackground lasts only until this method runs. If
        /// gsCore.ApplicationTheme is neither Blue nor Gray, the border brush is left as it was.
        /// </summary>
        protected override void RenderImageNormal()
        {
            try
            {
                elementBackground = lgb;
                _ContentBorder.Background = elementBackground;
                switch (gsCore.ApplicationTheme)
                {
                    case gsCore.ApplicationThemeEnum.Blue:
                        _ContentBorder.BorderBrush = new SolidColorBrush(Colors.White);
                        break;
                    case gsCore.ApplicationThemeEnum.Gray:
                        _ContentBorder.BorderBrush = new SolidColorBrush(Colors.DarkGray);
                        break;
                }
                elementButtonTextBackground = new SolidColorBrush(Color.FromRgb(77, 99, 132));
                elementButtonTextBackground.Opacity = 0.7;
                _ContentLabel.Background = this.ElementButtonTextBackground;
                try
                {
                    // Opacity is reset to 1 because the disabled and unselected states leave the
                    // image at 0.4.
                    _ContentImage.Opacity = 1;
                    _ContentImage.Source = this.ItemImage;
                }
                catch { }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Dragging state. The border and the label strip turn green, and the image goes back to
        /// full opacity.
        /// </summary>
        protected override void RenderImageDragging()
        {

            try
            {
                elementBackground = lgb;
                _ContentBorder.Background = elementBackground;
                _ContentBorder.BorderBrush = new SolidColorBrush(Colors.Green);

                elementButtonTextBackground = new SolidColorBrush(Colors.Green);
                elementButtonTextBackground.Opacity = 0.7;
                _ContentLabel.Background = this.ElementButtonTextBackground;
                try
                {
                    _ContentImage.Opacity = 1;
                    _ContentImage.Source = this.ItemImage;
                }
                catch { }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Disabled state. The backdrop is transparent and the border gray. With a null image, only
        /// the backdrop and border change.
        /// </summary>
        protected override void RenderImageDisabled()
        {
            try
            {
                elementBackground = lgb1;
                _ContentBorder.Background = elementBackground;
                _ContentBorder.BorderBrush = new SolidColorBrush(Colors.Gray);
                try
                {
                    if (itemImage != null)
                    {
                        FormatConvertedBitmap myConvertedImage = new FormatConvertedBitmap();
                        myConvertedImage.BeginInit();
                        // The cast needs a BitmapSource; any other ImageSource throws here and is
                        // swallowed, leaving the image unchanged.
                        myConvertedImage.Source = (BitmapSource)itemImage;
                        // Converts the image to 32-bit float grayscale. The original image, used
                        // as an OpacityMask, keeps its transparent pixels transparent in the gray
                        // copy. Opacity 0.4 fades the result.
                        myConvertedImage.DestinationFormat = PixelFormats.Gray32Float;
                        myConvertedImage.EndInit();
                        _ContentImage.Source = myConvertedImage;
                        _ContentImage.OpacityMask = new ImageBrush(ItemImage);
                        _ContentImage.Opacity = 0.4;
                    }
                }
                catch { }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Unselected state. It shows the same faded grayscale image as the disabled state, but
        /// over the gradient backdrop instead of a transparent one.
        /// </summary>
        protected override void RenderImageUnselected()
        {
            try
            {
                elementBackground = lgb;
                _ContentBorder.Background = elementBackground;
                _ContentBorder.BorderBrush = new SolidColorBrush(Colors.Gray);
                
                BitmapImage bmi = new BitmapImage();
                bmi.BeginInit();
                bmi.UriSource = new Uri("sampleImages/WaterLilies.jpg", UriKind.Relative);
                bmi.DecodePixelWidth = 200;
                bmi.EndInit();

                try
                {
                    if (itemImage != null)
                    {
                        FormatConvertedBitmap myConvertedImage = new FormatConvertedBitmap();
                        myConvertedImage.BeginInit();
                        myConvertedImage.Source = (BitmapSource)itemImage;
                        myConvertedImage.DestinationFormat = PixelFormats.Gray32Float;
                        myConvertedImage.EndInit();
                        _ContentImage.Source = myConvertedImage;
                        _ContentImage.OpacityMask = new ImageBrush(ItemImage);
                        _ContentImage.Opacity = 0.4;
                    }
                }
                catch { }
            }
            catch
            {
            }
        }
        
        /// <summary>
        /// Press feedback. The base styling runs first, then the gradient backdrop and an orange
        /// label strip at 70% opacity. The new brush stays in the field until another state
        /// replaces it.
        /// </summary>
        protected override void SetStyleClick()
        {
            base.SetStyleClick();
            elementBackground = lgb;
            _ContentBorder.Background = elementBackground;

            elementButtonTextBackground = new SolidColorBrush(Color.FromRgb(245, 130, 32));
            elementButtonTextBackground.Opacity = 0.7;
            _ContentLabel.Background = this.ElementButtonTextBackground;
        }
        /// <summary>
        /// Press-and-hold feedback. It is the same as a click, except the label strip is green.
        /// </summary>
        protected override void SetStyleClickHold()
        {
            base.SetStyleClickHold();
            elementBackground = lgb;
            _ContentBorder.Background = elementBackground;
            elementButtonTextBackground = new SolidColorBrush(Colors.Green);
            elementButtonTextBackground.Opacity = 0.7;
            _ContentLabel.Background = this.ElementButtonTextBackground;
        }

    }
}
