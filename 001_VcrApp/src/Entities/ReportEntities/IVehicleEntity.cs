/*
 * Contract for a vehicle record that raises property-change notifications, carrying a VIN, long
 * keys for year, make, model and trim, a report link, edit and report flags, state and owner
 * values, and image entries, plus an Update operation. Report presence and resolving status are
 * read-only here.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace VcrApp.Entities.ReportEntities
{
    public interface IVehicleEntity : INotifyPropertyChanged
    {
        long id { get; set; }
        string vin { get; set; }
        long year { get; set; }
        long make { get; set; }
        long model { get; set; }
        long trim { get; set; }
        string ReportId { get; set; }
        long vehicle_id { get; set; }

        bool IsEdited { get; set; }

        bool vcr_report_exists { get; set; }
        bool IsHaveReport { get; }
        long vehicle_state { get; set; }
        long motorized_type { get; set; }
        long user { get; set; }
        string ResolvingStatus { get; }
        List<ImageEntry> ImageEntries { get; set; }

        void Update();
    }
}
