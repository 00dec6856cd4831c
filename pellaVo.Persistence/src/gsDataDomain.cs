/*
 * Describes how a field's stored value is shown: Domain_Kind chooses between passing the value
 * through (AsIs) and resolving it as a key against the owned gsDataDomainLookUp, and
 * MustBeTranstated routes text through gsLanguaje.GetLanguajeString. The default constructor
 * builds an empty lookup, and the copy constructor clones another domain's settings and lookup
 * contents into it, marking the copy as not master. ResolveValue is the read path: it returns a
 * resolved value for a key, or the lookup's rows when given null. Destroy lets LookupData domains
 * notify subscribers through OnDomainDropBinding.
 */
namespace pellaVo.Persistence
{
    public class gsDataDomain
    {
        private DataDomainAlign domain_Align;
        private string domain_Id;
        private DataDomainInfoKind domain_InfoKind;
        private DataDomainKind domain_Kind;
        private gsDataDomainLookUp domain_Lookup;
        private int domain_FieldSize;
        private bool domain_IsSubscripted;
        private bool mustBeTranstated;

        public DataDomainAlign Domain_Align { get { return domain_Align; } set { domain_Align = value; } }
        public int Domain_Fieldsize { get { return domain_FieldSize; } set { domain_FieldSize = value; } }
        public string Domain_Id { get { return domain_Id; } set { domain_Id = value; } }
        public DataDomainInfoKind Domain_InfoKind { get { return domain_InfoKind; } set { domain_InfoKind = value; } }
        public bool Domain_IsSubscripted { get { return domain_IsSubscripted; } set { domain_IsSubscripted = value; } }
        public DataDomainKind Domain_Kind { get { return domain_Kind; } set { domain_Kind = value; } }
        /// <summary>
        /// Read-only. The instance is created by the default constructor, which the other
        /// constructors chain to, so it is never null once an object is built.
        /// </summary>
        public gsDataDomainLookUp Domain_Lookup { get { return domain_Lookup; } }
        /// <summary>
        /// When true, the copy constructor stores translated lookup values and ResolveValue
        /// translates resolved text, which must then be a string or the cast throws.
        /// </summary>
        public bool MustBeTranstated { get { return mustBeTranstated; } set { mustBeTranstated = value; } }


        public gsDataDomain()
        {
            domain_Lookup = new gsDataDomainLookUp();
        }
        /// <summary>
        /// Chains to the default constructor so the lookup exists before anything else is set.
        /// </summary>
        public gsDataDomain(bool isSubscripted)
            : this()
        {
            Domain_IsSubscripted = isSubscripted;
        }

        /// <summary>
        /// Scalar settings are copied first because the lookup loop below reads
        /// this.MustBeTranstated, which must already hold the source's flag.
        /// </summary>
        public gsDataDomain(gsDataDomain origen)
            : this()
        {
            this.Domain_Align = origen.Domain_Align;
            this.Domain_Fieldsize = origen.Domain_Fieldsize;
            this.Domain_Id = origen.Domain_Id;
            this.Domain_InfoKind = origen.Domain_InfoKind;
            this.Domain_Kind = origen.Domain_Kind;
            this.Domain_IsSubscripted = origen.Domain_IsSubscripted;
            this.MustBeTranstated = origen.MustBeTranstated;

            //LookUp
            Domain_Lookup.DataConnection = origen.Domain_Lookup.DataConnection;
            Domain_Lookup.DataQuery = origen.Domain_Lookup.DataQuery;
            Domain_Lookup.LookupKind = origen.Domain_Lookup.LookupKind;
            Domain_Lookup.LookupName = origen.Domain_Lookup.LookupName;
            Domain_Lookup.LookupSourceDisplay = origen.Domain_Lookup.LookupSourceDisplay;
            Domain_Lookup.LookupSourceKey = origen.Domain_Lookup.LookupSourceKey;
            Domain_Lookup.LookupSourceList = origen.Domain_Lookup.LookupSourceList;
            Domain_Lookup.TableName = origen.Domain_Lookup.TableName;
            
            // A copy is never the master. ResolveValue then skips translating LookupStatic values,
            // because the loop below already stored translated text when MustBeTranstated is set.
            this.isMaster = false;


            // Values are added one by one through CreateValue with the source's key and Stat. With
            // MustBeTranstated the copy stores translated text while the source keeps the
            // original.
            foreach (gsDataDomainLookUpValue item in origen.Domain_Lookup.LookupList)
            {
                if (!this.MustBeTranstated)
                    Domain_Lookup.CreateValue(item.Key, item.Value, item.Stat);
                else
                    Domain_Lookup.CreateValue(item.Key, gsLanguaje.GetLanguajeString(item.Value), item.Stat);
            }
            
            // Keys are appended to the new lookup's own LookupSQLKeys.
            foreach (string item in origen.Domain_Lookup.LookupSQLKeys)
            {
                Domain_Lookup.LookupSQLKeys.Add(item);
            }
        }

