/*
 * Reads a serialized property object back from Revit extensible storage on an element. The schema
 * is built from a fixed GUID and cached in a static field. Its single byte-array field holds the
 * data, which DataContractSerializer turns back into an object.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using BelviLixPluginsSHCommonData;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace DrateLin
{
  class SHSchemaVersionInClash
  {
    public SHSchemaVersionInClash()
    {
    }
    public static string InstanceSchema_V1 = "7CF7DE13-9DE9-4D08-AA6C-C05977A452C5";


  }
  class RevitSchemaUtilityInClash
  {
    static Schema m_instanceSchema;
    public static Schema getSHInstanceSchema()
    {
      // The schema is built on the first call and reused afterwards, so the builder settings below
      // run once per process.
      if (m_instanceSchema == null)
      {
        Guid schemaGuid = new Guid(SHSchemaVersionInClash.InstanceSchema_V1);
        SchemaBuilder schemaBuilder = new SchemaBuilder(schemaGuid);
        schemaBuilder.SetReadAccessLevel(AccessLevel.Vendor);
        schemaBuilder.SetWriteAccessLevel(AccessLevel.Vendor);
        schemaBuilder.SetVendorId("MAGI");
        schemaBuilder.SetSchemaName("SH_Instance_Data");
        schemaBuilder.AddArrayField("Data", typeof(Byte)).SetDocumentation("S&H Instance Data");
        m_instanceSchema = schemaBuilder.Finish();
      }

      return m_instanceSchema;
    }
    public static SHInstanceProperty getDataInSHInstance(FamilyInstance sh)
    {
      Schema schema = getSHInstanceSchema();
      return (SHInstanceProperty)getDataInEntity(sh, schema);
    }
    public static object getDataInEntity(Element ele, Schema schema)
    {
      // This reads the byte-array field named Data from the element's entity for this schema. The
      // cast expects the returned list to be a List<byte>.
      return deserializeObject((List<Byte>)ele.GetEntity(schema).Get<IList<Byte>>(schema.GetField("Data")));

    }
    public static object deserializeObject(List<byte> bytes)
    {
      object objResult = null;
      // With no stored bytes the result is null, and the cast in getDataInSHInstance then also
      // yields null.
      if (bytes == null)
      {
        return objResult;
      }
      // The handler is subscribed only around ReadObject, so Common.OnAssemblyResolve is consulted
      // for assembly loads that fail during deserialization.
      ResolveEventHandler resolveEventHandler = new ResolveEventHandler(Common.OnAssemblyResolve);
      AppDomain.CurrentDomain.AssemblyResolve += resolveEventHandler;
      var memStream = new MemoryStream(bytes.ToArray());
      memStream.Position = 0;
      var deserializer = new DataContractSerializer(typeof(SHInstanceProperty));
      objResult = deserializer.ReadObject(memStream);
      memStream.Close();
      AppDomain.CurrentDomain.AssemblyResolve -= resolveEventHandler;
      return objResult;
    }


  }

}
