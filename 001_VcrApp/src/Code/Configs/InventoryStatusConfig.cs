/*
 * Maps numeric status ids to names and lists the ids to display; the static constructor builds
 * both from the id and name fields.
 */
using System.Collections.Generic; 

namespace VcrApp.Code.Configs {
    static class InventoryStatusConfig {
        /// <summary>
        /// Static field initializers run before this body, so the ids and names are already set
        /// when they are read here. The dictionary and the array copy those values, so reassigning
        /// an id later does not update either of them.
        /// </summary>
        static InventoryStatusConfig() {
            StatusesAliaces = new Dictionary<long, string>();
            StatusesAliaces.Add(InventoryStatusId, InventoryStatusName);
            StatusesAliaces.Add(PendingStatusId, PendingStatusName);
            StatusesAliaces.Add(SoldStatusId, SoldStatusName);
            StatusesAliaces.Add(ArchivedStatusId, ArchivedStatusName);

            ToDisplay = new long[] {InventoryStatusId, PendingStatusId};
        }

        public static long InventoryStatusId = 1;
        public static long PendingStatusId = 3;
        public static long SoldStatusId = 2;
        public static long ArchivedStatusId = 5;
        /// <summary>
        /// Deleted (6) is not added to StatusesAliaces, so indexing that dictionary with 6 throws
        /// KeyNotFoundException.
        /// </summary>
        public static long DeletedStatusId = 6;
        
        public static string InventoryStatusName = "Inventory";
        public static string PendingStatusName = "Pending";
        public static string SoldStatusName = "Sold";
        public static string ArchivedStatusName = "Archived";
        public static string DeletedStatusName = "Deleted";

        public static long[] ToDisplay { get; set; }

        public static Dictionary<long, string> StatusesAliaces;
    }
}
