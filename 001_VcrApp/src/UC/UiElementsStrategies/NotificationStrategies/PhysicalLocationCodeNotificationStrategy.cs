/*
 * A catalogue strategy for the physical location code list that stores a value only while a master
 * element is set to the activation identifier. Otherwise, the bound property is cleared to an
 * empty string.
 */
using VcrApp.UC.ReportEditor.Condition;
using VcrUtilsLib.Helpers.Optimization;
using VcrApp.Code.Configs;
using VcrApp.Code.Containers;

namespace VcrApp.UC.UiElementsStrategies.NotificationStrategies
{
    public class PhysicalLocationCodeNotificationStrategy : CatalogueStringComboBoxNotificationStrategy
    {
        private IReportEditorInterfaceElement _master;

        public PhysicalLocationCodeNotificationStrategy(IReportEditorInterfaceElement master)
        {
            _master = master;
            _catalogListId = "physical_location_code";
        }

        public override void Notify(IReportEditorInterfaceElement element, ElementBindingObject notificationContainer)
        {
            // Checked on every notification, so changing the master's text changes what is stored.
            if (_master.Text.AreEqualInLowCase(DefaultValuesConfig.PhisicalLocationCodeActivationIdentifier))
            {
                base.Notify(element, notificationContainer);
            }
            else
            {
                notificationContainer.Property.SetValue(notificationContainer.Instance, string.Empty, null);
            }
        }
    }
}
