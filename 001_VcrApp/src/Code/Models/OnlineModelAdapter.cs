/*
 * Wraps one shared inventory synchronization strategy in static methods that pass download, commit
 * and cancel calls straight to it, and routes the strategy's events to the inventory log, the
 * inventory window and a progress window. SetEvents must be called with a progress window before
 * an upload runs, because the window handlers use that stored window directly. The handlers also
 * copy the latest percentages and messages into public static fields. Every window update goes
 * through that window's Dispatcher.Invoke, so it runs on the window's own thread.
 */
using System;
using System.Collections.Generic;
using VcrApp.Code.Controllers;
using VcrApp.Code.Controllers.ContentControllers.InventorySynchronizationController;
using VcrApp.Entities.ReportEntities;
using System.Windows.Threading;
using VcrLocalization.Localization;
using VcrApp.Windows;
using System.Windows.Controls;
using VcrLocalization;
using System.IO;

namespace VcrApp.Code.Models
{
    public class OnlineModelAdapter
    {
        /// <summary>
        /// Single strategy instance shared by every method here; all event subscriptions are made
        /// on it, so replacing it after SetEvents would leave the handlers attached to the old
        /// instance.
        /// </summary>
        public static AbstractInventorySynchronizationStrategy strategy = new ConcreteInventorySynchronizationStrategy();

        /// <summary>
        /// The report pair is written by the image progress handlers; the total pair below is
        /// written by the report progress handlers.
        /// </summary>
        public static string last_message_report = String.Empty;
        public static string last_message_total = String.Empty;

        public static int last_progress_report = 0;
        public static int last_progress_total = 0;

        /// <summary>
        /// Stays null until SetEvents runs; only Corrupt checks it for null before use.
        /// </summary>
        private static ReportsUpdatingProcessWindow _currentReportsUpdatingProcessWindow;

        public static void LoadData()
        {
            OnlineModelAdapter.strategy.Download();
        }

        /// <summary>
        /// Builds a one-entry map from the vehicle id to itself, for example vehicle 42 gives {42:
        /// 42}, so a single report goes through the same strategy call as a batch.
        /// </summary>
        public static void Commit(VehicleInspectionReport report)
        {
            OnlineModelAdapter.strategy.Commit(report,
                new Dictionary<long, long>() { {
					report.Vehicle.vehicle_id,
					report.Vehicle.vehicle_id
				} });
        }

        public static VehicleInspectionReport[] CommitList(Dictionary<long, long> ids)
        {
            return OnlineModelAdapter.strategy.CommitList(ids);
        }

       
        /// <summary>
        /// Does nothing if no window was ever set; otherwise it unlocks all conflicts and closes
        /// the window, both on the window's dispatcher thread.
        /// </summary>
        public static void Corrupt()
        {
            if (_currentReportsUpdatingProcessWindow != null)
            {
                _currentReportsUpdatingProcessWindow.Dispatcher.Invoke(
                    new Action(
                        delegate
                        {
							ContentController.ConflictsResolvingController.UnlockAll();
                            _currentReportsUpdatingProcessWindow.Close();
                        }));
            }
        }

        #region Отмена отправки
        public static void Cancel()
        {
            OnlineModelAdapter.strategy.Cancel();
        }
        #endregion

        /// <summary>
        /// Removing with freshly built delegates works because delegates of the same static method
        /// compare equal; removing a handler that was never added does nothing, so this can run
        /// before the first RegisterEvents.
        /// </summary>
        private static void UnregisterEvents()
        {
            strategy.ReportsUploaded -= new EventHandler<ProgressChangedEventArgsEx>(ReportsUploaded);
            strategy.ErrorOccured -= new EventHandler<ErrorEventArgs>(ErrorOccured);
            strategy.ReportsUploadingProgressChangingStarted -= new EventHandler<ProgressChangedEventArgsEx>(ReportsUploadingProgressChangingStarted);
            strategy.ReportsUploadingProgressChanging -= new EventHandler<ProgressChangedEventArgsEx>(ReportsUploadingProgressChanging);
            strategy.ReportsUploadingProgressChanging -= new EventHandler<ProgressChangedEventArgsEx>(ReportsUploadingProgressChangingForTrayPanel);
            strategy.ImagesUploaded -= new EventHandler<ProgressChangedEventArgsEx>(ImagesUploaded);

            // Handlers that drive the progress window, kept apart from the log and inventory
            // handlers above.
            strategy.ReportsUploadingProgressChanging -= new EventHandler<ProgressChangedEventArgsEx>(ReportsUploadingProgressChangingForWindow);
            strategy.ReportsUploadingProgressChangingStarted -= new EventHandler<ProgressChangedEventArgsEx>(ReportsUploadingProgressChangingStartedForWindow);
            strategy.ImagesUploadingProgressChanging -= new EventHandler<ProgressChangedEventArgsEx>(ImagesUploadingProgressChangingForWindow);
            strategy.ReportsUploaded -= new EventHandler<ProgressChangedEventArgsEx>(ReportsUploadedForWindow);

            strategy.ReportsUploadingStarted -= new EventHandler(ReportsUploadingStarted);
        }

