/*
 * Adapts a gsEditSwitch, a two-state control, to the abstract edit-control model. CreateComponent
 * copies the captions (TextYes/TextNo), the stored values (ValueYes/ValueNo) and the base
 * properties into a new switch. After that, changing ValueYes or ValueNo reaches the switch at
 * once, while changed captions need a call to TextValueChanged. Value reads and writes go straight
 * to the switch, so they need CreateComponent to have run, and its button clicks are raised again
 * as OnAbstractSwitchClick.
 */
#region Directivas
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using pellaVo.Persistence;
using System.Data.OleDb;
using System.Data;
using pellaVo.WPF;
using System.Runtime;
using System.Runtime.CompilerServices;

#endregion

namespace pellaVo.Abstract
{
    public class gsAbstractEditSwitch : gsAbstractEditBaseControl 
    {
        #region Propiedades Públicas

        /// <summary>
        /// Setting a caption does not reach an existing switch; TextValueChanged has to be called
        /// afterwards.
        /// </summary>
        public string TextNo { get { return textNo; } set { textNo = value; } }
        public string TextYes { get { return textYes; } set { textYes = value; } }
        /// <summary>
        /// The setter passes the new value on through ReferenceValueChanged at once when the switch
        /// exists; before that it is only stored for CreateComponent.
        /// </summary>
        public string ValueNo { get { return valueNo; } set { valueNo = value; ReferenceValueChanged(); } }
        public string ValueYes { get { return valueYes; } set { valueYes = value; ReferenceValueChanged(); } }

        public delegate void AbstractEditSwitchClickHandler(object sender);

        /// <summary>
        /// Default captions, used unless replaced before CreateComponent.
        /// </summary>
        private string textNo = "Inactivo";
        private string textYes = "Activo";
        #endregion
        #region Miembros de datos
        private gsEditSwitch gsES;
        /// <summary>
        /// Null until set; CreateComponent passes them to the switch as they are.
        /// </summary>
        private string valueNo;
        private string valueYes;
        #endregion
        #region Constructor
        public gsAbstractEditSwitch() { }
        public gsAbstractEditSwitch(Object theParent) : base(theParent) { }
        #endregion
        #region Metodos de Operación
        public void CreateComponent()
        {
            // Handlers are attached before the switch's own CreateComponent, so clicks and value
            // changes during its build already reach this object.
            gsES = new gsEditSwitch();
            gsES.BeginInit();
            gsES.Caption = this.Caption;
            gsES.Left = this.Left;
            gsES.Top = this.Top;
            gsES.Width = this.Width;
            gsES.Height = this.Height;
            gsES.OnlyRead = this.OnlyRead;
            gsES.Required = this.Required;
            gsES.Parent = this.Parent;
            gsES.Editor = this.Editor;
            gsES.DataSource = this.DataSource;
            gsES.ValueYes = valueYes;
            gsES.ValueNo = valueNo;
            gsES.TextYes = textYes;
            gsES.TextNo = textNo;
            gsES.EndInit();
            gsES.OnControlValueChanged += new gsEditBaseControl.ControlValueChangedHandler(gsTE_OnControlValueChanged);            
            gsES.OnButtonClick += new gsEditSwitch.ButtonClickHandler(gsES_OnButtonClick);
            gsES.CreateComponent();
            LinkEditor();
            SetInitialValue();
        }
        public event AbstractEditSwitchClickHandler OnAbstractSwitchClick;
        private void gsES_OnButtonClick(object sender)
        {
            // The sender passed on is the inner switch, not this wrapper.
            if (OnAbstractSwitchClick != null) OnAbstractSwitchClick(sender);
        }
        protected override void DestroyComponent()
        {
            base.DestroyComponent();
            if (gsES != null) gsES.Dispose();
        }
        private void gsTE_OnControlValueChanged(object sender, object newvalue)
        {
        }
        /// <summary>
        /// Needs CreateComponent first; the switch is null until then.
        /// </summary>
        public override object GetCurrentValue()
        {
            return gsES.GetCurrentValue();
        }
        public override void SetCurrentValue(object value)
        {
            gsES.SetCurrentValue(value);
        }
        private void SetInitialValue()
        {
        }

        /// <summary>
        /// Like SetValue, this passes straight to the switch and needs CreateComponent to have run.
        /// </summary>
        public string GetValue()
        {
            return gsES.GetValue();
        }

        public void SetValue(string valor)
        {
            gsES.SetValue(valor);
        }
        #endregion
        #region Metodos virtuales cambios propiedades       
        /// <summary>
        /// Does nothing before CreateComponent, which copies the values itself.
        /// </summary>
        public void ReferenceValueChanged()
        {
            if (gsES != null)
            {
                gsES.ValueYes = valueYes;
                gsES.ValueNo = valueNo;
            }
        }

        /// <summary>
        /// The only path for caption changes made after CreateComponent.
        /// </summary>
        public void TextValueChanged()
        {
            if (gsES != null)
            {
                gsES.TextYes = textYes;
                gsES.TextNo = textNo;
            }
        }

        public void TranslationEnabled(bool istenabled)
        {
        }
        /// <summary>
        /// Enabled, OnlyRead and Visible are passed to the inner switch here.
        /// </summary>
        protected override void OtherPropertiesChanged()
        {
            // The base runs first; the switch gets the values only once it exists.
            base.OtherPropertiesChanged();
            if (gsES != null) 
            {
                gsES.IsEnabled = Enabled;
                gsES.OnlyRead = OnlyRead;
                gsES.Visible = Visible;
            }
        }
        #endregion
        /// <summary>
        /// Capturar el objeto contenido en gsAbstractEditSwitch, para añadirlo
        /// a otros tipos de objeto del sistema.
        /// </summary>
        public override object GetVisualObject()
        {
            // Null before CreateComponent.
            return gsES;
        }
    }
}
