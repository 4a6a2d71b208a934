using System.Runtime.Serialization;

namespace BelviLixPluginsSHCommonData
{
  /// <summary>
  /// The root of an assembled support.
  /// </summary>
  [DataContract]
  public class AssemblyRootSHRelationship : RootSHRelationship
  {
  }
}
