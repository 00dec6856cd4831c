/*
 * Wraps a WPF designer card window so callers can fill it and react to it without touching the
 * window type. The caller sets Kind, Caption, Rows, Table and Zona, calls Run to copy them into
 * the window between BeginInit and EndInit and to hook its events, and then calls RunDialog to
 * show it modally. Accept and Cancel clicks reach OnButtonClick as ids 0 and 1. The window's
 * create-new request is forwarded to OnCreateNewPuestoClick, and its string answer goes back to
 * the window.
 */
using System;
using System.Windows;

using System.Collections.ObjectModel; //ObservableCollection<>..
using System.Windows.Media; // for brushes
using System.Data;
using pellaVo;
using pellaVo.WPF;

namespace pellaVo.Abstract
{
    public class gsAbstractCardDesigner
    {
        /// <summary>
        /// Created by each constructor and never replaced, so every member of this wrapper works on
        /// the same window instance.
        /// </summary>
        private pellaVo.WPF.gsWindowCardDesigner   TheCard;
        private gsEnum.CardKind                         kind = gsEnum.CardKind.None;
        private string                                  caption;

        /// <summary>
        /// Rows, Table and Zona are read only inside Run, so values assigned after Run do not reach
        /// the window.
        /// </summary>
        public System.Data.DataRowCollection            Rows;
        public System.Data.DataTable                    Table;
        public string                                   Zona;

        /// <summary>
        /// Casts the designer window to gsWindowCard to reach its canvas; the window exists from
        /// construction, so this can be read before Run.
        /// </summary>
        public Object PhisicalObject
        {
            get
            { return ((pellaVo.WPF.gsWindowCard)this.TheCard).PhisicalCanvas; }
        }

        public gsEnum.CardKind Kind
        {
            get { return kind; }
            set { kind = value; }
        }
        public string Caption
        {
            get { return caption; }
            set { caption = value; }
        }

        public gsAbstractCardDesigner()
        {
            TheCard = new pellaVo.WPF.gsWindowCardDesigner();
        }
        public gsAbstractCardDesigner(Object _TheCallerForm )
        {
            TheCard = new pellaVo.WPF.gsWindowCardDesigner(_TheCallerForm); 
        }
        // EVENTOS

        public delegate bool ButtonHandler(object sender, int ButtonId);
        /// <summary>
        /// Subscribers receive 0 for Aceptar and 1 for Cancelar, and their bool answer is returned
        /// to the window.
        /// </summary>
        public event ButtonHandler OnButtonClick;

        public void Run(object Parent)
        {
            // This call is not inside a try block, so an exception from Hide stops Run before the
            // window is filled.
            gsAbstractCommon.gsaVK.Hide();

            this.TheCard.BeginInit();
            this.TheCard.Kind       = this.Kind;
            this.TheCard.Caption    = this.Caption;
            this.TheCard.Rows       = this.Rows;
            this.TheCard.Table      = this.Table;
            this.TheCard.Zona       = this.Zona;
            this.TheCard.EndInit();
            // The handlers are attached only here, so RunDialog without a prior Run shows a window
            // whose clicks are not forwarded; each further Run adds another subscription.
            this.TheCard.WindowCardClick += new gsWindowCard.gsWindowCardClick(TheCard_WindowCardClick);
            this.TheCard.OnCreateNewPuestoClick +=new gsWindowCardDesigner.CreateNewpuestoClick(CreateNewPuesto);
        }

        public void RunDialog()
        {
            this.TheCard.ShowDialog();
        }


        /// <summary>
        /// Returns false when nobody subscribes to OnButtonClick or when the button is neither
        /// Aceptar nor Cancelar.
        /// </summary>
        private bool TheCard_WindowCardClick(Object sender,pellaVo.WPF.gsWindowCard.ButtonKindEnum ButtonKind)
        {
            bool DevolverPulsado = false;

            if (OnButtonClick != null)
            {
                if (ButtonKind == pellaVo.WPF.gsWindowCard.ButtonKindEnum.Aceptar)
                {
                     DevolverPulsado = OnButtonClick(this, 0);
                }
                if (ButtonKind == pellaVo.WPF.gsWindowCard.ButtonKindEnum.Cancelar)
                {
                     DevolverPulsado = OnButtonClick(this, 1);
                }
            }

            return DevolverPulsado;
        }


        public void Close()
        {
            
        }


        /// <summary>
        /// Crear nuevo puesto -- Evento
        /// </summary>
        public delegate string CreateNewpuestoClick(object sender);
        public event CreateNewpuestoClick OnCreateNewPuestoClick;


        /// <summary>
        /// Crear nuevo puesto
        /// </summary>
        protected string CreateNewPuesto(object sender)
        {

            // Passes this wrapper, not the window's sender, to subscribers; with no subscriber the
            // window receives null.
            if (OnCreateNewPuestoClick != null)
            {
                return OnCreateNewPuestoClick(this);        
            }
         
            return null;
        }
   

    }
  }
