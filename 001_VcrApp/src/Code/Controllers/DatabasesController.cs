/*
 * Builds SQLite connections and file paths for one system database and for per-domain service and
 * inventory databases. The system path is fixed once in the static constructor, while the other
 * paths are derived from each domain's user directory. The Check methods verify or create database
 * files and build the schema from the data layer DDL, and they delete a partly created file if
 * creation fails. Inventory checking offers a recovery dialog when the file is missing, then runs
 * the inventory migration and then initialises the main model, in that order. Configuration values
 * sit in a name/value table and are read and written with string-built queries in which single
 * quotes are doubled.
 */
using System.Data.SQLite;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using VcrApp.Code.Configs;
using VcrApp.Code.Exceptions;
using VcrApp.Code.Helpers;
using VcrApp.Code.Models;
using VcrUtilsLib.Helpers.Calculation;
using VcrUtilsLib.Helpers.IO;
using VcrUtilsLib.LogsController;

namespace VcrApp.Code.Controllers
{
    public static class DatabasesController
    {
        #region SystemDB

        public static string SystemDbDestination { get; set; }
        static DatabasesController()
        {
            // For example, a databases directory "C:\Data" and a name "system.db" give
            // "C:\Data\system.db".
            SystemDbDestination = PathConfigs.DatabasesDirectory + "\\" + DataLayerConfigs.SystemDatabaseName;
        }
        #endregion

        /// <summary>
        /// The connection is built but not opened, so the caller must Open and dispose it. A
        /// failure is logged and then rethrown unchanged.
        /// </summary>
        public static SQLiteConnection CreateServiceDbConnection(string domain)
        {
            try
            {
                var connectionStringBuilder = new SQLiteConnectionStringBuilder();
                // Builds the same path that GetServiceDbDestination returns.
                connectionStringBuilder.DataSource = PathConfigs.GetUserDirectory(domain) + "\\" + DataLayerConfigs.ServiceDatabaseName;
                connectionStringBuilder.Version = 3;
                connectionStringBuilder.LegacyFormat = false;
                connectionStringBuilder.PageSize = 4096;
                connectionStringBuilder.CacheSize = 4000;
                connectionStringBuilder.Pooling = true;
                // In WAL mode, readers can keep reading while a writer commits. The inventory
                // connection below uses identical settings.
                connectionStringBuilder.JournalMode = SQLiteJournalModeEnum.Wal;
                var connectionString = connectionStringBuilder.ConnectionString;
                var connection = new SQLiteConnection(connectionString);
                return connection;
            }
            catch (System.Exception e)
            {
               ConsoleHelper.WriteLine("service db connection failed");
               LogsController.Write(typeof(DatabasesController), e);
               throw;
            }
        }

        public static SQLiteConnection CreateInventoryDbConnection(string domain)
        {
            try
            {
                var connectionStringBuilder = new SQLiteConnectionStringBuilder();
                connectionStringBuilder.DataSource = GetInventoryDbDestination(domain);
                connectionStringBuilder.Version = 3;
                connectionStringBuilder.LegacyFormat = false;
                connectionStringBuilder.PageSize = 4096;
                connectionStringBuilder.CacheSize = 4000;
                connectionStringBuilder.Pooling = true;
                connectionStringBuilder.JournalMode = SQLiteJournalModeEnum.Wal;
                var connectionString = connectionStringBuilder.ConnectionString;
                var connection = new SQLiteConnection(connectionString);
                return connection;
            }
            catch (System.Exception e)
            {
               ConsoleHelper.WriteLine("inventory db connection failed");
               LogsController.Write(typeof(DatabasesController), e);
               throw;
            }
        }

