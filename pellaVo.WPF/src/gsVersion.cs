using System;
using System.Linq;
using System.Reflection;


namespace pellaVo.WPF 
{
    /// <summary>
    /// Clase estática con funciones útiles para control de versiones de módulos.
    /// </summary>
    public static class gsVersion
    {
        /// <summary>
        /// Devuelve la versión asociada al ejecutable invocado.
        /// </summary>
        /// <returns>Versión del ejecutable.</returns>
        public static Version GetVersion()
        {
            return GetExecutingModuleVersion();
        }
        /// <summary>
        /// Devuelve la versión asociada a una dll dada.
        /// </summary>
        /// <param name="DLLName">Nombre completo de la dll con directorio, p.ej. "f:\\dir\\libreria.dll".</param>
        /// <returns></returns>
        public static Version GetVersion(String DLLName)
        {
            return GetDLLModuleVersion(DLLName);
        }

        /// <summary>
        /// Gives the version of the assembly the application was launched from, or of this
        /// library when no such assembly is available.
        /// </summary>
        private static Version GetExecutingModuleVersion()
        {
            // Get the Assembly that the application was launched from.
            Assembly oExecutingAssembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            // From the assembly, get the AssemblyName and display the version all grown up.
            Version oVersion = oExecutingAssembly.GetName().Version;
            return oVersion;
        }


        /// <summary>
        /// The file is loaded into the reflection-only context, so none of its code can run. This
        /// throws if the path does not exist or the file is not a valid assembly.
        /// </summary>
        private static Version GetDLLModuleVersion(String DLLName)
        {
            Version oVersion;
            // Grab the assembly information from the absolute path.
            Assembly oAssemblyInformation = Assembly.ReflectionOnlyLoadFrom(DLLName);
            // From the assembly, get the AssemblyName.
            AssemblyName oAssemblyDLLName = oAssemblyInformation.GetName();
            // From the assembly name, get the version information.
            oVersion = oAssemblyDLLName.Version;
            return oVersion;
        }

    }

}
