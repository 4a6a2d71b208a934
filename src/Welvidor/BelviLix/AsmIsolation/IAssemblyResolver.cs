namespace Welvidor.BelviLix.AsmIsolation
{
    using System.Reflection;

    /// <summary>
    /// Describes services for assembly resolving.
    /// </summary>
    public interface IAssemblyResolver
    {
        /// <summary>
        /// Tries to load an assembly.
        /// </summary>
        /// <param name="assemblyName">
        /// The name of the assembly to load.
        /// </param>
        /// <returns>
        /// The loaded assembly, or <c>null</c> if this not supported,
        /// or <c>assemblyName</c> cannot be loaded.
        /// </returns>
        Assembly TryLoad(string assemblyName);
    }
}
