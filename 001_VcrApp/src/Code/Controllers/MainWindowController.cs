/*
 * Drives the login window from startup until the inventory window opens. Init runs startup
 * maintenance, and Restore fills the form from the last saved login. ClickLogin checks the form
 * and starts a background worker, which logs in offline at once or online after a ping. After a
 * successful login the chain Login, loginDoWork, loginCompleted, Start, PreparingInventory and Go
 * builds the inventory window, reports progress on the main window and then hides it. The static
 * fields below are shared by every step, and each ClickLogin replaces the worker.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using VcrApp.Code.Configs;
using VcrApp.Code.Containers;
using VcrApp.Code.Controllers.ContentControllers;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Code.Controllers.ServiceControllers.LoginsController;
using VcrApp.Code.Controllers.ServiceControllers.LoginsController.Strategies;
using VcrApp.Code.Exceptions;
using VcrApp.Code.Helpers;
using VcrApp.Code.LoadingQueue;
using VcrApp.Code.Models;
using VcrApp.Code.ToolStates;
using VcrApp.Serializers;
using VcrLocalization.Localization;
using VcrUtilsLib;
using VcrUtilsLib.Helpers.IO;
using VcrUtilsLib.LogsController;
using PRIDALOR.PRIDALOR;
using PRIDALOR.PRIDALOR.Session;

namespace VcrApp.Code.Controllers
{
    public static class MainWindowController
    {
        /// <summary>
        /// Current stage of the tool. It is set to JustStartedToolState at first use and again by
        /// LoginError, and Go tells it LoginActionIsDone at the end of a login.
        /// </summary>
        public static AbstractToolState ToolState { get; set; }

        /// <summary>
        /// Form values shared between the UI thread and the worker. Restore fills them from the
        /// saved login, and getWindowValues refreshes them from the controls before each login.
        /// </summary>
        private static string domain = "", pass = "", login = "", localization = "";
        /// <summary>
        /// savePass decides whether Login stores the password. loginResult is true when the login
        /// left a session token other than ApiSession.NullSession.
        /// </summary>
        private static bool savePass = false, loginResult = false;
        /// <summary>
        /// Strategy picked by the worker handler: LocalLoginStrategy offline and LiveLoginStrategy
        /// online. Start later calls StartAction on this same instance.
        /// </summary>
        private static ILoginStrategy strategy;
        /// <summary>
        /// A new worker is created by each ClickLogin, and LoginCancel aborts it only while it is
        /// busy.
        /// </summary>
        private static AbortableBackgroundWorker abortableBackgroundWorker;

        static MainWindowController()
        {
            ToolState = AbstractToolState.JustStartedToolState;
        }
        /// <summary>
        /// Initial actions.
        /// Bakup database. Setting localiztion.
        /// </summary>
        public static void Init()
        {
            // The steps run in this order inside one try block, so an exception in any step is
            // logged and every step after it is skipped.
            try
            {
                BackupsController.CheckBackupsLifetime();
                DataMigrationTool.SystemMigration();
                // Fresh localizations are downloaded only when the module setting allows it.
                // CheckForLocalization runs on the localizations directory in either case.
                if (ModulesConfiguration.LocalizationRefreshingIsOn)
                    LocalizationController.DownloadFreshLocalizations(PathConfigs.LocalizationArchive, "http://localization.vendor.example/vir/localization.rar", PathConfigs.LocalizationsDirectory);
                DatabasesController.CheckSystemDatabase();
                LocalizationController.CheckForLocalization(PathConfigs.LocalizationsDirectory);
            }
            catch (Exception e)
            {
                LogsController.Write(typeof(MainWindowController), e);
            }
        }

        public static void Restore(MainWindow window)
        {
            // RestoreLastLogin fills the static fields through ref, and the form is then filled on
            // the UI thread through Dispatcher.Invoke. If Login stored an empty password because
            // the checkbox was off, the password box comes back empty.
            try
            {
                ServiceController.SystemModel.RestoreLastLogin(ref domain, ref login, ref pass, ref localization);
                window.Dispatcher.Invoke(new Action(() =>
                {
                    window.PrepareStrings();
                    window.domain_textBox.Text = domain;
                    window.login_textBox.Text = login;
                    window.password_textBox.Password = pass;
                    window.LocalizationsComboBox.ItemsSource = LocalizationController.Localizations.Keys;
                    // The saved localization is selected only when it is non-empty and is a known
                    // key; otherwise the default localization name is selected.
                    if (isGoodLocalization(localization))
                        window.LocalizationsComboBox.SelectedItem = localization;
                    else
                        window.LocalizationsComboBox.SelectedItem = LocalizationControllerConfig.DefaultLocalisationName;
                }));
            }
            catch (Exception e)
            {
                LogsController.Write(typeof(MainWindowController), e);
            }
        }

        private static bool isGoodLocalization(string localization)
        {
            return !string.IsNullOrEmpty(localization) &&
                   LocalizationController.Localizations.Keys.Contains(localization);
        }

        public static void LoginCancel()
        {
            // While the worker is busy, the strategy held by OnlineModelAdapter is cancelled
            // before the worker thread is aborted and disposed. The main window is restarted on
            // the UI thread and the pools are cleared even when no worker was running.
            if (abortableBackgroundWorker != null && abortableBackgroundWorker.IsBusy)
            {
                OnlineModelAdapter.strategy.Cancel();
                abortableBackgroundWorker.Abort();
                abortableBackgroundWorker.Dispose();
            }
            WindowsController.MainWindow.Dispatcher.Invoke(new Action(() => WindowsController.MainWindow.Restart()));
            DatabasesController.ClearPools();
        }

        /// <summary>
        /// Preparing form. Set stratedy of backgroundWorker.
        /// </summary>
        public static void ClickLogin(bool offline)
        {
            try
            {
                // Validate throws on an empty field, and the catch below hands that to LoginError,
                // so no worker is started.
                Validate(WindowsController.MainWindow);
                abortableBackgroundWorker = new AbortableBackgroundWorker();
                // The image loading queue is prepared with its start and finish callbacks before
                // any login runs.
                VcrApp.Code.LoadingQueue.LoadingQueue<AwaitableImage>.Instance.PrepareQueueToRun(InventoryController.StartImagesDownloading, InventoryController.QueueLoadingIsFinished);
                // Offline mode is set before the worker starts. Go later reads OfflineMode to
                // choose the log text and to decide whether conflicts are fetched.
                ServiceController.OnlineStatusController.SetOfflineMode(offline);
                if (offline)
                {
                    abortableBackgroundWorker.DoWork += dowork_Offline;
                }
                else
                {
                    // domain is read here on the UI thread because dowork_Online pings it from the
                    // worker before getWindowValues runs.
                    domain = ClearDomain(WindowsController.MainWindow.domain_textBox.Text);
                    abortableBackgroundWorker.DoWork += dowork_Online;
                }
                // The attached handler runs on a worker thread, and ClickLogin returns at once.
                abortableBackgroundWorker.RunWorkerAsync();
            }
            catch (Exception e)
            {
                LoginError(e);
            }
        }

        private static void dowork_Offline(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread and logs in with LocalLoginStrategy over the users
            // controller's API proxy. An abort only writes to the console, and any other exception
            // goes to LoginError.
            try
            {
                strategy = new LocalLoginStrategy(ServiceController.UsersController.ApiProxy);
                Login();
            }
            catch (System.Threading.ThreadAbortException)
            {
                ConsoleHelper.WriteLine("Thread is aborted");
            }
            catch (Exception ex)
            {
                LoginError(ex);
            }
        }
        private static void dowork_Online(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread. It pings the domain with the configured timeout, then
            // PingDone picks the next step. Exceptions are handled as in dowork_Offline.
            try
            {
                BeginPing(domain);
                PingDone();
            }
            catch (System.Threading.ThreadAbortException)
            {
                ConsoleHelper.WriteLine("Thread is aborted");
            }
            catch (Exception ex)
            {
                LoginError(ex);
            }
        }
        private static void LoginError(Exception ex)
        {
            // This is the shared failure path. It logs the exception and puts ToolState back to
            // JustStartedToolState. It shows the localized error title, then ": " and the message,
            // with progress 0, and re-enables the form on the UI thread.
            LogsController.Write(typeof(MainWindowController), ex);
            ToolState = AbstractToolState.JustStartedToolState;
            WindowsController.MainWindow.SetProgress(0, LocalizationController.Translate(LocalizedContentConfig.Title_Error) + ':' + ' ' + ex.Message);
            WindowsController.MainWindow.Dispatcher.Invoke(new Action(() => WindowsController.MainWindow.setEnablement(true)));
        }

        private static string ClearDomain(string domain)
        {
            if (domain.EndsWith("/"))
                domain = domain.Substring(0, domain.Length - 1);
            return domain.Replace("https://", "").Replace("http://", "").Replace("www.", "");
        }

        private static void Validate(MainWindow mainWindow)
        {
            // Checks only for zero length, in the order domain, login, password, and throws a
            // separate exception for the first empty field. Text made of spaces passes.
            if (mainWindow.domain_textBox.Text.Length == 0)
                throw new DomainIsEmptyException();
            if (mainWindow.login_textBox.Text.Length == 0)
                throw new LoginIsEmptyException();
            if (mainWindow.password_textBox.Password.Length == 0)
                throw new PasswordIsEmptyException();
        }

        private static void BeginPing(string domain)
        {
            ServiceController.OnlineStatusController.Start(domain, NetworkingConfig.PingTimeout);
        }
        private static void PingDone()
        {
            // IsOnline is read after the ping. When online, the login goes ahead with
            // LiveLoginStrategy. Otherwise the connection error suggesting offline mode is shown
            // and the form is re-enabled, without changing ToolState.
            if (ServiceController.OnlineStatusController.IsOnline)
            {
                strategy = new LiveLoginStrategy(ServiceController.UsersController.ApiProxy);
                Login();
            }
            else
            {
                WindowsController.MainWindow.Dispatcher.Invoke(new Action(() =>
                {
                    ServiceDialogsController.Message(LocalizationController.Translate(LocalizedContentConfig.Title_ConnectionError), LocalizationController.Translate(LocalizedContentConfig.Message_TryToConnectOffline));
                    WindowsController.MainWindow.setEnablement(true);
                }));
            }
        }

        private static void getWindowValues()
        {
            // Dispatcher.Invoke runs the copy on the UI thread and waits for it, so the worker
            // sees the new values before Login continues. A checkbox with no value counts as not
            // saving the password.
            WindowsController.MainWindow.Dispatcher.Invoke(new Action(() =>
            {
                domain = ClearDomain(WindowsController.MainWindow.domain_textBox.Text);
                login = WindowsController.MainWindow.login_textBox.Text;
                pass = WindowsController.MainWindow.password_textBox.Password;
                localization = WindowsController.MainWindow.LocalizationsComboBox.Text;
                savePass = WindowsController.MainWindow.SaveMyPasswordCheckBox.IsChecked ?? false;
            }));
        }

        private static void Login()
        {
            getWindowValues();
            // The password is saved only when the checkbox is on. Otherwise an empty string is
            // stored, and Restore later puts that back in the password box.
            ServiceController.SystemModel.SaveLastLogin(domain, login, savePass ? pass : string.Empty, localization);

            // A WebException here becomes an exception with the localized connection error text,
            // and other exceptions go back to the worker handler. On .NET Framework a
            // ThreadAbortException is raised again at the end of its empty catch, so an abort
            // still ends the worker.
            try
            {
                WindowsController.MainWindow.SetProgress(5, LocalizationController.Translate(LocalizedContentConfig.Message_LoginProcess));
            }
            catch (System.Threading.ThreadAbortException)
            { }
            catch (System.Net.WebException ex)
            {
                throw new Exception(LocalizationController.Translate(LocalizedContentConfig.Exception_ConnectionError));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // Uses the static fields just refreshed and the strategy set by the worker handler.
            loginDoWork(domain, login, pass, strategy);
        }
        /// <summary>
        /// Execute actual login
        /// </summary>
        private static void loginDoWork(string domain, string login, string pass, ILoginStrategy strategy)
        {
            try
            {
                // Success is judged by the proxy's session token, not by a return value: any token
                // other than ApiSession.NullSession sets loginResult. Exceptions other than an
                // abort reach the worker handler, which calls LoginError.
                ServiceController.UsersController.Login(domain, login, pass, strategy);
                loginResult = ServiceController.UsersController.ApiProxy.SessionToken != ApiSession.NullSession;
                loginCompleted();
            }
            catch (System.Threading.ThreadAbortException)
            {
                ConsoleHelper.WriteLine("Login is cancelled");
            }
            catch (System.Net.WebException ex)
            {
                throw new Exception(LocalizationController.Translate(LocalizedContentConfig.Exception_ConnectionError));
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        private static void loginCompleted()
        {
            // On success, progress goes to 10, and the content controllers and inventory window
            // are created on the UI thread before Start loads the data. On failure, progress
            // returns to 0 with the login error text and the form is re-enabled.
            if (loginResult)
            {
                WindowsController.MainWindow.SetProgress(10, LocalizationController.Translate(LocalizedContentConfig.Message_SuccefullLogin));
                WindowsController.MainWindow.Dispatcher.Invoke(new Action(() =>
                {
                    ContentController.InitControllers();
                    WindowsController.CreateInventoryWindow();
                    WindowsController.InventoryWindow.SetUserInfo();
                }));
                Start();
            }
            else
            {
                WindowsController.MainWindow.SetProgress(0, LocalizationController.Translate(LocalizedContentConfig.Message_LoginError));
                WindowsController.MainWindow.Dispatcher.Invoke(new Action(() => WindowsController.MainWindow.setEnablement(true)));
            }
            // On success this runs after Start has returned, so in both branches it is the last
            // value CanClosing gets.
            WindowsController.MainWindow.CanClosing = true;
        }

        private static void Start()
        {
            try
            {
                var trueDomain = domain.Replace("www.", "");
                strategy.StartAction(trueDomain);
                PreparingInventory();
                Go();
            }
            catch (System.Threading.ThreadAbortException ex)
            {
            }
            catch (Exception ex)
            {
                LogsController.Write(typeof(MainWindowController), ex);
                ServiceDialogsController.Message(LocalizationController.Translate(LocalizedContentConfig.Title_Error), ex.Message);
                WindowsController.MainWindow.Restart();
                WindowsController.MainWindow.SetProgress(0, LocalizationController.Translate(LocalizedContentConfig.Title_Error));
            }
        }

        private static void PreparingInventory()
        {
            // Loads inventory data in a fixed order, reporting progress 91, 95 and 97. Statuses
            // are prepared before the vehicles list is loaded, and filters are built after it.
            InventoryInfoHelper.Init();
            WindowsController.MainWindow.SetProgress(91, LocalizationController.Translate(LocalizedContentConfig.Message_LoadingStatus));
            StatusesConstantsConfig.PrepareStatuses();
            ContentController.InventoryController.LoadVehiclesList();
            WindowsController.MainWindow.SetProgress(95, LocalizationController.Translate(LocalizedContentConfig.Message_PreparingFiltersProcess));
            FiltersController.PrepareFilters();
            WindowsController.MainWindow.SetProgress(97, LocalizationController.Translate(LocalizedContentConfig.DoneString));
        }

        public static void SetLocalization(MainWindow mainWindow, string name)
        {
            // Loads the localization stored under name and refreshes the main window strings. If
            // the inventory window exists, its strings, filters, bindings, statuses, report editor
            // strings and section aliases are rebuilt on its UI thread, between Lock and Unlock of
            // the inventory controller.
            LocalizationController.LoadLocalizationConfig(LocalizationController.Localizations[name]);
            mainWindow.Dispatcher.Invoke(new Action(mainWindow.PrepareStrings));

            if (WindowsController.InventoryWindow != null)
                WindowsController.InventoryWindow.Dispatcher.Invoke(new Action(() =>
                {
                    ContentController.InventoryController.Lock();
                    WindowsController.InventoryWindow.PrepareStrings();
                    FiltersController.PrepareFilters();
                    ContentController.InventoryController.Bind();
                    ContentController.InventoryController.RefreshStatuses();
                    WindowsController.ReportEditor.PrepareStrings();
                    ContentController.InventoryController.Unlock();
                    SectionsNamesConfig.PrepareAliases();
                }));
        }

        private static void Go()
        {
            // online is read once, before the UI work, so the log line and the conflict check use
            // the same value.
            var online = !ServiceController.OnlineStatusController.OfflineMode;
            WindowsController.MainWindow.SetProgress(99, LocalizationController.Translate(LocalizedContentConfig.Message_BindingProcess));
            // On the inventory window's thread, the report editor and bindings are prepared and a
            // default inspector is added if needed. The window is then shown, and a line with the
            // user name and the online or offline mode is logged.
            WindowsController.InventoryWindow.Dispatcher.Invoke(new Action(() =>
            {
                ContentController.ReportsController.PrepareReportEditor();
                ContentController.InventoryController.Bind();

                ServiceController.SettingsSynchronizationController.AddDefaultInspectorIfNeed();

                WindowsController.InventoryWindow.CheckOnline();
                WindowsController.InventoryWindow.Show();
                WindowsController.InventoryWindow.Activate();
                var userName = ServiceController.UsersController.ApiProxy.SessionToken.Name;
                ContentController.InventoryController.ToLog(String.Format("{0} {1} / {2} {3}",
                    LocalizationController.Translate(LocalizedContentConfig.Message_YouAreLogged), userName,
                    online ? LocalizationController.Translate(LocalizedContentConfig.InventoryOnlineStatus) : LocalizationController.Translate(LocalizedContentConfig.InventoryOfflineStatus),
                    LocalizationController.Translate(LocalizedContentConfig.Message_Mode)));
            }));
            // Then, on the main window's thread, the form is re-enabled, ToolState is told the
            // login is done, and the window is hidden with its progress cleared. Conflicts for the
            // current vehicles are requested only when online.
            WindowsController.MainWindow.Dispatcher.Invoke(new Action(() =>
            {
                WindowsController.MainWindow.setEnablement(true);
                WindowsController.MainWindow.CanClosing = false;
                ToolState.LoginActionIsDone();
                WindowsController.MainWindow.Hide();
                WindowsController.MainWindow.SetProgress(0, "");
                WindowsController.MainWindow.ucProgressBarExt.Visibility = System.Windows.Visibility.Hidden;
                if (online)
                {
                    var cc = ContentController.ConflictsResolvingController;
                    cc.GetConflicts(ContentController.InventoryController.InventoryView.VehiclesList.ToArray());
                }
            }));
        }
    }
}
