/*
 * Shows a small grid card with one text editor so the user can enter a kitchen text, and passes
 * the value it holds to whoever subscribes to NombreButtonClick. VALOR carries the text both ways:
 * the caller sets it before the view opens so ViewInitialized can preload the editor, and
 * OnNombreButtonClick overwrites it with the edited text when button 0 or 1 is pressed. Button 2
 * only shows or hides gsAbstractCommon.gsaVK.
 */
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using static pellaVo.gsEnum;
using pellaVo.Persistence;
using System;
using System.Windows;

namespace EVTEREL
{
    public class cVenta_TextoCocina : gsGenericData
    {
        public string WhereCondition = null;

        private gsEditor jADFamilias;

        public string VALOR = "";

        /// <summary>
        /// The card is a fixed 420 by 240 grid card whose window parent is the caller's object, and
        /// it has no help text.
        /// </summary>
        public cVenta_TextoCocina(Object theParent) : base(null)
        {
            base.WindowParent = theParent;
            gsGenericDataKind = gsGenericDataKindEnum.Grid;

            HelpCaption = "";
            HelpMessage = "";
            CardHeight = 240;
            CardWidth = 420;
        }

        protected override void CreateFields()
        {
            base.CreateFields();
            // Registers the only editor, "Ed_Referencia", in data view "main"; ViewInitialized,
            // SetValue and the button handler all look it up by these two names.
            EditorAdd("main", 0, "Ed_Referencia", null, 20, 80, 365, 50, gsLanguaje.GetLanguajeString("Texto Cocina"), null, "DM_CODIGO_20");
        }

        public delegate bool NombreButtonClickHandler(Object sender, Int32 ButtonId, String newvalue);
        public event NombreButtonClickHandler NombreButtonClick;
        /// <summary>
        /// Stores the value in VALOR before raising the event, so VALOR holds the edited text even
        /// when nobody is subscribed, in which case the method returns false.
        /// </summary>
        protected bool OnNombreButtonClick(Int32 ButtonId, String newvalue)
        {
            VALOR = newvalue;
            return (NombreButtonClick != null) ? NombreButtonClick(this, ButtonId, newvalue) : false;
        }

        protected override void ViewInitialized()
        {
            base.ViewInitialized();
            // Focus is forced onto the text editor and VALOR is written into it only after the
            // base view exists, because the editor component is created during initialization.
            TheCard.ForceFocus(((gsAbstractEditText)(Object)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Referencia").ComponentReference).GetVisualObject());
            SetValue(VALOR);
        }

        public void SetValue(string VALOR)
        {
            ((gsAbstractEditText)(Object)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Referencia").ComponentReference).SetCurrentValue(VALOR);
        }

        protected override bool TheCard_OnButtonClick(Object sender, Int32 ButtonId)
        {
            Boolean ret = false;

            switch (ButtonId)
            {
                // Boton de LOV incluido en el EditNombre
                case 0:
                case 1:
                    gsEditor NombreEditor = GetDataViewFindById("main").EditorCollectionFindByName("Ed_Referencia");
                    try
                    {
                        // The editor value is cast to String, so a non-string value throws and
                        // ends in the alert below. ret becomes true once the call returns,
                        // whatever the subscriber answered.
                        OnNombreButtonClick(ButtonId, (String)NombreEditor.GetCurrentValue());
                        ret = true;
                    }
                    catch
                    {
                        (new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Alert, Message = gsLanguaje.GetLanguajeString("El valor introducido no es correcto."), StackTrace = "" }).Run(WindowParent);
                        ret = false;
                    }
                    break;
                case 2:
                    // Toggles the shared gsaVK object and always reports the click as handled,
                    // without touching VALOR or the editor.
                    if (gsAbstractCommon.gsaVK.Visible)
                    {
                        gsAbstractCommon.gsaVK.Hide();
                        
                    }
                    else
                    {
                        gsAbstractCommon.gsaVK.Show();
                    }
                    return true;

                default:
                    return false;
            }
            return ret;
        }
    }
}
