/*
 * Narrows the visible vehicles to the chosen model and builds the trim choices for it. If no model
 * is chosen, the trim list is set empty and bound immediately, and the incoming vehicles are
 * returned untouched. Otherwise the named trims go to FiltersController.Trims, and FilteredInner
 * binds them.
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
    public class ModelFilterWrapper : FilterWrapper
    {
        public ModelFilterWrapper(FilterComboBox comboBox, int index) : base(comboBox, index)
        {
        }

        protected override void FilteredInner(FilteredEventArgs filteredEventArgs)
        {
            FiltersController.BindTrims();
        }

        protected override IEnumerable<VehicleProxy> RefreshInner(IEnumerable<VehicleProxy> visibleCollection, TransactionObject<ServiceContext> serviceTransactionObject)
        {
            long model = 0;
            // Invoke blocks until the UI thread has read the selection, so model is ready for the
            // test below.
            _comboBox.Dispatcher.Invoke(new Action(
                () =>
                {
                    model = _comboBox.SelectedId;
                })
            );
            var trims = new List<LookUpProxy>();
            // Ids below 1 mean no model is chosen. An empty trim list is bound so that no stale
            // trims remain selectable.
            if (model < 1)
            {
                FiltersController.Trims = trims;
                FiltersController.BindTrims();
                return visibleCollection;
            }

            var visibleResult = visibleCollection.Where(y => y.model == model);
            // Each distinct trim id gets a name from a "trim" lookup in the caller's transaction.
            // For example, three vehicles with trims 5, 5 and 8 give two entries.
            trims.AddRange(visibleResult.Select(x => x.trim).Distinct().Select(x => new LookUpProxy
            {
                id = x,
                lookup_name = ServiceController.ServiceModel.GetLookUpValueAsPartOfTransaction(serviceTransactionObject.Context, "trim", x)
            }));
            FiltersController.Trims = trims;
            // This is a deferred query that is re-evaluated whenever it is enumerated.
            return visibleResult;
        }
    }
}
