using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ranorex.Common.Data;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;

namespace Ranorex.Common.Extensions
{
	/// <summary>
	/// Extension methods on <see cref="IEnumerable{T}"/>
	/// </summary>
	public static class EnumerableExtensions
	{
		/// <summary>
		/// Returns true, if the given sequence is <c>null</c> or empty, that is has less than one element.
		/// </summary>
		/// <typeparam name="T">The generic param type.</typeparam>
		/// <param name="self">The current sequence to check.</param>
		/// <returns>Returns true, if the sequence is empty, else false.</returns>
		public static bool IsNullOrEmpty<T>(this IEnumerable<T> self)
		{
			return self == null || !self.Any();
		}

		/// <summary>
		/// Returns true, if the given sequence is empty, that is has less than one element.
		/// </summary>
		/// <typeparam name="T">The generic param type.</typeparam>
		/// <param name="source">The current sequence to check.</param>
		/// <returns>Returns true, if the sequence is empty, else false.</returns>
		public static bool IsEmpty<T>(this IEnumerable<T> source)
		{
			return !source.CheckNotNull("source").Any();
		}

		/// <summary>
		/// Returns the same sequence if it is not null, or an empty sequence if it is null.
		/// </summary>
		/// <typeparam name="T">The generic param type.</typeparam>
		/// <param name="e">The current sequence.</param>
		/// <returns>Returns the same sequence if it is not null, or an empty sequence if it is null.</returns>
		public static IEnumerable<T> NullToEmpty<T>(this IEnumerable<T> e)
		{
			return e ?? Enumerable.Empty<T>();
		}

		/// <summary>
		/// Formats this sequence as a set. That is opening bracket, comma separated elements, followed by closing bracket.
		/// </summary>
		/// <typeparam name="T">The generic param type.</typeparam>
		/// <param name="set">The current sequene.</param>
		/// <returns>Returns the string representation of this sequence when formatted as a set.</returns>
		public static string ToSetString<T>(this IEnumerable<T> set)
		{
			return JoinToString(set, "[", ", ", "]");
		}

		/// <summary>
		/// Converts all elements of the sequence to string using their ToString() method.
		/// Orders the strings in sequence, inserts <paramref name="start"/> once at the start and <paramref name="end"/> at the end and inserts the separator <paramref name="separator"/> between all elements.
		/// </summary>
		/// <remarks>
		/// Instead of <c>System.String.Join(separator, enumerable.OfType&lt;string&gt;())</c> just use <c>enumerable.JoinToString(\*empty\*, separator, \*empty\*)</c>.
		/// </remarks>
		/// <typeparam name="T">The generic param type.</typeparam>
		/// <param name="set">The current sequene.</param>
		/// <param name="start">The string value which should be inserted once at the start.</param>
		/// <param name="separator">The separator value for separating all elements.</param>
		/// <param name="end">The string value which should be inserted once at the end.</param>
		/// <returns>Returns the string representatio of this sequence formated with start end end value.</returns>
		public static string JoinToString<T>(this IEnumerable<T> set, string start, string separator, string end)
		{
			start.CheckNotNull("start");
			separator.CheckNotNull("separator");
			end.CheckNotNull("end");

			set = set ?? new T[0];
			var sb = new StringBuilder(start);

			var first = true;
			foreach (var item in set)
			{
				if (first)
				{
					first = false;
				}
				else
				{
					sb.Append(separator);
				}

				sb.Append(item);
			}
			sb.Append(end);
			return sb.ToString();
		}

		/// <summary>
		/// Repeats sequence elements <paramref name="times"/> times.
		/// </summary>
		/// <typeparam name="T">The generic param type.</typeparam>
		/// <param name="sequence">The current sequence.</param>
		/// <param name="times">The amount of times the sequence items are repeated.</param>
		/// <returns>Returns an enumerable with repeated items.</returns>
		/// <exception cref="ArgumentException">If <paramref name="times"/> are smaller than 0.</exception>
		public static IEnumerable<T> Repeat<T>(this IEnumerable<T> sequence, int times)
		{
			if (sequence == null)
			{
				throw new ArgumentNullException("sequence");
			}

			if (times < 0)
			{
				throw new ArgumentOutOfRangeException("times");
			}

			return RepeatIterator(sequence, times);
		}

