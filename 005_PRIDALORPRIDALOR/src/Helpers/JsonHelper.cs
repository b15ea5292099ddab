/*
 * Turns JSON text from REST responses into typed sign-in, image, lookup, vehicle, VIN-decode and
 * vehicle-report objects using ServiceStack.Text. Each public method takes the raw response string
 * and treats the literal "[]" as an empty result. Otherwise it parses nested JsonObject layers by
 * re-deserializing each child's raw JSON text, then copies fields by key into object initializers.
 * Vehicle and report parsers wrap each item in a try block and report failures through the static
 * ErrorEventHandler, so one bad item is dropped while the rest are still returned. JsConfig
 * settings are process-wide: the static constructor sets one, and GetJsonDictionary turns another
 * on with nothing here turning it back off.
 */
using ServiceStack.Text;
using System;
using System.Collections.Generic;
using System.Linq;
using PRIDALOR.PRIDALOR.Events;
using PRIDALOR.PRIDALOR.Objects.Images;
using PRIDALOR.PRIDALOR.Objects.Inventory;
using PRIDALOR.PRIDALOR.Objects.LookUps;
using PRIDALOR.PRIDALOR.Objects.User;
using PRIDALOR.PRIDALOR.Objects.VIN;

namespace PRIDALOR.PRIDALOR.Helpers
{
    /// <summary>
    /// Only static members, so all callers share the same error handler and the same global
    /// ServiceStack configuration.
    /// </summary>
    public class JsonHelper
    {
        /// <summary>
        /// Static, so one subscriber receives failures from every caller in the process. The sender
        /// passed to it is the exception itself, not a helper instance, and the same exception is
        /// repeated in the event args.
        /// </summary>
        public static EventHandler<ObnelioErrorEventArgs> ErrorEventHandler { get; set; }

        
        #region Init

        /// <summary>
        /// Runs once, before the first use of any member. JsConfig is global, so disabling type
        /// info here changes ServiceStack serialization for the whole process, not only for this
        /// class.
        /// </summary>
        static JsonHelper()
        {
            JsConfig.IncludeTypeInfo = false;
        }

        /// <summary>
        /// Called only from the per-item catch blocks. With no subscriber the exception is dropped
        /// silently, and the caller just sees that item missing from the returned list.
        /// </summary>
        private static void ErrorOccured(Exception ex)
        {
            if (ErrorEventHandler != null)
                ErrorEventHandler(ex, new ObnelioErrorEventArgs()
                {
                    Exception = ex,
                });
        }

        #endregion

        #region ParseMethods
        public static Dictionary<string, object> GetJsonDictionary(string jsonResult)
        {
            var dictionaryResult = new Dictionary<string, object>();

            // Only the exact two-character text "[]" counts as empty; a variant such as "[ ]" or
            // an empty string goes on to the deserializer.
            if (jsonResult == "[]")
            {
                return new Dictionary<string, object>();
            }


            // This sets a global ServiceStack flag that changes how values typed as object are
            // built, so nested JSON objects inside the result come back as dictionaries. It is set
            // on every call and never reset here, so it also affects every later deserialization
            // in the process.
            JsConfig.ConvertObjectTypesIntoStringDictionary = true;
            var obj = JsonSerializer.DeserializeFromString<Dictionary<string, object>>(jsonResult);
            dictionaryResult = obj;


            return dictionaryResult;
        }

        /// <summary>
        /// Expects a JSON object whose values are arrays of objects, for example
        /// {"cars":[{"id":1},{"id":2}]} gives one key "cars" mapped to two dictionaries of field
        /// values.
        /// </summary>
        public static Dictionary<string,List<Dictionary<string,object>>> GetMigrationToJsonStructure(string json)
        {
            var dictionaryResult = new Dictionary<string, List<Dictionary<string, object>>>();

            // Same empty rule as GetJsonDictionary: only the exact text "[]" short-circuits to a
            // fresh empty dictionary.
            if (json == "[]")
            {
                return new Dictionary<string, List<Dictionary<string, object>>>();
            }


            
            var obj = JsonSerializer.DeserializeFromString<Dictionary<string, List<Dictionary<string, object>>>>(json);
            dictionaryResult = obj;


            return dictionaryResult;
        }

