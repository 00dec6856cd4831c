/*
 * Wraps a gsEditImage: CreateComponent builds it, copies the inherited caption, position, size,
 * flags, parent, parent window, editor and data source onto it between BeginInit and EndInit,
 * attaches a value-change handler and then lets the control build itself. The values are copied
 * once; this class overrides none of the property hooks, so later changes to them are not
 * forwarded.
 */
using System.Windows;
using pellaVo.WPF;
using pellaVo.Persistence;
using System.Windows.Controls;

namespace pellaVo.Abstract
{
    public class gsAbstractEditImage:gsAbstractEditBaseControl
    {
        //Properties
        gsEditImage gsTE;

        //Building methods
        public gsAbstractEditImage() { }

        public gsAbstractEditImage(object theParent) : base(theParent) { }

        //Methods
        public void CreateComponent()
        {
            gsTE = new gsEditImage();
            gsTE.BeginInit();

            gsTE.Caption = Caption;

            gsTE.Left = Left;
            gsTE.Top = Top;
            gsTE.Width = Width;
            gsTE.Height = Height;
            gsTE.OnlyRead = OnlyRead;
            gsTE.Required = Required;

            gsTE.Parent = Parent;
            gsTE.ParentWindow = ParentWindow;

            gsTE.Editor = Editor;
            gsTE.DataSource = DataSource;

            gsTE.EndInit();
            gsTE.OnControlValueChanged += gsTE_OnControlValueChanged;
            gsTE.CreateComponent();

            SetInitialValue();
        }

        protected override void DestroyComponent()
        {
            base.DestroyComponent();

            // gsTE exists only after CreateComponent, so disposing before then does nothing and
            // GetVisualObject returns null.
            if (gsTE != null)
                gsTE.Dispose();
        }

        //Events
        private void gsTE_OnControlValueChanged(object sender, object newvalue)
        {

        }

        //Methods
        private void SetInitialValue()
        {
        }

        protected override void field_OnFieldValueChanged(object sender)
        {
            
        }

        public override object GetVisualObject()
        {
            return gsTE;
        }

        public void ForceRepaint()
        {
            // Invokes gsTE's View_CurrentChanged handler directly with null sender and arguments.
            if (gsTE != null)
                gsTE.View_CurrentChanged(null, null);
        }
    }
}