		/// <summary>
		/// Generates all possible combination of two items of the items and returns them as pair.
		/// </summary>
		/// <typeparam name="T">The generic type held by the collection.</typeparam>
		/// <param name="items">The collection whose items should be combined into pairs.</param>
		/// <returns>Returns a list of all pair combinations.</returns>
		public static IEnumerable<KeyValuePair<T, T>> ChooseTwo<T>(this IList<T> items)
		{
			if (items == null)
			{
				throw new ArgumentNullException("items");
			}

			for (var leftIdx = 0; leftIdx < items.Count - 1; leftIdx++)
			{
				for (var rightIdx = leftIdx + 1; rightIdx < items.Count; rightIdx++)
				{
					yield return new KeyValuePair<T, T>(items[leftIdx], items[rightIdx]);
				}
			}
		}

		/// <summary>
		/// Returns all items of the sequence except the last one.
		/// </summary>
		/// <typeparam name="T">The generic param type.</typeparam>
		/// <param name="source">The current sequence.</param>
		/// <returns>Returns the current sequecne except the last one.</returns>
		public static IEnumerable<T> DropLast<T>(this IEnumerable<T> source)
		{
			using (var e = source.GetEnumerator())
			{
				if (e.MoveNext())
				{
					for (var item = e.Current; e.MoveNext(); item = e.Current)
					{
						yield return item;
					}
				}
			}
		}

		/// <summary>
		/// Creates a new <see cref="SortedList{TKey,TValue}" /> from the given sequence <paramref name="items"/> and returns it.
		/// </summary>
		/// <typeparam name="TKey">The generic key param type which should be used for sorting.</typeparam>
		/// <typeparam name="TValue">The generic value param type.</typeparam>
		/// <param name="items">The <see cref="IEnumerable{T}"/> sequence to add from.</param>
		/// <returns>Returns a new <see cref="SortedList{TKey,TValue}"/> instance with all items.</returns>
		/// <exception cref="ArgumentNullException">If <paramref name="items"/> is <c>null</c>.</exception>
		public static SortedList<TKey, TValue> ToSortedList<TKey, TValue>(
			this IEnumerable<KeyValuePair<TKey, TValue>> items)
		{
			if (items == null)
			{
				throw new ArgumentNullException("items");
			}

			var list = new SortedList<TKey, TValue>();
			list.AddAll(items);
			return list;
		}

		/// <summary>
		/// Converts the given sequence <paramref name="value"/> to a <see cref="HashSet{T}"/> 
		/// which contains all distinct elements from the given sequence.
		/// </summary>
		/// <typeparam name="T">The generic param type.</typeparam>
		/// <param name="value">The sequence</param>
		/// <returns>Returns a new <see cref="HashSet{T}"/> containing all distinct elements of the sequence
		/// which are equal in terms of the HashSets comparer.</returns>
		/// <exception cref="ArgumentNullException">If <paramref name="value"/> is <c>null</c>.</exception>
		public static HashSet<T> ToSet<T>(this IEnumerable<T> value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			var r = new HashSet<T>();
			foreach (var item in value)
			{
				r.Add(item);
			}
			return r;
		}

		/// <summary>
		/// Returns a sequence with the element appended to the given sequence.
		/// </summary>
		/// <typeparam name="T">The generic param type.</typeparam>
		/// <param name="value">The sequence to append to.</param>
		/// <param name="element">The element to append.</param>
		/// <returns>Returns a new <see cref="IEnumerable{T}"/> sequence which includes the given 
		/// sequence <paramref name="value"/> and the appended element.</returns>
		public static IEnumerable<T> AppendValue<T>(this IEnumerable<T> value, T element)
		{
			foreach (var item in value)
			{
				yield return item;
			}
			yield return element;
		}

		/// <summary>
		/// Skips all sequence elements which are equal to <paramref name="element"/> from the given sequence <paramref name="value"/>.
		/// </summary>
		/// <typeparam name="T">The generic param type.</typeparam>
		/// <param name="value">The source sequence.</param>
		/// <param name="element">The element to skip.</param>
		/// <returns>Return the sequence values with all equals omitted.</returns>
		public static IEnumerable<T> SkipValue<T>(this IEnumerable<T> value, T element)
		{
			foreach (var item in value)
			{
				if (!EqualityComparer<T>.Default.Equals(item, element))
				{
					yield return item;
				}
			}
		}

		/// <summary>
		/// Shuffles the given <paramref name="array"/> in place.
		/// </summary>
		/// <typeparam name="T">The generic param type.</typeparam>
		/// <param name="array">The array to shuffle in place.</param>
		public static void ShuffleInPlace<T>(this T[] array)
		{
			var rng = new Random();
			for (int n = 0, max = array.Length; n < max; n++)
			{
				int k = rng.Next(n, max);
				T value = array[k];
				array[k] = array[n];
				array[n] = value;
			}
		}

