/*
 * Struct of decoded options: main maps ints to strings, main_ids is a separate int array, and
 * other is a string array. All three are null by default.
 */
using System.Collections.Generic;

namespace PRIDALOR.PRIDALOR.Objects.VIN
{
   public struct VinDecodeOptionsRestObject
    {
        #region Public Properties

        public Dictionary<int, string> main { get; set; }
        public int[] main_ids { get; set; }
        public string[] other { get; set; }

        #endregion Public Properties
    }
}
