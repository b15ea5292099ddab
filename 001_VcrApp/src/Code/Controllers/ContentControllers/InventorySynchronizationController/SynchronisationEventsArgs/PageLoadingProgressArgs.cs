/*
 * Event data that carries the page position as strings, PageNumber out of TotalPages, for
 * reporting progress page by page.
 */
namespace VcrApp.Code.Controllers.ContentControllers.InventorySynchronizationController.SynchronisationEventsArgs
{
    using System;

    public class PageLoadingProgressArgs : EventArgs
    {
        #region Properties
        public string PageNumber { get; set; }
        public string TotalPages { get; set; }
        #endregion

    }
}
