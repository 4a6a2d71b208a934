using System.Runtime.Serialization;

namespace BelviLixPluginsSHCommonData
{
  /// <summary>
  /// Base of the relationships a support or hanger instance records.
  /// </summary>
  [DataContract]
  public class SHRelationship
  {
  }
}
