/*
 * Narrows a vehicle sequence to one user id. A Value below 1, including the default 0, turns the
 * filter off and returns the input unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using VcrApp.Entities;

namespace VcrApp.Code.Filters
{
    public class UsersFilter : IFilter
    {
        public long Value { get; set; }

        /// <summary>
        /// Filters the vehicles by user.
        /// </summary>
        /// <param name="vehicles">The vehicles.</param>
        /// <returns></returns>
        public IEnumerable<VehicleProxy> Filter(IEnumerable<VehicleProxy> vehicles)
        {
            if (Value < 1)
            {
                return vehicles;
            }

            // Where is deferred, so Value is read each time the result is enumerated, not when
            // Filter is called.
            var result = vehicles.Where(x => x.user == Value);
            return result;
        }
    }
}
