// Stand-in for the Unity player: its window's title, set as the game sets it, through DllImport("user32.dll") — on this machine the
// user32 stand-in (stubs/user32/user32.c) that UnityPlayer.csproj builds with cc into user32.dll next to the player.
using System;
using System.Runtime.InteropServices;

namespace UnityPlayer
{
    internal static class WindowTitle
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr FindWindow(string className, string windowName);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern bool SetWindowText(IntPtr hwnd, string lpString);

        [DllImport("user32.dll")]
        private static extern IntPtr standInWindowTitle();

        /// <summary>The player window's title as the user32 stand-in holds it (null if the library cannot be loaded).</summary>
        public static string get()
        {
            try
            {
                return Marshal.PtrToStringUTF8(standInWindowTitle());
            }
            catch (DllNotFoundException)
            {
                return null;
            }
            catch (EntryPointNotFoundException)
            {
                return null;
            }
        }

        private static string firstLine(string s)
        {
            int end = s.IndexOfAny(new[] { '\r', '\n' });
            return end < 0 ? s : s.Substring(0, end).TrimEnd();
        }

        /// <summary>Sets the player window's title: SetWindowText(FindWindow(null, null), title).</summary>
        public static void set(string title)
        {
            try
            {
                IntPtr window = FindWindow(null, null);
                if (window == IntPtr.Zero || !SetWindowText(window, title))
                    Console.Out.WriteLine("[player] warning: the user32 stand-in did not set the window title");
                else
                    Console.Out.WriteLine("[player] window title: " + get());
            }
            catch (DllNotFoundException e)
            {
                Console.Out.WriteLine("[player] warning: user32.dll (the user32 stand-in, built by UnityPlayer.csproj with cc) was not found next to the player: " + firstLine(e.Message));
            }
            catch (EntryPointNotFoundException e)
            {
                Console.Out.WriteLine("[player] warning: user32.dll lacks FindWindow/SetWindowText: " + firstLine(e.Message));
            }
        }
    }
}
