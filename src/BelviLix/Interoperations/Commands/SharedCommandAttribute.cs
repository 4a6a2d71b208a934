using System;

namespace BelviLix.Interoperations.Commands
{
    /// <summary>
    /// Marks a command that other programs can look up by its fixed GUID.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class SharedCommandAttribute : Attribute
    {
        public SharedCommandAttribute(string guid)
        {
            Guid = new Guid(guid);
        }

        public Guid Guid { get; }
    }
}
