/*
 * Appends messages to a window-like object that is found at run time through reflection. The
 * constructor looks up the object's Dispatcher property, that dispatcher's Invoke(Action) overload
 * and the object's AppendText method, and SetMessage then runs the append through that dispatcher.
 */
using System;
using System.Reflection;

namespace VcrUtilsLib.Helpers.IO
{
    public class DevConsoleWindowedConsoleHelperStrategy : IConsoleHelperStrategy
    {
        #region Fields

        private MethodInfo _method;
        private Object _instance;

        private PropertyInfo _dispatcherProperty;
        private Object _dispatcherInstance;

        private MethodInfo _invokeMethod;
        #endregion

        public DevConsoleWindowedConsoleHelperStrategy(Object instance)
        {
            _instance = instance;
            var struc = _instance.GetType();

            _dispatcherProperty = struc.GetProperty("Dispatcher");
            if (_dispatcherProperty == null) throw new ArgumentException("DevConsoleWindowedConsoleHelperStrategy: dispatcher object required");

            var dispatcherInstanceType = _dispatcherProperty.PropertyType;
            // The dispatcher is read only once, so every later message goes to this same
            // dispatcher.
            _dispatcherInstance = _dispatcherProperty.GetValue(_instance, null);

            _invokeMethod = dispatcherInstanceType.GetMethod("Invoke", new[] { typeof(Action) });

            _method = struc.GetMethod("AppendText");
            if (_method == null) throw new ArgumentException("DevConsoleWindowedConsoleHelperStrategy: instance of object with AppendText method required");
        }

        #region Public

        public void SetMessage(string message)
        {
            // Wrapping the call in an Action lets the dispatcher's Invoke run it, rather than the
            // calling thread.
            Action d = () => setMessage(message);
            _invokeMethod.Invoke(_dispatcherInstance, new object[] { d });
        }
        #endregion

        #region Private methods
        private void setMessage(string message)
        {
            // A line break is added so each message ends its own line.
            message += Environment.NewLine;
            _method.Invoke(_instance, new object[] { message });
        }
        #endregion
    }
}
