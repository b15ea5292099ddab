using VcrApp.Code.Models;
using VcrApp.Entities.ServiceEntities;
using VcrApp.UC.ReportEditor.Condition;
using VcrApp.UC.UiElementsStrategies.CalculationStrategies;

namespace VcrApp.UC.UiElementsStrategies.CalculationStrategies
{
    /// <summary>
    /// Calculating strategy that simply returns the input value as a string
    /// </summary>
    public class VerbatimStringCalculatingStrategy : ICalculatingStrategy
    {
        #region Implementation of ICalculatingStrategy

        /// <summary>
        /// returns the value read from DB as a string, or an empty string if there is none
        /// </summary>
        /// <param name="transaction">database transaction object</param>
        /// <param name="element">UI element which uses this calculation strategy.</param>
        /// <param name="val">the value which was read from DB</param>
        /// <returns></returns>
        public string CalcValue(TransactionObject<ServiceContext> transaction, IReportEditorInterfaceElement element, object val)
        {
            string result = val == null ? string.Empty : val.ToString();
            return result;
        }

        #endregion
    }
}
