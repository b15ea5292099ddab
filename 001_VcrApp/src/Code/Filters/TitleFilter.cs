/*
 * Keeps vehicles whose vehicle_state equals Value. Any Value below 1, such as 0, disables the
 * filter and returns the input unchanged.
 */
using VcrApp.Entities;
using System.Collections.Generic;
using System.Linq;

namespace VcrApp.Code.Filters
{
	public class TitleFilter : IFilter
	{
		public long Value { get; set; }

		public IEnumerable<VehicleProxy> Filter(IEnumerable<VehicleProxy> vehicles)
		{
			if (Value < 1)
			{
				return vehicles;
			}

			var filteredList = vehicles.Where(x => x.vehicle_state == Value);

			return filteredList;
		}
	}
}
