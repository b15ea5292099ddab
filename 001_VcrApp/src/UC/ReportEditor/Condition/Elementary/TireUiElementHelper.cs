/*
 * Helpers that turn a tread string into a whole number and into display text.
 */
using VcrApp.Entities.ReportEntities;
using ServiceStack;

namespace VcrApp.UC.ReportEditor.Condition.Elementary
{
	public class TireUiElementHelper
	{
		/// <summary>
		/// Takes the part before the first slash, so 8/32 gives 8. Null, empty or unparseable text
		/// such as n/a gives 0.
		/// </summary>
		public static int GetTreadNumber(string tread)
		{
			int result = 0;
			if (!string.IsNullOrEmpty(tread))
			{
				var explode = tread.Split('/');
				int.TryParse(explode[0], out result);
			}

			return result;
		}

		/// <summary>
		/// A null, empty or NOT SPECIFIED tread is shown as n/a.
		/// </summary>
		public static string GetCleanTread(Tire tire)
		{
			if (tire.Tread.IsNullOrEmpty() || tire.Tread == "NOT SPECIFIED")
			{
				return "n/a";
			}

			return tire.Tread;
		}

		public static string GetCleanTread(string tread)
		{
			if (tread.IsNullOrEmpty() || tread == "NOT SPECIFIED")
			{
				return "n/a";
			}

			return tread;
		}
	}
}
