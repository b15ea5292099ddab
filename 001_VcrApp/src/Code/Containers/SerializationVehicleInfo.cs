using System.Collections.Concurrent;

namespace VcrApp.Code.Containers
{
    /// <summary>
    /// What the etags say must be downloaded: vehicles, reports, and the vehicles that have a report on the server
    /// </summary>
    public class SerializationVehicleInfo
    {
        public ConcurrentBag<long> NeedSyncVehicles { get; set; }
        public ConcurrentBag<long> NeedSyncReport { get; set; }
        public ConcurrentBag<long> HaveReport { get; private set; }

        public SerializationVehicleInfo()
        {
            NeedSyncVehicles = new ConcurrentBag<long>();
            NeedSyncReport = new ConcurrentBag<long>();
            HaveReport = new ConcurrentBag<long>();
        }
    }
}
