/*
 * Template editing window: the static Open method disables the inventory window and report editor,
 * stores the given strategy and source, and copies the source's template text into Body before
 * showing the window. Closing it re-enables both windows.
 */
using System;
using System.Xml.Serialization;
using VcrApp.Code.Containers;
using VcrApp.Code.Controllers;
using VcrApp.Code.Controllers.ServiceControllers;

namespace VcrApp.Windows
{
    /// <summary>
    /// Interaction logic for CreateTemplateWindow.xaml
    /// </summary>
    public partial class CreateTemplateWindow
    {
        public ITemplateCreatingStrategy Strategy { get; set; }
        public ITemplatesSource Source { get; set; }
        public string Body { get; set; }
        public CreateTemplateWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the window once shown; the inventory window and report editor stay disabled
        /// until Window_Closing runs.
        /// </summary>
        public static CreateTemplateWindow Open(ITemplateCreatingStrategy strategy, ITemplatesSource source)
        {
            WindowsController.InventoryWindow.IsEnabled = false;
            WindowsController.ReportEditor.IsEnabled = false;
            
            var wind = new CreateTemplateWindow();
            // Starts disabled because the text box begins empty; textBox1_TextChanged enables it
            // once text is entered.
            wind.button1.IsEnabled = false;
            wind.Source = source;
            wind.Strategy = strategy;
            // Body holds the text read once here; later changes to source.TemplateText do not
            // reach it.
            wind.Body = source.TemplateText;
            wind.Show();
            return wind;
        }

        private void button2_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }

        private void button1_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            
        }

        private void textBox1_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // For example, typing "a" enables button1, and deleting it back to empty disables
            // button1 again.
            if(textBox1.Text.Length > 0)
            {
                button1.IsEnabled = true;
            }
            else
            {
                button1.IsEnabled = false;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Any exception raised while re-enabling either window is caught and ignored.
            try
            {
                WindowsController.InventoryWindow.IsEnabled = true;
                WindowsController.ReportEditor.IsEnabled = true;
            }
            catch (Exception)
            {
                
            }
        }
    }
}
