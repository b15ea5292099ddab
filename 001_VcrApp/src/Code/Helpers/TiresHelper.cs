/*
 * Reads and fills the tire entries of the current report's vehicle condition, keeping tire objects
 * and the matching tire UI elements in step. GetTire returns the tire with a given description,
 * creating and attaching an empty one on first use. SetTireValues writes values through the UI
 * element with the same description. SetDefaultValues picks those values from the data sources
 * using system defaults. SetSameFormulaAndRimSize copies one formula and rim size to the other
 * listed tires.
 */
using System.Linq;
using VcrApp.Code.Configs;
using VcrApp.Code.Containers;
using VcrApp.Code.Controllers;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Entities.ReportEntities;
using VcrApp.UC.ReportEditor.Condition.Elementary;
using VcrUtilsLib.Helpers.Optimization;

namespace VcrApp.Code.Helpers
{
	internal static class TiresHelper
	{
		public static Tire GetTire(string description)
		{
			var buffer = ContentController.ReportsController.CurrentReport.VehicleCondition;
			var tire = buffer.Tires.FirstOrDefault(x => x.Description == description);
			if (tire == null)
			{
				tire = Tire.GetEmptyTire(description);
				buffer.Tires.Add(tire);
				// A newly created tire is linked to the current report's vehicle condition id.
				tire.VehicleConditionId = ContentController.ReportsController.CurrentReport.VehicleConditionId;
				tire.Description = description;
			}
			return tire;
		}
		public static Tire SetTireValues(string description, string status, string tread, string template, string rimsize, string manufacturer)
		{
			var tiresUiElements = WindowsController.ReportEditor.Condition.tires.TireUiElements;
			var tire = GetTire(description);
			var tireElement = tiresUiElements.FirstOrDefault(x => x.Description == description);
			// Values go through the UI element, which is handed the tire object as well.
			tireElement.Set(status, tread, template, rimsize, manufacturer, tire);
			return tire;
		}
		public static Tire SetDefaultValues(string description, TiresDataSourcesContainer buffer)
		{
			string tread;
			string status;
			// The spare gets its own status default and a fixed tread value from config instead of
			// a match in the tread list.
			if (description.AreEqualInLowCase("spare"))
			{
				var defaultVal = ServiceController.SystemModel.GetDefault("tread_wear_status_spare");
				status = buffer.TireStatuses.FirstOrDefault(x => x.AreEqualInLowCase(defaultVal));
				tread = DefaultValuesConfig.SpareTreadDefaultValue;
			}
			else
			{
				var defaultVal = ServiceController.SystemModel.GetDefault("tread_wear_status");
				status = buffer.TireStatuses.FirstOrDefault(x => x.AreEqualInLowCase(defaultVal));
				tread = buffer.TireTreads.FirstOrDefault(x => x.AreEqualInNumbers(ServiceController.SystemModel.GetDefault("tread_wear_inches")));
			}

			// Each system default is matched against the available options, and FirstOrDefault
			// leaves null when none matches.
			var rimsize = buffer.TireRimSizes.FirstOrDefault(x => x.AreEqualInNumbers(ServiceController.SystemModel.GetDefault("tire_size_inches")));
			var manufacturer = buffer.TireManufacturers.FirstOrDefault(x => x.AreEqualInLowCase(ServiceController.SystemModel.GetDefault("tire_manufacturer")));
			var template = buffer.TireTemplates.FirstOrDefault(x => x.AreEqualInNumbers(ServiceController.SystemModel.GetDefault("tire_formula")));
			var tire = SetTireValues(description, status, tread, template, rimsize, manufacturer);
			return tire;
		}
		public static void SetSameFormulaAndRimSize(string descriptionCode, string formula, string rimsize)
		{
			// Nothing happens when the code is exactly spare; otherwise every listed description
			// not matching descriptionCode keeps its status, tread and manufacturer and takes the
			// given formula and rim size.
			if (descriptionCode != "spare")
			{
				var tireDescriptions = Constants.TiresDescriptions.Where(x => !x.AreEqualInLowCase(descriptionCode));
				foreach (var tToSet in tireDescriptions)
				{
					var tire = GetTire(tToSet);
					SetTireValues(tire.Description, tire.Status, tire.Tread, formula, rimsize, tire.Manufacturer);
				}
			}
		}
	}
}