        /// <summary>
        /// Works in two modes. A non-null value is resolved by Domain_Kind. A null value returns
        /// the whole lookup through GetRows for either lookup kind, and null for AsIs or any other
        /// kind. For the lookup kinds, and for translated AsIs, value must be a string or the cast
        /// throws InvalidCastException.
        /// </summary>
        public object ResolveValue(object value)
        {

            //Si viene algo lo resolvemos
            if (value != null)
            {
                //Dependiendo de si traducimos o no...
                switch (this.Domain_Kind)
                {
                    case DataDomainKind.AsIs:
                        if (this.MustBeTranstated)
                            return gsLanguaje.GetLanguajeString((string)value);
                        else
                            return value;
                    case DataDomainKind.LookupData:

                        // With MustBeTranstated the looked-up value must be a string, whatever the
                        // InfoKind.
                        if (this.MustBeTranstated)
                            return gsLanguaje.GetLanguajeString((string)this.domain_Lookup.GetValueFromKey((string)value));
                        else
                        {
                            switch (this.domain_InfoKind)
                            {
                                case DataDomainInfoKind.Numeric_0_Dec:
                                case DataDomainInfoKind.Numeric_1_Dec:
                                case DataDomainInfoKind.Numeric_2_Dec:
                                case DataDomainInfoKind.Numeric_3_Dec:
                                case DataDomainInfoKind.Numeric_Custom:
                                case DataDomainInfoKind.Money_0_Dec:
                                case DataDomainInfoKind.Money_1_Dec:
                                case DataDomainInfoKind.Money_2_Dec:
                                case DataDomainInfoKind.Money_3_Dec:
                                case DataDomainInfoKind.Percent_0_Dec:
                                case DataDomainInfoKind.Percent_1_Dec:
                                case DataDomainInfoKind.Percent_2_Dec:
                                case DataDomainInfoKind.Percent_3_Dec:
                                    // The lookup result must be a boxed decimal or null. A null
                                    // result becomes 0, so numeric, money and percent columns
                                    // always get a number.
                                    decimal? valor = ((decimal?)this.domain_Lookup.GetValueFromKey((string)value));
                                    return valor.HasValue ? valor.Value : 0;

                                // Non-numeric kinds return the lookup result unchanged.
                                default:
                                    return this.domain_Lookup.GetValueFromKey((string)value);

                            } 


                        }

                    // LookupStatic returns the raw lookup value unless this is a translated master
                    // domain.
                    case DataDomainKind.LookupStatic:

                        if (this.MustBeTranstated)
                        {
                            if (this.isMaster)//Estamos en el Maestro???
                                return gsLanguaje.GetLanguajeString((string)this.domain_Lookup.GetValueFromKey((string)value));
                            else
                                return this.domain_Lookup.GetValueFromKey((string)value);//No traducir en ese caso.
                        }
                        else
                            return this.domain_Lookup.GetValueFromKey((string)value);
                }
                // Reached for a non-null value when Domain_Kind is none of the three handled
                // kinds.
                return null;
            }
            else
            {
                switch (this.Domain_Kind)
                {
                    case DataDomainKind.AsIs:
                        return null;
                    case DataDomainKind.LookupData:
                    case DataDomainKind.LookupStatic:
                        return this.domain_Lookup.GetRows();

                }
                return null;
            }
        }

        public delegate void DomainDropBindingHandler(gsDataDomain domain);
        /// <summary>
        /// Raised only by Destroy, and only for LookupData domains.
        /// </summary>
        public event DomainDropBindingHandler OnDomainDropBinding;

        /// <summary>
        /// Stays true for domains built by the default or isSubscripted constructors; the copy
        /// constructor sets it to false.
        /// </summary>
        bool isMaster = true;
        /// <summary>
        /// Does nothing for AsIs or LookupStatic domains, or when no handler is attached. It
        /// releases no state itself.
        /// </summary>
        public void Destroy()
        {
            if (Domain_Kind == DataDomainKind.LookupData)
            {
               if(this.OnDomainDropBinding != null)
                   this.OnDomainDropBinding(this);
            }
        }
    };
}
