/*
 * Links report-editor controls to properties of a vehicle inspection report and fills controls
 * from VIN decoding results. AddObject registers each control with its own ElementBindingObject.
 * Bind then tells each registered binding which report object and reflected property it edits.
 * BindVinDecodingDictionary maps decoder result keys to editor controls. The SetVinDecodedInfo and
 * SetEdmundsDecodedInfo methods push decoded values into those controls through CalcValue, using
 * one service transaction per call and passing the binding map along. Bind reads the binding map
 * with the indexer, so every control it names must be registered first.
 */
using System;
using System.Collections.Generic;
using VcrApp.Code.Configs;
using VcrApp.Code.Containers;
using VcrApp.UC.ReportEditor.Condition;
using VcrApp.Code.Models;
using VcrApp.Entities.ServiceEntities;
using PRIDALOR.PRIDALOR.Objects.VIN;

namespace VcrApp.Windows {
    public class InterfaceToReportBinder {
        /// <summary>
        /// Keyed by the control object itself, so lookups depend on that control's equality, and
        /// each control has at most one binding.
        /// </summary>
        public Dictionary<object, ElementBindingObject> MainInformationElementsDictionary {
            get;
            set;
        }

        /// <summary>
        /// Maps decoder result keys such as "style" or "engine" to editor controls; it is filled
        /// only by BindVinDecodingDictionary.
        /// </summary>
        public Dictionary<string, object> VinDecodingElementsDictionary {
            get;
            set;
        }

        public Dictionary<object, object> Values {
            get;
            set;
        }

        public InterfaceToReportBinder()
        {
            MainInformationElementsDictionary = new Dictionary<object, ElementBindingObject>();
            VinDecodingElementsDictionary = new Dictionary<string, object>();
        }
        /// <summary>
        /// Throws KeyNotFoundException when the element was never passed to AddObject or the map
        /// has been cleared since.
        /// </summary>
        public ElementStrategiesContainer GetStrategiesContainer(IReportEditorInterfaceElement element) {
            return MainInformationElementsDictionary[element].StrategiesContainer;
        }
        /// <summary>
        /// Empties both maps but leaves Values untouched; controls must be re-added and the VIN map
        /// rebuilt before Bind or a decode setter is used again.
        /// </summary>
        public void Clear()
        {
            MainInformationElementsDictionary.Clear();
            VinDecodingElementsDictionary.Clear();
        }
        /// <summary>
        /// Registering a control that is already known replaces its binding with a fresh
        /// ElementBindingObject, discarding the primaries set on the old one. Without the removal,
        /// Dictionary.Add would throw on the duplicate key.
        /// </summary>
        public void AddObject(IReportEditorInterfaceElement element)
        {
            if (MainInformationElementsDictionary.ContainsKey(element))
            {
                MainInformationElementsDictionary.Remove(element);
            }
            MainInformationElementsDictionary.Add(element, new ElementBindingObject(element));
        }

        /// <summary>
        /// Type handles are cached once for the reflection lookups in Bind. GetProperty returns
        /// null when no public property has exactly the given, case-sensitive name.
        /// </summary>
        private static Type vehicleType = typeof(VcrApp.Entities.ReportEntities.Vehicle);
        private static Type reportType = typeof(VcrApp.Entities.ReportEntities.VehicleInspectionReport);
        private static Type locationAndContactsType = typeof(VcrApp.Entities.ReportEntities.LocationAndContact);
        private static Type listingOptionsType = typeof(VcrApp.Entities.ReportEntities.ReportListingOption);

