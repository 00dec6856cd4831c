/*
 * Reports assembly versions: either that of the assembly holding this code, or that of an assembly
 * file loaded by path in the reflection-only context, which reads metadata without running its
 * code.
 */
using System;
using System.Reflection;



namespace pellaVo
{
    public static class gsVersion
    {
	    public static Version GetVersion()
		{
			return( GetExecutingModuleVersion() );
		}

		public static Version GetVersion(string DLLName)
		{
			return( GetDLLModuleVersion(DLLName) );
		}

		private static Version GetExecutingModuleVersion()
		{
			Assembly ExecutingAssembly = Assembly.GetExecutingAssembly();
			Version Version            = ExecutingAssembly.GetName().Version;

			return( Version );
		}

		private static Version GetDLLModuleVersion(string DLLName)
		{
			Assembly ExecutingAssembly = Assembly.ReflectionOnlyLoadFrom(DLLName);
			Version Version = ExecutingAssembly.GetName().Version;

			return( Version );
		}
		
    }
}
