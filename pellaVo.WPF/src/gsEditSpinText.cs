/*
 * Provides a numeric spin editor, limited to 1900 to 2150, that turns into a digit-only
 * PasswordBox when the bound editor's data domain is of the Password kind. InitializeLayout
 * creates both controls hidden on _ContentCanvas and attaches the focus and key handlers.
 * InitializeStyle then sizes, binds and shows only the control that IsPassword selects, and
 * finishes with SetDomainProperties to apply display masks. Both passes do nothing until
 * ComponentInitialized is set, and the style pass needs the controls that the layout pass creates.
 * IsPassword is evaluated again on every call, so the value getters and setters always go to the
 * control that matches the current domain.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using System.Windows.Input;
using pellaVo.WPF;
using DevExpress.Wpf.Editors;
using pellaVo.Persistence;

namespace pellaVo.WPF
{
    /// <summary>
    /// Classe que suporta a funcionalidade de um TextEdit conjugado com Label e integrado no Domain 
    /// Deve ser utilizado em formulários de edição, mas pode ser utilizado noutros componentes do 
    /// pellaVo.
    /// Pode ser combinado a utilização de diverso componentes de edição de forma a termos um formulário
    /// composto por text, picture, list, combobox, etc ...
    /// </summary>
    public class gsEditSpinText : gsEditBaseControl
    {
        #region Esqueleto interno
        /// <summary>
        /// Used for every non-password domain; its minimum and maximum are set again to 1900 and
        /// 2150 on each restyle.
        /// </summary>
        private SpinEdit _ContentTextEdit;
        /// <summary>
        /// Used in place of the spin editor when IsPassword is true. Both controls stay on the
        /// canvas, and only the one chosen at restyle time is made visible.
        /// </summary>
        private PasswordBox _ContentPasswordEdit;
        #endregion
        #region Variáveis internas
        /// <summary>
        /// Template original para ser usado no GotKeyboardFocus por poder estar a trabalhar em readonly
        /// </summary>
        private ControlTemplate OriginalBorderTemplate;
        #endregion
        #region Propriedades
        /// <summary>
        /// Tamanho do tipo de letra para escrever
        /// </summary>
        protected double editTextFontSize = 14;
        /// <summary>
        /// The setter pushes the new size straight to the spin editor once it exists. The password
        /// box only gets it on the next InitializeStyle, because this setter does not restyle.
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
                        _ContentTextEdit.FontSize = editTextFontSize;
                }
            }
        }
        #endregion
        #region Initialization
        public gsEditSpinText()
            : base()
        {
            // Replaces the inherited defaults so the editor is drawn with no border thickness and
            // no background fill.
            this.elementBorderThickness = new Thickness(0);
            this.elementBackground = new SolidColorBrush(Colors.Transparent);
        }

        protected override void InitializeLayout()
        {
            if (ComponentInitialized)
            {
                // The base layout runs before the two editors are added to _ContentCanvas.
                base.InitializeLayout();
                _ContentTextEdit = new SpinEdit();
                _ContentPasswordEdit = new PasswordBox();
                // Both controls share the same focus handlers, so those handlers pick the active
                // control through IsPassword and not through the sender.
                _ContentTextEdit.GotKeyboardFocus += _ContentTextEdit_GotKeyboardFocus;
                _ContentTextEdit.LostKeyboardFocus += _ContentTextEdit_LostKeyboardFocus;
                _ContentPasswordEdit.GotKeyboardFocus += _ContentTextEdit_GotKeyboardFocus;
                _ContentPasswordEdit.LostKeyboardFocus += _ContentTextEdit_LostKeyboardFocus;
                // Only the password box gets the key filter, which limits it to digits and
                // navigation keys.
                _ContentPasswordEdit.PreviewKeyDown += _ContentPasswordEdit_PreviewKeyDown;
                // Both controls start hidden, and InitializeStyle makes exactly one of them
                // visible.
                _ContentTextEdit.Visibility = System.Windows.Visibility.Hidden;
                _ContentPasswordEdit.Visibility = System.Windows.Visibility.Hidden;
                _ContentCanvas.Children.Add(_ContentTextEdit);
                _ContentCanvas.Children.Add(_ContentPasswordEdit);
                // Captured before any restyle can swap in the read-only or focused template, so it
                // keeps the editor's own border for the focus handlers to restore.
                OriginalBorderTemplate = _ContentTextEdit.BorderTemplate;
            }
        }
        #endregion

        #region API
        /// <summary>
        /// Processa as teclas válidas para um componente Password
        /// 0-9 (teclado normal e numérico),
        /// Enter, Tab, F4, setas, Delete, Home, End, Backspace.
        /// Qq outra, ou qualquer tecla com modificador, é descartada.
        /// </summary>
        void _ContentPasswordEdit_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            bool isNumPad = e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9;
            bool isNumeric = e.Key >= Key.D0 && e.Key <= Key.D9;
            bool isSpecial = e.Key == Key.Enter ||
                e.Key == Key.Tab ||
                e.Key == Key.F4 ||
                e.Key == Key.Left ||
                e.Key == Key.Right ||
                e.Key == Key.Up ||
                e.Key == Key.Down ||
                e.Key == Key.Delete ||
                e.Key == Key.Home ||
                e.Key == Key.End ||
                e.Key == Key.Back;

            // Any held modifier rejects the key. Shift+Tab and Shift+D1 are therefore discarded
            // just like letters, while NumPad7 or Home with no modifier get through.
            if ((!isNumeric && !isNumPad && !isSpecial) || Keyboard.Modifiers != ModifierKeys.None)
            {
                // reject 
                e.Handled = true;
            }
        }

        /// <summary>
        /// Event Handler para LostKeyboardFocus. Seja para o caso de TextEdit , seja para o caso de PasswordEdit.
        /// Verifica se se deve esconder o Teclado Virtual.
        /// </summary>
        void _ContentTextEdit_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            gsCore.HideVirtualKeyboard();
            // The original border comes back only when the control is editable, so a read-only
            // field keeps its read-only look. The flag checked is the spin editor's even when it
            // was the password box that lost focus.
            if (!_ContentTextEdit.IsReadOnly)
                _ContentTextEdit.BorderTemplate = OriginalBorderTemplate;
            // Marking the event handled stops it from bubbling on to the parent elements.
            e.Handled = true;
        }

        /// <summary>
        /// Event Handle que deteta o GotFocus no controle TextEdit, ou PasswordBox.
        /// Neste caso monta o VirtualKeyBoard com o campo em causa a capturar de imediato.
        /// </summary>
        void _ContentTextEdit_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (IsPassword()) gsCore.ShowVirtualKeyboard(_ContentPasswordEdit);
            else
            {
                gsCore.ShowVirtualKeyboard(_ContentTextEdit);
                // The caret is moved to the end and then all text is selected, so the first key
                // typed replaces the whole value.
                _ContentTextEdit.CaretIndex = _ContentTextEdit.Text.Length;
                _ContentTextEdit.SelectAll();
            }
            if (!_ContentTextEdit.IsReadOnly)
                _ContentTextEdit.BorderTemplate = (ControlTemplate)gsDictionaryManager.Resource("borderTemplateFocused");
            // The event is left unhandled so that parent elements still see the focus change.
            e.Handled = false;
        }

        /// <summary>
        /// Returns false when there is no Editor or when its domain id finds no domain. Otherwise
        /// it returns true only for the Password info kind.
        /// </summary>
        protected bool IsPassword()
        {
            if (Editor != null)
            {
                gsDataDomain d = gsCommonDomains.GetDataDomainFindById(Editor.EditorDomain);
                if (d != null && d.Domain_InfoKind == DataDomainInfoKind.Password) return true;
                return false;
            }
            return false;
        }

        /// <summary>
        /// Promove a redefinição dos atribbutos de interface
        /// </summary>
        protected override void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                // Any exception thrown in this block is swallowed. A missing control or an invalid
                // binding path therefore leaves the editor only partly styled, with no error
                // shown.
                try
                {
                    // Only an explicit 0 is replaced with 48. An unset WPF Height is NaN, which is
                    // not equal to 0, so it passes through unchanged.
                    if (this.Height == 0) this.Height = 48;
                    
                    // The base styling runs before the sizes below read innerSize.
                    base.InitializeStyle();

                    if (!IsPassword())
                    {
                        _ContentTextEdit.MinValue = 1900;
                        _ContentTextEdit.MaxValue = 2150;
                        _ContentTextEdit.AcceptsReturn = false;
                        _ContentTextEdit.ValidateOnEnterKeyPressed = true;
                        _ContentTextEdit.Visibility = System.Windows.Visibility.Visible;
                        // The editor is 10 narrower and 21 shorter than innerSize and is placed at
                        // (5, 19). For example, an innerSize of 200×48 gives 190×27, leaving 5 on
                        // each side, 19 above and 2 below.
                        _ContentTextEdit.Width = innerSize.Width - 10;
                        _ContentTextEdit.Height = innerSize.Height - 21;
                        _ContentTextEdit.DataContext = DataSource;
                        _ContentTextEdit.FontSize = EditTextFontSize;
                        _ContentTextEdit.BorderThickness = new Thickness(0);
                        _ContentTextEdit.SetValue(EnterKeyTraversal.IsEnabledProperty, true);
                        // This runs on every restyle, so the earlier subscription is removed first
                        // and one Enter press sends a single Tab key.
                        _ContentTextEdit.PreviewKeyDown -= _ContentTextEdit_PreviewKeyDown;
                        _ContentTextEdit.PreviewKeyDown += _ContentTextEdit_PreviewKeyDown;
                        if (DataSource != null && Editor != null)
                        {
                            System.Windows.Data.Binding NewBinding = new System.Windows.Data.Binding();
                            NewBinding.Source = DataSource;
                            NewBinding.Mode = System.Windows.Data.BindingMode.TwoWay;
                            NewBinding.UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged;
                            NewBinding.Path = new PropertyPath(Editor.EditorField.FieldName);
                            // Two-way binding with the PropertyChanged trigger writes every change
                            // back to the field named by Editor.EditorField.FieldName. SetBinding
                            // replaces the earlier binding, so repeated restyles do not stack
                            // bindings.
                            _ContentTextEdit.SetBinding(DevExpress.Wpf.Editors.TextEdit.TextProperty, NewBinding);
                        }
                        PosicionaLeftTop(_ContentTextEdit, 5, 19);
                        // The read-only template set here is kept by the focus handlers, because
                        // they only change the border when IsReadOnly is false.
                        if (onlyRead)
                        {
                            _ContentTextEdit.IsReadOnly = true;
                            _ContentTextEdit.BorderTemplate = (ControlTemplate)gsDictionaryManager.Resource("borderTemplateReadOnly");
                        }
                        else
                            _ContentTextEdit.IsReadOnly = false;
                    }
                    else
                    {
                        _ContentPasswordEdit.Visibility = System.Windows.Visibility.Visible;
                        _ContentPasswordEdit.Width = innerSize.Width - 10;
                        _ContentPasswordEdit.Height = innerSize.Height - 21;
                        _ContentPasswordEdit.DataContext = DataSource;
                        _ContentPasswordEdit.FontSize = EditTextFontSize;
                        _ContentPasswordEdit.SetValue(EnterKeyTraversal.IsEnabledProperty, true);
                        if (DataSource != null && Editor != null)
                        {
                            System.Windows.Data.Binding NewBinding = new System.Windows.Data.Binding();
                            NewBinding.Source = DataSource;
                            NewBinding.Mode = System.Windows.Data.BindingMode.TwoWay;
                            NewBinding.UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged;
                            NewBinding.Path = new PropertyPath(Editor.EditorField.FieldName);
                            // PasswordBox.Password is not a dependency property, so the binding
                            // goes through PasswordBoxAssistant's attached properties, with the
                            // flag set before the bound value.
                            _ContentPasswordEdit.SetValue(PasswordBoxAssistant.BindPassword, true);
                            _ContentPasswordEdit.SetBinding(PasswordBoxAssistant.BoundPassword, NewBinding);
                        }
                        PosicionaLeftTop(_ContentPasswordEdit, 5, 19);
                    }

                    // Masks are applied last, after the controls are configured.
                    // SetDomainProperties makes no changes when the domain is of the Password
                    // kind.
                    this.SetDomainProperties();
                }
                catch { }
            }
        }

        void _ContentTextEdit_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                // Marking Enter as handled keeps the spin editor from also acting on the key.
                e.Handled = true;
                gsVirtualKeyboardWrapper.VirtualKeyPress(null, "{TAB}");
            }
        }

        public void
        CreateComponent()
        {
        }

        /// <summary>
        /// Devolve o valor actual do componente
        /// </summary>
        /// <returns></returns>
        public override object GetCurrentValue()
        {
            // Uses the same routing as the setter, so a value always goes through whichever
            // control IsPassword currently selects.
            if (IsPassword()) return _ContentPasswordEdit.Password;
            return _ContentTextEdit.Text;
        }

        /// <summary>
        /// Acerta o valor actual do componente
        /// </summary>
        /// <returns></returns>
        public override void SetCurrentValue(object value)
        {
                // A non-string value causes an InvalidCastException, while null goes through the
                // cast as a null string.
                if (IsPassword())
                    _ContentPasswordEdit.Password = (string)value;
                else
                    _ContentTextEdit.Text = (string)value;
        }

        protected void SetDomainProperties()
        {
            if (!IsPassword())
            {
                gsDataDomain dataDomain = GetDomain();
                if (dataDomain != null)
                {
                    // The kinds listed before the first break leave the existing mask as it is.
                    // Any kind not listed does the same, because the switch has no default branch.
                    switch (dataDomain.Domain_InfoKind)
                    {
                        case DataDomainInfoKind.Numeric_Custom:
                        case DataDomainInfoKind.Autoinc:
                        case DataDomainInfoKind.Domain:
                        case DataDomainInfoKind.Time:
                        case DataDomainInfoKind.Date:
                        case DataDomainInfoKind.DateTime:
                        case DataDomainInfoKind.Boolean:
                        case DataDomainInfoKind.Memo:
                        case DataDomainInfoKind.String:
                        case DataDomainInfoKind.Image: break;
                        case DataDomainInfoKind.Numeric_0_Dec:
                            this._ContentTextEdit.MaskUseAsDisplayFormat = true;
                            this._ContentTextEdit.MaskCulture = System.Globalization.CultureInfo.CurrentCulture;
                            this._ContentTextEdit.Mask = "D";
                            this._ContentTextEdit.MaskType = MaskType.Numeric;
                            this._ContentTextEdit.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                            break;
                        // All four money kinds share the same "c" mask, so the decimal count in
                        // the kind name is not passed on here.
                        case DataDomainInfoKind.Money_0_Dec:
                        case DataDomainInfoKind.Money_1_Dec:
                        case DataDomainInfoKind.Money_2_Dec:
                        case DataDomainInfoKind.Money_3_Dec:
                            this._ContentTextEdit.MaskUseAsDisplayFormat = true;
                            this._ContentTextEdit.MaskCulture = System.Globalization.CultureInfo.CurrentCulture;
                            this._ContentTextEdit.Mask = "c";
                            this._ContentTextEdit.MaskType = MaskType.Numeric;
                            this._ContentTextEdit.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                            break;
                        // All percent kinds share the "P" mask, whatever decimal count their name
                        // gives.
                        case DataDomainInfoKind.Percent_0_Dec:
                        case DataDomainInfoKind.Percent_1_Dec:
                        case DataDomainInfoKind.Percent_2_Dec:
                        case DataDomainInfoKind.Percent_3_Dec:
                            this._ContentTextEdit.MaskUseAsDisplayFormat = true;
                            this._ContentTextEdit.MaskCulture = System.Globalization.CultureInfo.CurrentCulture;
                            this._ContentTextEdit.Mask = "P";
                            this._ContentTextEdit.MaskType = MaskType.Numeric;
                            this._ContentTextEdit.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                            break;
                    }
                }
                else
                {
                    // When no domain is found, the spin editor gets the same right-aligned "D"
                    // numeric mask as Numeric_0_Dec.
                    this._ContentTextEdit.MaskUseAsDisplayFormat = true;
                    this._ContentTextEdit.MaskCulture = System.Globalization.CultureInfo.CurrentCulture;
                    this._ContentTextEdit.Mask = "D";
                    this._ContentTextEdit.MaskType = MaskType.Numeric;
                    this._ContentTextEdit.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                }
            }
        }

        /// <summary>
        /// A string-typed counterpart of SetCurrentValue that routes to the same control without a
        /// cast.
        /// </summary>
        public void SetEditValue(string value)
        {
            if (!IsPassword()) _ContentTextEdit.Text = value;
            else _ContentPasswordEdit.Password = value;
        }

        /// <summary>
        /// A string-typed counterpart of GetCurrentValue that returns the password when the domain
        /// is of the Password kind.
        /// </summary>
        public string GetEditValue()
        {
            if (!IsPassword()) return _ContentTextEdit.Text;
            else return _ContentPasswordEdit.Password;
        }
        #endregion
    }
}
