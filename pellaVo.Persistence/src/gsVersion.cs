/*
 * Reports assembly versions, either of the assembly containing this code or of an assembly file on
 * disk.
 */
using System;
using System.Reflection;

namespace pellaVo.Persistence
{
    public static class gsVersion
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
            Assembly a = Assembly.GetExecutingAssembly();
            Version ver = a.GetName().Version;
            return ver;
        }

        private static Version GetDLLModuleVersion(string DLLName)
        {
            Assembly oAssembly;
            // Loads the file only for inspection, so its code is not run; a missing or invalid
            // file makes the load throw.
            oAssembly = Assembly.ReflectionOnlyLoadFrom(DLLName);
            Version ver = oAssembly.GetName().Version;

            return ver;
        }
    }
}
