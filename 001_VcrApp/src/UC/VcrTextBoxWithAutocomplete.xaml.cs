/*
 * A text box that offers, while typing, the condition descriptions already written in earlier
 * reports (MainModel.Descriptions); picking one puts it in the box. The popup closes when the
 * owning window moves, since a popup does not follow its window.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using VcrApp.Code.Models;

namespace VcrApp.UC
{
    public partial class VcrTextBoxWithAutocomplete : UserControl
    {
        private Window windowOwner;

        public VcrTextBoxWithAutocomplete()
        {
            InitializeComponent();
        }

        public string Text
        {
            get { return textBox1.Text; }
            set { textBox1.Text = value; }
        }

        public Window WindowOwner
        {
            get { return windowOwner; }
            set
            {
                windowOwner = value;
                windowOwner.LocationChanged += (sender, args) => popup1.IsOpen = false;
            }
        }

        private void TextBox1_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var text = textBox1.Text;
            var matches = MainModel.Descriptions == null || text.Length == 0
                ? new string[0]
                : MainModel.Descriptions.Where(x => x.StartsWith(text, StringComparison.OrdinalIgnoreCase) && x != text).ToArray();
            listBox1.ItemsSource = matches;
            popup1.IsOpen = matches.Length > 0 && textBox1.IsKeyboardFocused;
        }

        private void ListBox1_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selected = listBox1.SelectedItem as string;
            if (selected != null)
            {
                popup1.IsOpen = false;
                textBox1.Text = selected;
                textBox1.CaretIndex = selected.Length;
                textBox1.Focus();
            }
        }
    }
}
