namespace Ranorex.Plugin.Wpf
{
  using Ranorex.Core.Contracts;
  using System;
  using System.Globalization;
  using System.Linq;

  public struct WpfArgumentInfo
  {
    public WpfArgumentInfo(string name, WpfType type)
    {
      // Null names are rejected; Type may be any value.
      Name = name.CheckNotNull(nameof(name));
      Type = type;
    }

    public string Name { get; set; }
    public WpfType Type { get; set; }
    public override bool Equals(object obj) => (obj as WpfArgumentInfo?)?.Name == Name && (obj as WpfArgumentInfo?)?.Type == Type;

    public override int GetHashCode() => Ranorex.Core.Contracts.HashHelper.HashCode(Name, Type);
  }

  /// Generic container to remote WPF runtime method informations.
  public struct WpfMethodInfo
  {
    /// <summary>
    /// With no arguments passed, params yields an empty array; an explicit null is rejected.
    /// </summary>
    public WpfMethodInfo(string name, WpfType resultType, params WpfArgumentInfo[] arguments)
    {
      Name = name.CheckNotNull(nameof(name));
      ResultType = resultType;
      Arguments = arguments.CheckNotNull(nameof(arguments));
    }

    public string Name { get; set; }

    public WpfType ResultType { get; set; }

    public WpfArgumentInfo[] Arguments { get; set; }

    public override string ToString()
    {
      return string.Format(
        CultureInfo.InvariantCulture, "{0}: ({1}) -> {2}",
        Name, string.Join(",", Arguments.Select(x => x.Type).ToArray()), ResultType
      );
    }

    public override bool Equals(object obj) => obj is WpfMethodInfo && Equals((WpfMethodInfo)obj);

    /// <summary>
    /// Argument lists are compared in order. Arguments is not null-checked, so a
    /// default-constructed instance throws here.
    /// </summary>
    public bool Equals(WpfMethodInfo other)
      => other.Name == Name && other.ResultType == ResultType && other.Arguments.SequenceEqual(Arguments);

    /// <summary>
    /// Leaves out Arguments, so overloads share a hash code and Equals has to tell them apart.
    /// </summary>
    public override int GetHashCode() => Ranorex.Core.Contracts.HashHelper.HashCode(Name, ResultType);
  }

  /// Exact inheritance lineage of a .NET type starting with the
  /// type and and deriving up to the System.Object type.
  public class TypeLineage : IEquatable<TypeLineage>
  {
    public WpfType[] Value {
      get; set;
    }

    public TypeLineage()
    {
    }

    /// <summary>
    /// Converts each runtime Type in order, keeping the lineage from the most derived type up to
    /// Object.
    /// </summary>
    public TypeLineage(Type[] typeValues) : this(typeValues.Select(t => t.ToWpfType()).ToArray()) {
    }

    /// Json constructor.
    [Newtonsoft.Json.JsonConstructor]
    public TypeLineage(params WpfType[] value)
    {
      value.CheckNotNull(nameof(value));
      value.CheckNotEmpty(nameof(value));
      // Rejects an empty array, so Value[0] exists for instances built through this constructor.
      if (value.Length == 0)
      {
        throw new ArgumentException($"type-lineage must have at last one non-empty entry", "value");
      }
      Value = value;
    }


    /// <summary>
    /// Hashes only the most derived type; this fails when Value is null, as after the parameterless
    /// constructor.
    /// </summary>
    public override int GetHashCode() => Value[0].GetHashCode();

    /// <summary>
    /// Calls other.Equals(this), which compares sequences in order.
    /// </summary>
    public override bool Equals(object obj) => (obj as TypeLineage)?.Equals(this) == true;

    /// <summary>
    /// False when this Value is null. other.Value null throws from SequenceEqual.
    /// </summary>
    public bool Equals(TypeLineage other) => Value?.SequenceEqual(other.Value) == true;

    public override string ToString() => string.Join(";", Value);

    public bool Contains(WpfType wpfType) => Value?.Contains(wpfType) == true;
  }

  /// Generic container to remote WPF Control type informations.
  public struct WpfTypeInfo : IEquatable<WpfTypeInfo>
  {
    public WpfTypeInfo(TypeLineage typeLineage, WpfPropertyDescription[] properties, WpfMethodInfo[] methods) {
      TypeLineage = typeLineage.CheckNotNull(nameof(typeLineage));
      Properties = properties.CheckNotNull(nameof(properties));
      Methods = methods.CheckNotNull(nameof(methods));
    }

    public TypeLineage TypeLineage { get; set; }

    public WpfPropertyDescription[] Properties { get; set; }

    public WpfMethodInfo[] Methods { get; set; }

    public override string ToString()
    {
      return string.Format(
        CultureInfo.InvariantCulture,
        "WpfTypeInfo{{Type:{0},DependencyProperties:{1},Methods:{2}}}",
        TypeLineage,
        string.Join(";", Properties.Select(x => x.ToString()).ToArray()),
        string.Join(";", Methods.Select(x => x.ToString()).ToArray())
      );
    }

    public override bool Equals(object obj) => obj is WpfTypeInfo && Equals((WpfTypeInfo)obj);

    /// <summary>
    /// Lineage and Properties compare in order, while Methods compare as sets, so method order and
    /// duplicates do not matter.
    /// </summary>
    public bool Equals(WpfTypeInfo other)
      => other.TypeLineage.Equals(TypeLineage) && other.Properties.SequenceEqual(Properties) && Methods.ToSet().SetEquals(other.Methods);

    /// <summary>
    /// Only the lineage is hashed; equal infos always share a lineage, so the hash stays consistent
    /// with Equals.
    /// </summary>
    public override int GetHashCode() => TypeLineage.GetHashCode();
  }

  /// Wpf value that cannot be remoted.
  public struct WpfUnremoteable
  {
    public override string ToString() => "(value not remoteable)";
  }
}
