/*
 * Replaces the element's item list in the binder with the new look-ups, then has the element
 * refill itself.
 */
using VcrApp.Entities.ServiceEntities;
using System.Collections.ObjectModel;
using VcrApp.UC.ReportEditor.Condition;
using VcrApp.Code.Controllers;

namespace VcrApp.UC.ReportEditor.Condition.RefreshingStrategies
{
	public class RefillingRefreshingStrategy : IRefreshingStrategy
	{
		public void Refresh(IResponsiveUIElement fillableElement, ObservableCollection<ILookUp> lookUps)
		{
			// The list is assigned first so that RefreshFilling sees the new look-ups.
			ContentController.ReportsController.Binder.MainInformationElementsDictionary[fillableElement].ItemsList = lookUps;
			fillableElement.RefreshFilling();
		}
	}

}
