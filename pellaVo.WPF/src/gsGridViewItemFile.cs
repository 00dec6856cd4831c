/*
 * Renders one file or folder tile for a grid view: an image that fills a canvas, with a caption
 * label pinned to its bottom edge. InitializeLayout builds the children once the base reports
 * ComponentInitialized. InitializeStyle then sizes them through ArrangeChildElements and calls the
 * base RenderImage. The RenderImage* and SetStyleClick* overrides recolor the border and the
 * caption background for each item state by writing the brush field directly. Setting ItemImage or
 * either caption brush property reruns InitializeStyle, so these changes show at once on an
 * initialized item.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace pellaVo.WPF
{
    public class gsGridViewItemFile : gsGridViewItem
    {
        public bool ItemIsDirectory = false;
        protected override void SetText()
        {
            // AccessText treats the first underscore in itemText as an access-key marker and does
            // not display it.
            _ContentText.Text = itemText;
        }

        public Image ItemImage
        {
            get { return _ContentImage; }
            set
            {
                // The old image's slot in the canvas is looked up so the new image can take the
                // same index and keep its drawing order below the caption label. Index stays -1
                // when value is null or before InitializeLayout has added the image, and then the
                // value is only stored.
                int index = (_ContentCanvas != null && value != null) ? _ContentCanvas.Children.IndexOf(_ContentImage) : -1;
                if (index >= 0)
                {
                    _ContentCanvas.Children.RemoveAt(index);
                    value.VerticalAlignment = VerticalAlignment.Top;
                    _ContentCanvas.Children.Insert(index, value);
                }
                // Stored even when null; RenderImageDisabled checks for null before dimming.
                _ContentImage = value;
                InitializeStyle();
            }
        }
        private void SetImage()
        {
        }
       

        private Brush elementButtonTextBackground;
        
        private Brush elementButtonTextForeground;

        private Border _LabelMaskBorder;

        private Label _ContentLabel;

        private Image _ContentImage;

        private AccessText _ContentText;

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

        public gsGridViewItemFile()
            : base()
        {
            // The default caption background is semi-transparent (opacity 0.7); the render methods
            // replace this brush for each state.
            elementButtonTextBackground = new SolidColorBrush(Color.FromRgb(77, 77, 132));
            elementButtonTextBackground.Opacity = 0.7;
            elementButtonTextForeground = new SolidColorBrush(Colors.White);
            // Children are created here but added to the canvas only in InitializeLayout, so
            // ItemImage can be set before layout without touching the canvas.
            _ContentImage = new Image();
            _LabelMaskBorder = new Border();
            _ContentLabel = new Label();
            _ContentText = new AccessText();
        }

        public gsGridViewItemFile(gsGridViewItemFile org)
            :this()
        {
            // Copies the base item data field by field. The image, caption brushes and
            // ItemIsDirectory are the fresh ones set up by this(), and prepared is set to false
            // instead of being copied.
            itemCodigo = org.itemCodigo;
            itemOrder = org.itemOrder;
            itemText = org.itemText;
            itemState = org.itemState;
            itemRender = org.itemRender;
            itemSelectable = org.itemSelectable;
            itemSelected = org.ItemSelected;
            prepared = false;
        }

        protected override void InitializeLayout()
        {
            // Each call adds the image and the label to _ContentCanvas, so it has to run only once
            // per item.
            if (ComponentInitialized == true)
            {
                base.InitializeLayout();

                _ContentImage.VerticalAlignment = VerticalAlignment.Top;

                // This white border, with only its bottom corners rounded, becomes the label's
                // opacity mask, so the caption gets rounded bottom corners of radius 10.
                _LabelMaskBorder.Background = new SolidColorBrush(Colors.White);
                _LabelMaskBorder.CornerRadius = new CornerRadius(0,0,10,10);
                // Provisional width; ArrangeChildElements resets it to the canvas width.
                _LabelMaskBorder.Width = Width - (ElementBorderThickness.Left * 4);
                _LabelMaskBorder.Height = 100;
                // The image is added before the label, so the label is drawn on top of it.
                _ContentCanvas.Children.Add(_ContentImage);
                
                _ContentLabel.Background = ElementButtonTextBackground;
                _ContentLabel.VerticalContentAlignment = VerticalAlignment.Top;
                _ContentLabel.HorizontalContentAlignment = HorizontalAlignment.Center;
                _ContentLabel.OpacityMask = new VisualBrush(_LabelMaskBorder);
                _ContentLabel.Foreground = ElementButtonTextForeground;
                _ContentText.Margin = new Thickness(-4, -4, -4, -4);
                _ContentText.TextAlignment = TextAlignment.Center;
                _ContentText.TextWrapping = TextWrapping.Wrap;
                // Long captions wrap across lines and are cut with an ellipsis when they overflow
                // the label.
                _ContentText.TextTrimming = TextTrimming.CharacterEllipsis;
                _ContentLabel.Content = _ContentText;
                                
                _ContentCanvas.Children.Add(_ContentLabel);
            }
        }
       
        protected override void InitializeStyle()
        {
            if (ComponentInitialized == true)
            {
                base.InitializeStyle();

                // Children are sized before the base RenderImage runs; both steps are skipped
                // until the item is initialized.
                ArrangeChildElements();

                RenderImage();
            }
        }
        protected override void ArrangeChildElements()
        {
            base.ArrangeChildElements();

            // Any exception here is caught, which leaves the sizes from the previous pass in
            // place.
            try
            {                    
                _ContentLabel.Background = ElementButtonTextBackground;
                _ContentLabel.Foreground = ElementButtonTextForeground;

                // The canvas is the border's size minus the left border thickness on each side,
                // and that thickness is used for both axes. For example, a 120 x 150 border with
                // thickness 3 gives a 114 x 144 canvas, an image of the same size and a label at
                // most 72 high.
                _ContentCanvas.Width = _ContentBorder.Width - (ElementBorderThickness.Left * 2);
                _ContentCanvas.Height = _ContentBorder.Height - (ElementBorderThickness.Left * 2);
                _ContentImage.Width = _ContentCanvas.Width;
                _ContentImage.Height = _ContentCanvas.Height;
                
                _LabelMaskBorder.Width = _ContentCanvas.Width;
                _LabelMaskBorder.Height = 100;
                _ContentLabel.Width = _ContentCanvas.Width;
                _ContentLabel.MaxHeight = _ContentCanvas.Height / 2;
                // Pinned to the canvas's bottom-left corner, so the caption grows upward over the
                // image as it wraps.
                _ContentLabel.SetValue(Canvas.LeftProperty, (double)0);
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
                // The brush is written to the field, not the property, because the property setter
                // calls InitializeStyle, which would run RenderImage again.
                elementButtonTextBackground = new SolidColorBrush(Color.FromRgb(77, 99, 132));
                elementButtonTextBackground.Opacity = 0.7;
                _ContentLabel.Background = ElementButtonTextBackground;

                try
                {                    
                    _ContentImage.Opacity = 1;                    
                }
                catch
                {
                }                        
            }
            catch
            {
            }
        }

        protected override void RenderImageSelected()
        {
            try
            {
                // The selected state gives the border and the caption the same color;
                // SetStyleClick uses that caption color as well.
                _ContentBorder.BorderBrush = new SolidColorBrush(Color.FromRgb(245, 130, 32));
                elementButtonTextBackground = new SolidColorBrush(Color.FromRgb(245, 130, 32));
                elementButtonTextBackground.Opacity = 0.7;
                _ContentLabel.Background = ElementButtonTextBackground;

                try
                {                    
                    _ContentImage.Opacity = 1;                    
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
                // Same border and caption colors as RenderImageNormal.
                _ContentBorder.BorderBrush = new SolidColorBrush(Colors.White);
                elementButtonTextBackground = new SolidColorBrush(Color.FromRgb(77, 99, 132));
                elementButtonTextBackground.Opacity = 0.7;
                _ContentLabel.Background = ElementButtonTextBackground;

                try
                {                    
                    _ContentImage.Opacity = 1;                                        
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
                // Dragging uses green for both border and caption, as SetStyleClickHold does for
                // the caption.
                _ContentBorder.BorderBrush = new SolidColorBrush(Colors.Green);
                elementButtonTextBackground = new SolidColorBrush(Colors.Green);
                elementButtonTextBackground.Opacity = 0.7;
                _ContentLabel.Background = ElementButtonTextBackground;

                try
                {                    
                    _ContentImage.Opacity = 1;                    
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
                // Only the border is recolored; the caption keeps the background left by the
                // previous state.
                _ContentBorder.BorderBrush = new SolidColorBrush(Colors.Gray);                

                try
                {
                    // The image is faded to opacity 0.1 rather than hidden, and only when an image
                    // is set.
                    if (ItemImage != null)
                        _ContentImage.Opacity = 0.1;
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
            base.SetStyleClick();
            // Runs after the base click styling and replaces any caption brush assigned through
            // ElementButtonTextBackground.
            elementButtonTextBackground = new SolidColorBrush(Color.FromRgb(245, 130, 32));
            elementButtonTextBackground.Opacity = 0.7;
            _ContentLabel.Background = ElementButtonTextBackground;
        }

        protected override void SetStyleClickHold()
        {
            base.SetStyleClickHold();
            // Same green as RenderImageDragging, written through the field for the same reason.
            elementButtonTextBackground = new SolidColorBrush(Colors.Green);
            elementButtonTextBackground.Opacity = 0.7;
            _ContentLabel.Background = ElementButtonTextBackground;
        }
    }
}
