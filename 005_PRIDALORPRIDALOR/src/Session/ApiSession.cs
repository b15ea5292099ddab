/*
 * Holds a signed-in session's token, ids, domain, login, name and VIN-decode flag. The constructor
 * is private, so instances come only from Create. A shared NullSession with "null" strings and
 * zero ids stands in for no session.
 */
namespace PRIDALOR.PRIDALOR.Session
{
    #region Public Classes

    public class ApiSession
    {
        #region Public Properties

        public string TokenId { get; set; }
        public string Uuid { get; set; }
        public string Domain { get; set; }
        public string Login { get; set; }
        public long user_id { get; set; }
        public long SiteId { get; set; }
        public bool VinDecodeAccess { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Static with a public setter, so any code can replace the shared empty session.
        /// </summary>
        public static ApiSession NullSession { get; set; }

        #endregion Public Properties

        static ApiSession()
        {
            // SiteId is not set here, so it keeps its default of 0.
            NullSession = new ApiSession
            {
                Domain = "null",
                Login = "null",
                TokenId = "null",
                user_id = 0,
                Uuid = "null",
                Name = "null",
                VinDecodeAccess = false
            };
        }
        private ApiSession() { }

        public static ApiSession Create(long site_id, string domain, string login, long userId, string token, string uuid, bool vindecode, string name)
        {
            var k = new ApiSession
            {
                SiteId = site_id,
                Domain = domain.Replace("http://", "").Replace("www.", ""),
                Login = login,
                TokenId = token,
                user_id = userId,
                Uuid = uuid,
                VinDecodeAccess = vindecode,
                Name = name,
            };
            return k;
        }
    }
    #endregion Public Classes
}
