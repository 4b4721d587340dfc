using System;
using System.Runtime.InteropServices;

namespace ni.utils.win32 {
    //! Сообщение очереди потока Windows (MSG из winuser.h)
    [StructLayout(LayoutKind.Sequential)]
    public struct MSG
    {
        public IntPtr hwnd;
        public WM message;
        public IntPtr wParam;
        public IntPtr lParam;
        public uint time;
        //! pt: точка курсора в момент сообщения
        public int ptX;
        public int ptY;
    }

}
