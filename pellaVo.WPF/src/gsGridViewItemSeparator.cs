/*
 * Draws a grid view item as a fixed-height separator row: a label with the item text over a
 * gradient-filled border. The constructor builds two gradient brushes, starts the item selected
 * with the orange brush, and detaches the base left-button handlers. InitializeLayout and
 * InitializeStyle do nothing until ComponentInitialized is set. Once it is, they add and size the
 * label, then call RenderImage. RenderImage picks a look from IsEnabled, dragState, itemSelected
 * and GridViewMode. Each RenderImage and SetStyle variant writes elementBorderBrush and
 * elementBackground first, then copies them onto _ContentBorder.
 */
using pellaVo.WPF;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Resources;
using System.Windows.Threading;

namespace pellaVo.WPF
{
    public class gsGridViewItemSeparator : gsGridViewItem
    {

        /// <summary>
        /// Backing field for ElementTextColor; the white label foreground set in InitializeLayout
        /// is not taken from it.
        /// </summary>
        private Brush elementTextColor;
        /// <summary>
        /// Color del texto
        /// </summary>
        public Brush ElementTextColor
        {
            get
            {
                return elementTextColor;
            }
            set
            {
                elementTextColor = value;
                // Re-applies the style on every set; before ComponentInitialized the value is only
                // stored.
                InitializeStyle();
            }
        }

        protected override void SetText()
        {
            // Shows the raw ItemText in the label, replacing whatever content it held.
            _ContentLabel.Content = ItemText;
        }

        /// <summary>
        /// Establece la imagen del elemento
        /// </summary>
        private void SetImage()
        {
            RenderImage();
        }

        /// <summary>
        /// Dark gray to black brush, used while dragging, on click-hold and when disabled.
        /// </summary>
        private LinearGradientBrush color_Normal;
        /// <summary>
        /// Orange brush, used as the background in every other state.
        /// </summary>
        private LinearGradientBrush color_Selected;
        private Label _ContentLabel;

        public gsGridViewItemSeparator()
        {
            // A separator row has a fixed height of 50, whatever the base item height is.
            Height = 50;
            elementTextColor = new SolidColorBrush(Colors.Black);
            elementBorderBrush = new SolidColorBrush(Colors.Transparent);
            elementBorderCornerRadius = new CornerRadius(5);
            elementBorderThickness = new Thickness(1);

            // Vertical gradient from top (0,0) to bottom (0,1). The stops at 0.29 and 0.31 make a
            // near-hard edge: the top 29% is flat dark gray, a 2% blend follows, and the rest is
            // black.
            color_Normal = new LinearGradientBrush();
            color_Normal.StartPoint = new Point(0, 0);
            color_Normal.EndPoint = new Point(0, 1);
            color_Normal.GradientStops.Add(new GradientStop(Colors.DarkGray, 0));
            color_Normal.GradientStops.Add(new GradientStop(Colors.DarkGray, 0.29));
            color_Normal.GradientStops.Add(new GradientStop(Colors.Black, 0.31));
            color_Normal.GradientStops.Add(new GradientStop(Colors.Black, 1));

            // At 0.3 opacity the dark brush stays faint, while the orange brush below uses 0.7.
            color_Normal.Opacity = 0.3;

            color_Selected = new LinearGradientBrush();
            color_Selected.StartPoint = new Point(0, 0);
            color_Selected.EndPoint = new Point(0, 1);
            color_Selected.GradientStops.Add(new GradientStop(Colors.Orange, 0));
            color_Selected.GradientStops.Add(new GradientStop(Colors.Orange, 0.29));
            color_Selected.GradientStops.Add(new GradientStop(Colors.DarkOrange, 0.31));
            color_Selected.GradientStops.Add(new GradientStop(Colors.DarkOrange, 1));

            color_Selected.Opacity = 0.7;

            // A new separator starts with the orange background and in the selected state, so
            // RenderImage's selected branch applies at first render.
            elementBackground = color_Selected;

            itemSelected = true;

            _ContentLabel = new Label();

            // Removing these handlers keeps left clicks from driving the base item's press and
            // selection handling on a separator.
            this.MouseLeftButtonDown -= gsGridViewItem_MouseLeftButtonDown;
            this.MouseLeftButtonUp -= gsGridViewItem_MouseLeftButtonUp;
        }

        /// <summary>
        /// Copy constructor: this() first builds fresh brushes and the label, then the item data is
        /// copied from org.
        /// </summary>
        public gsGridViewItemSeparator(gsGridViewItemSeparator org) : this()
        {
            itemCodigo = org.itemCodigo;
            itemOrder=org.itemOrder;
            itemText = org.itemText;
            itemState = org.itemState;
            itemRender = org.itemRender;
            itemSelectable = org.itemSelectable;
            itemSelected = org.ItemSelected;
            // Marks the copy as not yet prepared, so it goes through preparation again rather than
            // reusing org's state.
            prepared = false;
        }

        protected override void InitializeLayout()
        {
            // Layout is built only once the base component is initialized; earlier calls are
            // ignored.
            if (ComponentInitialized)
            {
                base.InitializeLayout();

                // A transparent label lets the border's gradient show through. The text is white
                // at size 14, left-aligned and vertically centered.
                _ContentLabel.Background = new SolidColorBrush(Colors.Transparent);
                _ContentLabel.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                _ContentLabel.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
                _ContentLabel.FontSize = 14;
                _ContentLabel.Foreground = new SolidColorBrush(Colors.White);

                // Adds the label to the canvas built by the base layout, then renders the current
                // state.
                this._ContentCanvas.Children.Add(this._ContentLabel);

                RenderImage();
            }
        }

