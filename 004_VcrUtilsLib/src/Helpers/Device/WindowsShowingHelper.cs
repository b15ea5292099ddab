/*
 * Shows WPF windows owned by whichever native window is in the foreground, so the new window stays
 * above that window. Errors are logged through LogsController and reported in a message box that
 * names the window type; they are not rethrown.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using VcrUtilsLib.LogsController;

namespace VcrUtilsLib.Helpers.Device
{
    public static class WindowsShowingHelper
    {
        [DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
        private static extern IntPtr GetForegroundWindow();

        public static void Show(Window window)
        {
            try
            {
                WindowInteropHelper windowInteropHelper = new WindowInteropHelper(window);
                // Ties the WPF window to the native foreground handle from user32 before it is
                // shown.
                windowInteropHelper.Owner = GetForegroundWindow();
                window.Show();
            }
            catch (Exception ex)
            {
                LogsController.LogsController.Write(typeof(WindowsShowingHelper), ex);
                MessageBox.Show("Unable to open this dialog: " + window.GetType().Name);
            }
        }

        public static bool ShowDialog(Window window)
        {
            try
            {
                WindowInteropHelper windowInteropHelper = new WindowInteropHelper(window);
                windowInteropHelper.Owner = GetForegroundWindow();
                var bRet = window.ShowDialog();
                // A null or false dialog result maps to false, as does an exception below.
                return bRet.HasValue && bRet.Value;
            }
            catch (Exception ex)
            {
                LogsController.LogsController.Write(typeof(WindowsShowingHelper), ex);
                MessageBox.Show("Unable to open this dialog: " + window.GetType().Name);
                return false;
            }
            
        }
    }
}
