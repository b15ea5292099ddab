/*
 * A log destination that can also write exceptions.
 */
using System;

namespace VcrUtilsLib.LogsController.Abstractions
{
    public interface IErrorLogDestination : ILogDestination
    {
        void Write(Exception ex);
    }
}
