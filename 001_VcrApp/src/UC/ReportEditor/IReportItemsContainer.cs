/*
 * Contract for anything holding a settable observable collection of report items.
 */
using System.Collections.ObjectModel;

namespace VcrApp.UC.ReportEditor
{
    public interface IReportItemsContainer<T>
    {
        ObservableCollection<T> ReportItems { get; set; }
    }
}
