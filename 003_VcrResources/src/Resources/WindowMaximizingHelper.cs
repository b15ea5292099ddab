/*
 * Forwards a window's SourceInitialized event to WindowSizing.WindowInitialized, passing the
 * sender as a Window.
 */
using System;
using System.Windows;

namespace VcrResources.Resources
{
    public static class WindowMaximizingHelper
    {
        public static void Window_SourceInitialized(object sender, EventArgs e)
        {
            var window = sender as Window;
            WindowSizing.WindowInitialized(window);
        }
    }
}
