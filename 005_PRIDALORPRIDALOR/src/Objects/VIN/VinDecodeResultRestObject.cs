/*
 * Struct joining the VIN string, its decoded basics and a more_trim map from int keys to trim
 * entries. decoded is a nested struct, so any edit must go through a local copy that is then
 * assigned back.
 */
using System.Collections.Generic;

namespace PRIDALOR.PRIDALOR.Objects.VIN
{
    public struct VinDecodeResultRestObject
    {
        #region Public Properties

        public Dictionary<int, VinDecodeTrimRestObject> more_trim { get; set; }
        public string vin { get; set; }
        public VinDecodeBasicsRestObject decoded { get; set; }

        #endregion Public Properties
    }
}
