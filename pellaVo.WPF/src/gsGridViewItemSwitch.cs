/*
 * Draws an on/off switch tile: a 32 px icon chosen from the selection flag, a left-aligned title
 * beside it, explanation text in a label, and a red or green gradient background. The constructor
 * builds the brushes and child controls. InitializeLayout adds them to the base canvas once
 * ComponentInitialized. InitializeStyle sets the icon, arranges the children and renders.
 * RenderImage re-picks the icon on every call, so the icon follows itemSelected. The click and
 * click-hold styles replace the explanation label's background brush.
 */
#region Using directivas

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using pellaVo.Devices;

#endregion

namespace pellaVo.WPF
{
    public class gsGridViewItemSwitch:gsGridViewItem
    {
        #region Vars
        protected string itemExplanation ;
        private Brush elementButtonTextBackground;
        private Brush elementButtonTextForeground;

        /// <summary>
        /// Each set writes the text straight into the AccessText, which exists from construction,
        /// so it can be set before layout.
        /// </summary>
        public string ItemExplanation { get { return itemExplanation; } set { itemExplanation = value; SetTextExplanation(); } }

        private System.Windows.Controls.Label _ContentTitle;
        private System.Windows.Controls.Label _ContentLabel;
        private System.Windows.Controls.Image _ContentImage;
        private System.Windows.Controls.AccessText _ContentText;

        protected override void SetText()
        {
            _ContentTitle.Content = itemText;            
        }

        private void SetTextExplanation()
        {
            _ContentText.Text = itemExplanation;
        }

        public System.Windows.Controls.Image ItemImage{get{return _ContentImage;}set { _ContentImage = value; }}

        private void SetImage()
        {
        }

        /// <summary>
        /// Each set reruns InitializeStyle, which does nothing until ComponentInitialized and
        /// afterwards reapplies the icon, layout and render.
        /// </summary>
        public System.Windows.Media.Brush ElementButtonTextBackground { get { return elementButtonTextBackground; } set { elementButtonTextBackground = value; InitializeStyle(); } }
        public System.Windows.Media.Brush ElementButtonTextForeground { get { return elementButtonTextForeground; } set { elementButtonTextForeground = value; InitializeStyle(); } }

        System.Windows.Media.LinearGradientBrush color_UnSelected;
        System.Windows.Media.LinearGradientBrush color_Selected;
        #endregion

        public gsGridViewItemSwitch()
            : base()
        {
            // No size is set here, so the tile keeps whatever size the base class gives it. The
            // canvas size is derived from that in ArrangeChildElements.
            this.elementBorderThickness = new Thickness(2);

            elementButtonTextBackground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(77, 77, 132));
            elementButtonTextBackground.Opacity = 0.7;

            elementButtonTextForeground = new SolidColorBrush(Colors.White);

            color_UnSelected = new System.Windows.Media.LinearGradientBrush();
            color_UnSelected.StartPoint = new Point(0, 0);
            color_UnSelected.EndPoint = new Point(0, 1);
            // Top-to-bottom gradient: bright red from 0 to 0.29, a blend to dark red by 0.31, then
            // dark red to the end. On a 100 px area that is about 29 px of band and a 2 px blend.
            color_UnSelected.GradientStops.Add(new GradientStop(Colors.Red, 0.0));
            color_UnSelected.GradientStops.Add(new GradientStop(Colors.Red, 0.29));
            color_UnSelected.GradientStops.Add(new GradientStop(Colors.DarkRed, 0.31));
            color_UnSelected.GradientStops.Add(new GradientStop(Colors.DarkRed, 1));
            color_UnSelected.Opacity = 0.7;

            color_Selected = new System.Windows.Media.LinearGradientBrush();
            color_Selected.StartPoint = new Point(0, 0);
            color_Selected.EndPoint = new Point(0, 1);
            color_Selected.GradientStops.Add(new GradientStop(Colors.Green, 0.0));
            color_Selected.GradientStops.Add(new GradientStop(Colors.Green, 0.29));
            color_Selected.GradientStops.Add(new GradientStop(Colors.DarkGreen, 0.31));
            color_Selected.GradientStops.Add(new GradientStop(Colors.DarkGreen, 1));
            color_Selected.Opacity = 0.7;

