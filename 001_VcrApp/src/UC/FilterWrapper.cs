/*
 * Base class for one step in a chain of vehicle filters, each backed by a FilterComboBox. Refresh
 * narrows the visible vehicles through the subclass's RefreshInner, then raises Filtered with the
 * result and the caller's index. The constructor subscribes FilteredHandler, so this instance's
 * FilteredInner runs when its own Index is at least that index.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using VcrApp.Code.Controllers;
using VcrApp.Code.Models;
using VcrApp.Entities;
using VcrApp.Entities.ServiceEntities;

namespace VcrApp.UC
{
    public abstract class FilterWrapper
    {
        /// <summary>
        /// Фильтры с индексом меньше индекса фильтрации не обрабатываются
        /// </summary>
        public int Index { get; set; }
        protected FilterComboBox _comboBox;
        /// <summary>
        /// Фильтры с индексом меньше индекса фильтрации не обрабатываются
        /// </summary>
        public void FilteredHandler(object sender, FilteredEventArgs filteredEventArgs)
        {
            // This is the same test as Index >= args.Index. With Index 2, a refresh at index 2 is
            // handled, but one at index 3 is skipped.
            if (Index + 1 > filteredEventArgs.Index)
                FilteredInner(filteredEventArgs);
        }
        protected abstract void FilteredInner(FilteredEventArgs filteredEventArgs);

        protected EventHandler<FilteredEventArgs> Filtered { get; set; }

        public IEnumerable<VehicleProxy> Refresh(IEnumerable<VehicleProxy> visibleCollection, TransactionObject<ServiceContext> serviceTransactionObject, int index)
        {
            var resulVehicles = RefreshInner(visibleCollection, serviceTransactionObject);
            Filtered(this, new FilteredEventArgs {VisibleCollection = resulVehicles, Index = index});
            return resulVehicles;
        }
        protected abstract IEnumerable<VehicleProxy> RefreshInner(IEnumerable<VehicleProxy> visibleCollection, TransactionObject<ServiceContext> serviceTransactionObject);

        protected FilterWrapper(FilterComboBox comboBox, int index)
        {
            Filtered += FilteredHandler;
            _comboBox = comboBox;
            Index = index;
        }

        public void SelectDefault()
        {
            // Invoke runs the selection synchronously on the combo box's UI thread, so a worker
            // thread can call this.
            _comboBox.Dispatcher.Invoke(new Action(() =>
            {
                _comboBox.SelectDefault();
            }));    
        }
    }
}
