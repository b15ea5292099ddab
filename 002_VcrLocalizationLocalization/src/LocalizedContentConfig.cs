/*
 * Holds every user-visible string as a public static field whose initial value is the English
 * text. LocalizationController caches these fields at startup and uses each field name as a token
 * key and each value as its text. When a localisation file is loaded, it overwrites the values
 * through reflection, so code that reads the fields sees the active language. Field names are the
 * contract with saved files, while the values are free text.
 */
namespace VcrLocalization.Localization
{
    /// <summary>
    /// Every member is a public static string. A field of another type would save through ToString
    /// but fail to load, because SetValue is handed a string. A null value would make
    /// PrepareDefaultLocalizationConfig throw.
    /// </summary>
    public class LocalizedContentConfig
    {
        /// <summary>
        /// Example: a token with source OkString and translate Accept sets this field to Accept on
        /// load. A token with source OkString and no translate attribute keeps Ok, read back from
        /// this field's current value.
        /// </summary>
        public static string OkString = "Ok";

        public static string YesString = "Yes";

        public static string NoString = "No";

        public static string DoneString = "Done";
        
        public static string CancelString = "Cancel";
        
        public static string NotFoundString = "Not found";
        
        /// <summary>
        /// The trailing space is part of the value; XML attribute values keep leading and trailing
        /// spaces, so the space survives a save and reload and shows in the file.
        /// </summary>
        public static string WrongHashString = "Wrong hash: ";

        public static string ApplyString = "Apply";

        public static string DeviceString = "Device";

        public static string DetectString = "Detect";

        public static string LoadString = "Load";

        /// <summary>
        /// A short lowercase value whose text differs from its field name; looking up the visible
        /// text in the table finds nothing, since the keys are field names.
        /// </summary>
        public static string ImageString = "img";
        
        public static string InventoryBackupString = "Inventory Backup";
        
        public static string WorkingString = "Working";

        public static string BreakString = "Break";

        public static string AbortedString = "Aborted";
        
        public static string AddNewOptionString = "Add new option...";

        public static string WaitingString = "Waiting";

        public static string TemplateLabel = "Template";

        public static string InventoryWindowTitle = "Inventory";
        
        public static string InventoryNewReport = "New Report";
        
        public static string InventoryAccept = "Accept";
        
        /// <summary>
        /// Both values begin with a space, unlike most others, and that space is stored and
        /// reloaded as part of the text.
        /// </summary>
        public static string InventoryOnlineStatus = " Online";
        
        public static string InventoryOfflineStatus = " Offline";

        /// <summary>
        /// These two end in a colon and a space, while the status panel pair below ends in a bare
        /// colon; each is its own key, so each can be translated on its own.
        /// </summary>
        public static string InventoryUserLabel = "User: ";

        public static string InventoryDomainLabel = "Domain: ";

        public static string InventoryFilterByOwnerComboBox = "Owner";

        public static string InventoryVehicleTypeComboBox = "Vehicle Type";

        public static string InventoryTitleComboBox = "Title";

        public static string InventoryMakeComboBox = "Make";

        public static string InventoryModelComboBox = "Model";

        public static string InventoryTrimComboBox = "Trim";

        public static string InventoryDataGridVinHeader = "VIN";

        public static string InventoryDataGridTitleHeader = "Vehicle Title";

        public static string InventoryDataGridStateHeader = "Condition";

        public static string InventoryDataGridStatusHeader = "Status";

        public static string InventoryDataGridImagesHeader = "Images";

        public static string InventoryStatusPanelStatusLabel = "Status: ";

        public static string InventoryStatusPanelRefreshViewLabel = "Refresh View";

        public static string InventoryStatusPanelUserLabel = "User:";

        public static string InventoryStatusPanelDomainLabel = "Domain:";

        /// <summary>
        /// Named for the data grid but holding a full sentence; any field can hold a sentence, and
        /// only the name matters when matching a token.
        /// </summary>
        public static string InventoryDataGridTapAgainToEdit = "Tap here again to edit the VIR";
        
