/*
 * Plain data shapes for a ticket, made of public fields only: header, line (holding its own
 * modifier and supplement lists), modifier, discount, payment and tax. Unlike gsTicket and its
 * parts, they raise no events and compute nothing. The line's add, get and delete helpers only
 * manage its two lists. Dates are held as strings, and several optional numbers as nullable
 * decimals.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace pellaVo.Persistence
{
    public class jsTicketCabecera
    {
        public string Serie;
        public decimal Numticket;
        public string FechaTicket;
        public decimal Numfiscal;
        public string UsuarioCreacion;
        public string UsuarioCobro;
        public decimal Importe;
        public decimal BaseImponible;
        public decimal Impuestos;
        public string Cliente;
        public string FechaCreacion;
        public string FechaCobro;
        public string FechaModificacion;
        public string Caja;
        public string Tarifa;
        public string Tipo;
        public string Estado;
        public string UsuarioCreacion_Nombre;
        public string UsuarioCobro_Nombre;
        public string Cliente_Nombre;
        public string Puesto_Nombre;
        public string Tarifa_Nombre;
        public decimal Importe_Bruto;
        public decimal Importe_Descuentos;
        public byte[] UsuarioCreacion_Foto;
        public string CajaAbono;
        public decimal? CodigoAbono;
        public decimal? CodigoCocina;
        public string NombreParking;
        public decimal NumImpresiones;
        /// <summary>
        /// Null until set, unlike the string fields below, which start empty, and the two diner
        /// counts, which start at 1.
        /// </summary>
        public decimal? DividirEntre = null;
        public decimal? TotalDividir = null;
        public string Zona = "";
        public string Puesto = "";
        public int? Comensales = 1;
        public int? Comensales_originales = 1;
        public string Owner = "";
        public string CajaFiscal = "";
    }

    public class jsTicketLinea
    {
        public List<jsTicketLineaModificador> Modificadores;
        public List<jsTicketLinea> Suplementos;
        /// <summary>
        /// Starts at -1, so a line or supplement not yet numbered never matches a lookup by 0.
        /// </summary>
        public int Linea = -1;
        public string TipoPack;
        public string GrupoPack;
        public string GrupoPackNombre;
        public string Tipo;
        public decimal? PerteneceA = null;
        public decimal Unidades;
        public string CodigoArticulo;
        public string NombreArticulo;
        public decimal ImporteArticulo;
        public string CodigoImpuesto;
        public decimal PorcentajeIva;
        public decimal PorcentajeRecargo;
        public string FechaCreacion;
        public string UsuarioCreacion;
        public decimal ImporteTotal;
        public string Tarifa;
        public string Estado;
        public byte[] ImagenArticulo;
        public bool IsPackComplete;

        public decimal PorcentajeDescuento;

        public string Nombre;
        public string Invitacion;
        public string TextoCocina;
        public decimal UnidadesCocina;

        public jsTicketLinea()
        {
            // Both lists are created here, so they are non-null for any instance built with this
            // constructor.
            Modificadores = new List<jsTicketLineaModificador>();
            Suplementos = new List<jsTicketLinea>();
        }

        //Añadimos un modificador de linea y devolvemos
        public jsTicketLineaModificador AddModificadorLinea()
        {
            // The new modifier's Linea is left at 0, the int default. Until the caller numbers it,
            // lookups by 0 return the first such modifier.
            jsTicketLineaModificador TL = new jsTicketLineaModificador();
            Modificadores.Add(TL);

            return TL;
        }

        public jsTicketLineaModificador GetModificadorLinea(int linea)
        {
            // Returns the first match, or null when none has that number.
            return Modificadores.Find(new Predicate<jsTicketLineaModificador>(o => o.Linea == linea));
        }

        public List<jsTicketLineaModificador> GetModificadores()
        {
            return Modificadores;
        }

        public void DeleteModificador(int linea)
        {
            // Removes only the first modifier with that number and does not renumber the rest,
            // unlike the delete methods of gsTicket.
            jsTicketLineaModificador TL = Modificadores.Find(new Predicate<jsTicketLineaModificador>(o => o.Linea == linea));

            if (TL != null)
            {
                Modificadores.Remove(TL);
            }

        }

        public void ModifyModificador()
        {
        }

        //Suplementos de linea
        //Añadimos un suplemento de linea y devolvemos
        public jsTicketLinea AddSuplementoLinea()
        {
            jsTicketLinea TLS = new jsTicketLinea();
            // Marked active so GetSuplementoLineaByArticulo can find it; its Linea stays at -1
            // until set.
            TLS.Estado = "A";
            Suplementos.Add(TLS);

            return TLS;
        }

        public jsTicketLinea GetSuplementoLinea(int linea)
        {
            return Suplementos.Find(new Predicate<jsTicketLinea>(o => o.Linea == linea));
        }

        //Obtiene el suplemento para el artículo indicado (con estado activo)
        public jsTicketLinea GetSuplementoLineaByArticulo(string articulo)
        {
            foreach (jsTicketLinea item in Suplementos)
            {
                // Inactive supplements are skipped; the first active match for the article wins.
                if (item.CodigoArticulo == articulo && item.Estado == "A")
                {
                    return item;
                }
            }
            return null;
        }

        public List<jsTicketLinea> GetSuplementos()
        {
            return Suplementos;
        }

        public void DeleteSuplemento(int linea)
        {
            // Only the first supplement with that number is removed, and its own supplements and
            // modifiers go with it.
            jsTicketLinea TLS = Suplementos.Find(new Predicate<jsTicketLinea>(o => o.Linea == linea));

            if (TLS != null)
            {
                Suplementos.Remove(TLS);
            }
        }

        public void ModifySuplemento()
        {
        }
    }

    public class jsTicketLineaModificador
    {
        public int Linea;
        public string CodigoModificador;
        public string NombreModificador;
        public string CodigoModificadorValor;
        public string NombreModificadorValor;
    }

    public class jsTicketDto
    {
        public int Linea;
        public string Descuento;
        public string Descuento_Nombre;
        public string Tipo;
        public decimal Descuento_Percent;
        public decimal Descuento_Importe;
    }

    public class jsTicketPago
    {
        public int Linea;
        public string FechaCreacion;
        public string UsuarioCreacion;
        public string MedioPago;
        public string Divisa;
        public decimal Importe;
        public decimal ImporteDivisa;
        public decimal TotalRecibido;
        public string Estado;
        public string MedioPago_Nombre;
        public string Divisa_Nombre;
        public byte[] MedioPago_Imagen;
        public string CajaCobro;
        public string CajaParte;
        public decimal? CodigoParte;
        public string Vale = "";
    }

    public class jsTicketImpuesto
    {
        public int Linea;
        public string Codigo_Impuesto;
        public decimal Porcentaje;
        public decimal Recargo;
        public decimal Base_Imponible;
        public decimal Cuota;
    }
}
