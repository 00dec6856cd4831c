/*
 * Reports assembly versions: with no argument, the version of the assembly containing this code;
 * with a file path, the version of the assembly at that path, loaded in the reflection-only
 * context so none of its code runs. A missing file or a file that is not an assembly throws from
 * the load.
 */
using System;
using System.Reflection;

namespace pellaVo.Abstract
{
    internal static class gsVersion
    {
        public static Version GetVersion()
        {
            return GetExecutingModuleVersion();
        }
        public static Version GetVersion(string DLLName)
        {
            return GetDLLModuleVersion(DLLName);
        }
        private static Version GetExecutingModuleVersion()
        {
            System.Reflection.Assembly currentAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            System.Version version = currentAssembly.GetName().Version;
            return version;
        }
        private static Version GetDLLModuleVersion(string DLLName)
        {
            // Reflection-only loading reads metadata only, enough to read the version from the
            // assembly name.
            System.Reflection.Assembly dllAssembly = System.Reflection.Assembly.ReflectionOnlyLoadFrom(DLLName);
            System.Version version = dllAssembly.GetName().Version;
            return version;
        }
    }
}
