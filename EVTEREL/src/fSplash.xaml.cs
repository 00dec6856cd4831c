/*
 * Shows a full-screen splash window while the application starts. The constructor picks the
 * background by theme and the logo by cCore._Server and cCore._Version. It lays everything out on
 * a fixed 1024 by 768 canvas, which is scaled to the application size on load. InitializeLayout
 * builds one-second fade-in and fade-out storyboards, a version label, and a progress label.
 * FadeIn, SetProgress and FadeOut pump the dispatcher themselves, so the window keeps drawing
 * while the caller holds the UI thread.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using pellaVo.WPF;
using System.Drawing;

namespace EVTEREL
{
    /// <summary>
    /// Lógica de interacción para fSplash.xaml
    /// </summary>
    public partial class fSplash : System.Windows.Window
    {
        /// <summary>
        /// A no-op delegate; Refresh invokes it at Render priority so that pending rendering runs
        /// first.
        /// </summary>
        private Action EmptyDelegate = delegate { };
        /// <summary>
        /// The storyboards are built in InitializeLayout. Their durations also set how long Yield
        /// blocks.
        /// </summary>
        protected System.Windows.Media.Animation.Storyboard storyboard_in;

        protected System.TimeSpan duration_in;

        protected System.Windows.Media.Animation.Storyboard storyboard_out;

        protected System.TimeSpan duration_out;

        protected System.Windows.Controls.Label _ContentLabel;

        protected System.Windows.Controls.Label _ContentLabelProgress;

        protected gsEditPanel _ContentRectangle;

        public fSplash()
        {
            this.InitializeComponent();
            if (gsCore.ApplicationTheme == gsCore.ApplicationThemeEnum.Gray)
            {
                // The Gray theme uses the inicio image; every other theme uses inicioblue.
                SplashImage.Source = loadBitmap(global::EVTEREL.Properties.Resources.inicio);
            }
            else
            {
                SplashImage.Source = loadBitmap(global::EVTEREL.Properties.Resources.inicioblue);
            }
            // Any combination not listed here, such as server 0 with version 2, leaves
            // LogotipoImage.Source unassigned by this code.
            switch (cCore._Server)
            {
                case 0 :
                    switch (cCore._Version)
                    {
                        case 0:
                            LogotipoImage.Source = loadBitmap(global::EVTEREL.Properties.Resources.LogotipoPrincipal500); ;
                            break;
                        case 1:
                            LogotipoImage.Source = loadBitmap(global::EVTEREL.Properties.Resources.LogotipoPrincipal500_P); ;
                            break;
                    }
                break;
                case 1:
                    LogotipoImage.Source = loadBitmap(global::EVTEREL.Properties.Resources.LogotipoPrincipal500_S);;
                break;
            }
            LogotipoImage.SetValue(Canvas.TopProperty, 310.0);
            LogotipoImage.SetValue(Canvas.LeftProperty, 262.0);
            this.Opacity = 0.0;
            // The window takes the application size, while the canvas keeps the 1024 by 768 design
            // size until WindowSplash_Loaded scales it.
            this.MaxWidth = gsScreen.TheAppSize.Width;
            this.MaxHeight = gsScreen.TheAppSize.Height;
            this.Width = gsScreen.TheAppSize.Width;
            this.Height = gsScreen.TheAppSize.Height;
            _Canvas.Background = new SolidColorBrush(Colors.Red);
            _Canvas.Width = 1024;
            _Canvas.Height = 768;
            __Border.Width = 1024;
            __Border.Height = 768;
            _Canvas.SetValue(Canvas.TopProperty, 0.0);
            _Canvas.SetValue(Canvas.LeftProperty, 0.0);
            __Border.SetValue(Canvas.TopProperty, 0.0);
            __Border.SetValue(Canvas.LeftProperty, 0.0);
            this.WindowState = WindowState.Maximized;
            this.InitializeLayout();
        }

        /// <summary>
        /// Converts a GDI+ bitmap to a WPF BitmapSource through an HBITMAP, taking the full image
        /// with no crop.
        /// </summary>
        public static BitmapSource loadBitmap(Bitmap source)
        {
            return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                          source.GetHbitmap(),
                          IntPtr.Zero,
                          Int32Rect.Empty,
                          BitmapSizeOptions.FromEmptyOptions());
        }
        protected void InitializeLayout()
        {
            // WPF accepts AllowsTransparency only before the window is shown, which running from
            // the constructor satisfies.
            this.AllowsTransparency = true;

            this.storyboard_in = new System.Windows.Media.Animation.Storyboard();
            this.duration_in = new System.TimeSpan(0, 0, 0, 0, 1000);
            System.Windows.Media.Animation.DoubleAnimation doubleAnimation = new System.Windows.Media.Animation.DoubleAnimation();
            doubleAnimation.From = new System.Nullable<double>(0D);
            doubleAnimation.To = new System.Nullable<double>(1D);
            doubleAnimation.Duration = new System.Windows.Duration(this.duration_in);
            // No target is set; Begin(this) makes the window the target, so its opacity goes from
            // the 0 set in the constructor to 1.
            System.Windows.Media.Animation.Storyboard.SetTargetProperty(doubleAnimation, new System.Windows.PropertyPath(System.Windows.UIElement.OpacityProperty));
            this.storyboard_in.Children.Add(doubleAnimation);
            this.storyboard_out = new System.Windows.Media.Animation.Storyboard();
            this.duration_out = new System.TimeSpan(0, 0, 0, 0, 1000);
            System.Windows.Media.Animation.DoubleAnimation doubleAnimation1 = new System.Windows.Media.Animation.DoubleAnimation();
            doubleAnimation1.From = new System.Nullable<double>(1D);
            doubleAnimation1.To = new System.Nullable<double>(0D);
            doubleAnimation1.Duration = new System.Windows.Duration(this.duration_out);
            System.Windows.Media.Animation.Storyboard.SetTargetProperty(doubleAnimation1, new System.Windows.PropertyPath(System.Windows.UIElement.OpacityProperty));
            this.storyboard_out.Children.Add(doubleAnimation1);
            this._ContentLabel = new System.Windows.Controls.Label();
            this._ContentLabel.Background = new SolidColorBrush(Colors.Transparent);
            this._ContentLabel.Foreground = new SolidColorBrush(Colors.White);
            this._ContentLabel.FontSize = 20;
            this._ContentLabel.Content = ConstructVersion();
            this._Canvas.Children.Add(this._ContentLabel);
            // Anchored by its right edge, 267 units from the right of the 1024-wide canvas, so
            // longer version strings grow to the left.
            this._ContentLabel.SetValue(Canvas.TopProperty, (double)380);
            this._ContentLabel.SetValue(Canvas.RightProperty, (double)267);
            // Translucent black band behind the progress text. The 400-wide label at left 312
            // spans 312 to 712, inside the band's 300 to 724.
            this._ContentRectangle = new gsEditPanel();
            this._ContentRectangle.BeginInit();
            this._ContentRectangle.ElementBorderThickness = new Thickness(0);
            this._ContentRectangle.ElementBackground = new SolidColorBrush(Colors.Black);
            this._ContentRectangle.ElementBackground.Opacity = 0.15;
            this._ContentRectangle.Left = 300;
            this._ContentRectangle.Top = 570;
            this._ContentRectangle.Width = 424;
            this._ContentRectangle.Height = 40;
            this._ContentRectangle.Parent = this._Canvas;
            this._ContentRectangle.EndInit();


            this._ContentLabelProgress = new System.Windows.Controls.Label();
            this._ContentLabelProgress.Background = new SolidColorBrush(Colors.Transparent);
            this._ContentLabelProgress.Foreground = new SolidColorBrush(Colors.White);
            this._ContentLabelProgress.FontSize = 30;
            this._ContentLabelProgress.Width = 400;
            this._ContentLabelProgress.HorizontalContentAlignment = HorizontalAlignment.Center;
            this._ContentLabelProgress.Content = "Inicializando ...";
            this._Canvas.Children.Add(this._ContentLabelProgress);
            this._ContentLabelProgress.SetValue(Canvas.TopProperty, (double)563);
            this._ContentLabelProgress.SetValue(Canvas.LeftProperty, (double)312);
        }
        public void Refresh()
        {
            // A synchronous Invoke at Render priority returns only after queued work of higher
            // priority, including rendering, has run, so the new label text is drawn.
            this.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);
        }
        public void SetProgress(string msg)
        {
            // Runs on the caller's thread; it must be the window's dispatcher thread to touch the
            // label.
            _ContentLabelProgress.Content = msg;
            this.Refresh();
        }
        private string ConstructVersion()
        {
            string _version = "";

            System.Version version = gsVersion.GetVersion();

            _version += version.Major.ToString() + "." + version.Minor.ToString() + "." + version.Build.ToString() + " R" + version.Revision.ToString();
            return _version;
        }
        public void FadeIn()
        {
            this.RunUpAnnimation();
        }
        public void FadeOut()
        {
            this.RunDownAnnimation();
        }

        /// <summary>
        /// Busy-waits until the given ticks have passed. Each pass runs an empty
        /// Background-priority operation, so rendering, input and animation work queued above it
        /// can run. For example, 1000 ms is 10,000,000 ticks.
        /// </summary>
        public void Yield(long ticks)
        {
            DateTime finish = DateTime.Now.AddTicks(ticks);
            while (DateTime.Now.Ticks < finish.Ticks)
            {
                this.Dispatcher.Invoke(DispatcherPriority.Background, new DispatcherOperationCallback(delegate { return null; }), null);
            }
        }
        protected void RunUpAnnimation()
        {
            // Starts the fade and then blocks for its full duration, so FadeIn returns only after
            // the animation has run.
            this.storyboard_in.Begin(this);
            this.Yield(duration_in.Ticks);
        }

        protected void RunDownAnnimation()
        {
            this.storyboard_out.Begin(this);
            this.Yield(duration_out.Ticks);
        }

        private void WindowSplash_Loaded(object sender, RoutedEventArgs e)
        {
            // Non-uniform scale from the design size. For example, 1920 by 1080 gives 1.875
            // horizontally and 1.40625 vertically.
            _Canvas.RenderTransform = new ScaleTransform(gsScreen.TheAppSize.Width / 1024.0, gsScreen.TheAppSize.Height / 768.0);
        }

        
    }

}