		/// <summary>
		/// Evaluates the given <paramref name="selector"/> for all elements of the sequence and returns the element
		/// which contains the max result.
		/// </summary>
		/// <typeparam name="TValue">The generic element param type.</typeparam>
		/// <typeparam name="TMax">The generic result of the selector param type which should be evaluated.</typeparam>
		/// <param name="stream">The sequence whose elements should be evaluated.</param>
		/// <param name="selector">The selector method.</param>
		/// <returns>Returns the element of the sequence which contains the max result.</returns>
		/// <exception cref="ArgumentNullException">If <paramref name="stream"/> or <paramref name="selector"/> is <c>null</c>.</exception>
		public static TValue MaxBy<TValue, TMax>(this IEnumerable<TValue> stream, Func<TValue, TMax> selector)
		{
			stream.CheckNotNull("stream");
			selector.CheckNotNull("selector");
			var comparer = Comparer<TMax>.Default;
			var hasValue = false;
			TValue maxItem = default(TValue);
			TMax maxValue = default(TMax);
			foreach (var item in stream)
			{
				var value = selector(item);
				if (!hasValue || maxValue == null || (value != null && comparer.Compare(maxValue, value) < 0))
				{
					maxValue = value;
					maxItem = item;
					hasValue = true;
				}
			}

			if (!hasValue)
			{
				throw new InvalidOperationException("sequence contains no elements");
			}

			return maxItem;
		}

		/// <summary>
		/// Evaluates the given <paramref name="selector"/> for all elements of the sequence and returns the element
		/// which contains the max result.
		/// </summary>
		/// <typeparam name="TValue">The generic element param type.</typeparam>
		/// <typeparam name="TMax">The generic result of the selector param type which should be evaluated.</typeparam>
		/// <param name="stream">The sequence whose elements should be evaluated.</param>
		/// <param name="selector">The selector method.</param>
		/// <returns>Returns the element of the sequence which contains the max result.</returns>
		/// <exception cref="ArgumentNullException">If <paramref name="stream"/> or <paramref name="selector"/> is <c>null</c>.</exception>
		public static TValue MaxByOrDefault<TValue, TMax>(this IEnumerable<TValue> stream, Func<TValue, TMax> selector)
		{
			stream.CheckNotNull("stream");
			selector.CheckNotNull("selector");
			var comparer = Comparer<TMax>.Default;
			var hasValue = false;
			TValue maxItem = default(TValue);
			TMax maxValue = default(TMax);
			foreach (var item in stream)
			{
				var value = selector(item);
				if (!hasValue || maxValue == null || (value != null && comparer.Compare(maxValue, value) < 0))
				{
					maxValue = value;
					maxItem = item;
					hasValue = true;
				}
			}

			return maxItem;
		}

		/// <summary>
		/// Evaluates the given <paramref name="selector"/> for all elements of the sequence and returns the element
		/// which contains the min result.
		/// </summary>
		/// <typeparam name="TValue">The generic element param type.</typeparam>
		/// <typeparam name="TMax">The generic result of the selector param type which should be evaluated.</typeparam>
		/// <param name="stream">The sequence whose elements should be evaluated.</param>
		/// <param name="selector">The selector method.</param>
		/// <returns>Returns the element of the sequence which contains the min result.</returns>
		/// <exception cref="ArgumentNullException">If <paramref name="stream"/> or <paramref name="selector"/> is <c>null</c>.</exception>
		public static TValue MinBy<TValue, TMax>(this IEnumerable<TValue> stream, Func<TValue, TMax> selector)
		{
			stream.CheckNotNull("stream");
			selector.CheckNotNull("selector");
			var comparer = Comparer<TMax>.Default;
			var hasValue = false;
			TValue maxItem = default(TValue);
			TMax maxValue = default(TMax);
			foreach (var item in stream)
			{
				var value = selector(item);
				if (!hasValue || maxValue == null || (value != null && comparer.Compare(maxValue, value) > 0))
				{
					maxValue = value;
					maxItem = item;
					hasValue = true;
				}
			}

			if (!hasValue)
			{
				throw new InvalidOperationException("sequence contains no elements");
			}

			return maxItem;
		}

