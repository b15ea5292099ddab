/*
 * Runs the life of the vehicle inspection report shown in the report editor window: opening a new,
 * stored or given report, saving it, and hiding or closing the editor. Each open path first
 * collapses any report already open and stores the new one in _currentReport. It then hands the
 * report to a background task that binds it to the editor's controls and fills their values.
 * Saving validates first, copies new images through the shared command queue, writes the report
 * through the cached reportable controls, refreshes the inventory list, and starts a background
 * update when online. PrepareReportEditor must run before saving, since it fills the static
 * control array that Save reads.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using VcrApp.Code.Commands;
using VcrApp.Code.Helpers;
using VcrApp.Code.Helpers.FillingHelpers;
using VcrApp.Code.LoadingQueue;
using VcrApp.Code.Models;
using VcrApp.Entities;
using VcrApp.Entities.ReportEntities;
using VcrApp.UC.Primitives;
using VcrApp.Windows;
using VcrLocalization.Localization;
using VcrUtilsLib.Helpers.IO;
using VcrUtilsLib.Helpers.MVVC;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrUtilsLib.LogsController;
using VcrApp.Entities.ServiceEntities;
using VcrApp.UC;

namespace VcrApp.Code.Controllers
{
    public class ReportsController : DependencyObject
    {
        /// <summary>
        /// Every IReportableUserControl found among the editor's logical children, captured by
        /// PrepareReportEditor. It is static, so all instances share it, and each prepare replaces
        /// it; Save passes it to ReportSavingHelper.
        /// </summary>
        private static IReportableUserControl[] reportableUserControls;
        /// <summary>
        /// Dependency property with a default of false, so the editor can bind to whether the VIN
        /// may be edited: NewReport without a vehicle id sets it true, and every other open path
        /// sets it false.
        /// </summary>
        public static readonly DependencyProperty VinMutabilityProperty=
            DependencyProperty.Register("VinMutability", typeof(bool), 
            typeof(ReportsController), new PropertyMetadata(false));

        public bool VinMutability
        {
            get { return (bool) GetValue(VinMutabilityProperty); }
            set { SetValue(VinMutabilityProperty, value); }
        }

        /// <summary>
        /// Set by the open methods and cleared by Collapse and Close; Save, upload and SaveReport
        /// read it and need it to be non-null.
        /// </summary>
        private VehicleInspectionReport _currentReport;

        public VehicleInspectionReport CurrentReport
        {
            get { return _currentReport; }
        }

        public bool Finished { get; set; }
        public InterfaceToReportBinder Binder { get; set; }

        /// <summary>
        /// ShowReportEditor clears it each time a report is shown; within this class only SetDirty
        /// sets it to true.
        /// </summary>
        public bool IsDirty { get; set; }

        public EventHandler ReportClosing { get; set; }

        /// <summary>
        /// Releases the image loading queue's locks before notifying subscribers, so ReportClosing
        /// handlers run after the release.
        /// </summary>
        public void OnReportClosing()
        {
            LoadingQueue<AwaitableImage>.Instance.ReleaseLocks();
            if (ReportClosing != null)
                ReportClosing(this, new EventArgs());
        }

        public void SetDirty()
        {
            IsDirty = true;
        }

        /// <summary>
        /// Marks the controller finished, closes the editor window and drops the report; any
        /// exception is logged and swallowed, so the caller cannot tell whether the window closed.
        /// </summary>
        public void Close()
        {
            try
            {
                Finished = true;
                WindowsController.ReportEditor.Close();
                _currentReport = null;

            }
            catch (Exception ex)
            {
                LogsController.Write(GetType(), ex);
            }
        }

        internal ReportsController()
        {
            
        }

        /// <summary>
        /// Reuses the existing binder, clearing its earlier bindings, or creates one on the first
        /// call, then builds a new editor window. The VIN decoding binding and the control scan
        /// both target that new window, so they must follow CreateReportEditor.
        /// </summary>
        public void PrepareReportEditor()
        {
            if (Binder == null)
                Binder = new InterfaceToReportBinder();
            else
                Binder.Clear();
            
            WindowsController.CreateReportEditor();

            Binder.BindVinDecodingDictionary(WindowsController.ReportEditor);
            reportableUserControls = ChildsHelper.GetLogicalChildCollection<IReportableUserControl>(WindowsController.ReportEditor).ToArray();
        }

        /// <summary>
        /// Opens a fresh report for the given vehicle. On any failure the editor is closed, the
        /// error is logged, and an InvalidOperationException is raised whose message is the
        /// translated text with the vehicle id appended, so id 42 gives a message ending in 42.
        /// </summary>
        public void NewReport(long vehicle_id)
        {
            try
            {
                if (CurrentReport != null)
                {
                    Collapse();
                }

                //заполняем поля и показываем окно
                _currentReport = ContentController.MainModel.NewReport(vehicle_id);

                VinMutability = false;

                ShowReportEditor(_currentReport);
            }
            catch (Exception ex)
            {
                WindowsController.ReportEditor.Close();

                LogsController.Write(GetType(), ex);
                throw new InvalidOperationException(LocalizationController.Translate(LocalizedContentConfig.Exception_CantCreateReportForVehicle) + vehicle_id);
            }
        }

        /// <summary>
        /// Opens a fresh report with no vehicle, so the VIN is made editable, and this flag is set
        /// before the model call. Failures close the editor, are logged, and are rethrown as
        /// InvalidOperationException without an id.
        /// </summary>
        public void NewReport()
        {
            try
            {
                if (CurrentReport != null)
                {
                    Collapse();
                }

                VinMutability = true;
                _currentReport = ContentController.MainModel.NewReport();

                ShowReportEditor(_currentReport);
            }
            catch (Exception ex)
            {
                WindowsController.ReportEditor.Close();

                LogsController.Write(GetType(), ex);
                throw new InvalidOperationException(LocalizationController.Translate(LocalizedContentConfig.Exception_CantCreateReport));
            }
        }

        /// <summary>
        /// Loads a stored report by id. Unlike the NewReport overloads, failures are not rethrown:
        /// the user sees an error dialog naming the id and the exception message, and the inventory
        /// controller is unlocked.
        /// </summary>
        public void LoadReport(string id)
        {
            try
            {
                if (CurrentReport != null)
                {
                    Collapse();
                }
                VinMutability = false;

                //получаем данные из модели
                _currentReport = ContentController.MainModel.LoadReport(id);

                ShowReportEditor(_currentReport);
            }
            catch (Exception ex)
            {
                WindowsController.ReportEditor.Close();

                LogsController.Write(GetType(), ex);
                ServiceDialogsController.Message(LocalizationController.Translate(LocalizedContentConfig.Title_Error),
                                                 LocalizationController.Translate(LocalizedContentConfig.Message_ReportNumber)+id+
                                                 LocalizationController.Translate(LocalizedContentConfig.Exception_ReportAreBroken)+": "+ex.Message);
                
                ContentController.InventoryController.Unlock();
            }
        }
        /// <summary>
        /// Shows a report object that already exists, with no model call; there is no try block, so
        /// an exception from Collapse or ShowReportEditor reaches the caller.
        /// </summary>
        public void LoadReport(VehicleInspectionReport report)
        {
            if (CurrentReport != null)
            {
                Collapse();
            }

            VinMutability = false;

            _currentReport = report;

            ShowReportEditor(_currentReport);
        }

        /// <summary>
        /// Resets the dirty flag and returns at once. Binding and filling run on a thread-pool
        /// task, so the editor is filled after this call returns, and exceptions from that work
        /// never reach the open methods' catch blocks.
        /// </summary>
        private void ShowReportEditor(VehicleInspectionReport report)
        {
            ConsoleHelper.WriteLine("SHOW REPORT EDITOR");
            IsDirty = false;
            Task.Factory.StartNew(()=>ShowReportTask(report));
        }

        /// <summary>
        /// Runs bind, buffer fill, value preparation and SetReport in that sequence; PrepareValues
        /// reads the binder that Bind has just filled. It uses the binder of
        /// ContentController.ReportsController, not necessarily this instance's, and passes a
        /// transaction over a newly opened ServiceContext.
        /// </summary>
        private void ShowReportTask(VehicleInspectionReport report)
        {
            ConsoleHelper.WriteLine("SHOW REPORT EDITOR TASK");
            ConsoleHelper.WriteLine("BIND");
            ContentController.ReportsController.Binder.Bind(WindowsController.ReportEditor, report);

            ConsoleHelper.WriteLine("FILL BUFFERS");
            UiFillingHelper.FillUiBuffers();
            var transactionObject = new TransactionObject<ServiceContext>(ServiceContext.Open());
            
            ConsoleHelper.WriteLine("PREPARE VALUES");
            UiValuesSettingHelper.PrepareValues(transactionObject, ContentController.ReportsController.Binder);
            
            ConsoleHelper.WriteLine("SET REPORT");
            WindowsController.ReportEditor.SetReport(report);
        }

        /// <summary>
        /// Clears the report first, then raises closing, which releases image locks. Hide goes
        /// through the editor's dispatcher with Invoke, which blocks until the UI thread has run
        /// it, and then the inventory window is activated.
        /// </summary>
        public void Collapse()
        {
            _currentReport = null;

            OnReportClosing();

            WindowsController.ReportEditor.Dispatcher.Invoke(new Action(WindowsController.ReportEditor.Hide));
            UiController.ActivateInventoryWindow();
        }

        /// <summary>
        /// Returns true only when validation passes and saving, reloading, collapsing and starting
        /// the commit all finish without exception. The validator panel is hidden first. When
        /// validation fails, the tab holding the first failing validator is selected and the panel
        /// is shown with a height cap of 300, listing all errors.
        /// </summary>
        public bool SaveReport()
        {
            var editor = WindowsController.ReportEditor;

            editor.ValidatorStackPanel.Visibility = System.Windows.Visibility.Collapsed;
            editor.ValidatorStackPanel.MaxHeight = 0;

            if (ServiceController.ValidationController.Valid())
            {
                // Runs outside the try block, so an exception from the image copy commands reaches
                // the caller instead of producing false.
                upload();
                try
                {
                    Save();
                    // Reloads the saved report through the model by its id; this must come before
                    // Collapse, which sets CurrentReport to null.
                    ContentController.MainModel.LoadReport(CurrentReport.Id);
                    Collapse();
                    var needUpdate = !ServiceController.OnlineStatusController.OfflineMode;
                    if (needUpdate)
                    {
                        TryCommit();
                    }
                }
                catch (Exception ex)
                {
                    LogsController.Write(GetType(), ex);
                    return false;
                }
            }
            else
            {
                var firstValidator = ServiceController.ValidationController.FirstValidator;
                editor.MainTabControl.SelectedItem = firstValidator.TabItem;

                editor.ValidatorStackPanel.Visibility = System.Windows.Visibility.Visible;
                editor.ValidatorStackPanel.MaxHeight = 300;
                editor.ValidatorErrorBox.ItemsSource = ServiceController.ValidationController.Errors;
                return false;
            }
            return true;
        }

        /// <summary>
        /// For each gallery image whose Source ImagesHelper.IsExist rejects, assigns a random
        /// destination name built from the vehicle id and queues a copy command owned by this
        /// controller. ExecuteByOwner then runs only the commands this controller owns, leaving
        /// others in the shared queue.
        /// </summary>
        private void upload()
        {
            var editor = WindowsController.ReportEditor;
            var imageUploader = editor.ImageGallery.ImageUploader;
            var components = imageUploader.ResponsiveImagesContainer.Images;
            for (var i = 0; i < components.Count; i++)
            {
                var currentItem=components[i];
                if (!ImagesHelper.IsExist(currentItem.Source))
                {
                    currentItem.Destination = ImagesHelper.CreateRandomName(CurrentReport.Vehicle.vehicle_id);
                    CommandsExecutor.Instance.Add(new CreateFileCopyForItemCommand(currentItem,this));
                }
            }

            CommandsExecutor.Instance.ExecuteByOwner(this);
        }

        /// <summary>
        /// Writes the report through the cached reportable controls, then updates the inventory
        /// list. If the vehicle is absent from VehiclesList, one proxy is added to both
        /// VehiclesList and VisibleList. Failures write a translated saving-failed entry to the
        /// inventory log and rethrow. Whether or not it fails, the finally block reassigns the
        /// proxy and refreshes the sorting and the accept button. CurrentReport must be set, as
        /// every step reads it.
        /// </summary>
        public void Save()
        {
            try
            {
                ReportSavingHelper.SaveReport(reportableUserControls, CurrentReport);

                // Перезагружаем машину в списке
                var vehicle_id = CurrentReport.Vehicle.vehicle_id;
                var tmpVehicle = CurrentReport.Vehicle;
                var vehicleProxy = VehicleProxy.GetProxy(tmpVehicle);
                // Runs Reassign on the inventory window's UI thread through Invoke, blocking until
                // it completes.
                WindowsController.InventoryWindow.Dispatcher.Invoke(new Action(() => ContentController.InventoryController.Reassign(vehicleProxy)));
                if (ContentController.InventoryController.InventoryView.VehiclesList.Count(x => x.vehicle_id == CurrentReport.Vehicle.vehicle_id) == 0)
                {
                    var proxy = VehicleProxy.GetProxy(CurrentReport.Vehicle);
                    ContentController.InventoryController.InventoryView.VehiclesList.Add(proxy);
                    ContentController.InventoryController.InventoryView.VisibleList.Add(proxy);
                }

                // Queued commands run only after the inventory list has been updated.
                ExecuteAll();

                ContentController.InventoryController.ToLog(string.Format("{0} of {1} {2}", LocalizationController.Translate(LocalizedContentConfig.Message_ReportNumber), CurrentReport.Vehicle.Title, LocalizationController.Translate(LocalizedContentConfig.Message_AreSavedLocally)));
            }
            catch (Exception exc)
            {
                LogsController.Write(GetType(), exc);
                ContentController.InventoryController.ToLog(string.Format("{0} {1} {2}", LocalizationController.Translate(LocalizedContentConfig.Message_ReportNumber), CurrentReport.Vehicle.Title, LocalizationController.Translate(LocalizedContentConfig.Message_SavingFailed)));
                throw;
            }
            finally
            {
                WindowsController.InventoryWindow.Dispatcher.Invoke(new Action(() => ContentController.InventoryController.Reassign(VehicleProxy.GetProxy(CurrentReport.Vehicle))));
                ContentController.InventoryController.RefreshDisplayedList(Configs.InventoryControllerConfig.SortingProperty);
                ContentController.InventoryController.RefreshAcceptButtonEnablement();
            }
        }

        /// <summary>
        /// Drops every queued command owned by the main model before running the rest, so those
        /// commands are discarded rather than executed.
        /// </summary>
        public void ExecuteAll()
        {
            CommandsExecutor.Instance.RemoveAllByOwner(ContentController.MainModel);
            CommandsExecutor.Instance.ExecuteAll();
        }

        /// <summary>
        /// Shows a progress window while the conflict update runs on a thread-pool task. If the
        /// update fails, the task logs it, shows the message, writes it to the inventory log and
        /// marks the online adapter corrupt, and nothing is rethrown. A failure to show the window
        /// is only logged.
        /// </summary>
        private void TryCommit()
        {
            var window = new ReportsUpdatingProcessWindow();
            OnlineModelAdapter.SetEvents(window);
            Task.Factory.StartNew(() =>
            {
                try
                {
                    ContentController.ConflictsResolvingController.Update();
                }
                catch (Exception exc)
                {
                    LogsController.Write(GetType(), exc);
                    ServiceDialogsController.Message(LocalizationController.Translate(LocalizedContentConfig.Title_Error), exc.Message);

                    ContentController.InventoryController.ToLog(exc.Message);
                    OnlineModelAdapter.Corrupt();
                }
            });
            try
            {
                window.Owner = WindowsController.ReportEditor;
                window.Show();
            }
            catch (Exception ex)
            {
                LogsController.Write(GetType(), ex);
            }
        }
    }
}
