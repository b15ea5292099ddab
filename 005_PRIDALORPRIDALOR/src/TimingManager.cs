using System;
using System.Collections.Generic;
using System.Diagnostics;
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

        }

        public void ReportAction(string name)
        {
        }
    }
}
