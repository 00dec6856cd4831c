/*
 * Card that moves all articles from one tax code to another. Two combo boxes, not bound to any
 * field, pick the source and target codes. On Accept the button handler checks that both are
 * filled and different. It then calls ProcesaCambio, which loads the tm_Articulos rows whose IVA
 * equals the source code through a temporary gsGenericDataSource, writes the target code into each
 * row and asks for a refresh when any row changed. Cancel and the keyboard toggle need no data.
 */
using System;
using System.Data;
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.Persistence;
using pellaVo.WPF;

namespace EVTEREL
{
	public class cImpuestos_CardCambiar : gsGenericData
	{
        // Sentencias asociadas a la Página
		public string WhereCondition;

        // Constructor
		public cImpuestos_CardCambiar(object theParent): base(null)
		{
			WindowParent = theParent;
			gsGenericDataKind = gsEnum.gsGenericDataKindEnum.Grid;
			HelpCaption = "";
			HelpMessage = "";
			CardHeight = 330;
			CardWidth = 620;
		}

        // Crea los campos/variables asociados al objeto
		protected override void CreateFields()
		{
            base.CreateFields();

            // The label's text comes from the help string INFOCAMBIARIMPUESTOS rather than the
            // language strings.
            EditorAdd("main", gsEnum.EditorKindEnum.Label, "Ed_Label", null, 20, 80, 540, 50, gsLanguaje.GetHelpString("INFOCAMBIARIMPUESTOS"), null, "DM_TARIFAS");
            // Both combos use the DM_IMPUESTOS domain and bind to no field (null). Their values
            // live only in the editors and are read back when Accept is pressed.
            EditorAdd("main", gsEnum.EditorKindEnum.ComboBox, "Ed_Desde", null, 20, 160, 160, 50, gsLanguaje.GetLanguajeString("Del impuesto"), null, "DM_IMPUESTOS");
            EditorAdd("main", gsEnum.EditorKindEnum.ComboBox, "Ed_Hasta", null, 340, 160, 160, 50, gsLanguaje.GetLanguajeString("Al impuesto"), null, "DM_IMPUESTOS");
		}

        // Método para realizar acciones según la pulsación de un botón del objeto Card
        protected override bool TheCard_OnButtonClick(object sender, int ButtonId)
        {

            switch (ButtonId)
            {
                case 0:     // Aceptar
                    // Comprobar si todo está cumplimentado
                    gsEditor Ed_Desde = GetDataViewFindById("main").EditorCollectionFindByName("Ed_Desde");
                    gsEditor Ed_Hasta = GetDataViewFindById("main").EditorCollectionFindByName("Ed_Hasta");

                    // The casts require the editors to return strings; a value of another type
                    // throws here.
                    string ImpuestoOrigen = (string)Ed_Desde.GetCurrentValue();
                    string ImpuestoDestino = (string)Ed_Hasta.GetCurrentValue();

                    // If either combo is empty, false is returned further down without any
                    // message.
                    if (ImpuestoOrigen != "" && ImpuestoDestino != "")
                    {
                        // Comrpobar sean difirentes
                        if (ImpuestoOrigen == ImpuestoDestino)
                        {
                            // No se puede. Informar
                            new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Error, Message = gsLanguaje.GetLanguajeString("Los impuestos tienen que ser diferentes."), StackTrace = "" }.Run(WindowParent);
                            // Returning false for equal codes keeps the user on the card, as the
                            // empty case does.
                            return false;
                        }
                        else
                        {
                            // Ok - procesamos el cambio y cerramos
                            if (ProcesaCambio(ImpuestoOrigen, ImpuestoDestino) == false)
                            {
                                // Both failure and success return true, the same result Cancel
                                // returns; only the message tells them apart.
                                new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Error, Message = gsLanguaje.GetLanguajeString("Se ha producido un fallo al intentar cambiar los impuestos."), StackTrace = "" }.Run(WindowParent);
                                return true;
                            }
                            else
                            {
                                new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Information, Message = gsLanguaje.GetLanguajeString("El impuesto se ha cambiado correctamente."), StackTrace = "" }.Run(WindowParent);
                                return true;
                            }
                        }
                    }

                    else
                    {
                        return false;
                    }
                case 1:     // CANCEL
	                return true;
                // Toggles gsAbstractCommon.gsaVK: hides it when visible, shows it otherwise.
                case 2: // HABILITAR DESHABILITAR TKL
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
        }

        /// <summary>
        /// Example: with source "A" and target "B", every tm_Articulos row whose IVA is "A" gets
        /// IVA "B". Returns true even when no row matched.
        /// </summary>
        protected bool ProcesaCambio(string ImpuestoOrigen, string ImpuestoDestino)
        {
            try 
            {
                gsGenericDataSource _TheDataSource = new gsGenericDataSource(WindowParent);
                _TheDataSource.ConnectionId = "main";
                // The source code goes through pellaVo.gsCore.Normalize before being joined into
                // the SQL text. The target code never enters SQL; it is written with SetField
                // below.
                _TheDataSource.Query = "SELECT * FROM tm_Articulos where IVA = '" + pellaVo.gsCore.Normalize(ImpuestoOrigen) + "'";
                _TheDataSource.ActivateDataConnection(false);

                // Reaches the DataTable through a CollectionViewSource's Source. If
                // DatabaseTable.DataSource has another shape, the cast throws and the catch
                // returns false.
                DataTable dt = (DataTable)((System.Windows.Data.CollectionViewSource)(object)_TheDataSource.DatabaseTable.DataSource).Source;

                // Cambiamos
                for (int a = 0; a < dt.Rows.Count; a++)
                {
                    // Each row is wrapped in BeginEdit and EndEdit, so the IVA change is committed
                    // row by row.
                    dt.Rows[a].BeginEdit();
                    dt.Rows[a].SetField<string>("IVA", ImpuestoDestino);
                    dt.Rows[a].EndEdit();
                }

                // A refresh is requested only when at least one row was changed; with zero matches
                // nothing is refreshed.
                if (dt.Rows.Count > 0)
                {
                    _TheDataSource.DatabaseTable.BindingSource.MustRefreshData();
                }

                // The temporary source is closed and destroyed on the success path, so nothing
                // from it outlives this call.
                _TheDataSource.CloseDataConnection();
                _TheDataSource.Destroy();
                _TheDataSource = null;

                return true;
            }
            catch (Exception)
            {
                // Any exception becomes false and its details are discarded. The caller then shows
                // a generic failure message.
                return false;
            }
        }
	}
}
