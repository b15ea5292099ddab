/*
 * Downloads inspection reports for the vehicles the etag comparison marked as needing sync, in
 * batches of ten ids per background worker, and waits until every batch finishes. Errors in a
 * batch are logged and swallowed, so one failing batch does not stop the others or reach the
 * caller. OnReportDownloaded is the progress hook: it counts finished reports and raises a
 * percentage against the total set when the download starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using VcrApp.Code.Containers;
using VcrApp.Code.Helpers;
using VcrUtilsLib;
using VcrUtilsLib.LogsController;

namespace VcrApp.Code.Controllers.ContentControllers.InventorySynchronizationController
{
    public class ReportsDownloadingService : AbstractAbortableVcrService
    {
        public volatile int reports;
        public volatile int total_reports;

        public void OnReportDownloaded()
        {
            var done = Interlocked.Increment(ref reports);
            if (ProgressChanged != null)
            {
                // For 1 of 3 reports, this gives 33.33…, which is rounded to 33.33 and then
                // truncated to 33 by the int cast.
                var total_percent = 100.0 * done / total_reports;
                ProgressChanged(this, new ProgressChangedEventArgsEx((int)Math.Round(total_percent, 2), ""));
            }
        }

        public void DownloadReports(SerializationVehicleInfo etagsInfo)
        {
            reports = 0;
            // Zero ids are excluded, so they count toward neither the batches nor the progress
            // total.
            var needReportVehiclesIds = etagsInfo.NeedSyncReport.Where(x => x != 0).ToList();
            total_reports = needReportVehiclesIds.Count;

            var needReportVehiclesIdsArray = needReportVehiclesIds.ToArray();

            _backgroundWorkersService = AbortableBackgroundWorkersService.CreateService(100);
            // For 25 ids, this makes 3 batches covering positions 0–9, 10–19 and 20–24, the last
            // holding 5.
            var parts = (int)Math.Ceiling(total_reports / 10.0);
            for (var i = 0; i < parts; i++){
                var from = 10 * i;
                var count = Math.Min(10, total_reports - from);
                // Each worker gets its own copy of its slice, so the closure does not share the
                // loop's changing values.
                var copy = new long[count];
                Array.Copy(needReportVehiclesIdsArray, from, copy, 0, count);
                var bgw = new AbortableBackgroundWorker();
                bgw.DoWork += (param0,param1) => {
                    try
                    {
                        InventoryParsingHelper.LoadReportsBath(copy, this);
                    }
                    catch (Exception e)
                    {
                        LogsController.Write(GetType(), e);
                    }
                };
                bgw.RunWorkerCompleted += (obj, args) => {
                    _backgroundWorkersService.Remove(bgw);
                };

                bgw.RunWorkerAsync();
                _backgroundWorkersService.Add(bgw);
            }
            
            _backgroundWorkersService.WaitForBackgroundWorkers();
        }
    }
}
