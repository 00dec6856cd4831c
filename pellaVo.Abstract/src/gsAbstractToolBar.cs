/*
 * Wraps a gsToolBar laid out as a grid of NumColumns by NumRows buttons and keeps its navigation,
 * Delete and Edit buttons enabled or disabled to match the current record of the bound data.
 * CreateComponent must run first, since AddStandardAction, AddCustomAction and Show use gstb
 * directly. Show then subscribes to the current-item and collection changes of the
 * CollectionViewSource view inside the gsAbstractBinding DataSource and to row events of its
 * DataTable, and each of these triggers UpdateState. Button clicks are relayed outward as item
 * codes, and DestroyComponent removes the subscriptions before disposing the toolbar.
 */
using System;
using System.Linq;

using System.Windows.Controls;
using System.Windows.Data;

using pellaVo;
using pellaVo.Persistence;
using pellaVo.WPF;

namespace pellaVo.Abstract
{
    public class gsAbstractToolBar: gsAbstractEditBaseControl
    {
        #region definições        

        #region custom events

        /// <summary>
        /// Subscribers receive this wrapper as sender, not the inner gsToolBar, plus the ItemCodigo
        /// of the clicked button.
        /// </summary>
        public delegate void AbstractToolBarButtonClickHandler(object sender, string ItemCodigo);
        public event AbstractToolBarButtonClickHandler OnAbstractToolBarButtonClick;

        #endregion

        /// <summary>
        /// Column and row counts are only read by CreateComponent when it builds the gsToolBar;
        /// changing them later has no effect on an existing grid.
        /// </summary>
        private int numColumns;
        
        public int NumColumns
        {
            get { return numColumns; }
            set { numColumns = value; }
        }
        private int numRows;

        public int NumRows
        {
            get { return numRows; }
            set { numRows = value; }
        }

        /// <summary>
        /// Null until CreateComponent runs; GetVisualObject returns it.
        /// </summary>
        public pellaVo.WPF.gsToolBar gstb;

        #endregion

        public gsAbstractToolBar()
        {
        }

        public gsAbstractToolBar(object theParent)
            : base(theParent)
        {
        }

        /// <summary>
        /// Chains to the parameterless constructor before storing the grid dimensions, which stay 0
        /// if another constructor is used and they are never set.
        /// </summary>
        public gsAbstractToolBar(int NumColumns, int NumRows)
            : this()
        {
            this.NumColumns = NumColumns;
            this.NumRows = NumRows;
        }

        public gsAbstractToolBar(object theParent, int NumColumns, int NumRows)
            : this(theParent)
        {
            this.NumColumns = NumColumns;
            this.NumRows = NumRows;
        }

        /// <summary>
        /// Copies the current geometry and parent into the new toolbar between BeginInit and
        /// EndInit, attaches the click relay, and only then builds the button grid with CreateGrid.
        /// </summary>
        public void CreateComponent()
        {
            gstb = new gsToolBar(NumColumns, NumRows);

            gstb.Parent = this.Parent;
            gstb.BeginInit();
            gstb.Top = this.Top;
            gstb.Left = this.Left;
            gstb.Width = this.Width;
            gstb.Height = this.Height;
            gstb.Parent = this.Parent;
            gstb.EndInit();

            gstb.OnToolBarButtonClick += new gsToolBar.ToolBarButtonClickHandler(gstb_OnToolBarButtonClick);

            gstb.CreateGrid();
        }

        /// <summary>
        /// Public entry to UpdateState, for refreshing button states on demand.
        /// </summary>
        public void initializeState()
        {
            UpdateState();
        }

