/*
 * Event data that carries only the new text of a changing text value.
 */
using System;

namespace VcrApp.Code
{
    public class TextChangingEventArgs : EventArgs
    {
        public string NewText { get; set; }
    }
}
