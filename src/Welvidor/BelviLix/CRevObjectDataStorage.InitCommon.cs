using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Welvidor.BelviLix
{
    public abstract partial class CRevObjectDataStorage
    {
        /// <summary>
        /// The settings of the named storage (the default one when no name is given), saved under
        /// the object's name; for writing, a missing storage is created (needs an open
        /// transaction), for reading it gives null.
        /// </summary>
        protected static CRevElementSettings initCommon(Document doc, string storageName, string objName, bool forWrite)
        {
            string name = string.IsNullOrEmpty(storageName) ? getDefaultStorageName() : storageName;
            DataStorage storage = Welvidor.RevitAPI.Element.ElementIter.DataStorageByName(doc, CRevElementSettings.schemaId(), name);
            if (storage == null)
            {
                if (!forWrite)
                    return null;
                storage = Common.Data.DataStorageNames.Create(doc, name);
            }
            return new CRevElementSettings(storage, objName);
        }
    }
}