		/// <summary>
		/// Evaluates the given <paramref name="selector"/> for all elements of the sequence and returns the element
		/// which contains the min result.
		/// </summary>
		/// <typeparam name="TValue">The generic element param type.</typeparam>
		/// <typeparam name="TMax">The generic result of the selector param type which should be evaluated.</typeparam>
		/// <param name="stream">The sequence whose elements should be evaluated.</param>
		/// <param name="selector">The selector method.</param>
		/// <returns>Returns the element of the sequence which contains the min result.</returns>
		/// <exception cref="ArgumentNullException">If <paramref name="stream"/> or <paramref name="selector"/> is <c>null</c>.</exception>
		public static TValue MinByOrDefault<TValue, TMax>(this IEnumerable<TValue> stream, Func<TValue, TMax> selector)
		{
			stream.CheckNotNull("stream");
			selector.CheckNotNull("selector");
			var comparer = Comparer<TMax>.Default;
			var hasValue = false;
			TValue maxItem = default(TValue);
			TMax maxValue = default(TMax);
			foreach (var item in stream)
			{
				var value = selector(item);
				if (!hasValue || maxValue == null || (value != null && comparer.Compare(maxValue, value) > 0))
				{
					maxValue = value;
					maxItem = item;
					hasValue = true;
				}
			}

			return maxItem;
		}

		/// <summary>
		/// Only return items from the sequence which are not <c>null</c>.
		/// </summary>
		/// <typeparam name="T">The generic param type.</typeparam>
		/// <param name="stream">The source sequence.</param>
		/// <returns>Returns the sequence without <c>null</c> elements.</returns>
		public static IEnumerable<T> Choose<T>(this IEnumerable<T> stream) where T : class
		{
			return stream.Where(x => x != null);
		}

		/// <summary>
		/// Only return items from the sequence which are not <c>null</c>.
		/// </summary>
		/// <typeparam name="T">The generic param type.</typeparam>
		/// <param name="stream">The source sequence.</param>
		/// <returns>Returns the sequence without <c>null</c> elements.</returns>
		public static IEnumerable<T> Choose<T>(this IEnumerable<T?> stream) where T : struct
		{
			return stream.Where(x => x.HasValue).Select(x => x.Value);
		}

		/// <summary>
		/// Projects the source sequence <paramref name="stream"/> using the given <paramref name="projection"/> and chooses all elements which are not <c>null</c>.
		/// </summary>
		/// <typeparam name="TSource">The generic element param type of the source sequence.</typeparam>
		/// <typeparam name="TRes">The generic element param type of the projected sequence.</typeparam>
		/// <param name="stream">The source sequence.</param>
		/// <param name="projection">The projector method</param>
		/// <returns>Returns the projected sequence.</returns>
		public static IEnumerable<TRes> Choose<TSource, TRes>(this IEnumerable<TSource> stream, Func<TSource, TRes> projection) where TRes : class
		{
			return stream.Select(projection).Where(x => x != null);
		}

		/// <summary>
		/// Projects the current nullable value type sequence to another nullable value type sequence and chooses all values where <see cref="Nullable{T}.HasValue"/> is <c>true</c>.
		/// </summary>
		/// <typeparam name="TSource">The generic element param type of the source sequence.</typeparam>
		/// <typeparam name="TRes">The generic element param type of the projected sequence.</typeparam>
		/// <param name="stream">The source sequence.</param>
		/// <param name="projection">The projector method</param>
		/// <returns>Returns the projected value type sequence.</returns>
		public static IEnumerable<TRes> Choose<TSource, TRes>(this IEnumerable<TSource> stream, Func<TSource, TRes?> projection) where TRes : struct
		{
			return stream.Select(projection).Where(x => x.HasValue).Select(x => x.Value);
		}

		/// <summary>
		/// Projects the source sequence to its collection elements and chooses all non <c>null</c> elements.
		/// </summary>
		/// <typeparam name="TSource">The generic element param type of the source sequence.</typeparam>
		/// <typeparam name="TRes">The generic element param type of the projected sequence.</typeparam>
		/// <param name="stream">The source sequence.</param>
		/// <param name="projection">The projection method to reveal the inner collections instances.</param>
		/// <returns>Returns the projected sequence.</returns>
		public static IEnumerable<TRes> ChooseMany<TSource, TRes>(this IEnumerable<TSource> stream, Func<TSource, IEnumerable<TRes>> projection) where TRes : class
		{
			return stream.Select(projection).Where(x => x != null).SelectMany(x => x).Where(x => x != null);
		}

