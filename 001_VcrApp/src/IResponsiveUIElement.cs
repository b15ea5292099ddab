/*
 * Extends the report-editor element with lookup-driven behaviour: an element carries an id, a
 * lookup array and an items source, and its filling, default selection and refreshing are
 * delegated to strategy objects plugged in through the three setter methods. IdChanging is a
 * delegate property rather than an event, so any holder can replace or clear it.
 */
using System.Collections;
using VcrApp.Code;
using VcrApp.Entities.ServiceEntities;
using VcrApp.UC;
using VcrApp.UC.ReportEditor.Condition;
using VcrApp.UC.ReportEditor.Condition.RefreshingStrategies;

namespace VcrApp
{
    public interface IResponsiveUIElement : IReportEditorInterfaceElement
    {
        bool isLoaded { get; set; }

        System.EventHandler<IdChangingEventArgs> IdChanging { get; set; }

        bool Grouping { get; set; }

        long Id { get; set; }
        IReportEditorInterfaceElement Dependency { get; set; }

        ILookUp[] LookUpsContainer { get; set; }

        IEnumerable ItemsSource { get; set; }

        bool? IsSynchronizedWithCurrentItem { get; set; }

        void SelectDefault();
        void SetFillingStrategy(IFillingStrategy strategy);
        void SetDefaultSelectionStrategy(IDefaultSelectionStrategy strategy);
        void SetRefreshingStrategy(IRefreshingStrategy strategy);

        void RefreshFilling();

        void SelectLast();
        ILookUp Value { get; }
    }
}
