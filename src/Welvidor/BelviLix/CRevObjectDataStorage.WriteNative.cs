using System;
using System.Globalization;
using System.Reflection;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public abstract partial class CRevObjectDataStorage
    {
        /// <summary>
        /// Saves a native options block in the named storage under the object's name, each field
        /// as "objName.field" (inside the caller's transaction). False when there is nothing to save.
        /// </summary>
        public static unsafe bool write<T>(Document doc, string storageName, string objName, T* settings) where T : unmanaged
        {
            if (settings == null)
                return false;
            CRevElementSettings storage = initForWrite(doc, storageName, objName);
            if (storage == null)
                return false;
            object value = *settings;
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
                writeValue(storage, objName + "." + field.Name, Convert.ToString(field.GetValue(value), CultureInfo.InvariantCulture));
            storage.saveWithoutCommit();
            return true;
        }
    }
}
