/*
 * Makes the application single-instance and runs its startup behind a splash screen. A named mutex
 * tells the first process from later ones. A later process posts a registered window message and
 * shuts down, and the hook in Window_SourceInitialized brings the running window forward when that
 * message arrives. The first process builds the main window, then runs logging, argument parsing,
 * update checking and main-window initialisation on a background task while the splash is shown
 * modally. When that task ends it raises IsLoaded, which restores and shows the main window and
 * closes the splash. Unhandled UI-thread exceptions are logged, shown to the user and end the
 * application.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Navigation;
using System.Windows.Threading;
using ServiceStack;
using VcrApp.Code.Auto_Update;
using VcrApp.Code.Configs;
using VcrApp.Code.Controllers;
using VcrApp.Windows.ServiceWindows;
using VcrLocalization.Localization;
using VcrResources;
using VcrUtilsLib.Helpers.Device;
using VcrUtilsLib.Helpers.IO;

namespace VcrApp
{
    public partial class App : Application
    {
        /// <summary>
        /// RegisterWindowMessage returns the same id to every process that registers the same
        /// string, so the first instance and a later one agree on this value.
        /// </summary>
        public static readonly int WM_SHOWFIRSTINSTANCE =
            WinApiHelper.RegisterWindowMessage( "WM_SHOWFIRSTINSTANCE|{0}", DeveloperConfig.InstanceName );

        public SplashWindow splash;

        /// <summary>
        /// Held in a field for the life of the process, so the named mutex exists as long as the
        /// first instance runs.
        /// </summary>
        private Mutex mutex;

        /// <summary>
        /// Raised once by the startup task when its work is finished; the constructor attaches the
        /// handler that swaps the splash for the main window.
        /// </summary>
        public EventHandler IsLoaded { get; set; }

        public App()
        {
            Startup += OnStartup;
            LoadCompleted += OnLoadCompleted;

            // The startup task raises this on a worker thread, so the window work is marshalled to
            // the UI dispatcher.
            IsLoaded += ( sender, args ) =>
                Dispatcher.Invoke( new Action( () =>
                {
                    MainWindowController.Restore( WindowsController.MainWindow );
                    splash.Close();
                    WindowsController.MainWindow.Show();
                } ) );

            Dispatcher.UnhandledException += OnDispatcherUnhandledException;
        }

        private void OnLoadCompleted( object sender, NavigationEventArgs navigationEventArgs )
        {
        }

        private void OnStartup( object sender, StartupEventArgs startupEventArgs )
        {
            var isFirstInstance = instance_checking();

            // Another process already owns the mutex: the running instance is asked to come
            // forward and this one exits before creating any windows.
            if( !isFirstInstance )
            {
                ShowFirstInstance();
                Shutdown();
                return;
            }

            ServiceDialogsController.Init( Dispatcher );

            splash = new SplashWindow();

            // The main window is created here but shown only later by the IsLoaded handler, after
            // the background initialisation has run.
            WindowsController.CreateMainWindow();

            // Runs off the UI thread so the splash stays responsive; steps that touch WPF objects
            // go through Dispatcher.Invoke.
            Task.Factory.StartNew( () =>
            {
                try
                {
                    VcrUtilsLib.LogsController.LogsController.Init( PathConfigs.LogsDirectory );
                    // Argument flags are parsed before the update check and main-window
                    // initialisation below, so they are already set when those steps run.
                    checkArgs( startupEventArgs );
                    Dispatcher.Invoke( new Action( tabletDeactivation ) );
                    AutoUpdateMain.CheckForUpdate();
                    MainWindowController.Init();
                }
                catch( Exception ex )
                {
                    // A failure here is only written to the console; the remaining steps in this
                    // block are skipped, but IsLoaded is still raised below, so the splash still
                    // closes.
                    Console.WriteLine( ex.Message );
                }

                try
                {
                    var startupMarker = new[] { "startup" };
                    var json = startupMarker.ToJson();
                    Console.WriteLine( json );
                }
                catch( Exception ex )
                {
                    VcrUtilsLib.LogsController.LogsController.Write( GetType(), ex );
                }

                // The constructor always attaches a handler, so this is non-null unless IsLoaded
                // is reassigned.
                if( IsLoaded != null )
                {
                    IsLoaded( this, new EventArgs() );
                }
            } );

            // ShowDialog blocks OnStartup but keeps pumping dispatcher messages, which lets the
            // Dispatcher.Invoke calls from the background task run and lets the IsLoaded handler
            // close the splash.
            splash.ShowDialog();
        }

        private void checkArgs( StartupEventArgs startupEventArgs )
        {
            // Called from the background task, so the console window is created on the UI thread
            // through the dispatcher.
            if( startupEventArgs.Args.Contains( DeveloperConfig.DevWindowActivationArgument ) )
            {
                Dispatcher.Invoke( new Action( () =>
                {
                    var devConsole = new DevConsoleWindow();
                    ConsoleHelper.Strategy = new DevConsoleWindowedConsoleHelperStrategy( devConsole.OutpuTextBox );
                    devConsole.Show();
                } ) );
            }

            // Each developer argument toggles one module flag independently; arguments that are
            // absent leave the flags at their defaults.
            if( startupEventArgs.Args.Contains( DeveloperConfig.LocalizationRefreshingDesactivationArgument ) )
            {
                ModulesConfiguration.LocalizationRefreshingIsOn = false;
            }

            if( startupEventArgs.Args.Contains( DeveloperConfig.UpdateDesactivationArgument ) )
            {
                ModulesConfiguration.UpdatingModuleIsOn = false;
            }

            if( startupEventArgs.Args.Contains( DeveloperConfig.SaveRequestsAndResponsesArgument ) )
            {
                ModulesConfiguration.SaveRequestsResponses = true;
            }

            if( startupEventArgs.Args.Contains( DeveloperConfig.SaveTimingsArgument ) )
            {
                ModulesConfiguration.SaveTimings = true;
            }
        }

        private void tabletDeactivation()
        {
            try
            {
                TouchHelper.DisableWPFTabletSupport();
                ConsoleHelper.WriteLine( "WPF TABLET SUPPORT IS DISABLED" );
            }
            catch( Exception ex )
            {
                ConsoleHelper.WriteLine( ex.Message );
                ConsoleHelper.WriteLine( "WPF TABLET SUPPORT IS NOT DISABLED" );
            }
        }

        /// <summary>
        /// Logs the message and the full exception, shows a localised error dialog and requests
        /// shutdown; setting Handled stops WPF's default crash handling.
        /// </summary>
        private void OnDispatcherUnhandledException( object sender, DispatcherUnhandledExceptionEventArgs e )
        {
            var message = string.Format( "An unknown error occurred: {0}", e.Exception.Message );

            VcrUtilsLib.LogsController.LogsController.Write( GetType(), message );
            VcrUtilsLib.LogsController.LogsController.Write( GetType(), e.Exception );

            ServiceDialogsController.Init( Dispatcher );
            ServiceDialogsController.Message( LocalizationController.Translate( LocalizedContentConfig.Title_Error ), message );

            Shutdown();

            e.Handled = true;
        }

        private bool instance_checking()
        {
            bool createdNew;
            var mutexName = string.Format( "Local\\{0}", DeveloperConfig.InstanceName );

            // initiallyOwned is true, so the first process also owns the mutex; createdNew is
            // false when another process in the same session already created it under the "Local\"
            // name.
            mutex = new Mutex( true, mutexName, out createdNew );
            GC.KeepAlive( mutex );

            return createdNew;
        }

        public static void ShowFirstInstance()
        {
            // 0xffff is the Win32 broadcast window handle, so the message goes to every top-level
            // window, and only windows hooked by Window_SourceInitialized react to it.
            WinApiHelper.PostMessage( new IntPtr( 0xffff ), WM_SHOWFIRSTINSTANCE, IntPtr.Zero, IntPtr.Zero );
        }

        public static void Window_SourceInitialized( object sender, EventArgs e )
        {
            var window = (Window)sender;

            // Attach this to a window's SourceInitialized event; the hook needs the window handle,
            // which exists only from that point on.
            HwndSource.FromHwnd( new WindowInteropHelper( window ).Handle ).AddHook(
                ( IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled ) =>
                {
                    // Only a visible window is brought forward; a minimised one is restored to
                    // Normal before activation.
                    if( msg == WM_SHOWFIRSTINSTANCE && window.IsVisible )
                    {
                        if( window.WindowState == WindowState.Minimized )
                        {
                            window.WindowState = WindowState.Normal;
                        }

                        window.Show();
                        window.Activate();
                    }

                    // handled is left false, so the message still passes on to the window's normal
                    // processing.
                    return IntPtr.Zero;
                } );
        }
    }
}
