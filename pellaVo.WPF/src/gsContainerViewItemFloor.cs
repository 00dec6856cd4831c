/*
 * Displays a floor view by loading a XAML drawing, taken from the first entry of the persistence
 * layer's Puestos collection, into a Viewbox that fills the content canvas. Once the component is
 * initialized, the inner canvas is painted white.
 */
namespace pellaVo.WPF {
    using pellaVo.Persistence;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using System.Windows.Media;

    public class gsContainerViewItemFloor : gsContainerViewItem {
        public gsContainerViewItemFloor() {
        }

        protected override void InitializeLayout() {
            if (base.ComponentInitialized) {
                base.InitializeLayout();
            }
        }

        protected override void InitializeStyle() {
            if (base.ComponentInitialized) {
                base.InitializeStyle();
                base._ContentCanvasInside.Background = new SolidColorBrush(Colors.White);
            }
        }

        protected override void InitializeResource() {
            base.InitializeResource();
            XamlReader reader = new XamlReader();
            // The cast requires the stored XAML to have a Viewbox as its root, and the index 0
            // requires Puestos to hold at least one entry before resources are initialized.
            base._ContentViewBox = (Viewbox) reader.LoadAsync(pellaVo.Persistence.gsCore.Puestos.Puestos[0].RetrieveImage());
            base._ContentViewBox.HorizontalAlignment = HorizontalAlignment.Stretch;
            base._ContentViewBox.VerticalAlignment = VerticalAlignment.Stretch;
            base._ContentViewBox.Stretch = Stretch.Fill;
            base._ContentCanvas.Children.Add(base._ContentViewBox);
        }
    }
}
