/*
 * Carries the vehicles left visible after a filter refresh and the index passed to that refresh.
 */
using System.Collections.Generic;
using VcrApp.Entities;

namespace VcrApp.UC
{
    public class FilteredEventArgs : System.EventArgs
    {
        public IEnumerable<VehicleProxy> VisibleCollection  { get; set; }
        public int Index { get; set; }
    }
}
