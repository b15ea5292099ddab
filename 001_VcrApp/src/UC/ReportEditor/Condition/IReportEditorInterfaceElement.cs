/*
 * Core contract for report-editor controls built around pluggable strategies. An element receives
 * a calculating strategy and a notification strategy through setters, computes its value inside a
 * caller's ServiceContext transaction from a raw value and a dictionary of binding objects, and
 * may point to another element as its Dependency. Name, Text, SetCurrentValue and AddToBinder
 * cover its binding role.
 */
using System.Collections.Generic;
using VcrApp.Code.Containers;
using VcrApp.Code.Models;
using VcrApp.Entities.ServiceEntities;
using VcrApp.UC.UiElementsStrategies.CalculationStrategies;
using VcrApp.UC.UiElementsStrategies.NotificationStrategies;

namespace VcrApp.UC.ReportEditor.Condition
{
    public interface IReportEditorInterfaceElement
    {
        IReportEditorInterfaceElement Dependency { get; set; }

        void SetCalculatingStrategy(ICalculatingStrategy strategy);
        void Notify(ElementBindingObject notificationContainer);
        void SetNotificationStrategy(INotificationStrategy strategy);
        string Text { get; set; }

        void CalcValue(TransactionObject<ServiceContext> transaction, object val, Dictionary<object, ElementBindingObject> _mainInformationElementsDictionary);

        void SetCurrentValue(string value);

        string Name { get; set; }

        void AddToBinder();
    }
}
