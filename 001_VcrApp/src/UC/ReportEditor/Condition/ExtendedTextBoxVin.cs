/*
 * A single-line box for VINs: input is capped at 17 characters and upper-cased on every change.
 */
using VcrUtilsLib.Helpers.Optimization;

namespace VcrApp.UC.ReportEditor.Condition
{
    public class ExtendedTextBoxVin:SingleLineExtendedTextBox
    {
        public ExtendedTextBoxVin()
        {
            textBox1.MaxLength = 17;
            textBox1.TextChanged+=TextBox1OnTextChanged;
        }
        
        private void TextBox1OnTextChanged(object sender, System.Windows.Controls.TextChangedEventArgs textChangedEventArgs)
        {
            textBox1.Text = StringsHelper.ToUpperCaseFast(textBox1.Text);
            // After the text is replaced, the caret is set to the end, so typing in the middle
            // jumps it there.
            textBox1.CaretIndex = textBox1.Text.Length;
        }
    }
}
