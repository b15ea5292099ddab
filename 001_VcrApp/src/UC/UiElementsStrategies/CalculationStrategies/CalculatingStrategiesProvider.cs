/*
 * Holds one shared instance of each of five calculating strategies, created in the static
 * constructor. It builds new instances for the two strategies that need per-element data:
 * MixedCalculatingStrategy with a lookup name and PhysicalLocationCodeCalculatingStrategy with a
 * master element.
 */
using System;
using VcrApp.UC.ReportEditor.Condition;

namespace VcrApp.UC.UiElementsStrategies.CalculationStrategies
{
    public static class CalculatingStrategiesProvider
    {
        #region constructors
        static CalculatingStrategiesProvider()
        {
            // Any exception while creating the shared instances is swallowed, leaving the
            // properties not yet assigned as null.
            try
            {

                ComboBoxCalculatingStrategy = new ComboBoxCalculatingStrategy();
                StringCalculatingStrategy = new StringCalculatingStrategy();
                LookUpIdCalculatingStrategy = new LookUpIdCalculatingStrategy();
                CatalogueCalculatingStrategy = new CatalogueCalculatingStrategy();
                VerbatimStringCalculatingStrategy = new VerbatimStringCalculatingStrategy();
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region methods
        /// <summary>
        /// Each call returns a new instance bound to the given lookup name.
        /// </summary>
        public static MixedCalculatingStrategy GetMixedCalculatingStrategy(string luName)
        {
            return new MixedCalculatingStrategy(luName);
        }

        public static PhysicalLocationCodeCalculatingStrategy GetPhysicalLocationCodeCalculatingStrategy(IReportEditorInterfaceElement master)
        {
            return new PhysicalLocationCodeCalculatingStrategy(master);
        }
        #endregion

        #region properties
        /// <summary>
        /// Setters are public, so any caller can replace a shared instance for every later user.
        /// </summary>
        public static ComboBoxCalculatingStrategy ComboBoxCalculatingStrategy { get; set; }
        public static VerbatimStringCalculatingStrategy VerbatimStringCalculatingStrategy { get; set; }
        public static LookUpIdCalculatingStrategy LookUpIdCalculatingStrategy { get; set; }
        public static StringCalculatingStrategy StringCalculatingStrategy { get; set; }
        public static CatalogueCalculatingStrategy CatalogueCalculatingStrategy { get; set; }
        #endregion
    }
}
