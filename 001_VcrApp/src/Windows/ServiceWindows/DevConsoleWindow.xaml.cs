/*
 * A read-only output window that always scrolls to its newest text and attaches the shared
 * maximizing helper on SourceInitialized.
 */
using System.Windows;
using System.Windows.Controls;
using VcrResources.Resources;

namespace VcrApp.Windows.ServiceWindows
{
    /// <summary>
    /// Логика взаимодействия для DevConsoleWindow.xaml
    /// </summary>
    public partial class DevConsoleWindow : Window
    {
        public DevConsoleWindow()
        {
            InitializeComponent();

            SourceInitialized += WindowMaximizingHelper.Window_SourceInitialized;
        }

        private void DevConsoleWindow_OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
         
        }

        private void OutpuTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Scrolling on every change keeps the most recently appended text in view.
            OutpuTextBox.ScrollToEnd();
        }
    }
}
