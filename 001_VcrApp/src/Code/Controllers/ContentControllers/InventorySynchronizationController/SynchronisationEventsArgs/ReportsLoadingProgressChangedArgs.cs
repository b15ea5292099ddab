/*
 * Event data that reports how many reports have loaded, Reports out of TotalReports, as integer
 * counts for progress.
 */
namespace VcrApp.Code.Controllers.ContentControllers.InventorySynchronizationController.SynchronisationEventsArgs
{
    using System;

    public class ReportsLoadingProgressChangedArgs : EventArgs
    {

        #region Properties

        public int Reports { get; set; }
        public int TotalReports { get; set; }
        #endregion

    }
}
