namespace ni.utils.win32 {

    //! Коды оконных сообщений Windows (WM_* из winuser.h)
    public enum WM : uint
    {
    }

}
