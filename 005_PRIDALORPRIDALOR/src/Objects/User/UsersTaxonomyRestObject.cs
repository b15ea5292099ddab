/*
 * Struct for one user entry, linked to another entry through parent_id; both ids are long.
 */
namespace PRIDALOR.PRIDALOR.Objects.User
{
    public struct UsersTaxonomyRestObject
    {
        #region Public Properties

        public long parent_id { get; set; }
        public long id { get; set; }
        public string name { get; set; }

        #endregion Public Properties
    }
}
