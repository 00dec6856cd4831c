/*
 * Returns the cursor position relative to a WPF visual: Win32 GetCursorPos reads it in screen
 * pixels and PointFromScreen converts it.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;

namespace pellaVo.WPF
{
	public static class gsMouseUtilities
	{
		/// <summary>
		/// Sequential layout of two 32-bit ints matches the Win32 POINT that GetCursorPos fills.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private struct Win32Point
		{
			public Int32 X;
			public Int32 Y;
		};

		[DllImport("user32.dll", EntryPoint = "GetCursorPos")]
		private static extern bool GetCursorPos(ref Win32Point pt);

		[DllImport("user32.dll", EntryPoint = "ScreenToClient")]
		private static extern bool ScreenToClient(System.IntPtr hwnd, ref Win32Point pt);

		public static Point GetMousePosition(Visual relativeTo)
		{
            Win32Point pt = new Win32Point();
			GetCursorPos(ref pt);
            return relativeTo.PointFromScreen(new Point((double)pt.X, (double)pt.Y));
		}
	}
    
}
