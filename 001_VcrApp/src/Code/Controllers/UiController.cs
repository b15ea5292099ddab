/*
 * Static UI helpers for the vehicle condition diagram and the report editor. Mouse handlers on a
 * diagram canvas take the section from the nearest TabItem ancestor's Name and the description
 * from the canvas Tag. They find the matching condition element, colour every shape in the canvas
 * and in its nested canvases by the recorded grade, and fill or reset the information panel. A
 * click opens the condition editor through a strategy. The class also closes the editor with a
 * save prompt and moves focus on Enter or Tab. All state comes from the shared WindowsController
 * and ContentController.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using VcrApp.Code.Configs;
using VcrApp.Code.Helpers;
using VcrApp.UC.ReportEditor;
using VcrApp.UC.ReportEditor.Condition;
using VcrApp.Entities.ReportEntities;
using VcrLocalization.Localization;
using VcrUtilsLib.Helpers.MVVC;
using VcrUtilsLib.Helpers.Optimization;
using Control = System.Windows.Controls.Control;
using Rectangle = System.Windows.Shapes.Rectangle;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using ListViewItem = System.Windows.Controls.ListViewItem;

namespace VcrApp.Code.Controllers
{
    public static class UiController
    {
        #region Controllers
        /// <summary>
        /// One shared editor windows controller; its strategy is set again on every canvas click
        /// before Show.
        /// </summary>
        public static EditorsWindowsController EditorsWindowsController = new EditorsWindowsController();
        #endregion
        #region Canvas events handlers
        public static void CanvasMouseEnter(object sender, MouseEventArgs args)
        {
            CanvasMouseEnter(sender);
        }

        public static void CanvasMouseEnter(object sender)
        {
            FrameworkElement element = (FrameworkElement)sender;
            // The sender must be a Canvas: the same object is cast twice, once for tree walking
            // and once for its children.
            Canvas canvas = (Canvas)sender;
            string section = getRootName(element);
            string description = (string) element.Tag;
            ConditionUiElement uiElement = getUiElement(section, description);
            // DescriptionNew is read before the null test so that it stays null when no element
            // matches.
            var descriptionNew = uiElement != null ? uiElement.DescriptionNew : null;

            if (uiElement != null)
            {
                var descriptionTag = uiElement.DescriptionTag;
                SolidColorBrush highlightBrush;

                var vehicleCondition = ContentController.ReportsController.CurrentReport.VehicleCondition;
                var cTemplate = ConditionTemplatesSearchHelper.FindTemplate(vehicleCondition.ConditionTemplates,
                    section, uiElement.DescriptionName);

                // No template is recorded for this area, so the standard description is shown and
                // the brush for grade -1 is used as the neutral highlight.
                if (cTemplate == null)
                {
                    //set standard description to infoPanel
                    SetInfoToPanel(description, descriptionTag, descriptionNew, section);
                    highlightBrush = BrushesPool.GetHighlightBrush(Convert.ToDouble(-1));
                }
                else
                {
                    SetInfoToPanel(cTemplate, descriptionTag);

                    // The grade comes from the template's condition and severity and picks the
                    // highlight brush, so the colour follows the recorded damage.
                    var grade = GradingCalculationHelper.Instance.Calculate(cTemplate.Condition, cTemplate.Severity);

                    highlightBrush = BrushesPool.GetHighlightBrush(grade);

                }

                if (uiElement != null)
                {
                    uiElement.HighlightIn();
                }

                // Recolours the shapes in this canvas and walks nested canvases, each of which
                // picks its own brush from its template.
                FillChilds(canvas, highlightBrush, uiElement, description);
            }
        }

        /// <summary>
        /// Walks logical parents upward until a TabItem is found and returns its Name, or an empty
        /// string once the top is reached.
        /// </summary>
        public static string getRootName(FrameworkElement element)
        {
            if (element == null)
            {
                return "";
            }

            if (element as TabItem != null)
            {
                return element.Name;
            }

            return getRootName((FrameworkElement)element.Parent);
        }
        public static void SetInfoToPanel(string description, string descriptionTag, string descriptionNew, string section)
        {
            WindowsController.ReportEditor.Condition.ConditionInformationPanel.Set(description, descriptionTag, descriptionNew, section);
        }

        public static void SetInfoToPanel(ConditionTemplate template, string descriptionTag)
        {
            WindowsController.ReportEditor.Condition.ConditionInformationPanel.Set(template, descriptionTag);
        }

        public static ConditionUiElement getUiElement(string section, string description)
        {
            TabItem tabItem = getCurrentTab(section);
            
            // The element is first looked up in the section's tab, either directly or inside a
            // composition. Otherwise, for the Other section, it is looked up in the list.
            if (tabItem != null)
            {
                var childs = tabItem.GetLogicalChildCollection<ExtendedConditionUiElement>();
                var hasChilds = tabItem.GetLogicalChildCollection<ConditionUiElementComposition>();

                // The predicate matches an element whose DescriptionName equals the description,
                // using the helper's lower-case comparison.
                Func<ExtendedConditionUiElement, bool> predicate = StringsHelper.AreEqualInLowCasePredicate<ExtendedConditionUiElement>(x => x.DescriptionName, description).Compile();

                var conditionUiElement = childs.FirstOrDefault(predicate);

                if (conditionUiElement != null)
                {
                    return conditionUiElement;
                }

                // A composition's two sides are matched by "left" or "right", a space and the shared
                // Caption, as ConditionUiElementsHelper tags their canvases; for example caption
                // "Door" matches "left Door". The left side is tested before the right.
                for (int i = 0; i < hasChilds.Count; i++)
                {
                    var hasChild = hasChilds[i];

                    if (("left " + hasChild.Caption).AreEqualInLowCase(description))
                    {
                        return hasChild.Left;
                    }

                    if (("right " + hasChild.Caption).AreEqualInLowCase(description))
                    {
                        return hasChild.Right;
                    }
                }
            }

            // Items in the Other section live in a list box rather than in tabs.
            if (section.AreEqualInLowCase(SectionsNamesConfig.OtherSectionId))
            {
                var otherControllers = WindowsController.ReportEditor.Condition.paintOther.otherList;
                var otherTemplate = otherControllers.FirstOrDefault(x => x.Description.AreEqualInLowCase(description));

                if (otherTemplate != null)
                {
                    // ContainerFromItem gives null for an item whose container has not been
                    // generated, so that item yields no element.
                    var item = WindowsController.ReportEditor.Condition.paintOther.OtherListBox.ItemContainerGenerator
                        .ContainerFromItem(otherTemplate) as ListViewItem;

                    if (item != null)
                    {
                        var conditionUiElement = item.FindVisualChilds<ConditionUiElement>().FirstOrDefault();

                        return conditionUiElement;
                    }
                }
            }

            return null;
        }

        private static TabItem getCurrentTab(string section)
        {
            // Tab names are compared with the section using the same lower-case comparison used
            // for descriptions.
            var childTabs = WindowsController.ReportEditor.Condition.GetLogicalChildCollection<TabItem>();

            for (int i = 0; i < childTabs.Count; i++)
            {
                TabItem childTab = childTabs[i];

                if (childTab.Name.AreEqualInLowCase(section))
                {
                    return childTab;
                }
            }

            return null;
        }

        public static void HighlightAssignedCanvas(Canvas canvas, ConditionUiElement element, string description)
        {
            SolidColorBrush highlightBrush;

            var vehicleCondition = ContentController.ReportsController.CurrentReport.VehicleCondition;
            var cTemplate = ConditionTemplatesSearchHelper.FindTemplate(vehicleCondition.ConditionTemplates,
                element.Section, description);

            // Nested canvases use the neutral grade -1 brush when no template is recorded, and the
            // element's own HighlightFill otherwise.
            if (cTemplate == null)
            {
                highlightBrush = BrushesPool.GetHighlightBrush(Convert.ToDouble(-1));
            }
            else
            {
                highlightBrush = element.HighlightFill;
            }

            FillChilds(canvas, highlightBrush, element, description);
        }

        /// <summary>
        /// Shapes get the brush passed in, but nested canvases go through HighlightAssignedCanvas,
        /// which looks the template up again and can choose a different brush than the parent.
        /// </summary>
        private static void FillChilds(Canvas canvas, Brush brush, ConditionUiElement element, string description)
        {
            for (int i = 0; i < canvas.Children.Count; i++)
            {
                var child = canvas.Children[i];

                if (child as Shape != null)
                {
                    ((Shape)child).Fill = brush;
                }

                if (child as Canvas != null)
                {
                    HighlightAssignedCanvas(child as Canvas, element, description);
                }
            }
        }

        /// <summary>
        /// Returns true when the editor is not active or closed cleanly. It returns false for
        /// Cancel, where the editor stays open. It also returns false for No and for a failed save,
        /// where the editor is closed without saving. A clean report is closed without a prompt and
        /// returns true.
        /// </summary>
        public static bool CloseEditorWithSaving()
        {
            if (ReportEditorIsActive())
            {
                if (ContentController.ReportsController.IsDirty)
                {
                    var result = ServiceDialogsController.Confirm(LocalizationController.Translate(LocalizedContentConfig.Title_Warning),
                        LocalizationController.Translate(LocalizedContentConfig.Message_ReportWillBeClosedSave));

                    if (result == DialogResult.Cancel)
                    {
                        return false;
                    }

                    if (result == DialogResult.Yes)
                    {
                        // OnReportClosing runs before SaveReport on the Yes path, and again if the
                        // save fails.
                        ContentController.ReportsController.OnReportClosing();

                        if (ContentController.ReportsController.SaveReport())
                        {
                            // After a successful save the inventory list is refreshed with the
                            // configured sort so it shows the saved report.
                            ContentController.InventoryController.RefreshDisplayedList(InventoryControllerConfig.SortingProperty);
                            WindowsController.ReportEditor.Hide();
                            ActivateInventoryWindow();
                        }
                        else
                        {
                            ContentController.ReportsController.OnReportClosing();
                            WindowsController.ReportEditor.Hide();
                            ActivateInventoryWindow();
                            return false;
                        }
                    }
                    else
                    {
                        ContentController.ReportsController.OnReportClosing();
                        WindowsController.ReportEditor.Hide();
                        ActivateInventoryWindow();
                        return false;
                    }
                }
                else
                {
                    WindowsController.ReportEditor.Hide();
                    ContentController.ReportsController.OnReportClosing();
                    ActivateInventoryWindow();

                }

            }

            return true;
        }

        public static void ActivateInventoryWindow()
        {
            // Only a visible inventory window is brought to the front.
            if(WindowsController.InventoryWindow != null && WindowsController.InventoryWindow.Visibility == System.Windows.Visibility.Visible)
            {
                WindowsController.InventoryWindow.Activate();
            }
        }

        private static bool ReportEditorIsActive()
        {
            // The editor counts as active only when it exists, is visible and has a current
            // report.
            if (WindowsController.ReportEditor != null &&
                WindowsController.ReportEditor.Visibility == System.Windows.Visibility.Visible &&
                ContentController.ReportsController.CurrentReport != null)
            {
                return true;
            }

            return false;
        }
        public static void CanvasMouseLeave(object sender, MouseEventArgs args)
        {
            CanvasMouseLeave(sender);
        }

        public static void CanvasMouseLeave(object sender)
        {
            FrameworkElement element = (FrameworkElement)sender;
            Canvas canvas = (Canvas)sender;
            string section = getRootName(element);
            string description = (string)element.Tag;

            ConditionUiElement uiElement = getUiElement(section, description);

            // Restores the element's normal Fill on every nested shape, undoing the highlight.
            if (uiElement != null)
            {
                uiElement.HighlightOut();
                AssignedCanvasLeave(canvas, uiElement);
            }

            // The information panel is reset even when no element matched.
            ResetInfoPanel();

        }

        /// <summary>
        /// Unlike HighlightAssignedCanvas, this makes no template lookup: every shape at any depth
        /// gets the element's Fill.
        /// </summary>
        public static void AssignedCanvasLeave(Canvas canvas,  ConditionUiElement element)
        {
            for (int i = 0; i < canvas.Children.Count; i++)
            {
                var child = canvas.Children[i];

                if (child as Shape != null)
                {
                    ((Shape)child).Fill = element.Fill;
                }

                if (child as Canvas != null)
                {
                    AssignedCanvasLeave(child as Canvas, element);
                }
            }
        }

        public static void CanvasClick(object sender, MouseEventArgs args)
        {
            // The information panel is frozen before the editor opens.
            WindowsController.ReportEditor.Condition.ConditionInformationPanel.SetFrozen();

            FrameworkElement element = (FrameworkElement)sender;
            string section = getRootName(element);
            string description = (string)element.Tag;

            // The editor strategy reads the section, the description and the clicked element from
            // this dictionary by these exact keys.
            var parameters = new Dictionary<string, object>();

            parameters.Add("Section", section);
            parameters.Add("Description", description);

            var sClickedUiElement = getUiElement(section, description);

            parameters.Add("Sender", sClickedUiElement);
            parameters.Add("DescriptionTag", sClickedUiElement);

            // The condition editor strategy is set before every Show because the shared controller
            // may have been switched to another strategy.
            EditorsWindowsController.SetStrategy(EditorsWindowsController.GetConditionEditorWindowStrategy());
            EditorsWindowsController.Show(parameters);
        }



        #region Offline actions

        public static void ResetInfoPanel()
        {
            WindowsController.ReportEditor.Condition.ConditionInformationPanel.Default();
            // The panel is returned to its default content and then disabled until the next hover.
            WindowsController.ReportEditor.Condition.ConditionInformationPanel.IsEnabled = false;
        }

        #endregion

        /// <summary>
        /// Top-level shapes get the element's Fill, while nested canvases go through the
        /// template-based highlight keyed by the element's DescriptionName.
        /// </summary>
        public static void LoadCanvas(Canvas canvas, ConditionUiElement element)
        {
            for (int i = 0; i < canvas.Children.Count; i++)
            {
                var child = canvas.Children[i];

                if (child as Shape != null)
                {
                    ((Shape)child).Fill = element.Fill;
                }

                if (child as Canvas != null)
                {
                    HighlightAssignedCanvas(child as Canvas, element, element.DescriptionName);
                }
            }
        }

        public static void RefreshUiElement(ConditionUiElement uiElement, ConditionTemplate conditionTemplate)
        {
            // A null template leaves the element's grade and description as they were.
            if (conditionTemplate != null)
            {
                var grade = GradingCalculationHelper.Instance.Calculate(conditionTemplate.Condition, conditionTemplate.Severity);
                // An empty or null new description is shown as "-".
                uiElement.DescriptionNew =
                    (String.IsNullOrEmpty(conditionTemplate.DescriptionNew)) ? "-" : conditionTemplate.DescriptionNew;
                uiElement.Grade = grade;
            }
        }

        #endregion

        public static void SingleLineTextBoxKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter and Tab both move focus forward; marking the key handled keeps the control
            // from also acting on it, for example moving focus a second time.
            if (e.Key == Key.Return || e.Key == Key.Tab)
            {
                FocusNextFrom(e.OriginalSource as Control);
                e.Handled = true;
            }
        }

        public static void FocusNextFrom(Control control)
        {
            // Wrapped lets focus go from the last control in the scope back to the first.
            control.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next) {Wrapped = true});
        }
    }
}
