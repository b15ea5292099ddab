/*
 * A refreshing strategy that does nothing, for elements whose items should stay as they are when
 * the look-ups change.
 */
using VcrApp.Entities.ServiceEntities;
using System.Collections.ObjectModel;
using VcrApp.UC.ReportEditor.Condition;

namespace VcrApp.UC.ReportEditor.Condition.RefreshingStrategies
{
	public class IgnoreRefreshingStrategy : IRefreshingStrategy
	{
		public void Refresh(IResponsiveUIElement fillableElement, ObservableCollection<ILookUp> lookUps)
		{

		}
	}
}