        /// <summary>
        /// Every button is looked up by ItemCodigo and skipped when absent, so toolbars without
        /// some of these buttons are handled. Three independent try blocks keep a failure in one
        /// group from stopping the others.
        /// </summary>
        private void UpdateState()
        {
            gsGridViewItemButtonToolBar gsBTN;

            try
            {
                // Navigation rule, for example with Count 5: Position 0 disables First and Prior
                // and enables Next and Last; Position 4 (Count - 1) does the reverse; Position 2
                // enables all four. A Count of 0 or 1 disables all four, and this test comes
                // first, so a single row at Position 0 lands here rather than in the Position 0
                // branch. Cast or lookup failures in this block are swallowed and leave the four
                // buttons as they were.
                if (((gsAbstractBinding)this.DataSource).Count <= 1)
                {
                    gsBTN = gstb.gsActionsCollection.Find(delegate(gsGridViewItemButtonToolBar o) { return o.ItemCodigo == "First"; });
                    if (gsBTN != null) { gsBTN.IsEnabled = false; }

                    gsBTN = gstb.gsActionsCollection.Find(delegate(gsGridViewItemButtonToolBar o) { return o.ItemCodigo == "Prior"; });
                    if (gsBTN != null) { gsBTN.IsEnabled = false; }

                    gsBTN = gstb.gsActionsCollection.Find(delegate(gsGridViewItemButtonToolBar o) { return o.ItemCodigo == "Next"; });
                    if (gsBTN != null) { gsBTN.IsEnabled = false; }

                    gsBTN = gstb.gsActionsCollection.Find(delegate(gsGridViewItemButtonToolBar o) { return o.ItemCodigo == "Last"; });
                    if (gsBTN != null) { gsBTN.IsEnabled = false; }
                }
                else if (((gsAbstractBinding)this.DataSource).Position == 0)
                {
                    // First record of several: cannot move back, can move forward.
                    gsBTN = gstb.gsActionsCollection.Find(delegate(gsGridViewItemButtonToolBar o) { return o.ItemCodigo == "First"; });
                    if (gsBTN != null) { gsBTN.IsEnabled = false; }

                    gsBTN = gstb.gsActionsCollection.Find(delegate(gsGridViewItemButtonToolBar o) { return o.ItemCodigo == "Prior"; });
                    if (gsBTN != null) { gsBTN.IsEnabled = false; }

                    gsBTN = gstb.gsActionsCollection.Find(delegate(gsGridViewItemButtonToolBar o) { return o.ItemCodigo == "Next"; });
                    if (gsBTN != null) { gsBTN.IsEnabled = true; }

                    gsBTN = gstb.gsActionsCollection.Find(delegate(gsGridViewItemButtonToolBar o) { return o.ItemCodigo == "Last"; });
                    if (gsBTN != null) { gsBTN.IsEnabled = true; }
                }
                else if (((gsAbstractBinding)this.DataSource).Position == (((gsAbstractBinding)this.DataSource).Count - 1))
                {
                    // Last record: can move back, cannot move forward.
                    gsBTN = gstb.gsActionsCollection.Find(delegate(gsGridViewItemButtonToolBar o) { return o.ItemCodigo == "First"; });
                    if (gsBTN != null) { gsBTN.IsEnabled = true; }

                    gsBTN = gstb.gsActionsCollection.Find(delegate(gsGridViewItemButtonToolBar o) { return o.ItemCodigo == "Prior"; });
                    if (gsBTN != null) { gsBTN.IsEnabled = true; }

                    gsBTN = gstb.gsActionsCollection.Find(delegate(gsGridViewItemButtonToolBar o) { return o.ItemCodigo == "Next"; });
                    if (gsBTN != null) { gsBTN.IsEnabled = false; }

                    gsBTN = gstb.gsActionsCollection.Find(delegate(gsGridViewItemButtonToolBar o) { return o.ItemCodigo == "Last"; });
                    if (gsBTN != null) { gsBTN.IsEnabled = false; }
                }
                else
                {
                    // Any middle position allows movement both ways.
                    gsBTN = gstb.gsActionsCollection.Find(delegate(gsGridViewItemButtonToolBar o) { return o.ItemCodigo == "First"; });
                    if (gsBTN != null) { gsBTN.IsEnabled = true; }

                    gsBTN = gstb.gsActionsCollection.Find(delegate(gsGridViewItemButtonToolBar o) { return o.ItemCodigo == "Prior"; });
                    if (gsBTN != null) { gsBTN.IsEnabled = true; }

                    gsBTN = gstb.gsActionsCollection.Find(delegate(gsGridViewItemButtonToolBar o) { return o.ItemCodigo == "Next"; });
                    if (gsBTN != null) { gsBTN.IsEnabled = true; }

                    gsBTN = gstb.gsActionsCollection.Find(delegate(gsGridViewItemButtonToolBar o) { return o.ItemCodigo == "Last"; });
                    if (gsBTN != null) { gsBTN.IsEnabled = true; }
                }
            }
            catch
            {
            }

            // Delete is enabled only when the view exists, has a current item (CurrentPosition of
            // 0 or more) and the binding holds at least one row; every other outcome, including an
            // exception from the casts, disables it.
            try
            {
                if (((CollectionViewSource)((gsAbstractBinding)this.DataSource).DataSource).View != null)
                {
                    if (((CollectionViewSource)((gsAbstractBinding)this.DataSource).DataSource).View.CurrentPosition >= 0 &&
                        ((gsAbstractBinding)this.DataSource).Count > 0)
                    {
                        gsBTN = gstb.gsActionsCollection.Find(delegate(gsGridViewItemButtonToolBar o) { return o.ItemCodigo == "Delete"; });
                        if (gsBTN != null) { gsBTN.IsEnabled = true; }
                    }
                    else
                    {
                        gsBTN = gstb.gsActionsCollection.Find(delegate(gsGridViewItemButtonToolBar o) { return o.ItemCodigo == "Delete"; });
                        if (gsBTN != null) { gsBTN.IsEnabled = false; }
                    }
                }
                else
                {
                    gsBTN = gstb.gsActionsCollection.Find(delegate(gsGridViewItemButtonToolBar o) { return o.ItemCodigo == "Delete"; });
                    if (gsBTN != null) { gsBTN.IsEnabled = false; }
                }
            }
            catch
            {
                gsBTN = gstb.gsActionsCollection.Find(delegate(gsGridViewItemButtonToolBar o) { return o.ItemCodigo == "Delete"; });
                if (gsBTN != null) { gsBTN.IsEnabled = false; }
            }

            // Edit follows the same rule as Delete.
            try
            {
                if (((CollectionViewSource)((gsAbstractBinding)this.DataSource).DataSource).View != null)
                {
                    if (((CollectionViewSource)((gsAbstractBinding)this.DataSource).DataSource).View.CurrentPosition >= 0 &&
                        ((gsAbstractBinding)this.DataSource).Count > 0)
                    {
                        gsBTN = gstb.gsActionsCollection.Find(delegate(gsGridViewItemButtonToolBar o) { return o.ItemCodigo == "Edit"; });
                        if (gsBTN != null) { gsBTN.IsEnabled = true; }
                    }
                    else
                    {
                        gsBTN = gstb.gsActionsCollection.Find(delegate(gsGridViewItemButtonToolBar o) { return o.ItemCodigo == "Edit"; });
                        if (gsBTN != null) { gsBTN.IsEnabled = false; }
                    }
                }
                else
                {
                    gsBTN = gstb.gsActionsCollection.Find(delegate(gsGridViewItemButtonToolBar o) { return o.ItemCodigo == "Edit"; });
                    if (gsBTN != null) { gsBTN.IsEnabled = false; }
                }
            }
            catch
            {
                gsBTN = gstb.gsActionsCollection.Find(delegate(gsGridViewItemButtonToolBar o) { return o.ItemCodigo == "Edit"; });
                if (gsBTN != null) { gsBTN.IsEnabled = false; }
            }
        }

