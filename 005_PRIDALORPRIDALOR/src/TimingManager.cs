/*
 * Measures elapsed time per thread and reports it through TimingEventHandler. StartAction starts a
 * fresh stopwatch keyed by the current managed thread id. ReportAction looks up that thread's
 * stopwatch and raises the event with the given name and the elapsed time. Both calls must happen
 * on the same thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using PRIDALOR.PRIDALOR.Events;

namespace PRIDALOR.PRIDALOR
{
    public class TimingManager
    {
        public EventHandler<ObnelioTimingEventArgs> TimingEventHandler { get; set; }

        public void SendTiming(string name, TimeSpan time)
        {
            if (TimingEventHandler != null)
                TimingEventHandler(this, new ObnelioTimingEventArgs { Name = name, Time = time });
        }

        Dictionary<int, Stopwatch> _stopwatches = new Dictionary<int, Stopwatch>();

        public TimingManager()
        {
        }

        public void StartAction()
        {
            lock (_stopwatches)
            {
                _stopwatches[Thread.CurrentThread.ManagedThreadId] = Stopwatch.StartNew();
            }
        }

        /// <summary>
        /// With no earlier StartAction on this thread, nothing is sent. The stopwatch keeps running
        /// and stays in the map, so a second report gives the total time since the start.
        /// </summary>
        public void ReportAction(string name)
        {
            Stopwatch stopwatch;
            lock (_stopwatches)
            {
                if (!_stopwatches.TryGetValue(Thread.CurrentThread.ManagedThreadId, out stopwatch))
                    return;
            }
            SendTiming(name, stopwatch.Elapsed);
        }
    }
}
