/* Image catalogue (.\Databases\sg_catalog.sdf, connection "catalog"): image categories and images, read by the
   DM_CATALOG_ domains and added to by cCore. It keeps no version row. The resource MASTERCATALOG is this same
   file, run batch by batch on a central SQL Server (see sg_v2.sql). */
CREATE TABLE categorias (categoria nvarchar(60) NOT NULL, CONSTRAINT PK_categorias PRIMARY KEY (categoria));
GO
CREATE TABLE imagenes (categoria nvarchar(60), nombre nvarchar(60) NOT NULL, imagen image, CONSTRAINT PK_imagenes PRIMARY KEY (nombre));
GO
