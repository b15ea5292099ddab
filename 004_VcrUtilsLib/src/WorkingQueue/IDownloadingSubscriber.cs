/*
 * A named receiver whose LoadingDone method matches the EventHandler type of IAwaitableFile.Done.
 */
namespace VcrUtilsLib.WorkingQueue
{
    public interface IDownloadingSubscriber
    {
        string Name { get; }

        void LoadingDone(object sender, AwaitableWorkFinishedArgs e);
    }
}