		/// <summary>
		/// Projects the given sequence <paramref name="stream"/> to its collection elements and chooses all items whose <see cref="Nullable{T}.HasValue"/> is <c>true</c>.
		/// </summary>
		/// <typeparam name="TSource">The generic element param type of the source sequence.</typeparam>
		/// <typeparam name="TRes">The generic element param type of the projected sequence.</typeparam>
		/// <param name="stream">The source sequence.</param>
		/// <param name="projection">The projection method to reveal the inner collections instances.</param>
		/// <returns>Returns the projected sequence.</returns>
		public static IEnumerable<TRes> ChooseMany<TSource, TRes>(this IEnumerable<TSource> stream, Func<TSource, IEnumerable<TRes?>> projection) where TRes : struct
		{
			return stream.Select(projection).Where(x => x != null).SelectMany(x => x).Choose();
		}

		/// <summary>
		/// Distincts the given <paramref name="stream"/> by using the key selected by the given <paramref name="keySelector"/> for equality check.
		/// </summary>
		/// <typeparam name="TValue">The generic element param type of the current sequence.</typeparam>
		/// <typeparam name="TKey">The generic key param type used for equality comparsion.</typeparam>
		/// <param name="stream">The given sequence to distinct.</param>
		/// <param name="keySelector">The selector method to select the relevant key value from the elements for equality comparison.</param>
		/// <returns>Returns the sequence with all elements distinct by the given key value.</returns>
		public static IEnumerable<TValue> DistinctBy<TValue, TKey>(this IEnumerable<TValue> stream, Func<TValue, TKey> keySelector)
		{
			return stream.Distinct(KeyEqualityComparer.Create(keySelector));
		}

		/// <summary>
		/// Executes the given poker method using each element of the sequence and returns all elements.
		/// </summary>
		/// <typeparam name="TValue">The generic element param type.</typeparam>
		/// <param name="stream">The current sequence.</param>
		/// <param name="poker">A method which will be executed with every element of the sequence.</param>
		/// <returns>Returns all elements of the sequence.</returns>
		public static IEnumerable<TValue> Poke<TValue>(this IEnumerable<TValue> stream, Action<TValue> poker)
		{
			return stream.Select(x =>
						{
							poker(x);
							return x;
						});
		}

		/// <summary>
		/// Returns only those sequence elements whose exact type matches the given generic <typeparamref name="TResult"/> param type.
		/// </summary>
		/// <typeparam name="TResult">The generic type for matching the elements types.</typeparam>
		/// <param name="source">The current sequence.</param>
		/// <returns>Returns all elements with the exact same type as the generic <typeparamref name="TResult"/> param type.</returns>
		public static IEnumerable<TResult> OfExactType<TResult>(this IEnumerable source)
		{
			return source.OfType<TResult>().Where(i => i.GetType() == typeof(TResult));
		}

		/// <summary>
		/// Sorts all sequence elements using the given sorting method <paramref name="keySelector"/>.
		/// </summary>
		/// <typeparam name="TValue">The generic element param type.</typeparam>
		/// <typeparam name="TKey">The generic sorting key param type.</typeparam>
		/// <param name="stream">The sequence to sort.</param>
		/// <param name="keySelector">The sorting method determining the key.</param>
		/// <returns>Returns the sorted sequence.</returns>
		public static IEnumerable<TValue> OrderBy<TValue, TKey>(this IEnumerable<TValue> stream, Func<TValue, int, TKey> keySelector)
		{
			return stream.Select(
				(x, i) => new { Item = x, Index = i })
				.OrderBy(t => keySelector(t.Item, t.Index))
				.Select(x => x.Item);
		}

		/// <summary>
		/// Transforms the given sequence to a nullable value type sequence by wrapping each element into the given nullable value type.
		/// </summary>
		/// <typeparam name="TValue">The generic element param type.</typeparam>
		/// <param name="sequence">The sequence to transform.</param>
		/// <returns>Returns the sequence each element wrapped in a <see cref="Nullable{T}"/> struct.</returns>
		public static IEnumerable<TValue?> ToNullables<TValue>(this IEnumerable<TValue> sequence) where TValue : struct
		{
			foreach (var item in sequence)
			{
				yield return item;
			}
		}

