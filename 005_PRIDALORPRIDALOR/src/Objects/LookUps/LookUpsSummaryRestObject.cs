/*
 * Struct holding only db_hash, a string that is null in a default instance.
 */
namespace PRIDALOR.PRIDALOR.Objects.LookUps
{
    public struct LookUpsSummaryRestObject
    {
        #region Public Properties

        public string db_hash { get; set; }

        #endregion Public Properties
    }
}
