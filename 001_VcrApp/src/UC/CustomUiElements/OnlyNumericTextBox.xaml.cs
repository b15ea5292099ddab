/*
 * A WPF control that accepts only whole numbers and clamps them into LowValue..MaxValue, storing
 * the result in Value. Keys are filtered as they are typed. validateValue runs on Return, on lost
 * focus and on each SetValue call, so Value only changes at those points.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VcrApp.UC.CustomUiElements
{
    /// <summary>
    /// Interaction logic for OnlyNumericTextBox.xaml
    /// </summary>
    public partial class OnlyNumericTextBox:UserControl
    {
        public int Value { get; set; }
        public int MaxValue { get; set; }
        public int LowValue { get; set; }
        public int Default { get; set; }

        public OnlyNumericTextBox()
        {
            InitializeComponent();

            MaxValue = Int32.MaxValue;
            LowValue = Int32.MinValue;
            // Default is still 0 here, because property setters from XAML or an object initializer
            // run after the constructor.
            editableTextBox.Text = Default.ToString();
        }

        public void SetValue(int value)
        {
            this.editableTextBox.Text = value.ToString();
            validateValue();
        }

        public void SetValue(string value)
        {
            try
            {
                // This call only checks parsing: text that is not a number, or that overflows int,
                // throws and falls back to Default.
                Convert.ToInt32(value);
                this.editableTextBox.Text = value;
                validateValue();
            }
            catch (Exception)
            {
                editableTextBox.Text = Default.ToString();
                validateValue();
            }
        }

        private void UIElement_OnKeyDown(object sender, KeyEventArgs e)
        {
            // Only digit keys on the top row and the numpad, Backspace and Return get through.
            // Every other key, including minus, is marked handled and never reaches the text box.
            if ( e.Key < Key.D0 || e.Key > Key.D9)
            {
                    if (e.Key < Key.NumPad0 || e.Key > Key.NumPad9)
                    {
                        if (e.Key != Key.Back && e.Key != Key.Return)
                        {
                            e.Handled = true;
                        }
                        
                    }
            }
            if(e.Key == Key.Return)
            {
                validateValue();
            }
        }

        private void EditableTextBox_OnLostFocus(object sender, RoutedEventArgs e)
        {
            validateValue();
        }

        private void validateValue()
        {
            // Empty or unparseable text leaves Value at its previous number.
            if (editableTextBox.Text == "")
            {
                return;
            }

            int localValue;
            if (!Int32.TryParse(editableTextBox.Text, out localValue))
            {
                return;
            }
            // Out-of-range input is also rewritten in the text. For example, with MaxValue 100 the
            // text "250" becomes "100" and Value becomes 100.
            if (localValue > MaxValue)
            {
                localValue = MaxValue;
                editableTextBox.Text = localValue.ToString();
            }
            else if(localValue < LowValue)
            {
                localValue = LowValue;
                editableTextBox.Text = localValue.ToString();
            }
            Value = localValue;
        }
    }
}
