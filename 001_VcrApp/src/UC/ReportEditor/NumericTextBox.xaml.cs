/*
 * An integer entry box with step buttons that keeps Value within LowValue and MaxValue. Typed
 * text, SetValue and the Enter key all go through validateValue, which parses and clamps the text,
 * then writes the result back to both Value and the text. The buttons step Value by one and write
 * it to the text.
 */
using System;
using System.Windows.Controls;
using VcrApp.Code.Controllers;
using VcrApp.UC.ReportEditor.Condition;

namespace VcrApp.UC.ReportEditor
{
    /// <summary>
    /// Interaction logic for NumericTextBox.xaml
    /// </summary>
    public partial class NumericTextBox : UserControl
    {
        #region |   Properties   |

        public int Value { get; set; }
        public int MaxValue { get; set; }
        public int LowValue { get; set; }
        public int Default { get; set; }

        #endregion |   Properties   |

        #region |   Constructors   |

        public NumericTextBox()
        {
            InitializeComponent();
            MaxValue = Int32.MaxValue;
            LowValue = Int32.MinValue;
            // Default is still 0 here, because property assignments on a new instance run after
            // the constructor.
            editableTextBox.Text = Default.ToString();
        }

        #endregion |   Constructors   |

        #region |   Methods   |

        public void SetValue(int value)
        {
            editableTextBox.Text = value.ToString();
            validateValue();
        }

        /// <summary>
        /// If assigning or validating the text throws, the box falls back to Default.
        /// </summary>
        public void SetValue(string value)
        {
            try
            {
                editableTextBox.Text = value;
                validateValue();
            }
            catch (Exception)
            {
                editableTextBox.Text = Default.ToString();
                validateValue();
            }
        }

        #endregion |   Methods   |

        #region |   Interactions   |

        /// <summary>
        /// Enter commits the text, moves focus to the next control and marks the key as handled.
        /// </summary>
        private void UIElement_OnKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                validateValue();
                UiController.FocusNextFrom(this.editableTextBox);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Steps from Value rather than from the text, and stops at MaxValue.
        /// </summary>
        private void Inc_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            if (Value < MaxValue)
            {
                Value += 1;
            }

            editableTextBox.Text = Value.ToString();
        }

        private void Dec_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            if (Value > LowValue)
            {
                Value -= 1;
            }

            editableTextBox.Text = Value.ToString();
        }

        private void EditableTextBox_OnLostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Empty text leaves Value unchanged. Unparseable text counts as 0 before clamping, so with
        /// LowValue 5 the text abc becomes 5, and with MaxValue 10 the text 25 becomes 10. Writing
        /// Value back also normalises the text, so 007 becomes 7.
        /// </summary>
        private void validateValue()
        {
            if (editableTextBox.Text == "") return;

            var newValue = 0;

            int.TryParse(editableTextBox.Text, out newValue);

            if (newValue > MaxValue)
            {
                newValue = MaxValue;
            }
            else if (newValue < LowValue)
            {
                newValue = LowValue;        
            }

            this.Value = newValue;
            editableTextBox.Text = Value.ToString();        
        }

        #endregion |   Interactions   |

        private void EditableTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // A lone minus sign is left as it is so that a negative number can be typed;
            // validating it would turn it into 0.
            if (editableTextBox.Text == "-") return;
            validateValue();
        }
    }
}
