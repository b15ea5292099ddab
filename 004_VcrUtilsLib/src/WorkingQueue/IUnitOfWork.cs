/*
 * Contract with a single parameterless Do method and nothing else.
 */
namespace VcrUtilsLib.WorkingQueue
{
    public interface IUnitOfWork
    {
        void Do();
    }
}
