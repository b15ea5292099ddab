/*
 * Downloads inventory for a list of vehicle ids in parallel batches and reports progress.
 * DownloadVehicles splits the non-zero ids into chunks of up to 50 and gives each chunk its own
 * background worker. Each worker runs InventoryParsingHelper.ParseBath, and the method blocks
 * until all workers finish. ParseBath receives this service. OnVehicleDownloaded advances the
 * shared vehicles counter, which the progress percentage is computed from.
 */
namespace VcrApp.Code.Controllers.ContentControllers.InventorySynchronizationController
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using VcrApp.Code.Containers;
    using VcrApp.Code.Controllers.ContentControllers.InventorySynchronizationController.SynchronisationEventsArgs;
    using VcrApp.Code.Helpers;
    using VcrApp.Code.Models;
    using VcrUtilsLib;

    public class VehiclesDownloadingService : AbstractAbortableVcrService
    {
        /// <summary>
        /// Shared between workers; it is incremented with Interlocked and reset at the start of
        /// each DownloadVehicles call.
        /// </summary>
        public volatile int vehicles;
        public volatile int total_vehicles;

        /// <summary>
        /// Lets at most four chunks parse at the same time, however many workers are started.
        /// </summary>
        private Semaphore _semaphore = new Semaphore(4, 4);

        public void DownloadVehicles(SerializationVehicleInfo etagsInfo)
        {
            vehicles = 0;
            var vehiclesForLoad = etagsInfo.NeedSyncVehicles.Where(x => x != 0).ToArray();
            total_vehicles = vehiclesForLoad.Length;
            var vcrExists = etagsInfo.HaveReport.ToList();
            // For example, 120 ids give ceil(2.4) = 3 chunks of 50, 50 and 20. Each chunk is
            // copied into its own array, so workers never share a slice.
            var count = (int)Math.Ceiling((total_vehicles / 50.0));
            _backgroundWorkersService = AbortableBackgroundWorkersService.CreateService(100);

            for (int i = 0; i < count; i++)
            {
                var from = 50 * i;
                var length = Math.Min(50, total_vehicles - from);
                var copy = new long[length];
                Array.Copy(vehiclesForLoad, from, copy, 0, length);

                var bgw = new AbortableBackgroundWorker();

                bgw.DoWork += (param0, param1) =>
                {
                    try
                    {
                        _semaphore.WaitOne();
                        if (Array.IndexOf(copy, 5375983L) > -1)
                        {
                            Console.WriteLine("");
                        }
                        InventoryParsingHelper.ParseBath(copy, this, vcrExists);
                    }
                    catch(Exception ex)
                    {
                        Console.WriteLine("dowork exception");
                        VcrUtilsLib.LogsController.LogsController.Write(GetType(), ex);
                    }
                    finally
                    {
                        _semaphore.Release();
                    }
                };


                bgw.RunWorkerCompleted += (obj, args) =>
                {
                    _backgroundWorkersService.Remove(bgw);
                    Console.WriteLine("bgw completed");
                };


                bgw.RunWorkerAsync();

                _backgroundWorkersService.Add(bgw);
            }

            // Blocks the caller until every started worker has completed.
            _backgroundWorkersService.WaitForBackgroundWorkers();
        }

        /// <summary>
        /// For example, the 30th of 120 vehicles gives 25, and 1 of 3 gives 33.33, which the cast
        /// cuts down to 33.
        /// </summary>
        public void OnVehicleDownloaded()
        {
            int current = Interlocked.Increment(ref vehicles);

            if (ProgressChanged != null)
            {
                double progress = 100.0*current/total_vehicles;
                ProgressChanged(this, new ProgressChangedEventArgsEx((int)Math.Round(progress, 2), ""));
            }
        }
    }
}
