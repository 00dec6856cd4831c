using System;
using System.Windows;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Collections.Generic;
using pellaVo;
using pellaVo.WPF;
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.Devices;
using pellaVo.Persistence;
using CustomPrinterLib;
using InterchangeDataLib;
using gsCore = pellaVo.gsCore;

namespace EVTEREL
{
    /// <summary>
    /// This class allow import DOCUMENTO data form database
    /// </summary>
    public static class cDocumento
    {

        #region Declarations

        /// <summary>
        /// the database connectio id to be used User: main / training
        /// </summary>
        public static string ConnectionId = "main";

        /// <summary>
        /// "S" for IVA included prices / other value for not included
        /// </summary>
        public static string IVAINCLUIDO = "S";

        /// <summary>
        /// The Datasources 
        /// </summary>
        public static gsGenericDataSource gds_Tarifas = null;
        public static gsGenericDataSource gds_Descuentos = null;
        public static gsGenericDataSource gds_Impuestos = null;
        public static gsGenericDataSource gds_FormasDePago = null;
        private static gsGenericDataSource gds_LastDocumentoPCDate = null;
        private static gsGenericDataSource gds_LastDocumentoACDate = null;
        private static gsGenericDataSource gds_LastDocumentoINDate = null;
        private static gsGenericDataSource gds_Stock = null;
        private static gsGenericDataSource gds_ImputarStocks = null;

        #endregion

        #region Datasource Connections

        /// <summary>
        /// Generate all datasource connections
        /// </summary>
        public static void CreateDatabaseConnections()
        {
            // IVASINO decides whether stored prices already include IVA ("S") or need tax added
            // when read.
            IVAINCLUIDO = gsConfigData.GetConfig("CLNT", "IVASINO");
            gds_Tarifas = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_Tarifas.ConnectionId = "main";
            gds_Tarifas.Query = "SELECT * FROM tm_Tarifas where Estado = 'A' order by Nombre";
            gds_Tarifas.ActivateDataConnection(false);
            gds_Descuentos = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_Descuentos.ConnectionId = "main";
            gds_Descuentos.Query = "SELECT * FROM tm_Descuentos order by Codigo";
            gds_Descuentos.ActivateDataConnection(false);
            gds_Impuestos = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_Impuestos.ConnectionId = "main";
            gds_Impuestos.Query = "SELECT * FROM tm_Impuestos order by Codigo";
            gds_Impuestos.ActivateDataConnection(false);
            gds_FormasDePago = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_FormasDePago.ConnectionId = "main";
            gds_FormasDePago.Query = "SELECT * FROM tm_MediosPago where Estado = 'A' order by Nombre";
            gds_FormasDePago.ActivateDataConnection(false);

            // Master tables always use "main". Documents and stock follow the training flag, and
            // the consultas below pick up this choice.
            if (!cCore._TrainingUsuario)
            {
                ConnectionId = "main";
            }
            else
            {
                ConnectionId = "training";
            }

            // Must run after ConnectionId is set, so the consultas open on the right database.
            CreateConsultas();
        }

        /// <summary>
        /// Close all datasource connections
        /// </summary>
        public static void CloseDatabaseConnections()
        {
            gds_Impuestos.CloseDataConnection();
            gds_Impuestos.Destroy();
            gds_Impuestos = null;
            gds_Descuentos.CloseDataConnection();
            gds_Descuentos.Destroy();
            gds_Descuentos = null;
            gds_Tarifas.CloseDataConnection();
            gds_Tarifas.Destroy();
            gds_Tarifas = null;
            gds_FormasDePago.CloseDataConnection();
            gds_FormasDePago.Destroy();
            gds_FormasDePago = null;

            DestroyConsultas();
        }

        /// <summary>
        /// Reload the DataTables for ActDataTerm specific config
        /// </summary>
        public static void ReloadDatabaseConnections()
        {
            // Reread here because the setting can change per terminal without reopening the
            // connections.
            IVAINCLUIDO = gsConfigData.GetConfig("CLNT", "IVASINO");
            gds_Tarifas.DatabaseTable.BindingSource.ReloadData();
            gds_Descuentos.DatabaseTable.BindingSource.ReloadData();
            gds_Impuestos.DatabaseTable.BindingSource.ReloadData();
            gds_FormasDePago.DatabaseTable.BindingSource.ReloadData();
        }

        /// <summary>
        /// Reload the datatable when ActDataTerm specific config changes mini
        /// </summary>
        public static void ReloadDatabaseConnectionsMini()
        {
            gds_Descuentos.DatabaseTable.BindingSource.ReloadData();
        }


        #endregion

        #region Ficheros Maestros


        /// <summary>
        /// Get the Row collection of all suppliers
        /// </summary>
        /// <returns>Return the rows of all suppliers, or null when there are none</returns>
        public static DataRowCollection GetProveedores()
        {
            gsGenericDataSource gds_Query_ = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_Query_.ConnectionId = "main";
            gds_Query_.Query = "SELECT * FROM tm_Proveedores";
            gds_Query_.ActivateDataConnection(false);

            DataRowCollection rc = null;
            if (gds_Query_.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                rc = gds_Query_.DatabaseTable.BindingSource.TheDataTable.Rows;
            }

            gds_Query_.CloseDataConnection();
            gds_Query_.Destroy();
            gds_Query_ = null;
            return rc;
        }

        public static DataRow GetProveedorByCodigo(string codigo)
        {
            gsGenericDataSource gds_Query_ = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_Query_.ConnectionId = "main";
            gds_Query_.Query = "SELECT * FROM tm_Proveedores where Codigo = '" + gsCore.Normalize(codigo) + "'";
            gds_Query_.ActivateDataConnection(false);

            DataRow rc = null;
            if (gds_Query_.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                rc = gds_Query_.DatabaseTable.BindingSource.TheDataTable.Rows[0];
            }

            gds_Query_.CloseDataConnection();
            gds_Query_.Destroy();
            gds_Query_ = null;
            return rc;
        }

        /// <summary>
        /// Field&lt;int&gt; expects count(*) to come back as an int. A different numeric type
        /// throws.
        /// </summary>
        public static int GetNumeroProveedores()
        {
            gsGenericDataSource gds_Query_ = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_Query_.ConnectionId = "main";
            gds_Query_.Query = "SELECT count(*) FROM tm_Proveedores";
            gds_Query_.ActivateDataConnection(false);

            DataRow rc = null;
            if (gds_Query_.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                rc = gds_Query_.DatabaseTable.BindingSource.TheDataTable.Rows[0];
            }

            gds_Query_.CloseDataConnection();
            gds_Query_.Destroy();
            gds_Query_ = null;
            if (rc != null)
            {
                return rc.Field<int>(0);
            }
            return 0;
        }

        public static DataRow GetClienteByCodigo(string codigo)
        {
            gsGenericDataSource gds_Query_ = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_Query_.ConnectionId = "main";
            gds_Query_.Query = "SELECT * FROM tm_Clientes where Codigo = '" + gsCore.Normalize(codigo) + "'";
            gds_Query_.ActivateDataConnection(false);

            DataRow rc = null;
            if (gds_Query_.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                rc = gds_Query_.DatabaseTable.BindingSource.TheDataTable.Rows[0];
            }

            gds_Query_.CloseDataConnection();
            gds_Query_.Destroy();
            gds_Query_ = null;
            return rc;
        }

        public static DataRow GetArticuloByCodigo(string codigo)
        {
            gsGenericDataSource gds_Query_ = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_Query_.IsReadOnly = true;
            gds_Query_.ConnectionId = "main";
            gds_Query_.Query = "SELECT * FROM tm_Articulos where Codigo = '" + gsCore.Normalize(codigo) + "'";
            gds_Query_.ActivateDataConnection(false);

            DataRow rc = null;
            if (gds_Query_.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                rc = gds_Query_.DatabaseTable.BindingSource.TheDataTable.Rows[0];
            }

            gds_Query_.CloseDataConnection();
            gds_Query_.Destroy();
            gds_Query_ = null;
            return rc;
        }

        public static DataRow GetArticuloByCodigoBarras(string codigo)
        {
            gsGenericDataSource gds_Query_ = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_Query_.ConnectionId = "main";
            gds_Query_.Query = "SELECT * FROM tm_Articulos where CodBarras = '" + gsCore.Normalize(codigo) + "'";
            gds_Query_.ActivateDataConnection(false);

            DataRow rc = null;
            if (gds_Query_.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                rc = gds_Query_.DatabaseTable.BindingSource.TheDataTable.Rows[0];
            }

            gds_Query_.CloseDataConnection();
            gds_Query_.Destroy();
            gds_Query_ = null;
            return rc;
        }

        #endregion

        #region Document access functions

        /// <summary>
        /// Function to delete a document
        /// </summary>
        /// <param name="documento"></param>
        public static void DeleteDocumento(gsDocumento documento)
        {
            // The header and its lines, taxes and discounts are deleted one by one, not as a
            // single unit.
            gsGenericDataSource gds_DeleteCabecera = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_DeleteCabecera.ConnectionId = ConnectionId;
            gds_DeleteCabecera.Query = "DELETE FROM td_CabecerasDocumento where Clase = '" + gsCore.Normalize(documento.GetCabecera().Clase) + "' and Codigo = " + documento.GetCabecera().NumDocumento.ToString();
            gds_DeleteCabecera.ActivateDataConnection(false);

            gsGenericDataSource gds_DeleteLinea = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_DeleteLinea.ConnectionId = ConnectionId;
            gds_DeleteLinea.Query = "DELETE FROM td_LineasDocumento where CodigoClase = '" + gsCore.Normalize(documento.GetCabecera().Clase) + "' and CodigoDocumento = " + documento.GetCabecera().NumDocumento.ToString();
            gds_DeleteLinea.ActivateDataConnection(false);

            gsGenericDataSource gds_DeleteImp = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_DeleteImp.ConnectionId = ConnectionId;
            gds_DeleteImp.Query = "DELETE FROM td_ImpuestosDocumento where CodigoClase = '" + gsCore.Normalize(documento.GetCabecera().Clase) + "' and CodigoDocumento = " + documento.GetCabecera().NumDocumento.ToString();
            gds_DeleteImp.ActivateDataConnection(false);

            gsGenericDataSource gds_DeleteDto = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_DeleteDto.ConnectionId = ConnectionId;
            gds_DeleteDto.Query = "DELETE FROM td_DescuentosDocumento where CodigoClase = '" + gsCore.Normalize(documento.GetCabecera().Clase) + "' and CodigoDocumento = " + documento.GetCabecera().NumDocumento.ToString();
            gds_DeleteDto.ActivateDataConnection(false);

            gds_DeleteCabecera.CloseDataConnection();
            gds_DeleteCabecera.Destroy();
            gds_DeleteCabecera = null;
            gds_DeleteLinea.CloseDataConnection();
            gds_DeleteLinea.Destroy();
            gds_DeleteLinea = null;
            gds_DeleteImp.CloseDataConnection();
            gds_DeleteImp.Destroy();
            gds_DeleteImp = null;
            gds_DeleteDto.CloseDataConnection();
            gds_DeleteDto.Destroy();
            gds_DeleteDto = null;
        }

