/*
 * Holds a named lookup table that translates keys into display values, either from an in-memory
 * list of key/value/status entries or, for the BBDD kind, from whatever handlers are subscribed to
 * its find and rows events. LookupKind decides which path GetValueFromKey, GetRows and
 * AttachBinding take, so set it before calling them. List entries are added through CreateValue
 * and read back by key or by status. GenericTableChange lets outside code announce a table name;
 * the lookup raises its own OnCurrentTableChange only when that name matches its TableName.
 */
using System;
using System.Collections.Generic;

namespace pellaVo.Persistence
{
    /// <summary>
    /// Compares lookup values by key.
    /// </summary>
    public class gsgenericDataSourceLookUpValueComparer : IComparer<gsDataDomainLookUpValue>
    {
        /// <summary>
        /// Orders two lookup entries by Key alone, using string.CompareTo, which is
        /// culture-sensitive; Value and Stat play no part, so entries with equal keys compare as 0.
        /// </summary>
        public int Compare(gsDataDomainLookUpValue x, gsDataDomainLookUpValue y)
        {
            return x.Key.CompareTo(y.Key);
        }
    }

    public class gsDataDomainLookUpValue
    {
        private string key;
        private string value;
        private gsDataDomainLookUpValueStatEnum stat;

        public string Key
        {
            get { return key; }
            set { key = value; }
        }
        public string Value
        {
            get { return this.value; }
            set { this.value = value; }
        }
        public gsDataDomainLookUpValueStatEnum Stat
        {
            get { return stat; }
            set { stat = value; }
        }

        public gsDataDomainLookUpValue()
        { }
    }

    public class gsDataDomainLookUp
    {

        private string lookupSourceDisplay;
        private string lookupSourceKey;
        /// <summary>
        /// Set by AttachBinding to either LookSOURCE or the same lookupList instance, so values
        /// created after binding are still visible through it for the List kind.
        /// </summary>
        private Object lookupSourceList;
        private string lookupName;
        private gsDataDomainLookUpKindEnum lookupKind;
        private List<gsDataDomainLookUpValue> lookupList;
        private Object lookBBDD;
        private Object lookSOURCE;
        private Object lookABSTRACTBINDING;
        private string dataQuery;
        private string dataConnection;
        private string tableName;
        private List<string> lookupSQLKeys;

        public Object LookABSTRACTBINDING
        {
            get { return lookABSTRACTBINDING; }
            set { lookABSTRACTBINDING = value; }
        }

        public List<string> LookupSQLKeys
        {
            get { return lookupSQLKeys; }
            set { lookupSQLKeys = value; }
        }

        public string DataConnection
        {
            get { return dataConnection; }
            set { dataConnection = value; }
        }

        public string DataQuery
        {
            get { return dataQuery; }
            set { dataQuery = value; }
        }

        public Object LookBBDD
        {
            get { return lookBBDD; }
            set { lookBBDD = value; }
        }

        public Object LookSOURCE
        {
            get { return lookSOURCE; }
            set { lookSOURCE = value; }
        }

        public gsDataDomainLookUpKindEnum LookupKind
        {
            get { return lookupKind; }
            set { lookupKind = value; }
        }

        public List<gsDataDomainLookUpValue> LookupList
        {
            get { return lookupList; }
            set { lookupList = value; }
        }

        public string LookupSourceDisplay
        {
            get { return lookupSourceDisplay; }
            set { lookupSourceDisplay = value; }
        }

        public string LookupSourceKey
        {
            get { return lookupSourceKey; }
            set { lookupSourceKey = value; }
        }

        public Object LookupSourceList
        {
            get { return lookupSourceList; }
            set { lookupSourceList = value; }
        }

        public string LookupName
        {
            get { return lookupName; }
            set { lookupName = value; }
        }

        public string TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }

        /// <summary>
        /// Both lists start empty, so CreateValue and AddFieldKey can be called straight after
        /// construction.
        /// </summary>
        public gsDataDomainLookUp()
        {
            this.lookupList = new List<gsDataDomainLookUpValue>();
            this.lookupSQLKeys = new List<string>();
        }

        /// <summary>
        /// Appends without checking for an existing key; with duplicates, GetValueFromKey returns
        /// the first one added. The status is always None here.
        /// </summary>
        public void CreateValue(string key, string value)
        {
            gsDataDomainLookUpValue LookUpValue = new gsDataDomainLookUpValue();
            LookUpValue.Key = key;
            LookUpValue.Value = value;
            LookUpValue.Stat = gsDataDomainLookUpValueStatEnum.None;
            this.lookupList.Add(LookUpValue);
        }

        public void AddFieldKey(string field)
        {
            this.lookupSQLKeys.Add(field);
        }

        /// <summary>
        /// Same as the two-argument overload but with a caller-chosen status, which GetStatusKey
        /// and GetStatusValue later search on.
        /// </summary>
        public void CreateValue(string key, string value, gsDataDomainLookUpValueStatEnum status)
        {
            gsDataDomainLookUpValue LookUpValue = new gsDataDomainLookUpValue();
            LookUpValue.Key = key;
            LookUpValue.Value = value;
            LookUpValue.Stat = status;
            this.lookupList.Add(LookUpValue);
        }

