/*
 * Sets a report editor element's value by casting the element to ResponsiveComboBox and letting
 * ActionsHelper select the entry.
 */
using VcrApp.Code.Helpers.OptimisationHelpers;
using VcrApp.UC.ReportEditor.Condition;

namespace VcrApp.UC.UiElementsStrategies.ValuesSettingStrategies
{
    public class ComboBoxValueSettingStrategy : IValueSettingStrategy
    {
        public void SetValue(IReportEditorInterfaceElement element, string value)
        {
            ActionsHelper.SelectValueComboBoxAction(element as ResponsiveComboBox, value);
        }
    }
}
