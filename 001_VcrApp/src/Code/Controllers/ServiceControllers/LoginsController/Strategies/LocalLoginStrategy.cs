/*
 * Offline login: CheckLogin checks the credentials against the locally stored users and builds an
 * API session from the stored user. StartAction only checks the local lookups and inventory
 * databases, with no network synchronization.
 */
using VcrApp.Code.Controllers.ServiceControllers.LoginsController;
using VcrApp.Code.Controllers.ServiceControllers.SynchronizationController;
using VcrApp.Code.Models;
using VcrLocalization.Localization;
using VcrUtilsLib.Helpers.Calculation;
using PRIDALOR.PRIDALOR;
using PRIDALOR.PRIDALOR.Helpers;
using PRIDALOR.PRIDALOR.Objects;
using PRIDALOR.PRIDALOR.Session;
using PRIDALOR.PRIDALOR.Objects.User;
using VcrApp.Entities.SystemEntities;

namespace VcrApp.Code.Controllers.ServiceControllers.LoginsController.Strategies
{
    public class LocalLoginStrategy:ILoginStrategy
    {
        private readonly IPridaLorProxy _apiProxy;
        public LocalLoginStrategy(IPridaLorProxy proxy)
        {
            _apiProxy = proxy;
        }


        /// <summary>
        /// Returns false when SystemModel.CheckLogin finds no user. Otherwise the session gets the
        /// literal string "null" as both token and UUID and no VIN decoding access. The display
        /// name comes from the taxonomy or falls back to the stored login.
        /// </summary>
        public bool CheckLogin(string domain, string login, string password)
        {
            var user = ServiceController.SystemModel.CheckLogin(domain, login, password);
            if (user != null)
            {
                string userName = string.Empty;
                using (var logical = new TransactionObject<SystemContext>(SystemContext.Open()))
                {
                    var taxonomyUser = ServiceController.SystemModel.GetUserTaxonomyByUserIdByTransaction(logical.Context, user.user);
                    userName = taxonomyUser != null ? taxonomyUser.username : user.Login;
                }
                _apiProxy.SessionToken = ApiSession.Create(user.SiteId, domain, login, user.user, "null", "null", false, userName);
                return true;
            }
            return false;
        }


        /// <summary>
        /// Moves the progress bar through 20, 40, 50 and 80 around the two database checks for the
        /// given domain.
        /// </summary>
        public void StartAction(string clearDomain)
        {
            WindowsController.MainWindow.SetProgress(20, LocalizationController.Translate(LocalizedContentConfig.Message_CheckingLookUpsDatabase));
            DatabasesController.CheckLookUpsDatabase(clearDomain);
            WindowsController.MainWindow.SetProgress(40, LocalizationController.Translate(LocalizedContentConfig.OkString));

            WindowsController.MainWindow.SetProgress(50, LocalizationController.Translate(LocalizedContentConfig.Message_CheckingInventoryDatabase));
            DatabasesController.CheckInventoryDatabase(clearDomain);
            WindowsController.MainWindow.SetProgress(80, LocalizationController.Translate(LocalizedContentConfig.OkString));
        }
    }
}
