using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using pellaVo.WPF;

namespace pellaVo.WPF
{
    /// <summary>
    /// Clase estática que define la configuración de pantalla (resolución y tamaño en la interfaz gráfica)
    /// </summary>
    public static class gsScreen
    {
        /// <summary>
        /// Sequential layout lets the class be passed by reference to ClientToScreen as the native
        /// point, in and out.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class POINT
        {
            public Int32 x;
            public Int32 y;
        }
        [DllImport("User32", EntryPoint = "ClientToScreen", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        private static extern Int32 ClientToScreen(IntPtr hWnd, [In, Out] POINT pt);
        
        //Variables estáticas
        public static gsEnum.Resolution TheResolution;
        /// <summary>
        /// Screen size in device-independent units as given by SystemParameters.
        /// </summary>
        public static Size TheScreenSize;
        public static Size TheAppSize;
        public static double xFactor;
        public static double yFactor;

        //--------------------------------------------------------
        public static void SetResolution()
        {
            TheScreenSize = new Size(
                System.Windows.SystemParameters.PrimaryScreenWidth,
                System.Windows.SystemParameters.PrimaryScreenHeight);

            // Always set to this value, whatever the screen is.
            TheResolution = gsEnum.Resolution.r800;
            
            double ratio = TheScreenSize.Width / TheScreenSize.Height; //1.777 16.9; 1.333 4.3

            if (!gsCore.Graphic1024)
            {
                if (gsCore.Graphic43)
                {
                    if (ratio >= 1.33)
                    {
                        // Wider screens get the full height and a 4:3 width. Example: 1920x1080
                        // gives 1440x1080, so xFactor = yFactor = 1.40625.
                        TheAppSize = new Size((TheScreenSize.Height * (1024d / 768d)), TheScreenSize.Height);
                    }
                    else
                    {
                        // Narrower screens get the full width and a 4:3 height. Example: 1280x1024
                        // gives 1280x960, or a factor of 1.25 on both axes.
                        TheAppSize = new Size(TheScreenSize.Width, (TheScreenSize.Width / (1024d / 768d)));
                    }                    
                }
                else
                {
                    // Without the 4:3 option the screen is filled, so the two factors can differ
                    // and the layout is stretched.
                    TheAppSize = new Size(TheScreenSize.Width, TheScreenSize.Height);
                }               
            }
            else
            {
                // Fixed mode gives xFactor and yFactor of 1.
                TheAppSize = new Size(1024, 768);
            }
            // Factors from the 1024x768 design space to the app size; popups and controls multiply
            // their sizes by them.
            xFactor = TheAppSize.Width / 1024;
            yFactor = TheAppSize.Height / 768;            
        }
        //--------------------------------------------------------
        public static Point TransformToScreen(Point point, Visual relativeTo)
        {
            //Convierte la posición en la aplicación a la posición en la pantalla
            HwndSource hwndSource = PresentationSource.FromVisual(relativeTo) as HwndSource;
            // hwndSource is null when the visual is not in a window, which makes this line throw.
            Visual root = hwndSource.RootVisual;

            // transform the clicked mouse location to the root visual-coordinates -- 
            // yeilding our offset from the visual to the host hwnd, as your image 
            // may not be drawn at the top-left corner of the parent visual.
            // rootLocation The relative location to the root visual.
            GeneralTransform childToRoot = relativeTo.TransformToAncestor(root);
            Point rootLocation = childToRoot.Transform(point);

            //offset the visual coordinates by our clicked location for the (likely 
            // better identifier) logical or absolute offset from the visual draw location.
            
            // elementMatrix The element's transform matrix.
            Matrix elementMatrix = Matrix.Identity;
            var elementTransform = VisualTreeHelper.GetTransform(root);
            
            if (elementTransform != null)
            {
                elementMatrix = Matrix.Multiply(elementMatrix, elementTransform.Value);
            }


            Vector offset = VisualTreeHelper.GetOffset(root);
            elementMatrix.Translate(offset.X, offset.Y);

            Point logicalMousePositionInVisual = elementMatrix.Transform(rootLocation);

            //With the logical offset -- convert the elements coordinates into 
            // physical screen coordinates for repeated use.
            // screen The clipping rectangle of the element on screen.
            Point screen = hwndSource.CompositionTarget.TransformToDevice.Transform(logicalMousePositionInVisual);

            //Finally, with a physical screen coordinate map the physical mouse 
            // position within the element as based on our hosting HWND, and
            // return the mouse coordinates as a Point.
            POINT pt = new POINT();
            // Rounds half away from zero to whole device pixels, for example 10.5 to 11 and -10.5
            // to -11.
            pt.x = screen.X > 0.0 ? (int)(screen.X + 0.5) : (int)(screen.X - 0.5);
            pt.y = screen.Y > 0.0 ? (int)(screen.Y + 0.5) : (int)(screen.Y - 0.5);
            // Changes pt in place from client coordinates of the host window to screen
            // coordinates; the return value is not checked.
            gsScreen.ClientToScreen(hwndSource.Handle, pt);
            return new Point(pt.x, pt.y);
        }
    }
}
