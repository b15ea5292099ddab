/*
 * Turns a raw value into the text an editor element should show. A non-empty value is trimmed; a
 * null value, or one whose text is empty, falls back to the element's default-selection strategy.
 */
using VcrApp.Code.Containers;
using VcrApp.Code.Controllers;
using VcrApp.Code.Models;
using VcrApp.Entities.ServiceEntities;
using VcrApp.UC.ReportEditor.Condition;
using VcrApp.UC.ReportEditor.Condition.RefreshingStrategies;

namespace VcrApp.UC.UiElementsStrategies.CalculationStrategies
{
    public class StringCalculatingStrategy : ICalculatingStrategy
    {
        public string CalcValue(TransactionObject<ServiceContext> transaction, IReportEditorInterfaceElement element, object val)
        {
            // Only an exactly empty string counts as empty: " 12 " gives "12", while "  " trims to
            // "" rather than taking the default.
            string result = val == null || val.ToString() == "" ? getDefault(element) : val.ToString().Trim();
            return result;
        }

        /// <summary>
        /// Reads Name on the element's own dispatcher because this may run off the UI thread. The
        /// cast requires the element to be a Control.
        /// </summary>
        private string getDefault(IReportEditorInterfaceElement element)
        {
            string result = string.Empty;
            string elementName = string.Empty;
            (element as System.Windows.Controls.Control).Dispatcher.Invoke(new System.Action(() =>
                                                                               {
                                                                                   elementName = element.Name;
                                                                               }));
            ElementStrategiesContainer container = ContentController.ReportsController.Binder.GetStrategiesContainer(element);
            
            if (container.DefaultSelectionStrategy != null)
            {
                result = container.DefaultSelectionStrategy.GetDefaultText(elementName); 
            }
            else
            {
                // With no default-selection strategy, the literal text "NOT SPECIFIED" is
                // returned.
                result = "NOT SPECIFIED";
            }

            return result;
        }
    }
}
