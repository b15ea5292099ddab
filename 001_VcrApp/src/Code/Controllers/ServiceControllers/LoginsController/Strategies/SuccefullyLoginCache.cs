using System;
using PRIDALOR.PRIDALOR.Session;

namespace VcrApp.Code.Controllers.ServiceControllers.LoginsController.Strategies
{
    /// <summary>
    /// One successful sign-in, reused by LiveLoginSessionCache until signingTime
    /// </summary>
    public class SuccefullyLoginCache
    {
        public string domain { get; set; }
        public string login { get; set; }
        public string password { get; set; }
        public DateTime signingTime { get; set; }
        public ApiSession SuccefullSession { get; set; }
    }
}
