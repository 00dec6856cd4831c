/*
 * Assigns each user permission a distinct code from 1 to 19. The members are listed alphabetically
 * rather than by value, and none is 0.
 */
namespace EVTEREL
{
    internal enum UserPermissionsEnum
    {
        UP_ABRIRCAJON = 8,
        UP_BORRARLINEAS = 5,
        /// <summary>
        /// Hex values 0x10 to 0x13 stand for 16 to 19, continuing after UP_CAMBIARCOBRO = 15.
        /// </summary>
        UP_BORRARTICKET = 0x10,
        UP_CAMBIARCOBRO = 15,
        UP_CAMBIARNOMBRE = 11,
        UP_CAMBIARPRECIOS = 4,
        UP_CIERRE_CAJA = 1,
        UP_COBRORAPIDO = 13,
        UP_COMPRAS = 9,
        UP_CONFIGURACION = 0x11,
        UP_DESCUENTOS = 3,
        UP_EDITARMOVIMIENTO = 0x13,
        UP_ESTADISTICAS = 2,
        UP_INVITACIONES = 14,
        UP_MODIFICARCLIENTES = 6,
        UP_MODIFICARUSUARIOS = 7,
        UP_NUEVOMOVIMIENTO = 0x12,
        UP_UTILIDADES = 10,
        UP_VERARQUEO = 12
    }
}
