/*
 * Looks up an assembly already loaded in the current AppDomain by a case-sensitive substring of
 * its full name, takes the first match in load order, and returns either its version text or the
 * directory of its file. If nothing matches, it throws a plain Exception.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace VcrUtilsLib.Helpers.Device{
    public class EnvironementHelper
    {
        public static string GetVersion(string assemblyName)
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            Assembly version = assemblies.FirstOrDefault(x => x.FullName.Contains(assemblyName));
            if (version == null)
            {
                throw new Exception("Assembly is not found");
            }

            return version.GetName().Version.ToString();
        }

        public static string GetExecutionDirectory(string assemblyName)
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            Assembly version = assemblies.FirstOrDefault(x => x.FullName.Contains(assemblyName));
            if (version == null)
            {
                throw new Exception("Assembly is not found");
            }

            return Path.GetDirectoryName(version.Location);
        }
    }
}
