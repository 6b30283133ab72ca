/*
 * Converts boxed values between a fixed set of types using a lookup built once in the static
 * constructor. The fluent To/From/Do chain fills a two-level table from target type to source type
 * to conversion delegate; To looks up target and source, treating every enum type as Enum, and
 * invokes the stored delegate.
 */
using System;
using System.Collections.Generic;
using Ranorex.Common.Validation;

namespace Ranorex.Dex.Common.Types
{
  // ReSharper disable once InconsistentNaming
  /// <summary>
  /// A class that converts values into different types. 
  /// Invalid conversions will throw an Exception.
  /// </summary>
  public sealed class ValueConverter
  {
    // ReSharper disable once InconsistentNaming
    private static readonly Type StringType = typeof(string);
    // ReSharper disable once InconsistentNaming
    private static readonly Type EnumType = typeof(Enum);

    private interface IToConvert
    {
      IFromConvert To<T>();
    }

    /// <summary>
    /// Outer table keyed by target type; each To call adds a new entry, so registering the same
    /// target twice would throw from Dictionary.Add.
    /// </summary>
    private class ToMap : IToConvert
    {
      private Dictionary<Type, FromMap> map = new Dictionary<Type, FromMap>();

      public IFromConvert To<T>()
      {
        var m = new FromMap(this);
        map.Add(typeof (T), m);
        return m;
      }

      public bool TryGetValue(Type key, out FromMap m)
      {
        return map.TryGetValue(key, out m);
      }
    }

    private interface IFromConvert
    {
      ICast From<T>();
      IFromConvert To<T>();
    }

    private class FromMap : IFromConvert
    {
      private readonly ToMap parent;
      private Dictionary<Type, Cast> map = new Dictionary<Type, Cast>();

      public FromMap(ToMap parent)
      {
        this.parent = parent;
      }

      public ICast From<T>()
      {
        var c = new Cast(this);
        map.Add(typeof(T), c);
        return c;
      }

      /// <summary>
      /// Returning to the parent lets a chain switch to another target type without restarting from
      /// the root map.
      /// </summary>
      public IFromConvert To<T>()
      {
        return parent.To<T>();
      }

      public bool TryGetValue(Type key, out Cast c)
      {
        return map.TryGetValue(key, out c);
      }
    }

    private interface ICast
    {
      IFromConvert Do(Func<object, object> cast);
      IFromConvert Do(Func<object, Type, object> dynCast);
    }

    private class Cast : ICast
    {
      private readonly IFromConvert parent;
      private Func<object, object> cast;
      /// <summary>
      /// Each registration sets one of these; dynCast also receives the requested type, needed for
      /// enums where the result must be the concrete enum rather than Enum.
      /// </summary>
      private Func<object, Type, object> dynCast;

      public Cast(IFromConvert parent)
      {
        this.parent = parent;
      }

      public IFromConvert Do(Func<object, object> cast)
      {
        this.cast = cast;
        return parent;
      }

      public IFromConvert Do(Func<object, Type, object> dynCast)
      {
        this.dynCast = dynCast;
        return parent;
      }

      public object Invoke(object src, Type dynType)
      {
        if (dynCast == null)
          return cast(src);

        return dynCast(src, dynType);
      }
    }

    private static readonly ToMap map;

    static ValueConverter()
    {
      map = new ToMap();
      map.To<int>().
        From<char>().Do(c => (int)(char)c).
        From<long>().Do(l => (int)(long)l).
        From<string>().Do(s => int.Parse(s.ToString())).
        From<Enum>().Do(e => (int)e);

      map.To<long>().
        From<Enum>().Do(e => (long)e);

      map.To<char>().
        From<int>().Do(i => (char)(int)i);

      map.To<bool>().
        From<string>().Do(s => StringToBool(s.ToString()));

      // Parsing ignores case, so for an enum with a member named Red both "red" and "RED" succeed.
      map.To<Enum>().
        From<string>().Do((s, t) => Enum.Parse(t, s.ToString(), true)).
        From<int>().Do((i, t) => Enum.ToObject(t, (int)i)).
        From<long>().Do((l, t) => Enum.ToObject(t, (long)l));

      map.To<string>().
        From<Enum>().Do(e => e.ToString());
    }

    public static TRes To<TRes>(object src)
    {
      return (TRes) To(typeof(TRes), src);
    }

    public static object To(Type t, object src)
    {
      // src must not be null, since its runtime type drives the lookup; an identical type returns
      // src unchanged without touching the table.
      var sT = src.GetType();
      if (sT == t)
        return src;

      var target = t.IsEnum ? EnumType : t;
      var source = sT.IsEnum ? EnumType : sT;

      FromMap m;
      if (map.TryGetValue(target, out m))
      {
        Cast c;
        if (m.TryGetValue(source, out c))
          return c.Invoke(src, t);

        // The two exceptions separate the cases: To<long>(5) finds the long entry but no int
        // source, while To<double>(5) finds no double entry at all.
        throw new NotSupportedException
          (string.Format("No conversion from source type '{0}' to target type '{1}' available.", sT.FullName, t.FullName));
      }

      throw new NotSupportedException(string.Format("No conversion to target type '{0}' available.", t.FullName));
    }

    private static bool StringToBool(string s)
    {
      bool b;
      // bool.TryParse accepts "true" or "False" in any case; otherwise integer text counts as true
      // unless zero, so "0" gives false and "7" true, and anything else throws.
      if (bool.TryParse(s, out b))
        return b;

      int i;
      if (int.TryParse(s, out i))
        return i != 0;

      throw new ArgumentException(string.Format("Cannot convert '{0}' to 'bool'.", s));
    }
  }
}
