/*
 * An on-screen keyboard key built on gsBaseComponents: it shows a caption, an optional picture, a
 * state indicator and an arrow glyph for the cursor keys, and raises an event when pressed.
 * Property setters store values and, for text, image and key state, push them into child controls
 * or call RenderImage. The layout and style overrides run only once ComponentInitialized is true;
 * they build the child tree on _ContentCanvas, then size it and paint it. The Completed flag ties
 * the mouse handlers to RenderImage: between press and release or leave, rendering is held back to
 * a pressed border, and the full repaint happens when the press ends.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using pellaVo.Nano;

namespace pellaVo.WPF
{
    /// <summary>
    /// Key control whose look comes from KeyCode, KeyStateInternal, IsEnabled, ItemText and
    /// ItemImage, all read by RenderImage.
    /// </summary>
    public class gsVirtualKeyBase : gsBaseComponents
    {
        #region Propiedades

        /// <summary>
        /// Setting KeyCode does not repaint; the new code shows on the next RenderImage call, such
        /// as from InitializeStyle or the end of a press.
        /// </summary>
        gsVirtualKey.KeyCodeEnum keyCode;
        public gsVirtualKey.KeyCodeEnum KeyCode
        {
            get
            {
                return keyCode;
            }
            set
            {
                keyCode = value;
            }
        }

        protected string itemText;
        public string ItemText
        {
            get
            {
                return itemText;
            }
            set
            {
                // The text is shown at once through SetText, unless an image is already set.
                itemText = value;
                SetText();
            }
        }

        /// <summary>
        /// An image takes priority over the caption: while ItemImage is non-null the AccessText is
        /// blanked, otherwise it shows itemText.
        /// </summary>
        private void SetText()
        {
            if (_ContentText != null)
            {
                if (ItemImage != null)
                    _ContentText.Text = "";
                else
                    _ContentText.Text = itemText;
            }
        }

        protected System.Windows.Media.ImageSource itemImage;
        public System.Windows.Media.ImageSource ItemImage
        {
            get
            {
                return itemImage;
            }
            set
            {
                // Clearing the image back to null does not restore the caption; ItemText has to be
                // assigned again to show it.
                itemImage = value;
                if (itemImage != null)
                {
                    _ContentText.Text = "";
                }
                // Repaints the whole key, which places the new image centred on the canvas.
                SetImage();
            }
        }

        private void SetImage()
        {
            RenderImage();
        }

        System.Windows.Media.Brush elementButtonTextBackground;
        public System.Windows.Media.Brush ElementButtonTextBackground
        {
            get
            {
                return elementButtonTextBackground;
            }
            set
            {
                // The label is created in the constructor, so this normally applies at once;
                // ArrangeChildElements reapplies the stored brush during styling.
                elementButtonTextBackground = value;
                if (_ContentLabel != null)
                    _ContentLabel.Background = elementButtonTextBackground;
            }
        }

        System.Windows.Media.Brush elementButtonTextForeground;
        public System.Windows.Media.Brush ElementButtonTextForeground
        {
            get
            {
                return elementButtonTextForeground;
            }
            set
            {
                elementButtonTextForeground = value;
                if (_ContentLabel != null)
                    _ContentLabel.Foreground = elementButtonTextForeground;
            }
        }

        /// <summary>
        /// Drives the border colour and the small indicator image in RenderImage; starts as Normal.
        /// </summary>
        private gsVirtualKey.KeyStateEnum keyStateInternal = gsVirtualKey.KeyStateEnum.Normal;
        public gsVirtualKey.KeyStateEnum KeyStateInternal
        {
            get
            {
                return keyStateInternal;
            }
            set
            {
                // Repaints only on a real change. During a press RenderImage returns early, so a
                // state set then is stored and drawn when the press ends.
                if (keyStateInternal != value)
                {
                    keyStateInternal = value;
                    RenderImage();
                }
            }
        }

        #endregion

        #region Propiedades de Conteúdo

        /// <summary>
        /// White box with rounded bottom corners, used through a VisualBrush as the label's opacity
        /// mask so the caption area gets rounded bottom corners.
        /// </summary>
        private System.Windows.Controls.Border _LabelMaskBorder;
        private System.Windows.Controls.Label _ContentLabel;
        /// <summary>
        /// Used both as the lock indicator in the top right corner and, when ItemImage is set, as
        /// the centred picture.
        /// </summary>
        private System.Windows.Controls.Image _ContentImage;
        private System.Windows.Controls.AccessText _ContentText;
        /// <summary>
        /// Arrow glyph for the cursor keys; the reference is kept so the previous glyph can be
        /// removed before a new one is added.
        /// </summary>
        private System.Windows.Controls.Viewbox _ContentViewBox;

        #endregion

        #region Construtor

        Action EmptyDelegate = delegate () { };
        /// <summary>
        /// Invoke blocks until the dispatcher reaches the empty delegate at Render priority, so
        /// work queued ahead of it at that priority or higher is processed before Refresh returns.
        /// </summary>
        public void Refresh()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);
        }

        /// <summary>
        /// True when no press is in progress. The mouse down handler sets it false, and mouse up or
        /// mouse leave sets it back to true.
        /// </summary>
        bool Completed = true;
        public gsVirtualKeyBase()
        {
            // The constructor only sets brushes, creates the child controls and subscribes to
            // events; they are placed on the canvas later by InitializeLayout.
            this.Background = new SolidColorBrush(Colors.Transparent);

            elementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
            elementButtonTextForeground = new SolidColorBrush(Colors.White);
            // Vertical gradient: dark grey from the top to 29%, then a hard change to black from
            // 31% down. The brush is drawn at half opacity.
            LinearGradientBrush temp = new LinearGradientBrush();
            temp.StartPoint = new Point(0, 0);
            temp.EndPoint = new Point(0, 1);

            temp.GradientStops.Add(new GradientStop(Colors.DarkGray, 0.0));
            temp.GradientStops.Add(new GradientStop(Colors.DarkGray, 0.29));
            temp.GradientStops.Add(new GradientStop(Colors.Black, 0.31));
            temp.GradientStops.Add(new GradientStop(Colors.Black, 1.0));

            elementBackground = temp;
            elementBackground.Opacity = 0.5;

            _ContentImage = new Image();
            _LabelMaskBorder = new Border();
            _ContentLabel = new Label();
            _ContentText = new AccessText();

            // Enabling or disabling the key repaints it, which switches opacity between 1 and 0.4.
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(gsVirtualKeyBase_IsEnabledChanged);
            this.MouseLeftButtonDown += new MouseButtonEventHandler(gsVirtualKeyBase_MouseLeftButtonDown);
            this.MouseLeftButtonUp += new MouseButtonEventHandler(gsVirtualKeyBase_MouseLeftButtonUp);
        }
        private void gsVirtualKeyBase_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            RenderImage();
        }

        #endregion

        #region Layout

        /// <summary>
        /// Adds the indicator image and then the label to _ContentCanvas. Added later, the label is
        /// drawn above the image. Exceptions are discarded, so a failure partway leaves the
        /// remaining steps unapplied.
        /// </summary>
        protected override void InitializeLayout()
        {
            if (ComponentInitialized)
            {
                try
                {
                    base.InitializeLayout();

                    _LabelMaskBorder.Background = new SolidColorBrush(Colors.White);
                    _LabelMaskBorder.CornerRadius = new CornerRadius(0, 0, 10, 10);
                    // Provisional width; ArrangeChildElements later sets it to the canvas width.
                    _LabelMaskBorder.Width = this.Width - ElementBorderThickness.Left * 4;
                    _LabelMaskBorder.Height = 100;

                    RenderOptions.SetBitmapScalingMode(_ContentImage, BitmapScalingMode.HighQuality);

                    // Starts with the off indicator, hidden until a permanent lock state shows it.
                    _ContentImage.Source = gsResourceManager.getResourceBitmapSourceByName("luz_off.png");
                    _ContentImage.Visibility = Visibility.Hidden;
                    _ContentCanvas.Children.Add(_ContentImage);

                    _ContentLabel.Background = ElementButtonTextBackground;
                    _ContentLabel.VerticalContentAlignment = VerticalAlignment.Top;
                    _ContentLabel.HorizontalContentAlignment = HorizontalAlignment.Center;

                    _ContentLabel.OpacityMask = new VisualBrush(_LabelMaskBorder);

                    _ContentLabel.Foreground = ElementButtonTextForeground;
                    _ContentLabel.FontSize = 14;

                    // Negative margin pulls the text 4 units into the label's padding on every
                    // side, giving the wrapped caption more room.
                    _ContentText.Margin = new Thickness(-4, -4, -4, -4);
                    _ContentText.TextAlignment = TextAlignment.Center;
                    _ContentText.TextWrapping = TextWrapping.Wrap;
                    _ContentText.TextTrimming = TextTrimming.CharacterEllipsis;
                    _ContentLabel.Content = _ContentText;
                    _ContentCanvas.Children.Add(_ContentLabel);
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Styles the key after the base style: for Special keys it first attaches
        /// RemoveDoubleClickBehaviourBaseComponents, then it lays out the children and paints the
        /// current state.
        /// </summary>
        protected override void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                if (KeyCode == gsVirtualKey.KeyCodeEnum.Special)
                    RemoveDoubleClickBehaviourBaseComponents.Attach(this);


                base.InitializeStyle();

                // Both arrangement and rendering read _ContentCanvas's current Width and Height,
                // so they run after the base style.
                ArrangeChildElements();

                RenderImage();
            }
        }
        /// <summary>
        /// The label spans the full canvas width, is capped at half its height and sits 8 units
        /// above the bottom. The indicator goes near the top right: for a canvas 80 wide it is
        /// placed at left 59, top 5.
        /// </summary>
        protected void ArrangeChildElements()
        {
            try
            {
                _ContentLabel.Background = ElementButtonTextBackground;
                _ContentLabel.Foreground = ElementButtonTextForeground;

                _LabelMaskBorder.Width = _ContentCanvas.Width;
                _LabelMaskBorder.Height = 100;

                _ContentLabel.Width = _ContentCanvas.Width;

                _ContentLabel.MaxHeight = _ContentCanvas.Height / 2;
                _ContentLabel.SetValue(Canvas.LeftProperty, 0.0);
                _ContentLabel.SetValue(Canvas.BottomProperty, 8.0);

                PosicionaLeftTop(_ContentImage, _ContentCanvas.Width - 21 , 5 );
            }
            catch
            {
            }
        }

        /// <summary>
        /// Paints the key from Completed, IsEnabled, KeyStateInternal, KeyCode and ItemImage in
        /// that order, with later steps overriding earlier ones on the shared image.
        /// </summary>
        protected void RenderImage()
        {

            // While pressed, only the orange border is applied and the rest is skipped. The
            // release or leave handler calls this again after resetting Completed.
            if (!Completed)
            {
                _ContentBorder.BorderBrush = new SolidColorBrush(Color.FromRgb(245, 130, 32));
                return;
            }
            

            if (!this.IsEnabled)
            {
                RenderImageDisabled();
            }
            else
            {
                RenderImageNormal();
            }

            switch (KeyStateInternal)
            {
                case gsVirtualKey.KeyStateEnum.Normal:
                    // Normal sets the border through ElementBorderBrush; the lock states below set
                    // _ContentBorder.BorderBrush directly.
                    this.ElementBorderBrush = new SolidColorBrush(Colors.White);
                    _ContentImage.Visibility = Visibility.Hidden;
                    break;
                case gsVirtualKey.KeyStateEnum.LockOff:
                    _ContentBorder.BorderBrush = new SolidColorBrush(Colors.White);
                    _ContentImage.Visibility = Visibility.Hidden;
                    break;

                case gsVirtualKey.KeyStateEnum.LockOn:
                    _ContentBorder.BorderBrush = new SolidColorBrush(Color.FromRgb(245, 130, 32));
                    _ContentImage.Visibility = Visibility.Hidden;

                    break;
                // Permanent states show the indicator: off at half opacity, on at full opacity.
                // The temporary lock states only change the border colour.
                case gsVirtualKey.KeyStateEnum.LockOffPermanent:
                    _ContentBorder.BorderBrush = new SolidColorBrush(Colors.White);
                    gsResourceManager.AssignImage(_ContentImage, gsCore.Luz_OFF);
                    _ContentImage.Opacity = 0.5;
                    _ContentImage.Visibility = Visibility.Visible;
                    break;

                case gsVirtualKey.KeyStateEnum.LockOnPermanent:
                    _ContentBorder.BorderBrush = new SolidColorBrush(Color.FromRgb(245, 130, 32));
                    gsResourceManager.AssignImage(_ContentImage, gsCore.Luz_ON);
                    _ContentImage.Visibility = Visibility.Visible;
                    _ContentImage.Opacity = 1.0;

                    break;
            }

            // Removes the previous arrow so repeated renders do not stack glyphs on the canvas.
            if (_ContentViewBox != null)
                _ContentCanvas.Children.Remove(_ContentViewBox);

            switch (KeyCode)
            {
                // Each arrow key gets a fresh 20×20 glyph from gsDictionaryManager, placed at left
                // 16, top 14.
                case gsVirtualKey.KeyCodeEnum.KeyUp:
                    _ContentViewBox = (System.Windows.Controls.Viewbox)gsDictionaryManager.ResourceArrowUpWhite();
                    _ContentViewBox.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                    _ContentViewBox.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
                    _ContentViewBox.Stretch = Stretch.Fill;
                    _ContentViewBox.Width = 20;
                    _ContentViewBox.Height = 20;
                    _ContentCanvas.Children.Add(_ContentViewBox);
                    PosicionaLeftTop(_ContentViewBox, 16, 14);
                    break;
                case gsVirtualKey.KeyCodeEnum.KeyLeft:

                    _ContentViewBox = (System.Windows.Controls.Viewbox)gsDictionaryManager.ResourceArrowLeftWhite();
                    _ContentViewBox.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                    _ContentViewBox.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
                    _ContentViewBox.Stretch = Stretch.Fill;
                    _ContentViewBox.Width = 20;
                    _ContentViewBox.Height = 20;
                    _ContentCanvas.Children.Add(_ContentViewBox);
                    PosicionaLeftTop(_ContentViewBox, 16, 14);


                    break;
                case gsVirtualKey.KeyCodeEnum.KeyRight:
                    _ContentViewBox = (System.Windows.Controls.Viewbox)gsDictionaryManager.ResourceArrowRightWhite();
                    _ContentViewBox.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                    _ContentViewBox.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
                    _ContentViewBox.Stretch = Stretch.Fill;
                    _ContentViewBox.Width = 20;
                    _ContentViewBox.Height = 20;
                    _ContentCanvas.Children.Add(_ContentViewBox);
                    PosicionaLeftTop(_ContentViewBox, 16, 14);

                    break;
                case gsVirtualKey.KeyCodeEnum.KeyDown:
                    _ContentViewBox = (System.Windows.Controls.Viewbox)gsDictionaryManager.ResourceArrowDownWhite();
                    _ContentViewBox.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                    _ContentViewBox.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
                    _ContentViewBox.Stretch = Stretch.Fill;
                    _ContentViewBox.Width = 20;
                    _ContentViewBox.Height = 20;
                    _ContentCanvas.Children.Add(_ContentViewBox);
                    PosicionaLeftTop(_ContentViewBox, 16, 14);

                    break;
                // Only the None code changes the label's visibility here.
                case gsVirtualKey.KeyCodeEnum.None:
                    _ContentLabel.Visibility = Visibility.Hidden;
                    break;

            }

            // A custom image replaces the indicator's source and is centred at 32×32. For an 80×60
            // canvas it is placed at left 80/2 − 16 = 24, top 30 − 16 = 14.
            if (ItemImage != null)
            {
                _ContentImage.Source = ItemImage;

                _ContentImage.Width = 32;
                _ContentImage.Height = 32;

                PosicionaLeftTop(_ContentImage,
                    _ContentCanvas.Width / 2 - _ContentImage.Width / 2,
                    _ContentCanvas.Height / 2 - _ContentImage.Height / 2);

                _ContentImage.Visibility = Visibility.Visible;
            }
        }


        protected void RenderImageNormal()
        {
            try
            {
                this.Opacity = 1;
            }
            catch
            {
            }
        }

        protected void RenderImageDisabled()
        {
            try
            {
                this.Opacity = 0.4;
            }
            catch
            {
            }
        }

        protected void SetStyleClick()
        {

        }

        protected void SetStyleClickHold()
        {

        }

        /// <summary>
        /// Pressed look: an orange border, plus a shrink to 90% around the key's centre when
        /// gsCore.GraphicGoodies is on.
        /// </summary>
        protected void SetStyleSelected()
        {
            if (gsCore.GraphicGoodies)
            {
                this.ElementBorderBrush = new SolidColorBrush(Color.FromRgb(245, 130, 32));
                SetStyleClick();

                this.RenderTransform = new ScaleTransform(0.9, 0.9, this.ActualWidth / 2, this.ActualHeight / 2);
            }
            else
            {
                _ContentBorder.BorderBrush = new SolidColorBrush(Color.FromRgb(245, 130, 32));
                SetStyleClick();
            }
        }

        protected void SetStyleHoldSelectedNormal()
        {
        }

        /// <summary>
        /// Restores the white border and, in GraphicGoodies mode, scale 1 around the centre,
        /// undoing SetStyleSelected.
        /// </summary>
        protected void SetStyleNormal()
        {
            if (gsCore.GraphicGoodies)
            {
                _ContentBorder.BorderBrush = new SolidColorBrush(Colors.White);

                this.RenderTransform =
                new ScaleTransform(1, 1, this.ActualWidth / 2, this.ActualHeight / 2);
            }
            else
            {
                _ContentBorder.BorderBrush = new SolidColorBrush(Colors.White);
            }
        }

        private void gsVirtualKeyBase_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void gsVirtualKeyBase_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Ends a press by restoring the normal style and repainting with any state changed during
        /// the press. The event is marked handled either way.
        /// </summary>
        private void gsVirtualKeyBase_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!Completed)
            {
                Completed = true;
                SetStyleNormal();
                RenderImage();
            }
            e.Handled = true;
        }

        private void gsVirtualKeyBase_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The press is flagged before the click event is raised. Any repaint triggered by a
            // subscriber therefore only draws the pressed border.
            Completed = false;
            SetStyleSelected();
            // The click is raised on press, not on release.
            ItemClick();
            e.Handled = true;
        }

        /// <summary>
        /// Leaving the key while pressed ends the press the same way a release does, so the key
        /// does not stay shrunk or orange.
        /// </summary>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            if (!Completed)
            {
                Completed = true;
                SetStyleNormal();
                RenderImage();
            }
            e.Handled = true;
        }

        #endregion layout

        #region click

        /// <summary>
        /// Handler type for the key click; the sender is the key itself.
        /// </summary>
        public delegate void ButtonsGridItemsClick(object sender);
        public event ButtonsGridItemsClick OnButtonsGridItemsClick;

        /// <summary>
        /// Raises the click only when at least one handler is subscribed, avoiding a call on a null
        /// delegate.
        /// </summary>
        protected void ItemClick()
        {
            if (OnButtonsGridItemsClick != null)
            {
                OnButtonsGridItemsClick(this);
            }
        }
        #endregion

    }
}