        public static string InventoryDataGridEmptyLabel = "No Vehicles";

        public static string InventoryImagesDownloadingLabel = "Downloading images :";

        public static string InventoryRestoreConnectionLabel = "Restore connection";

        public static string InventoryChangeUserLabel = "Change user";

        #region Old view comment strings
        /// <summary>
        /// Regions only group the source; GetFields returns a flat list, so region names never
        /// appear in files or keys.
        /// </summary>
        public static string VinDecodeNoAccessMessage = "You have no access to this feature";
        public static string VinDecodeOfflineMessage = "You should be online to use this feature";
        #endregion

        #region Inventory Panel List Status Strings
        /// <summary>
        /// Nine status texts, paired by name with the tooltips below. Renaming a field leaves saved
        /// files pointing at the old name: such a token throws on load if it lacks a translate
        /// attribute, and otherwise sits in the table unused.
        /// </summary>
        public static string UnknownStatus = "UNKNOWN STATUS";
        public static string OfflineNewStatus = "OFFLINE / NEW LOCAL REPORT";
        public static string OfflineChangedStatus = "OFFLINE / LOCALLY CHANGED REPORT";
        public static string OfflineSynchronizedStatus = "OFFLINE / SYNCHRONIZED REPORT";
        public static string OfflineNotReportedStatus = "OFFLINE / NO REPORT";
        public static string SynchronizedStatus = "SYNCHRONIZED";
        public static string NoReportStatus = "NO REPORT";
        public static string LocalNewStatus = "LOCAL NEW";
        public static string LocalChangedStatus = "LOCALLY CHANGED";
        #endregion

        #region Inventory Panel List Status ToolTips
        /// <summary>
        /// The square brackets are ordinary text; they need no escaping in an XML attribute, unlike
        /// an ampersand.
        /// </summary>
        public static string UnknownStatusToolTip = "Report status is unknown or not resolved";
        public static string OfflineNewStatusToolTip = "Report is created locally and not accepted to server [You are offline]";
        public static string OfflineChangedStatusToolTip = "Report is changed locally and not accepted to server [You are offline]";
        public static string OfflineSynchronizedStatusToolTip = "Report is accepted to server [You are offline]";
        public static string OfflineNotReportedStatusToolTip = "Vehicle have no VIR [You are offline]";
        public static string SynchronizedStatusToolTip = "Report is accepted to server";
        public static string NoReportStatusToolTip = "Vehicle have no VIR";
        public static string LocalNewStatusToolTip = "Report is created locally and not accepted to server";
        public static string LocalChangedStatusToolTip = "Report is changed locally and not accepted to server";
        #endregion

        #region Report Editor - TabItem titles
        /// <summary>
        /// ImagesTab repeats the text of InventoryDataGridImagesHeader, yet each has its own key
        /// and translation.
        /// </summary>
        public static string MainInformationTab = "Main Information";
        public static string ImagesTab = "Images";
        public static string OptionsAndEquipmentTab = "Options And Equipment";
        public static string VehicleConditionTab = "Vehicle Condition";
        public static string AdditionalCommentsAndLocationTab = "Additional Comments / Location";
        public static string ListingOptionsPricingTab = "Listing Options / Pricing";
        public static string DisclosureCodeTab = "Disclosure Code";
        #endregion

        #region Report Editor - TabItem Separator string
        /// <summary>
        /// Ampersands are written as entity references when the document is saved and turned back
        /// on load; a hand-edited file with a bare ampersand fails to parse and the load is
        /// rethrown wrapped.
        /// </summary>
        public static string MainInfoSeparator = "Basic Information & Specs";
        public static string LocationAndContactsSeparator = "Location & Contacts";
        public static string VehicleOptionsSeparator = "Vehicle Options";
        public static string DescriptionSeparator = "Description";
        public static string VehicleConditionSeparator = "Vehicle Condition";
        public static string AdditionalCommentsSeparator = "Additional Comments";
        public static string ListingOptionsSeparator = "Listing Options";
        public static string PricingSeparator = "Pricing";
        public static string DisclosureCodeSeparator = "Disclosure Code / Flags (optional)";
        #endregion

