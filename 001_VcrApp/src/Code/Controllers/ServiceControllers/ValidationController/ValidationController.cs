/*
 * Composite validator that holds report validators and runs each one in list order, copying each
 * one's errors into its own Errors collection. FirstValidator then returns the first child that
 * reported errors. Children can be removed by instance, by Name or by Target. They can also be
 * switched on or off by Name.
 */
using System.Collections.Generic;
using System.Linq;
using VcrApp.Code.Controllers.ServiceControllers.ValidationController.Validators;

namespace VcrApp.Code.Controllers.ServiceControllers.ValidationController
{
    public class ValidationController : AbstractReportValidator
    {
        public bool Enabled { get; set; }

        /// <summary>
        /// Gives null when no child has errors; otherwise the earliest one in registration order.
        /// </summary>
        public AbstractReportValidator FirstValidator { get { return _validators.FirstOrDefault(x => x.Errors.Count > 0); } }

        protected override void TemplatedValidate()
        {
            for (int i = 0; i < _validators.Count; i++)
            {
                var validator = _validators[i];
                validator.Valid();
                // Errors are appended in validator order, so messages keep the order in which the
                // validators were added.
                AddRange(validator.Errors);
            }
        }

        private void AddRange(System.Collections.ObjectModel.ObservableCollection<string> errors)
        {
            for (int i = 0; i < errors.Count; i++)
            {
                this.Errors.Add(errors[i]);
            }
        }

        List<AbstractReportValidator> _validators;

        public ValidationController()
        {
            Errors = new System.Collections.ObjectModel.ObservableCollection<string>();

            _validators = new List<AbstractReportValidator>();
        }

        public void Add(AbstractReportValidator validator)
        {
            _validators.Add(validator);
        }

        public void Remove(AbstractReportValidator validator)
        {
            _validators.Remove(validator);
        }

        public void Remove(string name)
        {
            // Removes only the first validator with this name; when none matches, it removes
            // nothing. A string argument binds to this overload, not to Remove(object).
            _validators.Remove(_validators.FirstOrDefault(x => x.Name == name));
        }

        public void Remove(object target)
        {
            // Removes every validator whose Target is this same object reference.
            _validators.RemoveAll(x => x.Target == target);
        }

        public void Enable(string name)
        {
            // A validator with this name must be registered, or the lookup returns null and the
            // assignment throws.
            _validators.FirstOrDefault(x => x.Name == name).Enabled = true;
        }

        public void Disable(string name)
        {
            _validators.FirstOrDefault(x => x.Name == name).Enabled = false;
        }

        /// <summary>
        /// Drops both the collected messages and the registered validators, so Add must be called
        /// again before the next validation.
        /// </summary>
        public void Clear()
        {
            Errors.Clear();
            _validators.Clear();
        }
    }
}
