/*
 * Describes one source object for a subscriptor and the field mappings from its fields to the
 * destination's. AttachBinding inspects the runtime type of the source object and raises one of
 * three bind events (data, abstract or WPF), whose handlers it first connects to the matching
 * static gsSubscriptorWrapper methods. SubscriptorOriginChanged is the entry point for new values:
 * it copies them into the matching field maps and then raises OnSubscriptorOriginChanged, which
 * gsSubscriptor listens to.
 */
using System;
using System.Collections.Generic;

namespace pellaVo.Persistence
{
	/// <summary>
	/// Summary description for gsSubscriptorFieldMap.
	/// </summary>
	public class gsSubscriptorFieldMap
	{
		private string fieldDestino;
		private string fieldOrigen;
		/// <summary>
		/// Last value received for FieldOrigen through SubscriptorOriginChanged; null until a
		/// change arrives.
		/// </summary>
		private object valueOrigen;

		public string FieldDestino
		{
			get { return fieldDestino; }
			set { fieldDestino = value; }
		}
		public string FieldOrigen
		{
			get { return fieldOrigen; }
			set { fieldOrigen = value; }
		}
		public object ValueOrigen
		{
			get { return valueOrigen; }
			set { valueOrigen = value; }
		}

		public gsSubscriptorFieldMap()
		{}
	}

	// #############################################
	// Origin Class
	// #############################################
	/// <summary>
	/// Summary description for gsSubscriptorSource.
	/// </summary>
	public class gsSubscriptorSource
	{
		private List<gsSubscriptorFieldMap> fieldMaps;
		private Object subscriptorOrigin;
		private string sourceName;

		public string SourceName
		{
			get { return sourceName; }
			set { sourceName = value; }
		}
		public Object SubscriptorOrigin
		{
			get { return subscriptorOrigin; }
			set { subscriptorOrigin = value; }
		}
		public List<gsSubscriptorFieldMap> FieldMaps
		{
			get { return fieldMaps; }
		}

		public gsSubscriptorSource()
		{
			this.fieldMaps = new List<gsSubscriptorFieldMap>();
		}

		// ---------------- Initialize | Methods ---------------- 
		public gsSubscriptorFieldMap AddFieldMap(string fOrigen, string fDestino)
		{
			// Maps are appended in call order and not checked for duplicates, so one origin field
			// can feed several destination fields.
			gsSubscriptorFieldMap fMap = new gsSubscriptorFieldMap();
			fMap.FieldOrigen = fOrigen;
			fMap.FieldDestino = fDestino;
			this.fieldMaps.Add(fMap);

			return fMap;
		}

		public void AttachBinding()
		{
			// With no origin object nothing is subscribed and no bind event is raised.
			if (subscriptorOrigin != null)
			{
				// Each call adds the three wrapper handlers again, so calling AttachBinding twice
				// makes each later bind reach the wrapper twice.
				OnSubscriptorOriginAbstractBind += new SubscriptorOriginBindHandler(gsSubscriptorWrapper.SubscriptorOriginAbstractBind);
				OnSubscriptorOriginDataBind += new SubscriptorOriginBindHandler(gsSubscriptorWrapper.SubscriptorOriginDataBind);
				OnSubscriptorOriginWPFBind += new SubscriptorOriginBindHandler(gsSubscriptorWrapper.SubscriptorOriginWPFBind);

				// Matches the exact runtime type name only, without namespace or base classes, so
				// a subclass of a listed type raises no bind event; other names still get the
				// handlers connected.
				switch (this.subscriptorOrigin.GetType().Name)
				{
					case "CollectionViewSource":
					case "gsGenericDataSource":
						AttachBinding_Data();
						break;
					
					case "gsAbstractEditGridView":
					case "gsAbstractEditComboBox":
						AttachBinding_Abstract();
						break;

					case "gsEditComboBox":
						AttachBinding_WPF();
						break;
				}
			}
		}

		// ---------------- Binding | Methods ---------------- 
		private void AttachBinding_Data()
		{
			// Passes this source, not the origin object, as the event's origin, along with its
			// full list of field maps.
			this.SubscriptorOriginDataBind(this, FieldMaps);
		}

		private void AttachBinding_Abstract()
		{
			// The abstract kinds raise the abstract bind event here.
			this.SubscriptorOriginAbstractBind(this, FieldMaps);
		}

		private void AttachBinding_WPF()
		{
			this.SubscriptorOriginWPFBind(this, FieldMaps);
		}

		// #############################################
		// Hotbinding Events
		// #############################################
		public delegate void SubscriptorOriginBindHandler(Object origin, List<gsSubscriptorFieldMap> fieldValues);
		private event SubscriptorOriginBindHandler originDataBind;
		public event SubscriptorOriginBindHandler OnSubscriptorOriginDataBind
		{
			add 
			{
				originDataBind += value;
			}
			remove 
			{
				originDataBind -= value;
			}
		}
		public void SubscriptorOriginDataBind(Object origin, List<gsSubscriptorFieldMap> fieldValues)
		{
			if (originDataBind != null)
			{
				originDataBind(origin, fieldValues);
			}
		}

		private event SubscriptorOriginBindHandler originAbstractBind;
		public event SubscriptorOriginBindHandler OnSubscriptorOriginAbstractBind
		{
			add 
			{
				originAbstractBind += value;
			}
			remove 
			{
				originAbstractBind -= value;
			}
		}
		public void SubscriptorOriginAbstractBind(Object origin, List<gsSubscriptorFieldMap> fieldValues)
		{
			if (originAbstractBind != null)
			{
				originAbstractBind(origin, fieldValues);
			}
		}

		private event SubscriptorOriginBindHandler originWPFBind;
		public event SubscriptorOriginBindHandler OnSubscriptorOriginWPFBind
		{
			add 
			{
				originWPFBind += value;
			}
			remove 
			{
				originWPFBind -= value;
			}
		}
		public void SubscriptorOriginWPFBind(Object origin, List<gsSubscriptorFieldMap> fieldValues)
		{
			if (originWPFBind != null)
			{
				originWPFBind(origin, fieldValues);
			}
		}

		// #############################################
		// Events
		// #############################################
		public delegate void SubscriptorOriginChangedHandler(Object origin, List<gsSubscriptorFieldMap> fieldValues);
		private event SubscriptorOriginChangedHandler originChanged;
		public event SubscriptorOriginChangedHandler OnSubscriptorOriginChanged
		{
			add 
			{
				originChanged += value;
			}
			remove 
			{
				originChanged -= value;
			}
		}
		/// <summary>
		/// Matching is by FieldOrigen with string ==. For example, an incoming map {FieldOrigen
		/// "Id", ValueOrigen 7} sets ValueOrigen to 7 on every own map whose FieldOrigen is "Id";
		/// incoming fields with no matching map are ignored.
		/// </summary>
		public void SubscriptorOriginChanged(Object origin, List<gsSubscriptorFieldMap> fieldValues)
		{
			foreach (gsSubscriptorFieldMap f1 in fieldValues)
			{
				foreach (gsSubscriptorFieldMap f2 in this.fieldMaps)
				{
					if (f2.FieldOrigen == f1.FieldOrigen)
					{
						f2.ValueOrigen = f1.ValueOrigen;
					}
				}
			}
			if (originChanged != null)
			{
				// Raised after the values are copied, so handlers already see updated ValueOrigen
				// on FieldMaps; the list passed is the caller's, not this source's.
				originChanged(origin, fieldValues);
			}
		}


	}
}
