/*
 * Holds string choice lists for tire manufacturers, rim sizes, statuses, treads and templates as
 * observable collections, so bound controls see items being added or removed.
 */
using System.Collections.ObjectModel;

namespace VcrApp.Code.Containers
{
    public class TiresDataSourcesContainer
    {
        public ObservableCollection<string> TireManufacturers { get; set; }
        public ObservableCollection<string> TireRimSizes { get; set; }
        public ObservableCollection<string> TireStatuses { get; set; }
        public ObservableCollection<string> TireTreads { get; set; }
        public ObservableCollection<string> TireTemplates { get; set; }
    }
}
