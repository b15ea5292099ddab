/*
 * Base for inventory synchronization strategies. Subclasses implement Download, Cancel and the two
 * commit methods, and report progress through the handler properties. Every error passes through
 * OnError, which stores it and then notifies ErrorOccured. OnErrorOccured has the
 * EventHandler<ErrorEventArgs> shape, so it can be attached to another component's ErrorOccured,
 * such as an AbstractAbortableVcrService, to collect that component's errors here as well.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using VcrUtilsLib;
using VcrUtilsLib.LogsController;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Code.Proxies;
using VcrApp.Entities;
using VcrApp.Entities.ReportEntities;
using VcrApp.Entities.ServiceEntities;

namespace VcrApp.Code.Controllers.ContentControllers.InventorySynchronizationController
{
    public abstract class AbstractInventorySynchronizationStrategy
    {
        /// <summary>
        /// A ConcurrentBag lets several background threads add errors without locking, but it keeps
        /// no insertion order.
        /// </summary>
        protected ConcurrentBag<Exception> _exceptions = new ConcurrentBag<Exception>();
        public string Url { get; set; }

        public EventHandler<System.IO.ErrorEventArgs> ErrorOccured { get; set; }
        
        public EventHandler<ProgressChangedEventArgsEx> VehiclesLoadingProgressChanging { get; set; }
        
        public EventHandler<ProgressChangedEventArgsEx> ReportsLoadingProgressChanging { get; set; }
        
        public EventHandler<ProgressChangedEventArgsEx> ImagesUploadingProgressChanging { get; set; }
        
        public EventHandler<ProgressChangedEventArgsEx> ReportsUploadingProgressChanging { get; set; }
        
        public EventHandler<ProgressChangedEventArgsEx> ReportsUploadingProgressChangingStarted { get; set; }
        
        public EventHandler<ProgressChangedEventArgsEx> EditedVehiclesSearchProgressChanging { get; set; }
        
        
        
        public EventHandler<ProgressChangedEventArgsEx> ReportsUploaded { get; set; }
        
        public EventHandler<ProgressChangedEventArgsEx> ImagesUploaded { get; set; }
        
        public EventHandler ReportsUploadingStarted { get; set; }
        
        public abstract void Download();
        
        public abstract void Cancel();

        /// <summary>
        /// Returns a VehicleInspectionReport built from the given report, using a dictionary of
        /// long-to-long id pairs supplied by the caller.
        /// </summary>
        public abstract VehicleInspectionReport Commit(VehicleInspectionReport report, Dictionary<long, long> conflictedIds);

        public abstract VehicleInspectionReport[] CommitList(Dictionary<long, long> confclictedList);
        
        public void OnErrorOccured(object sender, System.IO.ErrorEventArgs args)
        {
            OnError(args.GetException());
        }

        /// <summary>
        /// ToList copies the bag's current contents, so errors added later are not included in the
        /// returned list.
        /// </summary>
        public List<Exception> GetExceptions()
        {
            return _exceptions.ToList();
        }

        protected void OnError(Exception ex)
        {
            // The exception is stored even when no ErrorOccured handler is attached, so
            // GetExceptions still reports it.
            _exceptions.Add(ex);
            if (ErrorOccured != null)
            {
                ErrorOccured.Invoke(this, new System.IO.ErrorEventArgs(ex));
            }
        }
        
    }
}
