/*
 * Wraps a non-empty Guid as an identifier and converts implicitly to and from Guid; the
 * constructor, and so the Guid-to-identifier conversion, throws ArgumentException for Guid.Empty.
 */
using System;

namespace Ranorex.Dex.Common.Types
{
  /// <summary>
  /// Class that represent a global id for a data link
  /// </summary>
  public struct GlobalIdentifier : IHasValue<Guid>, IValue
  {
    private Guid value;
    public Guid Value { get { return value; } }

    public GlobalIdentifier(Guid value)
    {
      // default(GlobalIdentifier) skips this constructor and still holds Guid.Empty.
      if(value == Guid.Empty)
        throw new ArgumentException(Localization.CommonExc.EmptyGuidNotAllowed);
      this.value = value;
    }

    public static implicit operator GlobalIdentifier(Guid g)
    {
      return new GlobalIdentifier(g);
    }

    public static implicit operator Guid(GlobalIdentifier gi)
    {
      return gi.value;
    }

    public override string ToString()
    {
      return value.ToString();
    }
  }
}
