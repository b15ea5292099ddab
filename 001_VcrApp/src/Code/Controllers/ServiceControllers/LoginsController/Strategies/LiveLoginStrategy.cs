/*
 * Logs a user in against the remote API and prepares the local data for an online session.
 * CheckLogin first tries the cached session. Otherwise it signs in and parses the response, then
 * updates the stored user record and its child and inventory user lists in a SystemContext
 * transaction and installs a new API session token. StartAction synchronizes lookups and settings,
 * checks the inventory database and loads data while the main window's progress bar moves from 20
 * to 90.
 */
using System;
using System.Data.Entity.Core;
using System.Data.SQLite;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Ninject;
using VcrApp.Code.Commands;
using VcrApp.Code.Containers;
using VcrApp.Code.Controllers;
using VcrApp.Code.Controllers.ContentControllers;
using VcrApp.Code.Controllers.ServiceControllers.LoginsController;
using VcrApp.Code.Controllers.ServiceControllers.SynchronizationController;
using VcrApp.Code.Helpers;
using VcrApp.Code.Helpers.FillingHelpers;
using VcrApp.Code.LoadingQueue;
using VcrApp.Code.Models;
using VcrApp.Entities;
using VcrApp.Entities.ReportEntities;
using VcrApp.Entities.SystemEntities;
using VcrApp.UC.Primitives;
using VcrApp.Windows;
using VcrLocalization.Localization;
using VcrUtilsLib.Helpers.MVVC;
using PRIDALOR.PRIDALOR;
using PRIDALOR.PRIDALOR.Objects;
using PRIDALOR.PRIDALOR.Objects.User;
using VcrUtilsLib.Helpers.Calculation;
using PRIDALOR.PRIDALOR.Session;
using PRIDALOR.PRIDALOR.Helpers;
using VcrUtilsLib.LogsController;

namespace VcrApp.Code.Controllers.ServiceControllers.LoginsController.Strategies
{
    public class LiveLoginStrategy:ILoginStrategy
    {
        /// <summary>
        /// Proxy used for sign-in and for a cached session token; a fresh sign-in stores its
        /// session on ServiceController.UsersController.ApiProxy instead.
        /// </summary>
        private readonly IPridaLorProxy _apiProxy;
        public LiveLoginStrategy(IPridaLorProxy apiProxy)
        {
            _apiProxy = apiProxy;
        }

        /// <summary>
        /// Returns true at once, with no network call, when the cache holds a session other than
        /// ApiSession.NullSession for these credentials. Otherwise it signs in and processes the
        /// response. Sign-in and processing errors are logged and rethrown, while a
        /// ThreadAbortException during processing yields false.
        /// </summary>
        public bool CheckLogin(string domain, string login, string password)
        {
            var result = "";

            var session = LiveLoginSessionCache.checkCache(domain, login, password);
            if (session != ApiSession.NullSession)
            {
                _apiProxy.SessionToken = session;
                return true;
            }

            try
            {
                result = trylogin(login, password, domain);
            }
            catch (Exception ex)
            {
                LogsController.Write(GetType(), ex);
                throw;
            }

            try
            {
                reworkSignInResponse(result, domain, login, password);
                return true;
            }
            catch (ThreadAbortException)
            {
                return false;
            }
            catch (Exception ex)
            {
                LogsController.Write(GetType(), ex);
                throw;
            }
        }


