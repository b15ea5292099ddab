/*
 * Shows one tire's status, tread, rim size, template and manufacturer, draws a condition bar and
 * fills a background rectangle with a grade colour. Set writes new values to both the text blocks
 * and a Tire. Load only displays an existing Tire, and Default shows system defaults. All three
 * end in SetColors, which keeps Fill and Highlight current for the mouse enter and leave handlers.
 * A left click opens the tires editor window with this tire's Description and full flag.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using VcrApp.Code.Controllers;
using VcrApp.Code.Helpers;
using VcrApp.UC.ReportEditor.Condition;
using VcrApp.Entities.ReportEntities;
using VcrUtilsLib.Helpers.Optimization;

namespace VcrApp.UC.ReportEditor.Condition.Elementary
{
	public partial class TireUiElement : UserControl, ITireDecorator
	{
		/// <summary>
		/// These brushes are shared by every instance, and SetColors and Default fall back to them
		/// when there is no tread number.
		/// </summary>
		public static readonly Brush DefaultHighlight = new SolidColorBrush(Colors.Gray);
		public static readonly Brush DefaultFill = new SolidColorBrush(Colors.LightGray);

		public string Description { get; set; }

		public Brush Highlight = DefaultHighlight;
		public Brush Fill = DefaultFill;
		/// <summary>
		/// Passed to the tires editor as the "Full" argument when the control is clicked.
		/// </summary>
		public bool full;

		public TireUiElement()
		{
			InitializeComponent();

			GeneralRectangle.Fill = Fill;
		}

		#region |   Methods   |

		/// <summary>
		/// The Tire receives the raw tread while the text block shows the cleaned one, so an empty
		/// or NOT SPECIFIED tread is stored as given but displayed as n/a.
		/// </summary>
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
			var tnumber = TireUiElementHelper.GetTreadNumber(tread);

			SetConditionRectangle(tnumber, status);
			SetColors(tnumber, status);
		}

		/// <summary>
		/// A tread number of 0, which is also what unparseable tread text gives, skips grading and
		/// restores the default brushes.
		/// </summary>
		private void SetColors(int treadNumber, string status)
		{
			if (treadNumber == 0)
			{
				Fill = DefaultFill;
				Highlight = DefaultHighlight;
				GeneralRectangle.Fill = Fill;
				return;
			}

			var grade = GradingCalculationHelper.Instance.Calculate(treadNumber.ToString(), status);

			Fill = BrushesPool.GetBrush(grade);
			Highlight = BrushesPool.GetHighlightBrush(grade);
			GeneralRectangle.Fill = Fill;
		}

		/// <summary>
		/// The bar is 3 units wide per tread number, 1.5 per number for a flat tire and 0 for bald
		/// or missing. For example, tread 8/32 gives a width of 24, or 12 when flat.
		/// </summary>
		private void SetConditionRectangle(int number, string status)
		{
			double width = 3;

			if (status == "bald" || status == "missing")
			{
				width = 0;
			}
			else if (status == "flat")
			{
				width = width / 2;
			}

			ConditionRectangle.Width = width * number;
		}

		public void Load(Tire tire)
		{
			StatusTextBlock.Text = tire.Status;
			TreadTextBlock.Text = TireUiElementHelper.GetCleanTread(tire);
			SizeTextBlock.Text = tire.RimSize;
			TemplateTextBlock.Text = tire.Template;
			ManufacturerTextBlock.Text = tire.Manufacturer;

			var tnumber = TireUiElementHelper.GetTreadNumber(tire.Tread);

			SetConditionRectangle(tnumber, tire.Status);
			SetColors(tnumber, tire.Status);
		}

		#endregion |   Methods   |

		/// <summary>
		/// Swaps the background to Highlight while the pointer is over the control; the leave
		/// handler puts Fill back.
		/// </summary>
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
			var args = new System.Collections.Generic.Dictionary<string, object>();

			args.Add("Section", "Tires");
			args.Add("Description", Description);
			args.Add("Full", (sender as TireUiElement).full);

			// Show runs with the tires editor strategy that is set just before it.
			UiController.EditorsWindowsController.SetStrategy(EditorsWindowsController.GetTiresEditorWindowStrategy());
			UiController.EditorsWindowsController.Show(args);
		}

		public void Default()
		{
			var converter = DefaultSelectionStrategiesProvider.SystemDefaultSelectionStrategy;

			string treadValue = converter.GetDefaultText("tread_wear_inches");
			string statusValue = converter.GetDefaultText("tread_wear_status");

			// A spare gets its own default status and an n/a tread. Since n/a parses to tread
			// number 0, SetColors below keeps the default brushes.
			if (Description.AreEqualInLowCase("spare"))
			{
				statusValue = converter.GetDefaultText("tread_wear_status_spare");
				treadValue = "n/a";
			}

			StatusTextBlock.Text = statusValue;
			// Set directly to 0 rather than through SetConditionRectangle, so the bar stays hidden
			// whatever the default tread is.
			ConditionRectangle.Width = 0;
			ManufacturerTextBlock.Text = converter.GetDefaultText("tire_manufacturer");
			TreadTextBlock.Text = treadValue;
			TemplateTextBlock.Text = converter.GetDefaultText("tire_formula");

			Fill = DefaultFill;
			Highlight = DefaultHighlight;
			SetColors(TireUiElementHelper.GetTreadNumber(treadValue), statusValue);
		}
	}
}
