-- Languages database (.\Languages\sg_languages.sdf), as the program reads it: the build makes the file from this
-- script with the sqlite3 tool. Languages and Help hold the translated texts and help texts that gsLanguaje seeks
-- through the indexes PK_Languages and PK_Help on (LanguageID, Ref); texts missing there are added under language 0
-- by the program itself. Idiomas lists the languages of the language screen (pIdioma) and of DM_IDIOMAS, in the
-- order of gsLanguaje's LanguajeID.
CREATE TABLE Languages (LanguageID int NOT NULL, Ref nvarchar(4000) NOT NULL, Translated nvarchar(4000));
CREATE UNIQUE INDEX PK_Languages ON Languages (LanguageID, Ref);
CREATE TABLE Help (LanguageID int NOT NULL, Ref nvarchar(4000) NOT NULL, Translated ntext);
CREATE UNIQUE INDEX PK_Help ON Help (LanguageID, Ref);
CREATE TABLE Idiomas (LanguageId int NOT NULL PRIMARY KEY, Name nvarchar(60), Status nchar(1), "Order" int, Image image);
INSERT INTO Idiomas (LanguageId, Name, Status, "Order") VALUES (0, 'Español', 'A', 0);
INSERT INTO Idiomas (LanguageId, Name, Status, "Order") VALUES (1, 'Català', 'A', 1);
INSERT INTO Idiomas (LanguageId, Name, Status, "Order") VALUES (2, 'Galego', 'A', 2);
INSERT INTO Idiomas (LanguageId, Name, Status, "Order") VALUES (3, 'Euskara', 'A', 3);
INSERT INTO Idiomas (LanguageId, Name, Status, "Order") VALUES (4, 'English', 'A', 4);
INSERT INTO Idiomas (LanguageId, Name, Status, "Order") VALUES (5, 'Francaise', 'A', 5);
INSERT INTO Idiomas (LanguageId, Name, Status, "Order") VALUES (6, 'Deuch', 'A', 6);
INSERT INTO Idiomas (LanguageId, Name, Status, "Order") VALUES (7, 'Italiano', 'A', 7);
INSERT INTO Idiomas (LanguageId, Name, Status, "Order") VALUES (8, 'Portugues', 'A', 8);
