/*
 * Holds one shared instance of each refreshing strategy, both created once by the static
 * constructor; the setters allow either one to be replaced for all callers.
 */
namespace VcrApp.UC.ReportEditor.Condition.RefreshingStrategies
{
	public static class RefreshingStrategiesProvider
	{
		public static IRefreshingStrategy RefillingRefreshingStrategy { get; set; }
		public static IRefreshingStrategy IgnoreRefreshingStrategy { get; set; }

		static RefreshingStrategiesProvider()
		{
			RefillingRefreshingStrategy = new RefillingRefreshingStrategy();
			IgnoreRefreshingStrategy = new IgnoreRefreshingStrategy();
		}
	}
}
