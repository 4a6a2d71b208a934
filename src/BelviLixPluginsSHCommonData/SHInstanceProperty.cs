using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelviLixPluginsSHCommonData
{
  /// <summary>
  /// The data a support or hanger instance keeps in its "SH_Instance_Data" entity: its
  /// relationships to other supports and to MEP and structure elements.
  /// </summary>
  [DataContract]
  [KnownType(typeof(AssemblingSHRelationship))]
  [KnownType(typeof(IntegratedRootSHRelationship))]
  [KnownType(typeof(AssemblyRootSHRelationship))]
  [KnownType(typeof(SHRelationShipWithMEP))]
  [KnownType(typeof(SHRelationshipWithStructure))]
  public class SHInstanceProperty
  {
    [DataMember]
    public List<SHRelationship> Relationships { get; set; } = new List<SHRelationship>();
  }
}
