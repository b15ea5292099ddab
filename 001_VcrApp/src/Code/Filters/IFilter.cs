/*
 * Filter contract that holds a long Value and maps one VehicleProxy sequence to another.
 */
using System.Collections.Generic;

namespace VcrApp.Code.Filters
{
    public interface IFilter
    {
        long Value { get; set; }

        IEnumerable<Entities.VehicleProxy> Filter(IEnumerable<Entities.VehicleProxy> vehicles);
    }
}
