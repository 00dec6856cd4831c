/*
 * Holds the position, size, parent and display state of a notifier and reports changes to
 * subclasses through virtual hooks. gsAbstractNotifierVersion wraps a gsNotifierVersion that shows
 * a version text. It copies the stored geometry and parent into the wrapped control once, in
 * CreateComponent, relays the control's clicks through OnAbstractButtonClick and passes strings to
 * it through SetValue. Dispose reaches the wrapped control through the DestroyComponent hook.
 */
using System;

using pellaVo.WPF;
using System.Windows.Data;

namespace pellaVo.Abstract
{
    public class gsAbstractNotifierBase
    {
        #region definições

        #region properties

        private object parent;
        /// <summary>
        /// Setting Parent calls ParentChanged even when the value is unchanged; ParentWindow and
        /// Caption below call no hook.
        /// </summary>
        public object Parent
        {
            get { return this.parent; }
            set
            {
                this.parent = value;
                ParentChanged();
            }
        }

        private object parentWindow;
        public object ParentWindow
        {
            get { return this.parentWindow; }
            set
            {
                this.parentWindow = value;
            }
        }

        private double top;
        /// <summary>
        /// Top, Left, Width and Height each call Resized on every set, so assigning all four runs
        /// the hook four times.
        /// </summary>
        public double Top
        {
            get { return this.top; }
            set
            {
                this.top = value;
                Resized();
            }
        }

        private double left;
        public double Left
        {
            get { return this.left; }
            set
            {
                this.left = value;
                Resized();
            }
        }

        private double width;
        public double Width
        {
            get { return this.width; }
            set
            {
                this.width = value;
                Resized();
            }
        }

        private double height;
        public double Height
        {
            get { return this.height; }
            set
            {
                this.height = value;
                Resized();
            }
        }

        private string caption;
        public string Caption
        {
            get { return this.caption; }
            set
            {
                this.caption = value;
            }
        }

        private bool enabled = true;

        /// <summary>
        /// Enabled and Visible call OtherPropertiesChanged on every set, while ElementFontSize
        /// below calls it only when the value actually differs.
        /// </summary>
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                OtherPropertiesChanged();
            }
        }

        private bool visible = true;
        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                OtherPropertiesChanged();
            }
        }

        public double ElementFontSize
        {
            get { return this.elementFontSize; }
            set
            {
                if (this.elementFontSize != value)
                {
                    this.elementFontSize = value;
                    OtherPropertiesChanged();
                }
            }
        }

        #endregion

        #region custom events

        public event EventHandler RefreshComponent;
        /// <summary>
        /// Raises RefreshComponent with the caller's sender and arguments; nothing happens when no
        /// handler is attached.
        /// </summary>
        public void AbstractRefreshComponent(object sender, EventArgs e)
        {
            if (RefreshComponent != null)
                RefreshComponent(sender, e);
        }

        #endregion

        #endregion

        public gsAbstractNotifierBase()
        {
        }

        /// <summary>
        /// Parent is set through its property, so ParentChanged runs from the base constructor,
        /// before any subclass constructor body has run.
        /// </summary>
        public gsAbstractNotifierBase(object theParent)
            : this()
        {
            this.Parent = theParent;
        }

        protected virtual void ParentChanged()
        {
        }

        protected virtual void Resized()
        {
        }

        protected virtual void OtherPropertiesChanged()
        {
        }

        /// <summary>
        /// Font size starts at 14 until ElementFontSize is assigned.
        /// </summary>
        protected double elementFontSize = 14;
        
        #region métodos de IDisposable

        /// <summary>
        /// Teardown is left to DestroyComponent overrides.
        /// </summary>
        public void Dispose()
        {
            DestroyComponent();
        }

        protected virtual void DestroyComponent()
        {
        }

        #endregion
    }

    public class gsAbstractNotifierVersion : gsAbstractNotifierBase
    {
        #region definições    
        
        #region components

        gsNotifierVersion gsNDT;

        #endregion

        #region custom events

        public delegate void AbstractEditButtonClickHandler(object sender);
        public event AbstractEditButtonClickHandler OnAbstractButtonClick;

        #endregion

        #endregion

        public gsAbstractNotifierVersion()
        {
        }

        public gsAbstractNotifierVersion(object theParent)
            : base(theParent)
        {
        }

        /// <summary>
        /// Geometry and Parent are copied only here; gsAbstractNotifierVersion does not override
        /// Resized or ParentChanged, so later changes to them do not reach gsNDT. The click handler
        /// is attached after EndInit.
        /// </summary>
        public void CreateComponent()
        {
            gsNDT = new gsNotifierVersion();

            gsNDT.BeginInit();

            gsNDT.Left = this.Left;
            gsNDT.Top = this.Top;
            gsNDT.Width = this.Width;
            gsNDT.Height = this.Height;
            gsNDT.Parent = this.Parent;

            gsNDT.EndInit();

            gsNDT.OnNotifierClick += new gsNotifierBase.NotifierClickHandler(gsNDT_OnNotifierClick);
        }

        /// <summary>
        /// Forwards the inner control's sender unchanged to OnAbstractButtonClick subscribers.
        /// </summary>
        private void gsNDT_OnNotifierClick(object sender)
        {
            if (OnAbstractButtonClick != null)
                OnAbstractButtonClick(sender);
        }

        #region métodos de IDisposable

        /// <summary>
        /// gsNDT is null until CreateComponent runs, hence the check before disposing it.
        /// </summary>
        protected override void DestroyComponent()
        {
            base.DestroyComponent();

            if (gsNDT != null)
                gsNDT.Dispose();
        }

        #endregion


        #region manipulation de Binding

        private void gsTE_OnControlValueChanged(object sender, object newvalue)
        {
        }

        #endregion

        /// <summary>
        /// Requires CreateComponent to have run first, since gsNDT is dereferenced without a null
        /// check.
        /// </summary>
        public void SetValue(string version)
        {
            gsNDT.RefreshVersionProcedure(version);
        }
    }
}
