/*
 * Draws one device tile: a fixed 300 by 150 item whose canvas holds an icon chosen by the device
 * kind, a centred title and two configuration text lines, over a red or green gradient that
 * follows the selection state. The constructor builds the brushes and the child controls.
 * InitializeLayout adds the children to the base canvas once the base reports
 * ComponentInitialized. InitializeStyle then assigns the icon, sizes and places the children, and
 * renders. RenderImage picks the disabled, selected or unselected look, which sets
 * elementBackground, and then copies the element fields onto the content border.
 */
#region Using directivas

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using pellaVo.Devices;

#endregion

namespace pellaVo.WPF
{
    public class gsGridViewItemDevice : gsGridViewItem
    {
        /// <summary>
        /// Read only by SetDeviceImage to pick the icon, so a change shows only after the next
        /// InitializeStyle.
        /// </summary>
        protected gsEnum.DeviceKindEnum deviceKind;
        protected pellaVo.Devices.gsBaseDevice deviceClass;

        private Brush elementButtonTextBackground;
        private Brush elementButtonTextForeground;
        private string configLine1;
        private string configLine2;

        public gsEnum.DeviceKindEnum DeviceKind { get { return deviceKind; } set { deviceKind = value; } }
        public pellaVo.Devices.gsBaseDevice DeviceClass { get { return deviceClass; } set { deviceClass = value; } }
        /// <summary>
        /// Exposes itemAsigned, which starts as true for every new instance.
        /// </summary>
        public bool ItemAsigned { get { return itemAsigned; } set { itemAsigned = value; } }

        private System.Windows.Controls.Border _LabelMaskBorder;
        private System.Windows.Controls.Label _ContentTitle;
        private System.Windows.Controls.Label _ContentLabel;
        private System.Windows.Controls.Image _ContentImage;
        private System.Windows.Controls.AccessText _ContentText;
        private gsEditPanel _ContentPanel;
        private System.Windows.Controls.Label _ContentLine1;
        private System.Windows.Controls.Label _ContentLine2;

        protected bool itemAsigned = true;

        protected override void SetText()
        {
            _ContentTitle.Content = itemText;
        }

        public System.Windows.Controls.Image ItemImage { get { return _ContentImage; } set { _ContentImage = value; } }

        private void SetImage()
        {
        }

        /// <summary>
        /// Each set reruns InitializeStyle. Before ComponentInitialized that does nothing.
        /// Afterwards, ArrangeChildElements copies the new brush onto the text label.
        /// </summary>
        public System.Windows.Media.Brush ElementButtonTextBackground { get { return elementButtonTextBackground; } set { elementButtonTextBackground = value; InitializeStyle(); } }
        public System.Windows.Media.Brush ElementButtonTextForeground { get { return elementButtonTextForeground; } set { elementButtonTextForeground = value; InitializeStyle(); } }
        /// <summary>
        /// Writes straight into the label's content. The label is created in the constructor, so
        /// this can be set before layout has run.
        /// </summary>
        public string ConfigLine1 { get { return configLine1; } set { configLine1 = value ; _ContentLine1.Content = configLine1;} }
        public string ConfigLine2 { get { return configLine2; } set { configLine2 = value; _ContentLine2.Content = configLine2; } }

        /// <summary>
        /// Built once per instance and reused on every render, so switching state only swaps which
        /// brush elementBackground refers to.
        /// </summary>
        System.Windows.Media.LinearGradientBrush color_UnSelected;
        System.Windows.Media.LinearGradientBrush color_Selected;

        public gsGridViewItemDevice()
            : base()
        {
            // Fixed tile size. The child positions below are hard-coded pixel offsets that depend
            // on it.
            this.Width = 300;
            this.Height = 150;

            // ArrangeChildElements subtracts twice this thickness from the border size to get the
            // canvas size.
            this.elementBorderThickness = new Thickness(2);

            elementButtonTextBackground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(77, 77, 132));
            elementButtonTextBackground.Opacity = 0.7;

            elementButtonTextForeground = new SolidColorBrush(Colors.White);

            // Vertical gradient in relative coordinates from top (0,0) to bottom (0,1). It stays
            // red from 0 to 0.2 and turns dark red by 0.22. On a 150 px high area that gives about
            // 30 px of bright band, a 3 px blend, then dark red to the bottom.
            color_UnSelected = new System.Windows.Media.LinearGradientBrush();
            color_UnSelected.StartPoint = new Point(0, 0);
            color_UnSelected.EndPoint = new Point(0, 1);
            color_UnSelected.GradientStops.Add(new GradientStop(Colors.Red, 0.0));
            color_UnSelected.GradientStops.Add(new GradientStop(Colors.Red, 0.2));
            color_UnSelected.GradientStops.Add(new GradientStop(Colors.DarkRed, 0.22));
            color_UnSelected.GradientStops.Add(new GradientStop(Colors.DarkRed, 1));
            color_UnSelected.Opacity = 0.7;

