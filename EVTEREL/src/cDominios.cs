/*
 * Builds the program's lookup domains once at start-up and registers each in the shared
 * gsCommonDomains.DomainCollection. Initialize is the only public entry. It calls one private
 * builder per domain. Each builder creates a gsDataDomain, sets its id, alignment, value kind,
 * domain kind and field size, configures its Domain_Lookup, and adds it to the collection as its
 * last step. Two shapes recur: static lists filled with CreateValue and read through the columns
 * Key and Value, and database lookups that name a connection, a query and the result columns for
 * key and display. The only outside value read is cCore._Version, used while the article-type list
 * is built.
 */
using System.Linq;
using pellaVo.Abstract;
using pellaVo.Persistence;
using System.Windows.Forms;

namespace EVTEREL
{
// aqui se van a definir todos los dominios a nivel de arranque de programa, por lo tanto 
// estarán disponibles en el scope del programa y podremos acceder a cada uno de ellos..

// Filosofía de los Dominios:
// Los dominios se definen con los campos de origen del lookup.
    public static class cDominios
    {
        /// <summary>
        /// Runs every builder once, in the order written, so the domains enter DomainCollection in
        /// that order. No step checks whether a domain with the same Domain_Id is already present,
        /// so the effect of a second call depends on how DomainCollection.Add treats a repeat.
        /// DM_TIPO_ARTICULO reads cCore._Version while it is built. That value must therefore be
        /// set before this method runs, and changing it afterwards does not rebuild that list.
        /// </summary>
        public static void Initialize()
        {
            // The language list is built first. It reads its own languages connection and is the
            // only database-backed domain in this file that also sets MustBeTranstated.
            Create_Domain_Idiomas();

            // From here down to the tax lookup come the selection domains. They mix static lists
            // with queries over the main, catalog and training connections.
            Create_Domain_Impresoras_Cocina();
            Create_Domain_GruposProduccion();
            Create_Domain_Familias();
            Create_Domain_Orden_Familias();
            Create_Domain_Orden_Articulos();
            Create_Domain_Usuarios_Tipo_Acceso();
            Create_Domain_Articulos_Tipo();
            Create_Domain_Visible();
            Create_Domain_FamiliaVisible();
            Create_Domain_Articulos_Balanza();
            Create_Domain_Catalog_Categorias();
            Create_Domain_Catalog_Imagenes();
            Create_Domain_Permisos();
            Create_Domain_Tipo_Descuentos();
            Create_Domain_Descuentos();
            Create_Domain_Tipo_Pago();
            Create_Domain_Tipo_Puesto();
            Create_Domain_Zonas();
            Create_Domain_Agrupable();
            Create_Domain_Articulos();
            Create_Domain_Articulos_Familias();
            Create_Domain_Tarifas();
            Create_Domain_Tipo_Ticket();
            Create_Domain_MediosPago();
            Create_Domain_Tarifas_Venta();
            Create_Domain_Tarifas_Compra();
            Create_Domain_Descripcion_Grupos();
            Create_Domain_Descripcion_Lineas_Partes();
            Create_Domain_Descripcion_Lineas_Partes_Training();
            Create_Domain_Propiedades();
            Create_Domain_PropiedadesValores();
            Create_Domain_Modificadores();
            Create_Domain_Packs();
            Create_Domain_Diferenciaciones();
            Create_Domain_Divisas();
			Create_Domain_PrecioLibre();
            Create_Domain_TipoTarifa();
            Create_Domain_Recargo();
            Create_Domain_Impuestos();

            // The second block adds the name lookups, the per-article stock totals, the parts and
            // document states, the NEXT_ code queries, the six per-printer lists and the remaining
            // S/N flag lists.
            Create_Domain_Nombre_Clientes();
            Create_Domain_Nombre_Proveedores();
            Create_Domain_Nombre_Familias();
            Create_Domain_Nombre_Usuarios();
            Create_Domain_Estado_Partes();
            Create_Domain_Tipo_Lineas_Partes();
            Create_Domain_EstadoDocumento();
            Create_Domain_Stock_Articulo_Normal();
            Create_Domain_Stock_Articulo_Training();
            Create_Domain_Next_Cliente();
            Create_Domain_Next_Proveedor();
            Create_Domain_Next_Tarifa();
            Create_Domain_Next_Zona();
            Create_Domain_Next_Descuento();
            Create_Domain_Next_Puesto();
            Create_Domain_Next_Articulo();
            Create_Domain_Next_Familia();
            Create_Domain_Next_Propiedad();
            Create_Domain_Next_PropiedadesValor();
            Create_Domain_Next_Modificador();
            Create_Domain_Next_ModificadoresValor();
            Create_Domain_Next_Pack();
            Create_Domain_Next_PacksValor();
            Create_Domain_Next_Diferenciacion();
            Create_Domain_Next_Diferenciacion_PosCodigo();
            Create_Domain_Next_Diferenciacion_PosCodigoBarra();
            Create_Domain_Next_DiferenciacionesValor();
            Create_Domain_Next_Divisas();
            Create_Domain_Next_Impuestos();
            Create_Domain_Next_Medios();
            Create_Domain_Next_GruposProduccion();
            Create_Domain_Next_Usuario();
            Create_Domain_Cocina1();
            Create_Domain_Cocina2();
            Create_Domain_Cocina3();
            Create_Domain_Cocina4();
            Create_Domain_Cocina5();
            Create_Domain_Cocina6();
            Create_Domain_ControlaStock();
            Create_Domain_Devolucion();
            Create_Domain_FuerzaModificadores();
            Create_Domain_FuerzaSuplementos();
            Create_Domain_Iva_Tarifas();
        }

        /// <summary>
        /// Static list of two access kinds stored as one-letter keys. N (Normal) is the True entry
        /// and T (Training) the False one. Like every static list in this file, its pairs are read
        /// back through the column names Key and Value rather than through database columns.
        /// </summary>
        private static void Create_Domain_Usuarios_Tipo_Acceso()
        {
            // Built with the parameterless constructor. The builders that pass true are the larger
            // lookups, such as DM_ARTICULOS and the name and stock domains.
            gsDataDomain dataDomain = new gsDataDomain();
            dataDomain.Domain_Id = "DM_TIPO_ACCESO";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupStatic;
            dataDomain.MustBeTranstated = true;
            // A field size of 20 is shared by most static lists here. DM_TIPO_TARIFA and
            // DM_RECARGO are the exceptions with size 1. Every key written in this list is a
            // single character, well inside the limit.
            dataDomain.Domain_Fieldsize = 20;

            // CreateValue takes the stored key, the display text and a
            // gsDataDomainLookUpValueStatEnum flag, in that order. In this list only N is given
            // True.
            dataDomain.Domain_Lookup.CreateValue("N", "Normal", gsDataDomainLookUpValueStatEnum.True);
            dataDomain.Domain_Lookup.CreateValue("T", "Training", gsDataDomainLookUpValueStatEnum.False);

            // LookupKind List goes with DataDomainKind.LookupStatic set above, just as BBDD goes
            // with LookupData in the database builders. Every builder in this file keeps that
            // pairing, so changing one without the other breaks the pattern.
            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.List;
            // LookupName repeats Domain_Id here, as it does in every builder of the file.
            dataDomain.Domain_Lookup.LookupName = "DM_TIPO_ACCESO";
            // Key and Value are the column names used by every static list here, in place of the
            // table column names that the BBDD builders give.
            dataDomain.Domain_Lookup.LookupSourceKey = "Key";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "Value";

            // Adding to the collection is the final step, after every property is set. The same
            // order holds in each builder, so a property set after this line would be set on an
            // object that is already registered.
            gsCommonDomains.DomainCollection.Add(dataDomain);
        }

        private static void Create_Domain_Impresoras_Cocina()
        {
            gsDataDomain dataDomain = new gsDataDomain();
            dataDomain.Domain_Id = "DM_IMPRESORAS_COCINA";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupStatic;
            dataDomain.MustBeTranstated = true;
            dataDomain.Domain_Fieldsize = 20;

            // The keys "1" to "6" are strings, and the True flag is set on "1" and "4".
            dataDomain.Domain_Lookup.CreateValue("1", "Impresora Cocina 1", gsDataDomainLookUpValueStatEnum.True);
            dataDomain.Domain_Lookup.CreateValue("2", "Impresora Cocina 2", gsDataDomainLookUpValueStatEnum.False);
			dataDomain.Domain_Lookup.CreateValue("3", "Impresora Cocina 3", gsDataDomainLookUpValueStatEnum.False);
            dataDomain.Domain_Lookup.CreateValue("4", "Impresora Cocina 4", gsDataDomainLookUpValueStatEnum.True);
            dataDomain.Domain_Lookup.CreateValue("5", "Impresora Cocina 5", gsDataDomainLookUpValueStatEnum.False);
			dataDomain.Domain_Lookup.CreateValue("6", "Impresora Cocina 6", gsDataDomainLookUpValueStatEnum.False);
            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.List;
            dataDomain.Domain_Lookup.LookupName = "DM_IMPRESORAS_COCINA";
            dataDomain.Domain_Lookup.LookupSourceKey = "Key";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "Value";

            gsCommonDomains.DomainCollection.Add(dataDomain);
        }

        /// <summary>
        /// Article-type list whose contents depend on cCore._Version at the moment Initialize calls
        /// this method.
        /// </summary>
        private static void Create_Domain_Articulos_Tipo()
        {
            gsDataDomain dataDomain = new gsDataDomain();
            dataDomain.Domain_Id = "DM_TIPO_ARTICULO";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupStatic;
            dataDomain.MustBeTranstated = true;
            dataDomain.Domain_Fieldsize = 20;

            // Worked case: with _Version 0 the list holds only 1 Normal. With any other value,
            // such as 1 or 2, it holds 1 Normal, 2 Pack and 3 Suplemento. In both branches key 1
            // is the True entry.
            if (cCore._Version == 0)
            {
                dataDomain.Domain_Lookup.CreateValue("1", "Normal", gsDataDomainLookUpValueStatEnum.True);
            }
            else
            {
                dataDomain.Domain_Lookup.CreateValue("1", "Normal", gsDataDomainLookUpValueStatEnum.True);
                dataDomain.Domain_Lookup.CreateValue("2", "Pack", gsDataDomainLookUpValueStatEnum.False);
                dataDomain.Domain_Lookup.CreateValue("3", "Suplemento", gsDataDomainLookUpValueStatEnum.False);
            }

                // These settings and the Add follow the if/else and run for both branches. The
                // deeper indentation does not place them inside the else block.
                dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.List;
                dataDomain.Domain_Lookup.LookupName = "DM_TIPO_ARTICULO";
                dataDomain.Domain_Lookup.LookupSourceKey = "Key";
                dataDomain.Domain_Lookup.LookupSourceDisplay = "Value";

                gsCommonDomains.DomainCollection.Add(dataDomain);
        }

        /// <summary>
        /// Two-entry S/N list. S (Visible) is True and N (Oculto) is False.
        /// </summary>
        private static void Create_Domain_Visible()
        {
            gsDataDomain dataDomain = new gsDataDomain();
            dataDomain.Domain_Id = "DM_VISIBLE";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupStatic;
            dataDomain.MustBeTranstated = true;
            dataDomain.Domain_Fieldsize = 20;

            dataDomain.Domain_Lookup.CreateValue("S", "Visible", gsDataDomainLookUpValueStatEnum.True);
            dataDomain.Domain_Lookup.CreateValue("N", "Oculto", gsDataDomainLookUpValueStatEnum.False);

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.List;
            dataDomain.Domain_Lookup.LookupName = "DM_VISIBLE";
            dataDomain.Domain_Lookup.LookupSourceKey = "Key";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "Value";

            gsCommonDomains.DomainCollection.Add(dataDomain);
        }

