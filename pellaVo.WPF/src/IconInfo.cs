/*
 * Mirrors the Win32 ICONINFO structure: an icon-or-cursor flag, hotspot coordinates, and the mask
 * and color bitmap handles.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media.Animation;

namespace pellaVo.WPF
{
    #region winapi
    internal struct IconInfo
    {
        public bool fIcon;
        public Int32 xHotspot;
        public Int32 yHotspot;
        public IntPtr hbmMask;
        public IntPtr hbmColor;
    }
    #endregion
}
