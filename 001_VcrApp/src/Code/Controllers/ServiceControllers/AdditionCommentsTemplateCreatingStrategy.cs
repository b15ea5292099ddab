/*
 * Saves additional comment templates in the service database. Save creates an entity through the
 * service context, sets its name and value, adds and saves it, then returns it as an ITemplate.
 * Delete leaves the database unchanged.
 */
using VcrApp.Code.Containers;
using VcrApp.Entities.ServiceEntities;

namespace VcrApp.Code.Controllers.ServiceControllers
{
    public class AdditionCommentsTemplateCreatingStrategy : ITemplateCreatingStrategy
    {
        public ITemplate Save(string name, string body)
        {
            ITemplate t = ServiceController.ServiceModel.FuncWithServiceContext<ITemplate>(serviceContext =>
            {
                var template = new AdditionalCommentTemplate();
                template = serviceContext.AdditionalCommentsTemplates.Create();
                template.name = name;
                template.value = body;
                serviceContext.AdditionalCommentsTemplates.Add(template);
                serviceContext.SaveChanges();
                return template;
            });
            return t;
        }

        public void Delete(ITemplate template, ITemplatesSource source)
        {
        }
    }
}