        /// <summary>
        /// Pooling is off and page, cache and journal settings are left at SQLite defaults, unlike
        /// the per-domain connections.
        /// </summary>
        public static SQLiteConnection CreateSystemDbConnection()
        {
            try
            {
                var connectionStringBuilder = new SQLiteConnectionStringBuilder();
                connectionStringBuilder.DataSource = SystemDbDestination;
                connectionStringBuilder.Version = 3;
                connectionStringBuilder.Pooling = false;

                var connectionString = connectionStringBuilder.ConnectionString;
                var connection = new SQLiteConnection(connectionString);
                return connection;
            }
            catch (System.Exception e)
            {
                ConsoleHelper.WriteLine("system db connection failed");
                LogsController.Write(typeof(DatabasesController), e);
                throw;
            }
        }

        public static string GetServiceDbDestination(string domain)
        {
            var directory = PathConfigs.GetUserDirectory(domain);
            return directory + "\\" + DataLayerConfigs.ServiceDatabaseName;
        }

        public static string GetInventoryDbDestination(string domain)
        {
            var directory = PathConfigs.GetUserDirectory(domain);
            return directory + "\\" + DataLayerConfigs.InventoryDatabaseName;
        }

        /// <summary>
        /// The backups directory is joined with no separator, so it must already end with one. A
        /// new GUID is used on each call, so every inventory backup gets a distinct file.
        /// </summary>
        public static string GetInventoryDbBackUpDestination(string domain)
        {
            var directory = PathConfigs.GetUserBackupsDirectory(domain);
            return directory + System.Guid.NewGuid() + ".db";
        }

        public static string GetServiceDbBackUpDestination(string domain)
        {
            var directory = PathConfigs.GetUserBackupsDirectory(domain);
            // Unlike the GUID-named backups, the service backup uses a fixed name, so each call
            // returns the same path.
            return directory + DataLayerConfigs.ServiceDbBackupName;
        }

        public static string GetSystemDbBackUpDestination()
        {
            var directory = PathConfigs.BackupDatabasesDirectory + System.Guid.NewGuid() + ".db";
            return directory;
        }


        /// <summary>
        /// Throws BadLookUpsDatabaseException when the file is missing or when reading the service
        /// hash fails.
        /// </summary>
        public static void CheckLookUpsDatabase(string domain)
        {
            var destination = GetServiceDbDestination(domain);
            if (!File.Exists(destination))
            {
                throw new BadLookUpsDatabaseException();
            }
            try
            {
                ServiceModel.GetHash();
            }
            catch (System.Threading.ThreadAbortException)
            {
                // A thread abort during the hash read is only logged as "Cancelled", and the
                // runtime re-raises it at the end of this catch block.
                ConsoleHelper.WriteLine("Cancelled");
            }
            catch (System.Exception)
            {
                throw new BadLookUpsDatabaseException();
            }

        }

        /// <summary>
        /// Clearing the pools and running finalizers lets pooled and unreferenced connections
        /// release their database files.
        /// </summary>
        public static void ClearPools()
        {
            SQLiteConnection.ClearAllPools();
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
        }

        public static void CheckSystemDatabase()
        {
            // Acts only when the file is missing, and an existing file's contents are not checked.
            if (!File.Exists(SystemDbDestination))
            {
                try
                {
                    CreateSystemDataBase();
                }
                catch (System.Exception e)
                {
                    // Deleting the partly created file means the next check tries creation again
                    // instead of finding a half-built database.
                    if (File.Exists(SystemDbDestination))
                    {
                        File.Delete(SystemDbDestination);
                    }
                    // The translated text is followed directly by the inner exception's message,
                    // with no separator.
                    throw new System.InvalidOperationException(VcrLocalization.Localization.LocalizationController
                        .Translate(VcrLocalization.Localization.LocalizedContentConfig.Exception_CantCreateSystemDb) + e.Message);
                }
            }
        }

