/*
 * Contract for a client of the server API. It holds a settable session token, a read-only UUid and
 * a TimingManager, and four settable event handlers for errors, messages, and saved requests and
 * responses. It has one method per server call; all of them return the response text except
 * GetAllLookUps, which writes its download to the given path.
 */
using System;
using PRIDALOR.PRIDALOR.Events;
using PRIDALOR.PRIDALOR.Session;

namespace PRIDALOR.PRIDALOR
{
    public interface IPridaLorProxy
    {
        ApiSession SessionToken { get; set; }
        string UUid { get; }
        TimingManager TimingManager { get; }

        EventHandler<ObnelioErrorEventArgs> ErrorEventHandler { get; set; }
        EventHandler<ObnelioMessageEventArgs> MessageEventHandler { get; set; }
        EventHandler<ObnelioRequestSavingEventArgs> RequestSavingEventHandler { get; set; }
        EventHandler<ObnelioResponseSavingEventArgs> ResponseSavingEventHandler { get; set; }

        string SignIn(string domain, string login, string password);
        string GetEtags();
        string GetVehiclesBath(long[] vehiclesIds);
        string GetReports(long[] vehiclesIds);
        string UpdateReports(string json);
        string PrepareImagesUploading();
        string UploadImage(string sid, string path);
        string DecodeVin(string vin);
        string GetGrade(string json);
        string GetLookUpsSummary();
        void GetAllLookUps(string path);
        string GetSettings();
    }
}
