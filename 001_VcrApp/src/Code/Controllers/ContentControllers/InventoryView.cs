/*
 * Holds the inventory's vehicle set, the list bound for display, and sorting and accept state.
 * RefillVisible swaps the display list's contents.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using VcrApp.Entities;

namespace VcrApp.Code.Controllers.ContentControllers
{
	public class InventoryView
	{
		public HashSet<VehicleProxy> VehiclesList = new HashSet<VehicleProxy>();
		public ObservableCollection<VehicleProxy> VisibleList;
		public string CurrentSortingProperty { get; set; }

		public bool AcceptIsEnabled { get; set; }

		public void RefillVisible(IEnumerable<VehicleProxy> proxies)
		{
			// The change runs on the inventory window's UI thread. VisibleList must already be
			// assigned.
			WindowsController.InventoryWindow.Dispatcher.Invoke(
				new Action(() =>
				{
					VisibleList.Clear();
					foreach (var proxy in proxies)
					{
						VisibleList.Add(proxy);
					}
				}));
		}
	}
}
