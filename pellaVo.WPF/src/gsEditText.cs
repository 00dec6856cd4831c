/*
 * Edits a text field through either a DevExpress TextEdit or a WPF PasswordBox, chosen by whether
 * the editor's data domain is of the Password kind. InitializeLayout creates both controls hidden
 * and wires their focus and key handlers. InitializeStyle shows, sizes, places and binds only the
 * chosen one, then SetDomainProperties applies wrapping or numeric masks from the domain. Focus
 * shows or hides the virtual keyboard and swaps border templates, and Enter in single-line fields
 * becomes a TAB press. The value accessors call IsPassword again each time, so they use the
 * control that InitializeStyle made visible.
 */
using System;
using DevExpress.Wpf.Editors;
using pellaVo.Persistence;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Globalization;
using System.Windows.Data;


namespace pellaVo.WPF
{
	public class gsEditText : gsEditBaseControl
	{
		/// <summary>
		/// Both are created in InitializeLayout; InitializeStyle makes only the one matching
		/// IsPassword visible.
		/// </summary>
		private TextEdit _ContentTextEdit;
		private PasswordBox _ContentPasswordEdit;
		/// <summary>
		/// The TextEdit's border template as created, kept so LostKeyboardFocus can undo the
		/// focused template.
		/// </summary>
		private System.Windows.Controls.ControlTemplate OriginalBorderTemplate;

		/// <summary>
		/// A changed size goes straight into the TextEdit once it exists; InitializeStyle also
		/// copies it into whichever editor it shows.
		/// </summary>
		public double EditTextFontSize
		{
			get { return editTextFontSize; }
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
		protected double editTextFontSize = 14.0;

		public gsEditText()
			: base()
		{
			// Base-class fields are set directly: the outer element gets no border and a
			// transparent background.
			this.elementBorderThickness = new System.Windows.Thickness(0);
			this.elementBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
		}

		protected override void InitializeLayout()
		{

			if (this.ComponentInitialized)
			{
				base.InitializeLayout();

				_ContentTextEdit = new TextEdit();
				_ContentPasswordEdit = new PasswordBox();

				// Text changes are reported through ControlValueChanged. The password box gets the
				// same focus handlers, no value-change handler, and a key filter instead.
				_ContentTextEdit.GotKeyboardFocus += new System.Windows.Input.KeyboardFocusChangedEventHandler(_ContentTextEdit_GotKeyboardFocus);
				_ContentTextEdit.LostKeyboardFocus += new System.Windows.Input.KeyboardFocusChangedEventHandler(_ContentTextEdit_LostKeyboardFocus);
				_ContentTextEdit.EditValueChanged += new DevExpress.Wpf.Editors.EditValueChangedEventHandler(_ContentTextEdit_EditValueChanged);
				
				
				
				_ContentPasswordEdit.GotKeyboardFocus += new System.Windows.Input.KeyboardFocusChangedEventHandler(_ContentTextEdit_GotKeyboardFocus);
				_ContentPasswordEdit.LostKeyboardFocus += new System.Windows.Input.KeyboardFocusChangedEventHandler(_ContentTextEdit_LostKeyboardFocus);
				_ContentPasswordEdit.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(_ContentPasswordEdit_PreviewKeyDown);

				_ContentTextEdit.Visibility = Visibility.Hidden;
				_ContentPasswordEdit.Visibility = Visibility.Hidden;

				_ContentCanvas.Children.Add(_ContentTextEdit);
				_ContentCanvas.Children.Add(_ContentPasswordEdit);

				// Captured before any focus event can swap in the focused template.
				OriginalBorderTemplate = _ContentTextEdit.BorderTemplate;

			}
		}

		void _ContentTextEdit_EditValueChanged(object sender, EditValueChangedEventArgs e)
		{
			ControlValueChanged(sender, e.NewValue);
		}

		/// <summary>
		/// Lets only digits and editing or navigation keys into the password box. With the French
		/// virtual layout, navigation keys pass with no modifier, the Shift keys themselves pass,
		/// and digits pass only while Shift is held: D5 alone is blocked, but Shift+D5 gets
		/// through. With any other layout, digits and navigation keys pass only when no modifier is
		/// held.
		/// </summary>
		void _ContentPasswordEdit_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			bool valueNumeric0_9 = (e.Key >= System.Windows.Input.Key.D0 && e.Key <= System.Windows.Input.Key.D9);

			bool valueNumpad = (e.Key >= System.Windows.Input.Key.NumPad0 && e.Key <= System.Windows.Input.Key.NumPad9);

			bool enterKeys = (
				e.Key == System.Windows.Input.Key.Return ||
				e.Key == System.Windows.Input.Key.Tab ||
				e.Key == System.Windows.Input.Key.F4 ||
				e.Key == System.Windows.Input.Key.Left ||
				e.Key == System.Windows.Input.Key.Right ||
				e.Key == System.Windows.Input.Key.Up ||
				e.Key == System.Windows.Input.Key.Down ||
				e.Key == System.Windows.Input.Key.Delete ||
				e.Key == System.Windows.Input.Key.Home ||
				e.Key == System.Windows.Input.Key.End ||
				e.Key == System.Windows.Input.Key.Back);

			// The layout comes from the shared virtual keyboard instance, not from the physical
			// keyboard.
			gsEnum.VirtualLanguageLayout physicalKey = gsCore.gsPVK._ContentVirtualKeyboard.KeyboardLayout;

			if (physicalKey == gsEnum.VirtualLanguageLayout.French)
			{
				if (enterKeys && System.Windows.Input.Keyboard.Modifiers == ModifierKeys.None)
				{
					e.Handled = false;
					return;
				}

				if (((!valueNumeric0_9 && !valueNumpad && !enterKeys) || System.Windows.Input.Keyboard.Modifiers != ModifierKeys.Shift) &&
					e.Key != System.Windows.Input.Key.LeftShift &&
					e.Key != System.Windows.Input.Key.RightShift)
				{
					e.Handled = true;
					return;
				}
			}
			else
			{
				if ((!valueNumeric0_9 && !valueNumpad && !enterKeys) ||
					System.Windows.Input.Keyboard.Modifiers != ModifierKeys.None)
				{
					e.Handled = true;
				}
			}
		}

