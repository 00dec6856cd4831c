using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using gsCore = pellaVo.gsCore;

namespace EVTEREL
{
    /// <summary>
    /// Consultas a la base de datos relacionadas con las tablas de la aplicación
    /// </summary>
    public static class cQuestions
    {
        /// <summary>
        /// Comprueba si un artículo puede ser eliminado
        /// </summary>
        /// <param name="codigo">Código del artículo que se quiere eliminar</param>
        /// <param name="WindowParent">Ventana principal desde la que se lanza la consulta</param>
        /// <param name="mensaje">El error que pudiera producirse, en caso de no poder eliminar</param>
        /// <returns>Devuelve TRUE si se puede eliminar. FALSE en caso contrario</returns>
        public static bool CanDeleteArticulo(string codigo, object WindowParent, out string mensaje)
        {
            gsGenericDataSource ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "main";
            ds.Query = "SELECT * FROM tm_Articulos where PerteneceA = " + "'" + gsCore.Normalize(codigo) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar el artículo. Tiene diferenciaciones. Deberá eliminarlas primero para poder borrar el artículo.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            //*****************************************
            // no se puede eliminar un suplemento en uso de artículos
            // principales (por su código en los suplementos)

            ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "main";
            ds.Query = "SELECT * FROM tm_ArticulosSuplementos where Codigo_Suplemento = " + "'" + gsCore.Normalize(codigo) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar el artículo. Está asignado como suplemento a otros artículos.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            //*****************************************
            // no se puede eliminar un código de un
            // artículo en uso de packs anidados

            ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "main";
            ds.Query = "SELECT * FROM tm_ArticulosPacks where Codigo_Pack = " + "'" + gsCore.Normalize(codigo) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar el artículo. Está asignado como composición de pack de otros artículos.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            //******************************************
            // no se puede eliminar un artículo
            // que esté en uso de un ticket

            ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "main";
            ds.Query = "SELECT * FROM td_LineasTicket where Articulo = " + "'" + gsCore.Normalize(codigo) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar el artículo. El artículo tiene tickets de venta.");
                return false;
            }

            ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "training";
            ds.Query = "SELECT * FROM td_LineasTicket where Articulo = " + "'" + gsCore.Normalize(codigo) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar el artículo. El artículo tiene tickets de venta.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            //******************************************
            // no se puede eliminar un artículo
            // que esté en uso de un documento

            ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "main";
            ds.Query = "SELECT * FROM td_LineasDocumento where Articulo = " + "'" + gsCore.Normalize(codigo) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar el artículo. El artículo tiene documentos.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "training";
            ds.Query = "SELECT * FROM td_LineasDocumento where Articulo = " + "'" + gsCore.Normalize(codigo) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar el artículo. El artículo tiene documentos.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            // puede borrarse
            mensaje = "";
            return true;
        }

        /// <summary>
        /// Comprueba si una familia puede ser eliminada
        /// </summary>
        /// <param name="codigo">Código de la familia que se quiere eliminar</param>
        /// <param name="WindowParent">Ventana principal desde la que se lanza la consulta</param>
        /// <param name="mensaje">El error que pudiera producirse, en caso de no poder eliminar</param>
        /// <returns>Devuelve TRUE si se puede eliminar. FALSE en caso contrario</returns>
        public static bool CanDeleteFamilia(string codigo, object WindowParent, out string mensaje)
        {
            gsGenericDataSource ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "main";
            ds.Query = "SELECT * FROM tm_Articulos where Familia = " + "'" + gsCore.Normalize(codigo) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar la familia. Tiene Artículos. Deberá eliminarlos primero para poder borrar la familia.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            // puede borrarse
            mensaje = "";
            return true;
        }

