/*
 * Wraps a gsEditTime for scripts: CreateComponent copies caption, layout, flags, parent, editor
 * and data source into a new control and builds it, and GetValue and SetValue exchange the time
 * with that control as a DateTime.
 */
using System;
using pellaVo;
using pellaVo.WPF;
namespace pellaVo.Abstract
{
    public class gsAbstractEditTime : gsAbstractEditBaseControl
    {
        private gsEditTime gsET;

        public gsAbstractEditTime()
            : base()
        {
        }

        public gsAbstractEditTime(object theParent)
            : base(theParent)
        {
        }

        /// <summary>
        /// Settings are copied only here; this class does not override OtherPropertiesChanged, so
        /// later changes are not passed on to gsET by it.
        /// </summary>
        public void CreateComponent()
        {
            gsET = new gsEditTime();
            gsET.BeginInit();
            gsET.Caption = this.Caption;
            gsET.Left = this.Left;
            gsET.Top = this.Top;
            gsET.Width = this.Width;
            gsET.Height = this.Height;
            gsET.OnlyRead = this.OnlyRead;
            gsET.Required = this.Required;
            gsET.Parent = this.Parent;
            gsET.Editor = this.Editor;
            gsET.DataSource = this.DataSource;

            gsET.EndInit();

            gsET.OnControlValueChanged += new gsEditBaseControl.ControlValueChangedHandler(gsTE_OnControlValueChanged);

            gsET.CreateComponent();
            SetInitialValue();
        }

        /// <summary>
        /// Disposes gsET after the base teardown, if it exists.
        /// </summary>
        protected override void DestroyComponent()
        {
            base.DestroyComponent();

            if (gsET != null)
            {
                gsET.Dispose();
            }
        }

        void gsTE_OnControlValueChanged(object sender, object newvalue)
        {
        }

        private void SetInitialValue()
        {
        }

        /// <summary>
        /// Goes straight to gsET, so it needs CreateComponent to have run.
        /// </summary>
        public DateTime GetValue()
        {
            return gsET.GetValue();
        }

        public void SetValue(DateTime valor)
        {
            gsET.SetValue(valor);
        }

        public override object GetVisualObject()
        {
            return gsET;
        }

    }
}
