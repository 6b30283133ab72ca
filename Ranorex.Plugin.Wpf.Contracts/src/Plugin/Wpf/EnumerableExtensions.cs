/*
 * Sequence helpers built on LINQ: keep only items whose key occurs once, and build a dictionary
 * that lets a callback settle duplicate keys. Others flatten projected sequences while dropping
 * null parts, and tell empty, single and many apart by reading at most two items.
 */
namespace Ranorex.Plugin.Wpf
{
  using Ranorex.Core.Contracts;
  using System;
  using System.Collections.Generic;
  using System.Linq;

  static class EnumerableExtensions
  {
    /// 唯一存在する要素のみのIEnumerable&lt;>を返します。
    /// <param name="keySelector">選択子関数です。groupbyタグで利用します。</param>
    /// <returns>重複要素を除外したシーケンス</returns>
    public static IEnumerable<T> WhereUnique<T, TKey>(this IEnumerable<T> sequence, Func<T, TKey> keySelector)
      => from x in sequence.GroupBy(keySelector)
         where GetCountType(x) == CountType.One
         select x.Single();

    /// <summary>
    /// When a key is already present, keyConflictHandler receives the dictionary built so far and
    /// the element, and returns either a new key or none; none means the element is dropped. The
    /// new key is not checked again, so returning a present key overwrites that entry. Example:
    /// keys a, b, a with a handler giving a2 yields a, b, a2.
    /// </summary>
    public static IDictionary<TKey, TValue> ToDictionaryWithConflictHandler<TKey, TValue, TSource>(
      this IEnumerable<TSource> sequence,
      IEqualityComparer<TKey> comparer,
      Func<TSource, TKey> keySelector, Func<TSource, TValue> valueSelector,
      Func<IDictionary<TKey, TValue>, TSource, Opt<TKey>> keyConflictHandler
    ) {
      var result = new Dictionary<TKey, TValue>(comparer);
      foreach (var elem in sequence)
      {
        var key = Opt.From(keySelector(elem));
        if (result.ContainsKey(key.Value))
        {
          key = keyConflictHandler(result, elem);
        }
        if (key.HasValue)
        {
          result[key.Value] = valueSelector(elem);
        }
      }
      return result;
    }

    /// <summary>
    /// Null sequences returned by the projection are skipped, and so are null items inside them.
    /// </summary>
    public static IEnumerable<TRes> ChooseMany<TSource, TRes>(this IEnumerable<TSource> stream, Func<TSource, IEnumerable<TRes>> projection) where TRes : class
      => from x in stream.Select(projection) where x != null from y in x where y != null select y;

    public static IEnumerable<TRes> ChooseMany<TSource, TRes>(this IEnumerable<TSource> stream, Func<TSource, IEnumerable<TRes?>> projection) where TRes : struct
      => (from x in stream.Select(projection)
         where x != null
         from y in x
         select y).Choose(y => y);

    /// <summary>
    /// Determines if an enumerable is empty, has one element or many.
    /// </summary>
    /// <exception cref="ArgumentNullException">引数が null の場合</exception>
    public static CountType GetCountType<T>(IEnumerable<T> enumerable)
    {
      if (enumerable == null)
        throw new ArgumentNullException(nameof(enumerable));

      var count = 0;

      // Returns on the second item, so long or endless sequences are read no further.
      foreach (var item in enumerable)
      {
        ++count;
        if (count > 1)
          return CountType.Many;
      }

      return count == 0 ? CountType.None : CountType.One;
    }

    public enum CountType
    {
      None,
      One,
      Many
    }
  }
}
