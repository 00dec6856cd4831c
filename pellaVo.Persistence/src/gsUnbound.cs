/*
 * Resolves a looked-up value as soon as FindValue is assigned, storing the answer in ResultValue.
 * Kind selects the strategy, and only the Domain kind asks Domain.ResolveValue, so Kind and Domain
 * should be set before FindValue.
 */
namespace pellaVo.Persistence
{
	/// <summary>
	/// Summary description for gsUnbound.
	/// </summary>
	public class gsUnbound
	{
		gsDataDomain domain;
		object findValue;
		gsEnum.gsUnboundKindEnum kind;
    	object resultValue;
		string originField;

		public gsDataDomain Domain
		{
			get { return domain; }
			set { domain = value; }
		}
		public object FindValue
		{
			get { return findValue; }
			set 
			{
				// The object-typed != compares references, so assigning the same instance does
				// nothing, while two separately boxed equal values such as 5 and 5 count as a
				// change and trigger a new lookup.
				if (findValue != value)
				{
					findValue = value;
					FindValueNow();	
				}
			}
		}
		public gsEnum.gsUnboundKindEnum Kind
		{
			get { return kind; }
			set { kind = value; }
		}
		public string OriginField
		{
			get { return originField; }
			set { originField = value; }
		}
		public object ResultValue
		{
			get { return resultValue; }
			set { resultValue = value; }
		}



		public gsUnbound()
		{ }

		/// <summary>
		/// Only Domain resolves anything; for any other Kind ResultValue keeps its previous
		/// value.
		/// </summary>
		protected void FindValueNow() 
		{
			gsEnum.gsUnboundKindEnum kindx = this.Kind;

			switch (kindx)
			{ 
				case gsEnum.gsUnboundKindEnum.Domain:
					FindValueNowDomain();
					break;
			}		
		}

		private void FindValueNowDomain()
		{
			if (this.Domain != null)
			{
                if (findValue != null)
                {
                    // With Domain set and a non-null value the domain's answer is stored; null
                    // FindValue or no Domain both leave ResultValue null.
                    ResultValue = this.Domain.ResolveValue(findValue);
                }
                else
                {
                    resultValue = null;
                }
			}
			else
			{
				ResultValue = null;
			}
		}
	}
}
