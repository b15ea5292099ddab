/*
 * Base for services that run their work on workers tracked by an AbortableBackgroundWorkersService
 * and report progress and errors through settable handler properties. Cancel aborts the workers
 * and then blocks the calling thread until all have removed themselves. OnError passes an
 * exception to ErrorOccured wrapped in ErrorEventArgs. ProgressChangedEventArgsEx adds a text
 * message to the percentage.
 */
using System;
using System.ComponentModel;
using Ninject.Infrastructure.Language;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Code.Proxies;
using VcrApp.Entities;
using VcrApp.Entities.ReportEntities;
using VcrApp.Entities.ServiceEntities;
using VcrUtilsLib;
using VcrUtilsLib.LogsController;

namespace VcrApp.Code.Controllers.ContentControllers.InventorySynchronizationController
{
    public abstract class AbstractAbortableVcrService
    {
        /// <summary>
        /// Stays null until a subclass assigns it; while it is null, Cancel does nothing.
        /// </summary>
        protected AbortableBackgroundWorkersService _backgroundWorkersService;
        
        public EventHandler<System.IO.ErrorEventArgs> ErrorOccured { get; set; }
        
        public EventHandler<ProgressChangedEventArgsEx> ProgressChanged { get; set; }
        
        public EventHandler<ProgressChangedEventArgsEx> ProgressChangingStarted { get; set; }
        
        public EventHandler ProcessStarted { get; set; }
        
        public EventHandler<ProgressChangedEventArgsEx> Finished { get; set; }
        
        public void Cancel()
        {
            if (_backgroundWorkersService != null)
            {
                Console.WriteLine("cancel bgw service " + GetType().Name);
                _backgroundWorkersService.Cancel();
                // The wait comes after the abort, so Cancel returns only once the workers' list is
                // empty.
                _backgroundWorkersService.WaitForBackgroundWorkers();
            }
        }
        
        public void OnError(Exception ex)
        {
            // With no handler attached, the exception is dropped and nothing is logged.
            if (ErrorOccured != null)
            {
                Console.WriteLine("error on " + GetType().Name + ": " + ex.Message);
                ErrorOccured.Invoke(this, new System.IO.ErrorEventArgs(ex));
            }
        }
    }

    public class ProgressChangedEventArgsEx:ProgressChangedEventArgs
    {
        public string Message { get; set; }

        /// <summary>
        /// The user state is always null here, and the message is carried in Message instead.
        /// </summary>
        public ProgressChangedEventArgsEx(int progress, string message) : base(progress, null)
        {
            Message = message;
        }
    }
}
