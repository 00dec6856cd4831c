/* Region 1 (Spain): .\Repository\sg_region_1.sdf, opened by cRegiones when this region is chosen, which then
   replaces the taxes, payment means and currencies of the main database with these rows (names of payment means
   and currencies are translated from Spanish as they are copied). */
CREATE TABLE tm_Impuestos (Codigo nvarchar(20) NOT NULL, Nombre nvarchar(60), PorImpuesto numeric(18,4), PorRecargo numeric(18,4), PorFicheRepas numeric(18,4), CONSTRAINT PK_tm_Impuestos PRIMARY KEY (Codigo));
GO
CREATE TABLE tm_MediosPago (Codigo nvarchar(20) NOT NULL, Nombre nvarchar(60), Imagen image, Estado nvarchar(1), Tipo nvarchar(1), CONSTRAINT PK_tm_MediosPago PRIMARY KEY (Codigo));
GO
CREATE TABLE tm_Divisas (Codigo nvarchar(20) NOT NULL, Nombre nvarchar(60), Imagen image, Estado nvarchar(1), Simbolo nvarchar(10), Conversion numeric(18,4), CONSTRAINT PK_tm_Divisas PRIMARY KEY (Codigo));
GO
INSERT INTO tm_Impuestos (Codigo, Nombre, PorImpuesto, PorRecargo, PorFicheRepas) VALUES ('1', 'IVA 21%', 21, 0, NULL), ('2', 'IVA 10%', 10, 0, NULL), ('3', 'IVA 4%', 4, 0, NULL);
GO
INSERT INTO tm_MediosPago (Codigo, Nombre, Estado, Tipo) VALUES ('1', 'Efectivo', 'A', 'C'), ('2', 'Tarjeta', 'A', 'T');
GO
INSERT INTO tm_Divisas (Codigo, Nombre, Estado, Simbolo, Conversion) VALUES ('1', 'Euro', 'A', '€', 1);
GO
