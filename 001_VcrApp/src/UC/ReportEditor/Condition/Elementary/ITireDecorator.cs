/*
 * Contract for tire editors that load from a Tire, reset to defaults, carry a description, and
 * write five string fields onto a given Tire.
 */
using VcrApp.Entities.ReportEntities;

namespace VcrApp.UC.ReportEditor.Condition.Elementary
{
    public interface ITireDecorator
    {
        void Load(Tire tire);
        void Default();
        string Description { get; set; }
        void Set(string status, string tread, string template, string rimsize, string manufacturer, Tire tire);
    }
}
