/*
 * Holds the position, size, caption, state, styling and data-binding settings shared by the edit
 * wrappers, and turns each property change into a call to one of a few virtual hooks
 * (ParentChanged, Resized, OtherPropertiesChanged, BindingChanged, SetCaption) that derived
 * classes override to push the value onto their own visual control. It also ties a gsEditor to the
 * wrapper: LinkEditor subscribes the editor's get and set events to GetCurrentValue and
 * SetCurrentValue and forwards OnCurrentValueChanged to the editor, and Dispose runs
 * DestroyComponent to remove those same subscriptions. Derived classes expose their control
 * through GetVisualObject, which returns null at this level.
 */
using System;
using System.Windows;
using System.Windows.Media;
using pellaVo.Persistence;
using System.Collections.Generic;

namespace pellaVo.Abstract
{
    public class gsAbstractEditBaseControl
    {
        //Properties
        object parent;
        object parentWindow;

        /// <summary>
        /// top and left mirror location.Y and location.X, and width and height mirror size; every
        /// setter of either form writes both sides, so the pairs never drift apart.
        /// </summary>
        double top;
        double left;
        double width;
        double height;
        string caption;
        bool required;
        bool onlyRead;
        /// <summary>
        /// enabled and visible start true and the font size starts at 14; the brushes, thicknesses
        /// and corner radius keep their type defaults until assigned.
        /// </summary>
        bool enabled=true;
        bool visible=true;

        gsEditor editor;
        object dataSource;
        object abstractBinding;
        
        Size size;        
        Point location;
        protected double elementFontSize=14;

        protected Brush elementBackground;
        protected Brush elementBorderBrush;
        protected Thickness elementBorderThickness;
        protected CornerRadius elementBorderCornerRadius;
        protected Thickness elementBorderPadding;
        protected Brush elementFontColor;
        protected string iD = "";
        protected List<gsSubscriptorFieldMap> ValuesCollection;

        //Events
        public event EventHandler RefreshComponent;
        public event CurrentValueChangedHandler OnCurrentValueChanged;

        //Delegades and others events
        public delegate void CurrentValueChangedHandler(object sender, object value);
        public delegate void BindingValueChangedHandler(object sender,List<gsSubscriptorFieldMap> valuesCollection);
        public event BindingValueChangedHandler OnBindingValueChanged;

        //Building methods
        public gsAbstractEditBaseControl(){}

        /// <summary>
        /// Assigning through the Parent property runs ParentChanged; because the base constructor
        /// runs first, a derived override of that hook executes before the derived constructor's
        /// own body.
        /// </summary>
        public gsAbstractEditBaseControl(object theParent)
        {
            Parent=theParent;
        }        

        //Handlers
        public void AbstractRefreshComponent(object sender, EventArgs e)
        {
            // Passes sender and arguments through unchanged, so this method can be attached to
            // another source's event to re-raise it as RefreshComponent.
            if (RefreshComponent != null)
                RefreshComponent(sender,e);
        } 

        //Events
        protected virtual void field_OnFieldValueChanged(object sender)
        {
        }

        //Properties
        public object Parent
        {
            get { return parent; }
            set
            {
                parent = value;
                ParentChanged();
            }
        }

        public object ParentWindow
        {
            get { return parentWindow; }
            set
            {
                parentWindow = value;
            }
        }

        public double Top
        { 
            get{return top;}
            set
            {
                top=value;
                location.Y=top;
                Resized();
            }
        }

        public double Left
        { 
            get{return left;}
            set
            {
                left=value;
                location.X=left;
                Resized();
            }
        }

        public double Width
        {
            get { return width; }
            set
            {
                // Width = 100 stores 100 in width and in size.Width, then calls Resized once;
                // setting Width and Height one after the other therefore calls Resized twice,
                // while assigning Size does it in one call.
                width = value;
                size.Width=Width;
                Resized();
            }
        }

        public double Height
        {
            get { return height; }
            set
            {
                height = value;
                size.Height=Height;
                Resized();
            }
        }

        public string Caption
        {
            get { return caption; }
            set
            {
                caption = value;
                SetCaption();
            }
        }

        /// <summary>
        /// Unlike the other settable properties, Required calls no hook, so a value set after the
        /// visual control is built is not passed on by this class.
        /// </summary>
        public bool Required
        {
            get { return required; }
            set { required = value; }
        }

        public bool OnlyRead
        {
            get { return onlyRead; }
            set 
            { 
                onlyRead = value;
                OtherPropertiesChanged();
            }
        }

        public gsEditor Editor
        {
            get { return editor; }
            set { editor = value; }
        }

