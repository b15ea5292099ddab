/*
 * Code-behind of a resource dictionary holding text box focus and mouse-down handlers that do
 * nothing.
 */
using System.Windows;
using System.Windows.Controls;

namespace VcrResources.Resources
{
    public partial class VIRTextBoxController : ResourceDictionary
    {
        #region private routed event handlers

        private void PART_GOT_FOCUS(object sender, RoutedEventArgs e)
        {
        }

        private void PART_MOUSE_DOWN(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }
        #endregion
    }
}
