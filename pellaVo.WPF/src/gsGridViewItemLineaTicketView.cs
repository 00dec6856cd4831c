/*
 * A borderless white grid item that shows one line of black text in Lucida Console. Its font size
 * and horizontal alignment can be changed at any time. Changing either setting reapplies the text
 * at once through SetText. Layout and style changes resize the label to fill the canvas and
 * re-render. A disabled line is drawn like a normal one at half opacity.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace pellaVo.WPF
{
    public class gsGridViewItemLineaTicketView : gsGridViewItem
    {
        /// <summary>
        /// The default of 10 matches the label's starting FontSize set in the constructor.
        /// </summary>
        private double itemFontSize = 10;
        public double ItemFontSize
        {
            get { return itemFontSize; }
            set
            {
                itemFontSize = value;
                SetText();
            }
        }

        /// <summary>
        /// Left is the enum's default value, so a new item aligns its text left.
        /// </summary>
        private HorizontalAlignment itemTextAlignment;
        public HorizontalAlignment ItemTextAlignment
        {
            get { return itemTextAlignment; }
            set
            {
                itemTextAlignment = value;
                SetText();
            }
        }

        /// <summary>
        /// Called straight from the setters. It works before initialization because _ContentLabel
        /// is created in the constructor. Stretch has no case, so that value leaves the previous
        /// TextAlignment in place.
        /// </summary>
        protected override void SetText()
        {
            _ContentLabel.Text = itemText;
            _ContentLabel.FontSize = itemFontSize;
            switch (itemTextAlignment)
            {
                case HorizontalAlignment.Left:
                    _ContentLabel.TextAlignment = TextAlignment.Left;
                    break;
                case HorizontalAlignment.Right:
                    _ContentLabel.TextAlignment = TextAlignment.Right;
                    break;
                case HorizontalAlignment.Center:
                    _ContentLabel.TextAlignment = TextAlignment.Center;
                    break;
            }
        }

        private Brush elementTextColor;
        public Brush ElementTextColor
        {
            get { return elementTextColor; }
            set
            {
                elementTextColor = value; InitializeStyle();
            }
        }

        private TextBlock _ContentLabel;
        
        /// <summary>
        /// Defaults for a ticket line: no border, square corners, a white background and selected
        /// from the start.
        /// </summary>
        public gsGridViewItemLineaTicketView()
            : base()
        {
            elementTextColor = new SolidColorBrush(Colors.Black);
            elementBorderBrush = new SolidColorBrush(Colors.Transparent);
            elementBorderCornerRadius = new CornerRadius(0);
            elementBorderThickness = new Thickness(0);
            elementBackground = new SolidColorBrush(Colors.White);
            itemSelected = true;
            _ContentLabel = new TextBlock();
            _ContentLabel.TextAlignment = TextAlignment.Left;
            _ContentLabel.FontSize = 10;
        }

        
        /// <summary>
        /// Copies only the item state and resets prepared. Font size, text alignment and text color
        /// are not copied and keep the defaults from this().
        /// </summary>
        public gsGridViewItemLineaTicketView(gsGridViewItemLineaTicketView org)
            : this()
        {
            this.itemCodigo = org.itemCodigo;
            this.itemOrder = org.itemOrder;
            this.itemText= org.itemText;
            this.itemState = org.itemState;
            this.itemRender = org.itemRender;
            this.itemSelectable = org.itemSelectable;
            this.itemSelected = org.ItemSelected;
            this.prepared = false;
        }

        /// <summary>
        /// Background, foreground and font are fixed here, after the base layout, and the line
        /// renders once as soon as it is laid out.
        /// </summary>
        protected override void InitializeLayout()
        {
            if (ComponentInitialized)
            {
                base.InitializeLayout();

                _ContentLabel.Background = new SolidColorBrush(Colors.Transparent);
                _ContentLabel.Foreground = new SolidColorBrush(Colors.Black);
                _ContentLabel.FontFamily = new FontFamily("Lucida Console");

                _ContentCanvas.Children.Add(_ContentLabel);

                RenderImage();
            }
        }

        /// <summary>
        /// The text is written before arranging and rendering. A failure on that step is swallowed,
        /// so the layout still runs.
        /// </summary>
        protected override void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                base.InitializeStyle();
                try
                {
                    _ContentLabel.Text = ItemText;
                }
                catch
                {
                }

                ArrangeChildElements();
                RenderImage();
            }
        }

        /// <summary>
        /// The label fills the whole canvas from its top-left corner. The canvas is the border size
        /// minus twice the left border thickness on both axes. Exceptions are swallowed.
        /// </summary>
        protected override void ArrangeChildElements()
        {
            base.ArrangeChildElements();
            try
            {
                _ContentCanvas.Width = _ContentBorder.Width - ElementBorderThickness.Left * 2;
                _ContentCanvas.Height = _ContentBorder.Height - ElementBorderThickness.Left * 2;
                _ContentLabel.Width = _ContentCanvas.Width;
                _ContentLabel.Height = _ContentCanvas.Height;
                _ContentLabel.MaxHeight = _ContentCanvas.Height;
                PosicionaLeftTop(_ContentLabel, 0, 0);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Uses the base normal rendering and then halves the opacity of the whole control, text
        /// included.
        /// </summary>
        protected override void RenderImageDisabled()
        {
            base.RenderImageNormal();
            this.Opacity = .5;
        }

        /// <summary>
        /// Sets Opacity back to 1 so a line that was disabled becomes fully visible again.
        /// </summary>
        protected override void RenderImageNormal()
        {
            base.RenderImageNormal();
            this.Opacity = 1;
        }
        
    }
}
