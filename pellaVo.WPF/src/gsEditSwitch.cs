/*
 * Edits a two-state string field through a single switch item: ValueYes shows the switch selected
 * with TextYes, and ValueNo shows it cleared with TextNo. Once ComponentInitialized is set,
 * InitializeLayout adds the switch to the content canvas, hooks its click and loads the starting
 * value. SetValue is the one path that changes the state. It is reached from clicks, from changes
 * of the data view's current row and from SetCurrentValue, and it writes the result back to the
 * current DataTable row. Clicks are then reported through OnButtonClick.
 */
using System;
using System.Windows;
using System.Data;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Data;
using System.Runtime.CompilerServices;

//--------------------------------------------------------
namespace pellaVo.WPF
{
    /// <summary>
    /// Componente para String que se muestra en forma de dos botones switch ON/OFF (togglebuttons)
    /// </summary>
    public class gsEditSwitch : gsEditBaseControl
    {
        //Componente
        private gsGridViewItemSwitch _ContentSwitch;
        public delegate void ButtonClickHandler(Object sender);
        /// <summary>
        /// Raised after each click, once the new value has been applied and written to the row; the
        /// sender is this control.
        /// </summary>
        public event ButtonClickHandler OnButtonClick;
        //Variables internas
        protected string caption;
        /// <summary>
        /// Shown labels; they are passed through gsLanguaje when IsTranslationEnabled is true.
        /// </summary>
        private string textNo = "Inactivo";
        private string textYes = "Activo";
        /// <summary>
        /// Stored strings for the two states; SetValue treats any other value as ValueYes.
        /// </summary>
        private string valueNo;
        private string valueYes;
        /// <summary>
        /// Current stored string; it starts null, and SetValue does nothing when given the string
        /// it already holds.
        /// </summary>
        private string value;
        public bool IsTranslationEnabled = true;
        
