/*
 * Shows application dialogs on the UI thread when called from any thread. Init must be called with
 * the UI dispatcher before any other member, because each method marshals its work through that
 * dispatcher with a synchronous Invoke. Values set inside the lambda, such as a confirm result or
 * a created window, are therefore ready when the call returns.
 */
namespace VcrApp.Code.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Threading;

    using VcrApp.Code.Containers;
    using VcrApp.Windows;
    using VcrApp.Windows.ServiceWindows;
    using VcrLocalization.Localization;
    using VcrUtilsLib.Helpers.Device;
    using DialogResult = System.Windows.Forms.DialogResult;

    public static class ServiceDialogsController
    {
        private static Dispatcher _mainDispatcher;

        public static void Init(Dispatcher uiDispatcher)
        {
            _mainDispatcher = uiDispatcher;
        }

        /// <summary>
        /// Defaults to Cancel; the answer is read from the static VCRConfirmBox.Result after
        /// ShowWindow returns.
        /// </summary>
        public static DialogResult Confirm(string title, string ask)
        {
            DialogResult result = DialogResult.Cancel;

            _mainDispatcher.Invoke(new Action(
                () =>
                {
                    var confirmBox = new VCRConfirmBox();
                    confirmBox.ShowWindow(title, ask);
                    result = VCRConfirmBox.Result;
                }));

            return result;
        }

        public static void Message(string title, string message)
        {
            _mainDispatcher.Invoke(new Action(
                () =>
                {
                    var messagesBox = new VCRMessageBox();
                    messagesBox.ShowWindow(title, message);
                }));
        }


        /// <summary>
        /// The window is created on the UI thread and so belongs to that thread, but it is returned
        /// without being shown.
        /// </summary>
        public static DownloadConfirmationWindow GetDownloadConfirmationWindow()
        {
            DownloadConfirmationWindow downloadConfWindow = null;

            _mainDispatcher.Invoke(new Action(
                () =>
                {
                    downloadConfWindow = new DownloadConfirmationWindow();
                }));            
            
            return downloadConfWindow;
        }

        /// <summary>
        /// The recovery window is activated only when ShowWindow returns true.
        /// </summary>
        public static void RecoveryWindow(string domain)
        {
            _mainDispatcher.Invoke(new Action(
               () =>
               {
                   var recoveryWindow = new RecoveryWindow();
                   bool result = recoveryWindow.ShowWindow(domain);

                   if (result)
                   {
                       recoveryWindow.Activate();
                   }
               }));
        }

        /// <summary>
        /// The trim list is assigned before the window is shown as a dialog.
        /// </summary>
        public static void SelectTrimWindow(List<DecodedTrimObject> trims)
        {
            _mainDispatcher.Invoke(new Action(
               () =>
               {
                   var selectTrimWindow = new SelectAvailableTrimWindow();
                   selectTrimWindow.Trims = trims;
                   WindowsShowingHelper.ShowDialog(selectTrimWindow);                  
               }));
        }
    }
}
