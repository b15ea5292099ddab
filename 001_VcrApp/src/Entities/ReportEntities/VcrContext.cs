/*
 * An Entity Framework context over a SQLite inventory database, opened per user domain. Open
 * without arguments takes the domain from the current session token of
 * ServiceController.UsersController, so a session must exist first; Open(domain) skips that
 * lookup. Each call makes a new connection, and the context owns it. The DbSet properties list the
 * report, vehicle and image tables, and each table name is the singular class name.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Data.SQLite;
using VcrApp.Code.Controllers;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrUtilsLib.Helpers.IO;

namespace VcrApp.Entities.ReportEntities
{
    [DbConfigurationType(typeof(SqliteDbConfiguration))]
    public class VcrContext : DbContext
    {
        private VcrContext(SQLiteConnection connection)
            : base(connection, true)
        {
            // A null initializer stops EF from creating or checking the schema when the context
            // opens.
            Database.SetInitializer<VcrContext>(null);
        }

        public static VcrContext Open()
        {
            var userDomain = ServiceController.UsersController.ApiProxy.SessionToken.Domain;
            ConsoleHelper.WriteLine("VCR Context Open");
            var context = new VcrContext(DatabasesController.CreateInventoryDbConnection(userDomain));
            return context;
        }

        public static VcrContext Open(string domain)
        {
            return new VcrContext(DatabasesController.CreateInventoryDbConnection(domain));
        }

        public DbSet<VehicleInspectionReport> VehicleInspectionReports { get; set; }
        public DbSet<Vehicle> Vehicles { get; set; }
        public DbSet<LocationAndContact> LocationAndContacts { get; set; }
        public DbSet<ReportKey> ReportKeys { get; set; }
        public DbSet<ReportListingOption> ReportListingOptions { get; set; }
        public DbSet<ReportPricing> ReportPricings { get; set; }
        public DbSet<VehicleCondition> VehicleConditions { get; set; }
        public DbSet<VehicleOption> VehicleOptions { get; set; }
        public DbSet<Tire> Tires { get; set; }
        public DbSet<ConditionTemplate> ConditionTemplates { get; set; }
        public DbSet<ImageEntry> ImageEntries { get; set; }
        public DbSet<ConditionTemplateImageEntry> ConditionTemplateImageEntries { get; set; }
        public DbSet<ReportKeyImageEntry> ReportKeyImageEntries { get; set; }

        public DbSet<DisclosureCode> DisclosureCodes { get; set; }

        public DbSet<FunctionalInspection> FunctionalInspections { get; set; }

        public DbSet<FunctionalInspectionImageEntry> FunctionalInspectionsImageEntries { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Removing the pluralizing convention maps each entity to a table named after its
            // class, such as Tire rather than Tires.
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
        }
    }
}
