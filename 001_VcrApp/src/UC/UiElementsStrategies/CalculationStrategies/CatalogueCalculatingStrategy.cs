/*
 * Turns a stored catalogue value into the text shown for a report element: the matching catalogue
 * item's caption, or the element's default text. The element's binding in the report binder
 * supplies the name used as the catalogue key and the default selection strategy; the lookup runs
 * inside the caller's transaction context.
 */
using VcrApp.Code.Configs;
using VcrApp.Code.Controllers;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Code.Models;
using VcrApp.Entities.ServiceEntities;
using VcrApp.UC.ReportEditor.Condition;
using VcrUtilsLib.Helpers.IO;

namespace VcrApp.UC.UiElementsStrategies.CalculationStrategies
{
    public class CatalogueCalculatingStrategy : ICalculatingStrategy
    {
        /// <summary>
        /// Virtual; PhysicalLocationCodeCalculatingStrategy overrides it to gate the lookup.
        /// </summary>
        public virtual string CalcValue(TransactionObject<ServiceContext> transaction, IReportEditorInterfaceElement element, object val)
        {
            var binder = ContentController.ReportsController.Binder;
            var binding = binder.MainInformationElementsDictionary[element];
            var caption = binding.StrategiesContainer.DefaultSelectionStrategy.GetDefaultText(binding.ElementName);
            // Null and empty values return the default text without a service call; a null is also
            // written to the console.
            if (val == null)
            {
                ConsoleHelper.WriteLine("NULL VALUE: " + binding.ElementName);
                return caption;
            }
            if (val.ToString() == string.Empty)
            {
                return caption;
            }

            var item = ServiceController.ServiceModel.GetItemFromCatalogByValueAsPartOfTransaction(transaction.Context, binding.ElementName, val.ToString());
            // A value the catalogue does not contain also falls back to the default text.
            var result = (val == null || (val.ToString() == string.Empty || item == null))
                             ? caption
                             : item.item_caption;

            return result;
        }
    }
}
