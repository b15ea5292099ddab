/*
 * Maps a numeric grade to the fill brush and the highlight brush used to draw it. The static
 * constructor builds both tables once, on first use. It adds a fixed -1 entry for the ungraded
 * state, then one pair per row of the service's grading map, with colours parsed from the stored
 * strings. Any failure is logged, and whatever entries were already added stay in place. Lookups
 * round the grade down to a half step before matching, and a grade with no entry gets a fresh
 * default brush rather than null.
 */
namespace VcrApp.UC.ReportEditor.Condition
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows.Media;
	using Code.Controllers.ServiceControllers;
	using VcrUtilsLib.LogsController;

	public static class BrushesPool
	{
	    private static Dictionary<double, SolidColorBrush> Brushes;
        private static Dictionary<double, SolidColorBrush> HighlightBrushes;

        public static SolidColorBrush GetHighlightBrush(double value)
        {
            // Rounds down to a multiple of 0.5, so 3.7 becomes Floor(7.4)/2 = 3.5 and -1 stays -1;
            // only map keys on a half step can ever match.
            value = System.Math.Floor(value*2)/2;
            if (HighlightBrushes.ContainsKey(value))
            {
                return HighlightBrushes[value];
            }
            return new SolidColorBrush();
        }
        public static SolidColorBrush GetBrush(double value)
	    {
            value = System.Math.Floor(value * 2) / 2;
	        if(Brushes.ContainsKey(value))
	        {
	            return Brushes[value];
	        }
            return new SolidColorBrush();
	    }
        
        static BrushesPool()
        {
            Brushes = new Dictionary<double, SolidColorBrush>();
            HighlightBrushes = new Dictionary<double, SolidColorBrush>();
            // The -1 entries are added before the service query, so ungraded elements still get a
            // colour if the query fails.
            Brushes.Add(-1d, new SolidColorBrush(Colors.LightGray));
            HighlightBrushes.Add(-1d, new SolidColorBrush(Colors.DimGray));
            try
            {
                ServiceController.ServiceModel.VoidWithServiceContext((context) =>
               {
                   try
                   {
                       foreach (var schema in context.VisualisationGradingMaps.ToArray())
                       {
                           // Keys come straight from the grading column, so a duplicate or a row
                           // graded -1 makes Add throw; the inner catch logs it and the remaining
                           // rows are skipped.
                           Brushes.Add(schema.grading,
                               new SolidColorBrush(
                                   Code.Helpers.GradingCalculationHelper.Instance.ColorFromString(schema.color)));
                           HighlightBrushes.Add(schema.grading,
                                new SolidColorBrush(
                                    Code.Helpers.GradingCalculationHelper.Instance.ColorFromString(schema.highlight_color)));
                       }
                   }
                   catch (System.Exception e2)
                   {
                       LogsController.Write(typeof (BrushesPool), e2);
                   }
               });
            }
            catch(System.Exception e)
            {
                LogsController.Write(typeof(BrushesPool), e);
            }
        }
	}
}
