/*
 * A transparent, non-scrolling WPF ScrollViewer base that, once initialization ends, sizes itself
 * to 1024 by 768 and hosts a Canvas as its content; subclasses extend InitializeLayout and place
 * children with the positioning helpers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace EVTEREL
{
    internal class pMaster : ScrollViewer
    {
        protected Canvas _ContentCanvas;

        public Window WindowOwner;
        public Canvas CanvasOwner;

        public pMaster()
        {
            this.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
            this.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            this.Background = new SolidColorBrush(Colors.Transparent);
            this.HorizontalAlignment = HorizontalAlignment.Left;
            this.VerticalAlignment = VerticalAlignment.Top;
        }

        /// <summary>
        /// Layout is built only after base.EndInit, so it runs on BeginInit/EndInit or markup
        /// creation, never from the constructor alone.
        /// </summary>
        public override void EndInit()
        {
            base.EndInit();

            this.InitializeLayout();
        }

        /// <summary>
        /// An override that skips the base call leaves _ContentCanvas null unless it assigns it.
        /// </summary>
        protected virtual void InitializeLayout()
        {
            this.Width = 1024;
            this.Height = 768;

            this._ContentCanvas = new Canvas();
            this.Content = this._ContentCanvas;
        }

        /// <summary>
        /// These attached properties take effect only when the element's parent is a Canvas.
        /// </summary>
        protected void PosicionaLeftTop(Visual Elemento, Double X, Double Y)
        {
            Elemento.SetValue(Canvas.LeftProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }

        /// <summary>
        /// Right is an inset from the canvas's right edge: an X of 10 puts the element's right side
        /// 10 units inside it.
        /// </summary>
        protected void PosicionaRightTop(Visual Elemento, Double X, Double Y)
        {
            Elemento.SetValue(Canvas.RightProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }
    }
}
