/*
 * Wraps a progress bar and a caption label. The constructor sets a 0 to 100 range, Minimum and
 * Maximum pass straight through to the bar, and SetProgress clamps the value into that range
 * before showing the comment.
 */
using System;
using VcrUtilsLib.Helpers.IO;
using VcrUtilsLib.LogsController;

namespace VcrApp.UC {
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ProgressBarExt.xaml
    /// </summary>
    public partial class ProgressBarExt : UserControl
    {
        public ProgressBarExt()
        {
            // If initialisation fails, the message is only written to the console and construction
            // still completes.
            try
            {
                this.InitializeComponent();
                ProgessBarLine.Minimum = 0;
                ProgessBarLine.Maximum = 100;
            }
            catch (Exception ex)
            {
                ConsoleHelper.WriteLine(ex.Message);
            }
        }

        public void SetIndeterminate(bool value)
        {
            ProgessBarLine.IsIndeterminate = value;
        }

        public double Maximum
        {
            get { return ProgessBarLine.Maximum; }
            set { ProgessBarLine.Maximum = value; }
        }

        public double Minimum
        {
            get { return ProgessBarLine.Minimum; }
            set { ProgessBarLine.Minimum = value; }
        }

        public double Value
        {
            get { return ProgessBarLine.Value; }
        }

        public void SetProgress(double Value, string Comment)
        {
            try
            {
                // With the default range of 0 to 100: 42 is kept, -5 becomes 0, and 150 becomes
                // 100.
                if (Value >= ProgessBarLine.Minimum && Value <= ProgessBarLine.Maximum)
                {
                    ProgessBarLine.Value = Value;
                }
                else if (Value < ProgessBarLine.Minimum)
                {
                    ProgessBarLine.Value = ProgessBarLine.Minimum;
                }
                else
                {
                    ProgessBarLine.Value = ProgessBarLine.Maximum;
                }
                
                this.ProgessBarLabel.Content = Comment;
            }
            catch (Exception ex)
            {
                LogsController.Write(this.GetType(), ex);
                // The error is logged and then rethrown, so the caller still sees the failure.
                throw;
            }
        }
    }
}
