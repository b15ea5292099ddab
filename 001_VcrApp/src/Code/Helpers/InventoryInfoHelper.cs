/*
 * Keeps static per-vehicle caches of display title, resolved status string and image count, plus
 * condition names by lookup id, so callers read them without repeated lookups. PrepareCache clears
 * these caches, bulk-loads make, model and trim names for the given vehicles and the condition
 * lookups in one transaction, then builds every vehicle's entries. Titles are assembled from the
 * make, model and trim buffers, which makeTitle extends on demand through a shared long-lived
 * context for ids not loaded in bulk. Reassign and RefreshVehicle drop one vehicle's entries and
 * rebuild them; the make* methods skip ids already cached, so removal must come first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VcrApp.Code.Configs;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Code.Models;
using VcrApp.Entities;
using VcrApp.Entities.ReportEntities;
using VcrApp.Entities.ServiceEntities;

namespace VcrApp.Code.Helpers
{
    /// <summary>
    ///     Caches titles, statuses, conditions and image counts of vehicles
    /// </summary>
    internal static class InventoryInfoHelper
    {
        /// <summary>
        /// Status display strings; makeStatus copies the current value into the cache, so
        /// reassigning one later only affects statuses computed afterwards.
        /// </summary>
        public static string OfflineNew = "";
        public static string OfflineChanged = "";
        public static string OfflineNoReport = "";
        public static string OfflineSynchronized = "";
        public static string NoReport = "";
        public static string LocalNew = "";
        public static string Synchronized = "";
        public static string LocalChanged = "";
        public static string UnknownStatus = "";
        /// <summary>
        /// Keyed by vehicle_id, as are the titles and image-count caches; the conditions cache is
        /// keyed by condition lookup id instead.
        /// </summary>
        private static Dictionary<long, string> _statusesCache = new Dictionary<long, string>();
        private static readonly Dictionary<long, string> _titlesCache = new Dictionary<long, string>();
        private static readonly Dictionary<long, string> _conditionsCache = new Dictionary<long, string>();
        private static Dictionary<long, int> _imagesCountCache = new Dictionary<long, int>();
        /// <summary>
        /// Lookup id to name for trims, models and makes; replaced wholesale by prepareBuffers and
        /// extended one id at a time by makeTitle. Init does not clear them.
        /// </summary>
        private static Dictionary<long, string> _trimsBuffer = new Dictionary<long, string>();
        private static Dictionary<long, string> _modelsBuffer = new Dictionary<long, string>();
        private static Dictionary<long, string> _makesBuffer = new Dictionary<long, string>();
        /// <summary>
        /// Context opened once when the class is initialized and reused by every on-demand lookup
        /// in makeTitle.
        /// </summary>
        static TransactionObject<ServiceContext> cachingTransactionObject = new TransactionObject<ServiceContext>(ServiceContext.Open());

        public static string GetCondition(long id)
        {
            // Only prepareBuffers fills this cache, so after Init without PrepareCache every
            // condition id yields an empty string.
            if (!_conditionsCache.ContainsKey(id))
                return "";
            return _conditionsCache[id];
        }

        public static string[] GetTitles(long[] ids)
        {
            // Result follows the cache's enumeration order, not the order of ids, and omits ids
            // with no cached title, so it can be shorter than ids.
            return _titlesCache.Where(x => ids.Contains(x.Key)).Select(x => x.Value).ToArray();
        }

        public static string GetTitle(long id)
        {
            // Unlike the entity overload, a miss here does not build the title.
            if (_titlesCache.ContainsKey(id))
                return _titlesCache
                    .FirstOrDefault(x => id == x.Key).Value;
            else
                return "NOT SPECIFIED";
        }

        /// <summary>
        ///     Используется для обновления кэша при изменении информации отчета.
        /// </summary>
        public static void Init()
        {
            _titlesCache.Clear();
            _statusesCache.Clear();
            _imagesCountCache.Clear();
            _conditionsCache.Clear();
        }

        /// <summary>
        ///     Предварительно заполняет кэш данных всех отчетов для указанных транспортных средств.
        /// </summary>
        public static void PrepareCache(VehicleProxy[] vehicles)
        {
            // Clearing first matters: prepareBuffers adds condition entries with Add, which throws
            // on a key already present, and the make* methods skip vehicle ids still cached, so
            // stale entries would survive.
            Init();
            prepareBuffers(vehicles);
            precache(vehicles);
        }

        private static void prepareBuffers(VehicleProxy[] vehicles)
        {
            using (var transactionObject = new TransactionObject<ServiceContext>(ServiceContext.Open()))
            {
                // Only ids used by the given vehicles are loaded here; any other id is fetched
                // later by makeTitle.
                var trimsBag = vehicles.Select(x => x.trim).ToArray();
                _trimsBuffer = ServiceController.ServiceModel.WhereContainsIdAsPartOfTransaction(
                    transactionObject.Context, "trim", trimsBag).ToDictionary(x => x.id, y => y.lookup_name);
                var makesBag = vehicles.Select(x => x.make).ToArray();
                _makesBuffer = ServiceController.ServiceModel.WhereContainsIdAsPartOfTransaction(
                    transactionObject.Context, "make", makesBag).ToDictionary(x => x.id, y => y.lookup_name);
                var modelsBag = vehicles.Select(x => x.model).ToArray();
                _modelsBuffer = ServiceController.ServiceModel.WhereContainsIdAsPartOfTransaction(
                    transactionObject.Context, "model", modelsBag).ToDictionary(x => x.id, y => y.lookup_name);
                ServiceController.ServiceModel.GetLookUpsCollectionAsPartOfTransaction(transactionObject.Context,
                    "condition", 0L).ToList().ForEach(x => { _conditionsCache.Add(x.id, x.lookup_name); });
                // Id 0 is preset to an empty name, so makeTitle never looks it up and that title
                // part stays empty.
                _trimsBuffer.Add(0, "");
                _modelsBuffer.Add(0, "");
                _makesBuffer.Add(0, "");
            }
        }

        private static void precache(VehicleProxy[] vehiclesBuffer)
        {
            for (var i = 0; i < vehiclesBuffer.Length; i++)
            {
                var vehicle = vehiclesBuffer[i];
                // An exception is logged and rethrown, ending the loop, so vehicles after the
                // failing one stay uncached.
                try
                {
                    makeStatus(vehicle);
                    makeTitle(vehicle);
                    makeImagesCount(vehicle);
                }
                catch (Exception ex)
                {
                    VcrUtilsLib.LogsController.LogsController.Write(typeof (InventoryInfoHelper), ex);
                    throw;
                }
            }
        }

        public static void Reassign(IVehicleEntity proxy)
        {
            // Entries must be removed first because each make* method returns early when the
            // vehicle_id is already cached.
            if (_statusesCache.ContainsKey(proxy.vehicle_id))
                _statusesCache.Remove(proxy.vehicle_id);
            if (_titlesCache.ContainsKey(proxy.vehicle_id))
                _titlesCache.Remove(proxy.vehicle_id);
            if (_imagesCountCache.ContainsKey(proxy.vehicle_id))
                _imagesCountCache.Remove(proxy.vehicle_id);
            makeTitle(proxy);
            makeStatus(proxy);
            makeImagesCount(proxy);
        }

        public static void RecacheStatuses(IEnumerable<VehicleProxy> vehicles)
        {
            // Only statuses are cleared; vehicles not passed here then get the not-found text from
            // GetResolvingStatus until rebuilt.
            _statusesCache.Clear();
            foreach (var vehicle in vehicles)
            {
                makeStatus(vehicle);
            }
        }

        public static void Precache(VehicleProxy[] vehicles)
        {
            // No clearing or buffer reload: entries already cached are kept and only missing ones
            // are built.
            precache(vehicles);
        }

        /// <summary>
        ///     Возвращает статус состояния транспортного средства из кэша
        /// </summary>
        /// <param name="vehicle">транспортное средство, статус которого запрашивается</param>
        /// <returns>Возвращает статус в виде строки, например :"Отчет отсутствует"</returns>
        public static string GetResolvingStatus(IVehicleEntity vehicle)
        {
            // A miss returns the translated not-found text rather than computing the status.
            if (_statusesCache.ContainsKey(vehicle.vehicle_id))
                return _statusesCache[vehicle.vehicle_id];
            else
                return VcrLocalization.Localization.LocalizationController.Translate(
                    VcrLocalization.Localization.LocalizedContentConfig.NotFoundString);
        }

        private static void makeStatus(IVehicleEntity vehicle)
        {
            if (_statusesCache.ContainsKey(vehicle.vehicle_id))
                return;
            var localStatus = UnknownStatus;
            // Offline, a missing report is split by ReportId: empty gives OfflineNoReport, set
            // gives OfflineNew; e.g. vcr_report_exists false with a ReportId gives OfflineNew.
            if (ServiceController.OnlineStatusController.OfflineMode)
            {
                if (!vehicle.vcr_report_exists && String.IsNullOrEmpty(vehicle.ReportId))
                {
                    localStatus = OfflineNoReport;
                }
                else if (!vehicle.vcr_report_exists)
                {
                    localStatus = OfflineNew;
                }
                else if (!vehicle.IsEdited)
                {
                    localStatus = OfflineSynchronized;
                }
                else
                {
                    localStatus = OfflineChanged;
                }
            }
            else
            {
                // The four checks cover every combination of vcr_report_exists and IsEdited, so
                // exactly one assignment applies; e.g. report exists and edited gives
                // LocalChanged.
                if (!vehicle.vcr_report_exists && !vehicle.IsEdited)
                    localStatus = NoReport;
                if (!vehicle.vcr_report_exists && vehicle.IsEdited)
                    localStatus = LocalNew;
                if (vehicle.vcr_report_exists && !vehicle.IsEdited)
                    localStatus = Synchronized;
                if (vehicle.vcr_report_exists && vehicle.IsEdited)
                    localStatus = LocalChanged;
            }
            _statusesCache.Add(vehicle.vehicle_id, localStatus);
            // Called only when a status is newly cached, not on a cache hit.
            vehicle.Update();
        }


        public static void RefreshVehicle(IVehicleEntity vehicle)
        {
            // Dictionary.Remove returns false for an absent key, so no ContainsKey check is needed
            // here.
            _titlesCache.Remove(vehicle.vehicle_id);
            makeTitle(vehicle);
            _statusesCache.Remove(vehicle.vehicle_id);
            makeStatus(vehicle);
            _imagesCountCache.Remove(vehicle.vehicle_id);
            makeImagesCount(vehicle);
        }

        /// <summary>
        ///     Возвращает заголовок. Если его нет в кэше - перекэширует.
        /// </summary>
        public static string GetTitle(IVehicleEntity vehicle)
        {
            if (_titlesCache.ContainsKey(vehicle.vehicle_id))
                return _titlesCache[vehicle.vehicle_id];
            else
            {
                var title = prepareNewTitle(vehicle);
                return title;
            }
        }

        /// <summary>
        /// makeTitle adds the title unless it throws, so the second GetTitle call hits the cache
        /// and does not recurse further.
        /// </summary>
        private static string prepareNewTitle(IVehicleEntity vehicleEntity)
        {
            makeTitle(vehicleEntity);
            return GetTitle(vehicleEntity);
        }

        public static int GetImagesCount(IVehicleEntity vehicle)
        {
            // A missing entry and a vehicle with no images both return 0.
            if (_imagesCountCache.ContainsKey(vehicle.vehicle_id))
                return _imagesCountCache[vehicle.vehicle_id];
            return 0;
        }

        private static void makeTitle(IVehicleEntity vehicle)
        {
            if (_titlesCache.ContainsKey(vehicle.vehicle_id))
                return;

            // A lookup name equal to the control's not-specified placeholder is stored as an empty
            // string, so the placeholder never appears in titles.
            if (!_makesBuffer.ContainsKey(vehicle.make))
            {
                var makeLookUp = ServiceController.ServiceModel.GetLookUpAsPartOfTransaction(cachingTransactionObject.Context,
                    "make", vehicle.make);
                if (makeLookUp.lookup_name != Constants.GetNotSpecifiedForControl("make"))
                    _makesBuffer.Add(vehicle.make, makeLookUp.lookup_name);
                else _makesBuffer.Add(vehicle.make, "");
            }
            if (!_modelsBuffer.ContainsKey(vehicle.model))
            {
                var modelLookUp = ServiceController.ServiceModel.GetLookUpAsPartOfTransaction(
                    cachingTransactionObject.Context, "model", vehicle.model);
                if (modelLookUp.lookup_name != Constants.GetNotSpecifiedForControl("model"))
                    _modelsBuffer.Add(vehicle.model, modelLookUp.lookup_name);
                else _modelsBuffer.Add(vehicle.model, "");
            }
            if (!_trimsBuffer.ContainsKey(vehicle.trim))
            {
                var trimLookUp = ServiceController.ServiceModel.GetLookUpAsPartOfTransaction(cachingTransactionObject.Context,
                    "trim", vehicle.trim);
                if (trimLookUp.lookup_name != Constants.GetNotSpecifiedForControl("trim"))
                    _trimsBuffer.Add(vehicle.trim, trimLookUp.lookup_name);
                else _trimsBuffer.Add(vehicle.trim, "");
            }

            var make = _makesBuffer[vehicle.make];
            var model = _modelsBuffer[vehicle.model];
            var trim = _trimsBuffer[vehicle.trim];
            // Parts are joined with single spaces and empty parts are kept, e.g. make "A", model
            // "B" and an empty trim give "A B " with a trailing space.
            var sb = new System.Text.StringBuilder();
            sb.Append(make + ' ');
            sb.Append(model + ' ');
            sb.Append(trim);
            _titlesCache.Add(vehicle.vehicle_id, sb.ToString());
        }
        private static void makeImagesCount(IVehicleEntity vehicle)
        {
            if (_imagesCountCache.ContainsKey(vehicle.vehicle_id))
                return;
            // The count is taken once; later changes to ImageEntries show only after Reassign or
            // RefreshVehicle.
            _imagesCountCache.Add(vehicle.vehicle_id, vehicle.ImageEntries.Count);
        }
    }
}
