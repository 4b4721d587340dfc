/*
 * Delegate signatures for Win32 hook procedures and thread-window enumeration callbacks.
 */
using System;

namespace ni.utils.win32 {
    public delegate IntPtr HookProc(int code, IntPtr wParam, ref MSG lParam);
    public delegate bool EnumThreadDelegate(IntPtr Hwnd, IntPtr lParam);
}
