using System;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public abstract partial class CRevObjectDataStorage
    {
        /// <summary>
        /// Saves a calculation's option block (duct/pipe/water sizing and balancing, pressure drop,
        /// gas, sprinkler) under the object's name in the named storage, inside the caller's
        /// transaction. The block is kept whole, as its bytes.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool write<T>(Document doc, string storageName, string objName, T* options) where T : unmanaged
        {
            if (options == null)
                return false;
            CRevElementSettings settings = initForWrite(doc, storageName, objName);
            if (settings == null)
                return false;
            byte[] bytes = new byte[sizeof(T)];
            Marshal.Copy((IntPtr)options, bytes, 0, bytes.Length);
            writeValue(settings, typeof(T).Name, Convert.ToBase64String(bytes));
            settings.saveWithoutCommit();
            return true;
        }
    }
}
