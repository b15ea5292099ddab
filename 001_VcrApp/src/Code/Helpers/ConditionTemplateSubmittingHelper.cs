/*
 * Builds, stores and prunes the current report's condition templates as they are submitted from an
 * editor window. PrepareTemplate reuses the template matching the window's section and
 * description, or creates and registers one, then fills it from the window. AssignPictures copies
 * images that are not yet on disk and saves the image list into the template.
 * SubmitForConditionUiElement then drops the template if it holds nothing and refreshes the grid
 * element.
 */
using System.ComponentModel;
using System.Windows;
using ServiceStack;
using VcrApp.Code.Commands;
using VcrApp.Code.Configs;
using VcrApp.Code.Controllers;
using VcrApp.Windows;
using VcrApp.Code.Containers;
using VcrApp.Entities.ReportEntities;
using VcrApp.UC.Panels;
using VcrApp.UC.ReportEditor.Condition;
using VcrUtilsLib.Helpers.Optimization;

namespace VcrApp.Code.Helpers
{
    public static class ConditionTemplateSubmittingHelper
    {
        /// <summary>
        /// A template whose section matches neither the prior paint id nor the other section id is
        /// not added to either list.
        /// </summary>
        public static void SubmitForPaintOtherSectionTab(ConditionTemplate currentTemplate)
        {
            ReportEditor reportEditor = WindowsController.ReportEditor;
            if (currentTemplate.Section.AreEqualInLowCase(SectionsNamesConfig.PriorPaintSectionId))
            {
                reportEditor.Condition.paintOther.paintList.Add(currentTemplate);
            }
            else if (currentTemplate.Section.AreEqualInLowCase(SectionsNamesConfig.OtherSectionId))
            {
                reportEditor.Condition.paintOther.otherList.Add(currentTemplate);
            }
        }

        public static void SubmitForConditionUiElement(ConditionUiElement conditionUiElement, ConditionTemplate currentTemplate)
        {
            // Removal runs first, but the grade and image flag below are still computed from the
            // same template object and pushed to the element, so an emptied entry is shown with
            // the values of its blank fields.
            removeTemplateIFNotSpecified(currentTemplate);
            conditionUiElement.Grade = GradingCalculationHelper.Instance.Calculate(currentTemplate.Condition, currentTemplate.Severity);
            conditionUiElement.ContainImages = currentTemplate.ImagesEntries.Count > 0;
            UiController.RefreshUiElement(conditionUiElement, currentTemplate);
        }

        private static void removeTemplateIFNotSpecified(ConditionTemplate currentTemplate)
        {
            ReportEditor reportEditor = WindowsController.ReportEditor;
            if (isEmptyTemplate(currentTemplate))
            {
                if (currentTemplate.Section.AreEqualInLowCase(SectionsNamesConfig.PriorPaintSectionId))
                {
                    reportEditor.Condition.paintOther.paintList.Remove(currentTemplate);
                }
                else if (currentTemplate.Section.AreEqualInLowCase(SectionsNamesConfig.OtherSectionId))
                {
                    reportEditor.Condition.paintOther.otherList.Remove(currentTemplate);
                }
                VehicleCondition vehicleCondition = ContentController.ReportsController.CurrentReport.VehicleCondition;
                vehicleCondition.ConditionTemplates.Remove(currentTemplate);
            }
        }

        /// <summary>
        /// A template counts as empty only when all three hold: its condition is the placeholder
        /// text, it has no images, and its new description is the placeholder or empty. For
        /// example, condition "not specified", no images and a description of "scratch" keeps the
        /// template.
        /// </summary>
        private static bool isEmptyTemplate(ConditionTemplate currentTemplate)
        {
            return currentTemplate.Condition.AreEqualInLowCase("NOT SPECIFIED") &&
                   currentTemplate.ImagesEntries.Count == 0 &&
                   ((currentTemplate.DescriptionNew.AreEqualInLowCase("NOT SPECIFIED") ||
                     currentTemplate.DescriptionNew.IsNullOrEmpty()));
        }

        /// <summary>
        /// The lookup uses the section and the description read from the window, so editing the
        /// same pair again overwrites the earlier template instead of adding a second one. A new
        /// template joins the report before its fields are set, and the condition is always stored
        /// lowercased.
        /// </summary>
        public static ConditionTemplate PrepareTemplate(AbstractEditorWindowStrategy strategy)
        {
            string description = strategy.Window.GetDescription();
            VehicleCondition vehicleCondition = ContentController.ReportsController.CurrentReport.VehicleCondition;
            ConditionTemplate template = ConditionTemplatesSearchHelper.FindTemplate(vehicleCondition.ConditionTemplates, strategy.Window.Section, description);
            if (template == null)
            {
                template = new ConditionTemplate();
                VehicleCondition vehicleCondition1 = ContentController.ReportsController.CurrentReport.VehicleCondition;
                vehicleCondition1.ConditionTemplates.Add(template);
            }
            template.Description = description;
            template.Section = strategy.Window.Section;
            template.Condition = strategy.Window.GetCondition().ToLower();
            template.Severity = strategy.Window.GetSeverity();
            template.DescriptionNew = strategy.Window.GetDescriptionNew();
            template.VehicleConditionId = ContentController.ReportsController.CurrentReport.VehicleConditionId;
            template.VehicleId = ContentController.ReportsController.CurrentReport.VehicleId;
            return template;
        }

        public static void AssignPictures(ConditionEditorWindowStrategy strategy, ConditionTemplate currentTemplate)
        {
            var window = strategy.Window as ConditionTemplateEditorWindow;
            var images = window.ConditionImages.Images;
            // Only images that ImagesHelper.IsExist does not find get a new random destination
            // name built from the vehicle id and a queued copy command.
            for (int i = 0; i < images.Count; i++)
            {
                ImagePreviewItem image = images[i];
                if (!ImagesHelper.IsExist(image.Source))
                {
                    image.Destination = ImagesHelper.CreateRandomName(ContentController.ReportsController.CurrentReport.Vehicle.vehicle_id);
                    CommandsExecutor.Instance.Add(new CreateFileCopyForItemCommand(image, strategy));
                }
            }
            // Runs the queued copy commands owned by this strategy before the image entries are
            // saved into the template.
            CommandsExecutor.Instance.ExecuteByOwner(strategy);
            ResponsiveImagesContainer instance = window.ConditionImages;
            instance.SaveImages<ConditionTemplateImageEntry, ConditionTemplate, string>(currentTemplate);
        }
    }
}
