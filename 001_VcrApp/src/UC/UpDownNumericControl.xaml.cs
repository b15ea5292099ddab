/*
 * A spinner that shows an integer as at least two digits. Up and down clicks wrap around between
 * LowValue and MaxValue. Clicking the label swaps in a text box, and pressing Enter parses the
 * typed number and clamps it into that range.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VcrApp.UC
{
	/// <summary>
	/// Interaction logic for UpDownNumericControl.xaml
	/// </summary>
	public partial class UpDownNumericControl : UserControl
	{
		private static UpDownNumericControl SelectedInstance;
		/// <summary>
		/// Every assignment redraws the label through refresh.
		/// </summary>
		public int Value
		{
			get
			{
				return _value; 
			}
			set
			{
				_value = value;
				refresh();

			}
		}


		private int _value;
		public int MaxValue { get; set; }
		public int LowValue { get; set; }

		/// <summary>
		/// Wraps around only on exact equality: with LowValue 0 and MaxValue 59, 59 goes to 0, but
		/// a value already above MaxValue keeps rising.
		/// </summary>
		public void Increment()
		{
			if ( Value == MaxValue )
			{
				Value = LowValue;
				return;
			}
			Value += 1;
		}

		/// <summary>
		/// Pads single-character text with a leading zero, so 7 shows as "07"; -5 is already two
		/// characters and shows unpadded.
		/// </summary>
		private void refresh()
		{
			var outValue = Value.ToString();
			if (outValue.Length == 1)
				outValue = "0" + outValue;
			ValueLabel.Content = outValue;
		}
		public void Decrement()
		{
			if (Value == LowValue)
			{
				Value = MaxValue;
				return;
			}
			Value -= 1;
		}

		/// <summary>
		/// Runs before any LowValue set from markup is applied, so Value starts at 0.
		/// </summary>
		public UpDownNumericControl()
		{
			InitializeComponent();
			Value = LowValue;
			refresh();
			
		}

		private void UpRectangle_OnMouseDown( object sender, MouseButtonEventArgs e )
		{
			Increment();
			refresh();
		}

		private void DownRectangle_OnMouseDown(object sender, MouseButtonEventArgs e)
		{
			Decrement();
			refresh();
		}

		/// <summary>
		/// Hides the label and shows the text box holding the current value, with the caret at the
		/// start.
		/// </summary>
		private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
		{
			ValueLabel.Visibility = Visibility.Hidden;
			editableTextBox.Text = Value.ToString();
			editableTextBox.Visibility = Visibility.Visible;

			FocusManager.SetFocusedElement(this, editableTextBox);
			editableTextBox.CaretIndex = 0;

		}

		private void EditableTextBox_OnLostFocus(object sender, RoutedEventArgs e)
		{
			LostFocus();
		}

		private void LostFocus()
		{
			ValueLabel.Visibility = Visibility.Visible;
			editableTextBox.Visibility = Visibility.Hidden;
		}

		/// <summary>
		/// Digit keys from either row pass through, as do Backspace and Enter; every other key is
		/// suppressed.
		/// </summary>
		private void EditableTextBox_OnKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key >= Key.D0 && e.Key <= Key.D9)
			{
			}
			else if (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)
			{
			}
			else
			{
				if (e.Key != Key.Back && e.Key != Key.Return)
					e.Handled = true;
			}

			// The check runs before the key's text is added, so three characters can be typed.
			// After that every key is blocked, including Backspace; Enter is still handled below.
			if (editableTextBox.Text.Length > 2)
			{
				e.Handled = true;
			}
			// Text that does not parse keeps the current Value, and values outside the range are
			// clamped: with MaxValue 59, typing "75" gives 59.
			if (e.Key == Key.Return)
			{
				int val;
				if (!int.TryParse(editableTextBox.Text, out val))
					val = Value;
				if (val > MaxValue)
					val = MaxValue;
				else if (val < LowValue)
					val = LowValue;
				Value = val;
				refresh();
				ValueLabel.Visibility = Visibility.Visible;
				editableTextBox.Visibility = Visibility.Hidden;
			}
		}
	}
}