        /// <summary>
        /// To save the current document
        /// </summary>
        public static bool SaveDocumento(gsDocumento documento)
        {
            try
            {
                gsGenericDataSource gds_DeleteLinea = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
                gds_DeleteLinea.IsReadOnly = true;
                gds_DeleteLinea.ConnectionId = ConnectionId;
                gds_DeleteLinea.Query = "DELETE FROM td_LineasDocumento where CodigoClase = '" + gsCore.Normalize(documento.GetCabecera().Clase) + "' and CodigoDocumento = " + documento.GetCabecera().NumDocumento.ToString();
                gds_DeleteLinea.ActivateDataConnection(false);
                gds_DeleteLinea.CloseDataConnection();
                gds_DeleteLinea.Destroy();
                gds_DeleteLinea = null;

                gsGenericDataSource gds_DeleteImp = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
                gds_DeleteImp.IsReadOnly = true;
                gds_DeleteImp.ConnectionId = ConnectionId;
                gds_DeleteImp.Query = "DELETE FROM td_ImpuestosDocumento where CodigoClase = '" + gsCore.Normalize(documento.GetCabecera().Clase) + "' and CodigoDocumento = " + documento.GetCabecera().NumDocumento.ToString();
                gds_DeleteImp.ActivateDataConnection(false);
                gds_DeleteImp.CloseDataConnection();
                gds_DeleteImp.Destroy();
                gds_DeleteImp = null;

                gsGenericDataSource gds_DeleteDto = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
                gds_DeleteDto.IsReadOnly = true;
                gds_DeleteDto.ConnectionId = ConnectionId;
                gds_DeleteDto.Query = "DELETE FROM td_DescuentosDocumento where CodigoClase = '" + gsCore.Normalize(documento.GetCabecera().Clase) + "' and CodigoDocumento = " + documento.GetCabecera().NumDocumento.ToString();
                gds_DeleteDto.ActivateDataConnection(false);
                gds_DeleteDto.CloseDataConnection();
                gds_DeleteDto.Destroy();
                gds_DeleteDto = null;

                gsGenericDataSource gds_RecordCabecera = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
                gds_RecordCabecera.ConnectionId = ConnectionId;
                gds_RecordCabecera.Query = "SELECT * FROM td_CabecerasDocumento where Clase = '" + gsCore.Normalize(documento.GetCabecera().Clase) + "' and Codigo = " + documento.GetCabecera().NumDocumento.ToString();
                gds_RecordCabecera.ActivateDataConnection(false);
                gsGenericDataSource gds_RecordLineas = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
                gds_RecordLineas.ConnectionId = ConnectionId;
                gds_RecordLineas.Query = "SELECT * FROM td_LineasDocumento where CodigoClase = '" + gsCore.Normalize(documento.GetCabecera().Clase) + "' and CodigoDocumento = " + documento.GetCabecera().NumDocumento.ToString();
                gds_RecordLineas.ActivateDataConnection(false);
                gsGenericDataSource gds_RecordImpuestos = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
                gds_RecordImpuestos.ConnectionId = ConnectionId;
                gds_RecordImpuestos.Query = "SELECT * FROM td_ImpuestosDocumento where CodigoClase = '" + gsCore.Normalize(documento.GetCabecera().Clase) + "' and CodigoDocumento = " + documento.GetCabecera().NumDocumento.ToString();
                gds_RecordImpuestos.ActivateDataConnection(false);
                gsGenericDataSource gds_RecordDescuentos = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
                gds_RecordDescuentos.ConnectionId = ConnectionId;
                gds_RecordDescuentos.Query = "SELECT * FROM td_DescuentosDocumento where CodigoClase = '" + gsCore.Normalize(documento.GetCabecera().Clase) + "' and CodigoDocumento = " + documento.GetCabecera().NumDocumento.ToString();
                gds_RecordDescuentos.ActivateDataConnection(false);

                // Create Cabecera
                bool isNew = false;
                // Find needs the primary key (Clase, Codigo) on td_CabecerasDocumento. An existing
                // header is edited in place. Lines, taxes and discounts are instead deleted above
                // and reinserted in full.
                DataRow cabecera = gds_RecordCabecera.DatabaseTable.BindingSource.TheDataTable.Rows.Find(new object[] { documento.GetCabecera().Clase, documento.GetCabecera().NumDocumento });
                if (cabecera == null)
                {
                    isNew = true;
                    cabecera = gds_RecordCabecera.DatabaseTable.BindingSource.TheDataTable.NewRow();
                }
                else
                {
                    isNew = false;
                    cabecera.BeginEdit();
                }
                cabecera.SetField<string>("Clase", documento.GetCabecera().Clase);
                cabecera.SetField<decimal>("Codigo", documento.GetCabecera().NumDocumento);
                cabecera.SetField<decimal>("CodigoFiscal", documento.GetCabecera().Numfiscal);
                cabecera.SetField<DateTime?>("FechaCreacion", documento.GetCabecera().FechaCreacion);
                cabecera.SetField<string>("UsuarioCreacion", documento.GetCabecera().UsuarioCreacion);
                cabecera.SetField<decimal>("Importe", documento.GetCabecera().Importe);
                cabecera.SetField<decimal>("Bruto", documento.GetCabecera().Importe_Bruto);
                cabecera.SetField<decimal>("Descuento", documento.GetCabecera().Importe_Descuentos);
                cabecera.SetField<decimal>("BaseImponible", documento.GetCabecera().BaseImponible);
                cabecera.SetField<decimal>("Impuestos", documento.GetCabecera().Impuestos);
                cabecera.SetField<string>("Tarifa", documento.GetCabecera().Tarifa);
                cabecera.SetField<string>("Analitica", documento.GetCabecera().Analitica);
                cabecera.SetField<string>("Estado", documento.GetCabecera().Estado);
                // A new row must be added to the table before the refresh, or it is not written.
                if (isNew) { gds_RecordCabecera.DatabaseTable.BindingSource.TheDataTable.Rows.Add(cabecera); }
                else { cabecera.EndEdit(); }
                gds_RecordCabecera.DatabaseTable.BindingSource.MustRefreshData();

                // Create lineas
                foreach (gsDocumentoLinea item in documento.GetLineasDocumento())
                {
                    DataRow linea = gds_RecordLineas.DatabaseTable.BindingSource.TheDataTable.NewRow();
                    linea.SetField<string>("CodigoClase", documento.GetCabecera().Clase);
                    linea.SetField<decimal>("CodigoDocumento", documento.GetCabecera().NumDocumento);
                    linea.SetField<decimal>("Linea", Convert.ToDecimal(item.Linea));
                    linea.SetField<DateTime>("FechaCreacion", item.FechaCreacion);
                    linea.SetField<string>("UsuarioCreacion", item.UsuarioCreacion);
                    linea.SetField<string>("Articulo", item.CodigoArticulo);
                    linea.SetField<string>("Nombre", item.NombreArticulo);
                    linea.SetField<decimal>("Unidades", item.Unidades);
                    linea.SetField<decimal>("ImporteUnitario", item.ImporteArticulo);
                    linea.SetField<decimal>("ImporteTotal", item.ImporteTotal);
                    linea.SetField<decimal>("PorcentajeDescuento", item.PorcentajeDescuento);
                    linea.SetField<string>("Impuesto", item.CodigoImpuesto);
                    linea.SetField<decimal>("PorcentajeIVA", item.PorcentajeIva);
                    linea.SetField<decimal>("PorcentajeRECARGO", item.PorcentajeRecargo);
                    linea.SetField<string>("Tarifa", item.Tarifa);
                    // A document in state "D" forces every line to "D". The line's own state is
                    // then disregarded, so stock code, which only posts lines in state "A", skips
                    // them.
                    if (documento.GetCabecera().Estado != "D") { linea.SetField<string>("Estado", item.Estado); }
                    else { linea.SetField<string>("Estado", "D"); }
                    gds_RecordLineas.DatabaseTable.BindingSource.TheDataTable.Rows.Add(linea);
                }
                gds_RecordLineas.DatabaseTable.BindingSource.MustRefreshData();

                // Create impuestos
                foreach (gsDocumentoImpuesto item in documento.GetImpuestosDocumento())
                {
                    DataRow imp = gds_RecordImpuestos.DatabaseTable.BindingSource.TheDataTable.NewRow();
                    imp.SetField<string>("CodigoClase", documento.GetCabecera().Clase);
                    imp.SetField<decimal>("CodigoDocumento", documento.GetCabecera().NumDocumento);
                    // LineaImpuesto and LineaDescuento are list positions. Reloading orders by
                    // these columns, so list order survives a save and load.
                    imp.SetField<decimal>("LineaImpuesto", (decimal)documento.GetImpuestosDocumento().IndexOf(item));
                    imp.SetField<string>("Impuesto", item.Codigo_Impuesto);
                    imp.SetField<decimal>("BaseCalculo", item.Base_Imponible);
                    imp.SetField<decimal>("ImporteCuota", item.Cuota);
                    imp.SetField<decimal>("ImporteRecargo", item.Recargo);
                    gds_RecordImpuestos.DatabaseTable.BindingSource.TheDataTable.Rows.Add(imp);
                }
                gds_RecordImpuestos.DatabaseTable.BindingSource.MustRefreshData();

                // Create descuentos
                foreach (gsDocumentoDto item in documento.GetDtosDocumento())
                {
                    DataRow dto = gds_RecordDescuentos.DatabaseTable.BindingSource.TheDataTable.NewRow();
                    dto.SetField<string>("CodigoClase", documento.GetCabecera().Clase);
                    dto.SetField<decimal>("CodigoDocumento", documento.GetCabecera().NumDocumento);
                    dto.SetField<decimal>("LineaDescuento", (decimal)documento.GetDtosDocumento().IndexOf(item));
                    dto.SetField<string>("Descuento", item.Descuento);
                    dto.SetField<string>("Tipo", item.Tipo);
                    dto.SetField<decimal>("Percent", item.Descuento_Percent);
                    dto.SetField<decimal>("Importe", item.Descuento_Importe);
                    gds_RecordDescuentos.DatabaseTable.BindingSource.TheDataTable.Rows.Add(dto);
                }
                gds_RecordDescuentos.DatabaseTable.BindingSource.MustRefreshData();

                // close all
                gds_RecordCabecera.CloseDataConnection();
                gds_RecordCabecera.Destroy();
                gds_RecordCabecera = null;
                gds_RecordLineas.CloseDataConnection();
                gds_RecordLineas.Destroy();
                gds_RecordLineas = null;
                gds_RecordImpuestos.CloseDataConnection();
                gds_RecordImpuestos.Destroy();
                gds_RecordImpuestos = null;
                gds_RecordDescuentos.CloseDataConnection();
                gds_RecordDescuentos.Destroy();
                gds_RecordDescuentos = null;
                // Returns false and shows the error when any step throws. Steps already written
                // before the failure stay written.
                return true;
            }
            catch (Exception ex)
            {
                new gsAbstractMessage(null) { Kind = gsMessage.MensajeKind.Alert, Message = ex.Message, StackTrace = ex.StackTrace }.Run(null);
                pellaVo.WPF.gsCore.FocusMain();
                return false;
            }
        }

