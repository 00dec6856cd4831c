using System;
using System.Globalization;
using System.IO;
using System.Threading;
using pellaVo;
using pellaVo.Data;
using pellaVo.Persistence;
using Xunit;

namespace EVTEREL.Tests
{
    /// <summary>
    /// The change of a charge (cTicket.CalcularCambio, which cCobro.Finalizar books as the change line), over the
    /// payment methods that cTicket.CreateDatabaseConnections loads from the shipped main schema (sg_v2.sql).
    /// </summary>
    public class PaymentTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "pay" + Guid.NewGuid().ToString("N"));

        public PaymentTests()
        {
            Directory.CreateDirectory(dir);
            Sdf.Make(Path.Combine(dir, "sg_v2.sdf"), Path.Combine("Databases", "sg_v2.sql"), "INSERT INTO tm_MediosPago (Codigo, Nombre, Tipo, Estado) VALUES " +
                "('EF', 'Efectivo', 'C', 'A'), ('TJ', 'Tarjeta', 'T', 'A'), ('VA', 'Vale', 'V', 'A');\n");
            gsMessage.PlatformKind = gsMessage.PlatformKindEnum.Web;
            Sdf.Connect("main", Path.Combine(dir, "sg_v2.sdf"));
            cTicket.gds_FormasDePago = new gsGenericDataSource(null);
            cTicket.gds_FormasDePago.ConnectionId = "main";
            cTicket.gds_FormasDePago.Query = "SELECT * FROM tm_MediosPago where Estado = 'A' order by Nombre";
            cTicket.gds_FormasDePago.ActivateDataConnection(false);
        }

        public void Dispose()
        {
            cTicket.gds_FormasDePago.CloseDataConnection();
            cTicket.gds_FormasDePago.Destroy();
            cTicket.gds_FormasDePago = null;
            gsCommon.gsGDC.DeleteConnection("main");
            Directory.Delete(dir, true);
        }

        // A ticket of 3 x 6.00 (18.00) with its payments, as cCobro adds them: method, amount received, state.
        static gsTicket Ticket(params object[] pagos)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("es-ES");
            gsTicket ticket = new gsTicket();
            TicketTests.AddLinea(ticket, "MENU", 3, 6.00m, 0, "IVA10", 10);
            for (int i = 0; i < pagos.Length; i += 3)
            {
                gsTicketPago tp = ticket.AddPagoTicket();
                tp.MedioPago = (string)pagos[i];
                tp.TotalRecibido = tp.Importe = (decimal)pagos[i + 1];
                tp.Estado = (string)pagos[i + 2];
            }
            Assert.Equal(18.00m, ticket.GetCabecera().Importe);
            return ticket;
        }

        [Fact]
        public void ChangeIsWhatWasReceivedOverTheTotalCappedByCashAndVouchersAndNoneOnceAVoucherTakesTheRest()
        {
            // Cash 20.00: 2.00 back; a deleted line does not count.
            Assert.Equal(2.00m, cTicket.CalcularCambio(Ticket("EF", 20.00m, "A", "TJ", 5m, "D")));
            // Card 20.00 and a voucher of 5.00: 7.00 over, but no more than the cash and vouchers tendered once a
            // voucher is among them; without the voucher the card's 2.00 over is given back.
            Assert.Equal(5.00m, cTicket.CalcularCambio(Ticket("TJ", 20.00m, "A", "VA", 5.00m, "A")));
            Assert.Equal(2.00m, cTicket.CalcularCambio(Ticket("TJ", 20.00m, "A")));
            // 25.00 in cash with the 7.00 over issued as a voucher ("G"): no change.
            Assert.Equal(0m, cTicket.CalcularCambio(Ticket("EF", 25.00m, "A", "VA", 7.00m, "G")));
        }
    }
}
