/*
 * Combines a date picker and hour and minute text boxes into one DateTime. Reading Value takes the
 * picked date plus the parsed hours and minutes, with seconds at zero; writing it splits a
 * DateTime back into the three controls. Keys other than digits, Backspace, Return and Tab are
 * swallowed. Return, loss of focus or a second character run validate, which clamps the text into
 * its Bounds range or resets it to the minimum when it does not parse. The isValid flag stops
 * validate's own text write from retriggering it through TextChanged.
 */
using System.Windows;
using System.Windows.Controls;
using System;
using System.Collections.Generic;

namespace VcrApp.UC
{
    /// <summary>
    /// Interaction logic for CustomTimePicker.xaml
    /// </summary>
    public partial class CustomTimePicker : UserControl, UC.Primitives.ILocalizeable
    {
        public Visibility PanelVisibility { get; set; }
        public DateTime Value
        {
            get
            {
                // With no date picked the result is the default DateTime, year 1 at midnight,
                // whatever the time boxes hold.
                if (datePicker1.SelectedDate == null)
                    return new DateTime();
                DateTime val = datePicker1.SelectedDate.Value;
                int hours;
                // TryParse leaves hours at 0 when the text does not parse; a value such as 25
                // would make the DateTime constructor throw ArgumentOutOfRangeException.
                int.TryParse(Hours.Text, out hours);
                int min;
                int.TryParse(Minutes.Text, out min);
                //seconds 
                return new DateTime(val.Year, val.Month, val.Day, hours, min, 0);
            }
            set
            {
                DateTime val = value;
                datePicker1.SelectedDate = val;
                Hours.Text = val.Hour.ToString();
                Minutes.Text = val.Minute.ToString();
            }
        }

        /// <summary>
        /// Keyed by the TextBox instances themselves, so validate only works for Hours and Minutes;
        /// any other box throws KeyNotFoundException.
        /// </summary>
        private Dictionary<object, Dictionary<String, int>> Bounds = new Dictionary<object, Dictionary<string, int>>();
        private bool isValid = false;

        public CustomTimePicker()
        {
            InitializeComponent();
            Dictionary<String, int> dict = new Dictionary<string, int>();
            dict.Add("maxValue", 23);
            dict.Add("minValue", 0);
            Dictionary<String, int> dict1 = new Dictionary<string, int>();
            dict1.Add("maxValue", 59);
            dict1.Add("minValue", 0);
            Bounds.Add(Hours, dict);
            Bounds.Add(Minutes, dict1);
            datePicker1.SelectedDate = new DateTime();
            Hours.Text = 0.ToString();
            Minutes.Text = 0.ToString(); 
        }

        private void EditableTextBox_OnKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            TextBox box = sender as TextBox;
            if ((e.Key < System.Windows.Input.Key.D0 || e.Key > System.Windows.Input.Key.D9) && (e.Key < System.Windows.Input.Key.NumPad0 || e.Key > System.Windows.Input.Key.NumPad9) && (e.Key != System.Windows.Input.Key.Back && e.Key != System.Windows.Input.Key.Return && e.Key != System.Windows.Input.Key.Tab))
            {
                e.Handled = true;
            }
            if (e.Key == System.Windows.Input.Key.Return)
                validate(box);
        }

        void validate(TextBox editableTextBox)
        {
            int maxValue = Bounds[editableTextBox]["maxValue"];
            int minValue = Bounds[editableTextBox]["minValue"];
            try
            {
                int value = Convert.ToInt32(editableTextBox.Text);
                // Example: "75" in Minutes becomes "59".
                if (value > maxValue) value = maxValue;
                else if (value < minValue) value = minValue;
                isValid = true;
                editableTextBox.Text = value.ToString();
                isValid = false;
            }
            catch (Exception)
            {
                // Text that Convert cannot turn into an int, such as an empty or too long string,
                // resets to the minimum "0".
                editableTextBox.Text = minValue.ToString();
                return;
            }
        }

        private void TextBox_OnLostFocus(object sender, RoutedEventArgs e)
        {
            validate(sender as TextBox);
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox editableTextBox = sender as TextBox;
            // A single character is left alone until a second arrives, so typing 7 then 5 in
            // Minutes validates "75" to "59".
            if (editableTextBox.Text.Length > 1 && !isValid)
                validate(editableTextBox);
        }



        public void LocalizeStrings()
        {
        }
    }
}