        private static void Create_Domain_FamiliaVisible()
        {
            gsDataDomain dataDomain = new gsDataDomain();
            dataDomain.Domain_Id = "DM_FAMILIAVISIBLE";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupStatic;
            dataDomain.MustBeTranstated = true;
            dataDomain.Domain_Fieldsize = 20;

            dataDomain.Domain_Lookup.CreateValue("A", "Visible", gsDataDomainLookUpValueStatEnum.True);
            dataDomain.Domain_Lookup.CreateValue("I", "Oculto", gsDataDomainLookUpValueStatEnum.False);

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.List;
            dataDomain.Domain_Lookup.LookupName = "DM_FAMILIAVISIBLE";
            dataDomain.Domain_Lookup.LookupSourceKey = "Key";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "Value";

            gsCommonDomains.DomainCollection.Add(dataDomain);
        }

        /// <summary>
        /// S/N list for the balanza flag of an article. S is the True entry.
        /// </summary>
        private static void Create_Domain_Articulos_Balanza()
        {
            gsDataDomain dataDomain = new gsDataDomain();
            dataDomain.Domain_Id = "DM_BALANZA_ARTICULO";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupStatic;
            dataDomain.MustBeTranstated = true;
            dataDomain.Domain_Fieldsize = 20;

            dataDomain.Domain_Lookup.CreateValue("S", "Balanza", gsDataDomainLookUpValueStatEnum.True);
            dataDomain.Domain_Lookup.CreateValue("N", "No Balanza", gsDataDomainLookUpValueStatEnum.False);

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.List;
            dataDomain.Domain_Lookup.LookupName = "DM_BALANZA_ARTICULO";
            dataDomain.Domain_Lookup.LookupSourceKey = "Key";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "Value";

            gsCommonDomains.DomainCollection.Add(dataDomain);
        }
        /// <summary>
        /// Database lookup of families on the main connection. The key is read from Codigo and the
        /// shown text from Nombre, with rows ordered by Nombre. DM_NOMBREFAMILIAS reads the same
        /// table but orders by Codigo and is built with gsDataDomain(true).
        /// </summary>
        private static void Create_Domain_Familias()
        {
            gsDataDomain dataDomain = new gsDataDomain();
            dataDomain.Domain_Id = "DM_FAMILIA";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupData;
            // Size 60 is used for names read from the database. The static lists mostly use 20,
            // and the lookups built with gsDataDomain(true) use 100.
            dataDomain.Domain_Fieldsize = 60;

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
            dataDomain.Domain_Lookup.LookupName = "DM_FAMILIA";
            dataDomain.Domain_Lookup.LookupSourceKey = "Codigo";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "Nombre";
            dataDomain.Domain_Lookup.DataConnection = "main";
            // SELECT * brings back every column of tm_Familias, but only Codigo and Nombre are
            // named to the lookup.
            dataDomain.Domain_Lookup.DataQuery = "SELECT * FROM tm_Familias order by Nombre";

            gsCommonDomains.DomainCollection.Add(dataDomain);
        }

        /// <summary>
        /// Language lookup on the languages connection rather than main. Only rows whose Status is
        /// 'A' are read, ordered by LanguageId, with LanguageId as the key and Name as the shown
        /// text.
        /// </summary>
        private static void Create_Domain_Idiomas()
        {
            gsDataDomain dataDomain = new gsDataDomain();
            dataDomain.Domain_Id = "DM_IDIOMAS";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupData;
            dataDomain.Domain_Fieldsize = 60;
            // Of the database-backed domains in this file, only this one sets MustBeTranstated.
            dataDomain.MustBeTranstated = true;

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
            dataDomain.Domain_Lookup.LookupName = "DM_IDIOMAS";
            dataDomain.Domain_Lookup.LookupSourceKey = "LanguageId";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "Name";
            dataDomain.Domain_Lookup.DataConnection = "languages";
            dataDomain.Domain_Lookup.DataQuery = "SELECT * FROM Idiomas where Status = 'A' order by LanguageId";

            gsCommonDomains.DomainCollection.Add(dataDomain);
        }

        /// <summary>
        /// Category list from the catalog connection. The categoria column is both key and display,
        /// so the stored value is the category text itself. Renaming a category would therefore
        /// change the key that other records hold.
        /// </summary>
        private static void Create_Domain_Catalog_Categorias()
        {
            gsDataDomain dataDomain = new gsDataDomain();
            dataDomain.Domain_Id = "DM_CATALOG_CATEGORIAS";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupData;
            dataDomain.Domain_Fieldsize = 100;

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
            dataDomain.Domain_Lookup.LookupName = "DM_CATALOG_CATEGORIAS";
            dataDomain.Domain_Lookup.LookupSourceKey = "categoria";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "categoria";
            dataDomain.Domain_Lookup.DataConnection = "catalog";
            dataDomain.Domain_Lookup.DataQuery = "SELECT * FROM categorias order by categoria";

            gsCommonDomains.DomainCollection.Add(dataDomain);
        }

        private static void Create_Domain_Catalog_Imagenes()
        {
            // One of the lookups built with gsDataDomain(true). The key is read from nombre and
            // the shown value from imagen, ordered by nombre. It is also the only builder
            // constructed with true that leaves Domain_IsSubscripted at its default.
            gsDataDomain dataDomain = new gsDataDomain(true);
            dataDomain.Domain_Id = "DM_CATALOG_IMAGENES";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupData;
            dataDomain.Domain_Fieldsize = 100;

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
            dataDomain.Domain_Lookup.LookupName = "DM_CATALOG_IMAGENES";
            dataDomain.Domain_Lookup.LookupSourceKey = "nombre";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "imagen";
            dataDomain.Domain_Lookup.DataConnection = "catalog";
            dataDomain.Domain_Lookup.DataQuery = "SELECT * FROM imagenes order by nombre";

            gsCommonDomains.DomainCollection.Add(dataDomain);
        }

        /// <summary>
        /// Permission lookup from ts_Permisos on main, keyed by Codigo, shown by Nombre and ordered
        /// by Codigo.
        /// </summary>
        private static void Create_Domain_Permisos()
        {
            gsDataDomain dataDomain = new gsDataDomain(true);
            dataDomain.Domain_Id = "DM_PERMISOS";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupData;
            dataDomain.Domain_Fieldsize = 100;

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
            dataDomain.Domain_Lookup.LookupName = "DM_PERMISOS";
            dataDomain.Domain_Lookup.LookupSourceKey = "Codigo";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "Nombre";
            dataDomain.Domain_Lookup.DataConnection = "main";
            dataDomain.Domain_Lookup.DataQuery = "SELECT * FROM ts_Permisos order by Codigo";

            // Domain_IsSubscripted is turned off after the lookup is configured and before Add.
            // The same step appears in the other name lookups, in DM_ARTICULOS and
            // DM_ARTICULOSFAMILIAS, in both stock domains and in the two Orden domains.
            dataDomain.Domain_IsSubscripted = false;

            gsCommonDomains.DomainCollection.Add(dataDomain);
        }

        /// <summary>
        /// Numeric lookup that reads the highest Orden value stored in tm_Familias.
        /// </summary>
        private static void Create_Domain_Orden_Familias()
        {
            gsDataDomain dataDomain = new gsDataDomain();
            dataDomain.Domain_Id = "DM_ORDEN_FAMILIAS";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            // Numeric_0_Dec: the value read is a whole number that fits in a small integer.
            dataDomain.Domain_InfoKind = DataDomainInfoKind.Numeric_0_Dec;
            dataDomain.Domain_Kind = DataDomainKind.LookupData;
            dataDomain.Domain_Fieldsize = 20;

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
            dataDomain.Domain_Lookup.LookupName = "DM_ORDEN_FAMILIAS";
            dataDomain.Domain_Lookup.DataConnection = "main";
            // The aggregate query always returns exactly one row. For Orden values 1, 4 and 7 that
            // row holds 7. On an empty table the row holds NULL rather than there being no row at
            // all.
            dataDomain.Domain_Lookup.DataQuery = "SELECT max(Orden) FROM tm_Familias";
            // The key column is registered through AddFieldKey instead of LookupSourceKey, and no
            // LookupSourceDisplay is set. This follows the same form as DM_ORDEN_ARTICULOS.
            dataDomain.Domain_Lookup.AddFieldKey("Orden");

            dataDomain.Domain_IsSubscripted = false;

            gsCommonDomains.DomainCollection.Add(dataDomain);
        }

        /// <summary>
        /// Same single-row max(Orden) lookup as DM_ORDEN_FAMILIAS, read from tm_Articulos. It uses
        /// the same whole-number value kind and the same AddFieldKey registration.
        /// </summary>
        private static void Create_Domain_Orden_Articulos()
        {
            gsDataDomain dataDomain = new gsDataDomain();
            dataDomain.Domain_Id = "DM_ORDEN_ARTICULOS";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.Numeric_0_Dec;
            dataDomain.Domain_Kind = DataDomainKind.LookupData;
            dataDomain.Domain_Fieldsize = 20;

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
            dataDomain.Domain_Lookup.LookupName = "DM_ORDEN_ARTICULOS";
            dataDomain.Domain_Lookup.DataConnection = "main";
            dataDomain.Domain_Lookup.DataQuery = "SELECT max(Orden) FROM tm_Articulos";
            dataDomain.Domain_Lookup.AddFieldKey("Orden");

            dataDomain.Domain_IsSubscripted = false;

            gsCommonDomains.DomainCollection.Add(dataDomain);
        }
        /// <summary>
        /// Discount kinds keyed by the strings 1 and 2. 1 (Porcentaje) is the True entry and 2
        /// (Importe) the False one.
        /// </summary>
        private static void Create_Domain_Tipo_Descuentos()
        {
            gsDataDomain dataDomain = new gsDataDomain();
            dataDomain.Domain_Id = "DM_TIPO_DESCUENTO";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupStatic;
            dataDomain.MustBeTranstated = true;
            dataDomain.Domain_Fieldsize = 20;

            dataDomain.Domain_Lookup.CreateValue("1", "Porcentaje", gsDataDomainLookUpValueStatEnum.True);
            dataDomain.Domain_Lookup.CreateValue("2", "Importe", gsDataDomainLookUpValueStatEnum.False);

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.List;
            dataDomain.Domain_Lookup.LookupName = "DM_TIPO_DESCUENTO";
            dataDomain.Domain_Lookup.LookupSourceKey = "Key";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "Value";

            gsCommonDomains.DomainCollection.Add(dataDomain);
        }

        /// <summary>
        /// Ticket kinds stored as one letter: N Normal, B Abonado, A Abono. A belongs to Abono and
        /// B to Abonado, so a stored value must be read by its key, not by the first letter of its
        /// text.
        /// </summary>
        private static void Create_Domain_Tipo_Ticket()
        {
            gsDataDomain dataDomain = new gsDataDomain();
            dataDomain.Domain_Id = "DM_TIPO_TICKET";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupStatic;
            dataDomain.MustBeTranstated = true;
            dataDomain.Domain_Fieldsize = 20;

            // No entry here is marked True; all three are False.
            dataDomain.Domain_Lookup.CreateValue("N", "Normal", gsDataDomainLookUpValueStatEnum.False);
            dataDomain.Domain_Lookup.CreateValue("B", "Abonado", gsDataDomainLookUpValueStatEnum.False);
            dataDomain.Domain_Lookup.CreateValue("A", "Abono", gsDataDomainLookUpValueStatEnum.False);

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.List;
            dataDomain.Domain_Lookup.LookupName = "DM_TIPO_TICKET";
            dataDomain.Domain_Lookup.LookupSourceKey = "Key";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "Value";

            gsCommonDomains.DomainCollection.Add(dataDomain);
        }
        /// <summary>
        /// Discount records from tm_Descuentos on main, keyed by Codigo, shown and ordered by
        /// Nombre. DM_TIPO_DESCUENTO, by contrast, is the static kind list.
        /// </summary>
        private static void Create_Domain_Descuentos()
        {
            gsDataDomain dataDomain = new gsDataDomain();
            dataDomain.Domain_Id = "DM_DESCUENTOS";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupData;
            dataDomain.Domain_Fieldsize = 60;

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
            dataDomain.Domain_Lookup.LookupName = "DM_DESCUENTOS";
            dataDomain.Domain_Lookup.LookupSourceKey = "Codigo";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "Nombre";
            dataDomain.Domain_Lookup.DataConnection = "main";
            dataDomain.Domain_Lookup.DataQuery = "SELECT * FROM tm_Descuentos order by Nombre";

            gsCommonDomains.DomainCollection.Add(dataDomain);
        }

