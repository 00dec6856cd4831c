/*
 * Relays a named table's change through one static event, so any caller can announce it and every
 * subscriber receives the notice.
 */
using pellaVo.Persistence;

namespace pellaVo.Data
{
    public class gsGenericDataDomainBinder
    {
        public delegate void TableChangedHandler(object sender, string bddTable);
        public static event TableChangedHandler OnTableChanged;

        public static void TableChanged(object sender, string bddTable)
        {
            if (OnTableChanged != null) OnTableChanged(sender, bddTable);
        }
    }
}
