/*
 * Shows a small card with one text editor for typing a new name, and passes the result to the
 * subscribers of CambioNombreButtonClick. CreateFields adds the editor. TheCard_OnButtonClick
 * reads it when a card button is pressed, and OnCambioNombreButtonClick forwards the button number
 * and text to the subscribers.
 */
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;

namespace EVTEREL
{
	public class cVenta_CambioNombre : gsGenericData
	{
		public string WhereCondition;
		public cVenta_CambioNombre(object theParent)
			: base(null)
		{
			// The base receives null, so the owner window is stored in WindowParent instead; it
			// later serves as the owner of the error messages.
			WindowParent = theParent;

			this.gsGenericDataKind = pellaVo.gsEnum.gsGenericDataKindEnum.Grid;
			this.HelpCaption = "";
			this.HelpMessage = "";
			this.CardHeight = 240;
			this.CardWidth = 420;


		}

		private pellaVo.Persistence.gsEditor jADFamilias;
		protected override void CreateFields()
		{
			base.CreateFields();

			// The editor is named Ed_Referencia in the "main" view. TheCard_OnButtonClick looks it
			// up by these same two names, so renaming either one means changing the lookup too.
			this.EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Edit, "Ed_Referencia", null, 20, 80, 240, 50, pellaVo.gsLanguaje.GetLanguajeString("Nuevo Nombre"), null, "DM_STRING");            


        }

        public delegate bool CambiNombreButtonClickHandler(object sender, int ButtonId, string newvalue);
        private CambiNombreButtonClickHandler _cambioNombreButtonClick;

        public event CambiNombreButtonClickHandler CambioNombreButtonClick
        {
            add { _cambioNombreButtonClick += value; }
            remove { _cambioNombreButtonClick -= value; }
        }
        /// <summary>
        /// With no subscribers this returns false. With several, the multicast call returns the
        /// last subscriber's result; TheCard_OnButtonClick ignores that result.
        /// </summary>
        protected bool OnCambioNombreButtonClick(int ButtonId, string newvalue)
        {
            if (_cambioNombreButtonClick != null)
            {
                return _cambioNombreButtonClick(this, ButtonId, newvalue);
            }

            return false;
        }

		protected override bool TheCard_OnButtonClick(object sender, int ButtonId)
		{
			
			
			switch (ButtonId)
			{

				// Button 0 confirms the entry. An empty editor shows a message and returns false;
				// otherwise the text goes to the subscribers and the method returns true.
				case 0:

					pellaVo.Persistence.gsEditor edReferencia = this.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Referencia");
					if (((string)edReferencia.GetCurrentValue()) != "")
					{
                        try
                        {

                            string nuevoNombre;

                            nuevoNombre = (string)edReferencia.GetCurrentValue();
                            this.OnCambioNombreButtonClick(0, nuevoNombre);
                            return true;
                        }
                        catch
                        {
                            // Any exception from the cast or from a subscriber ends up here and is
                            // reported as invalid text.
                            gsAbstractMessage mensaje = new gsAbstractMessage(this.WindowParent);
                            mensaje.Kind = pellaVo.gsMessage.MensajeKind.Information;
                            mensaje.Message = gsLanguaje.GetLanguajeString("El texto introducido no es correcto.");
                            mensaje.StackTrace = "";
                            mensaje.Run(this.WindowParent);
                            return false;
                        }
					}
					else
					{
						gsAbstractMessage mensaje = new gsAbstractMessage(this.WindowParent);
						mensaje.Kind = pellaVo.gsMessage.MensajeKind.Information;
						mensaje.Message = gsLanguaje.GetLanguajeString("No ha introducido ningún texto.");
						mensaje.StackTrace = "";
						mensaje.Run(this.WindowParent);
						return false;
					}


				// Button 1 raises the event with an empty string and returns true without reading
				// the editor.
				case 1:

                    this.OnCambioNombreButtonClick(1, "");
                    return true;

				case 2:
					// Button 2 toggles gsAbstractCommon.gsaVK between shown and hidden.
					if (gsAbstractCommon.gsaVK.Visible)
					{
						gsAbstractCommon.gsaVK.Hide();
					}
					else
					{
						gsAbstractCommon.gsaVK.Show();
					}
					return true;

				// Any other button id is not handled here, so the method returns false.
				default:
					return false;
			}



		}
	}
}
