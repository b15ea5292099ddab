using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using PRIDALOR.PRIDALOR;
using PRIDALOR.PRIDALOR.Helpers;
using PRIDALOR.PRIDALOR.Objects.Inventory;
using PRIDALOR.PRIDALOR.Objects.User;
using PRIDALOR.PRIDALOR.Session;
using VcrApp.Code.Configs;
using JsonKeys = VcrApp.Code.Configs.JsonKeys;
using VcrApp.Code.Controllers;
using VcrApp.Code.Controllers.ServiceControllers.ValidationController.Validators;
using VcrApp.Code.Helpers;
using VcrApp.Code.LoadingQueue;
using VcrApp.Code.Models;
using VcrApp.Entities.ReportEntities;
using VcrApp.Entities.ServiceEntities;
using VcrApp.Entities.SystemEntities;
using VcrApp.Serializers;
using VcrApp.UC.ReportEditor;
using VcrLocalization.Localization;
using VcrUtilsLib.WorkingQueue;
using Xunit;

namespace VcrApp.Tests.App
{
    // The sync jobs against the stand-in server. Each job's own driver (bridge, controller, ParseVehiclesList, the queue's
    // Start) reads ServiceController or a context's Open() without domain, which Mono can't reach; these run the part
    // below it that does the work, with the calls the driver makes.
    public class JobsSyncTests : IClassFixture<ApiServerFixture>
    {
        private readonly ApiServerFixture _server;
        private readonly string _domain = "jobs" + Guid.NewGuid().ToString("N");

        public JobsSyncTests(ApiServerFixture server)
        {
            _server = server;
        }

        private PridaLorProxy signIn()
        {
            var proxy = new PridaLorProxy();
            var user = JsonHelper.GetSignInRestObject(proxy.SignIn(_server.Domain, "inspector", "secret1")).Single();
            proxy.SessionToken = ApiSession.Create(user.site_id, _server.Domain, "inspector", user.user_id, user.token, proxy.UUid, user.vin_decode_access, "inspector");
            return proxy;
        }

        // Each server default becomes one DefaultValue row of the user; syncing again updates, never duplicates.
        [Fact]
        public void SettingsDefaultsAreWrittenOncePerUser()
        {
            DatabasesController.CheckSystemDatabase();
            var defaults = (Dictionary<string, object>)JsonHelper.GetJsonDictionary(signIn().GetSettings())[JsonKeys.SettingsSynchronizationConfig.DefaultsKey];
            var user = DateTime.Now.Ticks;
            var model = new SystemModel();
            for (var round = 0; round < 2; round++)
                using (var transaction = new TransactionObject<SystemContext>(SystemContext.Open()))
                {
                    foreach (var pair in defaults) model.SetDefault(pair.Key, Convert.ToString(pair.Value) + round, user, transaction);
                    transaction.Commit();
                }

            using (var context = SystemContext.Open())
                Assert.Equal(defaults.OrderBy(x => x.Key).Select(x => x.Key + "=" + x.Value + "1"),
                    context.DefaultValues.Where(x => x.user_id == user).ToList().OrderBy(x => x.name).Select(x => x.name + "=" + x.value));
        }

        // Each settings list of the server becomes the user's SettingsList rows and its default; a value the server
        // drops is removed at the next sync. SyncSettings reads the session's user from ServiceController, so its step per
        // list runs here with the user that it passes.
        [Fact]
        public void SettingsListFollowsTheServer()
        {
            DatabasesController.CheckSystemDatabase();
            var settings = JsonHelper.GetJsonDictionary(signIn().GetSettings());
            var key = JsonKeys.SettingsSynchronizationConfig.FacilitatedAuctionSettingsKey;
            var user = DateTime.Now.Ticks;
            Action sync = () =>
            {
                using (var transaction = new TransactionObject<SystemContext>(SystemContext.Open()))
                {
                    typeof(SystemModel).GetMethod("SetSetting", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new SystemModel(),
                        new object[] { settings, key, JsonKeys.SettingsSynchronizationConfig.FacilitatedAuctionSettingsListName, user, transaction });
                    transaction.Commit();
                }
            };
            sync();
            ((List<object>)((Dictionary<string, object>)settings[key])[JsonKeys.SettingsSynchronizationConfig.AvaliableValuesKey]).RemoveAt(0);
            sync();

            using (var context = SystemContext.Open())
            {
                Assert.Equal(new[] { "south sale" }, context.SettingsLists.Where(x => x.user_id == user).Select(x => x.value));
                Assert.Equal("north sale", context.DefaultValues.Single(x => x.user_id == user).value);
            }
        }

