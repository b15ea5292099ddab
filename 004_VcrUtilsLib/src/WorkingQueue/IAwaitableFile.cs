/*
 * Settable URL, name, downloaded flag and Done handler, plus a Do method that takes a
 * high-priority flag and returns bool.
 */
using System;

namespace VcrUtilsLib.WorkingQueue
{
    public interface IAwaitableFile
    {
        string Url { get; set; }
        string Name { get; set; }
        bool Downloaded { get; set; }
        EventHandler<AwaitableWorkFinishedArgs> Done { get; set; }

        bool Do(bool highPriority);
    }
}
