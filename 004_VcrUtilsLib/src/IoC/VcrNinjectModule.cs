/*
 * Maps the logging interfaces to their file implementations. Both log destination interfaces
 * resolve to FileLogger, and each resolution gives a new instance under Ninject's default
 * transient scope.
 */
using Ninject.Modules;
using VcrUtilsLib.LogsController;

namespace VcrUtilsLib.IoC
{
    public class VcrNinjectModule : NinjectModule
    {
        public override void Load()
        {
            Bind<LogsController.Abstractions.ILogDestination>().To<FileLogger>();
            Bind<LogsController.Abstractions.IErrorLogDestination>().To<FileLogger>();
            Bind<LogsController.Abstractions.IRequestResponseLogger>().To<RequestResponseLogger>();
        }
    }
}
