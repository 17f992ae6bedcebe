using System;
using System.Runtime.InteropServices;

namespace MediaRendererControlInterop
{
    /// <summary>
    /// CharSet is irrelevant because no string parameters are passed.
    /// </summary>
    static class WinAPI
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
    }
}
