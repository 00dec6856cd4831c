using System;
using System.Collections.Generic;

namespace pellaVo.Persistence
{
    /// <summary>
    /// Static registry of the shared field types. Every lookup goes through DomainCollection, so
    /// Initialize must run before any call to GetDataDomainFindById or the list is still null.
    /// </summary>
    public static class gsCommonDomains
    {
        /// <summary>
        /// Null until Initialize runs. Each call to Initialize replaces it with a fresh list, so
        /// domains added at run time are lost when it is called again.
        /// </summary>
        public static List<gsDataDomain> DomainCollection;
        #region Initialize
        /// <summary>
        /// Inicialización de tipos de dominio comunes:
        /// aunque cualquiera de ellos podría ser creado y cambiado durante la ejecución del programa, para idicar
        /// que son comunes empiezan por DM_
        /// </summary>
        public static void Initialize()
        {
            // A new list is created rather than cleared, so calling Initialize twice never leaves
            // two entries with the same Domain_Id in the collection.
            DomainCollection = new List<gsDataDomain>();
            // The call order only sets the position of each domain in the list. Lookups match on
            // Domain_Id, so the order has no effect on which domain is found.
            Create_Domain_Memo();
            Create_Domain_String();
            Create_Domain_Codigo_20();
            Create_Domain_Codigo_50();
            Create_Domain_Nombre_2();
            Create_Domain_Nombre_5();
            Create_Domain_Nombre_10();
            Create_Domain_Nombre_20();
            Create_Domain_Nombre_30();
            Create_Domain_Nombre_40();
            Create_Domain_Nombre_50();
            Create_Domain_Nombre_60();
            Create_Domain_Money();
            Create_Domain_Percent_2Dec();
            Create_Domain_State();
            Create_Domain_Image();
            Create_Domain_PASSWORD_100();
            Create_Domain_CPOSTAL();
            Create_Domain_NUMERIC_0Dec();
            Create_Domain_NUMERIC_2Dec();
            Create_Domain_NUMERIC_3Dec();
            Create_Domain_Date();
            Create_Domain_DateTime();
            // The 2-decimal numeric domain is created before the 3-decimal one, although their
            // methods appear in the opposite order below. Only the list position depends on this.
            Create_Domain_Meses();
            
        }
        #endregion
        #region GetDataDomainFindById
        /// <summary>
        /// Busca un DataDomain a través del ID 
        /// </summary>
        /// <param name="id">Id del DataDomain a buscar</param>
        /// <returns>Objeto de tipo DataDomain</returns>
        public static gsDataDomain GetDataDomainFindById(string id)
        {
            // Returns the first domain whose Domain_Id equals id exactly, case included, or null
            // when none matches. A null id matches nothing, because every registered domain has an
            // identifier.
            return DomainCollection.Find(o => o.Domain_Id == id );
        }
        #endregion
        #region Create_Domain_DateTime
        /// <summary>
        /// Crea el dominio de tipo fecha y hora (DM_DATETIME)
        /// </summary>
        /// <example>System.DateTime</example>
        private static void Create_Domain_DateTime()
        {
            // Date and time domain. A field size of 0 is used by every non-text domain here, and
            // by the free-length string and memo domains.
            gsDataDomain d = new gsDataDomain();
            d.Domain_Id = "DM_DATETIME";
            d.Domain_Align = DataDomainAlign.Left;
            d.Domain_InfoKind = DataDomainInfoKind.DateTime;
            d.Domain_Kind = DataDomainKind.AsIs;
            // Zero means the domain sets no length limit; only the code, name, password, postal
            // and lookup domains give a positive size.
            d.Domain_Fieldsize = 0;
            DomainCollection.Add(d);
        }
        #endregion
        #region Create_Domain_Date
        /// <summary>
        /// Crea el dominio de tipo fecha (DM_DATE)
        /// </summary>
        /// <example>System.DateTime</example>
        private static void Create_Domain_Date()
        {
            // Date-only domain. It differs from DM_DATETIME only in its info kind; alignment, kind
            // and size are the same.
            gsDataDomain d = new gsDataDomain();
            d.Domain_Id = "DM_DATE";
            d.Domain_Align = DataDomainAlign.Left;
            d.Domain_InfoKind = DataDomainInfoKind.Date;
            d.Domain_Kind = DataDomainKind.AsIs;
            d.Domain_Fieldsize = 0;
            DomainCollection.Add(d);
        }

