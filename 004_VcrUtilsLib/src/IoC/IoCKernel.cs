/*
 * Holds one Ninject kernel, built with VcrNinjectModule on first use. Assigning the property
 * replaces that kernel.
 */
using Ninject;
using Ninject.Modules;

namespace VcrUtilsLib.IoC
{
    public static class IoCKernel
    {
        public static IKernel StandardKernel { get; set; }

        static IoCKernel()
        {
            StandardKernel = new StandardKernel(new VcrNinjectModule());
        }
    }
}
