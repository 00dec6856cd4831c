/*
 * Wraps a gsEditText so scripts get a text field. CreateComponent copies fonts, caption, layout,
 * flags, parent, editor and data source into a new control, subscribes to its changes, builds it
 * and links the editor. OtherPropertiesChanged then keeps fonts, caption, layout, read-only,
 * parent, visibility and enabled state in step. Values typed in the control reach the base through
 * CurrentValueChanged.
 */
using pellaVo;
using pellaVo.WPF;
using pellaVo.Persistence;
using System.Windows;
namespace pellaVo.Abstract
{
    public class gsAbstractEditText : gsAbstractEditBaseControl
    {
        private gsEditText gsTE;
        /// <summary>
        /// Starts at 14; the setter stores a new value and, once gsTE exists, passes it on at once,
        /// while equal values are ignored.
        /// </summary>
        protected double editTextFontSize = 14;

        public double EditTextFontSize
        {
            get
            {
                return editTextFontSize;
            }
            set
            {
                if (editTextFontSize != value)
                { editTextFontSize = value; if (gsTE != null) gsTE.EditTextFontSize = editTextFontSize; }
            }
        }

        public gsAbstractEditText()
            : base()
        {
        }

        public gsAbstractEditText(object theParent)
            : base(theParent)
        {
        }


        public void CreateComponent()
        {
            gsTE = new gsEditText();
            gsTE.BeginInit();
            gsTE.ElementFontSize = this.ElementFontSize;
            gsTE.EditTextFontSize = EditTextFontSize;
            gsTE.Caption = this.Caption;
            gsTE.Left = this.Left;
            gsTE.Top = this.Top;
            gsTE.Width = this.Width;
            gsTE.Height = this.Height;
            gsTE.OnlyRead = this.OnlyRead;
            gsTE.Required = this.Required;
            gsTE.Parent = this.Parent;
            gsTE.Editor = this.Editor;
            gsTE.DataSource = this.DataSource;
            gsTE.Visible = this.Visible;

            gsTE.EndInit();

            // Attached before gsTE.CreateComponent, so changes the control raises while building
            // itself are forwarded too.
            gsTE.OnControlValueChanged += new gsEditBaseControl.ControlValueChangedHandler(gsTE_OnControlValueChanged);

            gsTE.CreateComponent();
            LinkEditor();
           
            SetInitialValue();
        }

        /// <summary>
        /// Disposes gsTE after the base teardown, and only if it was created.
        /// </summary>
        protected override void DestroyComponent()
        {
            base.DestroyComponent();

            if (gsTE != null)
            {
                gsTE.Dispose();
            }
        }
       
        private void gsTE_OnControlValueChanged(object sender, object newvalue)
        {
            CurrentValueChanged(sender, newvalue);
        }

        /// <summary>
        /// The current-value and edit-value accessors all go to gsTE without a null check, so
        /// CreateComponent must run first.
        /// </summary>
        public override object GetCurrentValue()
        {
            return gsTE.GetCurrentValue();
        }

        public override void SetCurrentValue(object value)
        {
            gsTE.SetCurrentValue(value);
        }

        private void SetInitialValue()
        {
        }

        protected override void field_OnFieldValueChanged(object sender)
        {
        }

        public void SetEditValue(string value)
        {
            gsTE.SetEditValue(value);
        }

        public string GetEditValue()
        {
            return gsTE.GetEditValue();
        }

        /// <summary>
        /// Required, Editor and DataSource are set only in CreateComponent and are not resent here;
        /// nothing happens before gsTE exists.
        /// </summary>
        protected override void OtherPropertiesChanged()
        {
            if (gsTE != null)
            {
                gsTE.ElementFontSize = this.ElementFontSize;
                gsTE.EditTextFontSize = EditTextFontSize;
                gsTE.Caption = this.Caption;
                gsTE.Left = this.Left;
                gsTE.Top = this.Top;
                gsTE.Width = this.Width;
                gsTE.Height = this.Height;
                gsTE.OnlyRead = this.OnlyRead;
                gsTE.Parent = this.Parent;
                gsTE.Visible = this.Visible;
                gsTE.IsEnabled = this.Enabled;
            }

        }

        public override object GetVisualObject()
        {
            return gsTE;
        }

        /// <summary>
        /// Unlike the value accessors, this is guarded, so calling it before CreateComponent does
        /// nothing.
        /// </summary>
        public void SetFocus()
        {
            if (gsTE != null)
            {
                gsTE.SetFocus();
            }
        }

    }
}
