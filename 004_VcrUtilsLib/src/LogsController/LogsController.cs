/*
 * Configures NLog through Init and offers static entry points that pick named loggers. General
 * messages are logged at Debug and errors at Error, into per-day Activity and Exceptions files.
 * REQUEST and RESPONSE bodies each go to their own file, named by time, logger and the event's
 * Action value, and TIMING lines go to one file per run. Every target sits behind an asynchronous
 * wrapper, and Init must run for these targets to exist.
 */
using System;
using System.IO;
using NLog;
using NLog.Config;
using NLog.Targets;
using NLog.Targets.Wrappers;
using VcrUtilsLib.Helpers;

namespace VcrUtilsLib.LogsController
{
    public static class LogsController
    {
        #region Settings

        private static String LogsPath { get; set; }
        #endregion

        static LogsController()
        {
            LogsPath = "C:/";
        }

        public static void Init(String path)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            var config = new LoggingConfiguration();

            FileTarget timingTarget = new FileTarget();
            // The timing file name is fixed at Init time, so one run writes all its timings to a
            // single file. The ${shortdate} part still moves that file into a new date folder.
            timingTarget.FileName = path + "\\${shortdate}\\timing\\" + DateTimeHelper.ToTimingLogTimeString(DateTime.Now) + ".log";
            timingTarget.Layout = "[${time}]: ${message}";

            // Each wrapper queues up to 5000 entries and discards new ones while the queue is
            // full, so a full queue drops entries instead of blocking the caller.
            AsyncTargetWrapper asyncWrapper = new AsyncTargetWrapper(timingTarget, 5000, AsyncTargetWrapperOverflowAction.Discard);

            FileTarget eventHistoryTarget = new FileTarget();
            eventHistoryTarget.FileName = path + "\\${shortdate}\\post\\${date:format=HH-mm-ss.ffff}_${logger}_${event-context:item=Action}.log";
            eventHistoryTarget.Layout = "${message}";

            AsyncTargetWrapper eventHistoryAsync = new AsyncTargetWrapper(eventHistoryTarget, 5000, AsyncTargetWrapperOverflowAction.Discard);

            config.AddTarget("JSONS", eventHistoryAsync);

            FileTarget activityTarget = new FileTarget();

            AsyncTargetWrapper activityAsync = new AsyncTargetWrapper(activityTarget, 5000, AsyncTargetWrapperOverflowAction.Discard);

            config.AddTarget("Activity", activityAsync);

            DebugTarget consoleTarget = new DebugTarget();

            AsyncTargetWrapper consoleeAsync = new AsyncTargetWrapper(consoleTarget, 5000, AsyncTargetWrapperOverflowAction.Discard);

            config.AddTarget("Console", consoleeAsync);

            FileTarget exTarget = new FileTarget();

            AsyncTargetWrapper exAsync = new AsyncTargetWrapper(exTarget, 5000, AsyncTargetWrapperOverflowAction.Discard);

            config.AddTarget("Exceptions", exAsync);

            activityTarget.FileName = path + "\\${shortdate}\\Activity.log";
            activityTarget.Layout = "[${time}]: ${logger} ${message}";

            consoleTarget.Layout = "[${time}]: ${logger} ${message}";

            exTarget.FileName = path + "\\${shortdate}\\Exceptions.log";
            exTarget.Layout = "[${time}]: ${logger} ${message} ${newline}${exception:format=ToString,StackTrace}";

            // Rules are not final, so one message can reach several targets. An Error goes to
            // Activity, Exceptions and the debug target, and a REQUEST trace goes to the post file
            // and the debug target.
            LoggingRule infoRule = new LoggingRule("*", LogLevel.Debug, activityAsync);
            config.LoggingRules.Add(infoRule);

            LoggingRule errRule = new LoggingRule("*", LogLevel.Error, exAsync);
            config.LoggingRules.Add(errRule);

            LoggingRule debugRule = new LoggingRule("*", LogLevel.Trace, consoleeAsync);
            config.LoggingRules.Add(debugRule);

            LoggingRule requestRule = new LoggingRule("REQUEST", LogLevel.Trace, eventHistoryAsync);
            config.LoggingRules.Add(requestRule);

            LoggingRule responseRule = new LoggingRule("RESPONSE", LogLevel.Trace, eventHistoryAsync);
            config.LoggingRules.Add(responseRule);

            LoggingRule timingsRule = new LoggingRule("TIMING", LogLevel.Trace, asyncWrapper);
            config.LoggingRules.Add(timingsRule);


            LogManager.Configuration = config;
        }

        public static Exception findInnerException(Exception x)
        {
            // Descends while the inner exception has a different type. For example, a
            // TargetInvocationException around an IOException around a FileNotFoundException
            // yields the FileNotFoundException, while a chain of same-typed exceptions stops at
            // the outer one.
            if (x.InnerException != null && x.InnerException.GetType() != x.GetType())
            {
                return findInnerException(x.InnerException);
            }

            return x;
        }

        public static void Write(Type type, string message)
        {
            // Loggers are named after the caller type's full name, which the layouts print as
            // ${logger}.
            var logger = LogManager.GetLogger(type.FullName);

            logger.Debug(message);
        }

        public static void Write(Type type, Exception ex)
        {
            var logger = LogManager.GetLogger(type.FullName);

            logger.ErrorException("error occured", ex);
        }

        public static void SaveRequest(string action, string s)
        {
            // The Action value is also attached to the log event itself, so the post file name
            // picks it up.
            GlobalDiagnosticsContext.Set("Action", action);

            var logger = LogManager.GetLogger("REQUEST");

            var logEvent = new LogEventInfo(LogLevel.Trace, "REQUEST", s);
            logEvent.Properties["Action"] = action;
            logger.Log(logEvent);
        }

        public static void SaveResponse(string action, string s)
        {
            GlobalDiagnosticsContext.Set("Action", action);

            var logger = LogManager.GetLogger("RESPONSE");

            var logEvent = new LogEventInfo(LogLevel.Trace, "RESPONSE", s);
            logEvent.Properties["Action"] = action;
            logger.Log(logEvent);
        }

        public static void ReportTiming(string actionName, TimeSpan elapsed)
        {
            var logger = LogManager.GetLogger("TIMING");

            // Example: "Load" with 12.5 ms elapsed logs "Load => 12.5 ms".
            logger.Trace(actionName + " => " + elapsed.TotalMilliseconds + " ms");
        }
    }
}
