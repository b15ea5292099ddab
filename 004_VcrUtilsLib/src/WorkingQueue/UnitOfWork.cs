/*
 * Prepares one file download for a subscriber and runs it on a background task. It reuses a queued
 * file whose name matches case-insensitively, or builds a new one with a URL from the delegate,
 * and then hands it to the queue's DownloadFast.
 */
namespace VcrUtilsLib.WorkingQueue
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using VcrUtilsLib.Helpers.MVVC;
    using VcrUtilsLib.Helpers.Optimization;

    public class UnitOfWork<T> : IUnitOfWork
        where T : IAwaitableFile, new()
    {
        private ILoadingQueue<T> _loadingQueueInstance;
        private readonly IDownloadingSubscriber _item;

        public EventHandler Done { get; set; }
        public IAwaitableFile File { get; set; }

        public UnitOfWork(ILoadingQueue<T> loadingQueueInstance, IDownloadingSubscriber item, Func<String, String> getUrlDelegate)
        {
            _loadingQueueInstance = loadingQueueInstance;
            _item = item;

            File = _loadingQueueInstance.Queue.FirstOrDefault(x => x != null && x.Name.AreEqualInLowCase(item.Name));

            if (File == null)
            {
                var url = getUrlDelegate(_item.Name);
                // For a struct T its default value is used, boxed, and for a class a new instance
                // is created.
                File = default(T) != null ? default(T) : new T();
                File.Url = url;
                File.Name = _item.Name;
            }

            File.Downloaded = false;
        }

        public void Do()
        {
            Task.Factory.StartNew(() =>
            {
                // The subscriber is attached before the download, so a completion raised during
                // DownloadFast reaches it. Done fires after DownloadFast returns, on the task's
                // thread.
                File.Done += _item.LoadingDone;
                _loadingQueueInstance.DownloadFast(File);

                if (Done != null)
                {
                    Done(this, new EventArgs());
                }
            });
        }
    }
}
