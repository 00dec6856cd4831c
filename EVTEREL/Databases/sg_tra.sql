/* Training database (.\Databases\sg_tra.sdf, connection "training"): the sales, documents, till sessions and
   stock of training users, plus the four master tables that the training copies of the listings join; the
   resource MASTERTRA is this same file, run batch by batch on a central SQL Server (see sg_v2.sql). */
CREATE TABLE _DBVERSION (Version nvarchar(20));
GO
INSERT INTO _DBVERSION (Version) VALUES ('2.5.302');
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
CREATE TABLE td_LineasDocumento (CodigoClase nvarchar(2) NOT NULL, CodigoDocumento numeric(18,0) NOT NULL, Linea numeric(18,0) NOT NULL, FechaCreacion datetime, UsuarioCreacion nvarchar(20), Articulo nvarchar(20), Nombre nvarchar(60), Unidades numeric(18,4), ImporteUnitario numeric(18,4), ImporteTotal numeric(18,4), PorcentajeDescuento numeric(18,4), Impuesto nvarchar(20), PorcentajeIVA numeric(18,4), PorcentajeRECARGO numeric(18,4), Tarifa nvarchar(20), Estado nvarchar(1), PerteneceA nvarchar(20), CONSTRAINT PK_td_LineasDocumento PRIMARY KEY (CodigoClase, CodigoDocumento, Linea));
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