            // Same band layout as the unselected brush, in green, used while the item is selected.
            color_Selected = new System.Windows.Media.LinearGradientBrush();
            color_Selected.StartPoint = new Point(0, 0);
            color_Selected.EndPoint = new Point(0, 1);
            color_Selected.GradientStops.Add(new GradientStop(Colors.Green, 0.0));
            color_Selected.GradientStops.Add(new GradientStop(Colors.Green, 0.2));
            color_Selected.GradientStops.Add(new GradientStop(Colors.DarkGreen, 0.22));
            color_Selected.GradientStops.Add(new GradientStop(Colors.DarkGreen, 1));
            color_Selected.Opacity = 0.7;

            // The child controls exist from construction so that property setters work early. They
            // are only placed on the canvas in InitializeLayout.
            _ContentImage = new System.Windows.Controls.Image();
            _LabelMaskBorder = new System.Windows.Controls.Border();
            _ContentTitle = new System.Windows.Controls.Label();
            _ContentLabel = new System.Windows.Controls.Label();
            _ContentText = new System.Windows.Controls.AccessText();
            _ContentPanel = new gsEditPanel();
            _ContentLine1 = new System.Windows.Controls.Label();
            _ContentLine2 = new System.Windows.Controls.Label();

        }

        /// <summary>
        /// Copies the base item fields from org. It does not copy deviceKind, deviceClass, the
        /// config lines or the text brushes, so those keep their constructor defaults. prepared is
        /// reset to false.
        /// </summary>
        public gsGridViewItemDevice(gsGridViewItemDevice org)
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
            // The children are added to the canvas here, so this must run once per instance: WPF
            // rejects adding an element that already has a visual parent.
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

                // A negative margin pulls the text 4 px into the label's padding on every side,
                // widening the room for wrapped text.
                _ContentText.Margin = new Thickness(-4, -4, -4, -4);
                _ContentText.TextAlignment = TextAlignment.Center;
                _ContentText.TextWrapping = TextWrapping.Wrap;
                // Text wraps first. If it still exceeds the label's height it is cut with a
                // trailing ellipsis.
                _ContentText.TextTrimming = TextTrimming.CharacterEllipsis;

                _ContentLabel.Content = _ContentText;

                _ContentLine1.VerticalAlignment = VerticalAlignment.Center;
                _ContentLine1.HorizontalAlignment = HorizontalAlignment.Left;
                _ContentLine1.FontSize = 13;
                _ContentLine1.Foreground = new SolidColorBrush(System.Windows.Media.Colors.White);

                _ContentLine2.VerticalAlignment = VerticalAlignment.Center;
                _ContentLine2.HorizontalAlignment = HorizontalAlignment.Left;
                _ContentLine2.FontSize = 11;
                _ContentLine2.Foreground = new SolidColorBrush(System.Windows.Media.Colors.White);

                _ContentCanvas.Children.Add(_ContentLine1);
                _ContentCanvas.Children.Add(_ContentLine2);

