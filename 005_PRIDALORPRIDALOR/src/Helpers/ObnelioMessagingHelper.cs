/*
 * Extension methods that let any IPridaLorProxy raise its four notification handlers: plain
 * messages, errors with their exception, and the action name plus JSON of outgoing requests and
 * incoming responses. Each method builds the matching event-args object, passes the proxy itself
 * as sender, and does nothing when that handler is null, so callers need no null checks of their
 * own.
 */
using System;
using PRIDALOR.PRIDALOR.Events;

namespace PRIDALOR.PRIDALOR.Helpers
{

    public static class ObnelioMessagingHelper
    {
        public static void SendMessage(this IPridaLorProxy proxy, string message)
        {
            // The handler runs synchronously on the calling thread before SendMessage returns, and
            // the same holds for the three methods below.
            if (proxy.MessageEventHandler != null)
                proxy.MessageEventHandler(proxy, new ObnelioMessageEventArgs { Message = message });
        }

        public static void SendException(this IPridaLorProxy proxy, string message, Exception exception)
        {
            if (proxy.ErrorEventHandler != null)
                proxy.ErrorEventHandler(proxy, new ObnelioErrorEventArgs { Message = message, Exception = exception });
        }

        public static void SendRequest(this IPridaLorProxy proxy, string action, string json)
        {
            if (proxy.RequestSavingEventHandler != null)
                proxy.RequestSavingEventHandler(proxy, new ObnelioRequestSavingEventArgs() { Action = action, Json = json });
        }
        public static void SendResponse(this IPridaLorProxy proxy, string action, string json)
        {
            if (proxy.ResponseSavingEventHandler != null)
                proxy.ResponseSavingEventHandler(proxy, new ObnelioResponseSavingEventArgs() { Action = action, Json = json });
        }
    }
}
