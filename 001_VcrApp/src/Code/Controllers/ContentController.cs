/*
 * Holds the app-wide model and controllers as static properties. Each stays null until
 * InitControllers runs, so it must be called before any of them is read. It creates MainModel
 * first, then the reports, inventory and conflicts controllers.
 */
using VcrApp.Code.Controllers.ContentControllers;
using VcrApp.Code.Models;

namespace VcrApp.Code.Controllers
{
    public static class ContentController
    {
        public static ReportsController ReportsController { get; set; }
        public static InventoryController InventoryController { get; set; }
        public static MainModel MainModel { get; set; }
        public static ConflictsResolvingController ConflictsResolvingController { get; set; }

        public static void InitControllers()
        {
            MainModel = new MainModel();
            ReportsController = new ReportsController();
            InventoryController = new InventoryController();
            ConflictsResolvingController = new ConflictsResolvingController();
        }
    }
}