        /// <summary>
        /// Returns a list holding zero or one sign-in object. It is empty when the input is "[]" or
        /// when the response carries an error value.
        /// </summary>
        public static List<SignInRestObject> GetSignInRestObject(string json)
        {
            var dictionaryResult = new List<SignInRestObject>();
            if (json != "[]")
            {
                JsonObject t = JsonSerializer.DeserializeFromString<JsonObject>(json);
                // Get<object> gives null both when "error" is absent and when it is JSON null, so
                // only a present, non-null error value suppresses the result.
                var error = t.Get<object>("error");
                if (error == null)
                {
                    // Child returns the raw JSON text of child_users, which has to be parsed again
                    // to reach its elements. Only element 0 is read; the users and inventory_users
                    // arrays are both taken from that first entry, and nothing in this method
                    // catches an exception if the array is empty.
                    JsonObject[] jsons1 = JsonSerializer.DeserializeFromString<JsonObject[]>(t.Child("child_users"));
                    JsonObject[] jsons11 = JsonSerializer.DeserializeFromString<JsonObject[]>(jsons1[0].Child("users"));
                    JsonObject[] jsons12 = JsonSerializer.DeserializeFromString<JsonObject[]>(jsons1[0].Child("inventory_users"));
                    // Child users carry parent_id as well as id and name, so the caller can
                    // rebuild the user hierarchy from the flat array.
                    var users = jsons11.Select(x => new UsersTaxonomyRestObject
                                                        {
                                                            parent_id = x.Get<Int64>("parent_id"),
                                                            id = x.Get<Int64>("id"),
                                                            name = x.Get<string>("name")
                                                        }).ToArray();
                    // Inventory users are built from id and name only, so their parent_id keeps
                    // the type's default value.
                    var inventoryUsers = jsons12.Select(x => new UsersTaxonomyRestObject
                                                                {
                                                                    id = x.Get<Int64>("id"),
                                                                    name = x.Get<string>("name")
                                                                }).ToArray();
                    // The scalar fields (access flag, hash, token, site and user ids) are read
                    // from the top-level object t, not from the child_users entry.
                    var singInRestObject = new SignInRestObject
                                                {
                                                    vin_decode_access = t.Get<Boolean>("vin_decode_access"),
                                                    child_users = users,
                                                    inventory_users = inventoryUsers,
                                                    child_users_hash = t.Get<string>("child_users_hash"),
                                                    token = t.Get<string>("token"),
                                                    site_id = t.Get<Int32>("site_id"),
                                                    user_id = t.Get<Int32>("user_id"),
                                                };

                    dictionaryResult.Add(singInRestObject);
                }
            }
            return dictionaryResult;
        }
        /// <summary>
        /// Expects a JSON array of objects and yields one item per element in the same order. An
        /// element without image_sid still produces an item, with a null sid.
        /// </summary>
        public static List<ImageSidRestObject> GetImageSidRestObject(string json)
        {
            var imageSidRestObject = new List<ImageSidRestObject>();
            if (json != "[]")
            {
                var images = JsonSerializer.DeserializeFromString<List<JsonObject>>(json);
                foreach (var image in images)
                {
                    var imageSid = new ImageSidRestObject
                                       {
                                           image_sid = image.Get<string>("image_sid")
                                       };
                    imageSidRestObject.Add(imageSid);
                }
            }
            return imageSidRestObject;
        }

        /// <summary>
        /// Expects an array whose first element holds a file_data_0 object; only that single file
        /// is read, so the list never has more than one item.
        /// </summary>
        public static List<ImageUploadResultRestObject> GetImageUploadingResultRestObject(string json)
        {
            var imageUploadResultRestObject = new List<ImageUploadResultRestObject>();
            if (json != "[]")
            {
                JsonObject[] jsons = JsonSerializer.DeserializeFromString<JsonObject[]>(json);
                // The file_data_0 child is re-parsed from its raw text before id and image_sid can
                // be read from it.
                JsonObject t = JsonSerializer.DeserializeFromString<JsonObject>(jsons[0].Child("file_data_0"));
                ImageUploadResultRestObject imageUploadResult = new ImageUploadResultRestObject
                                                                    {
                                                                        id = t.Get<string>("id"),
                                                                        image_sid = t.Get<string>("image_sid"),
                                                                    };
                imageUploadResultRestObject.Add(imageUploadResult);
            }
            return imageUploadResultRestObject;
        }

        /// <summary>
        /// One summary per array element, each carrying only db_hash, in the array's order.
        /// </summary>
        public static List<LookUpsSummaryRestObject> GetLookUpsSummaryRestObject(string json)
        {
            var lookUpsSummaryRestObject = new List<LookUpsSummaryRestObject>();
            if (json != "[]")
            {
                var lookUps = JsonSerializer.DeserializeFromString<List<JsonObject>>(json);
                foreach (var lookup in lookUps)
                {
                    var lookUpsSummary = new LookUpsSummaryRestObject
                                             {
                                                 db_hash = lookup.Get<string>("db_hash")
                                             };
                    lookUpsSummaryRestObject.Add(lookUpsSummary);
                }
            }
            return lookUpsSummaryRestObject;
        }

