/*
 * Translates user-interface strings and help texts by looking them up per language in a database,
 * and records every unknown string so it can be translated later. OpenDatabase opens a connection
 * to either SQL Server Compact or SQL Server, chosen by DataConnectionKind; the Express and Server
 * kinds share one path. OpenTraductionDatabase and OpenHelpDatabase then prepare one of two lookup
 * structures: on Compact, an indexed table reader; on SQL Server, an in-memory DataTable keyed on
 * LanguageID and Ref whose changes are written straight back. GetLanguajeString and GetHelpString
 * open these lazily through the IsConnection...Opened flags and look up the pair of language and
 * text. On a miss they call the Precreate methods, which add a language-0 row if none exists. All
 * state is static, so DataConnectionKind and ConnectionString must be set before the first open.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using System.Data.SqlClient;

namespace pellaVo
{
    public static class gsLanguaje
    {
        /// <summary>
        /// Set only by OpenDatabase; OpenHelpDatabase and OpenTraductionDatabase test it to open
        /// the shared connection first when it is still false.
        /// </summary>
        public static bool IsConnectionOpened = false;
        /// <summary>
        /// True after OpenTraductionDatabase succeeds; GetLanguajeString and
        /// PrecreateLanguajeString test it so the translation table is prepared on first use.
        /// </summary>
        public static bool IsConnectionTraductionOpened = false;
        /// <summary>
        /// True after OpenHelpDatabase succeeds; GetHelpString and PrecreateHelpString test it so
        /// the help table is prepared on first use.
        /// </summary>
        public static bool IsConnectionHelpOpened = false;
                

        /// <summary>
        /// Defaults to SQL Server Compact and selects the branch taken by every open, lookup and
        /// close method; change it only before OpenDatabase, because each branch reads fields that
        /// only its own open path assigns.
        /// </summary>
        static gsEnum.GenericDataConnectionKind dataConnectionKind = gsEnum.GenericDataConnectionKind.CE;
        public static gsEnum.GenericDataConnectionKind DataConnectionKind
        {
            get { return dataConnectionKind; }
            set { dataConnectionKind = value; }
        }

        /// <summary>
        /// Default is a relative path to a Compact database file in a Languages folder; assign
        /// ConnectionString before OpenDatabase to use another source.
        /// </summary>
        static string connectionString = "Data Source='.\\Languages\\sg_languages.sdf'; Pwd=<password>";
        public static string ConnectionString
        {
            get { return connectionString; }
            set { connectionString = value; }
        }

        //Connections
        public static SqlCeConnection TheSqlCEConnection;
        /// <summary>
        /// Shared by the Express and Server kinds; opened in OpenDatabase and used by both SQL
        /// Server open paths.
        /// </summary>
        public static SqlConnection TheSqlExpressConnection;
        public static SqlConnection TheSqlConnection;

        /// <summary>
        /// SQL Server path only: the adapter loads the whole Help table into help_expressTable, and
        /// the row event handlers write changes back through it.
        /// </summary>
        static SqlDataAdapter help_expressdataAdapter;
        static BindingSource help_bindingSource;
        static DataTable help_expressTable;

        /// <summary>
        /// SQL Server path only: same arrangement as the help fields, for the Languages table of
        /// translations.
        /// </summary>
        static SqlDataAdapter traduction_expressdataAdapter;
        static BindingSource traduction_bindingSource;
        static DataTable traduction_expressTable;
        /// <summary>
        /// Compact path only: TableDirect commands over the Languages and Help tables, whose
        /// readers stay open so that Seek can be repeated for each lookup.
        /// </summary>
        static SqlCeCommand _TheCeTraductionCommand;
        static SqlCeCommand _TheCeHelpCommand;
        static SqlCeDataReader TheTraductionReader;
        static SqlCeDataReader TheHelpReader;

        /// <summary>
        /// Converts an int to any enum type without a range check, so an out-of-range number yields
        /// an undefined value rather than an exception; for example,
        /// NumToEnum&lt;LanguajeShortEnum&gt;(2) gives GAL.
        /// </summary>
        public static T NumToEnum<T>(int number)
        {
            return (T)Enum.ToObject(typeof(T), number);
        }

        #region Languaje IDs

        #region Languojes
        static int languajeID;
        /// <summary>
        /// Current program language, used by the one-argument lookups, by GetMiniFlagResource and
        /// by the Spanish check on a missing translation.
        /// </summary>
        public static int LanguajeID
        {
            get { return languajeID; }

            // Also refreshes the short and long enum values, e.g. 4 gives ENG and English; values
            // outside 0 to 8 are stored unchecked.
            set 
            { 
                languajeID = value;
                languajeShort = NumToEnum<LanguajeShortEnum>(languajeID);
                languajeLong = NumToEnum<LanguajeLongEnum>(languajeID);
            }
        }

        /// <summary>
        /// Member order defines the numeric language IDs 0 to 8, which are compared with LanguageID
        /// in the tables and match the cases in GetMiniFlagResource; inserting or reordering a
        /// member shifts every ID. ESP, value 0, is the language under which missing strings are
        /// recorded.
        /// </summary>
        enum LanguajeShortEnum
        {
            ESP,
            CAT,
            GAL,
            EUS,
            ENG,
            FRA,
            DEU,
            ITA,
            POR
        }

        /// <summary>
        /// Must keep the same order as LanguajeShortEnum, since both are derived from the same
        /// languajeID.
        /// </summary>
        enum LanguajeLongEnum
        {
            Español,
            Català,
            Galego,
            Euskara,
            English,
            Francaise,
            Deuch,
            Italiano,
            Portugues
        }
        #endregion

        #region Printer languaje
        static int languajeID_Printer;
        public static int LanguajeID_Printer
        {
            get { return languajeID_Printer; }
            set { languajeID_Printer = value; }
        }

        #endregion
        static LanguajeShortEnum languajeShort;
        static LanguajeLongEnum languajeLong;

        static LanguajeShortEnum LanguajeShort
        {
            get { return languajeShort; }
        }

        static LanguajeLongEnum LanguajeLong
        {
            get { return languajeLong; }
        }
        #endregion
          

        /// <summary>
        /// Retruns the mini flag of the programe language
        /// </summary>
        /// <returns></returns>
        public static System.Drawing.Bitmap GetMiniFlagResource()
        {
            // Case numbers follow LanguajeShortEnum order; any ID outside 0 to 8 returns null, so
            // callers must cope with no image.
            switch (languajeID)
            {
                case 0: return gsResourceManager.getResourceBitmapByName("b_esp_mini.png");
                case 1: return gsResourceManager.getResourceBitmapByName("b_cat_mini.png");
                case 2: return gsResourceManager.getResourceBitmapByName("b_gal_mini.png");
                case 3: return gsResourceManager.getResourceBitmapByName("b_eus_mini.png");
                case 4: return gsResourceManager.getResourceBitmapByName("b_eng_mini.png");
                case 5: return gsResourceManager.getResourceBitmapByName("b_fra_mini.png");
                case 6: return gsResourceManager.getResourceBitmapByName("b_ale_mini.png");
                case 7: return gsResourceManager.getResourceBitmapByName("b_ita_mini.png");
                case 8: return gsResourceManager.getResourceBitmapByName("b_por_mini.png");

                default: return null;
            }
        }


        #region init databases connections
        /// <summary>
        /// Configure the structures for using the languajes
        /// </summary>
        public static int OpenDatabase()
        {
            // Returns 0 on success and -1 after reporting the error through gsMessage; any other
            // kind returns -1 without opening anything.
            switch (DataConnectionKind)
            {
                case gsEnum.GenericDataConnectionKind.CE:

                    TheSqlCEConnection = new SqlCeConnection();
                    TheSqlCEConnection.ConnectionString = ConnectionString;
                    try
                    {
                        TheSqlCEConnection.Open();
                        IsConnectionOpened = true;
                        return 0;
                    }
                    catch (Exception ex)
                    {
                        IsConnectionOpened = false;
                        gsMessage.ShowInternal(ex.Message);
                        return -1;
                    }

                case gsEnum.GenericDataConnectionKind.Express:
                case gsEnum.GenericDataConnectionKind.Server:
                    TheSqlExpressConnection = new SqlConnection();
                    TheSqlExpressConnection.ConnectionString = ConnectionString;
                    try
                    {
                        TheSqlExpressConnection.Open();
                        IsConnectionOpened = true;
                        return 0;
                    }
                    catch (Exception ex)
                    {
                        IsConnectionOpened = false;
                        gsMessage.Show(ex.Message, ex.StackTrace);
                        return -1;
                    }

                default:
                    return -1;

            }
        }

        /// <summary>
        /// Configure the structures for using the help
        /// </summary>
        public static int OpenHelpDatabase()
        {
            // The result of OpenDatabase is not checked, so a failed open shows up only if a
            // following step throws, which the catch turns into -1.
            if (!IsConnectionOpened)
            {
                OpenDatabase();
            }

            switch (DataConnectionKind)
            {
                case gsEnum.GenericDataConnectionKind.CE:
                    try
                    {
                        _TheCeHelpCommand = TheSqlCEConnection.CreateCommand();

                        // TableDirect with an IndexName opens the Help table through the PK_Help
                        // index without a query; Seek needs that index to find rows by key.
                        _TheCeHelpCommand.IndexName = "PK_Help";
                        _TheCeHelpCommand.CommandText = "Help";
                        _TheCeHelpCommand.CommandType = CommandType.TableDirect;

                        // The reader stays open in TheHelpReader and is reused by every Compact
                        // help lookup.
                        TheHelpReader = _TheCeHelpCommand.ExecuteReader();

                        IsConnectionHelpOpened = true;
                        return 0;

                    }
                    catch (Exception ex)
                    {
                        IsConnectionHelpOpened = false;
                        gsMessage.ShowInternal(ex.Message);
                        return -1;
                    }

                case gsEnum.GenericDataConnectionKind.Express:
                case gsEnum.GenericDataConnectionKind.Server:
                    try
                    {
                        help_expressdataAdapter = new SqlDataAdapter("SELECT * FROM Help", TheSqlExpressConnection);
                        // The command builder attaches to the adapter and supplies the insert,
                        // update and delete commands that Update uses, which is why it is not
                        // stored.
                        new SqlCommandBuilder(help_expressdataAdapter);
                        help_expressTable = new DataTable();

                        // Fill loads every help row into memory; later lookups search only this
                        // snapshot, not rows written to the database by others afterwards.
                        help_expressdataAdapter.Fill(help_expressTable);

                        // Fill does not set a key here, and Rows.Find throws without one; the key
                        // on LanguageID and Ref lets Find look up a text by language and original
                        // string. CaseSensitive stays at its default, so Ref matching in this
                        // table ignores case.
                        DataColumn[] dpks = new DataColumn[2];
                        dpks[0] = help_expressTable.Columns["LanguageID"];
                        dpks[1] = help_expressTable.Columns["Ref"];
                        help_expressTable.PrimaryKey = dpks;

                        help_bindingSource = new BindingSource();
                        help_bindingSource.DataSource = help_expressTable;

                        // Attached after Fill, so loading rows writes nothing back; from then on,
                        // every row change or deletion runs Update on the whole table at once.
                        help_expressTable.TableNewRow += new DataTableNewRowEventHandler(he_TableNewRow);
                        help_expressTable.RowChanged += new DataRowChangeEventHandler(he_RowChanged);
                        help_expressTable.RowDeleted += new DataRowChangeEventHandler(he_RowDeleted);

                        IsConnectionHelpOpened = true;
                        return 0;
                    }
                    catch (Exception ex)
                    {
                        IsConnectionHelpOpened = false;
                        gsMessage.ShowInternal(ex.Message, ex.StackTrace);
                        return -1;
                    }
                default:
                    return -1;

            }
        }

        /// <summary>
        /// Sends the deletion, and any other pending change, to the Help table immediately.
        /// </summary>
        private static void he_RowDeleted(object sender, DataRowChangeEventArgs e)
        {
            help_expressdataAdapter.Update(help_expressTable);
        }

        /// <summary>
        /// Sends added or edited rows to the Help table immediately.
        /// </summary>
        private static void he_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            help_expressdataAdapter.Update(help_expressTable);
        }

        private static void he_TableNewRow(object sender, DataTableNewRowEventArgs e)
        {

        }

        /// <summary>
        /// Configure the structures for using the traduction databases
        /// </summary>
        public static int OpenTraductionDatabase()
        {
            // As in OpenHelpDatabase, a failed OpenDatabase is not checked here.
            if (!IsConnectionOpened)
            {
                OpenDatabase();
            }

            switch (DataConnectionKind)
            {
                case gsEnum.GenericDataConnectionKind.CE:

                    try
                    {
                        _TheCeTraductionCommand = TheSqlCEConnection.CreateCommand();
                        // Seek on TheTraductionReader uses this index, and its key values must be
                        // listed in the index's column order; the lookups pass the language first,
                        // then the text.
                        _TheCeTraductionCommand.IndexName = "PK_Languages";

                        _TheCeTraductionCommand.CommandText = "Languages";
                        _TheCeTraductionCommand.CommandType = CommandType.TableDirect;

                        TheTraductionReader = _TheCeTraductionCommand.ExecuteReader();

                        IsConnectionTraductionOpened = true;
                        return 0;
                    }
                    catch (Exception ex)
                    {
                        IsConnectionTraductionOpened = false;
                        gsMessage.ShowInternal(ex.Message);
                        return -1;
                    }

                case gsEnum.GenericDataConnectionKind.Express:
                case gsEnum.GenericDataConnectionKind.Server:
                    try
                    {
                        traduction_expressdataAdapter = new SqlDataAdapter("SELECT * FROM Languages", TheSqlExpressConnection);
                        
                        new SqlCommandBuilder(traduction_expressdataAdapter);
                        traduction_expressTable = new DataTable();

                        // Set before Fill and the key so that Find compares Ref case-sensitively:
                        // "Save" and "save" are separate entries.
                        traduction_expressTable.CaseSensitive = true;
                        traduction_expressdataAdapter.Fill(traduction_expressTable);

                        // Without this key, Rows.Find in the lookups would throw; it matches rows
                        // by language and original string.
                        DataColumn[] pks = new DataColumn[2];
                        pks[0] = traduction_expressTable.Columns["LanguageID"];
                        pks[1] = traduction_expressTable.Columns["Ref"];
                        traduction_expressTable.PrimaryKey = pks;

                        
                        traduction_bindingSource = new BindingSource();
                        traduction_bindingSource.DataSource = traduction_expressTable;

                        // Attached after Fill so loading writes nothing back; afterwards each
                        // added, edited or deleted row triggers an Update of the whole Languages
                        // table.
                        traduction_expressTable.TableNewRow += new DataTableNewRowEventHandler(tr_TableNewRow);
                        traduction_expressTable.RowChanged += new DataRowChangeEventHandler(tr_RowChanged);
                        traduction_expressTable.RowDeleted += new DataRowChangeEventHandler(tr_RowDeleted);

                        IsConnectionTraductionOpened = true;
                        return 0;
                    }
                    catch (Exception ex)
                    {
                        IsConnectionTraductionOpened = false;
                        gsMessage.ShowInternal(ex.Message, ex.StackTrace);
                        return -1;
                    }
                default:
                    return -1;

            }
        }

        private static void tr_RowDeleted(object sender, DataRowChangeEventArgs e)
        {
            // Sends the deletion, and any other pending change, to the Languages table
            // immediately.
            traduction_expressdataAdapter.Update(traduction_expressTable);
        }

        private static void tr_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            traduction_expressdataAdapter.Update(traduction_expressTable);
        }

        private static void tr_TableNewRow(object sender, DataTableNewRowEventArgs e)
        {

        }

        /// <summary>
        /// Closes and disposes the connection of the current kind and always returns 0; the
        /// IsConnection...Opened flags and the cached readers and tables are left as they are.
        /// </summary>
        public static int CloseConnection()
        {
            switch (DataConnectionKind)
            {
                case gsEnum.GenericDataConnectionKind.CE:

                    TheSqlCEConnection.Close();
                    TheSqlCEConnection.Dispose();
                    return 0;

                case gsEnum.GenericDataConnectionKind.Express:
                case gsEnum.GenericDataConnectionKind.Server:
                    TheSqlExpressConnection.Close();
                    TheSqlExpressConnection.Dispose();
                    return 0;

                default:
                    return 0;

            }
        }
        #endregion

        //Languates methods
        public static string GetLanguajeString(string OrgString)
        {
            // Uses the program-wide LanguajeID; see the two-argument overload for the miss and
            // error markers.
            return GetLanguajeString(OrgString, LanguajeID);
        }

        /// <summary>
        /// Returns the traduction of a string acording to the languajes databases
        /// </summary>
        /// <param name="OrgString">String to be traducted</param>
        /// <returns></returns>
        public static string GetLanguajeString(string OrgString, int lid)
        {

            // Null and empty input both return an empty string without touching the database.
            if (OrgString == null)
            {
                return("");
            }
            if (OrgString == "")
            {
                return("");
            }

            // An unknown connection kind returns an empty string.
            switch (DataConnectionKind)
            {
                case gsEnum.GenericDataConnectionKind.CE:
                    {
                        if (!IsConnectionTraductionOpened)
                        {
                            OpenTraductionDatabase();
                        }

                        try
                        {
                            // FirstEqual positions the reader at the first row whose key equals
                            // lid and OrgString; Read is then needed to make that row current
                            // before Translated is read.
                            if (TheTraductionReader.Seek(DbSeekOptions.FirstEqual, 
                                new Object[] { lid, OrgString }))
                            {
                                TheTraductionReader.Read();
                                return (TheTraductionReader["Translated"].ToString());
                            }
                            else
                            {
                                // On a miss the text is first recorded under language 0. For
                                // example, with LanguajeID 4 and no row for 4 and "Save", the
                                // method stores 0, "Save", "Save" if it is absent and returns
                                // "<NM>Save". The check below uses the program-wide languajeID,
                                // not lid, so the text comes back bare only when the program
                                // language is Spanish.
                                PrecreateLanguajeString(OrgString);
                                if (languajeID == (int)LanguajeShortEnum.ESP)
                                {
                                    return (OrgString);
                                }
                                return ("<NM>" + OrgString);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Errors are reported and the text returns with an <ER> prefix, so the
                            // caller still gets something displayable.
                            gsMessage.ShowInternal(ex.Message);
                            return ("<ER>" + OrgString);
                        }
                    }

                case gsEnum.GenericDataConnectionKind.Express:
                case gsEnum.GenericDataConnectionKind.Server:
                    {
                        if (!IsConnectionTraductionOpened)
                        {
                            OpenTraductionDatabase();
                        }

                        try
                        {
                            // Uses the key set in OpenTraductionDatabase; Ref is matched
                            // case-sensitively, and null means no translation exists for this
                            // language.
                            DataRow ter = traduction_expressTable.Rows.Find(new object[] { lid, OrgString });
                            if (ter != null)
                            {
                                return (ter["Translated"].ToString());
                            }
                            else
                            {
                                PrecreateLanguajeString(OrgString);
                                if (languajeID == (int)LanguajeShortEnum.ESP)
                                {
                                    return (OrgString);
                                }
                                return ("<NM>" + OrgString);
                            }
                        }
                        catch (Exception ex)
                        {
                            gsMessage.ShowInternal(ex.Message, ex.StackTrace);
                            return ("<ER>" + OrgString);
                        }
                    }
                default:
                    return ("");
            }
        }

        /// <summary>
        /// Updates or Inserts a string in the traduction database
        /// </summary>
        /// <param name="OrgString"></param>
        static void PrecreateLanguajeString(string OrgString)
        {

            // Language 0 rows form the list of known source strings, each storing the text as both
            // Ref and Translated; an existing row is left as it is.
            switch (DataConnectionKind)
            {
                case gsEnum.GenericDataConnectionKind.CE:
                    {
                        if (!IsConnectionTraductionOpened)
                        {
                            OpenTraductionDatabase();
                        }

                        try
                        {
                            // Seek only tests for presence; the insert goes through a separate
                            // parameterized command, so quotes in OrgString need no escaping.
                            if (!TheTraductionReader.Seek(DbSeekOptions.FirstEqual, 
                                new Object[] { 0, OrgString }))
                            {
                                SqlCeCommand isqlc = TheSqlCEConnection.CreateCommand();
                                isqlc.CommandText = "insert into Languages (LanguageID, Ref, Translated) values (0, @ref, @translated)";
                                isqlc.Parameters.AddWithValue("@ref", OrgString);
                                isqlc.Parameters.AddWithValue("@translated", OrgString);
                                isqlc.CommandType = CommandType.Text;
                                isqlc.ExecuteNonQuery();
                                isqlc.Dispose();
                            }
                            return;
                        }
                        catch (Exception ex)
                        {
                            gsMessage.ShowInternal(ex.Message);
                            return;
                        }
                    }

                case gsEnum.GenericDataConnectionKind.Express:
                case gsEnum.GenericDataConnectionKind.Server:
                    {
                        if (!IsConnectionTraductionOpened)
                        {
                            OpenTraductionDatabase();
                        }

                        try
                        {
                            DataRow temp = traduction_expressTable.Rows.Find(new object[] { 0, OrgString });

                            if (temp == null)
                            {
                                // Rows.Add raises RowChanged, whose handler runs Update and
                                // inserts the row into the database. AcceptChanges must come after
                                // the add, since Update skips rows already marked unchanged.
                                DataRow ter = traduction_expressTable.NewRow();
                                ter.SetField("LanguageID", 0);
                                ter.SetField("Ref", OrgString);
                                ter.SetField("Translated", OrgString);
                                traduction_expressTable.Rows.Add(ter);

                                traduction_expressTable.AcceptChanges();
                            }
                            return;
                        }
                        catch (Exception ex)
                        {
                            gsMessage.ShowInternal(ex.Message, ex.StackTrace);
                            return;
                        }
                    }
                default:
                    return;

            }
        }

        //Help methods
        public static string GetHelpString(string OrgString)
        {
            // Uses the program-wide LanguajeID, like the one-argument GetLanguajeString.
            return GetHelpString(OrgString, LanguajeID);
        }

        /// <summary>
        /// Returns the traduction of a string acording to the languajes databases
        /// </summary>
        /// <param name="OrgString">String to be traducted</param>
        /// <returns></returns>
        public static string GetHelpString(string OrgString, int lid)
        {
            // Null and empty input both return an empty string without touching the database.
            if (OrgString == null)
            {
                return ("");
            }
            if (OrgString == "")
            {
                return ("");
            }

            switch (DataConnectionKind)
            {
                case gsEnum.GenericDataConnectionKind.CE:
                    {
                        if (!IsConnectionHelpOpened)
                        {
                            OpenHelpDatabase();
                        }

                        try
                        {
                            // Same seek-then-read pattern as the translation lookup, keyed on lid
                            // and OrgString in the Help table.
                            if (TheHelpReader.Seek(DbSeekOptions.FirstEqual, 
                                new Object[] { lid, OrgString }))
                            {
                                TheHelpReader.Read();
                                return (TheHelpReader["Translated"].ToString());
                            }
                            else
                            {
                                // Unlike translations, a missing help text always returns with the
                                // <NM> prefix, whatever the program language.
                                PrecreateHelpString(OrgString);
                                return ("<NM>" + OrgString);
                            }
                        }
                        catch (Exception ex)
                        {
                            gsMessage.ShowInternal(ex.Message);
                            return ("<ER>" + OrgString);
                        }
                    }

                case gsEnum.GenericDataConnectionKind.Express:
                case gsEnum.GenericDataConnectionKind.Server:
                    {
                        if (!IsConnectionHelpOpened)
                        {
                            OpenHelpDatabase();
                        }

                        try
                        {
                            // Ref is matched without regard to case here, because the help table
                            // keeps the default CaseSensitive setting.
                            DataRow ter = help_expressTable.Rows.Find(new object[] { lid, OrgString });
                            if (ter != null)
                            {
                                return (ter["Translated"].ToString());
                            }
                            else
                            {
                                PrecreateHelpString(OrgString);
                                return ("<NM>" + OrgString);
                            }
                        }
                        catch (Exception ex)
                        {
                            gsMessage.ShowInternal(ex.Message, ex.StackTrace);
                            return ("<ER>" + OrgString);
                        }
                    }
                default:
                    return("");
            }
        }

        /// <summary>
        /// Updates or Inserts a string in the traduction database
        /// </summary>
        /// <param name="OrgString"></param>
        static void PrecreateHelpString(string OrgString)
        {
            // Adds a language-0 help row for OrgString if none exists. The Compact branch stores
            // "<NM>" plus the text as Translated, while the SQL Server branch stores the bare
            // text.
            switch (DataConnectionKind)
            {
                case gsEnum.GenericDataConnectionKind.CE:
                    if (!IsConnectionHelpOpened)
                    {
                        OpenHelpDatabase();
                    }
                    try
                    {
                        if (!TheHelpReader.Seek(DbSeekOptions.FirstEqual, 
                            new Object[] { 0, OrgString }))
                        {
                            SqlCeCommand isqlc = TheSqlCEConnection.CreateCommand();
                            isqlc.CommandText = "insert into Help (LanguageID, Ref, Translated) values (0, @ref, @translated)";
                            isqlc.Parameters.AddWithValue("@ref", OrgString);
                            isqlc.Parameters.AddWithValue("@translated", "<NM>" + OrgString);
                            isqlc.CommandType = CommandType.Text;
                            isqlc.ExecuteNonQuery();
                            isqlc.Dispose();
                        }
                        return;
                    }
                    catch (Exception ex)
                    {
                        gsMessage.ShowInternal(ex.Message);
                        return;
                    }

                case gsEnum.GenericDataConnectionKind.Express:
                case gsEnum.GenericDataConnectionKind.Server:
                    if (!IsConnectionHelpOpened)
                    {
                        OpenHelpDatabase();
                    }
                    try
                    {
                        DataRow temp = help_expressTable.Rows.Find(new object[] { 0, OrgString });
                        if (temp == null)
                        {
                            // As in PrecreateLanguajeString, Rows.Add triggers the RowChanged
                            // handler that inserts the row before AcceptChanges marks the table
                            // unchanged.
                            DataRow ter = help_expressTable.NewRow();
                            ter.SetField("LanguageID", 0);
                            ter.SetField("Ref", OrgString);
                            ter.SetField("Translated", OrgString);
                            help_expressTable.Rows.Add(ter);
                            
                            help_expressTable.AcceptChanges();
                        }

                        return;
                    }
                    catch (Exception ex)
                    {
                        gsMessage.ShowInternal(ex.Message, ex.StackTrace);
                        return;
                    }

                default:
                    return;

            }
        }
    }
}
