/*
 * Returns a control's default text by asking the system model for the default stored under its
 * name.
 */
using VcrApp.Code.Controllers.ServiceControllers;

namespace VcrApp.UC
{
    public class SystemDefaultSelectionStrategy : IDefaultSelectionStrategy
    {
        public string GetDefaultText( string name )
        {
            return ServiceController.SystemModel.GetDefault( name );
        }
    }
}
