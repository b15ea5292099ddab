using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Data.SQLite;
using VcrApp.Code.Controllers;

namespace VcrApp.Entities.SystemEntities
{
    [DbConfigurationType(typeof(SqliteDbConfiguration))]
    public class SystemContext : DbContext
    {
        private SystemContext(SQLiteConnection connection)
            : base(connection, true)
        {
            Database.SetInitializer<SystemContext>(null);
        }

        public static SystemContext Open()
        {
            return new SystemContext(DatabasesController.CreateSystemDbConnection());
        }

        public DbSet<UserInformation> Users { get; set; }
        public DbSet<UsersTaxonomy> UsersTaxonomies { get; set; }
        public DbSet<InventoryTaxonomy> InventoryTaxonomies { get; set; }
        public DbSet<DefaultValue> DefaultValues { get; set; }
        public DbSet<DatabaseSummary> DatabaseSummaries { get; set; }
        public DbSet<LastLoginInfo> LastLoginInfos { get; set; }
        public DbSet<DevicesSettings> DevicesSettings { get; set; }
        public DbSet<SettingsList> SettingsLists { get; set; }
        public DbSet<ErrorsLog> ErrorsLogs { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
        }
    }
}