        #region Report Editor - Buttons
        /// <summary>
        /// Like every field, these keep their English value until a loaded file supplies another.
        /// </summary>
        public static string ReportEditorTitle = "Report Editor";
        public static string ReportEditorButtonsSaveAndCreate = "Save and create new";
        public static string ReportEditorButtonsSaveReport = "Save Report";
        public static string ReportEditorButtonsAddPictures = "Add pictures";
        #endregion

        /// <summary>
        /// Three identical values under distinct names: keys come from field names, so the values
        /// never collide in the table and each can get its own translation.
        /// </summary>
        public static string SelectDescriptionTemplateMessage = "Select template";
        public static string SelectOptionsTemplateMessage = "Select template";
        public static string SelectAdditionalCommentTemplateMessage = "Select template";

        #region Report Editor - Main Information
        /// <summary>
        /// VinLabel shares its text with InventoryDataGridVinHeader, but they are separate keys.
        /// </summary>
        public static string VinLabel = "VIN";
        public static string MotorizedTypeLabel = "Motorized Type";
        public static string YearLabel = "Year";
        public static string MakeLabel = "Make";
        public static string ModelLabel = "Model";
        public static string TrimLabel = "Trim";
        public static string FreeTextLabel = "Free Text";
        public static string ConditionLabel = "Condition";
        public static string TitleStatusLabel = "Title Status";
        public static string TitledInLabel = "Titled In";
        public static string OdometerLabel = "Odometer";
        public static string ExteriorColorLabel = "Exterior Color";
        public static string StockLabel = "Stock";
        public static string BodyStyleLabel = "Body Style";
        public static string DoorsLabel = "Doors";
        public static string TopStyleLabel = "Top Style";
        public static string InteriorTypeLabel = "Interior Type";
        public static string FuelTypeLabel = "Fuel Type";
        public static string EngineLabel = "Engine";
        public static string TransmissionLabel = "Transmission";
        public static string DriveTypeLabel = "Drive Type";
        public static string AudioLabel = "Audio";
        public static string InteriorColorLabel = "Interior Color";
        #endregion

        #region Report Editor - Images
        /// <summary>
        /// AddImagesButton holds Upload Images; the field name and its text differ, and only the
        /// name serves as the key.
        /// </summary>
        public static string DragImagesToUploadLabel = "Drag Images To Upload";
        public static string AddImagesButton = "Upload Images";
        public static string TakeAPictureButton = "Take a Picture";
        public static string DeleteAllImagesButton = "Delete All Images";
        public static string DragImageHereToDelete = "Drag Image Here To Remove";
        #endregion

        #region Report Editor  - Condition
        /// <summary>
        /// The trailing colons in this group are part of each value; a label without one, such as
        /// ConditionPriorPaintLabel, stays without one unless a translation adds it.
        /// </summary>
        public static string ConditionPanelEditButton = "Edit";
        public static string ConditionPanelImageLabel = "Image:";
        public static string ConditionPanelNoImageLabel = "No image";
        public static string ConditionPanelConditionLabel = "Condition:";
        public static string ConditionPanelCommentsSeverityLabel = "Severity:";
        public static string ConditionPanelDescriptionNewLabel = "Description:";

        public static string ConditionPriorPaintLabel = "Prior Paint";
        public static string ConditionOtherLabel = "Other";

        /// <summary>
        /// ConditionInspectionTabItem sits among the grid headers but holds a tab title; the order
        /// of fields here has no effect on lookup.
        /// </summary>
        public static string ConditionReportKeysTypeHeader = "Type";
        public static string ConditionReportKeysStatusHeader = "Status";
        public static string ConditionReportKeysQuantityHeader = "Quantity";
        public static string ConditionReportKeysCommentsHeader = "Comments";
        public static string ConditionInspectionTabItem = "Functional Inspection";
        public static string ConditionReportKeysActionHeader = "Action";
        public static string ConditionReportKeysAddKeyButton = "Add Key";
        /// <summary>
        /// Upper-case text is stored exactly as written; nothing in this code changes case, so a
        /// translation sets its own casing.
        /// </summary>
        public static string ConditionReportKeysPressToAdd = "PRESS TO ADD NEW KEY";

