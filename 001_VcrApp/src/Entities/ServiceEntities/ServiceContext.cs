/*
 * Entity Framework context over a domain's SQLite look-ups database. Open() uses the signed-in
 * session's domain and Open(domain) takes any domain; both get their connection from
 * DatabasesController. The context owns that connection and disposes it along with itself.
 * Database initialization is switched off and table names are not pluralized, so each DbSet reads
 * a table named exactly as its entity class.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Data.SQLite;
using VcrApp.Code.Controllers;
using VcrApp.Code.Controllers.ServiceControllers;

namespace VcrApp.Entities.ServiceEntities
{
    /// <summary>
    /// The look-ups database of a domain, as the server hands it out. Look-up sets are named as the report editor's controls.
    /// </summary>
    [DbConfigurationType(typeof(SqliteDbConfiguration))]
    public class ServiceContext : DbContext
    {
        /// <summary>
        /// The constructor is private, so contexts are made only through Open; true hands ownership
        /// of the connection to the context.
        /// </summary>
        private ServiceContext(SQLiteConnection connection)
            : base(connection, true)
        {
            // A null initializer stops Entity Framework from creating or altering the schema, so
            // the database file must already hold every table.
            Database.SetInitializer<ServiceContext>(null);
        }

        public static ServiceContext Open()
        {
            // Needs a signed-in session, whose token supplies the domain.
            return Open(ServiceController.UsersController.ApiProxy.SessionToken.Domain);
        }

        public static ServiceContext Open(string domain)
        {
            return new ServiceContext(DatabasesController.CreateServiceDbConnection(domain));
        }

        public DbSet<summary> Summary { get; set; }
        public DbSet<vcr__attrs_lists_items> Catalogue { get; set; }
        public DbSet<vcr__main_options> Options { get; set; }
        public DbSet<vcr__main_options_groups> OptionsGroups { get; set; }
        public DbSet<vcr__templates> vcr__templates { get; set; }
        public DbSet<AdditionalCommentTemplate> AdditionalCommentsTemplates { get; set; }
        public DbSet<DescriptionTemplate> DescriptionTemplates { get; set; }
        public DbSet<vcr__default_grading> vcr__default_grading { get; set; }
        public DbSet<vcr__grading_map> VisualisationGradingMaps { get; set; }
        public DbSet<vcr_country_state> vcr_country_state { get; set; }

        /// <summary>
        /// Property names differ from table names; e.g. condition reads table lu_vehicle_state,
        /// since the table comes from the class name.
        /// </summary>
        public DbSet<lu_year> year { get; set; }
        public DbSet<lu_make> make { get; set; }
        public DbSet<lu_model> model { get; set; }
        public DbSet<lu_trim> trim { get; set; }
        public DbSet<lu_motorized_type> motorizedType { get; set; }
        public DbSet<lu_vehicle_state> condition { get; set; }
        public DbSet<lu_body> body { get; set; }
        public DbSet<lu_doors> doors { get; set; }
        public DbSet<lu_fuel_type> fuelType { get; set; }
        public DbSet<lu_engine_cyl> engine_cyl { get; set; }
        public DbSet<lu_transmission> transmission { get; set; }
        public DbSet<lu_drive_type> driveType { get; set; }
        public DbSet<lu_color> Colors { get; set; }
        public DbSet<lu_geo_country> lu_geo_country { get; set; }
        public DbSet<lu_geo_state> lu_geo_state { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Without this, Entity Framework would look for pluralized names such as lu_bodies for
            // lu_body.
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
        }
    }
}