        /// <summary>
        /// Returns null both when no header exists and on error, which is shown to the user.
        /// </summary>
        public static gsDocumento GetDocumentoByCodigo(string Clase, decimal codigo)
        {
            try
            {
                gsGenericDataSource gds_QueryCabecera = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
                gds_QueryCabecera.ConnectionId = ConnectionId;
                gds_QueryCabecera.Query = "SELECT * FROM td_CabecerasDocumento where Clase = '" + gsCore.Normalize(Clase) + "' and Codigo = " + codigo.ToString();
                gds_QueryCabecera.ActivateDataConnection(false);

                gsGenericDataSource gds_QueryLineas;
                // On the main connection, image and parent come from a join with tm_Articulos.
                // Other connections read lines only, and images are fetched afterwards from the
                // main article table. PerteneceA then comes from the training td_LineasDocumento
                // itself.
                if (ConnectionId == "main")
                {
                    gds_QueryLineas = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
                    gds_QueryLineas.ConnectionId = ConnectionId;
                    gds_QueryLineas.Query = "SELECT LD.*, AR.Imagen, AR.PerteneceA FROM td_LineasDocumento LD LEFT OUTER JOIN tm_Articulos AR on Codigo=Articulo where CodigoClase = '" + gsCore.Normalize(Clase) + "' and CodigoDocumento = " + codigo.ToString() + " order by Linea";
                    gds_QueryLineas.ActivateDataConnection(false);
                }
                else
                {
                    gds_QueryLineas = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
                    gds_QueryLineas.ConnectionId = ConnectionId;
                    gds_QueryLineas.Query = "SELECT LD.* FROM td_LineasDocumento LD where CodigoClase = '" + gsCore.Normalize(Clase) + "' and CodigoDocumento = " + codigo.ToString() + " order by Linea";
                    gds_QueryLineas.ActivateDataConnection(false);
                }

                gsGenericDataSource gds_QueryImp = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
                gds_QueryImp.ConnectionId = ConnectionId;
                gds_QueryImp.Query = "SELECT * FROM td_ImpuestosDocumento where CodigoClase = '" + gsCore.Normalize(Clase) + "' and CodigoDocumento = " + codigo.ToString() + " order by LineaImpuesto";
                gds_QueryImp.ActivateDataConnection(false);

                gsGenericDataSource gds_QueryDto = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
                gds_QueryDto.ConnectionId = ConnectionId;
                gds_QueryDto.Query = "SELECT * FROM td_DescuentosDocumento where CodigoClase = '" + gsCore.Normalize(Clase) + "' and CodigoDocumento = " + codigo.ToString() + " order by LineaDescuento";
                gds_QueryDto.ActivateDataConnection(false);

                DataRow cabecera = gds_QueryCabecera.DatabaseTable.BindingSource.TheDataTable.Rows.Find(new object[] { Clase, codigo });
                if (cabecera == null) { return null; }
                gsDocumento doc = new gsDocumento();
                // Freezing while filling keeps change notifications from firing for each field.
                // FillSpecialValues runs before UnFreeze, so names and photo are in place when the
                // document is released.
                doc.Freeze();
                doc.GetCabecera().Clase = cabecera.Field<string>("Clase");
                doc.GetCabecera().NumDocumento = cabecera.Field<decimal>("Codigo");
                doc.GetCabecera().Numfiscal = cabecera.Field<decimal>("CodigoFiscal");
                doc.GetCabecera().FechaCreacion = cabecera.Field<DateTime?>("FechaCreacion");
                doc.GetCabecera().UsuarioCreacion = cabecera.Field<string>("UsuarioCreacion");
                doc.GetCabecera().Importe = cabecera.Field<decimal>("Importe");
                doc.GetCabecera().Importe_Bruto = cabecera.Field<decimal>("Bruto");
                doc.GetCabecera().Importe_Descuentos = cabecera.Field<decimal>("Descuento");
                doc.GetCabecera().BaseImponible = cabecera.Field<decimal>("BaseImponible");
                doc.GetCabecera().Impuestos = cabecera.Field<decimal>("Impuestos");
                doc.GetCabecera().Tarifa = cabecera.Field<string>("Tarifa");
                doc.GetCabecera().Analitica = cabecera.Field<string>("Analitica");
                doc.GetCabecera().Estado = cabecera.Field<string>("Estado");

                foreach (DataRow item in gds_QueryLineas.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    gsDocumentoLinea linea = doc.AddLineaDocumento();
                    // Linea is stored as decimal but held as int. Values beyond the int range
                    // throw here.
                    linea.Linea = Convert.ToInt32(item.Field<decimal>("Linea"));
                    linea.FechaCreacion = item.Field<DateTime>("FechaCreacion");
                    linea.CodigoArticulo = item.Field<string>("Articulo");
                    linea.NombreArticulo = item.Field<string>("Nombre");
                    linea.ArticuloPertenece = item.Field<string>("PerteneceA");
                    linea.UsuarioCreacion = item.Field<string>("UsuarioCreacion");
                    linea.Unidades = item.Field<decimal>("Unidades");
                    linea.ImporteArticulo = item.Field<decimal>("ImporteUnitario");
                    linea.ImporteTotal = item.Field<decimal>("ImporteTotal");
                    linea.PorcentajeDescuento = item.Field<decimal>("PorcentajeDescuento");
                    linea.CodigoImpuesto = item.Field<string>("Impuesto");
                    linea.PorcentajeIva = item.Field<decimal>("PorcentajeIVA");
                    linea.PorcentajeRecargo = item.Field<decimal>("PorcentajeRECARGO");
                    linea.Tarifa = item.Field<string>("Tarifa");
                    linea.Estado = item.Field<string>("Estado");

                    if (ConnectionId == "main")
                    {
                        linea.ImagenArticulo = item.Field<byte[]>("Imagen");
                    }
                    else
                    {
                        DataRow artic = GetArticuloByCodigo(linea.CodigoArticulo);
                        if (artic != null)
                        {
                            linea.ImagenArticulo = artic.Field<byte[]>("Imagen");
                        }
                    } 
                }
                foreach (DataRow item in gds_QueryImp.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    gsDocumentoImpuesto linea = doc.AddImpuestoDocumento();
                    linea.Codigo_Impuesto = item.Field<string>("Impuesto");
                    linea.Base_Imponible = item.Field<decimal>("BaseCalculo");
                    linea.Cuota = item.Field<decimal>("ImporteCuota");
                    linea.Recargo = item.Field<decimal>("ImporteRecargo");
                }
                foreach (DataRow item in gds_QueryDto.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    gsDocumentoDto linea = doc.AddDtoDocumento();
                    linea.Descuento = item.Field<string>("Descuento");
                    linea.Tipo = item.Field<string>("Tipo");
                    linea.Descuento_Percent = item.Field<decimal>("Percent");
                    linea.Descuento_Importe = item.Field<decimal>("Importe");
                }
                gds_QueryCabecera.CloseDataConnection();
                gds_QueryCabecera.Destroy();
                gds_QueryCabecera = null;
                gds_QueryLineas.CloseDataConnection();
                gds_QueryLineas.Destroy();
                gds_QueryLineas = null;
                gds_QueryImp.CloseDataConnection();
                gds_QueryImp.Destroy();
                gds_QueryImp = null;
                gds_QueryDto.CloseDataConnection();
                gds_QueryDto.Destroy();
                gds_QueryDto = null;

                FillSpecialValues(doc);
                doc.UnFreeze();
                return doc;
            }
            catch (Exception ex)
            {
                new gsAbstractMessage(null) { Kind = gsMessage.MensajeKind.Alert, Message = ex.Message, StackTrace = ex.StackTrace }.Run(null);
                pellaVo.WPF.gsCore.FocusMain();
                return null;
            }
        }

        /// <summary>
        /// CodigoFiscal is compared as a quoted string. When several headers share it, the first
        /// returned row wins. The full document is then reloaded by its internal number.
        /// </summary>
        public static gsDocumento GetDocumentoByFiscal(string Clase, decimal codigo)
        {
            gsGenericDataSource gds_QueryCabecera = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_QueryCabecera.ConnectionId = ConnectionId;
            gds_QueryCabecera.Query = "SELECT * FROM td_CabecerasDocumento where Clase = '" + gsCore.Normalize(Clase) + "' and CodigoFiscal = '" + codigo.ToString() + "'";
            gds_QueryCabecera.ActivateDataConnection(false);
            if (gds_QueryCabecera.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                decimal iddoc = gds_QueryCabecera.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<decimal>("Codigo");
                gds_QueryCabecera.CloseDataConnection();
                gds_QueryCabecera.Destroy();
                gds_QueryCabecera = null;
                return GetDocumentoByCodigo(Clase, iddoc);
            }
            else
            {
                gds_QueryCabecera.CloseDataConnection();
                gds_QueryCabecera.Destroy();
                gds_QueryCabecera = null;
                return null;
            }

        }

        /// <summary>
        /// Fills display-only values that are not stored with the document: the creator's name and
        /// photo, the supplier name for PC and AC, the customer name for AV, and discount names.
        /// Missing matches leave those fields unset.
        /// </summary>
        private static void FillSpecialValues(gsDocumento Documento)
        {
            gsGenericDataSource gds_QueryUsuario = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_QueryUsuario.ConnectionId = "main";
            gds_QueryUsuario.Query = "SELECT * FROM ts_Usuarios where Codigo = '" + gsCore.Normalize(Documento.GetCabecera().UsuarioCreacion) + "'";
            gds_QueryUsuario.ActivateDataConnection(false);
            if (gds_QueryUsuario.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                Documento.GetCabecera().UsuarioCreacion_Nombre = gds_QueryUsuario.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<string>("Nombre");
                Documento.GetCabecera().UsuarioCreacion_Foto = gds_QueryUsuario.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<Byte[]>("Imagen");
            }
            gds_QueryUsuario.CloseDataConnection();

            switch (Documento.GetCabecera().Clase)
            {
                case "PC":
                case "AC":
                    DataRow proveedor = GetProveedorByCodigo(Documento.GetCabecera().Analitica);
                    if (proveedor != null)
                    {
                        Documento.GetCabecera().Analitica_Nombre = proveedor.Field<string>("Nombre");
                    }
                    break;
                case "AV":
                    DataRow cliente = GetClienteByCodigo(Documento.GetCabecera().Analitica);
                    if (cliente != null)
                    {
                        Documento.GetCabecera().Analitica_Nombre = cliente.Field<string>("Nombre");
                    }
                    break;
            }

            foreach (gsDocumentoDto item in Documento.GetDtosDocumento())
            {
                // Discount names come from the cached gds_Descuentos table, so
                // CreateDatabaseConnections must have run first.
                DataRow codigodto = gds_Descuentos.DatabaseTable.BindingSource.TheDataTable.Rows.Find(item.Descuento);
                if (codigodto != null)
                {
                    item.Descuento_Nombre = codigodto.Field<string>("Nombre");
                }
            }

            gds_QueryUsuario.CloseDataConnection();
            gds_QueryUsuario.Destroy();
            gds_QueryUsuario = null;
        }


        /// <summary>
        /// Function to find the next id count in td_CabecerasDocumento table
        /// </summary>
        /// <returns></returns>
        public static decimal NextDocumento(string Clase)
        {
            gsGenericDataSource gds_QueryNumber = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_QueryNumber.ConnectionId = ConnectionId;
            gds_QueryNumber.Query = "SELECT max(Codigo) FROM td_CabecerasDocumento where Clase = '" + gsCore.Normalize(Clase) + "'";
            gds_QueryNumber.ActivateDataConnection(false);
            decimal id = new decimal(0);
            if (gds_QueryNumber.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                if (gds_QueryNumber.DatabaseTable.BindingSource.TheDataTable.Rows[0].IsNull(0))
                {
                    id = new decimal(0);
                }
                else
                {
                    id = gds_QueryNumber.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<decimal>(0);
                }
            }
            id = id + 1;
            gds_QueryNumber.CloseDataConnection();
            gds_QueryNumber.Destroy();
            gds_QueryNumber = null;
            return id;
        }

        /// <summary>
        /// Function to find the next fiscal number in td_CabecerasDocumento table
        /// </summary>
        /// <returns></returns>
        public static decimal NextFiscal(string Clase)
        {
            gsGenericDataSource gds_QueryNumber = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_QueryNumber.ConnectionId = ConnectionId;
            gds_QueryNumber.Query = "SELECT max(CodigoFiscal) FROM td_CabecerasDocumento where Clase = '" + gsCore.Normalize(Clase) + "'";
            gds_QueryNumber.ActivateDataConnection(false);
            decimal id = new decimal(0);
            if (gds_QueryNumber.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                if (gds_QueryNumber.DatabaseTable.BindingSource.TheDataTable.Rows[0].IsNull(0))
                {
                    id = new decimal(0);
                }
                else
                {
                    id = gds_QueryNumber.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<decimal>(0);
                }
            }
            id = id + 1;
            gds_QueryNumber.CloseDataConnection();
            gds_QueryNumber.Destroy();
            gds_QueryNumber = null;
            return id;
        }

        #endregion

        #region logic


