/*
 * A queue exposed as an ObservableCollection of new()-constructible IAwaitableFile items, plus
 * DownloadFast, which takes any IAwaitableFile, not only T.
 */
using System.Collections.ObjectModel;

namespace VcrUtilsLib.WorkingQueue
{
    public interface ILoadingQueue<T> where T : IAwaitableFile, new()
    {
        ObservableCollection<T> Queue { get; }

        bool DownloadFast(IAwaitableFile image);
    }
}
