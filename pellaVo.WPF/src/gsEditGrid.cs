/*
 * A WPF editing grid that wraps a DevExpress GridControl and a companion gsScroller button bar,
 * both placed on the base control's _ContentCanvas. InitializeLayout creates the grid view and the
 * scroller and wires their events, and it creates the popup menu. DoNow adds the grid to the
 * canvas, InitializeStyle sizes and positions both parts, and AddColumn builds columns from
 * gsEditor descriptions. The focused grid row and the current item of the CollectionViewSource
 * view are synchronised both ways, and each sync also updates the scroller's ItemCount and
 * ItemActual. Committed edits raise OnRefreshDatabase, and DestroyComponent ends any pending row
 * edit before unhooking everything.
 */
using System;

namespace pellaVo.WPF
{
	public class gsEditGrid : gsEditBaseControl
	{
		public delegate void gsGridErrorHandler(object sender, string error, System.Exception e);
		public delegate void RefreshDatabaseHandler();
		String[] BText = new String[] { "Desplaz.", "Pag. Arr.", "Linea Arr.", "Línea Ab.", "Pag. Ab." };
		String[] BImag = new String[] { "tb_linprimera.png", "tb_pagarriba.png", "tb_linarriba.png", "tb_linabajo.png", "tb_pagabajo.png" };
		//Componentes
		gsPopupMenu gsPM;
		/// <summary>
		/// Created in InitializeLayout and set back to null in DestroyComponent, so members that
		/// touch it assume the layout has run and teardown has not.
		/// </summary>
		protected DevExpress.Wpf.Grid.GridControl _ContentGrid;
		/// <summary>
		/// Created in InitializeLayout whatever the bar mode, but added to the canvas only for the
		/// four modes that InitializeLayout handles. In None mode it exists but is never shown.
		/// </summary>
		protected gsScroller _ContentScroll;
		//Datos propios
		protected gsEnum.gsGridViewScrollerBarModeEnum gridScrollerBarMode = gsEnum.gsGridViewScrollerBarModeEnum.FullNormal;
		bool allowGroup = false;
		bool allowEdit = true;
		/// <summary>
		/// Read by CreatePopup to enable or disable the "Mayor" menu item. It must therefore be set
		/// before InitializeLayout creates the menu.
		/// </summary>
		protected bool gridCellsCanIncreaseSize = true;
		/// <summary>
		/// Read by CreatePopup to enable or disable the "Menor" menu item. Like the increase flag,
		/// it must be set before the menu is built.
		/// </summary>
		protected bool gridCellsCanDecreaseSize = true;
		/// <summary>
		/// Holds one entry per AddColumn call, in call order, and duplicates are kept.
		/// _ContentGrid_CustomColumnDisplayText scans it by field name to find lookup domains.
		/// </summary>
		protected System.Collections.Generic.List<pellaVo.Persistence.gsEditor> EditorCollection;
		//
		//GridScrollButtonMode
		public gsEnum.gsGridViewScrollerBarModeEnum GridScrollerBarMode
		{
			get { return gridScrollerBarMode; }
			set { gridScrollerBarMode = value; }
		}
		public bool AllowGroup
		{
			get { return allowGroup; }
			set { allowGroup = value; }
		}
		/// <summary>
		/// Indica si permite cambios
		/// </summary>
		public bool AllowEdit
		{
			get { return allowEdit; }
			set { allowEdit = value; }
		}
		public bool GridCellsCanIncreaseSize
		{
			get { return gridCellsCanIncreaseSize; }
			set { gridCellsCanIncreaseSize = value; }
		}
		public bool GridCellsCanDecreaseSize
		{
			get { return gridCellsCanDecreaseSize; }
			set { gridCellsCanDecreaseSize = value; }
		}
		#region "Inicialización"
		public gsEditGrid()
			: base()
		{
			//Inicialización de interfaz
			EditorCollection = new System.Collections.Generic.List<Persistence.gsEditor>();
			elementBorderThickness = new System.Windows.Thickness(1);
			this.ElementBorderThickness = new System.Windows.Thickness(0);
			this.ElementBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
			// The opacity is set on the brush created on the previous line, so the black
			// background is drawn at 15% strength without sharing a brush with other controls.
			this.ElementBackground.Opacity = 0.15;
			this.ElementFontColor = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
		}
		/// <summary>
		/// Adds the grid that InitializeLayout created, because InitializeLayout in this class adds
		/// only the scroller to the canvas. It must be called after InitializeLayout, or a null
		/// grid would be added.
		/// </summary>
		public void DoNow()
		{
			//Inicialización dentro del grid
			_ContentCanvas.Children.Add(this._ContentGrid);
		}
		#endregion
		#region "Atributos propios"
		/// <summary>
		/// Rebinds the grid to the View of the DataSource, which is cast to CollectionViewSource,
		/// so any other DataSource type fails the cast. A null DataSource clears the grid binding.
		/// </summary>
		protected override void BindingInfoChanged()
		{
			base.BindingInfoChanged();
			if (_ContentGrid != null)
			{
				if (DataSource == null)
				{
					// Clears the grid only when it is still bound, which avoids resetting a grid
					// that is already empty.
					if (_ContentGrid.DataSource != null)
						_ContentGrid.DataSource = null;
				}
				else if (_ContentGrid.DataSource != ((System.Windows.Data.CollectionViewSource)DataSource).View)
				{
					((System.Windows.Data.CollectionViewSource)DataSource).View.CurrentChanged -= new System.EventHandler(View_CurrentChanged);
					((System.Windows.Data.CollectionViewSource)DataSource).View.CurrentChanged += new System.EventHandler(View_CurrentChanged);
					_ContentGrid.DataSource = ((System.Windows.Data.CollectionViewSource)DataSource).View;
				}
			}
		}
		/// <summary>
		/// Does nothing until ComponentInitialized is true. When it runs, it creates the TableView,
		/// hooks the editor, focus, row and cell events, builds the scroller for the current mode,
		/// hooks the scroller buttons and finally creates the popup menu that ButtonAction needs.
		/// </summary>
		protected override void InitializeLayout()
		{
			if (ComponentInitialized)
			{
				base.InitializeLayout();
				//GridControl
				this._ContentGrid = new DevExpress.Wpf.Grid.GridControl();
				this._ContentGrid.View = new DevExpress.Wpf.Grid.TableView();
				// With editing off, the view navigates by whole rows, so the focus highlights a
				// row rather than a cell. With editing on, cell navigation lets each cell open its
				// editor.
				switch (this.AllowEdit)
				{
					case false:
						this._ContentGrid.View.AllowEditing = false;
						this._ContentGrid.View.NavigationStyle = DevExpress.Wpf.Grid.GridViewNavigationStyle.Row;
						break;
					case true:
						this._ContentGrid.View.AllowEditing = true;
						this._ContentGrid.View.NavigationStyle = DevExpress.Wpf.Grid.GridViewNavigationStyle.Cell;
						break;
				}
				// Editor buttons, such as dropdown arrows, appear only while a cell is being
				// edited, which keeps the read view uncluttered.
				this._ContentGrid.View.EditorButtonShowMode = DevExpress.Wpf.Grid.EditorButtonShowMode.ShowOnlyInEditor;
				this._ContentGrid.View.HiddenEditor += new DevExpress.Wpf.Grid.EditorEventHandler(View_HiddenEditor);
				this._ContentGrid.View.ShownEditor += new DevExpress.Wpf.Grid.EditorEventHandler(View_ShownEditor);
				this._ContentGrid.View.FocusedRowChanged += new DevExpress.Wpf.Grid.FocusedRowChangedEventHandler(View_FocusedRowChanged);
				if (this.DataSource != null)
					((System.Windows.Data.CollectionViewSource)this.DataSource).View.CurrentChanged += new System.EventHandler(View_CurrentChanged);
				this._ContentGrid.View.RowUpdated += new DevExpress.Wpf.Grid.RowEventHandler(View_RowUpdated);
				this._ContentGrid.View.CellValueChanged += new DevExpress.Wpf.Grid.CellValueChangedEventHandler(View_CellValueChanged);
				//Scroller
				this._ContentScroll = new gsScroller();
				// The height of 400 is provisional: InitializeStyle later sets the height from
				// innerSize. The four cases differ only in width, height kind and that height. The
				// None mode has no case here, so its scroller is never added to the canvas.
				switch (this.gridScrollerBarMode)
				{
					case gsEnum.gsGridViewScrollerBarModeEnum.FullWide:
						this._ContentScroll.BeginInit();
						this._ContentScroll.ScrollWidth = gsScroller.ScrollWidthEnum.Wider;
						this._ContentScroll.ScrollHeight = gsScroller.ScrollHeightEnum.Full;
						this._ContentScroll.Height = 400;
						this._ContentScroll.ElementBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
						this._ContentScroll.ElementBorderThickness = new System.Windows.Thickness(0);
						this._ContentScroll.EndInit();
						this._ContentScroll.ArrangeGridColsAndRows();
						//Agrega el componente
						this._ContentCanvas.Children.Add(this._ContentScroll);
						break;
					case gsEnum.gsGridViewScrollerBarModeEnum.FullNormal:
						this._ContentScroll.BeginInit();
						this._ContentScroll.ScrollWidth = gsScroller.ScrollWidthEnum.Normal;
						this._ContentScroll.ScrollHeight = gsScroller.ScrollHeightEnum.Full;
						this._ContentScroll.Height = 400;
						this._ContentScroll.ElementBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
						this._ContentScroll.ElementBorderThickness = new System.Windows.Thickness(0);
						this._ContentScroll.EndInit();
						this._ContentScroll.ArrangeGridColsAndRows();
						//Agrega el componente
						this._ContentCanvas.Children.Add(this._ContentScroll);
						break;
					case gsEnum.gsGridViewScrollerBarModeEnum.LitleV:
						this._ContentScroll.BeginInit();
						this._ContentScroll.ScrollWidth = gsScroller.ScrollWidthEnum.Normal;
						this._ContentScroll.ScrollHeight = gsScroller.ScrollHeightEnum.Basic;
						this._ContentScroll.Height = 400;
						this._ContentScroll.ElementBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
						this._ContentScroll.ElementBorderThickness = new System.Windows.Thickness(0);
						this._ContentScroll.EndInit();
						this._ContentScroll.ArrangeGridColsAndRows();
						//Agrega el componente
						this._ContentCanvas.Children.Add(this._ContentScroll);
						break;
					// The horizontal mode sets no height here; InitializeStyle gives it a fixed 30
					// by 90 size.
					case gsEnum.gsGridViewScrollerBarModeEnum.LitleH:
						this._ContentScroll.BeginInit();
						this._ContentScroll.ScrollWidth = gsScroller.ScrollWidthEnum.Normal;
						this._ContentScroll.ScrollHeight = gsScroller.ScrollHeightEnum.Horizontal;
						this._ContentScroll.ElementBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
						this._ContentScroll.ElementBorderThickness = new System.Windows.Thickness(0);
						this._ContentScroll.EndInit();
						this._ContentScroll.ArrangeGridColsAndRows();
						//Agrega el componente
						this._ContentCanvas.Children.Add(this._ContentScroll);
						break;
				}
				//Eventos de control de Scroller
				if (this._ContentScroll != null)
				{
					this._ContentScroll.ButtonLineDown += new gsScroller.gsScrollerEvent(this._ContentScroll_ButtonLineDown);
					this._ContentScroll.ButtonLineUp += new gsScroller.gsScrollerEvent(this._ContentScroll_ButtonLineUp);
					this._ContentScroll.ButtonPageDown += new gsScroller.gsScrollerEvent(this._ContentScroll_ButtonPageDown);
					this._ContentScroll.ButtonPageUp += new gsScroller.gsScrollerEvent(this._ContentScroll_ButtonPageUp);
					this._ContentScroll.ButtonAction += new gsScroller.gsScrollerEvent(this._ContentScroll_ButtonAction);
					this._ContentScroll.PositionChanged += new gsScroller.gsScrollerPositionEvent(this._ContentScroll_PositionChanged);
				}
				//Datos propios
				CreatePopup();
			}
		}
		/// <summary>
		/// Uses the focused row rather than the event's row, and casts it to DataRowView, so the
		/// grid must be bound to a DataTable-backed view. The row edit is ended, and subscribers
		/// are asked to save, only when the DataRow is no longer Unchanged.
		/// </summary>
		void View_CellValueChanged(object sender, DevExpress.Wpf.Grid.CellValueChangedEventArgs e)
		{
			System.Data.DataRowView RowVW = (System.Data.DataRowView)this._ContentGrid.GetRow(this._ContentGrid.View.FocusedRowHandle);
			if (RowVW != null)
			{
				if (RowVW.Row.RowState != System.Data.DataRowState.Unchanged)
				{
					RowVW.Row.EndEdit();
					this.RefreshDatabase();
				}
			}
		}
		/// <summary>
		/// Whenever the view is in editing mode, shows the on-screen keyboard for the editor and
		/// selects its whole text, so the first keystroke replaces the value. The editor's
		/// read-only flag does not change what happens.
		/// </summary>
		void View_ShownEditor(object sender, DevExpress.Wpf.Grid.EditorEventArgs e)
		{
			if (this._ContentGrid.View.IsEditing)
			{
				if (!e.Editor.IsReadOnly)
				{
					gsCore.ShowVirtualKeyboard(e.Editor);
				}
				else
				{
					gsCore.ShowVirtualKeyboard(e.Editor);
				}
				e.Editor.SelectAll();
			}
		}
		/// <summary>
		/// Pairs with View_ShownEditor, so the on-screen keyboard closes whenever the grid's editor
		/// closes.
		/// </summary>
		private void View_HiddenEditor(object sender, DevExpress.Wpf.Grid.EditorEventArgs e)
		{
			gsCore.HideVirtualKeyboard();
		}
		/// <summary>
		/// Fires after the grid commits a whole row, letting OnRefreshDatabase subscribers persist
		/// it.
		/// </summary>
		void View_RowUpdated(object sender, DevExpress.Wpf.Grid.RowEventArgs e)
		{
			this.RefreshDatabase();
		}
		#region "Eventos de gsScroller"
		/// <summary>
		/// Treats the scroller position as a grid row handle. Any exception from MoveFocusedRow,
		/// for example on a position past the last row, is swallowed, and focus stays where it was.
		/// </summary>
		void _ContentScroll_PositionChanged(object sender, int position)
		{
			try
			{
				// Skipping an equal handle avoids refocusing the same row, which would raise
				// FocusedRowChanged again for no change.
				if (this._ContentGrid.View.FocusedRowHandle != position)
					this._ContentGrid.View.MoveFocusedRow(position);
			}
			catch
			{
			}
		}
		/// <summary>
		/// Opens the grid menu next to the scroller. When gsCore._Version is 0, the PDF and EXCEL
		/// items are disabled, found by the same codes CreatePopup gives them. The parent window is
		/// disabled while the menu is open, and gsPM_Closed re-enables it. gsPM must already exist,
		/// which InitializeLayout ensures.
		/// </summary>
		void _ContentScroll_ButtonAction(object sender)
		{
			if (gsCore._Version == 0)
			{
				this.gsPM.GetPopupMenuItemByCodigo("PDF").IsEnabled = false;
				this.gsPM.GetPopupMenuItemByCodigo("EXCEL").IsEnabled = false;
			}
			((System.Windows.Window)this.ParentWindow).IsEnabled = false;
			gsCore.RepositionPopup(this.gsPM, this._ContentScroll, gsCore.PopupAlignEnum.Left);
			this.gsPM.IsOpen = true;
		}
		void _ContentScroll_ButtonPageUp(object sender)
		{
			// Moving focus here raises FocusedRowChanged, and that handler updates the bound
			// view's current item and the scroller counters. The three handlers below work the
			// same way.
			this._ContentGrid.View.MovePrevPage();
		}
		void _ContentScroll_ButtonPageDown(object sender)
		{
			this._ContentGrid.View.MoveNextPage();
		}
		void _ContentScroll_ButtonLineUp(object sender)
		{
			this._ContentGrid.View.MovePrevRow();
		}
		void _ContentScroll_ButtonLineDown(object sender)
		{
			this._ContentGrid.View.MoveNextRow();
		}
		#endregion
		/// <summary>
		/// Redraws the grid row at the view's current position, then copies the visible row count
		/// and the current position to the scroller so its indicator matches the data.
		/// </summary>
		void View_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			this._ContentGrid.RefreshRow(this._ContentGrid.GetRowHandleByListIndex(((System.Windows.Data.CollectionViewSource)this.DataSource).View.CurrentPosition));
			this._ContentScroll.ItemCount = _ContentGrid.VisibleRowCount;
			this._ContentScroll.ItemActual = ((System.Windows.Data.CollectionViewSource)this.DataSource).View.CurrentPosition;
		}
		/// <summary>
		/// Carries a change of the view's current item into the grid's focus. A CurrentPosition
		/// below 0 means there is no current item, and nothing moves.
		/// </summary>
		void View_CurrentChanged(object sender, System.EventArgs e)
		{
			int rowSeleccionadaGrid = this._ContentGrid.View.FocusedRowHandle;
			if (((System.Windows.Data.CollectionViewSource)this.DataSource).View != null)
			{
				if (((System.Windows.Data.CollectionViewSource)this.DataSource).View.CurrentPosition < 0)
					return;
				//Solo permite mover al row seleccionado si son diferentes
				if (rowSeleccionadaGrid != this._ContentGrid.GetRowHandleByListIndex(((System.Windows.Data.CollectionViewSource)this.DataSource).View.CurrentPosition))
				{
					this._ContentGrid.View.FocusedRowHandle = this._ContentGrid.GetRowHandleByListIndex(((System.Windows.Data.CollectionViewSource)this.DataSource).View.CurrentPosition);
					this._ContentScroll.ItemCount = _ContentGrid.VisibleRowCount;
					// ItemActual receives the visible index, not the list index, so with sorting
					// or grouping the scroller shows the row's place in the displayed order.
					this._ContentScroll.ItemActual = _ContentGrid.GetRowVisibleIndexByHandle(_ContentGrid.View.FocusedRowHandle);
				}
			}
		}
		/// <summary>
		/// Carries a change of grid focus back into the bound view. If the view has no current
		/// item, the row handle is used directly as a list position. Otherwise the focused row
		/// object becomes current, unless the view's current row is a newly added DataRow that has
		/// not been committed.
		/// </summary>
		void View_FocusedRowChanged(object sender, DevExpress.Wpf.Grid.FocusedRowChangedEventArgs e)
		{
			if (this.DataSource == null)
				return;
			if (((System.Windows.Data.CollectionViewSource)this.DataSource).View != null)
			{
				if (((System.Windows.Data.CollectionViewSource)this.DataSource).View.CurrentPosition < 0)
				{
					try
					{
						// Negative row handles do not stand for data rows, so they are never used
						// as a list position.
						if (e.RowData.RowHandle.Value >= 0)
						{
							((System.Windows.Data.CollectionViewSource)DataSource).View.MoveCurrentToPosition(e.RowData.RowHandle.Value);
							this._ContentScroll.ItemCount = _ContentGrid.VisibleRowCount;
							this._ContentScroll.ItemActual = _ContentGrid.GetRowVisibleIndexByHandle(_ContentGrid.View.FocusedRowHandle);
						}
					}
					catch
					{
					}
					return;
				}
				if (((System.Windows.Data.CollectionViewSource)this.DataSource).View.CurrentPosition != -1)
					if (((System.Data.DataTable)((System.Windows.Data.CollectionViewSource)this.DataSource).Source).Rows.Count > ((System.Windows.Data.CollectionViewSource)this.DataSource).View.CurrentPosition)
					{
						try
						{
							// While the current DataRow is in the Added state, focus moving to
							// another row does not move the view, so the current item stays on the
							// new row.
							if (((System.Data.DataTable)((System.Windows.Data.CollectionViewSource)this.DataSource).Source).Rows[((System.Windows.Data.CollectionViewSource)this.DataSource).View.CurrentPosition].RowState != System.Data.DataRowState.Added)
							{
								try
								{
									int HandleAnterior = this._ContentGrid.View.FocusedRowHandle;
									((System.Windows.Data.CollectionViewSource)this.DataSource).View.MoveCurrentTo(this._ContentGrid.GetRow(this._ContentGrid.View.FocusedRowHandle));
									_ContentScroll.ItemCount = _ContentGrid.VisibleRowCount;
									_ContentScroll.ItemActual = _ContentGrid.GetRowVisibleIndexByHandle(_ContentGrid.View.FocusedRowHandle);
								}
								catch
								{
								}
							}
						}
						catch
						{
						}
					}
					else
					{
						try
						{
							int HandleAnterior = this._ContentGrid.View.FocusedRowHandle;
							((System.Windows.Data.CollectionViewSource)this.DataSource).View.MoveCurrentTo(this._ContentGrid.GetRow(this._ContentGrid.View.FocusedRowHandle));
							_ContentScroll.ItemCount = _ContentGrid.VisibleRowCount;
							_ContentScroll.ItemActual = _ContentGrid.GetRowVisibleIndexByHandle(_ContentGrid.View.FocusedRowHandle);
						}
						catch
						{
						}
					}
			}
		}
		public void RefreshComponent(object sender, System.EventArgs e)
		{
		}
		/// <summary>
		/// Sizes and places the scroller and the grid inside innerSize. It then applies the medium
		/// cell style, hooks the display-text handler and enables the EnterKeyTraversal attached
		/// property. Any exception in this block is swallowed, so a failed layout leaves the parts
		/// as they were.
		/// </summary>
		protected override void InitializeStyle()
		{
			if (ComponentInitialized)
			{
				try
				{
					// A control with zero height gets 40 before the base style runs, so the sizes
					// computed below are not built on a zero height.
					if (this.Height == 0)
						this.Height = 40;
					base.InitializeStyle();
					double scrollReservaAncho = 0;
					int DistanciaReservadaCaption;
					// A non-empty caption reserves a 16-pixel band at the top. Both the scroller
					// and the grid start below that band.
					if (this.Caption == "")
						DistanciaReservadaCaption = 0;
					else
						DistanciaReservadaCaption = 16;
					// scrollReservaAncho is the width kept free at the right for the scroller, 5
					// pixels more than its own width. For example, FullNormal with innerSize.Width
					// 500 puts a 30-wide scroller at left 465 and reserves 35.
					switch (this.gridScrollerBarMode)
					{
						// In None mode the scroller is still sized and placed like FullWide but
						// hidden, and no width is reserved for it, so the grid takes the full
						// width.
						case gsEnum.gsGridViewScrollerBarModeEnum.None:
							scrollReservaAncho = 0;
							this._ContentScroll.Width = 40;
							this._ContentScroll.Height = this.innerSize.Height - DistanciaReservadaCaption;
							PosicionaLeftTop(this._ContentScroll, this.innerSize.Width - 45, DistanciaReservadaCaption);
							this._ContentScroll.Visibility = System.Windows.Visibility.Hidden;
							break;
						case gsEnum.gsGridViewScrollerBarModeEnum.FullWide:
							scrollReservaAncho = 45;
							this._ContentScroll.Width = 40;
							this._ContentScroll.Height = this.innerSize.Height - DistanciaReservadaCaption;
							PosicionaLeftTop(this._ContentScroll, this.innerSize.Width - 45, DistanciaReservadaCaption);
							this._ContentScroll.Visibility = System.Windows.Visibility.Visible;
							break;
						case gsEnum.gsGridViewScrollerBarModeEnum.FullNormal:
							scrollReservaAncho = 35;
							this._ContentScroll.Width = 30;
							this._ContentScroll.Height = this.innerSize.Height - DistanciaReservadaCaption;
							PosicionaLeftTop(this._ContentScroll, this.innerSize.Width - 35, DistanciaReservadaCaption);
							this._ContentScroll.Visibility = System.Windows.Visibility.Visible;
							break;
						case gsEnum.gsGridViewScrollerBarModeEnum.LitleV:
							scrollReservaAncho = 35;
							this._ContentScroll.Width = 30;
							this._ContentScroll.Height = this.innerSize.Height - DistanciaReservadaCaption;
							PosicionaLeftTop(this._ContentScroll, this.innerSize.Width - 35, DistanciaReservadaCaption);
							this._ContentScroll.Visibility = System.Windows.Visibility.Visible;
							break;
						// The horizontal bar is a fixed 90 by 30 strip at the top right, so the
						// grid loses 90 pixels of width but its full height remains.
						case gsEnum.gsGridViewScrollerBarModeEnum.LitleH:
							scrollReservaAncho = 90;
							this._ContentScroll.Width = 90;
							this._ContentScroll.Height = 30;
							PosicionaLeftTop(this._ContentScroll, this.innerSize.Width - 95, DistanciaReservadaCaption);
							this._ContentScroll.Visibility = System.Windows.Visibility.Visible;
							break;
					}
					// Continuing the FullNormal example with innerSize 500 by 300 and a caption:
					// the grid is 500-10-35=455 wide and 300-16-6=278 high. It is placed at 5,19,
					// which leaves 5-pixel margins and a 3-pixel gap below the caption band.
					this._ContentGrid.Width = this.innerSize.Width - 10 - scrollReservaAncho;
					this._ContentGrid.Height = this.innerSize.Height - DistanciaReservadaCaption - 6;
					PosicionaLeftTop(this._ContentGrid, 5, DistanciaReservadaCaption + 3);
					this._ContentScroll.ArrangeGridColsAndRows();
					//Grid style resource
					this._ContentGrid.View.Style = (System.Windows.Style)gsDictionaryManager.Resource("mediana_CellContentStyle");
					this._ContentGrid.CustomColumnDisplayText += new DevExpress.Wpf.Grid.CustomColumnDisplayTextEventHandler(_ContentGrid_CustomColumnDisplayText);
					_ContentGrid.SetValue(EnterKeyTraversal.IsEnabledProperty, true);
				}
				catch 
				{
				}
			}
		}
		public void CreateComponent()
		{
		}
		void gsEditGrid_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
		{
		}
		void gsEditGrid_AddingNew(object sender, System.ComponentModel.AddingNewEventArgs e)
		{
		}
		void gsEditGrid_DataSourceChanged(object sender, System.EventArgs e)
		{
		}
		private void gsEditGrid_PositionChanged(object sender, System.EventArgs e)
		{
		}
		/// <summary>
		/// Closes the active cell editor, which also hides the on-screen keyboard through
		/// View_HiddenEditor.
		/// </summary>
		public void CloseEditor()
		{
			_ContentGrid.View.CloseEditor();
		}
		#endregion
		#region "GridConfigurarColumnas"
		/// <summary>
		/// Replaces the shown text of lookup columns. For each editor whose field name matches the
		/// column, the cell value is turned into a string key, such as 3 into "3". If the editor's
		/// domain is LookupData, the key's lookup value is shown, translated when the domain
		/// requires it. If several editors match, the last one wins.
		/// </summary>
		void _ContentGrid_CustomColumnDisplayText(object sender, DevExpress.Wpf.Grid.CustomColumnDisplayTextEventArgs e)
		{
			foreach (pellaVo.Persistence.gsEditor gsE in EditorCollection)
			{
				if (gsE.EditorField.FieldName == e.Column.FieldName)
				{
					pellaVo.Persistence.gsDataDomain gsD = pellaVo.Persistence.gsCommonDomains.GetDataDomainFindById(gsE.EditorDomain);
					if ((gsD != null) && (gsD.Domain_Kind == pellaVo.Persistence.DataDomainKind.LookupData))
					{
						if (!gsD.MustBeTranstated)
							e.DisplayText = (string)gsD.Domain_Lookup.GetValueFromKey(Convert.ToString(e.Value));
						else
							e.DisplayText = gsLanguaje.GetLanguajeString((string)gsD.Domain_Lookup.GetValueFromKey(Convert.ToString(e.Value)));
					}
				}
			}
		}
		private void ClearColumns()
		{
			this._ContentGrid.Columns.Clear();
		}
		/// <summary>
		/// Tears the control down in a fixed order. It first unhooks the scroller, then closes the
		/// editor and ends any pending edit on the current DataRow. Next it asks subscribers to
		/// save, and only then unhooks the view and grid events and clears the references. Both
		/// middle steps swallow their exceptions, so a failed save does not stop the teardown.
		/// </summary>
		protected override void DestroyComponent()
		{
			this._ContentScroll.ButtonLineDown -= new gsScroller.gsScrollerEvent(this._ContentScroll_ButtonLineDown);
			this._ContentScroll.ButtonLineUp -= new gsScroller.gsScrollerEvent(this._ContentScroll_ButtonLineUp);
			this._ContentScroll.ButtonPageDown -= new gsScroller.gsScrollerEvent(this._ContentScroll_ButtonPageDown);
			this._ContentScroll.ButtonPageUp -= new gsScroller.gsScrollerEvent(this._ContentScroll_ButtonPageUp);
			this._ContentScroll.ButtonAction -= new gsScroller.gsScrollerEvent(this._ContentScroll_ButtonAction);
			this._ContentScroll.PositionChanged -= new gsScroller.gsScrollerPositionEvent(this._ContentScroll_PositionChanged);
			try
			{
				_ContentGrid.View.CloseEditor();
				// The DataRow at the view's current position gets EndEdit only when its state is
				// not Unchanged, so a row still being edited is committed before the save request
				// below.
				if (((System.Windows.Data.CollectionViewSource)this.DataSource).View != null)
					if (((System.Windows.Data.CollectionViewSource)this.DataSource).View.CurrentPosition != -1)
						if (((System.Data.DataTable)((System.Windows.Data.CollectionViewSource)this.DataSource).Source).Rows[((System.Windows.Data.CollectionViewSource)this.DataSource).View.CurrentPosition].RowState != System.Data.DataRowState.Unchanged)
							((System.Data.DataTable)((System.Windows.Data.CollectionViewSource)this.DataSource).Source).Rows[((System.Windows.Data.CollectionViewSource)this.DataSource).View.CurrentPosition].EndEdit();
			}
			catch
			{
			}
			try
			{
				RefreshDatabase();
			}
			catch
			{
			}
			// The DataSource is checked here because the earlier block may have failed on a null
			// DataSource inside its try.
			if (this.DataSource != null && ((System.Windows.Data.CollectionViewSource)this.DataSource).View != null)
				((System.Windows.Data.CollectionViewSource)this.DataSource).View.CurrentChanged -= new System.EventHandler(View_CurrentChanged);
			this._ContentGrid.View.HiddenEditor -= new DevExpress.Wpf.Grid.EditorEventHandler(View_HiddenEditor);
			this._ContentGrid.View.ShownEditor -= new DevExpress.Wpf.Grid.EditorEventHandler(View_ShownEditor);
			this._ContentGrid.View.FocusedRowChanged -= new DevExpress.Wpf.Grid.FocusedRowChangedEventHandler(View_FocusedRowChanged);
			this._ContentGrid.View.RowUpdated -= new DevExpress.Wpf.Grid.RowEventHandler(View_RowUpdated);
			this._ContentGrid.View.CellValueChanged -= new DevExpress.Wpf.Grid.CellValueChangedEventHandler(View_CellValueChanged);
			this._ContentGrid.CustomColumnDisplayText -= new DevExpress.Wpf.Grid.CustomColumnDisplayTextEventHandler(_ContentGrid_CustomColumnDisplayText);
			// Unbinding before the fields are set to null lets the grid release the view. After
			// this, members that use _ContentGrid, _ContentScroll or gsPM cannot be used until the
			// layout is built again.
			this._ContentGrid.DataSource = null;
			this._ContentGrid = null;
			this._ContentScroll = null;
			this.EditorCollection = null;
			this.gsPM = null;
			base.DestroyComponent();
		}
		/// <summary>
		/// Se ha producido un error de la grid
		/// </summary>
		public event gsEditGrid.gsGridErrorHandler gsGridError;
		/// <summary>
		/// Evento ejecutado para refrescar base de datos
		/// </summary>
		public event gsEditGrid.RefreshDatabaseHandler OnRefreshDatabase;
		/// <summary>
		/// Raises OnRefreshDatabase with no arguments, so subscribers read the data themselves.
		/// With no subscriber it does nothing.
		/// </summary>
		public void RefreshDatabase()
		{
			if (OnRefreshDatabase != null)
				this.OnRefreshDatabase();
		}
		/// <summary>
		/// Builds one grid column from an editor description and records the editor for lookup
		/// display text. Header, width and visible index are set only for the Switch and Text
		/// editor kinds; other kinds keep the column defaults. The domain picks the edit mask and
		/// the number format used by summaries.
		/// </summary>
		public void AddColumn(pellaVo.Persistence.gsEditor gsE)
		{
			this.EditorCollection.Add(gsE);
			DevExpress.Wpf.Grid.GridColumn NuevaColumna = new DevExpress.Wpf.Grid.GridColumn();
			// A null or empty ColumnClass leaves the default cell style; otherwise the named style
			// resource is applied.
			if ((gsE.ColumnClass != null))
				if (gsE.ColumnClass != "")
					NuevaColumna.CellStyle = ((System.Windows.Style)gsDictionaryManager.Resource(gsE.ColumnClass));
			NuevaColumna.FieldName = gsE.EditorField.FieldName;
			// Unbound fields have no source column, so the grid is told to hold their values as
			// strings.
			if (gsE.EditorField.IsUnbound)
				NuevaColumna.UnboundType = DevExpress.Data.UnboundColumnType.String;
			NuevaColumna.ReadOnly = gsE.EditorReadOnly;
			if (gsE.EditorReadOnly)
				NuevaColumna.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
			else
				NuevaColumna.AllowEditing = DevExpress.Utils.DefaultBoolean.True;
			switch (gsE.EditorKind)
			{
				case gsEnum.EditorKindEnum.Switch:
					NuevaColumna.Header = gsE.EditorLabel;
					NuevaColumna.Width = gsE.EditorWidth;
					// The index is the column count before this column is added, so columns show
					// in the order AddColumn is called: the first gets 0, the second 1.
					NuevaColumna.VisibleIndex = this._ContentGrid.Columns.Count;
					break;
				case gsEnum.EditorKindEnum.Text:
					NuevaColumna.Header = gsE.EditorLabel;
					NuevaColumna.Width = gsE.EditorWidth;
					NuevaColumna.VisibleIndex = this._ContentGrid.Columns.Count;
					break;
			}
			// The default summary format shows the raw value. Domain cases with a numeric meaning
			// replace it so that totals match the cell format.
			String displayFormat = "{0}";
			pellaVo.Persistence.gsDataDomain gsD = this.GetDomain(gsE);
			if (gsD != null)
			{
				switch (gsD.Domain_InfoKind)
				{
					// Date and DateTime use the current culture's short date "d" and general
					// date-time "g" masks. The mask also serves as the display format.
					case Persistence.DataDomainInfoKind.Date:
						NuevaColumna.EditSettings = new DevExpress.Wpf.Editors.Settings.TextEditSettings();
						displayFormat = "{0:d}";
						((DevExpress.Wpf.Editors.Settings.TextEditSettings)NuevaColumna.EditSettings).Mask = "d";
						((DevExpress.Wpf.Editors.Settings.TextEditSettings)NuevaColumna.EditSettings).MaskCulture = System.Globalization.CultureInfo.CurrentCulture;
						((DevExpress.Wpf.Editors.Settings.TextEditSettings)NuevaColumna.EditSettings).MaskUseAsDisplayFormat = true;
						((DevExpress.Wpf.Editors.Settings.TextEditSettings)NuevaColumna.EditSettings).MaskType = DevExpress.Wpf.Editors.MaskType.DateTime;
						break;
					case Persistence.DataDomainInfoKind.DateTime:
						NuevaColumna.EditSettings = new DevExpress.Wpf.Editors.Settings.TextEditSettings();
						displayFormat = "{0:g}";
						((DevExpress.Wpf.Editors.Settings.TextEditSettings)NuevaColumna.EditSettings).Mask = "g";
						((DevExpress.Wpf.Editors.Settings.TextEditSettings)NuevaColumna.EditSettings).MaskCulture = System.Globalization.CultureInfo.CurrentCulture;
						((DevExpress.Wpf.Editors.Settings.TextEditSettings)NuevaColumna.EditSettings).MaskUseAsDisplayFormat = true;
						((DevExpress.Wpf.Editors.Settings.TextEditSettings)NuevaColumna.EditSettings).MaskType = DevExpress.Wpf.Editors.MaskType.DateTime;
						break;
					// The numeric masks allow up to ten integer digits, with 0 to 3 decimals
					// matching the domain kind. For example, Numeric_2_Dec edits as
					// "#########0.00" and totals as "{0:n2}".
					case Persistence.DataDomainInfoKind.Numeric_0_Dec:
						NuevaColumna.EditSettings = new DevExpress.Wpf.Editors.Settings.TextEditSettings();
						displayFormat = "{0:n0}";
						((DevExpress.Wpf.Editors.Settings.TextEditSettings)NuevaColumna.EditSettings).Mask = "#########0";
						((DevExpress.Wpf.Editors.Settings.TextEditSettings)NuevaColumna.EditSettings).MaskCulture = System.Globalization.CultureInfo.CurrentCulture;
						((DevExpress.Wpf.Editors.Settings.TextEditSettings)NuevaColumna.EditSettings).MaskUseAsDisplayFormat = true;
						((DevExpress.Wpf.Editors.Settings.TextEditSettings)NuevaColumna.EditSettings).MaskType = DevExpress.Wpf.Editors.MaskType.Numeric;
						break;
					case Persistence.DataDomainInfoKind.Numeric_1_Dec:
						NuevaColumna.EditSettings = new DevExpress.Wpf.Editors.Settings.TextEditSettings();
						displayFormat = "{0:n1}";
						((DevExpress.Wpf.Editors.Settings.TextEditSettings)NuevaColumna.EditSettings).Mask = "#########0.0";
						((DevExpress.Wpf.Editors.Settings.TextEditSettings)NuevaColumna.EditSettings).MaskCulture = System.Globalization.CultureInfo.CurrentCulture;
						((DevExpress.Wpf.Editors.Settings.TextEditSettings)NuevaColumna.EditSettings).MaskUseAsDisplayFormat = true;
						((DevExpress.Wpf.Editors.Settings.TextEditSettings)NuevaColumna.EditSettings).MaskType = DevExpress.Wpf.Editors.MaskType.Numeric;
						break;
					case Persistence.DataDomainInfoKind.Numeric_2_Dec:
						NuevaColumna.EditSettings = new DevExpress.Wpf.Editors.Settings.TextEditSettings();
						displayFormat = "{0:n2}";
						((DevExpress.Wpf.Editors.Settings.TextEditSettings)NuevaColumna.EditSettings).Mask = "#########0.00";
						((DevExpress.Wpf.Editors.Settings.TextEditSettings)NuevaColumna.EditSettings).MaskCulture = System.Globalization.CultureInfo.CurrentCulture;
						((DevExpress.Wpf.Editors.Settings.TextEditSettings)NuevaColumna.EditSettings).MaskUseAsDisplayFormat = true;
						((DevExpress.Wpf.Editors.Settings.TextEditSettings)NuevaColumna.EditSettings).MaskType = DevExpress.Wpf.Editors.MaskType.Numeric;
						break;
					case Persistence.DataDomainInfoKind.Numeric_3_Dec:
						NuevaColumna.EditSettings = new DevExpress.Wpf.Editors.Settings.TextEditSettings();
						displayFormat = "{0:n3}";
						((DevExpress.Wpf.Editors.Settings.TextEditSettings)NuevaColumna.EditSettings).Mask = "#########0.000";
						((DevExpress.Wpf.Editors.Settings.TextEditSettings)NuevaColumna.EditSettings).MaskCulture = System.Globalization.CultureInfo.CurrentCulture;
						((DevExpress.Wpf.Editors.Settings.TextEditSettings)NuevaColumna.EditSettings).MaskUseAsDisplayFormat = true;
						((DevExpress.Wpf.Editors.Settings.TextEditSettings)NuevaColumna.EditSettings).MaskType = DevExpress.Wpf.Editors.MaskType.Numeric;
						break;
					// All four percent kinds share the "P" mask and a "{0:n2}" summary format,
					// whatever decimal count the kind's name gives.
					case Persistence.DataDomainInfoKind.Percent_0_Dec:
					case Persistence.DataDomainInfoKind.Percent_1_Dec:
					case Persistence.DataDomainInfoKind.Percent_2_Dec:
					case Persistence.DataDomainInfoKind.Percent_3_Dec:
						NuevaColumna.EditSettings = new DevExpress.Wpf.Editors.Settings.TextEditSettings();
						displayFormat = "{0:n2}";
						((DevExpress.Wpf.Editors.Settings.TextEditSettings)NuevaColumna.EditSettings).Mask = "P";
						((DevExpress.Wpf.Editors.Settings.TextEditSettings)NuevaColumna.EditSettings).MaskCulture = System.Globalization.CultureInfo.CurrentCulture;
						((DevExpress.Wpf.Editors.Settings.TextEditSettings)NuevaColumna.EditSettings).MaskUseAsDisplayFormat = true;
						((DevExpress.Wpf.Editors.Settings.TextEditSettings)NuevaColumna.EditSettings).MaskType = DevExpress.Wpf.Editors.MaskType.Numeric;
						break;
					// All four money kinds share the culture currency mask "c" and a "{0:c2}"
					// summary format.
					case Persistence.DataDomainInfoKind.Money_0_Dec:
					case Persistence.DataDomainInfoKind.Money_1_Dec:
					case Persistence.DataDomainInfoKind.Money_2_Dec:
					case Persistence.DataDomainInfoKind.Money_3_Dec:
						NuevaColumna.EditSettings = new DevExpress.Wpf.Editors.Settings.TextEditSettings();
						displayFormat = "{0:c2}";
						((DevExpress.Wpf.Editors.Settings.TextEditSettings)NuevaColumna.EditSettings).Mask = "c";
						((DevExpress.Wpf.Editors.Settings.TextEditSettings)NuevaColumna.EditSettings).MaskCulture = System.Globalization.CultureInfo.CurrentCulture;
						((DevExpress.Wpf.Editors.Settings.TextEditSettings)NuevaColumna.EditSettings).MaskUseAsDisplayFormat = true;
						((DevExpress.Wpf.Editors.Settings.TextEditSettings)NuevaColumna.EditSettings).MaskType = DevExpress.Wpf.Editors.MaskType.Numeric;
						break;
					// A domain with any other info kind gets a plain text editor, left-aligned.
					// Without a domain no EditSettings are set at all.
					default:
						NuevaColumna.EditSettings = new DevExpress.Wpf.Editors.Settings.TextEditSettings();
						((DevExpress.Wpf.Editors.Settings.TextEditSettings)NuevaColumna.EditSettings).HorizontalContentAlignment = DevExpress.Wpf.Editors.Settings.EditSettingsHorizontalAlignment.Left;
						break;
				}
			}
			//Por defecto
			this._ContentGrid.Columns.Add(NuevaColumna);
			// Sum and Count add a total summary and a group summary. The group summary's format is
			// prefixed with ColumnOperationLiteral; for example, the literal "Total: " with
			// Numeric_2_Dec gives "Total: {0:n2}", which shows 1234.5 as "Total: 1,234.50" in an
			// English culture. The total summary row is turned on for any kind other than None.
			if (gsE.ColumnOperationKind != pellaVo.Persistence.gsEditor.ColumnOperationKindEnum.None)
			{
				switch (gsE.ColumnOperationKind)
				{
					case pellaVo.Persistence.gsEditor.ColumnOperationKindEnum.Sum:
						this._ContentGrid.TotalSummary.Add(new DevExpress.Wpf.Data.GridSummaryItem() { FieldName = gsE.EditorField.FieldName, SummaryType = DevExpress.Data.SummaryItemType.Sum, DisplayFormat = displayFormat });
						this._ContentGrid.GroupSummary.Add(new DevExpress.Wpf.Data.GridSummaryItem() { FieldName = gsE.EditorField.FieldName, SummaryType = DevExpress.Data.SummaryItemType.Sum, DisplayFormat = gsE.ColumnOperationLiteral + displayFormat });
						break;
					case pellaVo.Persistence.gsEditor.ColumnOperationKindEnum.Count:
						this._ContentGrid.TotalSummary.Add(new DevExpress.Wpf.Data.GridSummaryItem() { FieldName = gsE.EditorField.FieldName, SummaryType = DevExpress.Data.SummaryItemType.Count, DisplayFormat = "{0}" });
						this._ContentGrid.GroupSummary.Add(new DevExpress.Wpf.Data.GridSummaryItem() { FieldName = gsE.EditorField.FieldName, SummaryType = DevExpress.Data.SummaryItemType.Count, DisplayFormat = gsE.ColumnOperationLiteral + "{0}" });
						break;
				}
				this._ContentGrid.View.ShowTotalSummary = true;
			}
		}
		#endregion
		#region "Menú"
		/// <summary>
		/// Builds the scroller's menu: a 220 by 370 window with one column of 12 rows and 214 by 28
		/// items. Items are added between Freeze and UnFreeze. Their codes must match the switch in
		/// gsPM_MenuItemClick and the lookups in _ContentScroll_ButtonAction.
		/// </summary>
		private void CreatePopup()
		{
			gsPM = new gsPopupMenu();
			gsPM.ContextMenuClosing += new System.Windows.Controls.ContextMenuEventHandler(gsPM_ContextMenuClosing);
			gsPM.Closed += new EventHandler(gsPM_Closed);
			gsPM.WindowWidth = 220;
			gsPM.WindowHeight = 370;
			gsPM.MenuCols = 1;
			gsPM.MenuRows = 12;
			gsPM.EndInit();
			gsPM.Freeze();
			CreatePopupMenuItem(214, 28, "Principio", 0, gsLanguaje.GetLanguajeString("Ir al principio"));
			CreatePopupMenuItem(214, 28, "Final", 1, gsLanguaje.GetLanguajeString("Ir al Final"));
			CreatePopupMenuItem(214, 28, "2", 2, "_");
			// When the size flags forbid it, the item is still created so the list keeps its
			// order, but it is disabled through the returned item.
			if (!gridCellsCanIncreaseSize)
				CreatePopupMenuItem(214, 28, "Mayor", 3, gsLanguaje.GetLanguajeString("Vista Mayor")).IsEnabled = false;
			else
				CreatePopupMenuItem(214, 28, "Mayor", 3, gsLanguaje.GetLanguajeString("Vista Mayor"));
			CreatePopupMenuItem(214, 28, "Mediana", 4, gsLanguaje.GetLanguajeString("Vista Normal"));
			if (!gridCellsCanDecreaseSize)
				CreatePopupMenuItem(214, 28, "Menor", 5, gsLanguaje.GetLanguajeString("Vista Menor")).IsEnabled = false;
			else
				CreatePopupMenuItem(214, 28, "Menor", 5, gsLanguaje.GetLanguajeString("Vista Menor"));
			CreatePopupMenuItem(214, 28, "6", 6, "_");
			CreatePopupMenuItem(214, 28, "Print", 7, gsLanguaje.GetLanguajeString("Imprimir"));
			CreatePopupMenuItem(214, 28, "PDF", 8, gsLanguaje.GetLanguajeString("Exportar a PDF"));
			CreatePopupMenuItem(214, 28, "EXCEL", 9, gsLanguaje.GetLanguajeString("Exportar a EXCEL"));
			CreatePopupMenuItem(214, 28, "6", 10, "_");
			// The "Salir" code has no case in gsPM_MenuItemClick, so choosing it only closes the
			// menu.
			CreatePopupMenuItem(214, 28, "Salir", 999, gsLanguaje.GetLanguajeString("Salir"));
			gsPM.UnFreeze();
			// With StaysOpen set, gsPM_MenuItemClick closes the menu itself through IsOpen.
			gsPM.StaysOpen = true;
			gsPM.MenuItemClick += new gsPopupMenu.gsPopupMenuEventClick(gsPM_MenuItemClick);
		}
		/// <summary>
		/// Crea un item en el menú con la forma del menú de la grid, ya que el propio
		/// constructor mete manos en la altura y ancho del item y así se queda uniforme.
		/// </summary>
		/// <param name="Width">Width del botón</param>
		/// <param name="Height">Height del botón</param>
		/// <param name="ItemCodigo">Código interno</param>
		/// <param name="ItemOrder">Orden del item</param>
		/// <param name="ItemText">Texto a mostrar</param>
		/// <returns>GridViewItemMenu</returns>
		public gsGridViewItemMenu CreatePopupMenuItem(int Width, int Height, string ItemCodigo, int ItemOrder, string ItemText)
		{
			// BeginInit and EndInit bracket the size and text settings so the item applies them
			// together. The item is returned so the caller can disable it.
			gsGridViewItemMenu ngp = new gsGridViewItemMenu();
			ngp.BeginInit();
			ngp.Width = Width;
			ngp.Height = Height;
			ngp.ItemCodigo = ItemCodigo;
			ngp.ItemOrder = ItemOrder;
			ngp.ItemText = ItemText;
			ngp.EndInit();
			this.gsPM.AddItem(ngp);
			return ngp;
		}
		/// <summary>
		/// Closes the menu before acting, which lets gsPM_Closed re-enable the parent window; the
		/// export commands disable it again for their own dialogs. Mayor, Mediana and Menor swap
		/// the view's style resource to change cell size. Unknown codes do nothing.
		/// </summary>
		void gsPM_MenuItemClick(object sender, string codigo)
		{
			this.gsPM.IsOpen = false;
			switch (codigo)
			{
				case "Principio":
					this._ContentGrid.View.MoveFirstRow();
					break;
				case "Final":
					this._ContentGrid.View.MoveLastRow();
					break;
				case "Mayor":
					this._ContentGrid.View.Style = (System.Windows.Style)gsDictionaryManager.Resource("mayor_CellContentStyle");
					break;
				case "Mediana":
					this._ContentGrid.View.Style = (System.Windows.Style)gsDictionaryManager.Resource("mediana_CellContentStyle");
					break;
				case "Menor":
					this._ContentGrid.View.Style = (System.Windows.Style)gsDictionaryManager.Resource("menor_CellContentStyle");
					break;
				case "Print":
					ShowPrintPreview((DevExpress.Wpf.Grid.TableView)this._ContentGrid.View);
					break;
				case "PDF":
					Command_PDF();
					break;
				case "EXCEL":
					Command_Excel();
					break;
			}
		}
		/// <summary>
		/// Undoes the disabling done in _ContentScroll_ButtonAction and returns focus to the main
		/// window.
		/// </summary>
		void gsPM_Closed(object sender, EventArgs e)
		{
			((System.Windows.Window)this.ParentWindow).IsEnabled = true;
			gsCore.FocusMain();
		}
		void gsPM_ContextMenuClosing(object sender, System.Windows.Controls.ContextMenuEventArgs e)
		{
		}
		/// <summary>
		/// Public entry point for the print preview, the same as the "Print" menu item.
		/// </summary>
		public void Command_Print()
		{
			ShowPrintPreview((DevExpress.Wpf.Grid.TableView)this._ContentGrid.View);
		}
		/// <summary>
		/// Asks for a .xls path with the parent window disabled. If the file exists, the user
		/// confirms overwriting and the file is deleted; otherwise the process stops with a
		/// message. It then exports, offers to open the file, and re-enables the parent window on
		/// every path.
		/// </summary>
		public void Command_Excel()
		{
			((System.Windows.Window)this.ParentWindow).IsEnabled = false;
			gsWindowCardSelectorSaveAs gsW = new gsWindowCardSelectorSaveAs(this.ParentWindow);
			gsW.BeginInit();
			gsW.Caption = "";
			gsW.Extensions.Clear();
			gsW.Extensions.Add(".xls");
			gsW.EndInit();
			if (gsW.ShowDialog() == true)
			{
				try
				{
					// Any exception from here to the export, including a failed delete, is caught
					// by the outer catch, which shows the generic failure message.
					System.IO.FileInfo info = new System.IO.FileInfo(gsW.GetDocument());
					if (info.Exists)
					{
						gsWindowMessage gsMne = new gsWindowMessage(this.ParentWindow);
						gsMne.BeginInit();
						gsMne.Kind = gsMessage.MensajeKind.Information;
						gsMne.Message = gsLanguaje.GetLanguajeString("El archivo ya existe. Si continúa se sobreescribirá.\n¿Desea continuar?");
						gsMne.StackTrace = "";
						gsMne.EndInit();
						if (gsMne.ShowDialog() == true)
							info.Delete();
						else
						{
							gsWindowMessage gsMn = new gsWindowMessage(this.ParentWindow);
							gsMn.BeginInit();
							gsMn.Kind = gsMessage.MensajeKind.Information;
							gsMn.Message = gsLanguaje.GetLanguajeString("Proceso de generación del archivo cancelado.");
							gsMn.StackTrace = "";
							gsMn.EndInit();
							gsMn.ShowDialog();
							gsW = null;
							((System.Windows.Window)this.ParentWindow).IsEnabled = true;
							gsCore.FocusMain();
							return;
						}
					}
					ExportToXls((DevExpress.Wpf.Grid.TableView)this._ContentGrid.View, gsW.GetDocument());
					gsWindowMessage gsM = new gsWindowMessage(this.ParentWindow);
					gsM.BeginInit();
					gsM.Kind = gsMessage.MensajeKind.Alert;
					gsM.Message = gsLanguaje.GetLanguajeString("El archivo se ha generado correctamente.\n¿Desea abrir el archivo guardado?");
					gsM.StackTrace = "";
					gsM.EndInit();
					if (gsM.ShowDialog() == true)
						try
						{
							// Starting the saved path opens it with the program the system
							// associates with the extension. A failure to open is ignored, because
							// the file has already been written.
							System.Diagnostics.Process.Start(gsW.GetDocument());
						}
						catch
						{
						}
				}
				catch
				{
					gsWindowMessage gsM = new gsWindowMessage(this.ParentWindow);
					gsM.BeginInit();
					gsM.Kind = gsMessage.MensajeKind.Information;
					gsM.Message = gsLanguaje.GetLanguajeString("Se ha producido un fallo al generar el archivo.");
					gsM.StackTrace = "";
					gsM.EndInit();
					gsM.ShowDialog();
				}
			}
			gsW = null;
			((System.Windows.Window)this.ParentWindow).IsEnabled = true;
			gsCore.FocusMain();
		}
		/// <summary>
		/// Same flow as Command_Excel, but it offers only .pdf and exports through ExportToPdf.
		/// </summary>
		public void Command_PDF()
		{
			((System.Windows.Window)this.ParentWindow).IsEnabled = false;
			gsWindowCardSelectorSaveAs gsW = new gsWindowCardSelectorSaveAs(this.ParentWindow);
			gsW.BeginInit();
			gsW.Caption = "";
			gsW.Extensions.Clear();
			gsW.Extensions.Add(".pdf");
			gsW.EndInit();
			if (gsW.ShowDialog() == true)
			{
				try
				{
					System.IO.FileInfo info = new System.IO.FileInfo(gsW.GetDocument());
					if (info.Exists)
					{
						gsWindowMessage gsMne = new gsWindowMessage(this.ParentWindow);
						gsMne.BeginInit();
						gsMne.Kind = gsMessage.MensajeKind.Information;
						gsMne.Message = gsLanguaje.GetLanguajeString("El archivo ya existe. Si continúa se sobreescribirá.\n¿Desea continuar?");
						gsMne.StackTrace = "";
						gsMne.EndInit();
						if (gsMne.ShowDialog() == true)
							info.Delete();
						else
						{
							gsWindowMessage gsMn = new gsWindowMessage(this.ParentWindow);
							gsMn.BeginInit();
							gsMn.Kind = gsMessage.MensajeKind.Information;
							gsMn.Message = gsLanguaje.GetLanguajeString("Proceso de generación del archivo cancelado.");
							gsMn.StackTrace = "";
							gsMn.EndInit();
							gsMn.ShowDialog();
							gsW = null;
							((System.Windows.Window)this.ParentWindow).IsEnabled = true;
							gsCore.FocusMain();
							return;
						}
					}
					ExportToPdf((DevExpress.Wpf.Grid.TableView)this._ContentGrid.View, gsW.GetDocument());
					gsWindowMessage gsM = new gsWindowMessage(this.ParentWindow);
					gsM.BeginInit();
					gsM.Kind = gsMessage.MensajeKind.Alert;
					gsM.Message = gsLanguaje.GetLanguajeString("El archivo se ha generado correctamente.\n¿Desea abrir el archivo guardado?");
					gsM.StackTrace = "";
					gsM.EndInit();
					if (gsM.ShowDialog() == true)
						try
						{
							System.Diagnostics.Process.Start(gsW.GetDocument());
						}
						catch
						{
						}
				}
				catch
				{
					gsWindowMessage gsM = new gsWindowMessage(this.ParentWindow);
					gsM.BeginInit();
					gsM.Kind = gsMessage.MensajeKind.Information;
					gsM.Message = gsLanguaje.GetLanguajeString("Se ha producido un fallo al generar el archivo.");
					gsM.StackTrace = "";
					gsM.EndInit();
					gsM.ShowDialog();
				}
			}
			gsW = null;
			((System.Windows.Window)this.ParentWindow).IsEnabled = true;
			gsCore.FocusMain();
		}
		/// <summary>
		/// Builds a printable document from the table view and shows it in a modal, topmost
		/// preview. The parent window is disabled only while the preview is open, and only when
		/// there is a parent window.
		/// </summary>
		private void ShowPrintPreview(DevExpress.Wpf.Grid.TableView view)
		{
			DevExpress.Wpf.Printing.UI.PrintPreviewWindow previewWindow = new DevExpress.Wpf.Printing.UI.PrintPreviewWindow();
			DevExpress.Wpf.Printing.VisualDataNodeLink visualDataNodeLink = new DevExpress.Wpf.Printing.VisualDataNodeLink((DevExpress.Wpf.Printing.IRootDataNodeSource)view);
			previewWindow.PrintingSystem = visualDataNodeLink.PrintingSystem;
			visualDataNodeLink.CreateDocument(true);
			previewWindow.Topmost = true;
			if (this.ParentWindow != null)
				((System.Windows.Window)this.ParentWindow).IsEnabled = false;
			((System.Windows.Window)previewWindow).ShowDialog();
			if (this.ParentWindow != null)
				((System.Windows.Window)this.ParentWindow).IsEnabled = true;
		}
		/// <summary>
		/// Exports the table view to the given path through a printing link whose document is named
		/// "Grid Document". ExportToPdf below works the same way for PDF.
		/// </summary>
		private void ExportToXls(DevExpress.Wpf.Grid.TableView view, string fileName)
		{
			DevExpress.Wpf.Printing.VisualDataNodeLink visualDataNodeLink = new DevExpress.Wpf.Printing.VisualDataNodeLink((DevExpress.Wpf.Printing.IRootDataNodeSource)view, "Grid Document");
			visualDataNodeLink.ExportToXls(fileName);
		}
		private void ExportToPdf(DevExpress.Wpf.Grid.TableView view, string fileName)
		{
			DevExpress.Wpf.Printing.VisualDataNodeLink visualDataNodeLink = new DevExpress.Wpf.Printing.VisualDataNodeLink((DevExpress.Wpf.Printing.IRootDataNodeSource)view, "Grid Document");
			visualDataNodeLink.ExportToPdf(fileName);
		}
		/// <summary>
		/// Builds a cell style based on a resource. A data trigger binds to the row's DataContext
		/// property "IsEditedPrefix" plus the field name; for field "Amount" the path ends in
		/// ".IsEditedPrefixAmount". The cell background turns red while that value is true.
		/// </summary>
		private System.Windows.Style CreateStyle(string baseStyleResourceKey, DevExpress.Wpf.Grid.GridColumn baseColumn)
		{
			System.Windows.Style style = new System.Windows.Style()
			{
				BasedOn = (System.Windows.Style)FindResource(baseStyleResourceKey),
				TargetType = typeof(System.Windows.Controls.Control)
			};
			System.Windows.DataTrigger redTrigger = new System.Windows.DataTrigger()
			{
				Binding = new System.Windows.Data.Binding(DevExpress.Wpf.Grid.RowData.DataContextProperty.Name + ".IsEditedPrefix" + baseColumn.FieldName),
				Value = true
			};
			redTrigger.Setters.Add(new System.Windows.Setter() { Property = System.Windows.Controls.Control.BackgroundProperty, Value = System.Windows.Media.Brushes.Red });
			style.Triggers.Add(redTrigger);
			return style;
		}
		#endregion
	}
}
