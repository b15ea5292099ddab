#define DBG

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using VcrApp.Code.Containers;
using VcrApp.Code.Controllers.ContentControllers.InventorySynchronizationController;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Code.Controllers.ServiceControllers.LoginsController;
using VcrApp.Code.Models;
using VcrApp.Entities.ReportEntities;
using ReportEntities = VcrApp.Entities.ReportEntities;
using VcrApp.Entities.ServiceEntities;
using ServiceEntities = VcrApp.Entities.ServiceEntities;
using VcrApp.Serializers;
using PRIDALOR.PRIDALOR.Helpers;
using PRIDALOR.PRIDALOR.Objects.Inventory;
using VcrUtilsLib.LogsController;

namespace VcrApp.Code.Helpers
{
    public class InventoryParsingHelper
    {
        private static volatile int etagCounter = 0;
        public static void ParseVehiclesList(VehiclesDownloadingService vehiclesDownloadingService,
            List<VehicleRestResponseObject> array,
            List<long> needToReport)
        {
            SemaphoredTransactionObject<ReportEntities.VcrContext> transaction = null;
            try
            {
                int localChangesCounter = 0;
                transaction = new SemaphoredTransactionObject<ReportEntities.VcrContext>(ReportEntities.VcrContext.Open());
                for (int counter = 0; counter < array.Count; counter++)
                {
                    try
                    {
#if DBG   
                        if (array[counter].vehicleID == 5375983)
                        {
                            Console.WriteLine("");
                        }
#endif

                        VehicleSerializer.Deserialize(array[counter], transaction, needToReport);
                        localChangesCounter++;
                        vehiclesDownloadingService.OnVehicleDownloaded();

                        if ((localChangesCounter % 25) == 0 && localChangesCounter > 0)
                        {
                            transaction.Commit();
                            transaction.Dispose();
                            transaction = new SemaphoredTransactionObject<ReportEntities.VcrContext>(ReportEntities.VcrContext.Open());
                        }
                    }
                    //handle abort
                    catch (ThreadAbortException)
                    {
                        Console.WriteLine("vehicle parsing is aborted");
                    }
                    catch (Exception exception)
                    {
                        vehiclesDownloadingService.OnError(exception);
                        LogsController.Write(typeof(InventoryParsingHelper), exception);
                    }
                }
                transaction.Commit();
            }
            catch (Exception exception)
            {
                vehiclesDownloadingService.OnError(exception);
                LogsController.Write(typeof(InventoryParsingHelper), exception);
            }
            finally
            {
                if (transaction != null)
                {
                    Console.WriteLine("transaction disposing");
                    transaction.Dispose();
                    Console.WriteLine("transaction disposed");
                }
            }

        }
        private static Semaphore _etagsSemaphore = new Semaphore(1, 1);
        public static SerializationVehicleInfo GetVehiclesInfoFromEtags(AbstractInventorySynchronizationStrategy strategy, List<Etag> etags)
        {
            etagCounter = 0;

            var vehiclesInfo = new SerializationVehicleInfo();
            try
            {
                using (var vcrTransaction = new SemaphoredTransactionObject<ReportEntities.VcrContext>(ReportEntities.VcrContext.Open()))
                {
                var array = etags;
                Parallel.ForEach(array, etagEntity =>
                {
                    try
                    {
                        _etagsSemaphore.WaitOne();
#if DBG
                        if (etagEntity.vehicle_id == 5375983)
                        {
                            Console.WriteLine("");
                        }
#endif
                        Vehicle foundVehicle = null;

                            try
                            {
                            foundVehicle = vcrTransaction.Context.Vehicles.AsNoTracking().FirstOrDefault(x => x.vehicle_id == etagEntity.vehicle_id);
                            }
                            finally
                            {
                            _etagsSemaphore.Release();
                            }

                            if (etagEntity.vcr_exists)
                                vehiclesInfo.HaveReport.Add(etagEntity.vehicle_id);

                            if (foundVehicle != null)
                            {
                                if (!foundVehicle.IsEdited)
                                {
                                    //записываем на обновление vehicle
                                    if (string.IsNullOrEmpty(foundVehicle.etag) ||
                                       foundVehicle.etag != etagEntity.e_tag_vehicle)
                                        vehiclesInfo.NeedSyncVehicles.Add(etagEntity.vehicle_id);

                                    //записываем vehicle для обновления отчетов
                                    if (etagEntity.vcr_exists)
                                    {
                                        long foundID = foundVehicle.id;

                                        _etagsSemaphore.WaitOne();

                                        VehicleInspectionReport found;
                                        try
                                        {
                                        found = vcrTransaction.Context.VehicleInspectionReports.AsNoTracking().FirstOrDefault(x => x.VehicleId == foundID);
                                        }
                                        finally
                                        {
                                        _etagsSemaphore.Release();
                                        }

                                        if ((found == null) ||
                                            (found.etag != etagEntity.e_tag_vcr)
                                            )
                                        {
                                            vehiclesInfo.NeedSyncReport.Add(etagEntity.vehicle_id);
                                            vehiclesInfo.NeedSyncVehicles.Add(etagEntity.vehicle_id);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                //записываем vehicle для обновления отчетов
                                vehiclesInfo.NeedSyncVehicles.Add(etagEntity.vehicle_id);
                                if (etagEntity.vcr_exists)
                                {
                                    vehiclesInfo.NeedSyncReport.Add(etagEntity.vehicle_id);
                                }
                            }

                            int processedCount = Interlocked.Increment(ref etagCounter);
                        if (strategy.EditedVehiclesSearchProgressChanging != null)
                        {
                                double percentForEntity = 100.0 * (double)processedCount / etags.Count;
                                strategy.EditedVehiclesSearchProgressChanging(strategy, new ProgressChangedEventArgsEx((int)Math.Round(percentForEntity, 2), ""));
                        }
                    }
                    catch (Exception)
                    {
                        throw;
                    }

                });
                }
                vehiclesInfo.NeedSyncVehicles = new ConcurrentBag<long>(vehiclesInfo.NeedSyncVehicles.Distinct());
                vehiclesInfo.NeedSyncReport = new ConcurrentBag<long>(vehiclesInfo.NeedSyncReport.Distinct());

                return vehiclesInfo;
            }
            catch (Exception exception)
            {
                LogsController.Write(typeof(InventoryParsingHelper), exception);
                throw;
            }
        }

        public static void ParseBath(long[] vehiclesIds,
            VehiclesDownloadingService downloadingService,
            List<long> needToReport)
        {
            try
            {
                UsersController usersController = ServiceController.UsersController;

                string json = usersController.ApiProxy.GetVehiclesBath(vehiclesIds);

                var wrapper = JsonHelper.GetVehicleRestResponseObjectsManual(json);

                ParseVehiclesList(downloadingService, wrapper, needToReport);
            }
            catch (Exception exception)
            {
                LogsController.Write(typeof(InventoryParsingHelper), exception);
                throw;
            }
        }

        public static void LoadReportsBath(long[] vehiclesList, ReportsDownloadingService downloadingService)
        {
            var json = ServiceController.UsersController.ApiProxy.GetReports(vehiclesList);

            var wrapper = JsonHelper.GetVehicleReportRestResponseObjectsManual(json);

            try
            {
                using (var vcrTransaction = new TransactionObject<ServiceEntities.ServiceContext>(ServiceEntities.ServiceContext.Open()))
                {
                    for (int i = 0; i < wrapper.Count; i++)
                    {
                        try
                        {
                            VehicleInspectionReportSerializer.Deserialize(wrapper[i], vcrTransaction);
                            downloadingService.OnReportDownloaded();
                        }
                        catch (Exception exception)
                        {
                            LogsController.Write(typeof(InventoryParsingHelper), exception);
                            throw;
                        }

                    }
                }
            }
            catch (Exception exception)
            {
                LogsController.Write(typeof(InventoryParsingHelper), exception);
            }

        }

    }
}