        #endregion
        #region Create_Domain_String
        /// <summary>
        /// Crea el tipo de dominio string (DM_STRING)
        /// </summary>
        /// <example>
        /// System.String
        /// esta informacion se usa cuando hay que presentar los datos por pantalla o por impresora
        /// </example>
        private static void Create_Domain_String()
        {
            // Free-length string domain: same info kind as the code and name domains, but with
            // field size 0 instead of a fixed length.
            gsDataDomain d = new gsDataDomain();
            d.Domain_Id = "DM_STRING";
            d.Domain_Align = DataDomainAlign.Left;
            d.Domain_InfoKind = DataDomainInfoKind.String;
            d.Domain_Kind = DataDomainKind.AsIs;
            d.Domain_Fieldsize = 0;
            DomainCollection.Add(d);
        }
        #endregion
        #region Create_Domain_Memo
        /// <summary>
        /// Crea el tipo de dominio memo (DM_MEMO)
        /// </summary>
        /// <example>
        /// System.String 
        /// Esta información se usa cuando hay que presentar los datos por pantalla o por impresora
        /// </example>
        private static void Create_Domain_Memo()
        {
            // Memo domain for long text. Its own info kind sets it apart from DM_STRING, although
            // both have field size 0.
            gsDataDomain d = new gsDataDomain();
            d.Domain_Id = "DM_MEMO";
            d.Domain_Align = DataDomainAlign.Left;
            d.Domain_InfoKind = DataDomainInfoKind.Memo;
            d.Domain_Kind = DataDomainKind.AsIs;
            d.Domain_Fieldsize = 0;
            DomainCollection.Add(d);
        }
        #endregion
        #region Create_Domain_Codigo_20
        /// <summary>
        /// Crea el tipo de dominio codigo (DM_CODIGO_20)
        /// </summary>
        /// <example>
        /// System.String 
        /// Esta información se usa cuando hay que presentar los datos por pantalla o por impresora
        /// </example>
        private static void Create_Domain_Codigo_20()
        {
            // Code domains share the String info kind with the name domains. Only the Domain_Id
            // and the field size (20 here) tell them apart.
            gsDataDomain d = new gsDataDomain();
            d.Domain_Id = "DM_CODIGO_20";
            d.Domain_Align = DataDomainAlign.Left;
            d.Domain_InfoKind = DataDomainInfoKind.String;
            d.Domain_Kind = DataDomainKind.AsIs;
            // Maximum length of 20 characters. DM_NOMBRE_20 uses the same size under a different
            // identifier.
            d.Domain_Fieldsize = 20;
            DomainCollection.Add(d);
        }
        #endregion
        #region Create_Domain_Codigo_50
        /// <summary>
        /// Crea el tipo de dominio codigo (DM_CODIGO_50)
        /// </summary>
        /// <example>
        /// System.String 
        /// Esta información se usa cuando hay que presentar los datos por pantalla o por impresora
        /// </example>
        private static void Create_Domain_Codigo_50()
        {
            // Code domain with a 50-character limit, the same size as DM_NOMBRE_50.
            gsDataDomain d = new gsDataDomain();
            d.Domain_Id = "DM_CODIGO_50";
            d.Domain_Align = DataDomainAlign.Left;
            d.Domain_InfoKind = DataDomainInfoKind.String;
            d.Domain_Kind = DataDomainKind.AsIs;
            d.Domain_Fieldsize = 50;
            DomainCollection.Add(d);
        }
        #endregion
        #region Create_Domain_Nombre_2
        /// <summary>
        /// Crea el tipo de dominio nombre (DM_NOMBRE_2)
        /// </summary>
        /// <example>
        /// System.String 
        /// Esta información se usa cuando hay que presentar los datos por pantalla o por impresora
        /// </example>
        private static void Create_Domain_Nombre_2()
        {
            // Shortest name domain, two characters long.
            gsDataDomain d = new gsDataDomain();
            d.Domain_Id = "DM_NOMBRE_2";
            d.Domain_Align = DataDomainAlign.Left;
            d.Domain_InfoKind = DataDomainInfoKind.String;
            d.Domain_Kind = DataDomainKind.AsIs;
            d.Domain_Fieldsize = 2;
            DomainCollection.Add(d);
        }
        #endregion
        #region Create_Domain_Nombre_5
        /// <summary>
        /// Crea el tipo de dominio nombre (DM_NOMBRE_5)
        /// </summary>
        /// <example>
        /// System.String 
        /// Esta información se usa cuando hay que presentar los datos por pantalla o por impresora
        /// </example>
        private static void Create_Domain_Nombre_5()
        {
            gsDataDomain d = new gsDataDomain();
            d.Domain_Id = "DM_NOMBRE_5";
            d.Domain_Align = DataDomainAlign.Left;
            d.Domain_InfoKind = DataDomainInfoKind.String;
            d.Domain_Kind = DataDomainKind.AsIs;
            d.Domain_Fieldsize = 5;
            DomainCollection.Add(d);
        }
        #endregion
        #region Create_Domain_Nombre_10
        /// <summary>
        /// Crea el tipo de dominio nombre (DM_NOMBRE_10)
        /// </summary>
        /// <example>
        /// System.String 
        /// Esta información se usa cuando hay que presentar los datos por pantalla o por impresora
        /// </example>
        private static void Create_Domain_Nombre_10()
        {
            // The name domains DM_NOMBRE_2 to DM_NOMBRE_60 follow one pattern; only the suffix of
            // the identifier and the field size change.
            gsDataDomain d = new gsDataDomain();
            d.Domain_Id = "DM_NOMBRE_10";
            d.Domain_Align = DataDomainAlign.Left;
            d.Domain_InfoKind = DataDomainInfoKind.String;
            d.Domain_Kind = DataDomainKind.AsIs;
            d.Domain_Fieldsize = 10;
            DomainCollection.Add(d);
        }
        #endregion
        #region Create_Domain_Nombre_20
        /// <summary>
        /// Crea el tipo de dominio nombre (DM_NOMBRE_20)
        /// </summary>
        /// <example>
        /// System.String 
        /// Esta información se usa cuando hay que presentar los datos por pantalla o por impresora
        /// </example>
        private static void Create_Domain_Nombre_20()
        {
            gsDataDomain d = new gsDataDomain();
            d.Domain_Id = "DM_NOMBRE_20";
            d.Domain_Align = DataDomainAlign.Left;
            d.Domain_InfoKind = DataDomainInfoKind.String;
            d.Domain_Kind = DataDomainKind.AsIs;
            d.Domain_Fieldsize = 20;
            DomainCollection.Add(d);
        }
        #endregion
        #region Create_Domain_Nombre_30
        /// <summary>
        /// Crea el tipo de dominio nombre (DM_NOMBRE_30)
        /// </summary>
        /// <example>
        /// System.String 
        /// Esta información se usa cuando hay que presentar los datos por pantalla o por impresora
        /// </example>
        private static void Create_Domain_Nombre_30()
        {
            gsDataDomain d = new gsDataDomain();
            d.Domain_Id = "DM_NOMBRE_30";
            d.Domain_Align = DataDomainAlign.Left;
            d.Domain_InfoKind = DataDomainInfoKind.String;
            d.Domain_Kind = DataDomainKind.AsIs;
            d.Domain_Fieldsize = 30;
            DomainCollection.Add(d);
        }
        #endregion
        #region Create_Domain_Nombre_40
        /// <summary>
        /// Crea el tipo de dominio nombre (DM_NOMBRE_40)
        /// </summary>
        /// <example>
        /// System.String 
        /// Esta información se usa cuando hay que presentar los datos por pantalla o por impresora
        /// </example>
        private static void Create_Domain_Nombre_40()
        {
            gsDataDomain d = new gsDataDomain();
            d.Domain_Id = "DM_NOMBRE_40";
            d.Domain_Align = DataDomainAlign.Left;
            d.Domain_InfoKind = DataDomainInfoKind.String;
            d.Domain_Kind = DataDomainKind.AsIs;
            d.Domain_Fieldsize = 40;
            DomainCollection.Add(d);
        }
        #endregion
        #region Create_Domain_Nombre_50
        /// <summary>
        /// Crea el tipo de dominio nombre (DM_NOMBRE_50)
        /// </summary>
        /// <example>
        /// System.String 
        /// Esta información se usa cuando hay que presentar los datos por pantalla o por impresora
        /// </example>
        private static void Create_Domain_Nombre_50()
        {
            // Domain_Id keeps the spelling NOMBRE; callers must use these exact strings, because
            // the lookup compares them literally.
            gsDataDomain d = new gsDataDomain();
            d.Domain_Id = "DM_NOMBRE_50";
            d.Domain_Align = DataDomainAlign.Left;
            d.Domain_InfoKind = DataDomainInfoKind.String;
            d.Domain_Kind = DataDomainKind.AsIs;
            d.Domain_Fieldsize = 50;
            DomainCollection.Add(d);
        }
        #endregion
        #region Create_Domain_Nombre_60
        /// <summary>
        /// Crea el tipo de dominio nombre (DM_NOMBRE_60)
        /// </summary>
        /// <example>
        /// System.String 
        /// Esta información se usa cuando hay que presentar los datos por pantalla o por impresora
        /// </example>
        private static void Create_Domain_Nombre_60()
        {
            gsDataDomain d = new gsDataDomain();
            d.Domain_Id = "DM_NOMBRE_60";
            d.Domain_Align = DataDomainAlign.Left;
            d.Domain_InfoKind = DataDomainInfoKind.String;
            d.Domain_Kind = DataDomainKind.AsIs;
            d.Domain_Fieldsize = 60;
            DomainCollection.Add(d);
        }
        #endregion
        #region Create_Domain_Money
        /// <summary>
        /// Crea el tipo de dominio dinero (DM_MONEY)
        /// </summary>
        /// <example>
        /// System.Decimal 
        /// Esta información se usa cuando hay que presentar los datos por pantalla o por impresora
        /// </example>
        private static void Create_Domain_Money()
        {
            // Money domain. Its two decimals come from the Money_2_Dec info kind, not from
            // Domain_Fieldsize, which stays 0.
            gsDataDomain d = new gsDataDomain();
            d.Domain_Id = "DM_MONEY";
            // Left alignment is set on every domain in this class, numeric and money ones
            // included.
            d.Domain_Align = DataDomainAlign.Left;
            d.Domain_InfoKind = DataDomainInfoKind.Money_2_Dec;
            d.Domain_Kind = DataDomainKind.AsIs;
            d.Domain_Fieldsize = 0;
            DomainCollection.Add(d);
        }
        #endregion
        #region Create_Domain_Percent_2Dec
        /// <summary>
        /// Crea el tipo de dominio porcentaje (DM_PERCENT_2DEC)
        /// </summary>
        /// <example>
        /// System.Decimal 
        /// Esta información se usa cuando hay que presentar los datos por pantalla o por impresora
        /// </example>
        private static void Create_Domain_Percent_2Dec()
        {
            // Percentage domain with two decimals, set by the Percent_2_Dec info kind. The
            // document lines and discounts keep their percentages as plain decimals.
            gsDataDomain d = new gsDataDomain();
            d.Domain_Id = "DM_PERCENT_2DEC";
            d.Domain_Align = DataDomainAlign.Left;
            d.Domain_InfoKind = DataDomainInfoKind.Percent_2_Dec;
            d.Domain_Kind = DataDomainKind.AsIs;
            d.Domain_Fieldsize = 0;
            DomainCollection.Add(d);
        }
        #endregion
        #region Create_Domain_State
        /// <summary>
        /// Crea el tipo de dominio estado (DM_ESTADO)
        /// </summary>
        /// <example>
        /// System.String
        /// Esta información se usa cuando hay que presentar los datos por pantalla o por impresora
        /// </example>
        private static void Create_Domain_State()
        {
            // Status domain backed by a static lookup list instead of free text. Stored keys are
            // "A" and "I"; the display texts are marked for translation.
            gsDataDomain d = new gsDataDomain();
            d.Domain_Id = "DM_ESTADO";
            d.Domain_Align = DataDomainAlign.Left;
            d.Domain_InfoKind = DataDomainInfoKind.String;
            // LookupStatic makes the domain take its values from the lookup entries created below,
            // not from a data source.
            d.Domain_Kind = DataDomainKind.LookupStatic;
            d.MustBeTranstated = true;
            // Field size 20 covers the display texts; the stored keys are one character long.
            d.Domain_Fieldsize = 20;
            // The third argument ties each key to a state flag: "A" is marked True and "I" False.
            d.Domain_Lookup.CreateValue("A", "Activo", gsDataDomainLookUpValueStatEnum.True);
            d.Domain_Lookup.CreateValue("I", "Inactivo", gsDataDomainLookUpValueStatEnum.False);
            // The lookup settings must be complete before AttachBinding, which is called last,
            // after every value and the key and display source names are set.
            d.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.List;
            d.Domain_Lookup.LookupName = "DM_ESTADO";
            // "Key" and "Value" name the members the binding reads for the stored key and the
            // shown text of each lookup entry.
            d.Domain_Lookup.LookupSourceKey = "Key";
            d.Domain_Lookup.LookupSourceDisplay = "Value";
            // Binding happens once here, after all values exist; entries added later are not
            // covered by this call.
            d.Domain_Lookup.AttachBinding();
            DomainCollection.Add(d);
        }
        #endregion
        #region Create_Domain_Image
        /// <summary>
        /// Crea el tipo de dominio imagen (DM_IMAGEN)
        /// </summary>
        /// <example>
        /// System.Byte[] 
        /// Esta información se usa cuando hay que presentar los datos por pantalla o por impresora
        /// </example>
        private static void Create_Domain_Image()
        {
            // Image domain. The shown example type is a byte array, and field size 0 sets no
            // limit.
            gsDataDomain d = new gsDataDomain();
            d.Domain_Id = "DM_IMAGEN";
            d.Domain_Align = DataDomainAlign.Left;
            d.Domain_InfoKind = DataDomainInfoKind.Image;
            d.Domain_Kind = DataDomainKind.AsIs;
            d.Domain_Fieldsize = 0;
            DomainCollection.Add(d);
        }
        #endregion
        #region Create_Domain_PASSWORD_100
        /// <summary>
        /// Crea el tipo de dominio contraseña (DM_PASSWORD_100)
        /// </summary>
        /// <example>
        /// System.String
        /// Esta información se usa cuando hay que presentar los datos por pantalla o por impresora
        /// </example>
        private static void Create_Domain_PASSWORD_100()
        {
            // Password domain with its own info kind, limited to 100 characters.
            gsDataDomain d = new gsDataDomain();
            d.Domain_Id = "DM_PASSWORD_100";
            d.Domain_Align = DataDomainAlign.Left;
            d.Domain_InfoKind = DataDomainInfoKind.Password;
            d.Domain_Kind = DataDomainKind.AsIs;
            d.Domain_Fieldsize = 100;
            DomainCollection.Add(d);
        }
        #endregion
        #region Create_Domain_CPOSTAL
        /// <summary>
        /// Crea el tipo de dominio código postal (DM_POSTAL)
        /// </summary>
        /// <example>
        /// System.String
        /// Esta información se usa cuando hay que presentar los datos por pantalla o por impresora
        /// </example>
        private static void Create_Domain_CPOSTAL()
        {
            // The method is named CPOSTAL but registers the identifier DM_POSTAL; callers must
            // look it up by "DM_POSTAL".
            gsDataDomain d = new gsDataDomain();
            d.Domain_Id = "DM_POSTAL";
            d.Domain_Align = DataDomainAlign.Left;
            d.Domain_InfoKind = DataDomainInfoKind.String;
            d.Domain_Kind = DataDomainKind.AsIs;
            // Five characters, stored as a string and not as a number.
            d.Domain_Fieldsize = 5;
            DomainCollection.Add(d);
        }
        #endregion
        #region Create_Domain_NUMERIC_0Dec
        /// <summary>
        /// Crea el dominio de tipo numérico de 0 decimales (DM_NUMERIC_0DEC)
        /// </summary>
        /// <example>Int32</example>
        private static void Create_Domain_NUMERIC_0Dec()
        {
            // Whole-number domain; the example type is Int32 and the decimal count comes from the
            // info kind.
            gsDataDomain d = new gsDataDomain();
            d.Domain_Id = "DM_NUMERIC_0DEC";
            d.Domain_Align = DataDomainAlign.Left;
            d.Domain_InfoKind = DataDomainInfoKind.Numeric_0_Dec;
            d.Domain_Kind = DataDomainKind.AsIs;
            d.Domain_Fieldsize = 0;
            DomainCollection.Add(d);
        }
        #endregion
        #region Create_Domain_NUMERIC_3Dec
        /// <summary>
        /// Crea el dominio de tipo decimal de 3 decimales (DM_NUMERIC_3DEC)
        /// </summary>
        /// <example>Decimal</example>
        private static void Create_Domain_NUMERIC_3Dec()
        {
            // Three-decimal numeric domain, registered after DM_NUMERIC_2DEC even though its
            // method comes first.
            gsDataDomain d = new gsDataDomain();
            d.Domain_Id = "DM_NUMERIC_3DEC";
            d.Domain_Align = DataDomainAlign.Left;
            d.Domain_InfoKind = DataDomainInfoKind.Numeric_3_Dec;
            d.Domain_Kind = DataDomainKind.AsIs;
            d.Domain_Fieldsize = 0;
            DomainCollection.Add(d);
        }
        #endregion
        #region Create_Domain_NUMERIC_2Dec
        /// <summary>
        /// Crea el dominio de tipo decimal de 2 decimales (DM_NUMERIC_2DEC)
        /// </summary>
        /// <example>Decimal</example>
        private static void Create_Domain_NUMERIC_2Dec()
        {
            gsDataDomain d = new gsDataDomain();
            d.Domain_Id = "DM_NUMERIC_2DEC";
            d.Domain_Align = DataDomainAlign.Left;
            d.Domain_InfoKind = DataDomainInfoKind.Numeric_2_Dec;
            d.Domain_Kind = DataDomainKind.AsIs;
            d.Domain_Fieldsize = 0;
            DomainCollection.Add(d);
        }
        #endregion
        