        /// <summary>
        /// Scans in insertion order and returns the key of the first entry with this status, or an
        /// empty string when none matches, so "" cannot be told apart from an entry whose key is
        /// "".
        /// </summary>
        public string GetStatusKey(gsDataDomainLookUpValueStatEnum status)
        {
            foreach (gsDataDomainLookUpValue oL in this.LookupList)
            {
                if (oL.Stat == status)
                {
                    return oL.Key;
                }
            }
            return "";
        }

        /// <summary>
        /// Mirrors GetStatusKey but returns the Value of the first entry with the given status, or
        /// "" if none.
        /// </summary>
        public string GetStatusValue(gsDataDomainLookUpValueStatEnum status)
        {
            foreach (gsDataDomainLookUpValue oL in this.LookupList)
            {
                if (oL.Stat == status)
                {
                    return oL.Value;
                }
            }
            return "";
        }

        // #############################################
        // Methods
        // #############################################
        public void AttachBinding()
        {
            // Any kind other than BBDD or List leaves lookupSourceList at whatever it held before.
            switch (LookupKind)
            {
                case gsDataDomainLookUpKindEnum.BBDD:
                    this.lookupSourceList = LookSOURCE;
                    break;
                case gsDataDomainLookUpKindEnum.List:
                    this.lookupSourceList = lookupList;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// For List, compares keys with string ==, which is ordinal and case-sensitive: a list
        /// holding ("A","Alpha") returns "Alpha" for "A" and null for "a". For BBDD the answer
        /// comes from the OnDataSourceFind handlers; other kinds return null.
        /// </summary>
        public Object GetValueFromKey(string key)
        {
            gsDataDomainLookUpKindEnum kind = this.LookupKind;

            switch (kind)
            {
                case gsDataDomainLookUpKindEnum.List:
                    foreach (gsDataDomainLookUpValue o in this.LookupList)
                    {
                        if (o.Key == key)
                        {
                            return o.Value;
                        }
                    }
                    return null;
                case gsDataDomainLookUpKindEnum.BBDD:
                    // The key goes out as the handler's first argument, together with the names
                    // held in LookupSourceKey and LookupSourceDisplay, so the handler knows which
                    // field to match and which to return.
                    return DataSourceFind(key, this.LookupSourceKey, this.LookupSourceDisplay);
                default:
                    return null;
            }
        }

        /// <summary>
        /// For List this returns the live lookupList itself, so callers that modify the result
        /// change the lookup; for BBDD the rows come from OnDataSourceRows handlers.
        /// </summary>
        public Object GetRows()
        {
            gsDataDomainLookUpKindEnum kind = this.LookupKind;

            switch (kind)
            {
                case gsDataDomainLookUpKindEnum.List:
                    return this.LookupList;
                case gsDataDomainLookUpKindEnum.BBDD:
                    return DataSourceRows();
                default:
                    return null;
            }
        }



        public delegate Object DataSourceFindHandler(Object origen, string SourceKey, string SourceDisplay);
        private event DataSourceFindHandler dataSourceFind;
        public event DataSourceFindHandler OnDataSourceFind
        {
            add 
            {
                dataSourceFind += value;
            }
            remove 
            {
                dataSourceFind -= value;
            }
        }
        /// <summary>
        /// Returns null when nothing is subscribed. With several handlers, all run and the result
        /// is the return value of the last one invoked, as for any multicast delegate.
        /// </summary>
        protected Object DataSourceFind(Object origen, string SourceKey, string SourceDisplay)
        {
            if (dataSourceFind != null)
            {
                return dataSourceFind(origen, SourceKey, SourceDisplay);
            }
            return null;
        }

        public delegate Object DataSourceRowsHandler();
        private event DataSourceRowsHandler dataSourceRows;
        public event DataSourceRowsHandler OnDataSourceRows
        {
            add 
            {
                dataSourceRows += value;
            }
            remove 
            {
                dataSourceRows -= value;
            }
        }
        /// <summary>
        /// Same pattern as DataSourceFind: null without subscribers, otherwise the last handler's
        /// result.
        /// </summary>
        protected Object DataSourceRows()
        {
            if (dataSourceRows != null)
            {
                return dataSourceRows();
            }
            return null;
        }

        // #############################################
        // Methods
        // #############################################
        // OnCurrentTableChage
        public delegate void CurrentTableChangeHandler(Object origen, string tableName);
        private event CurrentTableChangeHandler currentTableChange;



        /// <summary>
        /// Fires only when the incoming name equals TableName and neither is empty or null. For
        /// example, both null passes the first test (null == null) but fails the inner null check,
        /// so no event is raised.
        /// </summary>
        public void GenericTableChange(Object origen, string tableName)
        {
            if (tableName == this.tableName && tableName != "" && this.tableName != "")
            {
                if (tableName != null && this.tableName != null)
                {
                    if (currentTableChange != null)
                    {
                        // Sends this lookup as the sender, not the origen it received, so
                        // subscribers see which lookup matched the table.
                        currentTableChange(this, tableName);
                    }
                }
            }
        }

        // OnCurrentTableChanged
        public event CurrentTableChangeHandler OnCurrentTableChange
        {
            add 
            {
                currentTableChange += value;
            }
            remove 
            {
                currentTableChange -= value;
            }
        }
    }
}
