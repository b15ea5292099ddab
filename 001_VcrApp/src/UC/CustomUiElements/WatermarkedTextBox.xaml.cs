/*
 * Shows a hint over an empty text box. The template puts an inner TextBox, two-way bound to this
 * control's Text, under a TextBlock that shows WaterMark. When the inner box loads,
 * InnerTextBox_OnLoaded stores it in Inner, raises InnerTextBoxIsLoaded and hooks the focus and
 * text events. From then on every focus or text change re-runs ChangeWatermarkTextVisibility,
 * which hides the hint while the inner box has focus or Text is non-empty.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace VcrApp.UC.CustomUiElements
{
    public partial class WatermarkedTextBox
    {
        public static readonly DependencyProperty WaterMarkProperty =
            DependencyProperty.Register("WaterMark", typeof(string), typeof(WatermarkedTextBox), new PropertyMetadata(""));

        /// <summary>
        /// Holds the focus state of the inner box, not of this outer control; the focus handlers
        /// set it and ChangeWatermarkTextVisibility reads it.
        /// </summary>
        private bool _isFocused;

        public System.EventHandler InnerTextBoxIsLoaded
        {
            get;
            set;
        }

        public TextBox Inner { get; set; }

        public string WaterMark
        {
            get { return (string)GetValue(WaterMarkProperty); }
            set { SetValue(WaterMarkProperty, value); }
        }


        public WatermarkedTextBox()
        {
            InitializeComponent();
        }

        private void OnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            ChangeWatermarkTextVisibility();
        }

        private void WaterMarkedTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            _isFocused = false;
            ChangeWatermarkTextVisibility();
        }

        private void WaterMarkedTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            _isFocused = true;
            ChangeWatermarkTextVisibility();
        }

        private void OnOuterGotFocus(object sender, RoutedEventArgs e)
        {
            FocusManager.SetFocusedElement(this, Inner);
        }

        private void WaterMarkedTextBox_GotKeyboardFocus(object sender, RoutedEventArgs e)
        {
            _isFocused = true;
            ChangeWatermarkTextVisibility();
        }

        /// <summary>
        /// Reaches into the template's visual tree: child 0 of this control is the Grid and
        /// Children[1] is its TextBlock, so reordering the template's elements breaks these casts.
        /// </summary>
        private void ChangeWatermarkTextVisibility()
        {
            Grid rootGrid = (Grid)VisualTreeHelper.GetChild(this, 0);
            TextBlock textContainer = (TextBlock)rootGrid.Children[1];
            if (!string.IsNullOrEmpty(Text) || _isFocused)
            {
                textContainer.Visibility = Visibility.Collapsed;
            }
            else
            {
                textContainer.Visibility = Visibility.Visible;
            }
        }

        private void InnerTextBox_OnLoaded(object sender, RoutedEventArgs e)
        {
            Inner = sender as TextBox;
            if (Inner != null)
            {
                if (InnerTextBoxIsLoaded != null)
                {
                    InnerTextBoxIsLoaded(Inner, new System.EventArgs());
                }

                Inner.GotFocus -= WaterMarkedTextBox_GotFocus;
                Inner.GotFocus += WaterMarkedTextBox_GotFocus;
                Inner.LostFocus -= WaterMarkedTextBox_LostFocus;
                Inner.LostFocus += WaterMarkedTextBox_LostFocus;
                // Focus that lands on the outer control is passed on to the inner box, which is
                // the one that does the editing.
                GotFocus -= OnOuterGotFocus;
                GotFocus += OnOuterGotFocus;

                // Sets the hint for any text already present. The inner binding updates Text on
                // every keystroke, so after this subscription OnTextChanged runs once per
                // keystroke.
                ChangeWatermarkTextVisibility();
                this.TextChanged -= OnTextChanged;
                this.TextChanged += OnTextChanged;
            }
        }
    }
}
