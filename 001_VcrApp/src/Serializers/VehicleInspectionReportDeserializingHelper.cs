/*
 * Turns a vehicle report received as a REST response object into a stored VehicleInspectionReport
 * entity, inside a transaction on a freshly opened VcrContext. GetReport finds the report for the
 * vehicle id or creates one, then runs a fixed series of set and parse helpers. Scalar fields are
 * overwritten. Options, disclosure codes, keys and functional inspections are removed and rebuilt.
 * Tires and the six condition sections are merged into existing entries, and the changes are
 * committed. Picture ids in the response are resolved against the vehicle's ImageEntries by
 * LocalId. One static TimingManager, shared by every call, times the steps and forwards each
 * timing to the log.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Management.Instrumentation;
using System.Windows;
using VcrApp.Code.Configs;
using VcrApp.Code.Controllers;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Code.Models;
using VcrApp.Entities.ReportEntities;
using VcrApp.Entities.ServiceEntities;
using static VcrApp.UC.DefaultSelectionStrategiesProvider;
using VcrUtilsLib.Helpers;
using VcrUtilsLib.Helpers.Optimization;
using VcrUtilsLib.LogsController;
using PRIDALOR.PRIDALOR;
using PRIDALOR.PRIDALOR.Events;
using PRIDALOR.PRIDALOR.Objects.Inventory;
using System.ComponentModel.DataAnnotations;


namespace VcrApp.Serializers
{
    /// <summary>
    /// Static helper whose only public member is GetReport; every other method is a step called
    /// from it, directly or through another step.
    /// </summary>
    static class VehicleInspectionReportDeserializingHelper
    {
        /// <summary>
        /// A single timer shared by all calls to GetReport; each StartAction there is paired with a
        /// ReportAction that names the step just timed.
        /// </summary>
        private static readonly TimingManager _timingHelper = new TimingManager();

        /// <summary>
        /// Runs once before the class is first used, so the handler is subscribed before any action
        /// can be reported.
        /// </summary>
        static VehicleInspectionReportDeserializingHelper()
        {
            _timingHelper.TimingEventHandler += TimingEventHandler;
        }

        private static void TimingEventHandler(object sender, ObnelioTimingEventArgs obnelioTimingEventArgs)
        {
            // Passes each timed action's name and elapsed time on to LogsController.ReportTiming.
            LogsController.ReportTiming(obnelioTimingEventArgs.Name, obnelioTimingEventArgs.Time);
        }

        /// <summary>
        /// Returns the tracked report for instanceWrapper.vehicleID after applying vehicle_report
        /// to it and committing. serviceTransaction is used only to resolve the title state name.
        /// Throws InstanceNotFoundException when neither a report nor the vehicle exists.
        /// </summary>
        public static VehicleInspectionReport GetReport(VehicleReportRestResponseWrapper instanceWrapper,
            TransactionObject<ServiceContext> serviceTransaction)
        {
            VehicleInspectionReport report;
            try
            {
                // All reads and changes below go through this wrapper's context, and they are
                // saved only through its Commit calls.
                using (var semaphoreTrasactionObject = new SemaphoredTransactionObject<VcrContext>(VcrContext.Open()))
                {
                    VcrContext vcrContext = semaphoreTrasactionObject.Context;

                    int vehicle_id = instanceWrapper.vehicleID;
                    VehicleReportRestResponseObject instance = instanceWrapper.vehicle_report;

                    _timingHelper.StartAction();

                    // FirstOrDefault means that if several reports match the vehicle id, only the
                    // first one returned is updated.
                    report = vcrContext.VehicleInspectionReports.FirstOrDefault(x => x.Vehicle.vehicle_id == vehicle_id);
                    _timingHelper.ReportAction("find report by vehicle id");
                    
                    // ReSharper disable once PossibleNullReferenceException
                    var objectContext = ((IObjectContextAdapter) vcrContext).ObjectContext;

                    // New-report path: the report gets a fresh Guid string as Id, and the vehicle
                    // must already be in the database.
                    if (report == null)
                    {
                        _timingHelper.StartAction();
                        report = vcrContext.VehicleInspectionReports.Create();
                        report.Id = Guid.NewGuid().ToString();
                        var vehicle = vcrContext.Vehicles.FirstOrDefault(x => x.vehicle_id == vehicle_id);

                        if (vehicle == null)
                        {
                            // The exception data carry both the vehicle id and the generated
                            // report id, although the report has not been added to the context at
                            // this point.
                            var exception = new InstanceNotFoundException("Vehicle not found: " + vehicle_id); //NON-LOCALIZABLE
                            exception.Data.Add("vehicle_id", vehicle_id);//NON-LOCALIZABLE
                            exception.Data.Add("reportId", report.Id);//NON-LOCALIZABLE
                            throw exception;
                        }

                        report.Vehicle = vehicle;

                        // AttachParameters is called before the report is added, so it sees the
                        // report with its Id and Vehicle already set.
                        VehicleInspectionReport.AttachParameters(report);

                        // The object is added through ObjectContext by entity set name, so this
                        // string must match the context's set for reports.
                        objectContext.AddObject("VehicleInspectionReports", report); //NON-LOCALIZABLE
                        _timingHelper.ReportAction("create report");
                    }
                    else
                    {
                        // An existing report and its vehicle are both marked Modified, so their
                        // scalar values are written on commit.
                        vcrContext.Entry(report).State = EntityState.Modified;
                        vcrContext.Entry(report.Vehicle).State = EntityState.Modified;
                    }
                    try
                    {
                        _timingHelper.StartAction();
                        // Links the vehicle back to this report; for a new report this is the Guid
                        // generated above.
                        report.Vehicle.ReportId = report.Id;

                        // Null text from the response is stored as an empty string.
                        report.Description = instance.description_text ?? "";
                        report.AdditionalComments = instance.comments_text ?? "";

                        // The helpers run in this order. The key, inspection and condition steps
                        // look up report.Vehicle.ImageEntries, so report.Vehicle must be set
                        // before them, as both branches above ensure.
                        setMainInfoStrings(report, instance, serviceTransaction);

                        setPricing(report, instance);

                        setListing(report, instance);

                        setLocation(report, instance);
                        setOptions(report, instance, vcrContext);
                        setTires(report, instance);
                        setDiscosureCode(report, instance, vcrContext);

                        // Fills the condition panel flags before the per-section condition lists
                        // are merged.
                        parseConditionPanelInformationValues(report, instance);

                        // Each section is merged separately under its own id, so templates from
                        // one section are not touched while another section is processed.
                        parseSection(report, instance.array_conditions_exterior,
                            SectionsNamesConfig.ExteriorSectionId, vcrContext);

                        parseSection(report, instance.array_conditions_interior,
                            SectionsNamesConfig.InteriorSectionId, vcrContext);

                        parseSection(report, instance.array_conditions_mechanics,
                            SectionsNamesConfig.MechanicsSectionId, vcrContext);

                        parseSection(report, instance.array_conditions_frame,
                            SectionsNamesConfig.FrameSectionId, vcrContext);

                        parseSection(report, instance.array_conditions_prior_paint,
                            SectionsNamesConfig.PriorPaintSectionId, vcrContext);

                        parseSection(report, instance.array_conditions_other,
                            SectionsNamesConfig.OtherSectionId, vcrContext);

                        setReportKeys(report, instance, vcrContext);
                        setFunctionalInspectionKeys(report, instance, vcrContext);

                        // Edit time is stamped only after every step has succeeded, just before
                        // commit.
                        report.Vehicle.LastEditTime = DateTimeHelper.SynchronizeDateTime(DateTime.Now);

                        // Reached only if no step threw. Any exception other than a concurrency
                        // conflict is logged and rethrown with no commit.
                        semaphoreTrasactionObject.Commit();
                    }
                    catch (DbUpdateConcurrencyException exception)
                    {
                        // On a concurrency conflict the report is reloaded with StoreWins, which
                        // replaces its in-memory values with the database values, and the
                        // transaction is committed again. Only the report entity itself is passed
                        // to Refresh.
                        LogsController.Write(typeof(VehicleInspectionReportDeserializingHelper), exception);
                        objectContext.Refresh(RefreshMode.StoreWins, report);
                        semaphoreTrasactionObject.Commit();
                    }
                    catch (Exception exception)
                    {
                        LogsController.Write(typeof(VehicleInspectionReportDeserializingHelper), exception);
                        throw;
                    }
                    finally
                    {
                        // Reports the time of the whole update block, which started just before
                        // the vehicle link, on success and failure alike.
                        _timingHelper.ReportAction("report deserializing");
                    }
                }
            }
            catch (Exception)
            {
                // Rethrows unchanged, so callers see the original exception.
                throw;
            }
            // Returns the tracked entity; after a concurrency conflict it carries the database
            // values.
            return report;
        }

        /// <summary>
        /// Tire handling is delegated in full to parseTires.
        /// </summary>
        private static void setTires(VehicleInspectionReport report, VehicleReportRestResponseObject dictionary)
        {
            parseTires(report, dictionary);
        }

        /// <summary>
        /// Removes the current functional inspections by id, then rebuilds one FunctionalInspection
        /// per entry of array_functional_inspections. Each one gets Order equal to its array index,
        /// and an empty component or status becomes "NOT SPECIFIED". The old collection and the new
        /// list are then handed to ModifyImagesContainers.
        /// </summary>
        private static void setFunctionalInspectionKeys(VehicleInspectionReport report,
            VehicleReportRestResponseObject instance, VcrContext context)
        {
            var existingKeys = report.FunctionalInspections.Select(x => x.Id).ToArray();
            ContentController.MainModel.RemoveKeys(existingKeys, context);

            FunctionalInspectionRestObject[] inspectionsFromTool = instance.array_functional_inspections;

            List<FunctionalInspection> items = new List<FunctionalInspection>();
            for (int i = 0; i < inspectionsFromTool.Length; i++)
            {
                var inspectionRawInfo = inspectionsFromTool[i];
                var functionalInspection = new FunctionalInspection();
                var component = inspectionRawInfo.component;
                if (string.IsNullOrEmpty(component))
                {
                    component = "NOT SPECIFIED";//NON-LOCALIZABLE
                }

                var status = inspectionRawInfo.status;
                if (string.IsNullOrEmpty(status))
                {
                    status = "NOT SPECIFIED"; //NON-LOCALIZABLE
                }

                functionalInspection.Comments = inspectionRawInfo.comments;
                functionalInspection.Component = component;
                functionalInspection.Status = status;
                functionalInspection.Order = i;

                var imagesIds = inspectionRawInfo.pictures;
                // Picture ids are turned into strings so they can be compared with
                // ImageEntry.LocalId.
                var imagesIdsList = imagesIds.Select(x => x.ToString()).ToList();

                // Starts at -1 and is pre-incremented, so matched images get orders 0, 1, 2. Their
                // order follows the vehicle's ImageEntries, not the pictures array. For example,
                // pictures [7, 3] with entries "3" then "7" give "3" order 0 and "7" order 1. Ids
                // with no matching entry are skipped.
                long order = -1;

                functionalInspection.ImagesEntries =
                    new ObservableCollection<FunctionalInspectionImageEntry>(
                        report.Vehicle.ImageEntries.Where(x => imagesIdsList.Contains(x.LocalId))
                            .Select(x => new FunctionalInspectionImageEntry
                            {
                                Owner = functionalInspection,
                                ImageEntry = x,
                                Order = ++order
                            }));
                functionalInspection.ReportId = report.Id;
                items.Add(functionalInspection);
            }


            // Gets both the existing collection and the rebuilt list, so the merge into
            // report.FunctionalInspections happens there.
            MainModel.ModifyImagesContainers<FunctionalInspectionImageEntry, FunctionalInspection, string>(report.FunctionalInspections, items, context);
        }

        /// <summary>
        /// Removes the existing report keys by id, then builds one ReportKey per array_keys_widget
        /// entry, with Order set to its index. Comments, status and type are uppercased, and empty
        /// values get defaults. The keys are then merged through ModifyImagesContainers, as for
        /// functional inspections.
        /// </summary>
        private static void setReportKeys(VehicleInspectionReport report, VehicleReportRestResponseObject instance, VcrContext context)
        {
            var reportKeys = report.ReportKeys;
            var existingKeys = reportKeys.Select(x => x.Id).ToArray();

            ContentController.MainModel.RemoveKeys(existingKeys, context);

            List<ReportKey> newReportKeys = new List<ReportKey>();
            for (int i = 0; i < instance.array_keys_widget.Length; i++)
            {
                KeyRestObject inst = instance.array_keys_widget[i];
                var reportKey = new ReportKey();

                string comment = (inst.comments ?? "").ToUpper();
                long quantity = DefaultValuesConfig.DefaultReportKeyQuantity;
                // TryParse sets quantity to 0 on failure, so the default is assigned again. "3"
                // gives 3, while "two" or null gives DefaultReportKeyQuantity.
                if (!long.TryParse(inst.quantity, out quantity)) quantity = DefaultValuesConfig.DefaultReportKeyQuantity;
                // Only values taken from the response are uppercased; the config defaults are used
                // as they stand.
                string status = string.IsNullOrEmpty(inst.status) ? DefaultValuesConfig.DefaultReportKeyStatus : inst.status.ToUpper();
                string type = string.IsNullOrEmpty(inst.type) ? DefaultValuesConfig.DefaultReportKeyType : inst.type.ToUpper();

                reportKey.Comments = comment;
                reportKey.Quantity = quantity;
                reportKey.Status = status;
                reportKey.Type = type;
                reportKey.Order = i;

                // Image matching works as for functional inspections: orders from 0 following the
                // vehicle's ImageEntries, and unknown ids are dropped.
                var imagesIds = inst.img.Select(x => x.ToString()).ToArray();
                reportKey.ImagesEntries.Clear();
                long order = -1;
                reportKey.ImagesEntries =
                    new ObservableCollection<ReportKeyImageEntry>(
                        report.Vehicle.ImageEntries.Where(x => imagesIds.Contains(x.LocalId))
                            .Select(x => new ReportKeyImageEntry
                            {
                                Owner = reportKey,
                                ImageEntry = x,
                                Order = ++order
                            }));

                reportKey.ReportId = report.Id;

                newReportKeys.Add(reportKey);
            }
            MainModel.ModifyImagesContainers<ReportKeyImageEntry, ReportKey, string>(report.ReportKeys, newReportKeys, context);
        }

        /// <summary>
        /// Resolves the selected option ids through the service model, removes every current option
        /// from the context, and replaces the collection with the resolved options.
        /// </summary>
        private static void setOptions(VehicleInspectionReport report, VehicleReportRestResponseObject instance, VcrContext context)
        {
            var options = ServiceController.ServiceModel.GetOptionsByIds(instance.options_selected);

            List<VehicleOption> vehicleOptions = report.VehicleOptions.ToList();
            // Iterates a copy, so RemoveOption can change report.VehicleOptions without breaking
            // the loop.
            foreach (var option in vehicleOptions)
            {
                ContentController.MainModel.RemoveOption(context, option);
            }
            report.VehicleOptions = options;

            // Each entry is followed by the delimiter, including the last one. For example,
            // ["A","B"] gives "A|OPTIONS_DELIMITER|B|OPTIONS_DELIMITER|", and an empty array gives
            // "".
            report.OtherOptions = instance.options_other_str.Aggregate("", (s, s1) => s += s1 + "|OPTIONS_DELIMITER|");
        }

        /// <summary>
        /// Removes every stored disclosure code from the context, then creates one new code per
        /// incoming string, with Name and Value both set to that string.
        /// </summary>
        private static void setDiscosureCode(VehicleInspectionReport report, VehicleReportRestResponseObject instance,
            VcrContext context)
        {
            var realCodes = instance.array_disclosure_code;
            var dbCodes = report.DisclosureCodes.ToList();
            foreach (var code in dbCodes)
            {
                ContentController.MainModel.RemoveDisclosureCode(context, code);
            }
            report.DisclosureCodes =
                realCodes.Select(x => new DisclosureCode() { Name = x, ReportId = report.Id, Value = x }).ToList();
        }

        /// <summary>
        /// Copies the basic title and style fields. The state is resolved from the title_state
        /// short code using the service transaction's context rather than the report context.
        /// </summary>
        private static void setMainInfoStrings(VehicleInspectionReport report, VehicleReportRestResponseObject instance, TransactionObject<ServiceContext> serviceTransaction)
        {
            report.audio = instance.basic_audio;
            report.status = instance.title_status;
            report.state = ServiceController.ServiceModel.GetStateNameBuShortCodeAsPartOfTransaction(serviceTransaction.Context, instance.title_state);
            report.top_style = instance.basic_top_style;
            report.interior_type = instance.interior_type;
        }

        /// <summary>
        /// Reads nodeName through the conversion helper. "[DEFAULT]" is replaced by the catalogue
        /// default for nameInCatalogue, and "not specified" in any letter case becomes an empty
        /// string.
        /// </summary>
        private static string getMainInfoString(string nodeName, Dictionary<string, object> dictionary, string nameInCatalogue)
        {
            string ret = DeserializingValuesConvertationHelper.getString(nodeName, dictionary);
            if (ret == "[DEFAULT]")
            {
                ret = ServiceController.SystemModel.GetDefault(nameInCatalogue);
            }
            if (ret.AreEqualInLowCase("NOT SPECIFIED"))
            {
                ret = string.Empty;
            }
            return ret;
        }

        /// <summary>
        /// Fills location and contact data, falling back to system defaults for empty values.
        /// </summary>
        private static void setLocation(VehicleInspectionReport report, VehicleReportRestResponseObject instance)
        {
            report.LocationAndContact.Address = instance.physical_address ?? "";
            report.LocationAndContact.PhysicalLocation = string.IsNullOrEmpty(instance.physical_location_ind)
                ? ServiceController.SystemModel.GetDefault("physical_location_ind")
                : instance.physical_location_ind;
            // The code is cleared first and set again only when the location equals the activation
            // id. Any other location leaves it empty.
            report.LocationAndContact.PhysicalLocationCode = string.Empty;

            if (report.LocationAndContact.PhysicalLocation == DefaultValuesConfig.PhysicalLocationCodeActivationId)
            {
                var physicalLocationCode = instance.physical_location_code;
                // An empty code, or "not specified" in any case, takes the configured default
                // string.
                report.LocationAndContact.PhysicalLocationCode =
                    string.IsNullOrEmpty(physicalLocationCode) || physicalLocationCode.AreEqualInLowCase("NOT SPECIFIED")
                        ? DefaultValuesConfig.DefaultStrings["physical_location_code"]
                        : physicalLocationCode;
            }
            var facilitatedAuctionCode = instance.facilitated_auction_code;
            report.LocationAndContact.FacilitatedLocation = string.IsNullOrEmpty(facilitatedAuctionCode)
                ? ServiceController.SystemModel.GetDefault("facilitated_auction_code")
                : facilitatedAuctionCode;

            var inspectionCompanyId = instance.inspection_company_id;
            report.LocationAndContact.InspectionCompId = string.IsNullOrEmpty(inspectionCompanyId)
                ? ServiceController.SystemModel.GetDefault("inspection_company_id")
                : inspectionCompanyId;
        }

        private static void setListing(VehicleInspectionReport report, VehicleReportRestResponseObject instance)
        {
            // An empty category takes the system default. Both dates are parsed with "[DEFAULT]"
            // as the second argument.
            report.ListingOption.ListingCategory = string.IsNullOrEmpty(instance.listing_category)
                ? ServiceController.SystemModel.GetDefault("listing_category")
                : instance.listing_category;
            report.ListingOption.StartDateTime = DateTimeHelper.ParseDateTime(instance.start_date_time, "[DEFAULT]"); //NON-LOCALIZABLE
            report.ListingOption.EndDateTime = DateTimeHelper.ParseDateTime(instance.end_date_time, "[DEFAULT]"); //NON-LOCALIZABLE
        }

        private static void setPricing(VehicleInspectionReport report, VehicleReportRestResponseObject instance)
        {
            // Only a positive increment is kept. Zero or a negative value takes the system default
            // for bid_increment.
            report.Pricing.BidIncrement = (instance.bid_increment > 0)
                ? instance.bid_increment.ToString()
                : ServiceController.SystemModel.GetDefault("bid_increment");

            // Prices are stored as the text of the numeric values, including zero.
            report.Pricing.FloorPrice = instance.floor_price.ToString();
            report.Pricing.BuyNowPrice = instance.buy_now_price.ToString();
            report.Pricing.StartingBid = instance.starting_bid_price.ToString();

            // An empty currency code becomes "USD"; the three sell-mode flags are copied as given.
            report.Pricing.Currency = string.IsNullOrEmpty(instance.currency_code) ? "USD" : instance.currency_code; //NON-LOCALIZABLE
            report.Pricing.Bid = instance.sell_mode_bid; //NON-LOCALIZABLE
            report.Pricing.BuyNow = instance.sell_mode_buynow; //NON-LOCALIZABLE
            report.Pricing.Offer = instance.sell_mode_offer; //NON-LOCALIZABLE
        }

        /// <summary>
        /// Merges incoming tires into the existing list by description, compared ignoring case.
        /// Unknown descriptions get a new empty tire, and tires missing from the response are left
        /// as they are. The stored description takes the incoming spelling.
        /// </summary>
        private static void parseTires(VehicleInspectionReport report, VehicleReportRestResponseObject instanceObject)
        {
            var tires = report.VehicleCondition.Tires;
            foreach (var pair in instanceObject.array_conditions_tires)
            {
                var description = pair.Key;
                var tire = tires.FirstOrDefault(x => x.Description.AreEqualInLowCase(description));
                if (tire == null)
                {
                    tire = Tire.GetEmptyTire(description);
                    tires.Add(tire);
                }

                tire.Description = description;

                var toolTire = pair.Value;
                // Uses ??, so an empty manufacturer string is kept; size and tread, below, fall
                // back on empty as well as null.
                tire.Manufacturer = toolTire.manufacturer ??
                                    SystemDefaultSelectionStrategy.GetDefaultText("tire_manufacturer");
                // Appends an inch mark, so "17" is stored as 17".
                var sizeInches = string.IsNullOrEmpty(toolTire.size)
                    ? SystemDefaultSelectionStrategy.GetDefaultText("tire_size_inches")
                    : toolTire.size + "\"";

                tire.RimSize = sizeInches;
                // A missing status uses the spare default when the description is "spare" in any
                // case, and the normal tread-wear default otherwise.
                tire.Status = toolTire.status ?? (description.AreEqualInLowCase("spare")
                    ? SystemDefaultSelectionStrategy.GetDefaultText("tread_wear_status_spare")
                    : SystemDefaultSelectionStrategy.GetDefaultText("tread_wear_status"));

                // Tread is stored in 32nds of an inch, so "8" becomes 8/32".
                var treadInches = string.IsNullOrEmpty(toolTire.tread)
                    ? SystemDefaultSelectionStrategy.GetDefaultText("tread_wear_inches")
                    : toolTire.tread + "/32\"";

                tire.Tread = treadInches;
                tire.Template = toolTire.formula ?? SystemDefaultSelectionStrategy.GetDefaultText("tire_formula");
            }
        }

        /// <summary>
        /// Selects the stored templates of this section, compared ignoring case, and passes them
        /// with the newly parsed list to ModifyImagesContainers.
        /// </summary>
        private static void MergeConditions(VehicleInspectionReport report, List<ConditionTemplate> onlineCollection,
            string section, VcrContext context)
        {
            var templates =
                report.VehicleCondition.ConditionTemplates.Where(x => x.Section.AreEqualInLowCase(section)).ToList();

            MainModel.ModifyImagesContainers<ConditionTemplateImageEntry, ConditionTemplate, string>(templates, onlineCollection, context);
        }


        /// <summary>
        /// Returns the value as text, or "NOT SPECIFIED" when the key is missing or its value is
        /// null.
        /// </summary>
        private static string getConditionString(Dictionary<string, object> valueDictionary, string key)
        {
            if (valueDictionary.ContainsKey(key) && valueDictionary[key] != null)
            {
                return valueDictionary[key].ToString();
            }
            return "NOT SPECIFIED"; //NON-LOCALIZABLE
        }

        /// <summary>
        /// Copies the panel flags, inspector and odor as given. The inspection date is parsed with
        /// an empty string as the second argument.
        /// </summary>
        private static void parseConditionPanelInformationValues(VehicleInspectionReport report, VehicleReportRestResponseObject instance)
        {
            var vehicleCondition = report.VehicleCondition;

            var inspectionDate = DateTimeHelper.ParseDateTime(instance.inspection_date, "");
            var odor = instance.odor;
            var inspectedBy = instance.inspected_by;

            vehicleCondition.FrameDamage = instance.frame_damage;
            vehicleCondition.Manuals = instance.manuals;
            vehicleCondition.SoldAsIs = instance.as_is;
            vehicleCondition.Salvage = instance.salvage;
            vehicleCondition.InspectionDate = inspectionDate;
            vehicleCondition.Odor = odor;
            vehicleCondition.InspectedBy = inspectedBy;
        }

        /// <summary>
        /// Builds or updates one template per dictionary entry, then merges that list for this
        /// section alone.
        /// </summary>
        private static void parseSection(VehicleInspectionReport report, Dictionary<string, ConditionRestObject> sectionDictionary, string sectionId, VcrContext context)
        {
            var list = sectionDictionary.Select(x => getCondition(x.Key, x.Value, sectionId, report)).ToList();

            MergeConditions(report, list, sectionId, context);
        }

        /// <summary>
        /// Finds or creates the template for this entry. The name is the entry's name, or the
        /// dictionary key when that is null, lowercased. Lookup compares Description and Section
        /// exactly, while MergeConditions compares sections ignoring case. A new template is added
        /// to the report before the merge.
        /// </summary>
        private static ConditionTemplate getCondition(string key, ConditionRestObject conditionRest, string section, VehicleInspectionReport report)
        {
            try
            {
                string name = (conditionRest.name ?? key).ToLower();
                string condition = string.IsNullOrEmpty(conditionRest.condition) ? "NOT SPECIFIED" : conditionRest.condition; //NON-LOCALIZABLE
                // Severity is taken from the comments field; an empty value becomes "NOT
                // SPECIFIED".
                string severity = string.IsNullOrEmpty(conditionRest.comments) ? "NOT SPECIFIED" : conditionRest.comments; //NON-LOCALIZABLE
                string descriptionNew = string.IsNullOrEmpty(conditionRest.descriptionnew)
                    ? string.Empty
                    : conditionRest.descriptionnew; //NON-LOCALIZABLE

                var template =
                    report.VehicleCondition.ConditionTemplates.FirstOrDefault(
                        x =>
                            x.Description == name &&
                            x.Section == section);
                if (template == null)
                {
                    template = new ConditionTemplate
                    {
                        Description = name,
                        Section = section
                    };
                    report.VehicleCondition.ConditionTemplates.Add(template);
                }

                template.Condition = condition;
                template.Severity = severity;
                template.DescriptionNew = descriptionNew;

                assignConditionImages(conditionRest.img, report, template);

                return template;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Rebuilds a template's image links in the order of img. Links that already exist for an
        /// image are reused, and new ones are also added to that image's Templates.
        /// </summary>
        private static void assignConditionImages(int[] img, VehicleInspectionReport report, ConditionTemplate template)
        {
            long order = 0;
            List<ConditionTemplateImageEntry> conditionTemplateImageEntries = new List<ConditionTemplateImageEntry>();
            for (int i = 0; i < img.Length; i++)
            {
                var globalId = img[i].ToString();
                var imageEntry =
                    report.Vehicle.ImageEntries.FirstOrDefault(x => x.LocalId == globalId);
                if (imageEntry != null)
                {
                    var conditionTemplateImageEntry =
                        template.ImagesEntries.FirstOrDefault(x => x.ImageEntry_Id == imageEntry.Id);
                    if (conditionTemplateImageEntry == null)
                    {
                        conditionTemplateImageEntry = new ConditionTemplateImageEntry
                        {
                            Owner = template,
                            ImageEntry = imageEntry
                        };
                        imageEntry.Templates.Add(conditionTemplateImageEntry);
                    }

                    // Order is the array index, so skipped ids leave gaps. For img [5, 9, 12] with
                    // no entry for 9, the orders are 0 and 2.
                    conditionTemplateImageEntry.Order = order + i;
                    conditionTemplateImageEntries.Add(conditionTemplateImageEntry);
                }
            }
            // Clearing and refilling keeps only the links found in img, in array order.
            template.ImagesEntries.Clear();
            conditionTemplateImageEntries.ForEach(x =>
            {
                template.ImagesEntries.Add(x);
            });
        }
    }
}
