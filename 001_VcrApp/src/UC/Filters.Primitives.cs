/*
 * Event arguments that carry a filter name and a sender object of their own.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace VcrApp.UC
{
	#region EventArgs

	public class VehiclesFiltersEventArgs : EventArgs
	{
		public string FilterName { get; set; }
		public object Sender { get; set; }
	}

	#endregion
}
