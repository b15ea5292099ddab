/*
 * Narrows the visible vehicles to the chosen make and builds the model choices for that make. With
 * no make chosen, the model list is emptied and bound at once, and the vehicles pass through
 * unchanged. Otherwise the named models are stored in FiltersController.Models, and FilteredInner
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
    public class MakeFilterWrapper : FilterWrapper
    {
        public MakeFilterWrapper(FilterComboBox comboBox, int index) : base(comboBox, index)
        {
        }

        protected override void FilteredInner(FilteredEventArgs filteredEventArgs)
        {
            FiltersController.BindModels();
        }

        protected override IEnumerable<VehicleProxy> RefreshInner(IEnumerable<VehicleProxy> visibleCollection, TransactionObject<ServiceContext> serviceTransactionObject)
        {
            long make = 0;
            // This is a synchronous read on the UI thread, so make is set before it is tested.
            _comboBox.Dispatcher.Invoke(new Action(
                () =>
                {
                    make = _comboBox.SelectedId;
                })
            );
            var result = new List<LookUpProxy>();
            // Clearing Models here keeps choices built for an earlier make from staying in the
            // model box.
            if (make < 1)
            {
                FiltersController.Models = result;
                FiltersController.BindModels();
                return visibleCollection;
            }
            var visibleResult = visibleCollection.Where(y => y.make == make);
            // Each distinct model id among the matching vehicles gets its name from a "model"
            // lookup in the caller's transaction.
            result.AddRange(visibleResult.Select(x => x.model).Distinct().Select(x => new LookUpProxy
            {
                id = x,
                lookup_name = ServiceController.ServiceModel.GetLookUpValueAsPartOfTransaction(serviceTransactionObject.Context, "model", x)
            }));
            FiltersController.Models = result;
            // Returned as a deferred query, so the make filter runs again each time the caller
            // enumerates it.
            return visibleResult;
        }
    }
}
