using System;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using PRIDALOR.PRIDALOR.Events;
using PRIDALOR.PRIDALOR.Helpers;
using PRIDALOR.PRIDALOR.Session;
using PRIDALOR.PRIDALOR.Web;
using ServiceStack.Text;

namespace PRIDALOR.PRIDALOR
{
    public class PridaLorProxy : IPridaLorProxy
    {
        #region Public Properties

        public ApiSession SessionToken { get; set; }
        public string UUid { get; private set; }
        public TimingManager TimingManager { get; private set; }

        public EventHandler<ObnelioErrorEventArgs> ErrorEventHandler { get; set; }
        public EventHandler<ObnelioMessageEventArgs> MessageEventHandler { get; set; }
        public EventHandler<ObnelioRequestSavingEventArgs> RequestSavingEventHandler { get; set; }
        public EventHandler<ObnelioResponseSavingEventArgs> ResponseSavingEventHandler { get; set; }

        #endregion Public Properties

        /// <summary>
        /// UUid is a new GUID in 32-hex-digit "N" form, one per proxy instance, and is what SignIn
        /// sends as uuid; session calls send SessionToken.Uuid instead.
        /// </summary>
        public PridaLorProxy()
        {
            SessionToken = ApiSession.NullSession;
            UUid = Guid.NewGuid().ToString("N");
            TimingManager = new TimingManager();
        }

        #region Requests

        private string url(string domain, string path)
        {
            return string.Format("http://{0}/api/{1}", domain, path);
        }

        /// <summary>
        /// A new collection on each call, so callers can add their own fields without affecting
        /// other requests.
        /// </summary>
        private NameValueCollection sessionValues()
        {
            return new NameValueCollection { { "token", SessionToken.TokenId }, { "uuid", SessionToken.Uuid } };
        }

        /// <summary>
        /// The order matters: timing starts before the log and the web call, and the response is
        /// logged and timed before Validate runs, so Validate always sees a response that has
        /// already been reported. An exception from the web call skips SendResponse and
        /// ReportAction.
        /// </summary>
        private string post(string action, string address, NameValueCollection values, bool validate = true)
        {
            TimingManager.StartAction();
            this.SendMessage(action + ": " + address);
            // The logged request is the json field when one is posted; otherwise it is every field
            // except password, written as a JSON object, so SignIn's password never reaches the
            // request log.
            this.SendRequest(action, values["json"] ?? JsonSerializer.SerializeToString(values.AllKeys.Where(x => x != "password").ToDictionary(x => x, x => values[x])));
            string response;
            using (var client = new WebClientExt { Encoding = Encoding.UTF8 })
            {
                response = client.DownloadStringByPost(address, values);
            }
            this.SendResponse(action, response);
            TimingManager.ReportAction(action);
            // Only DecodeVin passes false, so its server text is returned without Validate.
            if (validate)
            {
                ServerResponseValidationHelper.Validate(response);
            }
            return response;
        }

        /// <summary>
        /// The session fields come first and any extra values are appended after them; a null
        /// values argument posts only token and uuid.
        /// </summary>
        private string postWithSession(string action, string path, NameValueCollection values = null)
        {
            var all = sessionValues();
            if (values != null)
            {
                all.Add(values);
            }
            return post(action, url(SessionToken.Domain, path), all);
        }

        #endregion Requests

        #region User

        public string SignIn(string domain, string login, string password)
        {
            var values = new NameValueCollection { { "login", login }, { "password", password }, { "uuid", UUid } };
            return post("SignIn", url(domain, "signin"), values);
        }

        public string GetSettings()
        {
            return postWithSession("GetSettings", "settings");
        }

        #endregion User

        #region Inventory

        public string GetEtags()
        {
            return postWithSession("GetEtags", "etags");
        }

        public string GetVehiclesBath(long[] vehiclesIds)
        {
            // The ids are comma-joined, e.g. {5, 7} gives "5,7"; an empty array posts an empty
            // string.
            return postWithSession("GetVehiclesBath", "vehicles", new NameValueCollection { { "ids", string.Join(",", vehiclesIds) } });
        }

        public string GetReports(long[] vehiclesIds)
        {
            return postWithSession("GetReports", "reports", new NameValueCollection { { "ids", string.Join(",", vehiclesIds) } });
        }

        public string UpdateReports(string json)
        {
            return postWithSession("UpdateReports", "reports/update", new NameValueCollection { { "json", json } });
        }

        #endregion Inventory

        #region Images

        public string PrepareImagesUploading()
        {
            return postWithSession("PrepareImagesUploading", "images/prepare");
        }

        /// <summary>
        /// Works like post, but sends a multipart upload of the file at path under field
        /// file_data_0, together with the session fields and image_sid. The request log shows only
        /// the path, and the response bytes are decoded as UTF-8 before validation.
        /// </summary>
        public string UploadImage(string sid, string path)
        {
            TimingManager.StartAction();
            var values = sessionValues();
            values.Add("image_sid", sid);
            this.SendRequest("UploadImage", path);
            string response;
            using (var client = new WebClientExt())
            {
                response = Encoding.UTF8.GetString(client.UploadFileEx(url(SessionToken.Domain, "images/upload"), path, "file_data_0", values));
            }
            this.SendResponse("UploadImage", response);
            TimingManager.ReportAction("UploadImage");
            ServerResponseValidationHelper.Validate(response);
            return response;
        }

        #endregion Images

        #region Service

        public string DecodeVin(string vin)
        {
            var values = sessionValues();
            values.Add("vin", vin);
            return post("DecodeVin", url(SessionToken.Domain, "vin/decode"), values, false);
        }

        public string GetGrade(string json)
        {
            return postWithSession("GetGrade", "grade", new NameValueCollection { { "json", json } });
        }

        public string GetLookUpsSummary()
        {
            return postWithSession("GetLookUpsSummary", "lookups/summary");
        }

        /// <summary>
        /// Unlike the other calls, token and uuid are placed in the URL path rather than in form
        /// fields. The download goes straight to the file at path, and it is neither passed to
        /// SendRequest/SendResponse nor validated.
        /// </summary>
        public void GetAllLookUps(string path)
        {
            TimingManager.StartAction();
            var address = url(SessionToken.Domain, string.Format("lookups/all/uuid/{0}/token/{1}", SessionToken.Uuid, SessionToken.TokenId));
            this.SendMessage("GetAllLookUps: " + address);
            using (var client = new WebClientExt())
            {
                client.DownloadFile(address, path);
            }
            TimingManager.ReportAction("GetAllLookUps");
        }

        #endregion Service
    }
}
