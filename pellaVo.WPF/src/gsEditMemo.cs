/*
 * Shows one editable field either as a DevExpress TextEdit or as a WPF PasswordBox, chosen by
 * whether the editor's data domain is a password. InitializeLayout creates both editors hidden on
 * the inherited content canvas. InitializeStyle then shows, sizes, places and binds only the
 * chosen one. Focus handlers on both editors show or hide the virtual keyboard and swap the text
 * editor's border template. GetCurrentValue, SetCurrentValue, GetEditValue, SetEditValue and
 * SetFocus call IsPassword again each time to reach the editor that is visible. InitializeLayout
 * must run before InitializeStyle or any value accessor, because those dereference the editor
 * fields it fills.
 */
using System;

using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using DevExpress.Wpf.Editors;
using pellaVo.Persistence;
using System.Windows.Threading;

namespace pellaVo.WPF
{
    /// <summary>
    /// The base control supplies ComponentInitialized, the content canvas, innerSize, DataSource,
    /// Editor and onlyRead, which this class reads but does not set.
    /// </summary>
    public class gsEditMemo : gsEditBaseControl
    {
        /// <summary>
        /// Both editor fields stay null until InitializeLayout runs with ComponentInitialized set.
        /// </summary>
        private TextEdit _ContentTextEdit;
        private PasswordBox _ContentPasswordEdit;
        /// <summary>
        /// Holds the TextEdit's default border template so the focus handlers can restore it after
        /// showing the focused template.
        /// </summary>
        private ControlTemplate OriginalBorderTemplate;

        /// <summary>
        /// The setter pushes the size to the text editor only if it already exists; otherwise
        /// InitializeStyle applies the stored value later. The password box gets the size only in
        /// InitializeStyle.
        /// </summary>
        public double EditTextFontSize
        {
            get { return editTextFontSize; }
            set
            {
                if (editTextFontSize != value)
                {
                    editTextFontSize = value;
                    if (_ContentTextEdit != null) _ContentTextEdit.FontSize = editTextFontSize;
                }
            }
        }

        /// <summary>
        /// Default size of 14 applies to whichever editor InitializeStyle shows.
        /// </summary>
        protected double editTextFontSize = 14;

        public gsEditMemo()
            : base()
        {
            // These base fields give the outer element no border and a transparent fill, so only
            // the inner editor is visible.
            elementBorderThickness = new Thickness(0);
            elementBackground = new SolidColorBrush(Colors.Transparent);
        }

        /// <summary>
        /// Runs its body only after ComponentInitialized is set, so calling it earlier does nothing
        /// and leaves both editor fields null.
        /// </summary>
        protected override void InitializeLayout()
        {
            if (ComponentInitialized)
            {
                base.InitializeLayout();

                this._ContentTextEdit = new TextEdit();
                this._ContentPasswordEdit = new PasswordBox();
                this._ContentTextEdit.GotKeyboardFocus += new KeyboardFocusChangedEventHandler(_ContentTextEdit_GotKeyboardFocus);
                this._ContentTextEdit.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(_ContentTextEdit_LostKeyboardFocus);
                this._ContentTextEdit.EditValueChanged +=new EditValueChangedEventHandler(_ContentTextEdit_EditValueChanged);

                // The password box shares the text editor's focus handlers, so focus moves behave
                // the same for both editors.
                this._ContentPasswordEdit.GotKeyboardFocus += new KeyboardFocusChangedEventHandler(_ContentTextEdit_GotKeyboardFocus);
                this._ContentPasswordEdit.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(_ContentTextEdit_LostKeyboardFocus);
                this._ContentPasswordEdit.PreviewKeyDown += new KeyEventHandler(_ContentPasswordEdit_PreviewKeyDown);
                // Both editors start hidden; InitializeStyle makes one of them visible.
                this._ContentTextEdit.Visibility = Visibility.Hidden;
                this._ContentPasswordEdit.Visibility = Visibility.Hidden;

                this._ContentCanvas.Children.Add(_ContentTextEdit);
                this._ContentCanvas.Children.Add(_ContentPasswordEdit);
                // Captured after the TextEdit is created and before any template swap, so this is
                // the default template.
                OriginalBorderTemplate = _ContentTextEdit.BorderTemplate;
            }
        }

        /// <summary>
        /// Forwards each edit in the text editor to the base class's change handling; the password
        /// box has no such subscription here.
        /// </summary>
        private void _ContentTextEdit_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            this.ControlValueChanged(sender, e.NewValue);
        }

