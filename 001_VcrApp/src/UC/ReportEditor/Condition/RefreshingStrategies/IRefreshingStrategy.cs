/*
 * Strategy contract that refreshes a responsive element from an observable collection of lookups.
 */
using System.Collections.ObjectModel;
using VcrApp.Entities.ServiceEntities;

namespace VcrApp.UC.ReportEditor.Condition.RefreshingStrategies
{
    public interface IRefreshingStrategy
    {
        void Refresh(IResponsiveUIElement fillablElement, ObservableCollection<ILookUp> lookUps);
    }
}
