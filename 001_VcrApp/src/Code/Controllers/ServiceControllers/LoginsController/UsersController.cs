/*
 * Owns the API proxy used for logins and sends its events to the log. The constructor creates the
 * proxy and always subscribes to its error and message events. Timing reports and request and
 * response saving are subscribed only when the matching module settings are on. Login hands the
 * check to the given strategy and raises LoggedIn only for live logins.
 */
using System;
using VcrApp.Code.Configs;
using VcrApp.Code.Controllers.ServiceControllers.LoginsController.Strategies;
using VcrUtilsLib.Helpers;
using VcrUtilsLib.Helpers.IO;
using VcrUtilsLib.LogsController;
using PRIDALOR.PRIDALOR;
using PRIDALOR.PRIDALOR.Events;
using PRIDALOR.PRIDALOR.Session;

namespace VcrApp.Code.Controllers.ServiceControllers.LoginsController
{
    public class UsersController
    {
        /// <summary>
        /// After Login, callers and the live login cache read the session from this proxy's
        /// SessionToken.
        /// </summary>
        public IPridaLorProxy ApiProxy { get; set; }

        public EventHandler LoggedIn;

        public UsersController()
        {
            ApiProxy = new PridaLorProxy();
            ApiProxy.ErrorEventHandler += ErrorEventHandler;
            ApiProxy.MessageEventHandler += MessageEventHandler;
            if (ModulesConfiguration.SaveTimings)
                ApiProxy.TimingManager.TimingEventHandler += TimingEventHandler;
            if (ModulesConfiguration.SaveRequestsResponses)
            {
                ApiProxy.RequestSavingEventHandler += RequestSavingEventHandler;
                ApiProxy.ResponseSavingEventHandler += ResponseSavingEventHandler;
            }
        }

        private void TimingEventHandler(object sender, ObnelioTimingEventArgs obnelioTimingEventArgs)
        {
            LogsController.ReportTiming(obnelioTimingEventArgs.Name, obnelioTimingEventArgs.Time);
        }

        private void ResponseSavingEventHandler(object sender, ObnelioResponseSavingEventArgs obnelioResponseSavingEventArgs)
        {
            // Request and response bodies are formatted as JSON before being saved under their
            // action name.
            var json = JsonFormattingHelper.FormatJson(obnelioResponseSavingEventArgs.Json);
            LogsController.SaveResponse(obnelioResponseSavingEventArgs.Action, json);
        }

        private void RequestSavingEventHandler(object sender, ObnelioRequestSavingEventArgs obnelioRequestSavingEventArgs)
        {
            var json = JsonFormattingHelper.FormatJson(obnelioRequestSavingEventArgs.Json);
            LogsController.SaveRequest(obnelioRequestSavingEventArgs.Action, json);
        }

        private void MessageEventHandler(object sender, ObnelioMessageEventArgs obnelioMessageEventArgs)
        {
            LogsController.Write(typeof(PridaLorProxy), obnelioMessageEventArgs.Message);
        }

        private void ErrorEventHandler(object sender, ObnelioErrorEventArgs obnelioErrorEventArgs)
        {
            LogsController.Write(typeof(PridaLorProxy), obnelioErrorEventArgs.Exception);
        }

        public void Login(string domain, string login, string pass, ILoginStrategy loginStrategy)
        {
            // LoggedIn fires only for a LiveLoginStrategy that returned true, while a handler is
            // attached and the proxy holds a session other than ApiSession.NullSession. A local
            // login never raises it. No failure is reported here, so callers check SessionToken.
            var result = loginStrategy.CheckLogin(domain, login, pass);
            if (loginStrategy is LiveLoginStrategy)
            {
                if (result && LoggedIn != null && ApiProxy.SessionToken != ApiSession.NullSession)
                {
                    LoggedIn(this, null);
                }
            }
        }
    }
}
