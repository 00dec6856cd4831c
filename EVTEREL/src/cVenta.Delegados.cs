/*
 * Declares the delegate signatures for the partial cVenta class: cobro on a gsTicket, a fast cobro
 * that also carries an amount, disabling and enabling the UI, creating an article, and a tarifa
 * change passed by name.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.WPF;
using pellaVo.Persistence;
using InterchangeDataLib;
using CustomViewLib;



namespace EVTEREL
{
    public partial class cVenta : gsGenericData
    {
        public delegate void CobroButtonHandler(gsTicket ticket);
        public delegate void CobroFastButtonHandler(gsTicket ticket, decimal importe);
        public delegate void DisableUIHandler();
        public delegate void EnableUIHandler();
        public delegate void CrearArticuloHandler();
        public delegate void TarifaChangedHandler(string nombre);
    }
}
