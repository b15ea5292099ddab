/*
 * Contract pairing a check for whether synchronization is needed with the synchronization itself.
 */
namespace VcrApp.Code.Controllers
{
    public interface ILookUpsSynchronizationBridge
    {
        bool IsNeedSynchronize();

        void Synchronize();
    }
}
