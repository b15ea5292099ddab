/*
 * Supplies the SQL scripts and file names the data layer uses to create and locate its local
 * databases. GetSystemDDL builds the system database for login, user, settings, sync-revision,
 * error-log and image-cache data. GetInventoryDDL builds the inventory database of vehicles and
 * their inspection reports. Both scripts are plain CREATE statements without IF NOT EXISTS, so
 * running one against a database that already has these tables fails at the first duplicate. The
 * remaining members are static, non-readonly file, table, column and key names plus backup
 * lifetimes.
 */
using System;
using VcrUtilsLib;

namespace VcrApp.Code.Configs
{
    /// <summary>
    /// Config for data layer
    /// </summary>
    public static class DataLayerConfigs
    {
        /// <summary>
        /// Returns system Data Definition Language script.
        /// </summary>
        /// <returns></returns>
        public static string GetSystemDDL()
        {
            // Twelve tables for the system database, using SQLite clauses. Configuration is a
            // name/value store whose NAME is UNIQUE ON CONFLICT REPLACE, so inserting an existing
            // name deletes the old row and keeps the new value instead of failing. UserInformation
            // has a unique index on [user], allowing one row per user number. Its id, like
            // ImageCache's, is AUTOINCREMENT, so ids of deleted rows are not reused. SyncRevision
            // is keyed on RevisionTime; this table and its ToolVersion column are the ones named
            // by SyncRevisionTable and VersionColumn below. DefaultValue, DevicesSettings,
            // SettingsList and InventoryTaxonomy each carry a user_id column.
            return
@"CREATE TABLE [Configuration] (
  [NAME] TEXT CONSTRAINT [NAME_CONSTR] UNIQUE ON CONFLICT REPLACE, 
  [VALUE] TEXT, 
  CONSTRAINT [] PRIMARY KEY ([NAME]));


CREATE TABLE [DatabaseSummary] (
          [name] TEXT, 
          [hash] TEXT, 
          [domain] TEXT);


CREATE TABLE [DefaultValue] (
  [name] TEXT, 
  [value] TEXT, 
  [user_id] INTEGER, 
  [id] INTEGER PRIMARY KEY CONSTRAINT [id] UNIQUE);


CREATE TABLE [DevicesSettings] (
  [id] INTEGER PRIMARY KEY UNIQUE, 
  [user_id] INTEGER, 
  [device_type] TEXT, 
  [device_name] TEXT);


CREATE TABLE [ErrorsLog] (
  [DateTime] DATETIME, 
  [Message] TEXT, 
  [ExceptionName] TEXT, 
  [id] INTEGER PRIMARY KEY UNIQUE);

CREATE UNIQUE INDEX [id] ON [ErrorsLog] ([id]);


CREATE TABLE [ImageCache] (
  [global_id] INTEGER, 
  [domain] TEXT, 
  [vehicle_id] INTEGER, 
  [hash] TEXT, 
  [id] INTEGER PRIMARY KEY AUTOINCREMENT UNIQUE);


CREATE TABLE [InventoryTaxonomy] (
  [id] INTEGER PRIMARY KEY UNIQUE, 
  [user_id] INTEGER, 
  [visible_user_id] INTEGER);


CREATE TABLE [LastLoginInfo] (
  [id] INTEGER PRIMARY KEY UNIQUE, 
  [domain] TEXT, 
  [login] TEXT, 
  [rsapass] TEXT, 
  [localization] TEXT, 
  [timeStamp] TIMESTAMP);


CREATE TABLE [SettingsList] (
  [list_name] TEXT, 
  [value] TEXT, 
  [user_id] INTEGER, 
  [id] INTEGER PRIMARY KEY CONSTRAINT [id] UNIQUE);


CREATE TABLE [SyncRevision] (
  [ToolVersion] TEXT, 
  [RevisionTime] DATETIME PRIMARY KEY UNIQUE);


CREATE TABLE [UserInformation] (
  [PassHash] TEXT, 
  [Login] TEXT, 
  [Domain] TEXT, 
  [user] INTEGER NOT NULL, 
  [SiteId] INTEGER, 
  [InventoryUsersHash] VARCHAR, 
  [id] INTEGER PRIMARY KEY AUTOINCREMENT);

CREATE UNIQUE INDEX [user_ix] ON [UserInformation] ([user]);


CREATE TABLE [UsersTaxonomy] (
  [username] TEXT, 
  [user] INTEGER, 
  [parent_id] INTEGER, 
  [root] INTEGER);



";
        }