        public static string FrameDamageLabel = "Frame Damage";
        public static string OdorLabel = "Odor";
        public static string InspectionDateLabel = "Inspection Date";
        public static string SoldAsIsLabel = "Sold As Is";
        public static string SalvageLabel = "Salvage";
        public static string ManualsLabel = "Manuals";
        public static string InspectedByLabel = "Inspected By";
        public static string PresentString = "Present";
        public static string NotPresentString = "Not present";
        #endregion

        #region Report Editor - Condition's tabs
        /// <summary>
        /// These tab titles repeat the texts of the Section fields further down; both sets exist as
        /// separate keys.
        /// </summary>
        public static string ConditionExteriorTabItem = "Exterior";
        public static string ConditionInteriorTabItem = "Interior";
        public static string ConditionMechanicsTabItem = "Mechanics";
        public static string ConditionFrameTabItem = "Frame";
        public static string ConditionPaintOtherTabItem = "Paint / Other";
        public static string ConditionTiresTabItem = "Tires";
        public static string ConditionReportKeysTabItem = "Keys";
        public static string ConditionGradingTabItem = "Grading";

        #endregion
        
        #region Report Editor - Location
        /// <summary>
        /// Lookups are case-sensitive and exact, so a saved token must spell this long field name
        /// character for character to match it.
        /// </summary>
        public static string LocationUseDataOfTheCurrentyLoggedUserRadioButton = "use data of the currently logged user";
        public static string LocationCreateNewSellerRadioButton = "create new seller";
        public static string LocationPhysicalLocationLabel = "Physical Location:";
        /// <summary>
        /// Ends in a colon and a space, unlike the other labels in this group, which end in a bare
        /// colon; the difference is kept through save and load.
        /// </summary>
        public static string LocationPhysicalLocationCodeLabel = "Physical Location Code: ";
        public static string LocationInspectionCompIdLabel = "Inspection Comp. ID:";
        public static string LocationFacilitatedLocationLabel = "Facilitated Location:";
        public static string LocationAddressLabel = "Address:";

        #endregion

        #region Report Editor - Listing
        public static string ListingStartDateLabel = "Start Date / Time:";
        public static string ListingEndDateLabel = "End Date / Time:";
        public static string ListingListingCategoryLabel = "Listing Category:";
        /// <summary>
        /// Single-letter marks for hours and minutes; a translation may replace them with text of
        /// any length.
        /// </summary>
        public static string CustomTimePickerHourSign = "H";
        public static string CustomTimePickerMinuteSign = "M";
        #endregion
        
        #region Report Editor - Pricing
        public static string PricingYourPricingLabel = "Your Pricing";
        public static string PricingCurrencyLabel = "Currency:";
        /// <summary>
        /// All four pricing strings end with a space, which is kept verbatim in saved files.
        /// </summary>
        public static string PricingStartingBidString = "Starting Bid ";
        public static string PricingFloorPriceString = "Floor Price ";
        public static string PricingBidIncrementString = "Bid Increment ";
        public static string PricingBuyNowPriceString = "Buy Now Price ";
        public static string PricingSellVehiceUsingLabel = "Sell Vehicle Using:";
        /// <summary>
        /// Texts for the selling choices; replacing them through a file changes only what these
        /// fields return.
        /// </summary>
        public static string PricingBidValue = "BID";
        public static string PricingBuyNowValue = "BUY NOW";
        public static string PricingOfferValue = "OFFER";
        #endregion

        public static string UpdatesCenterTitle = "Updates Center";
        public static string UpdatesCenterUpdateButton = "Update";

