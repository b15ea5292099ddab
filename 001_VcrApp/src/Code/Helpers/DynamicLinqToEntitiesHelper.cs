/*
 * Adds each object in oList to the context property chosen by entity type name through reflection,
 * then saves once.
 */
using System.Data.Entity;
using System.Linq;
using System.Reflection;

namespace VcrApp.Code.Helpers
{
	internal static class DynamicLinqToEntitiesHelper
	{
		public static void AddRange(string type, object[] oList, DbContext context)
		{
			var propertyInfoes = context.GetType().GetProperties();
			// The first context property whose first generic type argument has the name given in
			// type wins, so "Car" would select a property typed DbSet<Car>.
			var property = propertyInfoes.FirstOrDefault(x => x.PropertyType.GetGenericArguments()[0].Name == type);
			var propertyInfo = property.PropertyType.GetMethod("Add");
			var setObject = property.GetValue(context, null);
			for (var i = 0; i < oList.Length; i++)
			{
				propertyInfo.Invoke(setObject, new[] { oList[i] });
			}
			context.SaveChanges();
		}
	}
}
