/*
 * Shows a small card with three numeric edits (number of diners, total amount, tax 1 amount) and
 * passes the entered values to subscribers of FicheRepasButtonClick. Button 0 requires the first
 * two edits to be non-empty before raising the event with id 0. Button 1 raises it with id 1 and
 * empty strings, and button 2 toggles gsAbstractCommon.gsaVK. Values are passed as the raw strings
 * read from the editors, with no parsing here.
 */
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.Devices;
using pellaVo.Persistence;

using pellaVo.WebServer.Client;

namespace EVTEREL
{
    public class cVenta_FicheRepas : gsGenericData
    {
#region VARIABLES

        public string WhereCondition;
#endregion

#region CONSTRUCTOR
		public cVenta_FicheRepas(object theParent) : base(null)
		{
			base.WindowParent = theParent;
            base.gsGenericDataKind = pellaVo.gsEnum.gsGenericDataKindEnum.Grid;
            base.HelpCaption = "";
            base.HelpMessage = "";
            base.CardHeight = 360;
            base.CardWidth = 420;
		}
#endregion

#region METODOS

        protected override void CreateFields()
        {
            base.CreateFields();

            //// PESTAÑA MAIN
            base.EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Edit, "Ed_Referencia", null, 20, 80, 240, 50, gsLanguaje.GetLanguajeString("Número de Comensales"), null, "DM_NUMERIC_0DEC");
            base.EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Edit, "Ed_Importe", null, 20, 150, 240, 50, gsLanguaje.GetLanguajeString("Importe Total"), null, "DM_NUMERIC_2DEC");
            base.EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Edit, "Ed_Imppuesto1", null, 20, 220, 240, 50, gsLanguaje.GetLanguajeString("Importe Imp.1"), null, "DM_NUMERIC_2DEC");
        }
        /// <summary>
        /// Receives the pressed button id and the three edit values as text; for id 1 all three are
        /// empty strings.
        /// </summary>
        public delegate bool FicheRepasButtonClickHandler(object sender, int ButtonId, string comensales, string total, string imp1);

        public event FicheRepasButtonClickHandler FicheRepasButtonClick;

        /// <summary>
        /// Returns false when nothing is subscribed. Otherwise the multicast call returns the
        /// result of the last handler in the invocation list.
        /// </summary>
        protected bool OnFicheRepasButtonClick(int ButtonId, string comensales, string total, string imp1)
        {
            return FicheRepasButtonClick != null && FicheRepasButtonClick(this, ButtonId, comensales, total, imp1);
        }

        protected override bool TheCard_OnButtonClick(object sender, int ButtonId)
        {
            switch (ButtonId)
            {
                case 0:
                    {
                        gsEditor _Ed_Referencia = this.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Referencia");
                        gsEditor _Ed_Importe = this.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe");
                        gsEditor _Ed_Imppuesto1 = this.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Imppuesto1");
                        // The tax edit is not part of this check, so it may be passed on as an
                        // empty string.
                        if ((((string)_Ed_Referencia.GetCurrentValue()) != "")&&( ((string)_Ed_Importe.GetCurrentValue()) != ""))
                        {
                            try
                            {
                                string Comensales = (string)_Ed_Referencia.GetCurrentValue();
                                string Total = (string)_Ed_Importe.GetCurrentValue();
                                string Imppuesto1 = (string)_Ed_Imppuesto1.GetCurrentValue();
                                // The handler's return value is ignored, and the card reports true
                                // once the event has been raised.
                                this.OnFicheRepasButtonClick(0, Comensales, Total, Imppuesto1);
                                return true;
                            }
                            catch
                            {
                                // An exception while reading the values or inside a subscriber
                                // lands here; it is shown as an invalid-values message and the
                                // card returns false.
                                new gsAbstractMessage(this.WindowParent)
                                {
                                    Kind = pellaVo.gsMessage.MensajeKind.Information,
                                    Message = gsLanguaje.GetLanguajeString("Los valores introducidos no son correctos."),
                                    StackTrace = ""
                                }.Run(this.WindowParent);
                                return false;
                            }
                        }
                        else
                        {
                            new gsAbstractMessage(this.WindowParent)
                            {
                                Kind = pellaVo.gsMessage.MensajeKind.Information,
                                Message = gsLanguaje.GetLanguajeString("Rellene los dos valores."),
                                StackTrace = ""
                            }.Run(this.WindowParent);
                            return false;
                        }
                    }
                case 1://volver
                    {
                        // Leaving the card still notifies subscribers, which tell this case apart
                        // by ButtonId 1.
                        this.OnFicheRepasButtonClick(1, "", "", "");
                       
                        return true;
                    }
                case 2:
                    {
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
            }
            // Button ids other than 0, 1 and 2 fall through to false.
            return false;

        }
        #endregion
    }

}
