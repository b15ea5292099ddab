using VcrApp.Entities.ServiceEntities;
using System.Collections.ObjectModel;
using VcrApp.UC.ReportEditor.Condition;

namespace VcrApp.UC.ReportEditor.Condition.RefreshingStrategies
{
	public class RefillingRefreshingStrategy : IRefreshingStrategy
	{
		public void Refresh(IResponsiveUIElement fillableElement, ObservableCollection<ILookUp> lookUps)
		{
			ReportsController.Binder.MainInformationElementsDictionary[fillableElement].ItemsList = lookUps;
			fillableElement.RefreshFilling();
		}
	}

}
