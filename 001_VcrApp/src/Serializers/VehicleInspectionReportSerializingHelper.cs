/*
 * Turns a VehicleInspectionReport into the nested dictionaries, or the smaller REST object, that
 * make up a report upload payload. getReportDictionary adds the top-level ids, the image list and
 * a "vehicle_report" dictionary, which getVehicleReportDictionary fills by calling a chain of add*
 * helpers that each write their own fixed keys. Images inside conditions, report keys and
 * functional inspections are written as positions in the list that CheckImagesAndDownloadIfNeed
 * returns. Each helper gets that list from its own call, so the positions line up with the
 * top-level "images" array only while repeated calls return the same list. Lookup fields such as
 * colors and fuel are resolved through the caller's service transaction. Both public conversions
 * are timed by one shared static timing manager, whose events are written to the log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using VcrUtilsLib.Helpers;
using VcrUtilsLib.Helpers.Optimization;
using VcrApp.Code;
using VcrApp.Code.Configs;
using VcrApp.Code.Controllers.ContentControllers.InventorySynchronizationController.Strategies;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Code.Helpers;
using VcrApp.Code.LoadingQueue;
using VcrApp.Code.Models;
using VcrApp.Entities.ReportEntities;
using VcrApp.Entities.ServiceEntities;
using VcrLocalization;
using VcrUtilsLib.LogsController;
using PRIDALOR.PRIDALOR;
using PRIDALOR.PRIDALOR.Events;
using PRIDALOR.PRIDALOR.Objects.Images;
using PRIDALOR.PRIDALOR.Objects.Inventory;
using ServiceStack.Text;

namespace VcrApp.Serializers
{
    /// <summary>
    /// All members are static. The string keys passed to Add are the output field names, so
    /// renaming one changes the produced payload.
    /// </summary>
    internal static class VehicleInspectionReportSerializingHelper
    {
        /// <summary>
        /// Shared by both public conversions. Each one calls StartAction on entry and ReportAction
        /// with its own label just before returning.
        /// </summary>
        private static readonly PRIDALOR.PRIDALOR.TimingManager _timingHelper=new PRIDALOR.PRIDALOR.TimingManager();

        /// <summary>
        /// The runtime runs a static constructor once, before the class is first used, so the
        /// timing handler is attached exactly once.
        /// </summary>
        static VehicleInspectionReportSerializingHelper()
        {
            _timingHelper.TimingEventHandler+=TimingEventHandler;
        }

        /// <summary>
        /// Passes each timing event's name and measured time to LogsController.ReportTiming.
        /// </summary>
        static void TimingEventHandler(object sender,ObnelioTimingEventArgs obnelioTimingEventArgs)
        {
            LogsController.ReportTiming(obnelioTimingEventArgs.Name,obnelioTimingEventArgs.Time);
        }

        /// <summary>
        /// Builds the full payload. It holds the optional vehicleId, report_id, userId, the
        /// "images" array and the "vehicle_report" dictionary. serviceTransaction is only passed
        /// down to the lookups in addMainInfo.
        /// </summary>
        public static Dictionary<string,object> getReportDictionary(VehicleInspectionReport report,TransactionObject<ServiceContext> serviceTransaction,ImagesUploadingResult imagesUploadingResult)
        {
            _timingHelper.StartAction();
            var reportDictionary=new Dictionary<string,object>();
            // The vehicle id is written only when it differs from the absolute value of the report
            // id's hash code. For example, a hash of -42 and a vehicle_id of 42 leave the key out.
            // A hash of int.MinValue makes Math.Abs throw OverflowException.
            if (report.Vehicle.vehicle_id!=Math.Abs(report.Id.GetHashCode()))
            {
                reportDictionary.Add("vehicleId",report.Vehicle.vehicle_id);
            }
            reportDictionary.Add("report_id",report.Id);
            // The user id comes from the current session token when the call is made, not from the
            // report.
            reportDictionary.Add("userId",ServiceController.UsersController.ApiProxy.SessionToken.user_id);
            // Adds the top-level image values. Their positions are what the image indexes inside
            // vehicle_report refer to.
            addImages(reportDictionary,report,imagesUploadingResult);
            var vehicle_report_dictionary=getVehicleReportDictionary(report,serviceTransaction);
            reportDictionary.Add("vehicle_report",vehicle_report_dictionary);
            _timingHelper.ReportAction("convert report to dictionary");
            return reportDictionary;
        }

        /// <summary>
        /// Fills only the ids and the image values, in the same way as getReportDictionary. No
        /// vehicle report fields are set on this object.
        /// </summary>
        public static VehicleInspectionReportUpdatingRestObject GetRestObject(VehicleInspectionReport report,TransactionObject<ServiceContext> serviceTransaction,ImagesUploadingResult imagesUploadingResult)
        {
            _timingHelper.StartAction();
            var result=new VehicleInspectionReportUpdatingRestObject();
            if (report.Vehicle.vehicle_id!=Math.Abs(report.Id.GetHashCode()))
            {
                result.vehicleId=report.Vehicle.vehicle_id;
            }
            result.report_id=report.Id;
            result.userId=ServiceController.UsersController.ApiProxy.SessionToken.user_id;
            result.images=addImages(report,imagesUploadingResult);
            _timingHelper.ReportAction("convert report to json object");
            return result;
        }

        /// <summary>
        /// The add* helpers write disjoint keys. Dictionary.Add throws ArgumentException on a
        /// repeated key, so any new key must not match one that another helper already writes.
        /// </summary>
        static Dictionary<string,object> getVehicleReportDictionary(VehicleInspectionReport report,TransactionObject<ServiceContext> serviceTransaction)
        {
            var vehicle_report_dictionary=new Dictionary<string,object>();
            addMainInfo(vehicle_report_dictionary,report,serviceTransaction);
            addLocation(vehicle_report_dictionary,report);
            addOptions(vehicle_report_dictionary,report);
            addDisclosureCodes(vehicle_report_dictionary,report);
            // Units are fixed to miles, and addMainInfo writes the odometer value without any
            // conversion.
            vehicle_report_dictionary.Add("odometer_units","mi");
            vehicle_report_dictionary.Add("description_text",report.Description);
            vehicle_report_dictionary.Add("comments_text",report.AdditionalComments);
            // addConditions, addReportKeys and addFunctionalInspection each rebuild the image
            // list. Together with addImages, that pauses and resumes the loading queue four times
            // per report.
            addConditions(vehicle_report_dictionary,report);
            addTires(vehicle_report_dictionary,report);
            addListing(vehicle_report_dictionary,report);
            addPricing(vehicle_report_dictionary,report);
            addReportKeys(vehicle_report_dictionary,report);
            addFunctionalInspection(vehicle_report_dictionary,report);
            return vehicle_report_dictionary;
        }

        static object getVehicleReportObject(VehicleInspectionReport report,TransactionObject<ServiceContext> serviceTransaction)
        {
            object result=new object();
            return result;
        }

        /// <summary>
        /// Prices pass through Convert.ToInt32. For a floating or decimal value it rounds to
        /// nearest with ties to even, so 10.5 gives 10 and 11.5 gives 12, and a value outside the
        /// int range throws OverflowException. bid_increment is written unchanged.
        /// </summary>
        static void addPricing(Dictionary<string,object> vehicleReportDictionary,VehicleInspectionReport report)
        {
            vehicleReportDictionary.Add("currency_code",report.Pricing.Currency);
            vehicleReportDictionary.Add("starting_bid_price",Convert.ToInt32(report.Pricing.StartingBid));
            vehicleReportDictionary.Add("floor_price",Convert.ToInt32(report.Pricing.FloorPrice));
            vehicleReportDictionary.Add("bid_increment",report.Pricing.BidIncrement);
            vehicleReportDictionary.Add("buy_now_price",Convert.ToInt32(report.Pricing.BuyNowPrice));
            // Each sell mode is written as a 1/0 flag rather than a boolean.
            vehicleReportDictionary.Add("sell_mode_bid",report.Pricing.Bid?1:0);
            vehicleReportDictionary.Add("sell_mode_buynow",report.Pricing.BuyNow?1:0);
            vehicleReportDictionary.Add("sell_mode_offer",report.Pricing.Offer?1:0);
        }

        /// <summary>
        /// Start and end times go through the same DateTimeHelper.ToVcrTimeString formatting as the
        /// inspection date.
        /// </summary>
        static void addListing(Dictionary<string,object> vehicleReportDictionary,VehicleInspectionReport report)
        {
            string start_date_time=DateTimeHelper.ToVcrTimeString(report.ListingOption.StartDateTime);
            vehicleReportDictionary.Add("start_date_time",start_date_time);
            string end_date_time=DateTimeHelper.ToVcrTimeString(report.ListingOption.EndDateTime);
            vehicleReportDictionary.Add("end_date_time",end_date_time);
            vehicleReportDictionary.Add("listing_category",report.ListingOption.ListingCategory);
        }

        /// <summary>
        /// Writes one entry per name in Constants.TiresDescriptions, in that order, and then the
        /// spare. Each entry is keyed by tire description. A found tire's Description equals the
        /// list entry, so a duplicate entry, or one equal to "spare", makes Add throw
        /// ArgumentException.
        /// </summary>
        static void addTires(Dictionary<string,object> vehicleReportDictionary,VehicleInspectionReport report)
        {
            var tiresObject=new Dictionary<string,object>();
            foreach (var tiresDescription in Constants.TiresDescriptions)
            {
                // The match is an exact, case-sensitive comparison. Only the first tire with a
                // given description is used, and later ones with the same description are ignored.
                var tire=report.VehicleCondition.Tires.FirstOrDefault(x => x.Description==tiresDescription);
                if (tire==null)
                {
                    // A position with no recorded tire still gets an entry, built from an empty
                    // tire for that description.
                    tire=Tire.GetEmptyTire(tiresDescription);
                }
                var tireObject=new Dictionary<string,object>();
                tireObject.Add("formula",tire.Template);
                // Only tread and size have the "NOT SPECIFIED" placeholder replaced by an empty
                // string. Formula, manufacturer and status are sent as stored.
                tireObject.Add("tread",tire.Tread=="NOT SPECIFIED"?string.Empty:tire.Tread);
                tireObject.Add("size",tire.RimSize=="NOT SPECIFIED"?string.Empty:tire.RimSize);
                tireObject.Add("manufacturer",tire.Manufacturer);
                tireObject.Add("status",tire.Status);
                tiresObject.Add(tire.Description,tireObject);
            }

            var spareTire=report.VehicleCondition.Tires.FirstOrDefault(x => x.Description=="spare");
            if (spareTire==null)
            {
                spareTire=Tire.GetEmptyTire("spare");
            }
            // Unlike the other tires, the spare's tread is compared through
            // StringsHelper.AreEqualInLowCase and mapped to "n/a", while its rim size is sent
            // unchanged, placeholder included.
            var spareTread=StringsHelper.AreEqualInLowCase(spareTire.Tread,"NOT SPECIFIED")?"n/a":spareTire.Tread;

            var spareTireObject=new Dictionary<string,object>();
            spareTireObject.Add("formula",spareTire.Template);
            spareTireObject.Add("tread",spareTread);
            spareTireObject.Add("size",spareTire.RimSize);
            spareTireObject.Add("manufacturer",spareTire.Manufacturer);
            spareTireObject.Add("status",spareTire.Status);
            tiresObject.Add("spare",spareTireObject);

            vehicleReportDictionary.Add("array_tires_widget",tiresObject);
        }

        /// <summary>
        /// Splits the condition templates into three widgets: prior paint, frame, and everything
        /// else. Each widget is filled by addTemplates against one shared image list, and then the
        /// vehicle-level condition flags are added.
        /// </summary>
        static void addConditions(Dictionary<string,object> vehicleReportDictionary,VehicleInspectionReport report)
        {
            var overallTemlates=new Dictionary<string,object>();
            var priorPaintTemlates=new Dictionary<string,object>();
            var frameTemlates=new Dictionary<string,object>();
            IEnumerable<ConditionTemplate> conditionTemplates=report.VehicleCondition.ConditionTemplates;
            var priorPaintConditions=conditionTemplates.Where(x =>StringsHelper.AreEqualInLowCase(x.Section,SectionsNamesConfig.PriorPaintSectionId)).ToArray();
            var frameConditions=conditionTemplates.Where(x => StringsHelper.AreEqualInLowCase(x.Section, SectionsNamesConfig.FrameSectionId)).ToArray();
            // Enumerable.Except also removes repeated elements by default equality, so the overall
            // group holds each template at most once.
            var overallConditions=conditionTemplates.Except(priorPaintConditions).Except(frameConditions).ToArray();
            // Built once here and shared by the three addTemplates calls, so all three widgets
            // index into the same list.
            string[] images=CheckImagesAndDownloadIfNeed(report.Vehicle.ImageEntries).ToArray();
            addTemplates(overallTemlates,overallConditions,images);
            addTemplates(priorPaintTemlates,priorPaintConditions,images);
            addTemplates(frameTemlates,frameConditions,images);
            vehicleReportDictionary.Add("overall_array_conditions_widget",overallTemlates);
            vehicleReportDictionary.Add("array_prior_paint_widget",priorPaintTemlates);
            vehicleReportDictionary.Add("array_conditions_frame",frameTemlates);
            addVehicleCondition(vehicleReportDictionary,report);
        }

        /// <summary>
        /// Boolean condition flags become 1/0. The inspection date uses the same time formatting as
        /// the listing dates.
        /// </summary>
        static void addVehicleCondition(Dictionary<string,object> vehicleReportDictionary,VehicleInspectionReport report)
        {
            string inspectionDateString=DateTimeHelper.ToVcrTimeString(report.VehicleCondition.InspectionDate);
            vehicleReportDictionary.Add("frame_damage",report.VehicleCondition.FrameDamage?1:0);
            vehicleReportDictionary.Add("inspected_by",report.VehicleCondition.InspectedBy);
            vehicleReportDictionary.Add("inspection_date",inspectionDateString);
            vehicleReportDictionary.Add("manuals",report.VehicleCondition.Manuals?1:0);
            vehicleReportDictionary.Add("odor",report.VehicleCondition.Odor);
            vehicleReportDictionary.Add("salvage",report.VehicleCondition.Salvage?1:0);
            vehicleReportDictionary.Add("as_is",report.VehicleCondition.SoldAsIs?1:0);
        }

        /// <summary>
        /// Adds one entry per template, keyed by description. A template with no grade, no images
        /// and no comments is skipped. An exception while handling one template is logged, and only
        /// that template is left out.
        /// </summary>
        static void addTemplates(Dictionary<string,object> resultDictionary,ConditionTemplate[] templates,string[] images)
        {
            for (int i = 0; i < templates.Length; i++)
            {
                var template = templates[i];
                // A description that is already present is skipped. A template that was skipped at
                // the emptiness check adds nothing, though, so a later template with the same
                // description can still take that key.
                if (resultDictionary.ContainsKey(template.Description))
                {
                    continue;
                }
                try
                {
                    // Links whose ImageEntry is null are dropped before names are built.
                    var imageEntries = template.ImagesEntries.ToList().Where(x => x.ImageEntry != null).ToList();
                    var conditionImages = imageEntries.Select(x => ImagesHelper.CreateName(x.ImageEntry.LocalId,x.ImageEntry.vehicle_id)).ToArray();
                    var comments = template.DescriptionNew ?? "";
                    var grade = GradingCalculationHelper.Instance.Calculate(template.Condition, template.Severity);
                    // A grade of -1 or lower counts as no grade. For example, grade -1 with no
                    // images and empty comments is skipped, while grade -1 with one image is still
                    // sent with val -1.
                    if (!(grade > -1) && conditionImages.Length <= 0 && string.IsNullOrEmpty(comments))
                    {
                        continue;
                    }
                    var tireDictionary = new Dictionary<string, object>();
                    tireDictionary.Add("val", grade);
                    tireDictionary.Add("condition", template.Condition);
                    // Severity is written under "comments". The free-text comment goes under
                    // "descriptionnew", with "" in place of null.
                    tireDictionary.Add("comments", template.Severity);
                    // A null Section throws NullReferenceException here. The catch below handles
                    // it, and the template is left out.
                    tireDictionary.Add("section", template.Section.ToLower());
                    tireDictionary.Add("description", template.Description);
                    tireDictionary.Add("name", template.Description);
                    tireDictionary.Add("descriptionnew", comments);
                    // Each image name becomes its position in the shared list, and names not in
                    // the list are dropped. For example, a list of [a,b,c] and condition images
                    // [c,x] give [2].
                    var conditionImagesIndexes = conditionImages.Select(conditionImage => Array.IndexOf(images, conditionImage)).Where(index => index > -1).ToArray();
                    tireDictionary.Add("images", conditionImagesIndexes);
                    // Added last, so an exception in any earlier step leaves no partial entry
                    // behind.
                    resultDictionary.Add(template.Description, tireDictionary);
                }
                catch (Exception ex)
                {
                    LogsController.Write(typeof(VehicleInspectionReportSerializingHelper),ex);
                }
            }
        }

        /// <summary>
        /// Turns each available image, in list order, into the value from getImageValue.
        /// </summary>
        static void addImages(Dictionary<string,object> reportDictionary,VehicleInspectionReport report,ImagesUploadingResult imagesUploadingResult)
        {
            var reportImages=CheckImagesAndDownloadIfNeed(report.Vehicle.ImageEntries);
            var imagesValues=reportImages.Select(x => getImageValue(x,imagesUploadingResult)).ToArray();

            var images = new Dictionary<int, object>();

            for (int i = 0; i < imagesValues.Length; i++)
            {
                images.Add(i, imagesValues[i]);
            }

            // The stored value is the object array. A value's position in it is the index used by
            // conditions, keys and functional inspections.
            reportDictionary.Add("images", imagesValues);
        }

        /// <summary>
        /// Used by GetRestObject. It produces the same values and order as the dictionary variant.
        /// </summary>
        private static object[] addImages(VehicleInspectionReport report,ImagesUploadingResult imagesUploadingResult)
        {
            var reportImages = CheckImagesAndDownloadIfNeed(report.Vehicle.ImageEntries);
            var imagesValues = reportImages.Select(x => getImageValue(x,imagesUploadingResult)).ToArray();
            return imagesValues;
        }

        /// <summary>
        /// Returns the file names of the report's images, sorted by Order. An image is kept if its
        /// file is already on disk or if SyncIfNeed returns true for it. The image loading queue is
        /// paused for the whole pass.
        /// </summary>
        private static List<string> CheckImagesAndDownloadIfNeed(List<ImageEntry> images)
        {
            try
            {
                // Pause is called inside the try, so the Resume in finally runs even if Pause, the
                // sort or a sync throws, including when images is null.
                LoadingQueue<AwaitableImage>.Instance.Pause();
                var result = new List<string>();
                // OrderBy is a stable sort, so images with the same Order keep their original list
                // order.
                var sortedImages = images.OrderBy(x => x.Order).ToList();
                for (int i = 0; i < sortedImages.Count; i++)
                {
                    var imageEntry = sortedImages[i];
                    var imageName = ImagesHelper.CreateName(imageEntry.LocalId, imageEntry.vehicle_id);
                    var imagePath = ImagesHelper.BuildPath(imageName);
                    if (!File.Exists(imagePath))
                    {
                        // When the sync reports false, the name is left out. Every later image
                        // then moves down one position, and so do the indexes that point at it.
                        bool sync = LoadingQueue<AwaitableImage>.Instance.SyncIfNeed(imageName);
                        if (sync)
                        {
                            result.Add(imageName);
                        }
                    }
                    else
                    {
                        result.Add(imageName);
                    }
                }
                return result;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Resumes the queue on both the normal path and the exception path.
                LoadingQueue<AwaitableImage>.Instance.Resume();
            }
        }

        /// <summary>
        /// Selected options are written as their values. OtherOptions is split on the delimiter
        /// with empty pieces removed, so "A|OPTIONS_DELIMITER||OPTIONS_DELIMITER|B" gives
        /// ["A","B"]. A null OtherOptions throws NullReferenceException.
        /// </summary>
        static void addOptions(Dictionary<string,object> vehicle_report_array,VehicleInspectionReport report)
        {
            object[] options_selected=report.VehicleOptions.Select(x => x.Value).Cast<object>().ToArray();
            vehicle_report_array.Add("options_selected",options_selected);
            object[] options_other=report.OtherOptions.Split(new string[] { "|OPTIONS_DELIMITER|" },StringSplitOptions.RemoveEmptyEntries).Cast<object>().ToArray();
            vehicle_report_array.Add("options_other",options_other);
        }

        /// <summary>
        /// Writes only the Value of each disclosure code, in collection order.
        /// </summary>
        static void addDisclosureCodes(Dictionary<string,object> vehicle_report_array,VehicleInspectionReport report)
        {
            object[] array_disclosure_code=report.DisclosureCodes.Select(x => x.Value).Cast<object>().ToArray();
            vehicle_report_array.Add("array_disclosure_code",array_disclosure_code);
        }

        /// <summary>
        /// Resolves the stored state, colors, fuel, engine, transmission, drive type and trim
        /// through lookups that all read serviceTransaction.Context. It then writes them next to
        /// the raw vehicle fields.
        /// </summary>
        static void addMainInfo(Dictionary<string,object> vehicle_report_array,VehicleInspectionReport report,TransactionObject<ServiceContext> serviceTransaction)
        {
            string title_state=ServiceController.ServiceModel.GetStateShortCodeByNameAsPartOfTransaction(serviceTransaction.Context,report.state);
            string color_exterior=ServiceController.ServiceModel.GetLookUpValueAsPartOfTransaction(serviceTransaction.Context,"Colors",report.Vehicle.exterior_color);
            string color_interior=ServiceController.ServiceModel.GetLookUpValueAsPartOfTransaction(serviceTransaction.Context,"Colors",report.Vehicle.interior_color);
            string fuel=ServiceController.ServiceModel.GetLookUpValueAsPartOfTransaction(serviceTransaction.Context,"fuelType",report.Vehicle.fuel_type);
            string engine=ServiceController.ServiceModel.GetLookUpValueAsPartOfTransaction(serviceTransaction.Context,"engine_cyl",report.Vehicle.engine_cyl);
            string transmission=ServiceController.ServiceModel.GetLookUpValueAsPartOfTransaction(serviceTransaction.Context,"transmission",report.Vehicle.transmission);
            string drive_type=ServiceController.ServiceModel.GetLookUpValueAsPartOfTransaction(serviceTransaction.Context,"driveType",report.Vehicle.drive_type);
            string trim=ServiceController.ServiceModel.GetLookUpValueAsPartOfTransaction(serviceTransaction.Context,"trim", report.Vehicle.trim);

            vehicle_report_array.Add("vin",report.Vehicle.vin);
            vehicle_report_array.Add("motorized_type", report.Vehicle.motorized_type);
            vehicle_report_array.Add("year",report.Vehicle.year);
            vehicle_report_array.Add("make",report.Vehicle.make);
            vehicle_report_array.Add("model",report.Vehicle.model);
            vehicle_report_array.Add("trim",trim);
            vehicle_report_array.Add("free_text",report.Vehicle.free_text);
            // condition_title comes from vehicle_state, and title_status from report.status.
            vehicle_report_array.Add("condition_title",report.Vehicle.vehicle_state);
            vehicle_report_array.Add("title_status",report.status);
            vehicle_report_array.Add("title_state",title_state);
            // Mileage is written as a 64-bit integer produced by Convert.ToInt64.
            vehicle_report_array.Add("mileage",Convert.ToInt64(report.Vehicle.odometer));
            vehicle_report_array.Add("color_exterior",color_exterior);
            vehicle_report_array.Add("stock",report.Vehicle.stock);
            vehicle_report_array.Add("body_style",report.Vehicle.body);
            vehicle_report_array.Add("doors",report.Vehicle.doors);
            vehicle_report_array.Add("basic_top_style",report.top_style);
            vehicle_report_array.Add("interior_type",report.interior_type);
            vehicle_report_array.Add("fuel",fuel);
            vehicle_report_array.Add("engine",engine);
            vehicle_report_array.Add("transmission",transmission);
            vehicle_report_array.Add("drive_type",drive_type);
            vehicle_report_array.Add("basic_audio",report.audio);
            vehicle_report_array.Add("color_interior",color_interior);
        }

        /// <summary>
        /// physical_location_code is filled only when PhysicalLocation equals the activation id
        /// from DefaultValuesConfig, and is otherwise an empty string.
        /// </summary>
        static void addLocation(Dictionary<string,object> vehicle_report_array,VehicleInspectionReport report)
        {
            vehicle_report_array.Add("physical_location_ind",report.LocationAndContact.PhysicalLocation);
            vehicle_report_array.Add("inspection_company_id",report.LocationAndContact.InspectionCompId);
            vehicle_report_array.Add("facilitated_auction_code",report.LocationAndContact.FacilitatedLocation);
            vehicle_report_array.Add("physical_address",report.LocationAndContact.Address);

            string physical_location_code=string.Empty;

            if (report.LocationAndContact.PhysicalLocation==DefaultValuesConfig.PhysicalLocationCodeActivationId)
            {
                physical_location_code=report.LocationAndContact.PhysicalLocationCode;
                // Only an exact empty string falls back to the configured default. A null code is
                // not equal to string.Empty, so it is written as null.
                if (physical_location_code==string.Empty)
                {
                    physical_location_code=DefaultValuesConfig.DefaultStrings["physical_location_code"];
                }
            }

            vehicle_report_array.Add("physical_location_code",physical_location_code);
        }

        /// <summary>
        /// Writes the functional inspections sorted by Order. Each entry's "order" is its 0-based
        /// position in that sorted array, not the stored Order value: stored orders 5, 2, 9 are
        /// written as 1, 0, 2. The "NOT SPECIFIED" placeholder becomes an empty string for
        /// component, comments and status.
        /// </summary>
        static void addFunctionalInspection(Dictionary<string,object> vehicle_report_array,VehicleInspectionReport report)
        {
            var functionalInspections=new object[report.FunctionalInspections.Count];
            var images=CheckImagesAndDownloadIfNeed(report.Vehicle.ImageEntries).ToArray();
            var orderedFunctionalInspections = report.FunctionalInspections.OrderBy(x => x.Order).ToArray();
            for (int i = 0; i < orderedFunctionalInspections.Length; i++)
            {
                var functionalInspection = orderedFunctionalInspections[i];
                var functionalInspectionDictionary = new Dictionary<string, object>();
                functionalInspectionDictionary.Add("component", functionalInspection.Component == "NOT SPECIFIED" ? string.Empty : functionalInspection.Component);
                functionalInspectionDictionary.Add("order", i);
                var imagesEntries = new List<string>();
                var entries = functionalInspection.ImagesEntries;
                foreach (var imageEntry in entries)
                {
                    var ieee = imageEntry.ImageEntry;
                    // An image link without an ImageEntry is logged with its ImageEntry_Id and
                    // skipped. The remaining pictures are still indexed.
                    if (ieee != null)
                    {
                        var imageName = ImagesHelper.CreateName(ieee.LocalId, ieee.vehicle_id);
                        imagesEntries.Add(imageName);
                    }
                    else
                    {
                        LogsController.Write(typeof(VehicleInspectionReportDeserializingHelper), "imageentry not found: " + imageEntry.ImageEntry_Id);
                    }
                }
                // Uses the same name-to-position mapping as addTemplates. Pictures missing from
                // the synced list are dropped.
                var conditionImagesIndexes =
                    imagesEntries.Select(conditionImage => Array.IndexOf(images, conditionImage)).Where(index => index > -1).ToArray();
                functionalInspectionDictionary.Add("pictures", conditionImagesIndexes);
                functionalInspectionDictionary.Add("comments", functionalInspection.Comments == "NOT SPECIFIED" ? string.Empty : functionalInspection.Comments);
                functionalInspectionDictionary.Add("status", functionalInspection.Status == "NOT SPECIFIED" ? string.Empty : functionalInspection.Status);

                functionalInspections[i] = functionalInspectionDictionary;
            }
            vehicle_report_array.Add("array_functional_inspections", functionalInspections);
        }

        /// <summary>
        /// Writes the report keys sorted by Order, with placeholder fields cleared and images
        /// written as positions in the synced list. Unlike functional inspections, image links with
        /// a null ImageEntry are dropped without logging.
        /// </summary>
        static void addReportKeys(Dictionary<string,object> vehicle_report_array,VehicleInspectionReport report)
        {
            var reportKeysArray=new object[report.ReportKeys.Count];
            var images=CheckImagesAndDownloadIfNeed(report.Vehicle.ImageEntries).ToArray();
            var orderedtKeys=report.ReportKeys.OrderBy(x => x.Order).ToArray();
            for (int i = 0; i < orderedtKeys.Length; i++)
            {
                var reportKey = orderedtKeys[i];
                var reportKeyDictionary = new Dictionary<string, object>();
                reportKeyDictionary.Add("status", reportKey.Status == "NOT SPECIFIED" ? string.Empty : reportKey.Status);
                reportKeyDictionary.Add("quantity", reportKey.Quantity);
                reportKeyDictionary.Add("type", reportKey.Type == "NOT SPECIFIED" ? string.Empty : reportKey.Type);
                var conditionImages = reportKey.ImagesEntries.Where(x => x.ImageEntry != null).Select(x => ImagesHelper.CreateName(x.ImageEntry.LocalId, x.ImageEntry.vehicle_id)).ToArray();
                var conditionImagesIndexes = conditionImages.Select(conditionImage => Array.IndexOf(images, conditionImage)).Where(index => index > -1).ToArray();
                reportKeyDictionary.Add("images", conditionImagesIndexes);
                reportKeyDictionary.Add("comments", reportKey.Comments == "NOT SPECIFIED" ? string.Empty : reportKey.Comments);

                reportKeysArray[i] = reportKeyDictionary;
            }
            vehicle_report_array.Add("array_keys_widget", reportKeysArray);
        }

        /// <summary>
        /// Returns the bare image id when the upload result has no entry for it. Otherwise it
        /// returns a JSON string holding the upload sid and the uploaded id, so the images array
        /// can mix both forms. The ContainsKey check guards the indexer below.
        /// </summary>
        static object getImageValue(string name,ImagesUploadingResult imagesUploadingResult)
        {
            string id= ImagesHelper.GetImageIdFromName(name);
            if (!imagesUploadingResult.Images.ContainsKey(id))
            {
                return id;
            }

            string ir=JsonSerializer.SerializeToString(new ImageUploadResultRestObject()
            {
                image_sid=imagesUploadingResult.Sid,
                id=imagesUploadingResult.Images[id]
            });
            return ir;
        }

        /// <summary>
        /// Reads the whole file and returns it as a Base64 string. Any failure is rethrown as
        /// InvalidOperationException with the path in the message.
        /// </summary>
        static string getBase64OfImage(string path)
        {
            try
            {
                byte[] imageArray=File.ReadAllBytes(path);
                string base64ImageRepresentation=Convert.ToBase64String(imageArray);
                return base64ImageRepresentation;
            }
            catch (Exception)
            {
                throw new InvalidOperationException("Cant get base64 string of image: "+path);
            }
        }
    }
}
