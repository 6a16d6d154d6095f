/*
 * Applies bitwise set operations to flag enum values by casting them to int, and walks an enum's
 * members in the ascending value order returned by Enum.GetValues. Union and Intersect pass the
 * operands to GetEnumUnionOrIntersect with mode 0 or 1. Or and And are aliases for them, and Diff,
 * Xor, In and Exclude build on the union.
 */
using System;
using System.Collections.Generic;

namespace Cydemex.TalroZa.Server.Common.Utilities
{
	public partial class EnumUtilities
	{
		/// <summary>
		/// Matches member names case-insensitively; Enum.Parse also accepts numeric text and
		/// comma-separated names.
		/// </summary>
		public static T Parse<T>(object enumobject)
		{
			Type enumType = typeof(T);
			if (!enumType.IsEnum)
				throw new InvalidOperationException(string.Format("{0} is not a enum.", enumType));
			return (T)Enum.Parse(enumType, enumobject.ToString(), true);
		}

		public static object Union(params object[] objects)
		{
			return (object)GetEnumUnionOrIntersect(0, objects);
		}

		public static object Or(params object[] objects)
		{
			return Union(objects);
		}

		public static object Intersect(params object[] objects)
		{
			return (object)GetEnumUnionOrIntersect(1, objects);
		}

		public static object And(params object[] objects)
		{
			return Intersect(objects);
		}

		public static object Diff(object find, params object[] objects)
		{
			object union = GetEnumUnionOrIntersect(0, objects);
			// OR followed by XOR with the union clears the union's bits from find: 0b0111 against
			// 0b0101 gives 0b0010, the same result Exclude gives.
			return (object)(((int)find | (int)union) ^ (int)union);
		}

		public static object Xor(object find, params object[] objects)
		{
			return Diff(find, objects);
		}

		public static bool In(object find, params object[] objects)
		{
			object union = GetEnumUnionOrIntersect(0, objects);
			// True when every bit of find is present in the union, so a find of 0 is always in.
			return ((int)find & (int)union) == (int)find;
		}

		public static object Exclude(object mask, params object[] excludes)
		{
			object union = GetEnumUnionOrIntersect(0, excludes);
			return (object)((int)mask & ~(int)union);
		}

		public class Navigator<T> : List<T>
		{
			/// <summary>
			/// Keeps the members whose bits all lie in enumValues. With A=1, B=2, C=4 and
			/// enumValues A|C, the list holds A and C, plus any member valued 0.
			/// </summary>
			public Navigator(T enumValues)
			{
				foreach (T t in Items)
				{
					if (EnumUtilities.In(t, enumValues))
					{
						base.Add(t);
					}
				}
			}
			public static T First
			{
				get
				{
					return ((T[])Enum.GetValues(typeof(T)))[0];
				}
			}

			public static T Last
			{
				get
				{
					T[] values = (T[])Enum.GetValues(typeof(T));
					return values[values.Length - 1];
				}
			}

			public static IEnumerable<T> Items
			{
				get
				{
					return (T[])Enum.GetValues(typeof(T));
				}
			}

			/// <summary>
			/// A value that is not found gives index -1, so both Previous and Next fall back to the
			/// first member. At either end, the same end member comes back.
			/// </summary>
			public static T Previous(T val)
			{
				T[] values = (T[])Enum.GetValues(typeof(T));
				int idx = Array.FindIndex(values, v => v.Equals(val));
				if (idx > 0)
					return values[idx - 1];
				else
					return values[0];
			}

			public static T Next(T val)
			{
				T[] values = (T[])Enum.GetValues(typeof(T));
				int idx = Array.FindIndex(values, v => v.Equals(val));
				if (idx != values.Length - 1)
					return values[idx + 1];
				else
					return values[idx];
			}

			/// <summary>
			/// The step is clamped at the index of min or max, so a val already beyond the bound
			/// returns the bound itself.
			/// </summary>
			public static T PreviousBounded(T val, T min)
			{
				T[] values = (T[])Enum.GetValues(typeof(T));
				int idx = Array.FindIndex(values, v => v.Equals(val));
				int idx2 = Array.FindIndex(values, v => v.Equals(min));
				if (idx > idx2)
					return values[idx - 1];
				else
					return values[idx2];
			}

			public static T NextBounded(T val, T max)
			{
				T[] values = (T[])Enum.GetValues(typeof(T));
				int idx = Array.FindIndex(values, v => v.Equals(val));
				int idx2 = Array.FindIndex(values, v => v.Equals(max));
				if (idx < idx2)
					return values[idx + 1];
				else
					return values[idx2];
			}
		}
	}
}
