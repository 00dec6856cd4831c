/*
 * Adapts a gsEditGrid to the abstract edit-control model: CreateComponent builds the grid and
 * copies onto it the properties set on this object, and later calls are passed on to it. Until
 * CreateComponent has run, DoNow, AddColumn, CloseEditor and the print and export commands do
 * nothing and GetVisualObject returns null. Grid errors are shown as error messages on the parent,
 * and the grid's database-refresh request is passed to the RefreshData subscribers of the attached
 * gsAbstractBinding.
 */
#region Directivas
using pellaVo.Persistence;
using pellaVo.WPF;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
#endregion

namespace pellaVo.Abstract
{
    public class gsAbstractEditGrid : gsAbstractEditBaseControl
    {
        #region Miembros de datos
        private gsEditGrid gsG;
        private object styleLabel;
        private object styleEdit;
        private bool allowGroup;
        private bool allowEdit = true;
        private List<gsField> fieldCollection;
        /// <summary>
        /// None unless a derived class changes it before CreateComponent copies it to the grid.
        /// </summary>
        private gsEnum.gsGridViewScrollerBarModeEnum gridScrollerBarMode = gsEnum.gsGridViewScrollerBarModeEnum.None;
        #endregion
        #region Constructores
        public gsAbstractEditGrid() { }
        public gsAbstractEditGrid(Object theParent) : base(theParent) { }
        #endregion
        #region Propiedades
        public object StyleLabel { get { return styleLabel; } set { styleLabel = value; } }
        public object StyleEdit { get { return styleEdit; } set { styleEdit = value; } }
        public bool AllowGroup { get { return allowGroup; } set { allowGroup = value; } }
        public bool AllowEdit { get { return allowEdit; } set { allowEdit = value; } }
        public List<gsField> FieldCollection { get { return fieldCollection; } set { fieldCollection = value; } }
        protected gsEnum.gsGridViewScrollerBarModeEnum GridScrollerBarMode { get { return gridScrollerBarMode; } set { gridScrollerBarMode = value; } }
        #endregion
        #region Métodos
        /// <summary>
        /// Properties are copied between BeginInit and EndInit, and the grid builds itself only
        /// after EndInit. The handlers are attached afterwards, so events raised while it is being
        /// built are not routed here.
        /// </summary>
        public void CreateComponent()
        {
            gsG = new gsEditGrid();
            gsG.BeginInit();
            gsG.Caption = this.Caption;
            gsG.Left = this.Left;
            gsG.Top = this.Top;
            gsG.Width = this.Width;
            gsG.Height = this.Height;
            gsG.OnlyRead = this.OnlyRead;
            gsG.Required = this.Required;
            gsG.DataSource = this.DataSource;
            gsG.Parent = this.Parent;
            gsG.ParentWindow = this.ParentWindow;
            gsG.AllowGroup = this.AllowGroup;
            gsG.AllowEdit = this.AllowEdit;
            // Hidden rather than Collapsed, so the grid keeps its layout space.
            if (!Visible)
                gsG.Visibility = Visibility.Hidden;
            gsG.GridScrollerBarMode = gridScrollerBarMode;
            gsG.EndInit();
            gsG.CreateComponent();
            SetInitialValue();
            gsG.gsGridError += new gsEditGrid.gsGridErrorHandler(gsG_gsGridError);
            gsG.OnRefreshDatabase += new gsEditGrid.RefreshDatabaseHandler(gsG_OnRefreshDatabase);
            // From then on, raising this control's RefreshComponent event refreshes the grid.
            RefreshComponent += new EventHandler(gsG.RefreshComponent);

        }

        public void DoNow()
        {
            if (gsG != null) gsG.DoNow();
        }

        /// <summary>
        /// The grid's message and the exception's stack trace are shown through an error message
        /// box owned by the parent.
        /// </summary>
        private void gsG_gsGridError(object sender, string error, Exception e)
        {
            gsAbstractMessage theMsg = new gsAbstractMessage(Parent);
            theMsg.Kind = gsMessage.MensajeKind.Error;
            theMsg.Message = error;
            theMsg.StackTrace = e.StackTrace;
            theMsg.Run(Parent);
        }

        private void SetInitialValue()
        {
        }
        /// <summary>
        /// The base cleanup runs first; the grid is disposed only if CreateComponent created one.
        /// </summary>
        protected override void DestroyComponent()
        {
            base.DestroyComponent();
            if (gsG != null)
            {
                gsG.Dispose();
            }
        }

        public void AddColumn(gsEditor gsE)
        {
            if (gsG != null) gsG.AddColumn(gsE);
        }

        public void CloseEditor()
        {
            if (gsG != null) gsG.CloseEditor();
        }
        /// <summary>
        /// AbstractBinding must be a gsAbstractBinding or the cast throws; the refresh itself is
        /// done by that binding's RefreshData subscribers.
        /// </summary>
        private void gsG_OnRefreshDatabase()
        {
            ((gsAbstractBinding)this.AbstractBinding).MustRefreshData();
        }

        public void Command_Print() { if (gsG != null) gsG.Command_Print(); }
        public void Command_Excel() { if (gsG != null) gsG.Command_Excel(); }
        public void Command_PDF() { if (gsG != null) gsG.Command_PDF(); }

        /// <summary>
        /// Keeps an existing grid's DataSource in step when the binding changes after creation.
        /// </summary>
        protected override void BindingChanged()
        {
            base.BindingChanged();
            if(gsG!=null)
                gsG.DataSource = this.DataSource;
        }

        #endregion
        /// <summary>
        /// Returns null before CreateComponent; callers add this object to their containers.
        /// </summary>
        public override object GetVisualObject()
        {
            return gsG;
        }
    }
}
