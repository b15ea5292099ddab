/*
 * Thin managed wrappers over the user32 functions RegisterWindowMessage and PostMessage; the
 * register call builds the message name from a composite format string and arguments.
 */
using System;
using System.Runtime.InteropServices;

namespace VcrUtilsLib.Helpers.Device
{
    public static class WinApiHelper
    {
        [DllImport("user32.dll", EntryPoint = "RegisterWindowMessage", CharSet = CharSet.Unicode)]
        private static extern int RegisterWindowMessageNative(string message);

        [DllImport("user32.dll", EntryPoint = "PostMessage")]
        private static extern bool PostMessageNative(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);

        public static int RegisterWindowMessage(string format, params object[] args)
        {
            // The name is formatted before the native call; Windows gives every caller that
            // registers an equal name the same message number, and zero on failure.
            return RegisterWindowMessageNative(String.Format(format, args));
        }

        public static bool PostMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam)
        {
            return PostMessageNative(hwnd, msg, wparam, lparam);
        }
    }
}
