/*
 * Builds a gsGenericDataSource for each lookup-kind data domain when the domain wrapper creates
 * its binding, and tears it down when the binding is dropped. Initialize subscribes both handlers,
 * and each further call would subscribe them again. On create, the source is filled from the
 * lookup's settings, activated and linked to the lookup in both directions. The lookup's
 * GenericTableChange is also added to a static multicast delegate, so TableChanged passes a
 * table-name notice to every lookup bound at that moment. On drop, the lookup leaves that delegate
 * and its source is closed, destroyed and detached.
 */
using System;
namespace pellaVo.Data
{
    public static class gsGenericDataDomainBinder
    {

        private static void gsDataDomainWrapper_OnDomainCreateBinding(pellaVo.Persistence.gsDataDomain domain)
        {
#pragma warning disable 618
            // Only LookupData domains get a data source; AttachBinding below runs for every domain
            // kind.
            if (domain.Domain_Kind == pellaVo.Persistence.DataDomainKind.LookupData)
            {
                pellaVo.Data.gsGenericDataSource theGenericDataSource = new gsGenericDataSource(null);
                theGenericDataSource.Id = domain.Domain_Lookup.LookupName;
                theGenericDataSource.ConnectionId = domain.Domain_Lookup.DataConnection;
                theGenericDataSource.Query = domain.Domain_Lookup.DataQuery;
                theGenericDataSource.IsSubscripted = domain.Domain_IsSubscripted;
                theGenericDataSource.BBDDKeys = domain.Domain_Lookup.LookupSQLKeys;
                domain.Domain_Lookup.LookBBDD = theGenericDataSource;
                // Activation comes before the DatabaseTable's DataSource and BindingSource are
                // copied into the lookup, so those reads see the activated source.
                theGenericDataSource.ActivateDataConnection(false);
                domain.Domain_Lookup.LookSOURCE = theGenericDataSource.DatabaseTable.DataSource;
                domain.Domain_Lookup.LookABSTRACTBINDING = theGenericDataSource.DatabaseTable.BindingSource;
                domain.Domain_Lookup.OnDataSourceFind += new Persistence.gsDataDomainLookUp.DataSourceFindHandler(theGenericDataSource.DataSourceFind);
                domain.Domain_Lookup.OnDataSourceRows += new Persistence.gsDataDomainLookUp.DataSourceRowsHandler(theGenericDataSource.DataSourceRows);
                // Combines straight into the static field instead of going through the
                // synchronized add accessor; the drop handler removes the same lookup method
                // again.
                _OnGenericTableChange = (GenericTableChangeHandler)System.Delegate.Combine(_OnGenericTableChange, new GenericTableChangeHandler(domain.Domain_Lookup.GenericTableChange));
                // When the lookup reports a new current table, CurrentTableChanged reloads that
                // lookup's binding.
                domain.Domain_Lookup.OnCurrentTableChange += new pellaVo.Persistence.gsDataDomainLookUp.CurrentTableChangeHandler(CurrentTableChanged);
            }
#pragma warning restore 618
            domain.Domain_Lookup.AttachBinding();
        }

        /// <summary>
        /// Delegate.Remove matches on target and method, so a fresh delegate for the same lookup's
        /// GenericTableChange removes the one added at create. The casts expect LookBBDD to hold
        /// the source set by the create handler; it is cleared afterwards.
        /// </summary>
        private static void gsDataDomainWrapper_OnDomainDropBinding(pellaVo.Persistence.gsDataDomain domain)
        {
            _OnGenericTableChange = (GenericTableChangeHandler)System.Delegate.Remove(_OnGenericTableChange, new GenericTableChangeHandler(domain.Domain_Lookup.GenericTableChange));
            ((pellaVo.Data.gsGenericDataSource)domain.Domain_Lookup.LookBBDD).CloseDataConnection();
            ((pellaVo.Data.gsGenericDataSource)domain.Domain_Lookup.LookBBDD).Destroy();
            domain.Domain_Lookup.LookBBDD = null;
        }
        public delegate void GenericTableChangeHandler(object origen, string tableName);

        /// <summary>
        /// One static list shared by every bound lookup and by any outside subscriber of
        /// OnGenericTableChange.
        /// </summary>
        private static GenericTableChangeHandler _OnGenericTableChange;

        /// <summary>
        /// Calls every current subscriber with the sender and table name; with no subscribers it
        /// does nothing.
        /// </summary>
        public static void TableChanged(object origen, string table)
        {
            if (_OnGenericTableChange != null)
            {
                _OnGenericTableChange(origen, table);
            }
        }

        public static event GenericTableChangeHandler OnGenericTableChange
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                _OnGenericTableChange = (GenericTableChangeHandler)System.Delegate.Combine(_OnGenericTableChange, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                _OnGenericTableChange = (GenericTableChangeHandler)System.Delegate.Remove(_OnGenericTableChange, value);
            }
        }

        /// <summary>
        /// origen must be a gsDataDomainLookUp whose LookABSTRACTBINDING is a gsAbstractBinding, or
        /// the casts throw.
        /// </summary>
        public static void CurrentTableChanged(object origen, string tableName)
        {
            ((pellaVo.Abstract.gsAbstractBinding)((pellaVo.Persistence.gsDataDomainLookUp)origen).LookABSTRACTBINDING).ReloadData();
            return;
        }
        public static void Initialize() {
            pellaVo.Persistence.gsDataDomainWrapper.OnDomainCreateBinding += new pellaVo.Persistence.gsDataDomainWrapper.DomainCreateBindingHandler(gsDataDomainWrapper_OnDomainCreateBinding);
            pellaVo.Persistence.gsDataDomainWrapper.OnDomainDropBinding += new pellaVo.Persistence.gsDataDomainWrapper.DomainDropBindingHandler(gsDataDomainWrapper_OnDomainDropBinding);
        }
    }
}
