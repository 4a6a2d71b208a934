/*
 * Declares attribute classes that only carry metadata: each constructor stores its argument in a
 * property with a private setter, and no class here has any other behavior. The AttributeUsage on
 * each class fixes where it may be placed and whether it may repeat, so the compiler rejects uses
 * outside those targets. Classes without members are pure markers, and their presence alone is the
 * information.
 */
using System;

namespace DalneNex.Connect.Common.Annotations
{
  /// <summary>
  /// AllowMultiple lets several of these stack on one parameter, property or field, each with its
  /// own Name. Name can only be set through the constructor because its setter is private.
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
  public sealed class ValueProviderAttribute : Attribute
  {
    [NotNull] public string Name { get; private set; }
    public ValueProviderAttribute([NotNull] string name) {Name = name;}
  }

  [AttributeUsage(AttributeTargets.Parameter)]
  public sealed class InvokerParameterNameAttribute : Attribute
  {
  }

  [AttributeUsage(AttributeTargets.All)]
  public sealed class LocalizationRequiredAttribute : Attribute
  {
    /// <summary>
    /// The parameterless form chains to the bool overload with true. A bare [LocalizationRequired]
    /// therefore means Required is true, and only [LocalizationRequired(false)] yields false.
    /// </summary>
    public LocalizationRequiredAttribute() : this(true) { }
    public LocalizationRequiredAttribute(bool required) { Required = required; }

    public bool Required { get; private set; }
  }

  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface)]
  public sealed class CannotApplyEqualityOperatorAttribute : Attribute
  {
  }

  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
  [BaseTypeRequired(typeof(Attribute))]
  public sealed class BaseTypeRequiredAttribute : Attribute
  {
    public BaseTypeRequiredAttribute([NotNull] Type baseType) { BaseType = baseType; }

    [NotNull] public Type BaseType { get; private set; }
  }

  [AttributeUsage(AttributeTargets.Parameter)]
  public sealed class InstantHandleAttribute : Attribute
  {
  }

  [AttributeUsage(AttributeTargets.Method)]
  public sealed class PureAttribute : Attribute
  {
  }

  [AttributeUsage(AttributeTargets.Method)]
  public sealed class SourceTemplateAttribute : Attribute
  {
  }

  /// <summary>
  /// This attribute and the five below share one shape: a format string kept as given, with no
  /// check of its placeholders. Each is usable on the assembly, a property or a field, and may
  /// repeat.
  /// </summary>
  [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
  public sealed class AspMvcAreaMasterLocationFormatAttribute : Attribute
  {
    public AspMvcAreaMasterLocationFormatAttribute([NotNull] string format) { Format = format; }

    [NotNull] public string Format { get; private set; }
  }

  [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
  public sealed class AspMvcAreaPartialViewLocationFormatAttribute : Attribute
  {
    public AspMvcAreaPartialViewLocationFormatAttribute([NotNull] string format) { Format = format; }

    [NotNull] public string Format { get; private set; }
  }

  [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
  public sealed class AspMvcAreaViewLocationFormatAttribute : Attribute
  {
    public AspMvcAreaViewLocationFormatAttribute([NotNull] string format) { Format = format; }

    [NotNull] public string Format { get; private set; }
  }

  [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
  public sealed class AspMvcMasterLocationFormatAttribute : Attribute
  {
    public AspMvcMasterLocationFormatAttribute([NotNull] string format) { Format = format; }

    [NotNull] public string Format { get; private set; }
  }

  [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
  public sealed class AspMvcPartialViewLocationFormatAttribute : Attribute
  {
    public AspMvcPartialViewLocationFormatAttribute([NotNull] string format) { Format = format; }

    [NotNull] public string Format { get; private set; }
  }

  [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
  public sealed class AspMvcViewLocationFormatAttribute : Attribute
  {
    public AspMvcViewLocationFormatAttribute([NotNull] string format) { Format = format; }

    [NotNull] public string Format { get; private set; }
  }

  /// <summary>
  /// This marker and AspMvcModelType hold no data; their only effect is being present on the
  /// target.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
  public sealed class AspMvcMasterAttribute : Attribute
  {
  }

  [AttributeUsage(AttributeTargets.Parameter)]
  public sealed class AspMvcModelTypeAttribute : Attribute
  {
  }
}
