/*
 * Contract for a condition editor window: callers set Sender and Section, read condition, severity
 * and description strings back, supply a description name and tag, and close it.
 */
namespace VcrApp.Windows
{
    public interface IConditionTemplateEditorWindow
    {
        object Sender { get; set; }
        string Section { get; set; }

        string GetCondition();

        string GetSeverity();

        void SetDescription(string descriptionName, string descriptionTag);

        string GetDescription();

        void Close();
        string GetDescriptionNew();
    }
}
