using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelviLixPluginsSHCommonData
{
  /// <summary>
  /// An instance assembled into others: the ids of its parents.
  /// </summary>
  [DataContract]
  public class AssemblingSHRelationship : SHRelationship
  {
    [DataMember]
    public List<string> ParentIds { get; set; } = new List<string>();
  }
}
