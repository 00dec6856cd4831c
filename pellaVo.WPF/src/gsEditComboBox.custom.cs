/*
 * Combo-box editor control that builds a ComboBox and a small clear button on the base control's
 * canvas and binds them to a value list and to a data-source field. BindingInfoChanged binds
 * ItemsSource to DataSourceList and shows DataSourceListPath while keying by DataSourceListKey. It
 * then binds either SelectedValue or Text two-way to the editor's field, depending on whether the
 * editor is editable. Each selection change or clear writes the chosen key into the "value" entry
 * of ValuesCollection and then calls BindingValueChanged and ControlValueChanged. InitializeLayout
 * must create the child controls before InitializeStyle and BindingInfoChanged touch them, and
 * binding does nothing until ComponentInitialized is true.
 */
namespace pellaVo.WPF
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media;
    using pellaVo.Persistence;
    public partial class gsEditComboBox : gsEditBaseControl
    {
        /// <summary>
        /// Backing fields for the value list, its display member and its key member; their setters
        /// call BindingInfoChanged, so values set before initialization are only stored and take
        /// effect when InitializeStyle rebinds.
        /// </summary>
        protected object dataSourceList = null;
        protected string dataSourceListPath = null;
        protected string dataSourceListKey = null;

        /// <summary>
        /// Created in InitializeLayout, so it is null before layout runs; every handler and style
        /// step below reads it.
        /// </summary>
        public ComboBox _ContentComboBox;
        public gsEditButton _ContentDelete;
        /// <summary>
        /// When true, InitializeStyle adds an ascending sort on the display member
        /// (DataSourceListPath) to the combo's item view.
        /// </summary>
        public bool Sort;
        private ControlTemplate OriginalBorderTemplate;


        #region Propiang generator

        public object DataSourceList
        {
            get
            {
                return dataSourceList;
            }
            set
            {
                this.dataSourceList = value;
                this.BindingInfoChanged();
            }
        }

        public string DataSourceListPath
        {
            get
            {
                return dataSourceListPath;
            }
            set
            {
                this.dataSourceListPath = value;
                this.BindingInfoChanged();
            }
        }
        public string DataSourceListKey
        {
            get
            {
                return dataSourceListKey;
            }
            set
            {
                this.dataSourceListKey = value;
                this.BindingInfoChanged();
            }
        }

        #endregion


        #region Constructor /Destructor generator
        /// <summary>
        /// Constructor de la clase ///
        /// </summary>
        public gsEditComboBox()
            : base()
        {
            // Zero border and a transparent background, so only the inner combo and clear button
            // are visible.
            elementBorderThickness = new System.Windows.Thickness(0);
            elementBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);

            // Registers the single field map with origin "value"; the selection handler and the
            // clear button write the selected key into this entry before publishing
            // ValuesCollection.
            gsSubscriptorFieldMap SFM_value = new gsSubscriptorFieldMap();
            SFM_value.FieldOrigen = "value";

            ValuesCollection.Add(SFM_value);
    
        }
        #endregion

        #region "Generated InitializeLayout procedure"
        /// <summary>
        /// Siempre se ejecuta tras la creación de los controles.
        /// </summary>
        protected override void InitializeLayout()
        {
            base.InitializeLayout();
            
            // FocusVisualStyle is nulled to suppress the default dashed focus rectangle; the focus
            // handlers drive the virtual keyboard.
            this._ContentComboBox = new ComboBox();
            this._ContentComboBox.FocusVisualStyle = null;
            this._ContentComboBox.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(_ContentComboBox_SelectionChanged);
            this._ContentComboBox.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
            this._ContentComboBox.GotKeyboardFocus += new System.Windows.Input.KeyboardFocusChangedEventHandler(_ContentTextEdit_GotKeyboardFocus);
            this._ContentComboBox.LostKeyboardFocus += new System.Windows.Input.KeyboardFocusChangedEventHandler(_ContentTextEdit_LostKeyboardFocus);
            this._ContentCanvas.Children.Add(this._ContentComboBox);

            // The clear button is built between BeginInit and EndInit so its size and text are
            // applied together, and it starts hidden; InitializeStyle shows it only for fields
            // that are not required.
            this._ContentDelete = new gsEditButton();
            this._ContentDelete.BeginInit();
            this._ContentDelete.Parent = this._ContentCanvas;
            this._ContentDelete.Top = 0;
            this._ContentDelete.Left = 0;
            this._ContentDelete.Width = 20;
            this._ContentDelete.Height = 20;
            this._ContentDelete.ButtonText = "X";
            this._ContentDelete.OnButtonClick += new gsEditButton.ButtonClickHandler(_ContentDelete_OnButtonClick);
            this._ContentDelete.EndInit();
            this._ContentDelete.Visibility = System.Windows.Visibility.Hidden;

        
        }

        #region LostKeyboardFocus

        /// <summary>
        /// Hides the virtual keyboard whenever the combo loses keyboard focus and marks the event
        /// handled so it stops routing here.
        /// </summary>
        void _ContentTextEdit_LostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            gsCore.HideVirtualKeyboard();
            e.Handled = true;
        }

        #endregion
        #region GotKeyboardFocus

        /// <summary>
        /// Opens the virtual keyboard only for an editable combo, where free text can be typed;
        /// Handled stays false so the focus event keeps routing to outer elements.
        /// </summary>
        void _ContentTextEdit_GotKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            if (_ContentComboBox.IsEditable == true)
            {
                gsCore.ShowVirtualKeyboard(_ContentComboBox);
            }
            e.Handled = false;
        }

        #endregion
        #region OnButtonClick

        /// <summary>
        /// Clears the selection and publishes null both through the "value" field map and through
        /// ControlValueChanged. If any step throws, the remaining steps are skipped without notice.
        /// </summary>
        void _ContentDelete_OnButtonClick(object sender)
        {
            try
            {
                this._ContentComboBox.SelectedValue = null;
                // Clearing passes null as the new value. The "value" field map is also set to
                // null here, since SelectionChanged publishes nothing when the selection is cleared.
                foreach (gsSubscriptorFieldMap tSFM in this.ValuesCollection)
                {
                    if (tSFM.FieldOrigen == "value")
                    {
                        tSFM.ValueOrigen = null;
                    }
                }
                this.BindingValueChanged(this.ValuesCollection);
                this.ControlValueChanged(this, null);
            }
            catch
            {
            }
        }

        #endregion
        #region SelectionChanged

        /// <summary>
        /// Publishes the newly selected item's key and ignores events with no added item, such as a
        /// cleared selection. Items are told apart by their runtime type name. A lookup value
        /// publishes its Key, any other non-row item publishes SelectedValue, and a DataRowView
        /// publishes SelectedValue, which is the key column when DataSourceListKey is set.
        /// </summary>
        void _ContentComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                if (e.AddedItems.Count > 0)
                {
                    // The type check compares only the simple type name, so any type named
                    // DataRowView or gsDataDomainLookUpValue takes those branches regardless of
                    // namespace.
                    if (e.AddedItems[0].GetType().Name != "DataRowView")
                    {
                        // no es un datarow... es un item del dominio o un valor simple
                        if (e.AddedItems[0].GetType().Name == "gsDataDomainLookUpValue")
                        {
                            foreach (gsSubscriptorFieldMap tSFM in this.ValuesCollection)
                            {
                                if (tSFM.FieldOrigen == "value")
                                {
                                    tSFM.ValueOrigen = ((gsDataDomainLookUpValue)e.AddedItems[0]).Key;
                                }
                            }
                            this.BindingValueChanged(this.ValuesCollection);
                            this.ControlValueChanged(this, ((gsDataDomainLookUpValue)e.AddedItems[0]).Key);


                        }
                        else
                        {
                            foreach (gsSubscriptorFieldMap tSFM in this.ValuesCollection)
                            {
                                if (tSFM.FieldOrigen == "value")
                                {
                                    tSFM.ValueOrigen = this._ContentComboBox.SelectedValue;
                                }
                            }
                            this.BindingValueChanged(this.ValuesCollection);
                            this.ControlValueChanged(this, this._ContentComboBox.SelectedValue);
                        }
                    }
                    else
                    {
                        // For a row item, SelectedValue is itself the row when no key path
                        // applies. In that case the field map is left untouched and
                        // BindingValueChanged is skipped, but ControlValueChanged still receives
                        // the row. With DataSourceListKey "Id", SelectedValue is the row's Id and
                        // is published.
                        if (_ContentComboBox.SelectedValue.GetType().Name != "DataRowView")
                        {
                            foreach (gsSubscriptorFieldMap tSFM in this.ValuesCollection)
                            {
                                if (tSFM.FieldOrigen == "value")
                                {
                                    tSFM.ValueOrigen = this._ContentComboBox.SelectedValue;
                                }
                            }
                            this.BindingValueChanged(this.ValuesCollection);
                        }
                        this.ControlValueChanged(this, this._ContentComboBox.SelectedValue);
                    }
                }
            }
            catch
            {
            }

            // Set after the try block, so the event is marked handled even when publishing fails.
            e.Handled = true;
        }

        #endregion




        /// <summary>
        /// Obtener el valor actual del control
        /// </summary>
        public override object GetCurrentValue()
        {
            // Non-editable combo: returns SelectedValue, or "" when nothing is selected or the
            // value is a whole DataRowView. Editable combo: returns the typed Text. For example, a
            // row list keyed by "Id" with the row whose Id is 7 selected returns 7.
            if (this._ContentComboBox.IsEditable == false)
            {
                if (this._ContentComboBox.SelectedValue != null)
                {
                    if (this._ContentComboBox.SelectedValue.GetType().Name != "DataRowView")
                    {
                        return this._ContentComboBox.SelectedValue;
                    }
                    else
                    {
                        return "";
                    }
                }
                else
                {
                    return "";
                }
            }
            else
            {
                return this._ContentComboBox.Text;
            }
        }
        /// <summary>
        /// Establece el valor actual del control
        /// </summary>
        /// <param name="value"></param>
        public override void SetCurrentValue(Object value)
        {
            try
            {
                // Non-editable combo: the value is matched against the items' SelectedValuePath
                // values. Editable combo: the value is cast to String, so a non-string value
                // throws, the catch swallows it, and the text stays as it was.
                if (this._ContentComboBox.IsEditable == false)
                {
                    _ContentComboBox.SelectedValue = value;
                }
                else
                {
                    _ContentComboBox.Text = (String)value;
                }
            }
            catch
            {
            }
        }
        #endregion



        #region "Generated InitializeStyle procedure"
        /// <summary>
        /// Siempre se ejecuta tras la creación de los controles y de la carga de estilos globales sin aplicar los estilos propios del componente. <para/>
        /// Aqui es posible redefinir los estilos particulares de cada componente despues de ejecutar la propia llamada del padre.
        /// </summary>
        protected override void InitializeStyle()
        {
            // Runs only after the base class reports the component initialized, because it sizes
            // and positions child controls created in InitializeLayout.
            if (this.ComponentInitialized)
            {
                try
                {
                    // The sort property is the display member, so items are ordered by the text
                    // shown rather than by key.
                    if (this.Sort == true)
                    {

                        SortDescription sd2 = new SortDescription(this.DataSourceListPath, ListSortDirection.Ascending);
                        this._ContentComboBox.Items.SortDescriptions.Add(sd2);
                    }
                    // A height of 0 is replaced by 48 before the base style runs, so the inner
                    // size is derived from a usable height.
                    if (this.Height == 0)
                    {
                        this.Height = 48;
                    }

                    base.InitializeStyle();
                    // Leaves 19 px above the combo and 30 px to its right for the clear button.
                    // With an inner size of 200 by 48, the combo is 170 by 27 at x 5, and the
                    // 20-wide button sits at x 180 with the same 27 height.
                    this._ContentComboBox.Width = this.innerSize.Width - 30;
                    this._ContentComboBox.Height = this.innerSize.Height - 21;
                    this._ContentComboBox.FontSize = 14;
                    // Rebinds here because property setters called before initialization did
                    // nothing.
                    this.BindingInfoChanged();
                    this.PosicionaLeftTop(this._ContentComboBox, 5, 19);

                    this._ContentDelete.Height = this.innerSize.Height - 21;
                    this.PosicionaLeftTop(_ContentDelete, this.innerSize.Width - 20, 19);

                    // Editor settings decide three things: the clear button appears only for
                    // non-required fields, read-only fields disable the combo, and the combo's
                    // editability mirrors the editor's.
                    if (this.Editor != null)
                    {
                        if (this.Editor.EditorField != null)
                        {
                            if (this.Editor.EditorField.FieldRequired == false)
                            {
                                this._ContentDelete.Visibility = System.Windows.Visibility.Visible;
                            }
                            if (this.Editor.EditorField.FieldOnlyRead == true)
                            {
                                this._ContentComboBox.IsEnabled = false;
                            }
                        }

                        if (this.Editor.IsEditable == true)
                        {
                            this._ContentComboBox.IsEditable = true;
                        }
                        else
                        {
                            this._ContentComboBox.IsEditable = false;
                        }
                    }
                }
                catch
                {
                }
            }
        }
        #endregion
        #region "Generated BindingInfoChanged procedure"
        /// <summary>
        /// Enlaza la lista de valores y el campo del origen de datos con el combo.
        /// </summary>
        protected override void BindingInfoChanged()
        {
            try
            {
                // Does nothing until the component is initialized, since the combo does not exist
                // earlier; the property setters and InitializeStyle both call it.
                if (this.ComponentInitialized)
                {
                    if (this.DataSourceList != null)
                    {
                        // The binding has a Source and no Path, so ItemsSource is the list object
                        // itself; DisplayMemberPath chooses the shown member and SelectedValuePath
                        // the key member.
                        Binding myMenuBinding = new Binding();
                        myMenuBinding.Source = this.DataSourceList;
                        myMenuBinding.Mode = BindingMode.Default;
                        this._ContentComboBox.SetBinding(ComboBox.ItemsSourceProperty, myMenuBinding);
                        this._ContentComboBox.DisplayMemberPath = this.DataSourceListPath;
                        this._ContentComboBox.SelectedValuePath = this.DataSourceListKey;
                    }

                    if (this.DataSource != null)
                    {
                        // DataContext is set to the data source as well as the explicit binding
                        // source, so other bindings on the combo resolve against the same record.
                        this._ContentComboBox.DataContext = this.DataSource;

                        Binding myBinding = new Binding();
                        myBinding.Source = this.DataSource;
                        // TwoWay with the PropertyChanged trigger writes each selection or
                        // keystroke to the bound field immediately, not on focus loss.
                        myBinding.Mode = BindingMode.TwoWay;
                        myBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                        myBinding.Path = new PropertyPath(this.Editor.EditorField.FieldName);
                        if (this.Editor != null)
                        {
                            // A non-editable editor binds the field to SelectedValue, so the field
                            // holds the key. An editable editor binds it to Text, so the field
                            // holds whatever is typed. Without an editor, SelectedValue is used.
                            if (this.Editor.IsEditable == false)
                            {
                                this._ContentComboBox.SetBinding(Selector.SelectedValueProperty, myBinding);
                            }
                            else
                            {
                                this._ContentComboBox.SetBinding(ComboBox.TextProperty, myBinding);
                            }
                        }
                        else
                        {
                            this._ContentComboBox.SetBinding(Selector.SelectedValueProperty, myBinding);
                        }

                    }
                }
            }
            catch
            {
            }
        }
        #endregion

        public void CreateComponent()
        {
        }

        #region InitializeSubscriptorValue
        public override void InitializeSubscriptorValue()
        {
            // Without a data source, nothing binds the selection, so the first item is selected.
            // That raises SelectionChanged and publishes its key; any failure is swallowed.
            if (this.DataSource == null)
            {
                try
                {
                    this._ContentComboBox.SelectedIndex = 0;
                }
                catch
                {
                }
            }
        }
        #endregion
    }
}
