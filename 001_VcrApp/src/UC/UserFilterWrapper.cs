/*
 * Narrows the visible vehicles to the chosen user and builds the motorized type choices from the
 * remainder. Unlike the make and model steps, choices are built even when no user is chosen, from
 * every incoming vehicle. FilteredInner binds them.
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
    public class UserFilterWrapper : FilterWrapper
    {
        public UserFilterWrapper(FilterComboBox comboBox, int index)
            : base(comboBox, index)
        {
        }

        protected override void FilteredInner(FilteredEventArgs filteredEventArgs)
        {
            FiltersController.BindMotorizedTypes();
        }

        protected override IEnumerable<VehicleProxy> RefreshInner(IEnumerable<VehicleProxy> visibleCollection, TransactionObject<ServiceContext> serviceTransactionObject)
        {
            long user = 0;
            // Invoke waits for the UI thread, so user holds the selected id before filtering.
            _comboBox.Dispatcher.Invoke(new Action(
                () =>
                {
                    user = _comboBox.SelectedId;
                })
            );

            // Ids below 1 leave the collection as it came in.
            visibleCollection = (user < 1) ? visibleCollection : visibleCollection.Where(y => y.user == user);
            var motorized_types = new List<LookUpProxy>();


            var motorized = visibleCollection.Select(x => x.motorized_type);
            // Distinct collapses repeated types, so types 2, 2 and 4 give two entries. Each entry
            // is named by a "motorizedType" lookup in the caller's transaction.
            motorized_types.AddRange(motorized.Distinct().Select(x => new LookUpProxy
            {
                id = x,
                lookup_name = ServiceController.ServiceModel.GetLookUpValueAsPartOfTransaction(serviceTransactionObject.Context, "motorizedType", x)
            }));
            FiltersController.MotorizedTypes = motorized_types;
            return visibleCollection;
        }


    }
}