        public static string CameraWindowTitle = "Camera";
        public static string CameraShotButton = "Take a Picture";

        public static string BarcodeReaderTitle = "Barcode Detector";
        public static string BarcodeReaderCameraDetecting = "Detect From Camera";
        public static string BarcodeReaderPictureDetecting = "Detect From Picture";
        public static string BarcodePreviewLabel = "Preview";
        public static string BarcodeReaderSelectImageToDetectLabel = "Select Image To Detect";

        public static string DescriptionEditorTitle = "Description Editor";
        public static string DescriptionEditorConditionLabel = "Condition";
        public static string DescriptionSeverityCommentLabel = "Severity";
        public static string DescriptionEditorValueLabel = "Value";
        public static string DescriptionEditorDescriptionLabel = "Area";
        public static string DescriptionEditorDescriptionNewLabel = "Description";
        public static string DescriptionEditorAssignImagesLabel = "Assigned Images";
        public static string DescriptionEditorGalleryLabel = "Gallery";

        public static string TiresEditorTitle = "Tires Editor";
        public static string TiresEditorTreadLabel = "Tread:";
        /// <summary>
        /// An abbreviated value with a period and a colon, neither of which needs escaping in XML.
        /// </summary>
        public static string TiresEditorManufacturerLabel = "Manufact.:";
        public static string TiresEditorStatusLabel = "Status:";
        public static string TiresEditorRimsizeLabel = "Rimsize:";
        public static string TiresEditorTiretemplateLabel = "Tire Template:";
        public static string TiresEditorApplyToAllButton = "Apply To All";
        public static string TiresEditorResetButton = "Reset";

        public static string RecoveryWindowLabel = "Select backup to recover:";
        public static string RecoveryWindowTitle = "Recovery Tool";
        public static string RecoverSelectedButton = "Recover";

        public static string MainWindowLoginLabel = "Login:";
        public static string MainWindowPasswordLabel = "Password:";
        public static string MainWindowDomainLabel = "Domain:";
        public static string MainWindowOfflineLabel = "Offline mode";
        public static string MainWindowLoginButton = "Login";
        public static string MainWindowLocalizationLabel = "Localization:";
        public static string MainWindowSaveMyPasswordLabel = "Remember me";

        public static string ReportUpdatingCenterTitle = "Report Updating Center";
        public static string ReportUpdatingCenterLaterButton = "Later";
        public static string ReportUpdatingCenterUpdateButton = "Update";
        
        public static string SelectAvailableTrimWindowTitle = "Select Avaliable Trim";
        
        /// <summary>
        /// SectionPaint holds Prior Paint, the same text as ConditionPriorPaintLabel, under its own
        /// key.
        /// </summary>
        public static string SectionExterior = "Exterior";
        public static string SectionInterior = "Interior";
        public static string SectionMechanics = "Mechanics";
        public static string SectionFrame = "Frame";
        public static string SectionPaint = "Prior Paint";

        public static string SectionOther = "Other";
        /// <summary>
        /// The parentheses are plain text in an XML attribute.
        /// </summary>
        public static string ItemImagesWindowTitle = "Select Image(s)";

        public static string ReportKeysTakeAPictureButton = "Take a Picture";

        #region Rich messages

        /// <summary>
        /// The values carry no format placeholders such as {0}, so any number or name shown with
        /// them is joined outside this class.
        /// </summary>
        public static string Message_NewReportNewVehicle = "Creating new report for new vehicle";
        
        public static string Message_ReportsUpdateSuccefully = "Reports updating is finished";

        public static string Message_AreYouConfirmChangesReport = "Do you confirm all changes in report";

        public static string Message_ReportWillBeClosedSave = "Report editor will be closed. Save current report?";
        
        public static string Message_AreYouSureExit = "Are you sure you want to close application?";
        
        public static string Message_ReportLoadingFailed = "Report was not loaded, please reload inventory";
        
        public static string Message_LoadReport = "Loading report";
       
