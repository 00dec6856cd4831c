using System;
using System.IO;
using pellaVo;
using pellaVo.Data;
using pellaVo.Persistence;
using Xunit;

namespace EVTEREL.Tests
{
    /// <summary>
    /// The pack editor of the sales screen (cVentaPacks) fills a pack group by group: cTicket.IsPackComplete closes it
    /// once every group of its type (t0_PacksValores, shipped main schema sg_v2.sql) holds the pack's units in active
    /// lines, and cTicket.CanDecreasePack keeps the pack's units from falling below its fullest group.
    /// </summary>
    public class SalesTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "sal" + Guid.NewGuid().ToString("N"));

        public SalesTests()
        {
            Directory.CreateDirectory(dir);
            Sdf.Make(Path.Combine(dir, "sg_v2.sdf"), Path.Combine("Databases", "sg_v2.sql"), "INSERT INTO t0_PacksValores (Codigo, Codigo_Pack, Nombre, Orden) VALUES " +
                "('PRI', 'MENU', 'Primero', 1), ('SEG', 'MENU', 'Segundo', 2), ('POS', 'OTRO', 'Postre', 1);\n");
            gsMessage.PlatformKind = gsMessage.PlatformKindEnum.Web;
            Sdf.Connect("main", Path.Combine(dir, "sg_v2.sdf"));
        }

        public void Dispose()
        {
            gsCommon.gsGDC.DeleteConnection("main");
            Directory.Delete(dir, true);
        }

        // A line of the pack being edited, as cVentaPacks.InsertaLineaTicket adds it to the pack's header line 0.
        static gsTicketLinea Hijo(gsTicket ticket, string grupo, decimal unidades)
        {
            gsTicketLinea tl = ticket.AddLineaTicket();
            tl.Tipo = "3";
            tl.GrupoPack = grupo;
            tl.Unidades = unidades;
            tl.PerteneceA = 0;
            tl.Linea = ticket.GetLineasTicket().Count - 1;
            return tl;
        }

        [Fact]
        public void PackIsCompleteOnceEachGroupOfItsTypeHoldsItsUnitsAndCantGoBelowItsFullestGroup()
        {
            gsTicket ticket = new gsTicket();
            gsTicketLinea pack = ticket.AddLineaTicket();
            pack.Linea = 0;
            pack.Tipo = "2";
            pack.TipoPack = "MENU";
            pack.Unidades = 2;

            Hijo(ticket, "PRI", 2);
            gsTicketLinea segundo = Hijo(ticket, "SEG", 1);
            Assert.True(cTicket.IsPackGroupComplete(ticket, pack, "PRI"));
            Assert.False(cTicket.IsPackComplete(ticket, pack));
            Assert.False(cTicket.CanDecreasePack(ticket, pack));

            Hijo(ticket, "SEG", 1);
            Assert.True(cTicket.IsPackComplete(ticket, pack));

            // A line deleted in the editor ("D") no longer fills its group.
            segundo.Estado = "D";
            Assert.False(cTicket.IsPackComplete(ticket, pack));
        }
    }
}
