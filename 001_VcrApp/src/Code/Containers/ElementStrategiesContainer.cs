/*
 * Holds the five strategy slots of one report editor element; ElementBindingObject creates one
 * empty container per element, and each slot stays null until something assigns it.
 */
using VcrApp.UC;
using VcrApp.UC.ReportEditor.Condition;
using VcrApp.UC.ReportEditor.Condition.RefreshingStrategies;
using VcrApp.UC.UiElementsStrategies.CalculationStrategies;
using VcrApp.UC.UiElementsStrategies.NotificationStrategies;

namespace VcrApp.Code.Containers
{
    /// <summary>
    /// The strategies of one report editor element
    /// </summary>
    public class ElementStrategiesContainer
    {
        /// <summary>
        /// The setters do not validate, so a reader of any slot must handle null.
        /// </summary>
        public ICalculatingStrategy CalculatingStrategy { get; set; }
        public IDefaultSelectionStrategy DefaultSelectionStrategy { get; set; }
        public INotificationStrategy NotificationStrategy { get; set; }
        public IFillingStrategy FillingStrategy { get; set; }
        public IRefreshingStrategy RefreshingStrategy { get; set; }
    }
}
