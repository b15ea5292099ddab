/*
 * Keeps six filter combo boxes of one filters panel (users, vehicle type, title, make, model,
 * trim) in a fixed chain and applies them to the inventory's vehicle list. Bind must run first: it
 * stores the panel and registers one wrapper per box, keyed by the box's Index. RefreshChain then
 * walks the wrappers in key order on a background task, each narrowing the collection left by the
 * one before, applies the search text and refills the inventory view. The Bind* methods copy the
 * static lookup lists into each box's items on the panel's UI thread, and the Default* methods
 * reset one box.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Ninject.Infrastructure.Language;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Code.Helpers;
using VcrApp.Code.Helpers.FillingHelpers;
using VcrApp.Code.Models;
using VcrApp.Code.Proxies;
using VcrApp.Entities;
using VcrApp.Entities.ServiceEntities;
using VcrApp.UC;
using VcrApp.UC.Panels;
using VcrUtilsLib;
using VcrUtilsLib.Comparers;
using VcrUtilsLib.LogsController;
using Action = System.Action;

namespace VcrApp.Code.Controllers.ContentControllers
{
    public static class FiltersController
    {
        
        /// <summary>
        /// Set only by Bind, and read by every other method here, so calling any of them before
        /// Bind throws NullReferenceException.
        /// </summary>
        static UC_FiltersPanel _filtersPanel;

        public static UserProxy[] UsersProxies { get; set; }
        
        
        public static IEnumerable<LookUpProxy> MotorizedTypes { get; set; }
        
        public static IEnumerable<LookUpProxy> VehicleStates { get; set; }
        
        public static IEnumerable<LookUpProxy> Makes { get; set; }
        
        public static IEnumerable<LookUpProxy> Models { get; set; }
        
        public static IEnumerable<LookUpProxy> Trims { get; set; }

        /// <summary>
        /// True while a chain refresh is running; RefreshChain drops any call that arrives then,
        /// rather than queuing it.
        /// </summary>
        public static bool Locked { get; set; }
        
        public static bool DependenciesAreApplied { get; set; }
        
        /// <summary>
        /// Keyed by each combo box's Index. RefreshChain reads keys 0 to Count-1 in turn, so the
        /// six Index values must be exactly 0..5 or the lookup throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<int, FilterWrapper> FilterWrappers = new Dictionary<int, FilterWrapper>();
        
        public static string FindByText { get; set; }

        public static void Bind(UC_FiltersPanel filtersPanel)
        {
            _filtersPanel = filtersPanel;
            // Clearing first lets Bind be called again for a new panel; Dictionary.Add throws
            // ArgumentException if two boxes share an Index.
            FilterWrappers.Clear();
            FilterWrappers.Add(_filtersPanel.Users.Index, new UserFilterWrapper(_filtersPanel.Users, filtersPanel.Users.Index));
            FilterWrappers.Add(_filtersPanel.VehicleType.Index, new VehicleTypeFilterWrapper(_filtersPanel.VehicleType, _filtersPanel.VehicleType.Index));
            FilterWrappers.Add(_filtersPanel.Title.Index, new TitleFilterWrapper(_filtersPanel.Title, _filtersPanel.Title.Index));
            FilterWrappers.Add(_filtersPanel.Make.Index, new MakeFilterWrapper(_filtersPanel.Make, _filtersPanel.Make.Index));
            FilterWrappers.Add(_filtersPanel.Model.Index, new ModelFilterWrapper(_filtersPanel.Model, _filtersPanel.Model.Index));
            FilterWrappers.Add(_filtersPanel.Trim.Index, new TrimFilterWrapper(_filtersPanel.Trim, _filtersPanel.Trim.Index));
        }

        public static void Refresh()
        {
            // Dispatcher.Invoke runs the delegate on the panel's UI thread and blocks the caller
            // until every box has selected its default.
            _filtersPanel.Dispatcher.Invoke(new Action(() =>
            {
                foreach (var filterComboBox in _filtersPanel.FilterComboBoxes)
                {
                    filterComboBox.SelectDefault();
                }
            }));
        }

        /// <summary>
        /// The lookup lists are replaced with empty arrays rather than null, so the Bind* methods
        /// can enumerate them before any real data is loaded.
        /// </summary>
        public static void PrepareFilters()
        {
            FindByText = String.Empty;
            UsersProxies = ServiceController.SystemModel.GetChilds();
            MotorizedTypes = new LookUpProxy[0];
            VehicleStates = new LookUpProxy[0];
            Makes = new LookUpProxy[0];
            Models = new LookUpProxy[0];
            Trims = new LookUpProxy[0];
        }

        /// <summary>
        /// Index -1 makes the reset condition in the loop true for every k, so every box after the
        /// first is returned to its default.
        /// </summary>
        public static void RefreshChain()
        {
            RefreshChain(-1);
        }

        /// <summary>
        /// Index is the chain position of the filter that changed. For example, with six wrappers
        /// and index 2, k = 0 and 1 reset nothing, k = 2, 3 and 4 reset wrappers 3, 4 and 5, and k
        /// = 5 is last. Boxes before the changed one keep their selections, and each later box is
        /// reset before its own Refresh runs on the next pass.
        /// </summary>
        public static void RefreshChain(int index)
        {
            if (!Locked)
            {
                Locked = true;
                // The inventory stays locked while the task runs; the finally block unlocks it
                // even when a filter throws.
                ContentController.InventoryController.Lock();
                Task.Factory.StartNew(() => 
                {
                    try
                    {
                        
                        // The chain always starts from the full vehicle list shown in the
                        // inventory view, not from the previous filtered result.
                        var visibleCollection = ContentController.InventoryController.InventoryView.VehiclesList.ToEnumerable();
                        // A single service context is opened per chain refresh and shared by all
                        // six wrappers through this transaction object.
                        TransactionObject<ServiceContext> transactionObject = new TransactionObject<ServiceContext>(ServiceContext.Open());
                        for (int k = 0; k < FilterWrappers.Count; k++)
                        {
                            FilterWrapper filterWrapper = FilterWrappers[k];
                            visibleCollection = filterWrapper.Refresh(visibleCollection, transactionObject, index);
                            if (k >= index && k < FilterWrappers.Count - 1)
                            {
                                FilterWrappers[k+1].SelectDefault();
                            }
                        }
                        // This runs on the background task and only after every wrapper has
                        // succeeded, so an exception leaves the view unchanged.
                        ChainRefreshDone(visibleCollection);

                    }
                    catch (Exception e)
                    {
                        // Exceptions are logged and not rethrown, because nothing awaits this task
                        // to observe them.
                        LogsController.Write(typeof(FiltersController), e);
                    }
                    finally
                    {
                        ContentController.InventoryController.Unlock();
                        Locked = false;
                    }
                });
            }
        }

        public static void ChainRefreshDone(IEnumerable<VehicleProxy> visibleCollection)
        {
            // Text search is applied after the combo-box filters; FindByText is empty after
            // PrepareFilters.
            visibleCollection = ContentController.InventoryController.FindBy(visibleCollection, FindByText);
            ContentController.InventoryController.InventoryView.RefillVisible(visibleCollection);
        }
        public static void BindUsers()
        {
                // OrderBy is deferred, so the sort actually runs while the foreach below
                // enumerates it on the UI thread.
                var users = UsersProxies.OrderBy(x => x.username, AlphanumComparator.Instance);
                _filtersPanel.Dispatcher.Invoke(new Action(() =>
                {
                    // ItemsSource must already be an ObservableCollection<UserProxy>; otherwise
                    // the cast yields null and Clear throws NullReferenceException.
                    var usersSource = _filtersPanel.Users.ItemsSource as ObservableCollection<UserProxy>;
                    usersSource.Clear();
                    // The default entry always goes first, ahead of the sorted users, and is
                    // rebuilt on every call.
                    usersSource.Add(UserProxy.Default());
                    foreach (UserProxy etVehicle in users)
                    {
                        usersSource.Add(etVehicle);
                    }
                }));
        }

        public static void DefaultUser()
        {
             _filtersPanel.Dispatcher.Invoke(new Action(() =>
            {
                _filtersPanel.Users.SelectDefault();
            }));
        }
        
        /// <summary>
        /// Same steps as BindUsers for the vehicle-type box, sorted by lookup_name with
        /// DefaultMotorizedTypeProxy placed first.
        /// </summary>
        public static void BindMotorizedTypes()
        {
            var motorizedTypeProxy = MotorizedTypes.OrderBy(x => x.lookup_name, AlphanumComparator.Instance);
            _filtersPanel.Dispatcher.Invoke(new Action(() =>
            {
                var motorizedTypeProxySource = _filtersPanel.VehicleType.ItemsSource as ObservableCollection<LookUpProxy>;
                motorizedTypeProxySource.Clear();
                motorizedTypeProxySource.Add(LookUpProxy.DefaultMotorizedTypeProxy);
                foreach (LookUpProxy x in motorizedTypeProxy)
                {
                    motorizedTypeProxySource.Add(x);
                }
            }));
        }

        public static void DefaultMotorizedType()
        {
             _filtersPanel.Dispatcher.Invoke(new Action(() =>
            {
                _filtersPanel.VehicleType.SelectDefault();
            }));
        }
        
        /// <summary>
        /// Vehicle states fill the box named Title, with DefaultVehicleState placed first.
        /// </summary>
        public static void BindVehicleStates()
        {
            var vehicleStates = VehicleStates.OrderBy(x => x.lookup_name, AlphanumComparator.Instance);
            _filtersPanel.Dispatcher.Invoke(new Action(() =>
            {
                var vehicleStatesSource = _filtersPanel.Title.ItemsSource as ObservableCollection<LookUpProxy>;
                vehicleStatesSource.Clear();
                vehicleStatesSource.Add(LookUpProxy.DefaultVehicleState);
                foreach (LookUpProxy lookUpProxy in vehicleStates)
                {
                    vehicleStatesSource.Add(lookUpProxy);
                }
            }));
        }

        public static void DefaultVehicleState()
        {
             _filtersPanel.Dispatcher.Invoke(new Action(() =>
            {
                _filtersPanel.Title.SelectDefault();
            }));
        }
        
        /// <summary>
        /// Makes, models and trims follow the same pattern, and any exception is passed on to the
        /// caller.
        /// </summary>
        public static void BindMakes()
        {
            try
            {
                var makes = Makes.OrderBy(x => x.lookup_name, AlphanumComparator.Instance);
                _filtersPanel.Dispatcher.Invoke(new Action(() =>
                {
                    var makesSource = _filtersPanel.Make.ItemsSource as ObservableCollection<LookUpProxy>;
                    makesSource.Clear();
                    makesSource.Add(LookUpProxy.DefaultMake);
                    foreach (LookUpProxy lookUpProxy in makes)
                    {
                        makesSource.Add(lookUpProxy);
                    }
                }));
            }
            catch (Exception e)
            {
                
                throw e;
            }
        }
        
        /// <summary>
        /// Like the other Default* methods, this blocks until the UI thread has reset the one box;
        /// it does not start a chain refresh.
        /// </summary>
        public static void DefaultMake()
        {
            _filtersPanel.Dispatcher.Invoke(new Action(() =>
            {
                _filtersPanel.Make.SelectDefault();
            }));
        }
        
        public static void BindModels()
        {
            try
            {
                var models = Models.OrderBy(x => x.lookup_name, AlphanumComparator.Instance);
                _filtersPanel.Dispatcher.Invoke(new Action(() =>
                {
                    var modelsSource = _filtersPanel.Model.ItemsSource as ObservableCollection<LookUpProxy>;
                    modelsSource.Clear();
                    modelsSource.Add(LookUpProxy.DefaultModel);
                    foreach (LookUpProxy lookUpProxy in models)
                    {
                        modelsSource.Add(lookUpProxy);
                    }
                }));
            }
            catch (Exception e)
            {
                
                throw e;
            }
        }
        
        public static void DefaultModel()
        {
            _filtersPanel.Dispatcher.Invoke(new Action(() =>
            {
                _filtersPanel.Model.SelectDefault();
            }));
        }
        
        
        public static void BindTrims()
        {
         
            try
            {
                var trims = Trims.OrderBy(x => x.lookup_name, AlphanumComparator.Instance);
                _filtersPanel.Dispatcher.Invoke(new Action(() =>
                {
                    var trimsSource = _filtersPanel.Trim.ItemsSource as ObservableCollection<LookUpProxy>;
                    trimsSource.Clear();
                    trimsSource.Add(LookUpProxy.DefaultTrim);
                    foreach (LookUpProxy lookUpProxy in trims)
                    {
                        trimsSource.Add(lookUpProxy);
                    }
                }));
            }
            catch (Exception e)
            {
                
                throw e;
            }
        }
        
        public static void DefaultTrim()
        {
            _filtersPanel.Dispatcher.Invoke(new Action(() =>
            {
                _filtersPanel.Trim.SelectDefault();
            }));
        }
       
    }
}
