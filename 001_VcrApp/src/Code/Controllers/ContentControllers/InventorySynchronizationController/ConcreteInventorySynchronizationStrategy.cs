/*
 * Synchronizes the local vehicle inventory with the server by sequencing four worker services.
 * Downloading fetches the server's etag list, derives which vehicles and reports need syncing, and
 * pulls them under a user backup that is rolled back on any failure. Uploading hands a report, or
 * a batch of them, to the report uploader together with the image uploader it depends on. The
 * constructor wires every service's progress, finish and error events to handlers that re-raise
 * them as this strategy's own events, so callers subscribe only here.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Code.Helpers;
using VcrApp.Code.LoadingQueue;
using VcrApp.Entities.ReportEntities;
using VcrApp.Serializers;
using PRIDALOR.PRIDALOR.Objects.Inventory;
using VcrUtilsLib.LogsController;

namespace VcrApp.Code.Controllers.ContentControllers.InventorySynchronizationController
{
    public class ConcreteInventorySynchronizationStrategy : AbstractInventorySynchronizationStrategy
    {
        public ReportsDownloadingService ReportsDownloadingService { get; set; }
        public VehiclesDownloadingService VehiclesDownloadingService { get; set; }
        public ImagesUploadingService ImagesUploadingService { get; set; }
        public ReportsUploadingService ReportsUploadingService { get; set; }
        /// <summary>
        /// The services are created and wired only here, so a service assigned later through one of
        /// the public setters has none of these handlers attached.
        /// </summary>
        public ConcreteInventorySynchronizationStrategy()
        {
            ImagesUploadingService = new ImagesUploadingService();
            ReportsUploadingService = new ReportsUploadingService();
            VehiclesDownloadingService = new VehiclesDownloadingService();
            ReportsDownloadingService = new ReportsDownloadingService();

            ImagesUploadingService.ProgressChanged += ImagesUploadingProgress;
            ReportsDownloadingService.ProgressChanged += ReportsDownloadingProgress;
            ReportsUploadingService.ProgressChanged += ReportsUploadingProgress;
            VehiclesDownloadingService.ProgressChanged += VehiclesDownloadingProgress;
            ReportsUploadingService.ProgressChangingStarted += ReportUploadingStarted;
            ReportsUploadingService.ProcessStarted += ReportsUploadingProcessStarted;
            ReportsUploadingService.Finished += ReportsFinished;
            ImagesUploadingService.Finished += ImagesFinished;

            // Errors from all four services go to one shared handler, so subscribers cannot tell
            // which service failed from the event alone.
            ImagesUploadingService.ErrorOccured += OnErrorOccured;
            ReportsDownloadingService.ErrorOccured += OnErrorOccured;
            ReportsUploadingService.ErrorOccured += OnErrorOccured;
            VehiclesDownloadingService.ErrorOccured += OnErrorOccured;
        }
        public override void Download()
        {
            try
            {
                // A fresh bag on each run keeps errors collected by an earlier run from being
                // counted again.
                _exceptions = new ConcurrentBag<Exception>();

                // The backup is taken before any server call, so the catch below can restore the
                // user's data whichever step throws.
                BackupsController.PrepareUserBackup();

                var jsonEtags = ServiceController.UsersController.ApiProxy.GetEtags();

                var etags = EtagSerializer.Deserialize(jsonEtags);

                var etagsInfo = InventoryParsingHelper.GetVehiclesInfoFromEtags(this, etags);

                // Vehicles are downloaded first and reports second, both from the same parsed etag
                // info.
                VehiclesDownloadingService.DownloadVehicles(etagsInfo);
                ReportsDownloadingService.DownloadReports(etagsInfo);

                // Runs only after both downloads finish without throwing, so a failed download
                // never reaches the vehicle cleanup.
                removeInactiveVehicles(etags);

                // Images queued during the downloads are started only when at least one is
                // waiting; an empty queue is left idle.
                if (LoadingQueue.LoadingQueue<AwaitableImage>.Instance.QueueCount > 0)
                {
                    LoadingQueue.LoadingQueue<AwaitableImage>.Instance.Start();
                }
               
            }
            catch (Exception e)
            {
                // Restores the backup, logs, and rethrows the original exception so the caller
                // still sees the failure.
                BackupsController.RollbackUserBackup();
                LogsController.Write(GetType(), e);
                throw;
            }
        }

        /// <summary>
        /// Each handler below re-raises the inner service's event with this strategy as sender, and
        /// does nothing when no one has subscribed.
        /// </summary>
        private void ReportsUploadingProcessStarted(object sender, EventArgs e)
        {
            if (ReportsUploadingStarted != null)
            {
                ReportsUploadingStarted(this,e);
            }
        }

        private void ImagesUploadingProgress(object sender, ProgressChangedEventArgsEx progressChangedEventArgs)
        {
            if (ImagesUploadingProgressChanging != null)
            {
                ImagesUploadingProgressChanging(this, progressChangedEventArgs);
            }
        }
        
        private void ImagesFinished(object sender, ProgressChangedEventArgsEx progressChangedEventArgs)
        {
            if (ImagesUploaded != null)
            {
                ImagesUploaded(this, progressChangedEventArgs);
            }
        }

        private void ReportsFinished(object sender, ProgressChangedEventArgsEx progressChangedEventArgs)
        {
            if (ReportsUploaded != null)
            {
                ReportsUploaded(this, progressChangedEventArgs);
            }
        }

        private void ReportsUploadingProgress(object sender, ProgressChangedEventArgsEx progressChangedEventArgs)
        {
            if (ReportsUploadingProgressChanging != null)
            {
                ReportsUploadingProgressChanging(this, progressChangedEventArgs);
            }
        }

        private void ReportsDownloadingProgress(object sender, ProgressChangedEventArgsEx progressChangedEventArgs)
        {
            if (ReportsLoadingProgressChanging != null)
            {
                ReportsLoadingProgressChanging(this, progressChangedEventArgs);
            }
        }

        private void VehiclesDownloadingProgress(object sender, ProgressChangedEventArgsEx progressChangedEventArgs)
        {
            if (VehiclesLoadingProgressChanging != null)
            {
                VehiclesLoadingProgressChanging(this, progressChangedEventArgs);
            }
        }

        private void ReportUploadingStarted(object sender, ProgressChangedEventArgsEx progressChangedEventArgs)
        {
            if (ReportsUploadingProgressChangingStarted != null)
            {
                ReportsUploadingProgressChangingStarted(this, progressChangedEventArgs);
            }
        }

        private void removeInactiveVehicles(List<Etag> etags)
        {
            // Collects the vehicle id of every etag the server returned, duplicates included, and
            // hands them all to the model.
            var receivedIds = etags.Select(x => x.vehicle_id).ToArray();
            ContentController.MainModel.CheckDeletedVehicles(receivedIds);
        }

        public override VehicleInspectionReport Commit(VehicleInspectionReport report, Dictionary<long, long> conflictedIds)
        {
            // Each upload starts with an empty error bag, just as Download does.
            _exceptions = new ConcurrentBag<Exception>();

            // The image uploader is passed in so the report uploader can upload the report's
            // images as part of the same call.
            return ReportsUploadingService.Upload(ImagesUploadingService, report, conflictedIds);
        }

        public override VehicleInspectionReport[] CommitList(Dictionary<long, long> conflictedIds)
        {
            _exceptions = new ConcurrentBag<Exception>();

            return ReportsUploadingService.UploadBath(ImagesUploadingService, conflictedIds);
        }

        /// <summary>
        /// Cancels all four services in turn, whichever operation is currently running.
        /// </summary>
        public override void Cancel()
        {
            ReportsDownloadingService.Cancel();
            VehiclesDownloadingService.Cancel();
            ImagesUploadingService.Cancel(); 
            ReportsUploadingService.Cancel();
        }
    }
}
