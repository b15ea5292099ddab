/*
 * Resolves a lookup id into display text for a responsive element, looking first in the element's
 * own list. An id not in that list is fetched from the service using the lookup name given at
 * construction. A proxy entry built from that id and text is then passed, with the element and its
 * list, to ActionsHelper.AddAction on the element's dispatcher.
 */
using System.Linq;
using System.Windows.Controls;
using VcrApp.Code.Controllers;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Code.Helpers.OptimisationHelpers;
using VcrApp.Code.Models;
using VcrApp.Entities.ServiceEntities;
using VcrApp.UC.ReportEditor;
using VcrApp.UC.ReportEditor.Condition;

namespace VcrApp.UC.UiElementsStrategies.CalculationStrategies
{
    using VcrApp.Code.Configs;

    public class MixedCalculatingStrategy : ICalculatingStrategy
    {
        private string _lookupName;

        #region constructors
        public MixedCalculatingStrategy(string lookUpName)
        {
            _lookupName = lookUpName;
        }
        #endregion

        #region implementation of ICalculatingStrategy

        public string CalcValue(TransactionObject<ServiceContext> transaction, IReportEditorInterfaceElement element, object val)
        {
            // The interface is checked by name through reflection; an element without it gets an
            // ArgumentException.
            if (element.GetType().GetInterface("IResponsiveUIElement") == null)
                throw new System.ArgumentException("Mixed calculating strategy: target must implement IResponsiveUIElement interface");

            var binder = ContentController.ReportsController.Binder;

            var binding = binder.MainInformationElementsDictionary[element];
            
            // A null value returns "NOT SPECIFIED" before any conversion.
            if (val == null) return "NOT SPECIFIED";
            
            long id = System.Convert.ToInt64(val);
            string result = val.ToString();
            var lookUpEntity = binding.ItemsList.FirstOrDefault(x => x.id == id);
            if (lookUpEntity == null)
            {
                // The service is asked with _lookupName, not the element name; the following
                // Dispatcher.Invoke runs AddAction synchronously on the element's thread, which
                // needs the element to be a Control.
                result = ServiceController.ServiceModel.GetLookUpValueAsPartOfTransaction(transaction.Context, _lookupName, id) ??
                              Constants.GetNotSpecifiedForControl(binding.ElementName);
                (element as Control).Dispatcher.Invoke(ActionsHelper.AddAction, element as IResponsiveUIElement, binding.ItemsList, LookUpsFactory.CreateProxy(id, result));
            }
            else
            {
                result = lookUpEntity.lookup_name;
            }

            return result;
        }
        #endregion
    }
}
