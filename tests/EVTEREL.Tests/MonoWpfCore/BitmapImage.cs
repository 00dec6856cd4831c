// Stands in, for the test runs under Mono only (Mono has no WPF), for WPF's PresentationCore: an empty BitmapImage,
// only so that cCore, which keeps its backgrounds in BitmapImage fields, can be loaded. No image is made.
// Copied beside the tests; on Windows the real PresentationCore is used.
[assembly: System.Reflection.AssemblyVersion("4.0.0.0")]

namespace System.Windows.Media.Imaging
{
    public class BitmapImage
    {
    }
}
