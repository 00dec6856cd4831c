/*
 * Lets generic data sources act as subscription origins and destinations by handling the
 * subscriptor wrapper's two bind events, which Initialize subscribes. An origin bind attaches the
 * origin source's SubscriptorOriginChanged to its data source's OnBindingValueChanged. A
 * destination bind passes the subscriptor straight to the destination's data source.
 */
namespace pellaVo.Data
{
    public static class gsGenericDataSubscriptorBinder
    {
        public static void Initialize()
        {
            pellaVo.Persistence.gsSubscriptorWrapper.OnSubscriptorOriginDataBind += new pellaVo.Persistence.gsSubscriptorWrapper.SubscriptorOriginBindHandler(gsSubscriptorWrapper_OnSubscriptorOriginDataBind);
            pellaVo.Persistence.gsSubscriptorWrapper.OnSubscriptorDestinoBind += new Persistence.gsSubscriptorWrapper.SubscriptorDestinoBindHandler(gsSubscriptorWrapper_OnSubscriptorDestinoBind);
        }

        private static void gsSubscriptorWrapper_OnSubscriptorOriginDataBind(object origin, System.Collections.Generic.List<pellaVo.Persistence.gsSubscriptorFieldMap> fieldValues)
        {
            ((gsGenericDataSource)((pellaVo.Persistence.gsSubscriptorSource)origin).SubscriptorOrigin).OnBindingValueChanged += ((pellaVo.Persistence.gsSubscriptorSource)origin).SubscriptorOriginChanged;
        }
        private static void gsSubscriptorWrapper_OnSubscriptorDestinoBind(object destino, pellaVo.Persistence.gsSubscriptor subscriptor)
        {
#pragma warning disable 618
            // Dispatch uses the runtime type's short name, so a subclass of either type matches no
            // case and nothing happens; a gsDataDomain is reached through its lookup's LookBBDD.
            switch (destino.GetType().Name)
            {
                case "gsDataDomain":
                    ((pellaVo.Data.gsGenericDataSource)((pellaVo.Persistence.gsDataDomain)destino).Domain_Lookup.LookBBDD).subscriptorItem_OnSubscriptorOriginChanged(null, subscriptor);
                    break;
                case "gsGenericDataSource":
                    ((pellaVo.Data.gsGenericDataSource)destino).subscriptorItem_OnSubscriptorOriginChanged(null, subscriptor);
                    break;
            }
#pragma warning restore 618
        }
    }

}
