/*
 * Adapts a pellaVo.WPF.gsEditComboDate to the gsAbstractEditBaseControl model. Inherited
 * properties such as Caption, position, size and OnlyRead are held here and pushed into the WPF
 * control. CreateComponent must run first because it builds gsTE. After that,
 * OtherPropertiesChanged re-syncs later property changes, and value access goes straight through
 * gsTE. DestroyComponent runs the base teardown and then disposes the control.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace pellaVo.Abstract
{
    //
    //  (WPF) Esto no necesita ninguna Clase especial
    // 
    public class gsAbstractEditComboDate : gsAbstractEditBaseControl
    {
        /// <summary>
        /// Default is 14, which is copied into gsTE when it is created.
        /// </summary>
        protected double editTextFontSize = 14;

        //
        // Propiedades propias del control
        //
        public double EditTextFontSize
        {
            get
            {
                return editTextFontSize;
            }
            set
            {
                // Equal values are skipped. Before CreateComponent the new size is only stored,
                // and it reaches gsTE when gsTE is built.
                if (editTextFontSize != value)
                {
                    editTextFontSize = value;
                    if (gsTE != null)
                        gsTE.EditTextFontSize = editTextFontSize;
                }
            }
        }


        public gsAbstractEditComboDate()
            : base()
        {
        }

        public gsAbstractEditComboDate(object theParent)
            : base(theParent)
        {
        }

        private pellaVo.WPF.gsEditComboDate gsTE;

        //*****************************************************
        //  Procedimientos y Funciones de este Control    
        //*****************************************************

        public void CreateComponent()
        {
            // Properties are assigned between BeginInit and EndInit so gsTE receives them as one
            // batch. The value-changed hook is attached before gsTE.CreateComponent, and
            // LinkEditor and SetInitialValue run only after the inner control exists.
            gsTE = new pellaVo.WPF.gsEditComboDate();
            gsTE.BeginInit();
            gsTE.ElementFontSize = this.ElementFontSize;
            gsTE.EditTextFontSize = this.EditTextFontSize;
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
            gsTE.OnControlValueChanged += new pellaVo.WPF.gsEditBaseControl.ControlValueChangedHandler(gsTE_OnControlValueChanged);

            gsTE.CreateComponent();
            LinkEditor();
            SetInitialValue();
        }

        /// <summary>
        /// Base cleanup runs before gsTE is disposed. The null check covers a control destroyed
        /// before CreateComponent ever ran.
        /// </summary>
        protected override void DestroyComponent()
        {
            //
            //  Implementar esta funcion en especifico si se requiere 
            //
            base.DestroyComponent();
            if (gsTE != null)
            {
                gsTE.Dispose();
            }
        }

        void gsTE_OnControlValueChanged(object sender, object newvalue)
        {
        }

        /// <summary>
        /// No null check: calling this, SetCurrentValue, SetEditValue or GetEditValue before
        /// CreateComponent throws a NullReferenceException.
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
        /// Required, Editor and DataSource are not copied again here, so changing them after
        /// CreateComponent does not reach gsTE.
        /// </summary>
        protected override void OtherPropertiesChanged()
        {
            if (gsTE != null)
            {
                gsTE.ElementFontSize = this.ElementFontSize;
                gsTE.EditTextFontSize = this.EditTextFontSize;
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

        public override Object GetVisualObject()
        {
            return gsTE;
        }
    }
}
