/*
 * Strategy contract: Save returns an ITemplate for a name and body, and Delete takes a template
 * together with its ITemplatesSource.
 */
using VcrApp.Code.Containers;
using VcrApp.Entities.ServiceEntities;

namespace VcrApp.Code.Controllers.ServiceControllers
{
    public interface ITemplateCreatingStrategy
    {
        ITemplate Save(string name, string body);
        void Delete(ITemplate template, ITemplatesSource source);
    }
}
