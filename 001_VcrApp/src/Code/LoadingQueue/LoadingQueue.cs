/*
 * Downloads image files with a pool of background workers and also offers a priority path for
 * single images. AwaitableImage performs one download with retries. LoadingQueue<T> keeps one
 * static instance per item type and shares an observable item list among its workers, each of
 * which takes every ThreadsCount-th entry. It counts finished items for progress and raises
 * Finished when all workers complete or the run aborts. A background poll pauses the workers while
 * SubscribeIfNeed has names registered. Callers run PrepareQueueToRun, then Add, then Start.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using VcrApp.Code.Configs;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Code.Helpers;
using VcrLocalization.Localization;
using VcrUtilsLib;
using VcrUtilsLib.Helpers.IO;
using VcrUtilsLib.Helpers.Optimization;
using VcrUtilsLib.LogsController;
using VcrUtilsLib.WorkingQueue;

namespace VcrApp.Code.LoadingQueue
{
    /// <summary>
    /// A download job for one image: Url is fetched into the file path Name. Downloaded records
    /// that an attempt finished, not that it succeeded.
    /// </summary>
    public class AwaitableImage : IAwaitableFile
    {
        public string Url { get; set; }
        public long GlobalId { get; set; }
        public long VehicleId { get; set; }
        public EventHandler<AwaitableWorkFinishedArgs> Done { get; set; }
        public bool Downloaded { get; set; }
        public string Name { get; set; }

        public AwaitableImage()
        {
        }

        /// <summary>
        /// Builds the file name from the global and vehicle ids; if that fails, the error is logged
        /// and Name stays null.
        /// </summary>
        public AwaitableImage(string url, long globalId, long vehicleId)
        {
            try
            {
                Url = url;
                GlobalId = globalId;
                VehicleId = vehicleId;
                Name = ImagesHelper.CreateName(globalId.ToString(), vehicleId);
            }
            catch (Exception e)
            {
                LogsController.Write(GetType(), e);
                ConsoleHelper.WriteLine("Cant create awaitable file " + url + "; " + globalId);
            }
        }

        public AwaitableImage(string url, string name)
        {
            Url = url;
            Name = name;
        }

        /// <summary>
        /// Retries until an attempt completes without an exception. Each failed attempt deletes any
        /// partial file. The first failure beyond FileDownloadingTryNumbers is rethrown; with a
        /// setting of 3, the fourth failure throws. When Downloaded is already true on entry, no
        /// attempt is made and false is returned.
        /// </summary>
        public bool Do(bool highPriority)
        {
            bool isDownloaded = false;
            int tryCount = 0;
            while (Downloaded == false)
            {
                try
                {
                    // we are downloading files using new clients to prevent exceptions in API.WebClient
                    // that "WebClient busy"
                    using (var client = new PRIDALOR.PRIDALOR.Web.WebClientExt())
                    {
                        // DownloadFast passes true here and queue workers pass false.
                        if (highPriority)
                            client.SetPrevileged();
                        isDownloaded = ImagesHelper.DownloadImage(Url, Name, client);
                        // Set even when DownloadImage returned false, which ends the loop; the
                        // return value carries the success.
                        Downloaded = true;
                    }

                    // Done is raised inside the try, so an exception from a handler counts as a
                    // failed attempt.
                    if (Done != null)
                        Done(this, new AwaitableWorkFinishedArgs());
                }
                catch (Exception e)
                {
                    if (File.Exists(Name))
                        File.Delete(Name);

                    tryCount++;
                    LogsController.Write(GetType(), e);
                    if (tryCount > NetworkingConfig.FileDownloadingTryNumbers)
                    {
                        throw;
                    }
                }
            }

            return isDownloaded;
        }

        public override string ToString()
        {
            return GlobalId.ToString();
        }
    }

    public class LoadingQueue<T> : ILoadingQueue<T> where T : IAwaitableFile, new()
    {
        #region Props

        private object _locker = new object();
        /// <summary>
        /// Set by the static constructor, so each closed type such as
        /// LoadingQueue&lt;AwaitableImage&gt; has its own instance.
        /// </summary>
        public static LoadingQueue<T> Instance { get; set; }
        public ObservableCollection<T> Queue { get; set; }
        public int QueueCount { get { return Queue.Count; } }
        public EventHandler<ProgressChangedEventArgs> ReportProgress { get; set; }
        public EventHandler Finished { get; set; }

        private bool _isPaused;

        /// <summary>
        /// Names being downloaded on the priority path; while the set is non-empty, the poll keeps
        /// the queue paused. It is guarded by a lock on the set itself.
        /// </summary>
        private HashSet<string> _subscribers = new HashSet<string>();

        #endregion
        
        static LoadingQueue()
        {
            Instance = new LoadingQueue<T>();
        }

        /// <summary>
        /// Runs for the life of the process and, every sleep milliseconds, sets the pause flag from
        /// the subscriber count. A direct Pause or Resume therefore lasts only until the next pass.
        /// </summary>
        private void CheckSubscribersBackground(int sleep)
        {
            Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    if (_subscribers.Count > 0)
                    {
                        Pause();
                    }
                    else
                    {
                        Resume();
                    }
                    Thread.Sleep(sleep);
                }
            });
        }

        private LoadingQueue()
        {
            Queue = new ObservableCollection<T>();
            CheckSubscribersBackground(100);
        }

        public void Pause()
        {
            lock (_locker)
            {
                _isPaused = true;
            }
        }

        public void Resume()
        {
            lock (_locker)
            {
                _isPaused = false;
            }
        }

        /// <summary>
        /// With the subscriber names dropped, the next poll keeps the queue resumed; Resume here
        /// takes effect at once.
        /// </summary>
        public void ReleaseLocks()
        {
            lock (_subscribers)
            {
                _subscribers.Clear();
            }
            Resume();
        }

        /// <summary>
        /// Holds a worker between items while paused, checking every sleep milliseconds; an item
        /// already downloading is not interrupted.
        /// </summary>
        private void WaitForResume(int sleep)
        {
            while (_isPaused)
            {
                Thread.Sleep(sleep);
            }
        }

        public void Add(T awaitableImage)
        {
            Queue.Add(awaitableImage);
        }

        public void Clear()
        {
            lock (_subscribers)
            {
                _subscribers.Clear();
            }
            Queue.Clear();
        }
        
        #region Start work with queue

        public int ThreadsCount { get; set; }
        private EventHandler _doneDelegate;
        private Action _startDelegate;

        /// <summary>
        /// The previous finish handler is removed before AbortAll, so the Finish that AbortAll
        /// raises does not call it. The new handler is attached later by Start. Then subscribers,
        /// running workers and queued items are cleared, leaving an empty queue for Add.
        /// </summary>
        public void PrepareQueueToRun(Action startDelegate, EventHandler finishDelegate)
        {
            Finished -= _doneDelegate;
            _doneDelegate = finishDelegate;
            _startDelegate = startDelegate;
            ReleaseLocks();
            AbortAll();
            Clear();
        }

        /// <summary>
        /// Needs PrepareQueueToRun first, since _startDelegate is called at the end. The workers
        /// are rebuilt on each call, so the handlers attached in runWorkers never stack on an old
        /// worker.
        /// </summary>
        public void Start()
        {
            if (QueueCount == 0)
            {
                ConsoleHelper.WriteLine("Queue is empty");
                return;
            }

            ConsoleHelper.WriteLine("Start working with queue");
            prepareToLoading(_doneDelegate);
            PrepareWorkers();
            runWorkers();
            _startDelegate();
        }

        private void prepareToLoading(EventHandler doneDelegate)
        {
            // While loading, the queue listens for disconnection instead of reconnection; AbortAll
            // swaps these back.
            ServiceController.OnlineStatusController.Connected -= connected;
            ServiceController.OnlineStatusController.Disconnected += disconnected;
            // Removing before adding keeps the done handler attached once, even when Start runs
            // again from connected.
            Finished -= doneDelegate;
            Finished += doneDelegate;
            InProcess = true;
            DoneCount = 0;
            Aborted = false;
        }

        #region Workers

        private AbortableBackgroundWorker[] bgwList;

        public volatile bool InProcess;
        public volatile bool Aborted;
        public volatile int DoneCount;
        private int _completedWorkers;
        private int _finishedLoops;

        /// <summary>
        /// Each worker's completion bumps _completedWorkers, and the worker that brings it to the
        /// captured count calls Finish, so this path raises Finish once per run.
        /// </summary>
        private void runWorkers()
        {
            _completedWorkers = 0;
            _finishedLoops = 0;
            int workersCount = ThreadsCount;
            for (int i = 0; i < ThreadsCount; i++)
            {
                // index is copied on each iteration so that each lambda keeps its own worker
                // number.
                int index = i;
                var bgw = bgwList[index];
                bgw.DoWork += (param0, param1) => bgw_Dowork(index);
                bgw.RunWorkerCompleted += (param0, param1) => {
                    ConsoleHelper.WriteLine("Worker #" + index + " are fired finish event");
                    if (Interlocked.Increment(ref _completedWorkers) == workersCount)
                        Finish();
                };
                bgw.RunWorkerAsync();
            }
        }

        private void connected(object sender, EventArgs e)
        {
            Start();
        }

        private void disconnected(object sender, EventArgs e)
        {
            AbortProcessesByError();
        }

        /// <summary>
        /// Worker index handles entries index, index + ThreadsCount, and so on. With 3 workers and
        /// 7 items, worker 0 takes 0, 3 and 6, worker 1 takes 1 and 4, and worker 2 takes 2 and 5.
        /// QueueCount is read on each pass.
        /// </summary>
        private void bgw_Dowork(int index)
        {
            try
            {
                ConsoleHelper.WriteLine("Start worker: " + index);

                int filesCounterOnThread = 0;

                try
                {
                    for (int workerIndex = index; workerIndex < QueueCount; workerIndex += ThreadsCount)
                    {
                        var item = Queue[workerIndex];
                        WaitForResume(100);
                        bool isDownloaded = item.Do(false);
                        // A failed download may leave a partial file, which is removed here.
                        if (isDownloaded == false && File.Exists(item.Name))
                            File.Delete(item.Name);
                        // DoneCount is shared by all workers, so progress uses the combined count;
                        // for example, 1 done of 3 gives 33.33, which is reported as 33.
                        int doneCount = Interlocked.Increment(ref DoneCount);
                        filesCounterOnThread++;
                        
                        var percent = 100 * doneCount / (double)QueueCount;
                        ReportProgress(this, new ProgressChangedEventArgs((int)Math.Round(percent), new object()));
                        if (filesCounterOnThread % LoadingQueueConfig.CommitingEdge == 0 && filesCounterOnThread != 0)
                        {
                            ConsoleHelper.WriteLine(index + " worker: " + filesCounterOnThread + " files are downloaded");
                        }
                    }
                    ConsoleHelper.WriteLine(index + " worker: " + filesCounterOnThread + " files are downloaded (full)");
                    // The last worker to finish its loop empties the queue and the subscriber
                    // names.
                    if (Interlocked.Increment(ref _finishedLoops) == ThreadsCount)
                        Clear();
                }
                finally
                {
                    ConsoleHelper.WriteLine(index + " worker: " + filesCounterOnThread + " files are downloaded (aborted)");
                }
            }
            catch (ThreadAbortException)
            {
                ConsoleHelper.WriteLine("Files downloading are aborted");
            }
            catch (Exception)
            {
                // Any other failure, including Do rethrowing after its retries, aborts the whole
                // run.
                AbortProcessesByError();
            }
        }

        /// <summary>
        /// Called from the worker completion path and from AbortAll. Setting InProcess to false
        /// makes later AbortProcessesByError calls return early.
        /// </summary>
        private void Finish()
        {
            InProcess = false;
            if (Finished != null)
                Finished(this, new EventArgs());
        }

        /// <summary>
        /// Returns early if the run was already aborted or no run is active, so one run aborts at
        /// most once.
        /// </summary>
        public void AbortProcessesByError()
        {
            if (Aborted || !InProcess)
                return;

            Aborted = true;
            AbortAll();
        }

        /// <summary>
        /// Aborts the current workers, switches to listening for reconnection, which calls Start
        /// again, and raises Finished. Before any run, bgwList is null and ThreadsCount is 0, so no
        /// worker is touched.
        /// </summary>
        public void AbortAll()
        {
            ConsoleHelper.WriteLine("Abort all");
            for (int i = 0; i < ThreadsCount; i++)
            {
                if (bgwList != null)
                    bgwList[i].Abort();
            }

            ServiceController.OnlineStatusController.Disconnected -= disconnected;
            ServiceController.OnlineStatusController.Connected += connected;
            Finish();
        }
        #endregion

        private void PrepareWorkers()
        {
            // Uses ThreadsMax workers when the queue holds more than ThreadsAddingEdge items,
            // otherwise ThreadsMin.
            ThreadsCount = QueueCount > LoadingQueueConfig.ThreadsAddingEdge ? LoadingQueueConfig.ThreadsMax : LoadingQueueConfig.ThreadsMin;
            bgwList = new AbortableBackgroundWorker[ThreadsCount];

            for (int i = 0; i < ThreadsCount; i++)
            {
                bgwList[i] = new AbortableBackgroundWorker();
            }
        }

        #endregion

        #region Download from client service

        /// <summary>
        /// Add image to high-priority download queue (used by clients only) and wait for it's downloading
        /// </summary>
        /// <param name="item"></param>
        public void SubscribeIfNeed(IDownloadingSubscriber item)
        {
            // An already registered name is ignored, and nothing is registered in offline mode.
            // Registering the name pauses the queue workers at the next poll until the
            // UnitOfWork's Done removes it.
            bool exists;
            lock (_subscribers)
            {
                exists = _subscribers.Contains(item.Name);
            }
            if (exists)
            {
                ConsoleHelper.WriteLine("This subscriber is already exists");
                return;
            }

            if (ServiceController.OnlineStatusController.OfflineMode)
            {
                ConsoleHelper.WriteLine("Cant download image: offline mode");
                return;
            }
            lock (_subscribers)
            {
                _subscribers.Add(item.Name);
            }

            var unitOfWork = new UnitOfWork<T>(this, item, ImagesHelper.GetUrl);
            unitOfWork.Done += (param0, param1) =>
                               {
                                   lock (_subscribers)
                                   {
                                       if (_subscribers.Contains(item.Name))
                                       { _subscribers.Remove(item.Name); }
                                   }
                               };
            unitOfWork.Do();
        }

        /// <summary>
        /// Throws a localized connection error when offline. Otherwise it takes the queued item
        /// with the same name ignoring case, or a new T built from that name's URL, and downloads
        /// it with priority unless it is already marked Downloaded. It returns false only when that
        /// download reports failure, after deleting any partial file.
        /// </summary>
        public bool SyncIfNeed(string name)
        {
            var result = true;
            if (!ServiceController.OnlineStatusController.IsOnline)
            {
                ConsoleHelper.WriteLine("Cant download image: offline");
                throw new Exception(LocalizationController.Translate(LocalizedContentConfig.Exception_ConnectionError));
            }
            ConsoleHelper.WriteLine("Sync image " + name);
            var file = Queue.FirstOrDefault(x => x != null && StringsHelper.AreEqualInLowCase(x.Name, name));
            if (file == null)
            {
                var url = ImagesHelper.GetUrl(name);
                file = new T { Url = url, Name = name };
            }
            if (file.Downloaded == false)
            {
                bool isDownloaded = DownloadFast(file);
                if (isDownloaded == false)
                {
                    result = false;
                    if (File.Exists(file.Name))
                        File.Delete(file.Name);
                }
                else
                    result = true;
            }
            ConsoleHelper.WriteLine("Ok");
            return result;
        }

        /// <summary>
        /// Any exception, including the one Do rethrows after its retries, is logged and reported
        /// as false.
        /// </summary>
        public bool DownloadFast(IAwaitableFile image)
        {
            try
            {
                return image.Do(true);
            }
            catch (Exception e)
            {
                LogsController.Write(GetType(), e);
                return false;
            }
        }

        #endregion
    }
}
