using System;
using System.Reflection;

namespace pellaVo.Data
{
    /// <summary>
    /// Clase de version
    /// </summary>
    public static class gsVersion
    {
        /// <summary>
        /// Obtener la version de este modulo
        /// </summary>
        public static Version GetVersion()
        {
            // Returns the version of the assembly containing this class, not of the calling
            // application.
            return GetExecutingModuleVersion();
        }

        /// <summary>
        /// Obtener la version de un DLL externo
        /// </summary>
        /// <param name="DLLName">DLL sobre el que se obtiene la versión</param>
        public static Version GetVersion(string DLLName)
        {
            return GetDLLModuleVersion(DLLName);
        }

        private static Version GetExecutingModuleVersion()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            Version version = assembly.GetName().Version;
            return version;
        }

        private static Version GetDLLModuleVersion(string DLLName)
        {
            // Loads the file for reflection only, so its code cannot run; it stays loaded in the
            // current AppDomain afterwards.
            Assembly assembly = Assembly.ReflectionOnlyLoadFrom(DLLName);
            Version version = assembly.GetName().Version;
            return version;
        }
    }
}
