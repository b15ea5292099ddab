/*
 * Holds the application's main, inventory and report editor windows in static properties so other
 * code can reach them.
 */
namespace VcrApp.Code.Controllers
{
    using VcrApp.Windows;

    public class WindowsController
    {
        #region MyRegion

        public static MainWindow MainWindow { get; set; }

        public static InventoryWindow InventoryWindow { get; set; }

        public static ReportEditor ReportEditor { get; set; }
        #endregion
        #region Methods

        public static void CreateMainWindow()
        {
            MainWindow = new MainWindow();
        }

        /// <summary>
        /// Creates a window only when none is stored, so repeated calls keep the same instance; the
        /// other create methods replace the stored window on every call.
        /// </summary>
        public static void CreateInventoryWindow()
        {
            if (InventoryWindow == null)
            {
                InventoryWindow = new InventoryWindow();
            }
        }

        public static void CreateReportEditor()
        {
            ReportEditor = new ReportEditor();
        }

        #endregion
    }
}
