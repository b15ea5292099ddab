/*
 * A writable log target whose location is set through SetPath.
 */
using System;

namespace VcrUtilsLib.LogsController.Abstractions
{
    public interface ILogDestination
    {
        void SetPath(string s);

        void Write(String s);
    }
}
