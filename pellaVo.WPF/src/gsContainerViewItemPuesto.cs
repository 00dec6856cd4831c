/*
 * Draws a WPF container item whose decoration is a Viewbox parsed from XAML, looked up by
 * DecoratorName through GetPuestoByName. Setting DecoratorName reloads the decoration:
 * InitializeResource swaps the old Viewbox on _ContentCanvas for a new one. It then sizes either
 * the item, when both item dimensions are zero, or the Viewbox, to fit inside the border. Layout
 * and style work runs only once ComponentInitialized is true. Dispose releases the hold timer and
 * drops references to the child elements, once per instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Media;
using System.Windows.Controls;

namespace pellaVo.WPF
{
    internal class gsContainerViewItemPuesto : gsContainerViewItem
    {
        #region Properties

        /// <summary>
        /// Backing value for DecoratorName, read by every lookup in InitializeResource and
        /// SetInitialSize.
        /// </summary>
        protected string decoratorName;

        /// <summary>
        /// Set at the end of Dispose(bool) so later calls, including the finalizer, do nothing.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Property identifying the DecoratorName
        /// </summary>
        public string DecoratorName
        {
            get { return decoratorName; }

            set
            {
                // The name must be stored before InitializeResource runs, because the lookup there
                // reads DecoratorName.
                this.decoratorName = value;
                this.InitializeResource();
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// gsContainerViewItemPuesto constructor
        /// </summary>
        public gsContainerViewItemPuesto()
        {
        }

        #endregion

        #region Initialize Component

        /// <remarks>
        /// Called from base constructor.
        /// </remarks>
        protected override void InitializeLayout()
        {
            if (this.ComponentInitialized)
            {
                base.InitializeLayout();
            }
        }

        /// <remarks>
        /// Called from base constructor.
        /// </remarks>
        protected override void InitializeStyle()
        {
            if (this.ComponentInitialized)
            {
                base.InitializeStyle();

                // Overrides any background the base style set for the inner canvas, so only the
                // loaded decoration shows.
                _ContentCanvasInside.Background = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
            }
        }

        /// <remarks>
        /// Called from base constructor.
        /// </remarks>
        protected override void InitializeResource()
        {
            // Base resources are set up first; the steps below then replace the decoration on the
            // canvas it uses.
            base.InitializeResource();


            // Any failure below is swallowed, leaving the item without a decoration or with its
            // previous size.
            try
            {
                try
                {
                    // Removing the previous Viewbox keeps repeated name changes from stacking
                    // several decorations on the canvas. Its own catch lets loading go on even if
                    // removal fails.
                    if (_ContentCanvas.Children.IndexOf(_ContentViewBox) >= 0)
                        _ContentCanvas.Children.Remove(_ContentViewBox);
                }
                catch { }
                

                System.Windows.Markup.XamlReader reader = new System.Windows.Markup.XamlReader();
                // The parsed root is cast to Viewbox, so XAML with any other root throws and lands
                // in the outer catch.
                this._ContentViewBox = (Viewbox)reader.LoadAsync(gsContainerViewItem.GetPuestoByName(DecoratorName).RetrieveImage());
                this._ContentViewBox.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                this._ContentViewBox.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
                // Fill stretches to both dimensions and ignores the aspect ratio of the shape.
                this._ContentViewBox.Stretch = System.Windows.Media.Stretch.Fill;

                _ContentCanvas.Children.Add(this._ContentViewBox);


                // For a new item the size comes from the record plus the border on both sides. For
                // example, a width of 40 with a left border of 2 gives an ItemWidth of 44.
                if (this.ItemHeight == 0 && this.ItemWidth == 0)
                {
                    this.ItemWidth = Convert.ToDouble(gsContainerViewItem.GetPuestoByName(DecoratorName).Width) + this.ElementBorderThickness.Left * 2;
                    this.ItemHeight = Convert.ToDouble(gsContainerViewItem.GetPuestoByName(DecoratorName).Height) + this.ElementBorderThickness.Top * 2;
                }
                else
                {
                    // For an item that already has a size, the Viewbox fills it minus the border
                    // on both sides. For example, a Width of 100 with a left border of 5 gives 90.
                    this._ContentViewBox.Width = this.Width - this.ElementBorderThickness.Left * 2;
                    this._ContentViewBox.Height = this.Height - this.ElementBorderThickness.Top * 2;
                }
            }
            catch{}
        }

        #endregion

        #region Methods

        /// <summary>
        /// Set the size of the component item allowing to defint the bounding rectangle 
        /// of the decorative object.
        /// </summary>
        public void SetInitialSize()
        {
            // Sets Width and Height directly rather than ItemWidth and ItemHeight, using the same
            // record-plus-border arithmetic.
            this.Width = Convert.ToDouble(gsContainerViewItem.GetPuestoByName(DecoratorName).Width) + this.ElementBorderThickness.Left * 2;
            this.Height = Convert.ToDouble(gsContainerViewItem.GetPuestoByName(DecoratorName).Height) + this.ElementBorderThickness.Top * 2;
        }

        #endregion


        #region Dispose

        /// <summary>
        /// Disposes the object.
        /// </summary>
        public void Dispose()
        {
            // Disposes explicitly, then tells the GC that the finalizer need not run.
            Dispose(true);

            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the object.
        /// </summary>
        ~gsContainerViewItemPuesto()
        {
            // Runs only when Dispose was never called, because Dispose suppresses finalization.
            Dispose(false);
        }

        /// <summary>
        /// Disposes the resources used by <see cref="gsContainerViewItemPuesto"/>.
        /// </summary>
        /// <param name="disposing">A boolean value indicating whether the method
        /// has been called directly or indirectly by a user's code.</param>
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                try
                {
                    if (holdTimer != null)
                    {
                        // The timer is disposed and cleared, and the catch keeps a failure here
                        // from stopping the reference clearing below.
                        holdTimer.Dispose();
                        holdTimer = null;
                    }
                }
                catch { ;}

                _ContentCanvas = null;
                _ContentCanvasInside = null;
                // Replaces the expander array with eight empty slots rather than leaving it null.
                _ContentExpanders = new Viewbox[8];
                _ContentCanvasAddon = null;
                _ContentButtonDelete = null;
                _ContentPuesto = null;
                _ContentCanvasOptions = null;
                _ContentButtonCreate = null;
                _ContentButtonDescartar = null;
                _ContentButtonRecover = null;
                _ContentButtonMove = null;
                _ContentButtonProforma = null;
                _ContentButtonDesbloquear = null;
                _ContentCanvasInfo = null;
                _ContentBorderEstado = null;
                
                for (int i = 0; i < 8; i++)
                    _ContentExpanders[i] = null;

                if (_ContentViewBox != null)
                {
                    try { _ContentViewBox = null; }catch{}
                }


                this.disposed = true;
            }
        }

        #endregion

    }
}
