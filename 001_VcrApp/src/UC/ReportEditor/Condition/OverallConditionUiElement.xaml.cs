/*
 * An overall condition cell that behaves exactly like ExtendedConditionUiElement.
 */
namespace VcrApp.UC.ReportEditor.Condition
{
    public class OverallConditionUiElement : ExtendedConditionUiElement
    {
        public OverallConditionUiElement()
        {

        }
    }
}
