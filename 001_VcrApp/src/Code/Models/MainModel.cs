/*
 * Keeps the local inventory store of vehicles and their inspection reports in step with what the
 * UI and the server hand in, using short-lived VcrContext instances opened per call or contexts
 * passed in by callers. Reports are read as detached, no-tracking object graphs with lazy loading
 * turned off. They are written back by UpdateReportOnStorage, which either adds a new report or
 * copies scalar values onto the stored one. It then reconciles each child collection by set
 * difference: items only in the incoming list are added, items only in the stored list are
 * removed, and matched items get their scalar properties copied by reflection. Image relations are
 * rebuilt with their Order taken from the incoming list position.
 */
using System.Linq.Expressions;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Entities.ReportEntities;

namespace VcrApp.Code.Models
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity;
    using System.Data.Entity.Core;
    using System.Data.Entity.Infrastructure;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using VcrApp.Code.Configs;
    using VcrApp.Code.Controllers;
    using VcrApp.Code.Helpers;
    using VcrApp.Entities;
    using VcrUtilsLib.Attributes;
    using VcrUtilsLib.Comparers;
    using VcrUtilsLib.Helpers;
    using VcrUtilsLib.Helpers.IO;
    using VcrUtilsLib.LogsController;

    /// <summary>
    /// Stateless apart from the two static collections, so any number of instances can be created;
    /// every public member opens its own context unless it takes one as a parameter, and in that
    /// case the caller owns the context and its SaveChanges.
    /// </summary>
    public class MainModel : IVcrDataModel
    {
        /// <summary>
        /// Shared by all instances and replaced wholesale on each GetVehiclesProxies call; null
        /// until that method first runs.
        /// </summary>
        public static ObservableCollection<string> Comments { get; set; }
        public static ObservableCollection<string> Descriptions { get; set; }

        public MainModel()
        {
        }

        /// <summary>
        /// Runs one full report query for an empty id against a fresh model and prints only whether
        /// it came back null; any failure is logged and swallowed, so startup continues either way.
        /// </summary>
        public static void Init()
        {
            try
            {
                var model = new MainModel();
                var report = model.LoadReport(string.Empty);
                Console.WriteLine(report == null);
                LogsController.Write(typeof(MainModel), "Initialized");
            }
            catch (Exception e)
            {
                LogsController.Write(typeof(MainModel), e);
            }
        }

        /// <summary>
        /// The Where runs as SQL, but the compiled proxy selector is a plain delegate, so the
        /// projection to VehicleProxy happens in memory after the rows are fetched.
        /// </summary>
        public VehicleProxy[] GetVehiclesProxies(long[] users)
        {
            try
            {
                using (var context = VcrContext.Open())
                {
                    // Empty and null strings are dropped here because GetAllComments and
                    // GetAllDescriptions return them as they are stored.
                    Comments = new ObservableCollection<string>(this.GetAllComments(context).Where(x => !string.IsNullOrEmpty(x)));
                    Descriptions = new ObservableCollection<string>(this.GetAllDescriptions(context).Where(x => !string.IsNullOrEmpty(x)));

                    var vehicles = context.Vehicles.AsNoTracking().Where(x => users.Contains(x.user) && InventoryStatusConfig.ToDisplay.Contains(x.status)).Select(VehicleProxy.GetProxyPredicate().Compile()).ToArray();

                    return vehicles;
                }
            }
            catch (ThreadAbortException)
            {
                // A thread abort is only written to the console, unlike other errors, which are
                // logged and rethrown as InvalidOperationException carrying the original message.
                ConsoleHelper.WriteLine("Vehicles loading is cancelled");
                return new VehicleProxy[] { }; //this is okay, query just aren't needed anymore, cause vehicles reload initiated
            }
            catch (Exception exception)
            {
                LogsController.Write(this.GetType(), exception);
                throw new InvalidOperationException("Vehicles loading is aborted: " + exception.Message);
            }
        }

        /// <summary>
        /// Returns a detached array of every vehicle without its related collections.
        /// </summary>
        public Vehicle[] GetVehicles()
        {
            try
            {
                using (var context = VcrContext.Open())
                    return context.Vehicles.AsNoTracking().ToArray();
            }
            catch (Exception exception)
            {
                LogsController.Write(this.GetType(), exception);
                // On any load failure the inventory database file for the current session domain
                // is deleted, so the next start begins from a new database, as the thrown message
                // says.
                var domain = ServiceController.UsersController.ApiProxy.SessionToken.Domain;
                File.Delete(DatabasesController.GetInventoryDbDestination(domain));
                throw new InvalidOperationException("Unable to load vehicles, try to restart program: inventory database will be recreated");
            }
        }

        /// <summary>
        /// Removes local vehicles that the server no longer lists, together with their report and
        /// its condition, in one SaveChanges at the end.
        /// </summary>
        public void CheckDeletedVehicles(IEnumerable<long> received)
        {
            using (var context = VcrContext.Open())
            {
                // Materialized first so the deletions below do not change the sequence being
                // enumerated.
                var existed = context.Vehicles.ToList();
                // A vehicle whose id equals the absolute hash code of its own ReportId is kept
                // even when absent from the received ids; for example, if the hash is -1234 and
                // vehicle_id is 1234, it survives.
                var deleted = existed.Where(x => !received.Contains(x.vehicle_id) && x.vehicle_id != Math.Abs(x.ReportId.GetHashCode()));
                foreach (var vehicle in deleted)
                {
                    ImagesHelper.KillUnusedImages(vehicle);
                    // A vehicle with an empty ReportId has no report to remove, so only its images
                    // and the vehicle row go.
                    if (vehicle.ReportId != string.Empty)
                    {
                        var report = context.VehicleInspectionReports.FirstOrDefault(x => x.Id == vehicle.ReportId);
                        if (report != null)
                        {
                            // The condition is removed explicitly along with the report, before
                            // the vehicle itself.
                            context.VehicleConditions.Remove(report.VehicleCondition);
                            context.VehicleInspectionReports.Remove(report);
                        }
                    }
                    context.Vehicles.Remove(vehicle);
                }
                context.SaveChanges();
            }
        }

        /// <summary>
        /// This and the following Remove methods only mark the stored match as deleted in the given
        /// context; nothing is written until the caller saves, and a missing match is ignored.
        /// </summary>
        public void RemoveCondition(VcrContext context, ConditionTemplate template)
        {
            var item = context.ConditionTemplates.FirstOrDefault(x => x.Id == template.Id);
            if (item != null)
            {
                context.ConditionTemplates.Remove(item);
            }
        }

        public void RemoveOption(VcrContext context, VehicleOption item)
        {
            // Options are matched by Name plus ReportId rather than by key, so the incoming item
            // need not be the tracked instance.
            var itemInDb = context.VehicleOptions.FirstOrDefault(x => x.Name == item.Name && x.ReportId == item.ReportId);
            if (itemInDb != null)
            {
                context.VehicleOptions.Remove(itemInDb);
            }
        }

        public void RemoveDisclosureCode(VcrContext context, DisclosureCode item)
        {
            var itemInDb = context.DisclosureCodes.FirstOrDefault(x => x.Name == item.Name && x.ReportId == item.ReportId);
            if (itemInDb != null)
            {
                context.DisclosureCodes.Remove(itemInDb);
            }
        }

        public void RemoveTire(VcrContext context, Tire tire)
        {
            // Tires are matched by Description within the same vehicle condition.
            var item = context.Tires.FirstOrDefault(x => x.Description == tire.Description && x.VehicleConditionId == tire.VehicleConditionId);
            if (item != null)
            {
                context.Tires.Remove(item);
            }
        }

        /// <summary>
        /// Each id is looked up separately; unknown ids are skipped.
        /// </summary>
        public void RemoveFunctionalInspections(string[] ids, VcrContext context)
        {
            foreach (var id in ids)
            {
                var item = context.FunctionalInspections.FirstOrDefault(x => x.Id == id);
                if (item != null)
                {
                    context.FunctionalInspections.Remove(item);
                }
            }
        }

        public void RemoveKeys(string[] ids, VcrContext context)
        {
            foreach (var id in ids)
            {
                var item = context.ReportKeys.FirstOrDefault(x => x.Id == id);
                if (item != null)
                {
                    context.ReportKeys.Remove(item);
                }
            }
        }

        /// <summary>
        /// Creates new report with initialized fields.
        /// </summary>
        /// <param name="vehicle_id">Identifier of vehicle, that report must be assigned</param>
        /// <returns>Instance of report</returns>
        public VehicleInspectionReport NewReport(long vehicle_id)
        {
            var report = VehicleInspectionReport.NewVehicleInspectionReport(vehicle_id);
            return report;
        }

        public VehicleInspectionReport NewReport()
        {
            var report = VehicleInspectionReport.NewVehicleInspectionReport();
            return report;
        }

        /// <summary>
        /// Sets report as synchronized with server.
        /// </summary>
        public void SetSynchronized(VcrContext context, VehicleInspectionReport report)
        {
            // Only the vehicle is marked modified, but SaveChanges writes every pending change in
            // the passed context, not just these three fields.
            var vehicle = report.Vehicle;
            context.Entry(report.Vehicle).State = EntityState.Modified;

            vehicle.IsEdited = false;
            vehicle.vcr_report_exists = true;
            vehicle.LastEditTime = DateTimeHelper.SynchronizeDateTime(DateTime.Now);
            context.SaveChanges();
        }

        /// <summary>
        /// Opens its own context for one save; the overload below does the work.
        /// </summary>
        public void UpdateReportOnStorage(VehicleInspectionReport report)
        {
            using (var context = VcrContext.Open())
            {
                this.UpdateReportOnStorage(report, context);
            }
        }

        /// <summary>
        /// Saves report on local storage.
        /// </summary>
        private void UpdateReportOnStorage(VehicleInspectionReport currentReport, VcrContext context)
        {
            // The whole body reruns after a concurrency conflict, so the stored report is looked
            // up afresh on each pass.
            bool tryAgain = false;
            do
            {
                try
                {
                    tryAgain = false;
                    var origReport = context.VehicleInspectionReports.FirstOrDefault(x => x.Id == currentReport.Id);

                    // No stored report yet: the incoming graph is inserted, but if its vehicle
                    // already exists, that stored vehicle is reused and updated so no second
                    // vehicle row is inserted.
                    if (origReport == null)
                    {
                        var origVehicle = context.Vehicles.FirstOrDefault(x => x.vehicle_id == currentReport.Vehicle.vehicle_id);
                        if (origVehicle != null)
                        {
                            ModifyScalar(origVehicle, currentReport.Vehicle);

                            modifyImages(origVehicle.ImageEntries, currentReport.Vehicle.ImageEntries, context);
                            // Swaps the detached vehicle for the tracked one so the report graph
                            // points at the stored row.
                            currentReport.Vehicle = origVehicle;
                            currentReport.Vehicle.ReportId = currentReport.Id; //now vehicle connected to report
                            context.Entry(currentReport.Vehicle).State = EntityState.Modified;

                            // The image containers of every owner are rebuilt from themselves and
                            // added before the report is added.
                            AssignImagesContainers<ConditionTemplateImageEntry, ConditionTemplate, string>(currentReport.VehicleCondition.ConditionTemplates, context); //state added
                            AssignImagesContainers<ReportKeyImageEntry, ReportKey, string>(currentReport.ReportKeys, context);
                            AssignImagesContainers<FunctionalInspectionImageEntry, FunctionalInspection, string>(currentReport.FunctionalInspections, context);
                        }

                        // Adds the incoming report; the reused vehicle was set to Modified above.
                        context.VehicleInspectionReports.Add(currentReport); //automatically assigns state into added.
                    }
                    else
                    {
                        // Existing report: each one-to-one part is marked Modified and gets its
                        // scalars copied from the incoming graph, then each child collection is
                        // reconciled.
                        context.Entry(origReport).State = EntityState.Modified;
                        ModifyScalar(origReport, currentReport); //copy all from new to old, except relations.

                        context.Entry(origReport.Vehicle).State = EntityState.Modified;
                        ModifyScalar(origReport.Vehicle, currentReport.Vehicle);
                        // Set after the scalar copy, so the incoming IsEdited value is always
                        // overwritten with true here.
                        origReport.Vehicle.IsEdited = true;

                        context.Entry(origReport.ListingOption).State = EntityState.Modified;
                        ModifyScalar(origReport.ListingOption, currentReport.ListingOption);

                        context.Entry(origReport.LocationAndContact).State = EntityState.Modified;
                        ModifyScalar(origReport.LocationAndContact, currentReport.LocationAndContact);

                        context.Entry(origReport.Pricing).State = EntityState.Modified;
                        ModifyScalar(origReport.Pricing, currentReport.Pricing);

                        context.Entry(origReport.VehicleCondition).State = EntityState.Modified;
                        ModifyScalar(origReport.VehicleCondition, currentReport.VehicleCondition);
                        //remove all not existed/exchange updated
                        modifyOptions(origReport.VehicleOptions, currentReport.VehicleOptions, context);
                        // Disclosure codes are only added or removed; matched codes keep their
                        // stored values.
                        modifyDisclosures(origReport.DisclosureCodes, currentReport.DisclosureCodes, context);
                        modifyImages(origReport.Vehicle.ImageEntries, currentReport.Vehicle.ImageEntries, context);
                        ModifyImagesContainers<ConditionTemplateImageEntry, ConditionTemplate, string>(origReport.VehicleCondition.ConditionTemplates, currentReport.VehicleCondition.ConditionTemplates, context);
                        ModifyImagesContainers<ReportKeyImageEntry, ReportKey, string>(origReport.ReportKeys, currentReport.ReportKeys, context);
                        ModifyImagesContainers<FunctionalInspectionImageEntry, FunctionalInspection, string>(origReport.FunctionalInspections, currentReport.FunctionalInspections, context);

                        //remove all not existed/exchange updated .
                        ModifyTires(origReport.VehicleCondition.Tires, currentReport.VehicleCondition.Tires, context);
                    }
                    // On success the loop ends because tryAgain was reset to false at the top of
                    // the pass.
                    context.SaveChanges();
                    // Replaces the incoming vehicle's image list with a new List instance holding
                    // the same entries.
                    currentReport.Vehicle.ImageEntries = currentReport.Vehicle.ImageEntries.ToList();
                }
                catch (DbUpdateConcurrencyException e)
                {
                    LogsController.Write(GetType(), e);
                    foreach (var entry in e.Entries)
                    {
                        // A null result means the row no longer exists in the database, so the
                        // exception is rethrown instead of retried.
                        var databaseValues = entry.GetDatabaseValues();
                        if (databaseValues == null)
                        {
                            throw;
                        }
                        // Refreshing the original values to the current database values lets the
                        // next SaveChanges pass the concurrency check, so the incoming values win.
                        entry.OriginalValues.SetValues(databaseValues);
                    }
                    tryAgain = true;
                }
                catch (OptimisticConcurrencyException e)
                {
                    LogsController.Write(GetType(), e);
                    var stateEntry = e.StateEntries[0];
                }
                catch (Exception e)
                {
                    LogsController.Write(GetType(), e);
                    throw;
                }
            } while (tryAgain);
        }

        /// <summary>
        /// Copies by reflection every public string or value-type property of T from changedEntity
        /// onto originalEntity, skipping keys, foreign keys, not-mapped and serialize-ignored
        /// properties, so identity and relations of the stored entity stay intact.
        /// </summary>
        public static void ModifyScalar<T>(T originalEntity, T changedEntity)
            where T : class
        {
            // Properties come from the compile-time type T; navigation properties and collections
            // are left out by the string-or-value-type test.
            var properties = typeof(T).GetProperties()
                .Where(x => !x.GetCustomAttributes(typeof(SerializeIgnoreAttribute), false).Any() //ignore serialize
                    && !x.GetCustomAttributes(typeof(KeyAttribute), false).Any() //ignore primary
                    && !x.GetCustomAttributes(typeof(NotMappedAttribute), false).Any() //ignore not mapped
                    && !x.GetCustomAttributes(typeof(ForeignKeyAttribute), false).Any() //ignore entities
                    && (x.PropertyType == typeof(string) || x.PropertyType.IsValueType)).ToArray(); //only value

            // For example, with Name "A" and Price 5 on the changed entity, the original gets both
            // values, while its key and its collections stay as they were.
            foreach (var prop in properties)
            {
                var value = prop.GetValue(changedEntity, null);
                prop.SetValue(originalEntity, value, null);
            }
        }

        /// <summary>
        /// The first list is made distinct in the database query; the functional inspection
        /// comments are appended and the combined list is made distinct again in memory.
        /// </summary>
        public List<string> GetAllComments(VcrContext context)
        {
            var result = context.ReportKeys.Select(x => x.Comments).Distinct().ToList();
            var secondResult = context.FunctionalInspections.Select(x => x.Comments);
            result.AddRange(secondResult);
            result = result.Distinct().ToList();
            return result;
        }

        /// <summary>
        /// Returns distinct DescriptionNew values, nulls included.
        /// </summary>
        public List<string> GetAllDescriptions(VcrContext context)
        {
            var result = context.ConditionTemplates.Select(x => x.DescriptionNew).Distinct().ToList();
            return result;
        }

        /// <summary>
        /// Options are matched by Name: with stored {A, B} and incoming {B, C}, C is added, A is
        /// removed, and B falls into secondPass.
        /// </summary>
        private void modifyOptions(List<VehicleOption> current, List<VehicleOption> changed, VcrContext context)
        {
            var exists = current;
            var updated = changed;

            var added = updated.Where(x => exists.Where(y => x.Name == y.Name).Count() == 0).ToList();
            var removed = exists.Where(x => updated.Where(y => x.Name == y.Name).Count() == 0).ToList();
            // secondPass is every incoming option not in added, so it holds the ones that matched
            // by name.
            var secondPass = updated.Where(x => added.Where(y => x.Name == y.Name).Count() == 0).ToList();

            foreach (var item in secondPass)
            {
                // Matched options are paired again by IdComparer id, not by name, before their
                // scalars are copied; an option with no id match is left unchanged.
                var itemInDb = current.FirstOrDefault(x => IdComparer<VehicleOption>.GetId(x) == IdComparer<VehicleOption>.GetId(item));
                if (itemInDb != null)
                {
                    ModifyScalar(itemInDb, item);
                }
            }

            // Adding and removing come after the scalar copy; both lists were materialized
            // earlier, so context changes do not alter them.
            added.ForEach(x => context.VehicleOptions.Add(x));
            removed.ForEach(x => context.VehicleOptions.Remove(x));
        }

        /// <summary>
        /// Same name-based difference as for options, without updating matched items.
        /// </summary>
        private void modifyDisclosures(List<DisclosureCode> current, List<DisclosureCode> changed, VcrContext context)
        {
            var exists = current;
            var updated = changed;

            var added = updated.Where(x => exists.Where(y => x.Name == y.Name).Count() == 0).ToList();
            var removed = exists.Where(x => updated.Where(y => x.Name == y.Name).Count() == 0).ToList();

            added.ForEach(x => context.DisclosureCodes.Add(x));
            removed.ForEach(x => context.DisclosureCodes.Remove(x));
        }

        /// <summary>
        /// Images are matched by Id; matched ones get their scalars copied, the rest are added to
        /// or removed from the context.
        /// </summary>
        private void modifyImages(List<ImageEntry> current, List<ImageEntry> changed, VcrContext context)
        {
            var exists = current;
            var updated = changed;

            var added = updated.Where(x => exists.Where(y => x.Id == y.Id).Count() == 0).ToList();
            var removed = exists.Where(x => updated.Where(y => x.Id == y.Id).Count() == 0).ToList();
            var secondPass = updated.Where(x => added.Where(y => x.Id == y.Id).Count() == 0).ToList();

            foreach (var item in secondPass)
            {
                var itemInDb = current.FirstOrDefault(x => IdComparer<ImageEntry>.GetId(x) == IdComparer<ImageEntry>.GetId(item));
                if (itemInDb != null)
                {
                    ModifyScalar(itemInDb, item);
                }
            }

            added.ForEach(x => context.ImageEntries.Add(x));
            removed.ForEach(x => context.ImageEntries.Remove(x));
        }

        /// <summary>
        /// Alters tire collection, adds new, removes absent, alters existed
        /// </summary>
        /// <param name="originalCollection">Current, before method </param>
        /// <param name="changedCollection">Modified</param>
        /// <param name="context">Context</param>
        public void ModifyTires(ICollection<Tire> originalCollection, ICollection<Tire> changedCollection, VcrContext context)
        {
            // Tires are paired by Description; here the add and remove run before the scalar copy
            // of matched tires.
            var exists = originalCollection;
            var updated = changedCollection;

            var added = updated.Where(x => exists.Where(y => x.Description == y.Description).Count() == 0).ToList();
            var removed = exists.Where(x => updated.Where(y => x.Description == y.Description).Count() == 0).ToList();
            var secondPass = updated.Where(x => added.Where(y => x.Description == y.Description).Count() == 0).ToList();

            // context.Set<Tire>() is used in place of a named set; the effect is the same add or
            // remove in this context.
            added.ForEach(x => context.Set<Tire>().Add(x));
            removed.ForEach(x => context.Set<Tire>().Remove(x));

            foreach (var item in secondPass)
            {
                // As with options, matched tires are re-paired by IdComparer id; a tire whose
                // description matches but whose id differs gets no scalar update.
                var itemInDb = originalCollection.FirstOrDefault(x => IdComparer<Tire>.GetId(x) == IdComparer<Tire>.GetId(item));
                if (itemInDb != null)
                {
                    ModifyScalar(itemInDb, item);
                }
            }
        }

        /// <summary>
        /// Used only for a report being inserted: each owner's image relations are resolved against
        /// the database before the owner is added to the context.
        /// </summary>
        public static void AssignImagesContainers<T, OWT, IDT>(IList<OWT> originalCollection, VcrContext context)
          where T : class, IImageRelationContainer<OWT, IDT>, new()
            where OWT : class, IImagesContainingEntity<T>
        {
            try
            {
                foreach (var item in originalCollection)
                {
                    // The owner is passed as both target and source, so its own relation list is
                    // rebuilt in place.
                    AssignToOwner<T, OWT, IDT>(item, item, context); //like from db to db...
                    context.Set<OWT>().Add(item);
                }
            }
            catch (Exception e)
            {
                LogsController.Write(typeof(MainModel), e);
                throw;
            }
        }

        /// <summary>
        /// Owners are matched by IdComparer id; new owners get their relations resolved and are
        /// added, missing owners are removed, and matched owners get their scalars and relations
        /// updated from the incoming copy.
        /// </summary>
        public static void ModifyImagesContainers<T, OWT, IDT>(IList<OWT> originalCollection, IList<OWT> changedCollection, VcrContext context)
            where T : class, IImageRelationContainer<OWT, IDT>, new()
            where OWT : class, IImagesContainingEntity<T>
        {
            try
            {
                var exists = originalCollection;
                var updated = changedCollection;

                // With stored ids {1, 2} and incoming {2, 3}: 3 is added, 1 is removed and 2 goes
                // to secondPass.
                var added = updated.Where(x => exists.Where(y => IdComparer<OWT>.GetId(x) == IdComparer<OWT>.GetId(y)).Count() == 0).ToList();
                var removed = exists.Where(x => updated.Where(y => IdComparer<OWT>.GetId(x) == IdComparer<OWT>.GetId(y)).Count() == 0).ToList();
                var secondPass = updated.Where(x => added.Where(y => IdComparer<OWT>.GetId(x) == IdComparer<OWT>.GetId(y)).Count() == 0).ToList();

                added.ForEach(x =>
                {
                    // Relations are resolved before the Add so that existing containers and images
                    // are reused rather than inserted again.
                    AssignToOwner<T, OWT, IDT>(x, x, context);
                    context.Set<OWT>().Add(x);
                });
                removed.ForEach(x => context.Set<OWT>().Remove(x));

                // Image relations are rebuilt for every matched owner.
                foreach (var item in secondPass)
                {
                    var itemInDb = originalCollection.FirstOrDefault(x => IdComparer<OWT>.GetId(x) == IdComparer<OWT>.GetId(item));
                    if (itemInDb != null)
                    {
                        ModifyScalar(itemInDb, item);
                    }
                    AssignToOwner<T, OWT, IDT>(itemInDb, item, context);
                }
            }
            catch (Exception e)
            {
                LogsController.Write(typeof(MainModel), e);
                throw;
            }
        }

        /// <summary>
        /// Rebuilds owner.ImagesEntries from the relations of modified, giving each one Order equal
        /// to its position in the incoming list.
        /// </summary>
        private static void AssignToOwner<T, OWT, IDT>(OWT owner, OWT modified, VcrContext context)
  where T : class, IImageRelationContainer<OWT, IDT>, new()
     where OWT : class, IImagesContainingEntity<T>
        {

            var newest = new List<T>();
            // For example, relations [r5, r9] where r5 is stored and r9 is new with image 7: r5
            // gets Order 0, and a new container for image 7 gets Order 1.
            for (int i = 0; i < modified.ImagesEntries.Count; i++)
            {
                var imageRelationContainer = modified.ImagesEntries[i];
                // A stored container is reused and only its Order changes, so its other fields
                // stay as stored.
                var container = context.Set<T>().FirstOrDefault(y => y.id == imageRelationContainer.id);
                if (container != null)
                {
                    container.Order = i;
                    newest.Add(container);
                }
                else
                {
                    // The stored image entry is preferred; the incoming one is used only when no
                    // row with that Id exists.
                    var imageEntry = context.ImageEntries.FirstOrDefault(x => x.Id == imageRelationContainer.ImageEntry.Id);
                    if (imageEntry == null)
                    {
                        imageEntry = imageRelationContainer.ImageEntry;
                    }

                    // A fresh container is built rather than the incoming one being attached,
                    // which is why T needs a parameterless constructor.
                    var newEntity = new T() { ImageEntry = imageEntry, Order = i };
                    newest.Add(newEntity);
                }
            }

            // Only stored relations whose image appears in none of the rebuilt ones are deleted;
            // the others are dropped from the collection and re-added in the new order.
            var removes = owner.ImagesEntries.Where(x => newest.All(y => x.ImageEntry_Id != y.ImageEntry_Id)).ToList();
            removes.ForEach(x => context.Set<T>().Remove(x));
            // Clearing before re-adding makes the collection order match the rebuilt list.
            owner.ImagesEntries.Clear();
            foreach (var item in newest)
            {
                owner.ImagesEntries.Add(item);
            }
        }

        /// <summary>
        /// Loads a report by id through a fresh context; returns null when none matches.
        /// </summary>
        public VehicleInspectionReport LoadReport(string id)
        {
            using (var context = VcrContext.Open())
            {
                return this.LoadReportAsPartOfTransaction(context, x => x.Id == id);
            }
        }

        /// <summary>
        /// Runs the query through the Append extensions in a fixed sequence; callers disable lazy
        /// loading beforehand, so related data on the results is what this query brings in.
        /// </summary>
        public IQueryable<VehicleInspectionReport> LoadReportQuery(IQueryable<VehicleInspectionReport> innerQuery)
        {
            innerQuery = innerQuery
                .AppendBasics()
                .AppendVehicle()
                .AppendKeys()
                .AppendInspections()
                .AppendCondition();
            return innerQuery;
        }

        /// <summary>
        /// Disables lazy loading on the caller's context for the rest of its life, not just for
        /// this query.
        /// </summary>
        public VehicleInspectionReport LoadReportAsPartOfTransaction(VcrContext context, Expression<Func<VehicleInspectionReport, bool>> expression)
        {
            try
            {
                // A null filter returns the first report from the plain set, with no Append steps,
                // no AsNoTracking and no reordering.
                if (expression == null)
                {
                    return context.VehicleInspectionReports.FirstOrDefault();
                }
                ((IObjectContextAdapter)context).ObjectContext.ContextOptions.LazyLoadingEnabled = false;
                var q = LoadReportQuery(context.VehicleInspectionReports);
                // Results are detached, so edits to them reach the database only through
                // UpdateReportOnStorage, which matches them by Id.
                var result = q.AsNoTracking().FirstOrDefault(expression);
                result = OrderReportValues(result);
                return result;
            }
            catch (Exception e)
            {
                LogsController.Write(GetType(), e);
                throw;
            }
        }

        /// <summary>
        /// Replaces collections with new sorted instances: vehicle images, keys and inspections by
        /// Order, and the images of each key, inspection and condition template by Order; condition
        /// templates themselves keep their loaded order.
        /// </summary>
        private VehicleInspectionReport OrderReportValues(VehicleInspectionReport report)
        {
            if (report != null)
            {

                // Assumes Vehicle, its images and the other collections were loaded with the
                // report.
                report.Vehicle.ImageEntries = report.Vehicle.ImageEntries.OrderBy(x => x.Order).ToList();

                report.ReportKeys = report.ReportKeys.OrderBy(x => x.Order).ToList();
                foreach (var key in report.ReportKeys)
                {
                    var keyImages = key.ImagesEntries.OrderBy(x => x.Order);
                    key.ImagesEntries = new ObservableCollection<ReportKeyImageEntry>(keyImages);
                }

                report.FunctionalInspections = report.FunctionalInspections.OrderBy(x => x.Order).ToList();
                foreach (var key in report.FunctionalInspections)
                {
                    var keyImages = key.ImagesEntries.OrderBy(x => x.Order);
                    key.ImagesEntries = new ObservableCollection<FunctionalInspectionImageEntry>(keyImages);
                }

                foreach (var template in report.VehicleCondition.ConditionTemplates)
                {
                    var keyImages = template.ImagesEntries.OrderBy(x => x.Order);
                    template.ImagesEntries = new ObservableCollection<ConditionTemplateImageEntry>(keyImages);
                }
            }
            return report;
        }

        /// <summary>
        /// Returns every report whose vehicle id is among the given ids, fully loaded and sorted.
        /// </summary>
        public VehicleInspectionReport[] GetReportsByVehicleIds(long[] conflictedIds)
        {
            using (var context = VcrContext.Open())
            {
                return GetReportsByVehicleIdsAsPartOfTransaction(context, conflictedIds);
            }
        }

        public VehicleInspectionReport[] GetReportsByVehicleIdsAsPartOfTransaction(VcrContext context, long[] conflictedIds)
        {
            ((IObjectContextAdapter)context).ObjectContext.ContextOptions.LazyLoadingEnabled = false;

            var q = LoadReportQuery(context.VehicleInspectionReports);
            // OrderReportValues is a method group, so this Select binds to the in-memory overload:
            // the filter runs in the database and sorting runs on the fetched reports.
            var result = q.AsNoTracking().Where(x => conflictedIds.Contains(x.Vehicle.vehicle_id)).Select(OrderReportValues).ToArray();
            return result;
        }

        public Vehicle GetVehicle(long vehicle_id)
        {
            using (var context = VcrContext.Open())
            {
                return this.GetVehicleAsPartOfTransaction(context, vehicle_id);
            }
        }

        /// <summary>
        /// Loads one detached vehicle with its images only; returns null when the id is unknown,
        /// and disables lazy loading on the passed context.
        /// </summary>
        public Vehicle GetVehicleAsPartOfTransaction(VcrContext context, long vehicle_id)
        {
            ((IObjectContextAdapter)context).ObjectContext.ContextOptions.LazyLoadingEnabled = false;

            var vehicle = context.Vehicles.AsNoTracking().Include(x => x.ImageEntries).FirstOrDefault(x => x.vehicle_id == vehicle_id);
            return vehicle;
        }

        /// <summary>
        /// True when a different vehicle already has this exact vin; the vehicle being edited is
        /// excluded by its id.
        /// </summary>
        public bool BadVin(string text, long vehicle_id)
        {
            using (var context = VcrContext.Open())
            {
                return context.Vehicles.Any(x => x.vin == text && x.vehicle_id != vehicle_id);
            }
        }
    }
}
