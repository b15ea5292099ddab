/*
 * Wraps a raw window handle as an IWin32Window, so it can be passed where Windows Forms expects an
 * owner window.
 */
namespace VcrUtilsLib.Wrappers
{
    using System;
    using System.Windows.Forms;

    public class WindowWrapper : IWin32Window
    {
        private IntPtr _hwnd;

        public WindowWrapper(IntPtr handle)
        {
            this._hwnd = handle;
        }

        public IntPtr Handle
        {
            get
            {
                return this._hwnd;
            }
        }
    }
}
