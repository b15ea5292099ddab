/*
 * Picks the vehicles whose ResolvingStatus is local-new or local-changed. GetConflicts shows their
 * titles in a dialog, while Update commits them. Before committing, Update records their ids in a
 * set guarded by a lock. Callers test IsLocked and release ids with Unlock or UnlockAll. A failing
 * commit releases every id before rethrowing.
 */
using System.Collections.Generic;
using System.Linq;
using VcrApp.Code.Helpers;
using VcrApp.Code.Models;
using VcrApp.Entities;
using VcrApp.Windows;

namespace VcrApp.Code.Controllers
{
    /// <summary>
    /// Finds the locally new and changed reports and hands them to the upload;
    /// the vehicles being uploaded stay locked until their report is done
    /// </summary>
    public class ConflictsResolvingController
    {
        private readonly HashSet<long> _locked = new HashSet<long>();
        /// <summary>
        /// Every read and write of _locked goes through this lock.
        /// </summary>
        private readonly object _locker = new object();

        public int Count
        {
            get { lock (_locker) return _locked.Count; }
        }

        public void GetConflicts(VehicleProxy[] vehicles)
        {
            var titles = findConflicts(vehicles).Select(x => x.Title).ToArray();
            // The dialog opens only when at least one vehicle is local-new or local-changed.
            if (titles.Length > 0)
                new ReportsUpdatingWindow().ShowDialog(titles);
        }

        public void Update()
        {
            // Key and value are both vehicle_id; ToDictionary throws if two listed vehicles share
            // one vehicle_id.
            var ids = findConflicts(ContentController.InventoryController.InventoryView.VehiclesList.ToArray())
                .ToDictionary(x => x.vehicle_id, x => x.vehicle_id);
            if (ids.Count == 0)
                return;

            // The ids are locked before CommitList runs, so they already count as locked while the
            // commit is in progress.
            lock (_locker)
            {
                foreach (var id in ids.Keys)
                    _locked.Add(id);
            }
            try
            {
                OnlineModelAdapter.CommitList(ids);
            }
            catch
            {
                // This clears every locked id, including any from an earlier Update, not only this
                // batch.
                UnlockAll();
                throw;
            }
        }

        public bool IsLocked(long id)
        {
            lock (_locker) return _locked.Contains(id);
        }

        public void Unlock(long id)
        {
            lock (_locker) _locked.Remove(id);
        }

        public void UnlockAll()
        {
            lock (_locker) _locked.Clear();
        }

        private static IEnumerable<VehicleProxy> findConflicts(IEnumerable<VehicleProxy> vehicles)
        {
            return vehicles.Where(x => x.ResolvingStatus == InventoryInfoHelper.LocalNew
                                       || x.ResolvingStatus == InventoryInfoHelper.LocalChanged);
        }
    }
}