        /// <summary>
        /// Runs the four binding groups in turn. If any editor control they name was not registered
        /// through AddObject, a KeyNotFoundException is thrown and the remaining groups stay
        /// unbound. Observer's Vehicle, LocationAndContact, ListingOption and VehicleCondition are
        /// dereferenced along the way.
        /// </summary>
        public void Bind(ReportEditor editor, VcrApp.Entities.ReportEntities.VehicleInspectionReport Observer) {
            BindVehicleInfo(editor, Observer);
            BindLocationinfo(editor, Observer);
            BindAdditionalInfo(editor, Observer);
            BindCondition(editor, Observer);
        }
        private void BindVehicleInfo(ReportEditor editor, VcrApp.Entities.ReportEntities.VehicleInspectionReport Observer) {
            // Most fields bind to Observer.Vehicle by its snake_case property names; for example,
            // the vin control edits Vehicle.vin.
            MainInformationElementsDictionary[editor.MainInformation.vin].SetPrimaries(Observer.Vehicle, vehicleType.GetProperty("vin"));
            MainInformationElementsDictionary[editor.MainInformation.motorizedType].SetPrimaries(Observer.Vehicle, vehicleType.GetProperty("motorized_type"));
            MainInformationElementsDictionary[editor.MainInformation.year].SetPrimaries(Observer.Vehicle, vehicleType.GetProperty("year"));            
            MainInformationElementsDictionary[editor.MainInformation.make].SetPrimaries(Observer.Vehicle, vehicleType.GetProperty("make"));
            MainInformationElementsDictionary[editor.MainInformation.model].SetPrimaries(Observer.Vehicle, vehicleType.GetProperty("model"));
            MainInformationElementsDictionary[editor.MainInformation.trim].SetPrimaries(Observer.Vehicle, vehicleType.GetProperty("trim"));
            MainInformationElementsDictionary[editor.MainInformation.freeText].SetPrimaries(Observer.Vehicle, vehicleType.GetProperty("free_text"));   
            MainInformationElementsDictionary[editor.MainInformation.condition].SetPrimaries(Observer.Vehicle, vehicleType.GetProperty("vehicle_state"));
            // Title status and title state bind to the report object itself rather than the
            // vehicle, as do top_Style, interior_type and audio below.
            MainInformationElementsDictionary[editor.MainInformation.title_status].SetPrimaries(Observer, reportType.GetProperty("status"));
            MainInformationElementsDictionary[editor.MainInformation.title_state].SetPrimaries(Observer, reportType.GetProperty("state"));
            MainInformationElementsDictionary[editor.MainInformation.odometer].SetPrimaries(Observer.Vehicle, vehicleType.GetProperty("odometer"));
            MainInformationElementsDictionary[editor.MainInformation.exteriorColor].SetPrimaries(Observer.Vehicle, vehicleType.GetProperty("exterior_color"));
            MainInformationElementsDictionary[editor.MainInformation.stock].SetPrimaries(Observer.Vehicle, vehicleType.GetProperty("stock"));
            MainInformationElementsDictionary[editor.MainInformation.body].SetPrimaries(Observer.Vehicle, vehicleType.GetProperty("body"));
            MainInformationElementsDictionary[editor.MainInformation.doors].SetPrimaries(Observer.Vehicle, vehicleType.GetProperty("doors"));
            MainInformationElementsDictionary[editor.MainInformation.top_Style].SetPrimaries(Observer, reportType.GetProperty("top_style"));
            MainInformationElementsDictionary[editor.MainInformation.interior_type].SetPrimaries(Observer, reportType.GetProperty("interior_type"));
            MainInformationElementsDictionary[editor.MainInformation.fuelType].SetPrimaries(Observer.Vehicle, vehicleType.GetProperty("fuel_type"));
            MainInformationElementsDictionary[editor.MainInformation.engine_cyl].SetPrimaries(Observer.Vehicle, vehicleType.GetProperty("engine_cyl"));
            MainInformationElementsDictionary[editor.MainInformation.transmission].SetPrimaries(Observer.Vehicle, vehicleType.GetProperty("transmission"));
            MainInformationElementsDictionary[editor.MainInformation.driveType].SetPrimaries(Observer.Vehicle, vehicleType.GetProperty("drive_type"));
            MainInformationElementsDictionary[editor.MainInformation.audio].SetPrimaries(Observer, reportType.GetProperty("audio"));
            MainInformationElementsDictionary[editor.MainInformation.interiorColor].SetPrimaries(Observer.Vehicle, vehicleType.GetProperty("interior_color"));
        }
        private void BindLocationinfo(ReportEditor editor, Entities.ReportEntities.VehicleInspectionReport Observer) {
            // Location properties use PascalCase names, unlike the vehicle ones, and GetProperty
            // needs them exactly as written here.
            MainInformationElementsDictionary[editor.LocationContacts.textBox_address].SetPrimaries(Observer.LocationAndContact, locationAndContactsType.GetProperty("Address"));
            MainInformationElementsDictionary[editor.LocationContacts.facilitated_auction_code].SetPrimaries(Observer.LocationAndContact, locationAndContactsType.GetProperty("FacilitatedLocation"));
            MainInformationElementsDictionary[editor.LocationContacts.inspection_company_id].SetPrimaries(Observer.LocationAndContact, locationAndContactsType.GetProperty("InspectionCompId"));
            MainInformationElementsDictionary[editor.LocationContacts.physical_location_ind].SetPrimaries(Observer.LocationAndContact, locationAndContactsType.GetProperty("PhysicalLocation"));
            MainInformationElementsDictionary[editor.LocationContacts.physical_location_code].SetPrimaries(Observer.LocationAndContact, locationAndContactsType.GetProperty("PhysicalLocationCode"));
        }
        private void BindAdditionalInfo(ReportEditor editor, Entities.ReportEntities.VehicleInspectionReport Observer) {
            MainInformationElementsDictionary[editor.Description.textBox_Description].SetPrimaries(Observer, reportType.GetProperty("Description"));
            MainInformationElementsDictionary[editor.AdditionalComments.textBox_AdditionalComments].SetPrimaries(Observer, reportType.GetProperty("AdditionalComments"));
            // The listing category control edits the report's ListingOption object, not the report
            // itself.
            MainInformationElementsDictionary[editor.ListingOptions.vehicle_listing_categories_evnerex].SetPrimaries(Observer.ListingOption, listingOptionsType.GetProperty("ListingCategory"));
        }
        private void BindCondition(ReportEditor editor, Entities.ReportEntities.VehicleInspectionReport Observer) {
            // Uses the runtime type of VehicleCondition instead of a cached static type, so
            // properties declared on a derived condition type are found too. A null
            // VehicleCondition throws here.
            Type vehicleCondition = Observer.VehicleCondition.GetType();
            MainInformationElementsDictionary[editor.Condition.VehicleConditionPanel.OdorComboBox].SetPrimaries(Observer.VehicleCondition, vehicleCondition.GetProperty("Odor"));
            MainInformationElementsDictionary[editor.Condition.VehicleConditionPanel.InspectedByComboBox].SetPrimaries(Observer.VehicleCondition, vehicleCondition.GetProperty("InspectedBy"));
        }
        /// <summary>
        /// Must run before any decode setter, because those setters look up controls in this map.
        /// </summary>
        public void BindVinDecodingDictionary(ReportEditor editor)
        {
            // Clearing first lets this run again for another editor without Dictionary.Add
            // throwing on duplicate keys.
            VinDecodingElementsDictionary.Clear();
            VinDecodingElementsDictionary.Add("year", editor.MainInformation.year);
            VinDecodingElementsDictionary.Add("make", editor.MainInformation.make);
            VinDecodingElementsDictionary.Add("model", editor.MainInformation.model);

            // Decoder keys do not always match control names: "style" feeds body, "engine" feeds
            // engine_cyl, "title" feeds condition, and "exterior" and "interior" feed the color
            // controls.
            VinDecodingElementsDictionary.Add("trim", editor.MainInformation.trim);
            VinDecodingElementsDictionary.Add("style", editor.MainInformation.body);
            VinDecodingElementsDictionary.Add("engine", editor.MainInformation.engine_cyl);
            VinDecodingElementsDictionary.Add("doors", editor.MainInformation.doors);
            VinDecodingElementsDictionary.Add("drive_type", editor.MainInformation.driveType);
            VinDecodingElementsDictionary.Add("transmission", editor.MainInformation.transmission);
            VinDecodingElementsDictionary.Add("title", editor.MainInformation.condition);
            VinDecodingElementsDictionary.Add("fuel_type", editor.MainInformation.fuelType);
            VinDecodingElementsDictionary.Add("exterior", editor.MainInformation.exteriorColor);
            VinDecodingElementsDictionary.Add("interior", editor.MainInformation.interiorColor);
            
        }
        /// <summary>
        /// Applies every non-null entry whose key is in the VIN map and ignores other keys, so a
        /// decoder result with extra fields does not fail.
        /// </summary>
        public void SetVinDecodedInfo(Dictionary<string, object> decoded)
        {
            // All CalcValue calls in this method share one transaction opened from
            // ServiceContext.Open, which is disposed when the using block ends.
            using (var transactionObject = new TransactionObject<ServiceContext>(ServiceContext.Open()))
            {
                foreach (var VARIABLE in decoded)
                {
                    if (VARIABLE.Value != null && VinDecodingElementsDictionary.ContainsKey(VARIABLE.Key))
                        (VinDecodingElementsDictionary[VARIABLE.Key] as IReportEditorInterfaceElement).CalcValue(transactionObject, VARIABLE.Value,
                            MainInformationElementsDictionary);
                }
            }
        }
        public void SetVinDecodedInfo(VinDecodeResultRestObject vindecode)
        {
            using (var transactionObject = new TransactionObject<ServiceContext>(ServiceContext.Open()))
            {
                // vindecode.decoded must be non-null, because its fields are read directly below.
                VinDecodeBasicsRestObject decoded = vindecode.decoded;

                // Each field goes through setVal, which skips null values and keys missing from
                // the VIN map.
                setVal(decoded.year, "year", transactionObject);
                setVal(decoded.make, "make", transactionObject);
                setVal(decoded.model, "model", transactionObject);
                setVal(decoded.trim, "trim", transactionObject);
                setVal(decoded.style, "style", transactionObject);
                setVal(decoded.engine, "engine", transactionObject);
                setVal(decoded.drive_type, "drive_type", transactionObject);
                setVal(decoded.transmission, "transmission", transactionObject);
                setVal(decoded.title, "title", transactionObject);
                setVal(decoded.fuel_type, "fuel_type", transactionObject);
                setVal(decoded.exterior, "exterior", transactionObject);
                setVal(decoded.interior, "interior", transactionObject);
            }
        }
        /// <summary>
        /// Performs a single step of the dictionary overload's loop: a null value or a key not in
        /// the VIN map does nothing.
        /// </summary>
        public void setVal(object val, string key, TransactionObject<ServiceContext> serviceTransactionObject)
        {
            if (val != null && VinDecodingElementsDictionary.ContainsKey(key))
                (VinDecodingElementsDictionary[key] as IReportEditorInterfaceElement).CalcValue(serviceTransactionObject,
                    val, MainInformationElementsDictionary);
        }

        /// <summary>
        /// Unlike setVal, this reads the map with the indexer, so it throws KeyNotFoundException
        /// unless BindVinDecodingDictionary has run. The Int64 arguments are boxed to object for
        /// CalcValue. Both colors are set in one transaction, interior first.
        /// </summary>
        public void SetEdmundsDecodedInfo(Int64 interior, Int64 exterior)
        {
            using (var transactionObject = new TransactionObject<ServiceContext>(ServiceContext.Open()))
            {
                (VinDecodingElementsDictionary["interior"] as IReportEditorInterfaceElement).CalcValue(
                    transactionObject, interior,
                    MainInformationElementsDictionary);
                (VinDecodingElementsDictionary["exterior"] as IReportEditorInterfaceElement).CalcValue(
                    transactionObject, exterior,
                    MainInformationElementsDictionary);
            }
        }
    }
}
