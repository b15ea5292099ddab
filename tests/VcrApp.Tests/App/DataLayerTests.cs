using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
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
    // The databases' files, DDL, migration and backups and the EF contexts over them, through the program's own classes
    // (folders under the application-data folder that the test command sets, one new domain per test). The contexts are opened with a domain: without
    // one they ask ServiceController (a WPF App) for the session's domain, which Mono can't load.
    public class DataLayerTests
    {
        private readonly string _domain = "data" + Guid.NewGuid().ToString("N");

        private SQLiteConnection createInventory(string version)
        {
            var connection = DatabasesController.CreateInventoryDbConnection(_domain);
            connection.CreateDatabaseStructure(DataLayerConfigs.GetInventoryDDL());
            DatabasesController.SetConfigurationValue(Constants.DatabaseVersionKey, version, connection);
            return connection;
        }

        private void addVehicle(long vehicle_id)
        {
            using (var connection = DatabasesController.CreateInventoryDbConnection(_domain))
            using (var command = new SQLiteCommand("INSERT INTO Vehicle (vehicle_id, LastEditTime) VALUES (@id, @time)", connection))
            {
                connection.Open();
                command.Parameters.AddWithValue("@id", vehicle_id);
                command.Parameters.AddWithValue("@time", DateTime.Now);
                command.ExecuteNonQuery();
            }
        }

        private IEnumerable<long> vehicleIds()
        {
            using (var connection = DatabasesController.CreateInventoryDbConnection(_domain))
                return ObnelioSqliteHelper.GetValues("Vehicle", connection).Select(x => Convert.ToInt64(x["vehicle_id"])).ToArray();
        }

        [Fact]
        public void SystemDatabaseIsCreatedAndInventoryIsMigratedKeepingItsRows()
        {
            DatabasesController.ClearPools();
            if (File.Exists(DatabasesController.SystemDbDestination)) File.Delete(DatabasesController.SystemDbDestination);
            DatabasesController.CheckSystemDatabase();
            Assert.True(File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".Elroren", "VCR", "data", "vcrsystem.db")));
            Assert.Contains("UserInformation", ObnelioSqliteHelper.getTables(DatabasesController.CreateSystemDbConnection()));

            var connection = createInventory("an older DDL");
            addVehicle(11);
            DataMigrationTool.InventoryMigration(_domain);

            Assert.Equal(CryptographyHelper.CalculateSha1ToString(DataLayerConfigs.GetInventoryDDL()),
                DatabasesController.GetConfigurationValue(Constants.DatabaseVersionKey, connection));
            Assert.Equal(new long[] { 11 }, vehicleIds());
            DataMigrationTool.InventoryMigration(_domain); // the DDL's hash is now current: no second backup and rebuild
            Assert.Single(BackupsController.GetBackupList(_domain), x => x.PathToBackUp.EndsWith(".db"));

            connection.Open(); // a table list that can't be read fails the extract instead of giving an empty database
            Assert.ThrowsAny<Exception>(() => connection.ExtractDatabaseToJson());
            connection.Close();
        }

        // A report that can't be stored locally makes the save fail instead of passing as saved.
        [Fact]
        public void ReportThatCannotBeStoredFailsTheSave()
        {
            var model = new MainModel();
            var report = new VehicleInspectionReport { Id = Guid.NewGuid().ToString(), Vehicle = new Vehicle { vehicle_id = 7 } };
            VehicleInspectionReport.AttachParameters(report);
            var save = typeof(MainModel).GetMethod("UpdateReportOnStorage", BindingFlags.NonPublic | BindingFlags.Instance);
            using (var context = VcrContext.Open(_domain))
                Assert.Throws<TargetInvocationException>(() => save.Invoke(model, new object[] { report, context }));
        }

        // Migration: rows of a backup that share no column with their table are skipped; the migration goes on.
        [Fact]
        public void RowsSharingNoColumnWithTheirTableAreSkipped()
        {
            var connection = createInventory("");
            ObnelioSqliteHelper.SetValues("Vehicle", connection, new List<Dictionary<string, object>> { new Dictionary<string, object> { { "retired_column", 1L } } });
            Assert.Empty(vehicleIds());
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

            var removed = BackupsController.GetBackupList(_domain).First(); // a listed backup whose file is gone leaves the inventory as it is
            File.Delete(removed.PathToBackUp);
            DatabasesController.ClearPools();
            Assert.Throws<Exception>(() => removed.Recover(_domain));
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

        // An offline login finds the user that a live login stored (PassHash = salted hash of the password) only
        // with the same password.
        [Fact]
        public void OfflineLoginChecksPasswordAgainstStoredSaltedHash()
        {
            DatabasesController.CheckSystemDatabase();
            var model = new SystemModel();
            model.AddUser(new UserInformation { user = DateTime.Now.Ticks, Domain = _domain, Login = "clerk", PassHash = CryptographyHelper.Encrypt("secret"), SiteId = 3 });

            Assert.Equal(3, model.CheckLogin(_domain, "clerk", "secret").SiteId);
            Assert.Null(model.CheckLogin(_domain, "clerk", "Secret"));
        }

        // A report of an inventory vehicle with a condition (with an image), tires and a key (with the
        // same image) is saved as MainModel saves the editor's report, read back whole as the editor loads it, then saved
        // again after editing (the branch for a stored report): changed, removed and added parts are stored.
        [Fact]
        public void ReportWithConditionTiresKeysAndImagesIsSavedAndReadBack()
        {
            createInventory("").Dispose();
            var model = new MainModel();
            var report = new VehicleInspectionReport { Id = Guid.NewGuid().ToString() };
            var save = typeof(MainModel).GetMethod("UpdateReportOnStorage", BindingFlags.NonPublic | BindingFlags.Instance); // the public one opens the session's context (ServiceController)
            Func<VehicleInspectionReport, VehicleInspectionReport> storeAndLoad = r =>
            {
                using (var context = VcrContext.Open(_domain)) save.Invoke(model, new object[] { r, context });
                using (var context = VcrContext.Open(_domain)) return model.LoadReportAsPartOfTransaction(context, x => x.Id == r.Id);
            };
            using (var context = VcrContext.Open(_domain))
            {
                context.Vehicles.Add(new Vehicle { vehicle_id = 7 }); // as VehicleSerializer stores a synchronised vehicle
                context.SaveChanges();
                report.Vehicle = model.GetVehicleAsPartOfTransaction(context, 7);
            }
            VehicleInspectionReport.AttachParameters(report);
            var image = new ImageEntry { LocalId = "41", vehicle_id = 7, VehicleId = report.Vehicle.id };
            report.Vehicle.ImageEntries.Add(image);
            var template = new ConditionTemplate { Section = "exterior", Description = "hood", Condition = "dented", Severity = "minor" };
            template.ImagesEntries.Add(new ConditionTemplateImageEntry { Owner = template, ImageEntry = image });
            report.VehicleCondition.ConditionTemplates.Add(template);
            report.VehicleCondition.Tires.Add(new Tire { Description = "left front", Tread = "5/32" });
            report.VehicleCondition.Tires.Add(new Tire { Description = "spare", Tread = "n/a" });
            var key = ReportKey.GetNew();
            key.ImagesEntries.Add(new ReportKeyImageEntry { Owner = key, ImageEntry = image });
            report.ReportKeys.Add(key);

            var loaded = storeAndLoad(report);
            Assert.Equal(report.Id, loaded.Vehicle.ReportId);
            Assert.Equal(image.Id, loaded.Vehicle.ImageEntries.Single().Id);
            Assert.Equal("dented", loaded.VehicleCondition.ConditionTemplates.Single().Condition);
            Assert.Equal(image.Id, loaded.VehicleCondition.ConditionTemplates.Single().ImagesEntries.Single().ImageEntry.Id);
            Assert.Equal(new[] { "5/32", "n/a" }, loaded.VehicleCondition.Tires.OrderBy(x => x.Id).Select(x => x.Tread));
            Assert.Equal(image.Id, loaded.ReportKeys.Single().ImagesEntries.Single().ImageEntry.Id);

            loaded.VehicleCondition.ConditionTemplates.Single().Condition = "broken";
            loaded.VehicleCondition.Tires.RemoveAll(x => x.Description == "spare");
            loaded.VehicleCondition.Tires.Single().Tread = "4/32";
            loaded.ReportKeys.Single().ImagesEntries.Clear();
            template = new ConditionTemplate { Section = "interior", Description = "seat", Condition = "torn", VehicleConditionId = loaded.VehicleConditionId }; // as ConditionTemplateSubmittingHelper
            template.ImagesEntries.Add(new ConditionTemplateImageEntry { Owner = template, ImageEntry = loaded.Vehicle.ImageEntries.Single() });
            loaded.VehicleCondition.ConditionTemplates.Add(template);
            loaded = storeAndLoad(loaded);
            Assert.Equal(new[] { "broken", "torn" }, loaded.VehicleCondition.ConditionTemplates.Select(x => x.Condition).OrderBy(x => x));
            Assert.All(loaded.VehicleCondition.ConditionTemplates, x => Assert.Equal(image.Id, x.ImagesEntries.Single().ImageEntry.Id));
            Assert.Equal(new[] { "4/32" }, loaded.VehicleCondition.Tires.Select(x => x.Tread));
            Assert.Empty(loaded.ReportKeys.Single().ImagesEntries);
            Assert.True(loaded.Vehicle.IsEdited);
        }

        // The look-ups file that the server hands out (built from stubs/ApiServer/data/lookups.sql), in the domain's
        // folder, gives the report editor its options by group and option templates (UC_Options), the models of a make
        // and a make's name (ServiceModel, as the editor's combo boxes).
        [Fact]
        public void LookUpsFileGivesEditorOptionsTemplatesAndLookUps()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "stubs", "ApiServer", "data"))) dir = dir.Parent;
            using (var connection = DatabasesController.CreateServiceDbConnection(_domain))
            using (var command = new SQLiteCommand(File.ReadAllText(Path.Combine(dir.FullName, "stubs", "ApiServer", "data", "lookups.sql")), connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }

            var model = new ServiceModel();
            using (var context = ServiceContext.Open(_domain))
            {
                Assert.Equal("Safety", context.Options.Include("master").Single(x => x.lookup_name == "ABS").GroupName);
                Assert.Equal(new[] { "Base comfort", "Fully loaded" }, context.vcr__templates.Where(x => x.template_type == "options").Select(x => x.template_name));
                Assert.Equal(new[] { "ACCORD", "CIVIC" }, model.GetLookUpsCollectionAsPartOfTransaction(context, "model", 2).Select(x => x.lookup_name));
                Assert.Equal("TOYOTA", model.GetLookUpValueAsPartOfTransaction(context, "make", 3));
            }
        }
    }
}
