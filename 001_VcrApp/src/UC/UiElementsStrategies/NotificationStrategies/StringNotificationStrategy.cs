/*
 * Stores an element's Text unchanged in the bound property, except that the exact text NOT
 * SPECIFIED becomes an empty string.
 */
using VcrApp.UC.ReportEditor.Condition;
using VcrApp.Code.Containers;

namespace VcrApp.UC.UiElementsStrategies.NotificationStrategies
{
    public class StringNotificationStrategy : INotificationStrategy
    {

        public void Notify(IReportEditorInterfaceElement element, ElementBindingObject notificationContainer)
        {
            var val = element.Text;
            if (val == "NOT SPECIFIED")
            {
                val = string.Empty;
            }

            notificationContainer.Property.SetValue(notificationContainer.Instance, val, null);
        }
    }
}