        //Propiedades
        public string Caption
        {
            get { return caption;}
            // SetCaption and SetValue both write ItemText, so the caption stays only until the
            // next state change replaces it with TextYes or TextNo.
            set {caption = value; SetCaption();}            
        }
        public string TextNo
        {
            get { return textNo; }
            set { textNo = value; }
        }
        public string TextYes
        {
            get { return textYes; }
            set { textYes = value; }
        }
        public string ValueNo
        {
            get { return valueNo; }
            set { valueNo = value; }
        }
        public string ValueYes
        {
            get { return valueYes; }
            set { valueYes = value; }
        }
        //--------------------------------------------------------
        public gsEditSwitch()
        {
            
            this.Width = 80;
            this.Height = 40;
            this.elementBorderThickness = new Thickness(0);
            this.elementBackground = new SolidColorBrush(Colors.Transparent); 
            // Created here rather than in InitializeLayout, so Caption can be set on it before
            // initialization.
            this._ContentSwitch = new gsGridViewItemSwitch();
        }
        //--------------------------------------------------------
        protected override void InitializeLayout()
        {
            if (this.ComponentInitialized)
            {
                base.InitializeLayout();

                // These sizes are provisional; InitializeStyle resizes the switch to innerSize.
                this._ContentSwitch.BeginInit();
                this._ContentSwitch.Width = this.Width;
                this._ContentSwitch.Height = this.Height;
                this._ContentSwitch.ItemOrder = 0;
                this._ContentSwitch.ItemCodigo = "Switch";
                // The handler ignores the item code passed with the click.
                this._ContentSwitch.OnButtonsGridItemsClick +=new gsGridViewItem.ButtonsGridItemsClick(_ContentButton_Click);
                this._ContentSwitch.EndInit();

                this._ContentCanvas.Children.Add(this._ContentSwitch);

                // Runs after the switch is on the canvas, so the first SetValue updates an element
                // that is already placed.
                this.InitializeValue();
            }
        }
        //--------------------------------------------------------
        private void _ContentButton_Click(Object sender, string ButtonCodigo)
        {
             // ItemSelected is read as the state before the click and inverted: selected becomes
             // ValueNo and cleared becomes ValueYes; SetValue then sets ItemSelected to match.
             if (((gsGridViewItemSwitch)sender).ItemSelected)
             {
                 SetValue(valueNo);
                 
             }
             else
             {
                 SetValue(valueYes);             
             }
             if (OnButtonClick != null)
             {
                 OnButtonClick(this);
             }
        }
        //--------------------------------------------------------
        protected override void InitializeStyle()
        {
            if (this.ComponentInitialized)
            {
                try
                {

                    // Base styling runs first; the switch then fills innerSize from the top-left
                    // corner of the canvas.
                    base.InitializeStyle();

                    this._ContentSwitch.Width = this.innerSize.Width;
                    this._ContentSwitch.Height = this.innerSize.Height;
                    this.PosicionaLeftTop(this._ContentSwitch, 0, 0);
                }
                catch { }
            }
        }
        //--------------------------------------------------------
        private void SetCaption()
        {
            try
            {
                // An exception from the switch is ignored and the previous text remains.
                this._ContentSwitch.ItemText = this.Caption;                
            }
            catch
            {
            }
        }
        //--------------------------------------------------------
        public void InitializeValue()
        {
            // With an editor and a data source, the value follows the view's current row; the
            // handler is also called once here so the switch shows the row that is already
            // current.
            if ((this.Editor != null) && (this.DataSource != null))
            {
                ((System.Windows.Data.CollectionViewSource)this.DataSource).View.CurrentChanged += new System.EventHandler(View_CurrentChanged);
                View_CurrentChanged(null, null);
            }
            else
            {
                // Resetting value makes SetValue's equality check see a change, so the default
                // ValueYes state is drawn and written.
                this.value = "";
                SetValue(valueYes);
            }
        }
        //--------------------------------------------------------
        void View_CurrentChanged(object sender, System.EventArgs e)
        {
            // CurrentPosition is −1 when the view has no current item; that and any position past
            // the row count leave the switch unchanged, and other positions index DataTable.Rows
            // directly.
            int cur = ((System.Windows.Data.CollectionViewSource)this.DataSource).View.CurrentPosition;
            if ((cur != -1) && (cur < ((DataTable)((System.Windows.Data.CollectionViewSource)this.dataSource).Source).Rows.Count))
            {
                // Field<string> gives null for a DBNull cell, and SetValue then handles null like
                // any other value that matches neither state.
                SetValue(((DataTable)((System.Windows.Data.CollectionViewSource)this.dataSource).Source).Rows[cur].Field<string>(Editor.EditorField.FieldName));            
            }
        }
        //--------------------------------------------------------
        public void SetValue(string valor)
        {
            if (this.value != valor)
            {
                // Normalising example: with ValueYes "S" and ValueNo "N", a row holding "X" gives
                // value "S", selects the switch, and SetDatabase then writes "S" back because the
                // row differs.
                if ((valor != valueYes) && (valor != valueNo))
                {
                    this.value = valueYes;
                }
                else
                {
                    this.value = valor;
                }

                if (this.value == valueYes)
                {
                    this._ContentSwitch.ItemSelected = true;
                    if (this.IsTranslationEnabled)
                    {
                        // The label is looked up at each change, so the current language is used.
                        this._ContentSwitch.ItemText = gsLanguaje.GetLanguajeString(this.textYes);
                    }
                    else
                    {
                        this._ContentSwitch.ItemText = this.textYes;
                    }                    
                }
                else
                {
                    this._ContentSwitch.ItemSelected = false;
                    if (this.IsTranslationEnabled)
                    {
                        this._ContentSwitch.ItemText = gsLanguaje.GetLanguajeString(this.textNo);
                    }
                    else
                    {
                        this._ContentSwitch.ItemText = this.textNo;
                    }                    
                }
                // Reached only when the state changed or was normalised, so moving between rows
                // that already match does not call it.
                SetDatabase(this.value);
            }
                        
        }
        //--------------------------------------------------------
        public string GetValue()
        {
            return this.value;
        }
        //--------------------------------------------------------
        public override void SetCurrentValue(Object value)
        {
            try
            {
                // A non-string argument fails the cast, and the call is then ignored.
                this.SetValue((string)value);
            }
            catch
            {
            }
        }
        //--------------------------------------------------------
        public void SetDatabase(string valor)
        {
            // Nothing is written while the view has no current row.
            if ((this.Editor != null) && (this.DataSource != null))
            {
                int cur = ((System.Windows.Data.CollectionViewSource)this.DataSource).View.CurrentPosition;
                if ((cur < 0) || (cur >= ((DataTable)((System.Windows.Data.CollectionViewSource)this.dataSource).Source).Rows.Count))
                {
                    return;
                }

                // Writing only on a difference keeps unchanged rows out of edit mode; BeginEdit
                // opens an edit on the row, and this method does not end it.
                string oldValue = ((DataTable)((System.Windows.Data.CollectionViewSource)this.dataSource).Source).Rows[cur].Field<string>(Editor.EditorField.FieldName);
                if (oldValue != valor)
                {
                    ((DataTable)((System.Windows.Data.CollectionViewSource)this.dataSource).Source).Rows[cur].BeginEdit();
                    ((DataTable)((System.Windows.Data.CollectionViewSource)this.dataSource).Source).Rows[cur].SetField<string>(Editor.EditorField.FieldName, valor);
                }
            }
        }        
        //--------------------------------------------------------
        public void CreateComponent()
        {
        }
        //--------------------------------------------------------
        protected override void DestroyComponent()
        {
            base.DestroyComponent();
            // Removing a new delegate instance works because delegates compare equal by target and
            // method; errors such as a missing data source are swallowed.
            try
            {
                ((System.Windows.Data.CollectionViewSource)this.DataSource).View.CurrentChanged -= new System.EventHandler(View_CurrentChanged);
            }
            catch
            {
            }
        }
        //--------------------------------------------------------
    }
}
