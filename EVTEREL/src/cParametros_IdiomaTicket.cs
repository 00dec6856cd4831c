/*
 * Shows a small grid-kind card with one combo box bound to the DM_IDIOMAS domain and reports the
 * choice to subscribers through the CambioIdiomaButtonClick event. The caller sets InitialValue
 * before the view is built, and ViewInitialized converts it to an integer to preselect the combo,
 * swallowing any failure. When a card button is pressed, TheCard_OnButtonClick reads the combo
 * back by name and raises the event. It sends id 0 with the value as text on accept, or id 1 with
 * an empty string on cancel or when the value cannot be read.
 */
using System;
using pellaVo;
using g = pellaVo.Abstract.gsAbstractCommon;
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.Persistence;
namespace EVTEREL
{
    public class cParametros_IdiomaTicket : gsGenericData
    {
        public string WhereCondition;
        /// <summary>
        /// Text form of the value to preselect, read only in ViewInitialized, so it must be set
        /// before the view is created.
        /// </summary>
        public string InitialValue;
        /// <summary>
        /// Handlers receive the card, 0 for accept or 1 for cancel or a failed read, and the
        /// selected value as text (empty when the id is 1).
        /// </summary>
        public delegate bool CambioIdiomaButtonClickHandler(object sender, int ButtonId, string newvalue);
        private CambioIdiomaButtonClickHandler cambioIdiomaButtonClick;

		public cParametros_IdiomaTicket(object theParent) : base(null)
        {
		    this.WindowParent = theParent;
		    gsGenericDataKind = gsEnum.gsGenericDataKindEnum.Grid;
		    this.HelpCaption = "";
            this.HelpMessage = "";
		    this.CardHeight = 240;
		    this.CardWidth = 420;
    	}
		
		protected override void CreateFields()
        {
			base.CreateFields();
			// The editor is bound to no field (null), so the choice lives only in the combo and is
			// read back by the name Ed_Referencia.
			this.EditorAdd("main", gsEnum.EditorKindEnum.ComboBox, "Ed_Referencia", null, 20, 80, 240, 50, gsLanguaje.GetLanguajeString("Idioma"), (gsField)null, "DM_IDIOMAS");
		}

        protected override void ViewInitialized()
        {
            base.ViewInitialized();
            gsEditor TheEditor = GetDataViewFindById("main").EditorCollectionFindByName("Ed_Referencia");

            try
            {
                // Convert.ToInt32 throws on non-numeric text, and the empty catch leaves the combo
                // at its default instead of failing view setup; a null InitialValue converts to 0.
                TheEditor.SetCurrentValue(Convert.ToInt32(InitialValue));
            }
            catch
            {
            }

        }

        public event CambioIdiomaButtonClickHandler CambioIdiomaButtonClick
        {
            // Synchronized locks on the instance while a handler is added or removed.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { cambioIdiomaButtonClick += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { cambioIdiomaButtonClick -= value; }
        }

        protected bool OnCambioIdiomaButtonClick(int ButtonId, string newvalue)
        {
            // Returns false when no handler is attached, otherwise the handler's result.
            return (cambioIdiomaButtonClick != null) && (cambioIdiomaButtonClick(this, ButtonId, newvalue));
        }

        protected override bool TheCard_OnButtonClick(object sender, int ButtonId)
        {
            switch (ButtonId)
            {
                case 0: //Aceptar
                    gsEditor TheEditor = GetDataViewFindById("main").EditorCollectionFindByName("Ed_Referencia");
                    try
                    {
                        // The cast to int throws when the combo holds no value or a non-int value,
                        // which sends control to the catch and reports id 1 instead.
                        var MyValue = ((int)TheEditor.GetCurrentValue()).ToString();
                        OnCambioIdiomaButtonClick(0, MyValue);
                        return true;
                    }
                    catch
                    {
                        OnCambioIdiomaButtonClick(1, "");
                        return true;
                    }
                case 1: //Cancelar
                    OnCambioIdiomaButtonClick(1, "");
                    return true;
                case 2: //Teclado virtual
                    // Toggles the shared virtual keyboard between shown and hidden.
                    if (gsAbstractCommon.gsaVK.Visible)
                    { gsAbstractCommon.gsaVK.Hide(); }
                    else
                    { gsAbstractCommon.gsaVK.Show(); }
                    return true;
            }
            // Any other button id is reported as not handled.
            return false;
        }

    }
}