                // Z-index 99 draws the icon above canvas children left at the default 0.
                _ContentImage.SetValue(Panel.ZIndexProperty, 99);
            }
        }

        protected override void InitializeStyle()
        {
            if (this.ComponentInitialized)
            {
                base.InitializeStyle();

                // Order matters. The icon is set first, then ArrangeChildElements sizes the
                // canvas, then RenderImage chooses the background and pushes it to the border.
                SetDeviceImage();
                ArrangeChildElements();
                RenderImage();
            }
        }

        protected void SetDeviceImage()
        {
            //--->Asigno imagen del Device
           RenderOptions.SetBitmapScalingMode(_ContentImage, BitmapScalingMode.HighQuality);            

            // No default branch: a kind not listed leaves the image source unchanged, which is
            // empty on a new item.
            switch (this.DeviceKind)
            {
                case gsEnum.DeviceKindEnum.DRA:
                    gsResourceManager.AssignImage(_ContentImage, pellaVo.WPF.gsCore.Image_DRA);
                    break;
                case gsEnum.DeviceKindEnum.PRT:
                    gsResourceManager.AssignImage(_ContentImage, pellaVo.WPF.gsCore.Image_PRN);
                    break;
                case gsEnum.DeviceKindEnum.SCA:
                    gsResourceManager.AssignImage(_ContentImage, pellaVo.WPF.gsCore.Image_SCA);
                    break;
                case gsEnum.DeviceKindEnum.SCN:
                    gsResourceManager.AssignImage(_ContentImage, pellaVo.WPF.gsCore.Image_SCN);
                    break;
                case gsEnum.DeviceKindEnum.TEF:
                    gsResourceManager.AssignImage(_ContentImage, pellaVo.WPF.gsCore.Image_TEF);
                    break;
                case gsEnum.DeviceKindEnum.VFD:
                    gsResourceManager.AssignImage(_ContentImage, pellaVo.WPF.gsCore.Image_VFD);
                    break;
                case gsEnum.DeviceKindEnum.WAN:
                    gsResourceManager.AssignImage(_ContentImage, pellaVo.WPF.gsCore.Image_WAN);
                    break;
                case gsEnum.DeviceKindEnum.NNO:
                     gsResourceManager.AssignImage(_ContentImage, pellaVo.WPF.gsCore.Image_NNO);
                    break;
            }
            // The icon is always 80 by 80, placed 5 px from the top-left corner.
            _ContentImage.Width = 80;
            _ContentImage.Height = 80;
            this.PosicionaLeftTop(_ContentImage, 5, 5);
        }

        protected override void ArrangeChildElements()
        {
            base.ArrangeChildElements();

            try
            {
                _ContentLabel.Background = elementButtonTextBackground;
                _ContentLabel.Foreground = elementButtonTextForeground;

                // The canvas is the border size minus twice the left thickness on both axes, so it
                // assumes a uniform border. For a 300 by 150 border with thickness 2 this gives
                // 296 by 146.
                _ContentCanvas.Width = _ContentBorder.Width - (elementBorderThickness.Left * 2);
                _ContentCanvas.Height = _ContentBorder.Height - (elementBorderThickness.Left * 2);


                _LabelMaskBorder.Width = _ContentCanvas.Width;
                _LabelMaskBorder.Height = 100;

                _ContentLabel.Width = _ContentCanvas.Width;
                // The label is capped at half the canvas height and pinned to the bottom-left, so
                // wrapped text grows upward from the bottom edge.
                _ContentLabel.MaxHeight = _ContentCanvas.Height / 2;
                _ContentLabel.SetValue(Canvas.LeftProperty, (double)0);
                _ContentLabel.SetValue(Canvas.BottomProperty, (double)0);

                // The title starts at x=80 and is 210 wide, ending at 290, inside the 296 px
                // canvas.
                _ContentTitle.Width = 210;
                _ContentTitle.HorizontalContentAlignment = HorizontalAlignment.Center;        
                this.PosicionaLeftTop(_ContentTitle, 80, 0);

                _ContentLine1.Width = 220;
                _ContentLine1.Height = 30;

                _ContentLine2.Width = 220;
                _ContentLine2.Height = 30;

                _ContentPanel.BeginInit();
                _ContentPanel.Top = 40;
                _ContentPanel.Left = 30;
                _ContentPanel.Width = 260;
                _ContentPanel.Height = 100;
                _ContentPanel.Parent = _ContentCanvas;
                _ContentPanel.ElementBorderThickness = new Thickness(1);
                _ContentPanel.EndInit();

                // The two lines sit 25 px apart vertically (85 and 110) and are 30 px tall each,
                // so their boxes overlap by 5 px.
                this.PosicionaLeftTop(_ContentLine1, 35 , 85);
                this.PosicionaLeftTop(_ContentLine2, 35, 110);
            }
            catch (Exception excepcion)
            {

            }
        }

        /// <summary>
        /// Disabled takes precedence over selection. The three render methods run only once
        /// StyleInitialized is set, but the border copy below runs on every call.
        /// </summary>
        protected override void RenderImage()
        {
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

            // The white BorderBrush set inside the render methods is replaced here by
            // elementBorderBrush. A disabled item keeps whatever elementBackground the last
            // enabled render left.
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
                elementBackground = color_Selected;
            }
            catch (Exception excepcion)
            {

            }
        }

        protected override void RenderImageUnselected()
        {
            try
            {
                this.Opacity = 1;


                _ContentBorder.BorderBrush = new SolidColorBrush(Colors.White);
                elementBackground = color_UnSelected;
            }
            catch (Exception excepcion)
            {
            }
        }

        protected override void RenderImageDisabled()
        {
            try
            {
                // Only dims the whole item to 20% opacity; the background and border are not
                // changed.
                this.Opacity = 0.2;
            }
            catch
            {
            }
        }

        protected override void SetStyleClick()
        {
            base.SetStyleClick();
        }

        protected override void SetStyleClickHold()
        {
            base.SetStyleClickHold();
        }
    }
}