        public static void CheckInventoryDatabase(string domain)
        {
            
            var destination = GetInventoryDbDestination(domain);
            if (!File.Exists(destination))
            {
                // The recovery dialog gets the first chance to supply the file, which is why
                // existence is checked again below.
                ServiceDialogsController.RecoveryWindow(domain);
            }

            if (!File.Exists(destination))
            {
                // create it
                try
                {
                    SQLiteConnection.CreateFile(destination);
                    using (var cn = CreateInventoryDbConnection(domain))
                    {
                        cn.Open();
                        // Runs the DDL and an upsert of the SHA-1 of that same DDL text under the
                        // version key as one command, so the stored version changes whenever the
                        // DDL text changes.
                        var ddl = new StringBuilder(GetEmptyInventoryDataBaseCode());
                        ddl.Append(SetConfigurationQuery(
                            Constants.DatabaseVersionKey,
                            CryptographyHelper.CalculateSha1ToString(DataLayerConfigs.GetInventoryDDL())));
                        var cmd = new SQLiteCommand(ddl.ToString(), cn);
                        cmd.ExecuteNonQuery();
                        cn.Close();
                    }
                }
                catch (System.Exception e)
                {
                    LogsController.Write(typeof(DatabasesController), e);
                    if (File.Exists(destination))
                    {
                        File.Delete(destination);
                    }
                    throw new System.InvalidOperationException(VcrLocalization.Localization.LocalizationController
                        .Translate(VcrLocalization.Localization.LocalizedContentConfig.Exception_CantCreateInventoryDb) + e.Message);

                }
            }
            // database exists, so perform first migration
            Serializers.DataMigrationTool.InventoryMigration(domain);

            Models.MainModel.Init();
        }

        private static string EscapeSqlValue(string value)
        {
            // Doubles single quotes, so O'Brien becomes O''Brien. A null stays null, which
            // StringBuilder appends as nothing, giving ''.
            return value == null ? null : value.Replace("'", "''");
        }

        public static string SetConfigurationQuery(string name, string value)
        {
            var builder = new StringBuilder();
            // For example, name "ver" and value "a'b" produce values ('ver', 'a''b').
            builder.Append("INSERT OR REPLACE INTO CONFIGURATION (name, value) values ('").Append(EscapeSqlValue(name)).Append("', '").Append(EscapeSqlValue(value)).Append("');");
            return builder.ToString();
        }

        public static bool SetConfigurationValue(string name, string value, SQLiteConnection connection)
        {
            // Open sits outside the try, so a failure to open reaches the caller, while a failed
            // command only returns false. Once the connection is open, it is closed in every case.
            connection.Open();
            try
            {
                using (var cmd = new SQLiteCommand(connection))
                {
                    cmd.CommandText = SetConfigurationQuery(name, value);
                    cmd.ExecuteNonQuery();
                    return true;
                }
            }
            catch (System.Exception)
            {
                return false;
            }
            finally
            {
                connection.Close();
            }
        }

        public static string GetConfigurationQuery(string name)
        {
            var builder = new StringBuilder();
            builder.Append("SELECT value FROM Configuration WHERE name = '").Append(EscapeSqlValue(name)).Append("' limit 1 ;");
            return builder.ToString();
        }

        public static string GetConfigurationValue(string name, SQLiteConnection connection)
        {
            connection.Open();
            try
            {
                using (var cmd = new SQLiteCommand(connection))
                {
                    cmd.CommandText = GetConfigurationQuery(name);
                    var value = cmd.ExecuteScalar();
                    // No matching row and a failed query both give an empty string, so the caller
                    // cannot tell a missing value from an error.
                    return (value ?? string.Empty).ToString();
                }
            }
            catch (System.Exception)
            {
                return string.Empty;
            }
            finally
            {
                connection.Close();
            }
        }



        public static void CreateSystemDataBase()
        {
            // Creates the file, drops any existing tables, and then builds the structure from the
            // system DDL.
            SQLiteConnection.CreateFile(SystemDbDestination);
            var connection = CreateSystemDbConnection();
            ObnelioSqliteHelper.DropDatabaseTables(connection);
            ObnelioSqliteHelper.CreateDatabaseStructure(connection, GetEmptySystemDataBaseCode());
        }

        public static string GetEmptyInventoryDataBaseCode()
        {
            return VcrApp.Code.Configs.DataLayerConfigs.GetInventoryDDL();
        }

        public static string GetEmptySystemDataBaseCode()
        {
            return VcrApp.Code.Configs.DataLayerConfigs.GetSystemDDL();
        }
    }
}
