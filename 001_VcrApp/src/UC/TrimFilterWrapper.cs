/*
 * The last link of the chain: it narrows the visible vehicles to the chosen trim and fills no
 * further choices, so FilteredInner has nothing to bind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using VcrApp.Code.Controllers.ContentControllers;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Code.Helpers.FillingHelpers;
using VcrApp.Code.Models;
using VcrApp.Entities;
using VcrApp.Entities.ServiceEntities;

namespace VcrApp.UC
{
    public class TrimFilterWrapper : FilterWrapper
    {
        public TrimFilterWrapper(FilterComboBox comboBox, int index) : base(comboBox, index)
        {
        }

        protected override void FilteredInner(FilteredEventArgs filteredEventArgs)
        {
        }


        protected override IEnumerable<VehicleProxy> RefreshInner(IEnumerable<VehicleProxy> visibleCollection, TransactionObject<ServiceContext> serviceTransactionObject)
        {
            long trim = 0;
            // Read on the UI thread. Invoke returns only after trim is set.
            _comboBox.Dispatcher.Invoke(new Action(
                () =>
                {
                    trim = _comboBox.SelectedId;
                })
            );
            // An id below 1 means no trim is chosen, so the incoming vehicles pass through
            // unfiltered.
            if (trim < 1)
            {
                return visibleCollection;
            }

            // For example, trim 8 keeps only vehicles whose trim is 8.
            var visibleResult = visibleCollection.Where(y => y.trim == trim);
            return visibleResult;
        }
    }
}