		/// <summary>
		/// Intertwines all given sequences by enumerating all of them and returning their elements until all sequences are exhausted.
		/// </summary>
		/// <typeparam name="TValue">The generic element param type.</typeparam>
		/// <param name="streams">The sequences to be intertwined.</param>
		/// <returns>Returns all sequence elements intertwined.</returns>
		/// <exception cref="ArgumentNullException">if <paramref name="streams"/> is <c>null</c></exception>
		public static IEnumerable<TValue> RoundRobin<TValue>(this IEnumerable<IEnumerable<TValue>> streams)
		{
			if (streams == null)
			{
				throw new ArgumentNullException("streams");
			}

			return RoundRobinIterator(streams);
		}

		/// <summary>
		/// Creates an sequence which caches already enumerated elements.
		/// Note: The sequence marked <paramref name="enumerable"/> must not be changed afterwards to have use of the caching.
		/// </summary>
		/// <typeparam name="T">The generic element param type.</typeparam>
		/// <param name="enumerable">The sequence for which elements should be cached.</param>
		/// <returns>Returns a sequence with cached elements.</returns>
		/// <remarks>Be carefull that it does not memory leaks on large datasets.</remarks>
		public static IEnumerable<T> Cached<T>(this IEnumerable<T> enumerable)
		{
			if (enumerable == null)
			{
				throw new ArgumentNullException("enumerable");
			}

			return CachedImpl(enumerable.GetEnumerator(), new List<T>());
		}

