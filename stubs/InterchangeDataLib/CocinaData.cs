// Stand-in for InterchangeDataLib's kitchen slip data (CocinaData and its line classes), filled
// by EVTEREL's cCocina and handed to the print engine. Written from that caller.
using System.Collections.Generic;

namespace InterchangeDataLib
{
    public class CocinaData
    {
        public string BetType, cortar_papel;
        public string NumFactura, NumCocina, Fecha, Hora, Empleado, imprimir_puesto, nombre_puesto;
        public string imprimir_comensales, imprimir_division;
        public decimal comensales, dividirentre, importedividir;
        public string label_articulos, imprimir_descuento, label_descuento;
        public decimal total_subtotal, total_descuento, Total;
        public string imprimir_cliente, nombre_cliente, direccion_cliente, poblacion_cliente, cpostal_cliente, provincia_cliente, nif_cliente;
        public readonly List<CocinaLegData> Legs = new List<CocinaLegData>();

        public void AddLeg(CocinaLegData leg) { Legs.Add(leg); }
        public int LegsCount { get { return Legs.Count; } }
    }

    public class CocinaLegData
    {
        public string Codigo_Articulo, Nombre_Articulo;
        public decimal Unidades;
        public string IsDelete, IsTextoCocina, TextoCocina;
        public readonly List<CocinaSuplementosData> Suplementos = new List<CocinaSuplementosData>();
        public readonly List<CocinaModificadoresData> Modificadores = new List<CocinaModificadoresData>();

        public void AddSuplemento(CocinaSuplementosData sup) { Suplementos.Add(sup); }
        public void AddModificador(CocinaModificadoresData mod) { Modificadores.Add(mod); }
    }

    public class CocinaSuplementosData
    {
        public string Codigo_Articulo, Nombre_Articulo;
        public decimal Unidades, Precio_Total;
    }

    public class CocinaModificadoresData
    {
        public string Modificador;
    }
}
