/*
 * Wraps an int id with value equality, using -1 as the "no id" marker exposed as NoId; every other
 * value passes through CheckIsPositive on construction.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using Ranorex.Common.Validation;

namespace Ranorex.Dex.Common.Types
{
  /// <summary>
  /// Class that represent an id
  /// </summary>
  public struct Identifier : IEquatable<Identifier>
  {
    private static readonly Type IdType = typeof (Identifier);
    public static readonly Identifier NoId = new Identifier(-1);

    private int value;
    public int Value { get { return value; } }

    public Identifier(int value)
    {
      // -1 is let through unchecked so NoId can be built; default(Identifier) holds 0, not NoId.
      this.value = value == -1 ? -1 : value.CheckIsPositive("value");
    }

    public override string ToString()
    {
      return Value.ToString();
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      // The exact-type test means only a boxed Identifier can compare equal; a boxed int with the
      // same number gives false.
      return obj.GetType() == IdType && Equals((Identifier) obj);
    }

    public static bool operator == (Identifier i0, Identifier i1)
    {
      return i0.Equals(i1);
    }

    public static bool operator != (Identifier i0, Identifier i1)
    {
      return !i0.Equals(i1);
    }

    [SuppressMessage("Microsoft.Usage", "CA2231:OverloadOperatorEqualsOnOverridingValueTypeEquals")]
    public override int GetHashCode()
    {
      // Equal identifiers share the same int, so returning it keeps hashing consistent with
      // Equals.
      return value;
    }

    #region IEquatable<Identifier> Methods

    [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods")]
    public bool Equals(Identifier other)
    {
      return value == other.value;
    }

    #endregion
  }
}
