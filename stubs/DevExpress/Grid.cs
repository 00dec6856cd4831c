// Stand-in for the DevExpress WPF grid (DevExpress.Wpf.Grid, with DevExpress.Wpf.Data,
// DevExpress.Data and DevExpress.Utils), with the members that pellaVo.WPF's gsEditGrid,
// gsEditChart and gsCore use. The grid shows its view, a WPF DataGrid of the DataSource rows;
// a row handle is the row's index in the list (rows are neither grouped nor sorted here).
// Summaries, the column's unbound type and the view's navigation options are held, not drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using DevExpress.Wpf.Editors;
using DevExpress.Wpf.Editors.Settings;

namespace DevExpress.Data
{
    public enum SummaryItemType { Sum, Count }
    public enum UnboundColumnType { String }
}

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False }
}

namespace DevExpress.Wpf.Data
{
    public class GridSummaryItem
    {
        public string FieldName { get; set; }
        public DevExpress.Data.SummaryItemType SummaryType { get; set; }
        public string DisplayFormat { get; set; }
    }
}

namespace DevExpress.Wpf.Grid
{
    public enum GridViewNavigationStyle { Row, Cell }
    public enum EditorButtonShowMode { ShowOnlyInEditor }

    public delegate void EditorEventHandler(object sender, EditorEventArgs e);
    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);
    public delegate void RowEventHandler(object sender, RowEventArgs e);
    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);
    public delegate void CustomColumnDisplayTextEventHandler(object sender, CustomColumnDisplayTextEventArgs e);

    public class EditorEventArgs : EventArgs
    {
        public EditorEventArgs(BaseEdit editor) { Editor = editor; }
        public BaseEdit Editor { get; private set; }
    }

    public class RowHandle
    {
        public RowHandle(int value) { Value = value; }
        public int Value { get; private set; }
    }

    public class RowData : DependencyObject
    {
        public static readonly DependencyProperty DataContextProperty = DependencyProperty.Register("DataContext", typeof(object), typeof(RowData));

        public RowData(int rowHandle) { RowHandle = new RowHandle(rowHandle); }
        public RowHandle RowHandle { get; private set; }
    }

    public class FocusedRowChangedEventArgs : EventArgs
    {
        public FocusedRowChangedEventArgs(RowData rowData) { RowData = rowData; }
        public RowData RowData { get; private set; }
    }

    /// <summary>
    /// These args carry nothing here, while in DevExpress they give the updated row and its row
    /// handle.
    /// </summary>
    public class RowEventArgs : EventArgs { }

    /// <summary>
    /// These args carry nothing here, while in DevExpress they give the changed cell's column, its
    /// row handle and its new and old values.
    /// </summary>
    public class CellValueChangedEventArgs : EventArgs { }

    public class CustomColumnDisplayTextEventArgs : EventArgs
    {
        public CustomColumnDisplayTextEventArgs(GridColumn column, object value, string displayText)
        {
            Column = column;
            Value = value;
            DisplayText = displayText;
        }
        public GridColumn Column { get; private set; }
        public object Value { get; private set; }
        public string DisplayText { get; set; }
    }

    public class GridControl : ContentControl
    {
        public GridControl()
        {
            TotalSummary = new List<DevExpress.Wpf.Data.GridSummaryItem>();
            GroupSummary = new List<DevExpress.Wpf.Data.GridSummaryItem>();
        }

        public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;

        public TableView View
        {
            get { return (TableView)Content; }
            set { Content = value; }
        }
        public object DataSource
        {
            get { return View.ItemsSource; }
            set { View.ItemsSource = (IEnumerable)value; }
        }
        public ObservableCollection<DataGridColumn> Columns { get { return View.Columns; } }
        public List<DevExpress.Wpf.Data.GridSummaryItem> TotalSummary { get; private set; }
        public List<DevExpress.Wpf.Data.GridSummaryItem> GroupSummary { get; private set; }
        public int VisibleRowCount { get { return View.Items.Count; } }

        public object GetRow(int rowHandle)
        {
            return rowHandle >= 0 && rowHandle < View.Items.Count ? View.Items[rowHandle] : null;
        }
        public int GetRowHandleByListIndex(int listIndex) { return listIndex; }
        public int GetRowVisibleIndexByHandle(int rowHandle) { return rowHandle; }

        /// <summary>
        /// Shows the row's values again, as they stand in its item.
        /// </summary>
        public void RefreshRow(int rowHandle)
        {
            DataGridRow row = (DataGridRow)View.ItemContainerGenerator.ContainerFromIndex(rowHandle);
            if (row != null)
                foreach (DataGridColumn column in View.Columns)
                {
                    TextBlock text = column.GetCellContent(row) as TextBlock;
                    if (text != null)
                        text.GetBindingExpression(TextBlock.TextProperty).UpdateTarget();
                }
        }

        internal string DisplayText(GridColumn column, object value, string text)
        {
            CustomColumnDisplayTextEventArgs e = new CustomColumnDisplayTextEventArgs(column, value, text);
            if (CustomColumnDisplayText != null)
                CustomColumnDisplayText(this, e);
            return e.DisplayText;
        }
    }

    /// <summary>
    /// The grid's rows as a DataGrid: the focused row is the selected one, and the editor events
    /// follow the DataGrid's cell editing.
    /// </summary>
    public class TableView : DataGrid, DevExpress.Wpf.Printing.IRootDataNodeSource
    {
        public TableView()
        {
            AutoGenerateColumns = false;
            CanUserAddRows = false;
            CanUserDeleteRows = false;
        }

        public event EditorEventHandler ShownEditor;
        public event EditorEventHandler HiddenEditor;
        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event RowEventHandler RowUpdated;
        public event CellValueChangedEventHandler CellValueChanged;

        public bool AllowEditing
        {
            get { return !IsReadOnly; }
            set { IsReadOnly = !value; }
        }
        public GridViewNavigationStyle NavigationStyle { get; set; }
        public EditorButtonShowMode EditorButtonShowMode { get; set; }
        public bool ShowTotalSummary { get; set; }
        public bool IsEditing { get; private set; }
        public int FocusedRowHandle
        {
            get { return SelectedIndex; }
            set { SelectedIndex = value; }
        }

        public void MoveFocusedRow(int rowHandle)
        {
            if (Items.Count == 0)
                return;
            FocusedRowHandle = Math.Max(0, Math.Min(rowHandle, Items.Count - 1));
            ScrollIntoView(SelectedItem);
        }
        public void MovePrevRow() { MoveFocusedRow(FocusedRowHandle - 1); }
        public void MoveNextRow() { MoveFocusedRow(FocusedRowHandle + 1); }
        public void MovePrevPage() { MoveFocusedRow(FocusedRowHandle - PageRows); }
        public void MoveNextPage() { MoveFocusedRow(FocusedRowHandle + PageRows); }
        public void MoveFirstRow() { MoveFocusedRow(0); }
        public void MoveLastRow() { MoveFocusedRow(Items.Count - 1); }
        public void CloseEditor() { CommitEdit(); }

        // The rows that fit in the view: the DataGrid scrolls by rows, so its viewport height counts rows.
        int PageRows
        {
            get
            {
                ScrollViewer viewer = GetTemplateChild("DG_ScrollViewer") as ScrollViewer;
                return viewer == null ? 1 : Math.Max(1, (int)viewer.ViewportHeight);
            }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (FocusedRowChanged != null)
                FocusedRowChanged(this, new FocusedRowChangedEventArgs(new RowData(FocusedRowHandle)));
        }

        protected override void OnPreparingCellForEdit(DataGridPreparingCellForEditEventArgs e)
        {
            base.OnPreparingCellForEdit(e);
            IsEditing = true;
            if (ShownEditor != null && e.EditingElement is BaseEdit)
                ShownEditor(this, new EditorEventArgs((BaseEdit)e.EditingElement));
        }

        // The value reaches the row only after CellEditEnding, and the row is written only after
        // RowEditEnding: CellValueChanged and RowUpdated are raised once the DataGrid has done so.
        protected override void OnCellEditEnding(DataGridCellEditEndingEventArgs e)
        {
            base.OnCellEditEnding(e);
            IsEditing = false;
            if (HiddenEditor != null)
                HiddenEditor(this, new EditorEventArgs(e.EditingElement as BaseEdit));
            if (!e.Cancel && e.EditAction == DataGridEditAction.Commit)
                Dispatcher.BeginInvoke(new Action(() => { if (CellValueChanged != null) CellValueChanged(this, new CellValueChangedEventArgs()); }), DispatcherPriority.DataBind);
        }

        protected override void OnRowEditEnding(DataGridRowEditEndingEventArgs e)
        {
            base.OnRowEditEnding(e);
            if (!e.Cancel && e.EditAction == DataGridEditAction.Commit)
                Dispatcher.BeginInvoke(new Action(() => { if (RowUpdated != null) RowUpdated(this, new RowEventArgs()); }), DispatcherPriority.DataBind);
        }

        /// <summary>
        /// For printing and export: the column captions, then each row's texts as the grid shows them.
        /// </summary>
        public List<string[]> GetTextRows()
        {
            List<GridColumn> columns = Columns.OfType<GridColumn>().OrderBy(c => c.DisplayIndex).ToList();
            List<string[]> rows = new List<string[]>();
            rows.Add(columns.Select(c => Convert.ToString(c.Header ?? c.FieldName)).ToArray());
            foreach (object item in Items)
                rows.Add(columns.Select(c => c.DisplayText(TypeDescriptor.GetProperties(item)[c.FieldName]?.GetValue(item))).ToArray());
            return rows;
        }
    }

    /// <summary>
    /// A text column bound to FieldName. Its cells show the value formatted by the EditSettings'
    /// mask (when MaskUseAsDisplayFormat) and passed through the grid's CustomColumnDisplayText;
    /// a cell is edited in a TextEdit with the settings' mask.
    /// </summary>
    public class GridColumn : DataGridTextColumn, IValueConverter
    {
        public string FieldName { get; set; }
        public DevExpress.Data.UnboundColumnType UnboundType { get; set; }
        /// <summary>
        /// This is only held here, so False leaves the column editable, unlike DevExpress, where it
        /// stops editing in the column; only ReadOnly makes the DataGrid column read-only.
        /// </summary>
        public DevExpress.Utils.DefaultBoolean AllowEditing { get; set; }
        /// <summary>
        /// This is only held here, so it does not move the column, unlike DevExpress, where it sets
        /// the column's place among the visible columns; the shown order and GetTextRows follow
        /// DisplayIndex.
        /// </summary>
        public int VisibleIndex { get; set; }
        public TextEditSettings EditSettings { get; set; }
        public bool ReadOnly
        {
            get { return IsReadOnly; }
            set { IsReadOnly = value; }
        }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            TextBlock text = new TextBlock();
            text.SetBinding(TextBlock.TextProperty, new Binding(FieldName) { Mode = BindingMode.OneWay, Converter = this });
            return text;
        }

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            TextEdit edit = new TextEdit();
            // Only the mask string reaches the cell's editor, not the mask type, culture or
            // display option, while DevExpress builds the cell's editor from all of its
            // EditSettings.
            if (EditSettings != null)
                edit.Mask = EditSettings.Mask;
            edit.SetBinding(TextBox.TextProperty, new Binding(FieldName));
            return edit;
        }

        internal string DisplayText(object value)
        {
            string text = EditSettings != null && EditSettings.MaskUseAsDisplayFormat
                ? string.Format(EditSettings.MaskCulture, "{0:" + EditSettings.Mask + "}", value)
                : Convert.ToString(value);
            GridControl grid = DataGridOwner == null ? null : DataGridOwner.Parent as GridControl;
            return grid == null ? text : grid.DisplayText(this, value, text);
        }

        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DisplayText(value);
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