        /// <summary>
        /// Only the first entry of the parsed response is used; an empty list leaves the stored
        /// user and the session untouched. A missing local user is inserted and committed at once,
        /// before its fields are filled; the second Commit writes the updates.
        /// </summary>
        private void reworkSignInResponse(string responseString, string domain, string login, string password)
        {
            var hasChanges = false;
            var userName = string.Empty;
            var userLogins = JsonHelper.GetSignInRestObject(responseString);
            if (userLogins.Count > 0)
            {
                var userLogin = userLogins[0];
                var token = userLogin.token;
                var siteId = userLogin.site_id;
                var userId = userLogin.user_id;
                var vinDecodeAccess = userLogin.vin_decode_access;
                using (var logical = new TransactionObject<SystemContext>(SystemContext.Open()))
                {
                    var user = ServiceController.SystemModel.GetUserByUserIdByTransaction(logical.Context, userId);

                    if (user == null)
                    {
                        user = new UserInformation() { user = userId };
                        logical.Context.Users.Add(user);
                        logical.Commit();
                    }

                    user.Domain = domain;
                    user.Login = login;
                    user.PassHash = CryptographyHelper.Encrypt(password);
                    user.SiteId = siteId;
                    // The child and inventory user lists are synchronized again only when no hash
                    // is stored or the server's child_users_hash differs, for example stored "a1"
                    // against received "b2". The new hash is then stored, so a later login with an
                    // unchanged hash skips this step.
                    if (string.IsNullOrEmpty(user.InventoryUsersHash) || user.InventoryUsersHash != userLogin.child_users_hash)
                    {
                        this.saveChildUsers(userLogin.child_users, userId);
                        this.saveInventoryUsers(userLogin.inventory_users, userId);
                        user.InventoryUsersHash = userLogin.child_users_hash;
                        hasChanges = true;
                    }

                    // The entry state is forced to Modified only when the hash branch ran.
                    if (hasChanges)
                    {
                        logical.Context.Entry(user).State = System.Data.Entity.EntityState.Modified;
                    }

                    var taxonomyUser = ServiceController.SystemModel.GetUserTaxonomyByUserIdByTransaction(logical.Context, userId);
                    // The display name comes from the user taxonomy and falls back to the login
                    // when no taxonomy entry exists.
                    userName = taxonomyUser != null ? taxonomyUser.username : login;

                    logical.Commit();
                }
                // The session is created after the transaction commits, and the credentials are
                // cached only after that, so a failure at any earlier step leaves no cache entry.
                ServiceController.UsersController.ApiProxy.SessionToken = ApiSession.Create(siteId, domain, login, userId, token, ServiceController.UsersController.ApiProxy.UUid, vinDecodeAccess, userName);
                LiveLoginSessionCache.SaveLoginCache(domain, login, password);
            }
        }

        /// <summary>
        /// Maps each server record to a UsersTaxonomy row rooted at the logged-in user and hands
        /// the whole set to SynchronizeChilds.
        /// </summary>
        private void saveChildUsers(UsersTaxonomyRestObject[] users, int userId)
        {
            var taxUsers = users.Select(x => new UsersTaxonomy
                   {
                       parent_id = x.parent_id,
                       user = x.id,
                       username = x.name,
                       root = userId
                   }).ToArray();
            ServiceController.SystemModel.SynchronizeChilds(taxUsers, userId);
        }

        /// <summary>
        /// Maps each server record to an InventoryTaxonomy row that pairs the logged-in user with a
        /// visible user id, then synchronizes the set.
        /// </summary>
        private void saveInventoryUsers(UsersTaxonomyRestObject[] users, long userId)
        {
            var taxUsers = users.Select(x => new InventoryTaxonomy()
            {
                user_id = userId,
                visible_user_id = x.id
            }).ToArray();
            ServiceController.SystemModel.SynchronizeVisibleUsers(taxUsers, userId);
        }

