/*
 * WPF user control that shows a title text handed to it by the code hosting it.
 */
using System.Windows.Controls;

namespace VcrApp.UC
{
    public partial class UC_Separator : UserControl
    {
        public int Border { get; set; }

        public UC_Separator()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Write-only; each assignment overwrites the label's text at once.
        /// </summary>
        public string TargetTitle
        {
            set
            {
                label_Title.Text = value;
            }
        }
    }
}