        // The child and visible users of a sign-in are stored as LiveLoginStrategy hands them on; the inventory shows
        // the visible users, and one that the server no longer lists is dropped.
        [Fact]
        public void SignInChildAndVisibleUsersGiveTheInventoryUsers()
        {
            DatabasesController.CheckSystemDatabase();
            var proxy = new PridaLorProxy();
            var answer = JsonHelper.GetSignInRestObject(proxy.SignIn(_server.Domain, "inspector", "secret1")).Single();
            var model = new SystemModel();
            model.SynchronizeChilds(answer.child_users.Select(x => new UsersTaxonomy { parent_id = x.parent_id, user = x.id, username = x.name, root = answer.user_id }).ToArray(), answer.user_id);
            Func<IEnumerable<UsersTaxonomyRestObject>, InventoryTaxonomy[]> visible = users => users.Select(x => new InventoryTaxonomy { user_id = answer.user_id, visible_user_id = x.id }).ToArray();
            model.SynchronizeVisibleUsers(visible(answer.inventory_users), answer.user_id);

            using (var context = SystemContext.Open())
                Assert.Equal(new[] { "Ann Inspector", "Bob Helper" }, context.UsersTaxonomies.Where(x => x.root == answer.user_id).OrderBy(x => x.user).Select(x => x.username));
            Assert.Equal(new long[] { 1, 2 }, model.GetInventoryUsersIds(answer.user_id).OrderBy(x => x));
            model.SynchronizeVisibleUsers(visible(answer.inventory_users.Take(1)), answer.user_id);
            Assert.Equal(new long[] { 1 }, model.GetInventoryUsersIds(answer.user_id));
        }

        // The translation archive that the server packs is downloaded and unpacked into the translations folder, and
        // its language is found there. The archive lies beside the folder: under Mono the folder's listing spells the
        // path of PathConfigs.LocalizationArchive with another separator, so the old files' clean-up would take it too.
        [Fact]
        public void TranslationArchiveIsDownloadedAndItsLanguageFound()
        {
            LocalizationController.DownloadFreshLocalizations(Path.GetTempFileName(), "http://" + _server.Domain + "/vir/localization.rar", PathConfigs.LocalizationsDirectory);
            try
            {
                LocalizationController.CheckForLocalization(PathConfigs.LocalizationsDirectory);
                Assert.Equal(new[] { "Deutsch" }, LocalizationController.Localizations.Keys);
            }
            finally
            {
                LocalizationController.Localizations.Clear();
            }
        }

        // Vehicles of the server's etags are stored with their fields (the year as its look-up id), etag and report
        // flag; a vehicle made locally with the same VIN (id = |ReportId hash|) takes the server's id; a later
        // download of a changed vehicle updates the same row.
        [Fact]
        public void InventoryDownloadStoresVehiclesAndUpdatesThemInPlace()
        {
            var proxy = signIn();
            DatabasesController.CreateInventoryDbConnection(_domain).CreateDatabaseStructure(DataLayerConfigs.GetInventoryDDL());
            var local = new Vehicle { vin = "1FTFW1EF5BFA00001", ReportId = Guid.NewGuid().ToString() };
            local.vehicle_id = Math.Abs(local.ReportId.GetHashCode());
            using (var context = VcrContext.Open(_domain))
            {
                context.Vehicles.Add(local);
                context.SaveChanges();
            }
            var etags = EtagSerializer.Deserialize(proxy.GetEtags());
            var haveReport = etags.Where(x => x.vcr_exists).Select(x => x.vehicle_id).ToList();
            var vehicles = JsonHelper.GetVehicleRestResponseObjectsManual(proxy.GetVehiclesBath(etags.Select(x => x.vehicle_id).ToArray()));
            Action download = () =>
            {
                using (var transaction = new TransactionObject<VcrContext>(VcrContext.Open(_domain)))
                {
                    foreach (var vehicle in vehicles) VehicleSerializer.Deserialize(vehicle, transaction, haveReport);
                    transaction.Commit();
                }
            };
            download();
            var changed = vehicles[0];
            changed.e_tag_vehicle = "changed";
            changed.stock = "S-new";
            vehicles[0] = changed;
            download();

            using (var context = VcrContext.Open(_domain))
            {
                var stored = context.Vehicles.OrderBy(x => x.vehicle_id).ToList();
                Assert.Equal(new long[] { 101, 102 }, stored.Select(x => x.vehicle_id));
                Assert.Equal(local.id, stored[1].id);
                Assert.Equal(new[] { "changed", "v102-1" }, stored.Select(x => x.etag));
                Assert.Equal(new[] { "S-new", "S-102" }, stored.Select(x => x.stock));
                Assert.Equal(new long[] { 43, 51 }, stored.Select(x => x.year)); // model years 2003 and 2011 as lu_year ids
                Assert.Equal(new[] { true, false }, stored.Select(x => x.vcr_report_exists));
            }
        }

        // A downloaded report keeps its street address and its physical location apart; the location "dc" takes the code.
        [Fact]
        public void DownloadedReportKeepsAddressAndPhysicalLocationApart()
        {
            var report = new VehicleInspectionReport { LocationAndContact = new LocationAndContact() };
            var served = new VehicleReportRestResponseObject { physical_address = "1 Main St", physical_location_ind = DefaultValuesConfig.PhysicalLocationCodeActivationId, physical_location_code = "L7", facilitated_auction_code = "FA1", inspection_company_id = "IC1" };
            typeof(VehicleInspectionReportDeserializingHelper).GetMethod("setLocation", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { report, served });

            Assert.Equal(new[] { "1 Main St", DefaultValuesConfig.PhysicalLocationCodeActivationId, "L7" },
                new[] { report.LocationAndContact.Address, report.LocationAndContact.PhysicalLocation, report.LocationAndContact.PhysicalLocationCode });
        }