        /// <summary>
        /// Expects the shape [{"list":[{"vehicle":{...}}, ...]}] and reads only the first outer
        /// element. The outer layers are parsed outside the try block, so failures there reach the
        /// caller, while a failure on a single vehicle is reported through ErrorOccured and that
        /// vehicle is skipped.
        /// </summary>
        public static List<VehicleRestResponseObject> GetVehicleRestResponseObjectsManual(string json)
        {
            var vehicleRestResponseObjects = new List<VehicleRestResponseObject>();
            if (json != "[]")
            {

                var jsons1 = JsonSerializer.DeserializeFromString<List<JsonObject>>(json);
                var jsons11 = JsonSerializer.DeserializeFromString<JsonObject[]>(jsons1[0].Child("list"));
                // Each list entry wraps its fields in a "vehicle" child, whose raw text is parsed
                // again into its own JsonObject.
                var jsons111 = jsons11.Select(x => JsonSerializer.DeserializeFromString<JsonObject>(x.Child("vehicle"))).ToArray();
                foreach (var x in jsons111)
                {
                    try
                    {
                        // The untyped Get returns the stored string value for vin directly.
                        string vin = x.Get("vin");
                        // Get<Int32> converts the stored text to an integer; text that cannot be
                        // converted throws and sends this vehicle to the catch below.
                        int vehicleID = x.Get<Int32>("vehicleID");
                        int userID = x.Get<Int32>("userID");
                        int status = x.Get<Int32>("status");
                        int condition = x.Get<Int32>("condition");
                        int year = x.Get<Int32>("year");
                        int make = x.Get<Int32>("make");
                        int model = x.Get<Int32>("model");
                        int trim = x.Get<Int32>("trim");
                        int motorized_type = x.Get<Int32>("motorized_type");
                        int body = x.Get<Int32>("body");
                        int exterior = x.Get<Int32>("exterior");
                        int interior = x.Get<Int32>("interior");
                        int doors = x.Get<Int32>("doors");
                        int engine_cyl = x.Get<Int32>("engine_cyl");
                        int transmission = x.Get<Int32>("transmission");
                        int drive_type = x.Get<Int32>("drive_type");
                        int fuel_type = x.Get<Int32>("fuel_type");
                        // Mileage is kept as a string while the other counts and prices are
                        // converted to integers.
                        string mileage = x.Get<string>("mileage");
                        int price_start = x.Get<Int32>("price_start");
                        int price_min = x.Get<Int32>("price_min");
                        int price_current = x.Get<Int32>("price_current");
                        string stock = x.Get<string>("stock");
                        string free_text = x.Get<string>("free_text");
                        string mm_code = x.Get<string>("mm_code");
                        string description = x.Get<string>("description");
                        string created_on = x.Get<string>("created_on");
                        string edit_on = x.Get<string>("edit_on");
                        // The JSON key is images_hash but the target field is image_hash.
                        string image_hash = x.Get<string>("images_hash");
                        string e_tag_vehicle = x.Get<string>("e_tag_vehicle");
                        string[] options = x.Get<string[]>("options");
                        // getImages accepts images given either as a JSON array or as an object
                        // map, and returns an empty array instead of null.
                        int[] images = getImages(x, "images");
                        VehicleRestResponseObject vehicleRestResponseObject = new VehicleRestResponseObject
                                                                                  {
                                                                                      vin = vin,
                                                                                      vehicleID = vehicleID,
                                                                                      userID = userID,
                                                                                      status = status,
                                                                                      condition = condition,
                                                                                      year = year,
                                                                                      make = make,
                                                                                      model = model,
                                                                                      trim = trim,
                                                                                      motorized_type = motorized_type,
                                                                                      body = body,
                                                                                      exterior = exterior,
                                                                                      interior = interior,
                                                                                      doors = doors,
                                                                                      engine_cyl = engine_cyl,
                                                                                      transmission = transmission,
                                                                                      drive_type = drive_type,
                                                                                      fuel_type = fuel_type,
                                                                                      mileage = mileage,
                                                                                      price_start = price_start,
                                                                                      price_min = price_min,
                                                                                      price_current = price_current,
                                                                                      stock = stock,
                                                                                      free_text = free_text,
                                                                                      mm_code = mm_code,
                                                                                      description = description,
                                                                                      created_on = created_on,
                                                                                      edit_on = edit_on,
                                                                                      image_hash = image_hash,
                                                                                      e_tag_vehicle = e_tag_vehicle,
                                                                                      options = options,
                                                                                      images = images,
                                                                                  };
                        vehicleRestResponseObjects.Add(vehicleRestResponseObject);
                    }
                    catch (Exception ex)
                    {
                        // The vehicle is not added; processing continues with the next one.
                        ErrorOccured(ex);
                    }
                }
            }
            return vehicleRestResponseObjects;
        }

