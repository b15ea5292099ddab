/*
 * Migrates the system SQLite database and each domain's inventory database to a new schema. It
 * compares the SHA-1 of the current DDL with the version hash stored in the database's
 * configuration. When they differ it takes a backup, dumps the data to a JSON file, drops and
 * recreates the structure, reloads the data from that JSON and writes the new hash. The static
 * constructor opens one shared system connection, which SystemMigration and its helpers use
 * throughout. A failure restores the backup; a system failure then shuts the application down,
 * while an inventory failure is only logged.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Windows;
using ServiceStack;
using ServiceStack.Text;
using VcrApp.Code;
using VcrApp.Code.Configs;
using VcrApp.Code.Controllers;
using VcrApp.Code.Helpers;
using VcrLocalization.Localization;
using VcrResources.Resources;
using VcrUtilsLib.Helpers.Calculation;
using VcrUtilsLib.Helpers.IO;
using VcrUtilsLib.LogsController;
using PRIDALOR.PRIDALOR;
using PRIDALOR.PRIDALOR.Events;
using PRIDALOR.PRIDALOR.Helpers;

namespace VcrApp.Serializers
{
    public static class DataMigrationTool
    {
        /// <summary>
        /// Shared by every timed phase; each phase calls StartAction and then ReportAction with its
        /// own label, and the reports reach the log through TimingEventHandler.
        /// </summary>
        private static readonly TimingManager _timingHelper = new TimingManager();
        /// <summary>
        /// Opened once in the static constructor and reused by the system steps; RollbackSystemDb
        /// closes and disposes it, so it cannot be used after a rollback.
        /// </summary>
        private static SQLiteConnection _systemConnection;
        public static string SystemDbBackupJsonDestination { get; set; }

        /// <summary>
        /// Runs once, before the first use of the class. On failure it logs the error and shows a
        /// dialog instead of throwing, so fields set before the failing step keep their values and
        /// later ones stay unset.
        /// </summary>
        static DataMigrationTool()
        {
            try
            {
                _timingHelper.TimingEventHandler += TimingEventHandler;
                _systemConnection = DatabasesController.CreateSystemDbConnection();

                ConsoleHelper.WriteLine("System connection +");

                ConsoleHelper.WriteLine("System db backup destination +");

                // Plain concatenation inserts no separator, so the directory value must already
                // end with one.
                SystemDbBackupJsonDestination = PathConfigs.BackupDatabasesDirectory + "systemjson.txt";

                ConsoleHelper.WriteLine("System db jason backup destination: " + SystemDbBackupJsonDestination);
            }
            catch (Exception e)
            {
                LogsController.Write(typeof (VcrApp.Serializers.DataMigrationTool), e);
                ServiceDialogsController.Message(LocalizationController.Translate(LocalizedContentConfig.Title_Error), e.Message);
            }
        }

        /// <summary>
        /// Forwards each timing event's name and elapsed time to the log.
        /// </summary>
        private static void TimingEventHandler(object sender, ObnelioTimingEventArgs obnelioTimingEventArgs)
        {
            LogsController.ReportTiming(obnelioTimingEventArgs.Name, obnelioTimingEventArgs.Time);
        }

        /// <summary>
        /// Each domain gets one buffer file in its own backup directory, and SaveData deletes any
        /// earlier file before writing a new one.
        /// </summary>
        private static string getJsonBufferPath(string domain)
        {
            return PathConfigs.GetUserBackupsDirectory(domain) + "inventoryjson.txt";
        }

        /// <summary>
        /// The order is required: the tables are dropped and rebuilt first, and only then is the
        /// JSON produced by ExtractSystemDatabase loaded. Calling this before extraction would
        /// destroy the data with nothing to reload. Errors are rethrown so SystemMigration can roll
        /// back.
        /// </summary>
        private static void migrateSystemIn()
        {
            try
            {
                _timingHelper.StartAction();

                ConsoleHelper.WriteLine("Migrate system in:");

                _systemConnection.DropDatabaseTables();

                ConsoleHelper.WriteLine("Dropped");


                string code = DatabasesController.GetEmptySystemDataBaseCode();
                _systemConnection.CreateDatabaseStructure(code);

                ConsoleHelper.WriteLine("Recreated");

                // The recorded version is the SHA-1 of the same code used to rebuild the
                // structure.
                migrateDbIn(_systemConnection, CryptographyHelper.CalculateSha1ToString(code), SystemDbBackupJsonDestination);


                ConsoleHelper.WriteLine("System db migration +");

                _timingHelper.ReportAction("system migration IN");
            }
            catch (Exception e)
            {
                LogsController.Write(typeof (VcrApp.Serializers.DataMigrationTool), e);
                throw;
            }
        }

        /// <summary>
        /// A missing system database file means there is nothing to migrate, so the method returns
        /// at once. If the stored hash equals the hash of the current system DDL, nothing happens.
        /// Any difference runs backup, extract and migrate in that order.
        /// </summary>
        public static void SystemMigration()
        {
            try
            {
                if (!System.IO.File.Exists(DatabasesController.SystemDbDestination))
                {
                    return;
                }

                string sysversion = DatabasesController.GetConfigurationValue(Constants.DatabaseVersionKey, _systemConnection);
                string currentsystemversion = CryptographyHelper.CalculateSha1ToString(DataLayerConfigs.GetSystemDDL());

                if (sysversion != currentsystemversion)
                {
                    ConsoleHelper.WriteLine("System db need update");

                    ConsoleHelper.WriteLine("Prepair backup of system db");
                    // The backup is taken before anything is extracted or dropped, so
                    // RollbackSystemDb has a copy to restore if a later step throws.
                    BackupsController.PrepareSystemBackUp();

                    ConsoleHelper.WriteLine("Extract system db");
                    ExtractSystemDatabase();

                    ConsoleHelper.WriteLine("Migrate system db");
                    migrateSystemIn();

                    ConsoleHelper.WriteLine("Ok");
                }
            }
            catch (Exception e)
            {
                LogsController.Write(typeof (VcrApp.Serializers.DataMigrationTool), e);
                // On any failure the database is restored from backup, the user sees a localized
                // message, and the application shuts down.
                RollbackSystemDb();
                ServiceDialogsController.Message(LocalizationController.Translate(LocalizedContentConfig.Title_Error), LocalizationController.Translate(LocalizedContentConfig.Message_MigrationFailed));
                Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// Follows the same flow as SystemMigration for a single domain. A failure does not shut
        /// the application down: it logs, then restores that domain from backup. Exceptions thrown
        /// by the rollback itself are rethrown and leave this method.
        /// </summary>
        public static void InventoryMigration(string domain)
        {
            try
            {
                string currentInventoryVersion = CryptographyHelper.CalculateSha1ToString(DataLayerConfigs.GetInventoryDDL());
                var connection = DatabasesController.CreateInventoryDbConnection(domain);
                string version = DatabasesController.GetConfigurationValue(Constants.DatabaseVersionKey, connection);

                if (version != currentInventoryVersion)
                {
                    ConsoleHelper.WriteLine("Inventory dbs needs update");

                    ConsoleHelper.WriteLine("Prepair backups of inventory dbs");
                    BackupsController.PrepareInventoryBackUp(domain);


                    ConsoleHelper.WriteLine("Extract inventories");
                    ExtractInventory(domain);

                    ConsoleHelper.WriteLine("Migrate inventory");
                    migrateInventoryIn(domain);

                    ConsoleHelper.WriteLine("Ok");
                }
            }
            catch (Exception e)
            {
                LogsController.Write(typeof (VcrApp.Serializers.DataMigrationTool), LocalizationController.Translate(LocalizedContentConfig.Message_MigrationFailed));
                LogsController.Write(typeof (VcrApp.Serializers.DataMigrationTool), e);
                RollbackInventoryDb(domain);
            }
        }

        /// <summary>
        /// The shared connection is closed and the pools are cleared before restoring, so no pooled
        /// connection still holds the database file while the backup replaces it.
        /// </summary>
        private static void RollbackSystemDb()
        {
            _systemConnection.Close();
            _systemConnection.Dispose();
            DatabasesController.ClearPools();
            BackupsController.RollBackSystemDatabase();
        }

        private static void RollbackInventoryDb(string domain)
        {
            try
            {
                DatabasesController.ClearPools();
                BackupsController.RollBackInventory(domain);
            }
            catch (Exception e)
            {
                LogsController.Write(typeof (VcrApp.Serializers.DataMigrationTool), e);
                throw;
            }
        }

        /// <summary>
        /// Dumps the database through the shared connection to the system JSON path, which
        /// migrateSystemIn later reads back.
        /// </summary>
        private static void ExtractSystemDatabase()
        {
            _timingHelper.StartAction();
            Dictionary<string, List<Dictionary<string, object>>> resultDbConnectionString = _systemConnection.ExtractDatabaseToJson();
            SaveData(resultDbConnectionString, SystemDbBackupJsonDestination);
            _timingHelper.ReportAction("migrate system to json");
        }

        /// <summary>
        /// When the domain's database file is absent, nothing is extracted and no JSON is written,
        /// yet the timing is still reported.
        /// </summary>
        private static void ExtractInventory(string domain)
        {
            _timingHelper.StartAction();

            var inventoryDest = DatabasesController.GetInventoryDbDestination(domain);

            ConsoleHelper.WriteLine("inventory: " + domain);

            var jsonbuffer = getJsonBufferPath(domain);

            if (System.IO.File.Exists(inventoryDest))
            {
                ConsoleHelper.WriteLine("exists: " + inventoryDest);
                Dictionary<string, List<Dictionary<string, object>>> resultDictionary;
                // The using block disposes the connection before SaveData runs, so the database is
                // no longer held open while the JSON file is written.
                using (var connection = DatabasesController.CreateInventoryDbConnection(domain))
                {
                    try
                    {
                        resultDictionary = connection.ExtractDatabaseToJson();
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
                // A null dump skips saving, so no buffer file is written for this run.
                if (resultDictionary != null)
                {
                    SaveData(resultDictionary, jsonbuffer);
                }
            }
            _timingHelper.ReportAction("migrate inventory of " + domain + " to json");
        }

        /// <summary>
        /// The domain's database is rebuilt only when its JSON buffer exists; without the buffer
        /// the database is left untouched.
        /// </summary>
        private static void migrateInventoryIn(string domain)
        {
            _timingHelper.StartAction();

            ConsoleHelper.WriteLine("Migrate domain " + domain);

            using (var connection = DatabasesController.CreateInventoryDbConnection(domain))
            {
                var jsonbuffer = getJsonBufferPath(domain);

                if (System.IO.File.Exists(jsonbuffer))
                {
                    try
                    {
                        connection.DropDatabaseTables();
                        ConsoleHelper.WriteLine("Dropped");
                        connection.CreateDatabaseStructure(DatabasesController.GetEmptyInventoryDataBaseCode());

                        ConsoleHelper.WriteLine("Revreated");

                        // The hash comes from GetInventoryDDL, the same source InventoryMigration
                        // compares against, so the next run finds matching versions and does
                        // nothing.
                        migrateDbIn(connection, CryptographyHelper.CalculateSha1ToString(DataLayerConfigs.GetInventoryDDL()),
                                    jsonbuffer);
                        ConsoleHelper.WriteLine("Migrated");
                        _timingHelper.ReportAction("migrate inventory of " + domain + " to json");
                    }
                    catch (Exception e)
                    {
                        LogsController.Write(typeof (VcrApp.Serializers.DataMigrationTool), e);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Deletes any existing file, serializes the dictionary with ServiceStack's ToJson, and
        /// writes it in full. The StreamWriter's false argument means overwrite rather than append.
        /// Errors are logged and rethrown to the calling migration.
        /// </summary>
        private static void SaveData(Dictionary<string, List<Dictionary<string, object>>> resultDictionary, string fileName)
        {
            try
            {
                ConsoleHelper.WriteLine("Save");

                if (System.IO.File.Exists(fileName))
                {
                    System.IO.File.Delete(fileName);

                    ConsoleHelper.WriteLine("Delete " + fileName);
                }


                string json = resultDictionary.ToJson();
                using (System.IO.TextWriter writer = new System.IO.StreamWriter(fileName, false))
                {
                    writer.Write(json);
                    writer.Close();

                    ConsoleHelper.WriteLine(fileName + "saved");
                }
            }
            catch (Exception e)
            {
                LogsController.Write(typeof (VcrApp.Serializers.DataMigrationTool), e);
                throw;
            }
        }

        /// <summary>
        /// Reads the whole file into memory, rebuilds the table-to-rows map, and injects it into
        /// the database. The version key is written last, so a failed injection leaves the old hash
        /// in place.
        /// </summary>
        private static void migrateDbIn(SQLiteConnection connection, string versionHash, string fileName)
        {
            string streamReader = System.IO.File.ReadAllText(fileName);
            Dictionary<string, List<Dictionary<string, object>>> lists = JsonHelper.GetMigrationToJsonStructure(streamReader);

            connection.InjectJsonToDatabase(lists);
            DatabasesController.SetConfigurationValue(Constants.DatabaseVersionKey, versionHash, connection);
        }
    }
}
