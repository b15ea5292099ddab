/*
 * Supplies a control's default selection text from the system model's stored "listing_category"
 * default; the control name passed in is not used.
 */
using VcrApp.Code.Configs;
using VcrApp.Code.Controllers;
using VcrApp.Code.Controllers.ServiceControllers;

namespace VcrApp.UC
{
    public class ListingCategoryDefaultSelectionStrategy : IDefaultSelectionStrategy
    {
        public string GetDefaultText(string name)
        {
            var defaultListingCategory = ServiceController.SystemModel.GetDefault("listing_category");
            return defaultListingCategory;
        }
    }
}
