/*
 * The output target that ConsoleHelper hands each timestamped message to.
 */
namespace VcrUtilsLib.Helpers.IO
{
    public interface IConsoleHelperStrategy
    {
        void SetMessage(string message);
    }
}
