/*
 * Turns a lookup id into display text inside a service transaction. The element's name is found
 * through the report binder and used with the id to query the service model. If the lookup finds
 * nothing, the control's not-specified text is used. Any result equal to "NOT SPECIFIED" is
 * replaced by the default text from the element's selection strategy.
 */
using VcrApp.Code.Configs;
using VcrApp.Code.Containers;
using VcrApp.Code.Controllers;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Code.Models;
using VcrApp.Entities.ServiceEntities;
using VcrApp.UC.ReportEditor.Condition;
using VcrUtilsLib.Helpers.Optimization;

namespace VcrApp.UC.UiElementsStrategies.CalculationStrategies
{
    public class LookUpIdCalculatingStrategy : ICalculatingStrategy
    {
        public string CalcValue(TransactionObject<ServiceContext> transaction, IReportEditorInterfaceElement element, object val)
        {
            var binder = ContentController.ReportsController.Binder;
            var dictionary = binder.MainInformationElementsDictionary;
            var elementInfo = dictionary[element];
            var name = elementInfo.ElementName;
            // The value is converted with Convert.ToInt64, so 42 or "42" both become 42L, and null
            // becomes 0.
            var value = ServiceController.ServiceModel.GetLookUpValueAsPartOfTransaction(transaction.Context, name, System.Convert.ToInt64(val))
                        ?? Constants.GetNotSpecifiedForControl(elementInfo.ElementName);
            // The comparison ignores case, so "Not Specified" also triggers the replacement with
            // the strategy's default text.
            if (StringsHelper.AreEqualInLowCase(value, "NOT SPECIFIED"))
            {
                var strategiesContainer = ContentController.ReportsController.Binder.GetStrategiesContainer(element);
                if (elementInfo != null)
                {
                    string defValue = strategiesContainer.DefaultSelectionStrategy.GetDefaultText(elementInfo.ElementName);
                    value = defValue;
                }

            }
            return value;

        }


    }
}
