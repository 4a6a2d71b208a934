using System.Runtime.Serialization;

namespace BelviLixPluginsSHCommonData
{
  /// <summary>
  /// The structure element a support hangs from, and the link instance it lies in.
  /// </summary>
  [DataContract]
  public class SHRelationshipWithStructure : SHRelationship
  {
    [DataMember]
    public string StructureModelId { get; set; }

    [DataMember]
    public string LinkInstanceID { get; set; }
  }
}
