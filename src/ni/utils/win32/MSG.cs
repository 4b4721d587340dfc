namespace ni.utils.win32 {
    //! Сообщение очереди потока Windows (MSG из winuser.h)
    public struct MSG
    {
    }

}
