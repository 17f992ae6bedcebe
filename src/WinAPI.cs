/*
 * Exposes the user32 ShowWindow call and its SW_SHOW command value for showing a window by its
 * handle.
 */
using System;
using System.Runtime.InteropServices;

namespace MediaRendererControlInterop
{
    static class WinAPI
    {
        public static class SHOWWINDOW
        {
            public const int SW_SHOW = 5;
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
    }
}
