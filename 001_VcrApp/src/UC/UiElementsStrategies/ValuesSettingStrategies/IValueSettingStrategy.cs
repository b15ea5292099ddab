/*
 * Strategy contract that applies a string value to a report-editor element; unlike the calculating
 * strategy, it takes no transaction.
 */
using VcrApp.Code.Models;
using VcrApp.Entities.ReportEntities;
using VcrApp.Entities.ServiceEntities;
using VcrApp.UC.ReportEditor.Condition;

namespace VcrApp.UC.UiElementsStrategies.ValuesSettingStrategies
{
    public interface IValueSettingStrategy
    {
        void SetValue(IReportEditorInterfaceElement element, string value);
    }
}
