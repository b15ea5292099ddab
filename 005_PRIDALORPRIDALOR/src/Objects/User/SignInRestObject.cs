/*
 * Struct for a sign-in result: a token, int user and site ids, a vin_decode_access flag, and two
 * UsersTaxonomyRestObject arrays, with a hash string for the child users.
 */
namespace PRIDALOR.PRIDALOR.Objects.User
{
    public struct SignInRestObject
    {
        #region Public Properties

        public string token { get; set; }

        /// <summary>
        /// ApiSession stores the user and site ids as long, so copying these int values into a
        /// session widens them.
        /// </summary>
        public int user_id { get; set; }

        public UsersTaxonomyRestObject[] child_users { get; set; }

        public string child_users_hash { get; set; }

        public int site_id { get; set; }

        public bool vin_decode_access { get; set; }

        public UsersTaxonomyRestObject[] inventory_users { get; set; }
        #endregion Public Properties
    }
}
