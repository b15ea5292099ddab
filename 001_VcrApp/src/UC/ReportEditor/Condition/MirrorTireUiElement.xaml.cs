/*
 * Displays one tire's status, tread, size, template and manufacturer, and colours the tile from a
 * grade worked out from tread and status. Set writes new values to both the text blocks and the
 * given Tire. Load only reads a Tire back into the display, and Default fills the text from system
 * defaults. Set and Load end by sizing the condition bar and picking the Fill and Highlight
 * brushes, and Default picks the brushes too. The mouse handlers swap between those brushes, and a
 * left click opens the tires editor for this tire's description.
 */
using System .Collections .Generic ;
using System .Linq ;
using System .Text ;
using System .Windows ;
using System .Windows .Controls ;
using System .Windows .Media ;
using VcrApp .Code .Controllers ;
using VcrApp .Code .Helpers ;
using VcrApp .Entities .ReportEntities ;
using VcrApp .UC .ReportEditor .Condition .Elementary ;
using VcrUtilsLib .Helpers .Optimization ;
using System.Windows.Input;
using System.ComponentModel;

namespace VcrApp .UC .ReportEditor .Condition 
{
  /// <summary> 
  /// Interaction logic for MirrorTireUiElement.xaml 
  /// </summary> 
  public partial class MirrorTireUiElement : UserControl , ITireDecorator 
  {
    public static readonly Brush DefaultHighlight = new SolidColorBrush(Colors.Gray);
    public static readonly Brush DefaultFill = new SolidColorBrush(Colors.LightGray);

    /// <summary>
    /// Passed to the tires editor as "Full" when the tile is clicked.
    /// </summary>
    public bool full;

    public string Description { get; set; }

    /// <summary>
    /// Current brushes; the hover handlers switch GeneralRectangle between them, so SetColors must
    /// update both.
    /// </summary>
    public Brush Highlight = DefaultHighlight,
        Fill = DefaultFill;

    public MirrorTireUiElement()
    {
      InitializeComponent ();
      GeneralRectangle.Fill = Fill;
    }

    public void Set(string status, string tread, string template, string rimsize, string manufacturer, Tire tire)
    {
      StatusTextBlock.Text = status;
      tire.Status = status;
      TreadTextBlock.Text = TireUiElementHelper.GetCleanTread(tread);
      tire.Tread = tread;
      SizeTextBlock.Text = rimsize;
      tire.RimSize = rimsize;
      TemplateTextBlock.Text = template;
      tire.Template = template;
      ManufacturerTextBlock.Text = manufacturer;
      tire.Manufacturer = manufacturer;
      int id = TireUiElementHelper.GetTreadNumber(tread);
      SetConditionRectangle(id, status);
      SetColors(id, status);
    }

    private void SetColors(int treadNumber, string status)
    {
      // Tread number 0 falls back to the gray defaults without calculating a grade.
      if (treadNumber == 0)
      {
        Fill = DefaultFill;
        Highlight = DefaultHighlight;
        GeneralRectangle.Fill = Fill;
        return;
      }
      double grade = GradingCalculationHelper.Instance.Calculate(treadNumber.ToString(), status);
      Fill = BrushesPool.GetBrush(grade);
      Highlight = BrushesPool.GetHighlightBrush(grade);
      GeneralRectangle.Fill = Fill;
    }

    private void SetConditionRectangle(int number, string status)
    {
      // Bar width is 3 per tread unit, halved for a flat tire and 0 for bald or missing, e.g.
      // tread 8 gives 24, or 12 when flat.
      double multiplier = 3;
      if (status == "bald" || status == "missing")
      {
        multiplier = 0;
      }
      else if (status == "flat")
      {
        multiplier /= 2;
      }
      ConditionRectangle.Width = multiplier * number;
    }

    public void Load(Tire tire)
    {
      StatusTextBlock.Text = tire.Status;
      TreadTextBlock.Text = TireUiElementHelper.GetCleanTread(tire);
      SizeTextBlock.Text = tire.RimSize;
      TemplateTextBlock.Text = tire.Template;
      ManufacturerTextBlock.Text = tire.Manufacturer;
      int id = TireUiElementHelper.GetTreadNumber(tire.Tread);
      SetConditionRectangle(id, tire.Status);
      SetColors(id, tire.Status);
    }

    private void Grid_MouseEnter(object sender, MouseEventArgs e)
    {
      GeneralRectangle.Fill = Highlight;
    }

    private void Grid_MouseLeave(object sender, MouseEventArgs e)
    {
      GeneralRectangle.Fill = Fill;
    }

    private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // Full is read from the clicked control itself, and Section is always "Tires".
        var param = new Dictionary<string, object>
                        {
                            {"Section", "Tires"},
                            {"Description", Description},
                            {"Full", ((MirrorTireUiElement) sender).full}
                        };
        // The strategy is set before Show so the tires editor window handles these parameters.
        UiController.EditorsWindowsController.SetStrategy(EditorsWindowsController.GetTiresEditorWindowStrategy());
        UiController.EditorsWindowsController.Show(param);
    }

    public void Default()
    {
        SystemDefaultSelectionStrategy strategy =
            DefaultSelectionStrategiesProvider.SystemDefaultSelectionStrategy;
        var tread = strategy.GetDefaultText("tread_wear_inches");
        var status = strategy.GetDefaultText("tread_wear_status");
        // A spare uses its own default status and shows "n/a" as its tread.
        if (Description.AreEqualInLowCase("spare"))
        {
            status = strategy.GetDefaultText("tread_wear_status_spare");
            tread = "n/a";
        }
        StatusTextBlock.Text = 
            status;
        // The bar is cleared directly here rather than through SetConditionRectangle, and the size
        // text keeps its current value.
        ConditionRectangle.Width = 0;
        ManufacturerTextBlock.Text =
            strategy.GetDefaultText("tire_manufacturer"); ;
        TreadTextBlock.Text = 
            tread; ;
        TemplateTextBlock.Text =
            strategy.GetDefaultText("tire_formula");
        // Reset first; SetColors then replaces both brushes when the default tread yields a
        // nonzero tread number.
        Fill = DefaultFill;
        Highlight = DefaultHighlight;
        SetColors(TireUiElementHelper.GetTreadNumber(tread), status);
    }
  }
}
