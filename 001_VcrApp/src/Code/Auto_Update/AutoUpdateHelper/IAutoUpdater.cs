/*
 * Contract for components exposing a single parameterless Update operation.
 */
namespace VcrApp.Code.Auto_Update.AutoUpdateHelper
{
    public interface IAutoUpdater
    {
        void Update();
    }
}
