/*
 * Strategy contract through which an element reacts to a notification carried in an
 * ElementBindingObject.
 */
using VcrApp.Code.Containers;
using VcrApp.UC.ReportEditor.Condition;

namespace VcrApp.UC.UiElementsStrategies.NotificationStrategies
{
    public interface INotificationStrategy
    {
         void Notify(IReportEditorInterfaceElement element, ElementBindingObject notificationContainer);
    }
}
