using System;
using System.Windows;

namespace pellaVo.WPF
{
    /// <summary>
    /// Rejilla de botones de alto variable (líneas de ticket, menús): los botones se apilan en una
    /// columna, cada uno con su propio alto, y el scroller avanza botón a botón. Con AutoHeight
    /// avisa del alto total por OnAutoHeight para que el contenedor se ajuste.
    /// </summary>
    public class gsGridViewVariable : gsGridView
    {
        public delegate void AutoHeightHandler(object sender, double VSize);
        public event AutoHeightHandler OnAutoHeight;

        public bool AutoHeight { get; set; }

        private double lastAutoHeight = -1;

        /// <summary>
        /// Se puede llamar más de una vez (gsPopupMenu lo hace en cada InitializeStyle): sólo la
        /// primera construye el borde.
        /// </summary>
        public override void EndInit()
        {
            if (!ComponentInitialized)
                base.EndInit();
            else
                Arrange();
        }

        /// <summary>
        /// El contenedor ya ajustó su tamaño al alto avisado: recoloca sin volver a avisar.
        /// </summary>
        public void Resized(double VSize)
        {
            lastAutoHeight = VSize;
            Arrange();
        }

        protected override int TotalRows()
        {
            return gridItems.Count;
        }

        protected override int VisibleRows()
        {
            double h = double.IsNaN(Height) ? ActualHeight : Height;
            double y = 0;
            int n = 0;
            for (int i = firstRow; i < gridItems.Count; i++)
            {
                y += ItemHeight(gridItems[i]);
                if (y > h) break;
                n++;
            }
            return Math.Max(1, n);
        }

        private static double ItemHeight(gsGridViewItem gi)
        {
            return double.IsNaN(gi.Height) ? gi.ActualHeight : gi.Height;
        }

        public override void ArrangeItems()
        {
            if (freezed || !ComponentInitialized)
                return;
            _ContentCanvas.Width = double.IsNaN(Width) ? ActualWidth : Width;
            _ContentCanvas.Height = double.IsNaN(Height) ? ActualHeight : Height;
            double y = 0;
            for (int i = 0; i < firstRow && i < gridItems.Count; i++)
                y -= ItemHeight(gridItems[i]);
            double total = 0;
            foreach (gsGridViewItem gi in gridItems)
            {
                gi.Visibility = Visibility.Visible;
                PosicionaLeftTop(gi, 0, y);
                y += ItemHeight(gi);
                total += ItemHeight(gi);
            }
            UpdateScroller();
            if (AutoHeight && total != lastAutoHeight)
            {
                lastAutoHeight = total;
                if (OnAutoHeight != null)
                    OnAutoHeight(this, total);
            }
        }

        public override void GotoItem(int position)
        {
            if (position < 0 || position >= gridItems.Count)
                return;
            if (position < firstRow)
                ScrollRows(position - firstRow);
            else
                while (position >= firstRow + VisibleRows() && firstRow < position)
                    ScrollRows(1);
        }
    }
}
