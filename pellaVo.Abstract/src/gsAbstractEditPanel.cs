/*
 * Wraps a gsEditPanel for scripts: CreateComponent copies caption, layout, read-only and required
 * flags, parent, editor and data source into a new panel between BeginInit and EndInit, then lets
 * the panel build itself.
 */
using pellaVo;
using pellaVo.WPF;
namespace pellaVo.Abstract
{
    public class gsAbstractEditPanel : gsAbstractEditBaseControl
    {
        private gsEditPanel gsTE;

        public gsAbstractEditPanel()
            : base()
        {
        }

        public gsAbstractEditPanel(object theParent)
            : base(theParent)
        {
        }

        /// <summary>
        /// Settings are copied only here; this class does not override OtherPropertiesChanged, so
        /// later changes to caption or layout are not passed on to gsTE by it.
        /// </summary>
        public void CreateComponent()
        {
            gsTE = new gsEditPanel();
            gsTE.BeginInit();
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

            gsTE.EndInit();

            gsTE.OnControlValueChanged += new gsEditBaseControl.ControlValueChangedHandler(gsTE_OnControlValueChanged);

            gsTE.CreateComponent();
            SetInitialValue();
        }

        /// <summary>
        /// Disposes the panel after the base teardown, and only if it was created.
        /// </summary>
        protected override void DestroyComponent()
        {
            base.DestroyComponent();

            if (gsTE != null)
            {
                gsTE.Dispose();
            }
        }

        void gsTE_OnControlValueChanged(object sender, object newvalue)
        {
        }

        private void SetInitialValue()
        {
        }

        public override object GetVisualObject()
        {
            return gsTE;
        }

    }
}