        /// <summary>
        /// ReportsUploadingProgressChanging gets three handlers and ReportsUploaded two; handlers
        /// run in the order they were added, so ReportsUploaded logs and unlocks before
        /// ReportsUploadedForWindow closes the window.
        /// </summary>
        private static void RegisterEvents()
        {
            strategy.ReportsUploadingStarted += new EventHandler(ReportsUploadingStarted);
            strategy.ReportsUploaded += new EventHandler<ProgressChangedEventArgsEx>(ReportsUploaded);
            strategy.ErrorOccured += new EventHandler<ErrorEventArgs>(ErrorOccured);
            strategy.ReportsUploadingProgressChangingStarted += new EventHandler<ProgressChangedEventArgsEx>(ReportsUploadingProgressChangingStarted);
            strategy.ReportsUploadingProgressChanging += new EventHandler<ProgressChangedEventArgsEx>(ReportsUploadingProgressChanging);
            strategy.ReportsUploadingProgressChanging += new EventHandler<ProgressChangedEventArgsEx>(ReportsUploadingProgressChangingForTrayPanel);
            strategy.ImagesUploaded += new EventHandler<ProgressChangedEventArgsEx>(ImagesUploaded);

            strategy.ReportsUploadingProgressChanging += new EventHandler<ProgressChangedEventArgsEx>(ReportsUploadingProgressChangingForWindow);
            strategy.ReportsUploadingProgressChangingStarted += new EventHandler<ProgressChangedEventArgsEx>(ReportsUploadingProgressChangingStartedForWindow);
            strategy.ImagesUploadingProgressChanging += new EventHandler<ProgressChangedEventArgsEx>(ImagesUploadingProgressChangingForWindow);
            strategy.ReportsUploaded += new EventHandler<ProgressChangedEventArgsEx>(ReportsUploadedForWindow);
        }

        private static void ReportsUploadingProgressChangingForTrayPanel(object sender, ProgressChangedEventArgsEx progressChangedEventArgsEx)
        {
            // Drives the inventory window's own upload bar, separate from the progress window's
            // bars.
            var progressBar = VcrApp.Code.Controllers.WindowsController.InventoryWindow.ReportsUploadingProgressBar;
            progressBar.Dispatcher.Invoke(new Action(
                () => {
                    progressBar.Value = progressChangedEventArgsEx.ProgressPercentage;
                }));
        }

        /// <summary>
        /// Unregistering first means repeated calls leave one subscription per handler rather than
        /// stacking duplicates that would log or update twice; the handlers read the window field
        /// each time they run, so they always use the newest window.
        /// </summary>
        public static void SetEvents(ReportsUpdatingProcessWindow reportsUpdatingWindow)
        {
            UnregisterEvents();
            _currentReportsUpdatingProcessWindow = reportsUpdatingWindow;
            RegisterEvents();
        }