        /// <summary>
        /// Elimina todos los caracteríticas del artículo referenciado
        /// </summary>
        /// <param name="codigo">Código del artíuclo</param>
        /// <param name="WindowParent">Ventana principal desde la que se lanza la consulta</param>
        public static bool DeleteArticulo(string codigo, object WindowParent)
        {
            gsGenericDataSource ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "main";
            ds.Query = "SELECT * FROM tm_TarifasArticulos where Codigo_Articulo = " + "'" + gsCore.Normalize(codigo) + "'";

            // si no hay datos no se borra ninguna tarifa, pero tampoco devuelvo error ya que un artículo puede no tener ninguna característica
            ds.ActivateDataConnection(false);
            while (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.DatabaseTable.BindingSource.TheDataTable.Rows[0].Delete();
            }
            ds.DatabaseTable.BindingSource.MustRefreshData();

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "main";
            ds.Query = "SELECT * FROM tm_ArticulosPropiedades where Codigo_Articulo = " + "'" + gsCore.Normalize(codigo) + "'";

            // si no hay datos no se borra ninguna propiedad, pero tampoco devuelvo error ya que un artículo puede no tener ninguna característica
            ds.ActivateDataConnection(false);
            while (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.DatabaseTable.BindingSource.TheDataTable.Rows[0].Delete();
            }
            ds.DatabaseTable.BindingSource.MustRefreshData();

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "main";
            ds.Query = "SELECT * FROM tm_ArticulosPacks where Codigo_Articulo = " + "'" + gsCore.Normalize(codigo) + "'";

            // si no hay datos no se borra ningún pack, pero tampoco devuelvo error ya que un artículo puede no tener ninguna característica
            ds.ActivateDataConnection(false);
            while (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.DatabaseTable.BindingSource.TheDataTable.Rows[0].Delete();
            }
            ds.DatabaseTable.BindingSource.MustRefreshData();

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "main";
            ds.Query = "SELECT * FROM tm_ArticulosSuplementos where Codigo_Articulo = " + "'" + gsCore.Normalize(codigo) + "'";

            // si no hay datos no se borra ningún suplemento, pero tampoco devuelvo error ya que un artículo puede no tener ninguna característica
            ds.ActivateDataConnection(false);
            while (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.DatabaseTable.BindingSource.TheDataTable.Rows[0].Delete();
            }
            ds.DatabaseTable.BindingSource.MustRefreshData();

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;


            ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "main";
            ds.Query = "SELECT * FROM tm_ArticulosModificadores where Codigo_Articulo = " + "'" + gsCore.Normalize(codigo) + "'";

            // si no hay datos no se borra ningún modificador, pero tampoco devuelvo error ya que un artículo puede no tener ninguna característica
            ds.ActivateDataConnection(false);
            while (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.DatabaseTable.BindingSource.TheDataTable.Rows[0].Delete();
            }
            ds.DatabaseTable.BindingSource.MustRefreshData();

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            return true;
        }

        /// <summary>
        /// Asignamos el valor a HasChildren del artículo referenciado
        /// </summary>
        /// <param name="codigo">Código del artículo</param>
        /// <param name="WindowParent">Ventana principal desde la que se lanza la consulta</param>
        /// <param name="valor">Valor que queremos asignar</param>
        public static void SetArticuloHasChildren(string codigo, object WindowParent, string valor)
        {
            gsGenericDataSource ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "main";
            ds.Query = "SELECT * FROM tm_Articulos where Codigo = " + "'" + gsCore.Normalize(codigo) + "'";

            // si no hay datos no se modifica ningún artículo, y no devuelvo error ya que este artículo hay que elegirlo
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.DatabaseTable.BindingSource.TheDataTable.Rows[0].BeginEdit();
                ds.DatabaseTable.BindingSource.TheDataTable.Rows[0].SetField("HasChildren", valor);
                ds.DatabaseTable.BindingSource.TheDataTable.Rows[0].EndEdit();
                ds.DatabaseTable.BindingSource.MustRefreshData();
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;
        }

