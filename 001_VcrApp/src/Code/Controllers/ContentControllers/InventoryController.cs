/*
 * Keeps the inventory window's vehicle list in step with the data model and drives the window's
 * busy state while a report is committed. LoadVehiclesList fills InventoryView.VehiclesList and a
 * VisibleList copy, Bind hands VisibleList to the data grid, and sorting and refreshes then act on
 * VisibleList's default collection view. StartCommit locks the window, commits one report, and in
 * its finally block resyncs that vehicle's row, unlocks, re-sorts and re-evaluates the Accept
 * button, so the window is released even when the commit throws. Most control changes go through
 * the inventory window's Dispatcher, so those calls can come from other threads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using VcrApp.Code.Configs;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Code.Helpers;
using VcrApp.Code.LoadingQueue;
using VcrApp.Code.Models;
using VcrApp.Entities;
using VcrApp.Entities.ReportEntities;
using VcrApp.Windows;
using VcrLocalization.Localization;
using VcrUtilsLib.Helpers;
using VcrUtilsLib.LogsController;

namespace VcrApp.Code.Controllers.ContentControllers
{
	public class InventoryController
	{
		/// <summary>
		/// Shared view state: VehiclesList is the full loaded set, VisibleList is the collection
		/// the grid shows, and AcceptIsEnabled is a manual gate for the Accept button.
		/// </summary>
		public InventoryView InventoryView = new InventoryView();
		/// <summary>
		/// Set to true by Lock before the controls are disabled, and set back to false by Unlock
		/// only after they are re-enabled.
		/// </summary>
		public static bool Locked { get; set; }
		/// <summary>
		/// Static, so the ReportProgress handler below is attached once per process however many
		/// times downloading starts.
		/// </summary>
		private static bool _imagesProgressSubscribed;

		/// <summary>
		/// Finds the row by id in the full set and syncs it on the window's thread, because the row
		/// is bound to the grid; an id that is not loaded is ignored.
		/// </summary>
		public void Reassign(IVehicleEntity vehicle)
		{
			WindowsController.InventoryWindow.Dispatcher.Invoke(new Action(delegate
				{
					var tempReportPreview = InventoryView.VehiclesList.FirstOrDefault(x => x.id == vehicle.id);
					if (tempReportPreview != null)
					{
						tempReportPreview.Sync(vehicle);

						InventoryInfoHelper.Reassign(vehicle);
					}
				}));
		}

		public InventoryController()
		{
			// The gate starts open, but the button still also needs an online state and local
			// changes (see RefreshAcceptButtonEnablement).
			EnableAccept();
		}

		/// <summary>
		/// Replaces any earlier sort with a single key; sortBy is a property name that the
		/// collection view resolves on each VehicleProxy.
		/// </summary>
		public void RefreshSortedDataview(string sortBy, ListSortDirection direction)
		{
			var dataView = CollectionViewSource.GetDefaultView(InventoryView.VisibleList);
			dataView.SortDescriptions.Clear();
			var sd = new SortDescription(sortBy, direction);
			dataView.SortDescriptions.Add(sd);
			dataView.Refresh();
		}

		/// <summary>
		/// Refreshes the view and grid directly, without going through the Dispatcher as most other
		/// methods here do.
		/// </summary>
		public void RefreshView()
		{
			var dataView = CollectionViewSource.GetDefaultView(InventoryView.VisibleList);
			dataView.Refresh();
			WindowsController.InventoryWindow.DataGridView.UpdateLayout();
		}

		/// <summary>
		/// The current set is captured first so that an aborted load can put it back.
		/// </summary>
		public void LoadVehiclesList()
		{
			var currVehiclesList = InventoryView.VehiclesList;
			try
			{
				// Chain: session user id, then the user ids whose inventory it may see, then the
				// vehicle proxies for those ids.
				var userId = ServiceController.UsersController.ApiProxy.SessionToken.user_id;

				var userIds = ServiceController.SystemModel.GetInventoryUsersIds(userId);
			    var vehiclesProxies = ContentController.MainModel.GetVehiclesProxies(userIds);

				InventoryInfoHelper.PrepareCache(vehiclesProxies);

				// The HashSet drops proxies that compare equal; VisibleList is a new collection,
				// which Bind then hands to the grid.
				InventoryView.VehiclesList = new HashSet<VehicleProxy>(vehiclesProxies);
				InventoryView.VisibleList = new System.Collections.ObjectModel.ObservableCollection<VehicleProxy>(
					new List<VehicleProxy>(InventoryView.VehiclesList));
				WindowsController.InventoryWindow.Dispatcher.Invoke(new Action(RefreshAcceptButtonEnablement));
			}
			catch (ThreadAbortException exception)
			{
				InventoryView.VehiclesList = currVehiclesList;
				InventoryView.VisibleList = new System.Collections.ObjectModel.ObservableCollection<VehicleProxy>(
					new List<VehicleProxy>(InventoryView.VehiclesList));
				LogsController.Write(GetType(), exception);
				WindowsController.InventoryWindow.Dispatcher.Invoke(new Action(RefreshAcceptButtonEnablement));
			}
			catch (Exception exception)
			{
				LogsController.Write(GetType(), exception);
				ServiceDialogsController.Message(LocalizationController.Translate(LocalizedContentConfig.Title_Error), exception.Message);
				ServiceController.CloseAll();
			}
		}

		/// <summary>
		/// Order: bind the grid, fill the users filter, select the default user, apply the
		/// configured sort, then log how many rows VisibleList holds.
		/// </summary>
		public void Bind()
		{
			WindowsController.InventoryWindow.BindVehiclesView(InventoryView.VisibleList);
			FiltersController.BindUsers();
			FiltersController.DefaultUser();
			RefreshDisplayedList(InventoryControllerConfig.SortingProperty);
			ToLog(InventoryView.VisibleList.Count + " items loaded");
		}

		/// <summary>
		/// Records the sort property and sorts ascending on the grid's thread.
		/// </summary>
		public void RefreshDisplayedList(string name)
		{
			WindowsController.InventoryWindow.DataGridView.InventoryDataGrid.Dispatcher.Invoke(new Action(() =>
				{
					InventoryView.CurrentSortingProperty = name;
					RefreshSortedDataview(name, ListSortDirection.Ascending);
					WindowsController.InventoryWindow.DataGridView.InventoryDataGrid.UpdateLayout();
				}));
		}

		public void StartCommit(VehicleInspectionReport report)
		{
			var vId = report.Vehicle.vehicle_id;

			try
			{
				ContentController.InventoryController.Lock();
				ToLog(string.Format("{0} of {1} {2}",
				LocalizationController.Translate(LocalizedContentConfig.Message_CommitOfReportNumber),
				report.Vehicle.Title,
				LocalizationController.Translate(LocalizedContentConfig.Message_IsStarted)));

				// Any exception from the commit falls to the catch below, which logs it and does
				// not rethrow, so callers see no failure.
				OnlineModelAdapter.Commit(report);


				ToLog(string.Format("{0} of {1} {2}",
						LocalizationController.Translate(LocalizedContentConfig.Message_CommitOfReportNumber),
						report.Vehicle.Title,
						LocalizationController.Translate(LocalizedContentConfig.Message_IsDoneSuccefully)));
			}
			catch (Exception exception)
			{
				ContentController.InventoryController.ToLog(string.Format("{0} of {1} {2} [{3}]",
				LocalizationController.Translate(LocalizedContentConfig.Message_CommitOfReportNumber),
				report.Vehicle.Title,
				LocalizationController.Translate(LocalizedContentConfig.Message_IsFailed),
				exception.Message));
				LogsController.Write(GetType(), exception);
			}
			finally
			{
				// The row is resynced before Unlock, so the re-enabled grid and the re-sort see
				// the vehicle's new state.
				ContentController.InventoryController.Reassign(report.Vehicle);
				ContentController.InventoryController.Unlock();
				ContentController.InventoryController.RefreshDisplayedList(InventoryControllerConfig.SortingProperty);
				ContentController.InventoryController.RefreshAcceptButtonEnablement();
			}
		}

		public void RefreshInventoryByReport(VehicleInspectionReport report)
		{
			// The context is opened only for this call and disposed right after marking the report
			// synchronized; the cached info and the row are refreshed afterwards.
			using (var context = VcrContext.Open()) ContentController.MainModel.SetSynchronized(context, report);
			InventoryInfoHelper.RefreshVehicle(report.Vehicle);
			ContentController.InventoryController.Reassign(report.Vehicle);

		}

		public void EnableAccept()
		{
			InventoryView.AcceptIsEnabled = true;
		}

		public void DisableAccept()
		{
			InventoryView.AcceptIsEnabled = false;
		}

		/// <summary>
		/// Returns when no inventory window exists. For example, online with the gate open but
		/// three vehicles none of which is LocalChanged or LocalNew leaves the button disabled.
		/// </summary>
		public void RefreshAcceptButtonEnablement()
		{
			var window = WindowsController.InventoryWindow;
			if (window == null)
				return;
			window.InventoryButtonsPanel.AcceptButton.Dispatcher.Invoke(new Action(() =>
				{
					window.InventoryButtonsPanel.AcceptButton.IsEnabled =
						(ServiceController.OnlineStatusController.IsOnline &&
						InventoryView.AcceptIsEnabled &&
						InventoryView.VehiclesList.Any(
							x => x.ResolvingStatus == InventoryInfoHelper.LocalChanged
								|| x.ResolvingStatus == InventoryInfoHelper.LocalNew));
				}));
		}

		public void Precache(VehicleProxy[] vehiclesBuffer)
		{
			InventoryInfoHelper.Precache(vehiclesBuffer);
		}

		/// <summary>
		/// Prefixes a timestamp; Dispatcher.Invoke is synchronous, so the caller waits until the
		/// line is appended to the window's log view.
		/// </summary>
		public void ToLog(string message)
		{
			var dt = DateTime.Now;
			message = "[" + DateTimeHelper.ToLogString(dt) + "]: " + message;
			WindowsController.InventoryWindow.Dispatcher.Invoke(
				VcrApp.Code.Helpers.OptimisationHelpers.ActionsHelper.ToLogAction, WindowsController.InventoryWindow.LogView, message);
		}

		public void RefreshStatuses()
		{
			// Recomputes the statuses of the full set; the view is refreshed only once VisibleList
			// exists.
			InventoryInfoHelper.RecacheStatuses(InventoryView.VehiclesList);
			if (InventoryView.VisibleList != null)
				RefreshView();
		}

		public void Lock()
		{
			// Off the window's thread, Lock re-invokes itself synchronously there and returns, so
			// the body below runs on the UI thread.
			if (!WindowsController.InventoryWindow.Dispatcher.CheckAccess())
			{
				WindowsController.InventoryWindow.Dispatcher.Invoke(new Action(Lock));
				return;
			}
			Locked = true;
			var dataGridView = WindowsController.InventoryWindow.DataGridView;

			dataGridView.IsEnabled = false;
			dataGridView.LockedProgressBar.IsIndeterminate = true;
			dataGridView.LockedProgressBar.Visibility = Visibility.Visible;

			WindowsController.InventoryWindow.InventoryButtonsPanel.IsEnabled = false;
			WindowsController.InventoryWindow.Filters.IsEnabled = false;
			WindowsController.InventoryWindow.InventoryStatusPanel.IsEnabled = false;
			WindowsController.InventoryWindow.InventoryStatusPanel.Opacity = 0.6;
		}

		public void Unlock()
		{
			// Same re-dispatch as Lock; the controls are restored in reverse, and Locked is
			// cleared last.
			if (!WindowsController.InventoryWindow.Dispatcher.CheckAccess())
			{
				WindowsController.InventoryWindow.Dispatcher.Invoke(new Action(Unlock));
				return;
			}
			var dataGridView = WindowsController.InventoryWindow.DataGridView;

			dataGridView.IsEnabled = true;
			dataGridView.LockedProgressBar.Visibility = Visibility.Hidden;
			dataGridView.LockedProgressBar.IsIndeterminate = false;

			WindowsController.InventoryWindow.InventoryButtonsPanel.IsEnabled = true;
			WindowsController.InventoryWindow.Filters.IsEnabled = true;
			WindowsController.InventoryWindow.InventoryStatusPanel.IsEnabled = true;
			WindowsController.InventoryWindow.InventoryStatusPanel.Opacity = 1;
			Locked = false;
		}

		public static void StartImagesDownloading()
		{
			var invWindow = WindowsController.InventoryWindow;
			invWindow.Dispatcher.Invoke(new Action(() =>
				{
					// The progress bar is reset and the panel shown on every call, even when the
					// handler is already attached.
					invWindow.ImagesDownloadingProgressBar.Value = 0;
					invWindow.ImagesDownloadingPanel.Visibility = Visibility.Visible;
				}));
			if (_imagesProgressSubscribed)
				return;
			_imagesProgressSubscribed = true;
			// The handler reads WindowsController.InventoryWindow at each event, not the captured
			// invWindow, and posts the percentage at Input priority.
			LoadingQueue<AwaitableImage>.
				Instance.ReportProgress += (sender, args) => WindowsController.InventoryWindow.Dispatcher.Invoke(
				Helpers.OptimisationHelpers.ActionsHelper.
						ImagesDownloadingProgressChangedAction, System.Windows.Threading.DispatcherPriority.Input, WindowsController.InventoryWindow, args.ProgressPercentage);
		}

		/// <summary>
		/// Signature of an event handler; hides the downloading panel.
		/// </summary>
		public static void QueueLoadingIsFinished(object sender, EventArgs e)
		{
			var invWindow = WindowsController.InventoryWindow;
			StopImagesDownloading(invWindow);
		}

		private static void StopImagesDownloading(InventoryWindow invWindow)
		{
			invWindow.Dispatcher.Invoke(new Action(() =>
				{
					invWindow.ImagesDownloadingPanel.Visibility = Visibility.Hidden;
				}));
		}

		public IEnumerable<VehicleProxy> FindBy(IEnumerable<VehicleProxy> vehicles, string text)
		{
			// text must be non-null. After trimming, empty text returns the input unchanged;
			// otherwise a case-insensitive substring match on Title or vin applies, so "  abc "
			// matches Title "ABC 123".
			text = text.Trim();
			return text == string.Empty ? vehicles : vehicles.Where(x => x.Title.IndexOf(text, StringComparison.OrdinalIgnoreCase) > -1 || x.vin.IndexOf(text, StringComparison.OrdinalIgnoreCase) > -1);
		}
	}
}
