/*
 * Writes the catalogue id of type T for a ResponsiveComboBox's selected look-up into the bound
 * property. When nothing is selected, the property is left untouched.
 */
using VcrApp.Entities.ServiceEntities;
using VcrApp.UC.ReportEditor.Condition;
using VcrApp.UC.UiElementsStrategies.NotificationStrategies.Adapters;
using VcrApp.Code.Containers;

namespace VcrApp.UC.UiElementsStrategies.NotificationStrategies
{
    public class CatalogueToIdComboBoxNotificationStrategy<T> : INotificationStrategy where T : class, ILookUp
    {
        public void Notify(IReportEditorInterfaceElement element, ElementBindingObject notificationContainer)
        {
            var selectedItem = (element as ResponsiveComboBox).SelectedItem;
            if (selectedItem == null)
            {
                return;
            }
            var setValue = selectedItem.id;

            // The default look-up keeps its own id, while any other item's id is looked up by its
            // lookup_name.
            if (selectedItem != LookUpsFactory.Default())
            {
                setValue = System.Convert.ToInt64(ServiceTransactionFacade.Instance.GetCatalogId<T>(selectedItem.lookup_name));
            }

            notificationContainer.Property.SetValue(notificationContainer.Instance, setValue, null);
        }
    }
}
