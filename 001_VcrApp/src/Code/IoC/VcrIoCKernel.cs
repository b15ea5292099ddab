/*
 * Declares an empty kernel class and a Ninject module whose Load throws NotSupportedException.
 */
using System;

namespace VcrApp.Code.IoC
{
    public class VcrIoCKernel
    {
    }

    public class VcrNinjectModule : Ninject.Modules.NinjectModule
    {
        public override void Load()
        {
            throw new NotSupportedException();
        }
    }
}
