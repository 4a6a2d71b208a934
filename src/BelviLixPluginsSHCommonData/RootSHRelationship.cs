using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelviLixPluginsSHCommonData
{
  /// <summary>
  /// The root of an assembly of supports: the ids of its children.
  /// </summary>
  [DataContract]
  public class RootSHRelationship : SHRelationship
  {
    [DataMember]
    public List<string> ChildrenIds { get; set; } = new List<string>();
  }
}
