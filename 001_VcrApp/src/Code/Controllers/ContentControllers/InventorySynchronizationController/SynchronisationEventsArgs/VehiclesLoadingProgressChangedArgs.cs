/*
 * Event data that reports how many vehicles have loaded, Vehicles out of TotalVehicles, both
 * integers, for progress display.
 */
namespace VcrApp.Code.Controllers.ContentControllers.InventorySynchronizationController.SynchronisationEventsArgs
{
    using System;

    public class VehiclesLoadingProgressChangedArgs : EventArgs
    {
        #region Properties

        public int Vehicles { get; set; }

        public int TotalVehicles { get; set; }

        #endregion

    }
}
