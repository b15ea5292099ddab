/*
 * Decides whether the local lookups database is out of date and, if so, replaces it with a fresh
 * copy from the server. IsNeedSynchronize compares the hash that SystemModel stores for the
 * session's domain with the db_hash in the server's lookups summary. Synchronize calls that check
 * and runs downloadDb only when it returns true. downloadDb backs up the current file, downloads
 * to a side file, swaps it into place and records the new hash, so the next check returns false
 * until the server's hash changes.
 */
namespace VcrApp.Code.Controllers
{
    using System;
    using System.IO;
    using System.Linq;
    using VcrApp.Code.Configs;
    using VcrApp.Code.Controllers.ServiceControllers;
    using VcrApp.Code.Models;
    using VcrLocalization.Localization;
    using VcrUtilsLib.LogsController;
    using PRIDALOR.PRIDALOR;
    using PRIDALOR.PRIDALOR.Exceptions;
    using PRIDALOR.PRIDALOR.Helpers;
    using PRIDALOR.PRIDALOR.Objects.LookUps;

    public class ApiLookUpsSynchronizationBridge : ILookUpsSynchronizationBridge
    {
        /// <summary>
        /// Returns true when the local database file is missing, when the summary parses to no
        /// objects, or when the hashes differ. For example, stored "a1" against server "a1" gives
        /// false, and "a1" against "b2" gives true. Errors are logged here and rethrown.
        /// </summary>
        public bool IsNeedSynchronize()
        {
            try
            {
                string domain = ServiceController.UsersController.ApiProxy.SessionToken.Domain;
                string destination = DatabasesController.GetServiceDbDestination(domain);
                if (File.Exists(destination))
                {

                    var serversHash = SystemModel.GetHash(DataLayerConfigs.LookUpsChecksumeName, domain);

                    var serversJson = ServiceController.UsersController.ApiProxy.GetLookUpsSummary();

                    // A response flagged by isInvalid aborts the check with
                    // BadServerReturnsException instead of being treated as a need to synchronize.
                    if (isInvalid(serversJson))
                    {
                        var ex = new BadServerReturnsException("Bad response from server");
                        LogsController.Write(GetType(), ex);
                        throw ex;
                    }

                    var serversObjects = JsonHelper.GetLookUpsSummaryRestObject(serversJson);

                    if ((serversObjects != null) && (serversObjects.Count > 0))
                    {
                        // Only the hash of the first summary entry is compared.
                        var singleObject = serversObjects.FirstOrDefault();
                        string lookupsDbHash = singleObject.db_hash;

                        if (serversHash == lookupsDbHash)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                LogsController.Write(GetType(), ex);
                throw;
            }
        }

        /// <summary>
        /// The "error" test ignores case, so "Error: ..." matches, while the NullDbHashResponse
        /// test is an exact, case-sensitive substring match.
        /// </summary>
        private bool isInvalid(string fullString)
        {
            return (fullString.ToLower().Contains("error")) ||
                   (fullString.Contains(DataLayerConfigs.NullDbHashResponse));
        }

        /// <summary>
        /// Exceptions from the check are logged and rethrown; exceptions inside downloadDb that end
        /// in a successful rollback never reach this catch.
        /// </summary>
        public void Synchronize()
        {
            try
            {
                if (IsNeedSynchronize())
                {
                    downloadDb();
                }
            }
            catch (Exception ex)
            {
                LogsController.Write(GetType(), ex);
                throw ex;
            }
        }

        private void downloadDb()
        {
            var proxy = ServiceController.UsersController.ApiProxy;
            try
            {
                // Pools are cleared and a backup is prepared before any file is touched, so
                // RollbackServiceDatabase in the catch has a copy to restore.
                DatabasesController.ClearPools();
                BackupsController.PrepareServiceDbBackup();
                string dirPath = PathConfigs.GetUserDirectory(proxy.SessionToken.Domain);
                var downloadedDbName = DataLayerConfigs.DownloadedServiceDbCopyName;
                var to = string.Format("{0}\\{1}", dirPath, downloadedDbName);

                // The download goes to a separate file name first; the live database is deleted
                // and replaced only after GetAllLookUps returns.
                proxy.GetAllLookUps(to);

                var final = string.Format("{0}\\{1}", dirPath, DataLayerConfigs.ServiceDatabaseName);

                if (File.Exists(final)) File.Delete(final);

                File.Move(to, final);

                // The hash is stored last, so a failure at any earlier step leaves the old hash in
                // place and the next check asks for the download again.
                SystemModel.SetHash(DataLayerConfigs.LookUpsChecksumeName, ServiceModel.GetHash(), proxy.SessionToken.Domain);
            }
            catch (Exception ex)
            {
                // When the rollback succeeds, the error is only logged and not rethrown. Only a
                // failed rollback shows the restart message and propagates the rollback's own
                // exception.
                LogsController.Write(GetType(), ex);

                try
                {
                    BackupsController.RollbackServiceDatabase();
                }
                catch (Exception)
                {
                    ServiceDialogsController.Message(LocalizationController.Translate(LocalizedContentConfig.Title_Restart),
                        LocalizationController.Translate(LocalizedContentConfig.Message_NeedRestartForRelogin));
                    throw;
                }
            }
        }
    }
}
