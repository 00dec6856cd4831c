/*
 * Holds the shared connections registry gsGDC and a global NoGray switch.
 */
using pellaVo.Persistence;
using pellaVo.Data;

namespace pellaVo.Data
{
    public static class gsCommon
    {
        public static gsGenericDataConnections gsGDC = new gsGenericDataConnections();
        public static bool NoGray = false;
        
    }
}
