/*
 * Shows one permission entry: a 32-pixel OK or KO icon that follows itemSelected, a title, and an
 * explanation text. The background is a green gradient when selected and a red one when not, and a
 * disabled item drops to 0.2 opacity. Child controls are created in the constructor, so property
 * setters can write to them early, and InitializeLayout attaches them to the inherited Canvas.
 * Each InitializeStyle runs the base style, then places the icon, lays out the children and picks
 * the state-based background, in that order.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using pellaVo;
using System.Windows.Media.Effects;

namespace pellaVo.WPF
{
    public class gsGridViewItemPermissionSimple : gsGridViewItem
    {
        #region Members
        /// <summary>
        /// Hides the base class's text brushes with `new`, so the styling code here reads these
        /// fields and never the base ones.
        /// </summary>
        private Brush elementButtonTextBackground;
        private Brush elementButtonTextForeground;
        protected string itemExplanation;
        protected bool itemActive;

        //NO ES VISUAL
        private Label _ContentTitle;
        /// <summary>
        /// Holds the AccessText explanation as its content and is laid out at the bottom of the
        /// canvas.
        /// </summary>
        private Label _ContentLabel;
        private Image _ContentImage;
        private AccessText _ContentText;
        /// <summary>
        /// Prebuilt backgrounds; the RenderImage* methods copy one of them into elementBackground.
        /// </summary>
        private LinearGradientBrush color_UnSelected;
        private LinearGradientBrush color_Selected;
        #endregion

        #region Properties

        /// <summary>
        /// Continene la explicacion de lo que hace el item.
        /// </summary>
        public string ItemExplanation
        {
            // Writes the text straight into the AccessText created in the constructor, so it works
            // before and after initialization.
            set
            {
                itemExplanation = value;
                SetTextExplanation();
            }
            get
            {
                return itemExplanation;
            }
        }
        /// <summary>
        /// Override that shows the inherited itemText in the title label.
        /// </summary>
        protected override void SetText()
        {
            _ContentTitle.Content = itemText;
        }
        private void SetTextExplanation()
        {
            this._ContentText.Text = itemExplanation;
        }

        /// <summary>
        /// Imagen resultante. 
        /// </summary>
        public Image ItemImage
        {
            // Replaces the old image at its position in the Canvas children only when the Canvas
            // exists and the new image is not null. The new image gets z-index 99 so it stays
            // above its siblings. In every case the field is updated and the style runs again.
            set
            {
                int index = (_ContentCanvas != null && value != null) ? _ContentCanvas.Children.IndexOf(_ContentImage) : -1;
                if (index >= 0)
                {
                    _ContentCanvas.Children.RemoveAt(index);
                    value.SetValue(Panel.ZIndexProperty, 99);
                    _ContentCanvas.Children.Insert(index, value);
                }
                _ContentImage = value;
                InitializeStyle();
            }
            get
            {
                return _ContentImage;
            }
        }
        private void SetImage()
        {

        }

        /// <summary>
        /// Indica si un estado es o no imagen esta activo
        /// </summary>
        public bool ItemActive
        {
            // Storing the value triggers RenderImage; the rendering code picks its state from
            // IsEnabled and ItemSelected, not from this value.
            set
            {
                itemActive = value;
                RenderImage();
            }
            get
            {
                return itemActive;
            }
        }

        public new Brush ElementButtonTextBackground
        {
            set
            {
                elementButtonTextBackground = value;
                InitializeStyle();
            }
            get
            {
                return elementButtonTextBackground;
            }
        }

        public new Brush ElementButtonTextForeground
        {
            set
            {
                elementButtonTextForeground = value;
                InitializeStyle();
            }
            get
            {
                return elementButtonTextForeground;
            }
        }
        #endregion
        #region Constructores

        /// <summary>
        /// Creates the child controls after the brushes so they exist before any setter or
        /// InitializeLayout uses them. The border thickness default becomes 2.
        /// </summary>
        public gsGridViewItemPermissionSimple()
            : base()
        {
            elementBorderThickness = new Thickness(2);
            elementButtonTextBackground = new SolidColorBrush(Color.FromRgb(77, 77, 132));
            elementButtonTextBackground.Opacity = 0.7;
            elementButtonTextForeground = new SolidColorBrush(Colors.White);


            //Gradiente desde el centro hacia los bordes.
            color_UnSelected = new LinearGradientBrush();
            // A vertical gradient from top to bottom: plain Red down to 29 percent, then a sharp
            // change to DarkRed from 31 percent to the bottom.
            color_UnSelected.StartPoint = new Point(0.0, 0.0);
            color_UnSelected.EndPoint = new Point(0.0, 1);

            color_UnSelected.GradientStops.Add(new GradientStop(Colors.Red, 0.0));
            color_UnSelected.GradientStops.Add(new GradientStop(Colors.Red, 0.29));
            color_UnSelected.GradientStops.Add(new GradientStop(Colors.DarkRed, 0.31));
            color_UnSelected.GradientStops.Add(new GradientStop(Colors.DarkRed, 1.0));
            color_UnSelected.Opacity = 0.7;

            //Gradiente desde el centro hacia los bordes.
            color_Selected = new LinearGradientBrush();
            color_Selected.StartPoint = new Point(0.0, 0.0);
            color_Selected.EndPoint = new Point(0.0, 1);

            color_Selected.GradientStops.Add(new GradientStop(Colors.Green, 0.0));
            color_Selected.GradientStops.Add(new GradientStop(Colors.Green, 0.29));
            color_Selected.GradientStops.Add(new GradientStop(Colors.DarkGreen, 0.31));
            color_Selected.GradientStops.Add(new GradientStop(Colors.DarkGreen, 1.0));
            color_Selected.Opacity = 0.7;
                this._ContentImage = new Image();
                _ContentTitle = new Label();
                _ContentLabel = new Label();
                _ContentText = new AccessText();
        }

        /// <summary>
        /// Mantiene los estados del objeto
        /// </summary>
        /// <param name="org">Objeto original</param>
        public gsGridViewItemPermissionSimple(gsGridViewItemPermissionSimple org)
            : this()
        {
            this.itemCodigo = org.itemCodigo;
            this.itemOrder = org.itemOrder;
            this.itemText = org.itemText;
            this.itemState = org.itemState;
            this.itemRender = org.itemRender;
            this.itemSelectable = org.itemSelectable;
            this.itemSelected = org.ItemSelected;
            prepared = false;
        }

        #endregion

        /// <summary>
        /// Runs the base layout first, because _ContentCanvas only exists after it. The icon and
        /// title are added to that Canvas, and the label gets its colours and the wrapped, centred,
        /// trimmed explanation text.
        /// </summary>
        protected override void InitializeLayout()
        {
            if (ComponentInitialized == true)
            {
                base.InitializeLayout();

                _ContentCanvas.Children.Add(_ContentImage);
                _ContentTitle.Background = new SolidColorBrush(Colors.Transparent);
                _ContentTitle.Foreground = new SolidColorBrush(Colors.White);
                _ContentTitle.FontSize = 14;
                _ContentCanvas.Children.Add(_ContentTitle);
                _ContentLabel.Background = ElementButtonTextBackground;
                _ContentLabel.VerticalContentAlignment = VerticalAlignment.Top;
                _ContentLabel.HorizontalContentAlignment = HorizontalAlignment.Center;
                _ContentLabel.Foreground = ElementButtonTextForeground;
                // A negative margin of 4 on every side removes the label's default spacing around
                // the text.
                _ContentText.Margin = new Thickness(-4, -4, -4, -4);
                _ContentText.TextAlignment = TextAlignment.Center;
                _ContentText.TextWrapping = TextWrapping.Wrap;
                _ContentText.TextTrimming = TextTrimming.CharacterEllipsis;
                _ContentLabel.Content = _ContentText;
                _ContentImage.SetValue(Panel.ZIndexProperty, 99);
            }
        }

        /// <summary>
        /// Order matters: the base style sizes _ContentBorder, ArrangeChildElements works from
        /// those sizes, and RenderImage sets the final background and border.
        /// </summary>
        protected override void InitializeStyle()
        {
            if (ComponentInitialized == true)
            {
                base.InitializeStyle();
                SetStateImage();
                ArrangeChildElements();
                RenderImage();
            }
        }

        /// <summary>
        /// Muestra la figura del item dentro del rectangulo.
        /// </summary>
        protected void SetStateImage()
        {
            RenderOptions.SetBitmapScalingMode(_ContentImage, BitmapScalingMode.HighQuality);

            // Icon follows itemSelected.
            switch (itemSelected)
            {
                case false:
                    {
                        gsResourceManager.AssignImage(_ContentImage, gsCore.Image_KO);
                        break;
                    }
                case true:
                    {
                        gsResourceManager.AssignImage(_ContentImage, gsCore.Image_OK);
                        break;
                    }
            }
            _ContentImage.Width = 32;
            _ContentImage.Height = 32;
            // The icon sits at (5,5) and is 32 pixels wide, so it ends at x = 37; the title placed
            // at x = 45 leaves an 8-pixel gap.
            PosicionaLeftTop(_ContentImage, 5, 5);
        }

        /// <summary>
        /// Sizes the canvas from the border minus twice the left border thickness on both axes. The
        /// label spans the full width, is capped at half the height and is anchored to the
        /// bottom-left. The title gets the width left after its 45-pixel offset, minus a further 3.
        /// </summary>
        protected override void ArrangeChildElements()
        {
            base.ArrangeChildElements();
            try
            {
                _ContentLabel.Background = ElementButtonTextBackground;
                _ContentLabel.Foreground = ElementButtonTextForeground;
                _ContentCanvas.Width = _ContentBorder.Width - ElementBorderThickness.Left * 2;
                _ContentCanvas.Height = _ContentBorder.Height - ElementBorderThickness.Left * 2;

                _ContentLabel.Width = _ContentCanvas.Width;

                _ContentLabel.MaxHeight = _ContentCanvas.Height / 2;
                _ContentLabel.SetValue(Canvas.LeftProperty, 0.0);
                _ContentLabel.SetValue(Canvas.BottomProperty, 0.0);
                _ContentTitle.Width = _ContentCanvas.Width - 48;
                _ContentTitle.HorizontalContentAlignment = HorizontalAlignment.Left;
                PosicionaLeftTop(_ContentTitle, 45, 5);
            }
            catch
            {
            }
        }



        protected override void RenderImage()
        {
            // StyleInitialized comes from the base class; until it is true, state changes store
            // values but nothing is redrawn.
            if (StyleInitialized == true)
            {

                // The disabled check comes first, so a disabled item is dimmed whatever its
                // selection. Only the selected and unselected branches change elementBackground,
                // so a disabled item keeps its last background.
                if (!IsEnabled)
                {
                    RenderImageDisabled();
                }
                else if (ItemSelected == true)
                {
                    RenderImageNormal();
                }
                else
                {
                    RenderImageUnselected();
                }
                SetStateImage();

                // The new background is applied here, after the chosen RenderImage* method has
                // replaced elementBackground.
                _ContentBorder.Background = ElementBackground;
                _ContentBorder.BorderBrush = ElementBorderBrush;
                _ContentBorder.BorderThickness = ElementBorderThickness;
                _ContentBorder.CornerRadius = ElementBorderCornerRadius;
                _ContentBorder.Padding = ElementBorderPadding;

            }
        }

        protected override void RenderImageNormal()
        {
            try
            {
                this.Opacity = 1.0;
                _ContentBorder.BorderBrush = new SolidColorBrush(Colors.White);
                elementBackground = color_Selected;
            }
            catch
            {
            }
        }
        protected override void RenderImageUnselected()
        {
            try
            {
                this.Opacity = 1.0;
                _ContentBorder.BorderBrush = new SolidColorBrush(Colors.White);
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
                // Dims the whole control to 20 percent opacity.
                this.Opacity = 0.2;
            }
            catch
            {

            }
        }


        /// <summary>
        /// Replaces the text background with a new 0.7-opacity brush and applies it to the label at
        /// once, after the base click style.
        /// </summary>
        protected override void SetStyleClick()
        {
            base.SetStyleClick();
            elementButtonTextBackground = new SolidColorBrush(Color.FromRgb(245, 130, 32));
            elementButtonTextBackground.Opacity = 0.7;
            _ContentLabel.Background = ElementButtonTextBackground;
        }

        /// <summary>
        /// Same pattern as SetStyleClick, but with a green brush for the hold state.
        /// </summary>
        protected override void SetStyleClickHold()
        {
            base.SetStyleClickHold();
            elementButtonTextBackground = new SolidColorBrush(Colors.Green);
            elementButtonTextBackground.Opacity = 0.7;
            _ContentLabel.Background = ElementButtonTextBackground;
        }
    }
}