        /// <summary>
        /// Five payment kinds keyed C, T, A, R and V, with C (Contado) as the True entry. This
        /// fixed list is separate from DM_MEDIOSPAGO, whose entries come from tm_MediosPago.
        /// </summary>
        private static void Create_Domain_Tipo_Pago()
        {
            gsDataDomain dataDomain = new gsDataDomain();
            dataDomain.Domain_Id = "DM_TIPO_PAGO";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupStatic;
            dataDomain.MustBeTranstated = true;
            dataDomain.Domain_Fieldsize = 20;

            dataDomain.Domain_Lookup.CreateValue("C", "Contado", gsDataDomainLookUpValueStatEnum.True);
            dataDomain.Domain_Lookup.CreateValue("T", "Tarjeta", gsDataDomainLookUpValueStatEnum.False);
            dataDomain.Domain_Lookup.CreateValue("A", "Aplazado", gsDataDomainLookUpValueStatEnum.False);
            dataDomain.Domain_Lookup.CreateValue("R", "Ticket Restaurant", gsDataDomainLookUpValueStatEnum.False);
            dataDomain.Domain_Lookup.CreateValue("V", "Vale", gsDataDomainLookUpValueStatEnum.False);

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.List;
            dataDomain.Domain_Lookup.LookupName = "DM_TIPO_PAGO";
            dataDomain.Domain_Lookup.LookupSourceKey = "Key";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "Value";

            gsCommonDomains.DomainCollection.Add(dataDomain);
        }

        /// <summary>
        /// Stand kinds with the three-letter keys PTO, DEC and FLO, the longest keys of any static
        /// list here. They still fit the 20-character field. PTO (Puesto) is the True entry.
        /// </summary>
        private static void Create_Domain_Tipo_Puesto()
        {
            gsDataDomain dataDomain = new gsDataDomain();
            dataDomain.Domain_Id = "DM_TIPO_PUESTO";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupStatic;
            dataDomain.MustBeTranstated = true;
            dataDomain.Domain_Fieldsize = 20;

            dataDomain.Domain_Lookup.CreateValue("PTO", "Puesto", gsDataDomainLookUpValueStatEnum.True);
            dataDomain.Domain_Lookup.CreateValue("DEC", "Decoración", gsDataDomainLookUpValueStatEnum.False);
            dataDomain.Domain_Lookup.CreateValue("FLO", "Pavimento", gsDataDomainLookUpValueStatEnum.False);

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.List;
            dataDomain.Domain_Lookup.LookupName = "DM_TIPO_PUESTO";
            dataDomain.Domain_Lookup.LookupSourceKey = "Key";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "Value";

            gsCommonDomains.DomainCollection.Add(dataDomain);
        }

        /// <summary>
        /// S/N grouping flag. S (Agrupable) is True and N is False.
        /// </summary>
        private static void Create_Domain_Agrupable()
        {
            gsDataDomain dataDomain = new gsDataDomain();
            dataDomain.Domain_Id = "DM_AGRUPABLE";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupStatic;
            dataDomain.MustBeTranstated = true;
            dataDomain.Domain_Fieldsize = 20;

            dataDomain.Domain_Lookup.CreateValue("S", "Agrupable", gsDataDomainLookUpValueStatEnum.True);
            dataDomain.Domain_Lookup.CreateValue("N", "No Agrupable", gsDataDomainLookUpValueStatEnum.False);

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.List;
            dataDomain.Domain_Lookup.LookupName = "DM_AGRUPABLE";
            dataDomain.Domain_Lookup.LookupSourceKey = "Key";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "Value";

            gsCommonDomains.DomainCollection.Add(dataDomain);
        }

        /// <summary>
        /// Zone records from tm_Zonas on main, keyed by Codigo and shown and ordered by Nombre.
        /// </summary>
        private static void Create_Domain_Zonas()
        {
            gsDataDomain dataDomain = new gsDataDomain();
            dataDomain.Domain_Id = "DM_ZONAS";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupData;
            dataDomain.Domain_Fieldsize = 60;

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
            dataDomain.Domain_Lookup.LookupName = "DM_ZONAS";
            dataDomain.Domain_Lookup.LookupSourceKey = "Codigo";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "Nombre";
            dataDomain.Domain_Lookup.DataConnection = "main";
            dataDomain.Domain_Lookup.DataQuery = "SELECT * FROM tm_Zonas order by Nombre";

            gsCommonDomains.DomainCollection.Add(dataDomain);
        }

        /// <summary>
        /// Payment-method records from tm_MediosPago on main, keyed by Codigo and shown and ordered
        /// by Nombre.
        /// </summary>
        private static void Create_Domain_MediosPago()
        {
            gsDataDomain dataDomain = new gsDataDomain();
            dataDomain.Domain_Id = "DM_MEDIOSPAGO";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupData;
            dataDomain.Domain_Fieldsize = 60;

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
            dataDomain.Domain_Lookup.LookupName = "DM_MEDIOSPAGO";
            dataDomain.Domain_Lookup.LookupSourceKey = "Codigo";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "Nombre";
            dataDomain.Domain_Lookup.DataConnection = "main";
            dataDomain.Domain_Lookup.DataQuery = "SELECT * FROM tm_MediosPago order by Nombre";

            gsCommonDomains.DomainCollection.Add(dataDomain);
        }

        /// <summary>
        /// Article lookup over the whole of tm_Articulos on main, keyed by Codigo, shown by Nombre
        /// and ordered by Codigo. Unlike NEXT_ARTICULO, it applies no PerteneceA condition, so
        /// every article row is included.
        /// </summary>
        private static void Create_Domain_Articulos()
        {
            gsDataDomain dataDomain = new gsDataDomain(true);
            dataDomain.Domain_Id = "DM_ARTICULOS";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupData;
            dataDomain.Domain_Fieldsize = 100;

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
            dataDomain.Domain_Lookup.LookupName = "DM_ARTICULOS";
            dataDomain.Domain_Lookup.LookupSourceKey = "Codigo";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "Nombre";
            dataDomain.Domain_Lookup.DataConnection = "main";
            dataDomain.Domain_Lookup.DataQuery = "SELECT * FROM tm_Articulos order by Codigo";

            dataDomain.Domain_IsSubscripted = false;

            gsCommonDomains.DomainCollection.Add(dataDomain);
        }

        /// <summary>
        /// Joins each article to its family so that a value keyed by article code can be shown with
        /// the family name.
        /// </summary>
        private static void Create_Domain_Articulos_Familias()
        {
            gsDataDomain dataDomain = new gsDataDomain(true);
            dataDomain.Domain_Id = "DM_ARTICULOSFAMILIAS";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupData;
            dataDomain.Domain_Fieldsize = 100;

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
            dataDomain.Domain_Lookup.LookupName = "DM_ARTICULOSFAMILIAS";
            dataDomain.Domain_Lookup.LookupSourceKey = "A.Codigo";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "F.Nombre";
            dataDomain.Domain_Lookup.DataConnection = "main";
            // Each column is aliased with a quoted name containing a dot, so the result columns
            // are literally A.Codigo, A.Nombre, A.Familia, F.Codigo and F.Nombre. The key and
            // display settings above depend on those exact aliases. The WHERE join keeps only
            // articles whose Familia matches a family Codigo. An article with a null Familia, or
            // one pointing to a missing family, is not in the result at all.
            dataDomain.Domain_Lookup.DataQuery =
                "select A.Codigo \"A.Codigo\", " +
                "A.Nombre \"A.Nombre\", " +
                "A.Familia \"A.Familia\", " +
                "F.Codigo \"F.Codigo\", " +
                "F.Nombre \"F.Nombre\" " +
                "from tm_Articulos A, tm_familias F where F.Codigo = A.Familia order by A.Codigo";
            // A.Codigo is also added to LookupSQLKeys. This builder is the only one in the file
            // that fills that collection.
            dataDomain.Domain_Lookup.LookupSQLKeys.Add("A.Codigo");

            dataDomain.Domain_IsSubscripted = false;

            gsCommonDomains.DomainCollection.Add(dataDomain);
        }
        private static void Create_Domain_Nombre_Clientes()
        {
            // Customer names from tm_Clientes on main, keyed by Codigo, shown by Nombre and
            // ordered by Codigo. It uses the same gsDataDomain(true), size 100 and
            // Domain_IsSubscripted settings as the other name lookups.
            gsDataDomain dataDomain = new gsDataDomain(true);
            dataDomain.Domain_Id = "DM_NOMBRECLIENTES";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupData;
            dataDomain.Domain_Fieldsize = 100;

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
            dataDomain.Domain_Lookup.LookupName = "DM_NOMBRECLIENTES";
            dataDomain.Domain_Lookup.LookupSourceKey = "Codigo";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "Nombre";
            dataDomain.Domain_Lookup.DataConnection = "main";
            dataDomain.Domain_Lookup.DataQuery = "SELECT * FROM tm_Clientes order by Codigo";

            dataDomain.Domain_IsSubscripted = false;

            gsCommonDomains.DomainCollection.Add(dataDomain);
        }

        private static void Create_Domain_Nombre_Proveedores()
        {
            // Supplier names from tm_Proveedores, built exactly like DM_NOMBRECLIENTES apart from
            // the table and the Domain_Id.
            gsDataDomain dataDomain = new gsDataDomain(true);
            dataDomain.Domain_Id = "DM_NOMBREPROVEEDORES";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupData;
            dataDomain.Domain_Fieldsize = 100;

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
            dataDomain.Domain_Lookup.LookupName = "DM_NOMBREPROVEEDORES";
            dataDomain.Domain_Lookup.LookupSourceKey = "Codigo";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "Nombre";
            dataDomain.Domain_Lookup.DataConnection = "main";
            dataDomain.Domain_Lookup.DataQuery = "SELECT * FROM tm_Proveedores order by Codigo";

            dataDomain.Domain_IsSubscripted = false;

            gsCommonDomains.DomainCollection.Add(dataDomain);
        }
        private static void Create_Domain_Nombre_Familias()
        {
            // Family names ordered by Codigo. DM_FAMILIA reads the same table ordered by Nombre
            // and with the smaller field size 60.
            gsDataDomain dataDomain = new gsDataDomain(true);
            dataDomain.Domain_Id = "DM_NOMBREFAMILIAS";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupData;
            dataDomain.Domain_Fieldsize = 100;

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
            dataDomain.Domain_Lookup.LookupName = "DM_NOMBREFAMILIAS";
            dataDomain.Domain_Lookup.LookupSourceKey = "Codigo";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "Nombre";
            dataDomain.Domain_Lookup.DataConnection = "main";
            dataDomain.Domain_Lookup.DataQuery = "SELECT * FROM tm_Familias order by Codigo";

            dataDomain.Domain_IsSubscripted = false;

            gsCommonDomains.DomainCollection.Add(dataDomain);
        }
        private static void Create_Domain_Nombre_Usuarios()
        {
            // User names from ts_Usuarios. This query lists only Codigo and Nombre instead of
            // using SELECT *, so no other column of the table reaches the lookup.
            gsDataDomain dataDomain = new gsDataDomain(true);
            dataDomain.Domain_Id = "DM_NOMBREUSUARIOS";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupData;
            dataDomain.Domain_Fieldsize = 100;

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
            dataDomain.Domain_Lookup.LookupName = "DM_NOMBREUSUARIOS";
            dataDomain.Domain_Lookup.LookupSourceKey = "Codigo";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "Nombre";
            dataDomain.Domain_Lookup.DataConnection = "main";
            dataDomain.Domain_Lookup.DataQuery = "SELECT Codigo, Nombre FROM ts_Usuarios order by Codigo";

            dataDomain.Domain_IsSubscripted = false;

            gsCommonDomains.DomainCollection.Add(dataDomain);
        }
    