		/// <summary>
		/// Shared by both editors, though it only restores the TextEdit's border. Marking the event
		/// handled stops it routing further.
		/// </summary>
		void _ContentTextEdit_LostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
		{
			gsCore.HideVirtualKeyboard();

			// Read-only edits keep the read-only template set in InitializeStyle.
			if (_ContentTextEdit.IsReadOnly == false)
			{
				_ContentTextEdit.BorderTemplate = this.OriginalBorderTemplate;
			}
			e.Handled = true;
		}

		/// <summary>
		/// Shows the virtual keyboard for the editor the domain selects, moves the caret to the end
		/// and selects the whole value so typing replaces it. Handled stays false, so the event
		/// keeps routing.
		/// </summary>
		void _ContentTextEdit_GotKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
		{
			if (IsPassword())
			{
				gsCore.ShowVirtualKeyboard(_ContentPasswordEdit);
				_ContentPasswordEdit.SelectAll();
			}
			else
			{
				gsCore.ShowVirtualKeyboard(_ContentTextEdit);
				if (_ContentTextEdit.Text != null)
					_ContentTextEdit.CaretIndex = _ContentTextEdit.Text.Length;
				_ContentTextEdit.SelectAll();
			}
			if (_ContentTextEdit.IsReadOnly == false)
			{
				_ContentTextEdit.BorderTemplate = (System.Windows.Controls.ControlTemplate)(gsDictionaryManager.Resource("borderTemplateFocused"));
			}
			e.Handled = false;
		}

		/// <summary>
		/// True only when an Editor exists, its EditorDomain resolves to a domain, and that
		/// domain's kind is Password; any missing link gives false, which selects the TextEdit.
		/// </summary>
		protected bool IsPassword()
		{
			if (this.Editor != null)
			{
				gsDataDomain dom = gsCommonDomains.GetDataDomainFindById(this.Editor.EditorDomain);
				if (dom != null)
				{
					if (dom.Domain_InfoKind == DataDomainInfoKind.Password)
						return (true);
					else
						return (false);
				}
				else
					return (false);
			}
			else
				return (false);
		}


