/*
 * A state machine for the tool's login flow. MainWindowController.ToolState holds one of four
 * shared state objects, and callers invoke Login, Cancel, Close or LoginActionIsDone on whichever
 * state is current. Each state decides what the call does and which state comes next. Starting a
 * login from the fresh or logged-in state moves to a login-in-progress state, and finishing it
 * moves to LoggedToolState. Cancelling a login returns to JustStartedToolState. The states hold no
 * data, so the single shared instances serve every transition.
 */
using System;
using System.Windows;
using VcrApp.Code.Controllers;

namespace VcrApp.Code.ToolStates
{
    public abstract class AbstractToolState
    {
        /// <summary>
        /// These are single shared instances; transitions assign them instead of creating new state
        /// objects.
        /// </summary>
        public static JustStartedToolState JustStartedToolState = new JustStartedToolState();
        public static LoggingStartedToolState LoggingStartedToolState = new LoggingStartedToolState();
        public static LoggedToolState LoggedToolState = new LoggedToolState();

        public static ReloggingStartedToolState ReloggingStartedToolState = new ReloggingStartedToolState();

        public abstract void Cancel();
        public abstract void Login();
        public abstract void Close();
        public abstract void LoginActionIsDone();
    }

    public class JustStartedToolState : AbstractToolState
    {
        public override void Close()
        {
            Application.Current.Shutdown();
        }

        public override void LoginActionIsDone()
        {
        }

        public override void Login()
        {
            MainWindowController.ToolState = LoggingStartedToolState;
        }

        public override void Cancel()
        {
            // Shutdown runs through the dispatcher, so Cancel can be called from a thread other
            // than the UI thread.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                Application.Current.Shutdown();
            }));
        }
    }

    public class LoggedToolState : AbstractToolState
    {
        public override void Close()
        {
            // After login, Close only hides the main window and keeps the logged state, so the
            // application keeps running.
            WindowsController.MainWindow.Hide();
            MainWindowController.ToolState = this;
        }


        public override void Login()
        {
            // The inventory window is hidden while the user logs in again.
            WindowsController.InventoryWindow.Visibility = Visibility.Hidden;
            MainWindowController.ToolState = ReloggingStartedToolState;
        }

        public override void Cancel()
        {
            WindowsController.MainWindow.Dispatcher.Invoke(new Action(WindowsController.MainWindow.Hide));
            MainWindowController.ToolState = this;
        }

        public override void LoginActionIsDone()
        {
        }
    }

    public class LoggingStartedToolState : AbstractToolState
    {
        public override void Close()
        {
            // The login in progress is cancelled before the application shuts down.
            Cancel();
            Application.Current.Shutdown();
        }

        public override void Login()
        {
        }

        public override void Cancel()
        {
            MainWindowController.LoginCancel();
            MainWindowController.ToolState = JustStartedToolState;
        }

        public override void LoginActionIsDone()
        {
            MainWindowController.ToolState = LoggedToolState;
        }
    }

    public class ReloggingStartedToolState : AbstractToolState
    {
        public override void Close()
        {
            MainWindowController.LoginCancel();
            Application.Current.Shutdown();
            MainWindowController.ToolState = LoggedToolState;
        }

        public override void Login()
        {
        }

        public override void Cancel()
        {
            // Cancelling a relogin returns to JustStartedToolState, not to LoggedToolState.
            MainWindowController.LoginCancel();
            MainWindowController.ToolState = JustStartedToolState;
        }

        public override void LoginActionIsDone()
        {
            MainWindowController.ToolState = LoggedToolState;
        }
    }
}
