using System;
using VcrApp.Code.Configs;

namespace VcrApp.UC.UiElementsStrategies.DefaultSelectionStrategies
{
    /// <summary>
    /// Configured default selection strategy.
    /// </summary>
    public class ConfiguredDefaultSelectionStrategy : IDefaultSelectionStrategy
    {
        #region Implementation of IDefaultSelectionStrategy

        /// <summary>
        /// Returns default text for provided reference.
        /// </summary>
        /// <param name="name">Reference to a certain type of data.</param>
        public String GetDefaultText(String name)
        {
            if (DefaultValuesConfig.DefaultStrings.ContainsKey(name))
            {
                return DefaultValuesConfig.DefaultStrings[name];
            }
            return "NOT SPECIFIED";
        }

        #endregion
    }
}
