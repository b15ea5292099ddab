using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Infrastructure;
using System.Data.SQLite;
using System.Data.SQLite.EF6;

namespace VcrApp.Entities
{
    /// <summary>
    /// Registers SQLite as the EF6 provider of the program's contexts, which name this class in their DbConfigurationType
    /// attribute: no config file is needed, and EF does not search the assembly (whose WPF types Mono cannot load) for it.
    /// </summary>
    public class SqliteDbConfiguration : DbConfiguration
    {
        public SqliteDbConfiguration()
        {
            SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
            SetProviderFactory("System.Data.SQLite.EF6", SQLiteProviderFactory.Instance);
            SetProviderServices("System.Data.SQLite", (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices)));
            SetProviderFactoryResolver(new SqliteProviderFactoryResolver());
        }

        /// <summary>
        /// Every connection of the program is a SQLite one; EF need not look for its factory in the registered providers.
        /// </summary>
        private class SqliteProviderFactoryResolver : IDbProviderFactoryResolver
        {
            public DbProviderFactory ResolveProviderFactory(DbConnection connection)
            {
                return SQLiteFactory.Instance;
            }
        }
    }
}
