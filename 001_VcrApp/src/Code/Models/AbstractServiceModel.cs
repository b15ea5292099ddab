/*
 * Empty abstract base for service models; its protected constructor permits construction only
 * through derived classes.
 */
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Entities.ReportEntities;
using VcrApp.Entities.ServiceEntities;

namespace VcrApp.Code.Models
{
    public abstract class AbstractServiceModel
    {
        protected AbstractServiceModel()
        {
        }
    }
}
