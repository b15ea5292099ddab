/*
 * Keeps vehicles whose model equals Value. Any Value below 1, such as 0, disables the filter and
 * returns the input.
 */
using System.Collections.Generic;
using System.Linq;
using VcrApp.Entities;

namespace VcrApp.Code.Filters
{
	public class ModelFilter : IFilter
	{
		public long Value { get; set; }

		public IEnumerable<VehicleProxy> Filter(IEnumerable<VehicleProxy> vehicles)
		{
			if (Value < 1)
			{
				return vehicles;
			}

			var filteredList = vehicles.Where(x => x.model == Value);

			return filteredList;
		}
	}
}
