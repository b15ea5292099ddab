/*
 * A WPF DataGrid that writes a console line and the number of selected items on each selection
 * change, then runs the standard DataGrid selection handling.
 */
using System.Windows.Controls;
using VcrUtilsLib.Helpers.IO;

namespace VcrApp.UC.CustomUiElements
{
    class CustomDataGrid:DataGrid
    {
        public object SelectedObject { get; set; }

        private bool auto;
        
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            ConsoleHelper.WriteLine("Selection changed");
            ConsoleHelper.WriteLine("SELECTED ITEMS COUNT: "+SelectedItems.Count);          
            base.OnSelectionChanged(e);
        }
    }
}
