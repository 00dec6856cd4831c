/*
 * Shows a small card with one money editor where the user types a new price, and reports the
 * outcome through the CambioPrecioButtonClick event. Button 0 checks the entry and sends the
 * parsed price, button 1 sends id 1 with zero, and button 2 toggles gsAbstractCommon.gsaVK.
 */
namespace EVTEREL
{
    using System;
    using pellaVo;
    using pellaVo.Abstract;
    using pellaVo.Data;
    using static pellaVo.gsEnum;
    using pellaVo.Persistence;

    public class cVenta_CambioPrecio : gsGenericData
    {
        public string WhereCondition;
        
        gsEditor jADFamilias;

        public delegate bool CambioPrecioButtonClickHandler(object sender, int ButtonId, decimal newvalue);
        public event CambioPrecioButtonClickHandler CambioPrecioButtonClick;
        /// <summary>
        /// Returns false when nothing is subscribed. Otherwise it returns the handler's result, and
        /// with several handlers attached only the last one's result is returned.
        /// </summary>
        protected bool OnCambioPrecioButtonClick(int ButtonId, decimal newvalue)
        {
            if (CambioPrecioButtonClick != null)
            {
                return CambioPrecioButtonClick(this, ButtonId, newvalue);
            }

            return false;
        }

        public cVenta_CambioPrecio(object theParent)
            : base(null)
        {
            this.WindowParent = theParent;
            this.gsGenericDataKind = gsGenericDataKindEnum.Grid;
            HelpCaption = "";
            HelpMessage = "";

            this.CardHeight = 240;
            this.CardWidth = 420;
        }

        protected override void CreateFields()
        {
            base.CreateFields();

            // TheCard_OnButtonClick reads this editor back by the name Ed_Referencia, so the two
            // names must stay the same.
            EditorAdd("main", EditorKindEnum.Edit, "Ed_Referencia", null, 20, 80, 160, 50, pellaVo.gsLanguaje.GetLanguajeString("Nuevo Precio"), null, "DM_MONEY");
        }

        protected override bool TheCard_OnButtonClick(object sender, int ButtonId)
        {
            bool _rt;
            switch (ButtonId)
            {
                case 0:
                    gsEditor _editorRef = GetDataViewFindById("main").EditorCollectionFindByName("Ed_Referencia");
                    // An empty entry shows an error and keeps the card open. A non-numeric entry
                    // fails in the conversion below and is caught there.
                    if ((string)_editorRef.GetCurrentValue() != "")
                    {
                        try
                        {
                            // Parsing follows the current culture, so where comma is the decimal
                            // separator "12,50" becomes 12.5. The handler's return value is
                            // ignored: once the event is raised, the result is true.
                            decimal _cProva = Convert.ToDecimal((string)_editorRef.GetCurrentValue());
                            this.OnCambioPrecioButtonClick(0, _cProva);
                            _rt = true;
                        }
                        catch
                        {
                            new gsAbstractMessage(this.WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Error, Message = pellaVo.gsLanguaje.GetLanguajeString("El valor introducido no es correcto."), StackTrace = "" }.Run(this.WindowParent);
                            _rt = false;
                        }
                    }
                    else
                    {
                        new gsAbstractMessage(this.WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Error, Message = pellaVo.gsLanguaje.GetLanguajeString("No ha introducido ningún precio."), StackTrace = "" }.Run(this.WindowParent);
                        return false;
                    }

                    break;
                case 1:
                    this.OnCambioPrecioButtonClick(1, 0);
                    return true;
                case 2:

                    // Button 2 only flips the visibility of gsaVK and always reports the click as
                    // handled.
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

            return _rt;
        }
    }


}
