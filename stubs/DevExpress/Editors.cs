// Stand-in for the DevExpress WPF editors (DevExpress.Wpf.Editors, DevExpress.Wpf.Editors.Settings),
// with the members that pellaVo.WPF's gsEditText, gsEditMemo, gsEditSpinText, gsEditComboDate,
// gsEditGrid and gsCore use. Each editor is a plain TextBox whose EditValue follows its Text and
// raises EditValueChanged; masks and border templates are held, not applied.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Wpf.Editors
{
    public enum MaskType { Numeric, DateTime }

    public delegate void EditValueChangedEventHandler(object sender, EditValueChangedEventArgs e);

    public class EditValueChangedEventArgs : EventArgs
    {
        public EditValueChangedEventArgs(object newValue) { NewValue = newValue; }
        public object NewValue { get; private set; }
    }

    public class BaseEdit : TextBox
    {
        public static readonly DependencyProperty EditValueProperty = DependencyProperty.Register("EditValue", typeof(object), typeof(BaseEdit),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnEditValueChanged));

        public event EditValueChangedEventHandler EditValueChanged;

        // The text shown is the value's text; typing makes the text the new value.
        static void OnEditValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BaseEdit edit = (BaseEdit)d;
            string text = Convert.ToString(e.NewValue);
            if (edit.Text != text)
                edit.SetCurrentValue(TextProperty, text);
            if (edit.EditValueChanged != null)
                edit.EditValueChanged(edit, new EditValueChangedEventArgs(e.NewValue));
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (Convert.ToString(GetValue(EditValueProperty)) != Text)
                SetCurrentValue(EditValueProperty, Text);
        }
    }

    public class TextEdit : BaseEdit
    {
        public ControlTemplate BorderTemplate { get; set; }
        public bool ValidateOnEnterKeyPressed { get; set; }
        public string Mask { get; set; }
        public MaskType MaskType { get; set; }
        public CultureInfo MaskCulture { get; set; }
        public bool MaskUseAsDisplayFormat { get; set; }
    }

    public class SpinEdit : TextEdit
    {
        public decimal MinValue { get; set; }
        public decimal MaxValue { get; set; }
    }

    public class DateEdit : TextEdit
    {
        /// <summary>
        /// The date the text reads as (DateTime.MinValue while it reads as none).
        /// </summary>
        public DateTime DateTime
        {
            get { DateTime date; System.DateTime.TryParse(Text, out date); return date; }
            set { Text = value.ToString(); }
        }
    }
}

namespace DevExpress.Wpf.Editors.Settings
{
    public enum EditSettingsHorizontalAlignment { Left }

    /// <summary>
    /// How a grid column shows and edits its values: with MaskUseAsDisplayFormat the mask is the
    /// format of the shown text, and the cell's editor gets the mask.
    /// </summary>
    public class TextEditSettings
    {
        public string Mask { get; set; }
        public MaskType MaskType { get; set; }
        public CultureInfo MaskCulture { get; set; }
        public bool MaskUseAsDisplayFormat { get; set; }
        public EditSettingsHorizontalAlignment HorizontalContentAlignment { get; set; }
    }
}
