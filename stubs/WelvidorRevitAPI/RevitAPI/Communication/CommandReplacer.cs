// Stand-in for Welvidor.RevitAPI.Communication.CommandReplacer of the maker's Revit helper library (not shipped with the sources): called members only.
using System.Collections.Generic;

namespace Welvidor.RevitAPI.Communication
{
    /// <summary>Replaces Revit commands by the add-in's own; holds the names of the replaced commands.</summary>
    public partial class CommandReplacer
    {
        private readonly HashSet<string> m_replacedNames = new HashSet<string>();

        public ISet<string> GetReplacedNames()
        {
            return m_replacedNames;
        }
    }
}
