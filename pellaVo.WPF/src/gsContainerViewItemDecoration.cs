/*
 * Shows a decoration image, chosen by decorator name, inside a container view item. Setting
 * DecoratorName reloads the image. The old Viewbox is taken off the content canvas. A new Viewbox
 * is parsed from the stream returned by GetPuestoByName(...).RetrieveImage(), stretched to fill,
 * and added. Layout and style steps run only once the component is initialized. Sizes come from
 * the looked-up entry plus twice the border thickness.
 */
namespace pellaVo.WPF
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Xml.Serialization;

    class gsContainerViewItemDecoration : gsContainerViewItem
    {
        protected string decoratorName;

        public string DecoratorName
        {
            get { return decoratorName; }
            // Each assignment rebuilds the decoration for the new name through InitializeResource.
            set { decoratorName = value; InitializeResource(); }
        }

        public gsContainerViewItemDecoration() :
            base()
        {
        }

        protected override void InitializeLayout()
        {
            if (ComponentInitialized)
            {
                base.InitializeLayout();
            }
        }

        protected override void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                base.InitializeStyle();
                // A transparent inner canvas puts no fill behind the decoration image.
                this._ContentCanvasInside.Background = new SolidColorBrush(Colors.Transparent);
            }
        }

        protected override void InitializeResource()
        {
            base.InitializeResource();
            // Any failure in the block is swallowed, such as a name that GetPuestoByName cannot
            // resolve or an image that does not parse. The item is then left without a decoration.
            try
            {
                try
                {
                    // The old Viewbox is removed first so that repeated DecoratorName assignments
                    // do not stack several images on the canvas.
                    if (this._ContentCanvas.Children.IndexOf(this._ContentViewBox) >= 0)
                        this._ContentCanvas.Children.Remove(this._ContentViewBox);
                }
                catch { }
                System.Windows.Markup.XamlReader XReader = new System.Windows.Markup.XamlReader();
                this._ContentViewBox = (Viewbox)XReader.LoadAsync(gsContainerViewItem.GetPuestoByName(this.DecoratorName).RetrieveImage());
                this._ContentViewBox.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                this._ContentViewBox.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
                this._ContentViewBox.Stretch = System.Windows.Media.Stretch.Fill;
                this._ContentCanvas.Children.Add(this._ContentViewBox);
                // Only an item with no size yet takes its size from the entry. For example, entry
                // width 100 with left border 2 gives ItemWidth 100 + 2*2 = 104. Otherwise the
                // Viewbox is shrunk by twice the border so it fits inside it.
                if (this.ItemHeight == 0 && this.ItemWidth == 0)
                {
                    ItemWidth = Convert.ToDouble(gsContainerViewItem.GetPuestoByName(this.DecoratorName).Width) + this.ElementBorderThickness.Left * 2;
                    ItemHeight = Convert.ToDouble(gsContainerViewItem.GetPuestoByName(this.DecoratorName).Height) + this.ElementBorderThickness.Top * 2;
                }
                else
                {
                    this._ContentViewBox.Width = this.Width - this.ElementBorderThickness.Left * 2;
                    this._ContentViewBox.Height = this.Height - this.ElementBorderThickness.Top * 2;
                }
            }
            catch { }
        }

        /// <summary>
        /// Sets Width and Height, not ItemWidth and ItemHeight, from the entry plus twice the
        /// border. There is no try/catch, so any exception from the lookup reaches the caller.
        /// </summary>
        public void SetInitialSize()
        {
            this.Width = Convert.ToDouble(gsContainerViewItem.GetPuestoByName(this.DecoratorName).Width) + this.ElementBorderThickness.Left * 2;
            this.Height = Convert.ToDouble(gsContainerViewItem.GetPuestoByName(this.DecoratorName).Height) + this.ElementBorderThickness.Top * 2;
        }
    }
}
