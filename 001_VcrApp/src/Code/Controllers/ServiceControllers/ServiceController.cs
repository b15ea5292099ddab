/*
 * Holds the service objects used across the application as static properties and builds them all
 * in the static constructor, which runs on first use of any member. CloseAll lets the main window
 * close and shuts the application down through that window's dispatcher.
 */
using System;
using System.Windows;
using Ninject;
using VcrApp.Code.Controllers.ServiceControllers.LoginsController;
using VcrApp.Code.Controllers.ServiceControllers.SynchronizationController;
using VcrApp.Code.Controllers.ServiceControllers.ValidationController;
using VcrApp.Code.Helpers.FillingHelpers;
using VcrApp.Code.LoadingQueue;
using VcrApp.Code.Models;
using VcrApp.Windows;
using VcrUtilsLib.LogsController;

namespace VcrApp.Code.Controllers.ServiceControllers
{
    static class ServiceController
    {
        /// <summary>
        /// Every property has a public setter, so any of these instances can be replaced after the
        /// static constructor has built it.
        /// </summary>
        public static SystemModel SystemModel { get; set; }
        public static ServiceModel ServiceModel { get; set; }
        public static UsersController UsersController { get; set; }
        public static OnlineStatusController OnlineStatusController { get; set; }
        public static LookUpsSynchronizationController LookUpsSynchronizationController { get; set; }
        public static CreateTemplateWindow CreateTemplateWindow { get; set; }
        public static SettingsSynchronizationController SettingsSynchronizationController { get; set; }

        public static App App { get; set; }
        public static ValidationController.ValidationController ValidationController { get; set; }
        
        /// <summary>
        /// App is null when Application.Current is not of type App. Any failure during construction
        /// is logged and rethrown; the runtime wraps it in a TypeInitializationException, and later
        /// uses of the class fail the same way.
        /// </summary>
        static ServiceController()
        {
            try
            {
                App = Application.Current as App;
                OnlineStatusController = new OnlineStatusController();
                LookUpsSynchronizationController = new LookUpsSynchronizationController();
                ServiceModel = new ServiceModel();
                SystemModel = new SystemModel();
                UsersController = new UsersController();
                CreateTemplateWindow=new CreateTemplateWindow();
                ValidationController = new ValidationController.ValidationController();
                SettingsSynchronizationController = new SettingsSynchronizationController();
            }
            catch(Exception ex)
            {
                LogsController.Write(typeof(ServiceController), ex);
                throw;
            }
        }

        /// <summary>
        /// CanClosing is set first; Invoke then runs Shutdown on the main window's UI thread and
        /// waits for it.
        /// </summary>
        public static void CloseAll()
        {
            WindowsController.MainWindow.CanClosing = true;
            WindowsController.MainWindow.Dispatcher.Invoke(new Action(System.Windows.Application.Current.Shutdown));
        }
    }
}
