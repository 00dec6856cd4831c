/*
 * Wraps a gsTabComponent tab control behind the abstract edit-control interface. CreateComponent
 * copies caption, layout, read-only, required, parent and visibility onto a new control in one
 * BeginInit/EndInit batch, then links the editor through the base class. OtherPropertiesChanged
 * pushes the whole set again, plus Enabled, whenever the base reports a change. Page operations
 * find pages by their code. When the control is not built or the code is not found, they do
 * nothing, or return 0 or null.
 */
using System;
using pellaVo.WPF;
using System.Windows.Controls;
using System.Windows;

namespace pellaVo.Abstract
{
    public class gsAbstractTabComponent : gsAbstractEditBaseControl
    {
        private gsTabComponent gsTE;

        public gsAbstractTabComponent() : base()
        {

        }
        public gsAbstractTabComponent(object theParent): base(theParent)
        {
        }
        public void CreateComponent()
        {
            gsTE = new gsTabComponent();
            gsTE.BeginInit();
            gsTE.Caption = Caption;
            gsTE.Left = Left;
            gsTE.Top = Top;
            gsTE.Width = Width;
            gsTE.Height = Height;
            gsTE.OnlyRead = OnlyRead;
            gsTE.Required = Required;
            gsTE.Parent = Parent;
            gsTE.Visible = Visible;
            gsTE.EndInit();

            // The editor is linked only after EndInit, once the tab control is fully initialized.
            LinkEditor();
        }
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
        protected override void field_OnFieldValueChanged(object sender)
        {
        }

        /// <summary>
        /// Every tracked property is pushed again, not just the one that changed. Required is not
        /// among them and is set only at creation.
        /// </summary>
        protected override void OtherPropertiesChanged()
        {
            if (gsTE != null)
            {
                gsTE.Caption = Caption;
                gsTE.Left = Left;
                gsTE.Top = Top;
                gsTE.Width = Width;
                gsTE.Height = Height;
                gsTE.OnlyRead = OnlyRead;
                gsTE.Parent = Parent;
                gsTE.Visible = Visible;
                gsTE.IsEnabled = Enabled;
            }
        }

        /// <summary>
        /// Adds a page with the given order, code, name and enabled state. The call is skipped
        /// before CreateComponent.
        /// </summary>
        public void AddNewPage(Int32 Orden, string Codigo, string Nombre, bool Enabled)
        {
            if (gsTE != null)
            {
                gsTE.AddPage(Orden, Codigo, Nombre, Enabled);
            }
        }

        /// <summary>
        /// Returns 0 when the tab control has not been built. Otherwise the control supplies the
        /// order value for the next page.
        /// </summary>
        public int GetNextPageOrder()
        {
            if (gsTE != null)
            {
                return gsTE.GetNextPageOrder();
            }
            else
                return 0;
        }

        public void ShowPage(string codigo)
        {
            if (gsTE != null)
            {
                gsTE.ShowComponentPage(codigo);
            }
        }
        /// <summary>
        /// Returns null both when there is no tab control and when no page matches the code.
        /// Callers treat the two cases the same.
        /// </summary>
        private gsTabComponentPage GetPageByCodigo(string codigo)
        {
            if (gsTE != null)
            {
                return gsTE.PageFindByCodigo(codigo);
            }
            else
                return null;
        }


        /// <summary>
        /// Codes with no matching page are ignored. DisablePageByCodigo follows the same rule.
        /// </summary>
        public void EnablePageByCodigo(string codigo)
        {
            gsTabComponentPage thepage = GetPageByCodigo(codigo);
            if (thepage!=null)
            {
                thepage.Enabled = true;
            }
        }
        public void DisablePageByCodigo(string codigo)
        {
            gsTabComponentPage thepage = GetPageByCodigo(codigo);
            if (thepage != null)
            {
                thepage.Enabled = false;
            }
        }

        /// <summary>
        /// Returns the page's canvas so callers can place child controls on it, or null when the
        /// page cannot be found.
        /// </summary>
        public object GetPageCanvas(string codigo)
        {
            gsTabComponentPage thepage = GetPageByCodigo(codigo);
            if (thepage != null)
            {
                return thepage.PageCanvas;
            }
            else
                return null; ;
        }

        public override object GetVisualObject()
        {
            return gsTE;
        }
    }
}
