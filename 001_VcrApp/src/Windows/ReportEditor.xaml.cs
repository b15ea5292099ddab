/*
 * A report editor window that shows one inspection report across several tabs. The constructor
 * collects its interface elements and registers them with the binder, and hooks the input controls
 * so that any edit marks the report dirty. It also registers three validators. SetReport stores
 * the report and fills the controls, then, on the window's dispatcher, loads values and each
 * section, and shows the window. It then unlocks the inventory screen through that window's own
 * dispatcher. The isLoaded flag keeps this filling from counting as an edit, and closing the
 * window hands off to the UI controller to save.
 */
namespace VcrApp.Windows
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using Code.Configs;
    using Code.Controllers;
    using Code.Controllers.ServiceControllers;
    using Code.Controllers.ServiceControllers.ValidationController.Validators;
    using Code.Helpers;
    using Code.Helpers.FillingHelpers;
    using Entities.ReportEntities;
    using UC.Primitives;
    using UC.ReportEditor;
    using UC.ReportEditor.Condition;
    using VcrApp.UC;
    using VcrLocalization.Localization;
    using VcrUtilsLib;
    using VcrUtilsLib.Helpers.MVVC;
    using VcrUtilsLib.LogsController;
    using WpfCap;
    using PRIDALOR.PRIDALOR.Objects.VIN;
    using VcrUtilsLib.Helpers.IO;

    /// <summary>
    /// Interaction logic for ReportEditor.xaml.
    /// </summary>
    public partial class ReportEditor : Window
    {
        /// <summary>
        /// SetDirty ignores change events while this is false, so SetReport clears it before
        /// filling and sets it again afterwards; otherwise loading a report would mark it as
        /// changed.
        /// </summary>
        public bool isLoaded = false;

        #region prop

        /// <summary>
        /// Static, so every instance shares it: building a second editor replaces the array filled
        /// by the first.
        /// </summary>
        public static IReportEditorInterfaceElement[] ReportEditorInterfaceElements { get; protected set; }

        /// <summary>
        /// Assigned first in SetReport, before any UI filling or section loading runs.
        /// </summary>
        public VehicleInspectionReport Observer { get; set; }

        #endregion

        #region public constructors

        public ReportEditor()
        {
            // Must run first: the named controls and logical children used by every later step
            // exist only after it.
            this.InitializeComponent();
            this.SourceInitialized += VcrResources.Resources.WindowMaximizingHelper.Window_SourceInitialized;
            this.PrepareStrings();
            // Hooks are attached before any report is set; isLoaded is still false, so nothing is
            // marked dirty until SetReport finishes.
            this.PrepareDirties();
            // Takes every logical descendant that implements the interface, then each element
            // registers itself with the binder in turn.
            ReportEditorInterfaceElements =
                ChildsHelper.GetLogicalChildCollection<IReportEditorInterfaceElement>(
                   this).ToArray();
            for (var i = 0; i < ReportEditorInterfaceElements.Length; i++)
            {
                ReportEditorInterfaceElements[i].AddToBinder();
            }
            // The validation controller is shared through ServiceController, so it is cleared
            // first to keep validators from an earlier editor from piling up; the pricing and
            // listing options validators both point at the same tab item.
            ServiceController.ValidationController.Clear();
            ServiceController.ValidationController.Add(new PricingValidator(this.Pricing, this.ListingOptionsAndPricingTabItem));
            ServiceController.ValidationController.Add(new MainInfoValidator(this.MainInformation, this.MainInfoTabItem));
            ServiceController.ValidationController.Add(new ListingOptionsValidator(this.ListingOptions, this.ListingOptionsAndPricingTabItem));
            this.MainInformation.SetDependencies();
            UiStrategiesConfig.Config(this);
            this.Loaded += this.loaded;
        }

        /// <summary>
        /// Runs on the window's Loaded event rather than in the constructor, passing this window to
        /// the other options panel's width binding.
        /// </summary>
        private void loaded(object sender, RoutedEventArgs e)
        {
            this.Options.OtherOptionsPanel.CreateWidthBinding(this);
        }

        #endregion

        #region event handlers

        /// <summary>
        /// One handler serves every control type: the event argument types all derive from
        /// EventArgs, so this method group fits each event's delegate.
        /// </summary>
        private void SetDirty(object sender, EventArgs e)
        {
            if (this.isLoaded)
            {
                ContentController.ReportsController.SetDirty();
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Only controls that are in the logical tree at construction get hooked; controls added
        /// later do not mark the report dirty.
        /// </summary>
        private void PrepareDirties()
        {
            List<TextBox> textBoxes = ChildsHelper.GetLogicalChildCollection<TextBox>(this);

            textBoxes.ForEach(x => x.TextChanged += this.SetDirty);

            List<ComboBox> comboBoxes = ChildsHelper.GetLogicalChildCollection<ComboBox>(this);

            comboBoxes.ForEach(x => x.SelectionChanged += new SelectionChangedEventHandler(this.SetDirty));

            List<DatePicker> datePickers = ChildsHelper.GetLogicalChildCollection<DatePicker>(this);

            datePickers.ForEach(x => x.SelectedDateChanged += this.SetDirty);

            List<CheckBox> checkBoxes = ChildsHelper.GetLogicalChildCollection<CheckBox>(this);

            // Check boxes need both Checked and Unchecked, since clearing a box is also an edit.
            checkBoxes.ForEach(x => x.Checked += this.SetDirty);
            checkBoxes.ForEach(x => x.Unchecked += this.SetDirty);

            List<RadioButton> radioButtons = ChildsHelper.GetLogicalChildCollection<RadioButton>(this);

            // Radio buttons use only Checked, because choosing a new option raises Checked on that
            // button.
            radioButtons.ForEach(x => x.Checked += this.SetDirty);

            // Adding or removing images marks the report dirty, just as typing does.
            ImageGallery.ImageUploader.
                ResponsiveImagesContainer.Images.CollectionChanged += this.SetDirty;
        }

        #endregion

        #region set values

        public void SetReport(VehicleInspectionReport report)
        {
            this.Observer = report;
            // Reset here so that the filling and value setting below raise no dirty marks.
            this.isLoaded = false;

            try
            {
                ConsoleHelper.WriteLine("FILL UI");
                UiFillingHelper.FillUiControls();
            }
            catch (Exception ex)
            {
                ConsoleHelper.WriteLine("ERROR");
                LogsController.Write(this.GetType(), ex);
                // A filling failure is logged, and then a new exception without the original is
                // thrown, so the dispatcher stage and the inventory unlock do not run.
                throw new InvalidOperationException();
            }

            // Runs on the window's dispatcher, so SetReport may be called from another thread.
            // Errors here are logged, shown in a dialog, and the editor is collapsed, yet isLoaded
            // is still set and the inventory is still unlocked afterwards.
            Action uiAction = () =>
                                  {
                                      try
                                      {
                                          ConsoleHelper.WriteLine("SELECT DEFAULT TAB");
                                          // The first tab is selected before values are set, so
                                          // each report opens on the main information tab.
                                          this.MainTabControl.SelectedIndex = 0;
                                          ConsoleHelper.WriteLine("SET VALUES");
                                          UiValuesSettingHelper
                                                  .SetValues(ContentController.ReportsController.Binder);
                                          ConsoleHelper.WriteLine("LOAD TEMPLATES ETC");
                                          this.Description.LoadTemplates();
                                          this.AdditionalComments.LoadTemplates();
                                          // Each section loads straight from the report argument,
                                          // not from the Observer property.
                                          this.ImageGallery.LoadFromReport(report);
                                          this.Options.LoadFromReport(report);
                                          this.Options.LoadTemplates();
                                          this.DisclosureCode.LoadFromReport(report);
                                          this.Condition.LoadFromReport(report);
                                          this.ListingOptions.LoadFromReport(report);
                                          this.LocationContacts.LoadFromReport(report);
                                          this.Pricing.LoadFromReport(report);
                                          ConsoleHelper.WriteLine("SHOW");
                                          // The device list is refreshed before it is counted:
                                          // with zero devices the VIN detector is turned off, with
                                          // one or more it is turned on.
                                          DevicesManager.RefreshDevices();
                                          this.MainInformation.VinDetectorEnability = DevicesManager.Instance.Devices.Length > 0;
                                          this.Show();
                                          this.Activate();
                                          // Called after Show and Activate, once
                                          // VinDetectorEnability has been updated.
                                          this.MainInformation.SetVinButtonEnability();
                                      }
                                      catch (Exception ex)
                                      {
                                          LogsController.Write(this.GetType(), ex);
                                          ServiceDialogsController.Message(LocalizationController.Translate(LocalizedContentConfig.Title_Error),
                                                                           LocalizationController.Translate(LocalizedContentConfig.Message_ReportLoadingFailed));
                                          ContentController.ReportsController.Collapse();
                                      }
                                  };

            // Dispatcher.Invoke is synchronous, so isLoaded becomes true only after the whole UI
            // action has run or failed.
            this.Dispatcher.Invoke(uiAction);
            this.isLoaded = true;

            // The unlock is marshalled onto the inventory window's own dispatcher and also waits
            // for completion before SetReport returns.
            WindowsController.InventoryWindow.Dispatcher.Invoke(
                new Action(
                    () =>
                        {
                            ConsoleHelper.WriteLine("UNLOCK");
                            ContentController.InventoryController.Unlock();
                        }));
        }

        /// <summary>
        /// Each SetMainInfo overload and SetEdmundsInfo only passes its data to the shared binder,
        /// which updates the bound fields.
        /// </summary>
        public void SetMainInfo(Dictionary<string, object> array)
        {
            ContentController.ReportsController.Binder.SetVinDecodedInfo(array);
        }

        public void SetMainInfo(VinDecodeResultRestObject vindecode)
        {
            ContentController.ReportsController.Binder.SetVinDecodedInfo(vindecode);
        }

        public void SetEdmundsInfo(long interior, long exterior)
        {
            ContentController.ReportsController.Binder.SetEdmundsDecodedInfo(interior, exterior);
        }

        #endregion

        #region strings

        /// <summary>
        /// Sets the window title, tab headers and separator titles from the localization table,
        /// then asks every logical child that implements ILocalizeable to translate its own
        /// strings.
        /// </summary>
        public void PrepareStrings()
        {
            #region headers
            this.MainInfoTabItem.Header =
                LocalizationController.Translate(LocalizedContentConfig.MainInformationTab);
            this.ListingOptionsAndPricingTabItem.Header =
                LocalizationController.Translate(LocalizedContentConfig.ListingOptionsPricingTab);
            this.OptionsAndEquipmentTabItem.Header =
                LocalizationController.Translate(LocalizedContentConfig.OptionsAndEquipmentTab);
            this.AdditionalCommentsAndLocationTabItem.Header =
                LocalizationController.Translate(
                    LocalizedContentConfig.AdditionalCommentsAndLocationTab);
            this.VehicleConditionTabItem.Header =
                LocalizationController.Translate(LocalizedContentConfig.VehicleConditionTab);
            this.ImagesTabItem.Header =
                LocalizationController.Translate(LocalizedContentConfig.ImagesTab);
            this.DisclosureCodeTabItem.Header =
                LocalizationController.Translate(LocalizedContentConfig.DisclosureCodeTab);
            this.separator_disclosureCode.TargetTitle =
                LocalizationController.Translate(LocalizedContentConfig.DisclosureCodeSeparator);
            this.Title =
                LocalizationController.Translate(LocalizedContentConfig.ReportEditorTitle);
            this.separator_basicInformationSpecs.TargetTitle =
                LocalizationController.Translate(LocalizedContentConfig.MainInfoSeparator);
            this.separator_locationContacts.TargetTitle =
                LocalizationController.Translate(LocalizedContentConfig.LocationAndContactsSeparator);
            this.separator_options.TargetTitle =
                LocalizationController.Translate(LocalizedContentConfig.VehicleOptionsSeparator);
            this.separator_description.TargetTitle =
                LocalizationController.Translate(LocalizedContentConfig.DescriptionSeparator);
            this.separator_vehicleCondition.TargetTitle =
                LocalizationController.Translate(LocalizedContentConfig.VehicleConditionSeparator);
            this.separator_additionalComments.TargetTitle =
                LocalizationController.Translate(LocalizedContentConfig.AdditionalCommentsSeparator);
            this.separator_listingOptions.TargetTitle =
                LocalizationController.Translate(LocalizedContentConfig.ListingOptionsSeparator);
            this.separator_Pricing.TargetTitle =
                LocalizationController.Translate(LocalizedContentConfig.PricingSeparator);
            #endregion
            var children = ChildsHelper.GetLogicalChildCollection<ILocalizeable>(this);
            children.ForEach(x => x.LocalizeStrings());
        }
        #endregion

        #region visual behavior

        /// <summary>
        /// The validator panel is collapsed and its height set to zero whether or not the close
        /// goes ahead.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            this.ValidatorStackPanel.Visibility = Visibility.Collapsed;
            this.ValidatorStackPanel.MaxHeight = 0;
            if (!ContentController.ReportsController.Finished)
            {
                // The close is cancelled unless the reports controller reports the editor as
                // finished, yet the template window is still closed and the save-and-close call
                // still runs below.
                e.Cancel = true;
            }
            if (ServiceController.CreateTemplateWindow != null)
            {
                ServiceController.CreateTemplateWindow.Close();
            }
            UiController.CloseEditorWithSaving();
        }

        /// <summary>
        /// Lock and Unlock toggle only the tab control, so controls outside MainTabControl stay
        /// usable.
        /// </summary>
        public void Lock()
        {
            this.SetEnable(false);
        }

        public void Unlock()
        {
            this.SetEnable(true);
        }

        public void SetEnable(bool enable)
        {
            this.MainTabControl.IsEnabled = enable;
        }

        private void UC_Buttons_Loaded(object sender, RoutedEventArgs e)
        {

        }

        #endregion
    }
}
