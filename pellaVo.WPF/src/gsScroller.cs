using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace pellaVo.WPF
{
    /// <summary>
    /// Barra de desplazamiento táctil de las rejillas: botón de acción (menú), página arriba,
    /// línea arriba, línea abajo y página abajo, con las imágenes Scroller_* de gsCore, más la
    /// posición actual sobre el total. Full apila los cinco botones, Basic sólo acción y líneas,
    /// Horizontal pone acción y líneas en fila.
    /// </summary>
    public class gsScroller : gsBaseGrid
    {
        public enum ScrollWidthEnum
        {
            Normal,
            Wider
        }

        public enum ScrollHeightEnum
        {
            Full,
            Basic,
            Horizontal
        }

        public delegate void gsScrollerEvent(object sender);
        public delegate void gsScrollerPositionEvent(object sender, int position);

        public event gsScrollerEvent ButtonAction;
        public event gsScrollerEvent ButtonPageUp;
        public event gsScrollerEvent ButtonPageDown;
        public event gsScrollerEvent ButtonLineUp;
        public event gsScrollerEvent ButtonLineDown;
        public event gsScrollerPositionEvent PositionChanged;

        public ScrollWidthEnum ScrollWidth { get; set; }
        public ScrollHeightEnum ScrollHeight { get; set; }

        /// <summary>
        /// Setting the count only refreshes the position text. It raises no event and does not
        /// clamp ItemActual.
        /// </summary>
        private int itemCount;
        public int ItemCount
        {
            get { return itemCount; }
            set { itemCount = value; SetPosition(); }
        }

        /// <summary>
        /// Zero-based: ItemActual 0 with ItemCount 5 shows as "1/5".
        /// </summary>
        private int itemActual;
        /// <summary>
        /// Un cambio de posición se avisa por PositionChanged.
        /// </summary>
        public int ItemActual
        {
            get { return itemActual; }
            set
            {
                if (itemActual != value)
                {
                    itemActual = value;
                    SetPosition();
                    if (PositionChanged != null)
                        PositionChanged(this, itemActual);
                }
            }
        }

        private Canvas _ContentCanvas;
        private Border[] _ContentButtons;
        private TextBlock _ContentPosition;

        public gsScroller()
        {
            _ContentCanvas = new Canvas();
            _ContentButtons = new Border[5];
            _ContentPosition = new TextBlock();
            _ContentPosition.Foreground = new SolidColorBrush(Colors.White);
            _ContentPosition.TextAlignment = TextAlignment.Center;
            _ContentPosition.FontSize = 10;
        }

        protected override void InitializeLayout()
        {
            base.InitializeLayout();
            if (ComponentInitialized)
            {
                // The array order sets each button's Tag: 0 action, 1 page up, 2 line up, 3 line
                // down, 4 page down. Button_MouseLeftButtonUp and ArrangeGridColsAndRows rely on
                // these indices.
                System.Windows.Media.Imaging.BitmapSource[] imagenes = new System.Windows.Media.Imaging.BitmapSource[] {
                    gsCore.Scroller_ButtonPopUp, gsCore.Scroller_ButtonPageUp, gsCore.Scroller_ButtonLineUp,
                    gsCore.Scroller_ButtonLineDown, gsCore.Scroller_ButtonPageDown };
                for (int i = 0; i < 5; i++)
                {
                    Border b = new Border();
                    b.Tag = i;
                    b.CornerRadius = new CornerRadius(5);
                    b.BorderThickness = new Thickness(1);
                    b.BorderBrush = new SolidColorBrush(Colors.White);
                    // Alpha 60 of 255 gives a black fill at about 24% opacity.
                    b.Background = new SolidColorBrush(Color.FromArgb(60, 0, 0, 0));
                    Image im = new Image();
                    im.Source = imagenes[i];
                    im.Stretch = Stretch.Uniform;
                    b.Child = im;
                    b.MouseLeftButtonUp += new MouseButtonEventHandler(Button_MouseLeftButtonUp);
                    _ContentButtons[i] = b;
                    _ContentCanvas.Children.Add(b);
                }
                // Added after the buttons, so the position text draws above them where they
                // overlap.
                _ContentCanvas.Children.Add(_ContentPosition);
                _ContentGrid.Children.Add(_ContentCanvas);
            }
        }

        private void Button_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            gsScrollerEvent evento = null;
            switch ((int)((Border)sender).Tag)
            {
                case 0: evento = ButtonAction; break;
                case 1: evento = ButtonPageUp; break;
                case 2: evento = ButtonLineUp; break;
                case 3: evento = ButtonLineDown; break;
                case 4: evento = ButtonPageDown; break;
            }
            if (evento != null)
                evento(sender);
            // Every button click is marked handled, even with no subscriber, so it does not bubble
            // to the parent.
            e.Handled = true;
        }

        /// <summary>
        /// Reparte los botones en el tamaño actual según ScrollHeight. Full: los cinco en columna
        /// con la posición entre las líneas; Basic: acción arriba y las dos líneas abajo;
        /// Horizontal: acción, línea arriba y línea abajo en fila.
        /// </summary>
        public void ArrangeGridColsAndRows()
        {
            if (!ComponentInitialized)
                return;
            double w = double.IsNaN(Width) ? 30 : Width;
            double h = double.IsNaN(Height) ? 30 : Height;
            // Everything is collapsed first, so buttons from a previous mode do not stay visible.
            foreach (Border b in _ContentButtons)
                b.Visibility = Visibility.Collapsed;
            _ContentPosition.Visibility = Visibility.Collapsed;
            switch (ScrollHeight)
            {
                case ScrollHeightEnum.Horizontal:
                    double bw = w / 3;
                    Place(0, 0, 0, bw, h);
                    Place(2, bw, 0, bw, h);
                    Place(3, bw * 2, 0, bw, h);
                    break;
                case ScrollHeightEnum.Basic:
                    // Basic uses squares of side w: action at the top and the two line buttons
                    // stacked at the bottom. With w 30 and h 200 they start at 0, 140 and 170. If
                    // h is under 3w, they overlap.
                    Place(0, 0, 0, w, w);
                    Place(2, 0, h - w * 2, w, w);
                    Place(3, 0, h - w, w, w);
                    break;
                default:
                    // There are six slots of height bh, and the middle one is left for the
                    // position text. bh never exceeds w, so the buttons are at most square.
                    // Example: w 30 and h 300 give bh 30, with buttons at 0, 30, 60, 240 and 270.
                    double bh = Math.Min(w, h / 6);
                    Place(0, 0, 0, w, bh);
                    Place(1, 0, bh, w, bh);
                    Place(2, 0, bh * 2, w, bh);
                    Place(3, 0, h - bh * 2, w, bh);
                    Place(4, 0, h - bh, w, bh);
                    _ContentPosition.Width = w;
                    _ContentPosition.Visibility = Visibility.Visible;
                    PosicionaLeftTop(_ContentPosition, 0, h / 2 - 7);
                    break;
            }
            SetPosition();
        }

        /// <summary>
        /// Each button is inset by 1 on every side, which leaves a 2-unit gap between neighbours.
        /// Sizes are floored at 0 because WPF rejects a negative Width or Height.
        /// </summary>
        private void Place(int boton, double x, double y, double w, double h)
        {
            Border b = _ContentButtons[boton];
            b.Width = Math.Max(0, w - 2);
            b.Height = Math.Max(0, h - 2);
            b.Visibility = Visibility.Visible;
            PosicionaLeftTop(b, x + 1, y + 1);
        }

        private void SetPosition()
        {
            if (itemCount > 0)
                _ContentPosition.Text = (itemActual + 1).ToString() + "/" + itemCount.ToString();
            else
                _ContentPosition.Text = "";
        }
    }
}