        /// <summary>
        /// Reads an image id list that may arrive in either of two shapes and never returns null.
        /// For {"images":[12,15]} the first attempt gives [12,15]. For {"images":{"0":12,"1":15}}
        /// the array read fails or gives null, and the dictionary read returns [12,15] in the
        /// dictionary's enumeration order. A missing key gives an empty array.
        /// </summary>
        private static int[] getImages(JsonObject x, string imagesKey)
        {
            if (x.ContainsKey(imagesKey))
            {
                int[] images = null;
                try
                {
                    // A failure here is swallowed on purpose so the map-shaped fallback below can
                    // be tried.
                    images = x.Get<int[]>(imagesKey);
                }
                catch (Exception)
                {
                }

                if (images == null)
                {
                    try
                    {
                        var dict = x.Get<Dictionary<string, int>>(imagesKey);
                        // An empty map leaves images null, and the final return turns that into an
                        // empty array.
                        if (dict.Count > 0)
                        {
                            images = dict.Values.ToArray();
                        }

                    }
                    catch (Exception)
                    {
                        // Any failure in the map read, including a null map whose Count cannot be
                        // read, ends in an empty array.
                        images = new int[0];
                    }
                }
                return images ?? new int[0];
            }
            else
            {
                return new int[0];
            }
        }

        /// <summary>
        /// Returns zero or one decode result, with the same "[]" and error-key rules as the sign-in
        /// parser.
        /// </summary>
        public static List<VinDecodeResultRestObject> GetVinDecodeResultRestObject(string json)
        {
            var vinDecodeResultRestObjects = new List<VinDecodeResultRestObject>();
            if (json != "[]")
            {
                JsonObject t = JsonSerializer.DeserializeFromString<JsonObject>(json);
                var error = t.Get<object>("error");
                if (error == null)
                {
                    var vinDecodeResultRestObject = new VinDecodeResultRestObject();
                    // more_trim is created before any parsing, so callers get an empty dictionary
                    // rather than null when there are no alternative trims.
                    vinDecodeResultRestObject.more_trim = new Dictionary<Int32, VinDecodeTrimRestObject>();

                    var vin = t.Get<string>("vin");

                    // The decoded and more_trim children are parsed from their raw text; a missing
                    // child gives null and the matching block below is skipped.
                    var jsonObject = JsonSerializer.DeserializeFromString<JsonObject>(t.Child("decoded"));
                    // more_trim is a JSON object keyed by trim id text, and deserializing into
                    // Dictionary<Int32, JsonObject> converts each key such as "123" to the integer
                    // 123.
                    var more_trims = JsonSerializer.DeserializeFromString<Dictionary<Int32, JsonObject>>(t.Child("more_trim"));

                    vinDecodeResultRestObject.vin = vin;

                    // When decoded is missing, the decoded field is left unset rather than filled
                    // with defaults.
                    if (jsonObject != null)
                    {
                        var vinDecodeBasicsRestObject = new VinDecodeBasicsRestObject
                                                            {
                                                                year = jsonObject.Get<Int32>("year"),
                                                                make = jsonObject.Get<Int32>("make"),
                                                                model = jsonObject.Get<Int32>("model"),
                                                                trim = jsonObject.Get<Int32>("trim"),
                                                                style = jsonObject.Get<Int32>("style"),
                                                                doors = jsonObject.Get<Int32>("doors"),
                                                                transmission = jsonObject.Get<Int32>("transmission"),
                                                                title = jsonObject.Get<Int32>("title"),
                                                                condition = jsonObject.Get<Int32>("condition"),
                                                                fuel_type = jsonObject.Get<Int32>("fuel_type"),
                                                                mainOptionsIds = jsonObject.Get<Int32[]>("mainOptionsIds"),
                                                                mainOptions = jsonObject.Get<Dictionary<Int32, string>>("mainOptions"),
                                                                trim_name = jsonObject.Get<string>("trim_name"),
                                                                engine = jsonObject.Get<string>("engine"),
                                                                engine_name = jsonObject.Get<string>("engine_name"),
                                                                drive_type = jsonObject.Get<string>("drive_type"),
                                                                transmission_name = jsonObject.Get<string>("transmission_name"),
                                                                fuel_type_name = jsonObject.Get<string>("fuel_type_name"),

                                                            };
                        vinDecodeResultRestObject.decoded = vinDecodeBasicsRestObject;
                    }

                    if (more_trims != null)
                    {
                        if (more_trims.Count > 0)
                        {
                            foreach (KeyValuePair<Int32, JsonObject> keyValue in more_trims)
                            {
                                var id = keyValue.Key;
                                var jsonObjectMoreTrim = keyValue.Value;

                                // An id already in the result is skipped, so the first entry for
                                // an id is the one kept.
                                if (!vinDecodeResultRestObject.more_trim.ContainsKey(id))
                                {
                                    var more_options = JsonSerializer.DeserializeFromString<JsonObject>(jsonObjectMoreTrim.Child("options"));
                                    // Every element of the pricings array becomes one pricing
                                    // object, kept in array order.
                                    var more_pricings = JsonSerializer.DeserializeFromString<JsonObject[]>(jsonObjectMoreTrim.Child("pricings"));
                                    var more_pricingsList = new List<VinDecodePricingRestObject>();

                                    foreach (var js in more_pricings)
                                    {
                                        var vinDecodePricingRestObject = GetVinDecodePricingRestObjects(js);
                                        more_pricingsList.Add(vinDecodePricingRestObject);
                                    }

                                    var vinDecodeOptionsRestObject = GetVinDecodeOptionsRestObject(more_options);

                                    // Missing exterior or interior colour lists become empty
                                    // arrays, so the trim object never holds null for them.
                                    var exterior = jsonObjectMoreTrim.Get<Int32[]>("exterior") ?? new Int32[0];
                                    var interior = jsonObjectMoreTrim.Get<Int32[]>("interior") ?? new Int32[0];

                                    var vinDecodeTrimRestObject = new VinDecodeTrimRestObject
                                                                      {
                                                                          exterior = exterior,
                                                                          interior = interior,
                                                                          original = jsonObjectMoreTrim.Get<string>("original"),
                                                                          ymm = jsonObjectMoreTrim.Get<string>("ymm"),
                                                                          options = vinDecodeOptionsRestObject,
                                                                          pricings = more_pricingsList.ToArray(),
                                                                      };
                                    vinDecodeResultRestObject.more_trim.Add(id, vinDecodeTrimRestObject);
                                }
                            }
                        } 
                    }
                    vinDecodeResultRestObjects.Add(vinDecodeResultRestObject);
                }
            }
            return vinDecodeResultRestObjects;
        }