        /// <summary>
        /// Returns inventory Data Definition Language script.
        /// </summary>
        /// <returns></returns>
        public static string GetInventoryDDL()
        {
            // Seventeen tables for the inventory database, centred on VehicleInspectionReport and
            // its text Id. VehicleCondition, LocationAndContact, ReportListingOption,
            // ReportPricing, DisclosureCode, FunctionalInspection, ReportKey and VehicleOption
            // each hold a ReportId referencing it with ON DELETE CASCADE, and Tire and
            // ConditionTemplate cascade from VehicleCondition. SQLite applies cascades only on
            // connections with foreign keys enabled. ImageEntry rows are tied to owners through
            // ConditionTemplateImageEntry, FunctionalInspectionImageEntry and ReportKeyImageEntry,
            // each with an [Order] column. In Vehicle, status is NOT NULL ON CONFLICT REPLACE
            // DEFAULT 1, so inserting NULL stores 1, while LastEditTime must be given.
            return
@"CREATE TABLE [VehicleCondition] (
  [Id] INTEGER PRIMARY KEY CONSTRAINT [Id] UNIQUE, 
  [FrameDamage] BOOL, 
  [Odor] TEXT, 
  [InspectionDate] DATETIME, 
  [SoldAsIs] BOOL, 
  [Salvage] BOOL, 
  [Manuals] BOOL, 
  [InspectedBy] TEXT, 
  [ReportId] TEXT CONSTRAINT [ReportId] REFERENCES [VehicleInspectionReport]([Id]) ON DELETE CASCADE);

CREATE INDEX [veh_cond_report_id_ix] ON [VehicleCondition] ([ReportId]);


CREATE TABLE [Vehicle] (
  [id] INTEGER PRIMARY KEY UNIQUE, 
  [vin] TEXT, 
  [year] INTEGER, 
  [motorized_type] INTEGER, 
  [make] INTEGER, 
  [model] INTEGER, 
  [trim] INTEGER, 
  [free_text] TEXT, 
  [vehicle_state] INTEGER, 
  [odometer] TEXT, 
  [exterior_color] INTEGER, 
  [stock] TEXT, 
  [body] INTEGER, 
  [doors] INTEGER, 
  [fuel_type] INTEGER, 
  [engine_cyl] INTEGER, 
  [transmission] INTEGER, 
  [drive_type] INTEGER, 
  [interior_color] INTEGER, 
  [ReportId] TEXT CONSTRAINT [ReportId] REFERENCES [VehicleInspectionReport]([Id]) DEFAULT (-1), 
  [LastEditTime] DATETIME NOT NULL, 
  [vehicle_id] INTEGER, 
  [vcr_report_exists] BOOL, 
  [IsEdited] BOOL, 
  [user] INTEGER, 
  [image_hash] TEXT, 
  [etag] TEXT, 
  [status] INTEGER NOT NULL ON CONFLICT REPLACE DEFAULT 1);

CREATE INDEX [vin_ix] ON [Vehicle] ([vin]);

CREATE INDEX [year_ix] ON [Vehicle] ([year]);

CREATE INDEX [mt_ix] ON [Vehicle] ([motorized_type]);

CREATE INDEX [make_ix] ON [Vehicle] ([make]);

CREATE INDEX [model_ix] ON [Vehicle] ([model]);

CREATE INDEX [trim_ix] ON [Vehicle] ([trim]);

CREATE INDEX [report_id_ix] ON [Vehicle] ([ReportId]);

CREATE INDEX [is_edited_ix] ON [Vehicle] ([IsEdited]);

CREATE INDEX [veh_id_ix] ON [Vehicle] ([vehicle_id]);

CREATE INDEX [user_ix] ON [Vehicle] ([user]);


CREATE TABLE [LocationAndContact] (
  [Id] INTEGER NOT NULL PRIMARY KEY CONSTRAINT [id] UNIQUE, 
  [PhysicalLocation] TEXT, 
  [InspectionCompId] TEXT, 
  [FacilitatedLocation] TEXT, 
  [Address] TEXT, 
  [ReportId] TEXT CONSTRAINT [ReportId] REFERENCES [VehicleInspectionReport]([Id]) ON DELETE CASCADE, 
  [PhysicalLocationCode] TEXT);

CREATE INDEX [loc_and_contact_report_ix] ON [LocationAndContact] ([ReportId]);


CREATE TABLE [ReportListingOption] (
  [Id] INTEGER PRIMARY KEY UNIQUE, 
  [StartDateTime] DATETIME, 
  [ListingCategory] TEXT, 
  [EndDateTime] DATETIME, 
  [ReportId] TEXT CONSTRAINT [ReportId] REFERENCES [VehicleInspectionReport]([Id]) ON DELETE CASCADE);

CREATE INDEX [listingOption_report_ix] ON [ReportListingOption] ([ReportId]);


CREATE TABLE [ReportPricing] (
  [Id] INTEGER PRIMARY KEY UNIQUE, 
  [Currency] TEXT, 
  [StartingBid] TEXT, 
  [FloorPrice] TEXT, 
  [BidIncrement] TEXT, 
  [BuyNowPrice] TEXT, 
  [Offer] BOOL, 
  [BuyNow] BOOL, 
  [Bid] BOOL, 
  [ReportId] TEXT CONSTRAINT [ReportId] REFERENCES [VehicleInspectionReport]([Id]) ON DELETE CASCADE);

CREATE INDEX [pricing_report_ix] ON [ReportPricing] ([ReportId]);


CREATE TABLE [VehicleInspectionReport] (
  [Id] TEXT UNIQUE, 
  [VehicleConditionId] INTEGER CONSTRAINT [VehicleCondition] REFERENCES [VehicleCondition]([Id]), 
  [VehicleId] INTEGER CONSTRAINT [Vehicle] REFERENCES [Vehicle]([Id]) ON DELETE CASCADE ON UPDATE CASCADE, 
  [LocationAndContactId] INTEGER CONSTRAINT [LocationAndContact] REFERENCES [LocationAndContact]([Id]), 
  [ListingOptionId] INTEGER CONSTRAINT [ListingOptionId] REFERENCES [ReportListingOption]([Id]), 
  [PricingId] INTEGER CONSTRAINT [PricingId] REFERENCES [ReportPricing]([ReportId]), 
  [AdditionalComments] TEXT, 
  [Description] TEXT, 
  [audio] TEXT, 
  [interior_type] TEXT, 
  [state] TEXT, 
  [status] TEXT, 
  [top_style] TEXT, 
  [OtherOptions] TEXT, 
  [etag] TEXT, 
  CONSTRAINT [sqlite_autoindex_VehicleInspectionReport_1] PRIMARY KEY ([Id]));

CREATE INDEX [report_condition_ix] ON [VehicleInspectionReport] ([VehicleConditionId]);

CREATE UNIQUE INDEX [id_ix] ON [VehicleInspectionReport] ([Id]);

CREATE INDEX [report_vehicleId_ix] ON [VehicleInspectionReport] ([VehicleId]);

CREATE INDEX [report_loc_contact_id] ON [VehicleInspectionReport] ([LocationAndContactId]);

CREATE INDEX [report_listing_id_ix] ON [VehicleInspectionReport] ([ListingOptionId]);

CREATE INDEX [report_pricing_ix] ON [VehicleInspectionReport] ([PricingId]);


CREATE TABLE [ConditionTemplate] (
  [Id] TEXT UNIQUE, 
  [VehicleId] INTEGER, 
  [Section] TEXT, 
  [Description] TEXT, 
  [Condition] TEXT, 
  [Severity] TEXT, 
  [VehicleConditionId] INTEGER CONSTRAINT [VehicleConditionId] REFERENCES [VehicleCondition]([Id]) ON DELETE CASCADE ON UPDATE CASCADE, 
  [DescriptionNew] TEXT, 
  CONSTRAINT [sqlite_autoindex_ConditionTemplate_1] PRIMARY KEY ([Id]));

CREATE UNIQUE INDEX [cond_template_ix] ON [ConditionTemplate] ([Id]);

CREATE INDEX [cond_temp_vehicle_id] ON [ConditionTemplate] ([VehicleId]);

CREATE INDEX [cond_temp_section_ix] ON [ConditionTemplate] ([Section]);

CREATE INDEX [cond_temp_description_ix] ON [ConditionTemplate] ([Description]);

CREATE INDEX [cond_temp_condition_ix] ON [ConditionTemplate] ([Condition]);

CREATE INDEX [cond_temp_severity_ix] ON [ConditionTemplate] ([Severity]);

CREATE INDEX [cond_temp_vehicle_ix] ON [ConditionTemplate] ([VehicleConditionId]);


CREATE TABLE [ImageEntry] (
  [Id] TEXT UNIQUE, 
  [LocalId] TEXT, 
  [vehicle_id] INTEGER, 
  [GlobalId] TEXT, 
  [VehicleId] INTEGER CONSTRAINT [vehicle_id_fk] REFERENCES [Vehicle]([id]), 
  [Order] INTEGER, 
  CONSTRAINT [sqlite_autoindex_ImageEntry_1] PRIMARY KEY ([Id]));

CREATE INDEX [image_vehicle_ix] ON [ImageEntry] ([VehicleId]);

CREATE INDEX [image_local_id_ix] ON [ImageEntry] ([LocalId]);

CREATE INDEX [image_vehicle_id_ix] ON [ImageEntry] ([vehicle_id]);

CREATE UNIQUE INDEX [image_ix] ON [ImageEntry] ([Id]);

CREATE INDEX [image_global_id_ix] ON [ImageEntry] ([GlobalId]);


CREATE TABLE [ConditionTemplateImageEntry] (
  [id] TEXT UNIQUE, 
  [ImageEntry_Id] TEXT CONSTRAINT [image_id_fk] REFERENCES [ImageEntry]([Id]), 
  [Owner_Id] TEXT CONSTRAINT [condition_id_fk] REFERENCES [ConditionTemplate]([Id]), 
  [Order] INTEGER, 
  CONSTRAINT [sqlite_autoindex_ConditionTemplateImageEntry_1] PRIMARY KEY ([id]));

CREATE INDEX [cond_template_image_entry_image_entry_ix] ON [ConditionTemplateImageEntry] ([ImageEntry_Id]);

CREATE INDEX [cond_template_image_entry_owner_ix] ON [ConditionTemplateImageEntry] ([Owner_Id]);

CREATE UNIQUE INDEX [condition_template_ix] ON [ConditionTemplateImageEntry] ([id]);


CREATE TABLE [Configuration] (
  [NAME] TEXT CONSTRAINT [NAME_CONSTR] UNIQUE ON CONFLICT REPLACE, 
  [VALUE] TEXT, 
  CONSTRAINT [] PRIMARY KEY ([NAME]));


CREATE TABLE [DisclosureCode] (
  [ReportId] TEXT CONSTRAINT [report_id] REFERENCES [VehicleInspectionReport]([Id]) ON DELETE CASCADE ON UPDATE CASCADE, 
  [Value] TEXT, 
  [Name] TEXT, 
  [Id] INTEGER PRIMARY KEY AUTOINCREMENT);

CREATE INDEX [disclos_code_report_ix] ON [DisclosureCode] ([ReportId]);

CREATE UNIQUE INDEX [disc_code_ix] ON [DisclosureCode] ([Id]);


CREATE TABLE [FunctionalInspection] (
  [Id] TEXT UNIQUE, 
  [Component] TEXT, 
  [Status] TEXT, 
  [Comments] TEXT, 
  [Order] INTEGER, 
  [ReportId] TEXT CONSTRAINT [ReportId_Fk] REFERENCES [VehicleInspectionReport]([Id]) ON DELETE CASCADE ON UPDATE CASCADE);

CREATE INDEX [functional_inspection_report_ix] ON [FunctionalInspection] ([ReportId]);

CREATE UNIQUE INDEX [functional_inspection_ix] ON [FunctionalInspection] ([Id]);


CREATE TABLE [FunctionalInspectionImageEntry] (
  [Order] INTEGER, 
  [ImageEntry_Id] TEXT CONSTRAINT [image_id_fk] REFERENCES [ImageEntry]([Id]), 
  [Owner_Id] TEXT CONSTRAINT [inspection_id_fk] REFERENCES [FunctionalInspection]([Id]), 
  [id] TEXT UNIQUE, 
  CONSTRAINT [sqlite_autoindex_FunctionalInspectionImageEntry_1] PRIMARY KEY ([id]));

CREATE INDEX [functional_inspection_image_image_ix] ON [FunctionalInspectionImageEntry] ([ImageEntry_Id]);

CREATE INDEX [functional_inspection_image_owner_ix] ON [FunctionalInspectionImageEntry] ([Owner_Id]);


CREATE TABLE [ReportKey] (
  [Id] TEXT UNIQUE, 
  [Type] TEXT, 
  [Status] TEXT, 
  [Quantity] INTEGER, 
  [Comments] TEXT, 
  [ReportId] TEXT CONSTRAINT [ReportId] REFERENCES [VehicleInspectionReport]([Id]) ON DELETE CASCADE, 
  [Order] INTEGER, 
  CONSTRAINT [sqlite_autoindex_ReportKey_1] PRIMARY KEY ([Id]));

CREATE INDEX [key_ix] ON [ReportKey] ([Id]);

CREATE INDEX [key_report_ix] ON [ReportKey] ([ReportId]);


CREATE TABLE [ReportKeyImageEntry] (
  [id] TEXT UNIQUE, 
  [Owner_Id] TEXT CONSTRAINT [key_id_fk] REFERENCES [ReportKey]([Id]), 
  [ImageEntry_Id] TEXT CONSTRAINT [image_id_fk] REFERENCES [ImageEntry]([Id]), 
  [Order] INTEGER);

CREATE INDEX [report_key_image_entry_owner_ix] ON [ReportKeyImageEntry] ([Owner_Id]);

CREATE INDEX [report_key_image_entry_image_ix] ON [ReportKeyImageEntry] ([ImageEntry_Id]);


CREATE TABLE [Tire] (
  [Id] INTEGER PRIMARY KEY UNIQUE, 
  [Tread] TEXT, 
  [Status] TEXT, 
  [Manufacturer] TEXT, 
  [VehicleConditionId] INTEGER CONSTRAINT [VehicleConditionId] REFERENCES [VehicleCondition]([Id]) ON DELETE CASCADE, 
  [Description] TEXT, 
  [RimSize] TEXT, 
  [Template] TEXT);

CREATE INDEX [veh_cond_ix] ON [Tire] ([VehicleConditionId]);


CREATE TABLE [VehicleOption] (
  [Id] INTEGER PRIMARY KEY UNIQUE, 
  [Name] TEXT, 
  [Value] INTEGER, 
  [ReportId] TEXT CONSTRAINT [ReportId] REFERENCES [VehicleInspectionReport]([Id]) ON DELETE CASCADE ON UPDATE CASCADE);

CREATE INDEX [option_report_ix] ON [VehicleOption] ([ReportId]);
";
        }

        /// <summary>
        /// Name of inventory database.
        /// </summary>
        public static string InventoryDatabaseName = "vcrcontent.db";

        /// <summary>
        /// Name of service database.
        /// </summary>
        public static string ServiceDatabaseName = "database.db";

        /// <summary>
        /// Name of downloaded database file.
        /// </summary>
        public static string DownloadedServiceDbCopyName = "lu_buffer.db";
        
        /// <summary>
        /// Name of system database.
        /// </summary>
        public static string SystemDatabaseName = "vcrsystem.db";

        /// <summary>
        /// Compressed name of inventory database.
        /// </summary>
        public static string InventoryDatabaseCompressedName = "vcrcontent.rar";
        
        /// <summary>
        /// Compressed system database name.
        /// </summary>
        public static string SystemDatabaseCompressedName = "vcrsystem.rar";

        /// <summary>
        /// Table name that keeps report revision.
        /// </summary>
        public static string SyncRevisionTable = "SyncRevision";

        /// <summary>
        /// Column name.
        /// </summary>
        public static string VersionColumn = "ToolVersion";

        /// <summary>
        /// Service database backup name.
        /// </summary>
        public static string ServiceDbBackupName = "databaseBackup.db";

        /// <summary>
        /// Same name as ServiceDbBackupName without the .db extension; change both together.
        /// </summary>
        public static string ServiceDbBackupNameWithoutExtention = "databaseBackup";

        /// <summary>
        /// Lifetime of service database backups.
        /// </summary>
        public static int SystemBackUpsLifetime = 14;

        /// <summary>
        /// Lifetime of inventory database backups.
        /// </summary>
        public static int InventoryBackUpsLifetime = 14;

        public static string LookUpsChecksumeName = "LookUps";

        /// <summary>
        /// This key also appears inside NullDbHashResponse, so renaming one without the other
        /// breaks that comparison text.
        /// </summary>
        public static string DbHashKey = "db_hash";

        /// <summary>
        /// Exact JSON text {"db_hash":null} with no spaces. A response matches it only if it is
        /// identical character for character.
        /// </summary>
        public static string NullDbHashResponse = "{\"db_hash\":null}";
    }
}
