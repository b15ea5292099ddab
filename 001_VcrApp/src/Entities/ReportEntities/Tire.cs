/*
 * An entity for one tire of a vehicle condition. GetEmptyTire builds a new tire for a position
 * description, filling its fields from defaults read through ServiceController.SystemModel, with a
 * separate branch for the spare.
 */
using System;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrUtilsLib.Helpers.Optimization;

namespace VcrApp.Entities.ReportEntities
{
    [Serializable]
    public class Tire
    {
        public long Id { get; set; }
        public string Tread { get; set; }
        public string Status { get; set; }
        public string Description { get; set; }
        public string Manufacturer { get; set; }

        public string RimSize { get; set; }
        public string Template { get; set; }

        public long VehicleConditionId { get; set; }

        public Tire()
        {
            // Description, RimSize and Template stay null here, while GetEmptyTire fills them.
            Tread = string.Empty;
            Status = string.Empty;
            Manufacturer = string.Empty;
        }

        public static Tire GetEmptyTire(string description)
        {
            // Spare is matched in any letter case, for example Spare or SPARE, and the description
            // is then stored as lowercase spare.
            if (StringsHelper.AreEqualInLowCase(description, "spare"))
            {
                var tire = new Tire
                {
                    Description = "spare",
                    Manufacturer = ServiceController.SystemModel.GetDefault("tire_manufacturer"),
                    RimSize = ServiceController.SystemModel.GetDefault("tire_size_inches"),
                    Status = ServiceController.SystemModel.GetDefault("tread_wear_status_spare"),
                    Template = ServiceController.SystemModel.GetDefault("tire_formula"),
                    Tread = "n/a"
                };
                return tire;
            }

            // Any other description is kept as given, and tread and status come from the regular
            // tread wear defaults.
            var result = new Tire
            {
                Description = description,
                Manufacturer = ServiceController.SystemModel.GetDefault("tire_manufacturer"),
                RimSize = ServiceController.SystemModel.GetDefault("tire_size_inches"),
                Status = ServiceController.SystemModel.GetDefault("tread_wear_status"),
                Template = ServiceController.SystemModel.GetDefault("tire_formula"),
                Tread = ServiceController.SystemModel.GetDefault("tread_wear_inches")
            };
            return result;
        }
    }
}