        protected override void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                base.InitializeStyle();
                // Children are sized before rendering, so the brushes land on a border that
                // already has its final size.
                ArrangeChildElements();
                RenderImage();
            }
        }

        protected override void ArrangeChildElements()
        {
            base.ArrangeChildElements();
            try
            {


                // The canvas is the border size minus twice the left border thickness, used for
                // both axes; a 200x50 border with thickness 1 gives a 198x48 canvas.
                _ContentCanvas.Width = _ContentBorder.Width - ElementBorderThickness.Left * 2;
                _ContentCanvas.Height = _ContentBorder.Height - ElementBorderThickness.Left * 2;

                _ContentLabel.Width = _ContentCanvas.Width;
                _ContentLabel.Height = _ContentCanvas.Height;
                // MaxHeight stops a large font or text from growing the label past the canvas.
                _ContentLabel.MaxHeight = _ContentCanvas.Height;

                // Pins the label to the canvas origin so it fills the canvas exactly.
                PosicionaLeftTop(_ContentLabel, 0, 0);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Determina la apariencia que debe tener el elemento, según su estado
        /// </summary>
        protected override void RenderImage()
        {
            // Nothing is drawn until the style is initialized.
            if (StyleInitialized)
            {
                // The disabled state overrides both dragging and selection.
                if (!this.IsEnabled)
                {
                    ///Está inactivo
                    RenderImageDisabled();
                    return;
                }

                // A dragState other than Normal or Drag leaves the current look unchanged.
                switch (dragState)
                {
                    case DragStateEnum.Normal:
                        {
                            ///El elemento NO está arrastrándose...
                            if (itemSelected)
                            {
                                ///Y está seleccionado...
                                switch (this.GridViewMode)
                                {
                                    // In the selection modes a selected separator gets the colored
                                    // border. In Normal or an unknown mode it keeps a transparent
                                    // border.
                                    case gsEnum.ButtonsGridModeEnum.SelectionONEPLUS:
                                    case gsEnum.ButtonsGridModeEnum.SelectionONE:
                                    case gsEnum.ButtonsGridModeEnum.Selection:
                                        {
                                            this.RenderImageSelected();
                                            return;
                                        }
                                    case gsEnum.ButtonsGridModeEnum.Normal:
                                    default:
                                        {
                                            this.RenderImageNormal();
                                            return;
                                        }
                                }
                            }
                            else
                            {
                                ///Y no está seleccionado
                                RenderImageUnselected();
                                return;
                            }
                        }
                    case DragStateEnum.Drag:
                        {
                            ///Si el elemento se está arrastrando...
                            this.RenderImageDragging();
                            return;
                        }
                }
            }
        }

        /// <summary>
        /// Transparent border with the orange background.
        /// </summary>
        protected override void RenderImageNormal()
        {
            try
            {
                this.Opacity = 1;
                elementBorderBrush = new SolidColorBrush(Colors.Transparent);
                _ContentBorder.BorderBrush = ElementBorderBrush;
                elementBackground = color_Selected;
                _ContentBorder.Background = ElementBackground;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same orange background as normal, with a fixed RGB border color that marks selection.
        /// </summary>
        protected override void RenderImageSelected()
        {
            try
            {
                this.Opacity = 1;
                elementBorderBrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(245, 130, 32));
                _ContentBorder.BorderBrush = ElementBorderBrush;
                elementBackground = color_Selected;
                _ContentBorder.Background = ElementBackground;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Looks the same as the normal state, so selection is shown only by the border in the
        /// selection modes.
        /// </summary>
        protected override void RenderImageUnselected()
        {
            try
            {
                this.Opacity = 1;
                elementBorderBrush = new SolidColorBrush(Colors.Transparent);
                elementBorderBrush.Opacity = 0.3;
                _ContentBorder.BorderBrush = ElementBorderBrush;
                elementBackground = color_Selected;
                _ContentBorder.Background = ElementBackground;
            }
            catch
            {
            }
        }


        /// <summary>
        /// Dragging switches to a green border and the dark gradient, so the item stands apart from
        /// the orange rows.
        /// </summary>
        protected override void RenderImageDragging()
        {
            try
            {
                this.Opacity = 1;
                elementBorderBrush = new SolidColorBrush(Colors.Green);
                _ContentBorder.BorderBrush = ElementBorderBrush;
                elementBackground = color_Normal;
                _ContentBorder.Background = ElementBackground;
            }
            catch
            {
            }
        }

        /// <summary>
        /// The whole element is drawn at half opacity with the dark gradient and no visible border.
        /// </summary>
        protected override void RenderImageDisabled()
        {
            try
            {
                this.Opacity = 0.5;
                elementBorderBrush = new SolidColorBrush(Colors.Transparent);
                _ContentBorder.BorderBrush = ElementBorderBrush;
                elementBackground = color_Normal;
                _ContentBorder.Background = ElementBackground;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs the base click styling first, then replaces its colors with the selected look.
        /// </summary>
        protected override void SetStyleClick()
        {
            base.SetStyleClick();

            elementBorderBrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(245, 130, 32));
            _ContentBorder.BorderBrush = ElementBorderBrush;
            elementBackground = color_Selected;
            _ContentBorder.Background = ElementBackground;
        }
        /// <summary>
        /// Click-hold reuses the dragging look: a green border over the dark gradient.
        /// </summary>
        protected override void SetStyleClickHold()
        {
            base.SetStyleClickHold();

            elementBorderBrush = new SolidColorBrush(Colors.Green);
            _ContentBorder.BorderBrush = ElementBorderBrush;
            elementBackground = color_Normal;
            _ContentBorder.Background = ElementBackground;
        }
    }
}
