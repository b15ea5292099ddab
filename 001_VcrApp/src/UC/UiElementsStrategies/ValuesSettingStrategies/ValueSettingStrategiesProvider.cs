/*
 * Holds one static combo-box calculating strategy for the whole process, null until assigned.
 */
using VcrApp.UC.UiElementsStrategies.CalculationStrategies;

namespace VcrApp.UC.UiElementsStrategies.ValuesSettingStrategies
{
    public static class ValueSettingStrategiesProvider
    {
        public static ComboBoxCalculatingStrategy ComboBoxCalculatingStrategy { get; set; }
    }
}
