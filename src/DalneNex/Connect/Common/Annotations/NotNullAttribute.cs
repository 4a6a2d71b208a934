using System;

namespace DalneNex.Connect.Common.Annotations
{
  /// <summary>
  /// Marks a value that is never null, for static analysis tools.
  /// </summary>
  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Delegate | AttributeTargets.Field | AttributeTargets.Event)]
  public sealed class NotNullAttribute : Attribute
  {
  }
}
