/*
 * Contract for controls that write their values to, and read them back from, a
 * VehicleInspectionReport.
 */
using VcrApp.Entities.ReportEntities;

namespace VcrApp.UC.Primitives
{
    public interface IReportableUserControl
    {
        void SaveToReport(VehicleInspectionReport report);
        void LoadFromReport(VehicleInspectionReport report);
    }
}
