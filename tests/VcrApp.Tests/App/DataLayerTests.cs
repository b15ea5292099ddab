using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using VcrApp.Code;
using VcrApp.Code.Configs;
using VcrApp.Code.Controllers;
using VcrApp.Code.Helpers;
using VcrApp.Serializers;
using VcrUtilsLib.Helpers.Calculation;
using Xunit;

namespace VcrApp.Tests.App
{
    // The databases' files, DDL, migration and backups through the program's own classes (folders under the test's
    // output folder, one new domain per test). EF6 builds its model by loading every type of VcrApp.exe, which Mono
    // can't do for the WPF ones, so what goes through the EF contexts is not reachable here.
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
            Assert.Contains("UserInformation", ObnelioSqliteHelper.getTables(DatabasesController.CreateSystemDbConnection()));

            var connection = createInventory("an older DDL");
            addVehicle(11);
            DataMigrationTool.InventoryMigration(_domain);

            Assert.Equal(CryptographyHelper.CalculateSha1ToString(DataLayerConfigs.GetInventoryDDL()),
                DatabasesController.GetConfigurationValue(Constants.DatabaseVersionKey, connection));
            Assert.Equal(new long[] { 11 }, vehicleIds());
            Assert.Single(BackupsController.GetBackupList(_domain), x => x.PathToBackUp.EndsWith(".db"));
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
    }
}
