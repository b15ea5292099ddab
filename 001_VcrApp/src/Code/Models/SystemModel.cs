/*
 * Gives the application access to a local database through SystemContext, a DbContext. It covers
 * login lookup, the current session user's cached defaults and settings lists, syncing the user
 * tree and the visible-user tree, saving and restoring the last login, the camera device choice,
 * the error log, and a stored hash kept per name and domain. Methods that take a TransactionObject
 * or a SystemContext only stage changes, and the caller must save them. Methods that open their
 * own context call SaveChanges before they return. Settings, Defaults and the Trace and Sync
 * methods read the user id from ServiceController.UsersController.ApiProxy.SessionToken, so they
 * need an active session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VcrUtilsLib.LogsController;
using VcrUtilsLib.Helpers.Calculation;
using VcrUtilsLib.Helpers.IO;
using VcrApp.Code.Configs;
using JsonKeys = VcrApp.Code.Configs.JsonKeys;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Code.Proxies;
using VcrApp.Entities.SystemEntities;
using System.Data.Entity;
using System.Threading;
using VcrLocalization.Localization;

namespace VcrApp.Code.Models
{
    public class SystemModel
    {
        /// <summary>
        /// Runs once, before the type is first used. It builds a throwaway instance and calls
        /// CheckLogin with empty strings, which opens a SystemContext and runs one user query whose
        /// result is thrown away. By language rules, any exception raised here comes out as a
        /// TypeInitializationException on the first use of SystemModel.
        /// </summary>
        static SystemModel()
        {
            var buff = new SystemModel();
            buff.CheckLogin("", "", "");
        }
        /// <summary>
        /// Cache of default values for the session user, keyed by name. Null means not loaded yet,
        /// and TraceDefaults fills it.
        /// </summary>
        private Dictionary<string,string> _defaults ;
        /// <summary>
        /// Cache of settings lists, mapping a list name to that user's values. Null means not
        /// loaded yet, and TraceSettings fills it.
        /// </summary>
        private Dictionary<string,List<string>> _settings ;


        /// <summary>
        /// The first read, while _settings is null, opens a transaction and lets TraceSettings fill
        /// the cache. Later reads return the cached dictionary and don't see database changes, so
        /// assign null through the setter to force a reload.
        /// </summary>
        public Dictionary<string, List<string>> Settings
        {
            get
            {
                if (_settings == null)
                {
                    using (var transaction = new TransactionObject<SystemContext>(SystemContext.Open()))
                    {
                        TraceSettings(transaction);
                    }
                }
                return _settings;
            }
            set { _settings = value; }
        }
        /// <summary>
        /// Lazy cache on the same pattern as Settings, backed by TraceDefaults. SetDefault and
        /// SyncDefaults do not update it.
        /// </summary>
        private Dictionary<string, string> Defaults
        {
            get
            {
                if (_defaults == null)
                {
                    using (var transaction = new TransactionObject<SystemContext>(SystemContext.Open()))
                    {
                        TraceDefaults(transaction);
                    }
                }
                return _defaults;
            }
            set { _defaults = value; }
        }

        /// <summary>
        /// Returns the stored value, or the text "NOT SPECIFIED" when the name is missing or its
        /// value is null. The first call may hit the database through Defaults, and a null key
        /// throws ArgumentNullException from Dictionary.ContainsKey.
        /// </summary>
        public string GetDefault(string key)
        {
            if (Defaults.ContainsKey(key) && Defaults[key]!=null)
            {
                return Defaults[key];
            }
            return "NOT SPECIFIED";
        }

        /// <summary>
        /// Encrypts the given password and looks for a user whose domain, login and PassHash all
        /// equal the inputs. A match needs Encrypt to give the same output as the value stored in
        /// PassHash. Returns null when no row matches.
        /// </summary>
        public UserInformation CheckLogin(string domain, string login, string password)
        {
            using (var c = SystemContext.Open())
            {
                var encr = CryptographyHelper.Encrypt(password);
                var user = c.Users.FirstOrDefault(
                    x => x.Domain == domain
                      && x.Login == login
                      && x.PassHash == encr);
                return user;
            }
        }

        /// <summary>
        /// Works as replace-or-insert keyed by the user value passed to Find. Any existing entity
        /// with that key is removed and the given one is added, and a single SaveChanges writes
        /// both steps.
        /// </summary>
        public void AddUser(UserInformation buffUserInformation)
        {
            using (var transaction = SystemContext.Open())
            {
                var userInformation = transaction.Users.Find(buffUserInformation.user);
                if (userInformation != null)
                {
                    transaction.Users.Remove(userInformation);
                }
                transaction.Users.Add(buffUserInformation);
                transaction.SaveChanges();
            }
        }

        /// <summary>
        /// Loads every DefaultValues row of the session user. ToList moves the rows into memory so
        /// Distinct can use DefaultsComparer, which keeps the first row for each name. Without that
        /// step, ToDictionary would throw on a repeated name. For example, rows (theme,a) and
        /// (theme,b) give {theme: a}. On failure the error is logged, rethrown, and _defaults keeps
        /// its old value.
        /// </summary>
        public void TraceDefaults(TransactionObject<SystemContext> transaction)
        {
            long user_id = ServiceController.UsersController.ApiProxy.SessionToken.user_id;
            try
            {
                _defaults =
                        transaction
                            .Context
                            .DefaultValues
                            .Where(x=>x.user_id == user_id)
                            .ToList()
                            .Distinct(new DefaultsComparer())
                            .ToDictionary(x => x.name, y => y.value);
            }
            catch (Exception ex)
            {
                LogsController.Write(GetType(), ex);
                throw;
            }
        }

        /// <summary>
        /// List names are collected across all users, but values are filtered to the session user.
        /// A list that only another user has therefore shows up here as an empty list. Each name
        /// costs one extra query. _settings is replaced before the loop starts, so if an exception
        /// happens mid-loop, the cache is left with only the lists read so far, and the error is
        /// then logged and rethrown.
        /// </summary>
        public void TraceSettings(TransactionObject<SystemContext> transaction)
        {
            long user_id = ServiceController.UsersController.ApiProxy.SessionToken.user_id;
            try
            {
                _settings = new Dictionary<string, List<string>>();
                var settingsListNames =
                        transaction
                            .Context
                            .SettingsLists
                            .Select(x => x.list_name)
                            .Distinct();
                foreach (var listName in settingsListNames)
                {
                    var settingsList = new List<string>();
                    var settingValues =
                            transaction
                                .Context
                                .SettingsLists
                                .Where(x => x.list_name == listName && x.user_id == user_id)
                                .Select(x => x.value);
                    settingsList.AddRange(settingValues);
                    _settings.Add(listName, settingsList);
                }
            }
            catch (Exception ex)
            {
                LogsController.Write(GetType(), ex);
                throw;
            }
        }

        /// <summary>
        /// Convert.ToString turns a null value into an empty string before each pair is upserted
        /// through SetDefault. Nothing is saved here, because the owner of the transaction must
        /// save.
        /// </summary>
        public void SyncDefaults(Dictionary<string, object> dictionary, TransactionObject<SystemContext> transaction)
        {
            long user_id = ServiceController.UsersController.ApiProxy.SessionToken.user_id;
            foreach (var pair in dictionary)
            {
                SetDefault(pair.Key, Convert.ToString(pair.Value), user_id, transaction);
            }
        }

        /// <summary>
        /// Upsert keyed by name plus user_id: it adds a new row or overwrites the value of the
        /// existing one. It only stages the change and does not refresh the _defaults cache.
        /// </summary>
        public void SetDefault(string defaultName, string value, long user_id, TransactionObject<SystemContext> transaction)
        {
            var def = transaction.Context.DefaultValues.FirstOrDefault(x => x.name == defaultName && x.user_id == user_id);
            if (def == null)
            {
                var defaultValue = new DefaultValue
                                       {
                                           name = defaultName,
                                           value = value,
                                           user_id = user_id
                                       };
                transaction.Context.DefaultValues.Add(defaultValue);
            }
            else
            {
                def.value = Convert.ToString(value);
            }
        }

        /// <summary>
        /// The id starts at dateTime.Ticks and rises by one until Find reports it free, so errors
        /// stamped with the same tick still get distinct ids. For example, if tick 100 is taken,
        /// the new row gets 101. The entry is saved at once.
        /// </summary>
        public void AddError(string exceptionName, string message, DateTime dateTime)
        {
            using (var transaction = SystemContext.Open())
            {
                var buff = transaction.ErrorsLogs.Create();
                var id = dateTime.Ticks;
                while (transaction.ErrorsLogs.Find(id) != null) id++;
                buff.id = id;
                buff.DateTime = dateTime;
                buff.ExceptionName = exceptionName;
                buff.Message = message;

                transaction.ErrorsLogs.Add(buff);  
                transaction.SaveChanges();
            }
        }

        /// <summary>
        /// Returns the stored hash for the name and domain pair, or an empty string when no row
        /// exists.
        /// </summary>
        public static string GetHash(string name, string domain)
        {
            using (var context = SystemContext.Open())
            {
                var summary = context.DatabaseSummaries.FirstOrDefault(x => x.name == name && x.domain == domain);
                if (summary == null)
                    return "";
                else
                    return summary.hash;
            }
        }

        /// <summary>
        /// Inserts a new summary, or updates the hash of the existing one, for the name and domain
        /// pair, then saves at once. The existing row is already tracked by the query, and marking
        /// it Modified makes sure the update is written.
        /// </summary>
        public static void SetHash(string name, string hash, string domain)
        {
            
            using (var context = SystemContext.Open())
            {
                var summary =
                        context
                            .DatabaseSummaries
                            .Where(x => x.name == name && x.domain == domain)
                            .ToList()
                            .FirstOrDefault();
                if (summary == null)
                {
                    summary = new DatabaseSummary
                                  {
                                      hash = hash,
                                      name = name,
                                      domain = domain
                                  };
                    context.DatabaseSummaries.Add(summary);
                }
                else
                {
                    summary.hash = hash;
                    context.DatabaseSummaries.Attach(summary);
                    context.Entry(summary).State = EntityState.Modified;
                }
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Makes the local UsersTaxonomies rows under user_id match the given array. It removes
        /// descendants that are not in the array, adds unknown users, and copies parent_id,
        /// username and root onto known ones, all in one SaveChanges. Other exceptions are logged
        /// with a prefixed message and not rethrown. A ThreadAbortException is caught, but the
        /// runtime raises it again at the end of the catch.
        /// </summary>
        public void SynchronizeChilds(UsersTaxonomy[] taxonomies, long user_id)
        {
            try
            {
                using (var context = SystemContext.Open())
                {
                    // The predicate calls a C# method, so it is compiled to a delegate. Where then
                    // runs in memory over the whole table, and haveInParents sends one more query
                    // for each ancestor step.
                    Func<UsersTaxonomy, bool> act = haveInParentsExpression(user_id,context.UsersTaxonomies).Compile();
                    var forRemoveTaxonomies = context.UsersTaxonomies.Where(act).ToArray();

                    IEnumerable<long> actualTaxonomiesIds = taxonomies.Select(x => x.user);
                    // Only descendants whose user is absent from the incoming array are removed.
                    // Every user the array lists, wherever it sits in the tree, is then added or
                    // updated in the loop below.
                    IEnumerable<UsersTaxonomy> exceptTaxonomies = forRemoveTaxonomies.Where(x => !actualTaxonomiesIds.Contains(x.user));
                    context.UsersTaxonomies.RemoveRange(exceptTaxonomies);
                    for (int i = 0; i < taxonomies.Length; i++)
                    {
                        UsersTaxonomy taxonomy = taxonomies[i];
                        // Matching uses the user field alone. When a row is found, the incoming
                        // tree fields overwrite the tracked entity instead of adding a second row.
                        UsersTaxonomy taxonomyEf = context.UsersTaxonomies.FirstOrDefault(x => x.user == taxonomy.user);
                        if (taxonomyEf == null)
                        {
                            context.UsersTaxonomies.Add(taxonomy);
                        }
                        else
                        {
                            taxonomyEf.parent_id = taxonomy.parent_id;
                            taxonomyEf.username = taxonomy.username;
                            taxonomyEf.root = taxonomy.root;
                        }
                    }
                    context.SaveChanges();
                }
            }
            catch (ThreadAbortException)
            {
                //DO NOTHING
            }
            catch (Exception ex)
            {
                LogsController.Write(GetType(),
                                     new Exception("synchronize child users => " + ex.Message + " (" + ex.GetType().Name + ")"));
            }
        }

        /// <summary>
        /// Wraps haveInParents in an expression that captures id and dbSet. EF cannot turn the call
        /// into SQL, so callers compile the expression and run it in memory.
        /// </summary>
        public static System.Linq.Expressions.Expression<Func<UsersTaxonomy, bool>> haveInParentsExpression(long id, DbSet<UsersTaxonomy> dbSet)
        {
            return entity => haveInParents(entity, id, dbSet);
        }

        /// <summary>
        /// Walks up through parent_id and returns true when the entity or any of its ancestors has
        /// parent_id equal to id, so direct children count. It returns false once a parent row is
        /// missing. For example, with id 1, an entity with parent 5, and row 5 with parent 1, the
        /// walk goes to row 5 and returns true.
        /// </summary>
        private static bool haveInParents(UsersTaxonomy entity, long id, DbSet<UsersTaxonomy> dbSet)
        {
            if (entity!=null)
            {
                if (entity.parent_id != id)
                {
                    return haveInParents(dbSet.FirstOrDefault(x=>x.user==entity.parent_id),id, dbSet);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same sync pattern, applied to the visible-user rows owned by user_id. Rows are removed
        /// when their visible_user_id is not in the array, and rows are matched by the pair of
        /// user_id and visible_user_id. Errors are logged and swallowed, like in SynchronizeChilds.
        /// </summary>
        public void SynchronizeVisibleUsers(InventoryTaxonomy[] taxonomies, long user_id)
        {
            try
            {
                using (var context = SystemContext.Open())
                {
                    // Only rows whose owner equals the user_id argument are candidates for
                    // removal, while the loop below looks rows up by each taxonomy's own user_id.
                    var forRemoveTaxonomies = context.InventoryTaxonomies.Where(x => x.user_id == user_id).ToArray();
                    IEnumerable<long> actualTaxonomiesIds = taxonomies.Select(x => x.visible_user_id);
                    IEnumerable<InventoryTaxonomy> exceptTaxonomies = forRemoveTaxonomies.Where(x => !actualTaxonomiesIds.Contains(x.visible_user_id));
                    context.InventoryTaxonomies.RemoveRange(exceptTaxonomies);

                    for (int i = 0; i < taxonomies.Length; i++)
                    {
                        InventoryTaxonomy taxonomy = taxonomies[i];
                        InventoryTaxonomy taxonomyEf = context.InventoryTaxonomies.FirstOrDefault(x => x.user_id == taxonomy.user_id && x.visible_user_id == taxonomy.visible_user_id);
                        if (taxonomyEf == null)
                        {
                            context.InventoryTaxonomies.Add(taxonomy);
                        }
                        else
                        {
                            // The row was found by these same two fields, so these assignments
                            // write back values it already has.
                            taxonomyEf.visible_user_id = taxonomy.visible_user_id;
                            taxonomyEf.user_id = taxonomy.user_id;
                        }
                    }
                    context.SaveChanges();
                }
            }
            catch (ThreadAbortException)
            {
                //DO NOTHING
            }
            catch (Exception ex)
            {
                LogsController.Write(GetType(),
                                     new Exception("synchronize visible users => " + ex.Message + " (" + ex.GetType().Name + ")"));
            }
        }

        /// <summary>
        /// Every call adds a new row holding the RSA-encrypted password and the current local time.
        /// RestoreLastLogin picks the newest row by that timestamp. A failed save is reported on
        /// the console and otherwise ignored.
        /// </summary>
        public void SaveLastLogin(string domain, string login, string password, string local)
        {
            using (SystemContext context = SystemContext.Open())
            {
                string rsapass = CryptographyHelper.EncryptRsa(password);
                var lastLoginInfo = new LastLoginInfo
                {
                    domain = domain,
                    login = login,
                    rsapass = rsapass,
                    localization = local,
                    timeStamp = DateTime.Now
                };
                context.LastLoginInfos.Add(lastLoginInfo);
                try
                {
                    context.SaveChanges();
                }
                catch (Exception)
                {
                    ConsoleHelper.WriteLine("Login saving are cancelled");
                }
            }
        }

        /// <summary>
        /// Each user keeps one row with device type "CAM_DEVICE". The row is created on first use,
        /// and later calls only overwrite device_name. Save errors are logged, not thrown.
        /// </summary>
        public void SaveLastUserVideoDevice(long user_id, string deviceName)
        {
            using (SystemContext context = SystemContext.Open())
            {
                var buffSettings = context.DevicesSettings.FirstOrDefault(x => x.user_id == user_id && x.device_type == "CAM_DEVICE");
                if (buffSettings == null)
                {
                    buffSettings = new DevicesSettings {device_type = "CAM_DEVICE",user_id = user_id};
                    context.DevicesSettings.Add(buffSettings);
                }
                buffSettings.device_name = deviceName;
                try
                {
                    context.SaveChanges();
                }
                catch (Exception ex)
                {
                    LogsController.Write(GetType(),ex);
                }
            }
        }

        /// <summary>
        /// Reads the row written by SaveLastUserVideoDevice. It returns an empty string when no row
        /// exists; otherwise it returns the stored device_name, which may be null.
        /// </summary>
        public string GetLastUserVideoDevice(long user_id)
        {
            using (SystemContext context = SystemContext.Open())
            {
                var buffSettings = context.DevicesSettings.FirstOrDefault(x => x.user_id == user_id && x.device_type == "CAM_DEVICE");
                if (buffSettings == null)return string.Empty;
                return buffSettings.device_name;
            }
        }

        /// <summary>
        /// Clears password first, so callers get an empty string when nothing matches. With a
        /// domain and a login, it fills in the password from the newest row for that pair. With
        /// only a domain, it fills in the login and password of the newest row in that domain. With
        /// no domain, the newest row overall gives the domain, login, password and localisation.
        /// Localisation only changes in that last case.
        /// </summary>
        public void RestoreLastLogin(ref string domain, ref string login, ref string password, ref string localisation)
        {
            using (SystemContext context = SystemContext.Open())
            {
                password = string.Empty;
                if (!string.IsNullOrEmpty(domain))
                {
                    // Local copies are needed because lambdas cannot capture ref parameters.
                    var dom = domain;
                    var log = login;
                    var lastLoginInfoByDomain = context.LastLoginInfos.Where(x => x.domain == dom);
                    if (!string.IsNullOrEmpty(login))
                    {
                        var lastLoginInfo =
                                lastLoginInfoByDomain.OrderByDescending(x => x.timeStamp).FirstOrDefault(x => x.login == log);
                        if (lastLoginInfo != null)
                        {
                            password = CryptographyHelper.DecryptRsa(lastLoginInfo.rsapass); ;
                        }
                    }
                    else
                    {
                        var second = lastLoginInfoByDomain.OrderByDescending(x => x.timeStamp).FirstOrDefault();
                        if (second != null)
                        {
                            login = second.login;
                            password = CryptographyHelper.DecryptRsa(second.rsapass); ;
                        }
                    }
                }
                else
                {
                    var lastLoginInfo = context.LastLoginInfos.OrderByDescending(x => x.timeStamp).FirstOrDefault();
                    if (lastLoginInfo != null)
                    {
                        domain = lastLoginInfo.domain;
                        login = lastLoginInfo.login;
                        password = CryptographyHelper.DecryptRsa(lastLoginInfo.rsapass); ;
                        // When the stored row has no localisation, the localization controller's
                        // configured default name is used.
                        localisation = lastLoginInfo.localization ?? LocalizationControllerConfig.DefaultLocalisationName;
                    }
                }
            }
        }

        /// <summary>
        /// Where runs in the database and returns the rows whose root is the session user. The
        /// compiled projection switches to in-memory enumeration. AddRange materializes the proxies
        /// before the context is disposed, which enumerating later would not allow.
        /// </summary>
        public UserProxy[] GetChilds()
        {
            var buffForProxy = new List<UserProxy>();
            long current = ServiceController.UsersController.ApiProxy.SessionToken.user_id;
            using (var context = SystemContext.Open())
            {
                IEnumerable<UserProxy> proxies = context.UsersTaxonomies.Where(x => x.root == current).Select(UserProxy.GetProxyPredicate().Compile());
                buffForProxy.AddRange(proxies);
            }
            return buffForProxy.ToArray();
        }

        /// <summary>
        /// Uses the caller's context and leaves it open. Returns null when no row has that user
        /// value.
        /// </summary>
        public UsersTaxonomy GetUserTaxonomyByUserIdByTransaction(SystemContext context, long user_id)
        {
            var result = context.UsersTaxonomies.FirstOrDefault(x => x.user == user_id);
            return result;
        }

        /// <summary>
        /// Opens and disposes its own context for one lookup, and returns null when no user
        /// matches.
        /// </summary>
        public UserInformation GetUserByUserId(long user_id)
        {
            using (var context = SystemContext.Open())
            {
                var result = context.Users.FirstOrDefault(x => x.user == user_id);
                return result;
            }
        }

        public UserInformation GetUserByUserIdByTransaction(SystemContext context, long user_id)
        {
            var result = context.Users.FirstOrDefault(x => x.user == user_id);
            return result;
        }

        /// <summary>
        /// Returns only the visible_user_id values owned by current, read without change tracking.
        /// The array is empty when there are none.
        /// </summary>
        public long[] GetInventoryUsersIds(long current)
        {
            using (var context = SystemContext.Open())
            {
                var result = context.InventoryTaxonomies.Where(x => x.user_id == current).AsNoTracking().Select(x => x.visible_user_id).ToArray();
                return result;
            }
        }

        /// <summary>
        /// Pairs listsKeys[i] with listNames[i]. A length mismatch throws before anything is
        /// staged. Each pair is synced through SetSetting into the caller's transaction without
        /// saving.
        /// </summary>
        public void SyncSettings(Dictionary<string, object> dictionary, TransactionObject<SystemContext> transaction, string[] listsKeys, string[] listNames)
        {
            if (listNames.Length != listsKeys.Length)
            {
                throw new ArgumentException("listNames and listKeys must have equal length");
            }
            long user_id = ServiceController.UsersController.ApiProxy.SessionToken.user_id;
            for (int i = 0; i < listsKeys.Length; i++)
            {
                string listKey = listsKeys[i];
                string listName = listNames[i];
                SetSetting(dictionary, listKey, listName, user_id, transaction);
            }
        }
        /// <summary>
        /// A missing key throws KeyNotFoundException from the indexer. A value that is not a
        /// Dictionary&lt;string, object&gt; is skipped quietly. Otherwise the list's values are
        /// synced first, and then its default is set.
        /// </summary>
        private void SetSetting(Dictionary<string, object> dictionary, string listKey, string listName, long user_id, TransactionObject<SystemContext> transaction)
        {
            var settingsDictionary = dictionary[listKey] as Dictionary<string, object>;
            if (settingsDictionary == null)
            {
                return;
            }
            SyncList
               (
                   settingsDictionary,
                   listName,
                   user_id,
                   transaction
               );
            SetDefaultSettingValue
                (
                    settingsDictionary,
                    listName,
                    user_id,
                    transaction
                );
        }
        /// <summary>
        /// The list's default is stored as a DefaultValues row named after the list, so
        /// Defaults[listName] returns it after a reload. A null value under the default key throws
        /// on ToString.
        /// </summary>
        private void SetDefaultSettingValue(Dictionary<string, object> settingsDictionary, string listName, long user_id, TransactionObject<SystemContext> transaction)
        {
            var defaultValue = settingsDictionary[JsonKeys.SettingsSynchronizationConfig.DefaultValueOfSettingsKey].ToString();
            SetDefault
                (
                    listName,
                    defaultValue,
                    user_id,
                    transaction
                );
        }

        /// <summary>
        /// Reconciles the user's stored values for one list with the incoming available values. For
        /// example, local {a, b} and available [b, c] remove a and add c. If the available-values
        /// entry is not a List&lt;object&gt;, the as cast gives null and Select throws.
        /// </summary>
        private void SyncList(Dictionary<string, object> settingsDictionary, string listName, long user_id, TransactionObject<SystemContext> transaction)
        {
            var availableValues = settingsDictionary[JsonKeys.SettingsSynchronizationConfig.AvaliableValuesKey] as List<object>;
            var availableValuesCleared = availableValues.Select(x => x.ToString());
            var localSettings =
                    transaction.Context.SettingsLists
                        .Where(x => x.user_id == user_id && x.list_name == listName);
            var localSettingsValues = localSettings.Select(x => x.value);

            // These queries are deferred. The in-memory value list becomes an SQL IN test, and
            // each set is computed when its foreach runs.
            var settingsForRemove =
                localSettings
                    .Where(x => !availableValuesCleared.Contains(x.value));
            // localSettingsValues is queried from the database and not from staged changes, so
            // values removed above still count as present. That does no harm, because removed
            // values are never in the available list.
            var settingsForAdding = availableValuesCleared.Where(x => !localSettingsValues.Contains(x));

            foreach (var setting in settingsForRemove)
            {
                transaction.Context.SettingsLists.Remove(setting);
            }
            foreach (var value in settingsForAdding)
            {
                transaction.Context.SettingsLists.Add
                    (
                        new SettingsList
                        {
                            list_name = listName,
                            user_id = user_id,
                            value = value
                        }
                    );
            }
        }

        /// <summary>
        /// Two defaults count as equal when their names have equal hash codes. TraceDefaults uses
        /// this comparer to collapse rows with a repeated name before building its dictionary.
        /// </summary>
        internal class DefaultsComparer : IEqualityComparer<DefaultValue>
        {
            public bool Equals(DefaultValue x, DefaultValue y)
            {
                return GetHashCode(x) == GetHashCode(y);
            }

            public int GetHashCode(DefaultValue obj)
            {
                return obj.name.GetHashCode();
            }
        }
    }
}