        /// <summary>
        /// Crea en BBDD las diferenciaciones del artículo referenciado
        /// </summary>
        /// <param name="codigo">Código del artículo</param>
        /// <param name="WindowParent">Ventana principal desde la que se lanza la consulta</param>
        /// <param name="ListaPadre">Lista con la que se creará en BBDD las diferenciaciones</param>
        public static void CreateArticuloDiferenciaciones(string codigo, object WindowParent, List<cArticulosGeneraDiferenciaciones> ListaPadre)
        {
            gsGenericDataSource ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "main";
            ds.Query = "SELECT * FROM tm_ArticulosDiferenciaciones where Codigo_Articulo = " + "'" + gsCore.Normalize(codigo) + "'";

            // no necesito comprobar el resultado
            ds.ActivateDataConnection(false);


            // recorremos el elemento padre, que contiene tanto filas de diferenciaciones como valores
            foreach (cArticulosGeneraDiferenciaciones o in ListaPadre)
            {
                // ahora vamos a ir recorriéndonos la tabla, y la cruzaremos con la diferenciación y valor actuales para extraer si es actualización o añadido
                System.Data.DataRow ResultadoBusqueda = ds.DatabaseTable.BindingSource.TheDataTable.Rows.Find(new object[] { codigo, o.PropiedadRow.Field<string>("Codigo") });

                if (ResultadoBusqueda == null)
                {
                    // Añadimos entrada en la tabla de tm_ArticulosDiferenciaciones
                    System.Data.DataRow newRow = ds.DatabaseTable.BindingSource.TheDataTable.NewRow();
                    newRow.SetField("Codigo_Articulo", codigo);
                    newRow.SetField("Codigo_Diferenciacion", o.PropiedadRow.Field<string>("Codigo"));
                    newRow.SetField("Valor_Diferenciacion", o.ValorRow.Field<string>("Codigo"));

                    ds.DatabaseTable.BindingSource.TheDataTable.Rows.Add(newRow);
                }
                else
                {
                    // Actualizamos entrada en la tabla de tm_ArticulosDiferenciaciones
                    ResultadoBusqueda.BeginEdit();
                    ResultadoBusqueda.SetField("Valor_Diferenciacion", o.ValorRow.Field<string>("Codigo"));
                    ResultadoBusqueda.EndEdit();
                }
            }

            ds.DatabaseTable.BindingSource.MustRefreshData();

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

        }

        /// <summary>
        /// Eliminamos en BBDD las diferenciaciones del artículo referenciado
        /// </summary>
        /// <param name="codigo">Código del artículo</param>
        /// <param name="WindowParent">Ventana principal desde la que se lanza la consulta</param>
        public static void RemoveArticuloDiferenciaciones(string codigo, object WindowParent)
        {
            gsGenericDataSource ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "main";
            ds.Query = "SELECT * FROM tm_ArticulosDiferenciaciones where Codigo_Articulo = " + "'" + gsCore.Normalize(codigo) + "'";

            // si no hay datos no se borra ninguna diferenciación, no devuelvo error ya que este es ser al menos lo que querríamos
            ds.ActivateDataConnection(false);
            while (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.DatabaseTable.BindingSource.TheDataTable.Rows[0].Delete();
            }
            ds.DatabaseTable.BindingSource.MustRefreshData();

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;
        }

