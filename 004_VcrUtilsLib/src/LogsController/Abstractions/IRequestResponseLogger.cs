/*
 * A log destination with separate calls for request text and response text.
 */
namespace VcrUtilsLib.LogsController.Abstractions
{
    public interface IRequestResponseLogger : ILogDestination
    {
        void SaveRequest(string s);

        void SaveResponse(string s);
    }
}
