/*
 * Wraps a gsEditCalendar control behind the abstract edit-control interface. CreateComponent
 * builds the inner control, copies caption, layout, read-only, required, parent, editor and data
 * source onto it between BeginInit and EndInit, hooks its value-change event, and then lets it
 * build itself. GetSelectedDate and SetSelectedDate pass straight through to the inner control, so
 * they need CreateComponent to have run first. DestroyComponent runs the base teardown before
 * disposing the inner control.
 */
using System;
using pellaVo.WPF;
using System.Windows.Controls;
using System.Windows;

namespace pellaVo.Abstract
{
    public class gsAbstractEditCalendar : gsAbstractEditBaseControl
    {
        private gsEditCalendar gsEC;

        public gsAbstractEditCalendar() : base()
        {

        }
        public gsAbstractEditCalendar(object theParent): base(theParent)
        {
        }
        public void CreateComponent()
        {
            // Each call builds a new inner control, and this wrapper's current property values are
            // copied into it.
            gsEC = new gsEditCalendar();
            gsEC.BeginInit();
            gsEC.Caption = Caption;
            gsEC.Left = Left;
            gsEC.Top = Top;
            gsEC.Width = Width;
            gsEC.Height = Height;
            gsEC.OnlyRead = OnlyRead;
            gsEC.Required = Required;
            gsEC.Parent = Parent;

            gsEC.Editor = Editor;
            gsEC.DataSource = DataSource;
            gsEC.EndInit();

            // The handler is attached after EndInit, so values set during initialization are not
            // reported through it.
            gsEC.OnControlValueChanged += new gsEditBaseControl.ControlValueChangedHandler(gsTE_OnControlValueChanged);
            gsEC.CreateComponent();
            SetInitialValue();
        }
        protected override void DestroyComponent()
        {
            base.DestroyComponent();
            if (gsEC != null)
            {
                gsEC.Dispose();
            }
        }
        private void gsTE_OnControlValueChanged(object sender, object newvalue)
        {
        }
        private void SetInitialValue()
        {
        }
        /// <summary>
        /// gsEC stays null until CreateComponent runs, so calling this before then throws a
        /// NullReferenceException.
        /// </summary>
        public DateTime? GetSelectedDate()
        {
            return gsEC.GetSelectedDate();
        }
        public void SetSelectedDate(DateTime fecha)
        {
            gsEC.SetSelectedDate(fecha);
        }

        /// <summary>
        /// Returns null until CreateComponent has built the inner control.
        /// </summary>
        public override object GetVisualObject()
        {
            return gsEC;
        }
    }
}
