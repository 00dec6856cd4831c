/* Global catalogues (.\Databases\sg_global.sdf, connection "glo"): the place shapes of gsPuestosData, the regions
   of cRegiones and cCore, and the machine models of cModelos. */
CREATE TABLE CatalogoPuestos (Codigo nvarchar(20) NOT NULL, Nombre nvarchar(60), IsDecorator nvarchar(1), Clientes numeric(18,0), Width numeric(18,4), Height numeric(18,4), Imagen ntext, CONSTRAINT PK_CatalogoPuestos PRIMARY KEY (Codigo));
GO
CREATE TABLE CatalogoRegiones (Codigo nvarchar(20) NOT NULL, Nombre nvarchar(60), Orden numeric(18,0), Imagen image, Estado nvarchar(1), Idioma int, CONSTRAINT PK_CatalogoRegiones PRIMARY KEY (Codigo));
GO
CREATE TABLE CatalogoModelos (Codigo nvarchar(20) NOT NULL, Nombre nvarchar(60), Orden numeric(18,0), Imagen image, Estado nvarchar(1), CONSTRAINT PK_CatalogoModelos PRIMARY KEY (Codigo));
GO
