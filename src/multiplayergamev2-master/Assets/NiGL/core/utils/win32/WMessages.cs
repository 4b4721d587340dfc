/*
 * Mirrors the Win32 CWPSTRUCT; field order matters when marshalling hook data.
 */
using System;

namespace ni.utils.win32 {
    public struct CWPSTRUCT
    {
        public IntPtr lParam;
        public IntPtr wParam;
        public WM message;
        public IntPtr hwnd;
    }

}
