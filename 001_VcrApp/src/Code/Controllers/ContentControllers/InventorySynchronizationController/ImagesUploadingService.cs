/*
 * Uploads the images of a vehicle inspection report that have no server id yet, running one
 * background worker per image and waiting for all of them. A server upload session id is requested
 * first, and every image is sent under it. Each finished image raises a progress event with the
 * running percentage. The local ids are mapped to server-generated ids in the returned result.
 * Single uploads are retried a configured number of times before the error is rethrown. After all
 * workers finish, the last recorded worker error is rethrown, and the finished event is raised
 * only when none occurred.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using VcrApp.Code.Configs;
using VcrApp.Code.Containers;
using VcrApp.Code.Controllers.ContentControllers.InventorySynchronizationController.Strategies;
using VcrApp.Code.Helpers;
using VcrApp.Entities.ReportEntities;
using VcrLocalization.Localization;
using VcrUtilsLib;
using PRIDALOR.PRIDALOR.Exceptions;
using PRIDALOR.PRIDALOR.Helpers;
using PRIDALOR.PRIDALOR.Objects.Images;
using VcrUtilsLib.LogsController;

namespace VcrApp.Code.Controllers.ContentControllers.InventorySynchronizationController
{
    public class ImagesUploadingService : AbstractAbortableVcrService
    {
        /// <summary>
        /// Both counters are reset by PrepareImagesForReport and read by OnImageUploaded from
        /// several worker threads.
        /// </summary>
        private volatile int total_images;
        private volatile int done_images;
        private string localizedImageUploadingMessage = LocalizationController.Translate(LocalizedContentConfig.ImagesUploading);


        protected void OnImageUploaded()
        {
            // Interlocked keeps the count exact when workers finish at the same moment.
            var done = Interlocked.Increment(ref done_images);
            if (ProgressChanged != null)
            {
                // With 3 new images, the second completion gives Math.Round(200.0 / 3) = 67.
                var total_percent = Math.Round((100.0 * done) / total_images);
                ProgressChanged(this, new ProgressChangedEventArgsEx((int) total_percent, localizedImageUploadingMessage));
            }

        }

        public void OnProcessFinished()
        {
            if (Finished != null)
            {
                Finished(this,new ProgressChangedEventArgsEx(100,""));
            }
        }

        public ImagesUploadingResult PrepareImagesForReport(VehicleInspectionReport report)
        {
            var uploadingResult = new ImagesUploadingResult();
            var imageSidJson = ServiceControllers.ServiceController.UsersController.ApiProxy.PrepareImagesUploading();

            // Only the first session object returned is used, and every image in this report is
            // uploaded under its sid.
            var imageSid = PRIDALOR.PRIDALOR.Helpers.JsonHelper.GetImageSidRestObject(imageSidJson).FirstOrDefault();
            var sid = imageSid.image_sid;
            uploadingResult.Sid = sid;
            var images = report.Vehicle.ImageEntries;
            // An image counts as new when its LocalId parses to zero or less; a LocalId that fails
            // to parse leaves the id at 0 and so also counts as new.
            total_images = images.Count(i => { long id; long.TryParse(i.LocalId, out id); return id <= 0; });
            done_images = 0;
            _backgroundWorkersService = AbortableBackgroundWorkersService.CreateService(100);
            Exception uploadError = null;
            
            foreach (var imageEntry in images)
            {
                var str_id = imageEntry.LocalId;
                long image_id=0;
                long.TryParse(str_id, out image_id);
                if (image_id <= 0)
                {
                    var image = imageEntry;
                    var bgw = new AbortableBackgroundWorker();
                    bgw.DoWork += (param0,param1) =>
                    {
                        var generated_id = UploadImage(sid, image);
                        // Workers add results in parallel and Dictionary is not thread-safe, so
                        // additions are serialized here; a duplicate LocalId makes Add throw,
                        // which fails that worker.
                        lock (uploadingResult.Images)
                        {
                            uploadingResult.Images.Add(image.LocalId, generated_id);
                        }
                    };
                    bgw.RunWorkerCompleted += (obj, e) =>
                    {
                        if (e.Error != null)
                        {
                            // When several workers fail, only the error recorded last is kept and
                            // rethrown below, but each one is reported through OnError.
                            uploadError = e.Error;
                            this.OnError(e.Error);
                        }
                        _backgroundWorkersService.Remove(bgw);
                    };
                    bgw.RunWorkerAsync();
                    _backgroundWorkersService.Add(bgw);
                }
            }
            // Blocks until every worker has completed, so the result is complete and uploadError
            // is final before it is checked.
            _backgroundWorkersService.WaitForBackgroundWorkers();
            if (uploadError != null)
                throw uploadError;
            
            OnProcessFinished();

            return uploadingResult;
        }

        public string UploadImage(string sid, ImageEntry imageEntry)
        {
            var generated_id = string.Empty;
            var path = ImagesHelper.BuildPath(ImagesHelper.CreateName(imageEntry.LocalId, imageEntry.vehicle_id));
            var flag = false;
            var exCounter = 0;
            // Retries until the upload succeeds; with ParallelImagesUploadingTryNumbers set to 3,
            // the fourth failure is logged and rethrown.
            while (!flag)
            {

                try {
                    var uploadingResultJson = ServiceControllers.ServiceController.UsersController.ApiProxy.UploadImage(sid, path);
                    var uploadingResult =
                        PRIDALOR.PRIDALOR.Helpers.JsonHelper.GetImageUploadingResultRestObject(uploadingResultJson);
                    if (uploadingResult.Count > 0)
                    {
                        generated_id = uploadingResult.FirstOrDefault().id;
                        flag = true;
                        OnImageUploaded();
                    }
                    else
                    {
                        // An empty reply is thrown here so that it counts as a failed attempt and
                        // is retried like a network error.
                        throw new BadServerReturnsException("Images uploading not returns results");
                    }

                }
                catch (Exception e) {
                    exCounter++;
                    if (exCounter > NetworkingConfig.ParallelImagesUploadingTryNumbers)
                    {
                        LogsController.Write(this.GetType(), e);
                        throw;
                    }
                }
            }
            return generated_id;
        }
    }
}
