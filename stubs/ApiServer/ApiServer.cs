// Stand-in for the company's REST server that PRIDALOR.PRIDALOR.PridaLorProxy (005) talks to at http://{domain}/api/...
// It does the real work on its data folder: users.json (sign-in), vehicles.json and reports.json (etags, vehicles,
// reports, report upload), images/ (uploaded images, served at the two image URLs of 001 ImagesHelper), settings.json,
// vins.json (known VIN prefixes), lookups.sql (built into the look-ups SQLite file served by GetAllLookUps), vir/
// (update files) and localization/ (translations, packed into /vir/localization.rar when asked). It answers every host
// name of its port. Start: mono ApiServer.exe --port N --data DIR
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using VcrUtilsLib.Helpers.IO;

namespace ApiServer
{
    using Obj = Dictionary<string, object>;

    public class ApiServer : IDisposable
    {
        private readonly string _data;
        private readonly string _work;
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, Obj> _sessions = new Dictionary<string, Obj>();
        private readonly HashSet<string> _imageSids = new HashSet<string>();
        private List<object> _users, _vehicles, _reports;
        private long _nextImageId = 1000, _nextVehicleId = 1000, _etagCounter;
        private string _lookUpsHash;

        public string LookUpsDatabase { get; private set; }

        public ApiServer(int port, string dataDirectory)
        {
            _data = Path.GetFullPath(dataDirectory);
            _work = Path.Combine(Path.GetTempPath(), "ApiServer-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_work);
            Directory.CreateDirectory(Path.Combine(_data, "images"));
            _users = (List<object>)load("users.json");
            _vehicles = (List<object>)load("vehicles.json");
            _reports = (List<object>)load("reports.json");
            foreach (Obj v in _vehicles)
            {
                _nextVehicleId = Math.Max(_nextVehicleId, num(v["vehicleID"]) + 1);
                foreach (var id in (List<object>)v["images"]) _nextImageId = Math.Max(_nextImageId, num(id) + 1);
            }
            buildLookUps();
            _listener.Prefixes.Add(string.Format("http://+:{0}/", port));
        }

        public static void Main(string[] args)
        {
            var port = int.Parse(args[Array.IndexOf(args, "--port") + 1]);
            var data = args[Array.IndexOf(args, "--data") + 1];
            using (var server = new ApiServer(port, data))
            {
                server.Start();
                Console.WriteLine("ApiServer listening on port {0} with data {1}", port, data);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Start()
        {
            _listener.Start();
            new Thread(() =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = _listener.GetContext(); }
                    catch (Exception) { return; }
                    handle(context);
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            if (_listener.IsListening) _listener.Stop();
            _listener.Close();
            Directory.Delete(_work, true);
        }

        #region Files

        private object load(string name)
        {
            return MiniJson.Parse(File.ReadAllText(Path.Combine(_data, name)));
        }

        private void save(string name, object value)
        {
            File.WriteAllText(Path.Combine(_data, name), MiniJson.Write(value));
        }

        private static string md5(byte[] bytes)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(bytes)).Replace("-", "").ToLowerInvariant();
        }

        private static long num(object value)
        {
            return Convert.ToInt64(value);
        }

        // lookups.sql (schema + seed) becomes the look-ups SQLite file; its hash goes into summary.hash, so the file
        // served by GetAllLookUps and the hash of GetLookUpsSummary agree.
        private void buildLookUps()
        {
            var sqlFile = Path.Combine(_data, "lookups.sql");
            if (!File.Exists(sqlFile)) return;
            var sql = File.ReadAllText(sqlFile);
            _lookUpsHash = md5(Encoding.UTF8.GetBytes(sql));
            LookUpsDatabase = Path.Combine(_work, "lookups.db");
            using (var connection = new SQLiteConnection("Data Source=" + LookUpsDatabase))
            {
                connection.Open();
                using (var command = new SQLiteCommand(sql, connection)) command.ExecuteNonQuery();
                using (var command = new SQLiteCommand("UPDATE summary SET hash = @hash", connection))
                {
                    command.Parameters.AddWithValue("@hash", _lookUpsHash);
                    command.ExecuteNonQuery();
                }
            }
            SQLiteConnection.ClearAllPools();
        }

        // The translations of localization/ packed as the program unpacks them (004 CompressionHelper).
        private string localizationArchive()
        {
            var archive = Path.Combine(_work, "localization.rar");
            CompressionHelper.CompressDirectory(Path.Combine(_data, "localization"), archive, null);
            return archive;
        }

        #endregion Files

        #region Http

        private void handle(HttpListenerContext context)
        {
            var path = context.Request.Url.AbsolutePath;
            var segments = path.Trim('/').Split('/');
            try
            {
                if (context.Request.HttpMethod == "GET")
                {
                    string file = null;
                    if (segments[0] == "image" && segments.Length == 2)
                        file = vehicleImage(segments[1]);
                    else if (path.StartsWith("/api/vehicle/image/") && segments.Length == 9)
                        file = session(segments[6], segments[4]) == null ? null : Path.Combine(_data, "images", segments[8].Split('-').Last());
                    else if (path.StartsWith("/api/lookups/all/") && segments.Length == 7)
                        file = session(segments[6], segments[4]) == null ? null : LookUpsDatabase;
                    else if (segments[0] == "vir" && segments.Count(x => x != "") == 2)
                        file = segments.Last() == "localization.rar" ? localizationArchive() : Path.Combine(_data, "vir", segments.Last());
                    if (file == null || !File.Exists(file)) { reply(context, 404, new byte[0]); return; }
                    reply(context, 200, File.ReadAllBytes(file));
                    return;
                }
                var body = new MemoryStream();
                context.Request.InputStream.CopyTo(body);
                var contentType = context.Request.ContentType ?? "";
                var form = contentType.StartsWith("multipart/form-data")
                    ? multipart(body.ToArray(), contentType.Substring(contentType.IndexOf("boundary=") + 9))
                    : urlEncoded(Encoding.UTF8.GetString(body.ToArray()));
                reply(context, 200, Encoding.UTF8.GetBytes(MiniJson.Write(answer(path, form))));
            }
            catch (Exception ex)
            {
                reply(context, 500, Encoding.UTF8.GetBytes(ex.ToString()));
            }
        }

        private static void reply(HttpListenerContext context, int status, byte[] bytes)
        {
            context.Response.StatusCode = status;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static Dictionary<string, object> urlEncoded(string body)
        {
            var form = new Dictionary<string, object>();
            foreach (var pair in body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var kv = pair.Split(new[] { '=' }, 2);
                form[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
            }
            return form;
        }

        // Fields as strings, a file part as its bytes; the client ends its lines with Environment.NewLine.
        private static Dictionary<string, object> multipart(byte[] body, string boundary)
        {
            var latin = Encoding.GetEncoding(28591);
            var form = new Dictionary<string, object>();
            foreach (var raw in latin.GetString(body).Split(new[] { "--" + boundary }, StringSplitOptions.None))
            {
                var part = raw.StartsWith("\r\n") ? raw.Substring(2) : raw.StartsWith("\n") ? raw.Substring(1) : raw;
                var end = part.IndexOf("\r\n\r\n") > -1 ? part.IndexOf("\r\n\r\n") + 4 : part.IndexOf("\n\n") + 2;
                var nameAt = part.IndexOf("name=\"");
                if (end < 2 || nameAt < 0 || nameAt > end) continue;
                var name = part.Substring(nameAt + 6, part.IndexOf('"', nameAt + 6) - nameAt - 6);
                var content = part.Substring(end);
                content = content.EndsWith("\r\n") ? content.Substring(0, content.Length - 2) : content.EndsWith("\n") ? content.Substring(0, content.Length - 1) : content;
                form[name] = part.Substring(0, end).Contains("filename=") ? (object)latin.GetBytes(content) : Encoding.UTF8.GetString(latin.GetBytes(content));
            }
            return form;
        }

        private static Obj error(long code, string message)
        {
            return new Obj { { "error_code", code }, { "error_message", message } };
        }

        #endregion Http

        #region Api

        private Obj session(object token, object uuid)
        {
            Obj user;
            if (token == null || !_sessions.TryGetValue(token.ToString(), out user) || !Equals(user["uuid"], uuid)) return null;
            return (Obj)user["user"];
        }

        private object answer(string path, Dictionary<string, object> form)
        {
            if (path == "/api/signin") return signIn(form);
            object value;
            var user = session(form.TryGetValue("token", out value) ? value : null, form.TryGetValue("uuid", out value) ? value : null);
            if (user == null) return error(401, "Session is expired");
            switch (path)
            {
                case "/api/settings": return load("settings.json");
                case "/api/etags": return etags(user);
                case "/api/vehicles": return new[] { new Obj { { "list", byIds(_vehicles, form).Select(x => new Obj { { "vehicle", x } }).ToList() } } };
                case "/api/reports": return new[] { new Obj { { "reports", byIds(_reports, form) } } };
                case "/api/reports/update": return updateReports(user, (List<object>)MiniJson.Parse((string)form["json"]));
                case "/api/images/prepare":
                    var sid = Guid.NewGuid().ToString("N");
                    _imageSids.Add(sid);
                    return new[] { new Obj { { "image_sid", sid } } };
                case "/api/images/upload": return uploadImage(form);
                case "/api/vin/decode": return decodeVin(user, ((string)form["vin"]).ToUpperInvariant());
                case "/api/grade": return grade((List<object>)MiniJson.Parse((string)form["json"]));
                case "/api/lookups/summary": return new[] { new Obj { { "db_hash", _lookUpsHash } } };
            }
            return error(404, "Unknown method " + path);
        }

        private object signIn(Dictionary<string, object> form)
        {
            var user = _users.Cast<Obj>().FirstOrDefault(x => Equals(x["login"], form["login"]) && Equals(x["password"], form["password"]));
            if (user == null) return error(1, "User not found");
            var token = Guid.NewGuid().ToString("N");
            _sessions[token] = new Obj { { "user", user }, { "uuid", form["uuid"] } };
            var childs = children(user).Select(x => new Obj { { "parent_id", x["parent_id"] }, { "id", x["id"] }, { "name", x["name"] } }).ToList();
            return new Obj
            {
                { "token", token }, { "user_id", user["id"] }, { "site_id", user["site_id"] }, { "vin_decode_access", user["vin_decode_access"] },
                { "child_users_hash", md5(Encoding.UTF8.GetBytes(MiniJson.Write(childs))) },
                { "child_users", new[] { new Obj { { "users", childs }, { "inventory_users", childs.Select(x => new Obj { { "id", x["id"] }, { "name", x["name"] } }) } } } }
            };
        }

        private List<Obj> children(Obj user)
        {
            return _users.Cast<Obj>().Where(x => Equals(x["id"], user["id"]) || Equals(x["parent_id"], user["id"])).ToList();
        }

        private object etags(Obj user)
        {
            var ids = children(user).Select(x => num(x["id"])).ToList();
            return _vehicles.Cast<Obj>().Where(x => ids.Contains(num(x["userID"]))).Select(x =>
            {
                var report = _reports.Cast<Obj>().FirstOrDefault(r => num(r["vehicleID"]) == num(x["vehicleID"]));
                return new Obj { { "vehicle_id", x["vehicleID"] }, { "e_tag_vehicle", x["e_tag_vehicle"] }, { "e_tag_vcr", report == null ? "" : report["e_tag"] }, { "vcr_exists", report != null } };
            }).ToList();
        }

        private static List<object> byIds(List<object> items, Dictionary<string, object> form)
        {
            var ids = ((string)form["ids"]).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(long.Parse).ToList();
            return items.Cast<Obj>().Where(x => ids.Contains(num(x["vehicleID"]))).Cast<object>().ToList();
        }

        private string vehicleImage(string name)
        {
            var parts = Path.GetFileNameWithoutExtension(name).Split('_');
            var vehicle = _vehicles.Cast<Obj>().FirstOrDefault(x => num(x["vehicleID"]) == long.Parse(parts[0]));
            var images = vehicle == null ? new List<object>() : (List<object>)vehicle["images"];
            var index = int.Parse(parts[1]);
            return index < images.Count ? Path.Combine(_data, "images", images[index] + ".jpg") : null;
        }

        private object uploadImage(Dictionary<string, object> form)
        {
            var sid = (string)form["image_sid"];
            if (!_imageSids.Contains(sid)) return error(3, "Unknown image_sid");
            var id = _nextImageId++;
            File.WriteAllBytes(Path.Combine(_data, "images", id + ".jpg"), (byte[])form["file_data_0"]);
            return new[] { new Obj { { "file_data_0", new Obj { { "id", id.ToString() }, { "image_sid", sid } } } } };
        }

        #endregion Api

        #region Reports

        private static readonly Dictionary<string, string> uploadToStoredKeys = new Dictionary<string, string>
        {
            { "array_tires_widget", "array_conditions_tires" }, { "array_prior_paint_widget", "array_conditions_prior_paint" }, { "options_other", "options_other_str" }
        };

        private static readonly string[] flags = { "sell_mode_bid", "sell_mode_buynow", "sell_mode_offer", "as_is", "salvage", "manuals", "frame_damage" };

        // The uploaded report (the body of reports/update) is stored in the shape GetReports answers: widget keys renamed, the overall
        // conditions split by section, image indexes turned into image ids, 0/1 flags into booleans.
        private object updateReports(Obj user, List<object> uploaded)
        {
            var result = new List<object>();
            foreach (Obj upload in uploaded)
            {
                var posted = (Obj)upload["vehicle_report"];
                var images = ((List<object>)upload["images"]).Select(x => x is string ? num(((Obj)MiniJson.Parse((string)x))["id"]) : num(x)).Cast<object>().ToList();
                var vehicleId = upload.ContainsKey("vehicleId") ? num(upload["vehicleId"]) : _nextVehicleId++;
                var vehicle = _vehicles.Cast<Obj>().FirstOrDefault(x => num(x["vehicleID"]) == vehicleId);
                if (vehicle == null)
                {
                    vehicle = new Obj { { "vehicleID", vehicleId }, { "userID", user["id"] }, { "status", 1L }, { "e_tag_vehicle", "v" + vehicleId + "-1" }, { "options", new List<object>() } };
                    foreach (var key in new[] { "vin", "year", "make", "model", "doors", "stock", "free_text", "mileage" }) vehicle[key] = posted.ContainsKey(key) ? posted[key] : null;
                    if (vehicle["year"] != null) vehicle["year"] = num(vehicle["year"]) + 1960; // posted as its lu_year id, given back as the model year
                    _vehicles.Add(vehicle);
                }
                vehicle["images"] = images;
                vehicle["images_hash"] = md5(Encoding.UTF8.GetBytes(MiniJson.Write(images)));

                var stored = new Obj();
                foreach (var pair in posted)
                {
                    stored[uploadToStoredKeys.ContainsKey(pair.Key) ? uploadToStoredKeys[pair.Key] : pair.Key] = flags.Contains(pair.Key) ? (object)(num(pair.Value) != 0) : pair.Value;
                }
                foreach (var section in new[] { "exterior", "interior", "mechanics", "other" }) stored["array_conditions_" + section] = new Obj();
                if (posted.ContainsKey("overall_array_conditions_widget"))
                {
                    stored.Remove("overall_array_conditions_widget");
                    foreach (var pair in (Obj)posted["overall_array_conditions_widget"])
                    {
                        var section = "array_conditions_" + ((Obj)pair.Value)["section"];
                        ((Obj)stored[stored.ContainsKey(section) ? section : "array_conditions_other"])[pair.Key] = pair.Value;
                    }
                }
                foreach (var key in new[] { "array_conditions_exterior", "array_conditions_interior", "array_conditions_mechanics", "array_conditions_other", "array_conditions_frame", "array_conditions_prior_paint" })
                {
                    if (stored.ContainsKey(key) && stored[key] is Obj)
                        foreach (Obj condition in ((Obj)stored[key]).Values) imageIds(condition, "images", "img", images);
                }
                foreach (Obj key in stored.ContainsKey("array_keys_widget") ? (List<object>)stored["array_keys_widget"] : new List<object>()) imageIds(key, "images", "img", images);
                foreach (Obj inspection in stored.ContainsKey("array_functional_inspections") ? (List<object>)stored["array_functional_inspections"] : new List<object>()) imageIds(inspection, "pictures", "pictures", images);

                var reportId = (string)upload["report_id"];
                var etag = md5(Encoding.UTF8.GetBytes(MiniJson.Write(stored) + (++_etagCounter) + DateTime.UtcNow.Ticks));
                stored["e_tag"] = etag;
                var report = new Obj
                {
                    { "vehicleID", vehicleId }, { "userID", vehicle["userID"] }, { "images_hash", vehicle["images_hash"] }, { "report_id", reportId },
                    { "e_tag", etag }, { "images", images }, { "vehicle_report", stored }
                };
                _reports.RemoveAll(x => num(((Obj)x)["vehicleID"]) == vehicleId || Equals(((Obj)x)["report_id"], reportId));
                _reports.Add(report);
                result.Add(report);
            }
            save("vehicles.json", _vehicles);
            save("reports.json", _reports);
            return result;
        }

        private static void imageIds(Obj item, string from, string to, List<object> images)
        {
            if (!item.ContainsKey(from)) return;
            var indexes = (List<object>)item[from];
            item.Remove(from);
            item[to] = indexes.Select(x => num(x) < images.Count ? images[(int)num(x)] : x).ToList();
        }

        #endregion Reports

        #region Stand-in calculations

        private const string YearCodes = "ABCDEFGHJKLMNPRSTVWXY123456789";

        // Known VIN prefixes (first 8 characters) come from vins.json; the model year from the 10th character, answered
        // as its lu_year id (year less 1960) in "decoded" and as the model year in each trim's text.
        private object decodeVin(Obj user, string vin)
        {
            if (!(bool)user["vin_decode_access"]) return error(403, "VIN decode is not allowed");
            var trims = ((List<object>)load("vins.json")).Cast<Obj>().Where(x => vin.Length == 17 && vin.StartsWith((string)x["prefix"])).ToList();
            if (trims.Count == 0) return error(404, "VIN is not decoded");
            var year = 1980 + YearCodes.IndexOf(vin[9]);
            if (year + 30 <= DateTime.Now.Year + 1) year += 30;
            var decoded = new Obj(trims[0]) { { "year", year - 1960 }, { "mainOptionsIds", new List<object>() }, { "mainOptions", new Obj() } };
            decoded.Remove("prefix");
            var moreTrim = new Obj();
            if (trims.Count > 1)
            {
                foreach (var trim in trims)
                {
                    var pricing = new Obj { { "id", trim["trim"] }, { "year", year }, { "make_id", trim["make"] }, { "model_id", trim["model"] }, { "trim_id", trim["trim"] }, { "trim_name", trim["trim_name"] }, { "engine", trim["engine"] } };
                    moreTrim[trim["trim"].ToString()] = new Obj
                    {
                        { "options", new Obj { { "main", new Obj() }, { "main_ids", new List<object>() }, { "other", "" } } }, { "pricings", new[] { pricing } },
                        { "exterior", new List<object>() }, { "interior", new List<object>() }, { "original", trim["trim_name"] }, { "ymm", year + " " + trim["trim_name"] }
                    };
                }
            }
            return new Obj { { "vin", vin }, { "decoded", decoded }, { "more_trim", moreTrim } };
        }

        // Overall grade: 5 less half a point for each posted condition item, never below 0.
        private static object grade(List<object> items)
        {
            return Math.Max(0, 5 - 0.5 * items.Count).ToString("0.0", System.Globalization.CultureInfo.InvariantCulture);
        }

        #endregion Stand-in calculations
    }
}
