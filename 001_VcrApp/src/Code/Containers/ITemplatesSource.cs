/*
 * Contract for a template holder: an observable collection of service templates, the current
 * template text, and a LoadTemplates operation.
 */
using System.Collections.ObjectModel;
using VcrApp.Entities.ServiceEntities;

namespace VcrApp.Code.Containers
{
    public interface ITemplatesSource
    {
        ObservableCollection<vcr__templates> TemplatesSource { get; set; }
        string TemplateText { get; set; }
        void LoadTemplates();
    }
}
