/*
 * Displays one condition of the report being edited: a coloured grade badge with its grade text,
 * the condition, the severity, the descriptions and the first image attached to the condition
 * template. Callers fill the panel through either Set overload and clear it with Default. All
 * three send their UI writes to the application dispatcher with a blocking Invoke, so they can be
 * called from other threads. SetFrozen makes all three return at once, keeping the current content
 * until Release, which unfreezes the panel and resets it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using VcrApp.Code.Controllers;
using VcrApp.Code.Helpers;
using VcrApp.UC.Primitives;
using VcrApp.UC.ReportEditor.Condition;
using VcrLocalization.Localization;
using VcrResources;
using VcrUtilsLib.Helpers.Optimization;
using VcrUtilsLib.LogsController;
using Image = System.Windows.Controls.Image;

namespace VcrApp.UC.Panels
{
    public partial class ConditionInformationPanel : ILocalizeable
    {
        /// <summary>
        /// While true, both Set overloads and Default return without changing anything; SetFrozen
        /// and Release toggle it.
        /// </summary>
        public bool Frozen
        {
            get; set;
        }

        public ConditionInformationPanel()
        {
            InitializeComponent();
            Grade = "";
            LocalizeStrings();
            // Fills in the placeholders; Frozen is still false at this point, so Default runs.
            Default();
        }

        #region Public Properties
        /// <summary>
        /// Background of the grade number: chosen from the computed grade in Set, or gray in
        /// Default.
        /// </summary>
        public Brush Color
        {
            get { return GradeNumberValue.Background; }
            set { GradeNumberValue.Background = value; }
        }

        /// <summary>
        /// Section and DescriptionName are never displayed; together they locate the element that
        /// the edit button clicks.
        /// </summary>
        public string Section
        {
            get; set;
        }
        
        public string Severity
        {
            get
            { 
                return SeverityTextBlock.Text;
            }
            set
            {
                SeverityTextBlock.Text = value;
            }
        }

        public string Grade
        {
            get { return  GradeNumberValue.Text; }
            set { GradeNumberValue.Text = value; }
        }

        public string Condition
        {
            get { return  ConditionTextBlock.Text; }
            set { ConditionTextBlock.Text = value; }
        }

        public string Description
        {
            // Holds the description tag passed to Set, not the description itself; after Default,
            // Content is an empty string.
            get { return  DescriptionTextBlock.Content.ToString(); }
            set { DescriptionTextBlock.Content = value; }
        }

        public string DescriptionNew
        {
            get { return DescriptionNewTextBlock.Text.ToString(); }
            set { DescriptionNewTextBlock.Text = value; }
        }

        public string ConditionGrade
        {
            get { return ConditionGradeText.Text; }
            set { ConditionGradeText.Text = value; }
        }

        public string DescriptionName
        {
            get; set;
        }

        #endregion Public Properties

        #region Public Methods
        /// <summary>
        /// Updates only the description texts, the section and the edit button; the condition,
        /// severity, grade and image keep what was shown before.
        /// </summary>
        public void Set(string description, string descriptionTag, string descriptionNew, string section)
        {
            if (Frozen)
            {
                return;
            }

            Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    IsEnabled = true;
                    Description = descriptionTag;
                    DescriptionName = description;
                    // The edit button appears only when GetTouchable() returns true; Hidden,
                    // unlike Collapsed, keeps its layout space.
                    EditButton.Visibility = VcrResources.Resources.TouchscreenInterceptor.GetTouchable() ? Visibility.Visible : Visibility.Hidden;
                    Section = section;
                    // A null or empty new description is shown as "-", the same placeholder that
                    // Default uses.
                    DescriptionNew = !string.IsNullOrEmpty(descriptionNew) ? descriptionNew : "-";
                }));
        }

        public void Set(Entities.ReportEntities.ConditionTemplate template, string descriptionTag)
        {
            if (Frozen)
            {
                return;
            }

            // Section and the preview lookup run on the calling thread before the dispatch; only
            // the control updates go through the dispatcher.
            Section = template.Section;
            var previewItem = getPreviewItem(template);

            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                IsEnabled = true;
                Description = descriptionTag;
                DescriptionName = template.Description;
                DescriptionNew = !string.IsNullOrEmpty(template.DescriptionNew) ? template.DescriptionNew : "-";
                Condition = template.Condition;
                Severity = template.Severity;

                // The grade is computed from the condition and severity just written to the text
                // blocks. A negative result leaves the grade number blank, but the brush and the
                // grade text are still looked up for that negative value.
                var grade = GradingCalculationHelper.Instance.Calculate(Condition, Severity);
                Grade = grade < 0 ? "" : grade.ToString();
                Color = BrushesPool.GetBrush(grade);
                ConditionGrade = GradingCalculationHelper.Instance.GetGradeValue(grade);

                // With no preview item, the image binding and the no-image text are left as they
                // were; only Default clears ConditionPreview.
                if (previewItem != null)
                {
                    NoimageTextBlock.Visibility = Visibility.Hidden;
                    var binding = new Binding();
                    binding.Path = new PropertyPath("Image");
                    binding.Source = previewItem;
                    ConditionPreview.SetBinding(Image.SourceProperty, binding);
                }

                EditButton.Visibility = VcrResources.Resources.TouchscreenInterceptor.GetTouchable() ? Visibility.Visible : Visibility.Hidden;     
            }));
        }

        /// <summary>
        /// Returns the first preview item if any found, null otherwise
        /// </summary>
        private Code.Containers.ImagePreviewItem getPreviewItem(Entities.ReportEntities.ConditionTemplate template)
        {
            // Looks only at the template's first image entry and returns the gallery item whose
            // LocalId matches it through AreEqualInLowCase. No entries, no match or any exception
            // gives null.
            var images = WindowsController.ReportEditor.ImageGallery.ImageUploader.ResponsiveImagesContainer;

            try
            {
                if (template.ImagesEntries.Count > 0)
                {
                    var imageRelationContainer = template.ImagesEntries[0];
                    var preview = images.Images.FirstOrDefault(x => x.LocalId.AreEqualInLowCase(imageRelationContainer.ImageEntry.LocalId));

                    if (preview != null)
                        return preview;
                }
            }
            catch (System.Exception)
            {
                return null;
            }

            return null;      
        }


        /// <summary>
        /// Resets every value to its placeholder: "-" for the texts, a gray brush, "NOT SPECIFIED"
        /// as grade text, no image, a hidden edit button and an empty Section.
        /// </summary>
        public void Default()
        {
            if (Frozen)
            {
                return;
            }

            Application.Current.Dispatcher.Invoke(new Action(() =>
               {
                   ConditionPreview.Source = null;
                   NoimageTextBlock.Visibility = Visibility.Visible;
                   SeverityTextBlock.Text = "-";
                   ConditionTextBlock.Text = "-";
                   DescriptionTextBlock.Content = "";
                   DescriptionNewTextBlock.Text = "-";
                   ConditionGradeText.Text = "";
                   Grade = "";
                   Color = new SolidColorBrush(Colors.Gray);
                   // ConditionGrade writes to ConditionGradeText as well, so this value replaces
                   // the empty string set two lines earlier.
                   ConditionGrade = "NOT SPECIFIED";
                   EditButton.Visibility = Visibility.Hidden;
                   Section = string.Empty;
               }));
        }

        /// <summary>
        /// Translates the fixed labels only; the values written by Set and Default, including "NOT
        /// SPECIFIED", stay as written.
        /// </summary>
        public void LocalizeStrings()
        {
            NoimageTextBlock.Text = LocalizationController.Translate(LocalizedContentConfig.ConditionPanelNoImageLabel);
            ImageLabel.Text = LocalizationController.Translate(LocalizedContentConfig.ConditionPanelImageLabel);
            ConditionLabel.Text = LocalizationController.Translate(LocalizedContentConfig.ConditionPanelConditionLabel);
            CommentsSeverityLabel.Text = LocalizationController.Translate(LocalizedContentConfig.ConditionPanelCommentsSeverityLabel);
            EditConditionButtonLabel.Text = LocalizationController.Translate(LocalizedContentConfig.ConditionPanelEditButton);
            DescriptionNewLabel.Text = LocalizationController.Translate(LocalizedContentConfig.ConditionPanelDescriptionNewLabel);
        }

        public void SetFrozen()
        {
            Frozen = true;
        }

        /// <summary>
        /// Unfreezes first, because Default returns immediately while Frozen is true.
        /// </summary>
        public void Release()
        {
            Frozen = false;
            Default();
        }

        #endregion Public Methods


        private void EditButton_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Finds the element by Section and DescriptionName and sends it a templated click with
            // the description tag. If no element is found, it logs a NullReferenceException built
            // from those three values instead of throwing.
            var control = UiController.getUiElement(Section, DescriptionName);
            if (control != null)
            {
                control.TemplatedClick(Description);
            }
            else
            {
                LogsController.Write(GetType(), new System.NullReferenceException(Section + "->" + DescriptionName + " (" + Description + ") = null"));
            }
        }
    }
}
