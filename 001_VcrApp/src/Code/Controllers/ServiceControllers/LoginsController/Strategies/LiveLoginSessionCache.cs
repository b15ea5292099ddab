/*
 * Keeps an in-memory list of successful live logins. A repeated login with the same domain, login
 * and password can then reuse the session until its entry expires. SaveLoginCache records the
 * proxy's current session, and checkCache looks it up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VcrApp.Code.Configs;
using VcrApp.Code.Containers;
using PRIDALOR.PRIDALOR;
using PRIDALOR.PRIDALOR.Session;

namespace VcrApp.Code.Controllers.ServiceControllers.LoginsController.Strategies
{
    public class LiveLoginSessionCache
    {
        /// <summary>
        /// Static, so it is shared by all callers. Each entry's signingTime holds its expiry time,
        /// not the moment of login.
        /// </summary>
        public static List<SuccefullyLoginCache>SuccefullyLoginCache = new List<SuccefullyLoginCache>();

        /// <summary>
        /// Returns ApiSession.NullSession when the list is empty, when no entry matches all three
        /// values exactly, or when the newest match has expired. For example, if
        /// LoginCacheActualTimeSeconds were 300, an entry saved at time T is returned up to T+300s
        /// and NullSession after that.
        /// </summary>
        public static ApiSession checkCache(string domain, string login, string password)
        {
            if(SuccefullyLoginCache == null || SuccefullyLoginCache.Count == 0)
                return ApiSession.NullSession;
            var cachedModel = findSessionInCache(domain, login, password);
            if (cachedModel != null)
            {
                if (DateTime.Now <= cachedModel.signingTime)
                    return cachedModel.SuccefullSession;
                return ApiSession.NullSession;
            }
            return ApiSession.NullSession;
        }

        private static SuccefullyLoginCache findSessionInCache(string domain, string login, string password)
        {
            // Among the matching entries, takes the one with the latest expiry.
            return SuccefullyLoginCache.OrderByDescending(x => x.signingTime).FirstOrDefault(x => x.domain == domain && x.login == login && x.password == password);
        }

        public static void SaveLoginCache(string domain, string login, string password)
        {
            var loginCacheItem = new SuccefullyLoginCache()
                                     {
                                         domain = domain,
                                         login = login,
                                         password = password,
                                         signingTime = DateTime.Now.AddSeconds(NetworkingConfig.LoginCacheActualTimeSeconds),
                                         SuccefullSession = ServiceController.UsersController.ApiProxy.SessionToken
                                     };
            // Expired entries are dropped on each save before the new one is added. Older entries
            // for the same credentials that are still valid stay, and findSessionInCache picks the
            // newest.
            SuccefullyLoginCache.RemoveAll(x => x.signingTime < DateTime.Now);
            SuccefullyLoginCache.Add(loginCacheItem);
        }
    }
}
