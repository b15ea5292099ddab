/*
 * Dialog for editing one tire of the current report's vehicle condition. The name constructor
 * finds the report's tire whose description matches, and Open starts a background load of five
 * catalogue lists before showing the window modally. The lists are read once in a single
 * ServiceContext transaction and cached in a static buffer shared by every instance. They are then
 * bound to the combo boxes on the UI thread and preselected from the found tire, and only after
 * that are the OK, Apply to all and Reset buttons enabled.
 */
namespace VcrApp.Windows
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using Code.Containers;
    using Code.Controllers;
    using Code.Controllers.ServiceControllers;
    using Code.Helpers;
    using Code.Models;
    using Entities.ServiceEntities;
    using VcrLocalization.Localization;
    using VcrUtilsLib.Helpers.Optimization;

    /// <summary>
    /// Interaction logic for TiresEditorWindow.xaml
    /// </summary>
    public partial class TiresEditorWindow
    {
        /// <summary>
        /// Raw name given to the name constructor; the reset path passes it to both TiresHelper
        /// calls.
        /// </summary>
        public string DescriptionCode;

        private static AutoResetEvent IsLoaded = new AutoResetEvent(false);
        /// <summary>
        /// Catalogue lists shared by all instances; the shown code only ever assigns it, so once
        /// set, later windows reuse it instead of querying again.
        /// </summary>
        private static TiresDataSourcesContainer _buffer;
        /// <summary>
        /// Report tire matching the given name; when it is null, the combo boxes are bound but
        /// nothing is preselected.
        /// </summary>
        private Entities.ReportEntities.Tire currentTire;

        public TiresEditorWindow()
        {
            InitializeComponent();
            // The action buttons stay disabled until the lists are bound, because Reset reads the
            // static buffer, which is still null before the first load completes.
            OkButton.IsEnabled = false;
            ApplyToAllButton.IsEnabled = false;
            ResetButton.IsEnabled = false;
            Owner = WindowsController.ReportEditor;

            PrepareStrings();
        }

        private void PrepareStrings()
        {
            Title = LocalizationController.Translate(LocalizedContentConfig.TiresEditorTitle);

            TreadLabel.Content = LocalizationController.Translate(LocalizedContentConfig.TiresEditorTreadLabel);
            ManufacturerLabel.Content = LocalizationController.Translate(LocalizedContentConfig.TiresEditorManufacturerLabel);
            StatusLabel.Content = LocalizationController.Translate(LocalizedContentConfig.TiresEditorStatusLabel);
            RimSIzeTextBlock.Content = LocalizationController.Translate(LocalizedContentConfig.TiresEditorRimsizeLabel);
            TiretemplateTextBlock.Content = LocalizationController.Translate(LocalizedContentConfig.TiresEditorTiretemplateLabel);

            ApplyToAllButton.Content = LocalizationController.Translate(LocalizedContentConfig.TiresEditorApplyToAllButton);
            ResetButton.Content = LocalizationController.Translate(LocalizedContentConfig.TiresEditorResetButton);

            OkButton.Content = LocalizationController.Translate(LocalizedContentConfig.OkString);
            CancelButton.Content = LocalizationController.Translate(LocalizedContentConfig.CancelString);
        }
        public TiresEditorWindow(string descriptionName)
            : this()
        {
            DescriptionCode = descriptionName;

            // Title becomes the upper-cased name plus a suffix; for example, "fl" gives "FL Tire".
            Description = descriptionName.ToUpper() + " Tire";
            // Finds the first tire whose Description matches the name through the compiled
            // AreEqualInLowCase predicate; if nothing matches, this yields null.
            currentTire =
                ContentController.ReportsController.CurrentReport.VehicleCondition.Tires.FirstOrDefault(
                    StringsHelper.AreEqualInLowCasePredicate<Entities.ReportEntities.Tire>(x => x.Description, descriptionName).Compile());
        }

        public string Description
        {
            get
            {
                return Title;
            }
            set
            {
                Title = value;
            }
        }

        private static TiresDataSourcesContainer loadingOperation()
        {
            // Returns the cached buffer when present; otherwise it opens one transaction and reads
            // all five catalogues inside it.
            return _buffer ?? ServiceController.ServiceModel.FuncWithServiceContext(context =>
            {
                using (var transaction = new TransactionObject<ServiceContext>(ServiceContext.Open()))
                {
                    var manufacturer = new ObservableCollection<string>(getEnumerable(transaction, "tire_manufacturer"));
                    // Each placeholder is inserted after sorting, so it always sits at index 0.
                    // Manufacturers and templates get "NOT SPECIFIED", rims and treads get "n/a",
                    // and statuses get none.
                    manufacturer.Insert(0, "NOT SPECIFIED");
                    var templates = new ObservableCollection<string>(getEnumerable(transaction, "tire_sizes_common"));
                    templates.Insert(0, "NOT SPECIFIED");
                    var rims = new ObservableCollection<string>(getEnumerable(transaction, "tire_size_inches"));
                    rims.Insert(0, "n/a");
                    var treads = new ObservableCollection<string>(getEnumerable(transaction, "tread_wear_inches"));
                    treads.Insert(0, "n/a");
                    var container = new TiresDataSourcesContainer
                    {
                        TireManufacturers = manufacturer,
                        TireRimSizes = rims,
                        TireStatuses =
                            new ObservableCollection<string>(getEnumerable(transaction, "tread_wear_status")),
                        TireTreads = treads,
                        TireTemplates = templates
                    };
                    return container;
                }
            });

        }

        /// <summary>
        /// Reads one named catalogue through the caller's transaction context and sorts the item
        /// captions with AlphanumComparator. The ordering is deferred and runs when the
        /// ObservableCollection constructor copies it, which is still inside the using block.
        /// </summary>
        private static IEnumerable<string> getEnumerable(Code.Models.TransactionObject<Entities.ServiceEntities.ServiceContext> transaction, string name)
        {
            return ServiceController.ServiceModel.GetItemsFromCatalogueAsPartOfTransaction(transaction.Context,
                name).Select(x => x.item_caption).OrderBy(x => x, VcrUtilsLib.Comparers.AlphanumComparator.Instance);
        }

        /// <summary>
        /// Completion callback for the background load: stores the container in the static buffer,
        /// then binds and preselects on the window's thread.
        /// </summary>
        private bool loaded(TiresDataSourcesContainer container)
        {
            _buffer = container;
            // SetValues is started on a Task, so binding is marshalled with Dispatcher.Invoke,
            // which runs the block synchronously on the thread that owns the combo boxes.
            Dispatcher.Invoke(new Action(() =>
            {
                TreadComboBox.ItemsSource = _buffer.TireTreads;
                RimSizeComboBox.ItemsSource = _buffer.TireRimSizes;
                ManufacturerComboBox.ItemsSource = _buffer.TireManufacturers;
                StatusComboBox.ItemsSource = _buffer.TireStatuses;
                TireTemplateComboBox.ItemsSource = _buffer.TireTemplates;

                if (currentTire != null)
                {
                    // Manufacturer, status and template are matched with AreEqualInLowCase; if no
                    // item matches, the selection is left null.
                    ManufacturerComboBox.SelectedItem =
                        _buffer.TireManufacturers.FirstOrDefault(x => x.AreEqualInLowCase(currentTire.Manufacturer));
                    // Rim size uses a prefix match, so a stored "16" selects the first item, in
                    // sorted order, that starts with "16".
                    RimSizeComboBox.SelectedItem =
                        _buffer.TireRimSizes.FirstOrDefault(x => x.StartsWith(currentTire.RimSize));
                    StatusComboBox.SelectedItem =
                        _buffer.TireStatuses.FirstOrDefault(x => x.AreEqualInLowCase(currentTire.Status));
                    TireTemplateComboBox.SelectedItem =
                        _buffer.TireTemplates.FirstOrDefault(x => x.AreEqualInLowCase(currentTire.Template));
                    // Tread is compared with AreEqualInNumbers rather than as plain text.
                    TreadComboBox.SelectedItem =
                        _buffer.TireTreads.FirstOrDefault(x => x.AreEqualInNumbers(currentTire.Tread));
                }
            }));
            // The buttons are enabled in a second dispatcher call, after the lists and selections
            // are in place, so no action runs against an unbound buffer.
            Dispatcher.Invoke(new Action(() =>
            {

                OkButton.IsEnabled = true;
                ApplyToAllButton.IsEnabled = true;
                ResetButton.IsEnabled = true;

            }));
            return true;
        }

        private void SetValues()
        {
            // Hands loadingOperation to AsyncHelper, with loaded as its completion callback.
            AsyncHelper.InvokeAsync(loadingOperation, loaded);
        }


        /// <summary>
        /// Reset path: it applies defaults from the buffer and copies the resulting template and
        /// rim size through SetSameFormulaAndRimSize. It then marks the report dirty, so the reset
        /// counts as an unsaved change, before releasing the condition panel and closing.
        /// </summary>
        private void fadeToDefaults()
        {
            var t = TiresHelper.SetDefaultValues(DescriptionCode, _buffer);
            TiresHelper.SetSameFormulaAndRimSize(DescriptionCode, t.Template, t.RimSize);
            ContentController.ReportsController.SetDirty();
            WindowsController.ReportEditor.Condition.ConditionInformationPanel.Release();
            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Cancel is routed through the editors-window controller rather than closing this
            // window directly.
            UiController.EditorsWindowsController.Close();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Changes are submitted through the controller before this window closes.
            UiController.EditorsWindowsController.SubmitChanges();
            Close();
        }

        private void ApplyToAllButton_Click(object sender, RoutedEventArgs e)
        {
            // Applies through the controller and leaves this window open.
            UiController.EditorsWindowsController.Apply();
        }

        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            fadeToDefaults();
        }

        public void Open(bool full)
        {
            // When full is false, Apply to all is Hidden and keeps its layout space, while the
            // template and rim-size controls are Collapsed and give theirs up.
            ApplyToAllButton.Visibility = full ? Visibility.Visible : Visibility.Hidden;
            TireTemplateComboBox.Visibility = full ? Visibility.Visible : Visibility.Collapsed;
            RimSizeComboBox.Visibility = full ? Visibility.Visible : Visibility.Collapsed;
            RimSIzeTextBlock.Visibility = full ? Visibility.Visible : Visibility.Collapsed;
            TiretemplateTextBlock.Visibility = full ? Visibility.Visible : Visibility.Collapsed;

            // Loading must start before ShowDialog, because ShowDialog blocks until the window
            // closes. The dialog therefore opens with disabled buttons and fills in when loaded
            // runs.
            System.Threading.Tasks.Task.Factory.StartNew(SetValues);
            ShowDialog();
        }
    }
}
