/*
 * Sets up the main window and scales its content. After loading the XAML, it tries to set the
 * window icon from an embedded resource. It then makes the window transparent with an image
 * background, sizes and maximizes it to the application size, and scales the inner frame from a
 * 1024×768 layout to that size once the window has loaded.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using pellaVo.WPF;
using EVTEREL.Properties;
using System.Windows.Interop;

namespace EVTEREL
{
    public partial class fMain : Window
    {
        public fMain()
        {

            InitializeComponent();
            try
            {
                    // The icon is set only when both the major version is at least 6 and the minor
                    // version is at least 1.
                    if (Environment.OSVersion.Version.Major >= 6 && 
                        Environment.OSVersion.Version.Minor >= 1)  
                    {
                        MemoryStream r = new MemoryStream();

                        // The resource is saved into a memory stream, and the stream is rewound so
                        // that BitmapFrame.Create reads the image from its first byte.
                        Properties.Resources.EVTEREL.Save(r);
                        r.Seek(0, SeekOrigin.Begin);

                        Icon = BitmapFrame.Create(r);
                    }
            }
            catch
            {}

            // A failed icon load is swallowed by the empty catch, so the window keeps its default
            // icon and construction continues.
            this.AllowsTransparency = true;
            this.Background = new ImageBrush(cCore.BackgroundAssist);
            this.MaxWidth = gsScreen.TheAppSize.Width;
            this.MaxHeight = gsScreen.TheAppSize.Height;
            this.Width = gsScreen.TheAppSize.Width;
            this.Height = gsScreen.TheAppSize.Height;

            this.WindowState = WindowState.Maximized;

            fMainFrame.FocusVisualStyle = null;
            this.PreviewKeyDown += new KeyEventHandler(fMain_PreviewKeyDown);
        }



        void fMain_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The frame's content is laid out in 1024×768 coordinates, and this scale stretches it
            // by the ratio of the application size to those dimensions on each axis.
            this.fMainFrame.RenderTransform = new ScaleTransform(gsScreen.TheAppSize.Width / 1024, gsScreen.TheAppSize.Height / 768);
        }
    }
}