        private static void Create_Domain_Stock_Articulo_Normal()
        {
            // Per-article stock total read from the main connection. The key is the Articulo
            // column and the shown value is the summed column SUMA.
            gsDataDomain dataDomain = new gsDataDomain(true);
            dataDomain.Domain_Id = "DM_STOCKNORMAL";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            // Numeric_3_Dec matches the three decimals that the query's CONVERT to numeric(18, 3)
            // produces.
            dataDomain.Domain_InfoKind = DataDomainInfoKind.Numeric_3_Dec;
            dataDomain.Domain_Kind = DataDomainKind.LookupData;
            dataDomain.Domain_Fieldsize = 100;

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
            dataDomain.Domain_Lookup.LookupName = "DM_STOCKNORMAL";
            dataDomain.Domain_Lookup.LookupSourceKey = "Articulo";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "SUMA";
            dataDomain.Domain_Lookup.DataConnection = "main";
            // Sums Unidades per article, joined to tm_Articulos and limited to articles whose
            // ControlaStock is 'S'. Worked case: rows of 1.5, -0.25 and 2 units for one article
            // give SUMA 3.250. An article with no td_Stocks rows, or with ControlaStock 'N',
            // yields no row.
            dataDomain.Domain_Lookup.DataQuery = "SELECT td_Stocks.Articulo, CONVERT(numeric(18, 3), SUM(td_Stocks.Unidades)) \"SUMA\" FROM td_Stocks INNER JOIN tm_Articulos ON td_Stocks.Articulo = tm_Articulos.Codigo WHERE (tm_Articulos.ControlaStock = 'S') GROUP BY td_Stocks.Articulo ORDER BY td_Stocks.Articulo";

            dataDomain.Domain_IsSubscripted = false;

            gsCommonDomains.DomainCollection.Add(dataDomain);
        }
    
        private static void Create_Domain_Stock_Articulo_Training()
        {
            // Stock totals over the training connection, with the same columns, value kind and
            // settings as DM_STOCKNORMAL.
            gsDataDomain dataDomain = new gsDataDomain(true);
            dataDomain.Domain_Id = "DM_STOCKTRAINING";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.Numeric_3_Dec;
            dataDomain.Domain_Kind = DataDomainKind.LookupData;
            dataDomain.Domain_Fieldsize = 100;

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
            dataDomain.Domain_Lookup.LookupName = "DM_STOCKTRAINING";
            dataDomain.Domain_Lookup.LookupSourceKey = "Articulo";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "SUMA";
            dataDomain.Domain_Lookup.DataConnection = "training";
            // This query has no join and no ControlaStock condition. Every article with rows in
            // td_Stocks on the training connection therefore gets a SUMA, whatever its stock flag.
            // Rows of 2 and -2 units give 0.000.
            dataDomain.Domain_Lookup.DataQuery = "SELECT Articulo, convert(numeric(18,3), sum(Unidades)) \"SUMA\" FROM td_Stocks group by Articulo order by Articulo";

            dataDomain.Domain_IsSubscripted = false;

            gsCommonDomains.DomainCollection.Add(dataDomain);
        }
    
        /// <summary>
        /// Active tariffs of any type: only rows whose Estado is 'A', keyed by Codigo and ordered
        /// by Nombre.
        /// </summary>
        private static void Create_Domain_Tarifas()
        {
            gsDataDomain dataDomain = new gsDataDomain();
            dataDomain.Domain_Id = "DM_TARIFAS";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupData;
            dataDomain.Domain_Fieldsize = 60;

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
            dataDomain.Domain_Lookup.LookupName = "DM_TARIFAS";
            dataDomain.Domain_Lookup.LookupSourceKey = "Codigo";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "Nombre";
            dataDomain.Domain_Lookup.DataConnection = "main";
            dataDomain.Domain_Lookup.DataQuery = "SELECT * FROM tm_Tarifas where Estado = 'A' order by Nombre";

            gsCommonDomains.DomainCollection.Add(dataDomain);
        }

        /// <summary>
        /// Status list for parts. Key A is shown as Cerrado and P as Abierto, and A is the True
        /// entry.
        /// </summary>
        private static void Create_Domain_Estado_Partes()
        {
            gsDataDomain dataDomain = new gsDataDomain();
            dataDomain.Domain_Id = "DM_ESTADO_PARTES";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupStatic;
            dataDomain.MustBeTranstated = true;
            dataDomain.Domain_Fieldsize = 20;

            dataDomain.Domain_Lookup.CreateValue("A", "Cerrado", gsDataDomainLookUpValueStatEnum.True);
            dataDomain.Domain_Lookup.CreateValue("P", "Abierto", gsDataDomainLookUpValueStatEnum.False);

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.List;
            dataDomain.Domain_Lookup.LookupName = "DM_ESTADO_PARTES";
            dataDomain.Domain_Lookup.LookupSourceKey = "Key";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "Value";
            // AttachBinding is called once the key and display columns are named and before Add.
            // Only this domain, DM_TIPO_LINEA_PARTE and DM_IVA_TARIFAS call it.
            dataDomain.Domain_Lookup.AttachBinding();

            gsCommonDomains.DomainCollection.Add(dataDomain);
        }

        /// <summary>
        /// Line kinds for parts: P Pago as the True entry and I Ingreso as the False one. Like
        /// DM_ESTADO_PARTES, it ends with AttachBinding.
        /// </summary>
        private static void Create_Domain_Tipo_Lineas_Partes()
        {
            gsDataDomain dataDomain = new gsDataDomain();
            dataDomain.Domain_Id = "DM_TIPO_LINEA_PARTE";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupStatic;
            dataDomain.MustBeTranstated = true;
            dataDomain.Domain_Fieldsize = 20;

            dataDomain.Domain_Lookup.CreateValue("P", "Pago", gsDataDomainLookUpValueStatEnum.True);
            dataDomain.Domain_Lookup.CreateValue("I", "Ingreso", gsDataDomainLookUpValueStatEnum.False);

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.List;
            dataDomain.Domain_Lookup.LookupName = "DM_TIPO_LINEA_PARTE";
            dataDomain.Domain_Lookup.LookupSourceKey = "Key";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "Value";
            dataDomain.Domain_Lookup.AttachBinding();

            gsCommonDomains.DomainCollection.Add(dataDomain);
        }

        /// <summary>
        /// Distinct group names taken from tm_ArticulosPacks on main.
        /// </summary>
        private static void Create_Domain_Descripcion_Grupos()
        {
            gsDataDomain dataDomain = new gsDataDomain();
            dataDomain.Domain_Id = "DM_NOMBRES_GRUPOS";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupData;
            dataDomain.Domain_Fieldsize = 60;

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
            dataDomain.Domain_Lookup.LookupName = "DM_NOMBRES_GRUPOS";
            dataDomain.Domain_Lookup.LookupSourceKey = "Nombre";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "Nombre";
            dataDomain.Domain_Lookup.DataConnection = "main";
            // distinct(Grupo) is aliased Nombre, which is why both the key and the display read
            // Nombre. Repeated group names collapse to one row. If some rows hold a null Grupo,
            // one null row is included.
            dataDomain.Domain_Lookup.DataQuery = "SELECT distinct(Grupo) \"Nombre\" FROM tm_ArticulosPacks order by Grupo";

            gsCommonDomains.DomainCollection.Add(dataDomain);
        }

        /// <summary>
        /// Distinct names already used on parts lines in the main database. Key and display are the
        /// same Nombre value, so the stored value is the name text.
        /// </summary>
        private static void Create_Domain_Descripcion_Lineas_Partes()
        {
            gsDataDomain dataDomain = new gsDataDomain();
            dataDomain.Domain_Id = "DM_NOMBRESPARTES";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupData;
            dataDomain.Domain_Fieldsize = 60;

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
            dataDomain.Domain_Lookup.LookupName = "DM_NOMBRESPARTES";
            dataDomain.Domain_Lookup.LookupSourceKey = "Nombre";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "Nombre";
            dataDomain.Domain_Lookup.DataConnection = "main";
            dataDomain.Domain_Lookup.DataQuery = "SELECT distinct(Nombre) \"Nombre\" FROM td_LineasParte order by Nombre";

            gsCommonDomains.DomainCollection.Add(dataDomain);
        }

        private static void Create_Domain_Descripcion_Lineas_Partes_Training()
        {
            // Same query, columns and settings as DM_NOMBRESPARTES. Only the connection, training,
            // differs, so names entered there never appear in the main list and the reverse.
            gsDataDomain dataDomain = new gsDataDomain();
            dataDomain.Domain_Id = "DM_NOMBRESPARTES_TRAINING";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupData;
            dataDomain.Domain_Fieldsize = 60;

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
            dataDomain.Domain_Lookup.LookupName = "DM_NOMBRESPARTES_TRAINING";
            dataDomain.Domain_Lookup.LookupSourceKey = "Nombre";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "Nombre";
            dataDomain.Domain_Lookup.DataConnection = "training";
            dataDomain.Domain_Lookup.DataQuery = "SELECT distinct(Nombre) \"Nombre\" FROM td_LineasParte order by Nombre";

            gsCommonDomains.DomainCollection.Add(dataDomain);
        }

        /// <summary>
        /// Tariffs whose Tipo is '1' and Estado is 'A'. '1' is the key that DM_TIPO_TARIFA shows as
        /// Venta. An active tariff of type '2' appears in DM_TARIFAS but not here.
        /// </summary>
        private static void Create_Domain_Tarifas_Venta()
        {
            gsDataDomain dataDomain = new gsDataDomain();
            dataDomain.Domain_Id = "DM_TARIFAS_VENTA";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupData;
            dataDomain.Domain_Fieldsize = 60;

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
            dataDomain.Domain_Lookup.LookupName = "DM_TARIFAS_VENTA";
            dataDomain.Domain_Lookup.LookupSourceKey = "Codigo";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "Nombre";
            dataDomain.Domain_Lookup.DataConnection = "main";
            dataDomain.Domain_Lookup.DataQuery = "SELECT * FROM tm_Tarifas where Tipo = '1' and Estado = 'A' order by Nombre";

            gsCommonDomains.DomainCollection.Add(dataDomain);

        }

        /// <summary>
        /// Tariffs whose Tipo is '2' and Estado is 'A', where '2' is the DM_TIPO_TARIFA key shown
        /// as Compra. Together with the sales version, this covers every active tariff of type 1 or
        /// 2.
        /// </summary>
        private static void Create_Domain_Tarifas_Compra()
        {
            gsDataDomain dataDomain = new gsDataDomain();
            dataDomain.Domain_Id = "DM_TARIFAS_COMPRA";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupData;
            dataDomain.Domain_Fieldsize = 60;

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
            dataDomain.Domain_Lookup.LookupName = "DM_TARIFAS_COMPRA";
            dataDomain.Domain_Lookup.LookupSourceKey = "Codigo";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "Nombre";
            dataDomain.Domain_Lookup.DataConnection = "main";
            dataDomain.Domain_Lookup.DataQuery = "SELECT * FROM tm_Tarifas where Tipo = '2' and Estado = 'A' order by Nombre";

            gsCommonDomains.DomainCollection.Add(dataDomain);

        }

        // PROPIEDADES
        ///////////////////
        private static void Create_Domain_Propiedades()
        {
            // Property definitions from t0_Propiedades on main, keyed by Codigo and shown and
            // ordered by Nombre.
            gsDataDomain dataDomain = new gsDataDomain();
            dataDomain.Domain_Id = "DM_PROPIEDADES";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupData;
            dataDomain.Domain_Fieldsize = 60;

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
            dataDomain.Domain_Lookup.LookupName = "DM_PROPIEDADES";
            dataDomain.Domain_Lookup.LookupSourceKey = "Codigo";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "Nombre";
            dataDomain.Domain_Lookup.DataConnection = "main";
            dataDomain.Domain_Lookup.DataQuery = "SELECT * FROM t0_Propiedades order by Nombre";

            gsCommonDomains.DomainCollection.Add(dataDomain);
        }

