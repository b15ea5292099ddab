/*
 * Turns a combo box's selected look-up into a catalogue value string and writes it into the bound
 * property. With no selection, it uses the default text that the binder's default selection
 * strategy gives for the element's name. NOT SPECIFIED is stored as an empty string.
 */
using System;
using System.Windows.Controls;
using VcrApp.UC.ReportEditor.Condition;
using VcrApp.Code.Controllers;
using VcrApp.UC.UiElementsStrategies.NotificationStrategies.Adapters;
using System.Windows.Threading;
using VcrUtilsLib.Helpers.IO;
using VcrApp.Code.Containers;
using VcrApp.UC;
using VcrApp.Entities.ServiceEntities;

namespace VcrApp.UC.UiElementsStrategies.NotificationStrategies
{
    public class CatalogueStringComboBoxNotificationStrategy : INotificationStrategy
    {
        protected string _catalogListId;

        public CatalogueStringComboBoxNotificationStrategy(string catalogueListId)
        {
            _catalogListId = catalogueListId;
        }

        /// <summary>
        /// For subclasses that set _catalogListId themselves.
        /// </summary>
        protected CatalogueStringComboBoxNotificationStrategy()
        {
        }

        public virtual void Notify(IReportEditorInterfaceElement element, ElementBindingObject notificationContainer)
        {
            var result = string.Empty;

            var comboBox = element as IComboboxContainer<ILookUp>;
            var selectedItem = comboBox.SelectedItem;

            if (selectedItem == null)
            {
                // The name is read through the element's Dispatcher, on the thread that owns the
                // control. Invoke is synchronous, so elementName is set before the default text is
                // looked up.
                string elementName = string.Empty;
                (element as Control).Dispatcher.Invoke(new Action(
                    () =>
                    {
                        elementName = element.Name;
                    }));
                var bind = ContentController.ReportsController.Binder.GetStrategiesContainer(element);
                result = bind.DefaultSelectionStrategy.GetDefaultText(elementName);
            }
            else
            {
                result = selectedItem.lookup_name;

                // The default look-up, matched by id, keeps its lookup_name. Any other selection
                // is replaced by the catalogue value whose caption is that name.
                if (selectedItem.id != LookUpsFactory.Default().id)
                {
                    result = ServiceTransactionFacade.Instance.GetCatalogByCaption(_catalogListId, selectedItem.lookup_name).ToString();
                }
            }

            if (result == "NOT SPECIFIED")
            {
                result = string.Empty;
            }

            notificationContainer.Property.SetValue(notificationContainer.Instance, result, null);
        }
    }
}
