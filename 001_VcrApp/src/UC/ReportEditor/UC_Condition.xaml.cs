/*
 * Hosts the tabbed vehicle-condition editor and shows a shared information panel at different
 * opacities depending on which tab is open. The constructor localizes the tab headers and builds a
 * table from tab names to opacity. LoadFromReport resets the inspection time, returns to the first
 * tab and passes the report to the keys and functional-inspection children. It then hands the
 * condition templates to every logical child that loads templates, and the tires to the first
 * child that loads tires. Saving is delegated entirely to VehicleConditionPanel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using VcrApp.Code.Configs;
using VcrApp.UC.Primitives;
using VcrApp.Entities.ReportEntities;
using VcrLocalization.Localization;
using VcrUtilsLib.Helpers.MVVC;

namespace VcrApp.UC.ReportEditor
{
    public partial class UC_Condition : UserControl, IReportableUserControl, ILocalizeable
    {
        /// <summary>
        /// Panel opacity per tab, keyed by the tab item's Name: 1 for Exterior, Interior,
        /// Mechanics, Frame and PaintOther, and 0.5 for Keys, Inspection, Tires and Grading.
        /// </summary>
        Dictionary<string, double> GradingVisibility = new Dictionary<string, double>();
        public UC_Condition()
        {
            // Any exception from building the control or filling the table is caught and not
            // rethrown; Add throws on a duplicate tab name, which would land here.
            try
            {
                InitializeComponent();
                LocalizeStrings();
                GradingVisibility.Add(Exterior.Name, 1);
                GradingVisibility.Add(Interior.Name, 1);
                GradingVisibility.Add(Mechanics.Name, 1);
                GradingVisibility.Add(Frame.Name, 1);
                GradingVisibility.Add(PaintOther.Name, 1);
                GradingVisibility.Add(Keys.Name, 0.5);
                GradingVisibility.Add(Inspection.Name, 0.5);
                GradingVisibility.Add(Tires.Name, 0.5);
                GradingVisibility.Add(Grading.Name, 0.5);
            }
            catch (Exception)
            {

            }
        }
       
        public void LoadFromReport(VehicleInspectionReport report)
        {
            // Resets the inspection time to the current moment before any child control loads
            // report data.
            Default();
            TabControl.SelectedIndex = 0;
            ReportKeys.LoadFromReport(report);
            FunctionalInspection.LoadFromReport(report);

            // ToArray collects the matching children once, before any of them is loaded.
            var loadables = this.GetLogicalChildCollection<ILoadable<ConditionTemplate>>().ToArray();
            // Every template loader receives this same full list of templates.
            var allTemplates = report.VehicleCondition.ConditionTemplates.ToList();
            foreach (var loadable in loadables)
            {
                loadable.LoadFromReport(allTemplates);
            }

            //Tires
            var allTires = report.VehicleCondition.Tires.ToList();
            // Only the first tire loader found receives the tires; if there is none, the tires are
            // not loaded.
            var tilloadable = this.GetLogicalChildCollection<ILoadable<Tire>>();
            var loadableTL = tilloadable.FirstOrDefault();
            if (loadableTL != null)
            {
                loadableTL.LoadFromReport(allTires);
            }

        }
        void Default()
        {
            VehicleConditionPanel.InspectionDateTime = DateTime.Now;
        }
        /// <summary>
        /// Only VehicleConditionPanel writes to the report; the other children are not asked to
        /// save here.
        /// </summary>
        public void SaveToReport(VehicleInspectionReport report)
        {
            VehicleConditionPanel.SaveToReport(report);
        }

        public void LocalizeStrings()
        {
            Exterior.Header =
                LocalizationController.Translate(
                    LocalizedContentConfig.ConditionExteriorTabItem);
            Interior.Header =
                LocalizationController.Translate(
                    LocalizedContentConfig.ConditionInteriorTabItem);
            Mechanics.Header =
                LocalizationController.Translate(
                    LocalizedContentConfig.ConditionMechanicsTabItem);
            Frame.Header =
                LocalizationController.Translate(
                    LocalizedContentConfig.ConditionFrameTabItem);
            Tires.Header =
                LocalizationController.Translate(
                    LocalizedContentConfig.ConditionTiresTabItem);
            PaintOther.Header =
                LocalizationController.Translate(
                    LocalizedContentConfig.ConditionPaintOtherTabItem);
            Keys.Header =
                LocalizationController.Translate(
                    LocalizedContentConfig.ConditionReportKeysTabItem);
            Grading.Header =
                LocalizationController.Translate(
                    LocalizedContentConfig.ConditionGradingTabItem);
            Inspection.Header =
                LocalizationController.Translate(
                    LocalizedContentConfig.ConditionInspectionTabItem);
        }

        /// <summary>
        /// Opacity follows the selected tab: selecting Exterior gives 1, Keys gives 0.5, and any
        /// tab missing from the table also gives 0.5.
        /// </summary>
        private void TabControl_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var obj=TabControl.SelectedItem as TabItem;
            string keyName = obj.Name;
            if (GradingVisibility.ContainsKey(keyName))
            {
                ConditionInformationPanel.Opacity = GradingVisibility[keyName];
            }
            else
            {
                ConditionInformationPanel.Opacity = 0.5;
            }
        }
    }
}