        #region Create_Domain_Meses
        /// <summary>
        /// Crea el tipo de dominio meses (DM_MESES)
        /// </summary>
        /// <example>
        /// System.String
        /// Esta información se usa cuando hay que presentar los datos por pantalla o por impresora
        /// </example>
        private static void Create_Domain_Meses()
        {
            // Month domain backed by a static lookup. Keys are the strings "1" to "12" with no
            // leading zero, so stored values must match that form.
            gsDataDomain d = new gsDataDomain();
            d.Domain_Id = "DM_MESES";
            d.Domain_Align = DataDomainAlign.Left;
            d.Domain_InfoKind = DataDomainInfoKind.String;
            d.Domain_Kind = DataDomainKind.LookupStatic;
            d.MustBeTranstated = true;
            d.Domain_Fieldsize = 20;
            // Months use the None state flag, unlike the True and False flags of DM_ESTADO.
            d.Domain_Lookup.CreateValue("1", "Enero", gsDataDomainLookUpValueStatEnum.None);
            d.Domain_Lookup.CreateValue("2", "Febrero", gsDataDomainLookUpValueStatEnum.None);
            d.Domain_Lookup.CreateValue("3", "Marzo", gsDataDomainLookUpValueStatEnum.None);
            d.Domain_Lookup.CreateValue("4", "Abril", gsDataDomainLookUpValueStatEnum.None);
            d.Domain_Lookup.CreateValue("5", "Mayo", gsDataDomainLookUpValueStatEnum.None);
            d.Domain_Lookup.CreateValue("6", "Junio", gsDataDomainLookUpValueStatEnum.None);
            d.Domain_Lookup.CreateValue("7", "Julio", gsDataDomainLookUpValueStatEnum.None);
            d.Domain_Lookup.CreateValue("8", "Agosto", gsDataDomainLookUpValueStatEnum.None);
            d.Domain_Lookup.CreateValue("9", "Septiembre", gsDataDomainLookUpValueStatEnum.None);
            d.Domain_Lookup.CreateValue("10", "Octubre", gsDataDomainLookUpValueStatEnum.None);
            d.Domain_Lookup.CreateValue("11", "Noviembre", gsDataDomainLookUpValueStatEnum.None);
            d.Domain_Lookup.CreateValue("12", "Diciembre", gsDataDomainLookUpValueStatEnum.None);
            d.Domain_Lookup.LookupKind = gsDataDomainLookUpKindEnum.List;
            d.Domain_Lookup.LookupName = "DM_MESES";
            d.Domain_Lookup.LookupSourceKey = "Key";
            d.Domain_Lookup.LookupSourceDisplay = "Value";
            // Bound only after all twelve values and the lookup settings are in place.
            d.Domain_Lookup.AttachBinding();
            DomainCollection.Add(d);
        }
        #endregion
    }
}
