/*
 * Models a subscriber that collects named sources and, whenever one of them reports a change,
 * passes its destination object and itself to the static gsSubscriptorWrapper destination event.
 * AddSource registers each source and listens for its change event; AttachBinding then asks every
 * source to attach its own binding. The chain of a change is source SubscriptorOriginChanged, then
 * this class's handler, then OnSubscriptorDestinoBind, which the constructor has already connected
 * to gsSubscriptorWrapper.SubscriptorDestinoBind.
 */
using System;
using System.Collections.Generic;

namespace pellaVo.Persistence
{
	/// <summary>
	/// Summary description for gsSubscriptor.
	/// </summary>
	public class gsSubscriptor
	{
		// #############################################
		// Propiedades
		// #############################################
		// ---------------- Initialize | Accessors ---------------- 
		private string                  subscriptorName;
		private List<gsSubscriptorSource> sourceCollection;

		// ---------------- Initialize ---------------- 
		private Object subscriptorDestination;

		// #############################################
		// Accessors
		// #############################################
		public Object SubscriptorDestination
		{
			get { return subscriptorDestination; }
			set { subscriptorDestination = value; }
		}

		public string SubscriptorName
		{
			get { return subscriptorName; }
			set { subscriptorName = value; }
		}
		public List<gsSubscriptorSource> SourceCollection
		{
			get { return sourceCollection; }
		}

		// #############################################
		// Constructors
		// #############################################
		public gsSubscriptor()
		{
			this.sourceCollection = new List<gsSubscriptorSource>();
			// Every new subscriptor forwards destination binds to the static wrapper, so wrapper
			// subscribers receive them from all instances without subscribing to each one.
			this.OnSubscriptorDestinoBind += new SubscriptorDestinoBindHandler(gsSubscriptorWrapper.SubscriptorDestinoBind);
		}

		// #############################################
		// Methods
		// #############################################
		public gsSubscriptorSource AddSource(string sourcename, Object sourceobject)
		{
			// ---------------- Define Source Object  ---------------- 
			gsSubscriptorSource sSource = new gsSubscriptorSource();
			sSource.SourceName = sourcename;
			sSource.SubscriptorOrigin = sourceobject;
			// The handler is attached before the source is stored, so a change raised by any
			// source in SourceCollection reaches this subscriptor.
			sSource.OnSubscriptorOriginChanged += new gsSubscriptorSource.SubscriptorOriginChangedHandler(sSource_OnSubscriptorOriginChanged);
			this.sourceCollection.Add(sSource);
			
			return sSource;
		}

		// ---------------- Initialize | Methods ---------------- 
		public void AttachBinding()
		{
			// Only sources added before this call are attached; a source added later needs its own
			// AttachBinding.
			foreach (gsSubscriptorSource sSource in this.SourceCollection)
			{
				sSource.AttachBinding();
			}
		}

		// ---------------- Destinatario Generic  ---------------- 
		// ---------------- Events ---------------- 
		public delegate void SubscriptorDestinoBindHandler(Object destino, gsSubscriptor subscriptor);
		private event SubscriptorDestinoBindHandler destinoBind;
		public event SubscriptorDestinoBindHandler OnSubscriptorDestinoBind
		{
			add 
			{
				destinoBind += value;
			}
			remove 
			{
				destinoBind -= value;
			}
		}

		private void sSource_OnSubscriptorOriginChanged(Object origin, List<gsSubscriptorFieldMap> fieldValues)
		{
			if (destinoBind != null)
			{
                // The changed field values are not passed on; subscribers get the destination and
                // this subscriptor and read values from the sources' field maps.
                this.destinoBind(subscriptorDestination, this);
			}
		}
	}
}