        /// <summary>
        /// Maps one pricing record field by field. Ids such as make_id and trim_id are converted to
        /// integers, while engine_id and transmission_id stay strings.
        /// </summary>
        private static VinDecodePricingRestObject GetVinDecodePricingRestObjects(JsonObject jsonObject)
        {
            var vinDecodePricingRestObject = new VinDecodePricingRestObject
                                                 {
                                                     id = jsonObject.Get<Int32>("id"),
                                                     body_id = jsonObject.Get<Int32>("body_id"),
                                                     ext_trim_id = jsonObject.Get<Int32>("ext_trim_id"),
                                                     year = jsonObject.Get<Int32>("year"),
                                                     make_id = jsonObject.Get<Int32>("make_id"),
                                                     model_id = jsonObject.Get<Int32>("model_id"),
                                                     trim_id = jsonObject.Get<Int32>("trim_id"),
                                                     drive_type_id = jsonObject.Get<Int32>("drive_type_id"),
                                                     engine = jsonObject.Get<string>("engine"),
                                                     engine_size = jsonObject.Get<string>("engine_size"),
                                                     engine_cyl = jsonObject.Get<string>("engine_cyl"),
                                                     engine_hps = jsonObject.Get<string>("engine_hps"),
                                                     drive_type = jsonObject.Get<string>("drive_type"),
                                                     makename = jsonObject.Get<string>("makename"),
                                                     model_name = jsonObject.Get<string>("model_name"),
                                                     trim_name = jsonObject.Get<string>("trim_name"),
                                                     body_name = jsonObject.Get<string>("body_name"),
                                                     transmission = jsonObject.Get<string>("transmission"),
                                                     ext_trim_name = jsonObject.Get<string>("ext_trim_name"),
                                                     external_trim_url = jsonObject.Get<string>("external_trim_url"),
                                                     free_text = jsonObject.Get<string>("free_text"),
                                                     engine_id = jsonObject.Get<string>("engine_id"),
                                                     transmission_id = jsonObject.Get<string>("transmission_id"),
                                                 };
            return vinDecodePricingRestObject;
        }

        /// <summary>
        /// Builds the options of one alternative trim. main and main_ids are copied as they are and
        /// can be null when their keys are missing.
        /// </summary>
        private static VinDecodeOptionsRestObject GetVinDecodeOptionsRestObject(JsonObject jsonObject)
        {
            var vinDecodeOptionsRestObject = new VinDecodeOptionsRestObject();
            vinDecodeOptionsRestObject.main = jsonObject.Get<Dictionary<Int32, string>>("main");
            vinDecodeOptionsRestObject.main_ids = jsonObject.Get<Int32[]>("main_ids");
            // A missing "other" becomes an empty string, so the split below yields an empty array
            // instead of throwing.
            string other = jsonObject.Get<string>("other") ?? "";
            // Splits on CRLF only and drops empty pieces: "Sunroof\r\n\r\nTow hitch" gives two
            // entries, while text separated by a lone "\n" stays a single entry.
            vinDecodeOptionsRestObject.other = other.Split(new string[] {"\r\n"}, StringSplitOptions.RemoveEmptyEntries);

            return vinDecodeOptionsRestObject;
        }

