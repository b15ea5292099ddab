/*
 * A one-line text box whose Return key moves focus to the next control instead of inserting a line
 * break.
 */
using System.Windows;
using System.Windows.Input;

namespace VcrApp.UC.ReportEditor.Condition
{
    public class SingleLineExtendedTextBox:ExtendedTextBox
    {
        public SingleLineExtendedTextBox()
        {
            textBox1.VerticalContentAlignment = VerticalAlignment.Center;
            textBox1.VerticalAlignment = VerticalAlignment.Center;
            textBox1.AcceptsReturn = false;
            textBox1.PreviewKeyDown += TextBox1OnPreviewKeyDown;
        }

        protected virtual void TextBox1OnPreviewKeyDown(object sender, KeyEventArgs keyEventArgs)
        {
            // Marking Return handled in PreviewKeyDown keeps it from reaching the text box.
            // Subclasses can override this method to change that.
            if (keyEventArgs.Key == Key.Return)
            {
                VcrApp.Code.Controllers.UiController.FocusNextFrom(keyEventArgs.OriginalSource as System.Windows.Controls.Control);
                keyEventArgs.Handled = true;
            }
        }
    }
}
