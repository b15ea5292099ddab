/*
 * Holds user-facing message texts, event argument types for errors, plain messages, per-action
 * request and response JSON, and named timings, plus an exception built from a server error JSON
 * body. The exception reads the error code and text from that body and replaces two known server
 * texts with the configured messages.
 */
using System;
using ServiceStack.Text;

namespace PRIDALOR.PRIDALOR.Config
{
    public class MessagesConfig
    {
        public const string WrongResponse = "Wrong response";
        public const string InvalidLoginOrPassword = "Invalid login or password";
        public const string SessionExpired = "Session is expired / Invalid session";
    }
}

namespace PRIDALOR.PRIDALOR.Events
{
    using System;

    public class ObnelioErrorEventArgs : EventArgs
    {
        public string Message { get; set; }

        public Exception Exception { get; set; }
    }

    public class ObnelioMessageEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class ObnelioRequestSavingEventArgs : EventArgs
    {
        public string Action { get; set; }

        public string Json { get; set; }
    }

    public class ObnelioResponseSavingEventArgs : EventArgs
    {
        public string Action { get; set; }

        public string Json { get; set; }
    }

    public class ObnelioTimingEventArgs : EventArgs
    {
        public string Name { get; set; }

        public TimeSpan Time { get; set; }
    }
}

namespace PRIDALOR.PRIDALOR.Exceptions
{
    using System;
	using global::PRIDALOR.PRIDALOR.Config;
	using global::PRIDALOR.PRIDALOR.Helpers;

    public class BadServerReturnsException : Exception
    {
        /// <summary>
        /// Missing keys leave the text empty and the code at -1, so an empty object yields " (
        /// -1)". Example: error_message "user not found" with error_code 5 gives "Invalid login or
        /// password ( 5)", because the match ignores case.
        /// </summary>
        private static string getMessage(string errorJson)
        {
            var dict = JsonHelper.GetJsonDictionary(errorJson);
            var message = string.Empty;
            var code = -1L;
            if (dict.ContainsKey("error_code"))
            {
                // Convert.ToInt64 throws if the value is not numeric, so such a body fails
                // construction.
                code = Convert.ToInt64(dict["error_code"]);
            }
            if (dict.ContainsKey("error_message"))
            {
                message = dict["error_message"].ToString();
            }
            if (string.Equals(message, "User not found", StringComparison.OrdinalIgnoreCase))
            {
                message = MessagesConfig.InvalidLoginOrPassword;
            }
            if (string.Equals(message, "Session is expired", StringComparison.OrdinalIgnoreCase))
            {
                message = MessagesConfig.SessionExpired;
            }

            var errorMessage = message + " ( " + code + ")";
            return errorMessage;
        }

        /// <summary>
        /// The message is built by a static method because it must exist before the base
        /// constructor runs.
        /// </summary>
        public BadServerReturnsException(string errorJson)
            : base(getMessage(errorJson))
        {
        }
    }
}
