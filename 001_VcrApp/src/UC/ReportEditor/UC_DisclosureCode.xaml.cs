/*
 * Shows the service's disclosure codes as a list of check boxes and keeps the checked ones in
 * CheckedItems for saving into a report. LoadCodes fills totalList and binds its default view to
 * listView1. The check box handlers add or remove codes by matching a box's Tag to item_value, and
 * mark the report dirty. LoadFromReport replaces CheckedItems and ticks codes by caption, and
 * SaveToReport turns CheckedItems into DisclosureCode records.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System;
using System.Windows.Data;
using System.Linq;
using VcrApp.Code.Controllers;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Entities.ReportEntities;
using VcrApp.Entities.ServiceEntities;
using VcrApp.UC.Primitives;
using VcrLocalization.Localization;
using VcrUtilsLib.Helpers.MVVC;
using VcrUtilsLib.LogsController;

namespace VcrApp.UC.ReportEditor
{
    /// <summary>
    /// Interaction logic for UC_DisclosureCode.xaml
    /// </summary>
    public partial class UC_DisclosureCode : UserControl, IReportableUserControl
    {
        #region events
        public EventHandler CheckedChanged;
        #endregion

        #region properties
        /// <summary>
        /// Holds the codes that SaveToReport writes; the check box handlers edit it in place and
        /// both SelectDisclosures overloads replace it.
        /// </summary>
        public List<vcr__attrs_lists_items> CheckedItems = new List<vcr__attrs_lists_items>();
        /// <summary>
        /// All codes from the service, or an empty collection if loading failed.
        /// </summary>
        public ObservableCollection<vcr__attrs_lists_items> totalList;
        private ICollectionView View = null;
        #endregion

        #region methods
        public UC_DisclosureCode()
        {
            InitializeComponent();
            LoadCodes();
        }

        public void LoadCodes()
        {
            try
            {
                vcr__attrs_lists_items[] codes = ServiceController.ServiceModel.GetDisclosure();
                totalList = new ObservableCollection<vcr__attrs_lists_items>(codes);
                GenerateView();
            }
            catch (Exception ex)
            {
                // Falls back to an empty list so the view is still bound and totalList is never
                // left null.
                LogsController.Write(this.GetType(), ex);
                totalList = new ObservableCollection<vcr__attrs_lists_items>();
                GenerateView();
            }
        }

        private void GenerateView()
        {
            try
            {
                View = System.Windows.Data.CollectionViewSource.GetDefaultView(totalList);
                this.Dispatcher.Invoke(new Action(() =>
                {
                    listView1.ItemsSource = View;
                    listView1.IsSynchronizedWithCurrentItem = true;
                }));
            }
            catch
            {
                this.Dispatcher.Invoke(new Action(()=> ServiceDialogsController.Message(LocalizationController.Translate(LocalizedContentConfig.Title_Error),
                                   LocalizationController.Translate(LocalizedContentConfig.Message_UnableToGenerateDisclosureCodeView))));
            }
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckBox chb = (CheckBox)e.OriginalSource;
                // Tag, converted to a string, is matched against item_value, e.g. a Tag of 5 finds
                // the code whose item_value is "5".
                CheckedItems.Add(totalList.FirstOrDefault(x => x.item_value == Convert.ToString(chb.Tag)));
                ContentController.ReportsController.SetDirty();
            }
            catch (Exception ex)
            {
                LogsController.Write(this.GetType(), ex);
            }
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Matching by value rather than by reference also finds the copies that
                // SelectDisclosures(DisclosureCode[]) put in CheckedItems.
                var o = CheckedItems.FirstOrDefault(x => x.item_value == Convert.ToString(((CheckBox)e.OriginalSource).Tag));
                CheckedItems.Remove(o);
                ContentController.ReportsController.SetDirty();
            }
            catch (Exception ex)
            {
                LogsController.Write(this.GetType(), ex);
            }
        }

        /// <summary>
        /// Resets only the Selected flags; CheckedItems is left for the caller to replace.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < totalList.Count; i++)
            {
                totalList[i].Selected = false;
            }
        }

        public void SelectDisclosures(string[] options)
        {
            // E.g. options {"A","C"} against loaded codes A, B, C gives CheckedItems [A, C]; names
            // with no matching caption are dropped.
            var q = totalList.Where(x => options.Contains(x.item_caption)).ToList();
            CheckedItems = q;
            SelectByNames(options);
        }

        public void SelectDisclosures(DisclosureCode[] options)
        {
            // Builds fresh items, so CheckedItems keeps each stored code's name and value even
            // when totalList lacks it; check marks in the list come only from SelectByNames.
            var mapped = options.Select(x => new vcr__attrs_lists_items()
            {
                Selected = true,
                item_caption = x.Name,
                item_value = x.Value
            });
            CheckedItems = mapped.ToList();
            SelectByNames(options.Select(x => x.Name).ToArray());
        }

        public void SelectByNames(string[] optionsNames)
        {
            // Clear runs first so codes not named now end up unchecked; each name then marks every
            // item with an equal caption.
            Clear();
            for (int i = 0; i < optionsNames.Length; i++)
            {
                foreach (var o in View)
                {
                    var disc = o as vcr__attrs_lists_items;
                    if (disc.item_caption == optionsNames[i])
                    {
                        disc.Selected = true;
                    }
                }
            }
            // Refresh runs on the control's dispatcher so the list re-reads the changed Selected
            // flags.
            this.Dispatcher.Invoke(new Action(View.Refresh));
        }

        public void SaveToReport(VehicleInspectionReport report)
        {
            report.DisclosureCodes = CheckedItems.Select(getOption).ToList();
        }

        public void LoadFromReport(VehicleInspectionReport report)
        {
            SelectDisclosures(report.DisclosureCodes.ToArray());
        }

        DisclosureCode getOption(vcr__attrs_lists_items disclosureValue)
        {
            // ReportId comes from the report open in ContentController, not from the report passed
            // to SaveToReport.
            var dCode = new DisclosureCode
            {
                Name = disclosureValue.item_caption,
                Value = disclosureValue.item_value,
                ReportId = ContentController.ReportsController.CurrentReport.Id
            };

            return dCode;
        }
        #endregion

        #region events handlers
        void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                ChangeCheckedValue(e);
            }
            catch (Exception ex)
            {
                LogsController.Write(this.GetType(), ex);
                // Failures are logged and also shown to the user as a warning with the exception
                // message.
                ServiceDialogsController.Message(LocalizationController.Translate(LocalizedContentConfig.Title_Warning), ex.Message);
            }
        }

        private void ListView1_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer sv = ChildsHelper.FindVisualParent<ScrollViewer>(this);
            int delta = e.Delta;
            // Moves the enclosing ScrollViewer by the raw wheel delta: one notch up (delta 120)
            // from offset 300 gives 180.
            double vO = sv.VerticalOffset - delta;
            sv.ScrollToVerticalOffset(vO);
        }
        private void ListView1_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection keeps rows unhighlighted; setting null raises this event
            // again, and the null check ends that second call.
            if (listView1.SelectedItem != null)
            {
                listView1.SelectedItem = null;
            }
        }
        void UIElement_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ChangeCheckedValue(e);
            }
        }
        #endregion

        #region utilities

        CheckBox getCheckBox(object o)
        {
            // The check box is taken as the first CheckBox among the logical children of the
            // clicked element's parent; a source that is not a FrameworkElement gives null.
            var fE = (o as FrameworkElement);
            if (fE == null) return null;
            var parent = fE.Parent;
            var chLC = ChildsHelper.GetLogicalChildCollection<CheckBox>(parent);
            var cb = chLC.FirstOrDefault();
            return cb;
        }

        void ChangeCheckedValue(RoutedEventArgs e)
        {
            var cb = getCheckBox(e.Source);
            if (cb != null)
            {
                // Changing IsChecked raises Checked or Unchecked, whose handlers update
                // CheckedItems; a null (indeterminate) value stays null.
                cb.IsChecked = !cb.IsChecked;
                e.Handled = true;
            }
        }
        #endregion
    }
}
