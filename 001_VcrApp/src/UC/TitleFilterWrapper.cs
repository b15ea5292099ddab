/*
 * Narrows the visible vehicles by the state chosen in its box and builds the make choices from
 * what remains. RefreshInner reads the selection on the UI thread, filters, and stores the named
 * makes in FiltersController.Makes, which FilteredInner binds.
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
    public class TitleFilterWrapper : FilterWrapper
    {
        public TitleFilterWrapper(FilterComboBox comboBox, int index)
            : base(comboBox, index)
        {
        }

        protected override void FilteredInner(FilteredEventArgs filteredEventArgs)
        {
            FiltersController.BindMakes();
        }


        protected override IEnumerable<VehicleProxy> RefreshInner(IEnumerable<VehicleProxy> visibleCollection, TransactionObject<ServiceContext> serviceTransactionObject)
        {
            long vehicleState = 0;
            // Dispatcher.Invoke is synchronous, so vehicleState holds the box's id before the
            // filter below uses it.
            _comboBox.Dispatcher.Invoke(new Action(
                () =>
                {
                    vehicleState = _comboBox.SelectedId;
                })
            );
            // An id below 1 means no state is chosen, and every vehicle is kept. For example, an
            // id of 3 keeps only vehicles whose vehicle_state is 3.
            visibleCollection = (vehicleState < 1) ? visibleCollection : visibleCollection.Where(y => y.vehicle_state == vehicleState);
            var makes = new List<LookUpProxy>();
            // One lookup runs per distinct make id, inside the caller's transaction, as AddRange
            // enumerates the query.
            makes.AddRange(visibleCollection.Select(x => x.make).Distinct().Select(x => new LookUpProxy
            {
                id = x,
                lookup_name = ServiceController.ServiceModel.GetLookUpValueAsPartOfTransaction(serviceTransactionObject.Context, "make", x)
            }));
            FiltersController.Makes = makes;
            return visibleCollection;
        }
    }
}