        /// <summary>
        /// Expects [{"reports":[...]}] and reads only the first outer element's reports array. Each
        /// report is parsed separately; a failing one is reported through ErrorOccured and left
        /// out.
        /// </summary>
        public static List<VehicleReportRestResponseWrapper> GetVehicleReportRestResponseObjectsManual(string json)
        {
            var vehicleReportRestResponseObjects = new List<VehicleReportRestResponseWrapper>();
            if (json != "[]")
            {

                var jsons1 = JsonSerializer.DeserializeFromString<List<JsonObject>>(json);
                // The outer parse and this re-parse sit outside the try block, so a malformed
                // envelope reaches the caller instead of ErrorOccured.
                var jsons11 = JsonSerializer.DeserializeFromString<JsonObject[]>(jsons1[0].Child("reports"));
                foreach (var x in jsons11)
                {
                    try
                    {
                        var vehicleReportRestResponseObject = GetVehicleReportRestResponseObjects(x);
                        vehicleReportRestResponseObjects.Add(vehicleReportRestResponseObject);
                    }
                    catch (Exception ex)
                    {
                        ErrorOccured(ex);
                    }

                }
            }
            return vehicleReportRestResponseObjects;
        }

        /// <summary>
        /// Differs from GetVehicleReportRestResponseObjectsManual only in shape: here the top-level
        /// array holds the report objects directly, with no reports wrapper.
        /// </summary>
        public static List<VehicleReportRestResponseWrapper> GetVehicleReportUpdateBathRestResponseObjectsManual(string json)
        {
            var vehicleReportRestResponseObjects = new List<VehicleReportRestResponseWrapper>();
            if (json != "[]")
            {

                var jsons1 = JsonSerializer.DeserializeFromString<List<JsonObject>>(json);
                foreach (var x in jsons1)
                {
                    try
                    {
                        var vehicleReportRestResponseObject = GetVehicleReportRestResponseObjects(x);
                        vehicleReportRestResponseObjects.Add(vehicleReportRestResponseObject);
                    }
                    catch (Exception ex)
                    {
                        ErrorOccured(ex);
                    }

                }
            }
            return vehicleReportRestResponseObjects;
        }