        public object DataSource
        {
            get { return dataSource; }
            set 
            {
                // object != compares references, so BindingChanged runs only when a different
                // instance is assigned; two separately boxed equal values still count as a change.
                if (dataSource != value)
                {
                    dataSource = value;
                    BindingChanged();
                }
            }
        }

        public object AbstractBinding
        {
            get { return abstractBinding; }
            set { abstractBinding = value; }
        }

        public Size Size
        {
            get { return size; }
            set 
            { 
                // Writes the backing fields directly instead of going through Width and Height, so
                // Resized runs once rather than three times.
                size = value;
                width = size.Width;
                height = size.Height;
                Resized();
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

        public Point Location
        {
            get { return location; }
            set 
            { 
                // Same pattern as Size: top and left are written directly so one Resized call
                // covers the whole move.
                location = value;
                top = location.Y;
                left = location.X;
                Resized();
            }
        }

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
            get { return elementFontSize; }
            set 
            { 
                elementFontSize = value;
                OtherPropertiesChanged();
            }
        }

        public Brush ElementBackground
        {
            get { return elementBackground; }
            set 
            { 
                elementBackground = value;
                OtherPropertiesChanged();
            }
        }

        public Brush ElementBorderBrush
        {
            get { return elementBorderBrush; }
            set 
            { 
                elementBorderBrush = value;
                OtherPropertiesChanged();
            }
        }

        public Thickness ElementBorderThickness
        {
            get { return elementBorderThickness; }
            set 
            { 
                elementBorderThickness = value;
                OtherPropertiesChanged();
            }
        }

        public CornerRadius ElementBorderCornerRadius
        {
            get { return elementBorderCornerRadius; }
            set 
            { 
                elementBorderCornerRadius = value;
                OtherPropertiesChanged();
            }
        }

        public Thickness ElementBorderPadding
        {
            get { return elementBorderPadding; }
            set 
            { 
                elementBorderPadding = value;
                OtherPropertiesChanged();
            }
        }

        public Brush ElementFontColor
        {
            get { return elementFontColor; }
            set 
            { 
                elementFontColor = value;
                OtherPropertiesChanged();
            }
        }

        public string ID
        {
            get { return iD; }
            set
            {
                iD = value;
            }
        }

        //Special Methods
        protected virtual void ParentChanged(){}

        protected virtual void Resized(){}

        protected virtual void OtherPropertiesChanged() { }

        protected virtual void BindingChanged(){}

        /// <summary>
        /// Disposal is only the unhooking done in DestroyComponent and its overrides.
        /// </summary>
        public void Dispose()
        {
            DestroyComponent();
        }

        protected virtual void DestroyComponent()
        {
            // Removes the three handlers LinkEditor adds; Editor must still refer to the editor
            // that was linked, otherwise that editor keeps its subscriptions.
            if (Editor != null)
            {
                OnCurrentValueChanged -= Editor.CurrentValueChanged;

                Editor.OnGetCurrentValue -= GetCurrentValue;
                Editor.OnSetCurrentValue -= SetCurrentValue;
            }
        }

        public virtual void SetCaption()
        {

        }

        /// <summary>
        /// Derived classes call this to report a new value; once LinkEditor has run, the event
        /// reaches Editor.CurrentValueChanged.
        /// </summary>
        protected void CurrentValueChanged(object sender, object value)
        {
            if (OnCurrentValueChanged != null)
                OnCurrentValueChanged(sender, value);
        }

        /// <summary>
        /// Answers the editor's OnGetCurrentValue after LinkEditor; derived classes that do not
        /// override it give the editor null.
        /// </summary>
        public virtual object GetCurrentValue()
        {
            return null;
        }

        public virtual void SetCurrentValue(object value)
        {

        }

        public void LinkEditor()
        {
            if (Editor != null)
            {
                // Each call adds the handlers again, so linking twice makes the editor receive
                // every value change twice until DestroyComponent removes one set.
                OnCurrentValueChanged += Editor.CurrentValueChanged;

                Editor.OnGetCurrentValue += GetCurrentValue;
                Editor.OnSetCurrentValue += SetCurrentValue;
            }
        }

        public void BindingValueChanged(List<gsSubscriptorFieldMap> valuesCollection)
        {
            // Raised with this wrapper as sender and the caller's list passed along as is.
            if (OnBindingValueChanged != null)
                OnBindingValueChanged(this,valuesCollection);
        }

        public void RefreshDatabase(object sender)
        {
            // A direct cast: an AbstractBinding of any type other than gsAbstractBinding throws
            // InvalidCastException here.
            if (AbstractBinding!=null)
                ((gsAbstractBinding)AbstractBinding).MustRefreshData();
        }

        public virtual object GetVisualObject()
        {
            return null;
        }
    }
}