        /// <summary>
        /// Returns an empty string without calling the API when any of the three values is null or
        /// empty, and also when the thread is aborted; other exceptions propagate. The parameter
        /// order differs from SignIn, which takes the domain first.
        /// </summary>
        private string trylogin(string Name, string Password, string Domain)
        {
            try
            {
                if (string.IsNullOrEmpty(Name) || string.IsNullOrEmpty(Password) || string.IsNullOrEmpty(Domain))
                {
                    return "";
                }
                var result = _apiProxy.SignIn(Domain, Name, Password);
                return result;
            }
            catch (ThreadAbortException)
            {
                return "";
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// The progress bar moves through 20, 40, 50, 70, 75, 80, 85 and 90 as each stage finishes.
        /// The three progress handlers are attached to OnlineModelAdapter.strategy before LoadData,
        /// so its loading updates show at 85. A WebException is replaced, without logging, by an
        /// exception that carries only the translated connection error text; other exceptions are
        /// logged and rethrown.
        /// </summary>
        public void StartAction(string clearDomain)
        {
            try
            {
                #region Synchronizations
                WindowsController.MainWindow.SetProgress(20, LocalizationController.Translate(LocalizedContentConfig.Message_LookUpsSynchronizingProcess));
                ServiceController.LookUpsSynchronizationController.SyncServiceInformation(new ApiLookUpsSynchronizationBridge());

                WindowsController.MainWindow.SetProgress(40, LocalizationController.Translate(LocalizedContentConfig.DoneString));
                WindowsController.MainWindow.SetProgress(50, LocalizationController.Translate(LocalizedContentConfig.Message_SettingsSynchronizingProcess));
                ServiceController.SettingsSynchronizationController.Synchronize();
                
                WindowsController.MainWindow.SetProgress(70, LocalizationController.Translate(LocalizedContentConfig.DoneString));
                #endregion

                WindowsController.MainWindow.SetProgress(75, LocalizationController.Translate(LocalizedContentConfig.Message_CheckingInventoryDatabase));
                DatabasesController.CheckInventoryDatabase(clearDomain);
                WindowsController.MainWindow.SetProgress(80, LocalizationController.Translate(LocalizedContentConfig.OkString));

                WindowsController.MainWindow.SetProgress(85, LocalizationController.Translate(LocalizedContentConfig.Message_LoadingInventory));
                var strategy = OnlineModelAdapter.strategy;
                strategy.ReportsLoadingProgressChanging += reportsLoadingProgress;
                strategy.EditedVehiclesSearchProgressChanging += differencesCheckingProgressChanged;
                strategy.VehiclesLoadingProgressChanging += vehiclesLoadingProgress;
                OnlineModelAdapter.LoadData();
                WindowsController.MainWindow.SetProgress(90, LocalizationController.Translate(LocalizedContentConfig.DoneString));
            }
            catch (System.Net.WebException)
            {
                throw new Exception(LocalizationController.Translate(LocalizedContentConfig.Exception_ConnectionError));
            }
            catch (Exception ex)
            {
                LogsController.Write(GetType(), ex);
                throw;
            }
        }

        /// <summary>
        /// Keeps the bar at 85 and appends the percentage, so 42 shows the changes-checking text
        /// followed by " [42%]".
        /// </summary>
        private void differencesCheckingProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            WindowsController.MainWindow.SetProgress(85, LocalizationController.Translate(LocalizedContentConfig.Message_ChangesChecking) + " [" + e.ProgressPercentage + '%' + ']');
        }

        /// <summary>
        /// Same format as the other handlers, labelled as vehicle loading, for example ": " plus
        /// the vehicles text and " [42%]".
        /// </summary>
        private void vehiclesLoadingProgress(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            WindowsController.MainWindow.SetProgress(85, LocalizationController.Translate(LocalizedContentConfig.Message_LoadingInventory) + ": " + LocalizationController.Translate(LocalizedContentConfig.Message_Vehicles) + " [" + e.ProgressPercentage + '%' + ']');
        }

        /// <summary>
        /// Same format, labelled as report loading.
        /// </summary>
        private void reportsLoadingProgress(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            WindowsController.MainWindow.SetProgress(85, LocalizationController.Translate(LocalizedContentConfig.Message_LoadingInventory) + ": " + LocalizationController.Translate(LocalizedContentConfig.Message_Reports) + " [" + e.ProgressPercentage + '%' + ']');
        }

    }
}
