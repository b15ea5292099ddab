/*
 * Hands out notification strategies. The id and string strategies are single shared instances made
 * by the static constructor. The catalogue and physical location code strategies are created fresh
 * on each call, because each one carries its own type, list id or master element.
 */
using VcrApp.Entities.ServiceEntities;
using VcrApp.UC.ReportEditor.Condition;

namespace VcrApp.UC.UiElementsStrategies.NotificationStrategies
{
    public static class NotificationStrategiesProvider
    {
        public static IdNotificationStrategy IdNotificationStrategy { get; set; }
        public static StringNotificationStrategy StringNotificationStrategy { get; set; }

        public static CatalogueToIdComboBoxNotificationStrategy<T> GetCatalogueToIdComboBoxNotificationStrategy<T>()
            where T : class, ILookUp
        {
            return new CatalogueToIdComboBoxNotificationStrategy<T>();
        }

        public static CatalogueStringComboBoxNotificationStrategy GetCatalogueComboBoxNotificationStrategy(string catalogListId)
        {
            return new CatalogueStringComboBoxNotificationStrategy(catalogListId);
        }

        /// <summary>
        /// master is the element whose Text decides whether the code is stored.
        /// </summary>
        public static PhysicalLocationCodeNotificationStrategy GetPhysicalLocationCodeNotificationStrategy(
            IReportEditorInterfaceElement master)
        {
            return new PhysicalLocationCodeNotificationStrategy(master);
        }

        static NotificationStrategiesProvider()
        {
            IdNotificationStrategy = new IdNotificationStrategy();
            StringNotificationStrategy = new StringNotificationStrategy();
        }


    }
}
