using System;
using System.Data.Entity;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using VcrApp.Code;
using VcrApp.Code.Configs;
using VcrApp.Code.Controllers;
using VcrApp.Code.Helpers;
using VcrApp.Code.Models;
using VcrApp.Entities.ReportEntities;
using VcrApp.Entities.ServiceEntities;
using VcrApp.Entities.SystemEntities;
using VcrApp.Serializers;
using VcrUtilsLib.Helpers.Calculation;
using Xunit;

namespace VcrApp.Tests.App
{
    // The three SQLite databases through the program's own classes (folders under the test's output folder,
    // one new domain per test). ServiceController can't load under Mono, so the calls taking a domain are used.
    public class DataLayerTests : IClassFixture<ApiServerFixture>
    {
        private readonly ApiServerFixture _server;
        private readonly string _domain = "data" + Guid.NewGuid().ToString("N");

        public DataLayerTests(ApiServerFixture server)
        {
            _server = server;
        }

        private SQLiteConnection createInventory(string version)
        {
            var connection = DatabasesController.CreateInventoryDbConnection(_domain);
            connection.CreateDatabaseStructure(DataLayerConfigs.GetInventoryDDL());
            DatabasesController.SetConfigurationValue(Constants.DatabaseVersionKey, version, connection);
            return connection;
        }

        private void addVehicle(long vehicle_id)
        {
            using (var context = VcrContext.Open(_domain))
            {
                context.Vehicles.Add(new Vehicle { vehicle_id = vehicle_id, vin = "VIN" + vehicle_id });
                context.SaveChanges();
            }
        }

        private long[] vehicleIds()
        {
            using (var context = VcrContext.Open(_domain))
                return context.Vehicles.Select(x => x.vehicle_id).ToArray();
        }

        [Fact]
        public void SystemDatabaseIsCreatedAndInventoryIsMigratedKeepingItsRows()
        {
            DatabasesController.ClearPools();
            if (File.Exists(DatabasesController.SystemDbDestination)) File.Delete(DatabasesController.SystemDbDestination);
            DatabasesController.CheckSystemDatabase();
            SystemModel.SetHash(DataLayerConfigs.LookUpsChecksumeName, "abc", _domain);
            Assert.Equal("abc", SystemModel.GetHash(DataLayerConfigs.LookUpsChecksumeName, _domain));

            var connection = createInventory("an older DDL");
            addVehicle(11);
            DataMigrationTool.InventoryMigration(_domain);

            Assert.Equal(CryptographyHelper.CalculateSha1ToString(DataLayerConfigs.GetInventoryDDL()),
                DatabasesController.GetConfigurationValue(Constants.DatabaseVersionKey, connection));
            Assert.Equal(new long[] { 11 }, vehicleIds());
            Assert.Single(BackupsController.GetBackupList(_domain), x => x.PathToBackUp.EndsWith(".db"));
        }

        [Fact]
        public void OfflineLoginChecksTheStoredSaltedHash()
        {
            DatabasesController.CheckSystemDatabase();
            var model = new SystemModel();
            model.AddUser(new UserInformation { user = 4242, Domain = _domain, Login = "inspector", PassHash = CryptographyHelper.Encrypt("s3cret"), SiteId = 7 });

            Assert.Equal(7, model.CheckLogin(_domain, "inspector", "s3cret").SiteId);
            Assert.Null(model.CheckLogin(_domain, "inspector", "wrong"));
        }