        /// <summary>
        /// Print one Documento
        /// </summary>
        /// <param name="Documento">A document object</param>
        public static void PrintDocumento(gsDocumento Documento, int TipoDocumento)
        {
            gsGenericDataSource gds_DocEmpresa_ = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_DocEmpresa_.ConnectionId = "main";
            gds_DocEmpresa_.Query = "SELECT * from t0_Empresa";
            gds_DocEmpresa_.ActivateDataConnection(false);
            DataRow docempresa;
            if (gds_DocEmpresa_.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                docempresa = gds_DocEmpresa_.DatabaseTable.BindingSource.TheDataTable.Rows[0];
            }
            else
            {
                docempresa = null;
            }

            TemplateManager Manager = null;
            DocumentData Document;
            string Document_Template_Name = "PruebaReceipt";

            Manager = new TemplateManager();

            // Without a configured printer, the default character set and template are loaded, but
            // nothing is printed, since printing happens only when a device exists.
            gsDevicePRT DocumentDevicePRT = dDevices.LoadDevicePRT();
            if (DocumentDevicePRT == null)
            {
                Manager.Init("xml\\InternationalChars.xml");
            }
            else
            {
                Manager.Init(DocumentDevicePRT.Get_Command_Characters());
            }

            Manager.DevicePRT = DocumentDevicePRT;
            if (DocumentDevicePRT == null)
            {
                Manager.LoadTemplate("xml\\Documento.xml", "ES", Document_Template_Name);
            }
            else
            {
                // The template is chosen by paper width. "60" and unknown values use the default
                // layout.
                switch (DocumentDevicePRT.Get_Command_Length())
                {
                    case "60":
                        Manager.LoadTemplate("xml\\Documento.xml", "ES", Document_Template_Name);
                        break;

                    case "57":
                        Manager.LoadTemplate("xml\\57mm\\Documento.xml", "ES", Document_Template_Name);
                        break;

                    case "dotmatrix":
                        Manager.LoadTemplate("xml\\dotmatrix\\Documento.xml", "ES", Document_Template_Name);
                        break;

                    default:
                        Manager.LoadTemplate("xml\\Documento.xml", "ES", Document_Template_Name);
                        break;
                }
            }

            Document = new DocumentData();
            Document.BetType = "multiple";
            if (docempresa != null)
            {
                // The company logo is sent only while the printer is not initialised, so it is not
                // sent again on every print.
                if (cTicket.PRINTERINITIALIZED == false)
                {
                    Document.Logotipo = docempresa.Field<Byte[]>("Imagen");
                    Document.cargar_logotipo = "Yes";
                }
                else
                {
                    Document.Logotipo = null;
                    Document.cargar_logotipo = "No";
                }
                Document.NombreFiscal = docempresa.Field<string>("NombreFiscal");
                Document.NombreEmpresa = docempresa.Field<string>("NombreComercial");
                Document.Direccion = docempresa.Field<string>("Direccion");
                Document.Poblacion = docempresa.Field<string>("Poblacion");
                Document.CPostal = docempresa.Field<string>("CPostal");
                Document.Provincia = docempresa.Field<string>("Provincia");
                Document.Telefono = docempresa.Field<string>("Telefono");
                Document.Fax = docempresa.Field<string>("Fax");
                Document.NIF = docempresa.Field<string>("NIF");
                // The number is padded to seven digits. For example, 42 prints as "0000042".
                Document.NumFactura = Documento.GetCabecera().NumDocumento.ToString("0000000");
                // FechaCreacion must be set. The cast throws on null.
                Document.Fecha = ((DateTime)Documento.GetCabecera().FechaCreacion).ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
                Document.Hora = ((DateTime)Documento.GetCabecera().FechaCreacion).ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
                Document.Empleado = "";
            }

            Document.label_articulos = gsLanguaje.GetLanguajeString("Articulos:");

            switch (Documento.GetCabecera().Clase)
            {
                case "PC":
                    Document.Class = gsLanguaje.GetLanguajeString("Pedido Compra:");
                    break;
                case "AC":
                    Document.Class = gsLanguaje.GetLanguajeString("Albarán Compra:");
                    break;
                case "AV":
                    Document.Class = gsLanguaje.GetLanguajeString("Albarán Venta:");
                    break;
                case "IN":
                    Document.Class = gsLanguaje.GetLanguajeString("Inventario:");
                    break;
                case "PP":
                    Document.Class = gsLanguaje.GetLanguajeString("Propuesta Pedido:");
                    break;
            }
            if (Documento.GetDtosDocumento().Count > 0)
            {
                Document.imprimir_descuento = "Yes";
                Document.total_subtotal = Documento.GetCabecera().Importe_Bruto;
                Document.total_descuento = Documento.GetCabecera().Importe_Descuentos;
                // Only the first footer discount's name is printed as the label.
                Document.label_descuento = Documento.GetDtosDocumento()[0].Descuento_Nombre;
            }
            else
            {
                Document.imprimir_descuento = "No";
            }

            foreach (gsDocumentoLinea item in Documento.GetLineasDocumento())
            {
                // Deleted lines and lines with zero units are left off the printout.
                if (item.Estado != "D")
                {
                    if (item.Unidades != new decimal(0))
                    {
                        DocumentLegData one = new DocumentLegData();
                        one.Codigo_Articulo = item.CodigoArticulo;
                        one.Nombre_Articulo = item.NombreArticulo;
                        one.Unidades = item.Unidades;
                        one.Precio_Unitario = item.ImporteArticulo;
                        one.Precio_Bruto = item.Unidades * item.ImporteArticulo;
                        one.Precio_Total = item.ImporteTotal;
                        if (item.PorcentajeDescuento != new decimal(0))
                        {
                            one.imprime_descuento = "Yes";
                            // The discount percentage is printed negated. For example, 10 prints
                            // as "-10.00%".
                            one.Porcentaje_Descuento = ((item.PorcentajeDescuento * (new decimal(-1))).ToString("##0.00") + "%").ToString();
                        }
                        else
                        {
                            one.Porcentaje_Descuento = "       ";
                            one.imprime_descuento = "No";
                        }
                        Document.AddLeg(one);
                    }
                }
            }

            Document.Total = Documento.GetCabecera().Importe;

            foreach (gsDocumentoImpuesto item in Documento.GetImpuestosDocumento())
            {
                DocumentImpData impu = new DocumentImpData();
                impu.base_imponible = item.Base_Imponible;
                impu.porcentaje = (item.Porcentaje.ToString("##0.00") + "%").ToString();
                impu.cuota_impuesto = item.Cuota;
                Document.AddImp(impu);
            }

            // Datos Cliente - Proveedor - Terminal:
            if (Documento.GetCabecera().Analitica != null && Documento.GetCabecera().Analitica != "")
            {
                switch (Documento.GetCabecera().Clase)
                {
                    case "PC":
                    case "AC":
                        DataRow dproveedor = GetProveedorByCodigo(Documento.GetCabecera().Analitica);
                        Document.imprimir_analitica = "Yes";
                        Document.ClassAnalitica = gsLanguaje.GetLanguajeString("PROVEEDOR:");
                        if (dproveedor != null)
                        {
                            Document.nombre_cliente = dproveedor.Field<string>("Nombre");
                            Document.direccion_cliente = dproveedor.Field<string>("Direccion");
                            Document.poblacion_cliente = dproveedor.Field<string>("Poblacion");
                            Document.cpostal_cliente = dproveedor.Field<string>("CPostal");
                            Document.provincia_cliente = dproveedor.Field<string>("Provincia");
                            Document.nif_cliente = dproveedor.Field<string>("NIF");
                        }
                        else
                        {
                            Document.nombre_cliente = gsLanguaje.GetLanguajeString("Nombre del Cliente");
                            Document.direccion_cliente = gsLanguaje.GetLanguajeString("Dirección del Cliente");
                            Document.poblacion_cliente = gsLanguaje.GetLanguajeString("Población del Cliente");
                            Document.cpostal_cliente = "00000";
                            Document.provincia_cliente = gsLanguaje.GetLanguajeString("Provincia del Cliente");
                            Document.nif_cliente = "000000000";
                        }

                        break;
                    case "AV":
                        DataRow dcliente = GetClienteByCodigo(Documento.GetCabecera().Analitica);
                        Document.imprimir_analitica = "Yes";
                        Document.ClassAnalitica = gsLanguaje.GetLanguajeString("CLIENTE:");
                        if (dcliente != null)
                        {
                            Document.nombre_cliente = dcliente.Field<string>("Nombre");
                            Document.direccion_cliente = dcliente.Field<string>("Direccion");
                            Document.poblacion_cliente = dcliente.Field<string>("Poblacion");
                            Document.cpostal_cliente = dcliente.Field<string>("CPostal");
                            Document.provincia_cliente = dcliente.Field<string>("Provincia");
                            Document.nif_cliente = dcliente.Field<string>("NIF");
                        }
                        else
                        {
                            Document.nombre_cliente = gsLanguaje.GetLanguajeString("Nombre del Cliente");
                            Document.direccion_cliente = gsLanguaje.GetLanguajeString("Dirección del Cliente");
                            Document.poblacion_cliente = gsLanguaje.GetLanguajeString("Población del Cliente");
                            Document.cpostal_cliente = "00000";
                            Document.provincia_cliente = gsLanguaje.GetLanguajeString("Provincia del Cliente");
                            Document.nif_cliente = "000000000";
                        }
                        break;
                    // An IV class prints no account section. Any other class with an account keeps
                    // the imprimir_analitica default.
                    case "IV":
                        Document.imprimir_analitica = "No";
                        break;
                }
            }
            else
            {
                Document.imprimir_analitica = "No";
                Document.ClassAnalitica = "";
            }

            if (DocumentDevicePRT != null)
            {
                CustomPrinterEngine env;
                if (DocumentDevicePRT.ConnectionKind == pellaVo.gsEnum.DeviceConnectionKindEnum.Serial)
                {
                    env = new CustomPrinterEngine(DocumentDevicePRT.Port, pellaVo.gsEnum.BaudFromEnum(DocumentDevicePRT.PortSpeed), pellaVo.gsEnum.ParityFromEnum(DocumentDevicePRT.PortParity), pellaVo.gsEnum.BitsFromEnum(DocumentDevicePRT.PortBits), pellaVo.gsEnum.StopBitsFromEnum(DocumentDevicePRT.PortStopBits));
                }
                else
                {
                    env = new CustomPrinterEngine(DocumentDevicePRT.Port);
                }

                env.DataToPrint = Document;
                env.Print(Manager, "ES", Document_Template_Name);
            }
            gds_DocEmpresa_.CloseDataConnection();
            gds_DocEmpresa_.Destroy();
            gds_DocEmpresa_ = null;
        }

        /// <summary>
        /// To change an account of an existing ticket document
        /// </summary>
        public static void Cambiar_Analitica(gsDocumento DocumentoActual, string analitica)
        {
            // Only customer codes are looked up, so the change applies only when the code exists
            // in tm_Clientes. The customer's tarifa is applied first, and then the customer's
            // footer discount when one is set.
            DataRow cliente = GetClienteByCodigo(analitica);
            if (cliente != null)
            {
                DocumentoActual.GetCabecera().Freeze();
                DocumentoActual.GetCabecera().Analitica = cliente.Field<string>("Codigo");
                DocumentoActual.GetCabecera().Analitica_Nombre = cliente.Field<string>("Nombre");
                Cambiar_Tarifa_Documento(DocumentoActual, cliente.Field<string>("Tarifa"));
                if (!cliente.IsNull("Descuento") && cliente.Field<string>("Descuento") != "")
                {
                    Cambiar_Descuento_Pie(DocumentoActual, cliente.Field<string>("Descuento"));
                }
                DocumentoActual.GetCabecera().UnFreeze();
            }
        }

