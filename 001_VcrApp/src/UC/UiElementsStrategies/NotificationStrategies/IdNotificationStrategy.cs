/*
 * Stores the element's own Id, read through its IResponsiveUIElement side, into the bound property
 * of the notification container's instance.
 */
using VcrApp.UC.ReportEditor.Condition;
using VcrApp.Code.Containers;

namespace VcrApp.UC.UiElementsStrategies.NotificationStrategies
{
    public class IdNotificationStrategy : INotificationStrategy
    {
        public void Notify(IReportEditorInterfaceElement element, ElementBindingObject notificationContainer)
        {
            var _instanceIdValue = (element as IResponsiveUIElement).Id;
            notificationContainer.Property.SetValue(notificationContainer.Instance, _instanceIdValue, null);
        }
    }
}