        private static void Create_Domain_PropiedadesValores()
        {
            // All property values from t0_PropiedadesValores. The query takes no parameter, so
            // values of every property come back in one list ordered by Nombre.
            gsDataDomain dataDomain = new gsDataDomain();
            dataDomain.Domain_Id = "DM_PROPIEDADES_VALORES";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupData;
            dataDomain.Domain_Fieldsize = 60;

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
            dataDomain.Domain_Lookup.LookupName = "DM_PROPIEDADES_VALORES";
            dataDomain.Domain_Lookup.LookupSourceKey = "Codigo";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "Nombre";
            dataDomain.Domain_Lookup.DataConnection = "main";
            dataDomain.Domain_Lookup.DataQuery = "SELECT * FROM t0_PropiedadesValores order by Nombre";

            gsCommonDomains.DomainCollection.Add(dataDomain);
        }

        // MODIFICADORES
        /////////////////
        private static void Create_Domain_Modificadores()
        {
            // Modifier records from t0_Modificadores, keyed by Codigo and shown and ordered by
            // Nombre.
            gsDataDomain dataDomain = new gsDataDomain();
            dataDomain.Domain_Id = "DM_MODIFICADORES";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupData;
            dataDomain.Domain_Fieldsize = 60;

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
            dataDomain.Domain_Lookup.LookupName = "DM_MODIFICADORES";
            dataDomain.Domain_Lookup.LookupSourceKey = "Codigo";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "Nombre";
            dataDomain.Domain_Lookup.DataConnection = "main";
            dataDomain.Domain_Lookup.DataQuery = "SELECT * FROM t0_Modificadores order by Nombre";

            gsCommonDomains.DomainCollection.Add(dataDomain);
        }

        // PACKS
        ////////////////
        private static void Create_Domain_Packs()
        {
            // Pack records from t0_Packs, keyed by Codigo and shown and ordered by Nombre.
            gsDataDomain dataDomain = new gsDataDomain();
            dataDomain.Domain_Id = "DM_PACKS";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupData;
            dataDomain.Domain_Fieldsize = 60;

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
            dataDomain.Domain_Lookup.LookupName = "DM_PACKS";
            dataDomain.Domain_Lookup.LookupSourceKey = "Codigo";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "Nombre";
            dataDomain.Domain_Lookup.DataConnection = "main";
            dataDomain.Domain_Lookup.DataQuery = "SELECT * FROM t0_Packs order by Nombre";

            gsCommonDomains.DomainCollection.Add(dataDomain);
        }

        // GruposProduccion
        ////////////////
        private static void Create_Domain_GruposProduccion()
        {
            // Production groups from tm_GruposProduccion, keyed by Codigo and shown and ordered by
            // Nombre.
            gsDataDomain dataDomain = new gsDataDomain();
            dataDomain.Domain_Id = "DM_GRUPOS_PRODUCCION";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupData;
            dataDomain.Domain_Fieldsize = 60;

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
            dataDomain.Domain_Lookup.LookupName = "DM_GRUPOS_PRODUCCION";
            dataDomain.Domain_Lookup.LookupSourceKey = "Codigo";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "Nombre";
            dataDomain.Domain_Lookup.DataConnection = "main";
            dataDomain.Domain_Lookup.DataQuery = "SELECT * FROM tm_GruposProduccion order by Nombre";

            gsCommonDomains.DomainCollection.Add(dataDomain);
        }
		
		// DIFERENCIACIONES
        ////////////////
        private static void Create_Domain_Diferenciaciones()
        {
            // Differentiation records from t0_Diferenciaciones, keyed by Codigo and shown and
            // ordered by Nombre.
            gsDataDomain dataDomain = new gsDataDomain();
            dataDomain.Domain_Id = "DM_DIFERENCIACIONES";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupData;
            dataDomain.Domain_Fieldsize = 60;

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
            dataDomain.Domain_Lookup.LookupName = "DM_DIFERENCIACIONES";
            dataDomain.Domain_Lookup.LookupSourceKey = "Codigo";
            dataDomain.Domain_Lookup.LookupSourceDisplay = "Nombre";
            dataDomain.Domain_Lookup.DataConnection = "main";
            dataDomain.Domain_Lookup.DataQuery = "SELECT * FROM t0_Diferenciaciones order by Nombre";

            gsCommonDomains.DomainCollection.Add(dataDomain);
        }

