using System;
using System.Linq;

namespace BelviLix.Plugins.Extensions
{
    public static class VersionExtensions
    {
        /// <summary>
        /// The major number and the given count of following fields, joined by the separator: 2.1.5.0
        /// with (".", 1) gives "2.1".
        /// </summary>
        public static string ToStringType(this Version version, string separator, int fieldsAfterMajor)
        {
            int[] fields = [version.Major, version.Minor, version.Build, version.Revision];
            return string.Join(separator, fields.Take(1 + fieldsAfterMajor).Select(f => Math.Max(f, 0)));
        }
    }
}