        public static string Message_CreateReportForVehicle = "Create new report";
        
        /// <summary>
        /// The 17 is literal text; changing it in a translation changes only the message.
        /// </summary>
        public static string Message_ShortVin = "VIN must contain 17 characters";
        
        public static string Message_UnableToGenerateOptionsView = "Unable to generate view of vehicle options";

        public static string Message_YouShouldBeOnlineForGrading = "You should be logged online to use grading";

        public static string Message_GradingOfflineMode = "OFFLINE MODE";

        public static string Message_TryAgain = "Try Again?";

        public static string Message_GradingDisconnected = "Disconnected";

        public static string Message_CancelUpdate = "Are you sure you want to cancel update";

        /// <summary>
        /// Ends with a space; the value itself holds no version number.
        /// </summary>
        public static string Message_ProgramCanBeUpdated = "Program can be updated to version ";

        public static string Message_UpdatesCenterError = "Updates center error: ";

        public static string Message_UpdateFailed = "Updating has failed, restart application";

        public static string Message_PrepareToMigration = "Prepare data to migration";

        public static string Message_Migration = "Migration";

        public static string Message_RemoveDataMigrationConfig = "Remove data migration config";

        public static string Message_Install = "Installing";

        public static string Message_CheckTemporaryFolder = "Check temporary folder";

        public static string Message_FilesDownloading = "Files downloading";
        
        public static string Message_InstallerDownloading = "Installer";

        public static string Message_MigrationConfigDownloading = "Migration config";

        public static string Message_LoadingStatus = "Loading";

        public static string Message_SomeCommandsCantToBeExecuted = "Some commands can not be executed";

        public static string Message_CantCommit = "Can not upload:";

        public static string Message_DragAndDropTakeFailed = "Drag and drop warning: take the item";

        public static string Message_DragAndDropInsertFailed = "Drag and drop warning: insert the item";

        public static string Message_DragAndDropDropFilesFailed = "Drag and drop warning: drop files";

        public static string Message_TryToConnectOffline = "Connection to server is failed, try to connect offline";

        public static string Message_UnableToInitCamera = "Unable to initialize camera: ";

        /// <summary>
        /// The pieces from here to Message_SavingFailed have no leading or trailing spaces, so the
        /// values themselves carry no separators between pieces.
        /// </summary>
        public static string Message_CommitOfReportNumber = "Uploading of report";
        
        public static string Message_IsStarted = "is started";
        
        public static string Message_IsDoneSuccefully = "is finished successfully";
        
        public static string Message_IsFailed = "is failed:";
        
        public static string Message_ReportNumber = "Report";
        
        public static string Message_AreSavedLocally = "are saved locally successfully";

        public static string Message_SavingFailed = "saving is failed";

        public static string Message_YouAreLogged = "You are logged to system in";
        
        public static string Message_Mode = "mode";

        public static string Message_LoginProcess = "Login...";
        
        public static string Message_LoginError = "Invalid login or password";
        
        public static string Message_SuccefullLogin = "Successful login";

        public static string Message_PreparingFiltersProcess = "Preparing filters";

        public static string Message_BindingProcess = "Binding";

        public static string Message_LookUpsSynchronizingProcess = "You are online. Lookups synchronizing";

        public static string Message_SettingsSynchronizingProcess = "Settings synchronizing";

        public static string Message_CheckingInventoryDatabase = "Checking for inventory database";

        public static string Message_LoadingInventory = "Loading inventory";
        
        public static string Message_ChangesChecking = "Differences detecting";
        
        public static string Message_Vehicles = "Vehicles";
        
        public static string Message_Reports = "Reports";

        public static string Message_CheckingLookUpsDatabase = "Checking for lookups database";

        public static string Message_ServerIsOffline = "Server is offline";

        public static string Message_UnableToGenerateDisclosureCodeView = "Unable to generate Disclosure Code view";

        public static string Message_NeedRestartForRelogin = "Need to reload lookups. Need to relogin in online mode";