        /// <summary>
        /// Nothing is raised when no one subscribes to OnAbstractToolBarButtonClick.
        /// </summary>
        private void gstb_OnToolBarButtonClick(object sender, string ItemCodigo)
        {
            if (OnAbstractToolBarButtonClick != null)
                OnAbstractToolBarButtonClick(this, ItemCodigo);
        }

        /// <summary>
        /// Passes straight to gstb, so CreateComponent must have run.
        /// </summary>
        public void AddStandardAction(string Codigo, gsEnum.ToolBarAction tba)
        {
            this.gstb.AddStandardAction(Codigo, tba);
        }

        /// <summary>
        /// Besides adding the action to the toolbar, subscribes to its enabled changes so the
        /// matching button follows later IsEnabled updates.
        /// </summary>
        public void AddCustomAction(gsAction action)
        {
            gstb.AddCustomAction(action);
            action.OnEnabledChange += new gsAction.gsActionChangeEnabledHandler(action_OnEnabledChange);
        }

        private void action_OnEnabledChange(object sender)
        {
            // The button is matched by comparing ItemCodigo with the action's Codigo, and the
            // result is used without a null check, so a button with that code is expected to
            // exist.
            gsGridViewItemButtonToolBar gsBTN = gstb.gsActionsCollection.Find(delegate(gsGridViewItemButtonToolBar o) { return o.ItemCodigo == ((gsAction)sender).Codigo; });
            gsBTN.IsEnabled = ((gsAction)sender).IsEnabled;
        }

