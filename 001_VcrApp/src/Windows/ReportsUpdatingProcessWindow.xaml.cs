/*
 * A window that shows two progress bars while reports upload, with both bars starting at zero and
 * an empty caption. When the window closes and conflicts are still unresolved, the pending-uploads
 * panel in the inventory window is made visible.
 */
namespace VcrApp.Windows
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using VcrApp.Code.Controllers;
    using VcrApp.UC;
    using VcrLocalization.Localization;
    using CC = VcrLocalization.Localization.LocalizedContentConfig;

    /// <summary>
    /// Логика взаимодействия для ReportsUpdatingProcessWindow.xaml
    /// </summary>
    public partial class ReportsUpdatingProcessWindow
    {
        #region Constructors

        public ReportsUpdatingProcessWindow()
        {
            this.InitializeComponent();
            this.PrepareStrings();
            this.ProgressBarExt.SetProgress(0d, "");
            this.ReportProgressBarExt.SetProgress(0d, "");
            this.Closing += this.OnClosing;
        }

        private void OnClosing(object sender, CancelEventArgs cancelEventArgs)
        {
            // The panel is shown only while the conflicts controller still holds items, and the
            // close itself is never cancelled.
            if (ContentController.ConflictsResolvingController.Count > 0)
            {
                // The visibility change is run through the panel's own dispatcher, because WPF
                // elements may only be changed on the thread that owns them.
                WindowsController.InventoryWindow.ReportsUploadingPanel.Dispatcher.Invoke(new Action(() =>
                {
                    WindowsController.InventoryWindow.ReportsUploadingPanel.Visibility = Visibility.Visible;
                }));
            }
        }

        #endregion

        #region Methods

        public void PrepareStrings()
        {
            this.Title = LocalizationController.Translate(CC.Uploading);
        }

        #endregion
    }
}
