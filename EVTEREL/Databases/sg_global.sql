/* Global catalogues (.\Databases\sg_global.sdf, connection "glo"): the place shapes of gsPuestosData, the regions
   of cRegiones and cCore, and the machine models of cModelos. */
CREATE TABLE CatalogoPuestos (Codigo nvarchar(20) NOT NULL, Nombre nvarchar(60), IsDecorator nvarchar(1), Clientes numeric(18,0), Width numeric(18,4), Height numeric(18,4), Imagen ntext, CONSTRAINT PK_CatalogoPuestos PRIMARY KEY (Codigo));
GO
CREATE TABLE CatalogoRegiones (Codigo nvarchar(20) NOT NULL, Nombre nvarchar(60), Orden numeric(18,0), Imagen image, Estado nvarchar(1), Idioma int, CONSTRAINT PK_CatalogoRegiones PRIMARY KEY (Codigo));
GO
CREATE TABLE CatalogoModelos (Codigo nvarchar(20) NOT NULL, Nombre nvarchar(60), Orden numeric(18,0), Imagen image, Estado nvarchar(1), CONSTRAINT PK_CatalogoModelos PRIMARY KEY (Codigo));
GO
/* The shapes offered by the floor-plan designer (a table for diners, or a decorator 'S'), each drawn as XAML whose
   root is a Viewbox (gsWindowCardPuestos sizes a zone's tables as MESA.01); the regions that the code tells apart (1 Spain, 4 France), each with its ticket language
   (Idiomas of sg_languages); the business models (1 restaurant, which prints diners on the ticket, 2 shop). */
INSERT INTO CatalogoPuestos (Codigo, Nombre, IsDecorator, Clientes, Width, Height, Imagen) VALUES
('MESA.01', 'Mesa cuadrada', 'N', 4, 100, 100, '<Viewbox xmlns="http://schemas.microsoft.com/winfx/2006/xaml/presentation"><Canvas Width="100" Height="100"><Rectangle Canvas.Left="10" Canvas.Top="10" Width="80" Height="80" Fill="BurlyWood" Stroke="SaddleBrown" StrokeThickness="3"/></Canvas></Viewbox>'),
('MESA.02', 'Mesa redonda', 'N', 4, 100, 100, '<Viewbox xmlns="http://schemas.microsoft.com/winfx/2006/xaml/presentation"><Canvas Width="100" Height="100"><Ellipse Canvas.Left="10" Canvas.Top="10" Width="80" Height="80" Fill="BurlyWood" Stroke="SaddleBrown" StrokeThickness="3"/></Canvas></Viewbox>'),
('PLANTA.01', 'Planta', 'S', 0, 50, 50, '<Viewbox xmlns="http://schemas.microsoft.com/winfx/2006/xaml/presentation"><Canvas Width="50" Height="50"><Ellipse Canvas.Left="5" Canvas.Top="5" Width="40" Height="40" Fill="ForestGreen" Stroke="DarkGreen" StrokeThickness="2"/></Canvas></Viewbox>');
GO
INSERT INTO CatalogoRegiones (Codigo, Nombre, Orden, Estado, Idioma) VALUES ('1', 'España', 1, 'A', 0), ('4', 'Francia', 2, 'A', 5);
GO
INSERT INTO CatalogoModelos (Codigo, Nombre, Orden, Estado) VALUES ('1', 'Restaurante', 1, 'A'), ('2', 'Tienda', 2, 'A');
GO
