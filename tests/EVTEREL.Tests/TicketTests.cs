/*
 * Checks how gsTicket turns tax-inclusive lines and footer discounts into per-rate tax entries and
 * header totals. Each test builds the same three-line ticket through NewTicket, which adds lines
 * through AddLinea. It then adds discounts through AddDto or edits the lines, and reads
 * GetImpuestosTicket and GetCabecera. Every expected value is worked out by hand from the gross
 * prices, so changing a price or rate in NewTicket means recomputing the assertions.
 */
using System.Globalization;
using System.Threading;
using pellaVo.Persistence;
using Xunit;

namespace EVTEREL.Tests
{
    /// <summary>gsTicket totals and tax break-down, filled as the sales screen (cVenta, cTicket) fills it.</summary>
    public class TicketTests
    {
        // Lines with tax-inclusive prices: 2 x 6.05 and 1 x 24.20 at 50% off (21%), 1 x 5.50 (10%).
        static gsTicket NewTicket()
        {
            // Sets es-ES on the running thread each time a ticket is built, so the tests run under
            // Spanish number conventions whatever culture the host uses.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("es-ES");
            gsTicket ticket = new gsTicket();
            AddLinea(ticket, "A1", 2, 6.05m, 0, "IVA21", 21);
            AddLinea(ticket, "A2", 1, 5.50m, 0, "IVA10", 10);
            // 24.20 at 50% leaves 12.10, so the 21% rate holds 12.10 + 12.10 = 24.20 gross and the
            // whole ticket 29.70 gross.
            AddLinea(ticket, "A3", 1, 24.20m, 50, "IVA21", 21);
            return ticket;
        }

        internal static void AddLinea(gsTicket ticket, string articulo, decimal unidades, decimal precio, decimal dto, string impuesto, decimal iva)
        {
            gsTicketLinea tl = ticket.AddLineaTicket();
            tl.Freeze();
            tl.CodigoArticulo = articulo;
            tl.ImporteArticulo = precio;
            tl.Unidades = unidades;
            tl.PorcentajeDescuento = dto;
            tl.CodigoImpuesto = impuesto;
            tl.PorcentajeIva = iva;
            // Zeroed so the baseline tickets carry only VAT; the surcharge test overrides it
            // afterwards.
            tl.PorcentajeRecargo = 0;
            tl.UnFreeze();
        }

        static gsTicketDto AddDto(gsTicket ticket, string tipo, decimal percent, decimal importe)
        {
            gsTicketDto dto = ticket.AddDtoTicket();
            // In these tests Tipo "1" goes with a percent and "2" with an amount, and the unused
            // field is passed as zero.
            dto.Descuento_Percent = percent;
            dto.Descuento_Importe = importe;
            dto.Tipo = tipo;
            return dto;
        }

        [Fact]
        public void PercentDiscountSplitOverTwoTaxRates()
        {
            gsTicket ticket = NewTicket();
            AddDto(ticket, "1", 10, 0);

            gsTicketImpuesto iva21 = ticket.GetImpuestosTicket().Find(i => i.Codigo_Impuesto == "IVA21");
            gsTicketImpuesto iva10 = ticket.GetImpuestosTicket().Find(i => i.Codigo_Impuesto == "IVA10");
            // Two lines share IVA21, yet each rate must appear as a single entry.
            Assert.Equal(2, ticket.GetImpuestosTicket().Count);
            // 24.20 gross at 21% (base 20.00) less 10%: 21.78, base 18.00.
            Assert.Equal(18.00m, iva21.Base_Imponible);
            Assert.Equal(3.78m, iva21.Cuota);
            // 5.50 gross at 10% (base 5.00) less 10%: 4.95, base 4.50.
            Assert.Equal(4.50m, iva10.Base_Imponible);
            Assert.Equal(0.45m, iva10.Cuota);

            gsTicketCabecera cab = ticket.GetCabecera();
            Assert.Equal(29.70m, cab.Importe_Bruto);
            Assert.Equal(26.73m, cab.Importe);
            Assert.Equal(2.97m, cab.Importe_Descuentos);
            Assert.Equal(22.50m, cab.BaseImponible);
            Assert.Equal(4.23m, cab.Impuestos);
        }

        [Fact]
        public void AmountDiscountLastRateTakesTheRest()
        {
            gsTicket ticket = NewTicket();
            // Worked: 24.20 - 1.50 = 22.70, base 22.70 / 1.21 = 18.76 after rounding, tax 3.94;
            // 5.50 - 1.50 = 4.00, base 3.64, tax 0.36; total 29.70 - 3.00 = 26.70.
            AddDto(ticket, "2", 0, 3.00m);

            gsTicketImpuesto iva21 = ticket.GetImpuestosTicket().Find(i => i.Codigo_Impuesto == "IVA21");
            gsTicketImpuesto iva10 = ticket.GetImpuestosTicket().Find(i => i.Codigo_Impuesto == "IVA10");
            // Each rate takes 1.50 of the amount; the last one's tax closes the total.
            Assert.Equal(18.76m, iva21.Base_Imponible);
            Assert.Equal(3.94m, iva21.Cuota);
            Assert.Equal(3.64m, iva10.Base_Imponible);
            Assert.Equal(0.36m, iva10.Cuota);
            Assert.Equal(26.70m, ticket.GetCabecera().Importe);
            Assert.Equal(3.00m, ticket.GetCabecera().Importe_Descuentos);
        }

        [Fact]
        public void AmountDiscountAfterAPercentDiscountTakesOnlyItsAmount()
        {
            gsTicket ticket = NewTicket();
            AddDto(ticket, "1", 10, 0);
            AddDto(ticket, "2", 0, 3.00m);

            // 26.73 after the 10% discount, less 3.00.
            Assert.Equal(23.73m, ticket.GetCabecera().Importe);
            // Both discounts add up here: 2.97 from the percent plus the 3.00 amount.
            Assert.Equal(5.97m, ticket.GetCabecera().Importe_Descuentos);
        }

        [Fact]
        public void SurchargeRateIsNoTaxAmount()
        {
            gsTicket ticket = NewTicket();
            ticket.Freeze();
            foreach (gsTicketLinea tl in ticket.GetLineasTicket())
                tl.PorcentajeRecargo = tl.PorcentajeIva == 21 ? 5.2m : 1.4m;
            ticket.UnFreeze();

            gsTicketCabecera cab = ticket.GetCabecera();
            // Worked: base stays 20.00 + 5.00 and tax 4.20 + 0.50 = 4.70, so the surcharge
            // percentages add nothing to the tax, and 29.70 still equals base plus tax.
            Assert.Equal(25.00m, cab.BaseImponible);
            Assert.Equal(4.70m, cab.Impuestos);
            Assert.Equal(cab.Importe, cab.BaseImponible + cab.Impuestos);
        }

        [Fact]
        public void RemovingTheFooterDiscountRemovesEveryOne()
        {
            // Two discounts numbered as a parked ticket numbers them (zTicket.Aparcados).
            gsTicket ticket = NewTicket();
            AddDto(ticket, "1", 10, 0).Linea = 0;
            AddDto(ticket, "2", 0, 3.00m).Linea = 1;

            // Runs with a percent and an amount discount in place; the assertions require every
            // footer discount to go, not only the one with Linea 0, and the discount total to drop
            // back to zero.
            cTicket.Eliminar_Descuento_Pie(ticket);

            Assert.Empty(ticket.GetDtosTicket());
            Assert.Equal(0m, ticket.GetCabecera().Importe_Descuentos);
        }
    }
}