        /// <summary>
        /// Limits the password box to digits, from the top row or the numeric keypad, plus Return,
        /// Tab, F4, arrows, Delete, Home, End and Backspace.
        /// </summary>
        private void _ContentPasswordEdit_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            Boolean Numerico = (e.Key >= Key.D0 && e.Key <= Key.D9);
            Boolean Numerico2 = (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9);
            Boolean Caracter = (e.Key == Key.Return || e.Key == Key.Tab || e.Key == Key.F4 || e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Delete || e.Key == Key.Home || e.Key == Key.End || e.Key == Key.Back);
            // Any other key is swallowed, and so is any key pressed while a modifier is held. For
            // example, Shift+5 is blocked even though 5 alone passes.
            if ((!Numerico && !Caracter && !Numerico2) || Keyboard.Modifiers != ModifierKeys.None)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Hides the virtual keyboard when either editor loses focus. The border template is reset
        /// only when the text editor is editable, so a read-only editor keeps its read-only
        /// template.
        /// </summary>
        private void _ContentTextEdit_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            gsCore.HideVirtualKeyboard();
            if (!this._ContentTextEdit.IsReadOnly) this._ContentTextEdit.BorderTemplate = OriginalBorderTemplate;
            // Marking the event handled stops this focus-loss event from bubbling to parent
            // elements.
            e.Handled = true;
        }

        /// <summary>
        /// Opens the virtual keyboard for whichever editor is in use, chosen by IsPassword rather
        /// than by the sender.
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
                // Moving the caret to the end and then selecting all leaves the whole text
                // selected, so the first typed key replaces it.
                _ContentTextEdit.CaretIndex = _ContentTextEdit.Text.Length;
                _ContentTextEdit.SelectAll();
            }
            // Read-only editors skip the focused template and keep the read-only one set in
            // InitializeStyle.
            if (!this._ContentTextEdit.IsReadOnly) this._ContentTextEdit.BorderTemplate = (ControlTemplate)gsDictionaryManager.Resource("borderTemplateFocused");
            // The event is left unhandled so ancestors still receive the focus notification.
            e.Handled = false;
        }

        /// <summary>
        /// Returns true only when an Editor exists, its EditorDomain id resolves to a domain, and
        /// that domain's kind is Password. A missing editor or an unknown id counts as not a
        /// password.
        /// </summary>
        protected bool IsPassword()
        {
            if (Editor != null)
            {
                gsDataDomain Domain = gsCommonDomains.GetDataDomainFindById(this.Editor.EditorDomain);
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

        /// <summary>
        /// Does nothing before initialization. After base styling it configures only the editor
        /// that IsPassword selects, then applies the domain settings.
        /// </summary>
        protected override void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                // Any exception in these steps is caught and discarded, so the steps after the one
                // that threw are skipped without an error being shown.
                try
                {
                    // Gives a control with no height a default of 48 before the base class
                    // computes its layout.
                    if (Height == 0)
                        Height = 48;

                    base.InitializeStyle();

                    // AcceptsReturn is set to false here, before SetDomainProperties runs, so that
                    // a Memo domain can switch it back to true afterwards.
                    if (!IsPassword())
                    {
                        this._ContentTextEdit.AcceptsReturn = false;
                        this._ContentTextEdit.ValidateOnEnterKeyPressed = true;
                        this._ContentTextEdit.Visibility = Visibility.Visible;

                        // Fits the editor to the inner area with margins. For an inner size of 610
                        // by 540, the editor is 600 by 519 at (5, 19), which leaves 5 on the right
                        // and 2 at the bottom.
                        this._ContentTextEdit.Width = innerSize.Width - 10;
                        this._ContentTextEdit.Height = innerSize.Height - 21;

                        // The binding set below uses DataSource directly as its source, so this
                        // DataContext does not feed it.
                        this._ContentTextEdit.DataContext = DataSource;
                        this._ContentTextEdit.FontSize = EditTextFontSize;
                        this._ContentTextEdit.BorderThickness = new Thickness(0);

                        this._ContentTextEdit.SetValue(EnterKeyTraversal.IsEnabledProperty, true);
                        // Handles Return before the editor sees it, so Enter moves to the next
                        // field instead of being inserted into the text.
                        this._ContentTextEdit.PreviewKeyDown += new KeyEventHandler(_ContentTextEdit_PreviewKeyDown);

                        // Binds only when both a data source and an editor definition exist;
                        // otherwise the text stays unbound and is reached through the value
                        // accessors.
                        if ((DataSource != null) && (this.Editor != null))
                        {
                            Binding _BindRelationFieldKey = new Binding();

                            _BindRelationFieldKey.Source = DataSource;
                            _BindRelationFieldKey.Mode = BindingMode.TwoWay;
                            _BindRelationFieldKey.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                            // The binding path is the editor's field name, and the PropertyChanged
                            // trigger writes each keystroke back to the source.
                            _BindRelationFieldKey.Path = new PropertyPath(this.Editor.EditorField.FieldName);

                            this._ContentTextEdit.SetBinding(TextEdit.TextProperty, _BindRelationFieldKey);
                        }

                        PosicionaLeftTop(this._ContentTextEdit, 5, 19);

                        // The read-only case also sets a read-only border template, which the
                        // focus handlers then leave unchanged.
                        if (!onlyRead)
                        {
                            this._ContentTextEdit.IsReadOnly = false;
                        }
                        else
                        {
                            this._ContentTextEdit.IsReadOnly = true;
                            this._ContentTextEdit.BorderTemplate = (ControlTemplate)gsDictionaryManager.Resource("borderTemplateReadOnly");
                        }

                        this._ContentTextEdit.VerticalContentAlignment = VerticalAlignment.Top;
                        this._ContentTextEdit.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                        this._ContentTextEdit.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                    }
                    else
                    {
                        // The password branch has no read-only handling and no scroll settings. It
                        // only sizes, places and binds the password box, using the same offsets as
                        // the text editor.
                        this._ContentPasswordEdit.Visibility = Visibility.Visible;

                        this._ContentPasswordEdit.Width = innerSize.Width - 10;
                        this._ContentPasswordEdit.Height = innerSize.Height - 21;

                        this._ContentPasswordEdit.DataContext = DataSource;
                        this._ContentPasswordEdit.FontSize = EditTextFontSize;

                        this._ContentPasswordEdit.SetValue(EnterKeyTraversal.IsEnabledProperty, true);

                        if ((DataSource != null) && (this.Editor != null))
                        {
                            Binding _BindRelationFieldKey = new Binding();

                            _BindRelationFieldKey.Source = DataSource;
                            _BindRelationFieldKey.Mode = BindingMode.TwoWay;
                            _BindRelationFieldKey.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                            _BindRelationFieldKey.Path = new PropertyPath(this.Editor.EditorField.FieldName);

                            // PasswordBox.Password is not a dependency property, so the binding
                            // goes through the assistant's attached properties. BindPassword is
                            // turned on before the BoundPassword binding is attached.
                            this._ContentPasswordEdit.SetValue(PasswordBoxAssistant.BindPassword, true);
                            this._ContentPasswordEdit.SetBinding(PasswordBoxAssistant.BoundPassword, _BindRelationFieldKey);
                        }

                        PosicionaLeftTop(this._ContentPasswordEdit, 5, 19);

                    }
                    // Runs last so that domain settings, such as AcceptsReturn for Memo, override
                    // the defaults set above.
                    SetDomainProperties(); 
               }
                catch { };
            }
        }

        /// <summary>
        /// Return is swallowed and replaced by a "{TAB}" press sent through the virtual keyboard
        /// wrapper; other keys pass through.
        /// </summary>
        private void _ContentTextEdit_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                gsVirtualKeyboardWrapper.VirtualKeyPress(null, "{TAB}");
            }
        }

        public void CreateComponent()
        {
        }

        /// <summary>
        /// Returns the password box's Password or the text editor's Text, picked by IsPassword at
        /// the time of the call.
        /// </summary>
        public override object GetCurrentValue()
        {
            if (IsPassword())
            {
                return _ContentPasswordEdit.Password;
            }
            else
            {
                return _ContentTextEdit.Text;
            }
        }

        public override void SetCurrentValue(object value)
        {
            if (IsPassword())
            {
                // The casts accept null, but any value that is not a string throws
                // InvalidCastException.
                _ContentPasswordEdit.Password = (string)value;
            }
            else
            {
                _ContentTextEdit.Text = (string)value;
            }
        }

        /// <summary>
        /// Only non-password domains reach the switch. Kinds not listed below, and kinds with an
        /// empty case, keep the editor's current settings.
        /// </summary>
        protected void SetDomainProperties()
        {
            if (!IsPassword())
            {
                // Reads the domain through the base GetDomain rather than the id lookup that
                // IsPassword uses.
                gsDataDomain Domain = this.GetDomain();
                if (Domain != null)
                {
                    switch (Domain.Domain_InfoKind)
                    {
                        case DataDomainInfoKind.String:
                            break;
                        case DataDomainInfoKind.Domain:
                            break;
                        case DataDomainInfoKind.Autoinc:
                            break;
                        case DataDomainInfoKind.Image:
                            break;
                        case DataDomainInfoKind.Boolean:
                            break;
                        case DataDomainInfoKind.Numeric_Custom:
                            break;

                        // Numeric kinds get a grouped numeric mask in the current culture that is
                        // also used for display, and they are right-aligned. For example, 1234.5
                        // under Numeric_2_Dec shows as 1,234.50 in an en-US culture.
                        case DataDomainInfoKind.Numeric_0_Dec:
                            this._ContentTextEdit.MaskUseAsDisplayFormat = true;
                            this._ContentTextEdit.MaskCulture = System.Globalization.CultureInfo.CurrentCulture;
                            this._ContentTextEdit.Mask = "#,###,##0";
                            this._ContentTextEdit.MaskType = DevExpress.Wpf.Editors.MaskType.Numeric;
                            this._ContentTextEdit.HorizontalAlignment = HorizontalAlignment.Right;
                            break;
                        case DataDomainInfoKind.Numeric_1_Dec:
                            this._ContentTextEdit.MaskUseAsDisplayFormat = true;
                            this._ContentTextEdit.MaskCulture = System.Globalization.CultureInfo.CurrentCulture;
                            this._ContentTextEdit.Mask = "#,###,##0.0";
                            this._ContentTextEdit.MaskType = DevExpress.Wpf.Editors.MaskType.Numeric;
                            this._ContentTextEdit.HorizontalAlignment = HorizontalAlignment.Right;
                            break;
                        case DataDomainInfoKind.Numeric_2_Dec:
                            this._ContentTextEdit.MaskUseAsDisplayFormat = true;
                            this._ContentTextEdit.MaskCulture = System.Globalization.CultureInfo.CurrentCulture;
                            this._ContentTextEdit.Mask = "#,###,##0.00";
                            this._ContentTextEdit.MaskType = DevExpress.Wpf.Editors.MaskType.Numeric;
                            this._ContentTextEdit.HorizontalAlignment = HorizontalAlignment.Right;
                            break;
                        case DataDomainInfoKind.Numeric_3_Dec:
                            this._ContentTextEdit.MaskUseAsDisplayFormat = true;
                            this._ContentTextEdit.MaskCulture = System.Globalization.CultureInfo.CurrentCulture;
                            this._ContentTextEdit.Mask = "#,###,##0.000";
                            this._ContentTextEdit.MaskType = DevExpress.Wpf.Editors.MaskType.Numeric;
                            this._ContentTextEdit.HorizontalAlignment = HorizontalAlignment.Right;
                            break;

                        // All four money kinds share the "c" currency mask, so the number of
                        // decimals comes from the current culture, not from the kind.
                        case DataDomainInfoKind.Money_0_Dec:
                        case DataDomainInfoKind.Money_1_Dec:
                        case DataDomainInfoKind.Money_2_Dec:
                        case DataDomainInfoKind.Money_3_Dec:
                            this._ContentTextEdit.MaskUseAsDisplayFormat = true;
                            this._ContentTextEdit.MaskCulture = System.Globalization.CultureInfo.CurrentCulture;
                            this._ContentTextEdit.Mask = "c";
                            this._ContentTextEdit.MaskType = DevExpress.Wpf.Editors.MaskType.Numeric;
                            this._ContentTextEdit.HorizontalAlignment = HorizontalAlignment.Right;
                            break;

                        // The four percent kinds share the "P" percent mask in the same way.
                        case DataDomainInfoKind.Percent_0_Dec:
                        case DataDomainInfoKind.Percent_1_Dec:
                        case DataDomainInfoKind.Percent_2_Dec:
                        case DataDomainInfoKind.Percent_3_Dec:
                            this._ContentTextEdit.MaskUseAsDisplayFormat = true;
                            this._ContentTextEdit.MaskCulture = System.Globalization.CultureInfo.CurrentCulture;
                            this._ContentTextEdit.Mask = "P";
                            this._ContentTextEdit.MaskType = DevExpress.Wpf.Editors.MaskType.Numeric;
                            this._ContentTextEdit.HorizontalAlignment = HorizontalAlignment.Right;
                            break;

                        case DataDomainInfoKind.Password:
                            break;
                        // Memo is the only kind that allows line breaks; it sets AcceptsReturn
                        // back to true after InitializeStyle has set it to false.
                        case DataDomainInfoKind.Memo:

                            this._ContentTextEdit.VerticalContentAlignment = VerticalAlignment.Top;
                            this._ContentTextEdit.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                            this._ContentTextEdit.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                            this._ContentTextEdit.AcceptsReturn = true;
                            break;
                    }
                }

            }
        }

        /// <summary>
        /// Typed string counterpart of SetCurrentValue; it writes to the editor that IsPassword
        /// selects.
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

        /// <summary>
        /// Typed string counterpart of GetCurrentValue.
        /// </summary>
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

        /// <summary>
        /// Focuses whichever editor is in use, which triggers the got-focus handler and the virtual
        /// keyboard.
        /// </summary>
        public void SetFocus()
        {
            if (!IsPassword())
            {
                this._ContentTextEdit.Focus();
            }
            else
            {
                this._ContentPasswordEdit.Focus();
            }
        }
    }
}
