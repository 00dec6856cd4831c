// Stand-in for InterchangeDataLib's document data (DocumentData and its line classes), filled
// by EVTEREL's cDocumento and handed to the print engine. Written from that caller.
using System.Collections.Generic;

namespace InterchangeDataLib
{
    public class DocumentData
    {
        public string BetType, cargar_logotipo;
        public byte[] Logotipo;
        public string NombreFiscal, NombreEmpresa, Direccion, Poblacion, CPostal, Provincia, Telefono, Fax, NIF;
        public string Class, NumFactura, Fecha, Hora, Empleado;
        public string imprimir_analitica, ClassAnalitica, nombre_cliente, direccion_cliente, poblacion_cliente, cpostal_cliente, provincia_cliente, nif_cliente;
        public string label_articulos, imprimir_descuento, label_descuento;
        public decimal total_subtotal, total_descuento, Total;
        public readonly List<DocumentLegData> Legs = new List<DocumentLegData>();
        public readonly List<DocumentImpData> Imps = new List<DocumentImpData>();

        public void AddLeg(DocumentLegData leg) { Legs.Add(leg); }
        public void AddImp(DocumentImpData imp) { Imps.Add(imp); }
    }

    public class DocumentLegData
    {
        public string Codigo_Articulo, Nombre_Articulo;
        public decimal Unidades, Precio_Unitario, Precio_Bruto, Precio_Total;
        public string imprime_descuento, Porcentaje_Descuento;
    }

    public class DocumentImpData
    {
        public decimal base_imponible;
        public string porcentaje;
        public decimal cuota_impuesto;
    }
}
