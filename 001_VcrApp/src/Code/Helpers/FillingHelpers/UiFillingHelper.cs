/*
 * Loads the item lists behind the report editor's lookup elements, then pushes them into the
 * controls on their UI threads. FillUiBuffers visits every element registered with the binder and
 * resolves its master id from the bound value of the element it depends on. It then reuses a
 * cached list for that element and master id, or runs the element's filling strategy, and caches
 * the resulting ItemsList. FillUiControls and RefreshElement then hand each element to
 * ActionsHelper.FillUseAction through Dispatcher.Invoke. One static cache, keyed by element and
 * master id, is shared by all of these calls.
 */
namespace VcrApp.Code.Helpers.FillingHelpers
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using Controllers;
    using Entities.ReportEntities;
    using Entities.ServiceEntities;
    using global::VcrApp.Code.Containers;
    using global::VcrApp.Code.Helpers.OptimisationHelpers;
    using global::VcrApp.Code.Models;
    using global::VcrApp.UC.ReportEditor.Condition;
    using global::VcrApp.Windows;

    #region UI Controls helper functions containers

    public static class UiFillingHelper
    {
        #region Private members

        /// <summary>
        /// Nothing in this class removes entries, so a list cached for an element and master id is
        /// reused on every later fill with the same pair.
        /// </summary>
        private static readonly
            CacheContainer<long, ObservableCollection<ILookUp>
                > _cacheContainerStorage;

        #endregion Private members

        #region Ctor

        static UiFillingHelper()
        {
            _cacheContainerStorage =
                new CacheContainer<long, ObservableCollection<ILookUp>>();
        }

        #endregion Ctor

        #region Cache functions

        /// <summary>
        /// Reads the element's current ItemsList from the binder, so it must run after that list
        /// has been set, either from the cache or by the strategy.
        /// </summary>
        private static void saveInCache(IResponsiveUIElement element, long masterId)
        {
            InterfaceToReportBinder binder =
                ContentController.ReportsController.Binder;
            ObservableCollection<ILookUp> items =
                binder.MainInformationElementsDictionary[element].ItemsList;
            _cacheContainerStorage.SaveValues(element, masterId, items);
        }

        private static ObservableCollection<ILookUp> findInCache(IResponsiveUIElement element, long id)
        {
            return _cacheContainerStorage.GetValues(element, id);
        }

        #endregion Cache functions

        #region Main functions

        public static void FillUiBuffers()
        {
            InterfaceToReportBinder binder =
                ContentController.ReportsController.Binder;
            Dictionary<object, ElementBindingObject> dictionary =
                binder.MainInformationElementsDictionary;
            var transaction = new TransactionObject<ServiceContext>(ServiceContext.Open());
            // A dependent element takes its master id from its parent's bound property value, not
            // from the parent's list, so the order of keys does not change any master id.
            foreach (object key in dictionary.Keys)
            {
                // fillUiBuffer dereferences element, so every key must implement
                // IReportEditorInterfaceElement.
                var element = key as IReportEditorInterfaceElement;
                fillUiBuffer(transaction, element);
            }
        }

        public static void fillUiBuffer(TransactionObject<ServiceContext> transaction,
                                        IReportEditorInterfaceElement element)
        {
            long masterId = 0;
            // Without a dependency the master id stays 0, and 0 is also the key the list is cached
            // under.
            if (element.Dependency != null)
            {
                object instance =
                    ContentController.ReportsController.Binder.MainInformationElementsDictionary[element.Dependency].Instance;
                PropertyInfo property =
                    ContentController.ReportsController.Binder.MainInformationElementsDictionary[element.Dependency].Property;
                // The parent's bound value becomes the master id. For example, a parent property
                // holding 42 makes this element load and cache its list under 42. Convert.ToInt64
                // gives 0 for null and throws for non-numeric text.
                var parentValue = Convert.ToInt64(property.GetValue(instance, null));
                masterId = parentValue;
            }
            fillBuffer(element, masterId, transaction);
        }

        /// <summary>
        /// Overload for callers that already know the master id, as RefreshElement does with
        /// newMasterId.
        /// </summary>
        public static void fillUiBuffer(TransactionObject<ServiceContext> transaction,
                                        IReportEditorInterfaceElement element, long masterId)
        {
            fillBuffer(element, masterId, transaction);
        }

        private static void fillBuffer(IReportEditorInterfaceElement element, long masterId,
                                       TransactionObject<ServiceContext> transaction)
        {
            InterfaceToReportBinder binder =
                ContentController.ReportsController.Binder;
            var fillableElement = element as IResponsiveUIElement;
            // Elements that are not IResponsiveUIElement are left untouched.
            if (fillableElement != null)
            {
                // Both checks are needed: the element must have a cache slot, and that slot must
                // hold this master id.
                if (_cacheContainerStorage.IsExistsUiElement(fillableElement) &&
                    _cacheContainerStorage.IsExistValue(fillableElement, masterId))
                {
                    ObservableCollection<ILookUp> items = findInCache(fillableElement, masterId);
                    binder.MainInformationElementsDictionary[element].ItemsList = items;
                }
                else
                {
                    IFillingStrategy strategy =
                        binder.MainInformationElementsDictionary[element].StrategiesContainer.FillingStrategy;
                    // saveInCache reads the binder's ItemsList right after this, so the strategy
                    // has to leave the loaded list there.
                    strategy.Fill(transaction, fillableElement, masterId);
                }
                // Also runs after a cache hit, saving the same list again under the same key.
                saveInCache(fillableElement, masterId);
            }
        }

        public static void FillUiControls()
        {
            InterfaceToReportBinder binder =
                ContentController.ReportsController.Binder;
            Dictionary<object, ElementBindingObject> dictionary =
                binder.MainInformationElementsDictionary;
            // ToArray takes a snapshot of the keys before any dispatcher call runs.
            foreach (
                IResponsiveUIElement element in
                    dictionary.Keys.Where(x => x is IResponsiveUIElement).Cast
                        <IResponsiveUIElement>().ToArray())
            {
                fillUiControl(element);
            }
        }

        /// <summary>
        /// Invoke runs synchronously at Send priority on the control's UI thread, so the caller
        /// waits until the filling strategy has refreshed the control. An element that is not a
        /// Control throws NullReferenceException here.
        /// </summary>
        private static void fillUiControl(IReportEditorInterfaceElement element)
        {
            (element as Control).Dispatcher.Invoke(
                ActionsHelper.FillUseAction, DispatcherPriority.Send, element);
        }

        public static void RefreshElement(IResponsiveUIElement element, long newMasterId)
        {
            // Opens a fresh transaction for this single element, separate from the one used by
            // FillUiBuffers.
            var transaction = new TransactionObject<ServiceContext>(ServiceContext.Open());
            fillUiBuffer(transaction, element, newMasterId);
            fillUiControl(element);
        }

        #endregion Main functions
    }

    #endregion UI Controls helper functions container
}
