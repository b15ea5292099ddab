/*
 * Stores and removes description templates in the service database. Save creates an entity, fills
 * it, adds and saves it, then returns it.
 */
using VcrApp.Code.Containers;
using VcrApp.Entities.ServiceEntities;
using VcrUtilsLib.LogsController;

namespace VcrApp.Code.Controllers.ServiceControllers
{
    public class DescriptionTemplateCreatingStrategy : ITemplateCreatingStrategy
    {
        public ITemplate Save(string name, string body)
        {
            ITemplate t = ServiceController.ServiceModel.FuncWithServiceContext<ITemplate>(context =>
            {
                var template = context.DescriptionTemplates.Create();
                template.name = name;
                template.value = body;
                context.DescriptionTemplates.Add(template);
                context.SaveChanges();
                return template;
            });
            return t;
        }

        public void Delete(ITemplate template, ITemplatesSource source)
        {
            // The given template is attached to a new context so that Remove can mark it for
            // deletion. After saving, the source reloads its templates so the removed entry
            // disappears from it.
            using (var context = ServiceContext.Open())
            {
                var entity = template as DescriptionTemplate;
                context.DescriptionTemplates.Attach(entity);
                context.DescriptionTemplates.Remove(entity);
                context.SaveChanges();
                source.LoadTemplates();
            }
        }
    }
}
