/*
 * A small centered window, sized to its content, that shows a single label and has no logic of its
 * own.
 */
using System.Windows;

namespace VcrApp.Windows.ServiceWindows
{
    /// <summary>
    /// Логика взаимодействия для PrepareApplicationWindow.xaml
    /// </summary>
    public partial class PrepareApplicationWindow : Window
    {
        public PrepareApplicationWindow()
        {
            InitializeComponent();
        }
    }
}
