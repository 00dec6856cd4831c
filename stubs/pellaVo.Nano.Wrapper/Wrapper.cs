// Stands in for pellaVo.Nano.Wrapper, the Nano handheld access point's SDK (its calls into the unit over
// the serial port). The device can't be had here: this plain stand-in answers as the SDK does when no unit
// answers on the port, so Nano_OpenSerial returns 0 and pellaVo.Nano.Device stays closed; every other call
// returns 0 and leaves its buffers as they were.
namespace pellaVo.Nano
{
    public static class Wrapper
    {
        public static int Nano_OpenSerial(int port) { return 0; }
        public static int Nano_CloseSerial() { return 0; }
        public static int Nano_EnabledVisibleMode() { return 0; }
        public static int Nano_DisabledVisibleMode() { return 0; }
        public static int Nano_EraseDB() { return 0; }
        public static int Nano_OpenDataBase(ref string path) { return 0; }
        public static int Nano_ReqSysInfo(ref string info) { return 0; }
        public static int Nano_RxManager(int config, ref string dataBuffer, ref int length) { return 0; }
        public static int Nano_SendDataBase() { return 0; }
        public static int Nano_SendEmptyTable() { return 0; }
        public static int Nano_SendLockTable() { return 0; }
        public static int Nano_SendOrder(ref string buffer) { return 0; }
        public static int Nano_SendTableList(ref string buffer) { return 0; }
        public static int Dll_SendOutOfRangeTbl() { return 0; }
    }
}
