/*
 * Keeps vehicles whose motorized_type equals Value. Any Value below 1, such as 0, turns the filter
 * off and returns the input unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using VcrApp.Code.Filters;
using VcrApp.Entities;

namespace VcrApp.Code.Controllers.ContentControllers
{
	public class MotorizedTypeFilter : IFilter
	{
		public long Value { get; set; }

		public IEnumerable<VehicleProxy> Filter(IEnumerable<VehicleProxy> vehicles)
		{
			if (Value < 1)
			{
				return vehicles;
			}

			var filteredList = vehicles.Where(x => x.motorized_type == Value);

			return filteredList;
		}
	}
}
