/*
 * Positions a small notifier overlay on a parent Canvas at a given Left/Top. Setting Top or Left
 * calls Resized, which re-runs InitializeStyle to write the Canvas.Left/Top values. The layout and
 * style steps act only once ComponentInitialized is true. The constructor stores a
 * half-transparent, two-band gradient as the default element background. Value changes and clicks
 * go out through two events raised by protected virtual methods, and the empty virtual hooks are
 * left for subclasses to fill.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Threading;

namespace pellaVo.WPF
{
    public class gsNotifierBase : gsBaseComponents
    {
        protected double top;
        protected double left;
        protected object parent;
        protected object parentWindow;
        protected bool enabled;
        /// <summary>
        /// Starts true to match the control's default Visible state, so the Visible setter acts
        /// only on a real change.
        /// </summary>
        protected bool visible = true;

        /// <summary>
        /// An empty action for Refresh: it does nothing itself, and dispatching it only makes
        /// queued dispatcher work run first.
        /// </summary>
        private System.Action EmptyDelegate = delegate() { };

        #region PROPERTIES
        public double Top
        {
            get { return top; }
            set
            {
                top = value;
                Resized();
            }
        }
        public double Left
        {
            get { return left; }
            set
            {
                left = value;
                Resized();
            }
        }
        public Object Parent
        {
            get { return parent; }
            set
            {
                parent = value;
                ParentChanged();
            }
        }
        public Object ParentWindow
        {
            get { return parentWindow; }
            set
            {
                parentWindow = value;
            }
        }
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                OtherPropertiesChanged();
            }
        }
        public bool Visible
        {
            get { return visible; }
            set
            {
                // Compares only the stored flag, not the current Visibility, and runs
                // OtherPropertiesChanged only when the flag actually flips. Hidden keeps the
                // control's layout space, unlike Collapsed.
                if (visible != value)
                {
                    visible = value;
                    if (visible)
                    {
                        this.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        this.Visibility = Visibility.Hidden;

                    }
                    OtherPropertiesChanged();
                }
            }
        }
        public gsNotifierBase()
        {
            // The control's own Background stays transparent, and the gradient below is kept apart
            // in elementBackground.
            this.Background = new SolidColorBrush(Colors.Transparent);
            LinearGradientBrush lgb = new LinearGradientBrush();
            lgb.StartPoint = new Point { X = 0, Y = 0 };
            lgb.EndPoint = new Point { X = 0, Y = 1 };
            // This is a vertical gradient: dark gray over the top 29 percent, a sharp change
            // between 0.29 and 0.31, then black to the bottom, which gives two bands.
            lgb.GradientStops.Add(new GradientStop(Colors.DarkGray, 0.00));
            lgb.GradientStops.Add(new GradientStop(Colors.DarkGray, 0.29));
            lgb.GradientStops.Add(new GradientStop(Colors.Black, 0.31));
            lgb.GradientStops.Add(new GradientStop(Colors.Black, 1));
            this.elementBackground = lgb;
            // The opacity is set on the brush instance itself, so a subclass that assigns a new
            // elementBackground does not keep this half-strength setting.
            this.elementBackground.Opacity = 0.5;

        }
        #endregion


        #region METODOS PRINCIPALES

        protected override void InitializeLayout()
        {
            if (ComponentInitialized)
            {
                base.InitializeLayout();
                // Adds this notifier to Parent when Parent is a Canvas. If Parent is null or not a
                // Canvas, or the element is added a second time, the call throws and the exception
                // is ignored, which leaves the notifier out of the tree.
                try
                {
                    ((Canvas)this.Parent).Children.Add(this);
                }
                catch
                {

                }
            }

        }
        protected override void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                base.InitializeStyle();
                try
                {
                    // Writes Canvas.Left/Top from Left and Top. Any exception is swallowed, so a
                    // failed pass leaves the previous position.
                    PosicionaLeftTop(this, Left, Top);
                }
                catch
                {

                }
            }



        }
        public void Refresh()
        {
            // Invoking an empty delegate synchronously at Render priority makes the dispatcher
            // first process work queued at that priority or above, so pending layout and render
            // updates are done before this returns.
            this.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);
        }
        #endregion


        #region MANEJOS DE EVENTOS DEL COMPONENTE CONTENIDO
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            // The base handler runs first. The border then takes the actual rendered size rather
            // than any set value, so it also follows resizing driven by layout.
            base.OnRenderSizeChanged(sizeInfo);
            //Al cambiar de tamaño hay que redimensionar el borde contenedor
            _ContentBorder.Width = sizeInfo.NewSize.Width;
            _ContentBorder.Height = sizeInfo.NewSize.Height;
        }

        #endregion

        #region DELEGADOS PUBLICOS
        public delegate void NotifierValueChangedHandler(object sender, object newvalue);
        public event NotifierValueChangedHandler OnNotifierValueChanged;
        /// <summary>
        /// Handlers get this control as sender and always get null as the new value, so they must
        /// read any state from the sender.
        /// </summary>
        protected virtual void ControlValueChanged()
        {
            if (OnNotifierValueChanged != null)
            {
                OnNotifierValueChanged(this, null);
            }
        }

        public delegate void NotifierClickHandler(object sender);
        public event NotifierClickHandler OnNotifierClick;
        protected virtual void NotifierClick()
        {
            if (OnNotifierClick != null)
            {
                OnNotifierClick(this);
            }
        }
        #endregion

        #region VIRTUAL & PRIVATE METHODS

        protected virtual void InternalCreateComponent()
        {
        }

        protected virtual void ParentChanged()
        {

        }
        /// <summary>
        /// Changes to Top and Left come here. Re-running InitializeStyle moves the control, and
        /// before initialization it does nothing.
        /// </summary>
        protected virtual void Resized()
        {
            InitializeStyle();
        }
        protected virtual void OtherPropertiesChanged()
        {

        }

        protected virtual void BindingInfoChanged()
        {

        }

        /// <summary>
        /// Runs the DestroyComponent hook, which is empty here, so subclasses can release what they
        /// created.
        /// </summary>
        public void Dispose()
        {
            DestroyComponent();
        }
        protected virtual void DestroyComponent()
        {
        }
        #endregion

        #region MÉTODOS DE POSICIONARIO
        /// <summary>
        /// These attached values take effect only when the element's layout parent is a Canvas.
        /// </summary>
        protected void PosicionaLeftTop(Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(Canvas.LeftProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }
        /// <summary>
        /// Anchors by the right edge. Canvas uses Right only when Left is unset, so an element that
        /// already has a Left keeps it.
        /// </summary>
        protected void PosicionaRightTop(Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(Canvas.RightProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }
        #endregion

    }
}
