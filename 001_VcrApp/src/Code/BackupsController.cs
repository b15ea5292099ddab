/*
 * Copies the system, inventory and service databases to backup files, restores them from those
 * copies, and deletes backups older than their configured lifetimes. The static constructor fixes
 * the system backup path and the list of domain folders once; PrepareUserBackup later recomputes
 * that path. Backup paths live in static members, so a Prepare call has to come before the
 * matching rollback, which reads the path the last Prepare stored. Several methods take the domain
 * from the current session token instead of a parameter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using VcrApp.Code.Containers;
using VcrApp.Code.Controllers;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Code.Configs;
using VcrUtilsLib.Helpers.IO;


namespace VcrApp.Code
{
    public class BackupsController
    {
        private static string SystemDbBackupDestination;
        
        public static string InventoryBackUpDestination { get; set; }

        private static List<string> _domains;
        private static readonly string systemBackupsDir;

        static BackupsController()
        {
            SystemDbBackupDestination = DatabasesController.GetSystemDbBackUpDestination();
            systemBackupsDir = PathConfigs.BackupDatabasesDirectory;

            _domains = new List<string>();

            // Domain names are the folder names under UsersDirectory, read once here, so folders
            // created later are not part of the inventory lifetime check.
            _domains.AddRange(Directory.GetDirectories(PathConfigs.UsersDirectory).Select(x => new DirectoryInfo(x).Name));
        }

        public static void CheckBackupsLifetime()
        {
            checkSystemBackupsLifetime();
            checkInventoryBackupsLifetime();
        }

        private static void checkSystemBackupsLifetime()
        {
            string[] filesInBackupFolder = Directory.GetFiles(systemBackupsDir);
            // The cut-off is now minus the lifetime in days: with a lifetime of 7, run on the 10th
            // at noon, any file created at or before noon on the 3rd is deleted.
            DateTime dateLife = DateTime.Now.AddDays(-DataLayerConfigs.SystemBackUpsLifetime);

            foreach (string f in filesInBackupFolder)
            {
                if (File.GetCreationTime(f) <= dateLife)
                {
                    File.Delete(f);
                }
            }
        }


        private static void checkInventoryBackupsLifetime()
        {
            DateTime dateLife = DateTime.Now.AddDays(-DataLayerConfigs.InventoryBackUpsLifetime);

            foreach (string domain in _domains)
            {
                string usersInventoryBackupsDir = PathConfigs.GetUserBackupsDirectory(domain);

                // Each domain's backup folder is cleaned with the same at-or-before cut-off rule
                // as the system backups.
                string[] filesInBackupFolder = Directory.GetFiles(usersInventoryBackupsDir);

                foreach (string f in filesInBackupFolder)
                {
                    if (File.GetCreationTime(f) <= dateLife)
                    {
                        File.Delete(f);
                    }
                }
            }
        }

        public static void PrepareSystemBackUp()
        {
            if (File.Exists(DatabasesController.SystemDbDestination))
            {
                // Uses the path captured at class initialisation or by the last PrepareUserBackup;
                // File.Copy does not overwrite, so it throws if that backup already exists.
                File.Copy(DatabasesController.SystemDbDestination, SystemDbBackupDestination);
            }
        }

        public static void PrepareUserBackup()
        {
            // Asks DatabasesController for a new system backup path before copying; that path also
            // becomes the one RollBackSystemDatabase restores from.
            SystemDbBackupDestination = DatabasesController.GetSystemDbBackUpDestination();

            if (File.Exists(DatabasesController.SystemDbDestination))
            {
                File.Copy(DatabasesController.SystemDbDestination, SystemDbBackupDestination);
            }

            PrepareInventoryBackUp();
        }

        public static void PrepareInventoryBackUp()
        {
            var domain = ServiceController.UsersController.ApiProxy.SessionToken.Domain;
            PrepareInventoryBackUp(domain);
        }

        public static void PrepareInventoryBackUp(string domain)
        {
            string InventoryDestination = DatabasesController.GetInventoryDbDestination(domain);
            // Stored in the static property that RollbackUserBackup and RollBackInventory read
            // later; it is assigned even when no inventory database exists.
            InventoryBackUpDestination = DatabasesController.GetInventoryDbBackUpDestination(domain);
            if (File.Exists(InventoryDestination))
            {
                File.Copy(InventoryDestination, InventoryBackUpDestination);
            }
        }

        public static void PrepareServiceDbBackup()
        {
            string domain = ServiceController.UsersController.ApiProxy.SessionToken.Domain;
            string destination = DatabasesController.GetServiceDbDestination(domain);

            if (File.Exists(destination))
            {
                string backupDestination = DatabasesController.GetServiceDbBackUpDestination(domain);
                // An older service backup is removed first, because File.Copy without overwrite
                // would throw on an existing target.
                if (File.Exists(backupDestination))
                {
                    File.Delete(backupDestination);
                }

                File.Copy(destination, backupDestination);
            }
        }

        public static BackupEntryContainer[] GetBackupList(string domain)
        {
            string directory = PathConfigs.GetUserBackupsDirectory(domain);
            string[] files = Directory.GetFiles(directory);

            // One BackupEntryContainer per file path in the domain's backup folder, in the order
            // Directory.GetFiles returns them.
            BackupEntryContainer[] result = files.Select(z => new BackupEntryContainer(z)).ToArray();

            return result;
        }

        /// <summary>
        /// Попытки восстановить базу данных при ошибке
        /// </summary>
        public static void RollbackUserBackup()
        {
            // Pooled connections are cleared before the live inventory file is deleted; if no
            // backup path was stored, File.Exists on null is false and nothing is copied back.
            DatabasesController.ClearPools();
            var domain = ServiceController.UsersController.ApiProxy.SessionToken.Domain;
            string destination = DatabasesController.GetInventoryDbDestination(domain);
            if (File.Exists(destination))
            {
                FilesCheckingHelper.WaitForFile(destination, 200, 10);
                File.Delete(destination);
            }

            if (File.Exists(InventoryBackUpDestination))
            {
                File.Copy(InventoryBackUpDestination, destination);
            }
        }

        public static void RollBackSystemDatabase()
        {
            // Restores from whichever system backup path was stored last.
            RollbackDatabase(SystemDbBackupDestination, DatabasesController.SystemDbDestination);
        }

        public static void RollBackInventory(string domain)
        {
            DatabasesController.ClearPools();
            RollbackDatabase(InventoryBackUpDestination, DatabasesController.GetInventoryDbDestination(domain));
        }

        private static void RollbackDatabase(string backUpDestination, string dbDestionation)
        {
            // Nothing is touched when the backup is missing; otherwise the live file is deleted
            // and replaced by a copy of the backup.
            if (File.Exists(backUpDestination))
            {
                File.Delete(dbDestionation);
                File.Copy(backUpDestination, dbDestionation);
            }
        }

        public static void RollbackServiceDatabase()
        {
            string domain = ServiceController.UsersController.ApiProxy.SessionToken.Domain;
            string destination = DatabasesController.GetServiceDbDestination(domain);
            string backupDestination = DatabasesController.GetServiceDbBackUpDestination(domain);
            RollbackDatabase(backupDestination, destination);
        }
    }
}