        private static void ReportsUploadedForWindow(object sender, ProgressChangedEventArgsEx progressChangedEventArgsEx)
        {
            _currentReportsUpdatingProcessWindow.Dispatcher.Invoke(
				new Action(
					() =>
					{
						// Any exception from Close is swallowed so the completion event does not
						// fail.
						try
						{
							_currentReportsUpdatingProcessWindow.Close();
						}
						catch (Exception)
						{
						}
					}));
        }
        /// <summary>
        /// Image progress feeds the per-report bar and the report pair of fields, using the event's
        /// own message.
        /// </summary>
        private static void ImagesUploadingProgressChangingForWindow(object sender, ProgressChangedEventArgsEx progressChangedEventArgsEx)
        {
            last_progress_report = progressChangedEventArgsEx.ProgressPercentage;
            last_message_report = progressChangedEventArgsEx.Message;

            _currentReportsUpdatingProcessWindow.Dispatcher.Invoke(new Action(() =>
            {
				_currentReportsUpdatingProcessWindow.ReportProgressBarExt.SetProgress(progressChangedEventArgsEx.ProgressPercentage, progressChangedEventArgsEx.Message);
            }));
        }
        /// <summary>
        /// At the start of a report, the overall bar shows the event's message, while the
        /// per-report bar gets the same percentage with the translated Preparing text; the two
        /// Invoke calls run one after the other.
        /// </summary>
        private static void ReportsUploadingProgressChangingStartedForWindow(object sender, ProgressChangedEventArgsEx progressChangedEventArgsEx)
        {
            last_progress_total = progressChangedEventArgsEx.ProgressPercentage;
            last_message_total = progressChangedEventArgsEx.Message;

            _currentReportsUpdatingProcessWindow.Dispatcher.Invoke(new Action(() =>
            {
				_currentReportsUpdatingProcessWindow.ProgressBarExt.SetProgress(progressChangedEventArgsEx.ProgressPercentage, progressChangedEventArgsEx.Message);
            }));

            _currentReportsUpdatingProcessWindow.Dispatcher.Invoke(new Action(() =>
            {
				_currentReportsUpdatingProcessWindow.ReportProgressBarExt.SetProgress(progressChangedEventArgsEx.ProgressPercentage, LocalizationController.Translate(LocalizedContentConfig.Preparing));
            }));
        }
        /// <summary>
        /// Ongoing report progress moves only the overall bar and the total pair of fields.
        /// </summary>
        private static void ReportsUploadingProgressChangingForWindow(object sender, ProgressChangedEventArgsEx progressChangedEventArgsEx)
        {
            last_progress_total = progressChangedEventArgsEx.ProgressPercentage;
            last_message_total = progressChangedEventArgsEx.Message;
            _currentReportsUpdatingProcessWindow.Dispatcher.Invoke(new Action(() =>
            {
				_currentReportsUpdatingProcessWindow.ProgressBarExt.SetProgress(progressChangedEventArgsEx.ProgressPercentage, progressChangedEventArgsEx.Message);
            }));
        }
        /// <summary>
        /// The event's message is replaced by the translated Accepting text, both on the bar and in
        /// last_message_report.
        /// </summary>
        private static void ImagesUploaded(object sender, ProgressChangedEventArgsEx progressChangedEventArgsEx)
        {
			String message = LocalizationController.Translate(LocalizedContentConfig.Accepting);

            last_progress_report = progressChangedEventArgsEx.ProgressPercentage;
            last_message_report = message;
            _currentReportsUpdatingProcessWindow.Dispatcher.Invoke(new Action(() =>
            {
                _currentReportsUpdatingProcessWindow.ReportProgressBarExt.SetProgress(progressChangedEventArgsEx.ProgressPercentage, message);
            }));
        }
        /// <summary>
        /// Writes one log line per finished report, made of the translated prefix, the event
        /// message in single quotes and the translated success suffix; for a message of "17" it
        /// reads "&lt;prefix&gt; '17' &lt;suffix&gt;". It then refreshes the list, keeping the
        /// current sort property.
        /// </summary>
        private static void ReportsUploadingProgressChanging(object sender, ProgressChangedEventArgsEx progressChangedEventArgsEx)
        {
            ContentController.InventoryController.ToLog(LocalizationController.Translate(LocalizedContentConfig.Message_CommitOfReportNumber) + " '" + progressChangedEventArgsEx.Message + "' " + LocalizationController.Translate(LocalizedContentConfig.Message_IsDoneSuccefully));
            ContentController.InventoryController.RefreshDisplayedList(ContentController.InventoryController.InventoryView.CurrentSortingProperty);
        }
        private static void ReportsUploadingProgressChangingStarted(object sender, ProgressChangedEventArgsEx progressChangedEventArgsEx)
        {
            ContentController.InventoryController.ToLog(LocalizationController.Translate(LocalizedContentConfig.Message_CommitOfReportNumber) + " '" + progressChangedEventArgsEx.Message + "' " + LocalizationController.Translate(LocalizedContentConfig.Message_IsStarted));
        }
        private static void ErrorOccured(object sender, ErrorEventArgs errorEventArgs)
        {
            // Logs the translated error title followed by the exception's message.
            ContentController.InventoryController.ToLog(LocalizationController.Translate(LocalizedContentConfig.Title_Error) + ": '" + errorEventArgs.GetException().Message);
        }
        /// <summary>
        /// End of the whole upload: it unlocks conflicts, logs success, then lists any exceptions
        /// the strategy collected. Each exception message is passed through Translate, and a
        /// closing hint line follows the list. Finally it re-enables the accept button and hides
        /// the upload panel on that panel's dispatcher.
        /// </summary>
        private static void ReportsUploaded(object sender, ProgressChangedEventArgsEx progressChangedEventArgsEx)
        {
			ContentController.ConflictsResolvingController.UnlockAll();
            ContentController.InventoryController.ToLog(LocalizationController.Translate(LocalizedContentConfig.Message_ReportsUpdateSuccefully));
            List<Exception> exceptionList = strategy.GetExceptions();

            // Logs the error block only when the strategy collected at least one exception; with
            // an empty list only the success line is written.
            if (exceptionList.Count > 0)
            {
                ContentController.InventoryController.ToLog(LocalizationController.Translate(LocalizedContentConfig.ErrorsOccured));
                foreach (Exception ex in exceptionList)
                {
                    ContentController.InventoryController.ToLog(LocalizationController.Translate(ex.Message));
                }
				ContentController.InventoryController.ToLog(LocalizationController.Translate(LocalizedContentConfig.ForMoreInformation));
            }
			ContentController.InventoryController.EnableAccept();
			ContentController.InventoryController.RefreshAcceptButtonEnablement();

            VcrApp.Code.Controllers.WindowsController.InventoryWindow.ReportsUploadingPanel.Dispatcher.Invoke(new Action(() =>
                {
                 VcrApp.Code.Controllers.WindowsController.InventoryWindow.ReportsUploadingPanel.Visibility = System.Windows.Visibility.Collapsed;
                }));
        }
		/// <summary>
		/// Disables accepting while an upload runs; ReportsUploaded turns it back on when the
		/// upload finishes.
		/// </summary>
		private static void ReportsUploadingStarted(object sender, EventArgs eventArgs)
		{
			ContentController.InventoryController.DisableAccept();
			ContentController.InventoryController.RefreshAcceptButtonEnablement();
		}
    }
}
