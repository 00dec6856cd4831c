-- Test database for DataTests: the configuration table behind gsConfigData and one master table.
CREATE TABLE t0_Configuracion (Clase nvarchar(10) NOT NULL, Codigo nvarchar(50) NOT NULL, Valor nvarchar(255), PRIMARY KEY (Clase, Codigo));
CREATE TABLE tm_Familias (Codigo nvarchar(10) NOT NULL PRIMARY KEY, Nombre nvarchar(50) NOT NULL, Orden int, Margen numeric(18,2));
INSERT INTO tm_Familias VALUES ('01', 'Bebidas', 1, 10.5);
INSERT INTO tm_Familias VALUES ('02', 'Postres', 2, NULL);
