/*
 * Sets the Windows clock from a .NET DateTime by converting it to UTC, copying its parts into a
 * SYSTEMTIME layout and calling kernel32's SetSystemTime. Failures are shown through
 * gsMessage.Show rather than thrown, so the caller cannot tell whether the clock changed.
 */
using System;
using System.Runtime.InteropServices;

namespace pellaVo
{
    public static class gsDateTime
    {
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool SetSystemTime(ref SYSTEMTIME time);

        public static void SetSystemDateTime(DateTime dt)
        {
            // SetSystemTime expects UTC; a DateTime of Local or Unspecified kind is treated as
            // local time and shifted before the parts are copied.
            gsDateTime.SYSTEMTIME sm = new SYSTEMTIME(dt.ToUniversalTime());
            try
            {
                // A false result becomes a Win32Exception carrying the last OS error code, which
                // the catch below shows at once.
                if (!SetSystemTime(ref sm))
                    throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
            }
            catch (Exception e) { gsMessage.Show(e.Message, e.StackTrace); }
        }

        /// <summary>
        /// Field order and 16-bit size must match the Win32 SYSTEMTIME struct, because this layout
        /// is passed by reference as it stands.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        struct SYSTEMTIME
        {
            [MarshalAs(UnmanagedType.U2)]
            public short Year;
            [MarshalAs(UnmanagedType.U2)]
            public short Month;
            [MarshalAs(UnmanagedType.U2)]
            public short DayOfWeek;
            [MarshalAs(UnmanagedType.U2)]
            public short Day;
            [MarshalAs(UnmanagedType.U2)]
            public short Hour;
            [MarshalAs(UnmanagedType.U2)]
            public short Minute;
            [MarshalAs(UnmanagedType.U2)]
            public short Second;
            [MarshalAs(UnmanagedType.U2)]
            public short Milliseconds;

            public SYSTEMTIME(DateTime dt)
            {
                Year = (short)dt.Year;
                Month = (short)dt.Month;
                // .NET numbers DayOfWeek from Sunday as 0, which is the same numbering SYSTEMTIME
                // uses.
                DayOfWeek = (short)dt.DayOfWeek;
                Day = (short)dt.Day;
                Hour = (short)dt.Hour;
                Minute = (short)dt.Minute;
                Second = (short)dt.Second;
                Milliseconds = (short)dt.Millisecond;
            }
        }
    }
}
