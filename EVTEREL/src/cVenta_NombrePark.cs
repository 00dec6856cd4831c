/*
 * Shows a small card with a single Nombre text editor, preloaded from VALOR when the view opens.
 * Accept (button 0) or Enter (button 1) reads the editor, stores the text in VALOR and raises
 * NombreButtonClick. Button 2 shows or hides the shared virtual keyboard.
 */
using System.Windows.Controls;
using System.Windows.Threading;
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Persistence;
using pellaVo.WPF;
using pellaVo.Data;
using pellaVo.Nano;

namespace EVTEREL
{
    public class cVenta_NombrePark : gsGenericData
    {
        public string WhereCondition;
        /// <summary>
        /// Text placed in the editor when the view opens, and the last value accepted through
        /// OnNombreButtonClick.
        /// </summary>
        public string VALOR = "";

        public cVenta_NombrePark(object theParent) : base(null)
        {
            WindowParent = theParent;
            gsGenericDataKind = gsEnum.gsGenericDataKindEnum.Grid;
            HelpCaption = "";
            HelpMessage = "";
            CardHeight = 240;
            CardWidth = 420;
        }

        protected override void CreateFields()
        {
            base.CreateFields();

            EditorAdd("main", gsEnum.EditorKindEnum.Edit, "Ed_Referencia", null, 20, 80, 240, 50, gsLanguaje.GetLanguajeString("Nombre"), null, "DM_CODIGO_20");
        }

        // Events
        public event NombreButtonClickHandler NombreButtonClick;
        public delegate bool NombreButtonClickHandler(object sender, int ButtonId, string newvalue);

        /// <summary>
        /// VALOR is updated before subscribers run. With no subscriber the result is false.
        /// </summary>
        protected bool OnNombreButtonClick(int ButtonId, string newvalue)
        {
            VALOR = newvalue;

            if (NombreButtonClick != null)
                return NombreButtonClick(this, ButtonId, newvalue);
            else
                return false;
        }

        protected override void ViewInitialized()
        {
            base.ViewInitialized();

            // Focus goes to the name editor first, then VALOR is written into it.
            this.TheCard.ForceFocus(((gsAbstractEditText)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Referencia").ComponentReference).GetVisualObject());
            this.SetValue(VALOR);
        }

        /// <summary>
        /// Writes the given text into the editor only; the VALOR field is left unchanged.
        /// </summary>
        public void SetValue(string VALOR)
        {
            ((gsAbstractEditText)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Referencia").ComponentReference).SetCurrentValue(VALOR);
        }

        protected override bool TheCard_OnButtonClick(object sender, int ButtonId)
        {
            switch (ButtonId)
            {
                case 0: // ACEPTAR      
                case 1: // ENTER
                    gsEditor old_edFecha = this.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Referencia");

                    try
                    {
                        // The result of the event is ignored: once no exception occurs the card
                        // gets true. A cast failure of the editor value or an exception in a
                        // handler leads to the message and false.
                        this.OnNombreButtonClick(0, (string)old_edFecha.GetCurrentValue());

                        return true;
                    }
                    catch
                    {
                        new gsAbstractMessage(WindowParent) { Kind = gsMessage.MensajeKind.Information, Message = gsLanguaje.GetLanguajeString("El valor introducido no es correcto."), StackTrace = "" }.Run(WindowParent);
                        return false;
                    }
                case 2: // TECLADO
                    // Toggles the keyboard by its current visibility.
                    if (gsAbstractCommon.gsaVK.Visible)
                        gsAbstractCommon.gsaVK.Hide();
                    else
                        gsAbstractCommon.gsaVK.Show();
                    return true;
                default: return false;
            }
        }
    }
}
