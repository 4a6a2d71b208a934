using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace SelvaLin
{
    /// <summary>
    /// Reads and writes an air handling unit's data on its family instance: the whole
    /// GenericAHUData, binary-serialized into the "Data" field of the AHU_Instance_Data entity.
    /// </summary>
    public static class GAHUDataUtility
    {
        /// <summary>
        /// Null when the instance carries no unit data.
        /// </summary>
        public static GenericAHUData GetGenericAHUData(FamilyInstance instance)
        {
            Schema schema = GAHUSchemaUtility.getInstanceSchema();
            Entity entity = instance.GetEntity(schema);
            if (entity == null || !entity.IsValid())
                return null;
            IList<byte> bytes = entity.Get<IList<byte>>(schema.GetField("Data"));
            if (bytes == null || bytes.Count == 0)
                return null;
            using (var stream = new MemoryStream(bytes.ToArray()))
            {
                return new BinaryFormatter().Deserialize(stream) as GenericAHUData;
            }
        }

        /// <summary>
        /// Must run inside an open transaction.
        /// </summary>
        public static void SaveGenericAHUData(FamilyInstance instance, GenericAHUData data)
        {
            Schema schema = GAHUSchemaUtility.getInstanceSchema();
            byte[] bytes;
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, data);
                bytes = stream.ToArray();
            }
            var entity = new Entity(schema);
            entity.Set<IList<byte>>(schema.GetField("Data"), bytes.ToList());
            instance.SetEntity(entity);
        }
    }
}
