/*
 * Narrows the visible vehicles to the motorized type chosen in its box and builds the vehicle
 * state choices from what remains, named by the "condition" lookup (the editor's vehicle_state
 * box). FilteredInner binds them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VcrApp.Code.Controllers.ContentControllers;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Code.Helpers.FillingHelpers;
using VcrApp.Code.Models;
using VcrApp.Entities;
using VcrApp.Entities.ServiceEntities;

namespace VcrApp.UC
{
    public class VehicleTypeFilterWrapper : FilterWrapper
    {
        public VehicleTypeFilterWrapper(FilterComboBox comboBox, int index)
            : base(comboBox, index)
        {
        }

        protected override void FilteredInner(FilteredEventArgs filteredEventArgs)
        {
            FiltersController.BindVehicleStates();
        }

        protected override IEnumerable<VehicleProxy> RefreshInner(IEnumerable<VehicleProxy> visibleCollection, TransactionObject<ServiceContext> serviceTransactionObject)
        {
            long motorizedType = 0;
            _comboBox.Dispatcher.Invoke(new Action(
                () =>
                {
                    motorizedType = _comboBox.SelectedId;
                })
            );
            visibleCollection = (motorizedType < 1) ? visibleCollection : visibleCollection.Where(y => y.motorized_type == motorizedType);
            var vehicleStates = new List<LookUpProxy>();
            vehicleStates.AddRange(visibleCollection.Select(x => x.vehicle_state).Distinct().Select(x => new LookUpProxy
            {
                id = x,
                lookup_name = ServiceController.ServiceModel.GetLookUpValueAsPartOfTransaction(serviceTransactionObject.Context, "condition", x)
            }));
            FiltersController.VehicleStates = vehicleStates;
            return visibleCollection;
        }
    }
}
