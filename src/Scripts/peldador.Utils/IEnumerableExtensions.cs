/*
 * Extension and helper methods for sequences: generators, counts and aggregates, searches, lazy
 * projections and filters, and set-style operations. Methods that use yield do their work only as
 * the result is enumerated; the rest run at call time. Many take a shortcut when the input is an
 * array, an IList<T> or an ICollection<T>, and otherwise walk the sequence with foreach or an
 * explicit enumerator. Several build on each other: ToArray and Last call Count, both ToDictionary
 * selector overloads call ForEach, Middle calls MiddleIndex and ElementAt, and Except and
 * Intersect call Distinct. Distinct and Union borrow a HashSet from GenericReusablePool and clear
 * it before and after use.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace peldador.Utils
{
	public static class IEnumerableExtensions
	{
		/// <summary>
		/// Returns a new iterator that ends at once, so enumerating it yields nothing.
		/// </summary>
		public static IEnumerable<TSource> Empty<TSource>()
		{
			yield break;
		}

		public static IEnumerable<int> Range(int start, int count)
		{
			// Yields start through start + count - 1; for example, Range(3, 4) yields 3, 4, 5, 6,
			// and a count of zero or less yields nothing because end is not above start.
			int end = start + count;
			for (int i = start; i < end; i++)
			{
				yield return i;
			}
		}
		public static IEnumerable<T> Enumerate<T>()
		{
			// Enum.GetValues returns the enum's values as an array of T, and that array is
			// returned as the sequence; GetValues throws ArgumentException when T is not an enum
			// type.
			return (T[]) Enum.GetValues(typeof(T));
		}
		public static IEnumerable<TSource> Repeat<TSource>(TSource item, int times)
		{
			// The post-decrement tests the old value, so Repeat(x, 3) yields x three times, and
			// zero or a negative times yields nothing.
			while (times-- > 0)
			{
				yield return item;
			}
		}

		#region Utils

		public static bool IsEmpty<TSource> (this IEnumerable<TSource> collection)
		{
			// Returns on the first element, so at most one item is pulled from the sequence.
			foreach (var item in collection)
			{
				return false;
			}

			return true;
		}

		public static TSource[] ToArray<TSource> (this IEnumerable<TSource> collection)
		{
			TSource[] array = null;

			// A non-generic ICollection is copied in one step; any other input is enumerated
			// twice, once by Count and once to fill the array, so it must give the same items on
			// both passes.
			if (collection is ICollection)
			{
				ICollection actual = (ICollection) collection;
				array = new TSource[actual.Count];
				actual.CopyTo(array, 0);
			}
			else
			{
				array = new TSource[collection.Count()];
				int i = 0;
				foreach (TSource item in collection)
				{
					array[i++] = item;
				}
			}

			return array;
		}

		public static Dictionary<TKey, TSource> ToDictionary<TSource, TKey>(this IEnumerable<TSource> collection, Func<TSource, TKey> keySelector)
		{
			Dictionary<TKey, TSource> dict;
			// The dictionary is presized only when the count is known without enumerating;
			// Dictionary.Add throws ArgumentException on a repeated key, so keySelector must give
			// unique keys.
			if (collection is ICollection<TSource>)
			{
				dict = new Dictionary<TKey, TSource>(((ICollection<TSource>) collection).Count);
			}
			else
			{
				dict = new Dictionary<TKey, TSource>();
			}

			collection.ForEach(item => dict.Add(keySelector(item), item));
			return dict;
		}
		public static Dictionary<TKey, TValue> ToDictionary<TSource, TKey, TValue>(this IEnumerable<TSource> collection, Func<TSource, TKey> keySelector, Func<TSource, TValue> valueSelector)
		{
			Dictionary<TKey, TValue> dict;
			if (collection is ICollection<TSource>)
			{
				dict = new Dictionary<TKey, TValue>(((ICollection<TSource>) collection).Count);
			}
			else
			{
				dict = new Dictionary<TKey, TValue>();
			}

			// The same presizing and duplicate-key rule as the overload above apply, but each
			// value comes from valueSelector instead of the item.
			collection.ForEach(item => dict.Add(keySelector(item), valueSelector(item)));
			return dict;
		}

		public static IEnumerable<TSource> Reverse<TSource>(this IEnumerable<TSource> collection)
		{
			// Nothing is read until the first MoveNext. An IList<T> is then read by index from the
			// end, while other inputs are first copied into an array and then walked backwards.
			if (collection is IList<TSource>)
			{
				IList<TSource> list = (IList<TSource>) collection;
				for (int i = list.Count - 1; i >= 0; i--)
				{
					yield return list[i];
				}
			}
			else
			{
				TSource[] array;
				if (collection is ICollection<TSource>)
				{
					ICollection<TSource> col = (ICollection<TSource>) collection;
					array = new TSource[col.Count];
					col.CopyTo(array, 0);
				}
				else
				{
					array = ToArray(collection);
				}

				for (int i = array.Length - 1; i >= 0; i--)
				{
					yield return array[i];
				}
			}
		}

		#endregion

		public static int Count<TSource>(this IEnumerable<TSource> collection)
		{
			// An ICollection<T> answers from its Count property; anything else is enumerated to
			// the end.
			if (collection is ICollection<TSource>)
			{
				return ((ICollection<TSource>) collection).Count;
			}
			else
			{
				int count = 0;
				using (IEnumerator<TSource> enumerator = collection.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						count++;
					}
				}
				return count;
			}
		}
		public static int Count<TSource>(this IEnumerable<TSource> collection, TSource element)
		{
			int count = 0;
			foreach (TSource item in collection)
			{
				// Equality is item.Equals(element), and every matching position counts, so
				// duplicates are counted separately.
				if (item.Equals(element))
				{
					count++;
				}
			}
			return count;
		}
		public static int Count<TSource>(this IEnumerable<TSource> collection, Func<TSource, bool> predicate)
		{
			int count = 0;
			foreach (TSource item in collection)
			{
				if (predicate(item))
				{
					count++;
				}
			}
			return count;
		}
		/// <summary>
		/// The method converts each item and keeps the smallest result. Because the test is
		/// strictly less-than, the earliest of equal minimums wins. An empty sequence throws
		/// ArgumentException naming collection.
		/// </summary>
		public static TResult Min<TSource, TResult> (this IEnumerable<TSource> collection, Func<TSource, TResult> converter, Comparison<TResult> comparison)
		{
			using (IEnumerator<TSource> enumerator = collection.GetEnumerator())
			{
				if (enumerator.MoveNext())
				{
					// The first element seeds min and is converted again inside the do-loop, where
					// it compares equal to itself and changes nothing.
					TResult min = converter(enumerator.Current);
					do
					{
						TResult current = converter(enumerator.Current);
						if (comparison(current, min) < 0)
						{
							min = current;
						}
					} while (enumerator.MoveNext());

					return min;
				}
			}

			throw new ArgumentException("Sequence must be non-empty", "collection");
		}
		public static int Min<TSource>(this IEnumerable<TSource> collection, Func<TSource, int> converter)
		{
			// This overload has no empty check: an empty sequence returns int.MaxValue, the seed.
			int min = int.MaxValue;
			foreach (TSource item in collection)
			{
				int result = converter(item);
				if (result < min)
				{
					min = result;
				}
			}

			return min;
		}
		public static float Min<TSource>(this IEnumerable<TSource> collection, Func<TSource, float> converter)
		{
			// As with the int overload, an empty sequence returns the seed, float.MaxValue.
			float min = float.MaxValue;
			foreach (TSource item in collection)
			{
				float result = converter(item);
				if (result < min)
				{
					min = result;
				}
			}

			return min;
		}
		/// <summary>
		/// This mirrors the comparison overload of Min: strictly greater-than keeps the earliest of
		/// equal maximums, and an empty sequence throws ArgumentException.
		/// </summary>
		public static TResult Max<TSource, TResult>(this IEnumerable<TSource> collection, Func<TSource, TResult> converter, Comparison<TResult> comparison)
		{
			using (IEnumerator<TSource> enumerator = collection.GetEnumerator())
			{
				if (enumerator.MoveNext())
				{
					TResult max = converter(enumerator.Current);
					do
					{
						TResult current = converter(enumerator.Current);
						if (comparison(current, max) > 0)
						{
							max = current;
						}
					} while (enumerator.MoveNext());

					return max;
				}
			}

			throw new ArgumentException("Sequence must be non-empty", "collection");
		}
		public static int Max<TSource>(this IEnumerable<TSource> collection, Func<TSource, int> converter)
		{
			// An empty sequence returns the seed, int.MinValue.
			int max = int.MinValue;
			foreach (TSource item in collection)
			{
				int result = converter(item);
				if (result > max)
				{
					max = result;
				}
			}

			return max;
		}
		public static float Max<TSource>(this IEnumerable<TSource> collection, Func<TSource, float> converter)
		{
			// float.MinValue is the most negative finite float, and an empty sequence returns it.
			float max = float.MinValue;
			foreach (TSource item in collection)
			{
				float result = converter(item);
				if (result > max)
				{
					max = result;
				}
			}

			return max;
		}

		public static bool Contains<TSource>(this IEnumerable<TSource> collection, TSource element)
		{
			// This delegates to the collection's own Contains, so for example a HashSet applies
			// its comparer. Other sequences fall back to a linear scan with item.Equals.
			if (collection is ICollection<TSource>)
			{
				return ((ICollection<TSource>)collection).Contains(element);
			}

			foreach (TSource item in collection)
			{
				if (item.Equals(element))
				{
					return true;
				}
			}

			return false;
		}
		/// <summary>
		/// Each item is checked against every entry of elements, stopping at the first match, so
		/// the worst case costs items times elements comparisons.
		/// </summary>
		public static bool ConstainsAny<TSource>(this IEnumerable<TSource> collection, TSource[] elements)
		{
			foreach (TSource item in collection)
			{
				foreach (var other in elements)
				{
					if (item.Equals(other))
					{
						return true;
					}
				}
			}

			return false;
		}
		public static bool Contains<TSource>(this IEnumerable<TSource> collection, TSource element, Func<TSource, TSource, bool> comparison)
		{
			if (collection is Array)
			{
				// Array.FindIndex returns -1 when nothing matches, hence the >= 0 test.
				return Array.FindIndex((TSource[]) collection, item => comparison(element, item)) >= 0;
			}

			foreach (TSource item in collection)
			{
				if (comparison(item, element))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// After first is exhausted, second is yielded as the last item.
		/// </summary>
		public static IEnumerable<TSource> Concat<TSource>(this IEnumerable<TSource> first, TSource second)
		{
			foreach (TSource item in first)
			{
				yield return item;
			}
			yield return second;
		}
		public static IEnumerable<TSource> Concat<TSource>(this IEnumerable<TSource> first, IEnumerable<TSource> second)
		{
			foreach (TSource item in first)
			{
				yield return item;
			}
			foreach (TSource item in second)
			{
				yield return item;
			}
		}

		public static void ForEach<TSource> (this IEnumerable<TSource> collection, Action<TSource> action)
		{
			// Arrays are passed to Array.ForEach; other sequences use foreach.
			if (collection is Array)
			{
				Array.ForEach((TSource[]) collection, action);
				return;
			}

			foreach (TSource item in collection)
			{
				action(item);
			}
		}
		/// <summary>
		/// At most two elements are read. A successful second MoveNext means there is more than one
		/// element, and zero or several elements both throw InvalidOperationException.
		/// </summary>
		public static TSource Single<TSource> (this IEnumerable<TSource> collection)
		{
			using (IEnumerator<TSource> enumerator = collection.GetEnumerator())
			{
				if (enumerator.MoveNext())
				{
					TSource item = enumerator.Current;

					if (enumerator.MoveNext())
					{
						// has more than 1 element.
						throw new InvalidOperationException("The collection does not contain exactly one element");
					}
					else
					{
						// only 1 element.
						return item;
					}
				}
			}

			// empty collection.
			throw new InvalidOperationException("The collection does not contain exactly one element");
		}

		#region Select, Join...

		public static IEnumerable<TSource> AsEnumerable<TSource>(TSource item)
		{
			yield return item;
		}

		public static IEnumerable<TResult> Select<TSource, TResult>(this IEnumerable<TSource> collection, Func<TSource, TResult> converter)
		{
			foreach (var item in collection)
			{
				yield return converter(item);
			}
		}
		/// <summary>
		/// This is a nested-loop join. Inner is re-enumerated for each outer element, and both key
		/// selectors are recomputed for every pair, so results come outer-major. For example, outer
		/// [a1, b1] with keys a, b and inner [a2, a3] with key a yield (a1, a2) and then (a1, a3).
		/// </summary>
		public static IEnumerable<TResult> Join<TOuter, TInner, TKey, TResult>
			(this IEnumerable<TOuter> outer,
			 IEnumerable<TInner> inner,
			 Func<TOuter, TKey> outerSelector,
			 Func<TInner, TKey> innerSelector,
			 Func<TOuter, TInner, TResult> resultSelector)
		{
			foreach (var o in outer)
			{
				foreach (var i in inner)
				{
					if (outerSelector(o).Equals(innerSelector(i)))
					{
						yield return resultSelector(o, i);
					}
				}
			}
		}
		public static IEnumerable<TSource> Where<TSource>(this IEnumerable<TSource> collection, Predicate<TSource> predicate)
		{
			foreach (TSource item in collection)
			{
				if (predicate(item))
				{
					yield return item;
				}
			}
		}
		public static IEnumerable<TResult> OfType<TSource, TResult>(this IEnumerable<TSource> collection)
			where TResult : TSource
		{
			foreach (TSource item in collection)
			{
				if (item is TResult)
				{
					yield return (TResult) item;
				}
			}
		}
		/// <summary>
		/// This works on a non-generic IEnumerable; an item that cannot be cast to TResult throws
		/// InvalidCastException when it is reached.
		/// </summary>
		public static IEnumerable<TResult> Cast<TResult>(this IEnumerable collection)
		{
			foreach (var item in collection)
			{
				yield return (TResult) item;
			}
		}

		#endregion

		/// <summary>
		/// This is an eager bubble sort: it runs at call time, returns a new array and leaves the
		/// input untouched. It swaps only when a key is strictly greater, so equal keys keep their
		/// order. For example, keys 3, 1, 2 become 1, 3, 2 and then 1, 2, 3 on the first pass, and
		/// the second pass makes no swap.
		/// </summary>
		public static IEnumerable<TSource> NewOrderBy<TSource, TKey> (this IEnumerable<TSource> collection, Func<TSource, TKey> keySelector)
			where TKey : IComparable<TKey>
		{
			int count = collection.Count();
			TSource[] array = collection.ToArray();

		    for (int j = 1; j < count; j++){

		        // After pass j, the j largest keys sit at the end, so the inner loop stops before
		        // them.
		        int filledCount = count - j;
		        for (int i = 0; i < filledCount; i++){
		            // keySelector runs twice per comparison; keys are not cached.
		            TKey min = keySelector(array[i]);
					TKey secondBfMin = keySelector(array[i + 1]);

		            if (min.CompareTo(secondBfMin) > 0){
		                TSource temp = array[i];
		                array[i] = array[i + 1];
		                array[i + 1] = temp;
		            }
		        }
		    }

			return array;
		}
		public static TSource Last<TSource> (this IEnumerable<TSource> collection)
		{
			// For inputs that are not lists this takes two passes, Count and then ElementAt
			// walking to the end; an empty sequence returns default(TSource).
			int count = collection.Count();
			if (count > 0)
			{
				return collection.ElementAt(count - 1);
			}
			return default(TSource);
		}

		public static int Sum<TSource>(this IEnumerable<TSource> collection, Func<TSource, int> selector)
		{
			int sum = 0;

			if (collection is Array)
			{
				// For arrays, the lambda adds into the captured sum through Array.ForEach.
				Array.ForEach((TSource[]) collection, t => sum += selector(t));
				return sum;
			}

			foreach (var item in collection)
			{
				sum += selector(item);
			}
			return sum;
		}
		public static float Sum<TSource>(this IEnumerable<TSource> collection, Func<TSource, float> selector)
		{
			float sum = 0;
			if (collection is Array)
			{
				Array.ForEach((TSource[]) collection, t => sum += selector(t));
				return sum;
			}
			foreach (var item in collection)
			{
				sum += selector(item);
			}
			return sum;
		}

		public static IEnumerable<TSource> TakeWhile<TSource>(this IEnumerable<TSource> collection, Predicate<TSource> predicate)
		{
			// Yielding stops at the first item that fails, and later items are never examined even
			// if they would pass.
			foreach (var item in collection)
			{
				if (predicate(item))
				{
					yield return item;
				}
				else
				{
					break;
				}
			}
		}
		public static IEnumerable<TSource> SkipWhile<TSource>(this IEnumerable<TSource> collection, Predicate<TSource> predicate)
		{
			// Once an item fails, that item and everything after it are yielded without testing
			// the predicate again; for example, [1, 2, 5, 1] with x < 3 yields 5, 1.
			using (IEnumerator<TSource> enumerator = collection.GetEnumerator())
			{
				bool hasCurrent = false;
				while (enumerator.MoveNext())
				{
					if (!predicate(enumerator.Current))
					{
						hasCurrent = true;
						break;
					}
				}

				if (hasCurrent)
				{
					do
					{
						yield return enumerator.Current;
					} while (enumerator.MoveNext());
				}
			}
		}
		public static TSource ElementAt<TSource>(this IEnumerable<TSource> collection, int index)
		{
			// An IList<T> uses its indexer. Otherwise index counts down to zero, and running past
			// the end or starting negative throws ArgumentOutOfRangeException.
			if (collection is IList<TSource>)
			{
				return ((IList<TSource>)collection)[index];
			}

			foreach (var item in collection)
			{
				if (index-- == 0)
				{
					return item;
				}
			}

			throw new ArgumentOutOfRangeException("index");
		}
		public static IEnumerable<TSource> Take<TSource> (this IEnumerable<TSource> collection, int count)
		{
			// A count of zero or less yields nothing.
			foreach (var item in collection)
			{
				if (count > 0)
				{
					yield return item;
				}
				else
				{
					break;
				}
				count--;
			}
		}
		public static IEnumerable<TSource> Skip<TSource>(this IEnumerable<TSource> collection, int count)
		{
			// The IList branch reads Count when iteration starts. The enumerator branch discards
			// count items and then yields the rest, so a count past the end yields nothing.
			if (collection is IList<TSource>)
			{
				IList<TSource> list = (IList<TSource>) collection;
				int length = list.Count;
				for (int i = count; i < length; i++)
				{
					yield return list[i];
				}
			}
			else
			{
				using (IEnumerator<TSource> enumerator = collection.GetEnumerator())
				{
					bool hasCurrent = false;
					while (enumerator.MoveNext())
					{
						if (count == 0)
						{
							hasCurrent = true;
							break;
						}
						count--;
					}

					if (hasCurrent)
					{
						do
						{
							yield return enumerator.Current;
						} while (enumerator.MoveNext());
					}
				}
			}
		}
		public static TSource FirstOrDefault<TSource>(this IEnumerable<TSource> collection)
		{
			// A null collection returns default(TSource) instead of throwing.
			if (collection == null)
			{
				return default(TSource);
			}

			foreach (var item in collection)
			{
				return item;
			}

			return default(TSource);
		}
		public static TSource First<TSource>(this IEnumerable<TSource> collection, Predicate<TSource> predicate)
		{
			// When nothing matches, both paths return default(TSource) rather than throwing, since
			// Array.Find also returns the default.
			if (collection is Array)
			{
				return Array.Find((TSource[])collection, predicate);
			}

			foreach (TSource item in collection)
			{
				if (predicate(item))
				{
					return item;
				}
			}

			return default(TSource);
		}
		public static TSource First<TSource>(this IEnumerable<TSource> collection)
		{
			// An empty sequence returns default(TSource).
			foreach (TSource item in collection)
			{
				return item;
			}

			return default(TSource);
		}
		public static TSource Last<TSource>(this IEnumerable<TSource> collection, Predicate<TSource> predicate)
		{
			// Arrays use Array.FindLast, and an IList scans backwards and stops at the first hit.
			// Other sequences are scanned to the end, keeping the last match.
			if (collection is Array)
			{
				return Array.FindLast((TSource[])collection, predicate);
			}

			if (collection is IList<TSource>)
			{
				IList<TSource> list = (IList<TSource>)collection;
				for (int i = list.Count - 1; i >= 0; i--)
				{
					TSource item = list[i];
					if (predicate(item))
					{
						return item;
					}
				}

				return default(TSource);
			}

			TSource result = default(TSource);

			foreach (TSource item in collection)
			{
				if (predicate(item))
				{
					result = item;
				}
			}

			return result;
		}
		public static bool TrueForAll<TSource>(this IEnumerable<TSource> collection, Predicate<TSource> predicate)
		{
			// An empty sequence returns true; the scan stops at the first failure.
			if (collection is Array)
			{
				return Array.TrueForAll((TSource[])collection, predicate);
			}

			foreach (TSource item in collection)
			{
				if (!predicate(item))
				{
					return false;
				}
			}

			return true;
		}
		public static bool Any<TSource> (this IEnumerable<TSource> collection, Predicate<TSource> predicate)
		{
			// An empty sequence returns false.
			if (collection is Array)
			{
				return Array.Exists((TSource[])collection, predicate);
			}

			foreach (TSource item in collection)
			{
				if (predicate(item))
				{
					return true;
				}
			}
			return false;
		}
		public static void RepeatUntil<TSource>(this IEnumerable<TSource> collection, Action<TSource> action, Predicate<TSource> predicate)
		{
			// The action runs before the test, so the item that satisfies the predicate is still
			// acted on; for example, [1, 2, 3] with x == 2 acts on 1 and 2.
			foreach (var item in collection)
			{
				action(item);
				if (predicate(item))
				{
					break;
				}
			}
		}
		public static bool OneAndOnlyOne<TSource>(this IEnumerable<TSource> collection, Predicate<TSource> predicate)
		{
			// duplicated records whether a match has been seen. A second match returns false at
			// once, and the final value is true exactly when one item matched.
			bool duplicated = false;
			foreach (TSource item in collection)
			{
				if (predicate(item))
				{
					if (!duplicated)
					{
						duplicated = true;
					}
					else
					{
						return false;
					}
				}
			}

			return duplicated;
		}
		public static bool SequenceEqual<TSource>(this IEnumerable<TSource> first, IEnumerable<TSource> second)
		{
			using (IEnumerator<TSource> enumerator1 = first.GetEnumerator())
			using (IEnumerator<TSource> enumerator2 = second.GetEnumerator())
			{
				bool v1, v2;
				while (true)
				{
					// Both enumerators advance every round, so lengths must match. For example,
					// [1, 2] against [1, 2, 3] ends with v1 false and v2 true, which returns
					// false.
					v1 = enumerator1.MoveNext();
					v2 = enumerator2.MoveNext();
					if (!(v1 && v2))
					{
						break;
					}

					if (!enumerator1.Current.Equals(enumerator2.Current))
					{
						return false;
					}
				}

				return (v1 == v2);
			}
		}

		public static IEnumerable<TSource> Distinct<TSource>(this IEnumerable<TSource> collection)
		{
			// Items come out in order of first occurrence. The pooled set is held for the whole
			// enumeration, and the using block disposes the handle when iteration finishes or the
			// enumerator is disposed early.
			using (var reusable = GenericReusablePool<HashSet<TSource>>.Instance.Acquire())
			{
				HashSet<TSource> set = reusable.Value;
				
				set.Clear();

				foreach (TSource item in collection)
				{
					if (set.Add(item))
					{
						yield return item;
					}
				}

				// Stopping early skips this Clear; the Clear after Acquire keeps leftovers from an
				// earlier use from hiding items.
				set.Clear();
			}
		}
	
		public static IEnumerable<TSource> Union<TSource>(this IEnumerable<TSource> first, TSource second)
		{
			using (var reusable = GenericReusablePool<HashSet<TSource>>.Instance.Acquire())
			{
				HashSet<TSource> set = reusable.Value;
				
				set.Clear();
				
				foreach (TSource item in first)
				{
					if (set.Add(item))
					{
						yield return item;
					}
				}

				// second is yielded only if it is not already among the items of first.
				if (set.Add(second))
				{
					yield return second;
				}

				set.Clear();
			}
		}
		/// <summary>
		/// Items of first and then second are yielded, each value once, in order of first
		/// appearance.
		/// </summary>
		public static IEnumerable<TSource> Union<TSource>(this IEnumerable<TSource> first, IEnumerable<TSource> second)
		{
			using (var reusable = GenericReusablePool<HashSet<TSource>>.Instance.Acquire())
			{
				HashSet<TSource> set = reusable.Value;
				
				set.Clear();
				
				foreach (TSource item in first)
				{
					if (set.Add(item))
					{
						yield return item;
					}
				}

				foreach (TSource item in second)
				{
					if (set.Add(item))
					{
						yield return item;
					}
				}

				set.Clear();
			}
		}

		public static IEnumerable<TSource> Except<TSource>(this IEnumerable<TSource> first, TSource exclude)
		{
			// Duplicates are removed first, and then items equal to exclude are dropped.
			first = first.Distinct();

			foreach (TSource left in first)
			{
				if (left.Equals(exclude))
				{
					continue;
				}

				yield return left;
			}
		}
		public static IEnumerable<TSource> Except<TSource>(this IEnumerable<TSource> first, IEnumerable<TSource> second)
		{
			first = first.Distinct();

			foreach (var left in first)
			{
				bool present = false;

				// second is re-enumerated for every distinct item of first, so it must be
				// enumerable more than once.
				foreach (var right in second)
				{
					if (left.Equals(right))
					{
						present = true;
						break;
					}
				}

				if (!present)
				{
					yield return left;
				}
			}
		}

		public static IEnumerable<TSource> Intersect<TSource>(this IEnumerable<TSource> first, IEnumerable<TSource> second)
		{
			// The result follows first's order with each common value once, and the inner break
			// stops at the first match.
			first = first.Distinct();
			second = second.Distinct();

			foreach (var left in first)
			{
				foreach (var right in second)
				{
					if (left.Equals(right))
					{
						yield return left;
						break;
					}
				}
			}
		}
		public static int IndexOf<TSource>(this IEnumerable<TSource> collection, TSource element)
		{
			// Returns the position of the first match by Equals, or -1 if there is none.
			int index = 0;
			foreach (TSource item in collection)
			{
				if (item.Equals(element))
				{
					return index;
				}

				index++;
			}

			return -1;
		}
		public static int MiddleIndex<TSource>(this IEnumerable<TSource> collection)
		{
			int count = collection.Count();
			if (count == 0)
			{
				return 0;
			}

			// For example, 5 items give 2, the true middle, and 4 items give 2, the upper of the
			// two middles.
			int middleIndex = count/2;
			return middleIndex;
		}
		public static TSource Middle<TSource>(this IEnumerable<TSource> collection)
		{
			// For an empty sequence the index is 0, which ElementAt cannot find, so it throws.
			int middleIndex = collection.MiddleIndex();
			return collection.ElementAt(middleIndex);
		}

		/// <summary>
		/// There is no presizing here, and a repeated key throws from Dictionary.Add.
		/// </summary>
		public static Dictionary<TKey, TValue> ToDictionary<TKey, TValue>(this IEnumerable<KeyValuePair<TKey, TValue>> keyValuePairArray)
		{
			Dictionary<TKey, TValue> result = new Dictionary<TKey, TValue>();

			foreach (KeyValuePair<TKey, TValue> item in keyValuePairArray)
			{
				result.Add(item.Key, item.Value);
			}

			return result;
		}
	}
}
