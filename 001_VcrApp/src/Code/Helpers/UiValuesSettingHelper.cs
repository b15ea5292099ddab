/*
 * Moves values between bound model properties and report editor elements in two passes.
 * PrepareValues reads each binding's property value and stores the calculating strategy's result,
 * computed within the given transaction, in CurrentParsedValue. SetValues then pushes each stored
 * string into its element on that element's UI thread. SetValues shows whatever PrepareValues last
 * stored, so it needs to run afterwards.
 */
namespace VcrApp.Code.Helpers
{
    using System.Collections.Generic;
    using Containers;
    using global::VcrApp.Code.Helpers.OptimisationHelpers;
    using global::VcrApp.Code.Models;
    using global::VcrApp.Entities.ServiceEntities;
    using global::VcrApp.UC.ReportEditor.Condition;
    using global::VcrApp.Windows;

    #region UI Controls predefined values parsing and setting container

    internal static class UiValuesSettingHelper
    {
        #region Main functions

        public static void PrepareValues(TransactionObject<ServiceContext> transaction, InterfaceToReportBinder binder)
        {
            Dictionary<object, ElementBindingObject> dictionary =
                binder.MainInformationElementsDictionary;
            foreach (var keyPair in dictionary)
            {
                // Reads the property through reflection on the bound instance; a static property
                // would accept a null instance.
                object val = keyPair.Value.Property.GetValue(keyPair.Value.Instance, null);
                CalcElement(transaction, keyPair.Value, val);
            }
        }

        public static void SetValues(InterfaceToReportBinder binder)
        {
            Dictionary<object, ElementBindingObject> dictionary =
                binder.MainInformationElementsDictionary;
            foreach (var keyPair in dictionary)
            {
                string val = keyPair.Value.CurrentParsedValue;
                // The cast throws InvalidCastException for any key that is not an
                // IReportEditorInterfaceElement, and the element must also be a Control to have a
                // Dispatcher.
                var element = (IReportEditorInterfaceElement)keyPair.Key;
                (element as System.Windows.Controls.Control).Dispatcher.Invoke(
                    ActionsHelper.SelectValueAction, element, val);
            }
        }

        private static void CalcElement(TransactionObject<ServiceContext> transaction, ElementBindingObject bindingObject, object val)
        {
            bindingObject.CurrentParsedValue = bindingObject.StrategiesContainer.CalculatingStrategy.CalcValue(transaction, bindingObject.Element, val);
        }

        #endregion Main functions
    }

    #endregion UI Controls predefined values parsing and setting container
}
