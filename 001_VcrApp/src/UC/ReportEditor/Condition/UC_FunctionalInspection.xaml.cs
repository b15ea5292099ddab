/*
 * Holds the editable rows of a report's functional inspections in an ObservableCollection that the
 * data grid binds to through DataContext. SaveToReport renumbers Order by row position and
 * replaces the report's list. LoadFromReport restores the rows sorted by Order and always leaves
 * at least one row. Inserts and removals mark the report dirty, and the button handlers route
 * through FunctionalInspectionHelper.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using VcrApp.Code.Controllers;
using VcrApp.Code.Helpers;
using VcrApp.Entities.ReportEntities;
using VcrApp.UC.Primitives;
using VcrLocalization.Localization;

namespace VcrApp.UC.ReportEditor.Condition
{
    public partial class UC_FunctionalInspection : UserControl, IReportableUserControl, ILocalizeable, IReportItemsContainer<FunctionalInspection>
    {
        public ObservableCollection<FunctionalInspection> ReportItems { get; set; }

        public UC_FunctionalInspection()
        {
            InitializeComponent();
            LocalizeStrings();
            // ReportItems is created once, and LoadFromReport clears and refills it rather than
            // replacing it, so the grid keeps binding to the same instance.
            ReportItems = new ObservableCollection<FunctionalInspection>();
            FunctionalInspectionsDataGrid.DataContext = this;
        }
        public void LocalizeStrings()
        {
            ActionColumn.Header = LocalizationController.Translate(LocalizedContentConfig.ConditionFunctionalInspectionActionHeader);
            CommentsColumn.Header = LocalizationController.Translate(LocalizedContentConfig.ConditionFunctionalInspectionCommentsHeader);
            ComponentColumn.Header = LocalizationController.Translate(LocalizedContentConfig.ConditionFunctionalInspectionComponentHeader);
            StatusColumn.Header = LocalizationController.Translate(LocalizedContentConfig.ConditionFunctionalInspectionStatusHeader);
            PressToAddBlock.Text = LocalizationController.Translate(LocalizedContentConfig.ConditionFunctionalInspectionPressToAdd);
        }

        /// <summary>
        /// Order is rewritten from the row index. For example, three rows get 0, 1 and 2, so a
        /// later LoadFromReport sorted by Order reproduces the grid order.
        /// </summary>
        public void SaveToReport(VehicleInspectionReport report)
        {
            var tempList = new List<FunctionalInspection>();
            for (int i = 0; i < ReportItems.Count; i++)
            {
                FunctionalInspection item = ReportItems[i];
                item.Order = i;
                tempList.Add(item);
            }

            // The report's list is cleared and refilled with the same item objects that the grid
            // holds.
            report.FunctionalInspections.Clear();
            report.FunctionalInspections.AddRange(tempList);
        }

        public void LoadFromReport(VehicleInspectionReport report)
        {
            ReportItems.Clear();
            foreach (var inspection in report.FunctionalInspections.OrderBy(x => x.Order))
            {
                ReportItems.Add(inspection);
            }
            // An empty report gets one new blank row, so the grid always has a row. That row is
            // written back on the next SaveToReport.
            if(ReportItems.Count == 0)
                ReportItems.Add(FunctionalInspection.GetNew());
        }

        /// <summary>
        /// Appends at the end of the list, whatever row is selected.
        /// </summary>
        public void InsertEmptyAfter()
        {
            ReportItems.Add(FunctionalInspection.GetNew());
            ContentController.ReportsController.SetDirty();
        }

        /// <summary>
        /// SelectedIndex is -1 when no row is selected. In that case nothing is removed and the
        /// report is not marked dirty.
        /// </summary>
        public void RemoveRow()
        {
            int tempSelectedIndex = FunctionalInspectionsDataGrid.SelectedIndex;
            if (tempSelectedIndex >= 0)
            {
                ReportItems.RemoveAt(tempSelectedIndex);
                ContentController.ReportsController.SetDirty();
            }
        }

        private void ButtonBase_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            FunctionalInspectionHelper.InsertEmptyAfter();
        }

        private void RemoveButton_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            FunctionalInspectionHelper.Remove();
        }

        private void ImagesButton_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            FunctionalInspectionHelper.SetImageOpen();
        }
    }
}
