/*
 * Supplies the extensible storage schema for per-instance unit data, built once and cached in a
 * static field. The schema has one byte-array field named Data, public read and write access, and
 * its GUID from GAHUSchemaVersion.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace SelvaLin
{
    public class GAHUSchemaUtility
    {
        private static Schema m_instanceSchema;
        
        public static Schema getInstanceSchema()
        {
            // Later calls return the cached schema without running the builder again.
            if (m_instanceSchema == null)
            {
                Guid instanceSchemaGuid = new Guid(GAHUSchemaVersion.InstanceSchema_V1);
                SchemaBuilder builder = new SchemaBuilder(instanceSchemaGuid);
                builder.SetReadAccessLevel(AccessLevel.Public);
                builder.SetWriteAccessLevel(AccessLevel.Public);
                builder.SetVendorId("MAGI");
                builder.SetSchemaName("AHU_Instance_Data");
                builder.AddArrayField("Data", typeof(Byte)).SetDocumentation("AHU Instance Data");
                m_instanceSchema = builder.Finish();
            }

            return m_instanceSchema;
        }
    }
}
