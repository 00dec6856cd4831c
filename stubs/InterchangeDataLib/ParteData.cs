// Stand-in for InterchangeDataLib's shift report data (ParteData and its line classes), filled
// by EVTEREL's cParte and handed to the print and view engines. Written from that caller.
using System.Collections.Generic;

namespace InterchangeDataLib
{
    public class ParteData
    {
        public string BetType, cargar_logotipo;
        public byte[] Logotipo;
        public string NombreFiscal, NombreEmpresa, Direccion, Poblacion, CPostal, Provincia, Telefono, Fax, NIF;
        public string NumParte, Fecha, Hora, imprimir_fecha_cierre, FechaCierre, HoraCierre;
        public readonly List<ParteEntData> Ventas = new List<ParteEntData>();
        public decimal total_ventas;
        public string imprimir_lineas;
        public readonly List<ParteLinData> Lineas = new List<ParteLinData>();
        public readonly List<ParteEntDataPorMedio> LineasPorMedio = new List<ParteEntDataPorMedio>();
        public decimal total_ingresos_pagos, total_caja;
        public string imprimir_arqueo;
        public readonly List<ParteEntData> Arqueos = new List<ParteEntData>();
        public decimal total_arqueo, total_resultado_arqueo;
        public string texto_resultado_arqueo;

        public void AddVentas(ParteEntData venta) { Ventas.Add(venta); }
        public void AddLineas(ParteLinData linea) { Lineas.Add(linea); }
        public void AddLineasPorMedio(ParteEntDataPorMedio linea) { LineasPorMedio.Add(linea); }
        public void AddArqueos(ParteEntData arqueo) { Arqueos.Add(arqueo); }
    }

    public class ParteEntData
    {
        public string medio_pago;
        public decimal importe;
    }

    public class ParteEntDataPorMedio
    {
        public string codigo_medio_pago, medio_pago;
        public decimal importe;
    }

    public class ParteLinData
    {
        public string nombre, tipo;
        public decimal importe;
        public string imprimir_cliente, cliente;
    }
}
