/*
 * One clickable coloured cell of the condition view, tied to a section and a description name.
 * Load looks up the matching condition template and derives a numeric grade from its condition and
 * severity. The Grade setter then updates the number text, recolours the cell from BrushesPool and
 * reloads the paired canvas through UiController. Hovering the cell or its canvas fills the
 * information panel and switches to highlight brushes, and leaving resets both. A click freezes
 * that panel and opens an editor window through TemplatedClick, which subclasses override to pick
 * a different editor.
 */
namespace VcrApp.UC.ReportEditor.Condition
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using Code.Controllers;
    using Code.Helpers;
    using Entities.ReportEntities;
    using VcrUtilsLib.LogsController;


    /// <summary>
    /// Interaction logic for ConditionUiElement.xaml
    /// </summary>
    public partial class ConditionUiElement : UserControl
    {
        public static readonly DependencyProperty SectionProperty =
            DependencyProperty.Register("Section", typeof(string), typeof(ConditionUiElement),
            new FrameworkPropertyMetadata(""));

        public static readonly DependencyProperty DescriptionNameProperty = DependencyProperty.Register(
                "DescriptionName",
                typeof(string), typeof(ConditionUiElement),
                new FrameworkPropertyMetadata(""));

        /// <summary>
        /// A grade of -1 means no template matched, and BrushesPool keeps a light grey brush for
        /// it.
        /// </summary>
        public static readonly DependencyProperty GradeProperty =
            DependencyProperty.Register("Grade", typeof(double), typeof(ConditionUiElement), new FrameworkPropertyMetadata(-1d));

        public static readonly DependencyProperty SizeProperty =
            DependencyProperty.Register("Size", typeof(int), typeof(ConditionUiElement), new FrameworkPropertyMetadata(150));

        public string DescriptionTag
        {
            get
            {
                return TextTextBlock.Text;
            }
            set
            {
                TextTextBlock.Text = value;
            }
        }

        public string DescriptionNew { get; set; }

        public DependencyObject ParentObject { get; set; }

        public bool ContainImages { get; set; }

        public double Grade
        {
            get { return Convert.ToDouble(GetValue(GradeProperty)); }
            set
            {
                SetValue(GradeProperty, value);
					// ContainImages must already be set before Grade, as Load does, because it
					// decides between the image label and an empty string for an ungraded cell.
					if (Grade == -1)
					{
                        if (ContainImages)
                        {
                            NumericValueTextBlock.Text = VcrLocalization.Localization.LocalizationController.Translate(VcrLocalization.Localization.LocalizedContentConfig.ImageString);
                        }
                        else
                        {
                            NumericValueTextBlock.Text =
                                "";
                        }
					}
					else
					{
						NumericValueTextBlock.Text = value.ToString();
					}

                try
                {
                    // refresh touches named child controls and UiController; any exception it
                    // throws is dropped, so setting a grade never fails.
                    refresh();
                }
                catch
                {

                }
            }
        }

        public SolidColorBrush Fill
        {
            get
            {
                // Fill follows Grade through the half-step rounding in BrushesPool, so a grade of
                // 2.3 uses the brush stored for 2.0.
                return BrushesPool.GetBrush(Grade);
            }
        }

        public SolidColorBrush HighlightFill
        {
            get
            {
                return BrushesPool.GetHighlightBrush(Grade);
            }
        }

        public bool IsActive { get; set; }

        public Canvas Canvas { get; set; }

        public string DescriptionName
        {
            get { return Convert.ToString(GetValue(DescriptionNameProperty)); }
            set
            {
                SetValue(DescriptionNameProperty, value);
            }
        }

        public string Section
        {
            get { return Convert.ToString(GetValue(SectionProperty)); }
            set
            {
                SetValue(SectionProperty, value);
                // Only this setter applies Size, so Size must hold its final value when Section is
                // set; with the default of 150 the rectangle is 122 wide and the element 150.
                MainRectangle.Width = Size - 28;
                this.MainGrid.Width = this.Size;
                this.Width = this.Size;
            }
        }

        public int Size
        {
            get { return Convert.ToInt32(this.GetValue(SizeProperty)); }
            set
            {
                this.SetValue(SizeProperty, value);
            }
        }
        public ConditionUiElement()
        {
            InitializeComponent();
            // Each element starts with its own canvas, and the mouse handlers below are attached
            // to it; a canvas assigned later through the Canvas property does not get them here.
            Canvas = new Canvas();
            this.Canvas.MouseEnter += this.ConditionUiElement_OnMouseEnter;
            this.Canvas.MouseLeave += this.ConditionUiElement_OnMouseLeave;
            this.Canvas.MouseDown += this.ConditionUiElement_OnMouseDown;
            var bind = new Binding();
            bind.Source = this;
            bind.Path = new System.Windows.PropertyPath("Grade");
            bind.Converter = UIUtils.GradeToStringConverter.Instance;
            // Shows Grade in the number text through the grade converter.
            this.NumericValueTextBlock.SetBinding(TextBlock.TextProperty, bind);

            ContainImages = false;
        }

        public void Load(System.Collections.Generic.List<ConditionTemplate> conditionTemplates)
        {
            // A null or empty list leaves the current grade, image flag and canvas untouched.
            if (conditionTemplates == null || conditionTemplates.Count == 0) return;
            var template = ConditionTemplatesSearchHelper.FindTemplate(conditionTemplates, Section, DescriptionName);
            if (template == null)
            {
                ContainImages = false;
                // With no template the element returns to the ungraded -1 state, and
                // DescriptionNew keeps whatever value it had.
                Grade = -1;
            }
            else
            {
                ContainImages = template.ImagesEntries.Count > 0;
                // Setting Grade already reloads the canvas through refresh; the call below reloads
                // it again after DescriptionNew is set.
                Grade = GradingCalculationHelper.Instance.Calculate(template.Condition, template.Severity);
                DescriptionNew = template.DescriptionNew;
            }
            UiController.LoadCanvas(Canvas, this);
        }

        public void OnMouseEnter(string descriptionName, string descriptionTag)
        {
            // Searches the current report's templates rather than the list last passed to Load, so
            // the panel shows the report as it is now.
            var conditionTemplate =
                 ConditionTemplatesSearchHelper.FindTemplate(
                     ContentController.ReportsController.CurrentReport.VehicleCondition.ConditionTemplates, Section,
                     descriptionName);
            if (conditionTemplate != null)
            {
                UiController.SetInfoToPanel(conditionTemplate, descriptionTag);
            }
            else
            {
                // With no template, the panel gets the raw names plus DescriptionNew and the
                // section.
                UiController.SetInfoToPanel(descriptionName, descriptionTag, DescriptionNew, this.Section);
            }
            HighlightIn();
            UiController.HighlightAssignedCanvas(this.Canvas, this, DescriptionName);
        }

        public void HighlightIn()
        {
            MainRectangle.Fill = HighlightFill;
            this.Background = HighlightFill;
        }

        public void HighlightOut()
        {
            MainRectangle.Fill = Fill;
            this.Background = Fill;
        }

        public void OnMouseLeave()
        {
            UiController.ResetInfoPanel();
            HighlightOut();
            UiController.AssignedCanvasLeave(this.Canvas, this);
        }

        private void ConditionUiElement_OnMouseEnter(object sender, MouseEventArgs e)
        {
			// Hover and click act only when no ParentObject is set; the leave handler runs either
			// way.
			if (ParentObject == null)
			{
				this.OnMouseEnter(DescriptionName, DescriptionTag);
			}
        }

        private void ConditionUiElement_OnMouseLeave(object sender, MouseEventArgs e)
        {
            this.OnMouseLeave();
        }
        
        private void ConditionUiElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
			if (ParentObject == null)
			{
				try
				{
					// The panel is frozen before the editor opens, and a failure in either step is
					// logged rather than rethrown.
					WindowsController.ReportEditor.Condition.ConditionInformationPanel.SetFrozen();
					TemplatedClick(DescriptionName);
				}
				catch (System.Exception exception)
				{
					LogsController.Write(this.GetType(), exception);
				}
			}
        }

        public virtual void TemplatedClick(string description)
        {
            // The editor receives the element itself plus its section, description name and
            // DescriptionNew under these string keys, and the small editor strategy is set before
            // Show.
            var arguments = new System.Collections.Generic.Dictionary<string, object>();
            arguments.Add("Sender", this);
            arguments.Add("Section", this.Section);
            arguments.Add("Description", this.DescriptionName);
            arguments.Add("DescriptionNew", this.DescriptionNew);
            UiController.EditorsWindowsController.SetStrategy(
                EditorsWindowsController
                    .GetSmallEditorWindowStrategy());
            UiController.EditorsWindowsController.Show(arguments);
        }

        /// <summary>
        /// Reapplies the normal fill, not the highlight one, and reloads the canvas, so a refresh
        /// while hovered drops the highlight.
        /// </summary>
        private void refresh()
        {
            MainRectangle.Fill = Fill;
            this.Background = Fill;
            UiController.LoadCanvas(Canvas, this);
        }

        private void TextTextBlock_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Redraws whenever TextTextBlock becomes visible again, so fills set while it was
            // hidden are applied.
            if ((bool) e.NewValue)
            {
                refresh();
            }
        }
    }
}
