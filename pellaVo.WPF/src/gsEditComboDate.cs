/*
 * Wraps a DevExpress DateEdit and a WPF PasswordBox in a single editor and shows exactly one of
 * them, depending on whether the bound editor's data domain is of the Password kind.
 * InitializeLayout must run first: it creates both controls hidden, adds them to the content
 * canvas and wires the shared focus handlers. InitializeStyle then makes the right control
 * visible, sizes and places it, and binds it two-way to the field named by Editor.
 * SetDomainProperties adds numeric, percent or currency masks to the DateEdit. Several members
 * call IsPassword again each time, so a domain change is picked up without rebuilding the
 * controls.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Data;
using System.IO;
using System.Globalization;

using DevExpress.Data;

using pellaVo;
using pellaVo.Persistence;

using DevExpress.Wpf.Editors;

namespace pellaVo.WPF
{
    public class gsEditComboDate : gsEditBaseControl
    {
        /// <summary>
        /// Date editor used for every non-password domain; GetCurrentValue and SetCurrentValue
        /// always go through it, even in password mode.
        /// </summary>
        private DateEdit _ContentTextEdit;
        /// <summary>
        /// Used instead of the DateEdit when IsPassword is true; its digits-only key filter is
        /// attached once in InitializeLayout.
        /// </summary>
        private PasswordBox _ContentPasswordEdit;
        /// <summary>
        /// Border template the DateEdit had when it was created, saved before the focused or
        /// read-only templates replace it, so the lost-focus handler can put it back.
        /// </summary>
        private ControlTemplate OriginalBorderTemplate;

        /// <summary>
        /// Setter pushes the size straight to the DateEdit only once it exists; before that,
        /// InitializeStyle applies the stored value.
        /// </summary>
        public double EditTextFontSize
        {
            get
            {
                return editTextFontSize;
            }
            set
            {
                if (editTextFontSize != value)
                {
                    editTextFontSize = value;
                    if (_ContentTextEdit != null)
                    {
                        _ContentTextEdit.FontSize = editTextFontSize;
                    }
                }
            }
        }
        /// <summary>
        /// Default of 14 points, used when nothing sets EditTextFontSize before styling.
        /// </summary>
        protected double editTextFontSize = 14;

        public gsEditComboDate()
        {
            // No border and a transparent background, so only the inner editor's own look shows.
            elementBorderThickness = new Thickness(0.0);
            elementBackground = new SolidColorBrush(Colors.Transparent);
        }

        protected override void InitializeLayout()
        {
            // Does nothing until ComponentInitialized is set, so the inner controls are created
            // only once the base control is ready for them.
            if (ComponentInitialized)
            {
                base.InitializeLayout();
                _ContentTextEdit = new DateEdit();
                _ContentPasswordEdit = new PasswordBox();

                _ContentTextEdit.GotKeyboardFocus += new KeyboardFocusChangedEventHandler(_ContentTextEdit_GotKeyboardFocus);
                _ContentTextEdit.LostKeyboardFocus+=new KeyboardFocusChangedEventHandler(_ContentTextEdit_LostKeyboardFocus);

                _ContentPasswordEdit.GotKeyboardFocus += new KeyboardFocusChangedEventHandler(_ContentTextEdit_GotKeyboardFocus);
                _ContentPasswordEdit.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(_ContentTextEdit_LostKeyboardFocus);
                _ContentPasswordEdit.PreviewKeyDown += new KeyEventHandler(_ContentPasswordEdit_PreviewKeyDown);
                
                // Both controls start hidden; InitializeStyle later shows only the one that
                // matches the domain.
                _ContentTextEdit.Visibility = Visibility.Hidden;
                _ContentPasswordEdit.Visibility = Visibility.Hidden;
                _ContentCanvas.Children.Add(_ContentTextEdit);
                _ContentCanvas.Children.Add(_ContentPasswordEdit);

                // Saved here, right after creation, while the DateEdit still has its default
                // border template.
                OriginalBorderTemplate = _ContentTextEdit.BorderTemplate;
            }
        }

        /// <summary>
        /// Lets through only main-row digits, numpad digits and the listed navigation/editing keys,
        /// and only when no modifier is held. For example, Shift+5 or Ctrl+V is swallowed, while 5
        /// or Backspace on its own gets through.
        /// </summary>
        private void _ContentPasswordEdit_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            bool numKey = (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9);
            bool mainKey = (e.Key >= Key.D0 && e.Key <= Key.D9);
            bool controlKey = e.Key == Key.Return || e.Key == Key.Tab ||
                              e.Key == Key.F4 || e.Key == Key.Left || e.Key == Key.Right ||
                              e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Delete ||
                              e.Key == Key.Home || e.Key == Key.End || e.Key == Key.Back;
            if ((!mainKey && !numKey && !controlKey) || Keyboard.Modifiers != ModifierKeys.None)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Shared by both inner controls. It closes the virtual keyboard and, unless the DateEdit
        /// is read-only, restores the saved border. The event is marked handled so it does not
        /// bubble further.
        /// </summary>
        private void _ContentTextEdit_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            gsCore.HideVirtualKeyboard();
            if (!_ContentTextEdit.IsReadOnly)
            {
                _ContentTextEdit.BorderTemplate = OriginalBorderTemplate;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Shows the virtual keyboard for whichever control is active. For the DateEdit it moves
        /// the caret to the end and then selects all the text, so typing replaces the value. The
        /// focused border goes on the DateEdit even when the password box is the one focused.
        /// Handled is left false so the focus event keeps routing.
        /// </summary>
        private void _ContentTextEdit_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (IsPassword())
            {
                gsCore.ShowVirtualKeyboard(_ContentPasswordEdit);
            }
            else
            {
                gsCore.ShowVirtualKeyboard(_ContentTextEdit);
                _ContentTextEdit.CaretIndex = _ContentTextEdit.Text.Length;
                _ContentTextEdit.SelectAll();
            }
            
            if (!_ContentTextEdit.IsReadOnly)
            {
                _ContentTextEdit.BorderTemplate = (ControlTemplate)gsDictionaryManager.Resource("borderTemplateFocused");
            }
            e.Handled = false;
        }

        /// <summary>
        /// True only when an Editor is set, its domain id resolves to a known domain, and that
        /// domain's kind is Password; a null Editor or an unknown domain both count as
        /// non-password.
        /// </summary>
        protected bool IsPassword()
        {
            if (Editor != null)
            {
                gsDataDomain Domain = gsCommonDomains.GetDataDomainFindById(Editor.EditorDomain);
                if (Domain != null)
                {
                    if (Domain.Domain_InfoKind == DataDomainInfoKind.Password)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        protected override void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                try
                {
                    // A zero height defaults to 48 before the base styling, which presumably
                    // computes innerSize from it.
                    if (Height == 0)
                    {
                        Height = 48;
                    }
                    base.InitializeStyle();

                    
                    // Either branch leaves the inner control inset 5 from the left and 19 from the
                    // top, 10 narrower and 21 shorter than innerSize. For example, an inner size
                    // of 200x48 gives a 190x27 editor.
                    if (!IsPassword())
                    {
                        //Editboxes
                        _ContentTextEdit.AcceptsReturn = false;
                        // Enter validates the typed date, and the PreviewKeyDown handler below
                        // then turns Enter into "{TAB}".
                        _ContentTextEdit.ValidateOnEnterKeyPressed = true;
                        _ContentTextEdit.Visibility = Visibility.Visible;
                        _ContentTextEdit.Width = innerSize.Width - 10;
                        _ContentTextEdit.Height = innerSize.Height - 21;
                        _ContentTextEdit.DataContext = DataSource;
                        _ContentTextEdit.FontSize = EditTextFontSize;
                        _ContentTextEdit.BorderThickness = new Thickness(0.0);

                        _ContentTextEdit.SetValue(EnterKeyTraversal.IsEnabledProperty, true);

                        // Attached on every InitializeStyle pass, not once in layout.
                        _ContentTextEdit.PreviewKeyDown += new KeyEventHandler(_ContentTextEdit_PreviewKeyDown);

                        // Without both a data source and an Editor the control stays unbound and
                        // only shows what SetEditValue or SetCurrentValue puts into it.
                        if (DataSource != null && Editor != null)
                        {
                            Binding myBinding = new Binding();
                            myBinding.Source = DataSource;
                            myBinding.Mode = BindingMode.TwoWay;
                            myBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                            myBinding.Path = new PropertyPath(Editor.EditorField.FieldName);
                            // Binds the DateEdit's Text, not its DateTime. Because of
                            // PropertyChanged, each edit is written to the source at once rather
                            // than on focus loss.
                            _ContentTextEdit.SetBinding(TextEdit.TextProperty, myBinding);
                        }
                        PosicionaLeftTop(_ContentTextEdit, 5, 19);
                        // A read-only editor gets its own border template. The focus handlers then
                        // leave the border alone because they check IsReadOnly.
                        if (onlyRead)
                        {
                            _ContentTextEdit.IsReadOnly = true;
                            _ContentTextEdit.BorderTemplate = (ControlTemplate)gsDictionaryManager.Resource("borderTemplateReadOnly");
                        }
                        else
                        {
                            _ContentTextEdit.IsReadOnly = false;
                        }
                    }
                    else
                    { 
                        _ContentPasswordEdit.Visibility = Visibility.Visible;
                        _ContentPasswordEdit.Width = innerSize.Width - 10;
                        _ContentPasswordEdit.Height = innerSize.Height - 21;
                        _ContentPasswordEdit.DataContext = DataSource;
                        _ContentPasswordEdit.FontSize = EditTextFontSize;

                        _ContentPasswordEdit.SetValue(EnterKeyTraversal.IsEnabledProperty, true);

                        if (DataSource != null && Editor != null)
                        {
                            Binding myBinding = new Binding();
                            myBinding.Source = DataSource;
                            myBinding.Mode = BindingMode.TwoWay;
                            myBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                            myBinding.Path = new PropertyPath(Editor.EditorField.FieldName);
                            // PasswordBox.Password is not a dependency property, so binding goes
                            // through the PasswordBoxAssistant attached properties. BindPassword
                            // is switched on before BoundPassword is bound.
                            _ContentPasswordEdit.SetValue(PasswordBoxAssistant.BindPassword, true);
                            _ContentPasswordEdit.SetBinding(PasswordBoxAssistant.BoundPassword, myBinding);
                        }
                        PosicionaLeftTop(_ContentPasswordEdit, 5, 19);
                    }
                    
                    // Runs after the branch, so masks are applied only to an already configured
                    // DateEdit; it does nothing for password domains.
                    SetDomainProperties();
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Enter is consumed here and "{TAB}" is passed to gsVirtualKeyboardWrapper.VirtualKeyPress
        /// instead, so Enter never reaches the DateEdit as a key press.
        /// </summary>
        void _ContentTextEdit_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key==Key.Return)
            {
                e.Handled = true;
                gsVirtualKeyboardWrapper.VirtualKeyPress(null, "{TAB}");
            }
        }

        public void CreateComponent()
        {
        }

        public override object GetCurrentValue()
        {
            return _ContentTextEdit.DateTime;
        }
        /// <summary>
        /// Unboxes directly. A value that is not a DateTime throws InvalidCastException, and null
        /// throws NullReferenceException.
        /// </summary>
        public override void SetCurrentValue(object value)
        {
            _ContentTextEdit.DateTime = (DateTime)value;
        }

        /// <summary>
        /// Uses GetDomain rather than the lookup in IsPassword. Kinds not listed in the switch
        /// leave the DateEdit's mask settings as they are.
        /// </summary>
        protected void SetDomainProperties()
        {
            if (!IsPassword())
            {
                gsDataDomain Domain = GetDomain();
                if (Domain != null)
                {
                    switch (Domain.Domain_InfoKind)
                    {
                        // Standard .NET numeric formats in the current culture: "D" for whole
                        // numbers, "P" for percent, "c" for currency. All are right-aligned and
                        // also used as the display format.
                        case DataDomainInfoKind.Numeric_0_Dec:
                            _ContentTextEdit.MaskUseAsDisplayFormat = true;
                            _ContentTextEdit.MaskCulture = CultureInfo.CurrentCulture;
                            _ContentTextEdit.Mask = "D";
                            _ContentTextEdit.MaskType = MaskType.Numeric;
                            _ContentTextEdit.HorizontalAlignment = HorizontalAlignment.Right;
                            break;
                        // Every percent kind, whatever its decimal count, shares the same "P"
                        // mask, so the shown decimals come from the culture's defaults.
                        case DataDomainInfoKind.Percent_0_Dec:
                        case DataDomainInfoKind.Percent_1_Dec:
                        case DataDomainInfoKind.Percent_2_Dec:
                        case DataDomainInfoKind.Percent_3_Dec:
                            _ContentTextEdit.MaskUseAsDisplayFormat = true;
                            _ContentTextEdit.MaskCulture = CultureInfo.CurrentCulture;
                            _ContentTextEdit.Mask = "P";
                            _ContentTextEdit.MaskType = MaskType.Numeric;
                            _ContentTextEdit.HorizontalAlignment = HorizontalAlignment.Right;
                            break;
                        // As with percent, the 0 to 3 decimal money kinds all get the same "c"
                        // mask.
                        case DataDomainInfoKind.Money_0_Dec:
                        case DataDomainInfoKind.Money_1_Dec:
                        case DataDomainInfoKind.Money_2_Dec:
                        case DataDomainInfoKind.Money_3_Dec:
                            _ContentTextEdit.MaskUseAsDisplayFormat = true;
                            _ContentTextEdit.MaskCulture = CultureInfo.CurrentCulture;
                            _ContentTextEdit.Mask = "c";
                            _ContentTextEdit.MaskType = MaskType.Numeric;
                            _ContentTextEdit.HorizontalAlignment = HorizontalAlignment.Right;
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Writes to whichever control IsPassword selects at call time. GetEditValue reads back the
        /// same way.
        /// </summary>
        public void SetEditValue(string value)
        {
            if (!IsPassword())
            {
                _ContentTextEdit.Text = value;
            }
            else
            {
                _ContentPasswordEdit.Password = value;
            }
        }

        public string GetEditValue()
        {
            if (!IsPassword())
            {
                return _ContentTextEdit.Text;
            }
            else
            {
                return _ContentPasswordEdit.Password;
            }
        }

    }
}
