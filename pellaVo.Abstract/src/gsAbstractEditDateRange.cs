/*
 * Wraps a gsEditDateRange so scripts can pick a date range. CreateComponent copies the wrapper's
 * fonts, caption, layout, flags, parent, parent window, editor and data source into a new control,
 * subscribes to its value changes, builds it and links the editor. After that,
 * OtherPropertiesChanged keeps layout, fonts, caption, read-only, parent and visibility in step.
 * The date, mode and page properties read and write the control directly.
 */
using System;
using pellaVo;
using pellaVo.WPF;

namespace pellaVo.Abstract
{
    public class gsAbstractEditDateRange : gsAbstractEditBaseControl
    {
        private gsEditDateRange gsTE;

        /// <summary>
        /// Starts at 14. The setter acts only when the value differs, so assigning 14 to a new
        /// instance changes nothing. Before CreateComponent a new size is only stored, and
        /// CreateComponent copies it in.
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

        public gsAbstractEditDateRange()
            : base()
        {
        }

        public gsAbstractEditDateRange(object theParent)
            : base(theParent)
        {
        }


        public void CreateComponent()
        {
            gsTE = new gsEditDateRange();
            // Settings go in between BeginInit and EndInit, so the control receives them as one
            // batch of initialisation.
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
            gsTE.ParentWindow = this.ParentWindow;
            gsTE.Editor = this.Editor;
            gsTE.DataSource = this.DataSource;
            gsTE.Visible = this.Visible;
  
            gsTE.EndInit();

            gsTE.OnControlValueChanged += new gsEditBaseControl.ControlValueChangedHandler(gsTE_OnControlValueChanged);

            gsTE.CreateComponent();
            LinkEditor();
           
            SetInitialValue();
        }

        /// <summary>
        /// Base teardown first, then the control is disposed if it was ever created.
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
        }

        /// <summary>
        /// Reads the value from gsTE, so CreateComponent must have run first.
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

        /// <summary>
        /// Required, ParentWindow, Editor and DataSource are copied only in CreateComponent, so
        /// later changes to them are not passed to gsTE here; does nothing when gsTE has not been
        /// created.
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
            }

        }
        /// <summary>
        /// The date, mode and page properties keep no value of their own: they go straight to gsTE
        /// without a null check, so they can only be used after CreateComponent.
        /// </summary>
        public DateTime FromDate
        {
            get { return gsTE.FromDate; }
            set { gsTE.FromDate = value; }
        }
        public DateTime ToDate
        {
            get { return gsTE.ToDate; }
            set { gsTE.ToDate = value; }
        }

        public gsEnum.DateRangeModeEnum DateRangeMode
        {
            get { return gsTE.DateRangeMode; }
            set {gsTE.DateRangeMode=value; }
        }


        bool page_All_Enabled=true;
        public bool Page_All_Enabled
        {
            get { return gsTE.Page_All_Enabled; }
            set { gsTE.Page_All_Enabled = value; }
        }

        bool page_Period_Enabled=true;
        public bool Page_Period_Enabled
        {
            get { return gsTE.Page_Period_Enabled; }
            set { gsTE.Page_Period_Enabled = value; }
        }
        bool page_Year_Enabled=true;
        public bool Page_Year_Enabled
        {
            get { return gsTE.Page_Year_Enabled; }
            set { gsTE.Page_Year_Enabled = value; }
        }
        bool page_Month_Enabled=true;
        public bool Page_Month_Enabled
        {
            get { return gsTE.Page_Month_Enabled; }
            set { gsTE.Page_Month_Enabled = value; }
        }
        bool page_Day_Enabled=true;
        public bool Page_Day_Enabled
        {
            get { return gsTE.Page_Day_Enabled; }
            set { gsTE.Page_Day_Enabled = value; }
        }


        public override object GetVisualObject()
        {
            return gsTE;
        }
    }
}
