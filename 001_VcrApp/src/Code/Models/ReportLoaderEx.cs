/*
 * Extension methods that add eager-loading paths to a report query with Entity Framework's
 * Include, grouped by area: basic details, vehicle, keys, functional inspections and condition.
 * Each one returns the query, so calls can be chained in any combination before the query runs. If
 * building the include paths throws, the method logs the exception and returns its input query.
 * Nothing runs against the database here; the paths take effect only when the caller enumerates
 * the result.
 */
#region

using System;
using System.Linq;
using VcrApp.Entities.ReportEntities;
using VcrUtilsLib.LogsController;
using System.Data.Entity;

#endregion

namespace VcrApp.Code.Models
{
    public static class ReportLoaderEx
    {
        /// <summary>
        /// Loads only navigations that hang directly off the report; none of these paths reach
        /// image entries.
        /// </summary>
        public static IQueryable<VehicleInspectionReport> AppendBasics(this IQueryable<VehicleInspectionReport> innerQuery)
        {
            try
            {
                var q = innerQuery.Include(report => report.Pricing)
                                  .Include(report => report.LocationAndContact)
                                  .Include(report => report.ListingOption)
                                  .Include(report => report.VehicleOptions)
                                  .Include(report => report.DisclosureCodes);
                return q;
            }
            catch (Exception ex)
            {
                LogsController.Write(typeof (ReportLoaderEx), ex);
                // Returning the input unchanged keeps a chain such as
                // AppendBasics().AppendVehicle() working, so a failure here drops only these paths
                // and not the whole query.
                return innerQuery;
            }
        }

        public static IQueryable<VehicleInspectionReport> AppendVehicle(this IQueryable<VehicleInspectionReport> innerQuery)
        {
            try
            {
                // The second path goes through Vehicle to load its image entries for the same
                // report.
                var q = innerQuery.Include(report => report.Vehicle)
                                  .Include(report => report.Vehicle.ImageEntries);
                return q;
            }
            catch (Exception ex)
            {
                LogsController.Write(typeof(ReportLoaderEx), ex);
                return innerQuery;
            }
        }

        public static IQueryable<VehicleInspectionReport> AppendKeys(this IQueryable<VehicleInspectionReport> innerQuery)
        {
            try
            {
                // Select steps into each key of the collection, so these paths load the keys, each
                // key's image-entry links, and the image each link points to.
                var q = innerQuery.Include(report => report.ReportKeys)
                                  .Include(report => report.ReportKeys.Select(key => key.ImagesEntries))
                                  .Include(report => report.ReportKeys.Select(key => key.ImagesEntries.Select(imgEntry=>imgEntry.ImageEntry)));

                return q;
            }
            catch (Exception ex)
            {
                LogsController.Write(typeof(ReportLoaderEx), ex);
                return innerQuery;
            }
        }

        public static IQueryable<VehicleInspectionReport> AppendInspections(this IQueryable<VehicleInspectionReport> innerQuery)
        {
            try
            {
                // Uses the same three-level pattern as AppendKeys, applied to each functional
                // inspection.
                var q = innerQuery.Include(report => report.FunctionalInspections)
                                  .Include(report => report.FunctionalInspections.Select(inspection => inspection.ImagesEntries))
                                  .Include(report => report.FunctionalInspections.Select(inspection => inspection.ImagesEntries.Select(imgEntry => imgEntry.ImageEntry)));

                return q;
            }
            catch (Exception ex)
            {
                LogsController.Write(typeof(ReportLoaderEx), ex);
                return innerQuery;
            }
        }

        public static IQueryable<VehicleInspectionReport> AppendCondition(this IQueryable<VehicleInspectionReport> innerQuery)
        {
            try
            {
                // Tires and condition templates are reached through VehicleCondition, so a report
                // with no condition has none of them loaded.
                var q = innerQuery.Include(report => report.VehicleCondition)
                                  .Include(report => report.VehicleCondition.Tires)
                                  .Include(report => report.VehicleCondition.ConditionTemplates)
                                  .Include(report => report.VehicleCondition.ConditionTemplates.Select(template => template.ImagesEntries))
                                  .Include(report => report.VehicleCondition.ConditionTemplates.Select(template => template.ImagesEntries.Select(imgEntry => imgEntry.ImageEntry)));

                return q;
            }
            catch (Exception ex)
            {
                LogsController.Write(typeof(ReportLoaderEx), ex);
                return innerQuery;
            }
        }
    }
}