        /// <summary>
        /// Comprueba si un impuesto puede ser eliminado
        /// </summary>
        /// <param name="codigo">Código del impuesto que se quiere eliminar</param>
        /// <param name="WindowParent">Ventana principal desde la que se lanza la consulta</param>
        /// <param name="mensaje">El error que pudiera producirse, en caso de no poder eliminar</param>
        /// <returns>Devuelve TRUE si se puede eliminar. FALSE en caso contrario</returns>
        public static bool CanDeleteImpuesto(string codigo, object WindowParent, out string mensaje)
        {
            gsGenericDataSource ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "main";
            ds.Query = "SELECT * FROM tm_Articulos where IVA = " + "'" + gsCore.Normalize(codigo) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar el impuesto. Está asignado a varios artículos.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            //***********************************************************************

            ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "main";
            ds.Query = "SELECT * FROM td_ImpuestosTicket where Impuesto = " + "'" + gsCore.Normalize(codigo) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar el impuesto. Se ha utilizado en varios tickes de venta.");
                return false;
            }

            ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "training";
            ds.Query = "SELECT * FROM td_ImpuestosTicket where Impuesto = " + "'" + gsCore.Normalize(codigo) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar el impuesto. Se ha utilizado en varios tickes de venta.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            //***********************************************************************

            ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "main";
            ds.Query = "SELECT * FROM td_ImpuestosDocumento where Impuesto = " + "'" + gsCore.Normalize(codigo) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar el impuesto. Se ha utilizado en varios documentos.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "training";
            ds.Query = "SELECT * FROM td_ImpuestosDocumento where Impuesto = " + "'" + gsCore.Normalize(codigo) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar el impuesto. Se ha utilizado en varios documentos.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            // puede borrarse
            mensaje = "";
            return true;
        }

        /// <summary>
        /// Comprueba si un descuento puede ser eliminado
        /// </summary>
        /// <param name="codigo">Código del descuento que se quiere eliminar</param>
        /// <param name="WindowParent">Ventana principal desde la que se lanza la consulta</param>
        /// <param name="mensaje">El error que pudiera producirse, en caso de no poder eliminar</param>
        /// <returns>Devuelve TRUE si se puede eliminar. FALSE en caso contrario</returns>
        public static bool CanDeleteDescuento(string codigo, object WindowParent, out string mensaje)
        {
            gsGenericDataSource ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "main";
            ds.Query = "SELECT * FROM tm_Clientes where Descuento = " + "'" + gsCore.Normalize(codigo) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar el decuento. Está asignado a varios clientes.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "main";
            ds.Query = "SELECT * FROM tm_Proveedores where Descuento = " + "'" + gsCore.Normalize(codigo) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar el decuento. Está asignado a varios proveedores.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            //***********************************************************************

            ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "main";
            ds.Query = "SELECT * FROM td_DescuentosTicket where Descuento = " + "'" + gsCore.Normalize(codigo) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar el descuento. Se ha utilizado en varios tickes de venta.");
                return false;
            }

            ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "training";
            ds.Query = "SELECT * FROM td_DescuentosTicket where Descuento = " + "'" + gsCore.Normalize(codigo) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar el descuento. Se ha utilizado en varios tickes de venta.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            //***********************************************************************

            ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "main";
            ds.Query = "SELECT * FROM td_DescuentosDocumento where Descuento = " + "'" + gsCore.Normalize(codigo) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar el descuento. Se ha utilizado en varios documentos.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "training";
            ds.Query = "SELECT * FROM td_DescuentosDocumento where Descuento = " + "'" + gsCore.Normalize(codigo) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar el descuento. Se ha utilizado en varios documentos.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            // puede borrarse
            mensaje = "";
            return true;
        }

        /// <summary>
        /// Comprueba si un cliente puede ser eliminado
        /// </summary>
        /// <param name="codigo">Código del cliente que se quiere eliminar</param>
        /// <param name="WindowParent">Ventana principal desde la que se lanza la consulta</param>
        /// <param name="mensaje">El error que pudiera producirse, en caso de no poder eliminar</param>
        /// <returns>Devuelve TRUE si se puede eliminar. FALSE en caso contrario</returns>
        public static bool CanDeleteCliente(string codigo, object WindowParent, out string mensaje)
        {
            gsGenericDataSource ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "main";
            ds.Query = "SELECT * FROM td_CabecerasTicket where Cliente = " + "'" + gsCore.Normalize(codigo) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar el cliente. Se ha utilizado en varios tickes de venta.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "training";
            ds.Query = "SELECT * FROM td_CabecerasTicket where Cliente = " + "'" + gsCore.Normalize(codigo) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar el cliente. Se ha utilizado en varios tickes de venta.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            //***********************************************************************

            ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "main";
            ds.Query = "SELECT * FROM td_CabecerasDocumento where Clase = 'AV' and Analitica = " + "'" + gsCore.Normalize(codigo) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar el cliente. Se ha utilizado en varios documentos.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "training";
            ds.Query = "SELECT * FROM td_CabecerasDocumento where Clase = 'AV' and Analitica = " + "'" + gsCore.Normalize(codigo) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar el cliente. Se ha utilizado en varios documentos.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            // puede borrarse
            mensaje = "";
            return true;
        }

        /// <summary>
        /// Comprueba si un medio de pago puede ser eliminado
        /// </summary>
        /// <param name="codigo">Código del medio de pago que se quiere eliminar</param>
        /// <param name="WindowParent">Ventana principal desde la que se lanza la consulta</param>
        /// <param name="mensaje">El error que pudiera producirse, en caso de no poder eliminar</param>
        /// <returns>Devuelve TRUE si se puede eliminar. FALSE en caso contrario</returns>
        public static bool CanDeleteMedioPago(string codigo, object WindowParent, out string mensaje)
        {
            gsGenericDataSource ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "main";
            ds.Query = "SELECT * FROM td_CobrosTicket where MedioPago = " + "'" + gsCore.Normalize(codigo) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar el medio de pago. Se ha utilizado en varios tickes de venta.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "training";
            ds.Query = "SELECT * FROM td_CobrosTicket where MedioPago = " + "'" + gsCore.Normalize(codigo) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar el medio de pago. Se ha utilizado en varios tickes de venta.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            //***********************************************************************

            ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "main";
            ds.Query = "SELECT * FROM td_MediosParte where MedioPago = " + "'" + gsCore.Normalize(codigo) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar el cliente. Se ha utilizado en varios partes de caja.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "training";
            ds.Query = "SELECT * FROM td_MediosParte where MedioPago = " + "'" + gsCore.Normalize(codigo) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar el cliente. Se ha utilizado en varios partes de caja.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            // puede borrarse
            mensaje = "";
            return true;
        }

        /// <summary>
        /// Comprueba si un grupo de producción puede ser eliminado
        /// </summary>
        /// <param name="codigo">Código del grupo de producción que se quiere eliminar</param>
        /// <param name="WindowParent">Ventana principal desde la que se lanza la consulta</param>
        /// <param name="mensaje">El error que pudiera producirse, en caso de no poder eliminar</param>
        /// <returns>Devuelve TRUE si se puede eliminar. FALSE en caso contrario</returns>
        public static bool CanDeleteGrupoProduccion(string codigo, object WindowParent, out string mensaje)
        {
            gsGenericDataSource ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "main";
            ds.Query = "SELECT * FROM tm_Articulos where GrupoProd = " + "'" + gsCore.Normalize(codigo) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar el Grupo de Producción. Está asignado a varios artículos.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            // puede borrarse
            mensaje = "";
            return true;
        }

        /// <summary>
        /// Comprueba si una propiedad puede ser eliminada (simple comprobación auxiliar)
        /// </summary>
        /// <param name="codigo">Código de la propiedad que se quiere eliminar</param>
        /// <param name="WindowParent">Ventana principal desde la que se lanza la consulta</param>
        /// <param name="mensaje">El error que pudiera producirse, en caso de no poder eliminar</param>
        /// <returns>Devuelve TRUE si se puede eliminar. FALSE en caso contrario</returns>
        public static bool CanDeletePropiedad(string codigo, object WindowParent, out string mensaje)
        {

            // puede borrarse
            mensaje = "";
            return true;
        }

        /// <summary>
        /// Comprueba si un modificador puede ser eliminado
        /// </summary>
        /// <param name="codigo">Código del modificador que se quiere eliminar</param>
        /// <param name="WindowParent">Ventana principal desde la que se lanza la consulta</param>
        /// <param name="mensaje">El error que pudiera producirse, en caso de no poder eliminar</param>
        /// <returns>Devuelve TRUE si se puede eliminar. FALSE en caso contrario</returns>
        public static bool CanDeleteModificador(string codigo, object WindowParent, out string mensaje)
        {
            gsGenericDataSource ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "main";
            ds.Query = "SELECT * FROM tm_ArticulosModificadores where Codigo_Modificador = " + "'" + gsCore.Normalize(codigo) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar el modificador. Se ha utilizado en varios artículos.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            // puede borrarse
            mensaje = "";
            return true;
        }

        /// <summary>
        /// Comprueba si un proveedor puede ser eliminado
        /// </summary>
        /// <param name="codigo">Código del proveedor que se quiere eliminar</param>
        /// <param name="WindowParent">Ventana principal desde la que se lanza la consulta</param>
        /// <param name="mensaje">El error que pudiera producirse, en caso de no poder eliminar</param>
        /// <returns>Devuelve TRUE si se puede eliminar. FALSE en caso contrario</returns>
        public static bool CanDeleteProveedor(string codigo, object WindowParent, out string mensaje)
        {
            //***********************************************************************

            gsGenericDataSource ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "main";
            ds.Query = "SELECT * FROM td_CabecerasDocumento where (Clase = 'PC' or Clase = 'AC') and Analitica = " + "'" + gsCore.Normalize(codigo) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar el proveedor. Se ha utilizado en varios documentos.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "training";
            ds.Query = "SELECT * FROM td_CabecerasDocumento where (Clase = 'PC' or Clase = 'AC') and Analitica = " + "'" + gsCore.Normalize(codigo) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar el proveedor. Se ha utilizado en varios documentos.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            // puede borrarse
            mensaje = "";
            return true;
        }

        /// <summary>
        /// Comprueba si un valor puede ser eliminado
        /// </summary>
        /// <param name="codigo">Código de la propiedad referenciada</param>
        /// <param name="valor">Código del valor que se quiere eliminar</param>
        /// <param name="WindowParent">Ventana principal desde la que se lanza la consulta</param>
        /// <param name="mensaje">El error que pudiera producirse, en caso de no poder eliminar</param>
        /// <returns>Devuelve TRUE si se puede eliminar. FALSE en caso contrario</returns>
        public static bool CanDeleteValores(string codigo, string valor, object WindowParent, out string mensaje)
        {
            gsGenericDataSource ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "main";
            ds.Query = "SELECT * FROM tm_ArticulosDiferenciaciones where Codigo_Diferenciacion = " + "'" + gsCore.Normalize(codigo) + "' and Valor_Diferenciacion = " + "'" + gsCore.Normalize(valor) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar el valor. Se ha utilizado en varios artículos.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            // puede borrarse
            mensaje = "";
            return true;
        }

        /// <summary>
        /// Comprueba si un valor puede ser eliminado
        /// </summary>
        /// <param name="codigo">Código del modificador referenciado</param>
        /// <param name="valor">Código del valor que se quiere eliminar</param>
        /// <param name="WindowParent">Ventana principal desde la que se lanza la consulta</param>
        /// <param name="mensaje">El error que pudiera producirse, en caso de no poder eliminar</param>
        /// <returns>Devuelve TRUE si se puede eliminar. FALSE en caso contrario</returns>
        public static bool CanDeleteModificadorValores(string codigo, string valor, object WindowParent, out string mensaje)
        {
            gsGenericDataSource ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "main";
            ds.Query = "SELECT * FROM td_LineasTicketModificadores where Modificador = " + "'" + gsCore.Normalize(codigo) + "' and ModificadorValor = " + "'" + gsCore.Normalize(valor) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar el valor. Se ha utilizado en varios tickets.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            // puede borrarse
            mensaje = "";
            return true;
        }

        /// <summary>
        /// Comprueba si un valor de pack puede ser eliminado
        /// </summary>
        /// <param name="codigo">Código del grupo referenciado</param>
        /// <param name="valor">Valor que se quiere para el grupo</param>
        /// <param name="WindowParent">Ventana principal desde la que se lanza la consulta</param>
        /// <param name="mensaje">El error que pudiera producirse, en caso de no poder eliminar</param>
        /// <returns>Devuelve TRUE si se puede eliminar. FALSE en caso contrario</returns>
        public static bool CanDeletePackValores(string codigo, string valor, object WindowParent, out string mensaje)
        {
            gsGenericDataSource ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "main";
            ds.Query = "SELECT * FROM tm_ArticulosPacks where Grupo = " + "'" + gsCore.Normalize(valor) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar el valor. Se ha utilizado en varios artículos.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            // puede borrarse
            mensaje = "";
            return true;
        }

        /// <summary>
        /// Comprueba si un pack puede ser eliminado
        /// </summary>
        /// <param name="codigo">Código del pack que se quiere eliminar</param>
        /// <param name="WindowParent">Ventana principal desde la que se lanza la consulta</param>
        /// <param name="mensaje">El error que pudiera producirse, en caso de no poder eliminar</param>
        /// <returns>Devuelve TRUE si se puede eliminar. FALSE en caso contrario</returns>
        public static bool CanDeletePack(string codigo, object WindowParent, out string mensaje)
        {
            gsGenericDataSource ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "main";
            ds.Query = "SELECT * FROM tm_Articulos where TipoPack = " + "'" + gsCore.Normalize(codigo) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar el Tipo de Pack. Se ha utilizado en varios artículos.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            // puede borrarse
            mensaje = "";
            return true;
        }

        /// <summary>
        /// Comprueba si un valor de propiedad puede ser eliminado
        /// </summary>
        /// <param name="codigo">Código de la propiedad referenciada</param>
        /// <param name="valor">Código del valor que se quiere eliminar</param>
        /// <param name="WindowParent">Ventana principal desde la que se lanza la consulta</param>
        /// <param name="mensaje">El error que pudiera producirse, en caso de no poder eliminar</param>
        /// <returns>Devuelve TRUE si se puede eliminar. FALSE en caso contrario</returns>
        public static bool CanDeletePropiedadValores(string codigo, string valor, object WindowParent, out string mensaje)
        {
            gsGenericDataSource ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "main";
            ds.Query = "SELECT * FROM tm_ArticulosPropiedades where Codigo_Propiedad = " + "'" + gsCore.Normalize(codigo) + "' and Valor_Propiedad = " + "'" + gsCore.Normalize(valor) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar el valor. Se ha utilizado en varios artículos.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            // puede borrarse
            mensaje = "";
            return true;
        }

        /// <summary>
        /// Comprueba si un puesto puede ser eliminado
        /// </summary>
        /// <param name="codigo">Código de la zona referenciada</param>
        /// <param name="puesto">Puesto en la zona que se quiere eliminar</param>
        /// <param name="WindowParent">Ventana principal desde la que se lanza la consulta</param>
        /// <param name="mensaje">El error que pudiera producirse, en caso de no poder eliminar</param>
        /// <returns>Devuelve TRUE si se puede eliminar. FALSE en caso contrario</returns>
        public static bool CanDeletePuesto(string codigo, string puesto, object WindowParent, out string mensaje)
        {
            gsGenericDataSource ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "main";
            ds.Query = "SELECT * FROM td_CabecerasTicket where Zona = " + "'" + gsCore.Normalize(codigo) + "' and Puesto = " + "'" + gsCore.Normalize(puesto) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar el puesto. Se ha utilizado en varios tickes de venta.");
                return false;
            }

            ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "training";
            ds.Query = "SELECT * FROM td_CabecerasTicket where Zona = " + "'" + gsCore.Normalize(codigo) + "' and Puesto = " + "'" + gsCore.Normalize(puesto) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar el puesto. Se ha utilizado en varios tickes de venta.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            // puede borrarse
            mensaje = "";
            return true;
        }

        /// <summary>
        /// Comprueba si una tarifa puede ser eliminada
        /// </summary>
        /// <param name="codigo">Código de la tarifa que se quiere eliminar</param>
        /// <param name="WindowParent">Ventana principal desde la que se lanza la consulta</param>
        /// <param name="mensaje">El error que pudiera producirse, en caso de no poder eliminar</param>
        /// <returns>Devuelve TRUE si se puede eliminar. FALSE en caso contrario</returns>
        public static bool CanDeleteTarifa(string codigo, object WindowParent, out string mensaje)
        {
            gsGenericDataSource ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "main";
            ds.Query = "SELECT * FROM tm_Zonas where Tarifa = " + "'" + gsCore.Normalize(codigo) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar la tarifa. Está asignado a varias zonas.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "main";
            ds.Query = "SELECT * FROM tm_Clientes where Tarifa = " + "'" + gsCore.Normalize(codigo) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar la tarifa. Está asignado a varios clientes.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "main";
            ds.Query = "SELECT * FROM tm_Proveedores where Tarifa = " + "'" + gsCore.Normalize(codigo) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar la tarifa. Está asignado a varios proveedores.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            //***********************************************************************

            ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "main";
            ds.Query = "SELECT * FROM td_CabecerasTicket where Tarifa = " + "'" + gsCore.Normalize(codigo) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar la tarifa. Se ha utilizado en varios tickes de venta.");
                return false;
            }

            ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "training";
            ds.Query = "SELECT * FROM td_CabecerasTicket where Tarifa = " + "'" + gsCore.Normalize(codigo) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar la tarifa. Se ha utilizado en varios tickes de venta.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            //***********************************************************************

            ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "main";
            ds.Query = "SELECT * FROM td_CabecerasDocumento where Tarifa = " + "'" + gsCore.Normalize(codigo) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar la tarifa. Se ha utilizado en varios documentos.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            ds = new gsGenericDataSource(WindowParent);
            ds.ConnectionId = "training";
            ds.Query = "SELECT * FROM td_CabecerasDocumento where Tarifa = " + "'" + gsCore.Normalize(codigo) + "'";

            // si hay datos devuelve false
            ds.ActivateDataConnection(false);
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                ds.CloseDataConnection();
                ds.Destroy();
                ds = null;

                mensaje = gsLanguaje.GetLanguajeString("No se puede eliminar la tarifa. Se ha utilizado en varios documentos.");
                return false;
            }

            ds.CloseDataConnection();
            ds.Destroy();
            ds = null;

            // puede borrarse
            mensaje = "";
            return true;
        }
    }
}
