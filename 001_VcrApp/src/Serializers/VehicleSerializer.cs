/*
 * Turns one inventory record, given either as a key/value dictionary or as a REST response object,
 * into a Vehicle entity tracked by the transaction's VcrContext. An existing vehicle is reused
 * when it matches by id, or by VIN when its id was derived from its ReportId. The dictionary path
 * leaves newer or locally edited vehicles alone, copies fields partly by hand and partly by
 * reflection over Vehicle's string and long properties, which are cached once in the static
 * constructor. The REST path overwrites every field. Image sync queues the image ids and rebuilds
 * the vehicle's ordered ImageEntries, deleting dropped entries together with their condition, key
 * and inspection link rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using VcrApp.Code;
using VcrApp.Code.Configs;
using VcrApp.Code.Helpers;
using VcrApp.Code.Models;
using VcrApp.Entities;
using VcrApp.Entities.ReportEntities;
using VcrUtilsLib.Helpers;
using VcrUtilsLib.Helpers.Optimization;
using PRIDALOR.PRIDALOR;
using PRIDALOR.PRIDALOR.Events;
using PRIDALOR.PRIDALOR.Objects.Inventory;

namespace VcrApp.Serializers
{
    internal static class VehicleSerializer
    {
        /// <summary>
        /// Shared by both Deserialize overloads: each call starts it and reports it under "vehicle
        /// deserializing", and the resulting timing events go to the log controller through
        /// TimingEventHandler.
        /// </summary>
        private static readonly TimingManager _timingHelper;
        /// <summary>
        /// Public properties of Vehicle, read once by reflection so each deserialization does not
        /// repeat the lookup.
        /// </summary>
        private static readonly PropertyInfo[] properties;
        private static readonly PropertyInfo[] stringsProperties;
        private static readonly PropertyInfo[] longsProperties;

        static VehicleSerializer()
        {
            _timingHelper = new TimingManager();
            var type = typeof (Vehicle);
            // Subscribed in the static constructor, so the handler is in place before the first
            // Deserialize call can report a timing.
            _timingHelper.TimingEventHandler += TimingEventHandler;
            properties = type.GetProperties();
            // Names of these properties are matched against dictionary keys in
            // setStringsProperties.
            stringsProperties = properties.Where(x => x.PropertyType == typeof (string)).ToArray();
            // Used by setLongsProperties, which skips year and status from this set.
            longsProperties = properties.Where(x => x.PropertyType == typeof (long)).ToArray();
        }

        private static void TimingEventHandler(object sender, ObnelioTimingEventArgs obnelioTimingEventArgs)
        {
            VcrUtilsLib.LogsController.LogsController.ReportTiming(obnelioTimingEventArgs.Name,
                obnelioTimingEventArgs.Time);
        }

        /// <summary>
        /// The keys vin, vehicle_id, status and edit_on must be present or the indexer throws;
        /// images is read only when the status is displayable and images are synced.
        /// </summary>
        public static Vehicle Deserialize(Dictionary<string, object> instanceDictionary,
            TransactionObject<VcrContext> vcrTransaction, List<long> needToReportList)
        {
            _timingHelper.StartAction();
            Vehicle vehicleBuffer = null;

            var vin = instanceDictionary["vin"].ToString();
            var vehicleId = Convert.ToInt64(instanceDictionary["vehicle_id"]);
            string statusStr = instanceDictionary["status"].ToString();
            // An empty status is treated as 1, so "" parses to status 1.
            if (String.IsNullOrEmpty(statusStr)) statusStr = "1";
            var status = Convert.ToInt64(statusStr);
            // Compile turns the expression into a delegate, so Where binds to Enumerable.Where and
            // scans the Vehicles set in memory; the Count and FirstOrDefault calls below each run
            // that scan.
            var expression = sameVehicleExpression(vehicleId, vin).Compile();
            var vehicles = vcrTransaction.Context.Vehicles.Where(expression);
            var vehiclesCount = vehicles.Count();
            
            // When several vehicles match, the first one enumerated is used.
            if (vehiclesCount > 0)
                vehicleBuffer = vehicles.FirstOrDefault();
            var images_hash = String.Empty;
            if (instanceDictionary.ContainsKey("images_hash"))
                images_hash = instanceDictionary["images_hash"].ToString();
            var edit_on = instanceDictionary["edit_on"].ToString();
            var lastUpdated = DateTimeHelper.ParseDateTime(edit_on, "[DEFAULT]");
            // A stored vehicle whose LastEditTime is equal to or later than the incoming edit_on,
            // or which is flagged IsEdited, keeps its local fields; only status changes. Example:
            // stored 10:00, incoming 09:00, the fields are not overwritten.
            if (vehicleBuffer != null && (vehicleBuffer.LastEditTime >= lastUpdated || vehicleBuffer.IsEdited))
            {
                vehicleBuffer.status = status;
                // For a displayable status the kept vehicle still has its images synced; otherwise
                // its unused images are removed.
                if (InventoryStatusConfig.ToDisplay.Contains(status))
                    return CheckImagesAndReturnExists(vehicleBuffer, instanceDictionary, vehicleId, images_hash,
                        vcrTransaction.Context);
                ImagesHelper.KillUnusedImages(vehicleBuffer);
                return vehicleBuffer;
            }

            if (vehicleBuffer == null)
            {
                // A new vehicle gets only id and status here; its vin arrives through
                // setStringsProperties when the dictionary has a "vin" key.
                vehicleBuffer = new Vehicle();
                vehicleBuffer.vehicle_id = vehicleId;
                vehicleBuffer.status = status;
                vcrTransaction.Context.Vehicles.Add(vehicleBuffer);
            }
            // Also covers an existing vehicle whose stored data is older than the incoming record.
            vehicleBuffer.status = status;
            SetUser(vehicleBuffer, instanceDictionary);
            // Field values are copied before the status check, so hidden vehicles still get their
            // data updated.
            SetProperties(vehicleBuffer, instanceDictionary);
            if (InventoryStatusConfig.ToDisplay.Contains(vehicleBuffer.status))
            {
                setImages(vehicleBuffer, instanceDictionary, vehicleId, images_hash, vcrTransaction.Context);
                SetReportExistence(vehicleBuffer, instanceDictionary);
                // Runs after SetReportExistence because it reads the flag that call has just set.
                SetReport(vehicleBuffer, needToReportList, lastUpdated, vehicleId);
            }
            else
            {
                ImagesHelper.KillUnusedImages(vehicleBuffer);
            }
            _timingHelper.ReportAction("vehicle deserializing");
            return vehicleBuffer;
        }

        /// <summary>
        /// Unlike the dictionary overload, this one always overwrites the stored fields whatever
        /// their edit times. On any other exception it logs, untracks a vehicle it has just added
        /// and returns null.
        /// </summary>
        public static Vehicle Deserialize(VehicleRestResponseObject instance,
            TransactionObject<VcrContext> vcrTransaction, List<long> needToReportList)
        {
            _timingHelper.StartAction();
            
            Vehicle vehicleBuffer = null;
            
            var vin = instance.vin;
            var vehicleId = instance.vehicleID;
            if(vehicleId == 5375983)
                Console.WriteLine("");
            var expression = sameVehicleExpression(vehicleId, vin).Compile();
            IEnumerable<Vehicle> vehicles = null;
            var isNewVehicle = false;
            try
            {
                vehicles = vcrTransaction.Context.Vehicles.Where(expression);


                // As in the dictionary overload, the compiled filter is scanned once for Count and
                // again for FirstOrDefault.
                if (vehicles.Count() > 0)
                {
                    vehicleBuffer = vehicles.FirstOrDefault();
                }

                var images_hash = String.Empty;
                // A null image_hash becomes an empty string.
                images_hash = (instance.image_hash) ?? images_hash;
                var edit_on = instance.edit_on;
                if (vehicleBuffer == null)
                {
                    vehicleBuffer = new Vehicle();
                    vcrTransaction.Context.Vehicles.Add(vehicleBuffer);
                    isNewVehicle = true;
                }

                vehicleBuffer.vin = vin;
                if (vehicleId == 5360451)
                {
                    Console.WriteLine(vehicleId);
                }
                var lastUpdated = DateTimeHelper.ParseDateTime(edit_on, "[DEFAULT]");
                // The report flag comes only from whether this id is already in needToReportList;
                // this overload never adds to the list.
                vehicleBuffer.vcr_report_exists = needToReportList.IndexOf(vehicleId) > -1;
                // Set straight from edit_on; the dictionary path instead resets it to
                // DateTime.MinValue when a report exists.
                vehicleBuffer.LastEditTime = lastUpdated;
                vehicleBuffer.vehicle_id = vehicleId;
                // A status of zero or below falls back to 1, matching the empty-status default of
                // the dictionary overload.
                var status = instance.status > 0 ? instance.status : 1;
                vehicleBuffer.status = status;
                vehicleBuffer.user = instance.userID;
                vehicleBuffer.vehicle_state = instance.condition;
                // Year is stored as an offset from 1960: 2015 becomes 55. The dictionary path
                // stores it the same way.
                vehicleBuffer.year = instance.year - 1960;
                vehicleBuffer.make = instance.make;
                vehicleBuffer.model = instance.model;
                vehicleBuffer.trim = instance.trim;
                vehicleBuffer.motorized_type = instance.motorized_type;
                vehicleBuffer.body = instance.body;
                vehicleBuffer.exterior_color = instance.exterior;
                vehicleBuffer.interior_color = instance.interior;
                vehicleBuffer.doors = instance.doors;
                vehicleBuffer.engine_cyl = instance.engine_cyl;
                vehicleBuffer.transmission = instance.transmission;
                vehicleBuffer.drive_type = instance.drive_type;
                vehicleBuffer.fuel_type = instance.fuel_type;
                
                // A missing mileage is stored as an empty string rather than null, as are stock
                // and free_text below.
                vehicleBuffer.odometer = (instance.mileage ?? "").ToString();
                vehicleBuffer.stock = instance.stock ?? "";
                vehicleBuffer.free_text = instance.free_text ?? "";
                vehicleBuffer.etag = instance.e_tag_vehicle;


                if (InventoryStatusConfig.ToDisplay.Contains(vehicleBuffer.status))
                {
                    setImages(vehicleBuffer, instance, vehicleId, images_hash, vcrTransaction.Context);
                }
                else
                {
                    ImagesHelper.KillUnusedImages(vehicleBuffer);
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                Console.WriteLine("aborted vehicle serialization");
            }
            catch (Exception ex)
            {
                VcrUtilsLib.LogsController.LogsController.Write(typeof (VehicleSerializer), ex);
                if (isNewVehicle)
                    vcrTransaction.Context.Vehicles.Remove(vehicleBuffer);
                vehicleBuffer = null;
            }
            _timingHelper.ReportAction("vehicle deserializing");
            return vehicleBuffer;
        }

        /// <summary>
        /// The expression only wraps a call to sameVehicle. Both callers here compile it and run it
        /// over the set in memory.
        /// </summary>
        public static Expression<Func<Vehicle, bool>> sameVehicleExpression(long vehicle_id, string vin)
        {
            return entity => sameVehicle(entity, vehicle_id, vin);
        }

        /// <summary>
        /// Two cases match. The ids are equal, or the VINs are equal and the stored vehicle's id
        /// equals the absolute hash of its own ReportId. So a vehicle whose id came from its
        /// ReportId is matched by VIN even though the incoming id differs.
        /// </summary>
        private static bool sameVehicle(Vehicle x, long vehicle_id, string vin)
        {
            var sameID = x.vehicle_id == vehicle_id;
            var sameVIN = x.vin == vin;
            var createdLocally = x.vehicle_id == Math.Abs(x.ReportId.GetHashCode());
            return sameID || (sameVIN && createdLocally);
        }

        /// <summary>
        /// A missing key leaves the flag false. That clears any earlier true value.
        /// </summary>
        private static void SetReportExistence(Vehicle vehicleBuffer, Dictionary<string, object> instanceDictionary)
        {
            var vcr_report_exists = false;
            if (instanceDictionary.ContainsKey("vcr_report_exists"))
                vcr_report_exists = Convert.ToBoolean(instanceDictionary["vcr_report_exists"]);
            vehicleBuffer.vcr_report_exists = vcr_report_exists;
        }

        /// <summary>
        /// With a report, the id is queued and LastEditTime is reset to DateTime.MinValue, so the
        /// next record with a real edit_on passes the freshness check in Deserialize unless the
        /// vehicle is IsEdited. Without one, LastEditTime takes the incoming edit time.
        /// </summary>
        private static void SetReport(Vehicle vehicleBuffer, 
            List<long> needToReportList, 
            DateTime edit_on,
            long vehicleId)
        {
            if (vehicleBuffer.vcr_report_exists)
            {
                needToReportList.Add(vehicleId);
                vehicleBuffer.LastEditTime = DateTime.MinValue;
            }
            else
                vehicleBuffer.LastEditTime = edit_on;
        }

        /// <summary>
        /// Syncs images on a vehicle that keeps its local data, then returns that same vehicle as
        /// the Deserialize result.
        /// </summary>
        private static Vehicle CheckImagesAndReturnExists(Vehicle vehicleBuffer,
            Dictionary<string, object> instanceDictionary, long vehicleId, string imageHash,
            VcrContext context)
        {
            setImages(vehicleBuffer, instanceDictionary, vehicleId, imageHash, context);
            return vehicleBuffer;
        }

        private static Vehicle CheckImagesAndReturnExists(Vehicle vehicleBuffer,
            VehicleRestResponseObject instance, long vehicleId, string imageHash,
            VcrContext context)
        {
            setImages(vehicleBuffer, instance, vehicleId, imageHash, context);
            return vehicleBuffer;
        }

        /// <summary>
        /// A missing userID stores 0, replacing any earlier user.
        /// </summary>
        private static void SetUser(Vehicle vehicleBuffer,
            Dictionary<string, object> instanceDictionary)
        {
            long user = 0;
            if (instanceDictionary.ContainsKey("userID"))
                user = Convert.ToInt64(instanceDictionary["userID"]);

            vehicleBuffer.user = user;
        }

        /// <summary>
        /// Keys whose names differ from the property names, or that need conversion, are mapped
        /// here by hand. Null values are skipped and keep the previous value. The reflective passes
        /// then fill every property whose name matches a key.
        /// </summary>
        private static void SetProperties(Vehicle vehicleBuffer,
            Dictionary<string, object> instanceDictionary)
        {
            if (instanceDictionary.ContainsKey("condition") && instanceDictionary["condition"] != null)
                vehicleBuffer.vehicle_state = Convert.ToInt64(instanceDictionary["condition"]);

            if (instanceDictionary.ContainsKey("interior") && instanceDictionary["interior"] != null)
                vehicleBuffer.interior_color = Convert.ToInt64(instanceDictionary["interior"]);

            if (instanceDictionary.ContainsKey("exterior") && instanceDictionary["exterior"] != null)
                vehicleBuffer.exterior_color = Convert.ToInt64(instanceDictionary["exterior"]);

            if (instanceDictionary.ContainsKey("year") && instanceDictionary["year"] != null)
                vehicleBuffer.year = Convert.ToInt64(instanceDictionary["year"]) - 1960;


            if (instanceDictionary.ContainsKey("mileage") && instanceDictionary["mileage"] != null)
                vehicleBuffer.odometer = instanceDictionary["mileage"].ToString();

            setStringsProperties(vehicleBuffer, instanceDictionary);
            setLongsProperties(vehicleBuffer, instanceDictionary);
        }

        /// <summary>
        /// Each string property whose exact name is a key with a non-null value receives that
        /// value's ToString(). A number in the dictionary is therefore stored as its text.
        /// </summary>
        private static void setStringsProperties(Vehicle vehicleBuffer, Dictionary<string, object> instanceDictionary)
        {
            var s = string.Empty;
            for (var i = 0; i < stringsProperties.Length; i++)
            {
                if (instanceDictionary.ContainsKey(stringsProperties[i].Name) &&
                    instanceDictionary[stringsProperties[i].Name] != null)
                {
                    s = instanceDictionary[stringsProperties[i].Name].ToString();
                    stringsProperties[i].SetValue(vehicleBuffer, s, null);
                }
            }
        }

        private static void setLongsProperties(Vehicle vehicleBuffer, Dictionary<string, object> instanceDictionary)
        {
            for (var i = 0; i < longsProperties.Length; i++)
            {
                // Year is skipped so the 1960 offset set in SetProperties is not overwritten by
                // the raw year. Status is skipped because Deserialize sets it from the defaulted
                // value.
                if (longsProperties[i].Name == "year" || longsProperties[i].Name == "status")
                    continue;
                if (instanceDictionary.ContainsKey(longsProperties[i].Name) &&
                    instanceDictionary[longsProperties[i].Name] != null)
                {
                    var l = 0L;
                    var s = instanceDictionary[longsProperties[i].Name].ToString();
                    // TryParse leaves 0 on failure, so text such as "12.5" or "abc" overwrites the
                    // property with 0.
                    long.TryParse(s, out l);
                    longsProperties[i].SetValue(vehicleBuffer, l, null);
                }
            }
        }

        /// <summary>
        /// Rebuilds the entries when the vehicle has none and ids arrived, or when both hashes are
        /// non-empty and AreEqualInLowCase reports them different. An empty hash on either side
        /// never triggers a rebuild by itself.
        /// </summary>
        private static void setImages(Vehicle vehicle, Dictionary<string, object> dictionary, long current_vehicle_id,
            string imageHash, VcrContext context)
        {
            var ids = parseImagesArray(dictionary);
            // The ids are queued on every call, whether or not the entries are rebuilt.
            saveImages(current_vehicle_id, ids);
            if ((vehicle.ImageEntries.Count == 0 && ids.Length > 0)
                || (!String.IsNullOrEmpty(vehicle.image_hash)
                    && !String.IsNullOrEmpty(imageHash)
                    && !StringsHelper.AreEqualInLowCase(vehicle.image_hash, imageHash)))
            {
                vehicle.image_hash = imageHash;
                var newest = new List<ImageEntry>();
                // Starting at -1 with pre-increment numbers the images from 0 in incoming order:
                // ids [7, 3, 9] get Order 0, 1, 2.
                var order = -1L;
                foreach (var i in ids)
                {
                    // An existing entry is matched by LocalId text and reused, so it keeps its Id
                    // and its link rows.
                    var buffer = vehicle.ImageEntries.FirstOrDefault(x => x.LocalId == i.ToString());
                    if (buffer == null)
                        buffer = new ImageEntry
                        {
                            vehicle_id = current_vehicle_id,
                            GlobalId = i.ToString(),
                            LocalId = i.ToString(),
                            VehicleId = vehicle.id,
                        };
                    buffer.Order = ++order;
                    newest.Add(buffer);
                }
                // Entries whose Id is not among the kept ones are deleted from the context after
                // their condition, key and inspection link rows are removed.
                vehicle.ImageEntries.Where(x => newest.Where(y => x.Id == y.Id).Count() == 0).ToList()
                    .ForEach(x =>
                    {
                        clearConditionsRelations(x, context);
                        clearKeysRelations(x, context);
                        clearInspectionsRelations(x, context);
                        context.ImageEntries.Remove(x);
                    });
                // The collection is emptied and refilled in the new order, so it ends up holding
                // exactly the incoming ids.
                vehicle.ImageEntries.Clear();
                newest.ForEach(x => vehicle.ImageEntries.Add(x));
                
            }
        }

        /// <summary>
        /// Here the hashes are compared with != directly. Any difference, including empty against
        /// non-empty or a change of letter case, triggers a rebuild.
        /// </summary>
        private static void setImages(Vehicle vehicle, VehicleRestResponseObject restObject, long current_vehicle_id,
            string imageHash, VcrContext context)
        {
            var ids = restObject.images;
            saveImages(current_vehicle_id, ids);
            
            if (current_vehicle_id == 5375983)
                Console.WriteLine("");

            if ((vehicle.ImageEntries.Count == 0 && ids.Length > 0)
                || vehicle.image_hash != imageHash)
            {
                if (current_vehicle_id == 5375983)
                    Console.WriteLine("");
                vehicle.image_hash = imageHash;
                var newest = new List<ImageEntry>();
                var order = -1L;
                foreach (var i in ids)
                {
                    var buffer = vehicle.ImageEntries.FirstOrDefault(x => x.LocalId == i.ToString());
                    if (buffer == null)
                        buffer = new ImageEntry
                        {
                            vehicle_id = current_vehicle_id,
                            GlobalId = i.ToString(),
                            LocalId = i.ToString(),
                            VehicleId = vehicle.id,
                        };
                    buffer.Order = ++order;
                    newest.Add(buffer);
                }
                vehicle.ImageEntries.Where(x => newest.Where(y => x.Id == y.Id).Count() == 0).ToList()
                    .ForEach(x =>
                    {
                        clearConditionsRelations(x, context);
                        clearKeysRelations(x, context);
                        clearInspectionsRelations(x, context);
                        context.ImageEntries.Remove(x);
                    });
                vehicle.ImageEntries.Clear();
                newest.ForEach(x => vehicle.ImageEntries.Add(x));
                vehicle.image_hash = imageHash;
                if (current_vehicle_id == 5375983)
                    Console.WriteLine("");
            }
        }

        /// <summary>
        /// The links are copied to a list first, so the loop does not enumerate the collection it
        /// is changing. Each link row is removed from the context before the navigation collection
        /// is cleared.
        /// </summary>
        private static void clearConditionsRelations(ImageEntry x, VcrContext context)
        {
            var templatesList = x.Templates.ToList();
            foreach (var template in templatesList)
            {
                context.ConditionTemplateImageEntries.Remove(template);
            }
            x.Templates.Clear();
            return;
        }

        /// <summary>
        /// Same pattern as clearConditionsRelations, for the image's key links.
        /// </summary>
        private static void clearKeysRelations(ImageEntry x, VcrContext context)
        {
            var templatesList = x.Keys.ToList();
            foreach (var template in templatesList)
            {
                context.ReportKeyImageEntries.Remove(template);
            }
            x.Keys.Clear();
            return;
        }

        /// <summary>
        /// Same pattern again, for the image's functional inspection links.
        /// </summary>
        private static void clearInspectionsRelations(ImageEntry x, VcrContext context)
        {
            var templatesList = x.FunctionalInspections.ToList();
            foreach (var template in templatesList)
            {
                context.FunctionalInspectionsImageEntries.Remove(template);
            }
            x.FunctionalInspections.Clear();
            return;
        }

        /// <summary>
        /// Accepts an ICollection&lt;object&gt; as is, or a Dictionary&lt;string, object&gt; whose
        /// values are used in enumeration order. Any other type yields an empty array. The concrete
        /// type is logged whenever the value is not an ICollection&lt;object&gt;.
        /// </summary>
        private static int[] parseImagesArray(Dictionary<string, object> dictionary)
        {
            // A missing "images" key throws here rather than returning an empty array.
            var imagesObj = dictionary["images"];
            ICollection<object> list = imagesObj as ICollection<object>;
            if (imagesObj != null)
            {
                if (list == null)
                {
                    var buf = imagesObj as Dictionary<string, object>;
                    Type type = imagesObj.GetType();
                    VcrUtilsLib.LogsController.LogsController.Write(typeof (VehicleSerializer), "image buf type: " + type);
                    if (buf != null) list = buf.Values.ToList();
                }
            }
            if (list != null)
            {
                var array = list.ToArray();
                if (array != null && array.Length > 0)
                {
                    var ids = new int[array.Length];
                    for (var i = 0; i < ids.Length; i++)
                    {
                        // Each element goes through Convert.ToInt32, so ["12", "40"] becomes [12,
                        // 40], and a non-numeric element throws a FormatException.
                        ids[i] = Convert.ToInt32(array[i]);
                    }
                    return ids;
                }
            }
            return new int[0];
        }

        /// <summary>
        /// Queues the ids with ImagesHelper under the vehicle's id.
        /// </summary>
        private static void saveImages(long vehicleId, int[] ids)
        {
            ImagesHelper.AddImagesToQueue(vehicleId, ids);
        }
    }
}
