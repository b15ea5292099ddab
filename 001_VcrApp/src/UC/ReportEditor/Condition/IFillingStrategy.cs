/*
 * Strategy contract for populating a responsive element: Fill runs inside a ServiceContext
 * transaction supplied by the caller with a master id, while RefreshFilling takes only the
 * element.
 */
using VcrApp.Code.Models;
using VcrApp.Entities.ServiceEntities;

namespace VcrApp.UC.ReportEditor.Condition
{
    public interface IFillingStrategy
    {
        void Fill(TransactionObject<ServiceContext> transaction, IResponsiveUIElement element, long masterId);

        void RefreshFilling(IResponsiveUIElement responsiveComboBox);
    }
}
