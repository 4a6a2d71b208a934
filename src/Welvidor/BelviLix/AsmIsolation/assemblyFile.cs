namespace Welvidor.BelviLix.AsmIsolation
{
    using System;
    using System.Reflection;

    /// <summary>
    /// .NET managed assembly file.
    /// </summary>
    public class AssemblyFile
    {
        private static readonly Version versionZero = new Version(0, 0, 0, 0);

        private string file = null;

        private AssemblyName asmName = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="AssemblyFile"/> class.
        /// </summary>
        /// <param name="file">Full path to file.</param>
        /// <param name="asmName"> Assembly naming.</param>
        public AssemblyFile(string file, AssemblyName asmName)
        {
            // Both checks run before assignment, so an instance always holds a non-empty path and
            // a non-null name.
            if (string.IsNullOrEmpty(file))
                throw new ArgumentException("file is null or empty");

            if (asmName == null)
                throw new ArgumentException("asmName is null");

            this.file = file;
            this.asmName = asmName;
        }

        /// <summary>
        /// Gets file full path.
        /// </summary>
        public string File { get { return file; } }

        /// <summary>
        /// Gets <see cref="AssemblyName"/>.
        /// </summary>
        public AssemblyName AssemblyName { get { return asmName; } }

        /// <summary>
        /// Gets full name of assembly (fer <see cref="AssemblyName.FullName"/> property).
        /// </summary>
        public string FullName { get { return asmName.FullName ?? string.Empty; } }

        /// <summary>
        /// Gets simple name of assembly (for <see cref="AssemblyName.Name"/> property).
        /// </summary>
        public string SimpleName { get { return asmName.Name ?? string.Empty; } }

        /// <summary>
        /// Gets assembly version (from <see cref="AssemblyName.Version"/> property).
        /// In case of null value returns a <see cref="versionZero"/>. Never returns a null.
        /// </summary>
        public Version Version { get { return asmName.Version ?? versionZero; } }

        /// <summary>
        /// Gets culture name (for <see cref="AssemblyName.CultureName"/> property).
        /// </summary>
        public string CultureName { get { return asmName.CultureName ?? string.Empty; } }

        /// <summary>
        /// Returns a AssemblyFile object if <paramref name="file"/> is a managed assembly file.
        /// Otherwise, return submissing value (null object).
        /// </summary>
        /// <remarks>
        /// Trying to get assembly naming <see cref="AssemblyName"/> from provided file
        /// through calling <see cref="AssemblyName.GetAssemblyName(string)"/> is used as
        /// a check if <paramref name="file"/> is a managed assembly file.
        /// </remarks>
        /// <param name="file">Full path to source file that may be a managed assembly file.</param>
        /// <returns>Created <see cref="AssemblyFile"/> object.</returns>
        /// <exception cref="ArgumentException">If <paramref name="file"/> is null or empty string.</exception>
        public static AssemblyFile FromFile(string file)
        {
            if (string.IsNullOrEmpty(file))
                throw new ArgumentException("file is null or empty");

            // GetAssemblyName reads only the file's metadata; it does not load the assembly into
            // the current context.
            AssemblyName asmName = null;

            // Any failure (missing file, native image, bad format, access denied) is treated as
            // "not a managed assembly" rather than propagated.
            try
            {
                asmName = AssemblyName.GetAssemblyName(file);
            }
            catch (System.Exception)
            {
                asmName = null;
            }

            // Null here means the probe failed; callers must check for null rather than catch an
            // exception.
            if (asmName == null)
                return null;

            // The path is stored as given, not normalized or made absolute.
            return new AssemblyFile(file, asmName);
        }
     }
}
