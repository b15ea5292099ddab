/*
 * Strategy contract that computes a string for an element from a raw value, using a ServiceContext
 * transaction supplied by the caller.
 */
using VcrApp.Code.Controllers;
using VcrApp.Code.Models;
using VcrApp.Entities.ServiceEntities;
using VcrApp.UC.ReportEditor.Condition;

namespace VcrApp.UC.UiElementsStrategies.CalculationStrategies
{
    public interface ICalculatingStrategy
    {
        string CalcValue(TransactionObject<ServiceContext> transaction, IReportEditorInterfaceElement element, object val);
    }
}