        /// <summary>
        /// To change an rate of a document
        /// </summary>
        public static void Cambiar_Tarifa_Documento(gsDocumento DocumentoActual, string codigo)
        {
            // Header tarifa changes always apply. Line prices are re-read only when lines exist,
            // the tarifa actually changes and the user confirms.
            if (DocumentoActual != null)
            {
                DataRow coddatarate = gds_Tarifas.DatabaseTable.BindingSource.TheDataTable.Rows.Find(codigo);
                if (coddatarate != null)
                {
                    if (DocumentoActual.GetLineasDocumento().Count == 0)
                    {
                        DocumentoActual.GetCabecera().Freeze();
                        DocumentoActual.GetCabecera().Tarifa = coddatarate.Field<string>("Codigo");
                        DocumentoActual.GetCabecera().Tarifa_Nombre = coddatarate.Field<string>("Nombre");
                        DocumentoActual.GetCabecera().UnFreeze();
                    }
                    else
                    {
                        if (DocumentoActual.GetCabecera().Tarifa != coddatarate.Field<string>("Codigo"))
                        {
                            DocumentoActual.GetCabecera().Freeze();
                            DocumentoActual.GetCabecera().Tarifa = coddatarate.Field<string>("Codigo");
                            DocumentoActual.GetCabecera().Tarifa_Nombre = coddatarate.Field<string>("Nombre");
                            DocumentoActual.GetCabecera().UnFreeze();

                            if (DocumentoActual.GetLineasDocumento().Count > 0)
                            {
                                // ask if change lines prices with new rate
                                System.Windows.Application.Current.MainWindow.IsEnabled = false;
                                bool? rate = new gsAbstractMessage(System.Windows.Application.Current.MainWindow)
                                {
                                    Kind = gsMessage.MensajeKind.Custom,
                                    Message = gsLanguaje.GetLanguajeString("¿Desea actualizar el precio de las líneas con la nueva tarifa?"),
                                    StackTrace = ""
                                }.Run(System.Windows.Application.Current.MainWindow);

                                if (rate == true)
                                {
                                    foreach (gsDocumentoLinea item in DocumentoActual.GetLineasDocumento())
                                    {
                                        // Lines without a tarifa are treated as manually priced
                                        // and keep their price.
                                        if (item.Tarifa != "" && item.Tarifa != null)
                                        {
                                            // Freezing the document and the line while editing
                                            // groups the two changes. Price and tarifa are set
                                            // before either notifies.
                                            DocumentoActual.Freeze();
                                            item.Freeze();
                                            item.Tarifa = coddatarate.Field<string>("Codigo");
                                            // The price is looked up with the document class, so
                                            // PP and IN documents follow the Tipo "2" rule rather
                                            // than the new tarifa.
                                            item.ImporteArticulo = GetImporteArticulo(coddatarate.Field<string>("Codigo"), item.CodigoArticulo, DocumentoActual.GetCabecera().Clase);
                                            item.UnFreeze();
                                            DocumentoActual.UnFreeze();
                                        }
                                    }
                                }
                                System.Windows.Application.Current.MainWindow.IsEnabled = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// To change the footer discount of a document
        /// </summary>
        public static void Cambiar_Descuento_Pie(gsDocumento DocumentoActual, string codigo)
        {
            // A document holds at most one footer discount. Existing ones are removed before the
            // new one is added. An unknown code leaves the document without a footer discount.
            // Null Porcentaje or Importe are stored as 0.
            if (DocumentoActual != null)
            {
                if (DocumentoActual.GetDtosDocumento().Count > 0)
                {
                    for (int i = 0; i < DocumentoActual.GetDtosDocumento().Count; i++)
                    {
                        DocumentoActual.DeleteDtoDocumento(i);
                    }
                }
                DataRow coddiscount = gds_Descuentos.DatabaseTable.BindingSource.TheDataTable.Rows.Find(codigo);
                if (coddiscount != null)
                {
                    gsDocumentoDto dto = DocumentoActual.AddDtoDocumento();
                    dto.Descuento = codigo;
                    dto.Descuento_Nombre = coddiscount.Field<string>("Nombre");
                    dto.Tipo = coddiscount.Field<string>("Tipo");
                    if (coddiscount.IsNull("Porcentaje"))
                    {
                        dto.Descuento_Percent = new decimal(0);
                    }
                    else
                    {
                        dto.Descuento_Percent = coddiscount.Field<decimal>("Porcentaje");
                    }
                    if (coddiscount.IsNull("Importe"))
                    {
                        dto.Descuento_Importe = new decimal(0);
                    }
                    else
                    {
                        dto.Descuento_Importe = coddiscount.Field<decimal>("Importe");
                    }
                }
            }
        }

        /// <summary>
        /// Removes the footer discounts and then unfreezes the document.
        /// </summary>
        public static void Eliminar_Descuento_Pie(gsDocumento DocumentoActual)
        {
            if (DocumentoActual != null)
            {
                if (DocumentoActual.GetDtosDocumento().Count > 0)
                {
                    for (int i = 0; i < DocumentoActual.GetDtosDocumento().Count; i++)
                    {
                        DocumentoActual.DeleteDtoDocumento(i);
                    }
                }
                DocumentoActual.UnFreeze();
            }
        }


        /// <summary>
        /// Get a price of one article
        /// </summary>
        /// <param name="codigotarifa">Codigo de tarifa.</param>
        /// <param name="codigoarticulo">Codigo del artículo.</param> 
        /// <returns>DataRow</returns>
        public static DataRow GetPrecioArticuloRow(string codigotarifa, string codigoarticulo)
        {
            gsGenericDataSource gds_QueryPrecio = new gsGenericDataSource(null);
            gds_QueryPrecio.ConnectionId = "main";
            gds_QueryPrecio.Query = "SELECT * FROM tm_TarifasArticulos WHERE Codigo_Tarifa = '" + gsCore.Normalize(codigotarifa) + "' and Codigo_Articulo = '" + gsCore.Normalize(codigoarticulo) + "'";
            gds_QueryPrecio.ActivateDataConnection(false);

            DataRow rc = null;
            if (gds_QueryPrecio.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                rc = gds_QueryPrecio.DatabaseTable.BindingSource.TheDataTable.Rows[0];
            }

            gds_QueryPrecio.CloseDataConnection();
            gds_QueryPrecio.Destroy();
            gds_QueryPrecio = null;
            return rc;
        }

        /// <summary>
        /// Get a price of one article
        /// </summary>
        /// <param name="codigotarifa">Codigo de tarifa.</param>
        /// <param name="codigoarticulo">Codigo del artículo.</param>
        /// <param name="newvalue">nuevo precio.</param>   
        /// <returns>The Normalized Prize</returns>
        public static decimal GetNormalizedImporte(string codigotarifa, string codigoarticulo, decimal newvalue)
        {
            // Returns newvalue itself when prices include IVA, or newvalue plus rounded IVA
            // otherwise. The price row is looked up but both branches compute the same result. The
            // article must exist, because its IVA code is read unconditionally.
            DataRow articulo = GetArticuloByCodigo(codigoarticulo);
            string codigoreal = codigoarticulo;
            if (articulo != null)
            {
                if (articulo.IsNull("PerteneceA")) { codigoreal = codigoarticulo; }
                else { codigoreal = articulo.Field<string>("PerteneceA"); }
            }
            DataRow precio = GetPrecioArticuloRow(codigotarifa, codigoreal);

            DataRow codigoimpuesto = gds_Impuestos.DatabaseTable.BindingSource.TheDataTable.Rows.Find(articulo.Field<string>("IVA"));

            if (precio!=null)
            {
                decimal rc = new decimal(0);
                if (IVAINCLUIDO == "S")
                {
                    rc = newvalue;
                }
                else
                {
                    rc = newvalue;
                    rc = rc + Math.Round((rc * codigoimpuesto.Field<decimal>("PorImpuesto")) / 100, NumberFormatInfo.CurrentInfo.CurrencyDecimalDigits);
                }
                return rc;
            } 
            else
            {
                decimal rc1 = new decimal(0);
                if (IVAINCLUIDO == "S")
                {
                    rc1 = newvalue;
                }
                else
                {
                    rc1 = newvalue;
                    rc1 = rc1 + Math.Round((rc1 * codigoimpuesto.Field<decimal>("PorImpuesto")) / 100, NumberFormatInfo.CurrentInfo.CurrencyDecimalDigits);
                }
                return rc1;
            }
        }

        /// <summary>
        /// Get the price of one article
        /// </summary>
        /// <param name="codigotarifa">Codigo de tarifa.</param>
        /// <param name="codigoarticulo">Codigo del artículo.</param>
        /// <param name="clase">Codigo de clase, PP = Propuesta Pedido.</param> 
        /// <returns>The Normalized Prize</returns>
        public static decimal GetImporteArticulo(string codigotarifa, string codigoarticulo, string clase)
        {
            // For PP and IN documents the price does not come from the given tarifa. The tarifas
            // of Tipo "2" are scanned in name order, and the first non-zero price wins.
            if (clase != "PP" && clase != "IN")
            {
                DataRow articulo = GetArticuloByCodigo(codigoarticulo);
                // An article with PerteneceA is priced under its parent code, so variants share
                // the parent's price rows.
                string codigoreal = codigoarticulo;
                if (articulo != null)
                {
                    if (articulo.IsNull("PerteneceA")) { codigoreal = codigoarticulo; }
                    else { codigoreal = articulo.Field<string>("PerteneceA"); }
                }
                DataRow precio = GetPrecioArticuloRow(codigotarifa, codigoreal);
                DataRow codigoimpuesto = articulo == null ? null : gds_Impuestos.DatabaseTable.BindingSource.TheDataTable.Rows.Find(articulo.Field<string>("IVA"));
                if (precio != null)
                {
                    decimal rc = new decimal(0);
                    if (IVAINCLUIDO == "S")
                    {
                        rc = precio.Field<decimal>("Importe");
                    }
                    else
                    {
                        rc = precio.Field<decimal>("Importe");
                        // When prices are stored without IVA, the tax is added and rounded to the
                        // currency's decimal digits. For example, 10.00 at 21% gives 10.00 + 2.10
                        // = 12.10.
                        rc = rc + Math.Round((rc * codigoimpuesto.Field<decimal>("PorImpuesto")) / 100, NumberFormatInfo.CurrentInfo.CurrencyDecimalDigits);
                    }
                    return rc;
                }
                else
                {
                    // A missing price row yields 0. Callers read 0 as "no price", as
                    // IsArticuloOnProveedor does.
                    return new decimal(0);
                }
            }
            else
            {
                DataRow articulo = GetArticuloByCodigo(codigoarticulo);
                string codigoreal = codigoarticulo;
                if (articulo != null)
                {
                    if (articulo.IsNull("PerteneceA")) { codigoreal = codigoarticulo; }
                    else { codigoreal = articulo.Field<string>("PerteneceA"); }
                }
                foreach (DataRow Tarifa in gds_Tarifas.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    if (Tarifa.Field<string>("Tipo") == "2")
                    {
                        DataRow precio = GetPrecioArticuloRow(Tarifa.Field<string>("Codigo"), codigoreal);
                        DataRow codigoimpuesto = articulo == null ? null : gds_Impuestos.DatabaseTable.BindingSource.TheDataTable.Rows.Find(articulo.Field<string>("IVA"));
                        if (precio != null)
                        {
                            decimal rc = new decimal(0);
                            if (IVAINCLUIDO == "S")
                            {
                                rc = precio.Field<decimal>("Importe");
                            }
                            else
                            {
                                rc = precio.Field<decimal>("Importe");
                                rc = rc + Math.Round((rc * codigoimpuesto.Field<decimal>("PorImpuesto")) / 100, NumberFormatInfo.CurrentInfo.CurrencyDecimalDigits);
                            }
                            // A zero price in one Tipo "2" tarifa does not stop the search. The
                            // next such tarifa is tried.
                            if (rc != new decimal(0))
                            {
                                return rc;
                            }
                        }
                    }
                }
                return new decimal(0);
            }
        }

        public static DataRow SetArticuloActivarFavorito(string codigo)
        {
            gsGenericDataSource gds_QueryArticulo = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_QueryArticulo.ConnectionId = "main";
            gds_QueryArticulo.Query = "SELECT * FROM tm_Articulos where Codigo = '" + gsCore.Normalize(codigo) + "'";
            gds_QueryArticulo.ActivateDataConnection(false);

            DataRow existe = null;
            if (gds_QueryArticulo.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                existe = gds_QueryArticulo.DatabaseTable.BindingSource.TheDataTable.Rows[0];
                existe.BeginEdit();
                existe.SetField<string>("Favorito", "S");
                existe.EndEdit();
                gds_QueryArticulo.DatabaseTable.BindingSource.MustRefreshData();
            }

            gds_QueryArticulo.CloseDataConnection();
            gds_QueryArticulo.Destroy();
            gds_QueryArticulo = null;
            return existe;
        }

        public static DataRow SetArticuloDesactivarFavorito(string codigo)
        {
            gsGenericDataSource gds_QueryArticulo = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_QueryArticulo.ConnectionId = "main";
            gds_QueryArticulo.Query = "SELECT * FROM tm_Articulos where Codigo = '" + gsCore.Normalize(codigo) + "'";
            gds_QueryArticulo.ActivateDataConnection(false);

            DataRow existe = null;
            if (gds_QueryArticulo.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                existe = gds_QueryArticulo.DatabaseTable.BindingSource.TheDataTable.Rows[0];
                existe.BeginEdit();
                existe.SetField<string>("Favorito", "N");
                existe.EndEdit();
                gds_QueryArticulo.DatabaseTable.BindingSource.MustRefreshData();
            }

            gds_QueryArticulo.CloseDataConnection();
            gds_QueryArticulo.Destroy();
            gds_QueryArticulo = null;
            return existe;
        }


        /// <summary>
        /// Set the price of one article
        /// </summary>
        /// <param name="codigotarifa">Codigo de tarifa.</param>
        /// <param name="codigoarticulo">Codigo del artículo.</param>
        /// <param name="newprecio">nuevo precio.</param>   
        /// <returns>The new price</returns>
        public static decimal SetImporteArticulo(string codigotarifa, string codigoarticulo, decimal newprecio)
        {
            // Writes the new price on the parent article's row when the article belongs to one, so
            // every variant of the parent changes together. When no price row exists, nothing is
            // created and the value is still returned.
            DataRow articulo = GetArticuloByCodigo(codigoarticulo);
            string codigoreal = codigoarticulo;
            if (articulo != null)
            {
                if (!articulo.IsNull("PerteneceA")) { codigoreal = articulo.Field<string>("PerteneceA"); }
            }
            gsGenericDataSource gds_QueryPrecio = new gsGenericDataSource(null);
            gds_QueryPrecio.ConnectionId = "main";
            gds_QueryPrecio.Query = "SELECT * FROM tm_TarifasArticulos WHERE Codigo_Tarifa = '" + gsCore.Normalize(codigotarifa) + "' and Codigo_Articulo = '" + gsCore.Normalize(codigoreal) + "'";
            gds_QueryPrecio.ActivateDataConnection(false);

            DataRow precio = null;
            if (gds_QueryPrecio.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                precio = gds_QueryPrecio.DatabaseTable.BindingSource.TheDataTable.Rows[0];
            }

            if (precio != null)
            {
                precio.BeginEdit();
                precio.SetField<decimal>("Importe", newprecio);
                precio.EndEdit();
                gds_QueryPrecio.DatabaseTable.BindingSource.MustRefreshData();
            }

            gds_QueryPrecio.CloseDataConnection();
            gds_QueryPrecio.Destroy();
            gds_QueryPrecio = null;
            return newprecio;
        }

        /// <summary>
        /// Renumerate lineas Documento
        /// </summary>
        public static void RenumerateLineas(gsDocumento Documento, List<gsGridViewItem> lineas)
        {
            // Visible lines take their list position as Linea and ItemOrder, starting from 0.
            // Deleted lines ("D") are numbered from 10000 upward, so they sort after every visible
            // line and never collide with them. For example, three visible lines and two deleted
            // ones give 0, 1, 2, 10000, 10001.
            int i = 10000;
            foreach (gsGridViewItem item in lineas)
            {
                if (lineas.IndexOf(item) >= 0)
                {
                    // Values are assigned only when they differ, which avoids needless change
                    // notifications on the item.
                    if (((gsGridViewItemLineaDocumento)item).ItemDocumentoLinea.Linea != lineas.IndexOf(item))
                    {
                        ((gsGridViewItemLineaDocumento)item).ItemDocumentoLinea.Linea = lineas.IndexOf(item);
                    }
                    if (((gsGridViewItemLineaDocumento)item).ItemOrder != lineas.IndexOf(item))
                    {
                        ((gsGridViewItemLineaDocumento)item).ItemOrder = lineas.IndexOf(item);
                    }
                }
                else
                {
                    ((gsGridViewItemLineaDocumento)item).ItemDocumentoLinea.Linea = i;
                    i = i + 1;
                }
            }
            foreach (gsDocumentoLinea item in Documento.GetLineasDocumento())
            {
                if (item.Estado == "D")
                {
                    item.Linea = i;
                    i = i + 1;
                }
            }
        }

        #endregion

        #region Datasource Connections for Stock and LastDocumento

        /// <summary>
        /// These queries use ConnectionId, so CreateDatabaseConnections sets it before calling this
        /// method. Each LastDocumento query returns the latest active line per article for one
        /// class.
        /// </summary>
        private static void CreateConsultas()
        {
            gds_LastDocumentoPCDate = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_LastDocumentoPCDate.ConnectionId = ConnectionId;
            gds_LastDocumentoPCDate.Query = "SELECT rh.Articulo, rh.Unidades, rh.FechaCreacion FROM td_LineasDocumento AS rh INNER JOIN (SELECT MAX(FechaCreacion) AS MaxFecha, Articulo FROM td_LineasDocumento WHERE (CodigoClase = 'PC' and Estado = 'A') GROUP BY Articulo) AS maxresults ON rh.Articulo = maxresults.Articulo AND rh.FechaCreacion = maxresults.MaxFecha";
            gds_LastDocumentoPCDate.ActivateDataConnection(false);

            gds_LastDocumentoACDate = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_LastDocumentoACDate.ConnectionId = ConnectionId;
            gds_LastDocumentoACDate.Query = "SELECT rh.Articulo, rh.Unidades, rh.FechaCreacion FROM td_LineasDocumento AS rh INNER JOIN (SELECT MAX(FechaCreacion) AS MaxFecha, Articulo FROM td_LineasDocumento WHERE (CodigoClase = 'AC' and Estado = 'A') GROUP BY Articulo) AS maxresults ON rh.Articulo = maxresults.Articulo AND rh.FechaCreacion = maxresults.MaxFecha";
            gds_LastDocumentoACDate.ActivateDataConnection(false);

            gds_LastDocumentoINDate = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_LastDocumentoINDate.ConnectionId = ConnectionId;
            gds_LastDocumentoINDate.Query = "SELECT rh.Articulo, rh.Unidades, rh.FechaCreacion FROM td_LineasDocumento AS rh INNER JOIN (SELECT MAX(FechaCreacion) AS MaxFecha, Articulo FROM td_LineasDocumento WHERE (CodigoClase = 'IN' and Estado = 'A') GROUP BY Articulo) AS maxresults ON rh.Articulo = maxresults.Articulo AND rh.FechaCreacion = maxresults.MaxFecha";
            gds_LastDocumentoINDate.ActivateDataConnection(false);

            gds_Stock = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_Stock.ConnectionId = ConnectionId;
            gds_Stock.Query = "SELECT * FROM td_Stocks order by Articulo";
            gds_Stock.ActivateDataConnection(false);
        }

        /// <summary>
        /// These cached results are not refreshed automatically. They must be rebuilt after saving
        /// a document of that class to see it.
        /// </summary>
        public static void RefreshConsultasPC()
        {
            if (gds_LastDocumentoPCDate != null)
            {
                gds_LastDocumentoPCDate.CloseDataConnection();
                gds_LastDocumentoPCDate.Destroy();
                gds_LastDocumentoPCDate = null;
            }

            gds_LastDocumentoPCDate = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_LastDocumentoPCDate.ConnectionId = ConnectionId;
            gds_LastDocumentoPCDate.Query = "SELECT rh.Articulo, rh.Unidades, rh.FechaCreacion FROM td_LineasDocumento AS rh INNER JOIN (SELECT MAX(FechaCreacion) AS MaxFecha, Articulo FROM td_LineasDocumento WHERE (CodigoClase = 'PC' and Estado = 'A') GROUP BY Articulo) AS maxresults ON rh.Articulo = maxresults.Articulo AND rh.FechaCreacion = maxresults.MaxFecha";
            gds_LastDocumentoPCDate.ActivateDataConnection(false);
        }

        public static void RefreshConsultasAC()
        {
            if (gds_LastDocumentoACDate != null)
            {
                gds_LastDocumentoACDate.CloseDataConnection();
                gds_LastDocumentoACDate.Destroy();
                gds_LastDocumentoACDate = null;
            }

            gds_LastDocumentoACDate = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_LastDocumentoACDate.ConnectionId = ConnectionId;
            gds_LastDocumentoACDate.Query = "SELECT rh.Articulo, rh.Unidades, rh.FechaCreacion FROM td_LineasDocumento AS rh INNER JOIN (SELECT MAX(FechaCreacion) AS MaxFecha, Articulo FROM td_LineasDocumento WHERE (CodigoClase = 'AC' and Estado = 'A') GROUP BY Articulo) AS maxresults ON rh.Articulo = maxresults.Articulo AND rh.FechaCreacion = maxresults.MaxFecha";
            gds_LastDocumentoACDate.ActivateDataConnection(false);
        }

        public static void RefreshConsultasIN()
        {
            if (gds_LastDocumentoINDate != null)
            {
                gds_LastDocumentoINDate.CloseDataConnection();
                gds_LastDocumentoINDate.Destroy();
                gds_LastDocumentoINDate = null;
            }

            gds_LastDocumentoINDate = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_LastDocumentoINDate.ConnectionId = ConnectionId;
            gds_LastDocumentoINDate.Query = "SELECT rh.Articulo, rh.Unidades, rh.FechaCreacion FROM td_LineasDocumento AS rh INNER JOIN (SELECT MAX(FechaCreacion) AS MaxFecha, Articulo FROM td_LineasDocumento WHERE (CodigoClase = 'IN' and Estado = 'A') GROUP BY Articulo) AS maxresults ON rh.Articulo = maxresults.Articulo AND rh.FechaCreacion = maxresults.MaxFecha";
            gds_LastDocumentoINDate.ActivateDataConnection(false);
        }

        public static void RefrestConsultasSTOCK()
        {
            if (gds_Stock != null)
            {
                gds_Stock.CloseDataConnection();
                gds_Stock.Destroy();
                gds_Stock = null;
            }

            gds_Stock = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_Stock.ConnectionId = ConnectionId;
            gds_Stock.Query = "SELECT * FROM td_Stocks order by Articulo";
            gds_Stock.ActivateDataConnection(false);
        }


        private static void DestroyConsultas()
        {
            gds_LastDocumentoPCDate.CloseDataConnection();
            gds_LastDocumentoPCDate.Destroy();
            gds_LastDocumentoPCDate = null;
            gds_LastDocumentoACDate.CloseDataConnection();
            gds_LastDocumentoACDate.Destroy();
            gds_LastDocumentoACDate = null;
            gds_LastDocumentoINDate.CloseDataConnection();
            gds_LastDocumentoINDate.Destroy();
            gds_LastDocumentoINDate = null;

            gds_Stock.CloseDataConnection();
            gds_Stock.Destroy();
            gds_Stock = null;
        }

        #endregion


        /// <summary>
        /// PP shares the PC query, so a proposal sees the latest purchase order. If two lines of an
        /// article share the maximum date, both rows come back and only the first is returned.
        /// </summary>
        public static DataRow GetLastDocumentoDate(string articulo, string clase)
        {
            switch (clase)
            {
                case "PP":
                case "PC":
                    var ArticulosPCDate = gds_LastDocumentoPCDate.DatabaseTable.BindingSource.TheDataTable.Select("Articulo = '" + gsCore.Normalize(articulo) + "'");
                    if (ArticulosPCDate.Count() > 0)
                    {
                        return ArticulosPCDate[0];
                    }
                    else
                    {
                        return null;
                    }
                case "AC":
                    var ArticulosACDate = gds_LastDocumentoACDate.DatabaseTable.BindingSource.TheDataTable.Select("Articulo = '" + gsCore.Normalize(articulo) + "'");
                    if (ArticulosACDate.Count() > 0)
                    {
                        return ArticulosACDate[0];
                    }
                    else
                    {
                        return null;
                    }
                case "IN":
                    var ArticulosINDate = gds_LastDocumentoINDate.DatabaseTable.BindingSource.TheDataTable.Select("Articulo = '" + gsCore.Normalize(articulo) + "'");
                    if (ArticulosINDate.Count() > 0)
                    {
                        return ArticulosINDate[0];
                    }
                    else
                    {
                        return null;
                    }
            }
            return null;

        }

        /// <summary>
        /// Counts active ticket lines on active tickets charged strictly after fecha. No sales
        /// yield 0. Totals keep three decimals because of the numeric(18,3) conversion.
        /// </summary>
        public static decimal GetVentasAfterDate(string articulo, DateTime fecha)
        {
            decimal cantidad = new decimal(0);
            gsGenericDataSource gds_QuerySales = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_QuerySales.ConnectionId = ConnectionId;
            gds_QuerySales.Query = "SELECT convert(numeric(18,3), Sum(LT.Unidades)) from td_LineasTicket LT, td_CabecerasTicket CT where CT.Caja = LT.CodigoCaja and CT.Codigo = LT.CodigoTicket and LT.Estado = 'A' and CT.Estado = 'A' and LT.Articulo = '" + gsCore.Normalize(articulo) + "' and CT.FechaCobro > '" + fecha.ToString("yyyy-MM-dd HH:mm:ss") + "'";
            gds_QuerySales.ActivateDataConnection(false);
            if (gds_QuerySales.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                if (!gds_QuerySales.DatabaseTable.BindingSource.TheDataTable.Rows[0].IsNull(0))
                {
                    cantidad = gds_QuerySales.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<decimal>(0);
                }
                else { cantidad = new decimal(0); }
            }
            else { cantidad = new decimal(0); }
            gds_QuerySales.CloseDataConnection();
            gds_QuerySales.Destroy();
            gds_QuerySales = null;
            return cantidad;
        }

        /// <summary>
        /// Reads the cached gds_Stock rows, so a refresh is needed to see changes made elsewhere.
        /// </summary>
        public static decimal GetArticuloStock(string articulo)
        {
            DataRow artic = GetArticuloByCodigo(articulo);
            if (artic != null && !artic.IsNull("HasChildren"))
            {
                DataRowCollection allchildrens = GetArticuloChildrens(articulo);
                decimal rc = new decimal(0);
                foreach (DataRow item in allchildrens)
                {
                    rc += GetArticuloStock(item.Field<string>("Codigo"));
                }
                return rc;
            }
            else
            {
                DataRow stock = gds_Stock.DatabaseTable.BindingSource.TheDataTable.Rows.Find(articulo);
                if (stock != null)
                {
                    return stock.Field<decimal>("Unidades");
                }
                else { return new decimal(0); }
            }
        }


        /// <summary>
        /// The order of steps matters. BorrarStock reloads the previously saved version from the
        /// database to remove its movements, so it must run before SaveDocumento overwrites that
        /// version. AcumularStock then reloads the freshly saved document and posts its active
        /// lines.
        /// </summary>
        public static void AccionGuardar(string clase, gsDocumento documento)
        {
            // gds_ImputarStocks is a shared static. ModificarStockArticulo writes through it, so
            // it must be opened here before any BorrarStock or AcumularStock call and closed only
            // after them. It holds this document's movements, with Caja fixed to 'dummy' to mark
            // document movements.
            gds_ImputarStocks = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_ImputarStocks.ConnectionId = ConnectionId;
            gds_ImputarStocks.Query = "SELECT * FROM td_StocksMovimientos where Clase = '" + gsCore.Normalize(clase) + "' and Caja = 'dummy' and NumeroDocumento = " + documento.GetCabecera().NumDocumento.ToString();
            gds_ImputarStocks.ActivateDataConnection(false);


            switch (clase)
            {
                case "PC":
                    if (documento != null)
                    {
                        BorrarStock(clase, documento, false);
                        SaveDocumento(documento);
                        AcumularStock(clase, documento);
                    }
                    break;
                case "AC":
                    if (documento != null)
                    {
                        BorrarStock(clase, documento, false);
                        SaveDocumento(documento);
                        AcumularStock(clase, documento);
                    }
                    break;
                case "IN":
                    if (documento != null)
                    {
                        BorrarStock(clase, documento, false);
                        SaveDocumento(documento);
                        AcumularStock(clase, documento);
                    }
                    break;
                case "PP":
                    if (documento != null)
                    {
                        BorrarStock(clase, documento, false);
                        SaveDocumento(documento);
                        AcumularStock(clase, documento);
                    }
                    break;
            }



            // Pushes the movement rows added or removed during this action to the database.
            gds_ImputarStocks.DatabaseTable.BindingSource.MustRefreshData();
            gds_ImputarStocks.CloseDataConnection();
            gds_ImputarStocks.Destroy();
            gds_ImputarStocks = null;
        }

        /// <summary>
        /// Only an unsaved new document is removed, along with its stock movements. Discarding
        /// edits to an existing document leaves the stored copy as it is.
        /// </summary>
        public static void AccionDescartar(string clase, gsDocumento documento, bool isNew)
        {
            if (documento == null) { return; }

            gds_ImputarStocks = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_ImputarStocks.ConnectionId = ConnectionId;
            gds_ImputarStocks.Query = "SELECT * FROM td_StocksMovimientos where Clase = '" + gsCore.Normalize(clase) + "' and Caja = 'dummy' and NumeroDocumento = " + documento.GetCabecera().NumDocumento.ToString();
            gds_ImputarStocks.ActivateDataConnection(false);

            switch (clase)
            {
                case "PC":
                    if (isNew == true && documento != null)
                    {
                        BorrarStock(clase, documento, true);
                        DeleteDocumento(documento);
                    }
                    break;
                case "AC":
                    if (isNew == true && documento != null)
                    {
                        BorrarStock(clase, documento, true);
                        DeleteDocumento(documento);
                    }
                    break;
                case "IN":
                    if (isNew == true && documento != null)
                    {
                        BorrarStock(clase, documento, true);
                        DeleteDocumento(documento);
                    }
                    break;
                case "PP":
                    if (isNew == true && documento != null)
                    {
                        BorrarStock(clase, documento, true);
                        DeleteDocumento(documento);
                    }
                    break;
            }
            gds_ImputarStocks.DatabaseTable.BindingSource.MustRefreshData();
            gds_ImputarStocks.CloseDataConnection();
            gds_ImputarStocks.Destroy();
            gds_ImputarStocks = null;
        }


        /// <summary>
        /// Removes the stock movements of the stored document but not the document rows themselves.
        /// </summary>
        public static void AccionBorrar(string clase, gsDocumento documento)
        {
            gds_ImputarStocks = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_ImputarStocks.ConnectionId = ConnectionId;
            
            gds_ImputarStocks.Query = "SELECT * FROM td_StocksMovimientos where Clase = '" + gsCore.Normalize(clase) + "' and Caja = 'dummy' and NumeroDocumento = " + documento.GetCabecera().NumDocumento.ToString();
            gds_ImputarStocks.ActivateDataConnection(false);

            BorrarStock(clase, documento, true);

            gds_ImputarStocks.DatabaseTable.BindingSource.MustRefreshData();
            gds_ImputarStocks.CloseDataConnection();
            gds_ImputarStocks.Destroy();
            gds_ImputarStocks = null;
        }

        /// <summary>
        /// Works from the stored copy, not the in-memory one, so the movements removed match what
        /// was posted last time. When nothing is stored yet, no movement is touched. Only AC and IN
        /// lines move stock. PP and PC lines, and lines whose state is not "A", are ignored.
        /// </summary>
        private static void BorrarStock(string clase, gsDocumento documento, bool recalcular)
        {
            gsDocumento backupdocumento = GetDocumentoByCodigo(documento.GetCabecera().Clase, documento.GetCabecera().NumDocumento);

            if (backupdocumento != null)
            {
                foreach (gsDocumentoLinea item in backupdocumento.GetLineasDocumento())
                {
                    if (item.Estado == "A")
                    {
                        switch (backupdocumento.GetCabecera().Clase)
                        {
                            case "PP":
                                break;
                            case "PC":
                                break;
                            case "AC":
                                // The number and date come from the in-memory document, while the
                                // article and units come from the stored line. The header
                                // FechaCreacion must be set, because the cast throws on null.
                                ModificarStockArticulo("AC", documento.GetCabecera().NumDocumento, (DateTime)documento.GetCabecera().FechaCreacion, item.CodigoArticulo, item.Unidades, "Borra");
                                break;
                            case "IN":
                                ModificarStockArticulo("IN", documento.GetCabecera().NumDocumento, (DateTime)documento.GetCabecera().FechaCreacion, item.CodigoArticulo, item.Unidades, "Borra");
                                break;
                        }
                    }
                }
                gds_Stock.DatabaseTable.BindingSource.MustRefreshData();
            }
        }

        /// <summary>
        /// Mirrors BorrarStock. Each active AC or IN line of the stored document becomes one
        /// movement.
        /// </summary>
        private static void AcumularStock(string clase, gsDocumento documento)
        {
            gsDocumento backupdocumento = GetDocumentoByCodigo(documento.GetCabecera().Clase, documento.GetCabecera().NumDocumento);

            if (backupdocumento != null)
            {
                foreach (gsDocumentoLinea item in backupdocumento.GetLineasDocumento())
                {
                    if (item.Estado == "A")
                    {
                        switch (backupdocumento.GetCabecera().Clase)
                        {
                            case "PP":
                                break;
                            case "PC":
                                break;
                            case "AC":
                                ModificarStockArticulo("AC", documento.GetCabecera().NumDocumento, (DateTime)documento.GetCabecera().FechaCreacion, item.CodigoArticulo, item.Unidades, "Acumula");
                                break;
                            case "IN":
                                ModificarStockArticulo("IN", documento.GetCabecera().NumDocumento, (DateTime)documento.GetCabecera().FechaCreacion, item.CodigoArticulo, item.Unidades, "Acumula");
                                break;
                        }
                    }
                }
                gds_Stock.DatabaseTable.BindingSource.MustRefreshData();
            }
        }

        /// <summary>
        /// "Borra" removes only the first movement of this document that matches the article. One
        /// call per stored line keeps removals and postings in balance when an article appears on
        /// several lines. "Acumula" adds one movement row. Any other tipo changes nothing but still
        /// consolidates.
        /// </summary>
        private static void ModificarStockArticulo(string clase, decimal numero, DateTime fecha, string articulo, decimal unidades, string tipo)
        {
            switch (tipo)
            {
                case "Borra":
                    for (int i = 0; i < gds_ImputarStocks.DatabaseTable.BindingSource.TheDataTable.Rows.Count; i++)
                    {
                        if (gds_ImputarStocks.DatabaseTable.BindingSource.TheDataTable.Rows[i].Field<string>("Articulo") == articulo)
                        {
                            gds_ImputarStocks.DatabaseTable.BindingSource.TheDataTable.Rows.Remove(gds_ImputarStocks.DatabaseTable.BindingSource.TheDataTable.Rows[i]);
                            break;
                        }
                    }
                    gds_ImputarStocks.DatabaseTable.BindingSource.MustRefreshData();
                    break;
                case "Acumula":
                    DataRow dtstock = gds_ImputarStocks.DatabaseTable.BindingSource.TheDataTable.NewRow();
                    // Clase and Articulo are normalised before storing, which keeps them
                    // consistent with the normalised values used in the consolidation queries.
                    dtstock.SetField<string>("Clase", gsCore.Normalize(clase));
                    dtstock.SetField<string>("Caja", "dummy");
                    dtstock.SetField<decimal>("NumeroDocumento", numero);
                    dtstock.SetField<DateTime>("Fecha", fecha);
                    dtstock.SetField<string>("Articulo", gsCore.Normalize(articulo));
                    dtstock.SetField<decimal>("Unidades", unidades);
                    gds_ImputarStocks.DatabaseTable.BindingSource.TheDataTable.Rows.Add(dtstock);
                    gds_ImputarStocks.DatabaseTable.BindingSource.MustRefreshData();
                    break;
            }
            // Runs after every change so td_Stocks always reflects the movements just written.
            ConsolidaStock(articulo);
        }

        /// <summary>
        /// Rebuilds one article's row in td_Stocks from its movements rather than adjusting it by a
        /// delta. Units are the sum of IN movements dated on or after the latest inventory date,
        /// plus AC movements from that date, minus TK movements from that date. For example, an
        /// inventory of 50 units, then 20 received and 5 sold, gives 50 + 20 − 5 = 65.
        /// </summary>
        private static void ConsolidaStock(string articulo)
        {
            #region Find last date of inventario

            // The 1980 start date stands in for "no inventory yet", so with no IN movement every
            // movement for the article is summed.
            DateTime lastdate = new DateTime(1980, 1, 1, 0, 0, 0);
            gsGenericDataSource gds_Inventario = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_Inventario.ConnectionId = ConnectionId;
            gds_Inventario.Query = "SELECT max(Fecha) FROM td_StocksMovimientos where Articulo = '" + gsCore.Normalize(articulo) + "' and Clase = 'IN'";
            gds_Inventario.ActivateDataConnection(false);
            if (gds_Inventario.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                if (!gds_Inventario.DatabaseTable.BindingSource.TheDataTable.Rows[0].IsNull(0))
                {
                    DateTime? thedate = gds_Inventario.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<DateTime?>(0);
                    if (thedate != null)
                        lastdate = (DateTime)thedate;
                }
            }
            gds_Inventario.CloseDataConnection();
            gds_Inventario.Destroy();
            gds_Inventario = null;
            #endregion

            #region Sum with date stick all posterior movements
            decimal sumtempo = new decimal(0);
            gds_Inventario = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_Inventario.ConnectionId = ConnectionId;
            // The comparison is >= so the inventory movement itself is counted. It is the base of
            // the sum. Several IN movements sharing that exact timestamp are all added.
            gds_Inventario.Query = "SELECT convert(numeric(18,3), sum(Unidades)) FROM td_StocksMovimientos where Articulo = '" + gsCore.Normalize(articulo) + "' and Clase = 'IN' and Fecha >= '" + lastdate.ToString("yyyy-MM-dd HH:mm:ss") + "'";
            gds_Inventario.ActivateDataConnection(false);
            if (gds_Inventario.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                if (!gds_Inventario.DatabaseTable.BindingSource.TheDataTable.Rows[0].IsNull(0))
                {
                    decimal? thesum = gds_Inventario.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<decimal?>(0);
                    if (thesum != null)
                        sumtempo = sumtempo + (decimal)thesum;
                }
            }
            gds_Inventario.CloseDataConnection();
            gds_Inventario.Destroy();
            gds_Inventario = null;

            gds_Inventario = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_Inventario.ConnectionId = ConnectionId;
            gds_Inventario.Query = "SELECT convert(numeric(18,3), sum(Unidades)) FROM td_StocksMovimientos where Articulo = '" + gsCore.Normalize(articulo) + "' and Clase = 'AC' and Fecha >= '" + lastdate.ToString("yyyy-MM-dd HH:mm:ss") + "'";
            gds_Inventario.ActivateDataConnection(false);
            if (gds_Inventario.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                if (!gds_Inventario.DatabaseTable.BindingSource.TheDataTable.Rows[0].IsNull(0))
                {
                    decimal? thesum = gds_Inventario.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<decimal?>(0);
                    if (thesum != null)
                        sumtempo = sumtempo + (decimal)thesum;
                }
            }
            gds_Inventario.CloseDataConnection();
            gds_Inventario.Destroy();
            gds_Inventario = null;

            gds_Inventario = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_Inventario.ConnectionId = ConnectionId;
            // TK movements are subtracted while IN and AC are added, so sales lower the stock.
            gds_Inventario.Query = "SELECT convert(numeric(18,3), sum(Unidades)) FROM td_StocksMovimientos where Articulo = '" + gsCore.Normalize(articulo) + "' and Clase = 'TK' and Fecha >= '" + lastdate.ToString("yyyy-MM-dd HH:mm:ss") + "'";
            gds_Inventario.ActivateDataConnection(false);
            if (gds_Inventario.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                if (!gds_Inventario.DatabaseTable.BindingSource.TheDataTable.Rows[0].IsNull(0))
                {
                    decimal? thesum = gds_Inventario.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<decimal?>(0);
                    if (thesum != null)
                        sumtempo = sumtempo - (decimal)thesum;
                }
            }
            #endregion close connection
            gds_Inventario.CloseDataConnection();
            gds_Inventario.Destroy();
            gds_Inventario = null;

            #region correct stocks
            // Find needs a primary key on Articulo in td_Stocks. A missing row is created, so an
            // article's first movement also gets a stock row.
            DataRow existestock = gds_Stock.DatabaseTable.BindingSource.TheDataTable.Rows.Find(articulo);
            if (existestock == null)
            {
                existestock = gds_Stock.DatabaseTable.BindingSource.TheDataTable.NewRow();
                existestock.SetField<string>("Articulo", articulo);
                existestock.SetField<decimal>("Unidades", sumtempo);
                gds_Stock.DatabaseTable.BindingSource.TheDataTable.Rows.Add(existestock);
            }
            else
            {
                existestock.BeginEdit();
                existestock.SetField<decimal>("Unidades", sumtempo);
                existestock.EndEdit();
            }
            #endregion
        }

        /// <summary>
        /// Same calculation as ConsolidaStock, but limited to movements strictly before FECHAMAX.
        /// Both the inventory search and the sums use a strict "&lt;" on that date. An inventory
        /// stamped exactly at FECHAMAX is therefore not taken as the base.
        /// </summary>
        public static decimal GetStockAntesInventario(string articulo, DateTime FECHAMAX)
        {
            #region Find last date of inventario

            DateTime lastdate = new DateTime(1980, 1, 1, 0, 0, 0);
            gsGenericDataSource gds_Inventario = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_Inventario.ConnectionId = ConnectionId;
            gds_Inventario.Query = "SELECT max(Fecha) FROM td_StocksMovimientos where Articulo = '" + gsCore.Normalize(articulo) + "' and Clase = 'IN' and Fecha < '" + FECHAMAX.ToString("yyyy-MM-dd HH:mm:ss") + "'";
            gds_Inventario.ActivateDataConnection(false);
            if (gds_Inventario.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                if (!gds_Inventario.DatabaseTable.BindingSource.TheDataTable.Rows[0].IsNull(0))
                {
                    DateTime? thedate = gds_Inventario.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<DateTime?>(0);
                    if (thedate != null)
                        lastdate = (DateTime)thedate;
                }
            }
            gds_Inventario.CloseDataConnection();
            gds_Inventario.Destroy();
            gds_Inventario = null;
            #endregion

            #region Sum with date stick all posterior movements
            decimal sumtempo = new decimal(0);
            gds_Inventario = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_Inventario.ConnectionId = ConnectionId;
            gds_Inventario.Query = "SELECT convert(numeric(18,3), sum(Unidades)) FROM td_StocksMovimientos where Articulo = '" + gsCore.Normalize(articulo) + "' and Clase = 'IN' and Fecha >= '" + lastdate.ToString("yyyy-MM-dd HH:mm:ss") + "' and Fecha < '" + FECHAMAX.ToString("yyyy-MM-dd HH:mm:ss") + "'";
            gds_Inventario.ActivateDataConnection(false);
            if (gds_Inventario.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                if (!gds_Inventario.DatabaseTable.BindingSource.TheDataTable.Rows[0].IsNull(0))
                {
                    decimal? thesum = gds_Inventario.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<decimal?>(0);
                    if (thesum != null)
                        sumtempo = sumtempo + (decimal)thesum;
                }
            }
            gds_Inventario.CloseDataConnection();
            gds_Inventario.Destroy();
            gds_Inventario = null;

            gds_Inventario = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_Inventario.ConnectionId = ConnectionId;
            gds_Inventario.Query = "SELECT convert(numeric(18,3), sum(Unidades)) FROM td_StocksMovimientos where Articulo = '" + gsCore.Normalize(articulo) + "' and Clase = 'AC' and Fecha >= '" + lastdate.ToString("yyyy-MM-dd HH:mm:ss") + "' and Fecha < '" + FECHAMAX.ToString("yyyy-MM-dd HH:mm:ss") + "'";
            gds_Inventario.ActivateDataConnection(false);
            if (gds_Inventario.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                if (!gds_Inventario.DatabaseTable.BindingSource.TheDataTable.Rows[0].IsNull(0))
                {
                    decimal? thesum = gds_Inventario.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<decimal?>(0);
                    if (thesum != null)
                        sumtempo = sumtempo + (decimal)thesum;
                }
            }
            gds_Inventario.CloseDataConnection();
            gds_Inventario.Destroy();
            gds_Inventario = null;

            gds_Inventario = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_Inventario.ConnectionId = ConnectionId;
            gds_Inventario.Query = "SELECT convert(numeric(18,3), sum(Unidades)) FROM td_StocksMovimientos where Articulo = '" + gsCore.Normalize(articulo) + "' and Clase = 'TK' and Fecha >= '" + lastdate.ToString("yyyy-MM-dd HH:mm:ss") + "' and Fecha < '" + FECHAMAX.ToString("yyyy-MM-dd HH:mm:ss") + "'";
            gds_Inventario.ActivateDataConnection(false);
            if (gds_Inventario.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                if (!gds_Inventario.DatabaseTable.BindingSource.TheDataTable.Rows[0].IsNull(0))
                {
                    decimal? thesum = gds_Inventario.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<decimal?>(0);
                    if (thesum != null)
                        sumtempo = sumtempo - (decimal)thesum;
                }
            }
            #endregion close connection
            gds_Inventario.CloseDataConnection();
            gds_Inventario.Destroy();
            gds_Inventario = null;

            return sumtempo;
        }




        /// <summary>
        /// Check if an article belongs to a supplier
        /// </summary>
        /// <param name="articulo">Articulo.</param>
        /// <param name="proveedor">Proveedor.</param>
        /// <returns>True / False</returns>
        public static bool IsArticuloOnProveedor(string articulo, string proveedor)
        {
            // Empty or null codes answer false without a query.
            if (articulo == "" || articulo == null || proveedor == "" || proveedor == null)
            {
                return false;
            }
            
            DataRow codigoproveedor = GetProveedorByCodigo(proveedor);

            if (codigoproveedor != null)
            {
                // An article counts as the supplier's when the supplier's tarifa gives it a
                // non-zero price. A zero price makes it not the supplier's.
                string codigarifa = codigoproveedor.Field<string>("Tarifa");
                decimal importe = GetImporteArticulo(codigarifa, articulo, "PC");
                if (importe == new decimal(0))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        ///<summary>
        /// Get as row collection of articles childrens of the given codigo
        /// </summary>
        /// <param name="articulo">Article code.</param>
        /// <returns>DataRowCollection</returns>
        public static DataRowCollection GetArticuloChildrens(string articulo)
        {
            // Matches articles whose PerteneceA is the given code. With no matches the result is
            // null, not an empty collection.
            gsGenericDataSource gds_Query_ = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_Query_.ConnectionId = "main";
            gds_Query_.Query = "SELECT * FROM tm_Articulos where PerteneceA = '" + gsCore.Normalize(articulo) + "'";
            gds_Query_.ActivateDataConnection(false);

            DataRowCollection rc = null;
            if (gds_Query_.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                rc = gds_Query_.DatabaseTable.BindingSource.TheDataTable.Rows;
            }

            gds_Query_.CloseDataConnection();
            gds_Query_.Destroy();
            gds_Query_ = null;
            return rc;
        }

    }
}
