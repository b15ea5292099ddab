/*
 * Holds one mutable static string, Title, named as the sorting property.
 */
namespace VcrApp.Code.Configs
{
    public class InventoryControllerConfig
    {
        public InventoryControllerConfig() { }

        public static string SortingProperty = "Title";
    }
}
