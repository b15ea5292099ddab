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
    /// <summary>
    /// Narrows the visible vehicles to the chosen motorized type and builds the state choices
    /// of the title filter from what remains; FilteredInner binds them.
    /// </summary>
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
            var filter = new MotorizedTypeFilter();
            _comboBox.Dispatcher.Invoke(new Action(
                () =>
                {
                    filter.Value = _comboBox.SelectedId;
                })
            );
            visibleCollection = filter.Filter(visibleCollection);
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
