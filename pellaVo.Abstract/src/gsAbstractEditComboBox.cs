/*
 * Wraps a gsEditComboBox so scripts can edit a value chosen from a list. Properties set on this
 * wrapper are copied into the inner control when CreateComponent runs. After that,
 * BindingInfoChanged pushes the three list-binding properties straight through, and
 * OtherPropertiesChanged pushes Enabled, OnlyRead and Visible. Value changes raised by the inner
 * control come back through gsTE_OnControlValueChanged to the base CurrentValueChanged.
 */
using System.Windows.Controls;//Combobox
using pellaVo.WPF;

namespace pellaVo.Abstract
{
    public class gsAbstractEditComboBox : gsAbstractEditBaseControl
    {
        /// <summary>
        /// List source, path and key are kept here as well, so values set before CreateComponent
        /// are not lost and can be copied when gsLB is built.
        /// </summary>
        protected object dataSourceList;
        protected string dataSourceListPath;
        protected string dataSourceListKey;
       
        public object DataSourceList
        {
            get
            {
                return dataSourceList;
            }
            set
            {
                dataSourceList = value;
                BindingInfoChanged();
            }
        }

        public string DataSourceListPath
        {
            get
            {
                return dataSourceListPath;
            }
            set
            {
                dataSourceListPath = value;
                 BindingInfoChanged();
            }
        }
        
          public string DataSourceListKey
        {
            get
            {
                return dataSourceListKey;
            }
            set
            {
                dataSourceListKey = value;
                BindingInfoChanged();
            }
        }
       
        /// <summary>
        /// Null until CreateComponent runs; the value accessors below dereference it without a
        /// check, so they need CreateComponent first.
        /// </summary>
        public gsEditComboBox gsLB;

        public gsAbstractEditComboBox()
            : base()
        {
        }

        public gsAbstractEditComboBox(object theParent)
            : base(theParent)
        {
        }

      
      
        public void CreateComponent()
        {
            gsLB = new gsEditComboBox();
            gsLB.BeginInit();
            gsLB.Caption = this.Caption;
            gsLB.Left = this.Left;
            gsLB.Top = this.Top;
            gsLB.Width = this.Width;
            gsLB.Height = this.Height;
            gsLB.OnlyRead = this.OnlyRead;
            gsLB.Required = this.Required;
            gsLB.Parent = this.Parent;
            gsLB.Editor = this.Editor;
            gsLB.DataSource = this.DataSource;
            gsLB.DataSourceList = dataSourceList;
            gsLB.DataSourceListKey = dataSourceListKey;
            gsLB.DataSourceListPath = dataSourceListPath;

            gsLB.EndInit();

            // Attached before gsLB.CreateComponent, so a value change the inner control raises
            // while building itself is already forwarded.
            gsLB.OnControlValueChanged += new gsEditBaseControl.ControlValueChangedHandler(gsTE_OnControlValueChanged);

            gsLB.CreateComponent();
            LinkEditor();
          
            SetInitialValue();
        }

        /// <summary>
        /// Runs the base teardown first, then disposes gsLB only if CreateComponent created it.
        /// </summary>
        protected override void DestroyComponent()
        {
            base.DestroyComponent();

            if (gsLB != null)
            {
                gsLB.Dispose();
            }
        }

        public void gsTE_OnControlValueChanged(object sender, object newvalue)
        {
            CurrentValueChanged(sender, newvalue);
        }

        /// <summary>
        /// Reads from gsLB rather than from a stored value, so it reflects what is currently picked
        /// in the control.
        /// </summary>
        public override object GetCurrentValue()
        {
            return gsLB.GetCurrentValue();    
        }

        public override void SetCurrentValue(object value)
        {
          
            gsLB.SetCurrentValue(value);
        }
        
        private void SetInitialValue()
        {
        }

        protected override void field_OnFieldValueChanged(object sender)
        {
        }

        /// <summary>
        /// Does nothing before CreateComponent, because the setters store the value and
        /// CreateComponent copies it later; afterwards each setter resends all three settings, not
        /// just the one that changed.
        /// </summary>
        protected void BindingInfoChanged()
        {
            if (gsLB != null)
            {
                gsLB.DataSourceListKey = dataSourceListKey;
                gsLB.DataSourceListPath = dataSourceListPath;
                gsLB.DataSourceList = dataSourceList;
            }
        }

        protected override void OtherPropertiesChanged()
        {
            // Unlike the text and date-range wrappers, this calls the base first, then adds
            // Enabled, OnlyRead and Visible.
            base.OtherPropertiesChanged();
            if (gsLB != null)
            {
                gsLB.IsEnabled = this.Enabled;
                gsLB.OnlyRead = this.OnlyRead;
                gsLB.Visible = this.Visible;
            }
        }

        public override object GetVisualObject()
        {
            return gsLB;
        }
    }
  }