		/// <summary>
		/// Returns true, if current sequence is not null and contains less than <paramref name="max"/> elements.
		/// </summary>
		/// <typeparam name="T">The generic param type.</typeparam>
		/// <param name="enumerable">The current sequence.</param>
		/// <param name="max">The max value to compare with.</param>
		/// <returns>Returns true, if the sequence is not null and has less elements than <paramref name="max"/> value.</returns>
		public static bool HasCountLessThan<T>(this IEnumerable<T> enumerable, int max)
		{
			if (enumerable == null)
			{
				throw new ArgumentNullException("enumerable");
			}
			if (max < 1)
			{
				throw new ArgumentOutOfRangeException("max", "'max' must be positive.");
			}

			var count = 0;
			foreach (var item in enumerable)
			{
				++count;
				if (count == max)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Returns true, if current sequence is not null and contains more than <paramref name="min"/> elements.
		/// </summary>
		/// <typeparam name="T">The generic param type.</typeparam>
		/// <param name="enumerable">The current sequence.</param>
		/// <param name="min">The min value to compare with.</param>
		/// <returns>Returns true, if the sequence is not null and has more elements than <paramref name="min"/> value.</returns>
		public static bool HasCountLargerThan<T>(this IEnumerable<T> enumerable, int min)
		{
			if (enumerable == null)
			{
				throw new ArgumentNullException("enumerable");
			}
			if (min < 0)
			{
				throw new ArgumentOutOfRangeException("min", "'min' must be nonnegative.");
			}

			var collection = enumerable as ICollection;

			if (collection != null)
			{
				return min < collection.Count;
			}

			var count = 0;
			foreach (var item in enumerable)
			{
				++count;
				if (min < count)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns <c>None</c> for an empty sequence, <c>One</c> for a sequence with exactly one value, and <c>Many</c> when the sequence contains more than one element.
		/// </summary>
		/// <typeparam name="T">The generic element param type.</typeparam>
		/// <param name="enumerable">The current sequence.</param>
		/// <returns>Returns the sequences count type.</returns>
		public static CountType GetCountType<T>(this IEnumerable<T> enumerable)
		{
			if (enumerable == null)
			{
				throw new ArgumentNullException("enumerable");
			}

			var count = 0;
			foreach (var item in enumerable)
			{
				++count;
				if (count > 1)
				{
					break;
				}
			}

			switch (count)
			{
				case 1:
					return CountType.One;
				case 0:
					return CountType.None;
				default:
					return CountType.Many;
			}
		}

		/// <summary>
		/// Flattens the values from a tree structure by obtaining child elements from the given
		/// <paramref name="childPropertySelector"/>.
		/// </summary>
		/// <typeparam name="T">The type of the elements in the sequence.</typeparam>
		/// <param name="source">The source of elements.</param>
		/// <param name="childPropertySelector">A delegate introducing the next level of elements in
		/// the hierarchy.
		/// </param>
		/// <returns>An <see cref="IEnumerable{T}" /> whose elements are the result of performing a
		/// depth-first flattening operation on the sequence.
		/// </returns>
		public static IEnumerable<T> Flatten<T>(this IEnumerable<T> source, Func<T, IEnumerable<T>> childPropertySelector)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}
			if (childPropertySelector == null)
			{
				throw new ArgumentNullException("childPropertySelector");
			}

			return source.Concat(source.Choose(item => childPropertySelector(item)).SelectMany(x => Flatten(x, childPropertySelector)));
		}

		/// <summary>
		/// Determines whether the given sequence contains duplicate elements or not.
		/// </summary>
		/// <typeparam name="T">The type of the elements in the sequence.</typeparam>
		/// <param name="source">The source of elements.</param>
		/// <returns><c>true</c> in case the collection contains at least two elements that are equal, otherwise <c>false</c>.</returns>
		public static bool HasDuplicates<T>(this IEnumerable<T> source)
		{
			return source.HasDuplicates(i => i);
		}

		/// <summary>
		/// Determines whether the given sequence contains duplicate elements or not and uses the given
		/// <paramref name="propertySelector"/> to determine equality.
		/// </summary>
		/// <typeparam name="TValue">The type of the elements in the sequence.</typeparam>
		/// <typeparam name="TKey">The type of the property used for checking equality.</typeparam>
		/// <param name="source">The source of elements.</param>
		/// <param name="propertySelector">The property used to determine equality of elements.</param>
		/// <returns><c>true</c> in case the collection contains at least two elements having the
		/// same TKey value, otherwise <c>false</c>.
		/// </returns>
		public static bool HasDuplicates<TValue, TKey>(this IEnumerable<TValue> source, Func<TValue, TKey> propertySelector)
		{
			var items = new HashSet<TKey>();

			foreach (var property in source.Select(propertySelector))
			{
				if (!items.Add(property))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Converts the given sequence <paramref name="source"/> to a dictionary by simply adding all elements.
		/// </summary>
		/// <typeparam name="TKey">The generic key param type.</typeparam>
		/// <typeparam name="TValue">The generic value param type.</typeparam>
		/// <param name="source">The current sequence.</param>
		/// <returns>Returns a new dictionary based on the given sequence <paramref name="source"/>.</returns>
		public static IDictionary<TKey, TValue> ToDictionary<TKey, TValue>(this IEnumerable<KeyValuePair<TKey, TValue>> source)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			var dictionary = new Dictionary<TKey, TValue>();
			dictionary.AddAll(source);
			return dictionary;
		}

		/// <summary>
		/// Determines equality of two sequences using the given <paramref name="compare"/> method which determines equality between current and other sequences elements.
		/// </summary>
		/// <typeparam name="T">The generic element param type.</typeparam>
		/// <param name="sequence">The current sequence.</param>
		/// <param name="other">The sequence to check equality with the current sequence.</param>
		/// <param name="compare">A method to compare the sequences elements respectively.</param>
		/// <returns>Returns true, if both sequences are equal.</returns>
		public static bool EnumerableEquals<T>(IEnumerable<T> sequence, IEnumerable<T> other, Func<T, T, bool> compare)
		{
			if (sequence == null)
			{
				throw new ArgumentNullException("sequence");
			}

			if (other == null)
			{
				throw new ArgumentNullException("other");
			}

			if (compare == null)
			{
				throw new ArgumentNullException("compare");
			}

			using (var leftIter = sequence.GetEnumerator())
			{
				using (var rightIter = other.GetEnumerator())
				{
					while (leftIter.MoveNext())
					{
						if (!rightIter.MoveNext() || !compare(leftIter.Current, rightIter.Current))
						{
							return false;
						}
					}
					if (rightIter.MoveNext())
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Executes the given <see cref="Action{T}"/> for every element contained in the sequence.
		/// </summary>
		/// <typeparam name="T">The generic element param type.</typeparam>
		/// <param name="e">The source sequence.</param>
		/// <param name="action">The action executed for each element contained in <paramref name="e"/>.</param>
		/// <exception cref="ArgumentNullException">If <paramref name="e"/> or <paramref name="action"/> are <c>null</c>.</exception>
		public static void ForAll<T>(this IEnumerable<T> e, Action<T> action)
		{
			e.CheckNotNull("e");
			action.CheckNotNull("action");

			foreach (var t in e)
			{
				action(t);
			}
		}

		/// <summary>
		/// Returns the set intersection of two sequences according to the specified <paramref name="comparer"/>.
		/// </summary>
		/// <remarks>
		/// The intersect method returns those elements in <paramref name="first"/> that also occur in <paramref name="second"/>.
		/// </remarks>
		/// <typeparam name="T">The generic element param type.</typeparam>
		/// <param name="first">An <see cref="IEnumerable{T}"/> whose distinct elements that also appear in <paramref name="second"/> will be returned.</param>
		/// <param name="second">An <see cref="IEnumerable{T}"/> whose distinct elements that also appear in the first sequence will be returned.</param>
		/// <param name="comparer">A lambda expression taking two arguments of type <typeparamref name="T"/> and returning <c>true</c>, if these arguments are equal.</param>
		/// <returns>A sequence that contains the elements that form the set intersection of two sequences.</returns>
		/// <exception cref="ArgumentNullException">If <paramref name="first"/> or <paramref name="second"/> is <c>null</c>.</exception>
		public static IEnumerable<T> Intersect<T>(this IEnumerable<T> first, IEnumerable<T> second, Func<T, T, bool> comparer)
		{
			return first.Intersect(second, new LambdaComparer<T>(comparer));
		}

		/// <summary>
		/// Applies the specified function to the elements of two sequence <paramref name="a"/> and <paramref name="b"/> by combining each element of <paramref name="a"/> with each element
		/// 
		/// In that case, if <paramref name="a"/> has n1 elements and <paramref name="b"/> has n2 lements, the resulting sequence will contain n1*n2 elements.
		/// The elements of the result sequence are displayed as a table with one row per element of <paramref name="a"/> and one column per element of <paramref name="b"/>.
		/// </summary>
		/// <remarks>
		/// This behaviour is like a cross product together with a select statement which applies a cominator function to the two values combined in the cross product.
		/// resultSequence =<code>{ a1, a2, a3 }.CombineCrossProduct({ b1, b2 }, (ea, eb) => combinationFunc(ea, eb))</code> yields
		///       <pre><code>a1  a2  a3 
		///  b1 f(a1,b1) f(a2,b1) f(a3,b1) 
		///  b2 f(a1,b2) f(a2,b2) f(a3,b2)</code></pre>
		/// </remarks>
		/// <typeparam name="T">The elements generic param type.</typeparam>
		/// <param name="a">The first sequence to combine.</param>
		/// <param name="b">The second sequence to combine.</param>
		/// <param name="combineOperation">A method applied to combine two elements of, the first one always of <paramref name="a"/>, the second one always of <paramref name="b"/>.</param>
		/// <returns>Returns a sequence with results of each combination of an element of <paramref name="a"/> with an element of <paramref name="b"/>.</returns>
		public static IEnumerable<T> CombineCrossProduct<T>(this IEnumerable<T> a, IEnumerable<T> b, Func<T, T, T> combineOperation)
		{
			return from eb in b
				   from ea in a
				   select combineOperation(ea, eb);
		}

		#region Implementations

		private static IEnumerable<T> RepeatIterator<T>(IEnumerable<T> sequence, int times)
		{
			while (times-- > 0)
			{
				foreach (var item in sequence)
				{
					yield return item;
				}
			}
		}

		private static IEnumerable<TValue> RoundRobinIterator<TValue>(IEnumerable<IEnumerable<TValue>> streams)
		{
			var enumerators = streams.Select(x => x.GetEnumerator()).ToList();
			do
			{
				var nextEnumerators = new List<IEnumerator<TValue>>(enumerators.Count);
				foreach (var enumerator in enumerators)
				{
					var hasNext = false;
					try
					{
						hasNext = enumerator.MoveNext();
						if (hasNext)
						{
							yield return enumerator.Current;
							nextEnumerators.Add(enumerator);
						}
					}
					finally
					{
						if (!hasNext)
						{
							enumerator.Dispose();
						}
					}
				}

				enumerators = nextEnumerators.ToList();
			}
			while (enumerators.Count > 0);
		}

		private static IEnumerable<T> CachedImpl<T>(IEnumerator<T> source, List<T> buffer)
		{
			var pos = 0;
			while (true)
			{
				if (pos == buffer.Count)
				{
					if (source.MoveNext())
					{
						buffer.Add(source.Current);
					}
					else
					{
						yield break;
					}
				}
				yield return buffer[pos++];
			}
		}

		#endregion Implementations


		/// <summary>
		/// Calls the action with the first element, if there is one.
		/// </summary>
		/// <returns>Whether there was a first element.</returns>
		public static bool HasFirstThen<T>(this IEnumerable<T> source, Action<T> action)
		{
			foreach (var first in source)
			{
				action(first);
				return true;
			}
			return false;
		}
	}
}
