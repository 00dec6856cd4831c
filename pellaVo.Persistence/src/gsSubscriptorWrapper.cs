/*
 * Static relay that turns per-instance bind requests from gsSubscriptorSource and gsSubscriptor
 * into program-wide events. Sources and subscriptors connect their own events to the public static
 * methods here, and each method raises the matching static event only when it has subscribers. One
 * subscription on the wrapper therefore receives data, abstract, WPF or destination binds from
 * every instance, and stays in place until removed.
 */
using System;
using System.Collections.Generic;

namespace pellaVo.Persistence
{
	/// <summary>
	/// Summary description for gsSubscriptorWrapper.
	/// </summary>
	public static class gsSubscriptorWrapper
	{
		/// <summary>
		/// A separate delegate type from gsSubscriptorSource's, with the same signature, so the
		/// source's events can take these static methods as handlers.
		/// </summary>
		public delegate void SubscriptorOriginBindHandler(Object origin, List<gsSubscriptorFieldMap> fieldValues);
		private static event SubscriptorOriginBindHandler originDataBind;
		public static event SubscriptorOriginBindHandler OnSubscriptorOriginDataBind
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

		private static event SubscriptorOriginBindHandler originAbstractBind;
		public static event SubscriptorOriginBindHandler OnSubscriptorOriginAbstractBind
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
		private static event SubscriptorOriginBindHandler originWPFBind;
		public static event SubscriptorOriginBindHandler OnSubscriptorOriginWPFBind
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

		// ############################################# 
		// Destino Bind Events 
		// ############################################# 
		public delegate void SubscriptorDestinoBindHandler(Object destino, gsSubscriptor subscriptor);
		private static event SubscriptorDestinoBindHandler destinoBind;
		public static event SubscriptorDestinoBindHandler OnSubscriptorDestinoBind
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

		// #############################################
		// Binding Methods
		// #############################################

		public static void SubscriptorOriginDataBind(Object origin, List<gsSubscriptorFieldMap> fieldValues)
		{
			// With no subscriber the bind is dropped without notice; the same holds for the other
			// three raise methods.
			if (originDataBind != null)
			{
				originDataBind(origin, fieldValues);
			}
		}
		public static void SubscriptorOriginAbstractBind(Object origin, List<gsSubscriptorFieldMap> fieldValues)
		{
			if (originAbstractBind != null)
			{
				originAbstractBind(origin, fieldValues);
			}
		}
		public static void SubscriptorOriginWPFBind(Object origin, List<gsSubscriptorFieldMap> fieldValues)
		{
			if (originWPFBind != null)
			{
				originWPFBind(origin, fieldValues);
			}
		}

		// #############################################
		// Destinatario Binding Methods
		// #############################################
		public static void SubscriptorDestinoBind(Object destino, gsSubscriptor subscriptor)
		{
			// Receives the destination and subscriptor from gsSubscriptor's handler, which runs
			// when any of its sources reports a change.
			if (destinoBind != null)
			{
				destinoBind(destino, subscriptor);
			}
		}
	}
}
