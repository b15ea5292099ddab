/*
 * Struct for one trim choice: its options, int arrays for exterior and interior, and pricing
 * records. It is displayed by its ymm text.
 */
namespace PRIDALOR.PRIDALOR.Objects.VIN
{
    public struct VinDecodeTrimRestObject
    {
        #region Public Properties

        public string ymm { get; set; }

        public string original { get; set; }

        public VinDecodeOptionsRestObject options { get; set; }

        public int[] exterior { get; set; }

        public int[] interior { get; set; }

        public VinDecodePricingRestObject[] pricings { get; set; }

        /// <summary>
        /// Builds a placeholder entry with only ymm set, so a list shows the prompt text while
        /// options, pricings and the arrays stay null.
        /// </summary>
        public static VinDecodeTrimRestObject SelectTrimFromList()
        {
            return new VinDecodeTrimRestObject { ymm = "Select Available Trim" };
        }

        /// <summary>
        /// Returns ymm, which is null for a default instance.
        /// </summary>
        public override string ToString() => ymm;

        #endregion Public Properties
    }
}
