/*
 * Reads assembly version numbers: GetVersion() returns the version of the assembly containing this
 * class, and GetVersion(DLLName) returns that of the file at the given path.
 */
using System;
using System.Reflection;

namespace EVTEREL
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
            Assembly asm;
            Version ver;

            asm = Assembly.GetExecutingAssembly();
            ver = asm.GetName().Version;

            return ver;
        }


        private static Version GetDLLModuleVersion(string DLLName)
        {
            Assembly asm;
            Version ver;

            // ReflectionOnlyLoadFrom loads the file's metadata without running its code, which is
            // enough to read the version.
            asm = Assembly.ReflectionOnlyLoadFrom(DLLName);
            ver = asm.GetName().Version;

            return ver;
        }
    }
}
