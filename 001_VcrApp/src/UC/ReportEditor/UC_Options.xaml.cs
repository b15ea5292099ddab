/*
 * Lets the user tick vehicle options, grouped by GroupName, and keeps a list of the ticked lookups
 * that is saved to and loaded from an inspection report. The options come from the service model
 * in LoadLookUps and are wrapped in a grouped view that every name-based selection pass walks.
 * Checkbox events keep CheckedItems in step with the ticks and mark the current report dirty.
 * Choosing a template in the selection panel sets TemplateText, which ticks the listed options and
 * fills the free-text panel for other options. Clicks and Return on a row toggle its checkbox,
 * which in turn raises the checked and unchecked handlers.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using VcrApp.Code.Containers;
using VcrApp.Code.Controllers;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Entities.ReportEntities;
using VcrApp.Entities.ServiceEntities;
using VcrApp.UC.Panels;
using VcrApp.UC.Primitives;
using VcrLocalization.Localization;
using VcrUtilsLib.Helpers.MVVC;
using VcrUtilsLib.LogsController;
using PRIDALOR.PRIDALOR.Helpers;

#endregion

namespace VcrApp.UC.ReportEditor
{
    /// <summary>
    /// Interaction logic for UC_Options.xaml
    /// </summary>
    public partial class UC_Options : UserControl, IReportableUserControl, ITemplatesSource
    {
        private string _templateText;
        public EventHandler CheckedChanged;
        public ObservableCollection<vcr__main_options> totalList;

        private ICollectionView View { get; set; }
        public ObservableCollection<vcr__templates> TemplatesSource { get; set; }

        public string TemplateText
        {
            get
            {
                return _templateText;
            }
            set
            {
                // Parse errors, a missing "options_other" entry or a key without a numeric suffix
                // all end in the catch, which logs the exception and shows its message as a
                // warning.
                try
                {
                    #region Empty Template Pick Related

                    // The placeholder row added by LoadTemplates has empty template text, so
                    // picking it clears the other options and unticks everything. The stored text
                    // is left unchanged.
                    if (value == "")
                    {
                        OtherOptionsPanel.OtherOptions.Clear();
                        SelectOptions(new string[]{});
                        return;
                    }
                    #endregion

                    _templateText = value;
                    var json = JsonHelper.GetJsonDictionary(_templateText);
                    var otherOptions = json["options_other"];
                    // The free-text options are one string with one entry per line, so "a\nb"
                    // becomes two entries.
                    var otherOptionsArray = otherOptions.ToString().Split('\n');
                    setOtherOptions(otherOptionsArray);
                    // The entry is removed so that only option keys remain for the id loop below.
                    // Only the keys are read, never their values.
                    json.Remove("options_other");

                    int[] optionsIds = new int[json.Count];
                    var count = 0;
                    foreach (var option in json)
                    {
                        // Each key carries an option id after its prefix, so
                        // "se_option_selected_42" yields 42.
                        optionsIds[count] = Convert.ToInt32(option.Key.Replace("se_option_selected_", ""));
                        count++;
                    }
                    var options = ServiceController.ServiceModel.GetOptionsByIds(optionsIds).Select(x => x.Name).ToArray();
                    SelectOptions(options);
                }
                catch (Exception ex)
                {
                    LogsController.Write(type: typeof(UC_Options), ex: ex);
                    ServiceDialogsController.Message(title: LocalizationController.Translate(LocalizedContentConfig.Title_Warning), message: ex.Message);
                }
            }
        }

        private void setOtherOptions(IEnumerable<string> otherOptions)
        {
            OtherOptionsPanel.OtherOptions = new ObservableCollection<string>(otherOptions);
            OtherOptionsPanel.OtherOptionsListBox.ItemsSource = OtherOptionsPanel.OtherOptions;
        }

        public void LoadTemplates()
        {
            ServiceController.ServiceModel.VoidWithServiceContext(context =>
            {
                // Only templates of type "options" are offered here.
                var templates = context.vcr__templates.Where(x => x.template_type == "options").ToList();
                // Index 0 is a prompt entry whose empty template_text sends the TemplateText
                // setter down its clearing branch.
                templates.Insert(0, new vcr__templates() { template_text = "", template_name = LocalizationController.Translate(LocalizedContentConfig.SelectOptionsTemplateMessage) });
                TemplatesSource = new ObservableCollection<vcr__templates>(templates);
            });
            // TemplatesSource must be filled before this call, because the panel is handed this
            // control as its template source.
            TemplateSelectionPanel.Load(this);
        }

        public List<vcr__main_options> CheckedItems = new List<vcr__main_options>();

        public UC_Options()
        {
            InitializeComponent();
            Options.LoadLookUps();
        }

        public void LoadLookUps()
        {
            try
            {
                var mc_options = ServiceController.ServiceModel.GetMainOptions();
                totalList = new ObservableCollection<vcr__main_options>(mc_options);
                GenerateView();
            }
            catch (Exception ex)
            {
                LogsController.Write(type: GetType(), ex: ex);
                // Falls back to an empty list so that View is still built, since
                // SelectOptionsByNames iterates View.
                totalList = new ObservableCollection<vcr__main_options>();
                GenerateView();
            }
        }

        private void GenerateView()
        {
            try
            {
                // The default view of totalList is the object whose group descriptions the list
                // view uses.
                View = CollectionViewSource.GetDefaultView(totalList);
                View.GroupDescriptions.Clear();
                View.GroupDescriptions.Add(new PropertyGroupDescription("GroupName"));
                // Runs the assignment on the UI thread of the control.
                Dispatcher.Invoke(new Action(() =>
                {
                    listView1.ItemsSource = View;
                    listView1.IsSynchronizedWithCurrentItem = true;
                }));
            }
            catch
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    ServiceDialogsController.Message(title: LocalizationController.Translate(LocalizedContentConfig.Title_Error), message: LocalizationController.Translate(LocalizedContentConfig.Message_UnableToGenerateOptionsView));
                }));
            }
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckBox chb = (CheckBox)e.OriginalSource;
                // The checkbox Tag holds the lookup_name, which is used to find the matching
                // option.
                CheckedItems.Add(totalList.FirstOrDefault(x => x.lookup_name == Convert.ToString(chb.Tag)));
                ContentController.ReportsController.SetDirty();
            }
            catch (Exception ex)
            {

                LogsController.Write(type: GetType(), ex: ex);

            }
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Removes the first entry whose name matches the Tag. Remove does nothing if no
                // entry is found.
                var itemToRemove = CheckedItems.FirstOrDefault(x => x.lookup_name == Convert.ToString(((CheckBox)e.OriginalSource).Tag));
                CheckedItems.Remove(itemToRemove);
                ContentController.ReportsController.SetDirty();
            }
            catch (Exception ex)
            {

                LogsController.Write(type: GetType(), ex: ex);

            }
        }

        /// <summary>
        /// Resets only the Selected flags; CheckedItems is left as it is.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < totalList.Count; i++)
            {
                totalList[i].Selected = false;
            }
        }

        public void SelectOptions(string[] options)
        {
            // CheckedItems is replaced with the lookups that the service returns for these names,
            // and then the visible flags are set by name.
            var options2 = ServiceController.ServiceModel.GetMainOptionsByNames(options);
            CheckedItems = options2.ToList();
            SelectOptionsByNames(options);
        }

        public void SelectOtherOptions(string[] otherOptions)
        {
            var sourceList = new List<string>();
            sourceList.AddRange(otherOptions);
            sourceList.AddRange(OtherOptionsPanel.OtherOptions);
            // Distinct keeps the first occurrence, so new entries come first: new ["A","B"] and
            // existing ["B","C"] give ["A","B","C"].
            var distinctList = sourceList.Distinct();
            setOtherOptions(distinctList);
        }

        public void SelectOptions(VehicleOption[] options)
        {
            // Builds the checked lookups straight from the report entries, with each entry's Value
            // as the id, instead of querying the service.
            CheckedItems = options.Select(x => new vcr__main_options() { Selected = true, lookup_name = x.Name, id = x.Value }).ToList();
            SelectOptionsByNames(options.Select(x => x.Name).ToArray());
        }

        /// <summary>
        /// Clears every flag, then sets Selected on each view item whose name matches any given
        /// name. Each name causes one full pass over the view.
        /// </summary>
        public void SelectOptionsByNames(string[] optionsNames)
        {
            Clear();

            for (int i = 0; i < optionsNames.Length; i++)
            {

                foreach (var item in View)
                {
                    var lookup = item as vcr__main_options;
                    if (lookup.lookup_name == optionsNames[i])
                    {
                        lookup.Selected = true;
                    }
                }
            }
            // The refresh runs on the UI thread so the checkboxes show the flags just set.
            Dispatcher.Invoke(new Action(View.Refresh));
        }

        public void SaveToReport(VehicleInspectionReport report)
        {
            // Each checked lookup is turned into a VehicleOption by getOption.
            report.VehicleOptions = CheckedItems.Select(getOption).ToList();
            OtherOptionsPanel.SaveToReport(report);
        }

        public void LoadFromReport(VehicleInspectionReport report)
        {
            SelectOptions(report.VehicleOptions.ToArray());
            OtherOptionsPanel.LoadFromReport(report);
        }

        private VehicleOption getOption(ILookUp optionLookUp)
        {
            VehicleOption vi = new VehicleOption()
            {
                Name = optionLookUp.lookup_name,
                Value = optionLookUp.id,
                ReportId = ContentController.ReportsController.CurrentReport.Id
            };
            return vi;
        }

        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                ChangeCheckedValue(e);
            }
            catch (Exception ex)
            {
                LogsController.Write(type: GetType(), ex: ex);
                ServiceDialogsController.Message(title: LocalizationController.Translate(LocalizedContentConfig.Title_Warning), message: ex.Message);
            }
        }

        private void ListView1_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Scrolls the enclosing ScrollViewer by the wheel delta. A delta of 120 at offset 300
            // moves the view to 180, which scrolls up.
            ScrollViewer sv = ChildsHelper.FindVisualParent<ScrollViewer>(this);
            int i = e.Delta;
            var newValue = sv.VerticalOffset - i;
            sv.ScrollToVerticalOffset(newValue);
        }

        private void ListView1_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clears any selection so rows never stay highlighted. The null check stops the reset
            // from looping when the event is raised again.
            if (listView1.SelectedItem != null)
                listView1.SelectedItem = null;
        }

        private void UIElement_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ChangeCheckedValue(e);
            }
        }

        private CheckBox getCheckBox(object o)
        {
            // Returns the first logical CheckBox under the source's logical parent, or null if the
            // source is not a FrameworkElement or no checkbox is found.
            if (!(o is FrameworkElement)) return null;
            var parent = ((FrameworkElement)o).Parent;
            var childs = ChildsHelper.GetLogicalChildCollection<CheckBox>(parent);
            var checkbox = childs.FirstOrDefault();
            return checkbox;
        }

        private void ChangeCheckedValue(RoutedEventArgs e)
        {
            var checkbox = getCheckBox(e.Source);
            if (checkbox != null)
            {
                // IsChecked is a nullable bool, so a null state stays null when negated. Toggling
                // it raises the checked and unchecked handlers, which update CheckedItems.
                checkbox.IsChecked = !checkbox.IsChecked;
                // Marks the event handled so the click or key press is not routed any further.
                e.Handled = true;
            }
        }
    }
}
