// Replaces Welvidor.WPFAPI's AssemblyUtils (maker's WPF library): facts about the loaded assemblies.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Welvidor.WPFAPI.Utils
{
    public static partial class AssemblyUtils
    {
        /// <summary>True when an assembly of that simple name is loaded in this application domain.</summary>
        public static bool IsModuleLoaded(string assemblyName)
        {
            return AppDomain.CurrentDomain.GetAssemblies()
                .Any(a => string.Equals(a.GetName().Name, assemblyName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The calling assembly's title (its name when it has no title attribute).</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetApplicationTitle()
        {
            Assembly assembly = Assembly.GetCallingAssembly();
            string title = assembly.GetCustomAttribute<AssemblyTitleAttribute>()?.Title;
            return string.IsNullOrEmpty(title) ? assembly.GetName().Name : title;
        }

        /// <summary>The calling assembly's version as "major.minor.build.revision".</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetVersionStr()
        {
            return Assembly.GetCallingAssembly().GetName().Version.ToString();
        }
    }
}
