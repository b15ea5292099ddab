/*
 * Shows a report's prior-paint and other condition entries in two list views, and opens the
 * condition editor window to add to either section. LoadFromReport filters the report's condition
 * templates by section name into two observable collections and binds them to the lists. Each
 * button reads its catalogues inside one service transaction. It then packs the results, the
 * section name and this control into a dictionary, sets the condition editor strategy and calls
 * Show. Selecting a list row clears the selection at once.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Code.Models;
using VcrApp.Entities.ReportEntities;
using VcrApp.Entities.ServiceEntities;
using VcrApp.Code.Helpers;
using VcrApp.UC.Primitives;
using VcrLocalization.Localization;

namespace VcrApp.UC.ReportEditor.Condition
{
    /// <summary>
    /// Interaction logic for PaintOther.xaml
    /// </summary>
    public partial class PaintOther : ILoadable<ConditionTemplate>, ILocalizeable
    {
        /// <summary>
        /// Rows for the prior_paint section. LoadFromReport replaces this collection rather than
        /// clearing it, so an outside reference to an earlier instance stops tracking the list box.
        /// </summary>
        public ObservableCollection<ConditionTemplate> paintList = new ObservableCollection<ConditionTemplate>();

        /// <summary>
        /// Rows for the other section, replaced on each LoadFromReport in the same way.
        /// </summary>
        public ObservableCollection<ConditionTemplate> otherList = new ObservableCollection<ConditionTemplate>();

        public PaintOther()
        {
            InitializeComponent();
            LocalizeStrings();
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {

            // Every catalogue read shares this transaction's context, which is disposed when the
            // using block ends, after Show has been called.
            using (var transaction = new TransactionObject<Entities.ServiceEntities.ServiceContext>(Entities.ServiceEntities.ServiceContext.Open()))
            {
                var descriptions =
                    ServiceController.ServiceModel.GetItemsFromCatalogueAsPartOfTransaction(transaction.Context, "prior_paint_description");

                var conditions =
                    ServiceController.ServiceModel.GetItemsFromCatalogueAsPartOfTransaction(transaction.Context, "prior_paint_condition");

                // Captions are ordered with the alphanumeric comparer. OrderBy is deferred, so the
                // sort runs only when the receiver enumerates the sequence.
                var descriptionItems =
                    descriptions.Select(x => x.item_caption).OrderBy(x => x, VcrUtilsLib.Comparers.AlphanumComparator.Instance);

                var conditionItems =
                    conditions.Select(x => x.item_caption).OrderBy(x => x, VcrUtilsLib.Comparers.AlphanumComparator.Instance);

                // Prior paint reads no severity catalogue and offers only this single fixed
                // choice.
                var severityItems = new[] {"NOT SPECIFIED"};


                // Section names the group the edited entry belongs to and matches the name
                // LoadFromReport filters on. Sender passes this control along with the sources.
                var transferingObjects = new Dictionary<string, object>
                    {
                        { "Section", "prior_paint" },
                        { "DescriptionSource", descriptionItems },
                        { "ConditionSource", conditionItems },
                        { "SeveritySource", severityItems },
                        { "Sender", this }
                    };

                // The strategy is set right before Show, so the window opens as a condition editor
                // whatever strategy was set last.
                VcrApp.Code.Controllers.UiController.EditorsWindowsController.SetStrategy(VcrApp.Code.Controllers.EditorsWindowsController.GetConditionEditorWindowStrategy());
                
                VcrApp.Code.Controllers.UiController.EditorsWindowsController.Show(transferingObjects);
            }
        }

        private void Button_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            using (var transaction = new TransactionObject<Entities.ServiceEntities.ServiceContext>(Entities.ServiceEntities.ServiceContext.Open()))
            {
                // Unlike the prior-paint handler, condition captions keep catalogue order here.
                // Descriptions are sorted alphanumerically and severities go through
                // SeveritySortingHelper.
                var conditions =
                    ServiceController.ServiceModel.GetItemsFromCatalogueAsPartOfTransaction(transaction.Context, "condition_condition").Select(x => x.item_caption);

                var descriptions =
                    ServiceController.ServiceModel.GetItemsFromCatalogueAsPartOfTransaction(transaction.Context, "overall_condition_other_description").Select(x => x.item_caption)
                    .OrderBy(x => x, VcrUtilsLib.Comparers.AlphanumComparator.Instance);

                var severityItems = SeveritySortingHelper.Sort(ServiceController.ServiceModel.GetItemsFromCatalogueAsPartOfTransaction(transaction.Context, "condition_severity").Select(x => x.item_caption));

                var transferingObjects = new Dictionary<string, object>
                    {
                        { "Section", "other" },
                        { "DescriptionSource", descriptions },
                        { "ConditionSource", conditions },
                        { "SeveritySource", severityItems },
                        { "Sender", this }
                    };

                VcrApp.Code.Controllers.UiController.EditorsWindowsController.SetStrategy(VcrApp.Code.Controllers.EditorsWindowsController.GetConditionEditorWindowStrategy());

                VcrApp.Code.Controllers.UiController.EditorsWindowsController.Show(transferingObjects);
            }
        }

        /// <summary>
        /// Keeps only templates that FindSection returns for prior_paint or other, and builds fresh
        /// collections from them.
        /// </summary>
        public void LoadFromReport(List<ConditionTemplate> reporTemplatest)
        {
            paintList = new ObservableCollection<ConditionTemplate>(ConditionTemplatesSearchHelper.FindSection(reporTemplatest, "prior_paint"));
            otherList = new ObservableCollection<ConditionTemplate>(ConditionTemplatesSearchHelper.FindSection(reporTemplatest, "other"));

            // ItemsSource must be reassigned because the fields now point to new collections the
            // lists have not seen.
            PaintListBox.ItemsSource = paintList;
            OtherListBox.ItemsSource = otherList;
        }

        public void LocalizeStrings()
        {
            OtherLabel.Text = LocalizationController.Translate(LocalizedContentConfig.ConditionOtherLabel);
            PriorPaintLabel.Text = LocalizationController.Translate(LocalizedContentConfig.ConditionPriorPaintLabel);
        }

        private void SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Both list views can use this handler. The cast assumes the sender is a ListView.
            var control = sender as System.Windows.Controls.ListView;

            if (control.SelectedItem != null)
            {
                // Setting null raises this event again with no selected item, and the null check
                // stops that from looping, so rows never stay highlighted.
                control.SelectedItem = null;
            }
        }
    }
}
