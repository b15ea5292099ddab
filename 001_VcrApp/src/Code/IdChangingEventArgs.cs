/*
 * Event data carrying one settable long value, NewId, to handlers.
 */
using System;

namespace VcrApp.Code
{
    public class IdChangingEventArgs : EventArgs
    {
        public long NewId { get; set; }
    }
}
