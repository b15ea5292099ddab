/*
 * A value type holding one user's id, name, parent id and root id. It is built either from a
 * UsersTaxonomy row through an expression, or as a default entry whose user is -1 and whose name
 * is translated text.
 */
using System;
using System.Linq.Expressions;
using VcrApp.Entities.SystemEntities;
using VcrLocalization.Localization;

namespace VcrApp.Code.Proxies
{
    public struct UserProxy
    {
        public string username { get; set; }
        public long user { get; set; }
        public long parent_id { get; set; }
        public long root { get; set; }
        /// <summary>
        /// count is not set by getProxy or Default, so it stays 0 unless a caller assigns it.
        /// </summary>
        public int count { get; set; }

        public static Expression<Func<UsersTaxonomy, UserProxy>> GetProxyPredicate()
        {
            // The lambda only calls getProxy, so the field mapping is kept in one place.
            return entity =>
                getProxy(entity);
        }

        private static UserProxy getProxy(UsersTaxonomy taxonomy)
        {
            return new UserProxy
            {
                user = taxonomy.user,
                username = taxonomy.username,
                parent_id = taxonomy.parent_id,
                root = taxonomy.root
            };
        }

        public static UserProxy Default()
        {
            // user -1 marks an entry that is not a real user; its name is the translated text for
            // the InventoryFilterByOwnerComboBox key.
            return new UserProxy()
            {
                user = -1,
                username = LocalizationController.Translate(LocalizedContentConfig.InventoryFilterByOwnerComboBox),
                parent_id = 0,
                root = 0
            };
        }

        /// <summary>
        /// The string form is just the name, which is null if username was never set.
        /// </summary>
        public override string ToString()
        {
            return username;
        }
    }
}
