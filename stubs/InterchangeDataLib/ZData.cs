// Stand-in for InterchangeDataLib's Z report data (ZData and its line classes), filled by
// EVTEREL's cListados_Z and handed to the print engine. Written from that caller.
using System.Collections.Generic;

namespace InterchangeDataLib
{
    public class ZData
    {
        public string BetType, cargar_logotipo;
        public byte[] Logotipo;
        public string NombreFiscal, NombreEmpresa, Direccion, Poblacion, CPostal, Provincia, Telefono, Fax, NIF;
        public string Fecha, imprimir_lineas_articulos, imprimir_tramos;
        public decimal total;
        public readonly List<ZEntData> Medios = new List<ZEntData>();
        public readonly List<ZArtData> Articulos = new List<ZArtData>();
        public readonly List<ZFamData> Familias = new List<ZFamData>();
        public readonly List<ZVenData> Vendedores = new List<ZVenData>();
        public readonly List<ZImpData> Imps = new List<ZImpData>();
        public readonly List<ZTramData> Tramos = new List<ZTramData>();

        public void AddMedios(ZEntData medio) { Medios.Add(medio); }
        public void AddArticulos(ZArtData articulo) { Articulos.Add(articulo); }
        public void AddFamilias(ZFamData familia) { Familias.Add(familia); }
        public void AddVendedores(ZVenData vendedor) { Vendedores.Add(vendedor); }
        public void AddImps(ZImpData imp) { Imps.Add(imp); }
        public void AddTramos(ZTramData tramo) { Tramos.Add(tramo); }
    }

    public class ZEntData { public string medio_pago; public decimal importe; }
    public class ZArtData { public string articulo; public decimal unidades, importe; }
    public class ZFamData { public string familia; public decimal unidades, importe; }
    public class ZVenData { public string vendedor; public decimal importe; }
    public class ZImpData { public decimal base_imponible; public string porcentaje; public decimal cuota_impuesto; }
    public class ZTramData { public string tramo; public decimal importe; }
}
