/*
 * Popup card for picking a new date, starting from InitialValue, that reports the result through
 * the CambioFechaButtonClick event. CreateFields adds one date combo editor to the "main" view,
 * and ViewInitialized fills it with InitialValue. TheCard_OnButtonClick maps the card's buttons: 0
 * sends the edited date, 1 sends InitialValue unchanged, and 2 toggles gsaVK. InitialValue must be
 * set before the view is initialized, because ViewInitialized reads it.
 */
using System;
using pellaVo.Data;
using pellaVo.Persistence;
using System.Windows;
using pellaVo.Abstract;
using pellaVo;
using static pellaVo.gsEnum;

namespace EVTEREL
{
    #region PopUp Cambio Fecha
    public class cDocumentos_CambioFecha : gsGenericData
    {
        public string WhereCondition;
        /// <summary>
        /// Fills the date editor when the view is initialized, and is also the date reported when
        /// button 1 is pressed.
        /// </summary>
        public DateTime InitialValue;
        gsEditor jADFamilias;
        
        #region Constructor

        /// <summary>
        /// Passes null to the base constructor and keeps theParent only as WindowParent, which
        /// later owns the error message box.
        /// </summary>
        public cDocumentos_CambioFecha(object theParent) : base(null)

        {
            this.WindowParent = theParent;
            this.gsGenericDataKind = pellaVo.gsEnum.gsGenericDataKindEnum.Grid;

            this.HelpCaption = "";
            this.HelpMessage = "";

            // Fixed size of 420 wide by 240 high, enough for the single date editor placed at x
            // 20, y 80.
            this.CardHeight = 240;
            this.CardWidth = 420;

        }

        #endregion

        protected override void CreateFields()
        {
            base.CreateFields();

            // Both ViewInitialized and the button handler look up the date editor by the name
            // Ed_Referencia, so renaming it here means renaming it there too.
            base.EditorAdd("main", EditorKindEnum.ComboDate, "Ed_Referencia", null, 20, 80, 160, 50, gsLanguaje.GetLanguajeString("Nueva Fecha"), null, "DM_NOMBRE_60");
        }


        protected override void ViewInitialized()
        {
            base.ViewInitialized();
            // The base call comes first so that the "main" view and its editors exist before the
            // editor is looked up by name.
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Referencia").SetCurrentValue(InitialValue);
        }


        #region Acciones / Eventos

        public delegate bool CambioFechaButtonClickHandler(object sender, int ButtonId, DateTime newvalue);

        public event CambioFechaButtonClickHandler CambioFechaButtonClick;
        protected bool OnCambioFechaButtonClick(int ButtonId, DateTime newvalue)
        {
            // Returns false when nothing is subscribed; with several subscribers the result comes
            // from the last one, as with any multicast delegate.
            return (CambioFechaButtonClick != null) && CambioFechaButtonClick(this, ButtonId, newvalue);
        }
        
        /// <summary>
        /// Returns true when the button was handled, and false when the date is invalid or the
        /// button id is not 0, 1 or 2.
        /// </summary>
        protected override bool TheCard_OnButtonClick(object sender, int ButtonId)
        {
            switch (ButtonId)
            {
                case 0:
                    gsEditor referenciaEditor =GetDataViewFindById("main").EditorCollectionFindByName("Ed_Referencia");

                    try
                    {
                        // The cast throws if the editor holds null or a non-DateTime value. An
                        // exception thrown by a CambioFechaButtonClick subscriber is also caught
                        // below and shown with the same message.
                        DateTime newdate = (DateTime)referenciaEditor.GetCurrentValue();
                        OnCambioFechaButtonClick(0, newdate); 
                        return true;
                    }
                    catch
                    {
                        new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Information, Message = gsLanguaje.GetLanguajeString("El valor introducido no es correcto."), StackTrace = "" }.Run(WindowParent);
                        return false;
                    }

                case 1:
                    // Reports the untouched InitialValue with id 1, so subscribers tell this
                    // button apart from button 0 by its id.
                    OnCambioFechaButtonClick(1, InitialValue);
                    return true;

                case 2:
                    // Toggles gsaVK: it is hidden when visible and shown otherwise.
                    if (gsAbstractCommon.gsaVK.Visible)
                    {
                        gsAbstractCommon.gsaVK.Hide();
                    }
                    else
                    {
                        gsAbstractCommon.gsaVK.Show();
                    }
                    return true;

            }
            return false;
        }
        #endregion
    }
    #endregion
}