        // Divisas
        private static void Create_Domain_Divisas()
        {
            // Currency lookup from tm_Divisas on main, keyed by Codigo and shown and ordered by
            // Nombre.
            gsDataDomain dataDomain = new gsDataDomain();
            dataDomain.Domain_Id = "DM_DIVISAS";
            dataDomain.Domain_Align = DataDomainAlign.Left;
            dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
            dataDomain.Domain_Kind = DataDomainKind.LookupData;
            dataDomain.Domain_Fieldsize = 60;

            dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
            dataDomain.Domain_Lookup.LookupName = "DM_DIVISAS";
dataDomain.Domain_Lookup.LookupSourceKey = "Codigo";
dataDomain.Domain_Lookup.LookupSourceDisplay = "Nombre";
dataDomain.Domain_Lookup.DataConnection = "main";
            // Besides every column, the query repeats codigo under the alias value, so each row
            // carries the code twice: once as Codigo for the key and once as value.
            dataDomain.Domain_Lookup.DataQuery = "SELECT *, codigo \"value\" FROM tm_Divisas order by Nombre";
// TableName is set here and in DM_IMPUESTOS, the only two DM_ lookups that give it.
dataDomain.Domain_Lookup.TableName = "tm_Divisas";

gsCommonDomains.DomainCollection.Add(dataDomain);
}

private static void Create_Domain_PrecioLibre()
{
// Free-price setting stored as one letter: S Siempre, N Nunca, U Usuario.
gsDataDomain dataDomain = new gsDataDomain();
dataDomain.Domain_Id = "DM_PRECIOLIBRE";
dataDomain.Domain_Align = DataDomainAlign.Left;
dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
dataDomain.Domain_Kind = DataDomainKind.LookupStatic;
dataDomain.MustBeTranstated = true;
dataDomain.Domain_Fieldsize = 20;

// No entry here is marked True.
dataDomain.Domain_Lookup.CreateValue("S", "Siempre", gsDataDomainLookUpValueStatEnum.False);
dataDomain.Domain_Lookup.CreateValue("N", "Nunca", gsDataDomainLookUpValueStatEnum.False);
dataDomain.Domain_Lookup.CreateValue("U", "Usuario", gsDataDomainLookUpValueStatEnum.False);

dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.List;
dataDomain.Domain_Lookup.LookupName = "DM_PRECIOLIBRE";
dataDomain.Domain_Lookup.LookupSourceKey = "Key";
dataDomain.Domain_Lookup.LookupSourceDisplay = "Value";

gsCommonDomains.DomainCollection.Add(dataDomain);
}

private static void Create_Domain_EstadoDocumento()
{
// Document states stored as one letter, with C Cerrado and D Descartado alongside A.
gsDataDomain dataDomain = new gsDataDomain();
dataDomain.Domain_Id = "DM_ESTADO_DOCUMENTO";
dataDomain.Domain_Align = DataDomainAlign.Left;
dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
dataDomain.Domain_Kind = DataDomainKind.LookupStatic;
dataDomain.MustBeTranstated = true;
dataDomain.Domain_Fieldsize = 20;

// Key "A" is shown as "Normal". No entry here is marked True.
dataDomain.Domain_Lookup.CreateValue("A", "Normal", gsDataDomainLookUpValueStatEnum.False);
dataDomain.Domain_Lookup.CreateValue("C", "Cerrado", gsDataDomainLookUpValueStatEnum.False);
dataDomain.Domain_Lookup.CreateValue("D", "Descartado", gsDataDomainLookUpValueStatEnum.False);

dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.List;
dataDomain.Domain_Lookup.LookupName = "DM_ESTADO_DOCUMENTO";
dataDomain.Domain_Lookup.LookupSourceKey = "Key";
dataDomain.Domain_Lookup.LookupSourceDisplay = "Value";

gsCommonDomains.DomainCollection.Add(dataDomain);
}

private static void Create_Domain_TipoTarifa()
{
// Tariff kind list with a field size of 1. This matches its one-character keys 1 Venta and 2
// Compra, the same values that the sales and purchase tariff queries filter on.
gsDataDomain dataDomain = new gsDataDomain();
dataDomain.Domain_Id = "DM_TIPO_TARIFA";
dataDomain.Domain_Align = DataDomainAlign.Left;
dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
dataDomain.Domain_Kind = DataDomainKind.LookupStatic;
dataDomain.MustBeTranstated = true;
dataDomain.Domain_Fieldsize = 1;

dataDomain.Domain_Lookup.CreateValue("1", "Venta", gsDataDomainLookUpValueStatEnum.True);
dataDomain.Domain_Lookup.CreateValue("2", "Compra", gsDataDomainLookUpValueStatEnum.False);

dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.List;
dataDomain.Domain_Lookup.LookupName = "DM_TIPO_TARIFA";
dataDomain.Domain_Lookup.LookupSourceKey = "Key";
dataDomain.Domain_Lookup.LookupSourceDisplay = "Value";

gsCommonDomains.DomainCollection.Add(dataDomain);
}

private static void Create_Domain_Recargo()
{
// Surcharge flag, also sized 1, holding the one-character keys N Sin Recargo and S Con Recargo.
gsDataDomain dataDomain = new gsDataDomain();
dataDomain.Domain_Id = "DM_RECARGO";
dataDomain.Domain_Align = DataDomainAlign.Left;
dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
dataDomain.Domain_Kind = DataDomainKind.LookupStatic;
dataDomain.MustBeTranstated = true;
dataDomain.Domain_Fieldsize = 1;

dataDomain.Domain_Lookup.CreateValue("N", "Sin Recargo", gsDataDomainLookUpValueStatEnum.False);
// Here the principal entry is "S", while "N" is added first. The order of CreateValue calls and
// the True flag are set independently.
dataDomain.Domain_Lookup.CreateValue("S", "Con Recargo", gsDataDomainLookUpValueStatEnum.True);

dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.List;
dataDomain.Domain_Lookup.LookupName = "DM_RECARGO";
dataDomain.Domain_Lookup.LookupSourceKey = "Key";
dataDomain.Domain_Lookup.LookupSourceDisplay = "Value";

gsCommonDomains.DomainCollection.Add(dataDomain);
}

// Impuestos
private static void Create_Domain_Impuestos()
{
// Tax lookup from tm_Impuestos on main, keyed by Codigo and shown and ordered by Nombre, with
// TableName set as in DM_DIVISAS.
gsDataDomain dataDomain = new gsDataDomain();
dataDomain.Domain_Id = "DM_IMPUESTOS";
dataDomain.Domain_Align = DataDomainAlign.Left;
dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
dataDomain.Domain_Kind = DataDomainKind.LookupData;
dataDomain.Domain_Fieldsize = 60;

dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
dataDomain.Domain_Lookup.LookupName = "DM_IMPUESTOS";
dataDomain.Domain_Lookup.LookupSourceKey = "Codigo";
dataDomain.Domain_Lookup.LookupSourceDisplay = "Nombre";
dataDomain.Domain_Lookup.DataConnection = "main";
dataDomain.Domain_Lookup.DataQuery = "SELECT * FROM tm_Impuestos order by Nombre";
dataDomain.Domain_Lookup.TableName = "tm_Impuestos";

gsCommonDomains.DomainCollection.Add(dataDomain);
}

/// <summary>
/// First of the NEXT_ domains. Each reads one code column under the alias NEXT, which is the column
/// LookupSourceDisplay names. The query computes no maximum or next value; it returns every
/// existing code as is. Codes 1, 2 and 10 in tm_Clientes come back as three NEXT rows.
/// </summary>
private static void Create_Domain_Next_Cliente()
{
gsDataDomain dataDomain = new gsDataDomain();
dataDomain.Domain_Id = "NEXT_CLIENTE";
dataDomain.Domain_Align = DataDomainAlign.Left;
dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
dataDomain.Domain_Kind = DataDomainKind.LookupData;
dataDomain.Domain_Fieldsize = 60;

dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
dataDomain.Domain_Lookup.LookupName = "NEXT_CLIENTE";
dataDomain.Domain_Lookup.LookupSourceKey = "";
dataDomain.Domain_Lookup.LookupSourceDisplay = "NEXT";
dataDomain.Domain_Lookup.DataConnection = "main";
// There is no ORDER BY, so row order is whatever the database returns. An empty tm_Clientes yields
// no rows.
dataDomain.Domain_Lookup.DataQuery = "select Codigo \"NEXT\" from tm_Clientes";

gsCommonDomains.DomainCollection.Add(dataDomain);
}

private static void Create_Domain_Next_Proveedor()
{
// Same NEXT pattern over tm_Proveedores: every supplier Codigo comes back under NEXT, with no
// order, filter or aggregate.
gsDataDomain dataDomain = new gsDataDomain();
dataDomain.Domain_Id = "NEXT_PROVEEDOR";
dataDomain.Domain_Align = DataDomainAlign.Left;
dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
dataDomain.Domain_Kind = DataDomainKind.LookupData;
dataDomain.Domain_Fieldsize = 60;

dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
dataDomain.Domain_Lookup.LookupName = "NEXT_PROVEEDOR";
dataDomain.Domain_Lookup.LookupSourceKey = "";
dataDomain.Domain_Lookup.LookupSourceDisplay = "NEXT";
dataDomain.Domain_Lookup.DataConnection = "main";
dataDomain.Domain_Lookup.DataQuery = "select Codigo \"NEXT\" from tm_Proveedores";

gsCommonDomains.DomainCollection.Add(dataDomain);
}

private static void Create_Domain_Next_Tarifa()
{
// Reads every tariff code, inactive ones included, because unlike DM_TARIFAS there is no Estado
// condition.
gsDataDomain dataDomain = new gsDataDomain();
dataDomain.Domain_Id = "NEXT_TARIFA";
dataDomain.Domain_Align = DataDomainAlign.Left;
dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
dataDomain.Domain_Kind = DataDomainKind.LookupData;
dataDomain.Domain_Fieldsize = 60;

dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
dataDomain.Domain_Lookup.LookupName = "NEXT_TARIFA";
dataDomain.Domain_Lookup.LookupSourceKey = "";
dataDomain.Domain_Lookup.LookupSourceDisplay = "NEXT";
dataDomain.Domain_Lookup.DataConnection = "main";
dataDomain.Domain_Lookup.DataQuery = "select Codigo \"NEXT\" from tm_Tarifas";
dataDomain.Domain_Lookup.TableName = "tm_Clientes";

gsCommonDomains.DomainCollection.Add(dataDomain);
}

private static void Create_Domain_Next_Zona()
{
// Returns every zone Codigo from tm_Zonas under the alias NEXT.
gsDataDomain dataDomain = new gsDataDomain();
dataDomain.Domain_Id = "NEXT_ZONA";
dataDomain.Domain_Align = DataDomainAlign.Left;
dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
dataDomain.Domain_Kind = DataDomainKind.LookupData;
dataDomain.Domain_Fieldsize = 60;

dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
dataDomain.Domain_Lookup.LookupName = "NEXT_ZONA";
dataDomain.Domain_Lookup.LookupSourceKey = "";
dataDomain.Domain_Lookup.LookupSourceDisplay = "NEXT";
dataDomain.Domain_Lookup.DataConnection = "main";
dataDomain.Domain_Lookup.DataQuery = "select Codigo \"NEXT\" from tm_Zonas";
dataDomain.Domain_Lookup.TableName = "tm_Clientes";

gsCommonDomains.DomainCollection.Add(dataDomain);
}

private static void Create_Domain_Next_Descuento()
{
// Returns every discount Codigo from tm_Descuentos under the alias NEXT.
gsDataDomain dataDomain = new gsDataDomain();
dataDomain.Domain_Id = "NEXT_DESCUENTO";
dataDomain.Domain_Align = DataDomainAlign.Left;
dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
dataDomain.Domain_Kind = DataDomainKind.LookupData;
dataDomain.Domain_Fieldsize = 60;

dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
dataDomain.Domain_Lookup.LookupName = "NEXT_DESCUENTO";
dataDomain.Domain_Lookup.LookupSourceKey = "";
dataDomain.Domain_Lookup.LookupSourceDisplay = "NEXT";
dataDomain.Domain_Lookup.DataConnection = "main";
dataDomain.Domain_Lookup.DataQuery = "select Codigo \"NEXT\" from tm_Descuentos";
dataDomain.Domain_Lookup.TableName = "tm_Clientes";

gsCommonDomains.DomainCollection.Add(dataDomain);
}

private static void Create_Domain_Next_Puesto()
{
// The query also returns Zona_Codigo, so each NEXT code arrives paired with its zone. It is the
// only NEXT query here with a second column.
gsDataDomain dataDomain = new gsDataDomain();
dataDomain.Domain_Id = "NEXT_PUESTO";
dataDomain.Domain_Align = DataDomainAlign.Left;
dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
dataDomain.Domain_Kind = DataDomainKind.LookupData;
dataDomain.Domain_Fieldsize = 60;

dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
dataDomain.Domain_Lookup.LookupName = "NEXT_PUESTO";
dataDomain.Domain_Lookup.LookupSourceKey = "";
dataDomain.Domain_Lookup.LookupSourceDisplay = "NEXT";
dataDomain.Domain_Lookup.DataConnection = "main";
dataDomain.Domain_Lookup.DataQuery = "select Zona_Codigo, Codigo \"NEXT\" from tm_PuestosConsumo";
dataDomain.Domain_Lookup.TableName = "tm_Clientes";

gsCommonDomains.DomainCollection.Add(dataDomain);
}

private static void Create_Domain_Next_Familia()
{
// Returns every family Codigo under NEXT, with TableName naming tm_Familias, the same table the
// query reads.
gsDataDomain dataDomain = new gsDataDomain();
dataDomain.Domain_Id = "NEXT_FAMILIA";
dataDomain.Domain_Align = DataDomainAlign.Left;
dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
dataDomain.Domain_Kind = DataDomainKind.LookupData;
dataDomain.Domain_Fieldsize = 60;

dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
dataDomain.Domain_Lookup.LookupName = "NEXT_FAMILIA";
dataDomain.Domain_Lookup.LookupSourceKey = "";
dataDomain.Domain_Lookup.LookupSourceDisplay = "NEXT";
dataDomain.Domain_Lookup.DataConnection = "main";
dataDomain.Domain_Lookup.DataQuery = "select Codigo \"NEXT\" from tm_Familias";
dataDomain.Domain_Lookup.TableName = "tm_Familias";

gsCommonDomains.DomainCollection.Add(dataDomain);
}

private static void Create_Domain_Next_Articulo()
{
// Only rows whose PerteneceA is null are read, so an article row with PerteneceA set contributes
// no code here, although DM_ARTICULOS lists it.
gsDataDomain dataDomain = new gsDataDomain();
dataDomain.Domain_Id = "NEXT_ARTICULO";
dataDomain.Domain_Align = DataDomainAlign.Left;
dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
dataDomain.Domain_Kind = DataDomainKind.LookupData;
dataDomain.Domain_Fieldsize = 60;

dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
dataDomain.Domain_Lookup.LookupName = "NEXT_ARTICULO";
dataDomain.Domain_Lookup.LookupSourceKey = "";
dataDomain.Domain_Lookup.LookupSourceDisplay = "NEXT";
dataDomain.Domain_Lookup.DataConnection = "main";
dataDomain.Domain_Lookup.DataQuery = "select Codigo \"NEXT\" from tm_Articulos where PerteneceA is null";
dataDomain.Domain_Lookup.TableName = "tm_Articulos";

gsCommonDomains.DomainCollection.Add(dataDomain);
}

private static void Create_Domain_Next_Propiedad()
{
// Every property Codigo from t0_Propiedades under NEXT, with TableName naming the same table.
gsDataDomain dataDomain = new gsDataDomain();
dataDomain.Domain_Id = "NEXT_PROPIEDAD";
dataDomain.Domain_Align = DataDomainAlign.Left;
dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
dataDomain.Domain_Kind = DataDomainKind.LookupData;
dataDomain.Domain_Fieldsize = 60;

dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
dataDomain.Domain_Lookup.LookupName = "NEXT_PROPIEDAD";
dataDomain.Domain_Lookup.LookupSourceKey = "";
dataDomain.Domain_Lookup.LookupSourceDisplay = "NEXT";
dataDomain.Domain_Lookup.DataConnection = "main";
dataDomain.Domain_Lookup.DataQuery = "select Codigo \"NEXT\" from t0_Propiedades";
dataDomain.Domain_Lookup.TableName = "t0_Propiedades";

gsCommonDomains.DomainCollection.Add(dataDomain);
}

private static void Create_Domain_Next_PropiedadesValor()
{
// Every property-value Codigo from t0_PropiedadesValores under NEXT, across all properties, since
// no property is given to the query.
gsDataDomain dataDomain = new gsDataDomain();
dataDomain.Domain_Id = "NEXT_PROPIEDADES_VALOR";
dataDomain.Domain_Align = DataDomainAlign.Left;
dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
dataDomain.Domain_Kind = DataDomainKind.LookupData;
dataDomain.Domain_Fieldsize = 60;

dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
dataDomain.Domain_Lookup.LookupName = "NEXT_PROPIEDADES_VALOR";
dataDomain.Domain_Lookup.LookupSourceKey = "";
dataDomain.Domain_Lookup.LookupSourceDisplay = "NEXT";
dataDomain.Domain_Lookup.DataConnection = "main";
dataDomain.Domain_Lookup.DataQuery = "select Codigo \"NEXT\" from t0_PropiedadesValores";
dataDomain.Domain_Lookup.TableName = "t0_PropiedadesValores";

gsCommonDomains.DomainCollection.Add(dataDomain);
}

private static void Create_Domain_Next_Modificador()
{
// Every modifier Codigo from t0_Modificadores under NEXT.
gsDataDomain dataDomain = new gsDataDomain();
dataDomain.Domain_Id = "NEXT_MODIFICADOR";
dataDomain.Domain_Align = DataDomainAlign.Left;
dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
dataDomain.Domain_Kind = DataDomainKind.LookupData;
dataDomain.Domain_Fieldsize = 60;

dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
dataDomain.Domain_Lookup.LookupName = "NEXT_MODIFICADOR";
dataDomain.Domain_Lookup.LookupSourceKey = "";
dataDomain.Domain_Lookup.LookupSourceDisplay = "NEXT";
dataDomain.Domain_Lookup.DataConnection = "main";
dataDomain.Domain_Lookup.DataQuery = "select Codigo \"NEXT\" from t0_Modificadores";
dataDomain.Domain_Lookup.TableName = "t0_Modificadores";

gsCommonDomains.DomainCollection.Add(dataDomain);
}

private static void Create_Domain_Next_ModificadoresValor()
{
// Every code from t0_ModificadoresValores under NEXT. No DM_ lookup in this file reads that table.
gsDataDomain dataDomain = new gsDataDomain();
dataDomain.Domain_Id = "NEXT_MODIFICADORES_VALOR";
dataDomain.Domain_Align = DataDomainAlign.Left;
dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
dataDomain.Domain_Kind = DataDomainKind.LookupData;
dataDomain.Domain_Fieldsize = 60;

dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
dataDomain.Domain_Lookup.LookupName = "NEXT_MODIFICADORES_VALOR";
dataDomain.Domain_Lookup.LookupSourceKey = "";
dataDomain.Domain_Lookup.LookupSourceDisplay = "NEXT";
dataDomain.Domain_Lookup.DataConnection = "main";
dataDomain.Domain_Lookup.DataQuery = "select Codigo \"NEXT\" from t0_ModificadoresValores";
dataDomain.Domain_Lookup.TableName = "t0_ModificadoresValores";

gsCommonDomains.DomainCollection.Add(dataDomain);
}

private static void Create_Domain_Next_Pack()
{
// Every pack Codigo from t0_Packs under NEXT.
gsDataDomain dataDomain = new gsDataDomain();
dataDomain.Domain_Id = "NEXT_PACK";
dataDomain.Domain_Align = DataDomainAlign.Left;
dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
dataDomain.Domain_Kind = DataDomainKind.LookupData;
dataDomain.Domain_Fieldsize = 60;

dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
dataDomain.Domain_Lookup.LookupName = "NEXT_PACK";
dataDomain.Domain_Lookup.LookupSourceKey = "";
dataDomain.Domain_Lookup.LookupSourceDisplay = "NEXT";
dataDomain.Domain_Lookup.DataConnection = "main";
dataDomain.Domain_Lookup.DataQuery = "select Codigo \"NEXT\" from t0_Packs";
dataDomain.Domain_Lookup.TableName = "t0_Packs";

gsCommonDomains.DomainCollection.Add(dataDomain);
}

private static void Create_Domain_Next_PacksValor()
{
// Every code from t0_PacksValores under NEXT, with TableName naming the same table.
gsDataDomain dataDomain = new gsDataDomain();
dataDomain.Domain_Id = "NEXT_PACKS_VALOR";
dataDomain.Domain_Align = DataDomainAlign.Left;
dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
dataDomain.Domain_Kind = DataDomainKind.LookupData;
dataDomain.Domain_Fieldsize = 60;

dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
dataDomain.Domain_Lookup.LookupName = "NEXT_PACKS_VALOR";
dataDomain.Domain_Lookup.LookupSourceKey = "";
dataDomain.Domain_Lookup.LookupSourceDisplay = "NEXT";
dataDomain.Domain_Lookup.DataConnection = "main";
dataDomain.Domain_Lookup.DataQuery = "select Codigo \"NEXT\" from t0_PacksValores";
dataDomain.Domain_Lookup.TableName = "t0_PacksValores";

gsCommonDomains.DomainCollection.Add(dataDomain);
}

private static void Create_Domain_Next_Diferenciacion()
{
// Every differentiation Codigo from t0_Diferenciaciones under NEXT. The next two domains read
// other columns of the same table.
gsDataDomain dataDomain = new gsDataDomain();
dataDomain.Domain_Id = "NEXT_DIFERENCIACION";
dataDomain.Domain_Align = DataDomainAlign.Left;
dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
dataDomain.Domain_Kind = DataDomainKind.LookupData;
dataDomain.Domain_Fieldsize = 60;

dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
dataDomain.Domain_Lookup.LookupName = "NEXT_DIFERENCIACION";
dataDomain.Domain_Lookup.LookupSourceKey = "";
dataDomain.Domain_Lookup.LookupSourceDisplay = "NEXT";
dataDomain.Domain_Lookup.DataConnection = "main";
dataDomain.Domain_Lookup.DataQuery = "select Codigo \"NEXT\" from t0_Diferenciaciones";
dataDomain.Domain_Lookup.TableName = "t0_Diferenciaciones";

gsCommonDomains.DomainCollection.Add(dataDomain);
}

private static void Create_Domain_Next_Diferenciacion_PosCodigo()
{
// Reads PosCodigo rather than Codigo from t0_Diferenciaciones, still aliased NEXT so that the
// display column setting stays the same.
gsDataDomain dataDomain = new gsDataDomain();
dataDomain.Domain_Id = "NEXT_DIFERENCIACION_POSCODIGO";
dataDomain.Domain_Align = DataDomainAlign.Left;
dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
dataDomain.Domain_Kind = DataDomainKind.LookupData;
dataDomain.Domain_Fieldsize = 60;

dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
dataDomain.Domain_Lookup.LookupName = "NEXT_DIFERENCIACION_POSCODIGO";
dataDomain.Domain_Lookup.LookupSourceKey = "";
dataDomain.Domain_Lookup.LookupSourceDisplay = "NEXT";
dataDomain.Domain_Lookup.DataConnection = "main";
dataDomain.Domain_Lookup.DataQuery = "select PosCodigo \"NEXT\" from t0_Diferenciaciones";
dataDomain.Domain_Lookup.TableName = "t0_Diferenciaciones";

gsCommonDomains.DomainCollection.Add(dataDomain);
}

private static void Create_Domain_Next_Diferenciacion_PosCodigoBarra()
{
// Reads PosCodBarra from t0_Diferenciaciones under NEXT. The Domain_Id spells the column
// differently from the query.
gsDataDomain dataDomain = new gsDataDomain();
dataDomain.Domain_Id = "NEXT_DIFERENCIACION_POSCODIGOBARRA";
dataDomain.Domain_Align = DataDomainAlign.Left;
dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
dataDomain.Domain_Kind = DataDomainKind.LookupData;
dataDomain.Domain_Fieldsize = 60;

dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
dataDomain.Domain_Lookup.LookupName = "NEXT_DIFERENCIACION_POSCODIGOBARRA";
dataDomain.Domain_Lookup.LookupSourceKey = "";
dataDomain.Domain_Lookup.LookupSourceDisplay = "NEXT";
dataDomain.Domain_Lookup.DataConnection = "main";
dataDomain.Domain_Lookup.DataQuery = "select PosCodBarra \"NEXT\" from t0_Diferenciaciones";
dataDomain.Domain_Lookup.TableName = "t0_Diferenciaciones";

gsCommonDomains.DomainCollection.Add(dataDomain);
}

private static void Create_Domain_Next_DiferenciacionesValor()
{
// Every code from t0_DiferenciacionesValores under NEXT.
gsDataDomain dataDomain = new gsDataDomain();
dataDomain.Domain_Id = "NEXT_DIFERENCIACIONES_VALOR";
dataDomain.Domain_Align = DataDomainAlign.Left;
dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
dataDomain.Domain_Kind = DataDomainKind.LookupData;
dataDomain.Domain_Fieldsize = 60;

dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
dataDomain.Domain_Lookup.LookupName = "NEXT_DIFERENCIACIONES_VALOR";
dataDomain.Domain_Lookup.LookupSourceKey = "";
dataDomain.Domain_Lookup.LookupSourceDisplay = "NEXT";
dataDomain.Domain_Lookup.DataConnection = "main";
dataDomain.Domain_Lookup.DataQuery = "select Codigo \"NEXT\" from t0_DiferenciacionesValores";
dataDomain.Domain_Lookup.TableName = "t0_DiferenciacionesValores";

gsCommonDomains.DomainCollection.Add(dataDomain);
}

private static void Create_Domain_Next_Usuario()
{
// Every user Codigo from ts_Usuarios under NEXT.
gsDataDomain dataDomain = new gsDataDomain();
dataDomain.Domain_Id = "NEXT_USUARIO";
dataDomain.Domain_Align = DataDomainAlign.Left;
dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
dataDomain.Domain_Kind = DataDomainKind.LookupData;
dataDomain.Domain_Fieldsize = 60;

dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
dataDomain.Domain_Lookup.LookupName = "NEXT_USUARIO";
dataDomain.Domain_Lookup.LookupSourceKey = "";
dataDomain.Domain_Lookup.LookupSourceDisplay = "NEXT";
dataDomain.Domain_Lookup.DataConnection = "main";
dataDomain.Domain_Lookup.DataQuery = "select Codigo \"NEXT\" from ts_Usuarios";
dataDomain.Domain_Lookup.TableName = "ts_Usuarios";

gsCommonDomains.DomainCollection.Add(dataDomain);
}

private static void Create_Domain_Next_Medios()
{
// Every payment-method Codigo from tm_MediosPago, registered under the singular Domain_Id
// NEXT_MEDIO.
gsDataDomain dataDomain = new gsDataDomain();
dataDomain.Domain_Id = "NEXT_MEDIO";
dataDomain.Domain_Align = DataDomainAlign.Left;
dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
dataDomain.Domain_Kind = DataDomainKind.LookupData;
dataDomain.Domain_Fieldsize = 60;

dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
dataDomain.Domain_Lookup.LookupName = "NEXT_MEDIO";
dataDomain.Domain_Lookup.LookupSourceKey = "";
dataDomain.Domain_Lookup.LookupSourceDisplay = "NEXT";
dataDomain.Domain_Lookup.DataConnection = "main";
dataDomain.Domain_Lookup.DataQuery = "select Codigo \"NEXT\" from tm_MediosPago";
dataDomain.Domain_Lookup.TableName = "tm_MediosPago";

gsCommonDomains.DomainCollection.Add(dataDomain);
}

private static void Create_Domain_Next_GruposProduccion()
{
// Every production-group Codigo from tm_GruposProduccion, registered as NEXT_GRUPOPRODUCCION.
gsDataDomain dataDomain = new gsDataDomain();
dataDomain.Domain_Id = "NEXT_GRUPOPRODUCCION";
dataDomain.Domain_Align = DataDomainAlign.Left;
dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
dataDomain.Domain_Kind = DataDomainKind.LookupData;
dataDomain.Domain_Fieldsize = 60;

dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
dataDomain.Domain_Lookup.LookupName = "NEXT_GRUPOPRODUCCION";
dataDomain.Domain_Lookup.LookupSourceKey = "";
dataDomain.Domain_Lookup.LookupSourceDisplay = "NEXT";
dataDomain.Domain_Lookup.DataConnection = "main";
dataDomain.Domain_Lookup.DataQuery = "select Codigo \"NEXT\" from tm_GruposProduccion";
dataDomain.Domain_Lookup.TableName = "tm_GruposProduccion";

gsCommonDomains.DomainCollection.Add(dataDomain);
}

private static void Create_Domain_Next_Impuestos()
{
// Every tax Codigo from tm_Impuestos, registered as NEXT_IMPUESTO.
gsDataDomain dataDomain = new gsDataDomain();
dataDomain.Domain_Id = "NEXT_IMPUESTO";
dataDomain.Domain_Align = DataDomainAlign.Left;
dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
dataDomain.Domain_Kind = DataDomainKind.LookupData;
dataDomain.Domain_Fieldsize = 60;

dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
dataDomain.Domain_Lookup.LookupName = "NEXT_IMPUESTO";
dataDomain.Domain_Lookup.LookupSourceKey = "";
dataDomain.Domain_Lookup.LookupSourceDisplay = "NEXT";
dataDomain.Domain_Lookup.DataConnection = "main";
dataDomain.Domain_Lookup.DataQuery = "select Codigo \"NEXT\" from tm_Impuestos";
dataDomain.Domain_Lookup.TableName = "tm_Impuestos";

gsCommonDomains.DomainCollection.Add(dataDomain);
}

private static void Create_Domain_Next_Divisas()
{
// Every currency Codigo from tm_Divisas, registered as NEXT_DIVISA.
gsDataDomain dataDomain = new gsDataDomain();
dataDomain.Domain_Id = "NEXT_DIVISA";
dataDomain.Domain_Align = DataDomainAlign.Left;
dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
dataDomain.Domain_Kind = DataDomainKind.LookupData;
dataDomain.Domain_Fieldsize = 60;

dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.BBDD;
dataDomain.Domain_Lookup.LookupName = "NEXT_DIVISA";
dataDomain.Domain_Lookup.LookupSourceKey = "";
dataDomain.Domain_Lookup.LookupSourceDisplay = "NEXT";
dataDomain.Domain_Lookup.DataConnection = "main";
dataDomain.Domain_Lookup.DataQuery = "select Codigo \"NEXT\" from tm_Divisas";
dataDomain.Domain_Lookup.TableName = "tm_Divisas";

gsCommonDomains.DomainCollection.Add(dataDomain);
}

private static void Create_Domain_Cocina1()
{
gsDataDomain dataDomain = new gsDataDomain();
dataDomain.Domain_Id = "DM_COCINA1";
dataDomain.Domain_Align = DataDomainAlign.Left;
dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
dataDomain.Domain_Kind = DataDomainKind.LookupStatic;
dataDomain.MustBeTranstated = true;
dataDomain.Domain_Fieldsize = 20;

dataDomain.Domain_Lookup.CreateValue("A", "Impresora de Cocina 1", gsDataDomainLookUpValueStatEnum.True);
dataDomain.Domain_Lookup.CreateValue("I", "Impresora de Cocina 1", gsDataDomainLookUpValueStatEnum.False);

dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.List;
dataDomain.Domain_Lookup.LookupName = "DM_COCINA1";
dataDomain.Domain_Lookup.LookupSourceKey = "Key";
dataDomain.Domain_Lookup.LookupSourceDisplay = "Value";

gsCommonDomains.DomainCollection.Add(dataDomain);
}

private static void Create_Domain_Cocina2()
{
// Same A/I list as DM_COCINA1 with the text for printer 2.
gsDataDomain dataDomain = new gsDataDomain();
dataDomain.Domain_Id = "DM_COCINA2";
dataDomain.Domain_Align = DataDomainAlign.Left;
dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
dataDomain.Domain_Kind = DataDomainKind.LookupStatic;
dataDomain.MustBeTranstated = true;
dataDomain.Domain_Fieldsize = 20;

dataDomain.Domain_Lookup.CreateValue("A", "Impresora de Cocina 2", gsDataDomainLookUpValueStatEnum.True);
dataDomain.Domain_Lookup.CreateValue("I", "Impresora de Cocina 2", gsDataDomainLookUpValueStatEnum.False);

dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.List;
dataDomain.Domain_Lookup.LookupName = "DM_COCINA2";
dataDomain.Domain_Lookup.LookupSourceKey = "Key";
dataDomain.Domain_Lookup.LookupSourceDisplay = "Value";

gsCommonDomains.DomainCollection.Add(dataDomain);
}

private static void Create_Domain_Cocina3()
{
// Same A/I list with the text for printer 3.
gsDataDomain dataDomain = new gsDataDomain();
dataDomain.Domain_Id = "DM_COCINA3";
dataDomain.Domain_Align = DataDomainAlign.Left;
dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
dataDomain.Domain_Kind = DataDomainKind.LookupStatic;
dataDomain.MustBeTranstated = true;
dataDomain.Domain_Fieldsize = 20;

dataDomain.Domain_Lookup.CreateValue("A", "Impresora de Cocina 3", gsDataDomainLookUpValueStatEnum.True);
dataDomain.Domain_Lookup.CreateValue("I", "Impresora de Cocina 3", gsDataDomainLookUpValueStatEnum.False);

dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.List;
dataDomain.Domain_Lookup.LookupName = "DM_COCINA3";
dataDomain.Domain_Lookup.LookupSourceKey = "Key";
dataDomain.Domain_Lookup.LookupSourceDisplay = "Value";

gsCommonDomains.DomainCollection.Add(dataDomain);
}

private static void Create_Domain_Cocina4()
{
// Same A/I list with the text for printer 4.
gsDataDomain dataDomain = new gsDataDomain();
dataDomain.Domain_Id = "DM_COCINA4";
dataDomain.Domain_Align = DataDomainAlign.Left;
dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
dataDomain.Domain_Kind = DataDomainKind.LookupStatic;
dataDomain.MustBeTranstated = true;
dataDomain.Domain_Fieldsize = 20;

dataDomain.Domain_Lookup.CreateValue("A", "Impresora de Cocina 4", gsDataDomainLookUpValueStatEnum.True);
dataDomain.Domain_Lookup.CreateValue("I", "Impresora de Cocina 4", gsDataDomainLookUpValueStatEnum.False);

dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.List;
dataDomain.Domain_Lookup.LookupName = "DM_COCINA4";
dataDomain.Domain_Lookup.LookupSourceKey = "Key";
dataDomain.Domain_Lookup.LookupSourceDisplay = "Value";

gsCommonDomains.DomainCollection.Add(dataDomain);
}

private static void Create_Domain_Cocina5()
{
// Same A/I list with the text for printer 5.
gsDataDomain dataDomain = new gsDataDomain();
dataDomain.Domain_Id = "DM_COCINA5";
dataDomain.Domain_Align = DataDomainAlign.Left;
dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
dataDomain.Domain_Kind = DataDomainKind.LookupStatic;
dataDomain.MustBeTranstated = true;
dataDomain.Domain_Fieldsize = 20;

dataDomain.Domain_Lookup.CreateValue("A", "Impresora de Cocina 5", gsDataDomainLookUpValueStatEnum.True);
dataDomain.Domain_Lookup.CreateValue("I", "Impresora de Cocina 5", gsDataDomainLookUpValueStatEnum.False);

dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.List;
dataDomain.Domain_Lookup.LookupName = "DM_COCINA5";
dataDomain.Domain_Lookup.LookupSourceKey = "Key";
dataDomain.Domain_Lookup.LookupSourceDisplay = "Value";

gsCommonDomains.DomainCollection.Add(dataDomain);
}

private static void Create_Domain_Cocina6()
{
// Same A/I list with the text for printer 6, the last of the per-printer domains.
gsDataDomain dataDomain = new gsDataDomain();
dataDomain.Domain_Id = "DM_COCINA6";
dataDomain.Domain_Align = DataDomainAlign.Left;
dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
dataDomain.Domain_Kind = DataDomainKind.LookupStatic;
dataDomain.MustBeTranstated = true;
dataDomain.Domain_Fieldsize = 20;

dataDomain.Domain_Lookup.CreateValue("A", "Impresora de Cocina 6", gsDataDomainLookUpValueStatEnum.True);
dataDomain.Domain_Lookup.CreateValue("I", "Impresora de Cocina 6", gsDataDomainLookUpValueStatEnum.False);

dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.List;
dataDomain.Domain_Lookup.LookupName = "DM_COCINA6";
dataDomain.Domain_Lookup.LookupSourceKey = "Key";
dataDomain.Domain_Lookup.LookupSourceDisplay = "Value";

gsCommonDomains.DomainCollection.Add(dataDomain);
}

private static void Create_Domain_ControlaStock()
{
// S/N stock-control flag with S as True. The DM_STOCKNORMAL query keeps only articles whose
// ControlaStock holds this same 'S' value.
gsDataDomain dataDomain = new gsDataDomain();
dataDomain.Domain_Id = "DM_CONTROLASTOCK";
dataDomain.Domain_Align = DataDomainAlign.Left;
dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
dataDomain.Domain_Kind = DataDomainKind.LookupStatic;
dataDomain.MustBeTranstated = true;
dataDomain.Domain_Fieldsize = 20;

dataDomain.Domain_Lookup.CreateValue("S", "Controla Stock", gsDataDomainLookUpValueStatEnum.True);
dataDomain.Domain_Lookup.CreateValue("N", "No Controla Stock", gsDataDomainLookUpValueStatEnum.False);

dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.List;
dataDomain.Domain_Lookup.LookupName = "DM_CONTROLASTOCK";
dataDomain.Domain_Lookup.LookupSourceKey = "Key";
dataDomain.Domain_Lookup.LookupSourceDisplay = "Value";

gsCommonDomains.DomainCollection.Add(dataDomain);
}

private static void Create_Domain_Devolucion()
{
// S/N returns flag: S Permite Devolución is True and N is False.
gsDataDomain dataDomain = new gsDataDomain();
dataDomain.Domain_Id = "DM_DEVOLUCION";
dataDomain.Domain_Align = DataDomainAlign.Left;
dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
dataDomain.Domain_Kind = DataDomainKind.LookupStatic;
dataDomain.MustBeTranstated = true;
dataDomain.Domain_Fieldsize = 20;

dataDomain.Domain_Lookup.CreateValue("S", "Permite Devolución", gsDataDomainLookUpValueStatEnum.True);
dataDomain.Domain_Lookup.CreateValue("N", "No Permite Devolución", gsDataDomainLookUpValueStatEnum.False);

dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.List;
dataDomain.Domain_Lookup.LookupName = "DM_DEVOLUCION";
dataDomain.Domain_Lookup.LookupSourceKey = "Key";
dataDomain.Domain_Lookup.LookupSourceDisplay = "Value";

gsCommonDomains.DomainCollection.Add(dataDomain);
}

private static void Create_Domain_FuerzaModificadores()
{
// S/N flag for forcing modifiers, with S as the True entry.
gsDataDomain dataDomain = new gsDataDomain();
dataDomain.Domain_Id = "DM_FUERZAMODIFICADORES";
dataDomain.Domain_Align = DataDomainAlign.Left;
dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
dataDomain.Domain_Kind = DataDomainKind.LookupStatic;
dataDomain.MustBeTranstated = true;
dataDomain.Domain_Fieldsize = 20;

dataDomain.Domain_Lookup.CreateValue("S", "Forzar Modificadores", gsDataDomainLookUpValueStatEnum.True);
dataDomain.Domain_Lookup.CreateValue("N", "No Forzar Modificadores", gsDataDomainLookUpValueStatEnum.False);

dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.List;
dataDomain.Domain_Lookup.LookupName = "DM_FUERZAMODIFICADORES";
dataDomain.Domain_Lookup.LookupSourceKey = "Key";
dataDomain.Domain_Lookup.LookupSourceDisplay = "Value";

gsCommonDomains.DomainCollection.Add(dataDomain);
}

private static void Create_Domain_FuerzaSuplementos()
{
// S/N flag for forcing supplements, with S as the True entry.
gsDataDomain dataDomain = new gsDataDomain();
dataDomain.Domain_Id = "DM_FUERZASUPLEMENTOS";
dataDomain.Domain_Align = DataDomainAlign.Left;
dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
dataDomain.Domain_Kind = DataDomainKind.LookupStatic;
dataDomain.MustBeTranstated = true;
dataDomain.Domain_Fieldsize = 20;

dataDomain.Domain_Lookup.CreateValue("S", "Forzar Suplementos", gsDataDomainLookUpValueStatEnum.True);
dataDomain.Domain_Lookup.CreateValue("N", "No Forzar Suplementos", gsDataDomainLookUpValueStatEnum.False);

dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.List;
dataDomain.Domain_Lookup.LookupName = "DM_FUERZASUPLEMENTOS";
dataDomain.Domain_Lookup.LookupSourceKey = "Key";
dataDomain.Domain_Lookup.LookupSourceDisplay = "Value";

gsCommonDomains.DomainCollection.Add(dataDomain);
}

private static void Create_Domain_Iva_Tarifas()
{
// Choice between two tax slots keyed 1 and 2, with 1 as the True entry. Like the two parts lists,
// it calls AttachBinding before it is added.
gsDataDomain dataDomain = new gsDataDomain();
dataDomain.Domain_Id = "DM_IVA_TARIFAS";
dataDomain.Domain_Align = DataDomainAlign.Left;
dataDomain.Domain_InfoKind = DataDomainInfoKind.String;
dataDomain.Domain_Kind = DataDomainKind.LookupStatic;
dataDomain.MustBeTranstated = true;
dataDomain.Domain_Fieldsize = 20;

dataDomain.Domain_Lookup.CreateValue("1", "Impuesto 1", gsDataDomainLookUpValueStatEnum.True);
dataDomain.Domain_Lookup.CreateValue("2", "Impuesto 2", gsDataDomainLookUpValueStatEnum.False);

dataDomain.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.List;
dataDomain.Domain_Lookup.LookupName = "DM_IVA_TARIFAS";
dataDomain.Domain_Lookup.LookupSourceKey = "Key";
dataDomain.Domain_Lookup.LookupSourceDisplay = "Value";
dataDomain.Domain_Lookup.AttachBinding();

gsCommonDomains.DomainCollection.Add(dataDomain);
}
    }
}