        /// <summary>
        /// Builds one report wrapper. The ids, hashes, e_tag and images come from the outer object,
        /// and the detailed report comes from its vehicle_report child, which is parsed again from
        /// raw text.
        /// </summary>
        private static VehicleReportRestResponseWrapper GetVehicleReportRestResponseObjects(JsonObject x)
        {
            int vehicleID = x.Get<Int32>("vehicleID");
            int userID = x.Get<Int32>("userID");
            string images_hash = x.Get<string>("images_hash");
            string report_id = x.Get<string>("report_id");
            string e_tag = x.Get<string>("e_tag");
            int[] images = getImages(x, "images");

            var t11 = JsonSerializer.DeserializeFromString<JsonObject>(x.Child("vehicle_report"));

            // Each condition group is either an object keyed by condition name or an empty JSON
            // array. The empty and "[]" cases map to an empty dictionary because an array cannot
            // be deserialized into a dictionary.
            var aab = t11.Child("array_conditions_exterior");
            var conditionsExterior = string.IsNullOrEmpty(aab) || aab == "[]"
                                         ? new Dictionary<string, JsonObject>()
                                         : JsonSerializer.DeserializeFromString<Dictionary<string, JsonObject>>(aab);

            aab = t11.Child("array_conditions_interior");
            var conditionsInterior = string.IsNullOrEmpty(aab) || aab == "[]"
                                         ? new Dictionary<string, JsonObject>()
                                         : JsonSerializer.DeserializeFromString<Dictionary<string, JsonObject>>(aab);
            aab = t11.Child("array_conditions_mechanics");
            var conditionsMechanics = string.IsNullOrEmpty(aab) || aab == "[]"
                                          ? new Dictionary<string, JsonObject>()
                                          : JsonSerializer.DeserializeFromString<Dictionary<string, JsonObject>>(aab);
            aab = t11.Child("array_conditions_frame");
            var conditionsFrame = string.IsNullOrEmpty(aab) || aab == "[]"
                                      ? new Dictionary<string, JsonObject>()
                                      : JsonSerializer.DeserializeFromString<Dictionary<string, JsonObject>>(aab);
            aab = t11.Child("array_conditions_prior_paint");
            var conditionsPriorPaint = string.IsNullOrEmpty(aab) || aab == "[]"
                                           ? new Dictionary<string, JsonObject>()
                                           : JsonSerializer.DeserializeFromString<Dictionary<string, JsonObject>>(aab);
            aab = t11.Child("array_conditions_other");
            var conditionsOther = string.IsNullOrEmpty(aab) || aab == "[]"
                                      ? new Dictionary<string, JsonObject>()
                                      : JsonSerializer.DeserializeFromString<Dictionary<string, JsonObject>>(aab);


            // Tires, keys and functional inspections are parsed without the empty-value guard used
            // for the condition groups, and the helpers below dereference these results directly.
            var jsonTires1 = JsonSerializer.DeserializeFromString<JsonObject>(t11.Child("array_conditions_tires"));

            var jsonKeys = JsonSerializer.DeserializeFromString<JsonObject[]>(t11.Child("array_keys_widget"));
            var jsonFunctionalInspections = JsonSerializer.DeserializeFromString<JsonObject[]>(t11.Child("array_functional_inspections"));


            // The three option and disclosure arrays fall back to empty arrays when missing; other
            // fields keep whatever Get returns, which is null for missing strings.
            var vehicleReportRestResponseObject = new VehicleReportRestResponseObject
                                                      {
                                                          options_other_str = t11.Get<string[]>("options_other_str") ?? new string[0],
                                                          options_selected = t11.Get<Int32[]>("options_selected") ?? new Int32[0],
                                                          array_disclosure_code = t11.Get<String[]>("array_disclosure_code") ?? new string[0],
                                                          sell_mode_bid = t11.Get<bool>("sell_mode_bid"),
                                                          sell_mode_buynow = t11.Get<bool>("sell_mode_buynow"),
                                                          sell_mode_offer = t11.Get<bool>("sell_mode_offer"),
                                                          as_is = t11.Get<bool>("as_is"),
                                                          salvage = t11.Get<bool>("salvage"),
                                                          manuals = t11.Get<bool>("manuals"),
                                                          physical_address = t11.Get<string>("physical_address"),
                                                          odor = t11.Get<string>("odor"),
                                                          inspection_date = t11.Get<string>("inspection_date"),
                                                          inspected_by = t11.Get<string>("inspected_by"),
                                                          physical_location_ind = t11.Get<string>("physical_location_ind"),
                                                          physical_location_code = t11.Get<string>("physical_location_code"),
                                                          inspection_company_id = t11.Get<string>("inspection_company_id"),
                                                          facilitated_auction_code = t11.Get<string>("facilitated_auction_code"),
                                                          basic_audio = t11.Get<String>("basic_audio"),
                                                          description_text = t11.Get<String>("description_text"),
                                                          comments_text = t11.Get<String>("comments_text"),
                                                          e_tag = t11.Get<String>("e_tag"),
                                                          frame_damage = t11.Get<bool>("frame_damage"),
                                                          start_date_time = t11.Get<String>("start_date_time"),
                                                          currency_code = t11.Get<String>("currency_code"),
                                                          end_date_time = t11.Get<String>("end_date_time"),
                                                          listing_category = t11.Get<String>("listing_category"),
                                                          buy_now_price = t11.Get<int>("buy_now_price"),
                                                          bid_increment = t11.Get<int>("bid_increment"),
                                                          condition_title = t11.Get<int>("condition_title"),
                                                          starting_bid_price = t11.Get<int>("starting_bid_price"),
                                                          floor_price = t11.Get<int>("floor_price"),
                                                          title_status = t11.Get<String>("title_status"),
                                                          basic_top_style = t11.Get<String>("basic_top_style"),
                                                          title_state = t11.Get<String>("title_state"),
                                                          interior_type = t11.Get<String>("interior_type"),
                                                          array_conditions_tires = GetTiresObject(jsonTires1),
                                                          array_conditions_exterior = GetConditionObjects(conditionsExterior),
                                                          array_conditions_interior = GetConditionObjects(conditionsInterior),
                                                          array_conditions_mechanics = GetConditionObjects(conditionsMechanics),
                                                          array_conditions_frame = GetConditionObjects(conditionsFrame),
                                                          array_conditions_prior_paint = GetConditionObjects(conditionsPriorPaint),
                                                          array_conditions_other = GetConditionObjects(conditionsOther),
                                                          array_keys_widget = GetKeysObjects(jsonKeys),
                                                          array_functional_inspections = GetFunctionalInspectionRestObjects(jsonFunctionalInspections),
                                                      };


            // The wrapper pairs the outer identifiers with the detailed report built above.
            var vehicleReportRestResponseWrapper = new VehicleReportRestResponseWrapper
                                                       {
                                                           vehicleID = vehicleID,
                                                           userID = userID,
                                                           images_hash = images_hash,
                                                           report_id = report_id,
                                                           e_tag = e_tag,
                                                           images = images,
                                                           vehicle_report = vehicleReportRestResponseObject,
                                                       };

            return vehicleReportRestResponseWrapper;
        }

        /// <summary>
        /// Maps each inspection element in order; the output array has the same length as the
        /// input.
        /// </summary>
        private static FunctionalInspectionRestObject[] GetFunctionalInspectionRestObjects(JsonObject[] jsonObjects)
        {
            var conditionsDictionary = jsonObjects.Select(GetFunctionalInspection).ToArray();
            return conditionsDictionary;
        }

        /// <summary>
        /// Missing pictures become an empty array so consumers can iterate without null checks.
        /// </summary>
        private static FunctionalInspectionRestObject GetFunctionalInspection(JsonObject jsonObject)
        {
            var keyRestObject = new FunctionalInspectionRestObject
            {
                comments = jsonObject.Get<string>("comments"),
                component = jsonObject.Get<string>("component"),
                pictures = jsonObject.Get<Int32[]>("pictures") ?? new int[0],
                status = jsonObject.Get<string>("status"),
            };
            return keyRestObject;
        }

