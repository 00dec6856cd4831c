// Stand-in for InterchangeDataLib's receipt data (ReceiptData and its line classes), the plain
// objects that pellaVo.WPF and EVTEREL fill and hand to the print and view engines.
// Written from those callers: flags are "Yes"/"No" strings, amounts decimals, Logotipo the logo bytes.
using System.Collections.Generic;

namespace InterchangeDataLib
{
    public class ReceiptData
    {
        public string BetType, cargar_logotipo, cortar_papel;
        public byte[] Logotipo;
        public string NombreFiscal, NombreEmpresa, Direccion, Poblacion, CPostal, Provincia, Telefono, Fax, NIF;
        public string label_facturaabono, NumFactura, NumCocina, Fecha, Hora, Empleado, imprimir_puesto, nombre_puesto;
        public string imprimir_comensales, imprimir_division;
        public decimal comensales, dividirentre, importedividir;
        public string label_articulos, imprimir_descuento, label_descuento;
        public decimal total_subtotal, total_descuento, Total, total_entregado, total_cambio;
        public string imprimir_cliente, nombre_cliente, direccion_cliente, poblacion_cliente, cpostal_cliente, provincia_cliente, nif_cliente;
        public readonly List<ReceiptLegData> Legs = new List<ReceiptLegData>();
        public readonly List<ReceiptImpData> Imps = new List<ReceiptImpData>();
        public readonly List<ReceiptEntData> Ents = new List<ReceiptEntData>();
        public readonly List<ReceiptPieData> Pies = new List<ReceiptPieData>();

        public void AddLeg(ReceiptLegData leg) { Legs.Add(leg); }
        public void AddImp(ReceiptImpData imp) { Imps.Add(imp); }
        public void AddEnt(ReceiptEntData ent) { Ents.Add(ent); }
        public void AddPie(ReceiptPieData pie) { Pies.Add(pie); }
        public int PiesCount { get { return Pies.Count; } }
    }

    public class ReceiptLegData
    {
        public string Codigo_Articulo, Nombre_Articulo;
        public decimal Unidades, Precio_Unitario, Precio_Bruto, Precio_Total;
        public string Texto_Bruto, imprime_descuento, Porcentaje_Descuento;
        public readonly List<ReceiptSuplementosData> Suplementos = new List<ReceiptSuplementosData>();

        public void AddSuplemento(ReceiptSuplementosData sup) { Suplementos.Add(sup); }
    }

    public class ReceiptSuplementosData
    {
        public string Codigo_Articulo, Nombre_Articulo;
        public decimal Unidades, Precio_Total;
    }

    public class ReceiptImpData
    {
        public decimal base_imponible;
        public string porcentaje;
        public decimal cuota_impuesto;
    }

    public class ReceiptEntData
    {
        public string medio_pago;
        public decimal importe;
    }

    public class ReceiptPieData
    {
        public string texto;
    }
}
