/*
 * Static hub that creates data domains by id and broadcasts their lifecycle. InstanciaDomain
 * builds each domain, forwards that domain's drop-binding event to the static OnDomainDropBinding,
 * then raises OnDomainCreateBinding. Handlers on these static events are shared by every domain
 * and stay attached until removed.
 */
namespace pellaVo.Persistence
{
	/// <summary>
	/// Summary description for gsDataDomainWrapper.
	/// </summary>
	public static class gsDataDomainWrapper
	{
		public delegate void DomainCreateBindingHandler(gsDataDomain domain);
		private static event DomainCreateBindingHandler domainCreateBinding;
		public static event DomainCreateBindingHandler OnDomainCreateBinding
		{
			add 
			{
				domainCreateBinding += value;
			}
			remove 
			{
				domainCreateBinding -= value;
			}
		}

		private static void DomainCreateBinding(gsDataDomain domain)
		{
			if (domainCreateBinding != null)
			{
				domainCreateBinding(domain);
			}
		}
		
		public delegate void DomainDropBindingHandler(gsDataDomain domain);
		private static event DomainDropBindingHandler domainDropBinding;
		public static event DomainDropBindingHandler OnDomainDropBinding
		{
			add 
			{
				domainDropBinding += value;
			}
			remove 
			{
				domainDropBinding -= value;
			}
		}

		private static void DomainDropBinding(gsDataDomain domain)
		{
			if (domainDropBinding != null)
			{
				domainDropBinding(domain);
			}
		}

        public static gsDataDomain InstanciaDomain(string Origen)
        {
            // The drop forwarding is wired before the create event fires, so a create handler that
            // leads the domain to raise its drop event already reaches OnDomainDropBinding
            // subscribers.
            gsDataDomain dataDomainDef = new gsDataDomain(gsCommonDomains.GetDataDomainFindById(Origen));
            dataDomainDef.OnDomainDropBinding += new gsDataDomain.DomainDropBindingHandler(DomainDropBinding);
            DomainCreateBinding(dataDomainDef);
            return dataDomainDef;
        }
	}
}
