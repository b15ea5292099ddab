/*
 * Resolves a stored lookup id into the text of an entry in the element's combo box list. The id's
 * text comes from the service inside the caller's transaction, falling back to a not-specified
 * text for the control. That text is then matched against the binding's ItemsList by lookup_name.
 */
using System;
using System.Linq;
using System.Windows.Controls;

namespace VcrApp.UC.UiElementsStrategies.CalculationStrategies
{
    using VcrApp.UC.ReportEditor.Condition;
    using VcrApp.Code.Models;
    using VcrApp.Code.Controllers;
    using VcrApp.Code.Controllers.ServiceControllers;
    using VcrApp.Entities.ServiceEntities;
    using VcrApp.Code.Configs;
    using VcrApp.Code.Helpers.OptimisationHelpers;
    using VcrUtilsLib.Helpers.Optimization;

    public class ComboBoxCalculatingStrategy : ICalculatingStrategy
    {
        #region implementation of ICalculatingStrategy

        public string CalcValue(TransactionObject<ServiceContext> transaction, IReportEditorInterfaceElement element, object val)
        {
            try
            {
                var binder = ContentController.ReportsController.Binder;

                var binding = binder.MainInformationElementsDictionary[element];

                // Convert.ToInt64 gives 0 for a null value; a val of "17" becomes id 17.
                string temp = ServiceController.ServiceModel.GetLookUpValueAsPartOfTransaction(transaction.Context, binding.ElementName, Convert.ToInt64(val)) ??
                              Constants.GetNotSpecifiedForControl(binding.ElementName);

                // A not-specified result is swapped for the element's own default text before
                // matching.
                if (StringsHelper.AreEqualInLowCase(temp, "NOT SPECIFIED"))
                {
                    var sty = binder.GetStrategiesContainer(element);
                    var def = sty.DefaultSelectionStrategy;
                    temp = def.GetDefaultText(binding.ElementName);
                }

                // Fallback order when no entry has that name: the default text if the list has an
                // id 0 entry, otherwise the first entry's name.
                var result = binding.ItemsList.ToList().FirstOrDefault(x => x.lookup_name == temp);
                if (result != null)
                {
                    return result.lookup_name;
                }
                else if (binding.ItemsList.Any(x => x.id == 0))
                {
                    var def  = binder.GetStrategiesContainer(element).DefaultSelectionStrategy;
                    var defaultText = def.GetDefaultText(binding.ElementName);
                    
                    return defaultText;
                }
                else
                {
                    return binding.ItemsList[0].lookup_name;
                }
            }
            catch (Exception e)
            {
                // Errors, including an empty ItemsList in the last branch, are logged and
                // rethrown.
                VcrUtilsLib.LogsController.LogsController.Write(this.GetType(), e);
                throw e;
            }
        }
        #endregion
    }
}
