using System;
using System.Globalization;
using System.Reflection;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public abstract partial class CRevObjectDataStorage
    {
        /// <summary>
        /// Saves the engine's option set (each of its values under its name) as the object's
        /// settings in the named storage. Needs an open transaction; false when there is nothing
        /// to write or nowhere to write it.
        /// </summary>
        public static unsafe bool write<T>(Document doc, string storageName, string objName, T* options) where T : unmanaged
        {
            if (options == null)
                return false;
            CRevElementSettings settings = initForWrite(doc, storageName, objName);
            if (settings == null)
                return false;
            object boxed = *options;
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (field.FieldType.IsPointer || field.FieldType == typeof(IntPtr))
                    continue;
                object value = field.GetValue(boxed);
                if (value is Enum)
                    value = Convert.ToInt32(value);
                writeValue(settings, field.Name, Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            settings.saveWithoutCommit();
            return true;
        }
    }
}
