/*
 * Uploads locally edited vehicle inspection reports to the server and rewrites the local records
 * with the ids the server assigns. UploadBath walks the vehicle ids, loads each report and calls
 * UploadInner, which prepares images, serializes the report, posts it and, on a valid response,
 * passes it to FixIdsOfVehiclesAndImages. That method reloads each returned report and calls
 * SaveVehicleIdAndImagesChanges, which moves the vehicle and image ids, renames image files and
 * saves. The counters total_reports and done_reports drive the ProgressChangingStarted,
 * ProgressChanged and Finished events. imageNamesBuffer keeps the latest file renames so
 * rollBackImages can undo them.
 */
namespace VcrApp.Code.Controllers.ContentControllers.InventorySynchronizationController
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using VcrApp.Code.Controllers.ContentControllers.InventorySynchronizationController.Strategies;
    using VcrApp.Code.Controllers.ServiceControllers;
    using VcrApp.Code.Helpers;
    using VcrApp.Code.Models;
    using VcrApp.Entities.ReportEntities;
    using VcrApp.Entities.ServiceEntities;
    using VcrApp.Entities.SystemEntities;
    using VcrApp.Serializers;
    using VcrUtilsLib.Helpers.IO;
    using VcrUtilsLib.LogsController;
    using PRIDALOR.PRIDALOR.Exceptions;
    using PRIDALOR.PRIDALOR.Helpers;
    using PRIDALOR.PRIDALOR.Objects.Inventory;

    public class ReportsUploadingService : AbstractAbortableVcrService
    {
        #region PrivateFields

        /// <summary>
        /// Number of reports expected in the current run; UploadBath lowers it for vehicles that
        /// have no report.
        /// </summary>
        private volatile int total_reports;
        /// <summary>
        /// Reports finished so far; Finished fires when this equals total_reports.
        /// </summary>
        private volatile int done_reports;
        /// <summary>
        /// Maps each image path after renaming to its path before renaming. It is cleared at the
        /// start of every SaveVehicleIdAndImagesChanges call, so it holds only the renames of the
        /// last report processed.
        /// </summary>
        private Dictionary<string, string> imageNamesBuffer = new Dictionary<string, string>();
        #endregion
        #region Methods

        /// <summary>
        /// Counts one finished report and reports the percentage rounded to a whole number; for
        /// example, 3 of 4 gives 75. Reaching the total also raises Finished.
        /// </summary>
        public void OnReportUploaded(string message)
        {
            done_reports++;

            if (ProgressChanged != null)
            {
                var progress = Math.Round(100 * (double)done_reports / total_reports);
                ProgressChanged(this, new ProgressChangedEventArgsEx((int)progress, message));
            }

            if (done_reports == total_reports)
            {
                OnProcessFinished();
            }
        }

        public void OnProcessFinished()
        {
            if (Finished != null)
            {
                Finished(this, new ProgressChangedEventArgsEx(100, ""));
            }
        }

        public void OnProcessStarted()
        {
            if (ProcessStarted != null)
            {
                ProcessStarted(this, new EventArgs());
            }
        }

        /// <summary>
        /// Raised before a report is sent, carrying the percentage of reports already done, for
        /// example 0 for the first of four.
        /// </summary>
        public void OnReportUploadStarted(string message)
        {
            if (ProgressChangingStarted != null)
            {
                var progress = Math.Round(100 * (double)done_reports / total_reports);
                ProgressChangingStarted(this, new ProgressChangedEventArgsEx((int)progress, message));
            }
        }


        /// <summary>
        /// The keys of conflictedIds are the vehicle ids to upload. Each vehicle is unlocked in
        /// ConflictsResolvingController whether its upload succeeds, fails or has no report. The
        /// first failure raises OnError, is logged and ends the loop by being rethrown.
        /// </summary>
        public VehicleInspectionReport[] UploadBath(
         ImagesUploadingService imagesUploadingService,
         Dictionary<long, long> conflictedIds)
        {
            OnProcessStarted();

            total_reports = conflictedIds.Count;
            done_reports = 0;

            var synchronizedReports = new List<VehicleInspectionReport>();

            var mainModel = new MainModel();

            var vehocleIds = conflictedIds.Keys.ToList();

            foreach (var vehocleId in vehocleIds)
            {

                OnReportUploadStarted(InventoryInfoHelper.GetTitle(vehocleId));

                // Each vehicle gets its own VcrContext transaction, which is used to read its
                // report.
                using (var transaction = new TransactionObject<VcrContext>(VcrContext.Open()))
                {
                    var report = mainModel.GetReportsByVehicleIdsAsPartOfTransaction(transaction.Context, new[] { vehocleId }).FirstOrDefault();
                    if (report != null)
                    {

                        try
                        {
                            VehicleInspectionReport syncReport
                                = UploadInner(
                                    imagesUploadingService,
                                    report,
                                    conflictedIds);

                            OnReportUploaded(InventoryInfoHelper.GetTitle(vehocleId));
                            synchronizedReports.Add(syncReport);
                        }
                        catch (Exception ex)
                        {
                            OnError(ex);
                            LogsController.Write(GetType(), ex);
                            throw;
                        }
                        finally
                        {
                            ContentController.ConflictsResolvingController.Unlock(vehocleId);
                        }
                    }
                    else
                    {
                        // A vehicle without a report shrinks the total instead of counting as
                        // done. For example, with 3 ids where the last has no report, the total
                        // drops to 2 after 2 uploads, equals done, and Finished fires here.
                        total_reports--;
                        if (done_reports == total_reports)
                        {
                            OnProcessFinished();
                        }
                        ContentController.ConflictsResolvingController.Unlock(vehocleId);
                    }
                }
            }

            return synchronizedReports.ToArray();
        }

        /// <summary>
        /// Runs inside ServiceContext and SystemContext transactions that are opened for the
        /// serializer. It returns the first report reloaded from the server response; a response
        /// that fails ServerResponseValidationHelper ends in BadServerReturnsException.
        /// </summary>
        protected VehicleInspectionReport UploadInner(
            ImagesUploadingService imagesUploadingService,
            VehicleInspectionReport report,
            Dictionary<long, long> conflictedIds)
        {

            using (var serviceContext = new TransactionObject<ServiceContext>(ServiceContext.Open()))
            using (var systemContext = new TransactionObject<SystemContext>(SystemContext.Open()))
            {
                // Images are prepared before serialization because their result is passed to
                // SerializeArray.
                ImagesUploadingResult imagesResult = imagesUploadingService.PrepareImagesForReport(report);

                VehicleInspectionReport[] reports = new VehicleInspectionReport[] { report };

                string reportAsStr = VehicleInspectionReportSerializer.SerializeArray(
                    reports, serviceContext, systemContext, imagesResult);

                var usersService = ServiceController.UsersController;
                string response = usersService.ApiProxy.UpdateReports(reportAsStr);


                if (ServerResponseValidationHelper.Validate(response))
                {
                    try
                    {
                        VehicleInspectionReport[] returningReports;

                        returningReports = FixIdsOfVehiclesAndImages(response, imagesResult);

                        VehicleInspectionReport result = returningReports.FirstOrDefault();

                        // The inventory is refreshed from the report object that was sent, not
                        // from the reloaded result.
                        ContentController.InventoryController.RefreshInventoryByReport(report);

                        return result;
                    }
                    catch (Exception)
                    {
                        // A failure while applying the server ids first undoes the file renames
                        // recorded in imageNamesBuffer, then propagates.
                        rollBackImages();
                        throw;
                    }
                }

                throw new BadServerReturnsException("Synchronization result response is failed");
            }
        }

        /// <summary>
        /// Builds one report per response wrapper, in wrapper order. Each report is reloaded from
        /// storage by its report_id rather than taken from the uploaded object. Any failure is
        /// logged and rethrown, leaving the remaining wrappers unprocessed.
        /// </summary>
        public VehicleInspectionReport[] FixIdsOfVehiclesAndImages(
            string responseJson,
            ImagesUploadingResult imagesUploadingResult)
        {
            List<VehicleReportRestResponseWrapper> wrappers = JsonHelper.GetVehicleReportUpdateBathRestResponseObjectsManual(responseJson);
            Console.WriteLine(wrappers.Count);

            VehicleInspectionReport[] reports = new VehicleInspectionReport[wrappers.Count];

            for (int i = 0; i < wrappers.Count; i++)
            {
                VehicleReportRestResponseWrapper wrapper = wrappers[i];

                string reportId = wrapper.report_id;
                VehicleInspectionReport report = ContentController.MainModel.LoadReport(reportId);

                try
                {
                    SaveVehicleIdAndImagesChanges(report, wrapper, imagesUploadingResult);
                }
                catch (Exception ex)
                {
                    LogsController.Write(GetType(), ex);
                    throw;
                }

                reports[i] = report;
            }

            return reports;
        }

        /// <summary>
        /// Moves each renamed image from its new path (the key) back to its old path (the value). A
        /// pair is skipped when the new file no longer exists or the old path is already taken.
        /// </summary>
        public void rollBackImages()
        {
            foreach (var buf in imageNamesBuffer)
            {
                var old = buf.Key;
                var @new = buf.Value;
                if ((File.Exists(old)) && (!File.Exists(@new))) File.Move(old, @new);
            }
        }

        /// <summary>
        /// Single-report path: it sets the counters for one report but raises no progress events
        /// itself.
        /// </summary>
        public VehicleInspectionReport Upload(ImagesUploadingService imagesUploadingService,
            VehicleInspectionReport report, Dictionary<long,long> conflictedIds)
        {
            total_reports = 1;
            done_reports = 0;

            return this.UploadInner(imagesUploadingService, report, conflictedIds);
        }

        /// <summary>
        /// Dictionary-based variant in which new images (empty GlobalId) take the server id at
        /// their own index in "images". For example, images [new, g1, g9] with server list [g5, g1]
        /// become g5 with order 0 and g1 with order 1, and g9 is dropped.
        /// </summary>
        public void SaveVehicleIdAndImagesChanges(VehicleInspectionReport report,
            Dictionary<string, object> responseDict)
        {
            imageNamesBuffer.Clear();
            long oldVehicleId = report.Vehicle.vehicle_id;
            long newVehicldId = Convert.ToInt64(responseDict["vehicleID"]);
            report.Vehicle.vehicle_id = newVehicldId;

            var globalIds = responseDict["images"] as List<object>;

            var reportImages = report.Vehicle.ImageEntries;
            report.Vehicle.image_hash = responseDict["images_hash"].ToString();
            report.Vehicle.vcr_report_exists = true;
            report.Vehicle.IsEdited = false;
            var order = -1L;

            var fixedImageEntries = new List<ImageEntry>();
            for (int i = 0; i < reportImages.Count; i++)
            {
                var image = reportImages[i];
                if (image.GlobalId == string.Empty)
                {
                    var globalId = globalIds[i].ToString();

                    var newName = ImagesHelper.CreateName(globalId, newVehicldId);
                    var newPath = ImagesHelper.BuildPath(newName);
                    var oldName = ImagesHelper.CreateName(image.LocalId, oldVehicleId);
                    var oldPath = ImagesHelper.BuildPath(oldName);
                    // Recorded before the move so rollBackImages can reverse it.
                    imageNamesBuffer.Add(newPath, oldPath);

                    // Any file already at the target name is deleted, because File.Move fails when
                    // the destination exists.
                    if (File.Exists(newPath))
                    {
                        File.Delete(newPath);
                    }


                    File.Move(oldPath, newPath);

                    image.LocalId = globalId;
                    image.GlobalId = globalId;
                    image.vehicle_id = newVehicldId;
                    image.Order = ++order;

                    fixedImageEntries.Add(image);
                }
                else if (globalIds.Contains(image.GlobalId))
                {
                    image.Order = ++order;
                    fixedImageEntries.Add(image);
                }
            }
            // The collection is cleared and refilled in place, so the report keeps the same
            // collection instance holding only the kept images in their new order.
            reportImages.Clear();
            fixedImageEntries.ForEach(image => reportImages.Add(image));

            ContentController.MainModel.UpdateReportOnStorage(report);
        }

        /// <summary>
        /// Wrapper-based variant used by FixIdsOfVehiclesAndImages; it returns the new vehicle id.
        /// Besides ids and files, it copies the image hash and both etags from the wrapper and
        /// marks the vehicle as having a report and as not edited.
        /// </summary>
        public long SaveVehicleIdAndImagesChanges(VehicleInspectionReport report, VehicleReportRestResponseWrapper wrapper,
            ImagesUploadingResult imagesUploadingResult)
        {
            imageNamesBuffer.Clear();

            long oldVehicleId = report.Vehicle.vehicle_id;
            int newVehicldId = wrapper.vehicleID;
            report.Vehicle.vehicle_id = newVehicldId;

            // The server's image ids as strings, in server order.
            var globalIds = wrapper.images.Select(x => x.ToString()).ToArray();

            var reportImages = report.Vehicle.ImageEntries;

            report.Vehicle.image_hash = wrapper.images_hash;
            report.Vehicle.vcr_report_exists = true;
            report.Vehicle.IsEdited = false;
            report.etag = wrapper.vehicle_report.e_tag;
            report.Vehicle.etag = wrapper.e_tag;

            var order = -1L;

            var fixedImageEntries = new List<ImageEntry>();
            // sent indexes into globalIds and advances only for images whose local file exists
            // under their current LocalId and vehicle_id. New images are therefore matched by
            // their position among the images present on disk. For example, [g1 with file, g2
            // without file, new with file] gives sent values 0, 0 and 1, so the third image takes
            // globalIds[1].
            var sent = -1;
            for (int i = 0; i < reportImages.Count; i++)
            {
                var image = reportImages[i];
                if (File.Exists(ImagesHelper.BuildPath(ImagesHelper.CreateName(image.LocalId, image.vehicle_id))))
                    sent++;
                if (image.GlobalId == string.Empty)
                {
                    var newName = ImagesHelper.CreateName(globalIds[sent], newVehicldId);
                    var newPath = ImagesHelper.BuildPath(newName);
                    var oldName = ImagesHelper.CreateName(image.LocalId, oldVehicleId);
                    var oldPath = ImagesHelper.BuildPath(oldName);
                    imageNamesBuffer.Add(newPath, oldPath);

                    if (File.Exists(newPath))
                    {
                        File.Delete(newPath);
                    }
                    try
                    {
                        // Waits on the old file through FilesCheckingHelper before moving it. Any
                        // failure from the wait or the move is rethrown with both paths in the
                        // message.
                        FilesCheckingHelper.WaitForFile(oldPath, 200, 20);
                        File.Move(oldPath, newPath);
                    }
                    catch(Exception ex)
                    {
                        throw new Exception("unable to replace file: " + oldPath + " to " + newPath, ex);
                    }
                   

                    image.LocalId = globalIds[sent];
                    image.GlobalId = globalIds[sent];
                    image.vehicle_id = newVehicldId;
                    image.Order = ++order;

                    fixedImageEntries.Add(image);
                }
                else if (globalIds.Contains(image.GlobalId))
                {
                    image.Order = ++order;
                    fixedImageEntries.Add(image);
                }
            }

            reportImages.Clear();
            fixedImageEntries.ForEach(image => reportImages.Add(image));
            
            // Saved after the list is rebuilt, so storage holds the new ids and order.
            ContentController.MainModel.UpdateReportOnStorage(report);

            return newVehicldId;
        }


        #endregion

    }
}