        // A queued image downloads into the images folder under <vehicle>-<global id>; a missing one fails after the
        // retries and leaves no file.
        [Fact]
        public void QueuedImageIsDownloadedUnderItsProgramName()
        {
            var token = signIn().SessionToken;
            var bytes = new byte[] { 0xFF, 0xD8, 1, 2, 3, 0xFF, 0xD9 };
            File.WriteAllBytes(Path.Combine(_server.DataDirectory, "images", "4242.jpg"), bytes);
            File.Delete(ImagesHelper.BuildPath("101-4242"));
            Func<long, string> url = id => string.Format("http://{0}/api/vehicle/image/uuid/{1}/token/{2}/imagename/{3}.jpg",
                token.Domain, token.Uuid, token.TokenId, ImagesHelper.CreateName(id.ToString(), 101));

            Assert.True(new AwaitableImage(url(4242), 4242, 101).Do(false));
            Assert.Equal(bytes, File.ReadAllBytes(ImagesHelper.BuildPath("101-4242")));

            Assert.ThrowsAny<Exception>(() => new AwaitableImage(url(4243), 4243, 101).Do(false));
            Assert.False(File.Exists(ImagesHelper.BuildPath("101-4243")));
        }

        // An image that the server answers empty is not kept, so a later sync downloads it again.
        [Fact]
        public void EmptyServedImageIsNotKept()
        {
            var token = signIn().SessionToken;
            File.WriteAllBytes(Path.Combine(_server.DataDirectory, "images", "4244.jpg"), new byte[0]);
            File.Delete(ImagesHelper.BuildPath("101-4244"));
            var url = string.Format("http://{0}/api/vehicle/image/uuid/{1}/token/{2}/imagename/{3}.jpg",
                token.Domain, token.Uuid, token.TokenId, ImagesHelper.CreateName("4244", 101));

            Assert.False(new AwaitableImage(url, 4244, 101).Do(false));
            Assert.False(File.Exists(ImagesHelper.BuildPath("101-4244")));
        }

        // Every queued file is done once, whichever worker ends first, and the queue reports its end once. Start reads
        // ServiceController, so its two steps that run the workers are called here.
        [Fact]
        public void QueueWorkersDoEveryFileAndFinishOnce()
        {
            var queue = LoadingQueue<TimedFile>.Instance;
            foreach (var delay in new[] { 300, 0, 0 }) queue.Add(new TimedFile { Name = "file" + delay, Delay = delay });
            var finished = 0;
            queue.ReportProgress = (sender, args) => { };
            queue.Finished = (sender, args) => Interlocked.Increment(ref finished);
            foreach (var name in new[] { "PrepareWorkers", "runWorkers" })
                typeof(LoadingQueue<TimedFile>).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(queue, null);
            Thread.Sleep(1500);

            Assert.Equal(3, TimedFile.DoneCount);
            Assert.Equal(1, finished);
        }

        public class TimedFile : IAwaitableFile
        {
            public static int DoneCount;
            public string Url { get; set; }
            public string Name { get; set; }
            public bool Downloaded { get; set; }
            public EventHandler<AwaitableWorkFinishedArgs> Done { get; set; }
            public int Delay { get; set; }
            public bool Do(bool highPriority) { Thread.Sleep(Delay); Downloaded = true; Interlocked.Increment(ref DoneCount); return true; }
        }

        // The pricing validator passes a filled form and names each price left at zero.
        [Fact]
        public void PricingValidatorNamesEachZeroPrice()
        {
            var pricing = (UC_Pricing)FormatterServices.GetUninitializedObject(typeof(UC_Pricing));
            var boxes = Enumerable.Range(0, 4).Select(x => (NumericTextBox)FormatterServices.GetUninitializedObject(typeof(NumericTextBox))).ToArray();
            pricing.StartingbidTextBox = boxes[0];
            pricing.FloorPriceTextBox = boxes[1];
            pricing.BidIncrementTextBox = boxes[2];
            pricing.BuyNowPriceTextBox = boxes[3];
            var messages = new[] { LocalizedContentConfig.Validation_StartingBidAlert, LocalizedContentConfig.Validation_FloorPriceAlert,
                LocalizedContentConfig.Validation_BidIncrementAlert, LocalizedContentConfig.Validation_BuyNowAlert };
            var validator = new PricingValidator(pricing, null);

            for (var zero = -1; zero < 4; zero++)
            {
                for (var i = 0; i < 4; i++) boxes[i].Value = i == zero ? 0 : 100 + i;
                Assert.Equal(zero < 0, validator.Valid());
                Assert.Equal(messages.Where((x, i) => i == zero).Select(LocalizationController.Translate), validator.Errors);
            }
        }
    }
}