        /// <summary>
        /// Pushes the stored geometry to the inner toolbar; any exception, such as gstb still being
        /// null before CreateComponent, is swallowed.
        /// </summary>
        protected void Resized()
        {
            try
            {
                gstb.Top = this.Top;
                gstb.Left = this.Left;
                gstb.Width = this.Width;
                gstb.Height = this.Height;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Requires DataSource to be a gsAbstractBinding whose DataSource is a CollectionViewSource
        /// with a non-null View and whose TheDataTable is set; unlike UpdateState, these casts are
        /// not guarded. Handlers are attached before the final UpdateState so later navigation and
        /// row changes keep the buttons current. Calling Show again attaches the handlers a second
        /// time.
        /// </summary>
        public void Show()
        {
            gstb.Show();

            ((CollectionViewSource)((gsAbstractBinding)this.DataSource).DataSource).View.CurrentChanged += new EventHandler(View_CurrentChanged);
            ((CollectionViewSource)((gsAbstractBinding)this.DataSource).DataSource).View.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(View_CollectionChanged);

            ((gsAbstractBinding)this.DataSource).TheDataTable.TableNewRow += new System.Data.DataTableNewRowEventHandler(gsAbstractToolBar_TableNewRow);
            ((gsAbstractBinding)this.DataSource).TheDataTable.RowChanged += new System.Data.DataRowChangeEventHandler(gsAbstractToolBar_RowChanged);
            ((gsAbstractBinding)this.DataSource).TheDataTable.RowDeleted += new System.Data.DataRowChangeEventHandler(gsAbstractToolBar_RowDeleted);

            UpdateState();
        }

        /// <summary>
        /// Deleting or adding a row changes Count, which drives every button state.
        /// </summary>
        void gsAbstractToolBar_RowDeleted(object sender, System.Data.DataRowChangeEventArgs e)
        {
            UpdateState();
        }

        void gsAbstractToolBar_RowChanged(object sender, System.Data.DataRowChangeEventArgs e)
        {
        }

        void gsAbstractToolBar_TableNewRow(object sender, System.Data.DataTableNewRowEventArgs e)
        {
            UpdateState();
        }

        void View_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            UpdateState();
        }

        /// <summary>
        /// Moving the current item changes Position and CurrentPosition, the inputs of the
        /// navigation, Delete and Edit rules.
        /// </summary>
        void View_CurrentChanged(object sender, EventArgs e)
        {
            UpdateState();
        }

        #region métodos de IDisposable

        /// <summary>
        /// Detaches from the same view and DataTable that Show subscribed to, so DataSource must
        /// still point there; removing handlers that were never added does nothing. The base
        /// teardown runs before the toolbar is disposed, and gstb is checked because
        /// CreateComponent may never have run.
        /// </summary>
        protected override void DestroyComponent()
        {
            ((CollectionViewSource)((gsAbstractBinding)this.DataSource).DataSource).View.CurrentChanged -= View_CurrentChanged;
            ((CollectionViewSource)((gsAbstractBinding)this.DataSource).DataSource).View.CollectionChanged -= View_CollectionChanged;
            ((gsAbstractBinding)this.DataSource).TheDataTable.TableNewRow -= gsAbstractToolBar_TableNewRow;
            ((gsAbstractBinding)this.DataSource).TheDataTable.RowChanged -= gsAbstractToolBar_RowChanged;
            ((gsAbstractBinding)this.DataSource).TheDataTable.RowDeleted -= gsAbstractToolBar_RowDeleted;

            base.DestroyComponent();

            if (gstb != null)
                gstb.Dispose();
        }

        #endregion

        /// <summary>
        /// Returns the inner gsToolBar, or null before CreateComponent.
        /// </summary>
        public override object GetVisualObject()
        {
            return gstb;
        }
    }
}
