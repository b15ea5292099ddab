using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using VcrApp.Code.Helpers;
using VcrApp.Entities.ReportEntities;

namespace VcrApp.Entities
{
    /// <summary>
    /// A vehicle as the inventory list shows it.
    /// </summary>
    public class VehicleProxy : IVehicleEntity
    {
        public long id { get; set; }
        public string vin { get; set; }
        public long year { get; set; }
        public long make { get; set; }
        public long model { get; set; }
        public long trim { get; set; }
        public string ReportId { get; set; }
        public long vehicle_id { get; set; }
        public bool IsEdited { get; set; }
        public bool vcr_report_exists { get; set; }
        public long vehicle_state { get; set; }
        public long motorized_type { get; set; }
        public long user { get; set; }
        public List<ImageEntry> ImageEntries { get; set; }

        public string Title => InventoryInfoHelper.GetTitle(this);

        public string ResolvingStatus => InventoryInfoHelper.GetResolvingStatus(this);

        public bool IsHaveReport => !string.IsNullOrEmpty(ReportId);

        public event PropertyChangedEventHandler PropertyChanged;

        public static Expression<Func<Vehicle, VehicleProxy>> GetProxyPredicate()
        {
            return entity => GetProxy(entity);
        }

        public static VehicleProxy GetProxy(IVehicleEntity vehicle)
        {
            var proxy = new VehicleProxy();
            proxy.Sync(vehicle);
            return proxy;
        }

        public void Sync(IVehicleEntity vehicle)
        {
            id = vehicle.id;
            vin = vehicle.vin;
            year = vehicle.year;
            make = vehicle.make;
            model = vehicle.model;
            trim = vehicle.trim;
            ReportId = vehicle.ReportId;
            vehicle_id = vehicle.vehicle_id;
            IsEdited = vehicle.IsEdited;
            vcr_report_exists = vehicle.vcr_report_exists;
            vehicle_state = vehicle.vehicle_state;
            motorized_type = vehicle.motorized_type;
            user = vehicle.user;
            ImageEntries = new List<ImageEntry>(vehicle.ImageEntries);
            Update();
        }

        public void Update()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
        }

        public override string ToString()
        {
            return Title;
        }
    }
}
