using System.Runtime.InteropServices;

namespace Welvidor.BelviLix.POV
{
    /// <summary>
    /// State of the provisions placed by the program.
    /// </summary>
    internal static class CAuto
    {
        /// <summary>
        /// A provision is locked when it is pinned in the model; false when the element cannot be
        /// read.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool isLocked(CRevElement elem, ref bool isLocked)
        {
            if (elem == null || elem.element == null)
                return false;
            isLocked = elem.element.Pinned;
            return true;
        }
    }
}