		protected override void InitializeStyle()
		{

			if (this.ComponentInitialized)
			{
				try
				{
					// A height of 0 becomes 48 before the base style runs.
					if (this.Height == 0)
						this.Height = 48;

					base.InitializeStyle();

					if (this.IsPassword() == false)
					{

						_ContentTextEdit.AcceptsReturn = false;
						_ContentTextEdit.ValidateOnEnterKeyPressed = true;

						_ContentTextEdit.Visibility = System.Windows.Visibility.Visible;
						// For an inner size of 300 by 48, the edit is 290 by 27 and placed at (5,
						// 19), leaving room above it.
						_ContentTextEdit.Width = innerSize.Width - 10;
						_ContentTextEdit.Height = innerSize.Height - 21;
						_ContentTextEdit.DataContext = this.DataSource;
						_ContentTextEdit.FontSize = this.EditTextFontSize;
						_ContentTextEdit.BorderThickness = new Thickness(0);

						// Enter traversal is turned on for single-line text; SetDomainProperties
						// turns it off again for Memo domains, so it must run afterwards.
						_ContentTextEdit.SetValue(EnterKeyTraversal.IsEnabledProperty, true);
						_ContentTextEdit.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(_ContentTextEdit_PreviewKeyDown);

						// TwoWay binding to the DevExpress EditValue sends each change to the
						// named field of DataSource.
						if (this.DataSource != null && this.Editor != null)
						{
							Binding bin = new Binding();
							bin.Source = this.DataSource;
							bin.Mode = System.Windows.Data.BindingMode.TwoWay;
							bin.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
							bin.Path = new System.Windows.PropertyPath(this.Editor.EditorField.FieldName);
							_ContentTextEdit.SetBinding(BaseEdit.EditValueProperty, bin);
						}

						this.PosicionaLeftTop(_ContentTextEdit, 5, 19);

						// Read-only fields get their own border template, which the focus handlers
						// leave in place because they skip read-only edits.
						if (this.onlyRead)
						{
							_ContentTextEdit.IsReadOnly = true;
							_ContentTextEdit.BorderTemplate = (System.Windows.Controls.ControlTemplate)(gsDictionaryManager.Resource("borderTemplateReadOnly"));
						}
						else
						{
							_ContentTextEdit.IsReadOnly = false;
						}
					}
					else
					{
						_ContentPasswordEdit.Visibility = System.Windows.Visibility.Visible;
						_ContentPasswordEdit.Width = innerSize.Width - 10;
						_ContentPasswordEdit.Height = innerSize.Height - 21;
						_ContentPasswordEdit.DataContext = this.DataSource;
						_ContentPasswordEdit.FontSize = this.EditTextFontSize;

						_ContentPasswordEdit.SetValue(EnterKeyTraversal.IsEnabledProperty, true);

						if (this.DataSource != null && this.Editor != null)
						{
							Binding bin = new Binding();
							bin.Source = this.DataSource;
							bin.Mode = System.Windows.Data.BindingMode.TwoWay;
							bin.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
							bin.Path = new System.Windows.PropertyPath(this.Editor.EditorField.FieldName);
							// PasswordBox.Password is not a dependency property, so the value is
							// bound through the attached BoundPassword property, with BindPassword
							// switched on before the binding is set.
							_ContentPasswordEdit.SetValue(PasswordBoxAssistant.BindPassword, true);
							_ContentPasswordEdit.SetBinding(PasswordBoxAssistant.BoundPassword, bin);
						}

						this.PosicionaLeftTop(_ContentPasswordEdit, 5, 19);
					}

					// Runs last so domain settings override the defaults above; exceptions
					// anywhere in this style step are swallowed.
					this.SetDomainProperties();
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Memo fields keep Return so it inserts a new line. Otherwise Return is consumed and a TAB
		/// is sent through the virtual keyboard wrapper, moving focus on as Tab would.
		/// </summary>
		void _ContentTextEdit_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (this.IsPassword() == false)
			{
				if (this.GetDomain() != null && this.GetDomain().Domain_InfoKind == DataDomainInfoKind.Memo)
				{
					e.Handled = false;
					return;
				}
			}

			if (e.Key == System.Windows.Input.Key.Return)
			{
				e.Handled = true;
				gsVirtualKeyboardWrapper.VirtualKeyPress(null, "{TAB}");
			}
		}


		public void CreateComponent()
		{
		}

		/// <summary>
		/// Reads from the editor IsPassword selects, which matches the one InitializeStyle showed
		/// while the domain stays the same.
		/// </summary>
		public override object GetCurrentValue()
		{
			if (this.IsPassword())
				return (_ContentPasswordEdit.Password);
			else
				return (_ContentTextEdit.Text);
		}

		/// <summary>
		/// A value that is not a string throws at the cast.
		/// </summary>
		public override void SetCurrentValue(object value)
		{
			if (this.IsPassword())
				_ContentPasswordEdit.Password = (string)value;
			else
				_ContentTextEdit.Text = (string)value;
		}


		/// <summary>
		/// Affects only the TextEdit. Numeric kinds get a right-aligned mask in the current culture
		/// that also formats the shown value: Numeric_2_Dec with "#,###,##0.00" shows 1234.5 as
		/// 1,234.50 where comma groups and point marks decimals. All Money kinds use "c" and all
		/// Percent kinds "P", whatever their decimals; other kinds change nothing.
		/// </summary>
		protected void SetDomainProperties()
		{
			if (this.IsPassword() == false)
			{
				pellaVo.Persistence.gsDataDomain dom = this.GetDomain();
				if (dom != null)
				{
					switch (dom.Domain_InfoKind)
					{
						case Persistence.DataDomainInfoKind.String:
							break;
						case Persistence.DataDomainInfoKind.Password:
							break;
						// Memo turns the edit into a multi-line box: top-aligned, wrapping,
						// scrolling vertically as needed and accepting Return.
						case Persistence.DataDomainInfoKind.Memo:
							_ContentTextEdit.VerticalContentAlignment = VerticalAlignment.Top;
							_ContentTextEdit.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto;
							_ContentTextEdit.HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Disabled;
							_ContentTextEdit.TextWrapping = TextWrapping.Wrap;
							_ContentTextEdit.AcceptsReturn = true;

							_ContentTextEdit.SetValue(EnterKeyTraversal.IsEnabledProperty, false);

							break;
						case Persistence.DataDomainInfoKind.Numeric_0_Dec:
							_ContentTextEdit.MaskUseAsDisplayFormat = true;
							_ContentTextEdit.MaskCulture = CultureInfo.CurrentCulture;
							_ContentTextEdit.Mask = "#,###,##0";
							_ContentTextEdit.MaskType = DevExpress.Wpf.Editors.MaskType.Numeric;
							_ContentTextEdit.HorizontalAlignment = HorizontalAlignment.Right;
							break;
						case Persistence.DataDomainInfoKind.Numeric_1_Dec:
							_ContentTextEdit.MaskUseAsDisplayFormat = true;
							_ContentTextEdit.MaskCulture = CultureInfo.CurrentCulture;
							_ContentTextEdit.Mask = "#,###,##0.0";
							_ContentTextEdit.MaskType = DevExpress.Wpf.Editors.MaskType.Numeric;
							_ContentTextEdit.HorizontalAlignment = HorizontalAlignment.Right;
							break;
						case Persistence.DataDomainInfoKind.Numeric_2_Dec:
							_ContentTextEdit.MaskUseAsDisplayFormat = true;
							_ContentTextEdit.MaskCulture = CultureInfo.CurrentCulture;
							_ContentTextEdit.Mask = "#,###,##0.00";
							_ContentTextEdit.MaskType = DevExpress.Wpf.Editors.MaskType.Numeric;
							_ContentTextEdit.HorizontalAlignment = HorizontalAlignment.Right;
							break;
						case Persistence.DataDomainInfoKind.Numeric_3_Dec:
							_ContentTextEdit.MaskUseAsDisplayFormat = true;
							_ContentTextEdit.MaskCulture = CultureInfo.CurrentCulture;
							_ContentTextEdit.Mask = "#,###,##0.000";
							_ContentTextEdit.MaskType = DevExpress.Wpf.Editors.MaskType.Numeric;
							_ContentTextEdit.HorizontalAlignment = HorizontalAlignment.Right;
							break;
						case Persistence.DataDomainInfoKind.Money_0_Dec:
						case Persistence.DataDomainInfoKind.Money_1_Dec:
						case Persistence.DataDomainInfoKind.Money_2_Dec:
						case Persistence.DataDomainInfoKind.Money_3_Dec:
							_ContentTextEdit.MaskUseAsDisplayFormat = true;
							_ContentTextEdit.MaskCulture = CultureInfo.CurrentCulture;
							_ContentTextEdit.Mask = "c";
							_ContentTextEdit.MaskType = DevExpress.Wpf.Editors.MaskType.Numeric;
							_ContentTextEdit.HorizontalAlignment = HorizontalAlignment.Right;
							break;
						case Persistence.DataDomainInfoKind.Percent_0_Dec:
						case Persistence.DataDomainInfoKind.Percent_1_Dec:
						case Persistence.DataDomainInfoKind.Percent_2_Dec:
						case Persistence.DataDomainInfoKind.Percent_3_Dec:
							_ContentTextEdit.MaskUseAsDisplayFormat = true;
							_ContentTextEdit.MaskCulture = CultureInfo.CurrentCulture;
							_ContentTextEdit.Mask = "P";
							_ContentTextEdit.MaskType = DevExpress.Wpf.Editors.MaskType.Numeric;
							_ContentTextEdit.HorizontalAlignment = HorizontalAlignment.Right;
							break;
						case Persistence.DataDomainInfoKind.Numeric_Custom:
							break;
						default:
							break;
					}
				}
			}
		}

		
		/// <summary>
		/// Uses the same control choice as GetCurrentValue and SetCurrentValue, typed as string.
		/// </summary>
		public void SetEditValue(String value)
		{
			if (this.IsPassword() == false)
				this._ContentTextEdit.Text = value;
			else
				this._ContentPasswordEdit.Password = value;
		}

		public String GetEditValue()
		{
			if (this.IsPassword() == false)
				return (this._ContentTextEdit.Text);
			else
				return (this._ContentPasswordEdit.Password);
		}

		/// <summary>
		/// Focusing raises GotKeyboardFocus, which shows the virtual keyboard and selects the
		/// value.
		/// </summary>
		public void SetFocus()
		{
			if (this.IsPassword() == false)
				this._ContentTextEdit.Focus();
			else
				this._ContentPasswordEdit.Focus();
		}
	}
}
