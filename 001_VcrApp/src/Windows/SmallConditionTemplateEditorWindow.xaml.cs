/*
 * Editor dialog for one condition template of the current report, covering a condition, a severity
 * and a new description within a section. The section constructor starts loading the choice lists
 * through AsyncHelper. loadingOperation fetches them from the service catalogue into a static
 * per-section cache, and loaded fills the combo boxes on the UI thread before enabling OK. Public
 * getters expose the chosen values. OK and Clear call
 * UiController.EditorsWindowsController.SubmitChanges before closing, and every close releases the
 * report editor's condition information panel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using VcrApp.Code.Configs;
using VcrApp.Code.Containers;
using VcrApp.Code.Controllers;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Entities.ReportEntities;
using VcrApp.Entities.ServiceEntities;
using VcrApp.Code.Helpers;
using VcrLocalization.Localization;
using VcrUtilsLib.Comparers;
using VcrUtilsLib.Helpers.Optimization;

namespace VcrApp.Windows
{
    /// <summary>
    ///     Interaction logic for SmallConditionTemplateEditorWindow.xaml
    /// </summary>
    public partial class SmallConditionTemplateEditorWindow : IConditionTemplateEditorWindow
    {
        #region Constructors and Destructors

        public SmallConditionTemplateEditorWindow()
        {
            InitializeComponent();
            // OK stays disabled until loaded has filled the choice lists, so the dialog cannot be
            // confirmed while the combo boxes are still empty.
            OkButton.IsEnabled = false;
            _descriptionName = String.Empty;
            // A blank template is the default; the four-argument constructor replaces it with the
            // report's matching template when one is found.
            currentTemplate = new ConditionTemplate();
            Owner = WindowsController.ReportEditor;
            PrepareStrings();
            descriptionNewTextBox.WindowOwner = this;
        }

        private void PrepareStrings()
        {
            Title = LocalizationController.Translate(LocalizedContentConfig.DescriptionEditorTitle);
            OkButton.Content = LocalizationController.Translate(LocalizedContentConfig.OkString);
            CancelButton.Content = LocalizationController.Translate(LocalizedContentConfig.CancelString);
            ConditionLabel.Content = LocalizationController.Translate(LocalizedContentConfig.DescriptionEditorConditionLabel);
            DescriptionLabel.Content = LocalizationController.Translate(LocalizedContentConfig.DescriptionEditorDescriptionLabel);
            DescriptionNewLabel.Content = LocalizationController.Translate(LocalizedContentConfig.DescriptionEditorDescriptionNewLabel);
            SeverityCommentLabel.Content = LocalizationController.Translate(LocalizedContentConfig.DescriptionSeverityCommentLabel);
        }

        /// <summary>
        /// Section is set before load because loadingOperation keys both its cache and its
        /// catalogue names on Section.
        /// </summary>
        public SmallConditionTemplateEditorWindow(string section)
            : this()
        {
            Section = section;
            load();
        }


        public string Section
        {
            get { return _section; }
            set
            {
                _section = value;
                // The title is rebuilt on each set; before SetDescription runs the tag is empty,
                // so the title is just the section alias followed by ": ".
                Title = SectionsNamesConfig.GetFriendlyAlias(value) + ": " + _descriptionTag;
            }
        }

        public object Sender { get; set; }
        #endregion

        #region Methods
        public string GetCondition()
        {
            return conditionCombobox.Text;
        }

        public string GetDescriptionNew()
        {
            return descriptionNewTextBox.Text;
        }

        public string GetSeverity()
        {
            return severityCombobox.Text;
        }

        public string GetDescription()
        {
            return _descriptionName;
        }

        /// <summary>
        /// The description combo box holds exactly one item, the tag, selected at index 0, while
        /// the name is kept separately for GetDescription.
        /// </summary>
        public void SetDescription(string descriptionName, string descriptionTag)
        {
            _descriptionName = descriptionName;
            _descriptionTag = descriptionTag;
            descriptionCombobox.Items.Clear();
            descriptionCombobox.Items.Add(_descriptionTag);
            descriptionCombobox.SelectedIndex = 0;
            Title = SectionsNamesConfig.GetFriendlyAlias(Section) + ": " + _descriptionTag;
        }

        private string _descriptionTag = "";

        public SmallConditionTemplateEditorWindow(string descriptionName, string descriptionTag, string section,
          object sender) : this(section)
        {
            Sender = sender;
            SetDescription(descriptionName, descriptionTag);
            var condition = ContentController.ReportsController.CurrentReport.VehicleCondition;
            // The template is looked up by section and description name among the current report's
            // templates; a null result falls back to a fresh template.
            currentTemplate = ConditionTemplatesSearchHelper.FindTemplate(condition.ConditionTemplates, section, descriptionName);
            if (currentTemplate == null)
            {
                currentTemplate = new ConditionTemplate();
            }
        }

        private void load()
        {
            // loadingOperation produces the sources and AsyncHelper hands them to loaded.
            AsyncHelper.InvokeAsync<ConditionEditorSourcesContainer, object>(loadingOperation, loaded);
        }

        private object loaded(ConditionEditorSourcesContainer sources)
        {
            var buffer = sources;

            // The combo boxes and text box are updated through the window's Dispatcher, since this
            // method is called back by AsyncHelper rather than by the window itself.
            Dispatcher.Invoke(
              new Action(() =>
              {
                  conditionCombobox.ItemsSource = buffer.ConditionPrimitives;
                  severityCombobox.ItemsSource = buffer.SeverityPrimitives;
                  if (!string.IsNullOrEmpty(currentTemplate.Severity))
                  {
                      severityCombobox.SelectedItem = currentTemplate.Severity;
                  }
                  else
                  {
                      // With no stored severity the box shows the "NOT SPECIFIED" sentinel that
                      // getList puts at the head of every list.
                      severityCombobox.Text = "NOT SPECIFIED";
                  }

                  if (!String.IsNullOrEmpty(currentTemplate.Condition))
                  {
                      // The stored condition is matched through StringsHelper's friendly-string
                      // and lower-case comparison, not exact text; with no match FirstOrDefault
                      // yields null and nothing is selected.
                      conditionCombobox.SelectedItem =
                          buffer.ConditionPrimitives.FirstOrDefault(
                            x => StringsHelper.AreEqualInLowCase(StringsHelper.GetFriendlyString(x), StringsHelper.GetFriendlyString(currentTemplate.Condition)));
                  }
                  else
                  {
                      conditionCombobox.Text = "NOT SPECIFIED";
                  }

                  if (!String.IsNullOrEmpty(currentTemplate.DescriptionNew))
                  {
                      descriptionNewTextBox.Text = currentTemplate.DescriptionNew;
                  }
              }));
            Dispatcher.Invoke(
              new Action(() =>
              {
                  // OK is enabled only after the lists and the stored values are in place.
                  OkButton.IsEnabled = true;
              }));
            return true;
        }

        private static List<string> getList(ServiceContext context, string name)
        {
            // The sentinel is added before the sorted captions, so it stays first whatever order
            // AlphanumComparator gives.
            var resultBuffer = new List<string>() { "NOT SPECIFIED" };
            resultBuffer.AddRange(ServiceController.ServiceModel.GetItemsFromCatalogueAsPartOfTransaction(context, name).Select(x => x.item_caption).OrderBy(x => x, AlphanumComparator.Instance));
            return resultBuffer;
        }

        /// <summary>
        /// Static cache shared by all instances, keyed by the Section string with the default
        /// comparer; nothing in this class removes entries, so each section's lists are fetched
        /// once per process.
        /// </summary>
        private static Dictionary<string, ConditionEditorSourcesContainer> _buffer = new Dictionary<string, ConditionEditorSourcesContainer>();

        private ConditionEditorSourcesContainer loadingOperation()
        {
            // The service context is opened only on a cache miss; a null Section makes ContainsKey
            // throw.
            if (!_buffer.ContainsKey(Section))
                using (var context = ServiceContext.Open())
                {
                    // For prior_paint only the condition list comes from the catalogue, and
                    // severity offers just the sentinel.
                    if (StringsHelper.AreEqualInLowCase(Section, "prior_paint"))
                    {
                        _buffer.Add(Section,
                            new ConditionEditorSourcesContainer
                            {
                                ConditionPrimitives = getList(context, "prior_paint_condition"),
                                SeverityPrimitives = new List<string>() { "NOT SPECIFIED" }
                            });
                    }
                    else
                    {
                        // For example "mechanics" or "other" read condition_condition and
                        // condition_severity, while a section "roof" reads
                        // overall_condition_roof_condition and overall_condition_roof_severity.
                        var conditionSource = StringsHelper.AreEqualInLowCase(Section, "mechanics") || StringsHelper.AreEqualInLowCase(Section, "other")
                                         ? "condition_condition"
                                         : "overall_condition_" + Section + "_condition";
                        var severitySource = StringsHelper.AreEqualInLowCase(Section, "mechanics") || StringsHelper.AreEqualInLowCase(Section, "other")
                                         ? "condition_severity"
                                         : "overall_condition_" + Section + "_severity";
                        _buffer.Add(Section,
                            new ConditionEditorSourcesContainer
                            {
                                ConditionPrimitives = getList(context, conditionSource),
                                SeverityPrimitives = getList(context, severitySource)
                            });
                    }
                }
            return _buffer[Section];
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The name is taken from the combo box text, which SetDescription filled with the tag,
            // so after OK GetDescription returns that text.
            _descriptionName = descriptionCombobox.Text;

            // Changes are submitted before Close, while the controls still hold the chosen values.
            UiController.EditorsWindowsController.SubmitChanges();

            Close();
        }

        private string severityBuffer;
        private string conditionBuffer;

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // The ?? keeps the template's current value wherever a buffer is null.
            currentTemplate.Severity = severityBuffer ?? currentTemplate.Severity;
            currentTemplate.Condition = conditionBuffer ?? currentTemplate.Condition;
            Close();
        }


        private void SmallConditionTemplateEditorWindow_OnClosing(object sender, CancelEventArgs e)
        {
            // Runs on every close, whether from OK, Cancel, Clear or the interface Close.
            WindowsController.ReportEditor.Condition.ConditionInformationPanel.Release();
        }

        /// <summary>
        /// Explicit interface implementation that forwards to Window.Close, so callers holding only
        /// the interface can close the dialog.
        /// </summary>
        void IConditionTemplateEditorWindow.Close()
        {
            Close();
        }

        #endregion

        #region Fields and Properties

        private string _descriptionName;
        private string _section;

        #endregion

        private ConditionTemplate currentTemplate;

        private void ClearButton_Click(object sender, RoutedEventArgs e)
        {
            if (currentTemplate != null)
            {
                // Resets the controls to the sentinel and an empty description, then submits and
                // closes the same way OK does.
                severityCombobox.Text = "NOT SPECIFIED";
                conditionCombobox.Text = "NOT SPECIFIED";
                descriptionNewTextBox.Text = string.Empty;
                UiController.EditorsWindowsController.SubmitChanges();
                Close();
            }
        }
    }
}