        /// <summary>
        /// One key object per element, in input order.
        /// </summary>
        private static KeyRestObject[] GetKeysObjects(JsonObject[] jsonObjects)
        {
            var conditionsDictionary = jsonObjects.Select(GetKey).ToArray();
            return conditionsDictionary;
        }

        /// <summary>
        /// The key's images use the img key and go through getImages, so both array and map shapes
        /// are accepted.
        /// </summary>
        private static KeyRestObject GetKey(JsonObject jsonObject)
        {
            var functionalInspectionRestObject = new KeyRestObject
                                                    {
                                                        comments = jsonObject.Get<string>("comments"),
                                                        quantity = jsonObject.Get<string>("quantity"),
                                                        img = getImages(jsonObject, "img"),
                                                        status = jsonObject.Get<string>("status"),
                                                        type = jsonObject.Get<string>("type"),
                                                    };
            return functionalInspectionRestObject;
        }

        /// <summary>
        /// Converts one condition group and keeps only entries that carry data: a val above -1, at
        /// least one image, or a non-empty descriptionnew. An entry with val -1, no images and an
        /// empty descriptionnew is dropped, while val 0 alone is enough to keep it.
        /// </summary>
        private static Dictionary<string, ConditionRestObject> GetConditionObjects(Dictionary<string, JsonObject> jsonObjects)
        {
            var conditionsDictionary = new Dictionary<string, ConditionRestObject>();
            foreach (KeyValuePair<string, JsonObject> keyValue in jsonObjects)
            {
                var key = keyValue.Key;
                var jsonObject = keyValue.Value;

                // Source keys come from a dictionary, and this check adds each key at most once.
                if (!conditionsDictionary.ContainsKey(key))
                {
                    var conditionData = GetConditionObject(jsonObject);
                    // img is never null here because getImages always returns an array.
                    if (conditionData.val >-1 || conditionData.img.Length>0 || !string.IsNullOrEmpty(conditionData.descriptionnew))
                    {
                        conditionsDictionary.Add(key, conditionData);
                    }
                }
            }
            return conditionsDictionary;
        }

        /// <summary>
        /// val is read as a double, so fractional ratings are kept; images go through getImages
        /// under the img key.
        /// </summary>
        private static ConditionRestObject GetConditionObject(JsonObject jsonObject)
        {
            var conditionRestObject = new ConditionRestObject
                                          {
                                              val = jsonObject.Get<double>("val"),
                                              section = jsonObject.Get<string>("section"),
                                              condition = jsonObject.Get<string>("condition"),
                                              comments = jsonObject.Get<string>("comments"),
                                              description = jsonObject.Get<string>("description"),
                                              descriptionnew = jsonObject.Get<string>("descriptionnew"),
                                              name = jsonObject.Get<string>("name"),
                                              img = getImages(jsonObject, "img"),
                                          };
            return conditionRestObject;
        }

        /// <summary>
        /// The result always has exactly the five positions fl, fr, rl, rr and spare, each parsed
        /// again from its raw child text.
        /// </summary>
        private static Dictionary<string, TireRestObject> GetTiresObject(JsonObject jsonObject)
        {
            var jsonTireFl = JsonSerializer.DeserializeFromString<JsonObject>(jsonObject.Child("fl"));
            var jsonTireFr = JsonSerializer.DeserializeFromString<JsonObject>(jsonObject.Child("fr"));
            var jsonTireRl = JsonSerializer.DeserializeFromString<JsonObject>(jsonObject.Child("rl"));
            var jsonTireRr = JsonSerializer.DeserializeFromString<JsonObject>(jsonObject.Child("rr"));
            var jsonTireSpare = JsonSerializer.DeserializeFromString<JsonObject>(jsonObject.Child("spare"));

            var tiresDictionary = new Dictionary<string, TireRestObject>
                                      {
                                          {"fl", GetTireObject(jsonTireFl)},
                                          {"fr", GetTireObject(jsonTireFr)},
                                          {"rl", GetTireObject(jsonTireRl)},
                                          {"rr", GetTireObject(jsonTireRr)},
                                          {"spare", GetTireObject(jsonTireSpare)},
                                      };
            return tiresDictionary;
        }

        /// <summary>
        /// All tire fields, including tread and size, are kept as strings without conversion.
        /// </summary>
        private static TireRestObject GetTireObject(JsonObject jsonObject)
        {
            var tireRestObject = new TireRestObject
                                     {
                                         formula = jsonObject.Get<string>("formula"),
                                         manufacturer = jsonObject.Get<string>("manufacturer"),
                                         status = jsonObject.Get<string>("status"),
                                         tread = jsonObject.Get<string>("tread"),
                                         size = jsonObject.Get<string>("size"),
                                     };
            return tireRestObject;
        }

        #endregion
    }

}
