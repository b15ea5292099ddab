/*
 * Tracks whether a host answers an ICMP ping and raises Connected or Disconnected when that
 * changes. Start stores the host and timeout, checks once, then starts a 10-second System.Timers
 * timer whose handler checks again; those handlers run on thread-pool threads, not the UI thread.
 * The IsOnline setter raises an event only when the value flips. RestoreConnection forces a check
 * and raises the matching event even if nothing changed, unless offline mode is set. Stop uses the
 * timer that Start created, so Start must come first.
 */
using System;
using System.Net.NetworkInformation;
using System.Text;
using System.Timers;
using VcrApp.Code.Configs;
using Timer = System.Timers.Timer;

namespace VcrApp.Code.Controllers
{
    public class OnlineStatusController
    {
        public bool OfflineMode { get; protected set; }
        public event EventHandler Disconnected;

        public event EventHandler Connected;

        private bool _isOnline;

        private readonly object _stateLock = new object();

        public string Url { get; set; }
        public int Timeout { set; get; }

        /// <summary>
        /// The same payload bytes are sent with every ping.
        /// </summary>
        readonly byte[] data = Encoding.UTF8.GetBytes("ping");

        private Timer timer;

        public void RestoreConnection()
        {
            if (OfflineMode) return;
            // This writes the field directly, skipping the setter's change test, so Connected or
            // Disconnected is raised even when the state is unchanged.
            var online = CheckConnection(Url);
            lock (_stateLock)
            {
                _isOnline = online;
                change(_isOnline);
            }
        }

        public bool IsOnline
        {
            set
            {
                // Only a real flip raises an event: true followed by true raises nothing.
                lock (_stateLock)
                {
                    if (_isOnline != value)
                    {
                        _isOnline = value;
                        change(value);
                    }
                }
            }
            get { return _isOnline; }
        }

        public void SetOfflineMode(bool offline)
        {
            // Offline mode only blocks RestoreConnection; the timer loop and Start keep checking.
            OfflineMode = offline;
        }

        private void change(bool value)
        {
            if (value)
            {
                if (Connected != null)
                {
                    // Both events pass null instead of EventArgs.
                    Connected(this, null);
                }
            }
            else
            {
                if (Disconnected != null)
                {
                    Disconnected(this, null);
                }
            }
        }

        private void startTimer()
        {
            // Stopping the previous timer before replacing it keeps a second Start from leaving
            // two check loops running.
            if (timer != null)
            {
                timer.Stop();
            }
            // 10000 ms gives one check every 10 seconds.
            timer = new Timer(NetworkingConfig.PingRepeatDelay);
            timer.Elapsed += new ElapsedEventHandler(CheckingLoop);

            timer.Start();
        }

        public void Start(string url, int timeout)
        {
            Timeout = timeout;
            Url = url;
            // _isOnline starts false, so an unreachable host at start raises nothing and a
            // reachable one raises Connected.
            IsOnline = CheckConnection(Url);
            startTimer();
        }

        public void Stop()
        {
            timer.Stop();
            // Removing a new delegate instance works because delegate equality compares the target
            // and the method.
            timer.Elapsed -= new ElapsedEventHandler(CheckingLoop);
            timer.Dispose();
        }

        public bool CheckConnection(string url)
        {
            try
            {
                using (var ping = new Ping())
                {
                    // Url is passed as a host name or address, and Timeout is in milliseconds.
                    var reply = ping.Send(url, Timeout, data);

                    return reply.Status == IPStatus.Success;
                }
            }
            catch (Exception) { return false; }
        }

        public void CheckingLoop(object sender, ElapsedEventArgs args)
        {
            // This runs on the timer's thread-pool thread, so Connected and Disconnected handlers
            // are raised there.
            IsOnline = CheckConnection(Url);
        }
    }
}
