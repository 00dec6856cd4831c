/* Main database (.\Databases\sg_v2.sdf, connections "main" and "local"): the tables, columns and keys that
   the program reads and writes, at cTargetDatabaseVersion.DesiredDatabaseVersion. The build makes the .sdf from
   this script with sqlite3; the resource MASTERV2 is this same file, run batch by batch (one per GO line) on a
   central SQL Server, so the script keeps to SQL both accept and has no line comments. The rows are those the
   program needs at first start: the version, the ADMIN user (initial password 1234, which cCambiarPasswordAdmin
   changes) and the company row that the company data page edits. cUserPermissions.CheckPermissionTable fills the
   permissions itself. */
CREATE TABLE _DBVERSION (Version nvarchar(20));
GO
INSERT INTO _DBVERSION (Version) VALUES ('2.5.302');
GO
CREATE TABLE t0_Configuracion (Clase nvarchar(20) NOT NULL, Codigo nvarchar(50) NOT NULL, Valor nvarchar(4000), CONSTRAINT PK_t0_Configuracion PRIMARY KEY (Clase, Codigo));
GO
CREATE TABLE t0_Empresa (NombreComercial nvarchar(60), NombreFiscal nvarchar(60), NIF nvarchar(20) NOT NULL, Direccion nvarchar(60), Poblacion nvarchar(60), CPostal nvarchar(10), Provincia nvarchar(30), Telefono nvarchar(30), Fax nvarchar(30), Imagen image, PIE1 nvarchar(40), PIE2 nvarchar(40), PIE3 nvarchar(40), CONSTRAINT PK_t0_Empresa PRIMARY KEY (NIF));
GO
INSERT INTO t0_Empresa (NIF) VALUES ('');
GO
CREATE TABLE t0_Dispositivos (device_kind nvarchar(20) NOT NULL, device_kind_codigo nvarchar(20), device_codigo nvarchar(50), device_port nvarchar(20), device_speed int, device_parity int, device_bits int, device_stopbits int, CONSTRAINT PK_t0_Dispositivos PRIMARY KEY (device_kind));
GO
CREATE TABLE t0_Diferenciaciones (Codigo nvarchar(20) NOT NULL, Nombre nvarchar(60), PosCodigo int, PosCodBarra int, CONSTRAINT PK_t0_Diferenciaciones PRIMARY KEY (Codigo));
GO
CREATE TABLE t0_DiferenciacionesValores (Codigo_Diferenciacion nvarchar(20) NOT NULL, Codigo nvarchar(20) NOT NULL, Nombre nvarchar(60), Extender_Articulo nvarchar(2), Extender_CodBarras nvarchar(2), CONSTRAINT PK_t0_DiferenciacionesValores PRIMARY KEY (Codigo_Diferenciacion, Codigo));
GO
CREATE TABLE t0_Modificadores (Codigo nvarchar(20) NOT NULL, Nombre nvarchar(60), CONSTRAINT PK_t0_Modificadores PRIMARY KEY (Codigo));
GO
CREATE TABLE t0_ModificadoresValores (Codigo_Modificador nvarchar(20) NOT NULL, Codigo nvarchar(20) NOT NULL, Nombre nvarchar(60), CONSTRAINT PK_t0_ModificadoresValores PRIMARY KEY (Codigo_Modificador, Codigo));
GO
CREATE TABLE t0_Packs (Codigo nvarchar(20) NOT NULL, Nombre nvarchar(60), CONSTRAINT PK_t0_Packs PRIMARY KEY (Codigo));
GO
CREATE TABLE t0_PacksValores (Codigo_Pack nvarchar(20) NOT NULL, Codigo nvarchar(20) NOT NULL, Nombre nvarchar(60), Orden int, CONSTRAINT PK_t0_PacksValores PRIMARY KEY (Codigo_Pack, Codigo));
GO
CREATE TABLE t0_Propiedades (Codigo nvarchar(20) NOT NULL, Nombre nvarchar(60), CONSTRAINT PK_t0_Propiedades PRIMARY KEY (Codigo));
GO
CREATE TABLE t0_PropiedadesValores (Codigo_Propiedad nvarchar(20) NOT NULL, Codigo nvarchar(20) NOT NULL, Nombre nvarchar(60), CONSTRAINT PK_t0_PropiedadesValores PRIMARY KEY (Codigo_Propiedad, Codigo));
GO
CREATE TABLE tm_ArticulosDiferenciaciones (Codigo_Articulo nvarchar(20) NOT NULL, Codigo_Diferenciacion nvarchar(20) NOT NULL, Valor_Diferenciacion nvarchar(20), CONSTRAINT PK_tm_ArticulosDiferenciaciones PRIMARY KEY (Codigo_Articulo, Codigo_Diferenciacion));
GO
CREATE TABLE tm_ArticulosModificadores (Codigo_Articulo nvarchar(20) NOT NULL, Codigo_Modificador nvarchar(20) NOT NULL, CONSTRAINT PK_tm_ArticulosModificadores PRIMARY KEY (Codigo_Articulo, Codigo_Modificador));
GO
CREATE TABLE tm_ArticulosPacks (Codigo_Articulo nvarchar(20) NOT NULL, Codigo_Pack nvarchar(20) NOT NULL, Grupo nvarchar(20), CONSTRAINT PK_tm_ArticulosPacks PRIMARY KEY (Codigo_Articulo, Codigo_Pack));
GO
CREATE TABLE tm_ArticulosPad (Codigo nvarchar(20) NOT NULL, Imagen image, Info ntext, CONSTRAINT PK_tm_ArticulosPad PRIMARY KEY (Codigo));
GO
CREATE TABLE tm_ArticulosPropiedades (Codigo_Articulo nvarchar(20) NOT NULL, Codigo_Propiedad nvarchar(20) NOT NULL, Valor_Propiedad nvarchar(20), CONSTRAINT PK_tm_ArticulosPropiedades PRIMARY KEY (Codigo_Articulo, Codigo_Propiedad));
GO
CREATE TABLE tm_ArticulosSuplementos (Codigo_Articulo nvarchar(20) NOT NULL, Codigo_Suplemento nvarchar(20) NOT NULL, CONSTRAINT PK_tm_ArticulosSuplementos PRIMARY KEY (Codigo_Articulo, Codigo_Suplemento));
GO
CREATE TABLE tm_Clientes (Codigo nvarchar(20) NOT NULL, Nombre nvarchar(60), Direccion nvarchar(60), Poblacion nvarchar(60), CPostal nvarchar(60), Provincia nvarchar(60), Telefono nvarchar(60), NIF nvarchar(60), Email nvarchar(60), Descuento nvarchar(20), Estado nvarchar(1), Tarifa nvarchar(20), Recargo nvarchar(1), CodigoTarjeta nvarchar(50), Observaciones ntext, CONSTRAINT PK_tm_Clientes PRIMARY KEY (Codigo));
GO
CREATE TABLE tm_Descuentos (Codigo nvarchar(20) NOT NULL, Nombre nvarchar(60), Tipo nvarchar(1), Porcentaje numeric(18,4), Importe numeric(18,4), CONSTRAINT PK_tm_Descuentos PRIMARY KEY (Codigo));
GO
CREATE TABLE tm_Divisas (Codigo nvarchar(20) NOT NULL, Nombre nvarchar(60), Conversion numeric(18,4), Simbolo nvarchar(10), Estado nvarchar(1), Imagen image, CONSTRAINT PK_tm_Divisas PRIMARY KEY (Codigo));
GO
CREATE TABLE tm_GruposProduccion (Codigo nvarchar(20) NOT NULL, Nombre nvarchar(60), Impresora1 nvarchar(1), Impresora2 nvarchar(1), Impresora3 nvarchar(1), Impresora4 nvarchar(1), Impresora5 nvarchar(1), Impresora6 nvarchar(1), CONSTRAINT PK_tm_GruposProduccion PRIMARY KEY (Codigo));
GO
CREATE TABLE tm_Proveedores (Codigo nvarchar(20) NOT NULL, Nombre nvarchar(60), Direccion nvarchar(60), Poblacion nvarchar(60), CPostal nvarchar(60), Provincia nvarchar(60), Telefono nvarchar(60), NIF nvarchar(60), Email nvarchar(60), Descuento nvarchar(20), Tarifa nvarchar(20), Estado nvarchar(1), CONSTRAINT PK_tm_Proveedores PRIMARY KEY (Codigo));
GO
CREATE TABLE tm_Zonas (Codigo nvarchar(20) NOT NULL, Nombre nvarchar(60), Tarifa nvarchar(20), CONSTRAINT PK_tm_Zonas PRIMARY KEY (Codigo));
GO
CREATE TABLE tm_PuestosConsumo (Zona_Codigo nvarchar(20) NOT NULL, Codigo nvarchar(20) NOT NULL, Nombre nvarchar(60), Tipo nvarchar(3), NumComensales numeric(18,0), Agrupable nvarchar(1), Imagen image, Codigo_Grafico nvarchar(60), XPOS numeric(18,4), YPOS numeric(18,4), WIDTH numeric(18,4), HEIGHT numeric(18,4), CONSTRAINT PK_tm_PuestosConsumo PRIMARY KEY (Zona_Codigo, Codigo));
GO
CREATE TABLE tm_Tarifas (Codigo nvarchar(20) NOT NULL, Nombre nvarchar(60), Estado nvarchar(1), Tipo nvarchar(1), Impuesto nvarchar(1), CONSTRAINT PK_tm_Tarifas PRIMARY KEY (Codigo));
GO
CREATE TABLE tm_TarifasArticulos (Codigo_Tarifa nvarchar(20) NOT NULL, Codigo_Articulo nvarchar(20) NOT NULL, Importe numeric(18,4), CONSTRAINT PK_tm_TarifasArticulos PRIMARY KEY (Codigo_Tarifa, Codigo_Articulo));
GO
CREATE TABLE ts_Usuarios (Codigo nvarchar(20) NOT NULL, Nombre nvarchar(60), Direccion nvarchar(60), Poblacion nvarchar(60), CPostal nvarchar(5), Provincia nvarchar(30), Telefono nvarchar(20), Password nvarchar(100), Estado nvarchar(1), TipoAcceso nvarchar(1), Imagen image, CodigoTarjeta nvarchar(50), CONSTRAINT PK_ts_Usuarios PRIMARY KEY (Codigo));
GO
INSERT INTO ts_Usuarios (Codigo, Nombre, Password, Estado, TipoAcceso) VALUES ('ADMIN', 'ADMIN', '1234', 'A', 'N');
GO
CREATE TABLE ts_Permisos (Codigo nvarchar(20) NOT NULL, Nombre nvarchar(60), CONSTRAINT PK_ts_Permisos PRIMARY KEY (Codigo));
GO
CREATE TABLE ts_PermisosUsuario (Codigo_Usuario nvarchar(20) NOT NULL, Codigo_Permiso nvarchar(20) NOT NULL, Estado nvarchar(1), CONSTRAINT PK_ts_PermisosUsuario PRIMARY KEY (Codigo_Usuario, Codigo_Permiso));
GO
CREATE TABLE tm_Articulos (Codigo nvarchar(20) NOT NULL, Nombre nvarchar(60), Familia nvarchar(20), CodBarras nvarchar(20), Estado nvarchar(1), PrecioLibre nvarchar(1), Tipo nvarchar(1), Orden int, Imagen image, IVA nvarchar(20), IVA2 nvarchar(20), HasChildren nvarchar(20), Balanza nvarchar(1), Color int, StMax numeric(18,4), StMin numeric(18,4), GrupoProd nvarchar(20), TipoPack nvarchar(20), ControlaStock nvarchar(1), Devolucion nvarchar(1), FuerzaModificadores nvarchar(1), FuerzaSuplementos nvarchar(1), Visible nvarchar(1), PerteneceA nvarchar(20), Favorito nvarchar(1), UVendidas numeric(18,4), CONSTRAINT PK_tm_Articulos PRIMARY KEY (Codigo));
GO
CREATE TABLE tm_Familias (Codigo nvarchar(20) NOT NULL, Nombre nvarchar(60), Visible nvarchar(1), Orden int, Imagen image, Color int, CONSTRAINT PK_tm_Familias PRIMARY KEY (Codigo));
GO
CREATE TABLE tm_Impuestos (Codigo nvarchar(20) NOT NULL, Nombre nvarchar(60), PorImpuesto numeric(18,4), PorRecargo numeric(18,4), PorFicheRepas numeric(18,4), CONSTRAINT PK_tm_Impuestos PRIMARY KEY (Codigo));
GO
CREATE TABLE tm_MediosPago (Codigo nvarchar(20) NOT NULL, Nombre nvarchar(60), Tipo nvarchar(1), Estado nvarchar(1), Imagen image, Valor numeric(18,4), CONSTRAINT PK_tm_MediosPago PRIMARY KEY (Codigo));
GO
CREATE TABLE td_CabecerasTicket (Caja nvarchar(20) NOT NULL, Codigo numeric(18,0) NOT NULL, CodigoFiscal numeric(18,0), FechaCreacion datetime, FechaCobro datetime, FechaModificacion datetime, UsuarioCreacion nvarchar(20), UsuarioCobro nvarchar(20), Importe numeric(18,4), Bruto numeric(18,4), Descuento numeric(18,4), BaseImponible numeric(18,4), Impuestos numeric(18,4), Tarifa nvarchar(20), Cliente nvarchar(20), Zona nvarchar(20), Puesto nvarchar(20), Estado nvarchar(1), Tipo nvarchar(1), CajaAbono nvarchar(20), CodigoAbono numeric(18,0), Impresiones numeric(18,0), Comensales int, CajaFiscal nvarchar(20), NombreParking nvarchar(60), CodigoCocina numeric(18,0), Owner nvarchar(60), CONSTRAINT PK_td_CabecerasTicket PRIMARY KEY (Caja, Codigo));
GO
CREATE TABLE td_LineasTicket (CodigoCaja nvarchar(20) NOT NULL, CodigoTicket numeric(18,0) NOT NULL, Linea numeric(18,0) NOT NULL, FechaCreacion datetime, UsuarioCreacion nvarchar(20), Articulo nvarchar(20), Nombre nvarchar(60), Unidades numeric(18,4), ImporteUnitario numeric(18,4), ImporteTotal numeric(18,4), PorcentajeDescuento numeric(18,4), Impuesto nvarchar(20), PorcentajeIVA numeric(18,4), PorcentajeRECARGO numeric(18,4), Tarifa nvarchar(20), Invitacion nvarchar(1), Estado nvarchar(1), Tipo nvarchar(1), PerteneceA numeric(18,0), TipoPack nvarchar(20), GrupoPack nvarchar(20), UnidadesCocina numeric(18,4), TextoCocina nvarchar(255), CONSTRAINT PK_td_LineasTicket PRIMARY KEY (CodigoCaja, CodigoTicket, Linea));
GO
CREATE TABLE td_LineasTicketModificadores (CodigoCaja nvarchar(20) NOT NULL, CodigoTicket numeric(18,0) NOT NULL, CodigoLinea numeric(18,0) NOT NULL, Modificador nvarchar(20) NOT NULL, ModificadorValor nvarchar(20) NOT NULL, CONSTRAINT PK_td_LineasTicketModificadores PRIMARY KEY (CodigoCaja, CodigoTicket, CodigoLinea, Modificador, ModificadorValor));
GO
CREATE TABLE td_ImpuestosTicket (CodigoCaja nvarchar(20) NOT NULL, CodigoTicket numeric(18,0) NOT NULL, LineaImpuesto numeric(18,0) NOT NULL, Impuesto nvarchar(20), BaseCalculo numeric(18,4), ImporteCuota numeric(18,4), ImporteRecargo numeric(18,4), CONSTRAINT PK_td_ImpuestosTicket PRIMARY KEY (CodigoCaja, CodigoTicket, LineaImpuesto));
GO
CREATE TABLE td_DescuentosTicket (CodigoCaja nvarchar(20) NOT NULL, CodigoTicket numeric(18,0) NOT NULL, LineaDescuento numeric(18,0) NOT NULL, Descuento nvarchar(20), Tipo nvarchar(1), [Percent] numeric(18,4), Importe numeric(18,4), CONSTRAINT PK_td_DescuentosTicket PRIMARY KEY (CodigoCaja, CodigoTicket, LineaDescuento));
GO
CREATE TABLE td_CobrosTicket (CodigoCaja nvarchar(20) NOT NULL, CodigoTicket numeric(18,0) NOT NULL, LineaCobro numeric(18,0) NOT NULL, FechaCreacion datetime, UsuarioCreacion nvarchar(20), MedioPago nvarchar(20), Divisa nvarchar(20), Importe numeric(18,4), ImporteDivisa numeric(18,4), TotalRecibido numeric(18,4), Estado nvarchar(1), CajaCobro nvarchar(20), CajaParte nvarchar(20), CodigoParte numeric(18,0), Vale nvarchar(50), CONSTRAINT PK_td_CobrosTicket PRIMARY KEY (CodigoCaja, CodigoTicket, LineaCobro));
GO
CREATE TABLE td_CabecerasDocumento (Clase nvarchar(2) NOT NULL, Codigo numeric(18,0) NOT NULL, CodigoFiscal numeric(18,0), FechaCreacion datetime, UsuarioCreacion nvarchar(20), Importe numeric(18,4), Bruto numeric(18,4), Descuento numeric(18,4), BaseImponible numeric(18,4), Impuestos numeric(18,4), Tarifa nvarchar(20), Analitica nvarchar(20), Estado nvarchar(1), CONSTRAINT PK_td_CabecerasDocumento PRIMARY KEY (Clase, Codigo));
GO
CREATE TABLE td_LineasDocumento (CodigoClase nvarchar(2) NOT NULL, CodigoDocumento numeric(18,0) NOT NULL, Linea numeric(18,0) NOT NULL, FechaCreacion datetime, UsuarioCreacion nvarchar(20), Articulo nvarchar(20), Nombre nvarchar(60), Unidades numeric(18,4), ImporteUnitario numeric(18,4), ImporteTotal numeric(18,4), PorcentajeDescuento numeric(18,4), Impuesto nvarchar(20), PorcentajeIVA numeric(18,4), PorcentajeRECARGO numeric(18,4), Tarifa nvarchar(20), Estado nvarchar(1), CONSTRAINT PK_td_LineasDocumento PRIMARY KEY (CodigoClase, CodigoDocumento, Linea));
GO
CREATE TABLE td_ImpuestosDocumento (CodigoClase nvarchar(2) NOT NULL, CodigoDocumento numeric(18,0) NOT NULL, LineaImpuesto numeric(18,0) NOT NULL, Impuesto nvarchar(20), BaseCalculo numeric(18,4), ImporteCuota numeric(18,4), ImporteRecargo numeric(18,4), CONSTRAINT PK_td_ImpuestosDocumento PRIMARY KEY (CodigoClase, CodigoDocumento, LineaImpuesto));
GO
CREATE TABLE td_DescuentosDocumento (CodigoClase nvarchar(2) NOT NULL, CodigoDocumento numeric(18,0) NOT NULL, LineaDescuento numeric(18,0) NOT NULL, Descuento nvarchar(20), Tipo nvarchar(1), [Percent] numeric(18,4), Importe numeric(18,4), CONSTRAINT PK_td_DescuentosDocumento PRIMARY KEY (CodigoClase, CodigoDocumento, LineaDescuento));
GO
CREATE TABLE td_CabecerasParte (Caja nvarchar(20) NOT NULL, Codigo numeric(18,0) NOT NULL, FechaApertura datetime, FechaCierre datetime, UsuarioCierre nvarchar(20), Estado nvarchar(1), CONSTRAINT PK_td_CabecerasParte PRIMARY KEY (Caja, Codigo));
GO
CREATE TABLE td_LineasParte (CodigoCaja nvarchar(20) NOT NULL, CodigoParte numeric(18,0) NOT NULL, Linea numeric(18,0) NOT NULL, FechaCreacion datetime, UsuarioCreacion nvarchar(20), Tipo nvarchar(1), Nombre nvarchar(60), ImporteTotal numeric(18,4), Estado nvarchar(1), Analitica nvarchar(20), MedioPago nvarchar(20), CONSTRAINT PK_td_LineasParte PRIMARY KEY (CodigoCaja, CodigoParte, Linea));
GO
CREATE TABLE td_MediosParte (CodigoCaja nvarchar(20) NOT NULL, CodigoParte numeric(18,0) NOT NULL, Linea numeric(18,0) NOT NULL, MedioPago nvarchar(20), Divisa nvarchar(20), Importe numeric(18,4), ImporteDivisa numeric(18,4), Estado nvarchar(1), CONSTRAINT PK_td_MediosParte PRIMARY KEY (CodigoCaja, CodigoParte, Linea));
GO
CREATE TABLE td_Stocks (Articulo nvarchar(20) NOT NULL, Unidades numeric(18,4), CONSTRAINT PK_td_Stocks PRIMARY KEY (Articulo));
GO
CREATE TABLE td_StocksMovimientos (Clase nvarchar(2) NOT NULL, Caja nvarchar(20) NOT NULL, NumeroDocumento numeric(18,0) NOT NULL, Articulo nvarchar(20) NOT NULL, Fecha datetime, Unidades numeric(18,4), CONSTRAINT PK_td_StocksMovimientos PRIMARY KEY (Clase, Caja, NumeroDocumento, Articulo));
GO