        [Fact]
        public void ReportWithConditionTiresKeysAndImagesIsStoredAndReadBack()
        {
            createInventory("").Dispose();
            var report = new VehicleInspectionReport { Id = Guid.NewGuid().ToString() };
            report.Vehicle = new Vehicle { vehicle_id = 77, vin = "1HGCM82633A004352" };
            VehicleInspectionReport.AttachParameters(report);
            var image = new ImageEntry { LocalId = "5", vehicle_id = 77 };
            report.Vehicle.ImageEntries.Add(image);
            report.VehicleCondition.Tires.Add(new Tire { Description = "fl", Tread = "5/32\"" });
            var template = new ConditionTemplate { Section = "exterior", Description = "hood", Condition = "dented" };
            template.ImagesEntries.Add(new ConditionTemplateImageEntry { ImageEntry = image });
            report.VehicleCondition.ConditionTemplates.Add(template);
            var key = ReportKey.GetNew();
            key.ImagesEntries.Add(new ReportKeyImageEntry { ImageEntry = image });
            report.ReportKeys.Add(key);
            report.FunctionalInspections.Add(FunctionalInspection.GetNew());
            report.VehicleOptions.Add(new VehicleOption { Name = "ABS", Value = 5, ReportId = report.Id });
            using (var context = VcrContext.Open(_domain))
            {
                context.VehicleInspectionReports.Add(report);
                context.SaveChanges();
            }

            using (var context = VcrContext.Open(_domain))
            {
                var loaded = new MainModel().LoadReportAsPartOfTransaction(context, x => x.Id == report.Id);
                Assert.Equal("1HGCM82633A004352", loaded.Vehicle.vin);
                Assert.Equal(report.Id, loaded.Vehicle.ReportId);
                Assert.Equal("5", loaded.Vehicle.ImageEntries.Single().LocalId);
                Assert.Equal("5/32\"", loaded.VehicleCondition.Tires.Single().Tread);
                Assert.Equal("5", loaded.VehicleCondition.ConditionTemplates.Single().ImagesEntries.Single().ImageEntry.LocalId);
                Assert.Equal("5", loaded.ReportKeys.Single().ImagesEntries.Single().ImageEntry.LocalId);
                Assert.Equal(DefaultValuesConfig.DefaultReportKeyType, loaded.ReportKeys.Single().Type);
                Assert.Single(loaded.FunctionalInspections);
                Assert.Equal(5, loaded.VehicleOptions.Single().Value);
            }
        }

        [Fact]
        public void InventoryIsRecoveredFromItsBackupAndOldBackupsAreRemoved()
        {
            createInventory("").Dispose();
            addVehicle(1);
            DatabasesController.ClearPools(); // pooled connections keep the last commits in the WAL file, next to the copied one
            BackupsController.PrepareInventoryBackUp(_domain);
            addVehicle(2);
            DatabasesController.ClearPools();

            BackupsController.GetBackupList(_domain).Single().Recover(_domain);
            Assert.Equal(new long[] { 1 }, vehicleIds());

            var old = PathConfigs.BackupDatabasesDirectory + "old.db";
            var fresh = PathConfigs.BackupDatabasesDirectory + "fresh.db";
            File.WriteAllText(old, "");
            File.WriteAllText(fresh, "");
            File.SetCreationTime(old, DateTime.Now.AddDays(-DataLayerConfigs.SystemBackUpsLifetime - 1));
            File.SetLastWriteTime(old, DateTime.Now.AddDays(-DataLayerConfigs.SystemBackUpsLifetime - 1));
            BackupsController.CheckBackupsLifetime();
            Assert.False(File.Exists(old));
            Assert.True(File.Exists(fresh));
        }

        [Fact]
        public void LookUpsFileIsReadForOptionsTemplatesAndLists()
        {
            File.Copy(_server.Server.LookUpsDatabase, DatabasesController.GetServiceDbDestination(_domain));
            var model = new ServiceModel();
            using (var context = ServiceContext.Open(_domain))
            {
                Assert.Equal("Safety", context.Options.Include("master").Single(x => x.lookup_name == "ABS").GroupName);
                Assert.NotEmpty(context.vcr__templates.Where(x => x.template_type == "description").ToList());
                Assert.Equal(3, model.GetItemsFromCatalogueAsPartOfTransaction(context, "title_status").Length);
                Assert.Equal(new[] { "ACCORD", "CIVIC" }, model.GetLookUpsCollectionAsPartOfTransaction(context, "model", 2).Select(x => x.lookup_name).OrderBy(x => x));
                Assert.Equal("TOYOTA", model.GetLookUpValueAsPartOfTransaction(context, "make", 3));
                Assert.Equal("MA", model.GetStateShortCodeByNameAsPartOfTransaction(context, "Massachusetts"));
            }
        }
    }
}