        public static string Message_MigrationFailed = "Migration process has failed, try to contact support team if the problem continues";

        public static string Message_InventoryImagesDownloadingAreAborted = "Downloading images was interrupted";

        public static string Message_ImageDownloadingFailed = "Downloading image has failed: ";

        /// <summary>
        /// The exclamation and question marks are ordinary characters in attribute values.
        /// </summary>
        public static string Message_AreYouConfirmFrameDamageYes = "By choosing this you will confirm frame damage! Are you sure?";

        public static string Message_UnableToDecodeVin = "Unable to detect VIN";

        public static string Message_ConditionIsAlreadyExists = "Description already exists! Please select another one.";

        public static string Message_AreYouSureExitRecoveryTool = "Are you sure you want exit recovery tool? All non-synchronized data will be lost";

        #endregion
        
        #region Message titles

        /// <summary>
        /// The Title_ prefix groups dialog titles by name only; the prefix is part of the key
        /// written to files.
        /// </summary>
        public static string Title_Commit = "Upload";
        
        public static string Title_Warning = "Warning";
        
        public static string Title_Error = "Error";
        
        public static string Title_Exit = "Exit";

        public static string Title_CancelUpdate = "Cancel update";

        public static string Title_ConnectionError = "Connection error";

        public static string Title_Restart = "Restart";

        public static string Title_Confirm = "Confirm action";
        #endregion

        #region Validation messages
        /// <summary>
        /// Each validation text is its own key, even where wording repeats across fields.
        /// </summary>
        public static string Validation_EndTimeStartTimeAlert = "End Date can not be earlier than Start Date";
        
        public static string Validation_StartTimeAlert = "Start Date is required";
        
        public static string Validation_EndTimeAlert = "End Date is required";
        
        public static string Validation_VinAlert = "VIN is required and must contain 17 symbols";
     
        public static string Validation_YearAlert = "Year is required";
        
        public static string Validation_MakeAlert = "Make is required";
        
        public static string Validation_ModelAlert = "Model is required";
        
        public static string Validation_BodyAlert = "Body is required";
        
        public static string Validation_ConditionAlert = "Condition is required";
        
        /// <summary>
        /// The commas inside the number are plain characters in this text and are not parsed
        /// anywhere here.
        /// </summary>
        public static string Validation_StartingBidAlert = "Starting Bid must be a positive number. Max: 2,147,483,647";
       
        public static string Validation_FloorPriceAlert = "Floor Price must be a positive number. Max: 2,147,483,647";
       
        public static string Validation_OdometerAlert = "Odometer must be a positive number. Max: 2,147,483,647";
        
        public static string Validation_BidIncrementAlert = "Bid Increment must be a positive number. Max: 2,147,483,647";
        
        public static string Validation_BuyNowAlert = "Buy Now Price must be a positive number. Max: 2,147,483,647";
        
        public static string Validation_VinAlreadyExists = "VIN is already exists";
       
        public static string Validation_Close = "Tap To Close";
        #endregion
        #region Exceptions

        /// <summary>
        /// LoadLocalizationConfig passes this value to Translate when wrapping a failure; Translate
        /// looks it up as a key and returns it unchanged when no key equals that text.
        /// </summary>
        public static string Exception_LocalizationLoadingFailed = "Unable to load localisation config";
        
        public static string Exception_SomeFilesAreMissed = "Some files were not found";
        
        public static string Exception_InstallationProcessFailed = "Installation process has failed";
        
        public static string Exception_CantCreateReport = "Can not create new report";
        
        public static string Exception_CantCreateReportForVehicle = "Can not create new report of vehicle #";
       
        /// <summary>
        /// Starts with a space and holds only the tail of a sentence, with no subject.
        /// </summary>
        public static string Exception_ReportAreBroken = " is broken";
       
        public static string Exception_FilesDownloadingAreFailed = "Downloading files has failed";
       
        public static string Exception_FilesListParsingError = "Files list parsing error";
       
        public static string Exception_DownloadingAreFailed = "Downloading has failed";
       
