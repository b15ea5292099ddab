/*
 * An EventArgs subclass that adds no data of its own.
 */
namespace VcrUtilsLib.WorkingQueue
{
    using System;

    public class AwaitableWorkFinishedArgs : EventArgs
    {
    }
}
