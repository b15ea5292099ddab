/*
 * Edits a report's keys as rows of a data grid bound to ReportItems. LoadFromReport copies the
 * report's keys in Order sequence and leaves at least one blank row. SaveToReport renumbers the
 * rows and replaces the report's list with them. Adding and removing rows marks the current report
 * dirty, and the grid's buttons hand their work to ReportKeysHelper.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using VcrApp.Code.Controllers;
using VcrApp.Code.Helpers;
using VcrApp.Entities.ReportEntities;
using VcrApp.UC.Primitives;
using VcrLocalization.Localization;

namespace VcrApp.UC.ReportEditor
{
    /// <summary>
    /// Interaction logic for UC_ReportKeys.xaml
    /// </summary>
    public partial class UC_ReportKeys : UserControl, IReportableUserControl, ILocalizeable, IReportItemsContainer<ReportKey>
    {
        #region properties

        #region ReportItems
        public ObservableCollection<ReportKey> ReportItems { get; set; }

        #endregion

        #endregion

        #region constructors

        public UC_ReportKeys()
        {
            InitializeComponent();
            LocalizeStrings();
            ReportItems = new ObservableCollection<ReportKey>();
            // The grid binds against this control, so its bindings read ReportItems, which is
            // created just above.
            ReportKeysDataGrid.DataContext = this;
        }


        #endregion

        #region implementation of IReportableUserControl

        public void LocalizeStrings()
        {
            ActionColumn.Header = LocalizationController.Translate(LocalizedContentConfig.ConditionReportKeysActionHeader);
            CommentsColumn.Header = LocalizationController.Translate(LocalizedContentConfig.ConditionReportKeysCommentsHeader);
            QuantityColumn.Header = LocalizationController.Translate(LocalizedContentConfig.ConditionReportKeysQuantityHeader);
            TypeColumn.Header = LocalizationController.Translate(LocalizedContentConfig.ConditionReportKeysTypeHeader);
            StatusColumn.Header = LocalizationController.Translate(LocalizedContentConfig.ConditionReportKeysStatusHeader);
            PressToAddBlock.Text = LocalizationController.Translate(LocalizedContentConfig.ConditionReportKeysPressToAdd);
        }

        public void SaveToReport(VehicleInspectionReport report)
        {
            var m = new System.Collections.Generic.List<ReportKey>();
            // Order is rewritten from the current row position, e.g. three rows get 0, 1 and 2;
            // the key objects are changed in place, not copied.
            for (long i = 0; i < ReportItems.Count; i++)
            {
                var c = ReportItems[(int)i];
                c.Order = i;
                m.Add(c);
            }

            // Replaces rather than merges, so keys deleted in the grid disappear from the report.
            report.ReportKeys.Clear();
            report.ReportKeys.AddRange(m);
        }

        public void LoadFromReport(VehicleInspectionReport report)
        {
            ReportItems.Clear();
            // Sorting by Order restores the row sequence that SaveToReport wrote.
            var sorted = report.ReportKeys.OrderBy(x => x.Order);
            foreach (var reportKey in sorted)
            {
                ReportItems.Add(reportKey);
            }
            // An empty report still gets one blank key so the grid has a row to edit.
            if (ReportItems.Count == 0)
            {
                ReportItems.Add(ReportKey.GetNew());
            }
        }

        #endregion

        #region implementation of IReportItemsContainer<ReportKey>

        /// <summary>
        /// Appends a blank key at the end of the list, whatever row is selected.
        /// </summary>
        public void InsertEmptyAfter()
        {
            ReportItems.Add(ReportKey.GetNew());
            ContentController.ReportsController.SetDirty();
        }

        public void RemoveRow()
        {
            // SelectedIndex is -1 with no selection, which makes this a no-op; otherwise it is
            // used directly as the ReportItems index.
            int i = ReportKeysDataGrid.SelectedIndex;
            if (i < 0) return;
            ReportItems.RemoveAt(i);
            ContentController.ReportsController.SetDirty();
        }

        #endregion

        #region EventsHandlers

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            ReportKeysHelper.InsertEmptyAfter();
        }

        private void RemoveButton_OnClick(object sender, RoutedEventArgs e)
        {
            ReportKeysHelper.Remove();
        }

        private void ImagesButton_OnClick(object sender, RoutedEventArgs e)
        {
            ReportKeysHelper.SetImageOpen();
        }

        #endregion
    }
}
