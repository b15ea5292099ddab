/*
 * Shows an overall grade for the report whenever the control becomes visible. In offline mode it
 * shows an offline state. Otherwise AsyncGrade runs on a background task: it shows a progress bar,
 * fetches the grade, rounds it to the nearest half, and fills the info text, value and coloured
 * number. If the status controller reports not online, or the fetch throws, it shows a reconnect
 * prompt, and clicking that prompt runs AsyncGrade again. Every UI change from the task goes
 * through the dispatcher.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using VcrApp.Code.Controllers.ContentControllers;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Code.Helpers;
using VcrLocalization.Localization;
using VcrUtilsLib.Helpers.IO;

namespace VcrApp.UC.ReportEditor.Condition
{
	/// <summary>
	/// Interaction logic for Grading.xaml
	/// </summary>
	public partial class Grading
	{
		private bool logged;

		public Grading()
		{
			try
			{
				InitializeComponent();
			}
			catch (Exception)
			{
			}
		}

		void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Refreshed on every visibility change, including when the control is hidden, so it
			// always reflects the current offline setting.
			logged = !ServiceController.OnlineStatusController.OfflineMode;

			// Nothing is done when the control is hidden.
			if ((bool) e.NewValue)
			{
				if (!logged)
				{
					SetOfflineValues();
				}
				else
				{
					// The grade is fetched on a pool thread so that the UI thread is not blocked.
					Task.Factory.StartNew(AsyncGrade);
				}
			}
		}

		private void SetOfflineValues()
		{
			OfflineModeImage.Visibility = Visibility.Visible;
			GradeBig.Foreground = Brushes.Black;
			GradeBig.Text = "";
		}

		private void SetDisconnectedValues()
		{
			OfflineModeImage.Visibility = Visibility.Visible;
			GradingReconnectTextBlock.Text = LocalizationController.Translate(LocalizedContentConfig.Message_TryAgain);
			GradingReconnectTextBlock.Visibility = Visibility.Visible;
			GradeBig.Foreground = Brushes.Black;
			GradeBig.Text = "";
		}

		private void AsyncGrade()
		{
			try
			{
				if (ServiceController.OnlineStatusController.IsOnline)
				{
					// Controls belong to the UI thread, so the background task must marshal each
					// update through Dispatcher.Invoke.
					Dispatcher.Invoke(new Action(() =>
					{
						GradingReconnectTextBlock.Visibility = Visibility.Collapsed;
						ProgressBar.IsIndeterminate = true;
						ProgressBar.Visibility = Visibility.Visible;
					}));

					double grade = OverallGradingController.GetGrade();
					double normalGrade = normalizeDouble(grade);
					Dispatcher.Invoke(new Action(() =>
					{
						// The rounded grade selects the info text, value and brush, while GradeBig
						// shows the raw grade.
						TextBlock.Text = GradingCalculationHelper.Instance.GetGradeInfo(normalGrade);
						Value.Content = GradingCalculationHelper.Instance.GetGradeValue(normalGrade);
						GradeBig.Text = grade.ToString();
						GradeBig.Foreground = BrushesPool.GetBrush(normalGrade);
						OfflineModeImage.Visibility = Visibility.Collapsed;
					}));
				}
				else
				{
					Dispatcher.Invoke(new Action(SetDisconnectedValues));
				}
			}
			catch (Exception)
			{
				// Any exception is treated as a connection failure.
				ConsoleHelper.WriteLine("Connection failed");
				Dispatcher.Invoke(new Action(SetDisconnectedValues));
			}
			finally
			{
				// Runs on every path, including the not-online branch where the bar was never
				// shown.
				Dispatcher.Invoke(new Action(() =>
				{
					ProgressBar.Visibility = Visibility.Collapsed;
					ProgressBar.IsIndeterminate = false;
				}));
			}
		}

		/// <summary>
		/// Rounds to the nearest half. A fraction strictly between .25 and .75 becomes .5, a
		/// fraction of .75 or more goes up to the next integer, and the rest is dropped. For
		/// example, 3.3 gives 3.5, 3.8 gives 4 and 3.25 gives 3.
		/// </summary>
		private double normalizeDouble(double input)
		{
			double iPart = Math.Floor(input);
			double dPart = input - iPart;

			if (dPart > .25 && dPart < .75)
				iPart += .5;
			else if (dPart >= .75)
				iPart += 1;

			return iPart;
		}

		private void GradingReconnectTextBlock_OnMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			Task.Factory.StartNew(AsyncGrade);
		}
	}
}
