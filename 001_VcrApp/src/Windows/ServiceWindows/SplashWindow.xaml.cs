/*
 * A borderless, fixed-size window, centered and kept out of the taskbar, with no logic beyond
 * loading its markup.
 */
using System.Windows;

namespace VcrApp.Windows.ServiceWindows
{
    /// <summary>
    /// Логика взаимодействия для SplashWindow.xaml
    /// </summary>
    public partial class SplashWindow: Window
    {
        public SplashWindow()
        {
            InitializeComponent();
        }
    }
}
