/*
 * Converts vehicle inspection reports between their REST response form and JSON by handing the
 * field mapping to helper classes. Deserializing passes a response wrapper and service transaction
 * to a deserializing helper. Serializing maps each report to a dictionary, using the image upload
 * result, and writes the resulting array as JSON.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStack;
using VcrApp.Code.Controllers.ContentControllers.InventorySynchronizationController.Strategies;
using VcrApp.Code.Models;
using VcrApp.Entities.ReportEntities;
using VcrApp.Entities.ServiceEntities;
using VcrApp.Entities.SystemEntities;
using PRIDALOR.PRIDALOR.Objects.Inventory;

namespace VcrApp.Serializers
{
    static class VehicleInspectionReportSerializer
    {
        public static VehicleInspectionReport Deserialize(VehicleReportRestResponseWrapper instanceWrapper, TransactionObject<ServiceContext> serviceTransaction)
        {
            var report = VehicleInspectionReportDeserializingHelper.GetReport(instanceWrapper, serviceTransaction);
            return report;
        }

        public static string SerializeArray(
            VehicleInspectionReport[] reports, TransactionObject<ServiceContext> serviceTransaction,
            TransactionObject<SystemContext> systemTransaction,
            ImagesUploadingResult imagesUploadingResult)
        {
            // Each report becomes one dictionary, kept in input order, so an empty array gives an
            // empty JSON array.
            Dictionary<string, object>[] serialized = reports.Select(
                x => VehicleInspectionReportSerializingHelper.getReportDictionary(
                    x, serviceTransaction, imagesUploadingResult)).ToArray();

            // ServiceStack's ToJson extension writes the dictionaries as JSON objects.
            return serialized.ToJson();
        }
    }
}
