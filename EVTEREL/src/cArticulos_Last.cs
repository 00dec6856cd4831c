/*
 * Holds four shared static string slots with no logic of its own; any code can read or overwrite
 * them at any time.
 */
using System.Windows;
using System.Windows.Controls;
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.Devices;
using pellaVo.Nano;
using pellaVo.Persistence;

namespace EVTEREL
{
    public static class cArticulos_Last
    {
        public static string Impuestos;
        public static string Tipo;
        public static string PrecioLibre;
        public static string Balanza;
    }
}
