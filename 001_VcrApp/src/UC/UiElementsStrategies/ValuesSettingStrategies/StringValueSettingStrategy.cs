/*
 * Sets a value on any report editor element by passing it straight to
 * ActionsHelper.SelectValueAction.
 */
using VcrApp.Code.Helpers.OptimisationHelpers;
using VcrApp.UC.ReportEditor.Condition;

namespace VcrApp.UC.UiElementsStrategies.ValuesSettingStrategies
{
    public class StringValueSettingStrategy : IValueSettingStrategy
    {
        public void SetValue(IReportEditorInterfaceElement element, string value)
        {
            ActionsHelper.SelectValueAction(element, value);
        }
    }
}
