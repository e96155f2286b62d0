/*
 * Sequence helpers called as plain static methods. Cast, Take and Where are lazy iterators that
 * read the source only while their result is enumerated. The others run at once. Any, All and
 * Contains stop at the first element that decides the answer.
 */
using System.Collections;
using System.Collections.Generic;

namespace DotNet4Replacement
{
	/// <summary>
	/// The few sequence helpers of System.Linq the installer uses, called as plain static methods.
	/// </summary>
	public static class Linq
	{
		/// <summary>
		/// The cast runs per element during enumeration, so an element of the wrong type throws
		/// only when it is reached, not at the call.
		/// </summary>
		public static IEnumerable<T> Cast<T>(IEnumerable source)
		{
			foreach (object item in source)
			{
				yield return (T)item;
			}
		}

		/// <summary>
		/// Only one element is requested from the source: the first one returns true.
		/// </summary>
		public static bool Any<T>(IEnumerable<T> source)
		{
			foreach (T item in source)
			{
				return true;
			}
			return false;
		}

		public static bool Any<T>(IEnumerable<T> source, Func<T, bool> predicate)
		{
			foreach (T item in source)
			{
				if (predicate(item))
					return true;
			}
			return false;
		}

		/// <summary>
		/// An empty source gives true, since no element can fail the predicate.
		/// </summary>
		public static bool All<T>(IEnumerable<T> source, Func<T, bool> predicate)
		{
			foreach (T item in source)
			{
				if (!predicate(item))
					return false;
			}
			return true;
		}

		public static TAccumulate Aggregate<T, TAccumulate>(IEnumerable<T> source, TAccumulate seed, Func<TAccumulate, T, TAccumulate> func)
		{
			TAccumulate result = seed;
			foreach (T item in source)
			{
				result = func(result, item);
			}
			return result;
		}

		public static List<T> ToList<T>(IEnumerable<T> source)
		{
			return new List<T>(source);
		}

		public static T[] ToArray<T>(IEnumerable<T> source)
		{
			return new List<T>(source).ToArray();
		}

		/// <summary>
		/// A count of 0 or less yields nothing without reading the source. With count 2 over {a, b,
		/// c}: a is yielded and count becomes 1, b is yielded and count becomes 0, and the loop
		/// stops before c is read.
		/// </summary>
		public static IEnumerable<T> Take<T>(IEnumerable<T> source, int count)
		{
			if (count <= 0)
				yield break;
			foreach (T item in source)
			{
				yield return item;
				if (--count == 0)
					yield break;
			}
		}

		/// <summary>
		/// Copies the whole sequence to reach its end, and throws on an empty one.
		/// </summary>
		public static T Last<T>(IEnumerable<T> source)
		{
			List<T> list = new List<T>(source);
			if (list.Count == 0)
				throw new System.InvalidOperationException("Sequence contains no elements");
			return list[list.Count - 1];
		}

		public static bool Contains<T>(IEnumerable<T> source, T value)
		{
			EqualityComparer<T> comparer = EqualityComparer<T>.Default;
			foreach (T item in source)
			{
				if (comparer.Equals(item, value))
					return true;
			}
			return false;
		}

		/// <summary>
		/// The index counts every element, rejected or not: over {x, y, z} the predicate sees 0, 1
		/// and 2.
		/// </summary>
		public static IEnumerable<T> Where<T>(IEnumerable<T> source, Func<T, int, bool> predicate)
		{
			int index = 0;
			foreach (T item in source)
			{
				if (predicate(item, index++))
					yield return item;
			}
		}

		/// <summary>
		/// An empty source sums to 0.
		/// </summary>
		public static int Sum<T>(IEnumerable<T> source, Func<T, int> selector)
		{
			int sum = 0;
			foreach (T item in source)
			{
				sum += selector(item);
			}
			return sum;
		}
	}
}