        public static string Exception_WrongResponse = "Wrong response";
       
        public static string Exception_LookUpsDatabaseBroken = "Lookups database is broken. Try to relogin in online mode for downloading correct lookups database";
        
        public static string Exception_DomainIsEmpty = "Domain is empty";
        
        public static string Exception_LoginIsEmpty = "Login is empty";
        
        public static string Exception_PasswordIsEmpty = "Password is empty";
        
        public static string Exception_CantCreateSystemDb = "Can not create system database: ";
        
        public static string Exception_CantCreateInventoryDb = "Can not create inventory database: ";
        
        public static string Exception_ConnectionError = "Connection error";

        public static string Exception_YouAreNotLoggedInOrSessionHasExpired = "You are not logged in or your session has expired";
        
        public static string Exception_SessionExpired = "Session is expired / Invalid session";
        
        /// <summary>
        /// Sits in the Exceptions region but reads as a status; regions carry no meaning at
        /// runtime.
        /// </summary>
        public static string Exception_AllVehiclesAreUpToDate = "All vehicles are up to date";
        #endregion

        public static string ImagesCounterLabel = "Pictures count:";

        public static string ConditionFunctionalInspectionComponentHeader = "Component";

        public static string ConditionFunctionalInspectionStatusHeader = "Status";

        public static string ConditionFunctionalInspectionActionHeader = "Action";

        public static string ConditionFunctionalInspectionCommentsHeader = "Comments";

        public static string ConditionFunctionalInspectionPressToAdd = "PRESS TO ADD NEW INSPECTION";

        public static string AboutTitle = "About";

        /// <summary>
        /// The trademark sign is stored as a Unicode character; files are declared and saved as
        /// UTF-8, so it survives a save and reload.
        /// </summary>
        public static string VCRLabel = "Vehicle Condition Report™";

        /// <summary>
        /// The square brackets are literal text in this value.
        /// </summary>
        public static string VCRAboutChangelog = "[changelog]";

        /// <summary>
        /// A long paragraph with curly quotes and an apostrophe; neither needs escaping inside a
        /// double-quoted XML attribute, so the file keeps the whole paragraph in one attribute.
        /// </summary>
        public static string VCRAboutDescription = "Traditionally, vehicle inspections were with pen and paper, often resulting in inconsistent and/or incomplete recording, reporting and tracking of a vehicle condition. Our Vehicle Condition Report™ software transforms the old, paper-based vehicle inspection process into a “real-time” data stream that provides storage, reporting and data distribution capabilities your auction needs to be competitive in today's market.";

        public static string VCRBig = "VCR";

        public static string VCRCompany = "Fabrikam, Powered by Contoso";

        /// <summary>
        /// Ends with a colon and a space; the value holds no version number.
        /// </summary>
        public static string VCRVersion = "Version: ";

        public static string Uploading = "Uploading";

        public static string ImagesUploading = "Images Uploading";

        public static string ReportsUploading = "Reports Uploading: ";

        public static string Accepting = "Accepting";

        public static string ErrorsOccured = "Errors Occured:";

        public static string ForMoreInformation = "More information in logs";

        /// <summary>
        /// The leading space is kept verbatim, like the one in InventoryOnlineStatus.
        /// </summary>
        public static string IsLockedForUpdating = " is locked for updating";

        public static string Preparing = "Preparing";

        /// <summary>
        /// Carries the Message_ prefix outside the Rich messages region; names, not regions, decide
        /// the key.
        /// </summary>
        public static string Message_CancellationError = "Login cancellation error: ";

        public static string Error_ChangelogNotFound = "Changelog is not found";

        public static string Title_ImagesAdding = "Images Adding";

        public static string Processing = "Processing";

        /// <summary>
        /// GetFields picks up any field added here automatically. Existing files have no token for
        /// a new field, so it keeps its English value after a load until a saved file includes it.
        /// </summary>
        public static string ThisImageIsNotSupported = "This image is not supported";
    }
}
