using System.Runtime.Serialization;

namespace BelviLixPluginsSHCommonData
{
  /// <summary>
  /// The MEP element a support carries, and the link instance it lies in.
  /// </summary>
  [DataContract]
  public class SHRelationShipWithMEP : SHRelationship
  {
    [DataMember]
    public string MEPModelId { get; set; }

    [DataMember]
    public string LinkInstanceID { get; set; }
  }
}
