/*
 * Fills the text box with the given text, then hands this window to a shared helper to show it as
 * a dialog.
 */
using VcrUtilsLib.Helpers.Device;

namespace VcrApp.Windows {
    /// <summary>
    /// Interaction logic for ChangeLogWindow.xaml
    /// </summary>
    public partial class ChangeLogWindow {

        public ChangeLogWindow() {
            InitializeComponent();
        }

        public void Show(string content) {

            // The text is set before showing, so it is already in place when the window appears.
            ChangesTextBox.Text = content;

            WindowsShowingHelper.ShowDialog(this);
        }
    }
}