            _ContentImage = new System.Windows.Controls.Image();
            _ContentTitle = new System.Windows.Controls.Label();
            _ContentLabel = new System.Windows.Controls.Label();
            _ContentText = new System.Windows.Controls.AccessText();
        }

        /// <summary>
        /// Copies the base item fields only. itemExplanation and the text brushes keep their
        /// constructor values, and prepared is reset to false.
        /// </summary>
        public gsGridViewItemSwitch(gsGridViewItemSwitch org)
            : this()
        {
            this.itemCodigo = org.itemCodigo;
            this.itemOrder = org.itemOrder;
            this.itemText = org.itemText;
            this.itemState = org.itemState;
            this.itemRender = org.itemRender;
            this.itemSelectable = org.itemSelectable;
            this.itemSelected = org.ItemSelected;
            this.prepared = false;
        }


        protected override void InitializeLayout()
        {
            // Adds children to the canvas, so it may run only once per instance, since WPF rejects
            // an element that already has a parent.
            if (this.ComponentInitialized)
            {
                base.InitializeLayout();


                //--Imagen
                _ContentCanvas.Children.Add(_ContentImage);

                //--Titulo
                _ContentTitle.Background = new SolidColorBrush(Colors.Transparent);
                _ContentTitle.Foreground = new SolidColorBrush(System.Windows.Media.Colors.White);
                _ContentTitle.FontSize = 14;
                _ContentCanvas.Children.Add(_ContentTitle);


                //--Texto
                _ContentLabel.Background = elementButtonTextBackground;
                _ContentLabel.VerticalContentAlignment = VerticalAlignment.Top;
                _ContentLabel.HorizontalContentAlignment = HorizontalAlignment.Center;
                _ContentLabel.Foreground = elementButtonTextForeground;

                // A negative margin pulls the text 4 px into the label's padding on each side.
                // Text wraps, then is cut with an ellipsis if it is still too tall.
                _ContentText.Margin = new Thickness(-4, -4, -4, -4);
                _ContentText.TextAlignment = TextAlignment.Center;
                _ContentText.TextWrapping = TextWrapping.Wrap;
                _ContentText.TextTrimming = TextTrimming.CharacterEllipsis;

                _ContentLabel.Content = _ContentText;

                // Z-index 99 keeps the icon above children left at the default 0.
                _ContentImage.SetValue(Panel.ZIndexProperty, 99);
            }
        }

        protected override void InitializeStyle()
        {
            if (this.ComponentInitialized)
            {
                base.InitializeStyle();

                // The icon is set before arranging and rendering. RenderImage sets it again, so
                // here it runs twice per style pass.
                SetStateImage();
                ArrangeChildElements();
                RenderImage();
            }
        }

        protected void SetStateImage()
        {
            //--->Asigno imagen ON / OFF            
            RenderOptions.SetBitmapScalingMode(_ContentImage, BitmapScalingMode.HighQuality);

            // false shows Image_KO and true shows Image_OK. Because itemSelected is a bool, one of
            // the two branches always runs.
            switch (this.itemSelected)
            {
                case false:
                    _ContentImage.Source = pellaVo.WPF.gsCore.Image_KO;
                    break;

                case true:
                    _ContentImage.Source = pellaVo.WPF.gsCore.Image_OK;
                    break;
            }

            // The icon spans x 5 to 37, which is why the title starts at x=45.
            _ContentImage.Width = 32;
            _ContentImage.Height = 32;
            this.PosicionaLeftTop(_ContentImage, 5, 5);
        }

