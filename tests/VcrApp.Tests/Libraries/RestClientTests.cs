/*
 * Runs PridaLorProxy against the local API server from ApiServerFixture, which xUnit creates once
 * and shares across the tests in this class. Domain is the server's host, and DataDirectory is a
 * folder for files sent or received. Most tests first sign in through signIn, which turns the
 * SignIn JSON into a session, then call one endpoint and parse its JSON with JsonHelper or
 * ServiceStack's JsonSerializer. The tests cover sign-in rules, downloads of etags, vehicles and
 * reports, image and report uploads, look-ups, settings, VIN decoding, grading, and the proxy's
 * timing and saving events.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using PRIDALOR.PRIDALOR;
using PRIDALOR.PRIDALOR.Config;
using PRIDALOR.PRIDALOR.Exceptions;
using PRIDALOR.PRIDALOR.Helpers;
using PRIDALOR.PRIDALOR.Objects.Inventory;
using PRIDALOR.PRIDALOR.Session;
using ServiceStack.Text;
using Xunit;

namespace VcrApp.Tests.Libraries
{
    public class RestClientTests : IClassFixture<ApiServerFixture>
    {
        /// <summary>
        /// xUnit sets this through the constructor, so the same server instance backs every test
        /// here.
        /// </summary>
        private readonly ApiServerFixture _server;

        public RestClientTests(ApiServerFixture server)
        {
            _server = server;
        }

        // As LiveLoginStrategy does: SignIn, GetSignInRestObject, then the session the other calls send.
        private PridaLorProxy signIn(string login = "inspector", string password = "secret1")
        {
            var proxy = new PridaLorProxy();
            // Single requires the sign-in reply to hold exactly one user record.
            var user = JsonHelper.GetSignInRestObject(proxy.SignIn(_server.Domain, login, password)).Single();
            // The session ties the returned token to this proxy's UUid, and the later calls depend
            // on that pairing, as the other-device case shows.
            proxy.SessionToken = ApiSession.Create(user.site_id, _server.Domain, login, user.user_id, user.token, proxy.UUid, user.vin_decode_access, login);
            return proxy;
        }

        [Fact]
        public void SignInGivesSessionAndRefusesWrongPasswordAndTokenOfOtherDevice()
        {
            var proxy = signIn();
            Assert.Equal(1, proxy.SessionToken.user_id);
            // The sign-in reply also lists child users, here ids 1 and 2.
            Assert.Equal(new long[] { 1, 2 }, JsonHelper.GetSignInRestObject(proxy.SignIn(_server.Domain, "inspector", "secret1"))[0].child_users.Select(x => x.id));

            // A wrong password makes the proxy throw BadServerReturnsException carrying the
            // server's error text.
            var wrong = Assert.Throws<BadServerReturnsException>(() => new PridaLorProxy().SignIn(_server.Domain, "inspector", "nope"));
            Assert.StartsWith("Invalid login or password", wrong.Message);

            var otherDevice = new PridaLorProxy();
            // This session has the same token and user but another proxy's UUid. The server
            // answers as for an expired session, so a token does not work from a second device.
            otherDevice.SessionToken = ApiSession.Create(7, _server.Domain, "inspector", 1, proxy.SessionToken.TokenId, otherDevice.UUid, true, "inspector");
            var expired = Assert.Throws<BadServerReturnsException>(() => otherDevice.GetEtags());
            Assert.StartsWith(MessagesConfig.SessionExpired, expired.Message);
        }

        [Fact]
        public void DownloadsEtagsVehiclesAndReportsOfVisibleUsers()
        {
            var proxy = signIn();
            // GetEtags returns raw JSON. Here vcr_exists is true for vehicle 101 and false for
            // 102.
            var etags = JsonSerializer.DeserializeFromString<List<Etag>>(proxy.GetEtags());
            Assert.Equal(new long[] { 101, 102 }, etags.Select(x => x.vehicle_id));
            Assert.Equal(new[] { true, false }, etags.Select(x => x.vcr_exists));

            var vehicles = JsonHelper.GetVehicleRestResponseObjectsManual(proxy.GetVehiclesBath(new long[] { 101, 102 }));
            // VINs come back in the order of the requested ids, 101 then 102.
            Assert.Equal(new[] { "1HGCM82633A004352", "1FTFW1EF5BFA00001" }, vehicles.Select(x => x.vin));

            var report = JsonHelper.GetVehicleReportRestResponseObjectsManual(proxy.GetReports(new long[] { 101 })).Single();
            Assert.Equal("r-101", report.report_id);
            // Tire conditions are keyed by position, such as fl.
            Assert.Equal("Michelin", report.vehicle_report.array_conditions_tires["fl"].manufacturer);
        }

        [Fact]
        public void UploadsImageAndReportThenServesImageAndNewEtag()
        {
            var proxy = signIn();
            // A sid from PrepareImagesUploading must be obtained before UploadImage, which then
            // returns the stored image id.
            var sid = JsonHelper.GetImageSidRestObject(proxy.PrepareImagesUploading()).Single().image_sid;
            var path = Path.Combine(_server.DataDirectory, "upload.jpg");
            var bytes = new byte[] { 0xFF, 0xD8, 0x0A, 0x0D, 0x00, 0x2D, 0x2D, 0xFF, 0xD9 };
            File.WriteAllBytes(path, bytes);
            var imageId = JsonHelper.GetImageUploadingResultRestObject(proxy.UploadImage(sid, path)).Single().id;

            // The etag is read before the update so the test can show that saving a report changes
            // it.
            var before = JsonSerializer.DeserializeFromString<List<Etag>>(proxy.GetEtags()).Single(x => x.vehicle_id == 101).e_tag_vcr;
            // Each entry in images is itself a JSON string holding a sid and an id. Hood's images
            // [0] points to the first entry by index. Tires are sent under array_tires_widget, and
            // sell_mode_bid is sent as 1.
            var json = "[{\"vehicleId\":101,\"report_id\":\"r-101\",\"userId\":1,\"images\":[\"{\\\"image_sid\\\":\\\"" + sid + "\\\",\\\"id\\\":\\\"" + imageId + "\\\"}\"],"
                       + "\"vehicle_report\":{\"vin\":\"1HGCM82633A004352\",\"sell_mode_bid\":1,\"array_tires_widget\":{\"fl\":{\"manufacturer\":\"Goodyear\"},\"fr\":{},\"rl\":{},\"rr\":{},\"spare\":{}},"
                       + "\"overall_array_conditions_widget\":{\"Hood\":{\"val\":2,\"section\":\"exterior\",\"condition\":\"Dent\",\"images\":[0]}},"
                       + "\"array_keys_widget\":[],\"array_functional_inspections\":[]}}]";
            var response = proxy.UpdateReports(json);

            // Validate must accept the update reply before it is parsed.
            Assert.True(ServerResponseValidationHelper.Validate(response));
            var stored = JsonHelper.GetVehicleReportUpdateBathRestResponseObjectsManual(response).Single();
            Assert.Equal("Goodyear", stored.vehicle_report.array_conditions_tires["fl"].manufacturer);
            // In the reply, index 0 has become the uploaded image's numeric id, tires are under
            // array_conditions_tires, Hood is under array_conditions_exterior, and sell_mode_bid 1
            // has become true.
            Assert.Equal(new[] { int.Parse(imageId) }, stored.vehicle_report.array_conditions_exterior["Hood"].img);
            Assert.True(stored.vehicle_report.sell_mode_bid);
            var after = JsonSerializer.DeserializeFromString<List<Etag>>(proxy.GetEtags()).Single(x => x.vehicle_id == 101).e_tag_vcr;
            Assert.NotEqual(before, after);
            // The new etag from GetEtags equals the e_tag returned by the update.
            Assert.Equal(stored.e_tag, after);

            using (var web = new WebClient())
            {
                // The uploaded bytes must be served unchanged from two paths: a plain image path
                // for vehicle 101, and an API path built from the session's UUid, its token, the
                // vehicle id and the image id.
                Assert.Equal(bytes, web.DownloadData(string.Format("http://{0}/image/101_0.jpg", _server.Domain)));
                Assert.Equal(bytes, web.DownloadData(string.Format("http://{0}/api/vehicle/image/uuid/{1}/token/{2}/imagename/101-{3}.jpg",
                    _server.Domain, proxy.SessionToken.Uuid, proxy.SessionToken.TokenId, imageId)));
            }
        }

        [Fact]
        public void UploadsAnImageThatIsOpenElsewhere()
        {
            var proxy = signIn();
            var sid = JsonHelper.GetImageSidRestObject(proxy.PrepareImagesUploading()).Single().image_sid;
            var path = Path.Combine(_server.DataDirectory, "open.jpg");
            File.WriteAllBytes(path, new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
            // The stream stays open with FileShare.Read during the upload, so the upload succeeds
            // only if it opens the file for reading alone; asking for write access would fail.
            using (new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                Assert.NotEmpty(JsonHelper.GetImageUploadingResultRestObject(proxy.UploadImage(sid, path)).Single().id);
            }
        }

        [Fact]
        public void ReportLocationFieldsComeFromTheirOwnKeys()
        {
            // No server call is made here; the four location fields hold distinct values, so
            // reading one field from another's key would show as a mismatch.
            var json = "[{\"vehicleID\":101,\"report_id\":\"r-101\",\"images\":[],\"vehicle_report\":{\"physical_location_ind\":\"at auction\",\"physical_location_code\":\"dallas lot\","
                       + "\"inspection_company_id\":\"in house\",\"facilitated_auction_code\":\"north sale\",\"currency_code\":\"USD\","
                       + "\"array_conditions_tires\":{\"fl\":{},\"fr\":{},\"rl\":{},\"rr\":{},\"spare\":{}},\"array_keys_widget\":[],\"array_functional_inspections\":[]}}]";
            var report = JsonHelper.GetVehicleReportUpdateBathRestResponseObjectsManual(json).Single().vehicle_report;
            Assert.Equal(new[] { "at auction", "dallas lot", "in house", "north sale" },
                new[] { report.physical_location_ind, report.physical_location_code, report.inspection_company_id, report.facilitated_auction_code });
        }

        [Fact]
        public void LookUpsSummaryHashIsTheOneInsideTheDownloadedDatabase()
        {
            var proxy = signIn();
            // The summary's db_hash must equal the hash stored in the summary table of the
            // database file that GetAllLookUps downloads.
            var hash = JsonHelper.GetLookUpsSummaryRestObject(proxy.GetLookUpsSummary()).Single().db_hash;
            var path = Path.Combine(_server.DataDirectory, "lu_buffer.db");
            proxy.GetAllLookUps(path);
            using (var connection = new SQLiteConnection("Data Source=" + path))
            using (var command = new SQLiteCommand("SELECT hash FROM summary", connection))
            {
                connection.Open();
                Assert.Equal(hash, command.ExecuteScalar());
            }
            // Pooled SQLite connections can keep the file open after disposal, and clearing the
            // pools releases it.
            SQLiteConnection.ClearAllPools();
        }

        [Fact]
        public void SettingsVinDecodeAndGrade()
        {
            var proxy = signIn();
            var settings = JsonHelper.GetJsonDictionary(proxy.GetSettings());
            // Settings come back as nested dictionaries, with inspected_by inside defaults.
            Assert.Equal("Ann Inspector", ((Dictionary<string, object>)settings["defaults"])["inspected_by"]);

            var decoded = JsonHelper.GetVinDecodeResultRestObject(proxy.DecodeVin("1HGCM82633A004352")).Single();
            Assert.Equal(43, decoded.decoded.year); // 2003 as its lu_year id
            Assert.Equal("EX", decoded.decoded.trim_name);
            // This VIN decodes to two candidate trims in more_trim.
            Assert.Equal(2, JsonHelper.GetVinDecodeResultRestObject(proxy.DecodeVin("1FTFW1EF5BFA00001")).Single().more_trim.Count);
            var unknown = proxy.DecodeVin("ZZZZZ000000000000");
            // An unknown VIN returns a JSON object with error_code instead of throwing.
            Assert.True(unknown.StartsWith("{") && unknown.Contains("error_code"));

            // The grade for two exterior damages comes back as a JSON string, so the quotes are
            // stripped before comparing with 4.0.
            Assert.Equal("4.0", proxy.GetGrade("[{\"comments\":\"Minor\",\"condition\":\"Scratch\",\"section\":\"exterior\"},{\"comments\":\"Major\",\"condition\":\"Dent\",\"section\":\"exterior\"}]").Replace("\"", ""));
        }

        [Fact]
        public void ReportsTimingsRequestsAndResponses()
        {
            // No session is needed here: the handlers attach to a fresh proxy before its first
            // call.
            var proxy = new PridaLorProxy();
            var events = new List<string>();
            proxy.TimingManager.TimingEventHandler += (s, e) => events.Add("timing " + e.Name);
            // The suffix is added only when the saved request body contains the password. The
            // expected list has no suffix, so the saved request must not carry it.
            proxy.RequestSavingEventHandler += (s, e) => events.Add("request " + e.Action + (e.Json.Contains("secret1") ? " with password" : ""));
            proxy.ResponseSavingEventHandler += (s, e) => events.Add("response " + e.Action + " " + e.Json.Contains("token"));
            proxy.SignIn(_server.Domain, "inspector", "secret1");
            // Events must arrive in this order: the request is saved, then the response containing
            // a token, then the SignIn timing.
            Assert.Equal(new[] { "request SignIn", "response SignIn True", "timing SignIn" }, events);
        }
    }
}
