/*
 * Base for report validators built on a template method. Valid clears Errors and runs the
 * subclass's TemplatedValidate, which adds messages to Errors. The check passes only when no
 * messages were added.
 */
namespace VcrApp.Code.Controllers.ServiceControllers.ValidationController.Validators
{
    using System.Collections.ObjectModel;
    using System.Windows.Controls;

    public abstract class AbstractReportValidator
    {
        public TabItem TabItem { get; set; }
        public string Name { get; set; }
        public ObservableCollection<string> Errors { get; set; }
        public bool Enabled { get; set; }
        public object Target { get; set; }

        public AbstractReportValidator()
        {
            Errors = new ObservableCollection<string>();
        }

        /// <summary>
        /// Clearing first keeps messages from an earlier run out of the result.
        /// </summary>
        public bool Valid()
        {
            Errors.Clear();
            TemplatedValidate();
            return Errors.Count == 0;
        }

        protected abstract void TemplatedValidate();
    }
}