        protected override void ArrangeChildElements()
        {
            base.ArrangeChildElements();

            try
            {
                _ContentLabel.Background = elementButtonTextBackground;
                _ContentLabel.Foreground = elementButtonTextForeground;

                // The canvas is the border size minus twice the left thickness on both axes. A 200
                // by 100 border with thickness 2 gives 196 by 96.
                _ContentCanvas.Width = _ContentBorder.Width - (elementBorderThickness.Left * 2);
                _ContentCanvas.Height = _ContentBorder.Height - (elementBorderThickness.Left * 2);


                _ContentLabel.Width = _ContentCanvas.Width;
                // The label is at most half the canvas height and anchored bottom-left, so the
                // explanation text fills upward from the bottom.
                _ContentLabel.MaxHeight = _ContentCanvas.Height / 2;
                _ContentLabel.SetValue(Canvas.LeftProperty, (double)0);
                _ContentLabel.SetValue(Canvas.BottomProperty,(double) 0);

                
                // The title fills the width right of the icon. With a 196 px canvas it is 148 wide
                // and spans x 45 to 193.
                _ContentTitle.Width = _ContentCanvas.Width - 48;
                _ContentTitle.HorizontalContentAlignment = HorizontalAlignment.Left;        
                this.PosicionaLeftTop(_ContentTitle, 45, 5);
            }
            catch
            {

            }
        }

        protected override void RenderImage()
        {
            // Disabled overrides selection. The render methods run only once StyleInitialized is
            // set, but the icon refresh and the border copy below run every time.
            if (this.StyleInitialized)
            {
                if (!this.IsEnabled)
                {
                    this.RenderImageDisabled();
                }
                else
                {
                    if (itemSelected)
                    {
                        this.RenderImageNormal();
                    }
                    else
                    {
                        this.RenderImageUnselected();
                    }
                }
            }

            SetStateImage();

            // The white BorderBrush set by the render methods is replaced here by
            // elementBorderBrush.
            _ContentBorder.Background = this.elementBackground;
            _ContentBorder.BorderBrush = this.elementBorderBrush;
            _ContentBorder.BorderThickness = this.elementBorderThickness;
            _ContentBorder.CornerRadius = this.elementBorderCornerRadius;
            _ContentBorder.Padding = this.elementBorderPadding;
        }

        protected override void RenderImageNormal()
        {
            try
            {
                this.Opacity = 1;

                _ContentBorder.BorderBrush = new SolidColorBrush(Colors.White);
                LinearGradientBrush fondo = new System.Windows.Media.LinearGradientBrush();
                fondo.GradientStops.Add(new GradientStop(System.Windows.Media.Color.FromRgb(103, 169, 122), 0.0));
                fondo.GradientStops.Add(new GradientStop(System.Windows.Media.Color.FromRgb(71, 116, 73), 1.0));
                // The selected state uses the shared green band brush as the background.
                elementBackground  = color_Selected;
            }
            catch
            {

            }
        }

        protected override void RenderImageUnselected()
        {
            try
            {
                this.Opacity = 1;


                _ContentBorder.BorderBrush = new SolidColorBrush(Colors.White);
                LinearGradientBrush fondo = new System.Windows.Media.LinearGradientBrush();
                fondo.GradientStops.Add(new GradientStop(System.Windows.Media.Color.FromRgb(195, 67, 67), 0.0));
                fondo.GradientStops.Add(new GradientStop(System.Windows.Media.Color.FromRgb(145, 39, 39), 1.0));
                // The unselected state uses the shared red band brush as the background.
                elementBackground = color_UnSelected;
            }
            catch
            {
            }
        }

        protected override void RenderImageDisabled()
        {
            try
            {
                // Dims the whole tile to 20% opacity and leaves the background from the last
                // enabled render.
                this.Opacity = 0.2;
            }
            catch
            {
            }
        }

        protected override void SetStyleClick()
        {
            base.SetStyleClick();

            // The field is replaced, not just the label, so later ArrangeChildElements calls keep
            // this brush until a setter or the hold style changes it.
            elementButtonTextBackground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(245, 130, 32));
            elementButtonTextBackground.Opacity = 0.7;
            _ContentLabel.Background = ElementButtonTextBackground;
        }

        protected override void SetStyleClickHold()
        {
            base.SetStyleClickHold();

            // Click-hold swaps in a solid green brush at 0.7 opacity and applies it to the
            // explanation label at once.
            elementButtonTextBackground = new SolidColorBrush(System.Windows.Media.Colors.Green);
            elementButtonTextBackground.Opacity = 0.7;
            _ContentLabel.Background = ElementButtonTextBackground;
        }
    }
}
