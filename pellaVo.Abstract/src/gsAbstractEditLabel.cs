/*
 * Wraps a gsEditLabel that is created in both constructors, so styling and caption changes can
 * reach it even before CreateComponent runs. CreateComponent copies position, size, flags, parent,
 * editor and data source onto the label between BeginInit and EndInit, builds it, and then calls
 * LinkEditor so values the editor sets are forwarded to the label through SetCurrentValue.
 */
using System.Windows;
using System.Windows.Media;
using pellaVo.Persistence;
using pellaVo.WPF;

namespace pellaVo.Abstract
{
    public class gsAbstractEditLabel:gsAbstractEditBaseControl
    {
        //Properties
        gsEditLabel gsEL;

        //Building methods
        public gsAbstractEditLabel()
        {
            gsEL = new gsEditLabel();
        }

        public gsAbstractEditLabel(object theParent)
            : base(theParent)
        {
            gsEL = new gsEditLabel();
        }

        //Methods
        public void CreateComponent()
        {
            gsEL.BeginInit();

            gsEL.Left = Left;
            gsEL.Top = Top;
            gsEL.Width = Width;
            gsEL.Height = Height;

            gsEL.OnlyRead = OnlyRead;
            gsEL.Required = Required;

            gsEL.Parent = Parent;

            gsEL.Editor = Editor;
            // The caption is copied only when there is no editor or the editor's EditorField is
            // null; otherwise gsEL receives no caption from this method.
            if (gsEL.Editor == null)
            { 
                gsEL.Caption = Caption;
            }
            else
            {
                if (gsEL.Editor.EditorField == null)
                    gsEL.Caption = Caption;
            }
            gsEL.DataSource = DataSource;
            gsEL.EndInit();
            gsEL.OnControlValueChanged += gsTE_OnControlValueChanged;
            gsEL.CreateComponent();
            // After this, the editor's set requests land in SetCurrentValue below; GetCurrentValue
            // is not overridden, so its get requests receive null from the base class.
            LinkEditor();

            SetInitialValue();
        }

        protected override void DestroyComponent()
        {
            base.DestroyComponent();

            if (gsEL != null)
                gsEL.Dispose();
        }

        //Events
        private void gsTE_OnControlValueChanged(object sender,object newvalue)
        {
            
        }

        //Methods
        private void SetInitialValue()
        {
        }

        public override void SetCurrentValue(object value)
        {
            gsEL.SetCurrentValue(value);
        }

        protected override void OtherPropertiesChanged()
        {
            // Copies the styling fields onto gsEL, skipping unset brushes; Enabled, Visible and
            // OnlyRead also trigger this hook but are not passed to gsEL here.
            if (elementBackground != null)
                gsEL.ElementBackground = elementBackground;
            if (elementBorderBrush != null)
                gsEL.ElementBorderBrush = elementBorderBrush;
            if (elementBorderCornerRadius != null)
                gsEL.ElementBorderCornerRadius = elementBorderCornerRadius;
            if (elementBorderPadding != null)
                gsEL.ElementBorderPadding = elementBorderPadding;
            if (elementBorderThickness != null)
                gsEL.ElementBorderThickness = elementBorderThickness;
            if (elementFontColor != null)
                gsEL.ElementFontColor = elementFontColor;
            if (elementFontSize != null)
                gsEL.ElementFontSize = elementFontSize;        
        }

        public override void SetCaption()
        {
            base.SetCaption();

            if (gsEL != null)
            {
                // Keeps the label's caption in step with Caption changes made after
                // CreateComponent, which copies it only once.
                gsEL.Caption = Caption;
            }
        }

        public override object GetVisualObject()
        {
            return gsEL;
        }
    }
}
