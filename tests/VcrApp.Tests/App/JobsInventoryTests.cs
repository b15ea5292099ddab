using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using PRIDALOR.PRIDALOR.Session;
using VcrApp.Code.Configs;
using VcrApp.Code.Containers;
using VcrApp.Code.Controllers;
using VcrApp.Code.Controllers.ContentControllers;
using VcrApp.Code.Controllers.ServiceControllers.LoginsController.Strategies;
using VcrApp.Code.Filters;
using VcrApp.Code.Helpers;
using VcrApp.Code.Models;
using VcrApp.Entities;
using Xunit;

namespace VcrApp.Tests.App
{
    // Most jobs reach ServiceController (its static members are a WPF App and window), which Mono can't load; these are the
    // parts of the jobs that run without it.
    public class JobsInventoryTests
    {
        // The filter chain user -> vehicle type (MotorizedTypeFilter, used by VehicleTypeFilterWrapper) -> title -> make
        // -> model -> trim, each narrowing what the previous one left; a value below 1 lets everything through.
        [Fact]
        public void FiltersNarrowVehicleListInChainOrder()
        {
            var vehicles = new[]
            {
                new VehicleProxy { vehicle_id = 1, user = 1, motorized_type = 1, vehicle_state = 3, make = 10, model = 100, trim = 1000 },
                new VehicleProxy { vehicle_id = 2, user = 2, motorized_type = 1, vehicle_state = 3, make = 10, model = 100, trim = 1000 },
                new VehicleProxy { vehicle_id = 3, user = 1, motorized_type = 2, vehicle_state = 3, make = 10, model = 100, trim = 1000 },
                new VehicleProxy { vehicle_id = 4, user = 1, motorized_type = 1, vehicle_state = 1, make = 10, model = 101, trim = 1001 },
                new VehicleProxy { vehicle_id = 5, user = 1, motorized_type = 1, vehicle_state = 3, make = 11, model = 110, trim = 1100 },
            };
            IFilter[] chain = { new UsersFilter { Value = 1 }, new MotorizedTypeFilter { Value = 1 }, new TitleFilter(), new MakeFilter { Value = 10 }, new ModelFilter(), new TrimFilter() };

            Assert.Equal(new long[] { 1, 4 }, chain.Aggregate((IEnumerable<VehicleProxy>)vehicles, (list, filter) => filter.Filter(list)).Select(x => x.vehicle_id));
            chain[2].Value = 3;
            Assert.Equal(new long[] { 1 }, chain.Aggregate((IEnumerable<VehicleProxy>)vehicles, (list, filter) => filter.Filter(list)).Select(x => x.vehicle_id));
        }

        // An online login reuses a cached session only for the same domain, login and password and only within
        // LoginCacheActualTimeSeconds; otherwise it signs in again.
        [Fact]
        public void LoginCacheGivesSessionOnlyWhileFreshAndForSameCredentials()
        {
            var session = ApiSession.Create(1, "d", "l", 5, "token", "uuid", true, "l");
            LiveLoginSessionCache.SuccefullyLoginCache.Clear();
            LiveLoginSessionCache.SuccefullyLoginCache.Add(new SuccefullyLoginCache { domain = "d", login = "l", password = "p", signingTime = DateTime.Now.AddSeconds(NetworkingConfig.LoginCacheActualTimeSeconds), SuccefullSession = session });
            LiveLoginSessionCache.SuccefullyLoginCache.Add(new SuccefullyLoginCache { domain = "old", login = "l", password = "p", signingTime = DateTime.Now.AddSeconds(-1), SuccefullSession = session });

            Assert.Same(session, LiveLoginSessionCache.checkCache("d", "l", "p"));
            Assert.Same(ApiSession.NullSession, LiveLoginSessionCache.checkCache("d", "l", "other"));
            Assert.Same(ApiSession.NullSession, LiveLoginSessionCache.checkCache("old", "l", "p"));
        }

        // The login form gets back the newest login's domain, login and language; the password comes back empty, as
        // the remembered password's key is a placeholder.
        [Fact]
        public void LastLoginIsRestoredWithoutItsPassword()
        {
            DatabasesController.CheckSystemDatabase();
            var model = new SystemModel();
            model.SaveLastLogin("older.example", "old", "pw", "English");
            model.SaveLastLogin("newest.example", "clerk", "secret", "Deutsch");
            string domain = "", login = "", password = "x", localization = "";

            model.RestoreLastLogin(ref domain, ref login, ref password, ref localization);
            Assert.Equal(new[] { "newest.example", "clerk", "", "Deutsch" }, new[] { domain, login, password, localization });
        }

        // The domain typed into the login form reaches the ping and the sign-in as a bare host name, whether it
        // was typed with http://, https://, www. or a trailing slash.
        [Fact]
        public void LoginDomainLosesSchemeWwwAndSlash()
        {
            var clearDomain = typeof(MainWindowController).GetMethod("ClearDomain", BindingFlags.NonPublic | BindingFlags.Static);

            Assert.Equal("host.example", clearDomain.Invoke(null, new object[] { "http://www.host.example/" }));
            Assert.Equal("host.example", clearDomain.Invoke(null, new object[] { "https://host.example" }));
        }

        // The VIN trim window: applying it with its "Select Available Trim" placeholder still selected does nothing.
        [Fact]
        public void TrimPlaceholderAcceptDoesNothing()
        {
            DecodedTrimObject.SelectTrimFromList().Accept();
        }

        // The barcode window's last camera is kept per user: saving again replaces it, another user has none.
        [Fact]
        public void LastVideoDeviceIsKeptPerUser()
        {
            DatabasesController.CheckSystemDatabase();
            var model = new SystemModel();
            var user = DateTime.Now.Ticks;
            model.SaveLastUserVideoDevice(user, "first camera");
            model.SaveLastUserVideoDevice(user, "second camera");

            Assert.Equal("second camera", model.GetLastUserVideoDevice(user));
            Assert.Equal("", model.GetLastUserVideoDevice(user + 1));
        }

        // The images of a vehicle that leaves the inventory are removed, and only its own: not those of a vehicle
        // whose id starts with its id.
        [Fact]
        public void RemovingVehicleImagesKeepsThoseOfLongerVehicleId()
        {
            File.WriteAllBytes(ImagesHelper.BuildPath(ImagesHelper.CreateName("1", 7701)), new byte[] { 1 });
            File.WriteAllBytes(ImagesHelper.BuildPath(ImagesHelper.CreateName("1", 77012)), new byte[] { 1 });

            ImagesHelper.RemoveVehicleEntries(7701);
            Assert.False(File.Exists(ImagesHelper.BuildPath(ImagesHelper.CreateName("1", 7701))));
            Assert.True(File.Exists(ImagesHelper.BuildPath(ImagesHelper.CreateName("1", 77012))));
        }

        // The online check pings the login's domain: a host answers and Start raises Connected; a "host:port" text is
        // no host, so it counts as offline.
        [Fact]
        public void OnlineCheckAnswersForAHostAndNotForHostAndPort()
        {
            var controller = new OnlineStatusController();
            var connected = false;
            controller.Connected += (sender, args) => connected = true;
            controller.Start("127.0.0.1", 3000);
            controller.Stop();

            Assert.True(connected);
            Assert.False(controller.CheckConnection("127.0.0.1:8080"));
        }
    }
}
