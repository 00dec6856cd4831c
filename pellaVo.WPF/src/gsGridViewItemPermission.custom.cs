/*
 * Tile item for a permission grid: a canvas with a 32-pixel state icon, a title label and an
 * explanation label, drawn on a green or red gradient depending on ItemActive. Setting ItemActive,
 * ItemImage or the label brushes re-runs RenderImage or InitializeStyle, which act only after the
 * base class reports the component or style initialized. InitializeStyle runs the base style, then
 * SetStateImage, ArrangeChildElements and RenderImage in that order. RenderImage lets a Render
 * method store the background brush before copying it onto the border. Click and click-hold styles
 * replace the explanation label's background, and four comparers order grid items by order, code,
 * text or descending count.
 */
namespace pellaVo.WPF
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using pellaVo.Persistence;


    public partial class gsGridViewItemPermission : gsGridViewItem
    {
        /// <summary>
        /// Backing fields for the explanation text and the active flag; the active flag chooses
        /// both the gradient and the state icon.
        /// </summary>
        protected string itemExplanation = null;
        protected bool itemActive;

        /// <summary>
        /// Brushes for the explanation label. SetStyleClick and SetStyleClickHold overwrite them,
        /// and ArrangeChildElements re-applies whatever is stored.
        /// </summary>
        private System.Windows.Media.Brush elementButtonTextBackground = null;
        private System.Windows.Media.Brush elementButtonTextForeground = null;

        /// <summary>
        /// Child elements are created in the constructor, so setters such as ItemExplanation can
        /// write to them before InitializeLayout adds them to the canvas.
        /// </summary>
        Label _ContentTitle;
        Label _ContentLabel;
        Image _ContentImage;
        AccessText _ContentText;

        /// <summary>
        /// Background gradients for the active (color_Selected) and inactive (color_UnSelected)
        /// states, built once in the constructor and reused on every render.
        /// </summary>
        System.Windows.Media.LinearGradientBrush color_UnSelected;
        System.Windows.Media.LinearGradientBrush color_Selected;

        #region Propiang generator
        /// <summary>
        /// Texto adjunto al item del cuadro.
        /// </summary>
        public string ItemExplanation
        {
            get
            {
                return itemExplanation;
            }
            set
            {
                itemExplanation = value;
                this.SetTextExplanation();
            }
        }
        #endregion


        /// <summary>
        /// Shows the base item text in the title label, which sits to the right of the state icon.
        /// </summary>
        protected override void SetText()
        {
            _ContentTitle.Content = itemText;
        }
        private void SetTextExplanation()
        {
            _ContentText.Text = itemExplanation;
        }

        #region Propiang generator
        /// <summary>
        /// Imagen del item del cuadro.
        /// </summary>
        public Image ItemImage
        {
            get
            {
                return _ContentImage;
            }
            set
            {
                // The old image's position among the canvas children is looked up only when both
                // the canvas and the new image exist; otherwise the index is -1 and only the
                // reference is stored.
                int index = (_ContentCanvas != null && value != null) ? _ContentCanvas.Children.IndexOf(_ContentImage) : -1;
                if (index >= 0)
                {
                    _ContentCanvas.Children.RemoveAt(index);
                    // The replacement goes into the old image's slot with Z-index 99, so it keeps
                    // its place in the child order and stays drawn above the other children.
                    value.SetValue(Panel.ZIndexProperty, 99);
                    _ContentCanvas.Children.Insert(index, value);
                }
                _ContentImage = value;
                // Re-runs the style so the new image is sized, positioned and given the state
                // icon; this does nothing before initialization.
                InitializeStyle();
            }
        }
        #endregion

        private void SetImage()
        {
        }


        #region Propiang generator
        /// <summary>
        /// Estado del item. El item esta activo y preparado para producir.
        /// </summary>
        public bool ItemActive
        {
            get
            {
                return itemActive;
            }
            set
            {
                // Only RenderImage is re-run; it switches the gradient and calls SetStateImage to
                // swap the icon, once the style is initialized.
                itemActive = value;
                this.RenderImage();
            }
        }
        #endregion

        #region Propiang generator
        /// <summary>
        /// Color de fondo del label del item sobreescribe al del padre
        /// </summary>
        public System.Windows.Media.Brush ElementButtonTextBackground
        {
            get
            {
                return elementButtonTextBackground;
            }
            set
            {
                elementButtonTextBackground = value;
                this.InitializeStyle();
            }
        }
        #endregion

        #region Propiang generator
        /// <summary>
        /// Color del texto de la etiqueta del item sobreescribe al del padre
        /// </summary>
        public System.Windows.Media.Brush ElementButtonTextForeground
        {
            get
            {
                return elementButtonTextForeground;
            }
            set
            {
                elementButtonTextForeground = value;
                this.InitializeStyle();
            }
        }
        #endregion


        #region Constructor /Destructor generator
        /// <summary>
        /// Constructor de la clase ///
        /// </summary>
        public gsGridViewItemPermission()
            : base()
        {
            // A 2 px border, which ArrangeChildElements subtracts on both sides to size the inner
            // canvas.
            elementBorderThickness = new Thickness(2);
            // The default label background is a fixed colour at 0.7 opacity with white text.
            elementButtonTextBackground = new SolidColorBrush(Color.FromRgb(77, 77, 132));
            elementButtonTextBackground.Opacity = 0.7;
            elementButtonTextForeground = new SolidColorBrush(Colors.White);

            
            // Vertical gradient from top to bottom: stops at 0.29 and 0.31 make an almost hard
            // edge, with the top 30% in plain red and the rest in dark red, at 0.7 opacity.
            color_UnSelected = new LinearGradientBrush();
            color_UnSelected.StartPoint = new Point(0.0, 0.0);
            color_UnSelected.EndPoint = new Point(0.0, 1.0);

            color_UnSelected.GradientStops.Add(new GradientStop(Colors.Red, 0.0));
            color_UnSelected.GradientStops.Add(new GradientStop(Colors.Red, 0.29));
            color_UnSelected.GradientStops.Add(new GradientStop(Colors.DarkRed, 0.31));
            color_UnSelected.GradientStops.Add(new GradientStop(Colors.DarkRed, 1.0));
            color_UnSelected.Opacity = 0.7;

            // Same layout as the inactive gradient, in green and dark green, used when the item is
            // active.
            color_Selected = new LinearGradientBrush();
            color_Selected.StartPoint = new Point(0.0, 0.0);
            color_Selected.EndPoint = new Point(0.0, 1.0);

            color_Selected.GradientStops.Add(new GradientStop(Colors.Green, 0.0));
            color_Selected.GradientStops.Add(new GradientStop(Colors.Green, 0.29));
            color_Selected.GradientStops.Add(new GradientStop(Colors.DarkGreen, 0.31));
            color_Selected.GradientStops.Add(new GradientStop(Colors.DarkGreen, 1.0));
            color_Selected.Opacity = 0.7;

            _ContentImage = new Image();
            _ContentTitle = new Label();
            _ContentLabel = new Label();
            _ContentText = new AccessText();
        }


        /// <summary>
        /// Copy constructor. It starts from the defaults of the parameterless constructor and
        /// copies the base item state and active flag; explanation and brushes are not copied.
        /// Setting prepared to false makes the copy go through preparation again.
        /// </summary>
        public gsGridViewItemPermission(gsGridViewItemPermission org): this ()
        {
            this.itemCodigo = org.itemCodigo;
            this.itemOrder = org.itemOrder;
            this.itemText = org.itemText;
            this.itemState = org.itemState;
            this.itemRender = org.itemRender;
            this.itemSelectable = org.itemSelectable;
            this.itemSelected = org.ItemSelected;
            this.itemActive = org.itemActive;
            this.prepared = false;
        }
        #endregion

        #region "Generated InitializeLayout procedure"
        /// <summary>
        /// Siempre se ejecuta tras la creación de los controles.
        /// </summary>
        protected override void InitializeLayout()
        {
            // Adds the children only once the component is initialized, so the base layout has
            // already created _ContentCanvas.
            if (this.ComponentInitialized)
            {
                base.InitializeLayout();

                _ContentCanvas.Children.Add(_ContentImage);

                _ContentTitle.Background = new SolidColorBrush(Colors.Transparent);
                _ContentTitle.Foreground = new SolidColorBrush(Colors.White);
                _ContentTitle.FontSize = 14;
                _ContentCanvas.Children.Add(_ContentTitle);

                _ContentLabel.Background = this.ElementButtonTextBackground;
                _ContentLabel.VerticalContentAlignment = VerticalAlignment.Top;
                _ContentLabel.HorizontalContentAlignment = HorizontalAlignment.Center;
                _ContentLabel.Foreground = this.ElementButtonTextForeground;

                // The -4 margin lets the wrapped, ellipsis-trimmed text extend 4 px past the
                // label's content area on each side.
                _ContentText.Margin = new Thickness(-4, -4, -4, -4);
                _ContentText.TextAlignment = TextAlignment.Center;
                _ContentText.TextWrapping = TextWrapping.Wrap;
                _ContentText.TextTrimming = TextTrimming.CharacterEllipsis;
                _ContentLabel.Content = _ContentText;

                // Z-index 99 keeps the state icon above the other canvas children.
                _ContentImage.SetValue(Panel.ZIndexProperty, 99);
            }
        }
        #endregion
        #region "Generated InitializeStyle procedure"
        /// <summary>
        /// Siempre se ejecuta tras la creación de los controles y de la carga de estilos globales sin aplicar los estilos propios del componente. <para/>
        /// Aqui es posible redefinir los estilos particulares de cada componente despues de ejecutar la propia llamada del padre.
        /// </summary>
        protected override void InitializeStyle()
        {
            // The icon is set before arranging, and RenderImage runs last so the border receives
            // the background chosen for the current state.
            if (this.ComponentInitialized)
            {
                base.InitializeStyle();
                this.SetStateImage();
                this.ArrangeChildElements();
                this.RenderImage();
            }
        }
        #endregion

        protected void SetStateImage()
        {
           
            // The first branch handles false and the second handles true, so inactive items get
            // Image_KO and active items get Image_OK.
            Boolean operario = true;
            RenderOptions.SetBitmapScalingMode(_ContentImage, BitmapScalingMode.HighQuality);
            if (itemActive == false)
            {
                gsResourceManager.AssignImage(_ContentImage, gsCore.Image_KO);
            }
            else if (itemActive == operario)
            {
                gsResourceManager.AssignImage(_ContentImage, gsCore.Image_OK);
            }
            // The icon is always forced to 32 by 32 at (5, 5), which the title position in
            // ArrangeChildElements is laid out around.
            _ContentImage.Width = 32;
            _ContentImage.Height = 32;
          
            PosicionaLeftTop(_ContentImage, 5, 5);
        }
        protected override void ArrangeChildElements()
        {
            base.ArrangeChildElements();
            try
            {
                _ContentLabel.Background = this.ElementButtonTextBackground;
                _ContentLabel.Foreground = this.ElementButtonTextForeground;
                // The canvas is the border size minus twice the left border thickness, applied to
                // both dimensions; a 120 by 90 border with thickness 2 gives a 116 by 86 canvas.
                _ContentCanvas.Width = this._ContentBorder.Width - this.ElementBorderThickness.Left * 2.0;
                _ContentCanvas.Height = this._ContentBorder.Height - this.ElementBorderThickness.Left * 2.0;
                _ContentLabel.Width = this._ContentCanvas.Width;
                // The explanation label spans the full canvas width, is at most half its height,
                // and is anchored to the bottom-left corner.
                _ContentLabel.MaxHeight = this._ContentCanvas.Height / 2.0;

                
            
                _ContentLabel.SetValue(Canvas.LeftProperty, 0.0);
                _ContentLabel.SetValue(Canvas.BottomProperty, 0.0);

                // The title starts at x 45, just right of the icon (5 + 32 = 37), and is 48 px
                // narrower than the canvas so it ends inside the right edge.
                _ContentTitle.Width = this._ContentCanvas.Width - 48;
                _ContentTitle.HorizontalContentAlignment = HorizontalAlignment.Left;

                


                PosicionaLeftTop(_ContentTitle, 45, 5);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Acts only after the style is initialized. A disabled control takes precedence over the
        /// active flag; otherwise active selects the green gradient and inactive the red one.
        /// </summary>
        protected override void RenderImage()
        {
            if (this.StyleInitialized)
            {
                if (!this.IsEnabled)
                {
                    this.RenderImageDisabled();
                }
                else if (itemActive == true)
                {
                    this.RenderImageNormal();
                }
                else 
                {
                    this.RenderImageUnselected();
                }

                // Re-applies the icon here because the ItemActive setter calls only RenderImage.
                this.SetStateImage();
                // Runs after the Render method above, so the background brush it stored is the one
                // copied onto the border along with the other border settings.
                this._ContentBorder.Background = this.ElementBackground;
                this._ContentBorder.BorderBrush = this.ElementBorderBrush;
                this._ContentBorder.BorderThickness = this.ElementBorderThickness;
                this._ContentBorder.CornerRadius = this.ElementBorderCornerRadius;
                this._ContentBorder.Padding = this.ElementBorderPadding;
            }
        }




        /// <summary>
        /// Active state: full opacity, a white border and the green gradient stored as the element
        /// background.
        /// </summary>
        protected override void RenderImageNormal()
        {
            try
            {
                this.Opacity = 1.0;
                this._ContentBorder.BorderBrush = new SolidColorBrush(Colors.White);

                this.elementBackground = this.color_Selected;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Inactive state: full opacity, a white border and the red gradient stored as the element
        /// background.
        /// </summary>
        protected override void RenderImageUnselected()
        {
            try
            {
                this.Opacity = 1.0;
                this._ContentBorder.BorderBrush = new SolidColorBrush(Colors.White);

                this.elementBackground = this.color_UnSelected;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Disabled state only dims the item to 0.2 opacity; the background keeps whatever gradient
        /// was last stored.
        /// </summary>
        protected override void RenderImageDisabled()
        {
            try
            {
                this.Opacity = 0.2;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Replaces the stored label background with a fixed colour at 0.7 opacity; later calls to
        /// ArrangeChildElements keep this brush until it is set again.
        /// </summary>
        protected override void SetStyleClick()
        {
            base.SetStyleClick();


            elementButtonTextBackground = new SolidColorBrush(Color.FromRgb(245, 130, 32));
            elementButtonTextBackground.Opacity = 0.7;
            _ContentLabel.Background = this.ElementButtonTextBackground;
        }

        /// <summary>
        /// Click-hold stores a green label background at 0.7 opacity in place of the current brush.
        /// </summary>
        protected override void SetStyleClickHold()
        {
            base.SetStyleClickHold();

            elementButtonTextBackground = new SolidColorBrush(Colors.Green);
            elementButtonTextBackground.Opacity = 0.7;
            _ContentLabel.Background = this.ElementButtonTextBackground;
        }
    }

    #region gsButtonsGridComparerByOrder
    /// <summary>
    /// Comparador para ordenar el array de los botones
    /// </summary>
    public class gsButtonsGridComparerByOrder : IComparer<gsGridViewItem>
    {
        public int Compare(gsGridViewItem x, gsGridViewItem y)
        {
            // Ascending by ItemOrder: orders 3, 1, 2 sort as 1, 2, 3.
            return x.ItemOrder.CompareTo(y.ItemOrder);
        }
    }
    #endregion

    #region gsButtonsGridComparerByCode
    /// <summary>
    /// Comparador basado en el código del item...
    /// </summary>
    public class gsButtonsGridComparerByCode : IComparer<gsGridViewItem>
    {
        public int Compare(gsGridViewItem x, gsGridViewItem y)
        {
            // If either code is null, the pair is reported as equal, so such items have no defined
            // position relative to the others.
            if ((x.ItemCodigo == null) || (y.ItemCodigo == null))
                return 0;

            return x.ItemCodigo.CompareTo(y.ItemCodigo);
        }
    }
    #endregion

    #region gsButtonsGridComparerByText
    /// <summary>
    /// Comparador basado en el texto del item...
    /// </summary>
    public class gsButtonsGridComparerByText : IComparer<gsGridViewItem>
    {
        public int Compare(gsGridViewItem x, gsGridViewItem y)
        {
            // If either text is null, the pair is reported as equal; otherwise it uses the
            // string's own CompareTo.
            if ((x.ItemText == null) || (y.ItemText == null))
                return 0;

            return x.ItemText.CompareTo(y.ItemText);
        }
    }
    #endregion

    #region gsButtonsGridComparerByCount
    /// <summary>
    /// Comparador para ordenar el array de los botones
    /// </summary>
    public class gsButtonsGridComparerByCount : IComparer<gsGridViewItem>
    {
        public int Compare(gsGridViewItem x, gsGridViewItem y)
        {
            // Negating the comparison sorts by descending count: for counts 5 and 3,
            // 5.CompareTo(3) is 1, which becomes -1, so 5 sorts first.
            return x.ItemCount.CompareTo(y.ItemCount) * -1;
        }
    }
    #endregion
}
