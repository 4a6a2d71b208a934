using System.Collections.Generic;

namespace BelviLix.Clash.Interop
{
    /// <summary>
    /// Holds the interfaces (such as the object status getter) the add-in hands to the clash
    /// detection.
    /// </summary>
    public static class StaticDatas
    {
        public static List<object> Interfaces { get; private set; }

        public static void SetInterfaces(List<object> interfaces)
        {
            Interfaces = interfaces;
        }
    }
}
