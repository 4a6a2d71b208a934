using System.Runtime.Serialization;

namespace BelviLixPluginsSHCommonData
{
  /// <summary>
  /// The root of an integrated support.
  /// </summary>
  [DataContract]
  public class IntegratedRootSHRelationship : RootSHRelationship
  {
  }
}
