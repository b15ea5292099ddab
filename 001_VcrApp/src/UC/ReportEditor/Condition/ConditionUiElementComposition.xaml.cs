/*
 * Shows one condition item as a left half and a right half under a shared title. GroupDescription
 * builds the "left_" and "right_" keys. The mouse handlers use these keys, and so does Load when
 * it looks up each side's template in the current report's vehicle condition. SectionName and
 * GroupDescription therefore have to be set before Load runs. Hovering either half highlights the
 * title rectangle, and a press passes that side's key to the half.
 */
using System .Windows ;
using System .Windows .Controls ;
using System .Windows .Input ;
using System .Windows .Media ;
using VcrApp .Code .Controllers ;
using VcrApp .Code .Helpers ;

namespace VcrApp .UC .ReportEditor .Condition 
{
  /// <summary> 
  /// Interaction logic for ConditionUiElementComposition.xaml 
  /// </summary> 
  public partial class ConditionUiElementComposition : UserControl 
  {
    /// <summary>
    /// Backing values for the two properties below; the group description feeds every side key.
    /// </summary>
    private string _groupDescription;
    private string _groupDescriptionTag;

    public string Caption 
    {
      get
      {
        return CaptionTextBlock.Text;
      }
      set
      {
        CaptionTextBlock.Text = value;
      }
    }

    public string GroupDescription
    {
      get
      {
        return _groupDescription;
      }
      set
      {
        _groupDescription = value;
        // Each half gets its own key, e.g. "door" yields "right_door" and "left_door", matching
        // the keys Load searches for.
        Right.DescriptionName = "right_" + _groupDescription;
        Left.DescriptionName = "left_" + _groupDescription;
      }
    }

    public string GroupDescriptionTag
    {
      get
      {
        return _groupDescriptionTag;
      }
      set
      {
        _groupDescriptionTag = value;
        // The given value is only stored; the halves always get the fixed tags "L" and "R", and
        // the value is appended to the hover text instead.
        Left.DescriptionTag = "L";
        Right.DescriptionTag = "R";
      }
    }

    public string SectionName { get; set; }

    public ConditionUiElementComposition ()
    {
      InitializeComponent ();
      Left.ParentObject = this;
      // Minimum widths are cleared so both halves can shrink to the space the layout gives them.
      Left.MainRectangle.MinWidth = 0d;
      Right.MainRectangle.MinWidth = 0d;
      Right.ParentObject = this;
      // The handlers read GroupDescription and GroupDescriptionTag when the event fires, so values
      // set after construction are the ones used.
      Left.MouseEnter += (o, args) =>
        {
          ((ExtendedConditionUiElement)o).OnMouseEnter("left_" + GroupDescription, "Left  " + GroupDescriptionTag);
          FillTitleIn();
        };
      Left.MouseLeave += (o, args) =>
        {
          ((ExtendedConditionUiElement)o).OnMouseLeave();
          FillTitleOut ();
        };
      Left.MouseDown += (o, args) => ((ExtendedConditionUiElement) o).TemplatedClick("left_" + GroupDescription);
      Right.MouseEnter += (o, args) =>
        {
          ((ExtendedConditionUiElement)o).OnMouseEnter("right_" + GroupDescription, "Right  " + GroupDescriptionTag);
          FillTitleIn();
        };
      Right.MouseLeave += (o, args) =>
        {
          ((ExtendedConditionUiElement)o).OnMouseLeave();
          FillTitleOut ();
        };
      Right.MouseDown += (o, args) => ((ExtendedConditionUiElement) o).TemplatedClick("right_" + GroupDescription);
    }

    private void FillTitleIn()
    {
        // Painted with the pool's highlight brush for grade -1, the same value Load gives a side
        // with no template; FillTitleOut restores the plain brush for that grade.
        TitleRectangle.Fill = BrushesPool.GetHighlightBrush(-1d);
    }

    private void FillTitleOut ()
    {
        TitleRectangle.Fill = BrushesPool.GetBrush (-1d);
        
    }

    public void Load ()
    {
      Left.Section = SectionName;
      Right.Section = SectionName;
      var 
          current = 
              ContentController.ReportsController.CurrentReport.VehicleCondition;
      var left = ConditionTemplatesSearchHelper.FindTemplate(current.ConditionTemplates, SectionName, "left_" + GroupDescription);
      var right = ConditionTemplatesSearchHelper.FindTemplate(current.ConditionTemplates, SectionName, "right_" + GroupDescription);
      // A side with no stored template gets grade -1 and no image marker; otherwise its grade is
      // calculated from the template's condition and severity.
      if (left == null)
      {
          Left.Grade = -1;
          Left.ContainImages = false;
      }
      else
      {
          Left.ContainImages = left.ImagesEntries.Count > 0;
          Left.Grade = GradingCalculationHelper.Instance.Calculate(left.Condition, left.Severity);
      }
      if (right == null)
      {
          Right.ContainImages = false;
          Right.Grade = -1;
      }
      else
      {
          Right.ContainImages = right.ImagesEntries.Count > 0;
          Right.Grade = GradingCalculationHelper.Instance.Calculate(right.Condition, right.Severity);
      }
      // Canvases are loaded last, after both sides have their section, grade and image flag.
      UiController.LoadCanvas(Left.Canvas, Left);
      UiController.LoadCanvas(Right.Canvas, Right);
    }
  }
}
